/*
 * Simulates the ball. Each frame it moves the ball by an impulse that fades over time, eases the
 * child sprite toward a height chosen from the state, and reports to Juego when the ball leaves
 * the field. Tirar and Pasar aim the impulse at a target and release possession. NuevaPosesion
 * hands the ball to a player and stops it, while Rebotar and ResetBalon clear the motion. State is
 * shared with Juego through en_pausa, estado, accion_para_set, zonas and the objetivo flag on
 * juego.jugador entries, so SetupBalon must run in Start before any of these paths.
 */
using UnityEngine;
using System.Collections;

/*
 * Clase de un balon
 */
public class Balon : MonoBehaviour {

    // Referencias
    Juego juego;
    tk2dSprite pelota;

    // Variables privadas
    bool posesion_;
    bool controlable_;
    int id_posesion_;
    int id_objetivo_;
    int estado_;
    float altura_;
    int equipo_accion_;
    int jugador_accion_;
    bool accion_de_salvacion_;
    bool accion_de_victoria_;
    /// <summary>
    /// fuerza is the current per-axis impulse, which Update turns into movement of 3000 units per
    /// second on x and 2625 on y. fuerza_original is 1.2 times the launch impulse and only sets how
    /// fast it decays.
    /// </summary>
    Vector2 fuerza;
    Vector2 fuerza_original;
    
	void Start () {

        // Setup
        SetupBalon();
	}

    void Update() {

        // Juego en marcha?
        if (!juego.en_pausa) {

            // Altura en funcion del estado
            if (estado == Balon.Estados.QUEMANDO || estado == Balon.Estados.NORMAL || estado == Balon.Estados.PASANDO) { altura = 140; }
            // Other states, such as ESPERANDO, keep whatever altura already held.
            if (estado == Balon.Estados.QUEMADO || estado == Balon.Estados.FUERA) { altura = 0; }

            // Movemos balon con los impulsores aplicados
            if (fuerza.x != 0 || fuerza.y != 0) { transform.position += new Vector3(fuerza.x * 2000f * 1.50f * Time.deltaTime, fuerza.y * 1750f * 1.50f * Time.deltaTime, 0); }
            
            // Fuera del campo?
            if (zona == 1 || zona == 2) {
                // Zones 1 and 2 are the black and white zone colours. Unless the ball is held or
                // juego.estado is 3, Juego is told, the ball is marked FUERA and dropped to rest,
                // and a pending set action is cleared before FinSet is called.
                if (juego.estado != 3 && !posesion) {
                    juego.BalonFuera();
                    estado = Balon.Estados.FUERA;
                    Rebotar();
                    if (juego.accion_para_set) {
                        juego.accion_para_set = false;
                        juego.FinSet();
                    }
                }
            }

            // Reducimos la fuerza de los impulsores
            fuerza = new Vector2(
                fuerza.x - (float)fuerza_original.x / 3 * Time.deltaTime,
                fuerza.y - (float)fuerza_original.y / 3 * Time.deltaTime
            );

            // Reiniciamos los impulsores a 0
            if (fuerza.x / fuerza_original.x < 0) { fuerza = new Vector2(0, fuerza.y); }
            // Each second an axis loses a third of fuerza_original, which is 1.2 times its launch
            // value, so it reaches zero after 2.5 s and is pinned to 0 once its sign flips. With
            // both values at zero the ratio is NaN, the test is false, and a stopped ball stays
            // stopped.
            if (fuerza.y / fuerza_original.y < 0) { fuerza = new Vector2(fuerza.x, 0); }

            // Actualizamos la altura del sprite
            if (pelota.transform.localPosition.y != altura) {
                // Moves the sprite a quarter of the remaining gap per frame and snaps once within
                // 1 unit. For example, rising from 0 toward 140 gives 35, 61.25, 80.9 and so on,
                // so the speed depends on the frame rate.
                float LaY = pelota.transform.localPosition.y + ((altura - pelota.transform.localPosition.y) / 4);
                pelota.transform.localPosition = new Vector3(0, LaY, 0);
                if (Mathf.Abs(pelota.transform.localPosition.y - altura) < 1) {
                    pelota.transform.localPosition = new Vector3(0, altura, 0);
                }
            }
        }
    }

