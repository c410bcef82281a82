// Pruebas de Brivitra.Server tal como lo llama el juego, contra el sustituto del servidor.
using System;
using System.IO;
using Server = Brivitra.Server;
using UnityEngine;
using Xunit;

namespace Pruebas
{
	[Collection("Motor")]
	public class ServidorTests
	{
		/// <summary>
		/// Starts with no scene, puts the Server on a new object and runs one frame before handing
		/// it over.
		/// </summary>
		static Server NuevoServer()
		{
			Ayuda.Empieza(null);
			Server server = new GameObject("Server").AddComponent<Server>();
			Motor.Frame();
			return server;
		}

		/// <summary>
		/// Returns null if onUsuarioAutentificado never fires within the wait, otherwise the value
		/// it received; the callback is replaced on every call.
		/// </summary>
		static bool? Autentifica(Server server, string usuario, string password)
		{
			bool? valido = null;
			server.onUsuarioAutentificado = v => valido = v;
			server.AutentificaUsuario(usuario, password);
			Ayuda.Hasta(() => valido != null, 120);
			return valido;
		}

		[Fact]
		public void Un_usuario_entra_y_recibe_su_equipo()
		{
			Server server = NuevoServer();
			Assert.True(Autentifica(server, "marta", "recreo3"));
			// A successful login stores the id in Global.user_id, which is then passed to
			// GetUsuarioEquipo.
			Assert.Equal("303", Global.user_id);

			int equipo = 0;
			server.onUsuarioEquipo = e => equipo = e;
			server.GetUsuarioEquipo(Global.user_id);
			// Zero marks that no answer has arrived yet.
			Assert.True(Ayuda.Hasta(() => equipo != 0, 10));
			Assert.Equal(Jugador.Personajes.LECHE, equipo);

			// Una contraseña con caracteres reservados en las direcciones también entra.
			Assert.True(Autentifica(server, "pepe", "gol#10/sur?"));
			Assert.Equal("404", Global.user_id);
		}

		[Fact]
		public void Una_password_erronea_no_entra()
		{
			Server server = NuevoServer();
			Assert.False(Autentifica(server, "marta", "recreo"));
			Assert.Equal("-1", Global.user_id);
		}

		[Fact]
		public void La_puntuacion_firmada_se_guarda_y_la_de_otro_equipo_no()
		{
			Server server = NuevoServer();
			Global.user_id = "202";
			Global.user_equipo = Jugador.Personajes.AZUCAR;
			string partida = null;
			server.onPartidaObtenida = p => partida = p;
			server.GetPartida();
			Assert.True(Ayuda.Hasta(() => partida != null, 10));
			Assert.True(int.Parse(partida) > 0);

			// Console output goes to a StringWriter so the server's log lines can be searched;
			// finally puts back the original writer even when an assertion fails.
			TextWriter consola = Console.Out;
			StringWriter escrito = new StringWriter();
			Console.SetOut(escrito);
			try
			{
				Global.partida = partida;
				Global.puntos = 300;
				Global.resultado = "2 - 1";
				server.SavePuntuacion();
				Motor.Frames(3);
				// The logged line names the team in lower case, here "azucar" for AZUCAR.
				Assert.Contains("guardada la partida " + partida + ": 300 puntos, 2 - 1 (azucar)", escrito.ToString());

				// Firmada con otro equipo que el de la partida: el servidor la rechaza.
				Global.user_equipo = Jugador.Personajes.LECHE;
				// 900 differs from the earlier 300, so its absence from the log shows the second
				// save was refused.
				Global.puntos = 900;
				server.SavePuntuacion();
				Motor.Frames(3);
				Assert.DoesNotContain("900 puntos", escrito.ToString());
			}
			finally
			{
				Console.SetOut(consola);
			}
		}
	}
}
