/*
 * Builds per-chunk MeshCollider meshes for a tile map's collider-enabled layers. Build walks every
 * layer and chunk, skipping empty ones and, unless forced, clean ones. BuildForChunk gathers the
 * box and mesh collider shapes of the chunk's tiles into one local mesh through
 * BuildLocalMeshForChunk. For more than two triangles it welds near vertices and drops faces that
 * end up matching, then installs the result on the chunk's MeshCollider, or destroys the collider
 * data when nothing is left.
 */
using UnityEngine;
using System.Collections.Generic;

namespace tk2dRuntime.TileMap
{
    public static class ColliderBuilder
    {
        public static void Build(tk2dTileMap tileMap, bool forceBuild)
        {
            // When forceBuild is false only chunks flagged Dirty are rebuilt; a forced build
            // redoes every non-empty chunk of a collider-enabled layer.
            bool buildNeeded = !forceBuild;
            int numLayers = tileMap.Layers.Length;
            for (int layer = 0; layer < numLayers; ++layer)
            {
                Layer postProcessLayer = tileMap.Layers[layer];
                if (postProcessLayer.IsEmpty)
                    continue;
                if (!tileMap.data.Layers[layer].generateCollider)
                    continue;

                for (int y = 0; y < postProcessLayer.numRows; ++y)
                {
                    // baseX and baseY are the chunk's first tile column and row in map
                    // coordinates, e.g. chunk (2,1) with divX = divY = 32 starts at tile (64,32);
                    // the row is needed for staggering.
                    int baseY = y * postProcessLayer.divY;
                    for (int x = 0; x < postProcessLayer.numColumns; ++x)
                    {
                        int baseX = x * postProcessLayer.divX;
                        var chunk = postProcessLayer.GetChunk(x, y);
                        if (buildNeeded)
                        {
                            if (!chunk.Dirty)
                                continue;
                        }
                        if (chunk.IsEmpty)
                            continue;

                        BuildForChunk(tileMap, chunk, baseX, baseY);
                    }
                }
            }
        }

        public static void BuildForChunk(tk2dTileMap tileMap, SpriteChunk chunk, int baseX, int baseY)
        {
            // Starting empty lets a chunk with no collider tiles reach the destroy branch below.
            Vector3[] vertices = new Vector3[] { };
            int[] indices = new int[] { };

            BuildLocalMeshForChunk(tileMap, chunk, baseX, baseY, ref vertices, ref indices);

            // Minimize generated triangle count using vertex welding
            // Trade off between load time (vertex welding) and runtime / soft body performance (smaller mesh)
            if (indices.Length > 3 * 2) // > 2 triangles
            {
                // Welding rewrites indices in place to point into the returned, shorter vertex
                // array, so the two must stay paired.
                vertices = WeldVertices(vertices, ref indices);

                // Remove duplicate faces
                // This happens as a side-effect of vertex welding for dual-sided colliders
                indices = RemoveDuplicateFaces(indices);
            }

            // Create mesh
            if (vertices.Length > 0)
            {
                // The previous collider mesh is destroyed before a new one is requested, so
                // rebuilds do not pile up meshes on the chunk.
                if (chunk.colliderMesh != null)
                {
                    Object.DestroyImmediate(chunk.colliderMesh);
                    chunk.colliderMesh = null;
                }

                // A MeshCollider already on the chunk object is reused; one is added only if none
                // exists.
                if (chunk.meshCollider == null)
                {
                    chunk.meshCollider = chunk.gameObject.GetComponent<MeshCollider>();
                    if (chunk.meshCollider == null)
                    {
                        chunk.meshCollider = chunk.gameObject.AddComponent<MeshCollider>();
                    }
                }

                chunk.colliderMesh = tileMap.GetOrCreateMesh();
                chunk.colliderMesh.vertices = vertices;
                chunk.colliderMesh.triangles = indices;
                chunk.colliderMesh.RecalculateBounds();
                if (tileMap.serializeRenderData)
                {
                    // serialize the quad flag
                    chunk.mesh.RecalculateNormals();
                }

                // Assigning sharedMesh last hands the collider the finished vertices, triangles
                // and bounds.
                chunk.meshCollider.sharedMesh = chunk.colliderMesh;
            }
            else // destroy everything
            {
                chunk.DestroyColliderData(tileMap);
            }
        }

