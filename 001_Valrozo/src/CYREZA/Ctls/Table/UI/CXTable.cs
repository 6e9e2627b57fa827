/*
 * Combines a scrollable data view with a column header on top and a row header on the side into
 * one table control; the row header starts hidden. It wires size-change, fixed-width and focus
 * events from the inner views, forwards styling properties, keeps the data view and column header
 * on the same column model, and positions the children in adjustCtls. Print draws the header and
 * then the body rows into a page rectangle. Size changes from any inner view are re-raised as
 * TableFullSizeChangedEvent.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Printing;

using Valrozo.CYREZA.Ctls.Table.Model;
using Valrozo.CYREZA.Ctls.TextEdit;
using Valrozo.CYREZA.Print;
namespace Valrozo.CYREZA.Ctls.Table.UI
{
	/// <summary>
	/// Carries a row and a column index, both read-only after construction.
	/// </summary>
	public class CXCellMouseDownEventArgs : EventArgs
	{
		private int m_row;
		private int m_col;
		//--------------
		public CXCellMouseDownEventArgs(int aRowIndex, int aColumnIndex)
		{
			m_row = aRowIndex;
			m_col = aColumnIndex;
		}
		//--------------
		public int RowIndex { get {	return m_row; } }
		//--------------
		public int ColumnIndex { get { return m_col; } }
	}

	/// <summary>
	/// ColumnIndex is fixed, but NewFixedWidth can be written so a handler can change the proposed
	/// width; OnBeforeFixedColWidthChange below raises it to at least the other view's preferred
	/// width.
	/// </summary>
	public class CXBeforeFixedColWidthChangeEventArgs : EventArgs
	{
		private int m_colIndex;
		private int m_newWidth;
		//--------------
		public CXBeforeFixedColWidthChangeEventArgs(int aColumnIndex, int aNewWidth)
		{
			m_colIndex = aColumnIndex;
			m_newWidth = aNewWidth;
		}
		//--------------
		public int ColumnIndex { get { return m_colIndex; } }
		//--------------
		public int NewFixedWidth 
		{
			get { return m_newWidth; }
			set { m_newWidth = value; }
		}
	}

	/// <summary>
	/// Handled starts as false and can be set by whoever processes the key.
	/// </summary>
	public class CXKeyEventArgs : EventArgs
	{
		private int m_keyVal;
		private bool m_shiftPressed;
		private bool m_ctlPressed;
		private bool m_altPressed;
		private bool m_handled;
		//--------------
		public CXKeyEventArgs(int aKeyValue, bool shiftPressed, bool ctlPressed, bool altPressed)
		{
			m_keyVal = aKeyValue;
			m_shiftPressed = shiftPressed;
			m_ctlPressed = ctlPressed;
			m_altPressed = altPressed;
			m_handled = false;
		}
		//--------------
		public int KeyValue { get { return m_keyVal; } }
		//--------------
		public bool ShiftPressed { get { return m_shiftPressed; } }
		//--------------
		public bool ControlPressed { get { return m_ctlPressed; } }
		//--------------
		public bool AltPressed	{ get { return m_altPressed; } }
		//--------------
		public bool Handled 
		{ 
			get { return m_handled; }
			set { m_handled = value;}
		}
	}
	//------------------------------------

	public class CXCellSelectionEventArgs : EventArgs
	{
		private CXSelectionActor m_selActor;
		//--------------
		public CXCellSelectionEventArgs(CXSelectionActor anActor)
		{ m_selActor = anActor; }
		//--------------
		public CXSelectionActor SelectionActor { get { return m_selActor; } }
	}
	//------------------------------------
	//------------------------------------
	//------------------------------------
	//------------------------------------
	public class CXTable : ContainerControl
	{
		public event CXTableFullSizeChangedEventHandler TableFullSizeChangedEvent;

		private System.ComponentModel.Container components = null;
		//--------------
		public CXTable()
		{
			InitializeComponent();
			// Double buffering with all painting done in WM_PAINT avoids flicker when the
			// composite redraws.
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			L_Init();
		}
		#region Dispose
		//--------------
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null) components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion
		//--------------
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#region xDataBase
		private bool m_disposed;
		//--------------
		protected bool L_IsDisposed { get { return m_disposed; }	}
		//--------------
		public virtual void L_Dispose()
		{
			if (!L_IsDisposed)
			{	
				BasicDataView.DataTableSizeChangedEvent -= new CXDataTableSizeChangedEventHandler(OnDataTableSizeChanged);
				BasicDataView.BeforeFixedColWidthChangeEvent -= new CXBeforeFixedColWidthChangeEventHandler(OnBeforeFixedColWidthChange);
				BasicDataView.GotFocus -= new EventHandler(OnGotFocus_dataView);
				BasicDataView.LostFocus -= new EventHandler(OnLostFocus_dataView);

				ColHeaderDataView.DataTableSizeChangedEvent -= new CXDataTableSizeChangedEventHandler(OnDataTableSizeChanged);
				ColHeaderDataView.BeforeFixedColWidthChangeEvent -= new CXBeforeFixedColWidthChangeEventHandler(OnBeforeFixedColWidthChange);

				RowHeaderDataView.DataTableSizeChangedEvent -= new CXDataTableSizeChangedEventHandler(OnDataTableSizeChanged);

				scrlTableView.L_Dispose();
				colHeader.L_Dispose();
				rowHeader.L_Dispose();

				scrlTableView = null;
				colHeader = null;
				rowHeader = null;

				m_disposed = true; 
			}
		}
		#endregion
		//--------------
		//Controls--------------------
		private CXScrollableTableView scrlTableView;
		/// <summary>
		/// colHeader is created with Align.Top and rowHeader with Align.Side.
		/// </summary>
		private CXHeader colHeader;
		private CXHeader rowHeader;
		//--------------
		private bool showColHeader;
		private bool showRowHeader;
		//--------------
		private void L_Init()
		{
			m_disposed = false;
			m_isPrinting = false;
	
			// The scroll view must exist first, because the CXHeader constructor reads this
			// table's BasicDataView size.
			scrlTableView = new CXScrollableTableView(this);
			// With the column header shown, the data view omits its own column-header grid line;
			// ShowColumnHeader keeps this flag as the inverse of showColHeader.
			BasicDataView.ShowColHeaderGridLine = false;
			BasicDataView.DataTableSizeChangedEvent += new CXDataTableSizeChangedEventHandler(OnDataTableSizeChanged);
			BasicDataView.BeforeFixedColWidthChangeEvent += new CXBeforeFixedColWidthChangeEventHandler(OnBeforeFixedColWidthChange);
			BasicDataView.GotFocus += new EventHandler(OnGotFocus_dataView);
			BasicDataView.LostFocus += new EventHandler(OnLostFocus_dataView);
			BasicDataView.IndependentFixedWidthCalc = false;

			colHeader = new CXHeader(this, Align.Top);
			showColHeader = true;
			ColHeaderDataView.EnsureBottomMarginGridLine = false;
			ColHeaderDataView.DataTableSizeChangedEvent += new CXDataTableSizeChangedEventHandler(OnDataTableSizeChanged);
			ColHeaderDataView.BeforeFixedColWidthChangeEvent += new CXBeforeFixedColWidthChangeEventHandler(OnBeforeFixedColWidthChange);
			ColHeaderDataView.IndependentFixedWidthCalc = false;

			rowHeader = new CXHeader(this, Align.Side);
			// Set through the property so the row header is also hidden, the data view draws its
			// row-header grid line, and a layout pass runs.
			ShowRowHeader = false;
			RowHeaderDataView.DataTableSizeChangedEvent += new CXDataTableSizeChangedEventHandler(OnDataTableSizeChanged);

			Controls.AddRange(new Control[] {scrlTableView, colHeader, rowHeader});
			// A final layout pass runs once all three children are added.
			adjustCtls();
		}
		//---------------
		protected override bool ScaleChildren { get {return false;}	}
		//--------------
		public bool L_Focus()
		{
			// here always focus the CXTableView as core control
			if (!BasicDataView.ContainsFocus) BasicDataView.Focus();
			// Returns whether focus actually landed inside the data view.
			return BasicDataView.ContainsFocus;
		}
		//--------------
		public Color TableGridColor 
		{
			get { return BasicDataView.GridColor; }
			set	{ BasicDataView.GridColor = value; }
		}
		//--------------
		public Color TableBackColor
		{
			get { return BasicDataView.BackColor; }
			set { BasicDataView.BackColor = value;}
		}
		//--------------
		public Color TableForeColor
		{
			get { return BasicDataView.ForeColor; }
			set { BasicDataView.ForeColor = value;}
		}
		//--------------
		public Color TableCellBackColor
		{
			get { return BasicDataView.CellBackColor; }
			set { BasicDataView.CellBackColor = value;}
		}
		//--------------
		public Color HeaderGridColor 
		{
			// The header styling properties affect only the column header view, not the row
			// header.
			get { return ColHeaderDataView.GridColor; }
			set	{ ColHeaderDataView.GridColor = value; }
		}
		//--------------
		public Color HeaderBackColor
		{
			get { return ColHeaderDataView.BackColor; }
			set { ColHeaderDataView.BackColor = value;}
		}
		//--------------
		public Color HeaderForeColor
		{
			get { return ColHeaderDataView.ForeColor; }
			set { ColHeaderDataView.ForeColor = value;}
		}
		//--------------
		public Color HeaderCellBackColor
		{
			get { return ColHeaderDataView.CellBackColor; }
			set { ColHeaderDataView.CellBackColor = value;}
		}
		//--------------
		public bool HasAlternatingRowColor
		{
			get {return BasicDataView.HasAlternatingRowColor; }
			set {BasicDataView.HasAlternatingRowColor = value; }
		}
		//--------------
		public Color AlternatingRowColor
		{
			get { return BasicDataView.AlternatingRowColor; }
			set {BasicDataView.AlternatingRowColor = value; }
		}
		//--------------
		public int GridLineWidth
		{
			get {return BasicDataView.GridLineWidth; }
			// Setters from here down write both the data view and the column header; getters read
			// the data view, except ResizeMode, which reads the column header.
			set {BasicDataView.GridLineWidth = value;
				ColHeaderDataView.GridLineWidth = value; }
		}
		//--------------
		public int GridLineWidthHor
		{
			get {return BasicDataView.GridLineWidthHor; }
			set {BasicDataView.GridLineWidthHor = value;
				ColHeaderDataView.GridLineWidthHor = value;}
		}
		//--------------
		public int GridLineWidthVer
		{
			get {return BasicDataView.GridLineWidthVer; }
			set {BasicDataView.GridLineWidthVer = value;
				ColHeaderDataView.GridLineWidthVer = value;}
		}
		//--------------
		public int HCellSpacing
		{
			get {return BasicDataView.HCellSpacing; }
			set {BasicDataView.HCellSpacing = value;
				ColHeaderDataView.HCellSpacing = value;}
		}
		//--------------
		public int VCellSpacing
		{
			get {return BasicDataView.VCellSpacing; }
			set {BasicDataView.VCellSpacing = value;
				ColHeaderDataView.VCellSpacing = value;}
		}
		//--------------
		public ColResizeMode ResizeMode
		{
			get {return ColHeaderDataView.ResizeMode; }
			set {BasicDataView.ResizeMode = value;
				ColHeaderDataView.ResizeMode = value;}
		}
		//--------------
		public bool ShowColumnHeader
		{
			get { return showColHeader; }
			set 
			{ 
				showColHeader = value; 
				colHeader.Visible = value;
				// When the header is hidden, the data view draws its own top grid line instead.
				BasicDataView.ShowColHeaderGridLine = ! showColHeader;
				adjustCtls();
			}
		}
		//--------------
		public bool ShowRowHeader
		{
			get { return showRowHeader; }
			set 
			{ 
 				showRowHeader = value; 
				rowHeader.Visible = value;
				BasicDataView.ShowRowHeaderGridLine = ! showRowHeader;
				adjustCtls();
			}
		}
		//--------------
		public int ColumnHeaderHeight
		{
			// Returns the header height even while it is hidden; 0 only once L_Dispose has cleared
			// the field.
			get { if (colHeader != null) return colHeader.Height;
				else return 0;}
		}	
		//--------------
		public int RowHeaderWidth
		{
			get {if (rowHeader != null) return rowHeader.Width;
				 else return 0;}
		}
		//--------------
		public bool HideScrollBars
		{
			get { if (scrlTableView != null)
				return scrlTableView.HideScrollBars;
				else return false;}
			set	{ if (scrlTableView != null) 
				scrlTableView.HideScrollBars = value;}
		}
		#region TableModel
		//--------------
		public ICXTableModel TableModel
		{
			get {return BasicDataView.TableModel;}
			set {if (TableModel != value) setDataTable(value); }
		}
		private void setDataTable(ICXTableModel aDataTable)
		{
			// After the data view takes the new model, whichever column model it then holds is
			// pushed to the column header, so the header stays in step.
			BasicDataView.setTableModel(aDataTable);
			setColumnsModel(BasicDataView.ColsModel);
		}
		#endregion
		#region ColModel
		//--------------
		public ICXTableColsModel ColumnsModel
		{
			get { return BasicDataView.ColsModel; }
			set {if (BasicDataView.ColsModel != value) setColumnsModel(value); }
		}
		//--------------
		private void setColumnsModel(ICXTableColsModel aColumsModel)
		{
			// The data view gets the model first, then the column header, which rebuilds its
			// header row from it.
			BasicDataView.setColumnsModel(aColumsModel);
			colHeader.ColsModel = aColumsModel;
		}
		//--------------
		public bool HasAutoSyncColModel
		{
			get { return ColHeaderDataView.HasAutoSyncColModel; }
			set { ColHeaderDataView.HasAutoSyncColModel =  value;}
		}
		#endregion
		//--------------
		public ICXEditingObserver EditingObserver  
		{
			get { return BasicDataView.EditingObserver; }
			set {BasicDataView.EditingObserver = value;}
		}
		//--------------
		public bool IndependentFixedWidthCalc 
		{
			get { return BasicDataView.IndependentFixedWidthCalc;}
			set { ColHeaderDataView.IndependentFixedWidthCalc = value;
				  BasicDataView.IndependentFixedWidthCalc = value;}
		}
		//--------------
		public Size FullSize
		{
			get 
			{
				// Adds only visible header extents: for example, 400x300 of data with a shown
				// 20-pixel column header and a hidden row header gives 400x320.
				int tblHeight = BasicDataView.DataTableHeight; 
				if (showColHeader) tblHeight += colHeader.Height;
				int tblWidth = BasicDataView.DataTableWidth; 
				if (showRowHeader) tblWidth += rowHeader.Width;
				return new Size (tblWidth, tblHeight);
			}
		}
		//--------------------------
		public void SetColumnWidthFixToPrefWidth(int aColumnIndex)
		{
			BasicDataView.SetColumnWidthFixToPrefWidth(aColumnIndex);
		}
		//--------------
		public int GetPrefColumnWidth(int aColIndex)
		{
			int headerColWidth = ColHeaderDataView.GetPrefColumnWidth(aColIndex);
			int tableColWidth = BasicDataView.GetPrefColumnWidth(aColIndex);
			// Takes the larger of the two: a header preferring 80 and data preferring 60 give 80.
			return Math.Max(headerColWidth, tableColWidth);
		}
		//--------------
		//--------------
		public float GetRequiredMinHeight(Graphics pgrfx, int aWidth, CXPrintController aPrtCtl, int aStartRowIndex) 
		{
			// Always counts the column header height, whether or not the header is shown.
			float requHeight = colHeader.Height;
			requHeight += BasicDataView.GetRequiredMinHeight(pgrfx, aWidth, aPrtCtl, aStartRowIndex);
			return requHeight;
		}
		//--------------
		public CXPrintTableResult  Print(PrintPageEventArgs pea, RectangleF aTargetRect, bool withHeader, int aStartRowIndex, bool isLoopPage)
		{
			CXPrintTableResult prtResult = null;
			// IsPrinting and the print graphics on both views stay set only for this call; the
			// finally block resets them even when printing throws.
			m_isPrinting = true;

			colHeader.BasicDataView.SetPrintGraphics(pea.Graphics);
			BasicDataView.SetPrintGraphics(pea.Graphics);

			try
			{
				//for proper horiz. size adjusting first set Width of the table Width of the form
				int prtWidth = (int)aTargetRect.Width;
				// Resizing the control to the target width runs a layout pass that matches the
				// page width.
				if (prtWidth != this.Width) this.Width = prtWidth;
				RectangleF prtArea = new RectangleF(aTargetRect.Location, aTargetRect.Size);
				bool isTablePrinted = true;
				if (withHeader)
				{
					// The header always prints from row 0. If it fits, the body area moves below
					// it: a target at Y 100 with height 500 and a 20-pixel header leaves Y 120
					// with height 480. Otherwise the header's result is returned and no body rows
					// print.
					CXPrintTableResult prtResultHead = ColHeaderDataView.Print(pea, prtArea, 0, isLoopPage);
					isTablePrinted = prtResultHead.PrintCompleted;
					if (isTablePrinted) 
					{
						prtArea.Y+= colHeader.Height;						
						prtArea.Height-= colHeader.Height;
					}
					else
					{
						prtResult = prtResultHead;
					}
				}
				if (isTablePrinted)
				{
					prtResult = BasicDataView.Print(pea, prtArea, aStartRowIndex, isLoopPage);
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				colHeader.BasicDataView.SetPrintGraphics(null);
				BasicDataView.SetPrintGraphics(null);
				m_isPrinting = false;
			}
			return prtResult;
		}
		//--------------
		private bool m_isPrinting;
		internal bool IsPrinting { get { return m_isPrinting; } }
		//------------------------------------------------------
		#region references to the subcontrols
		// References to the subcontrols to control them
		//--------------
		internal CXTableView BasicDataView 
		{
			get 
			{ 
				// These accessors return null after L_Dispose has cleared the child fields.
				if (scrlTableView != null) return scrlTableView.BasicDataView;
				else return null; }
		}
		//--------------
		internal CXHeaderTableView ColHeaderDataView
		{
			get
			{
				if (colHeader != null) return colHeader.BasicDataView;
				else return null; }
		}
		//--------------
		internal CXHeaderTableView RowHeaderDataView
		{
			get
			{
				if (rowHeader != null) return rowHeader.BasicDataView;
				else return null; }
		}
		//--------------
		internal CXScrollableTableView ScrollableTableView	{ get { return scrlTableView; }	}
		#endregion
		//--------------
		#region managing sub-controls
		//--------------------------
		internal void dataTableXMoved(int newX)
		{
			// Horizontal scrolling of the data is mirrored by the column header, and vertical
			// scrolling by the row header.
			if (colHeader != null) colHeader.moveDataTableToX(newX);
		}
		//--------------------------
		internal void dataTableYMoved(int newY)
		{
			if (rowHeader != null) rowHeader.moveDataTableToY(newY);
		}
		//--------------
		internal void vSrcBarVisChanged()
		{
			// The column header stops short of the vertical scroll bar's space so it ends above
			// the bar.
			if (colHeader != null) colHeader.Width = this.Width - colHeader.Left - scrlTableView.VScrollBarSpace;
		}
		//--------------
		internal void hSrcBarVisChanged()
		{
			if (rowHeader != null) rowHeader.Height = this.Height - rowHeader.Top - scrlTableView.HScrollBarSpace;
		}
		//--------------
		//--------------
		internal void adjustCtls()
		{
			// Does nothing until all three children exist. Example: a 500x300 table with a
			// 40-pixel row header, a 20-pixel column header and 17 pixels of vertical scroll bar
			// gives a column header at x 40 and 443 wide, and a scroll view at (40, 20) sized
			// 460x280. The scroll view reaches the edges, while the headers stop before the scroll
			// bars.
			if ((colHeader != null) && (rowHeader != null) && (scrlTableView != null))
			{
				int xoffset = 0;
				int yoffset = 0;

				if (ShowRowHeader) xoffset =  rowHeader.Width; 
				if (ShowColumnHeader) yoffset = colHeader.Height;

				colHeader.Left = xoffset;
				colHeader.Width = this.Width - xoffset - scrlTableView.VScrollBarSpace;
		
				rowHeader.Top = yoffset;
				rowHeader.Height = this.Height - yoffset - scrlTableView.HScrollBarSpace;
			
				scrlTableView.Bounds	= new Rectangle(xoffset, yoffset, this.Width - xoffset, this.Height-yoffset);
			}
		}
		#endregion
		//-------------------------
		protected override void ScaleCore(float dx, float dy)
		{
		}
		//-------------------------
		protected override void OnResize
			( EventArgs e )
		{
			// Lays out the children before base.OnResize raises Resize, so subscribers see the
			// final layout.
			adjustCtls();
			base.OnResize (e);
		}
 		//--------------
		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			Refresh();
		}
		//-------------------------
		private void OnDataTableSizeChanged(object sender, EventArgs e)
		{
			fireTableFullSizeChanged();
		}
		//-------------------------
		private void OnBeforeFixedColWidthChange(object sender, CXBeforeFixedColWidthChangeEventArgs e)
		{
			int prefW = 0;
			// A fixed width is never allowed below the other view's preferred width: if the data
			// view proposes 50 and the header prefers 70, 70 is used. Changes from the column
			// header are checked against the data view.
			if (sender == BasicDataView) prefW = ColHeaderDataView.GetPrefColumnWidth(e.ColumnIndex);
			else prefW = BasicDataView.GetPrefColumnWidth(e.ColumnIndex);
			e.NewFixedWidth = Math.Max(e.NewFixedWidth, prefW);
		}
		//--------------
		private void OnGotFocus_dataView(object sender, EventArgs e)
		{
			// The column header draws its focus rectangle only while the data view has focus.
			ColHeaderDataView.DrawFocusRect = true;
		}
		//--------------
		private void OnLostFocus_dataView(object sender, EventArgs e)
		{
			ColHeaderDataView.DrawFocusRect = false;
		}
		#region Events
		//------------------
		private void fireTableFullSizeChanged()
		{
			OnTableFullSizeChangedEvent(new EventArgs());			
		}
		//------------------
		private void OnTableFullSizeChangedEvent(EventArgs e)
		{
			// Raised only when there are subscribers; any inner view's size change ends up here.
			if (TableFullSizeChangedEvent != null) TableFullSizeChangedEvent(this, e);
		}
		//------------------
		#endregion Events
	}
	//------------------------------------

}
