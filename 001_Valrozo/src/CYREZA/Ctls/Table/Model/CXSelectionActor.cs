/*
 * Enumerates what caused a selection: mouse, keyboard or other.
 */
namespace Valrozo.CYREZA.Ctls.Table.Model
{
  //-----------------------------------------------------------------------------------------
  public enum CXSelectionActor
  {
    Mouse,
    Keyboard,
    Other
  }
}
