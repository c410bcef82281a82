using UnityEngine;

/// <summary>
/// PuntoPantalla class.
/// Componente que coloca un objeto en las esquinas de la pantalla automaticamente
/// </summary>
namespace Brivitra{
	/// <summary>
	/// ExecuteInEditMode makes Update run in the editor as well, so the object snaps to its screen
	/// position while the scene is being edited.
	/// </summary>
	[ExecuteInEditMode]
	public class PuntoPantalla : MonoBehaviour{
		/// <summary>
		/// Posicion enum.
		/// Enumerado para acotar las posiciones en pantalla en que puede colocarse el objeto
		/// </summary>
		public enum Posicion  {
			/// <summary>
			/// Unity saves enum fields as their integer value, so reordering these members changes
			/// the position stored in existing scenes.
			/// </summary>
			ArribaIzquierda=0,
			ArribaCentro,
			ArribaDerecha,
			
			MedioIzquierda,
			MedioCentro,
			MedioDerecha,
			
			AbajoIzquierda,
			AbajoCentro,
			AbajoDerecha,
		};
		/// Posicion posicion.
		/// Posición en pantalla que ocupará el objeto
		public Posicion posicion;
		/// Camera camara.
		/// Cámara respecto de la que se calculan las posiciones en pantalla
		public Camera camara;
		private float lateral;
		/// Start this instance.
		/// Metodo que se ejecuta al activar el objeto  
		void Start () {
			UpdatePosicion();
		}
		/// Update this instance.
		/// Metodo que se ejecuta cada frame
		void Update () {
			UpdatePosicion();
		}
		/// Actualiza las coordenadas del objeto
		void UpdatePosicion(){
			// With no camera assigned the object keeps its current position.
			if(camara!=null){
				lateral=CalculaAncho();
				if (posicion == PuntoPantalla.Posicion.ArribaIzquierda) {
					// These are local coordinates, so they land on the screen edges when the
					// parent sits at the camera's centre with no scale. Z is kept as it is.
					gameObject.transform.localPosition=new Vector3(-lateral,camara.orthographicSize,gameObject.transform.localPosition.z);
				}else if (posicion == PuntoPantalla.Posicion.ArribaCentro) {
					gameObject.transform.localPosition=new Vector3(0f,camara.orthographicSize,gameObject.transform.localPosition.z);
				}else if (posicion == PuntoPantalla.Posicion.ArribaDerecha) {
					gameObject.transform.localPosition=new Vector3(lateral,camara.orthographicSize,gameObject.transform.localPosition.z);
				}else if (posicion == PuntoPantalla.Posicion.MedioIzquierda) {
					gameObject.transform.localPosition=new Vector3(-lateral,0f,gameObject.transform.localPosition.z);
				}else if (posicion == PuntoPantalla.Posicion.MedioCentro) {
					gameObject.transform.localPosition=new Vector3(0f,0f,gameObject.transform.localPosition.z);
				}else if (posicion == PuntoPantalla.Posicion.MedioDerecha) {
					gameObject.transform.localPosition=new Vector3(lateral,0f,gameObject.transform.localPosition.z);
				}else if (posicion == PuntoPantalla.Posicion.AbajoIzquierda) {
					gameObject.transform.localPosition=new Vector3(-lateral,-camara.orthographicSize,gameObject.transform.localPosition.z);
				}else if (posicion == PuntoPantalla.Posicion.AbajoCentro) {
					gameObject.transform.localPosition=new Vector3(0f,-camara.orthographicSize,gameObject.transform.localPosition.z);
				}else if (posicion == PuntoPantalla.Posicion.AbajoDerecha) {
					gameObject.transform.localPosition=new Vector3(lateral,-camara.orthographicSize,gameObject.transform.localPosition.z);
				}
			}
		}
		private float CalculaAncho(){
			if(camara!=null){
				// Half the visible width in world units is orthographicSize (half the height)
				// times the aspect ratio. For example, 1920×1080 pixels with size 5 gives 1920 × 5
				// / 1080 ≈ 8.89.
				return (camara.pixelWidth * (camara.orthographicSize / camara.pixelHeight));
			}else{
				// UpdatePosicion only calls this with a camera set, so this -1 is never used
				// there.
				return -1f;
			}
		}
	};
}