        /// <summary>
        /// Collects the collider geometry of each tile in the chunk, moved to the tile's local
        /// origin, into flat arrays returned through the ref parameters. Each tile's indices are
        /// offset by the vertex count before it so they stay valid in the combined mesh.
        /// </summary>
        static void BuildLocalMeshForChunk(tk2dTileMap tileMap, SpriteChunk chunk, int baseX, int baseY, ref Vector3[] vertices, ref int[] indices)
        {
            var vList = new List<Vector3>();
            var iList = new List<int>();

            int spriteIdOverflow = tileMap.SpriteCollectionInst.spriteDefinitions.Length;
            var tileSize = tileMap.data.tileSize;
            var tilePrefabs = tileMap.data.tilePrefabs;

            // Should cache, doesn't change during build
            float tileOffsetX = 0, tileOffsetY = 0;
            tileMap.data.GetTileOffset(out tileOffsetX, out tileOffsetY);

            int[] rawData = chunk.spriteIds;
            for (int y = 0; y < tileMap.partitionSizeY; ++y)
            {
                // stagger
                float staggerX = ((baseY + y) & 1) * tileOffsetX;
                for (int x = 0; x < tileMap.partitionSizeX; ++x)
                {
                    // Ids are stored row by row, partitionSizeX per row; with partitionSizeX = 32,
                    // tile (x=3, y=2) is at index 67.
                    int tileId = rawData[y * tileMap.partitionSizeX + x];
                    // Odd absolute rows are shifted by tileOffsetX tiles; with tileOffsetX = 0.5
                    // and tileSize.x = 1, tile 4 on row 5 starts at x = 4.5.
                    var localOrigin = new Vector3(tileSize.x * (x + staggerX), tileSize.y * y, 0);
                    // Ids outside the sprite definition range and tiles that have a prefab add no
                    // collider geometry.
                    if (tileId >= 0 && tileId < spriteIdOverflow && !tilePrefabs[tileId])
                    {
                        tk2dSpriteDefinition def = tileMap.SpriteCollectionInst.spriteDefinitions[tileId];
                        int vertStart = vList.Count;
                        if (def.colliderType == tk2dSpriteDefinition.ColliderType.Box)
                        {
                            // colliderVertices[0] is the box centre and [1] its half extent:
                            // centre (0.5,0.5,0) at origin (2,3,0) with extent (0.5,0.5,1) gives
                            // min (2,3,-1) and max (3,4,1).
                            Vector3 centre = def.colliderVertices[0] + localOrigin;
                            Vector3 extent = def.colliderVertices[1];
                            Vector3 min = centre - extent;
                            Vector3 max = centre + extent;

                            // 8-verts
                            vList.Add(new Vector3(min.x, min.y, min.z));
                            vList.Add(new Vector3(min.x, min.y, max.z));
                            vList.Add(new Vector3(max.x, min.y, min.z));
                            vList.Add(new Vector3(max.x, min.y, max.z));

                            vList.Add(new Vector3(min.x, max.y, min.z));
                            vList.Add(new Vector3(min.x, max.y, max.z));
                            vList.Add(new Vector3(max.x, max.y, min.z));
                            vList.Add(new Vector3(max.x, max.y, max.z));
                            
                            // The four quads cover the min-y, max-y, max-x and min-x sides; no
                            // faces are emitted on the two z sides.
                            int[] indexRaw = new int[]
                            {
                                // quad #1
                                2, 1, 0,
                                3, 1, 2,

                                // quad #2
                                4, 5, 6,
                                6, 5, 7,

                                // quad #3
                                6, 7, 3,
                                6, 3, 2,

                                // quad #4
                                1, 5, 4,
                                0, 1, 4
                            };

                            foreach (var i in indexRaw)
                                iList.Add(vertStart + i);
                        }
                        else if (def.colliderType == tk2dSpriteDefinition.ColliderType.Mesh)
                        {
                            // Copies the sprite's collider vertices shifted to the tile origin and
                            // renumbers its colliderIndicesFwd from vertStart.
                            for (int i = 0; i < def.colliderVertices.Length; ++i)
                            {
                                Vector3 v = def.colliderVertices[i] + localOrigin;
                                vList.Add(v);
                            }

                            foreach (var i in def.colliderIndicesFwd)
                                iList.Add(vertStart + i);
                        }
                    }
                }
            }

            vertices = vList.ToArray();
            indices = iList.ToArray();

        }

        /// <summary>
        /// Orders by x, then y, then z, treating axis differences up to 0.01 as equal and returning
        /// -1, 0 or 1; (0,0,0) against (0.005,2,0) ties on x and returns -1 on y.
        /// </summary>
        static int CompareWeldVertices(Vector3 a, Vector3 b)
        {
            const float epsilon = (0.01f);
            float d0 = a.x - b.x;
            if (Mathf.Abs(d0) > epsilon)
                return (int)Mathf.Sign(d0);
            float d1 = a.y - b.y;
            if (Mathf.Abs(d1) > epsilon)
                return (int)Mathf.Sign(d1);
            float d2 = a.z - b.z;
            if (Mathf.Abs(d2) > epsilon)
                return (int)Mathf.Sign(d2);
            return 0;
        }

