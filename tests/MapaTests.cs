// Pruebas de los constructores del mapa de tiles (src/tk2dRuntime/TileMap): malla de dibujo y malla de colisión.
using System.Collections.Generic;
using System.Linq;
using tk2dRuntime.TileMap;
using UnityEngine;
using Xunit;

namespace Pruebas
{
	[Collection("Motor")]
	public class MapaTests
	{
		const int SUELO = 0, CAJA = 1, MALLA = 2, COFRE = 3;
		static readonly tk2dSpriteDefinition.ColliderType NINGUNA = tk2dSpriteDefinition.ColliderType.None,
			DE_CAJA = tk2dSpriteDefinition.ColliderType.Box, DE_MALLA = tk2dSpriteDefinition.ColliderType.Mesh;

		/// <summary>
		/// Vacía el motor y hace un mapa de 4 × 2 tiles en dos trozos de 2 × 2. Sprites: suelo (material 0, sin colisión),
		/// caja (material 1), malla (una cara tres veces, la segunda por un vértice a 0.005, y otra con uno a 0.02) y cofre (prefab).
		/// </summary>
		static tk2dTileMap NuevoMapa(params LayerInfo[] capas)
		{
			Motor.Reinicia();
			Vector3[] caja = { new Vector3(0.5f, 0.5f), new Vector3(0.5f, 0.5f, 0.5f) };
			Vector3[] malla = { new Vector3(0, 0), new Vector3(1, 0), new Vector3(0, 1), new Vector3(0.005f, 0, 0.005f), new Vector3(0.02f, 0) };
			tk2dTileMap mapa = new GameObject("Mapa").AddComponent<tk2dTileMap>();
			mapa.SpriteCollectionInst = new tk2dSpriteCollectionData
			{
				materials = new[] { new Material("Suelo"), new Material("Cajas") },
				spriteDefinitions = new[] { Mapa.Cuadro(0, NINGUNA, new Vector3[0]), Mapa.Cuadro(1, DE_CAJA, caja),
					Mapa.Cuadro(0, DE_MALLA, malla, 0, 1, 2, 2, 1, 3, 0, 2, 1, 1, 2, 4), Mapa.Cuadro(0, DE_CAJA, caja) }
			};
			mapa.data = new tk2dTileMapData { tilePrefabs = new GameObject[4], Layers = capas.Length > 0 ? capas : new[] { new LayerInfo() } };
			mapa.data.tilePrefabs[COFRE] = new GameObject("Cofre");
			mapa.partitionSizeX = mapa.partitionSizeY = 2;
			mapa.Crea(4, 2);
			return mapa;
		}

		static Vector3[] Ordenados(IEnumerable<Vector3> v) { return v.OrderBy(p => p.x).ThenBy(p => p.y).ThenBy(p => p.z).ToArray(); }

		[Fact]
		public void MallaDeDibujo_UnaSubmallaPorMaterialEnUso()
		{
			tk2dTileMap mapa = NuevoMapa();
			mapa.data.desplazamiento_filas = new Vector2(0.5f, 0);
			mapa.Layers[0].PonTile(0, 0, CAJA);
			mapa.Layers[0].PonTile(1, 1, SUELO);
			SpriteChunk trozo = mapa.Layers[0].GetChunk(0, 0);
			trozo.gameObject = new GameObject("Trozo");
			trozo.gameObject.AddComponent<MeshFilter>();
			trozo.gameObject.AddComponent<Renderer>();

			// Con baseY 1 la fila 0 del trozo es impar en el mapa: se corre medio tile.
			RenderMeshBuilder.BuildForChunk(mapa, trozo, null, false, true, 0, 1);

			Mesh m = trozo.mesh;
			Assert.Equal(new[] { new Vector3(0.5f, 0), new Vector3(1.5f, 0), new Vector3(0.5f, 1), new Vector3(1.5f, 1),
				new Vector3(1, 1), new Vector3(2, 1), new Vector3(1, 2), new Vector3(2, 2) }, m.vertices);
			Assert.Equal(new Vector2(1, 1), m.uv[7]);
			Assert.Equal(2, m.subMeshCount);
			Assert.Equal(new[] { "Suelo", "Cajas" }, trozo.gameObject.renderer.materials.Select(x => x.name));
			Assert.Equal(new[] { 4, 7, 5, 6, 7, 4 }, m.GetTriangles(0));
			Assert.Equal(new[] { 0, 3, 1, 2, 3, 0 }, m.GetTriangles(1));
			Assert.Same(m, trozo.gameObject.GetComponent<MeshFilter>().sharedMesh);
		}

