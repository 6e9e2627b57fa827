/*
 * Declares an observer that is told when a cell editor becomes active and when it is reset.
 */
using Valrozo.CYREZA.Ctls.TextEdit;

namespace Valrozo.CYREZA.Ctls.Table.UI.Editor
{
  public interface ICXCellEdtingObserver
  {
    void SetActiveTableCellEditor(ICXCellEditor aCellEditor);
    void ResetActiveTableCellEditor(ICXCellEditor aCellEditor);
  }
}
