// Pruebas del partido (Juego con Jugador, Balon y ControlesMoviles): tiros, castigos, balón fuera, sets y fin.
using System.Linq;
using UnityEngine;
using Xunit;

namespace Pruebas
{
	/// <summary>
	/// The test shares the Motor collection with the other test classes, so it runs one at a time
	/// against the running substitute server.
	/// </summary>
	[Collection("Motor")]
	public class JuegoTests
	{
		/// <summary>Con factor 0 la IA ni coge el balón ni se mueve sola.</summary>
		static Juego PartidoSinEvasion()
		{
			Juego juego = Ayuda.EmpiezaPartido();
			foreach (Jugador j in juego.jugador) j.factor_evasion = 0;
			return juego;
		}

		[Fact]
		public void El_tocado_por_el_tiro_del_usuario_va_a_la_linea_de_castigo_y_cuenta()
		{
			Juego juego = PartidoSinEvasion();
			// TiraYCastiga leaves the player who was hit by the user's throw (index 3 to 5, team
			// 2) already in the CASTIGADO state.
			int objetivo = Ayuda.TiraYCastiga(juego);

			Jugador castigado = juego.jugador[objetivo];
			Assert.True(castigado.castigado);
			Assert.Equal(3, castigado.zona);
			// The penalty line follows x = -(2470 - y) / 2.2, with 40 units of tolerance. For
			// example, y = 0 gives x of about -1122.7, so x must fall between -1162.7 and -1082.7.
			Assert.InRange(castigado.transform.position.x, -(2470 - castigado.transform.position.y) / 2.2f - 40, -(2470 - castigado.transform.position.y) / 2.2f + 40);
			Assert.Equal(objetivo, juego.balon.id_posesion);
			// tanteo_juego[i] counts the punished players of team i + 1, so one hit on team 2
			// gives {0, 1}.
			Assert.Equal(new[] { 0, 1 }, juego.tanteo_juego);
			Assert.Empty(Motor.errores);
		}

		[Fact]
		public void Un_castigado_que_acierta_vuelve_a_jugar()
		{
			Juego juego = PartidoSinEvasion();
			int tirador = Ayuda.TiraYCastiga(juego);

			// 1800 frames is 30 seconds at the fixed step of 1/60, time for the punished player to
			// hit someone and be saved.
			Assert.True(Ayuda.Hasta(() => juego.jugador[tirador].estado == Jugador.Estados.SALVADO_HACIA_JUEGO, 1800));
			Assert.True(Ayuda.Hasta(() => !juego.jugador[tirador].castigado, 600));
			Assert.Equal(4, juego.jugador[tirador].zona);
			// The counts swap to {1, 0}: the saved player leaves team 2's count, and the player
			// they hit adds to team 1's.
			Assert.True(Ayuda.Hasta(() => juego.tanteo_juego[0] == 1 && juego.tanteo_juego[1] == 0, 600));
			Assert.Empty(Motor.errores);
		}

		[Fact]
		public void El_balon_que_sale_lo_trae_el_mas_cercano_y_sigue_el_juego()
		{
			Juego juego = PartidoSinEvasion();
			Ayuda.EsperaSaque(juego);
			// The throw is aimed far enough up to leave the court, which starts the pause while
			// the ball is fetched.
			juego.balon.Tirar(new Vector2(0, 2000));

			Assert.True(Ayuda.Hasta(() => juego.estado == Juego.Estados.EN_PAUSA_COMPENSANDO_VOLEIBOL, 120));
			Jugador buscador = juego.jugador.Single(j => j.buscando_balon);
			Vector2 retorno = buscador.punto_retorno;
			Assert.Equal(Balon.Estados.FUERA, juego.balon.estado);

			Assert.True(Ayuda.Hasta(() => juego.estado == Juego.Estados.EN_JUEGO, 900));
			Assert.Equal(buscador.id, juego.balon.id_posesion);
			Assert.False(buscador.buscando_balon);
			// The fetcher must end up within 35 units of the return point recorded when it set
			// off.
			Assert.True(Brivitra.Calcula.Distancia(buscador.gameObject, retorno) <= 35);
			Assert.True(buscador.controlado);
		}

		[Fact]
		public void Un_ultimo_tiro_cogido_da_el_set_al_otro_equipo()
		{
			// Evasion is kept here because team 2 has to be able to catch the last throw.
			Juego juego = Ayuda.EmpiezaPartido();
			Ayuda.EsperaSaque(juego);
			for (int i = 0; i < 3; i++)
			{
				juego.jugador[i].castigado = true;
				juego.jugador[i].estado = Jugador.Estados.CASTIGADO;
				juego.jugador[i + 3].factor_evasion = 1;
			}
			// One frame lets the game count the three punished players of team 1.
			Motor.Frame();
			Assert.Equal(3, juego.tanteo_juego[0]);

			Input.Pulsa(KeyCode.X, true);
			Assert.True(Ayuda.Hasta(() => juego.accion_para_set, 30));
			Input.Pulsa(KeyCode.X, false);
			// The caught throw gives the set to team 2 and clears accion_para_set.
			Assert.True(Ayuda.Hasta(() => juego.puntuacion[1] == 1, 120));
			Assert.Equal(0, juego.puntuacion[0]);
			Assert.False(juego.accion_para_set);

			// Tras una pausa, segundo set: todos en su sitio, sin castigos, y saca el equipo 2.
			Assert.True(Ayuda.Hasta(() => juego.cuarto == 2, 180));
			Assert.All(juego.jugador, j => Assert.False(j.castigado));
			Assert.True(juego.jugador[0].controlado);
			// Player 3 is the first player of team 2, so getting the ball shows that team 2 serves
			// the second set.
			Assert.True(Ayuda.Hasta(() => juego.balon.id_posesion == 3, 240));
			Assert.Equal(Juego.Estados.EN_JUEGO, juego.estado);
		}

