/*
 * Builds the render meshes of a tile map's chunks. Build walks every layer and chunk, skips clean
 * chunks unless forced, clears the mesh of the rest and skips those that are empty. Where mesh
 * generation applies it calls BuildForChunk. That method emits each tile's sprite vertices, UVs
 * and colours in the order the map's sort method gives, groups indices by material and writes one
 * submesh per material actually used.
 */
using UnityEngine;
using System.Collections.Generic;

namespace tk2dRuntime.TileMap
{
    public static class RenderMeshBuilder
    {
        /// <summary>
        /// skipPrefabs drops tiles that have a prefab; Build passes true outside edit mode.
        /// </summary>
        public static void BuildForChunk(tk2dTileMap tileMap, SpriteChunk chunk, ColorChunk colorChunk, bool useColor, bool skipPrefabs, int baseX, int baseY)
        {
            var vList = new List<Vector3>();
            var cList = new List<Color>();
            var uvList = new List<Vector2>();
            
            int[] rawData = chunk.spriteIds;

            var tileSize = tileMap.data.tileSize;
            int spriteIdOverflow = tileMap.SpriteCollectionInst.spriteDefinitions.Length;
            var tilePrefabs = tileMap.data.tilePrefabs;
            
            // Fallback vertex colour: the colour channel's clearColor when colour is requested and
            // a channel exists, otherwise white.
            Color32 chunkColor = useColor && tileMap.ColorChannel != null ? tileMap.ColorChannel.clearColor : Color.white;

            // Without colour data every vertex gets chunkColor.
            if (colorChunk == null || colorChunk.colors.Length == 0)
                useColor = false;
            
            int xStart, xEnd, xStep;
            int yStart, yEnd, yStep;
            // Bounds and steps come from the sort method, so the loops below test with != and may
            // run backwards.
            BuilderUtil.GetLoopOrder(tileMap.data.sortMethod, tileMap.partitionSizeX, tileMap.partitionSizeY,
                out xStart, out xEnd, out xStep,
                out yStart, out yEnd, out yStep);

            float tileOffsetX = 0, tileOffsetY = 0;
            tileMap.data.GetTileOffset(out tileOffsetX, out tileOffsetY);

            // One list for each texture
            var intList = new List<int>[tileMap.SpriteCollectionInst.materials.Length];
            for (int i = 0; i < intList.Length; ++i)
            {
                intList[i] = new List<int>();
            }

            // The colour grid holds corner samples, one more per row than tiles: with
            // partitionSizeX = 32 the stride is 33, so tile (2,1) reads colours 35, 36, 68 and 69.
            int colorSamplerXStride = tileMap.partitionSizeX + 1;
            for (int y = yStart; y != yEnd; y += yStep)
            {
                // stagger
                float staggerX = ((baseY + y) & 1) * tileOffsetX;
                for (int x = xStart; x != xEnd; x += xStep)
                {
                    int rawTile = rawData[y * tileMap.partitionSizeX + x];
                    // Odd absolute rows shift by tileOffsetX tiles, as in ColliderBuilder.
                    Vector3 localOrigin = new Vector3(tileSize.x * (x + staggerX), tileSize.y * y, 0);
                    // Out-of-range ids, including negative ones, produce no geometry.
                    if (rawTile >= 0 && rawTile < spriteIdOverflow)
                    {
                        if (skipPrefabs && tilePrefabs[rawTile])
                            continue;

                        tk2dSpriteDefinition def = tileMap.SpriteCollectionInst.spriteDefinitions[rawTile];
                        int vStart = vList.Count;

                        for (int i = 0; i < def.positions.Length; ++i)
                        {
                            if (useColor)
                            {
                                // get corner colours
                                Color color00 = colorChunk.colors[(y + 0) * colorSamplerXStride + (x + 0)];
                                Color color10 = colorChunk.colors[(y + 0) * colorSamplerXStride + (x + 1)];
                                Color color01 = colorChunk.colors[(y + 1) * colorSamplerXStride + (x + 0)];
                                Color color11 = colorChunk.colors[(y + 1) * colorSamplerXStride + (x + 1)];

                                // Adding half a tile to the offset from untrimmedBoundsData[0]
                                // maps the vertex into 0..tileSize. With tileSize (1,1) and relPos
                                // (-0.5,0.25), lerpX is 0 and lerpY is 0.75, so the colour lies
                                // 75% of the way from row y's corners to row y+1's.
                                Vector3 relPos = def.positions[i] - def.untrimmedBoundsData[0];
                                Vector3 a = relPos + tileMap.data.tileSize * 0.5f;

                                float lerpX = Mathf.Clamp01(a.x / tileMap.data.tileSize.x);
                                float lerpY = Mathf.Clamp01(a.y / tileMap.data.tileSize.y);

                                // Bilinear lerp using trimmed bounds (since that's what we're matching)
                                Color color = Color.Lerp(Color.Lerp(color00, color10, lerpX), Color.Lerp(color01, color11, lerpX), lerpY);
                                cList.Add(color);
                            }
                            else
                            {
                                cList.Add(chunkColor);
                            }
                            vList.Add(localOrigin + def.positions[i]);
                            uvList.Add(def.uvs[i]);
                        }

                        // Indices are offset by vStart, the vertex count before this tile, and go
                        // to the list of the sprite's material.
                        var iList = intList[def.materialId];
                        for (int i = 0; i < def.indices.Length; ++i)
                        {
                            iList.Add(vStart + def.indices[i]);
                        }
                    }
                }
            }

            // An existing mesh is reused; Build has already cleared it.
            if (chunk.mesh == null)
                chunk.mesh = tileMap.GetOrCreateMesh();

            chunk.mesh.vertices = vList.ToArray();
            chunk.mesh.uv = uvList.ToArray();
            chunk.mesh.colors = cList.ToArray();

            // Only materials with indices get a submesh, and numbering is compacted: with three
            // materials where only 0 and 2 are used, subMeshCount is 2 and material 2 pairs with
            // submesh 1.
            var materialList = new List<Material>();
            int index = 0;
            int numSubmeshes = 0;
            foreach (var iList in intList)
            {
                if (iList.Count > 0)
                {
                    materialList.Add(tileMap.SpriteCollectionInst.materials[index]);
                    ++numSubmeshes;
                }
                ++index;
            }

            // With no triangles at all, the submesh count and renderer materials are left as they
            // were.
            if (numSubmeshes > 0)
            {
                chunk.mesh.subMeshCount = numSubmeshes;
                chunk.gameObject.renderer.materials = materialList.ToArray();

                int submesh = 0;
                foreach (var iList in intList)
                {
                    if (iList.Count > 0)
                    {
                        chunk.mesh.SetTriangles(iList.ToArray(), submesh);
                        ++submesh;
                    }
                }
            }

            chunk.mesh.RecalculateBounds();
            if (tileMap.serializeRenderData)
            {
                // serialize the quad flag
                chunk.mesh.RecalculateNormals();
            }

            // The chunk object needs an existing MeshFilter; this method does not add one.
            var meshFilter = chunk.gameObject.GetComponent<MeshFilter>();
            meshFilter.sharedMesh = chunk.mesh;
        }