		[Fact]
		public void MallaDeColision_LosCuatroLadosDeUnaCaja()
		{
			tk2dTileMap mapa = NuevoMapa();
			mapa.Layers[0].PonTile(1, 1, CAJA);
			SpriteChunk trozo = mapa.Layers[0].GetChunk(0, 0);
			trozo.gameObject = new GameObject("Trozo");

			ColliderBuilder.BuildForChunk(mapa, trozo, 0, 0);

			Assert.Equal(new[] { new Vector3(1, 1, -0.5f), new Vector3(1, 1, 0.5f), new Vector3(1, 2, -0.5f), new Vector3(1, 2, 0.5f),
				new Vector3(2, 1, -0.5f), new Vector3(2, 1, 0.5f), new Vector3(2, 2, -0.5f), new Vector3(2, 2, 0.5f) }, Ordenados(trozo.colliderMesh.vertices));
			Assert.Equal(8, trozo.colliderMesh.triangles.Length / 3);
			Assert.Same(trozo.meshCollider, trozo.gameObject.GetComponent<MeshCollider>());
			Assert.Same(trozo.colliderMesh, trozo.meshCollider.sharedMesh);
		}

		[Fact]
		public void SoloSeRehaceLoSucio_SalvoForzando()
		{
			tk2dTileMap mapa = NuevoMapa();
			mapa.Layers[0].PonTile(0, 0, CAJA);
			mapa.Layers[0].PonTile(2, 0, CAJA);
			mapa.Build(false, true);
			SpriteChunk a = mapa.Layers[0].GetChunk(0, 0), b = mapa.Layers[0].GetChunk(1, 0);
			Mesh colision_a = a.colliderMesh, colision_b = b.colliderMesh;

			mapa.Layers[0].PonTile(1, 0, CAJA);
			b.spriteIds[1] = CAJA; // sin ensuciar el trozo
			mapa.Build(false, false);
			Assert.Equal(new[] { a.mesh }, mapa.mallas_tocadas);
			Assert.True(colision_a == null && a.colliderMesh != null);
			Assert.Equal(4, b.mesh.vertices.Length);

			// Un color sucio rehace el dibujo del trozo, no su colisión.
			mapa.ColorChannel.PonColor(4, 0, Color.black);
			mapa.Build(false, false);
			Assert.Equal(new[] { b.mesh }, mapa.mallas_tocadas);
			Assert.Equal(8, b.mesh.vertices.Length);
			Assert.Same(colision_b, b.colliderMesh);

			mapa.Build(false, true);
			Assert.Equal(2, mapa.mallas_tocadas.Count);
			Assert.True(colision_b == null && b.colliderMesh != null);
		}

		[Fact]
		public void TilesConPrefab_SoloSeDibujanEnElEditorYNuncaChocan()
		{
			tk2dTileMap mapa = NuevoMapa();
			mapa.Layers[0].PonTile(0, 0, COFRE);
			SpriteChunk trozo = mapa.Layers[0].GetChunk(0, 0);

			mapa.Build(true, true);
			Assert.Equal(4, trozo.mesh.vertices.Length);
			Assert.Null(trozo.colliderMesh);

			mapa.Build(false, true);
			Assert.Empty(trozo.mesh.vertices);
		}