		[Fact]
		public void Dos_sets_acaban_el_partido_en_el_resultado()
		{
			Juego juego = PartidoSinEvasion();
			Ayuda.TiraYCastiga(juego);
			juego.puntuacion[0] = 1;
			juego.balon.equipo_accion = 2;
			juego.FinSet();
			// The scene change waits for the end of a frame, so two frames give Resultado time to
			// load and write its points.
			Motor.Frames(2);

			Assert.Equal("Resultado", Application.loadedLevelName);
			Assert.Equal("2 - 0", Global.resultado);
			Assert.Equal(100, Global.puntos);
			Assert.Equal("100 PUNTOS", GameObject.Find("Puntos").GetComponent<tk2dTextMesh>().text);
		}

		[Fact]
		public void Objetivos_y_companeros_son_solo_jugadores_en_juego()
		{
			Juego juego = Ayuda.EmpiezaPartido();
			Assert.Equal(4, juego.JugadorObjetivo(0));
			juego.jugador[4].castigado = true;
			juego.jugador[5].estado = Jugador.Estados.MUERTO;
			Assert.Equal(3, juego.JugadorObjetivo(0));
			Assert.True(juego.jugador[3].objetivo);
			juego.jugador[3].estado = Jugador.Estados.MUERTO_HACIA_CASTIGO;
			// With 4 punished, 5 dead and 3 on the way to punishment, no target is left and the
			// result is -1.
			Assert.Equal(-1, juego.JugadorObjetivo(0));

			// El compañero para pasar ha de estar en su campo (zona 4).
			Assert.Equal(2, juego.BuscaCompaneroCercano(0, true));
			juego.jugador[0].transform.position = new Vector3(-1100, -209, 0);
			juego.jugador[2].transform.position = new Vector3(-1217, -209, 0);
			// -(2470 + 209) / 2.2 is about -1217.7, so x = -1217 at y = -209 puts player 2 on the
			// penalty line, in zone 3.
			Assert.Equal(3, juego.jugador[2].zona);
			Assert.Equal(1, juego.BuscaCompaneroCercano(0, true));
			// Passing (true) skips player 2, who is out of zone 4, while the other search still
			// finds them.
			Assert.Equal(2, juego.BuscaCompaneroCercano(0, false));
		}

		[Fact]
		public void Con_el_balon_en_su_campo_los_companeros_del_que_lo_tiene_se_abren_por_todo_el_campo()
		{
			Juego juego = PartidoSinEvasion();
			Ayuda.EsperaSaque(juego);
			juego.CambiaControlado(3);
			juego.balon.NuevaPosesion(3);
			juego.jugador[4].factor_evasion = 1;

			float x_maxima = 0;
			// 3600 frames is one minute of play for player 4 to spread towards the far side while
			// player 3 keeps the ball.
			for (int i = 0; i < 3600; i++)
			{
				Motor.Frame();
				x_maxima = System.Math.Max(x_maxima, juego.jugador[4].transform.position.x);
			}
			Assert.Equal(3, juego.balon.id_posesion);
			Assert.True(x_maxima > 660);
			Assert.Empty(Motor.errores);
		}

		[Fact]
		public void El_joystick_y_el_boton_b_en_pantalla_mueven_y_tiran()
		{
			Juego juego = PartidoSinEvasion();
			Ayuda.EsperaSaque(juego);
			float x = juego.jugador[0].transform.position.x;

			// Camara GUI: punto de pantalla = mundo + (480, 320). Joy en (-330, -190), B en (400, -110).
			Input.Raton(new Vector3(150 + 100, 130, 0));
			// (250, 130) maps to world (-230, -190), 100 units right of the joystick centre, so
			// ten frames held there push player 0 to the right.
			Motor.Frames(10);
			Input.Raton(null);
			Assert.True(juego.jugador[0].transform.position.x > x + 100);

			// (880, 210) maps to world (400, -110), the centre of the B button, and one pressed
			// frame is enough to start the throw.
			Input.Raton(new Vector3(880, 210, 0));
			Motor.Frame();
			Input.Raton(null);
			Assert.True(Ayuda.Hasta(() => juego.balon.estado == Balon.Estados.QUEMANDO, 30));
		}
	}
}
