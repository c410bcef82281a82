/*
 * Runs the Menu scene, from the internet check to the start of a match. Start finds General and
 * the scene's objects by name and fades in. It hooks callbacks on the login and selection screens
 * and on the server, then tests internet; the result shows login or team selection. A login
 * authenticates, asks for the user's team, then calls Jugar. Jugar picks the computer's team and
 * fades out, then asks General to load the next scene.
 */
using UnityEngine;
using Brivitra;

/// <summary>
/// Controlador de la escena Menu: comprueba internet, inicia sesion o deja elegir equipo sin registrarse, y empieza a jugar.
/// </summary>
public class Menu : MonoBehaviour {

	// Referencias
	private General general;
	private Fade fader;
	private PantallaLogin pantalla_login;
	private PantallaSeleccion pantalla_seleccion;
	private TextoCargando texto_cargando;

	void Start () {
		SetupMenu();
	}

	void SetupMenu () {
		// This relies on an object named "General" already being in the scene.
		general = GameObject.Find("General").GetComponent<General>();
		general.general_botonera.SetCamara(GameObject.Find("Camara").GetComponent<Camera>());
		general.general_botonera.SetEscena(1);
		general.sonidos.ModoJuego(false);

		fader = GameObject.Find("Fade").GetComponent<Fade>();
		fader.Fadea(false, 1f);

		pantalla_login = GameObject.Find("Login").GetComponent<PantallaLogin>();
		pantalla_seleccion = GameObject.Find("Seleccion").GetComponent<PantallaSeleccion>();
		texto_cargando = GameObject.Find("TextoCargando").GetComponent<TextoCargando>();

		pantalla_login.onMouseDownAction = AccionLogin;
		pantalla_seleccion.onSeleccionado = delegate(int equipo) {
			Global.user_equipo = equipo;
			Jugar();
		};

		// Con internet se inicia sesion; sin el, se juega sin registrar.
		texto_cargando.activado = true;
		// The callback is set before TestInternet, so it is in place when the result comes back.
		general.server.onInternetTested = delegate() {
			texto_cargando.activado = false;
			if (general.server.internet_disponible) {
				pantalla_login.Mostar(true);
			} else {
				// "-1" marks an unregistered user.
				Global.user_id = "-1";
				pantalla_seleccion.Mostrar(true);
			}
		};
		general.server.TestInternet();
	}

	void AccionLogin (int accion) {
		if (accion == PantallaLogin.Acciones.LOGIN) {
			pantalla_login.error = false;
			texto_cargando.activado = true;
			// Both handlers are set before AutentificaUsuario is called. Both a failed login and a
			// team of -1 go to ErrorLogin.
			general.server.onUsuarioAutentificado = delegate(bool valido) {
				if (valido) general.server.GetUsuarioEquipo(Global.user_id);
				else ErrorLogin();
			};
			general.server.onUsuarioEquipo = delegate(int equipo) {
				if (equipo == -1) {
					ErrorLogin();
					return;
				}
				texto_cargando.activado = false;
				Global.user_equipo = equipo;
				Jugar();
			};
			general.server.AutentificaUsuario(pantalla_login.login_usuario, pantalla_login.login_password);
		}
		if (accion == PantallaLogin.Acciones.REGISTRARSE) {
			Application.OpenURL(Global.url_registro);
		}
		if (accion == PantallaLogin.Acciones.SIN_REGISTRAR) {
			Global.user_id = "-1";
			pantalla_login.Mostar(false);
			pantalla_seleccion.Mostrar(true);
		}
	}

	void ErrorLogin () {
		texto_cargando.activado = false;
		pantalla_login.error = true;
		// click_activo is turned back on so the user can try again.
		pantalla_login.click_activo = true;
	}

	void Jugar () {
		// El ordenador juega con uno de los otros tres equipos.
		int equipo = Random.Range(1, 4);
		// Random.Range with ints excludes the upper bound, so this draws 1 to 3, and values at or
		// above the user's team move up one. With user team 2: 1 stays 1, 2 becomes 3, 3 becomes
		// 4.
		Global.ordenador_equipo = equipo >= Global.user_equipo ? equipo + 1 : equipo;

		// onFadeFin is set before Fadea, so the scene changes only once the fade has finished.
		fader.onFadeFin = delegate(bool valor) {
			general.Evento("JUGAR", "MENU");
		};
		fader.Fadea(true, .5f);
	}
}
