/*
 * Makes the camera chase juego.destino every frame, closing a tenth of the remaining gap each
 * frame. The target is clamped so that x stays within ±700 and y stays at 0.
 */
using UnityEngine;

public class Camara : MonoBehaviour {

    // Referencias
    Juego juego;

    // Variables Privadas
    Vector2 destino;
    Vector2 distancia;
    Vector2 limite;

	void Start () {

        // Setup
        SetupCamara();
	}
	
    void Update () {

        // Mira a donde te digan...
        destino = juego.destino;

        // Comprobamos las x
        if (destino.x > limite.x) { destino.x = limite.x; }
        if (destino.x < limite.x * -1) { destino.x = limite.x * -1; }

        // Comprobamos las y
        if (destino.y > limite.y) { destino.y = limite.y; }
        if (destino.y < limite.y * -1) { destino.y = limite.y * -1; }

        // Tiramos a ella
        distancia.x = destino.x - transform.position.x;
        distancia.y = destino.y - transform.position.y;
        transform.position += new Vector3(distancia.x / 10, distancia.y / 10, 0);
         // The snap uses the gap measured before this frame's move, so an axis lands exactly on
         // the target once it was under 0.01 away.
         if (Mathf.Abs(distancia.x) < .01) {
            transform.position = new Vector3(destino.x, transform.position.y, transform.position.z);
        }
        if (Mathf.Abs(distancia.y) < .01) {
            transform.position = new Vector3(transform.position.x, destino.y, transform.position.z);
        }
	}

	// Setup inicial
	void SetupCamara() {
        juego = GameObject.Find("Juego").GetComponent("Juego") as Juego;   // Referencia a juego
        destino = new Vector2(0, 0);
        distancia = new Vector2(0, 0);
        // limite holds the clamp half-widths; a y of 0 pins the camera vertically.
        limite = new Vector2(700, 0);
	}
}
