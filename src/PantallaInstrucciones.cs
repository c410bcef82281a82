/*
 * Drives a popup with two panels, a five-screen instructions card shown by rotating a pivot and a
 * two-screen rules card shown by sliding it vertically. The tab buttons swap panels through
 * Mostrar, guarded by pantalla_cambiando until MostrarComplete runs. The arrow buttons cross-fade
 * screens through chained iTween value tweens that share the onFadeComplete and objetivos fields
 * (rules use their own pair). Clicking either card fires onInstruccionesFuera and schedules
 * ResetInstrucciones to return both tab sets to screen 1. Setup happens in Start, so outside code
 * should call Mostrar only after that.
 */
using UnityEngine;
using System.Collections;

public class PantallaInstrucciones : MonoBehaviour {

	// Datos estaticos
	public static class PantallasInstrucciones {
		/// <summary>
		/// Values kept in pantalla_mostrando; Mostrar reads it to pick which panel to move, and the
		/// tab buttons read it to know which panel is current.
		/// </summary>
		public const int INSTRUCCIONES = 1;
		public const int REGLAS = 2;
	}
	
	// Eventos
	public Brivitra.Accion onInstruccionesFuera;
	/// <summary>
	/// Step to run when the current instructions fade ends; FadeaPantallaEntre chains it so the end
	/// of the fade-out starts the fade-in, which then stores the step that finishes the change.
	/// onFadeReglasComplete plays the same role for the rules card.
	/// </summary>
	private Brivitra.Accion onFadeComplete;
	private Brivitra.Accion onFadeReglasComplete;
	
	//Botones
	private tk2dSprite boton_reglas;
	private tk2dSprite boton_controles;
	
	// Objetos Instrucciones
	private GameObject instrucciones_pivote;
	private GameObject instrucciones;
	private Brivitra.ReceptorRaton instrucciones_receptor;
	
	// Pantallas instrucciones
	private GameObject pantalla_1;
	private GameObject pantalla_2;
	private GameObject pantalla_3;
	private GameObject pantalla_4;
	private GameObject pantalla_5;
	
	// Botones
	private Brivitra.ReceptorRaton flecha_derecha;
	private Brivitra.ReceptorRaton flecha_izquierda;
	
	// Objetos reglas
	private GameObject reglas;
	private Brivitra.ReceptorRaton reglas_receptor;
	
	// Pantallas instrucciones
	private GameObject reglas_pantalla_1;
	private GameObject reglas_pantalla_2;
	
	// Botones
	private Brivitra.ReceptorRaton reglas_boton_derecha;
	private Brivitra.ReceptorRaton reglas_boton_izquierda;
	
	// Datos
	private int pantalla_mostrando;
	private bool pantalla_cambiando;
	
	// Datos de control de pestaña Instrucciones.
	private int pantalla_actual;
	/// <summary>
	/// True from an arrow click until the destination screen has fully faded in; arrow clicks are
	/// ignored meanwhile, and the rules flag works the same way.
	/// </summary>
	private bool pantalla_animando;
	
	// Datos de control de pestaña Reglas.
	private int pantalla_actual_reglas;
	private bool pantalla_animando_reglas;
	
	// Objetos en los que se aplica el Fade.
	private tk2dSprite[] objetivos;
	/// <summary>
	/// Sprites the next FadeUpdate or FadeReglasUpdate call writes to; each transition swaps the
	/// array, and keeping two arrays lets an instructions fade and a rules fade run at once, as
	/// ResetInstrucciones does.
	/// </summary>
	private tk2dSprite[] objetivos_reglas;
	
	void Start () {
		
		// Setup externo.
		SetupInstrucciones();
	}
	
	void Update () {
		
	}
	
