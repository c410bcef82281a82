/*
 * Serializable per-layer settings (depth, colour, collider and mesh-generation flags, Unity layer)
 * and per-tile int, float and string values; new layers default to colour and collider generation
 * on.
 */
using UnityEngine;

namespace tk2dRuntime.TileMap {
    [System.Serializable]
    public class LayerInfo {
	    public string name;
	    public int hash;
	    public float z = 0.1f;
        public bool useColor;
		public bool generateCollider;
		public int unityLayer;
		public bool skipMeshGeneration;

        public LayerInfo() {
			unityLayer = 0;
            useColor = true;
            generateCollider = true;
			skipMeshGeneration = false;
		}
	}
	
	[System.Serializable]
	public class TileInfo
	{
		public int intVal;
		public float floatVal;
		public string stringVal = string.Empty;
	}
}