    // Getters and Setters
    public bool posesion {
        get { return posesion_; }
        set {
            // Releasing possession also resets the holder id to -1.
            if (!value) { id_posesion = -1; }
            posesion_ = value;
        }
    }
    public bool controlable {
        get { return controlable_; }
        set {
            // Setting false starts a 0.01 s coroutine that sets it back to true, so control is
            // blocked only briefly.
            if (!value) { StartCoroutine(Controlable()); }
            controlable_ = value;
        }
    }
    public int id_posesion {
        get { return id_posesion_; }
        set {
            id_posesion_ = value;
        }
    }
    public int equipo_accion {
        get { return equipo_accion_; }
        set {
            equipo_accion_ = value;
        }
    }
    public float altura {
        get { return altura_; } set { altura_ = value; }
    }
    public int id_objetivo {
        get { return id_objetivo_; }
        // On a real change, the previous target player's objetivo flag in juego.jugador is cleared
        // unless that id was -1. The new target's flag is not set here.
        set { if (id_objetivo != value) { if (id_objetivo != -1) { juego.jugador[id_objetivo].objetivo = false; } id_objetivo_ = value; } }
    }

    // Zona del campo
    public int zona {
        get {
            // Samples the zone colour at the ball position from juego.zonas using exact component
            // matches: black gives 1, white 2, red 3, green or blue 4, and anything else 0.
            Color color = Brivitra.Calcula.Zona(new Vector2(transform.position.x, transform.position.y), juego.zonas, 2);
            if (color.r == 0 && color.g == 0 && color.b == 0) { return 1; }
            if (color.r == 1 && color.g == 1 && color.b == 1) { return 2; }
            if (color.r == 1 && color.g == 0 && color.b == 0) { return 3; }
            if (color.r == 0 && color.g == 1 && color.b == 0) { return 4; }
            if (color.r == 0 && color.g == 0 && color.b == 1) { return 4; }
            return 0;
        }
    }
    public int estado {
        get { return estado_; } set { estado_ = value; }
    }
    public int jugador_accion {
        get { return jugador_accion_; } set { jugador_accion_ = value; }
    }
    public bool accion_de_salvacion {
        get { return accion_de_salvacion_; }
        set {
            accion_de_salvacion_ = value;
        }
    }
    public bool accion_de_victoria {
        get { return accion_de_victoria_; } set { accion_de_victoria_ = value; }
    }

    // Setup inicial
    void SetupBalon() {
        // juego must be found before id_objetivo is assigned below, because that setter reads
        // juego.jugador when the old value differs.
        juego = GameObject.Find("Juego").GetComponent("Juego") as Juego;   // Referencia a juego
        pelota = transform.FindChild("Pelota").GetComponent("tk2dSprite") as tk2dSprite;
        posesion = false;
        controlable = true;
        id_posesion = -1;           // Sin posesión (-1)
        id_objetivo = -1;           // Sin objetivo (-1)
        equipo_accion = -1;         // Sin acción (-1)
        jugador_accion = -1;        // Sin acción (-1)
        accion_de_salvacion = false;
        accion_de_victoria = false;
        estado = Balon.Estados.ESPERANDO;
    }

