// Ayudas de las pruebas: el motor sustituto es global, así que las pruebas van de una en una, con el servidor sustituto en marcha.
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Pruebas
{
	public class ServidorEnMarcha : IDisposable
	{
		readonly Sustitutos.ServidorJuego servidor;

		public ServidorEnMarcha()
		{
			Escenas.Registra();
			servidor = Escenas.Servidor();
		}

		public void Dispose() { servidor.Dispose(); }
	}

	[CollectionDefinition("Motor")]
	public class ColeccionMotor : ICollectionFixture<ServidorEnMarcha> { }

	static class Ayuda
	{
		static readonly string internet_test_ruta = Global.internet_test_ruta;

		/// <summary>Lo que escribe el motor (Debug.Log, escenas, sonidos, direcciones).</summary>
		public static List<string> salida = new List<string>();

		/// <summary>Mundo vacío, Global como al arrancar, y la escena cargada.</summary>
		public static void Empieza(string escena)
		{
			Motor.Reinicia();
			salida = new List<string>();
			Motor.salida = salida.Add;
			Global.internet_test_ruta = internet_test_ruta;
			Global.user_id = "-1";
			Global.user_equipo = 1;
			Global.ordenador_equipo = 2;
			Global.partida = "0";
			Global.puntos = 0;
			if (escena != null) Motor.CargaEscena(escena);
		}

		/// <summary>El partido, con el General del menú, como se llega desde el versus.</summary>
		public static Juego EmpiezaPartido()
		{
			Empieza("Menu");
			Motor.CargaEscena("Juego");
			Motor.Frame();
			return GameObject.Find("Juego").GetComponent<Juego>();
		}

		/// <summary>Pasa frames hasta que se cumple la condición, como mucho n.</summary>
		public static bool Hasta(Func<bool> condicion, int n)
		{
			for (int i = 0; i < n; i++)
			{
				if (condicion()) return true;
				Motor.Frame();
			}
			return condicion();
		}

		public static void Click(string nombre) { GameObject.Find(nombre).SendMessage("OnMouseDown"); }

		/// <summary>Espera al saque del equipo 1: lo coge el jugador 0, el del usuario.</summary>
		public static void EsperaSaque(Juego juego)
		{
			Assert.True(Hasta(() => juego.balon.id_posesion == 0 && juego.jugador[0].estado == Jugador.Estados.ATACANDO, 240));
			Assert.Equal(Juego.Estados.EN_JUEGO, juego.estado);
		}

		/// <summary>El usuario tira (X) al objetivo, que no coge el balón, y espera a que el tocado llegue a su castigo.</summary>
		public static int TiraYCastiga(Juego juego)
		{
			EsperaSaque(juego);
			int objetivo = juego.balon.id_objetivo;
			Assert.InRange(objetivo, 3, 5);
			Assert.True(juego.jugador[objetivo].objetivo);

			Input.Pulsa(KeyCode.X, true);
			Motor.Frame();
			Input.Pulsa(KeyCode.X, false);
			Assert.True(Hasta(() => juego.balon.estado == Balon.Estados.QUEMANDO && juego.balon.equipo_accion == 1, 30));
			Assert.True(Hasta(() => juego.jugador[objetivo].estado == Jugador.Estados.CASTIGADO, 600));
			return objetivo;
		}
	}
}