	/// <summary>
	/// Setup empleado desde el Start.
	/// </summary>
	private void SetupInstrucciones() {
		
		// Datos.
		pantalla_mostrando = PantallasInstrucciones.INSTRUCCIONES;
		// Both tab sets start on screen 1 and the instructions panel counts as the current one;
		// only the fields are set here, no sprite or panel is moved.
		pantalla_actual = 1;
		pantalla_animando = false;
		pantalla_cambiando = false;
		
		pantalla_actual_reglas = 1;
		pantalla_animando_reglas = false;
		
		/* - - - - - - - - SETUP BOTONES - - - - - - - - */
		
		boton_reglas = GameObject.Find("BotonReglas").GetComponent<tk2dSprite>();
		// The hover sprite is set only when it is not already showing, so repeated enter or exit
		// events do not set it again.
		boton_reglas.GetComponent<Brivitra.ReceptorRaton>().onMouseEnterAction = delegate() {
			if (boton_reglas.spriteId != boton_reglas.GetSpriteIdByName("boton_reglas_hover")) {
				boton_reglas.SetSprite("boton_reglas_hover");
			}
		};
		boton_reglas.GetComponent<Brivitra.ReceptorRaton>().onMouseExitAction = delegate() {
			if (boton_reglas.spriteId != boton_reglas.GetSpriteIdByName("boton_reglas")) {
				boton_reglas.SetSprite("boton_reglas");
			}
		};
		boton_reglas.GetComponent<Brivitra.ReceptorRaton>().onMouseDownAction = delegate() {
			// pantalla_cambiando blocks tab switches and closing until MostrarComplete clears it
			// at the end of the show/hide tween. With the rules already shown nothing moves, as the
			// relative hide and show would run at once on the same panel.
			if (!pantalla_cambiando && pantalla_mostrando != PantallasInstrucciones.REGLAS) {
				pantalla_cambiando = true;
				// Mostrar picks its panel from pantalla_mostrando, so the current panel is hidden
				// before the field changes and the other one is shown after.
				Mostrar(false);
				pantalla_mostrando = PantallasInstrucciones.REGLAS;
				Mostrar(true);
			}
		};
		
		boton_controles = GameObject.Find("BotonControles").GetComponent<tk2dSprite>();
		boton_controles.GetComponent<Brivitra.ReceptorRaton>().onMouseEnterAction = delegate() {
			if (boton_controles.spriteId != boton_reglas.GetSpriteIdByName("boton_controles_hover")) {
				boton_controles.SetSprite("boton_controles_hover");
			}
		};
		boton_controles.GetComponent<Brivitra.ReceptorRaton>().onMouseExitAction = delegate() {
			if (boton_controles.spriteId != boton_reglas.GetSpriteIdByName("boton_controles")) {
				boton_controles.SetSprite("boton_controles");
			}
		};
		boton_controles.GetComponent<Brivitra.ReceptorRaton>().onMouseDownAction = delegate() {
			if (!pantalla_cambiando) {
				pantalla_cambiando = true;
				Mostrar(false);
				pantalla_mostrando = PantallasInstrucciones.INSTRUCCIONES;
				Mostrar(true);
			}
		};
		
		
		/* - - - - - - - - SETUP INSTRUCCIONES - - - - - - - - */
		
		// Mostrado y ocultado
		instrucciones_pivote = transform.FindChild("InstruccionesPivote").gameObject;
		
		instrucciones = instrucciones_pivote.transform.FindChild("InstruccionesCartela").gameObject;
		instrucciones_receptor = instrucciones.GetComponent<Brivitra.ReceptorRaton>();
		// Clicking the card closes the popup only while no panel swap is running and a listener is
		// attached; without a listener the reset is not scheduled either.
		instrucciones_receptor.onMouseDownAction = delegate() {
			if (!pantalla_cambiando) {
				if (onInstruccionesFuera != null) {
					StartCoroutine(ResetInstrucciones());
					onInstruccionesFuera();
				}
			}
		};
		
		// Pantallas
		pantalla_1 = instrucciones.transform.FindChild("Pantalla1").gameObject;
		pantalla_2 = instrucciones.transform.FindChild("Pantalla2").gameObject;
		pantalla_3 = instrucciones.transform.FindChild("Pantalla3").gameObject;
		pantalla_4 = instrucciones.transform.FindChild("Pantalla4").gameObject;
		pantalla_5 = instrucciones.transform.FindChild("Pantalla5").gameObject;
		
		// Botones
		flecha_derecha = instrucciones.transform.FindChild("FlechaDerecha").GetComponent<Brivitra.ReceptorRaton>();
		// While a cross-fade runs, arrow clicks are dropped, so pantalla_actual changes only in
		// the last step of the fade chain.
		flecha_derecha.onMouseDownAction = delegate() {
			if (!pantalla_animando) {
				FadeaPantalla(1);
			}
		};
		
		flecha_izquierda = instrucciones.transform.FindChild("FlechaIzquierda").GetComponent<Brivitra.ReceptorRaton>();
		flecha_izquierda.onMouseDownAction = delegate() {
			if (!pantalla_animando) {
				FadeaPantalla(-1);
			}
		};

		/* - - - - - - - - SETUP REGLAS - - - - - - - - */
		
		// Cartela global.
		reglas = transform.FindChild("ReglasCartela").gameObject;
		
		// Pantallas
		reglas_pantalla_1 = reglas.transform.FindChild("Pantalla1").gameObject;
		reglas_pantalla_2 = reglas.transform.FindChild("Pantalla2").gameObject;
		
		// Botones
		reglas_boton_derecha = reglas.transform.FindChild("FlechaDerecha").GetComponent<Brivitra.ReceptorRaton>();
		// FadeaReglas rejects moves past screen 2 or before screen 1 instead of wrapping around.
		reglas_boton_derecha.onMouseDownAction = delegate() {
			if (!pantalla_animando_reglas) {
				FadeaReglas(1);
			}
		};
		
		reglas_boton_izquierda = reglas.transform.FindChild("FlechaIzquierda").GetComponent<Brivitra.ReceptorRaton>();
		reglas_boton_izquierda.onMouseDownAction = delegate() {
			if (!pantalla_animando_reglas) {
				FadeaReglas(-1);
			}
		};
		
		// Global
		reglas_receptor = reglas.GetComponent<Brivitra.ReceptorRaton>();
		// Same close behaviour as the instructions card.
		reglas_receptor.onMouseDownAction = delegate() {
			if (!pantalla_cambiando) {
				if (onInstruccionesFuera != null) {
					StartCoroutine(ResetInstrucciones());
					onInstruccionesFuera();
				}
			}
		};
		
		/* - - - - - - - - TEXTURAS - - - - - - - - */
		
		pantalla_2.transform.FindChild("Teclas").GetComponent<tk2dSprite>().SetSprite("instrucciones_p2_joy");
		pantalla_3.transform.FindChild("Teclas").GetComponent<tk2dSprite>().SetSprite("instrucciones_p3_boton_b");
		pantalla_4.transform.FindChild("Teclas").GetComponent<tk2dSprite>().SetSprite("instrucciones_p4_boton_a");
		pantalla_5.transform.FindChild("Teclas").GetComponent<tk2dSprite>().SetSprite("instrucciones_p4_boton_a");
	}
	
