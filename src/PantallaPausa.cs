/*
 * Drives the pause menu: it slides the menu panel in and out with a fade, wires the five menu
 * buttons and passes restart and exit to Juego through Accion. Two flags gate input. animando
 * blocks every button while a slide or instructions transition runs, and en_instrucciones blocks
 * them while the instructions panel is up. Coroutines clear these flags and juego.en_pausa after
 * fixed delays slightly longer than the tweens, and SetAnimando reports each finished animation
 * through onAnimacionFinalizada.
 */
using UnityEngine;
using System.Collections;
using Brivitra;
using System;
using Console = Brivitra.Console;

public class PantallaPausa : MonoBehaviour {
	
	private Juego juego;

	public AccionBool onAnimacionFinalizada;	

	private Fade fader;
	private GameObject menu_pausa;
	
	private ReceptorRaton boton_seguir_jugando;
	private ReceptorRaton boton_reiniciar;
	private ReceptorRaton boton_salir;
	private ReceptorRaton boton_instrucciones;
	private ReceptorRaton boton_sonido;
	
	private GameObject instrucciones;
	
	private bool animando_;
	private bool en_instrucciones_;
	private bool cambiando_sonido;
	
	void Start () {
		SetupPantallaPausa();	
	}
	
	public bool animando {
		get {
			return animando_;
		}
		set {
			animando_ = value;
		}
	}
	public bool en_instrucciones {
		get {
			return en_instrucciones_;
		}
		set {
			en_instrucciones_ = value;
		}
	}
	
	void SetupPantallaPausa () {
		juego = GameObject.Find("Juego").GetComponent<Juego>();
		
		menu_pausa = GameObject.Find("MenuPausa");
		// 1200 is the same y that Mostrar(false) tweens to, so the menu starts in its hidden
		// place.
		menu_pausa.transform.localPosition = new Vector3(0, 1200, 0);
		
		en_instrucciones = false;
		instrucciones = GameObject.Find("Instrucciones");

		fader = GameObject.Find("PausaFade").GetComponent<Fade>();
		fader.Fadea(false, 0);
		
		animando = false;
		
		boton_seguir_jugando = menu_pausa.transform.FindChild("BotonSeguirJugando").GetComponent<ReceptorRaton>();
		boton_reiniciar = menu_pausa.transform.FindChild("BotonReiniciar").GetComponent<ReceptorRaton>();
		boton_salir = menu_pausa.transform.FindChild("BotonSalir").GetComponent<ReceptorRaton>();
		boton_instrucciones = menu_pausa.transform.FindChild("BotonInstrucciones").GetComponent<ReceptorRaton>();
		boton_sonido = menu_pausa.transform.FindChild("BotonSonido").GetComponent<ReceptorRaton>();	
	
		boton_sonido.GetComponent<tk2dSprite>().SetSprite("boton_sonido_"+(Global.sonido_activado ? "on":"off"));
		
		// añadir acciones a los botones
		boton_seguir_jugando.onMouseDownAction = delegate() {
			if (!en_instrucciones && !animando) { 
				Mostrar(false);
				
				if (GameObject.Find("General") != null && GameObject.Find("General").GetComponent<General>() != null) {
					GameObject.Find("General").GetComponent<General>().sonidos.ModoJuego(true);
				}
				
				// Unpausing waits 0.6 s, so juego.en_pausa stays true until the 0.5 s menu slide
				// has finished.
				StartCoroutine(SetEnPausa(false, .6f));
			}
		};
		
		boton_reiniciar.onMouseDownAction = delegate() {
			if (!en_instrucciones && !animando) {
				// animando is left true here and nothing in this class clears it, so after a
				// restart or exit every button and Mostrar ignore further input.
				animando = true;
				juego.Accion("REINICIAR");
			}
		};
		
		boton_salir.onMouseDownAction = delegate() {
			if (!en_instrucciones && !animando) {
				animando = true;
				juego.Accion("SALIR");
			}
		};
		
		boton_instrucciones.onMouseDownAction = delegate() {
			if (!en_instrucciones && !animando) {
				Instrucciones(true);
			}
		};
		
		cambiando_sonido = false;
		boton_sonido.onMouseDownAction = delegate() {
			if (!en_instrucciones && !animando && !cambiando_sonido) {
				if (GameObject.Find("General") != null) {	
					// cambiando_sonido stays true until Sonidos reports that the fade is done
					// through onSonidoCambio. When General is missing, that callback is never set
					// and this class does not clear the flag.
					GameObject.Find("General").GetComponent<General>().sonidos.onSonidoCambio = delegate(bool valor) { cambiando_sonido = false; };
					GameObject.Find("General").GetComponent<General>().sonidos.SonidoToggle();
				}
				
				// Global.sonido_activado changes only when the volume fade finishes, so the sprite
				// shows the opposite of the current value, which is the state being faded to.
				boton_sonido.GetComponent<tk2dSprite>().SetSprite("boton_sonido_"+(Global.sonido_activado ? "off":"on"));
				
				cambiando_sonido = true;
			}
		};		
		
		// informar de cuando se sale de instrucciones
		instrucciones.GetComponent<PantallaInstrucciones>().onInstruccionesFuera = delegate() {
			// Exit requests that arrive while the 1 s show animation is still running are dropped.
			if (en_instrucciones && !animando) { 
				Instrucciones(false);
			}
		};
		
	}
	
	IEnumerator SetEnPausa(bool valor, float tiempo) {
		yield return new WaitForSeconds(tiempo);
		juego.en_pausa = valor;
	}
	
	IEnumerator SetEnInstrucciones(bool valor, float tiempo) {
		yield return new WaitForSeconds(tiempo);
		en_instrucciones = valor;
	}	
	
	/// <summary>
	/// Passes the new value, false at every call in this class, to onAnimacionFinalizada.
	/// </summary>
	IEnumerator SetAnimando(bool valor, float tiempo) {
		yield return new WaitForSeconds(tiempo);
		animando = valor;
		if (onAnimacionFinalizada != null) {
			onAnimacionFinalizada(animando);
		}
	}
	
	/// <summary>
	/// Does nothing while another animation runs; otherwise the flag clears 0.6 s later, just after
	/// the 0.5 s slide to y 0 or 1200.
	/// </summary>
	public void Mostrar(bool mostrar) {
		if (!animando) {
			animando = true;
			
			fader.Fadea(mostrar, .5f, .5f);
	
			iTween.MoveTo(menu_pausa,iTween.Hash("y", mostrar ? 0f : 1200f, "time", .5f));
			
			StartCoroutine(SetAnimando(false, .6f));
		}
	}
	
	/// <summary>
	/// Showing sets en_instrucciones at once, while hiding clears it only after the 1 s transition,
	/// so buttons stay blocked until the panel is gone; the instructions sound plays in both
	/// directions.
	/// </summary>
	public void Instrucciones (bool mostrar) {
		if (mostrar) {
			en_instrucciones = true;
			animando = true;
			instrucciones.GetComponent<PantallaInstrucciones>().Mostrar(true);
			StartCoroutine(SetAnimando(false, 1f));
		} else {
			animando = true;
			instrucciones.GetComponent<PantallaInstrucciones>().Mostrar(false);
			StartCoroutine(SetEnInstrucciones(false, 1f));
			StartCoroutine(SetAnimando(false, 1f));
		}
		
		Sonidos.Instrucciones();
	}
	
}
