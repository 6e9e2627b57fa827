/*
 * Tells a memento's L_Dispose whether it is disposed as Undo, Redo or None.
 */
namespace Valrozo.CYREZA.Undo
{
  public enum DisposeType
  {
    None,
    Undo,
    Redo
  }
}
