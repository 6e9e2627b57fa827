/*
 * Enumerates a text memento's mode: None (zero), Undo or Redo.
 */
namespace Valrozo.Model.Undo.Text
{
  public enum TextMementoMode
  {
    None,
    Undo,
    Redo
  }
}
