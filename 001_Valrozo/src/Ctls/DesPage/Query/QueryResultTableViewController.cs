/*
 * Cell view controller for query result tables. It reuses the XML element table controller but
 * gives column 0 its own QueryResultTypeEditor, created for the Component type.
 */
using Valrozo.Ctls.DesPage.Edit.XML;
using Valrozo.CYREZA.Ctls.Table.UI.Editor;
using Valrozo.CYREZA.Ctls.Table.UI;
using Valrozo.Model;

namespace Valrozo.Ctls.DesPage.Query
{
    public class QueryResultTableViewController : XMLElementTableViewController
    {
        #region constructors + init
        public QueryResultTableViewController()
        {
            L_Init();
        }
        #endregion // constructors + init

        #region basic init
        private void L_Init()
        {

        }
        #endregion // basic init

        #region init cell editor
        private void InitTypeEditor()
        {
            SetAutoDisposedEditor(new QueryResultTypeEditor(typeof(Component)));
        }
        #endregion // init cell editor

        #region ICXTableViewController implemenations
        public override ICXCellEditor GetCellEditor(int rowIndex, int columnIndex)
        {
            // The column 0 editor is created on the first request and handed out again afterwards.
            // Every other column gets the base controller's editor.
            if (columnIndex == 0)
            {
                if (SpecialCellEditor == null)
                {
                    InitTypeEditor();                    
                }

                return SpecialCellEditor;
            }
            else
            {
                return base.GetCellEditor(rowIndex, columnIndex);
            }
        }
        #endregion // ICXTableViewController implemenations
    }
}
