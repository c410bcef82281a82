using UnityEngine;
using System.Collections;

/// <summary>
/// Controlador del partido: los seis jugadores, el balon, el saque, los sets y la pausa.
/// </summary>
public class Juego : MonoBehaviour {

	public static class Estados {
		public const int SACANDO = 1;
		public const int EN_JUEGO = 2;
		public const int EN_PAUSA_COMPENSANDO_VOLEIBOL = 3;
	}

	public static class BalonProps {
		/// <summary>
		/// Los nombres que da Jugador a los estados de Balon: cada uno vale lo que pone el propio balon en ese caso.
		/// </summary>
		public static class Estados {
			public const int SALIENDO_DE_JUGADOR = Balon.Estados.QUEMANDO;
			public const int SALIENDO_DE_MONTON = Balon.Estados.PASANDO;
			public const int QUIETO = Balon.Estados.ESPERANDO;
			public const int MUERTO = Balon.Estados.QUEMADO;
			public const int CAIDO = Balon.Estados.QUEMADO;
			public const int MOVIENDOSE = Balon.Estados.FUERA;
		}
	}

	// Probabilidad de la IA de coger el balon y de moverse.
	const float FACTOR_EVASION = 0.4f;

	// Referencias
	public Jugador[] jugador;
	public Balon balon;
	public ControlesMoviles controles_moviles;
	public Texture2D zonas;
	private General general;
	private PantallaPausa pantalla_pausa;

	// Estado del partido
	public bool en_pausa;
	public int estado;
	public float tiempo;
	public int[] puntuacion;
	public int cuarto;
	public int[] tanteo_juego;
	public bool accion_para_set;
	public int ultimo_controlado;
	public Vector2 destino;

	/// <summary>
	/// Equipo que tiene el balon, -1 si nadie: se lee del balon, asi vale tambien a mitad de frame y en pausa.
	/// </summary>
	public int equipo_posesion {
		get { return balon.posesion && balon.id_posesion != -1 ? jugador[balon.id_posesion].equipo : -1; }
	}

	// Internas
	private int equipo_saque;
	private int eliminados;
	private bool cambiando_set;

	/// <summary>
	/// Los jugadores quedan listos antes de que corra su Start.
	/// </summary>
	void Awake () {
		zonas = Resources.Load("Zonas") as Texture2D;
		balon = GameObject.Find("Balon").GetComponent<Balon>();
		controles_moviles = GameObject.Find("ControlesMoviles").GetComponent<ControlesMoviles>();

		// Equipo 1 (ids 0-2) el del usuario, equipo 2 (ids 3-5) el del ordenador.
		jugador = new Jugador[6];
		for (int i = 0; i < jugador.Length; i++) {
			jugador[i] = GameObject.Find("Jugador" + (i + 1)).GetComponent<Jugador>();
			jugador[i].id = i;
			jugador[i].equipo = i < 3 ? 1 : 2;
			jugador[i].personaje = i < 3 ? Global.user_equipo : Global.ordenador_equipo;
			jugador[i].factor_evasion = FACTOR_EVASION;
		}
		jugador[0].controlado = true;
		ColocaJugadores();

		estado = Estados.SACANDO;
		puntuacion = new int[2];
		tanteo_juego = new int[2];
		cuarto = 1;
		ultimo_controlado = -1;
		equipo_saque = 1;
	}

	void Start () {
		pantalla_pausa = GameObject.Find("PantallaPausa").GetComponent<PantallaPausa>();

		if (GameObject.Find("General") != null) {
			general = GameObject.Find("General").GetComponent<General>();
			general.general_botonera.SetCamara(GameObject.Find("Camara").GetComponent<Camera>());
			general.general_botonera.SetEscena(3);
			general.sonidos.ModoJuego(true);
		}

		// El primer saque, un momento despues de que todos hayan corrido su Start.
		StartCoroutine(Saque(1f));
	}

	void Update () {
		if (en_pausa) return;

		tiempo += Time.deltaTime;

		// El balon va con quien lo tiene.
		if (balon.posesion && balon.id_posesion != -1) {
			Vector3 pos = jugador[balon.id_posesion].transform.position;
			balon.transform.position = new Vector3(pos.x, pos.y, pos.z - 1);
		}
		destino = new Vector2(balon.transform.position.x, balon.transform.position.y);

		// Castigados de cada equipo; cada nuevo castigado del ordenador suma al usuario.
		for (int equipo = 0; equipo < 2; equipo++) {
			int castigados = 0;
			for (int i = equipo * 3; i < equipo * 3 + 3; i++) {
				if (jugador[i].castigado) castigados++;
			}
			if (equipo == 1 && castigados > tanteo_juego[1]) eliminados += castigados - tanteo_juego[1];
			tanteo_juego[equipo] = castigados;
		}
	}

	/// <summary>
	/// Posiciones de salida: el equipo 1 a la izquierda, el 2 en espejo.
	/// </summary>
	void ColocaJugadores () {
		for (int i = 0; i < jugador.Length; i++) {
			Vector2 pos = Jugador.Posiciones[i % 3];
			if (jugador[i].equipo == 2) pos.x = -pos.x;
			jugador[i].transform.position = new Vector3(pos.x, pos.y, pos.y);
		}
	}

