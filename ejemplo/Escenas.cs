/*
 * Builds the game's four scenes in code and starts the game server. Registra gives each scene
 * builder to Motor under the names that General.Evento loads. Each builder creates named
 * GameObjects with components and parents. The helpers stack: Obj creates, parents, positions and
 * adds components. Sprite adds Renderer and tk2dSprite. Boton adds ReceptorRaton and a BoxCollider
 * on top of Sprite, and Texto adds a tk2dTextMesh. The scripts find these objects with
 * GameObject.Find, so names and parents must stay as written.
 */
using System;
using Brivitra;
using UnityEngine;

/// <summary>
/// Las cuatro escenas, puestas en codigo: solo los objetos que buscan sus scripts (los ficheros de escena de Unity no se escriben).
/// </summary>
public static class Escenas {

	/// <summary>
	/// This must run before any scene is loaded by name; Program.Main calls it before
	/// Motor.CargaEscena("Menu").
	/// </summary>
	public static void Registra () {
		Motor.RegistraEscena("Menu", Menu);
		Motor.RegistraEscena("Enfrentamiento", Enfrentamiento);
		Motor.RegistraEscena("Juego", Juego);
		Motor.RegistraEscena("Resultado", Resultado);
	}

	/// <summary>El sustituto del servidor del juego, en las direcciones de Global.</summary>
	public static Sustitutos.ServidorJuego Servidor () {
		// Global.hash_array is the same array Server signs with. The users file path is built from
		// AppContext.BaseDirectory, so it does not depend on the current directory.
		Sustitutos.ServidorJuego servidor = new Sustitutos.ServidorJuego(Global.internet_test_ruta, Global.server_peticiones_base, Global.server_peticiones_auth, Global.hash_array, System.IO.Path.Combine(AppContext.BaseDirectory, "usuarios.txt"));
		// The server is started before it is returned, so the caller gets it running; Program
		// disposes it with a using block.
		servidor.Inicia();
		return servidor;
	}

	// Utilidades
	static GameObject Obj (string nombre, GameObject padre, float x, float y, params Type[] componentes) {
		GameObject objeto = new GameObject(nombre);
		// The parent is set before localPosition, so x and y are relative to the parent. With no
		// parent, they are world coordinates.
		if (padre != null) objeto.transform.parent = padre.transform;
		objeto.transform.localPosition = new Vector3(x, y, 0);
		foreach (Type tipo in componentes) objeto.AddComponent(tipo);
		return objeto;
	}

	static GameObject Sprite (string nombre, GameObject padre, float x, float y, params Type[] componentes) {
		// Renderer and tk2dSprite always come first; the caller's extra components are added after
		// them.
		GameObject objeto = Obj(nombre, padre, x, y, typeof(Renderer), typeof(tk2dSprite));
		foreach (Type tipo in componentes) objeto.AddComponent(tipo);
		return objeto;
	}

	static GameObject Texto (string nombre, GameObject padre, float x, float y) {
		return Obj(nombre, padre, x, y, typeof(Renderer), typeof(tk2dTextMesh));
	}

	/// <summary>Un boton: sprite, receptor del raton y collider.</summary>
	static GameObject Boton (string nombre, GameObject padre, float x, float y) {
		GameObject boton = Sprite(nombre, padre, x, y, typeof(ReceptorRaton));
		// The collider gives every button the same 160×80 hit area, whatever its sprite.
		boton.AddComponent<BoxCollider>().size = new Vector3(160, 80, 10);
		return boton;
	}

	/// <summary>La camara principal; con fade, el Fade que buscan Menu, Enfrentamiento y Resultado.</summary>
	static GameObject Camara (float orthographic_size, bool con_fade, params Type[] componentes) {
		GameObject camara = Obj("Camara", null, 0, 0, typeof(Camera));
		// The camera sits at z -1000, in front of the objects placed at z 0.
		camara.transform.localPosition = new Vector3(0, 0, -1000);
		camara.tag = "MainCamera";
		// orthographicSize is half the visible height. At 320 the view shows 640 units; the Juego
		// camera at 640 shows twice as much.
		camara.GetComponent<Camera>().orthographicSize = orthographic_size;
		foreach (Type tipo in componentes) camara.AddComponent(tipo);
		// Fade is a child of the camera at its origin, so it covers the view wherever the camera
		// goes.
		if (con_fade) Sprite("Fade", camara, 0, 0, typeof(Fade));
		return camara;
	}

