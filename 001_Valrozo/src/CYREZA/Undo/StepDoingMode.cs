/*
 * Two-way step direction, Undo or Redo, unlike DisposeType which adds None.
 */
namespace Valrozo.CYREZA.Undo
{
  public enum StepDoingMode
  {
    Undo,
    Redo
  }
}
