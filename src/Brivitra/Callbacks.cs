/*
 * Delegate types for callbacks with no argument or with one bool, int or string argument.
 */
namespace Brivitra {
  public delegate void Accion ();
  public delegate void AccionBool (bool valor);
  public delegate void AccionInt (int valor);
  public delegate void AccionString (string valor);
}
