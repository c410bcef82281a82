// Sustituto sencillo del motor Unity (no se reconstruye): objetos, componentes, jerarquía y mensajes.
// Solo los miembros que llaman los scripts del juego; el bucle de frames está en Motor.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string name_ = string.Empty;
		internal bool destruido;

		public virtual string name { get { return name_; } set { name_ = value; } }

		/// <summary>
		/// This stub destroys at once, so the object compares equal to null straight after the
		/// call; Unity waits until the end of the current frame, and the object keeps working until
		/// then.
		/// </summary>
		public static void Destroy(Object objeto) { DestroyImmediate(objeto); }

		/// <summary>Marca el objeto como destruido al momento; el motor lo quita al final del frame.</summary>
		public static void DestroyImmediate(Object objeto)
		{
			if (objeto == null) return;
			objeto.destruido = true;
			if (objeto is GameObject go)
			{
				foreach (Component c in go.componentes) c.destruido = true;
				foreach (Transform hijo in go.transform.hijos.ToArray()) DestroyImmediate(hijo.gameObject);
				if (go.transform.parent != null) go.transform.parent.hijos.Remove(go.transform);
			}
			else if (objeto is Component c && !(objeto is Transform))
				c.gameObject.componentes.Remove(c);
		}

		public static void DontDestroyOnLoad(Object objeto)
		{
			GameObject go = objeto is Component c ? c.gameObject : objeto as GameObject;
			if (go != null) go.transform.Raiz().gameObject.persistente = true;
		}

		static bool EsNulo(Object o) { return ReferenceEquals(o, null) || o.destruido; }
		public static implicit operator bool(Object o) { return !EsNulo(o); }
		public static bool operator ==(Object a, Object b)
		{
			if (EsNulo(a) || EsNulo(b)) return EsNulo(a) && EsNulo(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object u ? this == u : o == null && EsNulo(this); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name; }
	}

	public sealed class GameObject : Object
	{
		public int layer;
		public string tag = "Untagged";
		public readonly Transform transform;
		internal readonly List<Component> componentes = new List<Component>();
		internal bool persistente;
		internal readonly bool en_escena;

		public GameObject(string nombre) : this(nombre, true) { }

		/// <summary>Un recurso (prefab) no entra en la escena: ni se busca, ni se actualiza, ni se destruye al cargar.</summary>
		internal GameObject(string nombre, bool en_escena)
		{
			name = nombre;
			transform = new Transform { gameObject = this };
			componentes.Add(transform);
			this.en_escena = en_escena;
			if (en_escena) Motor.objetos.Add(this);
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public T GetComponent<T>() where T : class { return componentes.OfType<T>().FirstOrDefault(); }
		public T[] GetComponents<T>() where T : class { return componentes.OfType<T>().ToArray(); }
		public Component GetComponent(Type tipo) { return componentes.FirstOrDefault(c => tipo.IsInstanceOfType(c)); }
		public Component GetComponent(string tipo) { return componentes.FirstOrDefault(c => c.GetType().Name == tipo); }

		public T GetComponentInChildren<T>() where T : class
		{
			T propio = GetComponent<T>();
			if (propio != null) return propio;
			foreach (Transform hijo in transform.hijos)
			{
				T encontrado = hijo.gameObject.GetComponentInChildren<T>();
				if (encontrado != null) return encontrado;
			}
			return null;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type tipo)
		{
			Component c = (Component)Activator.CreateInstance(tipo, true);
			c.gameObject = this;
			componentes.Add(c);
			if (c is MonoBehaviour mb && en_escena) Motor.Nuevo(mb);
			return c;
		}

		/// <summary>Llama al método de ese nombre, público o privado, en cada script del objeto, con un argumento o sin él.</summary>
		public void SendMessage(string metodo, object valor = null)
		{
			bool recibido = false;
			foreach (Component c in componentes.ToArray())
			{
				if (!(c is MonoBehaviour) || c.destruido) continue;
				MethodInfo m = Motor.Metodo(c.GetType(), metodo);
				if (m == null) continue;
				ParameterInfo[] p = m.GetParameters();
				if (p.Length > 1) continue;
				object[] args = p.Length == 0 ? null : new[] { valor == null || p[0].ParameterType.IsInstanceOfType(valor) ? valor : Convert.ChangeType(valor, p[0].ParameterType) };
				Motor.Invoca(c, m, args);
				recibido = true;
			}
			// A call that no script receives is only logged here; in Unity the default option
			// requires a receiver, so the same call is reported as an error.
			if (!recibido) Debug.Log("SendMessage " + metodo + " has no receiver! (" + name + ")");
		}

		/// <summary>
		/// This stub matches the whole name exactly, so a '/' in the name is part of the name. In
		/// Unity a name containing '/' is read as a path through the hierarchy.
		/// </summary>
		public static GameObject Find(string nombre)
		{
			return Motor.objetos.FirstOrDefault(o => !o.destruido && o.name == nombre);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
		public Component GetComponent(string tipo) { return gameObject.GetComponent(tipo); }
		public T GetComponentInChildren<T>() where T : class { return gameObject.GetComponentInChildren<T>(); }
		public void SendMessage(string metodo, object valor = null) { gameObject.SendMessage(metodo, valor); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool despierto, iniciado;
		internal readonly List<Corrutina> corrutinas = new List<Corrutina>();

		public Coroutine StartCoroutine(IEnumerator rutina) { return Arranca(rutina, null); }

		public Coroutine StartCoroutine(string metodo)
		{
			return Arranca((IEnumerator)Motor.Metodo(GetType(), metodo).Invoke(this, null), metodo);
		}

		public void StopCoroutine(string metodo)
		{
			foreach (Corrutina c in corrutinas.Where(c => c.nombre == metodo).ToArray())
			{
				c.parada = true;
				corrutinas.Remove(c);
			}
		}

		/// <summary>Como en Unity, la corrutina corre al momento hasta su primer yield.</summary>
		Coroutine Arranca(IEnumerator rutina, string nombre)
		{
			Corrutina c = new Corrutina { rutina = rutina, nombre = nombre };
			corrutinas.Add(c);
			Motor.Avanza(this, c);
			return new Coroutine();
		}
	}

	internal class Corrutina
	{
		public IEnumerator rutina;
		public string nombre;
		public object espera;
		public float hasta;
		public int frame;
		public bool parada;
	}

	public class Coroutine : YieldInstruction { }
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float segundos;
		public WaitForSeconds(float segundos) { this.segundos = segundos; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	/// <summary>Posición del mundo = posición del padre en el mundo + la local (sin escala ni giro heredados).</summary>
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> hijos = new List<Transform>();
		Transform parent_;
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Vector3 localEulerAngles;

		public Transform parent
		{
			get { return parent_; }
			set
			{
				Vector3 mundo = position;
				if (parent_ != null) parent_.hijos.Remove(this);
				parent_ = value;
				if (value != null) value.hijos.Add(this);
				position = mundo;
			}
		}

		public Vector3 position
		{
			get { return parent_ == null ? localPosition : parent_.position + localPosition; }
			set { localPosition = parent_ == null ? value : value - parent_.position; }
		}

		public IEnumerator GetEnumerator() { return hijos.ToList().GetEnumerator(); }

		/// <summary>
		/// This stub looks only at direct children whose name is exactly the one given; Unity's
		/// Transform.Find also accepts a path such as "a/b".
		/// </summary>
		public Transform FindChild(string nombre)
		{
			return hijos.FirstOrDefault(h => !h.gameObject.destruido && h.gameObject.name == nombre);
		}

		/// <summary>
		/// This stub moves the object along world axes and ignores its rotation; Unity's Translate
		/// uses the object's own local axes by default.
		/// </summary>
		public void Translate(Vector3 traslacion) { position += traslacion; }

		/// <summary>El ángulo va en radianes, como en Unity.</summary>
		public void RotateAroundLocal(Vector3 eje, float angulo)
		{
			localEulerAngles += eje * (angulo * Mathf.Rad2Deg);
		}

		internal Transform Raiz() { return parent_ == null ? this : parent_.Raiz(); }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material[] materials = new Material[0];
	}
}
