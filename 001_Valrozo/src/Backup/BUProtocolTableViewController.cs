/*
 * Table cell controller that installs protocol renderers for normal and hot drawing at
 * construction, then sends column 0 to the special renderers while other columns use the base
 * lookup.
 */
using System;

using Valrozo.CYREZA.Ctls.Table.UI;
using Valrozo.CYREZA.Ctls.Table.UI.Renderer;

namespace Valrozo.Backup
{
    public class BUProtocolTableViewController : CXGenTableCellViewController
    {
        #region Constructor
        public BUProtocolTableViewController()
        {
            L_Init();
        }
        public override void L_Dispose()
        {
            // Base cleanup is skipped once L_IsDisposed is set, so a repeated call does nothing
            // here.
            if (!L_IsDisposed)
            {                
                base.L_Dispose();
            }
        }
        void L_Init()
        {
            // Normal and hot states get separate renderer instances, each built for String values.
            SetAutoDisposedRenderer(new BUProtocolTableCellRenderer(typeof(String)));
            SetAutoDisposedHotRenderer(new BUProtocolTableCellRenderer(typeof(String)));
        }
        #endregion
        public override ICXTableCellRenderer GetCellRenderer(int rowIndex, int columnIndex)
        {
            // Column 0 bypasses the base lookup: cell (3,0) yields SpecialCellRenderer, while
            // (3,1) goes to the base.
            if (columnIndex == 0) { return SpecialCellRenderer; }
            return base.GetCellRenderer(rowIndex, columnIndex);
        }
        public override ICXTableCellRenderer GetHotCellRenderer(int rowIndex, int columnIndex)
        {
            if (columnIndex == 0) { return SpecialHotCellRenderer; }
            return base.GetHotCellRenderer(rowIndex, columnIndex);
        }

    }
}