        /// <summary>
        /// Vertex numbers are sorted by position, each run of matches collapses onto the run's
        /// first vertex, and map records the new number of every old vertex before indices is
        /// rewritten. Example: A(0,0,0), B(1,0,0) and C(0.005,0,0) sort to A, C, B, so A and C map
        /// to 0 and B to 1, leaving two vertices. Reading vertSorted[0] needs a non-empty array.
        /// </summary>
        static Vector3[] WeldVertices(Vector3[] vertices, ref int[] indices)
        {
            // Build a sorted index list of vertices
            int[] vertSorted = new int[vertices.Length];
            for (int i = 0; i < vertices.Length; ++i)
                vertSorted[i] = i;
            System.Array.Sort(vertSorted, (a, b) => CompareWeldVertices(vertices[a], vertices[b]));

            var newVertices = new List<Vector3>();
            int[] map = new int[vertices.Length];

            Vector3 cur = vertices[vertSorted[0]];
            newVertices.Add(cur);
            map[vertSorted[0]] = newVertices.Count - 1;
            for (int i = 1; i < vertSorted.Length; ++i)
            {
                Vector3 vert = vertices[vertSorted[i]];
                // Each vertex is compared with the run's first vertex, not its predecessor.
                if (CompareWeldVertices(vert, cur) != 0)
                {
                    cur = vert;
                    newVertices.Add(cur);
                    map[vertSorted[i]] = newVertices.Count - 1;
                }
                else
                {
                    map[vertSorted[i]] = newVertices.Count - 1;
                }
            }

            for (int i = 0; i < indices.Length; ++i)
            {
                indices[i] = map[indices[i]];
            }

            return newVertices.ToArray();
        }

        /// <summary>
        /// Compares the three values at two face offsets in order and returns the first nonzero
        /// difference, or 0 when all three match.
        /// </summary>
        static int CompareDuplicateFaces(int[] indices, int face0index, int face1index)
        {
            for (int i = 0; i < 3; ++i)
            {
                var d0 = indices[face0index + i] - indices[face1index + i];
                if (d0 != 0)
                    return d0;
            }
            return 0;
        }

        /// <summary>
        /// Drops faces that use the same three vertices regardless of winding. Each face's corners
        /// are sorted into sortedFaceIndices, face offsets are sorted by that key, and adjacent
        /// equal faces are skipped together. Surviving faces keep their original winding but come
        /// out in sorted order.
        /// </summary>
        static int[] RemoveDuplicateFaces(int[] indices)
        {
            // create sorted list of triangle indices
            int[] sortedFaceIndices = new int[indices.Length];
            for (int i = 0; i < indices.Length; i += 3)
            {
                // Sorting the corners gives (0,1,2) and (2,1,0) the same key.
                var sortedSet = new int[] { indices[i], indices[i + 1], indices[i + 2] };
                System.Array.Sort(sortedSet);

                sortedFaceIndices[i + 0] = sortedSet[0];
                sortedFaceIndices[i + 1] = sortedSet[1];
                sortedFaceIndices[i + 2] = sortedSet[2];
            }

            // Build a sorted list of faces
            int[] faceSortedMap = new int[indices.Length / 3];
            // faceSortedMap holds each face's starting offset, a multiple of 3, not a face number.
            for (int i = 0; i < indices.Length; i += 3)
                faceSortedMap[i / 3] = i;
            System.Array.Sort(faceSortedMap, (a, b) => CompareDuplicateFaces(sortedFaceIndices, a, b));

            List<int> indicesPostCull = new List<int>();
            for (int i = 0; i < faceSortedMap.Length; ++i)
            {
                // On a match neither face is kept: the extra ++i skips the partner too.
                if (i != faceSortedMap.Length - 1 && CompareDuplicateFaces(sortedFaceIndices, faceSortedMap[i], faceSortedMap[i + 1]) == 0)
                {
                    // face at i has a dupe, so skip it
                    // also skip the next face
                    ++i;
                }
                else
                {
                    // single face
                    for (int j = 0; j < 3; ++j)
                    {
                        // Indices are read from the unsorted array so the kept face keeps its
                        // winding.
                        indicesPostCull.Add(indices[faceSortedMap[i] + j]);
                    }
                }
            }

            return indicesPostCull.ToArray();
        }
    }
}