    // Timbre del balon
    IEnumerator Controlable() {
        yield return new WaitForSeconds(0.01f);
        controlable = true;
    }
    /// <summary>
    /// An id of -1 only stops the ball. Any other id marks the ball as held by that id and briefly
    /// uncontrollable, then stops it.
    /// </summary>
    public void NuevaPosesion(int id) {
        if (id != -1) {
            posesion = true;
            controlable = false;
            id_posesion = id;
        }
        Detener();
    }
    public void Tirar(Vector2 objetivo) {
        // Normalises the negated DistanciaV result so the larger axis becomes ±1 and the other
        // keeps its ratio. For example, (300, -100) gives (1, -0.333).
        Vector2 distancia = Brivitra.Calcula.DistanciaV(gameObject, objetivo) * -1;
        if (distancia.x != 0 || distancia.y != 0) {
            if (Mathf.Abs(distancia.x) > Mathf.Abs(distancia.y)) {
                fuerza = new Vector2(Mathf.Abs(distancia.x) / distancia.x, distancia.y / Mathf.Abs(distancia.x));
            } else {
                fuerza = new Vector2(distancia.x / Mathf.Abs(distancia.y), Mathf.Abs(distancia.y) / distancia.y);
            }
        }
        // Multiplying y by 1.1428572 offsets the 1750 versus 2000 speed factors in Update, so the
        // ball follows the target direction. (1, -0.333) becomes (1.2, -0.457), and
        // fuerza_original becomes (1.44, -0.549).
        fuerza = new Vector2(fuerza.x, fuerza.y * 1.1428572f) * 1.2f;
        fuerza_original = new Vector2(fuerza.x, fuerza.y) * 1.2f;
        posesion = false;
        controlable = false;
        estado = Balon.Estados.QUEMANDO;
    }
    /// <summary>
    /// Same as Tirar, except the state becomes PASANDO, which Update also gives height 140.
    /// </summary>
    public void Pasar(Vector2 objetivo) {
        Vector2 distancia = Brivitra.Calcula.DistanciaV(gameObject, objetivo) * -1;
        if (distancia.x != 0 || distancia.y != 0) {
            if (Mathf.Abs(distancia.x) > Mathf.Abs(distancia.y)) {
                fuerza = new Vector2(Mathf.Abs(distancia.x) / distancia.x, distancia.y / Mathf.Abs(distancia.x));
            } else {
                fuerza = new Vector2(distancia.x / Mathf.Abs(distancia.y), Mathf.Abs(distancia.y) / distancia.y);
            }
        }
        fuerza = new Vector2(fuerza.x, fuerza.y * 1.1428572f) * 1.2f;
        fuerza_original = new Vector2(fuerza.x, fuerza.y) * 1.2f;
        posesion = false;
        controlable = false;
        estado = Balon.Estados.PASANDO;
    }
    public void Detener() {
        fuerza.x = fuerza.y = 0;
        fuerza_original.x = fuerza_original.y = 0;
    }
    /// <summary>
    /// Drops the ball to the ground, clears its target through the id_objetivo setter, and removes
    /// all impulse.
    /// </summary>
    public void Rebotar() {
        altura = 0;
        id_objetivo = -1;
        Detener();
    }
    /// <summary>
    /// Restores every value that SetupBalon sets and also zeroes height and impulse; the juego and
    /// pelota references are kept.
    /// </summary>
    public void ResetBalon() {
        posesion = false;                               // Tienen el balon?
        controlable = true;                             // Se puede controlar el balon?
        id_posesion = -1;                               // Sin posesión (-1)
        id_objetivo = -1;                               // Sin objetivo (-1)
        equipo_accion = -1;                              // Sin acción (-1)
        jugador_accion = -1;                            // Sin acción (-1)
        accion_de_salvacion = false;
        accion_de_victoria = false;
        estado = Balon.Estados.ESPERANDO;
        altura = 0;
        fuerza = new Vector2(0, 0);
        fuerza_original = new Vector2(0, 0);
    }

    // Clases de utilidad
    public static class Estados {                       // Estados del balon
        /// <summary>
        /// These state codes are stored in estado. Update gives QUEMANDO, PASANDO and NORMAL height
        /// 140, and QUEMADO and FUERA height 0.
        /// </summary>
        public const int ESPERANDO = 0;                 // Esperando movimiento
        public const int QUEMANDO = 1;                  // Disparado
        public const int QUEMADO = 11;                  // Choque con el suelo
        public const int PASANDO = 2;                   // Pase
        public const int FUERA = 50;                    // Fuera del campo
        public const int NORMAL = 99;                   // Jugandose
    };
};
