// Sustituto de 2D Toolkit (no servido por ningún registro): el mapa de tiles, sus datos y la colección de sprites
// que usan los constructores de mallas de src/tk2dRuntime/TileMap. El mapa se parte en capas y cada capa en trozos
// (SpriteChunk) de partitionSizeX × partitionSizeY tiles; el canal de color guarda un color por esquina de tile.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using tk2dRuntime.TileMap;
using UnityEngine;

public class tk2dSpriteDefinition
{
	public enum ColliderType { None, Box, Mesh }

	/// <summary>Vértices del sprite respecto al origen de su tile, con sus uv; indices va de tres en tres.</summary>
	public Vector3[] positions = new Vector3[0];
	public Vector2[] uvs = new Vector2[0];
	public int[] indices = new int[0];
	/// <summary>Centro y tamaño del sprite sin recortar.</summary>
	public Vector3[] untrimmedBoundsData = { Vector3.zero, Vector3.zero };
	public int materialId;
	public ColliderType colliderType;
	/// <summary>En una caja, el centro y la mitad del tamaño; en una malla, sus vértices.</summary>
	public Vector3[] colliderVertices = new Vector3[0];
	public int[] colliderIndicesFwd = new int[0];
}

public class tk2dSpriteCollectionData
{
	public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];
	public Material[] materials = new Material[0];
}

public class tk2dTileMapData
{
	/// <summary>La esquina por la que se empieza a recorrer cada trozo: lo que se recorre después se dibuja encima.</summary>
	public enum SortMethod { AbajoIzquierda, AbajoDerecha, ArribaIzquierda, ArribaDerecha }

	public Vector3 tileSize = Vector3.one;
	public SortMethod sortMethod;
	/// <summary>Uno por sprite: el prefab que pone el juego en lugar del tile, o null.</summary>
	public GameObject[] tilePrefabs = new GameObject[0];
	/// <summary>
	/// Los LayerInfo del juego (src/tk2dRuntime/TileMap), que este ensamblado no ve: por eso van sin tipo.
	/// </summary>
	public dynamic[] Layers = new dynamic[0];
	/// <summary>Lo que se corren las filas impares, en tiles (x 0.5 en un mapa escalonado); los constructores usan solo x.</summary>
	public Vector2 desplazamiento_filas;

	public int NumLayers { get { return Layers.Length; } }

	public void GetTileOffset(out float x, out float y)
	{
		x = desplazamiento_filas.x;
		y = desplazamiento_filas.y;
	}
}

public class tk2dTileMap : MonoBehaviour
{
	public tk2dTileMapData data;
	public tk2dSpriteCollectionData SpriteCollectionInst;
	public int partitionSizeX = 32, partitionSizeY = 32;
	public Layer[] Layers = new Layer[0];
	public ColorChannel ColorChannel;
	public bool serializeRenderData;

	/// <summary>Las mallas que cambiaron en el último Build: las que el editor volvería a guardar.</summary>
	public readonly HashSet<Mesh> mallas_tocadas = new HashSet<Mesh>();

	/// <summary>Hace, vacías, una capa por cada capa de data y el canal de color, para un mapa de ancho × alto tiles.</summary>
	public void Crea(int ancho, int alto)
	{
		Layers = Enumerable.Range(0, data.NumLayers).Select(i => new Layer(ancho, alto, partitionSizeX, partitionSizeY)).ToArray();
		ColorChannel = new ColorChannel(ancho, alto, partitionSizeX, partitionSizeY);
	}

	public Mesh GetOrCreateMesh() { return new Mesh { name = name + " malla" }; }

	public void TouchMesh(Mesh malla) { mallas_tocadas.Add(malla); }

	/// <summary>
	/// Da su objeto (hijo del mapa, con MeshFilter y Renderer) a cada trozo con tiles que no lo tenga, pasa los dos
	/// constructores de src y deja todo limpio. Sin forceBuild solo se rehace lo sucio; fuera del editor (editMode
	/// falso) se dejan fuera los tiles con prefab.
	/// </summary>
	public void Build(bool editMode, bool forceBuild)
	{
		mallas_tocadas.Clear();
		for (int capa = 0; capa < Layers.Length; capa++)
			for (int y = 0; y < Layers[capa].numRows; y++)
				for (int x = 0; x < Layers[capa].numColumns; x++)
				{
					SpriteChunk trozo = Layers[capa].GetChunk(x, y);
					if (trozo.IsEmpty || trozo.gameObject != null) continue;
					trozo.gameObject = new GameObject("Capa " + capa + " trozo " + x + "," + y);
					trozo.gameObject.transform.parent = transform;
					trozo.gameObject.AddComponent<MeshFilter>();
					trozo.gameObject.AddComponent<Renderer>();
				}
		Constructor("RenderMeshBuilder").Invoke(null, BindingFlags.DoNotWrapExceptions, null, new object[] { this, editMode, forceBuild }, null);
		Constructor("ColliderBuilder").Invoke(null, BindingFlags.DoNotWrapExceptions, null, new object[] { this, forceBuild }, null);
		foreach (Layer capa in Layers)
			foreach (SpriteChunk trozo in capa.trozos) trozo.Dirty = false;
		foreach (ColorChunk trozo in ColorChannel.trozos) trozo.Dirty = false;
	}

