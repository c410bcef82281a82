/*
 * Sets up the results screen. When a General object exists, it registers this scene's camera, sets
 * scene 4 and saves the score. It then fades in, wires three buttons and fills the avatars and
 * texts from Global. The menu and repeat buttons block further clicks, start Fadea(true, 0.5f) and
 * send their event to General from the fader's onFadeFin callback, while the main button sends its
 * event at once. A cup sprite swings back and forth through AnimaCopa.
 */
using UnityEngine;

using Brivitra;

public class Resultado : MonoBehaviour {

  General general;

  Fade fader;
  ReceptorRaton boton_menu, boton_repetir, boton_principal;

  tk2dSprite avatar_1, avatar_2;
  tk2dTextMesh avatar_1_texto, avatar_2_texto, resultado_texto, equipo_texto, puntos, copy_boton;
  tk2dSprite copa;
  int copa_paso;

  /// <summary>
  /// Set to false by the menu and repeat buttons so a second click during the fade does nothing; no
  /// code here sets it back to true.
  /// </summary>
  bool click_activo;

	// Use this for initialization
	void Start () {
    SetupResultado ();
  }

  void SetupResultado() {
    // Without a General object the screen still builds, but no score is saved and no button event
    // is sent.
    if ( GameObject.Find ( "General" ) != null ) {
      general = GameObject.Find ( "General" ).GetComponent<General>();
      general.general_botonera.SetCamara ( GameObject.Find ( "Camara" ).GetComponent<Camera>() );
      general.general_botonera.SetEscena ( 4 );

      general.server.SavePuntuacion();
    }
    click_activo = true;

    fader = GameObject.Find ( "Fade" ).GetComponent<Fade>();
    fader.Fadea(false, 1.0f, 1.0f);

    boton_menu = GameObject.Find ("BotonMenu").GetComponent<ReceptorRaton>();
    boton_repetir = GameObject.Find ("BotonRepetir").GetComponent<ReceptorRaton>();
    boton_principal = GameObject.Find ("BotonResultado").GetComponent<ReceptorRaton>();

    boton_menu.onMouseDownAction = delegate() {
      if(click_activo) {
        click_activo = false;
        fader.onFadeFin = delegate(bool valor) {
          if(general != null) 
            general.Evento("MENU", "RESULTADO");
        };
        fader.Fadea(true, 0.5f);
        click_activo = false;
      }
    };
    
    boton_repetir.onMouseDownAction = delegate() {
      if(click_activo) {
        click_activo = false;
        fader.onFadeFin = delegate(bool valor) {
          if(general != null)
            general.Evento("REPETIR", "RESULTADO");
        };
        fader.Fadea(true, 0.5f);
        click_activo = false;
      }
    };

    // This button neither clears click_activo nor waits for a fade.
    boton_principal.onMouseDownAction = delegate() {
      if(click_activo) {
        if(general != null) {
          general.Evento("PRINCIPAL", "RESULTADO");
        }
      }
    };

    avatar_1 = GameObject.Find ( "Avatar1" ).GetComponent<tk2dSprite>();
    avatar_2 = GameObject.Find ( "Avatar2" ).GetComponent<tk2dSprite>();

    avatar_1_texto = GameObject.Find ( "Avatar1Texto" ).GetComponent<tk2dTextMesh>();
    avatar_2_texto = GameObject.Find ( "Avatar2Texto" ).GetComponent<tk2dTextMesh>();
    equipo_texto = GameObject.Find ( "EquipoTexto" ).GetComponent<tk2dTextMesh>();
    copy_boton = GameObject.Find ( "CopyBoton" ).GetComponent<tk2dTextMesh>();

    resultado_texto = GameObject.Find ( "ResultadoTexto" ).GetComponent<tk2dTextMesh>();
    puntos = GameObject.Find ( "Puntos" ).GetComponent<tk2dTextMesh>();

    // Sprite names are "avatar_" plus Jugador.CadenaEquipo of the team number.
    avatar_1.SetSprite ( "avatar_" + Jugador.CadenaEquipo ( Global.user_equipo ) );
    avatar_2.SetSprite ( "avatar_" + Jugador.CadenaEquipo ( Global.ordenador_equipo ) );

    avatar_1_texto.text = CadenaAvatarTexto ( Global.user_equipo );
    avatar_1_texto.Commit();

    avatar_2_texto.text = CadenaAvatarTexto ( Global.ordenador_equipo );
    avatar_2_texto.Commit();

    equipo_texto.text = CadenaEquipoTexto ( Global.user_equipo );
    equipo_texto.Commit();

    resultado_texto.text = Global.resultado;
    resultado_texto.Commit();

    // For example, 120 points shows as "120 PUNTOS".
    puntos.text = Global.puntos.ToString() + " PUNTOS";
    puntos.Commit();

    // A user_id of "-1" selects the sign-in prompt instead of the prize text.
    copy_boton.text = Global.user_id != "-1" ? "DESCUBRE AQUÍ EL PREMIO PARA LOS\nGRANDES DEL PATIO DE ESTA SEMANA" : "INICIA SESIÓN O REGÍSTRATE\nPARA PODER GANAR PREMIOS";
    copy_boton.Commit();

    copa = GameObject.Find ( "Copa" ).GetComponent<tk2dSprite>();
    // Starting at 1 makes the first AnimaCopa call switch to step 2, which tilts the cup to -20
    // degrees.
    copa_paso = 1;
    AnimaCopa();
  }

  /// <summary>
  /// Toggles between steps 1 and 2 and rotates the cup on z to +20 or -20 degrees over 3 s at
  /// linear speed. iTween's OnComplete calls this method again on this object, so the swing keeps
  /// alternating.
  /// </summary>
  void AnimaCopa() {
    copa_paso = copa_paso == 1 ? 2 : 1;
    iTween.RotateTo ( copa.gameObject, iTween.Hash("z", copa_paso == 1 ? 20f : -20f, "time", 3f, "OnComplete", "AnimaCopa", "OnCompleteTarget", gameObject, "easeType", iTween.EaseType.linear) );
  }

  /// <summary>
  /// Maps team numbers 1 to 4 to two-line avatar labels; any other value gives an empty string.
  /// </summary>
  string CadenaAvatarTexto(int equipo) {
    switch ( equipo ) {
      case 3: return "SÚPER\nAVELLANAS";
      case 4: return "HÉROES DE\nAZÚCAR";
      case 2: return "GUERREROS\nDEL CACAO";
      case 1: return "TITANES\nDE LECHE";
    }
    return string.Empty;
  }

  /// <summary>
  /// Uses the same team numbering as CadenaAvatarTexto and gives one-line captions; unknown numbers
  /// give an empty string.
  /// </summary>
  string CadenaEquipoTexto(int equipo) {
    switch ( equipo ) {
      case 3: return "PARA LAS SÚPER AVELLANAS";
      case 4: return "PARA LO HÉROES DE AZÚCAR";
      case 2: return "PARA LOS GUERREROS DEL CACAO";
      case 1: return "PARA LOS TITANES DE LECHE";
    }
    return string.Empty;
  }
}
