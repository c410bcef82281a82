// Pruebas de Global, General y el menú: inicio de sesión, invitado, sin internet, escenas y pausa.
using UnityEngine;
using Xunit;

namespace Pruebas
{
	[Collection("Motor")]
	public class MenuTests
	{
		/// <summary>
		/// Types the user into GUI field 1 and the password into field 2, lets one frame pass, then
		/// clicks BotonLogin; every caller first waits until the login screen reports click_activo,
		/// so the click lands on a screen that accepts it.
		/// </summary>
		static void IniciaSesion(string usuario, string password)
		{
			GUI.Escribe(1, usuario);
			GUI.Escribe(2, password);
			Motor.Frame();
			Ayuda.Click("BotonLogin");
		}

		[Fact]
		public void Un_usuario_del_servidor_entra_y_juega_con_su_equipo()
		{
			Ayuda.Empieza("Menu");
			// The wait's result is asserted, so a login screen that never becomes clickable fails
			// here and not later at the scene check.
			Assert.True(Ayuda.Hasta(() => GameObject.Find("Login").GetComponent<PantallaLogin>().click_activo, 180));
			IniciaSesion("ana", "balon1");

			Assert.True(Ayuda.Hasta(() => Application.loadedLevelName == "Enfrentamiento", 300));
			// The account "ana" maps to id "101" and the CACAO team, and the computer's team must
			// be a number from 1 to 4 other than the user's.
			Assert.Equal("101", Global.user_id);
			Assert.Equal(Jugador.Personajes.CACAO, Global.user_equipo);
			Assert.InRange(Global.ordenador_equipo, 1, 4);
			Assert.NotEqual(Global.user_equipo, Global.ordenador_equipo);
		}

		[Fact]
		public void Una_password_erronea_muestra_el_error_y_deja_volver_a_intentarlo()
		{
			Ayuda.Empieza("Menu");
			Assert.True(Ayuda.Hasta(() => GameObject.Find("Login").GetComponent<PantallaLogin>().click_activo, 180));
			IniciaSesion("luis", "mala");

			GameObject error = GameObject.Find("MensajeError");
			// After a wrong password the error renderer turns on, the login stays clickable and
			// the scene stays Menu; that is why the second try on the same screen can reach
			// Enfrentamiento.
			Assert.True(Ayuda.Hasta(() => error.renderer.enabled, 180));
			Assert.True(GameObject.Find("Login").GetComponent<PantallaLogin>().click_activo);
			Assert.Equal("Menu", Application.loadedLevelName);

			IniciaSesion("luis", "patio2");
			Assert.True(Ayuda.Hasta(() => Application.loadedLevelName == "Enfrentamiento", 300));
			Assert.Equal(Jugador.Personajes.AZUCAR, Global.user_equipo);
		}

		[Fact]
		public void Un_invitado_juega_el_equipo_elegido_contra_otro()
		{
			Ayuda.Empieza("Menu");
			// A non-guest id is set before choosing the guest button, so the later "-1" shows the
			// guest path overwrote it.
			Global.user_id = "303";
			Assert.True(Ayuda.Hasta(() => GameObject.Find("Login").GetComponent<PantallaLogin>().click_activo, 180));
			Ayuda.Click("BotonSinRegistrarse");
			Motor.Frame();
			Ayuda.Click("SeleccionAvellanas");

			Assert.True(Ayuda.Hasta(() => Application.loadedLevelName == "Enfrentamiento", 120));
			Assert.Equal("-1", Global.user_id);
			Assert.Equal(Jugador.Personajes.AVELLANAS, Global.user_equipo);
			Assert.NotEqual(Global.user_equipo, Global.ordenador_equipo);
		}

		[Fact]
		public void Sin_internet_se_elige_equipo_sin_registrarse()
		{
			Ayuda.Empieza("Menu");
			// Points the connection check at port 1 on localhost; the test then expects the team
			// buttons to reach scale 1 while login stays unclickable.
			Global.internet_test_ruta = "http://localhost:1/test";
			Motor.Frame();
			Assert.True(Ayuda.Hasta(() => GameObject.Find("SeleccionLeche").transform.localScale.x == 1, 240));
			Assert.False(GameObject.Find("Login").GetComponent<PantallaLogin>().click_activo);

			Ayuda.Click("SeleccionLeche");
			Assert.True(Ayuda.Hasta(() => Application.loadedLevelName == "Enfrentamiento", 120));
			Assert.Equal("-1", Global.user_id);
		}

		/// <summary>
		/// Each row is event, origin, user id and expected scene; the last two rows differ only in
		/// the id: a guest leaving Resultado with PRINCIPAL goes to Menu, while user "101" stays on
		/// Resultado.
		/// </summary>
		[Theory]
		[InlineData("JUGAR", "MENU", "-1", "Enfrentamiento")]
		[InlineData("JUGAR", "ENFRENTAMIENTO", "-1", "Juego")]
		[InlineData("REINICIAR", "JUEGO", "-1", "Juego")]
		[InlineData("SALIR", "JUEGO", "-1", "Menu")]
		[InlineData("FIN", "JUEGO", "-1", "Resultado")]
		[InlineData("MENU", "RESULTADO", "-1", "Menu")]
		[InlineData("REPETIR", "RESULTADO", "-1", "Enfrentamiento")]
		[InlineData("PRINCIPAL", "RESULTADO", "-1", "Menu")]
		[InlineData("PRINCIPAL", "RESULTADO", "101", "Resultado")]
		public void Cada_evento_lleva_a_su_escena(string accion, string origen, string user_id, string escena)
		{
			Ayuda.Empieza("Menu");
			// Every row starts in the Resultado scene; the origin column reaches General only as
			// the Evento argument.
			Motor.CargaEscena("Resultado");
			Global.user_id = user_id;
			GameObject.Find("General").GetComponent<General>().Evento(accion, origen);
			Motor.Frame();

			Assert.Equal(escena, Application.loadedLevelName);
			// The prize address is opened only for a registered id, and exactly one General object
			// must exist after the scene change.
			Assert.Equal(user_id != "-1", Ayuda.salida.Contains("Abre: " + Global.url_premio));
			Assert.Single(Motor.Objetos, o => o.name == "General");
		}

		[Fact]
		public void El_boton_de_pausa_para_el_partido_y_seguir_jugando_lo_reanuda()
		{
			// Boton1 pauses at once; after 40 frames the pause menu sits at y 0, and over 60 more
			// frames neither the clock nor the ball moves.
			Juego juego = Ayuda.EmpiezaPartido();
			Ayuda.Click("Boton1");
			Assert.True(juego.en_pausa);
			Motor.Frames(40);
			Assert.Equal(0, GameObject.Find("MenuPausa").transform.position.y);
			float tiempo = juego.tiempo;
			Vector3 balon = juego.balon.transform.position;
			Motor.Frames(60);
			Assert.Equal(tiempo, juego.tiempo);
			Assert.Equal(balon, juego.balon.transform.position);

			Ayuda.Click("BotonSeguirJugando");
			Assert.True(Ayuda.Hasta(() => !juego.en_pausa, 60));
			// Resuming sends the pause menu back to y 1200, and one more frame is enough for the
			// clock to advance.
			Assert.Equal(1200, GameObject.Find("MenuPausa").transform.position.y);
			Motor.Frame();
			Assert.True(juego.tiempo > tiempo);
		}
	}
}
