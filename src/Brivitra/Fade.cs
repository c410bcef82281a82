using UnityEngine;

namespace Brivitra
{
	public class Fade : MonoBehaviour
	{
		private tk2dSprite sprite;
		private float tiempo;
		private float tiempo_original;
		private bool fadea;
		private bool fadeando;
		private float destino;
		
		public AccionBool onFadeFin;
				
		// Use this for initialization
		void Start ()
		{
			Setup ();
		}
		
		// Update is called once per frame
		void Update ()
		{
			if(fadeando)
			{
				// tiempo runs from 1 down to 0 as a progress fraction; alpha rises towards destino
				// when darkening and falls from it when clearing.
				if(tiempo > 0)
				{

					sprite.color = new Color (0, 0, 0, fadea? (1 - tiempo) * destino : tiempo * destino);
					// Dividing by tiempo_original makes the countdown last duracion seconds
					// regardless of frame rate.
					tiempo-= Time.deltaTime * (1/tiempo_original);
				}
				else
				{
					tiempo = 0;
					// Snaps to the exact final alpha, since the last frame usually overshoots past
					// zero.
					Fadea (fadea, 0, destino);
					fadeando = false;
					// Reports the direction that just finished: true after darkening, false after
					// clearing.
					if(onFadeFin != null)
						onFadeFin(fadea);
				}
			}
		}
			
		void Setup ()
		{
			// Starts centred and fully black so the first frame never shows the scene.
			transform.localPosition = new Vector3(0, 0, transform.localPosition.z);
			sprite = GetComponent<tk2dSprite>();
			sprite.scale = new Vector3 (20f, 20f, 1);
			sprite.color = new Color (0, 0, 0, 1f);
		}
		
		/// <summary>
		/// Empieza a fadear la pantalla.
		/// </summary>
		/// <param name="sentido">Si es true, pantalla oscura, y al revés.</param>
		public void Fadea(bool sentido)
		{
			Fadea (sentido, 1f, 1f);
		}
		/// <summary>
		/// Empieza a fadear la pantalla.
		/// </summary>
		/// <param name="sentido">Si es true, pantalla oscura, y al revés.</param>
		/// <param name="duracion">Tiempo en segundos que tarda en fadear</param>
		public void Fadea(bool sentido, float duracion)
		{
			Fadea (sentido, duracion, 1f);
		}
		
		/// <summary>
		/// Empieza a fadear la pantalla
		/// </summary>
		/// <param name="sentido">Si es true, pantalla oscura, y al revés.</param>
		/// <param name="duracion">Tiempo en segundos que tarda en fadear</param>
		/// <param name="cuanto">Hasta dónde fadear</param>
		public void Fadea(bool sentido, float duracion, float cuanto)
		{
			// Fadea may run before Start, so the sprite is fetched on demand.
			if(sprite == null)
			{
				Setup ();
			}
			// Zero or negative duration applies the final alpha at once and fires no callback.
			if (duracion <= 0)
			{
				if (sentido)
				{
					sprite.color = new Color (0, 0, 0, 1 * cuanto);
					tiempo = 0;
					fadeando = false;
				}
				else
				{
					sprite.color = new Color (0,0,0,0);
					tiempo = 0;
					fadeando = false;
				}
			}
			else
			{
				tiempo = 1f;
				tiempo_original = duracion;
				fadea = sentido;
				sprite.color = new Color (0, 0, 0, sentido? 0 : 1 * cuanto);
				fadeando = true;
				destino = cuanto;
			}
		}
	}
}
