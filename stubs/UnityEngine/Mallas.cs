// Sustituto sencillo del motor Unity (no se reconstruye): materiales y mallas que usa el mapa de tiles,
// con los componentes que las llevan (MeshFilter para dibujar, MeshCollider para chocar).
using System;
using System.Linq;

namespace UnityEngine
{
	public class Material : Object
	{
		public Material(string nombre) { name = nombre; }
	}

	public struct Bounds
	{
		public Vector3 center, size;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
		public Vector3 min { get { return center - size / 2; } }
		public Vector3 max { get { return center + size / 2; } }
	}

	/// <summary>Los índices de los triángulos van por submalla; cada submalla se dibuja con su material.</summary>
	public class Mesh : Object
	{
		int[][] submallas = { new int[0] };
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];
		public Vector3[] normals = new Vector3[0];
		public Bounds bounds;

		/// <summary>Al crecer, las submallas nuevas empiezan sin triángulos; al menguar se pierden las de más.</summary>
		public int subMeshCount
		{
			get { return submallas.Length; }
			set
			{
				int antes = submallas.Length;
				Array.Resize(ref submallas, value);
				for (int i = antes; i < value; i++) submallas[i] = new int[0];
			}
		}

		/// <summary>Todos los triángulos, submalla tras submalla; al asignarlos la malla queda con una sola submalla.</summary>
		public int[] triangles
		{
			get { return submallas.SelectMany(s => s).ToArray(); }
			set { submallas = new[] { Comprueba(value) }; }
		}

		public void SetTriangles(int[] triangulos, int submalla) { submallas[submalla] = Comprueba(triangulos); }
		public int[] GetTriangles(int submalla) { return (int[])submallas[submalla].Clone(); }

		/// <summary>Como en Unity, no se aceptan triángulos a medias ni índices fuera de los vértices.</summary>
		int[] Comprueba(int[] triangulos)
		{
			if (triangulos.Length % 3 != 0 || triangulos.Any(i => i < 0 || i >= vertices.Length))
				throw new ArgumentException("Los triángulos de " + name + " no casan con sus " + vertices.Length + " vértices");
			return (int[])triangulos.Clone();
		}

		/// <summary>Quita vértices, uv, colores, normales y triángulos: queda una submalla vacía.</summary>
		public void Clear()
		{
			vertices = new Vector3[0];
			uv = new Vector2[0];
			colors = new Color[0];
			normals = new Vector3[0];
			submallas = new[] { new int[0] };
			bounds = new Bounds();
		}

		/// <summary>La caja más pequeña que contiene todos los vértices (centro y tamaño 0 si no hay).</summary>
		public void RecalculateBounds()
		{
			if (vertices.Length == 0) { bounds = new Bounds(); return; }
			Vector3 min = vertices[0], max = vertices[0];
			foreach (Vector3 v in vertices)
			{
				min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
				max = new Vector3(Math.Max(max.x, v.x), Math.Max(max.y, v.y), Math.Max(max.z, v.z));
			}
			bounds = new Bounds((min + max) / 2, max - min);
		}

		/// <summary>
		/// La normal de cada vértice es la media de las de sus triángulos. Como en Unity, la cara que se ve es la
		/// que recorre sus vértices en el sentido del reloj: un triángulo en el plano xy así visto desde -z da (0, 0, -1).
		/// </summary>
		public void RecalculateNormals()
		{
			Vector3[] suma = new Vector3[vertices.Length];
			int[] t = triangles;
			for (int i = 0; i < t.Length; i += 3)
			{
				Vector3 a = vertices[t[i + 1]] - vertices[t[i]], b = vertices[t[i + 2]] - vertices[t[i]];
				Vector3 normal = new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
				for (int j = 0; j < 3; j++) suma[t[i + j]] += normal;
			}
			normals = suma.Select(n =>
			{
				float largo = Mathf.Sqrt(n.x * n.x + n.y * n.y + n.z * n.z);
				return largo > 0 ? n / largo : n;
			}).ToArray();
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
	}
}
