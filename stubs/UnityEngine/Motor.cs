// Sustituto sencillo del motor Unity (no se reconstruye): el bucle de frames que en Unity mueve el reproductor.
// El anfitrión (ejemplo/ o las pruebas) registra las escenas, las carga y pasa los frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Motor
	{
		internal static readonly List<GameObject> objetos = new List<GameObject>();
		static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> por_despertar = new List<MonoBehaviour>();
		static readonly Dictionary<string, Action> escenas = new Dictionary<string, Action>();
		static readonly Dictionary<string, MethodInfo> metodos = new Dictionary<string, MethodInfo>();
		static bool montando;
		internal static string escena_pendiente;

		/// <summary>Frames pasados desde el último Reinicia.</summary>
		public static int frame { get; private set; }

		/// <summary>Excepciones de los scripts: Unity las escribe y sigue; aquí además se guardan.</summary>
		public static readonly List<Exception> errores = new List<Exception>();

		/// <summary>Adónde va lo que el motor escribe (Debug.Log, escenas, sonidos, direcciones abiertas).</summary>
		public static Action<string> salida = Console.WriteLine;

		public static IEnumerable<GameObject> Objetos { get { return objetos.Where(o => !o.destruido).ToList(); } }

		public static void RegistraEscena(string nombre, Action montar) { escenas[nombre] = montar; }
		internal static bool HayEscena(string nombre) { return escenas.ContainsKey(nombre); }

		/// <summary>Carga una escena al momento (al final de un frame lo hace Application.LoadLevel).</summary>
		public static void CargaEscena(string nombre)
		{
			escena_pendiente = null;
			foreach (GameObject o in objetos.ToArray())
				if (!o.transform.Raiz().gameObject.persistente) Object.DestroyImmediate(o);
			Limpia();
			Application.loadedLevelName = nombre;
			salida("Escena: " + nombre);
			montando = true;
			try { escenas[nombre](); } finally { montando = false; }
			foreach (MonoBehaviour mb in por_despertar.ToArray()) Despierta(mb);
			por_despertar.Clear();
		}

		/// <summary>Un frame: Start de los scripts nuevos, Update, corrutinas, OnGUI y, al final, destrucciones y carga de escena.</summary>
		public static void Frame()
		{
			frame++;
			Time.time = frame * Time.deltaTime;
			for (int i = 0; i < scripts.Count; i++)
			{
				MonoBehaviour s = scripts[i];
				if (s.iniciado || !Vivo(s)) continue;
				s.iniciado = true;
				if (Llama(s, "Start") is IEnumerator rutina) s.StartCoroutine(rutina);
			}
			foreach (MonoBehaviour s in scripts.ToArray())
				if (s.iniciado && s.enabled && Vivo(s)) Llama(s, "Update");
			foreach (MonoBehaviour s in scripts.ToArray())
				foreach (Corrutina c in s.corrutinas.ToArray())
					if (!c.parada && Vivo(s) && Lista(c)) Avanza(s, c);
			GUI.campo = 0;
			foreach (MonoBehaviour s in scripts.ToArray())
				if (s.iniciado && s.enabled && Vivo(s)) Llama(s, "OnGUI");
			Limpia();
			if (escena_pendiente != null) CargaEscena(escena_pendiente);
		}

		public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

		/// <summary>Vacía el mundo, también lo que se guardó con DontDestroyOnLoad; las escenas siguen registradas.</summary>
		public static void Reinicia()
		{
			foreach (GameObject o in objetos.ToArray()) Object.DestroyImmediate(o);
			Limpia();
			escena_pendiente = null;
			frame = 0;
			Time.time = 0;
			errores.Clear();
			Input.Suelta();
			GUI.escrito.Clear();
			AudioListener.volume = 1;
		}

		internal static void Nuevo(MonoBehaviour mb)
		{
			scripts.Add(mb);
			if (montando) por_despertar.Add(mb);
			else Despierta(mb);
		}

		static void Despierta(MonoBehaviour mb)
		{
			if (mb.despierto || !Vivo(mb)) return;
			mb.despierto = true;
			Llama(mb, "Awake");
		}

		static bool Vivo(Component c) { return !c.destruido && !c.gameObject.destruido; }

		static void Limpia()
		{
			objetos.RemoveAll(o => o.destruido);
			scripts.RemoveAll(s => !Vivo(s));
		}

		static object Llama(MonoBehaviour s, string nombre)
		{
			MethodInfo m = Metodo(s.GetType(), nombre);
			return m == null || m.GetParameters().Length > 0 ? null : Invoca(s, m, null);
		}

		internal static MethodInfo Metodo(Type tipo, string nombre)
		{
			string clave = tipo.FullName + ":" + nombre;
			if (metodos.TryGetValue(clave, out MethodInfo m)) return m;
			for (Type t = tipo; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == nombre).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
			return metodos[clave] = m;
		}

		internal static object Invoca(object objeto, MethodInfo m, object[] args)
		{
			try { return m.Invoke(objeto, args); }
			catch (TargetInvocationException e) { Error(e.InnerException); return null; }
		}

		static void Error(Exception e)
		{
			errores.Add(e);
			salida("Excepción: " + e);
		}

		static bool Lista(Corrutina c)
		{
			if (c.frame >= frame) return false;
			if (c.espera is WaitForSeconds) return Time.time >= c.hasta - 1e-4f;
			if (c.espera is WWW www) return www.isDone;
			return true;
		}

		/// <summary>Corre la corrutina hasta su siguiente yield y apunta a qué espera.</summary>
		internal static void Avanza(MonoBehaviour s, Corrutina c)
		{
			bool sigue;
			try { sigue = c.rutina.MoveNext(); }
			catch (Exception e) { Error(e); sigue = false; }
			if (!sigue || c.parada)
			{
				s.corrutinas.Remove(c);
				return;
			}
			c.espera = c.rutina.Current;
			c.frame = frame;
			if (c.espera is WaitForSeconds w) c.hasta = Time.time + w.segundos;
		}
	}
}
