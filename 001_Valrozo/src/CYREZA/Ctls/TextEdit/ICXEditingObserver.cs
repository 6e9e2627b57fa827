/*
 * Declares an observer that tracks the active text editor through set and reset calls.
 */
namespace Valrozo.CYREZA.Ctls.TextEdit
{
  public interface ICXEditingObserver
  {
    bool HasActiveTextEditor{ get;}
    void SetActiveTextEditor(ICXTextEditor aTextEditor);
    void ResetActiveTextEditor(ICXTextEditor aTextEditor);
  }
}
