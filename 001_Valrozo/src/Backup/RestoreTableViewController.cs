/*
 * Table cell controller that creates two RestoreTableCellRenderer instances for String values, one
 * for normal cells and one for the hot state, and hands them to the base class for automatic
 * disposal. Both cell getters ignore the row and column and return the base class's
 * SpecialCellRenderer or SpecialHotCellRenderer.
 */
using System;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Backup;
using Valrozo.CYREZA.Ctls;
using Valrozo.CYREZA.Ctls.Table;
using Valrozo.CYREZA.Ctls.Table.UI;
using Valrozo.CYREZA.Ctls.Table.UI.Renderer;
using Valrozo.Main;
namespace Valrozo.Backup {
    // =============================================================
    public class RestoreTableViewController : CXGenTableCellViewController {
 
        public RestoreTableViewController() : base() {
            L_Init();
        }

        /// <summary>
        /// The base dispose runs only while L_IsDisposed still reports false, so repeated calls do
        /// nothing.
        /// </summary>
        public override void L_Dispose() {
            if (!L_IsDisposed) {
                base.L_Dispose();
            }
        }

        private void L_Init() {
            SetAutoDisposedRenderer(new RestoreTableCellRenderer(typeof(String)));
            SetAutoDisposedHotRenderer(new RestoreTableCellRenderer(typeof(String)));
        }

        //-------------------------------------------------
        public override ICXTableCellRenderer GetCellRenderer(int rowIndex, int columnIndex) {
            return SpecialCellRenderer;
        }
        //-------------------------------------------------
        public override ICXTableCellRenderer GetHotCellRenderer(int rowIndex, int columnIndex) {
            return SpecialHotCellRenderer;
        }
    }
}
