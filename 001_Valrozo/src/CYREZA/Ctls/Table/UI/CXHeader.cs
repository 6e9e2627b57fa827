/*
 * Hosts one CXHeaderTableView that shows a table's column header values, docked either along the
 * top or down the side of the owning CXTable depending on the alignment passed in. The owning
 * table assigns the column model through ColsModel and forwards scroll offsets through
 * moveDataTableToX and moveDataTableToY. Assigning a column model builds a one-row table model
 * from each column's HeaderValue and subscribes to column property changes, so header text and
 * sort repaints stay current. When the inner view reports a new data size, the header resizes
 * across its thickness and asks the table to lay out its children again.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Valrozo.CYREZA.Ctls.Table.Model;

namespace Valrozo.CYREZA.Ctls.Table.UI
{
	public class CXHeader: ContainerControl
	{
		private bool m_disposed;
		private CXTable fullTable;
		private CXHeaderTableView headerDataView;
		private Align l_Alignment;
		private System.ComponentModel.Container components = null;
		//-------------------
		public CXHeader(CXTable aTable, Align anAlignment)
		{
			InitializeComponent();
			// The header container itself is kept out of selection, so it cannot take focus this
			// way.
			SetStyle(ControlStyles.Selectable, false);
			fullTable = aTable;
			l_Alignment = anAlignment;
			// L_Init reads both fullTable and l_Alignment, so they must be assigned first; it also
			// reads fullTable.BasicDataView, which CXTable creates before any header.
			L_Init(); 
		}
		//-------------------
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null) components.Dispose();
			}
			base.Dispose( disposing );
		}
		//-------------------
		protected bool L_IsDisposed { get { return m_disposed; }	}
		//------------------------
		public virtual void L_Dispose()
		{
			// Guarded by m_disposed, so a second call disposes nothing; the inner view's table
			// model is disposed before the view itself.
			if (! L_IsDisposed)
			{
				headerDataView.TableModel.L_Dispose();
				headerDataView.L_Dispose();
				m_disposed = true;
			}
		}
		//-------------------
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#region xaMethoden
		//-------------------
		private void L_Init()
		{
			headerDataView = new CXHeaderTableView();
			// A top header keeps its own height and takes the data view's width; a side header
			// keeps its own width and takes the data view's height.
			if (l_Alignment == Align.Top)
			{
				headerDataView.Height = this.Height;
				headerDataView.Width = fullTable.BasicDataView.Width;
			}
			else
			{
				headerDataView.Width = this.Width;
				headerDataView.Height = fullTable.BasicDataView.Height;
			}
		
			headerDataView.DataTableSizeChangedEvent +=new CXDataTableSizeChangedEventHandler(OnTableSizeCha_headerDataView);
			this.Controls.Add(headerDataView);
		}
		#endregion
		#region xTabVeraend
		internal CXTable Table { get { return fullTable; } }
		//--------------
		//Controls----------------
		private ICXTableColsModel colsModel;
		//--------------
		internal ICXTableColsModel ColsModel
		{
			get { return colsModel; }
			// Acts only on a different model; unhooking the old model first stops its columns from
			// writing into this header's row.
			set {if (colsModel != value)
				{
					if (colsModel != null) colsModel.ColPropertyChangedEvent -= new CXColPropertyChangedEventHandler(OnColPropertyChanged_colsModel);
					colsModel = value;
					CXSimpleTableModel headerVals = new CXSimpleTableModel(1,colsModel.ColumnCount);
					headerDataView.setColumnsModel(colsModel);
					headerDataView.HasAutoSyncColModel = false;
					// Copies each column's HeaderValue into row 0, column ix; for example, 3
					// columns give one row of 3 cells.
					for (int ix=0; ix < colsModel.ColumnCount; ix++) headerVals.l_setValue(colsModel[ix].HeaderValue, 0, ix);
					headerDataView.setTableModel(headerVals);
					colsModel.ColPropertyChangedEvent += new CXColPropertyChangedEventHandler(OnColPropertyChanged_colsModel);
				}
			}
		}
		//--------------
		internal CXHeaderTableView BasicDataView { get { return headerDataView; } }
		//--------------
		#endregion
		//--------------
		//----------------------
		internal void moveDataTableToX(int newX)
		{
			headerDataView.moveViewToX(newX);
		}
		//----------------------
		internal void moveDataTableToY(int newY)
		{
			headerDataView.moveViewToY(newY);
		}	
		//--------------
		protected override void OnResize
			( EventArgs e )
		{
			base.OnResize( e );
			// Keeps the inner view filling the whole header area.
			headerDataView.Size= this.Size;
		}
		//-------------------
		private void OnTableSizeCha_headerDataView(Object sender, EventArgs e)
		{
			// Only the header's thickness follows the data size; the other extent comes from
			// CXTable.adjustCtls, which is called next to reposition all children.
			if (l_Alignment == Align.Top) this.Height = headerDataView.DataTableHeight;
			else this.Width = headerDataView.DataTableWidth;
			fullTable.adjustCtls();
		}
		private void OnColPropertyChanged_colsModel(Object sender, CXColPropertyChangedEventArgs e)
		{
			// only events on header values are catched
			CXTableColumn changedColumn = sender as CXTableColumn;
			if (changedColumn != null)
			{
				// Only HeaderValue and CurrentSortOrder changes have an effect: HeaderValue
				// rewrites the cell in row 0, while a sort change repaints just that column.
				// Senders that are not CXTableColumn are ignored.
				int changedIndex = headerDataView.ColsModel.IndexOf(changedColumn);
				if (e.PropertyName.Equals("HeaderValue")) headerDataView.TableModel.l_setValue(changedColumn.HeaderValue, 0, changedIndex);
				else if (e.PropertyName.Equals("CurrentSortOrder")) headerDataView.invalidateColumns(changedIndex, changedIndex);
			}
		}
	}
	//------------------------------------
}
