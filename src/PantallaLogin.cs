/*
 * Runs a login card where the username and password fields are drawn with OnGUI only while
 * click_activo is true. The three buttons report an Acciones code through onMouseDownAction.
 * SetupLogin moves the card and buttons off their places, and Mostar slides them back in or out by
 * the same offsets while toggling click_activo.
 */
using UnityEngine;

public class PantallaLogin : MonoBehaviour {

	// Eventos
	public Brivitra.AccionInt onMouseDownAction;
	
	// Cartela
	private GameObject login;
	private GameObject mensaje_errror;
	
	// Botones
	private GameObject boton_login;
	private GameObject boton_registrarse;
	private GameObject boton_sin_registrarse;
	
	// Elementos de Login
	private bool click_activo_;
	
	// Datos publicos
	public string login_usuario { 
		get { return login_usuario_; }		
	}
	
	public string login_password { 
		get { return login_password_; }
	}
	
	public bool error {
		// Shows or hides the error message by enabling its renderer; there is no getter.
		set { mensaje_errror.renderer.enabled = value; }
	}
	
	public bool click_activo {
		// Gates the three buttons and the text fields, since OnGUI draws the fields only while
		// this is true.
		get { return click_activo_; }
		set { click_activo_ = value; }
	}
	
	// Datos Internos
	private string login_usuario_;
	private string login_password_;
	private GUIStyle login_estilo;

	// Datos estaticos
	public static class Acciones {
		/// <summary>
		/// Codes passed to onMouseDownAction to tell which button was pressed.
		/// </summary>
		public static int LOGIN = 1;
		public static int REGISTRARSE = 2;
		public static int SIN_REGISTRAR = 3;
	}
	
	// Use this for initialization
	void Start () {
	
		// Setup externo
		SetupLogin();
	}
	
	/// <summary>
	/// Controlador GUI.
	/// </summary>
	void OnGUI() {
		if (click_activo) {
			// Rects scale by pixelHeight/640 and are centred horizontally: at 1280 px tall the
			// factor is 2, so the field is 526 wide, 130 high and starts 358 px down. Input is
			// capped at 16 characters, and the password is masked with '*'.
			login_usuario_ = GUI.TextField(new Rect((Camera.mainCamera.pixelWidth - (263 * (Camera.mainCamera.pixelHeight/640.0f))) / 2.0f, 179 * (Camera.mainCamera.pixelHeight/640.0f), 263 * (Camera.mainCamera.pixelHeight/640.0f), 65 * (Camera.mainCamera.pixelHeight/640.0f)), login_usuario_, 16, login_estilo);
			login_password_ = GUI.PasswordField(new Rect((Camera.mainCamera.pixelWidth - (263 * (Camera.mainCamera.pixelHeight/640.0f))) / 2.0f, 300 * (Camera.mainCamera.pixelHeight/640.0f), 263 * (Camera.mainCamera.pixelHeight/640.0f), 65 * (Camera.mainCamera.pixelHeight/640.0f)), login_password_, '*', 16, login_estilo);
		}
	}
	
	/// <summary>
	/// Setup del login.
	/// </summary>
	private void SetupLogin() {
		
		// Desvinculados
		login = transform.FindChild("Centro").gameObject;
		mensaje_errror = login.transform.FindChild("MensajeError").gameObject;
		boton_login = login.transform.FindChild("BotonLogin").gameObject;
		
		boton_registrarse = GameObject.Find("BotonRegistrarse");
		boton_sin_registrarse = GameObject.Find("BotonSinRegistrarse");
		
		// Posicion inicial.
		login.transform.localPosition += new Vector3(0, 1200, 0);
		mensaje_errror.renderer.enabled = false;
		
		// These offsets are undone by Mostar(true), which moves the card by -1200 and the buttons
		// by +500 and +550.
		boton_registrarse.transform.position += new Vector3(0, -500, 0);
		boton_sin_registrarse.transform.localPosition += new Vector3(0, -550, 0);
		
		// Eventos
		boton_login.GetComponent<Brivitra.ReceptorRaton>().onMouseDownAction = delegate() {
			// Login clears click_activo before notifying, so the fields and further clicks stay
			// off until the caller sets click_activo or calls Mostar(true) again; the other two
			// buttons leave it on.
			if (click_activo) {
				click_activo = false;
				if (onMouseDownAction != null) {
					onMouseDownAction(PantallaLogin.Acciones.LOGIN);
				}
			}
		};
		
		boton_registrarse.GetComponent<Brivitra.ReceptorRaton>().onMouseDownAction = delegate() {
			if (click_activo) {
				if (onMouseDownAction != null) {
					onMouseDownAction(PantallaLogin.Acciones.REGISTRARSE);
				}
			}
		};
		
		boton_sin_registrarse.GetComponent<Brivitra.ReceptorRaton>().onMouseDownAction = delegate() {
			if (click_activo) {
				if (onMouseDownAction != null) {
					onMouseDownAction(PantallaLogin.Acciones.SIN_REGISTRAR);
				}
			}
		};
		
		// Datos
		login_usuario_ = string.Empty;
		login_password_ = string.Empty;
		
		login_estilo = new GUIStyle();
		login_estilo.alignment = TextAnchor.MiddleCenter;
		login_estilo.normal.textColor = Color.black;
		// The font size uses the same scale factor as the field rects, so it is 42 at 640 px tall.
		login_estilo.fontSize = Mathf.FloorToInt(42 * (Camera.mainCamera.pixelHeight/640.0f));
	}
	
	/// <summary>
	/// Metodo de entrada y salida del Login
	/// </summary>
	/// <param name='mostrar'>
	/// Mostrar.
	/// </param>
	public void Mostar(bool mostrar) {
		// click_activo changes at once, before the one-second slide ends, and the relative moves
		// only land on the right spot when show and hide calls alternate.
		click_activo = mostrar;
		iTween.MoveBy(login, iTween.Hash("y", (mostrar)?-1200f:1200f, "time", 1.0f, "EaseType", iTween.EaseType.easeOutElastic));
		iTween.MoveBy(boton_registrarse, iTween.Hash("y", (mostrar)?500f:-500f, "time", 1.0f, "EaseType", iTween.EaseType.easeOutElastic));
		iTween.MoveBy(boton_sin_registrarse, iTween.Hash("y", (mostrar)?550f:-550f, "time", 1.0f, "EaseType", iTween.EaseType.easeOutElastic));
	}
}
