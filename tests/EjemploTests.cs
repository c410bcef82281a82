// Prueba del programa de ejemplo: las órdenes escritas mueven el juego de una escena a otra.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Pruebas
{
	[Collection("Motor")]
	public class EjemploTests
	{
		[Fact]
		public void Las_ordenes_escritas_llevan_del_menu_al_partido()
		{
			// The engine is reset and the Menu scene loaded first, so the command list starts from
			// the menu.
			Ayuda.Empieza("Menu");
			// The script mixes valid commands with a comment line, an unknown command and a click
			// on an object that does not exist, so the asserts below can check how each one is
			// reported.
			Program.Lee(new StringReader(string.Join("\n",
				"frames 130",
				"click BotonSinRegistrarse",
				"frames 10",
				"# un comentario",
				"click SeleccionLeche",
				"frames 320",
				"ver Marcador",
				"saltar",
				"click Nadie")));

			// Writes go to Ayuda.salida, which Empieza hooked to Motor.salida.
			Assert.Contains("Escena: Juego", Ayuda.salida);
			Assert.Contains(Ayuda.salida, l => l.StartsWith("Marcador/Avatar1 ") && l.Contains("sprite=avatar_leche"));
			Assert.Contains(Ayuda.salida, l => l.StartsWith("Orden desconocida: saltar"));
			Assert.Contains("No hay ningun objeto Nadie", Ayuda.salida);
			Assert.DoesNotContain(Ayuda.salida, l => l.Contains("un comentario"));
		}
	}
}
