// Sustituto sencillo del motor Unity (no se reconstruye): entrada que fija el anfitrión, pantalla, cámara
// ortográfica y rayos contra colliders de caja.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum KeyCode { UpArrow, DownArrow, RightArrow, LeftArrow, X, Z }

	public struct Touch
	{
		public Vector2 position;
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> teclas = new HashSet<KeyCode>();
		static bool raton;
		public static Vector3 mousePosition;
		public static readonly List<Touch> toques = new List<Touch>();

		public static bool GetKey(KeyCode tecla) { return teclas.Contains(tecla); }
		public static bool GetMouseButton(int boton) { return boton == 0 && raton; }
		public static int touchCount { get { return toques.Count; } }
		public static Touch GetTouch(int i) { return toques[i]; }

		// Lo que hace el anfitrión.
		public static void Pulsa(KeyCode tecla, bool pulsada) { if (pulsada) teclas.Add(tecla); else teclas.Remove(tecla); }
		public static void Raton(Vector3? punto)
		{
			raton = punto.HasValue;
			if (punto.HasValue) mousePosition = punto.Value;
		}
		internal static void Suelta() { teclas.Clear(); raton = false; toques.Clear(); }
	}

	public static class Screen
	{
		public static int width = 960;
		public static int height = 640;
		public static bool fullScreen;
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 320;
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }

		/// <summary>La primera cámara con la etiqueta MainCamera.</summary>
		public static Camera mainCamera
		{
			get
			{
				return Motor.Objetos.Where(o => o.tag == "MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);
			}
		}

		/// <summary>Cámara ortográfica mirando hacia +z: el punto de pantalla (0,0) es la esquina de abajo a la izquierda.</summary>
		public Ray ScreenPointToRay(Vector3 punto)
		{
			float escala = orthographicSize * 2 / pixelHeight;
			Vector3 p = transform.position;
			return new Ray(new Vector3(p.x + (punto.x - pixelWidth / 2f) * escala, p.y + (punto.y - pixelHeight / 2f) * escala, p.z), Vector3.forward);
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public static class Physics
	{
		/// <summary>El collider de caja más cercano que cruza el rayo, entre los de las capas de la máscara.</summary>
		public static bool Raycast(Ray rayo, out RaycastHit hit, float distancia, int mascara)
		{
			hit = new RaycastHit { distance = float.PositiveInfinity };
			foreach (GameObject o in Motor.Objetos)
			{
				if ((mascara & (1 << o.layer)) == 0) continue;
				foreach (BoxCollider caja in o.componentes.OfType<BoxCollider>())
				{
					if (!caja.enabled) continue;
					float t = Corte(rayo, o.transform.position + caja.center, caja.size / 2);
					if (t >= 0 && t <= distancia && t < hit.distance)
						hit = new RaycastHit { distance = t, point = rayo.origin + rayo.direction * t, collider = caja };
				}
			}
			return hit.collider != null;
		}

		/// <summary>Distancia a la entrada del rayo en la caja (por planos), o -1 si no la cruza.</summary>
		static float Corte(Ray r, Vector3 centro, Vector3 mitad)
		{
			float entra = 0, sale = float.PositiveInfinity;
			float[] o = { r.origin.x, r.origin.y, r.origin.z }, d = { r.direction.x, r.direction.y, r.direction.z };
			float[] min = { centro.x - mitad.x, centro.y - mitad.y, centro.z - mitad.z }, max = { centro.x + mitad.x, centro.y + mitad.y, centro.z + mitad.z };
			for (int i = 0; i < 3; i++)
			{
				if (d[i] == 0)
				{
					if (o[i] < min[i] || o[i] > max[i]) return -1;
					continue;
				}
				float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
				entra = System.Math.Max(entra, System.Math.Min(t1, t2));
				sale = System.Math.Min(sale, System.Math.Max(t1, t2));
			}
			return entra <= sale ? entra : -1;
		}
	}
}