	// Escenas
	static void Menu () {
		// General comes first, and its Awake keeps the first object named "General". When Menu is
		// loaded again, this new copy destroys itself.
		GameObject general = Obj("General", null, 0, 0, typeof(General));
		Obj("Server", general, 0, 0, typeof(Server));
		GameObject sonidos = Obj("Sonidos", general, 0, 0, typeof(Sonidos));
		// Each name becomes a child of Sonidos with its own AudioSource.
		foreach (string sonido in new[] { "_Theme", "_Ambiente", "_Versus", "_Instrucciones", "_RollOver", "_Sonidito1", "_Sonidito2", "_Sonidito3", "_Sonidito4", "_Pasar", "_Coger", "_Muerto" }) {
			Obj(sonido, sonidos, 0, 0, typeof(AudioSource));
		}
		GameObject botonera = Obj("GeneralBotonera", general, 0, 0, typeof(GeneralBotonera), typeof(PuntoPantalla));
		botonera.GetComponent<PuntoPantalla>().posicion = PuntoPantalla.Posicion.ArribaDerecha;
		Boton("Boton1", botonera, 0, 0);
		Boton("Boton2", botonera, 0, 0);
		Sprite("Fondo", botonera, 0, 0);

		// Menu.SetupMenu finds this camera by the name "Camara" and the fade by "Fade".
		Camara(320, true);

		// Menu.SetupMenu looks up "Login", "Seleccion" and "TextoCargando" by these exact names.
		GameObject login = Obj("Login", null, 0, 0, typeof(PantallaLogin));
		GameObject centro = Sprite("Centro", login, 0, 40);
		Sprite("MensajeError", centro, 0, -180);
		Boton("BotonLogin", centro, 0, -250);
		Boton("BotonRegistrarse", login, -200, -280);
		Boton("BotonSinRegistrarse", login, 200, -280);

		GameObject seleccion = Obj("Seleccion", null, 0, 0, typeof(PantallaSeleccion));
		Boton("SeleccionLeche", seleccion, -330, 0);
		Boton("SeleccionCacao", seleccion, -110, 0);
		Boton("SeleccionAvellanas", seleccion, 110, 0);
		Boton("SeleccionAzucar", seleccion, 330, 0);

		Texto("Texto", Obj("TextoCargando", null, 0, -250, typeof(TextoCargando)), 0, 0);

		// El controlador, el ultimo: los demas ya estan listos en su Start.
		Obj("Menu", null, 0, 0, typeof(global::Menu));
	}

	static void Enfrentamiento () {
		Camara(320, true);
		// El equipo del usuario sale a la derecha en azul, y el del ordenador a la izquierda en rojo.
		Sprite("Fondo Azul", null, 240, 0);
		Sprite("Fondo Rojo", null, -240, 0);
		Sprite("VS", null, 0, 0);
		Sprite("Texto Derecha", null, 240, -220);
		Sprite("Texto Izquierda", null, -240, -220);
		Sprite("Personaje Derecha", null, 240, 0);
		Sprite("Personaje Izquierda", null, -240, 0);
		// The controller is added last, as in Menu.
		Obj("Enfrentamiento", null, 0, 0, typeof(global::Enfrentamiento));
	}

