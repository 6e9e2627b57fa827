/*
 * Adapts a table model for printing by building a CXTable around it and forwarding height queries
 * and page printing to that table. L_Init creates the table, runs the three virtual hooks in order
 * (view controller, columns, table parameters) and attaches both models, so subclasses supply the
 * columns and may replace the defaults. Between pages the caller passes back a marker holding the
 * last printed row index, which both interface methods turn into the next start row.
 */
namespace Valrozo.Print.DataObject
{
	using System.Drawing;
	using System.Drawing.Printing;
    using Valrozo.CYREZA.Utils;
    using Valrozo.CYREZA.Theme;

	using Valrozo.CYREZA.Print;
    using Valrozo.CYREZA.Ctls.Table.Model;
    using Valrozo.CYREZA.Ctls.Table.UI;
	
	/// <summary>
	/// Summary description for C4RX_CXDefaultPrintTable.
	/// </summary>
	public class CyrezaTablePrinter : ICXPrintableObject
	{
		public CyrezaTablePrinter(ICXTableModel aTableModel, Font aFont)
		{
			m_tableModel = aTableModel;
			m_font = aFont;
		}

		#region methods to override and set the visual parameters of the table.

		/// <summary>
		/// m_printTbl stays null until this runs, since the constructor only stores the model and
		/// font; the first two hooks see a fresh table that has no models attached yet.
		/// </summary>
		protected virtual void L_Init()
		{
			m_printTbl = new CXTable();
			 SetTableViewController();

			CXSimpleTableColsModel colsModel = new CXSimpleTableColsModel();
			 FillColsModel(colsModel);

			m_printTbl.TableModel = m_tableModel;
			m_printTbl.ColumnsModel = colsModel;
			 SetTableParameters();
		}

		protected virtual void SetTableViewController()
        {
        }

		protected virtual void FillColsModel(CXSimpleTableColsModel aColsModel)
        {
        }

		/// <summary>
		/// Runs after both models are attached; an override that skips the base call loses these
		/// grid, header and font defaults.
		/// </summary>
		protected virtual void SetTableParameters()
		{
			m_printTbl.TableGridColor = CXUITheme.Colors.GetControl(true);
			m_printTbl.GridLineWidth = 1;
			m_printTbl.HeaderCellBackColor = CXUITheme.Colors.GetControl(true);
			m_printTbl.HeaderGridColor = CXUITheme.Colors.GetControl(true);
			m_printTbl.HeaderForeColor = CXUITheme.Colors.GetControlTextNormal(true);
			m_printTbl.HCellSpacing = 2;
			m_printTbl.VCellSpacing = 2;
			m_printTbl.Font = m_font;
			m_printTbl.BasicDataView.EnsureBottomMarginGridLine = true;
		}	// protected virtual void SetTableParameters
		#endregion

		#region ICXPrintableObject Members

		public virtual void L_Dispose()
		{
			// The caller-supplied table model is only detached, not disposed, while the columns
			// model built in L_Init is disposed before the table.
			m_printTbl.TableModel = null;
			m_printTbl.ColumnsModel.L_Dispose();
			m_printTbl.L_Dispose();
			m_printTbl = null;
			m_font = null;
		}		// public virtual void L_Dispose

		public float GetRequiredMinHeight(Graphics pgrfx, int aWidth, CXPrintController aPrtCtl,
			object aLastPrintedMarker)
		{
			// A null marker means nothing has been printed yet, so the table starts at row 0; a
			// marker of 4 makes it start at row 5.
			int index = -1;
			if(aLastPrintedMarker != null)
				index = (int) aLastPrintedMarker;
			float fResult = m_printTbl.GetRequiredMinHeight (pgrfx, aWidth, aPrtCtl, index + 1);
			return fResult;
		}		// public float GetRequiredMinHeight

		public CXPrintReturnValues Print(PrintPageEventArgs pea, RectangleF aRect,
			CXPrintController aPrtCtl, object aLastPrintedMarker, bool isLoopPage)
		{
			int index = -1;
			if(aLastPrintedMarker != null)
				index = (int) aLastPrintedMarker;
			CXPrintTableResult result = m_printTbl.Print(pea, aRect, true, index + 1, isLoopPage);
			return result;
		}		// public CPrintReturnValues Print

		#endregion

		#region members

		/// <summary>
		///		Keeps a reference to the tablemodel, when class initiated.
		/// </summary>
		private ICXTableModel m_tableModel;

		private Font m_font;

		/// <summary>
		///		Getter for the built table.
		/// </summary>
		protected CXTable PrintTable
		{
			get { return m_printTbl; }
		}
		private CXTable m_printTbl;
		#endregion
	}
}