        /// <summary>
        /// editMode turns off prefab skipping and builds meshes even on layers marked
        /// skipMeshGeneration.
        /// </summary>
        public static void Build(tk2dTileMap tileMap, bool editMode, bool forceBuild)
        {
            bool buildVisibility = (editMode)?false:true;
            bool buildNeeded = !forceBuild;

            int numLayers = tileMap.data.NumLayers;
            for (int layer = 0; layer < numLayers; ++layer)
            {
                Layer postProcessLayer = tileMap.Layers[layer];
                if (postProcessLayer.IsEmpty)
                    continue;

                LayerInfo layerInfo = tileMap.data.Layers[layer];
                // Per-vertex colour is used only when the colour channel has data and the layer's
                // useColor is set.
                bool useColor = (!tileMap.ColorChannel.IsEmpty)?(tileMap.data.Layers[layer].useColor):false;
                for (int y = 0; y < postProcessLayer.numRows; ++y)
                {
                    int baseY = y * postProcessLayer.divY;
                    for (int x = 0; x < postProcessLayer.numColumns; ++x)
                    {
                        int baseX = x * postProcessLayer.divX;
                        var chunk = postProcessLayer.GetChunk(x, y);
                        var colorChunk = tileMap.ColorChannel.GetChunk(x, y);
                        // A chunk is rebuilt when its sprites or its colour chunk changed, or
                        // always when forceBuild is true.
                        bool colorChunkDirty = colorChunk != null?colorChunk.Dirty:false;
                        if (buildNeeded)
                        {
                            if (!colorChunkDirty && !chunk.Dirty)
                                continue;
                        }

                        // Clear mesh here first
                        // Will reuse the mesh in most cases to prevent lightmapping resetting itself
                        if (chunk.mesh != null) {
                            // Clearing before the empty test leaves a chunk whose tiles were all
                            // removed with an empty mesh rather than its old geometry.
                            chunk.mesh.Clear();
                        }
                        if (chunk.IsEmpty)
                            continue;

                        bool shouldBuildMesh = editMode || (!editMode && !layerInfo.skipMeshGeneration);
                        if (shouldBuildMesh) {
                            BuildForChunk(tileMap, chunk, colorChunk, useColor, buildVisibility, baseX, baseY);
                        }

                        // This will have changed after reusing the mesh
                        if (chunk.mesh != null) {
                            tileMap.TouchMesh(chunk.mesh);
                        }
                    }
                }
            }
        }
    }
}