	/// <summary>El Build de un constructor del juego, buscado por nombre: ya está cargado, pues sus LayerInfo están en data.</summary>
	static MethodInfo Constructor(string clase)
	{
		return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType("tk2dRuntime.TileMap." + clase)).First(t => t != null).GetMethod("Build");
	}
}

namespace tk2dRuntime.TileMap
{
	public class SpriteChunk
	{
		/// <summary>Un id de sprite por tile, fila a fila desde abajo; -1 es un tile vacío.</summary>
		public int[] spriteIds;
		public bool Dirty;
		public GameObject gameObject;
		public Mesh mesh, colliderMesh;
		public MeshCollider meshCollider;

		public SpriteChunk(int divX, int divY) { spriteIds = Enumerable.Repeat(-1, divX * divY).ToArray(); }

		public bool IsEmpty { get { return spriteIds.All(id => id < 0); } }

		/// <summary>Destruye la malla de colisión y el MeshCollider que la usaba.</summary>
		public void DestroyColliderData(tk2dTileMap tileMap)
		{
			UnityEngine.Object.DestroyImmediate(colliderMesh);
			colliderMesh = null;
			UnityEngine.Object.DestroyImmediate(meshCollider);
			meshCollider = null;
		}
	}

	public class Layer
	{
		public readonly int numColumns, numRows, divX, divY;
		internal readonly SpriteChunk[] trozos;

		/// <summary>Todos los tiles vacíos y ningún trozo sucio.</summary>
		public Layer(int ancho, int alto, int divX, int divY)
		{
			this.divX = divX;
			this.divY = divY;
			numColumns = (ancho + divX - 1) / divX;
			numRows = (alto + divY - 1) / divY;
			trozos = Enumerable.Range(0, numColumns * numRows).Select(i => new SpriteChunk(divX, divY)).ToArray();
		}

		public bool IsEmpty { get { return trozos.All(t => t.IsEmpty); } }

		public SpriteChunk GetChunk(int x, int y) { return trozos[y * numColumns + x]; }

		/// <summary>Pone el sprite id (o -1) en el tile (x, y) del mapa y ensucia su trozo.</summary>
		public void PonTile(int x, int y, int id)
		{
			SpriteChunk trozo = GetChunk(x / divX, y / divY);
			trozo.spriteIds[(y % divY) * divX + x % divX] = id;
			trozo.Dirty = true;
		}
	}

	public class ColorChunk
	{
		/// <summary>(divX + 1) × (divY + 1) esquinas, fila a fila desde abajo; vacío mientras el trozo no tenga color.</summary>
		public Color32[] colors = new Color32[0];
		public bool Dirty;
	}

	public class ColorChannel
	{
		public Color clearColor = Color.white;
		readonly int numColumns, numRows, divX, divY;
		internal readonly ColorChunk[] trozos;

		public ColorChannel(int ancho, int alto, int divX, int divY)
		{
			this.divX = divX;
			this.divY = divY;
			numColumns = (ancho + divX - 1) / divX;
			numRows = (alto + divY - 1) / divY;
			trozos = Enumerable.Range(0, numColumns * numRows).Select(i => new ColorChunk()).ToArray();
		}

		public bool IsEmpty { get { return trozos.All(t => t.colors.Length == 0); } }

		public ColorChunk GetChunk(int x, int y) { return trozos[y * numColumns + x]; }

		/// <summary>
		/// Da color a la esquina (x, y) del mapa (de 0 a ancho y de 0 a alto). Una esquina en el borde entre trozos
		/// está en cada uno de ellos; un trozo que aún no tenía color lo toma todo de clearColor.
		/// </summary>
		public void PonColor(int x, int y, Color color)
		{
			for (int cy = Math.Max(0, y - 1) / divY; cy <= Math.Min(y / divY, numRows - 1); cy++)
				for (int cx = Math.Max(0, x - 1) / divX; cx <= Math.Min(x / divX, numColumns - 1); cx++)
				{
					ColorChunk trozo = GetChunk(cx, cy);
					if (trozo.colors.Length == 0) trozo.colors = Enumerable.Repeat((Color32)clearColor, (divX + 1) * (divY + 1)).ToArray();
					trozo.colors[(y - cy * divY) * (divX + 1) + x - cx * divX] = color;
					trozo.Dirty = true;
				}
		}
	}

	public static class BuilderUtil
	{
		/// <summary>Principio, fin (excluido) y paso de x y de y para recorrer un trozo de w × h tiles.</summary>
		public static void GetLoopOrder(tk2dTileMapData.SortMethod orden, int w, int h,
			out int xStart, out int xEnd, out int xStep, out int yStart, out int yEnd, out int yStep)
		{
			bool derecha = orden == tk2dTileMapData.SortMethod.AbajoDerecha || orden == tk2dTileMapData.SortMethod.ArribaDerecha;
			bool arriba = orden == tk2dTileMapData.SortMethod.ArribaIzquierda || orden == tk2dTileMapData.SortMethod.ArribaDerecha;
			xStart = derecha ? w - 1 : 0;
			xEnd = derecha ? -1 : w;
			xStep = derecha ? -1 : 1;
			yStart = arriba ? h - 1 : 0;
			yEnd = arriba ? -1 : h;
			yStep = arriba ? -1 : 1;
		}
	}
}