		[Fact]
		public void ColoresDeEsquina_SeMezclanDentroDelTile_SiLaCapaLosUsa()
		{
			tk2dTileMap mapa = NuevoMapa(new LayerInfo(), new LayerInfo { useColor = false });
			// Un suelo recortado a su cuarto central: sus vértices quedan a 1/4 y 3/4 del tile.
			tk2dSpriteDefinition suelo = mapa.SpriteCollectionInst.spriteDefinitions[SUELO];
			suelo.positions = suelo.positions.Select(p => p * 0.5f + new Vector3(0.25f, 0.25f)).ToArray();
			mapa.ColorChannel.clearColor = Color.black;
			// Las esquinas derechas del tile (1,0) están en el borde entre los dos trozos.
			mapa.ColorChannel.PonColor(2, 0, new Color(1, 0, 0));
			mapa.ColorChannel.PonColor(2, 1, new Color(0, 1, 0));
			mapa.Layers[0].PonTile(1, 0, SUELO);
			mapa.Layers[1].PonTile(1, 0, SUELO);

			mapa.Build(false, true);

			Color[] colores = mapa.Layers[0].GetChunk(0, 0).mesh.colors;
			float[][] esperados = { new[] { 0.1875f, 0.0625f }, new[] { 0.5625f, 0.1875f }, new[] { 0.0625f, 0.1875f }, new[] { 0.1875f, 0.5625f } };
			for (int i = 0; i < 4; i++)
			{
				Assert.Equal(esperados[i][0], colores[i].r, 3);
				Assert.Equal(esperados[i][1], colores[i].g, 3);
			}
			// Una capa sin color se pinta toda de blanco.
			Assert.All(mapa.Layers[1].GetChunk(0, 0).mesh.colors, c => Assert.Equal(Color.white, c));
		}

		[Fact]
		public void SaltarLaMalla_SoloFueraDelEditor_YLaColisionSigue()
		{
			tk2dTileMap mapa = NuevoMapa(new LayerInfo { skipMeshGeneration = true });
			mapa.Layers[0].PonTile(0, 0, CAJA);
			SpriteChunk trozo = mapa.Layers[0].GetChunk(0, 0);

			mapa.Build(true, true);
			Assert.Equal(4, trozo.mesh.vertices.Length);

			mapa.Build(false, true);
			Assert.Empty(trozo.mesh.vertices);
			Assert.Equal(8, trozo.colliderMesh.vertices.Length);
		}

		[Fact]
		public void Soldadura_VerticesA001_YCarasCoincidentesFueraPorParejas()
		{
			tk2dTileMap mapa = NuevoMapa();
			mapa.Layers[0].PonTile(0, 0, CAJA);
			mapa.Layers[0].PonTile(1, 0, CAJA);
			mapa.Layers[0].PonTile(2, 0, MALLA);

			mapa.Build(false, true);

			// Dos cajas juntas: comparten cuatro vértices y pierden los dos lados que se tocan.
			Mesh cajas = mapa.Layers[0].GetChunk(0, 0).colliderMesh;
			Assert.Equal(12, cajas.vertices.Length);
			Assert.Equal(12, cajas.triangles.Length / 3);
			// La malla: el vértice a 0.005 del origen se suelda con él y el de 0.02 no; de la cara triple queda una,
			// junto a la que usa el de 0.02.
			Mesh malla = mapa.Layers[0].GetChunk(1, 0).colliderMesh;
			int lejos = System.Array.IndexOf(malla.vertices, new Vector3(0.02f, 0));
			Assert.Equal(4, malla.vertices.Length);
			Assert.Single(malla.vertices, v => v.x <= 0.005f && v.y == 0);
			Assert.Equal(2, malla.triangles.Length / 3);
			Assert.Single(malla.triangles, i => i == lejos);
		}

		[Fact]
		public void TrozoQueSeQuedaSinColision_PierdeSuMeshCollider()
		{
			tk2dTileMap mapa = NuevoMapa();
			mapa.Layers[0].PonTile(0, 0, CAJA);
			mapa.Layers[0].PonTile(1, 0, SUELO);
			mapa.Build(false, true);
			SpriteChunk trozo = mapa.Layers[0].GetChunk(0, 0);
			Mesh colision = trozo.colliderMesh;

			mapa.Layers[0].PonTile(0, 0, -1);
			mapa.Build(false, false);

			Assert.True(colision == null && trozo.colliderMesh == null);
			Assert.Null(trozo.gameObject.GetComponent<MeshCollider>());
		}
	}
}