	/// <summary>
	/// Funcion que controla los cambios de pestaña de Instrucciones.
	/// </summary>
	/// <param name='sentido'>
	/// Sentido.
	/// </param>
	private void FadeaPantalla(int sentido) {
		
		// Set before anything fades; only the final step stored by FadeaPantallaEntre clears it.
		pantalla_animando = true;
		
		int pantalla_origen = pantalla_actual;
		int pantalla_destino = pantalla_actual + sentido;
		
		// Screens wrap around 1..5: from screen 5 with +1 the target 6 becomes 1, and from screen
		// 1 with -1 the target 0 becomes 5.
		if (pantalla_destino <= 0) pantalla_destino = 5;
		if (pantalla_destino >= 6) pantalla_destino = 1;
		
		FadeaPantallaEntre(pantalla_origen, pantalla_destino);
		
	}
	
	/// <summary>
	/// Cambiador de pestañas de Instrucciones.
	/// </summary>
	/// <param name='pantalla_origen'>
	/// Pantalla origen.
	/// </param>
	/// <param name='pantalla_destino'>
	/// Pantalla destino.
	/// </param>
	private void FadeaPantallaEntre(int pantalla_origen, int pantalla_destino) {
		
		// The destination step is stored in onFadeComplete first, then the origin sprites are
		// loaded into objetivos and faded out. When that 0.2 s fade-out ends, FadeComplete runs
		// the stored step, which points objetivos at the destination, fades it in and stores the
		// step that clears pantalla_animando and records the new screen.
		if (pantalla_destino==1) {
			onFadeComplete = delegate() {
				objetivos = new tk2dSprite[1];
				objetivos[0] = pantalla_1.GetComponent<tk2dSprite>();
				Fade(true, 0.2f);
				
				// Stored right after the fade-in starts, because Fade only launches the tween;
				// this step runs when the fade-in finishes.
				onFadeComplete = delegate() {
					pantalla_animando = false;
					pantalla_actual = pantalla_destino;
				};
			};
		}
		
		if (pantalla_destino==2) {
			onFadeComplete = delegate() {
				// Screens 2 to 5 fade their background together with their Teclas child, while
				// screen 1 fades only its own sprite.
				objetivos = new tk2dSprite[2];
				objetivos[0] = pantalla_2.GetComponent<tk2dSprite>();
				objetivos[1] = pantalla_2.transform.FindChild("Teclas").GetComponent<tk2dSprite>();
				Fade(true, 0.2f);
				
				onFadeComplete = delegate() {
					pantalla_animando = false;
					pantalla_actual = pantalla_destino;
				};
			};
		}
		
		if (pantalla_destino==3) {
			onFadeComplete = delegate() {
				objetivos = new tk2dSprite[2];
				objetivos[0] = pantalla_3.GetComponent<tk2dSprite>();
				objetivos[1] = pantalla_3.transform.FindChild("Teclas").GetComponent<tk2dSprite>();
				Fade(true, 0.2f);
				
				onFadeComplete = delegate() {
					pantalla_animando = false;
					pantalla_actual = pantalla_destino;
				};
			};
		}
		
		if (pantalla_destino==4) {
			onFadeComplete = delegate() {
				objetivos = new tk2dSprite[2];
				objetivos[0] = pantalla_4.GetComponent<tk2dSprite>();
				objetivos[1] = pantalla_4.transform.FindChild("Teclas").GetComponent<tk2dSprite>();
				Fade(true, 0.2f);
				
				onFadeComplete = delegate() {
					pantalla_animando = false;
					pantalla_actual = pantalla_destino;
				};
			};
		}
		
		if (pantalla_destino==5) {
			onFadeComplete = delegate() {
				objetivos = new tk2dSprite[2];
				objetivos[0] = pantalla_5.GetComponent<tk2dSprite>();
				objetivos[1] = pantalla_5.transform.FindChild("Teclas").GetComponent<tk2dSprite>();
				Fade(true, 0.2f);
				
				onFadeComplete = delegate() {
					pantalla_animando = false;
					pantalla_actual = pantalla_destino;
				};
			};
		}
		
		// When origen equals destino, as in ResetInstrucciones while already on screen 1, the same
		// screen fades out and back in.
		if (pantalla_origen==1) {
			objetivos = new tk2dSprite[1];
			objetivos[0] = pantalla_1.GetComponent<tk2dSprite>();
			Fade(false, 0.2f);
		}
		
		if (pantalla_origen==2) {
			objetivos = new tk2dSprite[2];
			objetivos[0] = pantalla_2.GetComponent<tk2dSprite>();
			objetivos[1] = pantalla_2.transform.FindChild("Teclas").GetComponent<tk2dSprite>();
			Fade(false, 0.2f);
		}
		
		if (pantalla_origen==3) {
			objetivos = new tk2dSprite[2];
			objetivos[0] = pantalla_3.GetComponent<tk2dSprite>();
			objetivos[1] = pantalla_3.transform.FindChild("Teclas").GetComponent<tk2dSprite>();
			Fade(false, 0.2f);
		}
		
		if (pantalla_origen==4) {
			objetivos = new tk2dSprite[2];
			objetivos[0] = pantalla_4.GetComponent<tk2dSprite>();
			objetivos[1] = pantalla_4.transform.FindChild("Teclas").GetComponent<tk2dSprite>();
			Fade(false, 0.2f);
		}
		
		if (pantalla_origen==5) {
			objetivos = new tk2dSprite[2];
			objetivos[0] = pantalla_5.GetComponent<tk2dSprite>();
			objetivos[1] = pantalla_5.transform.FindChild("Teclas").GetComponent<tk2dSprite>();
			Fade(false, 0.2f);
		}
		
	}
	
