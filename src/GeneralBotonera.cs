/*
 * Manages a small corner button bar. It finds the General object and its own Boton1, Boton2 and
 * Fondo children, and routes clicks on either button to General.BotonAccion. SetEscena shows zero,
 * one or two buttons depending on the scene number it is given. SetSonido changes the first
 * button's sprite, and SetCamara sets the camera used by the PuntoPantalla component.
 */
using UnityEngine;
using Brivitra;

public class GeneralBotonera : MonoBehaviour {

    // Referencias
    General general;
    PuntoPantalla punto_pantalla;
    GameObject boton_1;
    GameObject boton_2;
    GameObject fondo;
    
    void Start() {
        
        // Me inicializo
        SetupGeneralBotonera();
    }

    void Update() {
    }

    // Me inicializo
    void SetupGeneralBotonera() {

        // Referencias
        general = GameObject.Find("General").GetComponent<General>();
        punto_pantalla = GetComponent<PuntoPantalla>();
        boton_1 = transform.FindChild("Boton1").gameObject;
        boton_2 = transform.FindChild("Boton2").gameObject;
        fondo = transform.FindChild("Fondo").gameObject;

        // Botón
        boton_1.GetComponent<ReceptorRaton>().onMouseDownAction = () =>  BotonAccion();
        boton_2.GetComponent<ReceptorRaton>().onMouseDownAction = () =>  BotonAccion();
    }

    // Modo
    void Modo(int botones) {
        // Hidden parts are moved off to -9999 rather than disabled, and modes other than 0, 1 and
        // 2 change nothing.
        switch (botones) {
            case 0:
                    fondo.transform.localPosition = new Vector3(-9999, -9999, -9999);
                    boton_1.transform.localPosition = new Vector3(-9999, -9999, -9999);
                    boton_2.transform.localPosition = new Vector3(-9999, -9999, -9999);
                break;
            case 1:
                    fondo.transform.localPosition = new Vector3(-90, -70, 2);
                    fondo.GetComponent<tk2dSprite>().SetSprite("fondo_1_boton");
                    boton_1.transform.localPosition = new Vector3(-90, -70, 1);
                    boton_2.transform.localPosition = new Vector3(-9999, -9999, -9999);
               break;
            case 2:
                    fondo.transform.localPosition = new Vector3(-130, -70, 2);
                    fondo.GetComponent<tk2dSprite>().SetSprite("fondo_2_botones");
                    boton_1.transform.localPosition = new Vector3(-175, -70, 1);
                    boton_2.transform.localPosition = new Vector3(-90, -70, 1);
                break;
        }
    }

    // Botón acción
    void BotonAccion() {
        general.BotonAccion();
    }
    void BotonFullScreen() {
        general.FullScreenToggle();
    }

    // Punto en pantalla
    public void SetCamara(Camera camara_escena) {
        punto_pantalla.camara = camara_escena;
    }

    // Sonido
    public void SetSonido(bool valor) {
        // true shows the boton_sonido_off sprite and false shows boton_sonido_on.
        boton_1.GetComponent<tk2dSprite>().SetSprite((valor) ? "boton_sonido_off" : "boton_sonido_on");
    }

    // Escena
    public void SetEscena(int escena) {
        // Scenes 1, 2 and 4 hide the bar, and scene 3 shows one button with the pause sprite. Any
        // other value leaves the bar as it is.
        switch (escena) {
            case 1:
            case 2:
            case 4:
                Modo(0);
                break;
            case 3:
                Modo(1);
                boton_1.GetComponent<tk2dSprite>().SetSprite("boton_pausa");
                break;
        }
    }
}
