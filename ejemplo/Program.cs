/*
 * Runs the game from text commands. Main registers the scenes, loads Menu and reads standard input
 * until it ends. The server is disposed when input ends. Lee skips blank and comment lines and
 * passes each other line to Orden, which echoes it and dispatches on its first word. Busca
 * resolves names and paths for click and ver. Ver prints an object's state and, through
 * reflection, its scripts' public members, each formatted by Valor.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Hace la parte de Unity: registra las escenas, arranca el sustituto del servidor, carga el Menu
/// y lee ordenes escritas, una por linea.
/// </summary>
public static class Program {

	public static void Main () {
		Escenas.Registra();
		using (Sustitutos.ServidorJuego servidor = Escenas.Servidor()) {
			Motor.CargaEscena("Menu");
			Lee(Console.In);
		}
	}

	/// <summary>Ejecuta las ordenes hasta el final de la entrada; las lineas con # son comentarios.</summary>
	public static void Lee (System.IO.TextReader entrada) {
		string linea;
		while ((linea = entrada.ReadLine()) != null) {
			// Only the untrimmed line is checked for '#', so "  # x" is not a comment; it reaches
			// Orden as the unknown command "#".
			if (linea.Trim().Length > 0 && !linea.StartsWith("#")) Orden(linea.Trim());
		}
	}

	static void Orden (string linea) {
		Motor.salida("> " + linea);
		// The line is split on single spaces, so double spaces leave empty parts. For example,
		// "raton  10 20" gives four parts and prints the usage text. resto is everything after the
		// first word.
		string[] partes = linea.Split(' ');
		string resto = linea.Substring(partes[0].Length).Trim();
		switch (partes[0]) {
			case "frames":
				if (int.TryParse(resto, out int n)) Motor.Frames(n);
				else Motor.salida("Numero de frames no valido: " + resto);
				return;
			case "tecla":
			case "suelta":
				// "tecla raton" and "suelta raton" make the same Input.Raton(null) call. Any other
				// word must parse as a KeyCode; "tecla" presses the key and "suelta" releases it.
				if (resto == "raton") Input.Raton(null);
				else if (Enum.TryParse(resto, out KeyCode tecla)) Input.Pulsa(tecla, partes[0] == "tecla");
				else Motor.salida("Tecla desconocida: " + resto + " (" + string.Join(", ", Enum.GetNames(typeof(KeyCode))) + ")");
				return;
			case "raton":
				if (partes.Length == 3 && float.TryParse(partes[1], out float x) && float.TryParse(partes[2], out float y)) Input.Raton(new Vector3(x, y, 0));
				else Motor.salida("Uso: raton X Y");
				return;
			case "click":
				GameObject objeto = Busca(resto);
				// The click goes straight to the object with SendMessage. Mouse position and
				// colliders play no part.
				if (objeto != null) objeto.SendMessage("OnMouseDown");
				return;
			case "escribe":
				// The text starts after the first match of the number in the line. For "escribe 1
				// hola mundo", IndexOf("1") is 8, so the text is "hola mundo".
				if (partes.Length >= 2 && int.TryParse(partes[1], out int campo)) GUI.Escribe(campo, linea.Substring(linea.IndexOf(partes[1]) + partes[1].Length).Trim());
				else Motor.salida("Uso: escribe N texto");
				return;
			case "ver":
				// A bare "ver" prints only the top-level list in Motor.Objetos. "ver X" prints X
				// and its whole subtree.
				if (resto.Length == 0) {
					Motor.salida(string.Format("AudioListener volumen={0:0.##}", AudioListener.volume));
					foreach (GameObject o in Motor.Objetos) Ver(o);
				} else {
					GameObject raiz = Busca(resto);
					if (raiz != null) VerRama(raiz);
				}
				return;
			case "mapa":
				Mapa.Muestra();
				return;
		}
		// This is reached only when no case returned.
		Motor.salida("Orden desconocida: " + partes[0] + " (frames, tecla, suelta, raton, click, escribe, ver, mapa)");
	}

	/// <summary>Por nombre, o por ruta con / desde un objeto con el primer nombre.</summary>
	static GameObject Busca (string nombre) {
		string[] ruta = nombre.Split('/');
		GameObject objeto = GameObject.Find(ruta[0]);
		// The first name is found with GameObject.Find, and each later one with FindChild one
		// level down. The loop stops at the first missing step.
		for (int i = 1; i < ruta.Length && objeto != null; i++) {
			Transform hijo = objeto.transform.FindChild(ruta[i]);
			objeto = hijo == null ? null : hijo.gameObject;
		}
		// Busca reports the failure itself, so callers only check for null.
		if (objeto == null) Motor.salida("No hay ningun objeto " + nombre);
		return objeto;
	}

	static void VerRama (GameObject objeto) {
		Ver(objeto);
		// Depth first, each parent before its children.
		foreach (Transform hijo in objeto.transform) VerRama(hijo.gameObject);
	}

	static string Ruta (Transform t) {
		return t.parent == null ? t.gameObject.name : Ruta(t.parent) + "/" + t.gameObject.name;
	}

	/// <summary>Ruta, posicion, giro en z, sprite, texto, volumen, si se ve, y los campos y propiedades publicos de sus scripts.</summary>
	static void Ver (GameObject objeto) {
		string linea = Ruta(objeto.transform) + " " + objeto.transform.position;
		if (objeto.transform.localEulerAngles.z != 0) linea += string.Format(" giro={0:0.##}", objeto.transform.localEulerAngles.z);
		tk2dSprite sprite = objeto.GetComponent<tk2dSprite>();
		if (sprite != null && sprite.nombre_sprite.Length > 0) linea += " sprite=" + sprite.nombre_sprite;
		tk2dTextMesh texto = objeto.GetComponent<tk2dTextMesh>();
		if (texto != null) linea += " texto=\"" + (texto.texto_mostrado ?? string.Empty).Replace("\n", "\\n") + "\"";
		AudioSource fuente = objeto.GetComponent<AudioSource>();
		if (fuente != null) linea += string.Format(" volumen={0:0.##}", fuente.volume);
		Renderer renderer = objeto.GetComponent<Renderer>();
		// An object is "visible" only if its renderer is enabled, its x scale is nonzero, and its
		// sprite, if it has one, has alpha above 0.
		if (renderer != null) linea += renderer.enabled && objeto.transform.localScale.x != 0 && (sprite == null || sprite.color.a > 0) ? " visible" : " oculto";
		Motor.salida(linea);
		foreach (MonoBehaviour script in objeto.GetComponents<MonoBehaviour>()) {
			Type tipo = script.GetType();
			// Scripts from the tk2dSprite assembly are skipped; only the game's own scripts are
			// listed.
			if (tipo.Assembly == typeof(tk2dSprite).Assembly) continue;
			// Only public members declared on the script's own type are listed; inherited members,
			// delegate fields and indexers are left out.
			var valores = tipo.GetFields(BindingFlags.Public | BindingFlags.Instance).Where(c => c.DeclaringType == tipo && !typeof(Delegate).IsAssignableFrom(c.FieldType)).Select(c => c.Name + "=" + Valor(() => c.GetValue(script)))
				.Concat(tipo.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.DeclaringType == tipo && p.CanRead && p.GetIndexParameters().Length == 0).Select(p => p.Name + "=" + Valor(() => p.GetValue(script))));
			Motor.salida("    " + tipo.Name + " " + string.Join(" ", valores));
		}
	}

	static string Valor (Func<object> lee) {
		try {
			object valor = lee();
			// Strings are checked before IEnumerable, since a string is IEnumerable and would
			// otherwise print as a list of characters.
			if (valor is string texto) return "\"" + texto.Replace("\n", "\\n") + "\"";
			// Unity's == treats a destroyed object as null, so it prints "null" instead of
			// throwing on .name.
			if (valor is UnityEngine.Object objeto) return objeto == null ? "null" : objeto.name;
			if (valor is IEnumerable lista) return "[" + string.Join(", ", lista.Cast<object>().Select(v => v is UnityEngine.Object o ? o.name : v)) + "]";
			return valor == null ? "null" : valor.ToString();
		} catch (Exception) {
			// A getter that throws prints "?", so the rest of the line still prints.
			return "?";
		}
	}
}
