// Sustituto de iTween (no servido por ningún registro): interpolaciones por tiempo sobre un GameObject.
// Las claves se leen sin mirar mayúsculas (una clave mal escrita se ignora); todas las curvas van lineales.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	/// <summary>
	/// Only three easing names exist in this stub, unlike iTween, which defines many more.
	/// </summary>
	public enum EaseType { linear, easeOutElastic, easeOutBounce }

	Hashtable args;
	string tipo;
	float tiempo, duracion, retraso;
	bool empezado;
	Vector3 desde, hasta, aplicado;

	public static Hashtable Hash(params object[] valores)
	{
		Hashtable tabla = new Hashtable(StringComparer.OrdinalIgnoreCase);
		for (int i = 0; i + 1 < valores.Length; i += 2) tabla[valores[i]] = valores[i + 1];
		return tabla;
	}

	public static void ValueTo(GameObject objetivo, Hashtable args) { Lanza(objetivo, args, "value"); }
	public static void MoveTo(GameObject objetivo, Hashtable args) { Lanza(objetivo, args, "moveto"); }
	public static void MoveBy(GameObject objetivo, Hashtable args) { Lanza(objetivo, args, "moveby"); }
	public static void ScaleTo(GameObject objetivo, Hashtable args) { Lanza(objetivo, args, "scale"); }
	public static void RotateTo(GameObject objetivo, Hashtable args) { Lanza(objetivo, args, "rotate"); }

	static void Lanza(GameObject objetivo, Hashtable args, string tipo)
	{
		iTween t = objetivo.AddComponent<iTween>();
		t.args = new Hashtable(args, StringComparer.OrdinalIgnoreCase);
		t.tipo = tipo;
		t.duracion = t.Lee("time", 1f);
		t.retraso = t.Lee("delay", 0f);
	}

	/// <summary>El número de esa clave, o el valor dado si no está.</summary>
	float Lee(string clave, float actual) { return args[clave] == null ? actual : Convert.ToSingle(args[clave]); }

	Vector3 Destino(Vector3 actual)
	{
		if (args["scale"] is Vector3 v) return v;
		return new Vector3(Lee("x", actual.x), Lee("y", actual.y), Lee("z", actual.z));
	}

	void Empieza()
	{
		empezado = true;
		switch (tipo)
		{
			// ValueTo reads from and to only as numbers through Convert.ToSingle, and onupdate
			// gets a single float, unlike iTween, which can also tween vectors, colors and rects.
			case "value": desde = new Vector3(Lee("from", 0), 0); hasta = new Vector3(Lee("to", 0), 0); break;
			case "moveto": desde = transform.position; hasta = Destino(desde); break;
			case "moveby": desde = Vector3.zero; hasta = Destino(desde); break;
			case "scale": desde = transform.localScale; hasta = Destino(desde); break;
			case "rotate": desde = transform.localEulerAngles; hasta = Destino(desde); break;
		}
	}

	void Update()
	{
		tiempo += Time.deltaTime;
		if (tiempo < retraso) return;
		if (!empezado) Empieza();
		float t = duracion <= 0 ? 1 : Mathf.Clamp01((tiempo - retraso) / duracion);
		Vector3 ahora = desde + (hasta - desde) * t;
		switch (tipo)
		{
			case "value": if (args["onupdate"] != null) gameObject.SendMessage((string)args["onupdate"], ahora.x); break;
			case "moveto": transform.position = ahora; break;
			case "moveby": transform.position += ahora - aplicado; aplicado = ahora; break;
			case "scale": transform.localScale = ahora; break;
			case "rotate": transform.localEulerAngles = ahora; break;
		}
		if (t < 1) return;
		Destroy(this);
		if (args["oncomplete"] == null) return;
		GameObject destino = args["oncompletetarget"] as GameObject ?? gameObject;
		destino.SendMessage((string)args["oncomplete"], args["oncompleteparams"]);
	}
}