	/// <summary>
	/// Funcion que controla los cambios de pestaña de Reglas.
	/// </summary>
	/// <param name='sentido'>
	/// Sentido.
	/// </param>
	private void FadeaReglas(int sentido) {
		
		// The flag is raised before the range check, so each rejected move below clears it again.
		pantalla_animando_reglas = true;
		
		int pantalla_origen = pantalla_actual_reglas;
		int pantalla_destino = pantalla_actual_reglas + sentido;
		
		// Only screens 1 and 2 exist: from screen 2 with +1 the target 3 is rejected, the flag is
		// cleared and nothing fades.
		if (pantalla_destino <= 0) {
			pantalla_animando_reglas = false;
			return;
		}			
		
		if (pantalla_destino >= 3) {
			pantalla_animando_reglas = false;
			return;
		}
		
		FadeaReglasEntre(pantalla_origen, pantalla_destino);
	}
	
	/// <summary>
	/// Cambiador de pestañas de Reglas.
	/// </summary>
	/// <param name='pantalla_origen'>
	/// Pantalla origen.
	/// </param>
	/// <param name='pantalla_destino'>
	/// Pantalla destino.
	/// </param>
	private void FadeaReglasEntre(int pantalla_origen, int pantalla_destino) {
		
		// Same chain as FadeaPantallaEntre, but the right arrow fades with screen 1 and the left
		// arrow with screen 2, so each arrow's alpha follows its screen.
		if (pantalla_destino==1) {
			onFadeReglasComplete = delegate() {
				objetivos_reglas = new tk2dSprite[2];
				objetivos_reglas[0] = reglas_pantalla_1.GetComponent<tk2dSprite>();
				objetivos_reglas[1] = reglas_boton_derecha.GetComponent<tk2dSprite>();
				FadeReglas(true, 0.2f);
				
				onFadeReglasComplete = delegate() {
					pantalla_animando_reglas = false;
					pantalla_actual_reglas = pantalla_destino;
				};
			};
		}
		
		if (pantalla_destino==2) {
			onFadeReglasComplete = delegate() {
				objetivos_reglas = new tk2dSprite[2];
				objetivos_reglas[0] = reglas_pantalla_2.GetComponent<tk2dSprite>();
				objetivos_reglas[1] = reglas_boton_izquierda.GetComponent<tk2dSprite>();
				FadeReglas(true, 0.2f);
				
				onFadeReglasComplete = delegate() {
					pantalla_animando_reglas = false;
					pantalla_actual_reglas = pantalla_destino;
				};
			};
		}

		if (pantalla_origen==1) {
			objetivos_reglas = new tk2dSprite[2];
			objetivos_reglas[0] = reglas_pantalla_1.GetComponent<tk2dSprite>();
			objetivos_reglas[1] = reglas_boton_derecha.GetComponent<tk2dSprite>();
			FadeReglas(false, 0.2f);
		}
		
		if (pantalla_origen==2) {
			objetivos_reglas = new tk2dSprite[2];
			objetivos_reglas[0] = reglas_pantalla_2.GetComponent<tk2dSprite>();
			objetivos_reglas[1] = reglas_boton_izquierda.GetComponent<tk2dSprite>();
			FadeReglas(false, 0.2f);
		}
		
	}
	
