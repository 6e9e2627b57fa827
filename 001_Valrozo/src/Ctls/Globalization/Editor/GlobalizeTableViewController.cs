/*
 * Chooses a cell editor for each column of a globalization table. Column 1 gets a type editor
 * built from the "id" member of a row's type dictionary. Every column above 1 shares one string
 * text editor, and column 0 falls back to the base controller.
 */
using Valrozo.CYREZA.Ctls.Table.UI;
using Valrozo.CYREZA.Ctls.Table.UI.Editor;
using Valrozo.TypeLib.XML;

namespace Valrozo.Ctls.Globalization.Editor {
  /******************************
   * class
   * GlobalizeTableViewController
   ***************************/
  public class GlobalizeTableViewController : CXGenTableCellViewController {
    /// <summary>
    /// Created on first use and shared by all translation columns and rows; L_Dispose releases it.
    /// </summary>
    CXTextEditor m_entryTextEditor;

    /// <summary>
    /// Vorgabekonstruktor
    /// </summary>
    public GlobalizeTableViewController()
      : base() {
    }

    /// <summary>
    /// The L_IsDisposed check turns repeated calls into no-ops, and the text editor is released
    /// before the base cleanup.
    /// </summary>
    public override void L_Dispose() {
      if (!L_IsDisposed) {
        if (m_entryTextEditor != null) {
          m_entryTextEditor.L_Dispose();
          m_entryTextEditor = null;
        }
        base.L_Dispose();
      }
    }

    /// <summary>
    /// Because SpecialCellEditor is cached, the editor is built from whichever row is asked for
    /// first and then reused for every row.
    /// </summary>
    private void InitIDEditor(int rowIndex) {
      GlobalizeTableModel aTblModel = (GlobalizeTableModel)TableView.TableModel;
      XMLTypeDict aTypeDict = aTblModel.GetRow(rowIndex).BaseEntry.TypeDict;
      TypeLib.GenMemberSpec aMemSpec = aTypeDict.PublicProperties.GetMember("id");
      SetAutoDisposedEditor(aTypeDict.Schema.ViewElementProvider.getTypeEditor(aMemSpec.XMLSchemaObject));
    }

    private void InitEntryTextEditor() {
      m_entryTextEditor = new CXTextEditor(typeof(string));
      m_entryTextEditor.SetAdvancedCtxMenu(true);
    }

    public override ICXCellEditor GetCellEditor(int rowIndex, int columnIndex) {
      if( columnIndex == 1 ) {
        // id column
        if( SpecialCellEditor == null ) {
          InitIDEditor( rowIndex );
        }
        return SpecialCellEditor;
      } else if (columnIndex > 1) {
        // text translate column - all languages
        if( m_entryTextEditor == null ) {
          InitEntryTextEditor();
        }
        return m_entryTextEditor;
      } else {
        return base.GetCellEditor( rowIndex, columnIndex );
      }
    }
  }
}
