/*
 * Table model for the start page whose first column holds command elements. Only column 0 is
 * editable, and setting a null value is ignored, so a cell can't be cleared through l_setValue.
 * L_Dispose disposes each CXCommandElement found in column 0 before the base cleanup, and the
 * disposed check keeps this from running twice.
 */
using Valrozo.CYREZA.Ctls.Table;
using Valrozo.CYREZA.Ctls.Table.Model;
using Valrozo.CYREZA.Cmd;

namespace Valrozo.Ctls.DesPage.Start
{
	public class NaviTableModel : CXSimpleTableModel
	{
		public NaviTableModel(int aRowCount, int aColumnCount)
			: base(aRowCount, aColumnCount)
		{
		}

        public override void L_Dispose()
        {
            if (!L_IsDisposed)
            {
                for (int i = 0; i < RowCount; i++)
                {
                    CXCommandElement dModel = l_getValue(i,0) as CXCommandElement;
                    if (dModel != null)
                    {
                        dModel.L_Dispose();
                    }
                }
                base.L_Dispose();
            }
        }

        public override bool isCellEditable(int rowIndex, int columnIndex)
        {
            return columnIndex == 0;
        }

        public override void l_setValue(object aValue, int rowIndex, int columnIndex)
        {
            if (aValue != null)
                base.l_setValue(aValue, rowIndex, columnIndex);
        }
        
	}
}
