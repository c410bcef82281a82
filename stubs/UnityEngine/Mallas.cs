// Sustituto sencillo del motor Unity (no se reconstruye): materiales y mallas que usa el mapa de tiles.
namespace UnityEngine
{
	public class Material : Object
	{
		public Material(string nombre) { name = nombre; }
	}
}
