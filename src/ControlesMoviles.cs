/*
 * Turns mouse or touch presses seen through the GUI camera into game input. Each frame it raycasts
 * every press against layer 10. Hits on BotonA and BotonB count as one-frame button presses with a
 * 0.3 s lockout, and hits on Joy are read as an eight-way direction. Outputs are cleared at the
 * top of each Update and exposed through input_joystick, input_boton_a and input_boton_b, while
 * the JoyCabeza sprite moves to show the direction. The GUI, Joy and JoyCabeza objects are found
 * by name in Start.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ControlesMoviles : MonoBehaviour {

    // Referencias
    GameObject joystick;
    GameObject joystick_cabeza;

    // Variables privadas
    bool controles_moviles;
    bool hay_click;
    bool escuchando_click;
    Camera camara;
    List<Ray> rayos;
    Vector2 joystick_pos;
    Vector2 joystick_cab_pos;
    bool boton_a;
    bool boton_a_escuchando;
    bool boton_b;
    bool boton_b_escuchando;
    float movimiento_x;
    float movimiento_y;

    void Start() {

        // Inicializamos
        controles_moviles = true;
        escuchando_click = true;
        camara = GameObject.Find("GUI").GetComponent<Camera>();
        hay_click = false;
        joystick = GameObject.Find("Joy");
        joystick_cabeza = GameObject.Find("JoyCabeza");
        joystick_cab_pos = new Vector2(0, 0);

        // Posicionarse
        if (controles_moviles) {
            transform.position = new Vector3(0, 0, 9);
        } else {
            transform.position = new Vector3(0, 9999, -99);
        }

        boton_a_escuchando = true;
        boton_b_escuchando = true;
    }
    void Update() {

        // Reiniciamos
        hay_click = false;
        // Outputs hold only for the frame in which a press is seen.
        movimiento_x = 0;
        movimiento_y = 0;
        boton_a = false;
        boton_b = false;

        // Escuchamos?
        if (escuchando_click && controles_moviles) {

            // Click de raton?
            if (Input.GetMouseButton(0)) {
                rayos = new List<Ray>();
                rayos.Add(camara.ScreenPointToRay(Input.mousePosition));
                hay_click = true;
            }

            // Toques?
            if (Input.touchCount > 0) {
                // When touches exist they replace the mouse ray list, so each touch gets its own
                // ray.
                rayos = new List<Ray>();
                for (int i = 0; i < Input.touchCount; i++) {
                    rayos.Add(camara.ScreenPointToRay(Input.GetTouch(i).position));
                }
                hay_click = true;
            }

            // Si ha habido click, comprobamos
            if (hay_click) {
                RaycastHit hit;
                // Only colliders on layer 10 can be hit.
                int layerMask = 1 << 10;
                for (int i = 0; i < rayos.Count; i++) {
                    if (Physics.Raycast(rayos[i], out hit, Mathf.Infinity, layerMask)) {

                        // Objeto
                        GameObject objeto = hit.collider.gameObject;
                        Brivitra.Console.Log("G " + objeto.name);

                        // Botón A
                        if (objeto.name == "BotonA" && boton_a_escuchando) {
                            // The button reads true for this frame only, and the coroutine re-arms
                            // it after 0.3 s, so a held press fires about every 0.3 s.
                            boton_a_escuchando = false;
                            boton_a = true;
                            StartCoroutine(ResetBotonA());
                            Brivitra.Console.Log("BOTON A");
                        }

                        // Botón B
                        if (objeto.name == "BotonB" && boton_b_escuchando) {
                            boton_b_escuchando = false;
                            boton_b = true;
                            StartCoroutine(ResetBotonB());
                            Brivitra.Console.Log("BOTON B");
                        }

                        // Botón Joy
                        if (objeto.name == "Joy") {
                            // The hit's offset from the Joy centre must exceed 50 units on an axis
                            // to count, giving -1, 0 or 1 per axis. Several touches on Joy can
                            // each set an axis.
                            joystick_pos = new Vector2(hit.point.x - joystick.transform.position.x, hit.point.y - joystick.transform.position.y);
                            if (joystick_pos.x > 50) { movimiento_x = 1; }
                            if (joystick_pos.x < -50) { movimiento_x = -1; }
                            if (joystick_pos.y > 50) { movimiento_y = 1; }
                            if (joystick_pos.y < -50) { movimiento_y = -1; }
                        }
                    }
                }
            }

            // Joystick Cabeza
            if (movimiento_x == 0 && movimiento_y == 0) {
                // The head rests at (300, 300) and shifts 80 units toward the direction. On a
                // diagonal each axis is scaled by 0.7071, about 1/√2, so the shift stays about 80
                // long; for example, up-right gives (356.6, 356.6).
                joystick_cab_pos.x = 300;
                joystick_cab_pos.y = 300;
            }
            else if (movimiento_x == 0 || movimiento_y == 0) {
                joystick_cab_pos.x = 300 + (80 * movimiento_x);
                joystick_cab_pos.y = 300 + (80 * movimiento_y);
            }
            else {
                joystick_cab_pos.x = 300 + (80 * movimiento_x * 0.7071f);
                joystick_cab_pos.y = 300 + (80 * movimiento_y * 0.7071f);
            }
            joystick_cabeza.transform.localPosition = new Vector3(joystick_cab_pos.x, joystick_cab_pos.y, -1);
        }
    }

    //Cooldown
    IEnumerator ResetBotonA() {
        yield return new WaitForSeconds(0.3f);
        boton_a_escuchando = true;
    }
    IEnumerator ResetBotonB() {
        yield return new WaitForSeconds(0.3f);
        boton_b_escuchando = true;
    }

    // Externos
    public Vector2 input_joystick {
        // Each axis is -1, 0 or 1, as set by the last Update.
        get { return new Vector2(movimiento_x, movimiento_y); }
    }
    public bool input_boton_a {
        get { return boton_a; }
    }
    public bool input_boton_b {
        get { return boton_b; }
    }
    public bool activos { get { return controles_moviles; } }
}
