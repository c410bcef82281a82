/*
 * Plays the versus screen shown before a match. It finds the scene sprites by name and picks each
 * side's character and caption from Global.user_equipo and Global.ordenador_equipo. It then
 * schedules every iTween animation up front in one setup pass, with all timing hung off
 * delay_animaciones. A background coroutine swaps the bar sprites the whole time, while
 * FinAnimacion waits the same delay, starts the closing fade and raises the JUGAR event on
 * General. When a General object exists, it also asks the server for a match and stores the reply
 * in Global.partida.
 */
using UnityEngine;
using System.Collections;
using Brivitra;
using Console = Brivitra.Console;

public class Enfrentamiento : MonoBehaviour {

	private General general;
	
	private Fade fader;
	
	private tk2dSprite fondo_azul;
	private tk2dSprite fondo_rojo;
	private int fondo_paso;
	
	private tk2dSprite vs;
	private tk2dSprite texto_derecha;
	private tk2dSprite texto_izquierda;
	private tk2dSprite personaje_derecha;
	private tk2dSprite personaje_izquierda;
	
	private float delay_animaciones;
	
	void Start () {
		SetupEnfrentamiento();
	}

	void SetupEnfrentamiento () {
		if (GameObject.Find("General") != null) {
			general = GameObject.Find("General").GetComponent<General>();
			general.general_botonera.SetCamara(GameObject.Find("Camara").GetComponent<Camera>());
			general.general_botonera.SetEscena(2);
			
			// The callback is set before GetPartida so the reply, whenever it arrives, lands in
			// Global.partida.
			general.server.onPartidaObtenida = delegate(string valor) { Global.partida = valor; Console.Log("Esta es la partida "+valor); };
			general.server.GetPartida();
		}
		
		Sonidos.Versus();
		
		fader = GameObject.Find("Fade").GetComponent<Fade>();
		fader.Fadea(false, 1f, 1f);
		
		fondo_azul = GameObject.Find("Fondo Azul").GetComponent<tk2dSprite>();
		fondo_rojo = GameObject.Find("Fondo Rojo").GetComponent<tk2dSprite>();
		
		fondo_paso = 1;
		
		vs = GameObject.Find("VS").GetComponent<tk2dSprite>();
		texto_derecha = GameObject.Find("Texto Derecha").GetComponent<tk2dSprite>();
		texto_izquierda = GameObject.Find("Texto Izquierda").GetComponent<tk2dSprite>();
		personaje_derecha = GameObject.Find("Personaje Derecha").GetComponent<tk2dSprite>();
		personaje_izquierda = GameObject.Find("Personaje Izquierda").GetComponent<tk2dSprite>();
		
		// The user's team gets the blue character on the right and the computer's team the red one
		// on the left; each sprite name is the team string plus a suffix or prefix.
		personaje_derecha.SetSprite(Jugador.CadenaEquipo(Global.user_equipo) + "_azul");
		personaje_izquierda.SetSprite(Jugador.CadenaEquipo(Global.ordenador_equipo) + "_rojo");
		texto_derecha.SetSprite("vs_texto_" + Jugador.CadenaEquipo(Global.user_equipo));
		texto_izquierda.SetSprite("vs_texto_" + Jugador.CadenaEquipo(Global.ordenador_equipo));
		
		
		StartCoroutine(AnimacionFondo());
		
		// Must be set before the tweens and FinAnimacion below read it. With 3, the VS sign and
		// captions fade in from 0.5 to 1.5 s and fade out from 3.5 to 4.5 s.
		delay_animaciones = 3f;
		
		// They start fully transparent so the first ActualizaAlpha tween fades them in from
		// nothing.
		vs.color = texto_izquierda.color = texto_derecha.color = new Color(1,1,1,0);
		
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", 0f,
			"to", 1f,
			"time", 1f,
			"OnUpdate", "ActualizaAlpha",
			"delay", .5f
		));
		
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", 1f,
			"to", 0f,
			"time", 1f,
			"OnUpdate", "ActualizaAlpha",
			"delay", .5f + delay_animaciones
		));
		
		// Pushes both characters 960 units past their sides; the first MoveBy pair moves them back
		// by exactly 960, so they land where the scene placed them.
		personaje_derecha.transform.position += new Vector3(960, 0, 0);
		personaje_izquierda.transform.position += new Vector3(-960, 0, 0);
		
		iTween.ScaleTo(vs.gameObject, iTween.Hash(
			"scale", new Vector3(.3f, .3f, .3f),
			"time", 1f,
			"delay", .5f
		));
		iTween.ScaleTo(vs.gameObject, iTween.Hash(
			"scale", new Vector3(.01f, .01f, .01f),
			"time", 1f,
			"delay", .5f + delay_animaciones
		));
		
		iTween.MoveBy(personaje_derecha.gameObject, iTween.Hash(
			"x", -960f,
			"time", .5f,
			"delay", .2f,
			"EaseType", iTween.EaseType.linear
		));
		
		iTween.MoveBy(personaje_izquierda.gameObject, iTween.Hash(
			"x", 960f,
			"time", .5f,
			"delay", .2f,
			"EaseType", iTween.EaseType.linear
		));
		
		// A slow 180-unit drift from 1 s to 4 s that overlaps the exit tween starting at 3.2 s,
		// which sends each character 2560 units out the opposite side.
		iTween.MoveBy(personaje_derecha.gameObject, iTween.Hash(
			"x", -180f,
			"time", delay_animaciones,
			"delay", 1f,
			"EaseType", iTween.EaseType.linear
		));
		
		iTween.MoveBy(personaje_izquierda.gameObject, iTween.Hash(
			"x", 180f,
			"time", delay_animaciones,
			"delay", 1f,
			"EaseType", iTween.EaseType.linear
		));
		
		iTween.MoveBy(personaje_derecha.gameObject, iTween.Hash(
			"x", -2560f,
			"time", .5f,
			"delay", .2f + delay_animaciones,
			"EaseType", iTween.EaseType.linear
		));
		
		iTween.MoveBy(personaje_izquierda.gameObject, iTween.Hash(
			"x", 2560f,
			"time", .5f,
			"delay", .2f + delay_animaciones,
			"EaseType", iTween.EaseType.linear
		));
		
		StartCoroutine(FinAnimacion());
	}
	
	/// <summary>
	/// Swaps both bars between their plain and "2" sprites every 0.07 s by starting a fresh copy of
	/// itself after each swap, so it keeps running for the life of this object.
	/// </summary>
	IEnumerator AnimacionFondo () {
		yield return new WaitForSeconds(.07f);
		// fondo_paso starts at 1, so the first swap shows the "2" sprites.
		fondo_paso = fondo_paso == 1 ? 2 : 1;
		
		fondo_azul.SetSprite("vs_barra_azul" + (fondo_paso == 1 ? string.Empty : "2"));
		fondo_rojo.SetSprite("vs_barra_rojo" + (fondo_paso == 1 ? string.Empty : "2"));
		
		StartCoroutine(AnimacionFondo());
	}
	
	IEnumerator FinAnimacion () {
		yield return new WaitForSeconds(delay_animaciones);
		// The handler is attached before the fade starts so it is in place when the fade ends; the
		// JUGAR event is raised only if General exists then.
		fader.onFadeFin = delegate(bool valor) {
			if (GameObject.Find("General") != null) {
				GameObject.Find("General").GetComponent<General>().Evento("JUGAR", "ENFRENTAMIENTO");
			}
		};
		fader.Fadea(true, 1f, 1f);
	}
	
	/// <summary>
	/// The two ValueTo tweens call this with values from 0 to 1, and the same alpha goes to the VS
	/// sign and both captions.
	/// </summary>
	void ActualizaAlpha (float valor) {
		vs.color = texto_izquierda.color = texto_derecha.color = new Color(1, 1, 1, valor);
	}
}
