/*
 * Runs a four-choice selection panel. Each choice sprite starts collapsed to zero width, and its
 * click handler reports a fixed number through onSeleccionado. Mostrar opens or closes the panel
 * with staggered width tweens and sets click_activo, which lets one click through per opening.
 */
using UnityEngine;
using Brivitra;

public class PantallaSeleccion : MonoBehaviour {

	private tk2dSprite seleccion_avellanas;
	private tk2dSprite seleccion_azucar;
	private tk2dSprite seleccion_cacao;
	private tk2dSprite seleccion_leche;
	
	private bool click_activo;
	
	public AccionInt onSeleccionado;
	
	void Start () {
		SetupSeleccion();	
	}

	void SetupSeleccion () {
		click_activo = false;
		
		seleccion_avellanas = GameObject.Find("SeleccionAvellanas").GetComponent<tk2dSprite>();
		seleccion_azucar = GameObject.Find("SeleccionAzucar").GetComponent<tk2dSprite>();
		seleccion_cacao = GameObject.Find("SeleccionCacao").GetComponent<tk2dSprite>();
		seleccion_leche = GameObject.Find("SeleccionLeche").GetComponent<tk2dSprite>();
		
		seleccion_avellanas.transform.localScale = new Vector3(0, 1, 1);
		seleccion_azucar.transform.localScale = new Vector3(0, 1, 1);
		seleccion_cacao.transform.localScale = new Vector3(0, 1, 1);
		seleccion_leche.transform.localScale = new Vector3(0, 1, 1);
		
		// The codes sent are avellanas 3, azucar 4, cacao 2 and leche 1. Clearing click_activo
		// first drops further clicks until Mostrar(true) runs again; with no listener the click is
		// ignored and the panel stays active.
		seleccion_avellanas.GetComponent<ReceptorRaton>().onMouseDownAction = delegate() { 
			if (click_activo && onSeleccionado != null) { 
				click_activo = false;
				onSeleccionado(3);
				Sonidos.SoniditoAleatorio();
			}
		};
		
		seleccion_azucar.GetComponent<ReceptorRaton>().onMouseDownAction = delegate() { 
			if (click_activo && onSeleccionado != null) { 
				click_activo = false;
				onSeleccionado(4);
				Sonidos.SoniditoAleatorio();
			}
		};
		
		seleccion_cacao.GetComponent<ReceptorRaton>().onMouseDownAction = delegate() { 
			if (click_activo && onSeleccionado != null) { 
				click_activo = false;
				onSeleccionado(2);
				Sonidos.SoniditoAleatorio();
			}
		};
		
		seleccion_leche.GetComponent<ReceptorRaton>().onMouseDownAction = delegate() { 
			if (click_activo && onSeleccionado != null) { 
				click_activo = false;
				onSeleccionado(1);
				Sonidos.SoniditoAleatorio();
			}
		};
	}
	
	/// <summary>
	/// click_activo changes at once, before the tweens finish. Widths animate in the order
	/// avellanas, leche, cacao, azucar, staggered by 0.15 s when opening and 0.1 s when closing, so
	/// opening ends 0.75 s after the call and closing 0.6 s.
	/// </summary>
	public void Mostrar(bool mostrar) {
		click_activo = mostrar;
		
		iTween.ScaleTo(seleccion_avellanas.gameObject, iTween.Hash("x", mostrar ? 1f : 0f, "time", .3f, "delay", 0f));
		iTween.ScaleTo(seleccion_leche.gameObject, iTween.Hash("x", mostrar ? 1f : 0f, "time", .3f, "delay", mostrar ? .15f : .1f));
		iTween.ScaleTo(seleccion_cacao.gameObject, iTween.Hash("x", mostrar ? 1f : 0f, "time", .3f, "delay", mostrar ? .3f : .2f));
		iTween.ScaleTo(seleccion_azucar.gameObject, iTween.Hash("x", mostrar ? 1f : 0f, "time", .3f, "delay", mostrar ? .45f : .3f));
	}
}
