/*
 * Holds the game's audio sources in static fields so other scripts can fire one-shot sounds
 * through the static play methods once SetupSonidos has run. Global mute works through
 * AudioListener.volume, which iTween fades between 0 and 1 with SetVol. FinSetVol ends each fade,
 * records the result in Global.sonido_activado and calls onSonidoCambio. ModoJuego crossfades the
 * theme and ambient tracks through CambioPista, which keeps their volumes adding up to 1.
 */
using UnityEngine;
using Brivitra;

public class Sonidos : MonoBehaviour {
	
	private static AudioSource theme;
	private static AudioSource ambiente;
	private static AudioSource versus;
	private static AudioSource instrucciones;
	private static AudioSource roll_over;
	private static AudioSource[] soniditos;
	private static AudioSource pasar;
	private static AudioSource coger;
	private static AudioSource muerto;
	
	private bool reproduciendo_theme;
	
	private bool fadeando_;
	
	public AccionBool onSonidoCambio;
	
	void Start () {
		SetupSonidos();	
	}
	
	void Update () {
		
	}
	
	public bool fadeando {
		get {
			return fadeando_;
		}
		set {
			fadeando_ = value;
		}
	}
	
	void SetupSonidos () {
		reproduciendo_theme = true;	
		
		fadeando_ = false;
		
		theme = transform.FindChild("_Theme").GetComponent<AudioSource>();
		ambiente = transform.FindChild("_Ambiente").GetComponent<AudioSource>();
		
		versus = transform.FindChild("_Versus").GetComponent<AudioSource>();
		instrucciones = transform.FindChild("_Instrucciones").GetComponent<AudioSource>();
		roll_over = transform.FindChild("_RollOver").GetComponent<AudioSource>();
		
		// Only slots 1 to 4 are filled, matching Random.Range(1, 5) in SoniditoAleatorio, which
		// for ints returns 1 to 4.
		soniditos = new AudioSource[5];
		soniditos[1] = transform.FindChild("_Sonidito1").GetComponent<AudioSource>();
		soniditos[2] = transform.FindChild("_Sonidito2").GetComponent<AudioSource>();
		soniditos[3] = transform.FindChild("_Sonidito3").GetComponent<AudioSource>();
		soniditos[4] = transform.FindChild("_Sonidito4").GetComponent<AudioSource>();
		
		pasar = transform.FindChild("_Pasar").GetComponent<AudioSource>();
		coger = transform.FindChild("_Coger").GetComponent<AudioSource>();
		muerto = transform.FindChild("_Muerto").GetComponent<AudioSource>();
		
		// Starting the listener at 0 lets Sonido(true) get past its early return and fade the
		// audio in over 1 s.
		AudioListener.volume = 0;
		theme.volume = 1;
		theme.Play();
		ambiente.volume = 0;
		ambiente.Play();
		
		Sonido(true);
	}
	
	void SetVol (float vol) {
		AudioListener.volume = vol;
	}
	
	void FinSetVol () {
		fadeando = false;
		if (onSonidoCambio != null) {
			// Sound counts as on only when the volume ended exactly at 1.
			onSonidoCambio(AudioListener.volume == 1 ? true : false);
		}
		Global.sonido_activado = AudioListener.volume == 1 ? true : false;
	}
	
	void CambioPista (float vol) {
		theme.volume = vol;
		ambiente.volume = 1 - vol;
	}
	
	void Sonido (bool sentido) {
		Sonido(sentido, 1);
	}
	
	/// <summary>
	/// Calls made while a fade is running are ignored, as are requests for the state already
	/// reached.
	/// </summary>
	void Sonido (bool sentido, float time) {
		if (!fadeando) {
			if (AudioListener.volume == 1 && sentido) return;
			if (AudioListener.volume == 0 && !sentido) return;
			
			fadeando = true;
			
			iTween.ValueTo(gameObject, iTween.Hash(
				"from", sentido ? 0f : 1f,
				"to", sentido ? 1f : 0f,
				"time", time,
				"onUpdate", "SetVol",
				"onComplete", "FinSetVol"
			));
		}
	}
	
	public void SonidoToggle () {
		// These fades take 0.5 s; Global.sonido_activado flips only when FinSetVol runs at the
		// end.
		if (Global.sonido_activado) Sonido(false, .5f);
		else Sonido(true, .5f);
	}
	
	public void ModoJuego (bool modo_juego) {
		// modo_juego true moves from the theme to the ambient track (theme 1 to 0, ambient 0 to
		// 1); it returns early when the theme is already at its target.
		if (theme.volume == 0 && modo_juego) return;
		if (theme.volume == 1 && !modo_juego) return;
		
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", modo_juego ? 1f : 0f,
			"to", modo_juego ? 0f : 1f,
			"onUpdate", "CambioPista"
		));
	}
	
	public static void Instrucciones () {
		instrucciones.Play();
	}
	
	public static void Versus () {
		versus.Play();
	}
	
	public static void RollOver () {
		roll_over.Play();
	}
	
	public static void SoniditoAleatorio () {
		soniditos[Random.Range(1, 5)].Play();
	}
	
	public static void Coger () {
		coger.Play();
	}
	
	public static void Pasar () {
		pasar.Play();
	}
	
	public static void Muerto () {
		muerto.Play();
	}
	
	
}
