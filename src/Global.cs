/// <summary>
/// Ajustes estaticos del juego y estado compartido entre escenas.
/// </summary>
public static class Global {

	// Servidor del juego. Las direcciones apuntan a esta maquina, donde escucha el sustituto del servidor (stubs/).
	public static string internet_test_ruta = "http://localhost:8917/test";
	public static float internet_test_timeout = 5f;
	public static string server_peticiones_base = "http://localhost:8917/peticiones/";
	public static string server_peticiones_auth = "http://localhost:8917/auth/";
	public static string url_registro = "http://localhost:8917/registro";
	public static string url_premio = "http://localhost:8917/premio";

	// Datos del juego ante el servidor. Server usa [0] y [partida % 10] para firmar.
	public static string game_id = "1";
	public static string developer_key = "balon-prisionero";
	public static string disposivo = "pc";
	public static int[] hash_array = { 7213, 1187, 4409, 9931, 2657, 6043, 3319, 8521, 5077, 1949 };

	// Usuario ("-1" sin registrar) y equipos (Jugador.Personajes).
	public static string user_id = "-1";
	public static int user_equipo = 1;
	public static int ordenador_equipo = 2;

	// Partida en curso y su resultado.
	public static string partida = "0";
	public static int puntos = 0;
	public static string resultado = string.Empty;

	public static bool sonido_activado = false;
}