	static void Juego () {
		// Juego.Awake looks up "Balon", "ControlesMoviles" and "Jugador1" to "Jugador6" by name.
		Obj("Juego", null, 0, 0, typeof(global::Juego));
		Sprite("Pelota", Obj("Balon", null, 0, -200, typeof(Balon)), 0, 0);
		// Juego.Awake gives these ids 0 to 5: team 1 for ids 0-2 and team 2 for ids 3-5.
		for (int i = 1; i <= 6; i++) {
			GameObject jugador = Obj("Jugador" + i, null, 0, 0, typeof(Jugador));
			Obj("Animacion", jugador, 0, 0, typeof(Renderer), typeof(tk2dAnimatedSprite));
			Sprite("Seleccion", jugador, 0, 0);
			Sprite("Objetivo", jugador, 0, 0);
		}
		// Nada del partido busca un Fade: sin el, la camara se ve clara.
		Camara(640, false, typeof(global::Camara));

		// Controles en pantalla, vistos por la camara GUI, en la capa 10.
		Obj("GUI", null, 0, 0, typeof(Camera)).transform.localPosition = new Vector3(0, 0, -100);
		GameObject controles = Obj("ControlesMoviles", null, 0, 0, typeof(ControlesMoviles));
		GameObject joy = Sprite("Joy", controles, -330, -190);
		// The pivot's (-300,-300) and the head's (300,300) cancel, so JoyCabeza starts at Joy's
		// origin.
		Sprite("JoyCabeza", Obj("JoyPivote", joy, -300, -300), 300, 300);
		GameObject boton_a = Sprite("BotonA", controles, 300, -200);
		GameObject boton_b = Sprite("BotonB", controles, 400, -110);
		foreach (GameObject control in new[] { joy, boton_a, boton_b }) {
			control.layer = 10;
			// The joystick gets a 240×240 hit area and each button gets 90×90.
			control.AddComponent<BoxCollider>().size = new Vector3(control == joy ? 240 : 90, control == joy ? 240 : 90, 10);
		}

		GameObject marcador = Obj("Marcador", null, 0, 300, typeof(Marcador));
		Sprite("Avatar1", marcador, -300, 0);
		Sprite("Avatar2", marcador, 300, 0);
		Texto("Puntuacion", marcador, 0, 0);
		Texto("Tiempo", marcador, 0, -40);
		Texto("Set", marcador, 0, -80);

		GameObject pausa = Obj("PantallaPausa", null, 0, 0);
		GameObject menu_pausa = Obj("MenuPausa", pausa, 0, 0);
		string[] botones = { "BotonSeguirJugando", "BotonReiniciar", "BotonSalir", "BotonInstrucciones", "BotonSonido" };
		// The buttons stack downward in steps of 80: i=0 is at y 160, and i=4 ("BotonSonido") is
		// at y -160.
		for (int i = 0; i < botones.Length; i++) Boton(botones[i], menu_pausa, 0, 160 - 80 * i);
		Sprite("PausaFade", pausa, 0, 0, typeof(Fade));

		GameObject instrucciones = Obj("Instrucciones", pausa, 0, 0, typeof(PantallaInstrucciones));
		Boton("BotonReglas", instrucciones, -120, 260);
		Boton("BotonControles", instrucciones, 120, 260);
		GameObject pivote = Obj("InstruccionesPivote", instrucciones, -400, -300);
		pivote.transform.localEulerAngles = new Vector3(0, 0, 90);
		// The local point (400,300), turned 90° by the pivot, becomes (-300,400). Adding the
		// pivot's (-400,-300) puts the cartela at (-700,100) inside Instrucciones.
		GameObject cartela = Boton("InstruccionesCartela", pivote, 400, 300);
		for (int i = 1; i <= 5; i++) {
			GameObject pantalla = Sprite("Pantalla" + i, cartela, 0, 0);
			// Only Pantalla2 to Pantalla5 get a Teclas child.
			if (i > 1) Sprite("Teclas", pantalla, 0, -100);
		}
		Boton("FlechaDerecha", cartela, 300, 0);
		Boton("FlechaIzquierda", cartela, -300, 0);
		GameObject reglas = Boton("ReglasCartela", instrucciones, 0, -1300);
		Sprite("Pantalla1", reglas, 0, 0);
		Sprite("Pantalla2", reglas, 0, 0);
		// Both carteles have children named FlechaDerecha and FlechaIzquierda. A click on one
		// needs the full path, such as "PantallaPausa/Instrucciones/ReglasCartela/FlechaDerecha".
		Boton("FlechaDerecha", reglas, 300, 0);
		Boton("FlechaIzquierda", reglas, -300, 0);
		// El script de la pausa, despues de sus hijos: el Start del Fade de PausaFade lo pone negro,
		// y el de PantallaPausa, que va despues, lo aclara.
		pausa.AddComponent<PantallaPausa>();
	}

	static void Resultado () {
		Camara(320, true);
		Boton("BotonMenu", null, -300, -260);
		Boton("BotonRepetir", null, 0, -260);
		Boton("BotonResultado", null, 300, -260);
		Sprite("Avatar1", null, -300, 80);
		Sprite("Avatar2", null, 300, 80);
		Texto("Avatar1Texto", null, -300, -40);
		Texto("Avatar2Texto", null, 300, -40);
		Texto("EquipoTexto", null, 0, 200);
		Texto("CopyBoton", null, 300, -180);
		Texto("ResultadoTexto", null, 0, 40);
		Texto("Puntos", null, 0, -20);
		Sprite("Copa", null, 0, 120);
		// The controller is added last, after the objects it looks up.
		Obj("Resultado", null, 0, 0, typeof(global::Resultado));
	}
}
