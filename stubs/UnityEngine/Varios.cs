// Sustituto sencillo del motor Unity (no se reconstruye): tiempo, aplicación, registro, sonido, GUI inmediata,
// recursos (PNG y prefabs de marcador) y peticiones HTTP.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using StbImageSharp;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>Paso fijo de cada frame.</summary>
		public static float deltaTime = 1f / 60f;
		public static float time { get; internal set; }
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; }
		public static bool isWebPlayer { get { return false; } }

		/// <summary>La escena se carga al final del frame.</summary>
		public static void LoadLevel(string nombre)
		{
			if (Motor.HayEscena(nombre)) Motor.escena_pendiente = nombre;
			else Debug.Log("Level '" + nombre + "' couldn't be loaded");
		}

		public static void OpenURL(string direccion) { Motor.salida("Abre: " + direccion); }
		public static void ExternalEval(string codigo) { Motor.salida("JS: " + codigo); }
	}

	public static class Debug
	{
		public static void Log(object mensaje) { Motor.salida(mensaje == null ? "Null" : mensaje.ToString()); }
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1;
		public void Play() { Motor.salida("Sonido: " + name); }
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class GUIStyleState
	{
		public Color textColor;
	}

	public class GUIStyle
	{
		public TextAnchor alignment;
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();
	}

	/// <summary>Los campos de texto se cuentan en cada pasada de OnGUI; lo que el anfitrión escribe en el n-ésimo (desde 1) entra una vez.</summary>
	public static class GUI
	{
		internal static int campo;
		internal static readonly Dictionary<int, string> escrito = new Dictionary<int, string>();

		public static void Escribe(int n, string texto) { escrito[n] = texto; }

		public static string TextField(Rect posicion, string texto, int largo, GUIStyle estilo)
		{
			campo++;
			if (escrito.TryGetValue(campo, out string nuevo))
			{
				escrito.Remove(campo);
				texto = nuevo.Length > largo ? nuevo.Substring(0, largo) : nuevo;
			}
			return texto;
		}

		public static string PasswordField(Rect posicion, string texto, char mascara, int largo, GUIStyle estilo)
		{
			return TextField(posicion, texto, largo, estilo);
		}
	}

	public class Texture2D : Object
	{
		readonly byte[] rgba;
		public int width { get; private set; }
		public int height { get; private set; }

		internal Texture2D(ImageResult imagen)
		{
			width = imagen.Width;
			height = imagen.Height;
			rgba = imagen.Data;
		}

		/// <summary>y cuenta desde abajo, como en Unity; fuera de la imagen se toma el borde.</summary>
		public Color GetPixel(int x, int y)
		{
			x = Math.Clamp(x, 0, width - 1);
			y = Math.Clamp(y, 0, height - 1);
			int i = ((height - 1 - y) * width + x) * 4;
			return new Color32(rgba[i], rgba[i + 1], rgba[i + 2], rgba[i + 3]);
		}
	}

	/// <summary>
	/// Carga de la carpeta Resources junto al programa: un PNG como Texture2D, o un prefab de marcador (.prefab, texto):
	/// cada línea nombra un componente que lleva el objeto; las líneas con sangría son datos de ese componente
	/// y le llegan por su método privado Lee(string).
	/// </summary>
	public static class Resources
	{
		static readonly Dictionary<string, Object> cargados = new Dictionary<string, Object>();

		public static Object Load(string nombre)
		{
			if (cargados.TryGetValue(nombre, out Object hecho)) return hecho;
			string ruta = Path.Combine(AppContext.BaseDirectory, "Resources", nombre);
			Object recurso = null;
			if (File.Exists(ruta + ".png"))
				recurso = new Texture2D(ImageResult.FromMemory(File.ReadAllBytes(ruta + ".png"), ColorComponents.RedGreenBlueAlpha)) { name = nombre };
			else if (File.Exists(ruta + ".prefab"))
			{
				GameObject prefab = new GameObject(nombre, false);
				Component ultimo = null;
				foreach (string linea in File.ReadAllLines(ruta + ".prefab").Where(l => l.Trim().Length > 0))
				{
					if (char.IsWhiteSpace(linea[0]) && ultimo != null)
						Motor.Invoca(ultimo, Motor.Metodo(ultimo.GetType(), "Lee"), new object[] { linea.Trim() });
					else
						ultimo = prefab.AddComponent(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(linea.Trim())).First(t => t != null));
				}
				recurso = prefab;
			}
			if (recurso != null) cargados[nombre] = recurso;
			return recurso;
		}
	}

	/// <summary>Una petición GET real, terminada ya al volver del constructor.</summary>
	public class WWW : YieldInstruction
	{
		static readonly HttpClient cliente = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		public string text { get; private set; }
		public string error { get; private set; }
		public bool isDone { get { return true; } }

		public WWW(string direccion)
		{
			text = string.Empty;
			try
			{
				HttpResponseMessage respuesta = cliente.GetAsync(direccion).GetAwaiter().GetResult();
				text = respuesta.Content.ReadAsStringAsync().GetAwaiter().GetResult();
				if (!respuesta.IsSuccessStatusCode) error = (int)respuesta.StatusCode + " " + respuesta.ReasonPhrase;
			}
			catch (Exception e) { error = e.Message; }
		}
	}
}
