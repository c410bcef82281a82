/*
 * Static 2D geometry helpers that read only the x and y of transform positions and ignore z. They
 * compute straight-line distance, offset vectors, and a vector scaled so its larger component
 * becomes ±1. They also sample a texture color for a world position. The methods share no state
 * and do not call each other.
 */
using UnityEngine;

namespace Brivitra
{
	public static class Calcula
	{
		public static float Distancia(GameObject go1, GameObject go2)
		{
			float distancia;
			// Pythagoras on the x and y differences, e.g. (0,0) to (3,4) gives 5.
			distancia = Mathf.Sqrt (Mathf.Pow ((go1.transform.position.x - go2.transform.position.x), 2) + Mathf.Pow ((go1.transform.position.y - go2.transform.position.y), 2));
			
			return distancia;
		}
		public static float Distancia(GameObject go1, Vector2 coords2)
		{
			float distancia;
			distancia = Mathf.Sqrt (Mathf.Pow ((go1.transform.position.x - coords2.x), 2) + Mathf.Pow ((go1.transform.position.y - coords2.y), 2));
			
			return distancia;
		}
		/// <summary>
		/// The result is first minus second, so it points from the second argument toward go1.
		/// </summary>
		public static Vector2 DistanciaV(GameObject go1, GameObject go2)
		{
			float distanciaX, distanciaY;
			distanciaX = go1.transform.position.x - go2.transform.position.x;
			distanciaY = go1.transform.position.y - go2.transform.position.y;
			
			return new Vector2(distanciaX, distanciaY);
		}
		public static Vector2 DistanciaV(GameObject go1, Vector2 coords2)
		{
			float distanciaX, distanciaY;
			distanciaX = go1.transform.position.x - coords2.x;
			distanciaY = go1.transform.position.y - coords2.y;
			
			return new Vector2(distanciaX, distanciaY);
		}
		
		public static Vector2 NormalizaV(Vector2 v_original)
		{
			Vector2 v_destino = new Vector2 (0, 0);
			
			// When both components are equal in size, the y branch is used. Example: (3,-1)
			// becomes (1,-0.333).
			if(Mathf.Abs(v_original.x) > Mathf.Abs(v_original.y))
			{
				v_destino.x = (Mathf.Abs(v_original.x)/v_original.x);
				v_destino.y = (v_original.y/Mathf.Abs(v_original.x));
			}
			else
			{
				v_destino.x = (v_original.x/Mathf.Abs(v_original.y));
				v_destino.y = (Mathf.Abs(v_original.y)/v_original.y);
			}
			
			return v_destino;
		}
		
		public static Color Zona(Vector2 posicion, Texture2D mapa, float escala)
		{
			int[] pos = new int[2];

			// The position is divided by escala, offset by the texture size, made absolute, then
			// halved and floored. Example: x=10, escala=2, width=100 gives (5+100)/2=52.5, so
			// column 52.
			pos[0] = (int)(Mathf.Floor (Mathf.Abs((posicion.x/escala) + mapa.width) / 2));
			pos[1] = (int)(Mathf.Floor (Mathf.Abs((posicion.y/escala) + mapa.height) / 2));

			return(mapa.GetPixel(pos[0], pos[1]));
		}
	}
}
