/*
 * Shows an animated CARGANDO label while activado is true, adding one dot every 0.2 s and wrapping
 * back after three.
 */
using UnityEngine;
using System.Collections;
using Brivitra;

public class TextoCargando : MonoBehaviour {
	private bool activado_;
	
	private tk2dTextMesh texto;
	
	void Start () {
		texto = GetComponentInChildren<tk2dTextMesh>();
		activado = false;
	}
	
	public bool activado {
		get {
			return activado_;
		}
		set {
			// Only real transitions act. The coroutine is started by name so that StopCoroutine
			// with the same name can stop it, and texto must already be set by Start.
			if (value && !activado_) { texto.text = "CARGANDO"; texto.Commit(); StartCoroutine("CambiaTexto"); }
			if (!value && activado_) { texto.text = string.Empty; texto.Commit(); StopCoroutine("CambiaTexto"); }
			
			activado_ = value;
		}
	}
	
	IEnumerator CambiaTexto () {
		yield return new WaitForSeconds(.2f);
		switch (texto.text) {
			case "CARGANDO": texto.text = "CARGANDO ."; texto.Commit(); break;
			case "CARGANDO .": texto.text = "CARGANDO . ."; texto.Commit(); break;
			case "CARGANDO . .": texto.text = "CARGANDO . . ."; texto.Commit(); break;
			case "CARGANDO . . .": texto.text = "CARGANDO"; texto.Commit(); break;
		}
		StartCoroutine("CambiaTexto");
	}
	
}