	/// <summary>
	/// Muestra un Fade a una duracion determinada.
	/// </summary>
	/// <param name='mostrar'>
	/// Mostrar true, false ocultar.
	/// </param>
	/// <param name='duracion'>
	/// Duracion.
	/// </param>
	private void Fade(bool mostrar, float duracion) {		
		// Tweens a value from 0 to 1 when showing or from 1 to 0 when hiding over duracion
		// seconds; iTween calls FadeUpdate with each value and FadeComplete at the end, by name on
		// this GameObject.
		iTween.ValueTo(gameObject, iTween.Hash( "from", mostrar?0.0f:1.0f, "to", mostrar?1.0f:0.0f, "time", duracion, "onUpdate", "FadeUpdate", "onComplete", "FadeComplete", "onCompleteTaget", this.gameObject));
	}
	
	/// <summary>
	/// Destino del lanzamiento del evento final del Fade.
	/// </summary>
	private void FadeComplete() {
		// Runs whatever step is stored; the last step of a chain is not cleared, so it stays
		// stored until the next transition replaces it.
		if (onFadeComplete != null) {
			onFadeComplete();
		}
	}
	
	/// <summary>
	/// Implementador de la animacion de fade.
	/// </summary>
	/// <param name='valor'>
	/// Valor de alphaFade.
	/// </param>
	private void FadeUpdate(float valor) {
		// Writes white with the tween's alpha, so any other tint on these sprites is replaced;
		// objetivos must already be set when the tween starts updating.
		for (int i = 0; i < objetivos.Length; i++) {
			objetivos[i].color = new Color(1,1,1,valor);
		}
	}
	
	/// <summary>
	/// Muestra un Fade a una duracion determinada.
	/// </summary>
	/// <param name='mostrar'>
	/// Mostrar true, false ocultar.
	/// </param>
	/// <param name='duracion'>
	/// Duracion.
	/// </param>
	private void FadeReglas(bool mostrar, float duracion) {
		// Mirrors Fade with its own update and complete methods, so a rules fade does not touch
		// objetivos or onFadeComplete.
		iTween.ValueTo(gameObject, iTween.Hash( "from", mostrar?0.0f:1.0f, "to", mostrar?1.0f:0.0f, "time", duracion, "onUpdate", "FadeReglasUpdate", "onComplete", "FadeReglasComplete", "onCompleteTaget", this.gameObject));
	}
	