	bool EnJuego (int id) {
		return !jugador[id].castigado && jugador[id].estado != Jugador.Estados.MUERTO && jugador[id].estado != Jugador.Estados.MUERTO_HACIA_CASTIGO;
	}

	/// <summary>
	/// El jugador mas cercano a origen entre los que valen; -1 si ninguno vale.
	/// </summary>
	int MasCercano (GameObject origen, System.Predicate<int> vale) {
		int cercano = -1;
		float distancia_minima = Mathf.Infinity;
		for (int i = 0; i < jugador.Length; i++) {
			if (!vale(i)) continue;
			float distancia = Brivitra.Calcula.Distancia(origen, jugador[i].gameObject);
			if (distancia < distancia_minima) {
				distancia_minima = distancia;
				cercano = i;
			}
		}
		return cercano;
	}

	/// <summary>
	/// El rival en juego mas cercano, marcado como objetivo; -1 si no hay.
	/// </summary>
	public int JugadorObjetivo (int id) {
		int objetivo = MasCercano(jugador[id].gameObject, i => jugador[i].equipo != jugador[id].equipo && EnJuego(i));
		if (objetivo != -1) jugador[objetivo].objetivo = true;
		return objetivo;
	}

	/// <summary>
	/// El compañero en juego mas cercano; con en_zona_accion, solo uno que este en su campo (zona 4). -1 si no hay.
	/// </summary>
	public int BuscaCompaneroCercano (int id, bool en_zona_accion) {
		return MasCercano(jugador[id].gameObject, i => i != id && jugador[i].equipo == jugador[id].equipo && EnJuego(i) && (!en_zona_accion || jugador[i].zona == 4));
	}

	public void CambiaControlado (int id) {
		for (int i = 0; i < jugador.Length; i++) {
			if (jugador[i].controlado != (i == id)) jugador[i].controlado = i == id;
		}
	}

	public void Salvar (int id) {
		jugador[id].Salvar();
	}

	/// <summary>
	/// El balon ha salido: el juego espera a que el jugador mas cercano lo traiga.
	/// </summary>
	public void BalonFuera () {
		estado = Estados.EN_PAUSA_COMPENSANDO_VOLEIBOL;

		int cercano = MasCercano(balon.gameObject, i => true);
		Jugador buscador = jugador[cercano];
		if (buscador.controlado) {
			ultimo_controlado = cercano;
			buscador.controlado = false;
		}
		buscador.buscando_balon = true;
		buscador.punto_retorno = new Vector2(buscador.transform.position.x, buscador.transform.position.y);
		buscador.estado = Jugador.Estados.BUSCANDO_BALON;
	}

	/// <summary>
	/// Pierde el set el equipo que tiro (todo el castigado). Se llama a mitad del Update de Jugador o de Balon,
	/// asi que el cambio de set corre despues, en una corrutina.
	/// </summary>
	public void FinSet () {
		if (cambiando_set) return;
		cambiando_set = true;

		puntuacion[balon.equipo_accion == 1 ? 1 : 0]++;

		if (puntuacion[0] == 2 || puntuacion[1] == 2) {
			Global.resultado = puntuacion[0] + " - " + puntuacion[1];
			Global.puntos = 100 * eliminados;
			en_pausa = true;
			if (general != null) general.Evento("FIN", "JUEGO");
			return;
		}
		StartCoroutine(NuevoSet());
	}

	IEnumerator NuevoSet () {
		en_pausa = true;
		yield return new WaitForSeconds(2f);

		cuarto++;
		foreach (Jugador j in jugador) j.ResetJugador();
		ColocaJugadores();
		CambiaControlado(0);
		balon.ResetBalon();
		accion_para_set = false;
		ultimo_controlado = -1;
		equipo_saque = equipo_saque == 1 ? 2 : 1;

		cambiando_set = false;
		en_pausa = false;
		Sacar();
	}

	IEnumerator Saque (float espera) {
		yield return new WaitForSeconds(espera);
		while (en_pausa) yield return null;
		Sacar();
	}

	/// <summary>
	/// Saque desde la linea central hacia un jugador del equipo que saca; al cogerlo empieza el juego.
	/// </summary>
	void Sacar () {
		estado = Estados.SACANDO;
		Jugador receptor = jugador[equipo_saque == 1 ? 0 : 3];
		balon.transform.position = new Vector3(0, receptor.transform.position.y, 0);
		balon.equipo_accion = equipo_saque;
		balon.jugador_accion = -1;
		balon.Pasar(new Vector2(receptor.transform.position.x, receptor.transform.position.y));
	}

	public void Accion (string accion) {
		switch (accion) {
			case "PAUSA":
				en_pausa = true;
				pantalla_pausa.Mostrar(true);
				if (general != null) general.sonidos.ModoJuego(false);
				break;
			case "REINICIAR":
			case "SALIR":
				if (general != null) general.Evento(accion, "JUEGO");
				break;
		}
	}
}
