using UnityEngine;

public class Marcador : MonoBehaviour {

	
	// Secciones del player.
	private Juego juego;
	
	// Avatares.
	private tk2dSprite avatar1;
	private tk2dSprite avatar2;
	
	// Marcador.
	private tk2dTextMesh puntuacion;
	private tk2dTextMesh tiempo;
	private tk2dTextMesh cuarto;
	
	// Internas.
	private float tiempo_act;
	
	// Use this for initialization
	void Start () {
			
		// Setup externo.
		SetupMarcador();
		
	}
	
	/// <summary>
	/// Actualiza los datos mostrados en pantalla.
	/// </summary>
	void Update () {
		
		if (juego != null) {
			
			// The clock text is rebuilt every frame, while score and set refresh only about once a
			// second.
			tiempo.text = TiempoMMSS(juego.tiempo);
			tiempo.Commit();
			
			tiempo_act += Time.deltaTime;
			if ((tiempo_act) > 1) {
				
				puntuacion.text = juego.puntuacion[0] + "  -  " + juego.puntuacion[1];
				puntuacion.Commit();		
				
				// Subtracting one second instead of resetting to zero keeps the leftover fraction,
				// so the refresh does not drift later over time.
				tiempo_act--;
				
				cuarto.text = "S" + juego.cuarto;
				cuarto.Commit();
			}
		}
	}
	
	/// <summary>
	/// Setup del boton.
	/// </summary>
	private void SetupMarcador() {
		
		// All lookups run once from Start, so the objects named here must already exist in the
		// scene when this component starts.
		juego = GameObject.Find("Juego").GetComponent<Juego>();
		
		avatar1 = GameObject.Find("Avatar1").GetComponent<tk2dSprite>();
		avatar1.SetSprite("avatar_" + Jugador.CadenaEquipo(Global.user_equipo));		
		
		avatar2 = GameObject.Find("Avatar2").GetComponent<tk2dSprite>();
		avatar2.SetSprite("avatar_" + Jugador.CadenaEquipo(Global.ordenador_equipo));
		
		puntuacion = GameObject.Find("Puntuacion").GetComponent<tk2dTextMesh>();
		tiempo = GameObject.Find("Tiempo").GetComponent<tk2dTextMesh>();
		cuarto = GameObject.Find("Set").GetComponent<tk2dTextMesh>();
		
		tiempo_act = 0;
		
	}
	
	/// <summary>
	/// Utilidad que convierte el tiempo en segundo a un formato MM:SS y devuelve la cadena.
	/// </summary>
	/// <returns>
	/// The MMSS.
	/// </returns>
	/// <param name='tiempo'>
	/// Tiempo.
	/// </param>
	private string TiempoMMSS(float tiempo) {
		
		string tiempo_en_mmss = string.Empty;
		
		// Example: 125.7 seconds gives 2 minutes and 125 - 120 = 5 seconds, shown as "02 : 05".
		int lmnt_minutos = Mathf.FloorToInt(tiempo / 60.0f);
		int lmnt_segundos = Mathf.FloorToInt(tiempo) - 60 * lmnt_minutos;
		
		// Values under ten get a leading zero so both fields stay two digits wide; from 100
		// minutes up the minutes field grows to three digits.
		tiempo_en_mmss += (lmnt_minutos>=10)?string.Empty:"0";
		tiempo_en_mmss += lmnt_minutos.ToString();
		tiempo_en_mmss += " : ";
		tiempo_en_mmss += (lmnt_segundos>=10)?string.Empty:"0";
		tiempo_en_mmss += lmnt_segundos.ToString();
		
		return tiempo_en_mmss;
	}
}
