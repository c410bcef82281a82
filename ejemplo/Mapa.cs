// Orden `mapa` del ejemplo: un mapa de tiles pequeño pasa por RenderMeshBuilder y ColliderBuilder (src/tk2dRuntime)
// como lo haría el propio mapa, y se escribe lo que queda en cada trozo: su malla de dibujo y su malla de colisión.
using System.Linq;
using tk2dRuntime.TileMap;
using UnityEngine;

public static class Mapa
{
	/// <summary>Los sprites por su letra en los dibujos del mapa: S suelo, M muro, R rampa, C cofre ('.' es un tile vacío).</summary>
	const string SPRITES = "SMRC";

	/// <summary>Un cuadrado de 1 × 1 desde el origen del tile, con el material y la colisión que se le den.</summary>
	public static tk2dSpriteDefinition Cuadro(int material, tk2dSpriteDefinition.ColliderType tipo, Vector3[] colision, params int[] indices)
	{
		Vector3[] esquinas = { new Vector3(0, 0), new Vector3(1, 0), new Vector3(0, 1), new Vector3(1, 1) };
		return new tk2dSpriteDefinition
		{
			positions = esquinas,
			uvs = esquinas.Select(e => (Vector2)e).ToArray(),
			indices = new[] { 0, 3, 1, 2, 3, 0 },
			untrimmedBoundsData = new[] { new Vector3(0.5f, 0.5f), new Vector3(1, 1) },
			materialId = material,
			colliderType = tipo,
			colliderVertices = colision,
			colliderIndicesFwd = indices
		};
	}

	/// <summary>
	/// Mapa de 6 × 4 tiles en trozos de 3 × 2, dos materiales: una capa de suelo de tierra sin colisión, teñida por el
	/// canal de color, y una de muros de piedra (cajas), una rampa de tierra (malla de colisión) y un cofre que el juego
	/// pone como prefab.
	/// </summary>
	public static void Muestra()
	{
		Vector3[] caja = { new Vector3(0.5f, 0.5f), new Vector3(0.5f, 0.5f, 0.5f) };
		Vector3[] rampa = { new Vector3(0, 0, -0.5f), new Vector3(0, 0, 0.5f), new Vector3(1, 1, -0.5f), new Vector3(1, 1, 0.5f) };
		tk2dSpriteCollectionData coleccion = new tk2dSpriteCollectionData
		{
			materials = new[] { new Material("Tierra"), new Material("Piedra") },
			spriteDefinitions = new[] {
				Cuadro(0, tk2dSpriteDefinition.ColliderType.None, new Vector3[0]),
				Cuadro(1, tk2dSpriteDefinition.ColliderType.Box, caja),
				Cuadro(0, tk2dSpriteDefinition.ColliderType.Mesh, rampa, 0, 2, 1, 1, 2, 3),
				Cuadro(0, tk2dSpriteDefinition.ColliderType.Box, caja) }
		};
		LayerInfo[] capas = { new LayerInfo { name = "suelo", generateCollider = false }, new LayerInfo { name = "muros", useColor = false } };
		tk2dTileMapData datos = new tk2dTileMapData { tilePrefabs = new GameObject[4], Layers = capas };
		datos.tilePrefabs[SPRITES.IndexOf('C')] = new GameObject("Cofre");

		tk2dTileMap mapa = new GameObject("Mapa").AddComponent<tk2dTileMap>();
		mapa.data = datos;
		mapa.SpriteCollectionInst = coleccion;
		mapa.partitionSizeX = 3;
		mapa.partitionSizeY = 2;
		mapa.Crea(6, 4);
		string[] muros = { "MMMMMM", "M..R.C", "......", "MM...." }; // de arriba abajo
		for (int y = 0; y < 4; y++)
			for (int x = 0; x < 6; x++)
			{
				mapa.Layers[0].PonTile(x, y, SPRITES.IndexOf('S'));
				mapa.Layers[1].PonTile(x, y, SPRITES.IndexOf(muros[3 - y][x]));
			}
		mapa.ColorChannel.PonColor(3, 2, new Color(1, 0, 0));
		mapa.Build(false, true);
		Motor.salida("Mapa de 6 × 4 tiles en trozos de 3 × 2, construido para jugar (sin el cofre, que es un prefab):");

		for (int capa = 0; capa < 2; capa++)
			for (int y = 0; y < mapa.Layers[capa].numRows; y++)
				for (int x = 0; x < mapa.Layers[capa].numColumns; x++)
					Escribe("Capa " + capas[capa].name + ", trozo (" + x + "," + y + ")", mapa.Layers[capa].GetChunk(x, y));
	}

	static void Escribe(string titulo, SpriteChunk trozo)
	{
		if (trozo.IsEmpty)
		{
			Motor.salida(titulo + ": vacío");
			return;
		}
		Mesh m = trozo.mesh, c = trozo.colliderMesh;
		Material[] materiales = trozo.gameObject.renderer.materials;
		Motor.salida(titulo + ":");
		Motor.salida("  dibujo: " + m.vertices.Length + " vértices en " + Caja(m) + "; submallas: "
			+ string.Join(", ", Enumerable.Range(0, m.subMeshCount).Select(i => materiales[i].name + " " + m.GetTriangles(i).Length / 3 + " triángulos"))
			+ "; colores: " + string.Join(", ", m.colors.GroupBy(k => k.ToString()).OrderByDescending(g => g.Count()).Select(g => g.Key + " ×" + g.Count())));
		Motor.salida("  colisión: " + (c == null ? "ninguna" : c.vertices.Length + " vértices soldados, " + c.triangles.Length / 3 + " triángulos, en " + Caja(c)));
	}

	static string Caja(Mesh malla) { return malla.bounds.min + "-" + malla.bounds.max; }
}
