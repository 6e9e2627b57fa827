/*
 * Declares the text editing contract: pending changes, input validation, and stopping or
 * cancelling editing.
 */
namespace Valrozo.CYREZA.Ctls.TextEdit
{
  public interface ICXTextEditor
  {
    bool HasPendingChanges{get;}
    bool IsValidInput();
    bool StopEditing();
    void CancelEditing();
  }
}
