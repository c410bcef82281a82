/*
 * Logs only while development is true, sending output to the browser console in the web player and
 * to Debug.Log elsewhere.
 */
using UnityEngine;

namespace Brivitra
{
	public class Console : MonoBehaviour 
	{
		public static bool development = true;

		/// <summary>
		/// Muestra un mensaje en la consola
		/// </summary>
		/// <param name="mensaje">Mensaje.</param>
		public static void Log (object mensaje)
		{
			if(development)
			{
				if(Application.isWebPlayer)
				{
				   // Backslashes are escaped first so the later escapes aren't doubled, keeping
				   // the single-quoted JavaScript literal valid.
				   string texto = mensaje.ToString().Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
				   Application.ExternalEval("console.log('LOG: "+ texto +"');");
				}
				else
				{
					Debug.Log(mensaje);
				}
			}
		}
	}
}
