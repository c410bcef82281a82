using UnityEngine;
using Brivitra;

/// <summary>
/// Objeto que vive en todas las escenas: servidor, sonidos y botonera, y el paso entre escenas.
/// </summary>
public class General : MonoBehaviour {

	// Referencias
	public Server server;
	public Sonidos sonidos;
	public GeneralBotonera general_botonera;

	void Awake () {
		// Al volver al menu la escena trae otro General: se queda el primero.
		if (GameObject.Find(gameObject.name) != gameObject) {
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);

		server = GetComponentInChildren<Server>();
		sonidos = GetComponentInChildren<Sonidos>();
		general_botonera = GetComponentInChildren<GeneralBotonera>();
	}

	/// <summary>
	/// Camino entre las escenas Menu, Enfrentamiento, Juego y Resultado.
	/// </summary>
	public void Evento (string accion, string origen) {
		switch (origen + "/" + accion) {
			case "MENU/JUGAR":
			case "RESULTADO/REPETIR":
				Application.LoadLevel("Enfrentamiento");
				break;
			case "ENFRENTAMIENTO/JUGAR":
			case "JUEGO/REINICIAR":
				Application.LoadLevel("Juego");
				break;
			case "JUEGO/SALIR":
			case "RESULTADO/MENU":
				Application.LoadLevel("Menu");
				break;
			case "JUEGO/FIN":
				Application.LoadLevel("Resultado");
				break;
			case "RESULTADO/PRINCIPAL":
				// Con usuario, la pagina del premio; sin el, al menu para iniciar sesion.
				if (Global.user_id != "-1") Application.OpenURL(Global.url_premio);
				else Application.LoadLevel("Menu");
				break;
		}
	}

	/// <summary>
	/// En el partido la botonera muestra un solo boton, el de pausa.
	/// </summary>
	public void BotonAccion () {
		GameObject juego = GameObject.Find("Juego");
		if (juego != null && !juego.GetComponent<Juego>().en_pausa) {
			juego.GetComponent<Juego>().Accion("PAUSA");
		}
	}

	public void FullScreenToggle () {
		Screen.fullScreen = !Screen.fullScreen;
	}
}