	/// <summary>
	/// Destino del lanzamiento del evento final del Fade.
	/// </summary>
	private void FadeReglasComplete() {
		if (onFadeReglasComplete != null) {
			onFadeReglasComplete();
		}
	}
	
	/// <summary>
	/// Implementador de la animacion de fade.
	/// </summary>
	/// <param name='valor'>
	/// Valor de alphaFade.
	/// </param>
	private void FadeReglasUpdate(float valor) {
		for (int i = 0; i < objetivos_reglas.Length; i++) {
			objetivos_reglas[i].color = new Color(1,1,1,valor);
		}
	}
	
	/// <summary>
	/// Evento entorno Mostrar.
	/// </summary>
	private void MostrarComplete() {
		// Called by the panel rotate and move tweens; a tab switch starts two such tweens, and the
		// first one to end clears the flag.
		pantalla_cambiando = false;
	}
	
	/// <summary>
	/// Ordena el tiempo necesario para poder lanzar las animacioen de reseteo de pantallas.
	/// </summary>
	private IEnumerator ResetInstrucciones() {
		// Waits 0.7 s before resetting, then sets pantalla_mostrando back to instructions without
		// moving either panel, so the next Mostrar(true) turns the instructions pivot.
		yield return new WaitForSeconds(0.7f);
		pantalla_mostrando = PantallasInstrucciones.INSTRUCCIONES;
		// Both tab sets go back to screen 1 by fading from whatever screen each one shows.
		FadeaPantallaEntre(pantalla_actual, 1);
		FadeaReglasEntre(pantalla_actual_reglas, 1);
	}
	
	/// <summary>
	/// Mostrar el popup con duracion por defecto.
	/// </summary>
	/// <param name='mostrar'>
	/// Mostrar true, false para ocultar.
	/// </param>
	public void Mostrar(bool mostrar) {
		// Uses a default duration of 1 second.
		Mostrar(mostrar, 1);
	}
	
	/// <summary>
	/// Mostrar el popup con duracion especifica.
	/// </summary>
	/// <param name='mostrar'>
	/// Mostrar true, false para ocultar.
	/// </param>
	/// <param name='tiempo'>
	/// Tiempo.
	/// </param>
	public void Mostrar(bool mostrar, float tiempo) {
		// The instructions panel turns its pivot on Z: 0 degrees is shown and 90 is hidden. With
		// tiempo 0 a hide is an instant relative 90-degree turn and MostrarComplete is not called.
		if (pantalla_mostrando == PantallasInstrucciones.INSTRUCCIONES) {
			if (tiempo == 0) {
				if (mostrar) {
					
				} else {
					instrucciones_pivote.transform.RotateAroundLocal(new Vector3(0,0,1),90);
				}
			} else {
				if (mostrar) {
					iTween.RotateTo ( instrucciones_pivote, iTween.Hash (
						"z", 0f, 
						"time", tiempo,
						"EaseType", iTween.EaseType.easeOutBounce,
						"OnComplete", "MostrarComplete",
						"OnCompleteTarget", gameObject) );
				} else {
					iTween.RotateTo ( instrucciones_pivote, iTween.Hash (
						"z", 90f, 
						"time", tiempo,
						"EaseType", iTween.EaseType.easeOutBounce,
						"OnComplete", "MostrarComplete",
						"OnCompleteTarget", gameObject) );
				}
			}
		}
		// The rules card slides by a relative 1300 units, up to show and down to hide, so show and
		// hide calls must alternate to keep it at its resting place.
		if (pantalla_mostrando == PantallasInstrucciones.REGLAS) {
			if (tiempo == 0) {
				
			} else {
				if (mostrar) {
					iTween.MoveBy ( reglas, iTween.Hash (
						"y", 1300, 
						"time", tiempo,
						"EaseType", iTween.EaseType.easeOutBounce,
						"OnComplete", "MostrarComplete",
						"OnCompleteTarget", gameObject) );
				} else {
					iTween.MoveBy ( reglas, iTween.Hash (
						"y", -1300, 
						"time", tiempo,
						"EaseType", iTween.EaseType.easeOutBounce,
						"OnComplete", "MostrarComplete",
						"OnCompleteTarget", gameObject) );
				}
			}
		}
	}
}
