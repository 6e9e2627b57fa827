/*
 * Shows a day-period selector above a table of times, and reports the time a user picks there.
 * Changing the period calls SetStartHour on the table model, so the table shows that period's
 * times. Selecting a cell raises TimeChangedEvent, and a double-click, Enter or Space raises
 * AcceptActionEvent. L_Init builds the children, then measures column widths, then the preferred
 * size, then the layout, and CalcPrefSize relies on widths from CalcColWidths. Arrow, page and
 * Home/End keys move the selection, and can spill into the next or previous period. L_Dispose
 * unhooks the theme and child handlers that L_Init added.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Valrozo.CYREZA.Ctls.Table.UI;
using Valrozo.CYREZA.Ctls.Table.UI.Editor;
using Valrozo.CYREZA.Ctls.Table.Model;
using Valrozo.CYREZA.Ctls.ValueSelector;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Utils;

namespace Valrozo.CYREZA.Ctls.TimeEditor
{
public class CXTimeSelector : Control
{
	/// <summary>
	/// BORDERWIDTH is the margin around both children, and SPACING is the vertical gap between the
	/// selector and the table. Both feed CalcPrefSize and CalcLayout.
	/// </summary>
	static private int
		CYREZA_BORDERWIDTH = 5,
		CYREZA_SPACING = 5; 

	/// <summary>
	/// Backing delegates for the public events. OnTimeChanged and OnAcceptAction null-check them
	/// before raising.
	/// </summary>
	event EventHandler	m_timeChanged;
	event EventHandler	m_acceptAction;

	/// <summary>
	/// Set only at the end of L_Dispose, so a second call to L_Dispose does nothing.
	/// </summary>
	private bool							m_disposed = false;

	private CXListValSelector				m_dayTimeSel;
	private CXTable							m_tblTime;
	private CXTimeTblModel					m_tblTimeModel;

	/// <summary>
	/// Computed by CalcPrefSize at init and on font change, but not on resize.
	/// </summary>
	private Size							m_prefSize;

	private System.ComponentModel.Container components = null;

  // Constructors & Destructor:
  // ==========================
	public CXTimeSelector()
	{ 
		components = new System.ComponentModel.Container();

		SetStyle(ControlStyles.OptimizedDoubleBuffer, true); 
		SetStyle(ControlStyles.UserPaint, true); 
		SetStyle(ControlStyles.AllPaintingInWmPaint, true); 
		// Since the control itself takes no focus, keys arrive through the table's data view,
		// whose L_KeyDownEvent drives navigation here.
		SetStyle(ControlStyles.Selectable, false);   // NOT selectable ! 

		L_Init();
	} 

	/// <summary>
	/// Releases only the components container. Handlers, models and children are released by
	/// L_Dispose, which has to be called on its own.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			if (components != null)
			{
				components.Dispose();
			} 
		} 
		base.Dispose(disposing);
	} 


	protected bool L_Disposed {get {return m_disposed;}}


	/// <summary>
	/// Detaches every handler added in L_Init, SetTimeTableLayout and GetTimeTableColsModel, then
	/// disposes the table, its columns model, the time model and the selector.
	/// </summary>
	public virtual void L_Dispose()
	{
		if (!L_Disposed)
		{
			CXUITheme.SInst.ColorsChangedEvent -= new EventHandler(OnColorsChangedEvent_Theme);
			m_tblTime.BasicDataView.Leave -= new EventHandler(OnLeave_table); 
			m_tblTime.BasicDataView.L_CellSelChangedEvent -= new CXCellSelectionChangedEventHandler(OnCellSelChangedEvent_timeTbl); 
			m_tblTime.BasicDataView.L_KeyDownEvent -= new CXKeyDownEventHandler(OnKeyDownEvent_timeTbl); 
			m_dayTimeSel.ValueChangedEvent -= new EventHandler(OnValueChanged_dayTimeSel);
			// GetTimeTableColsModel gives all columns one shared renderer, so unhooking it through
			// column 0 covers every column.
			CXTimeTblCellRenderer crend = m_tblTime.ColumnsModel[0].CellRenderer as CXTimeTblCellRenderer;
			if (crend != null) crend.L_DblClickEvent -= new EventHandler(L_DblClickEvent_CRend);
			crend = m_tblTime.ColumnsModel[0].DisplayCellRenderer as CXTimeTblCellRenderer;
			if (crend != null) crend.L_DblClickEvent -= new EventHandler(L_DblClickEvent_CRend);

			// The columns model is kept in a local because the table is nulled before it is
			// disposed.
			ICXTableColsModel colsModel = m_tblTime.ColumnsModel;
			m_tblTime.TableModel = null;
			m_tblTime.L_Dispose();
			m_tblTime = null;

			colsModel.L_Dispose();

			m_tblTimeModel.L_Dispose();
			m_tblTimeModel = null; 
			m_dayTimeSel.L_Dispose();
			m_disposed = true;
	  } 
	} 


	/// <summary>
	/// Order matters here: the selector values and the table's columns model must exist before
	/// widths are measured, and widths before CalcPrefSize.
	/// </summary>
	private void L_Init()
	{
		SuspendLayout();
	  
		m_dayTimeSel             = new CXListValSelector();
		m_tblTimeModel           = new CXTimeTblModel();
		m_tblTime                = new CXTable();

		// Fills the selector's values before ValueIndex is set below.
		InitDayTimeSelector();
		m_dayTimeSel.Location = new System.Drawing.Point(CYREZA_BORDERWIDTH, CYREZA_BORDERWIDTH);
		m_dayTimeSel.ValueChangedEvent += new EventHandler(OnValueChanged_dayTimeSel);

		SetTimeTableLayout();
		// GetTimeTableColsModel reads m_tblTimeModel.ColumnCount, so the model must already be
		// created.
		m_tblTime.ColumnsModel                        = GetTimeTableColsModel();
		m_tblTime.BasicDataView.HasAutoSyncColModel   = false;
		m_tblTime.TableModel                          = m_tblTimeModel;
		m_tblTime.Left                                = CYREZA_BORDERWIDTH;

		Controls.AddRange(new System.Windows.Forms.Control[]
					{	
						m_dayTimeSel,
						m_tblTime
					}
				);
		ResumeLayout(); 

		// Uses the columns model set above and this control's Font.
		CalcColWidths();
		CalcPrefSize();

		CalcLayout();
		// Selecting the first period goes through OnValueChanged_dayTimeSel when the selector
		// raises ValueChangedEvent, which sets the table's start hour to 0.
		m_dayTimeSel.ValueIndex = 0;
		SetUIColors();
		CXUITheme.SInst.ColorsChangedEvent += new EventHandler(OnColorsChangedEvent_Theme);
	} 


	/// <summary>
	/// Header background and header grid both take the tool window color, so header grid lines
	/// don't show. The null checks allow calls before the children exist.
	/// </summary>
	private void	SetUIColors()
	{
		BackColor = CXUITheme.Colors.ToolWindow.Value;
		ForeColor = CXUITheme.Colors.ToolWindowText.Value;

		if (m_dayTimeSel != null)
		{
			m_dayTimeSel.BackColor = CXUITheme.Colors.Control.Value;
			m_dayTimeSel.ForeColor = CXUITheme.Colors.ControlText.Value;
		}

		if (m_tblTime != null)
		{
			m_tblTime.TableBackColor                         = this.BackColor;
			m_tblTime.TableCellBackColor                     = this.BackColor;
			m_tblTime.HeaderCellBackColor                    = this.BackColor;
			m_tblTime.HeaderGridColor                        = this.BackColor;

			m_tblTime.TableForeColor                         = ForeColor;
			m_tblTime.HeaderForeColor                        = ForeColor;

			if (m_tblTime.BasicDataView != null)
			{
				m_tblTime.BasicDataView.CellSelectedBackground    = CXUITheme.Colors.Highlight.Value;
				m_tblTime.BasicDataView.CellSelectedForeground    = CXUITheme.Colors.HighlightText.Value;
			} 
		} 
	}

	/// <summary>
	/// Builds one label per period of DayTimePeriodRangeLength hours. For example, a length of 6
	/// gives 24/6 = 4 entries, covering hours 0-5, 6-11, 12-17 and 18-23, each formatted by
	/// GetFormattedHour.
	/// </summary>
	private void InitDayTimeSelector()
	{
		int periodLen = CXDateTime.DayTimePeriodRangeLength;
		int periodNo = 24 / periodLen;

		string[] values = new string[periodNo]; 

		for (int i=0; i< periodNo; i++)
		{
			int stHour = i*periodLen;
			int endHour = (i+1)*periodLen - 1;	
			values[i] = 	CXDateTime.GetFormattedHour(stHour)
						+ " - "
						+ CXDateTime.GetFormattedHour(endHour);
		} 

		m_dayTimeSel.Values = values;
	} 


	/// <summary>
	/// Grid lines and horizontal spacing are zero, with 1 px between rows. Row and column selection
	/// are both on, because the anchor of each selection model together names the selected cell.
	/// </summary>
	private void SetTimeTableLayout()
	{
		m_tblTime.ShowRowHeader                            = false;
		m_tblTime.ShowColumnHeader                         = true;
		m_tblTime.GridLineWidth                            = 0; 
		m_tblTime.HCellSpacing                             = 0; 
		m_tblTime.VCellSpacing                             = 1; 
		m_tblTime.BasicDataView.EnsureBottomMarginGridLine = false;
		m_tblTime.BasicDataView.EnsureRightMarginGridLine  = false;

		m_tblTime.BasicDataView.HotCellBorderEnabled = true;

		m_tblTime.BasicDataView.InitAsQuickEditTable();
		m_tblTime.ColHeaderDataView.GridLineWidth = 0;

		m_tblTime.BasicDataView.ColumnSelectionEnabled     = true;
		m_tblTime.BasicDataView.RowSelectionEnabled        = true;

		// With this off, focusing the table through SelectTable picks no time, so CurrentTime
		// stays as it was.
		m_tblTime.BasicDataView.SelectFirstCellOnFocus     = false;

		m_tblTime.ResizeMode  = ColResizeMode.ResizeOthersOff; 

		// These three handlers are removed again in L_Dispose.
		m_tblTime.BasicDataView.Leave += new EventHandler(OnLeave_table); 
		m_tblTime.BasicDataView.L_CellSelChangedEvent += new CXCellSelectionChangedEventHandler(OnCellSelChangedEvent_timeTbl); 
		m_tblTime.BasicDataView.L_KeyDownEvent += new CXKeyDownEventHandler(OnKeyDownEvent_timeTbl); 
	} 


	/// <summary>
	/// One header renderer, one cell renderer and one editor are shared by all columns, and column
	/// 0 gets no editor. A double-click on any cell passes through the shared renderer and raises
	/// AcceptActionEvent.
	/// </summary>
	private CXSimpleTableColsModel GetTimeTableColsModel()
	{
		CXTimeTblHdrRenderer	HdrCellRenderer = new CXTimeTblHdrRenderer(typeof(string));

		CXTimeTblCellRenderer	CellRenderer    = new CXTimeTblCellRenderer(typeof(System.DateTime));
		CellRenderer.ForeColor                  = CXUITheme.Colors.WinTextNormal;
		CellRenderer.L_DblClickEvent += new EventHandler(L_DblClickEvent_CRend);

		CXImmediateEditor	cellEditor      = new CXImmediateEditor(typeof(System.DateTime));
		CXSimpleTableColsModel	colsModel       = new CXSimpleTableColsModel();

		for (int i=0; i< m_tblTimeModel.ColumnCount; i++)
		{
			CXTableColumn	col   = new CXTableColumn(i);
			col.HeaderCellRenderer = HdrCellRenderer;
			col.CellRenderer       = CellRenderer;
			if (i > 0) col.CellEditor = cellEditor; 

			colsModel.addColumn(col); 
		} 

		return colsModel;
	} 

  // Properties and Events:
  // ======================
	public Color DayTimeSelBackColor
	{
		get
		{
			return m_dayTimeSel.BackColor;
		} 
		set
		{
			m_dayTimeSel.BackColor = value;
		} 
	} 


	/// <summary>
	/// Size the control needs to show the selector and the full table, set by CalcPrefSize.
	/// </summary>
	public Size L_PreferredSize {get {return m_prefSize;}}


	/// <summary>
	/// Null when the selected cell is outside the time columns or nothing is selected.
	/// </summary>
	public object		CurrentTime			{get {return GetGenSelectedTime();}}
	public event EventHandler TimeChangedEvent
	{
		add    {m_timeChanged += value;}
		remove {m_timeChanged -= value;}
	}

	public event EventHandler AcceptActionEvent
	{
		add    {m_acceptAction += value;}
		remove {m_acceptAction -= value;}
	}

  // Operations:
  // ===========
	public void	SelectTable()
	{
		// Gives keyboard focus to the table's data view.
		m_tblTime.BasicDataView.Select();
	} 


	/// <summary>
	/// Returns false and clears the selection when the time has no cell in the table. The period
	/// still switches.
	/// </summary>
	public bool	SetTime(DateTime aTime)
	{
		return InnerSetTime(aTime);
	} 

	public void	DeselectTime()
	{
		// The selection is cleared only when a time cell is selected, but the hot cell is always
		// unset.
		if (CurrentTime != null)
			m_tblTime.BasicDataView.ClearSelection();

		m_tblTime.BasicDataView.UnsetHotCell();
	} 

// Internal operations:
// ====================
	private object	GetGenSelectedTime()
	{
		object genTime = null;

		// The anchors of the row and column selection models give the cell. Negative anchors fail
		// the range check, and column 0 is excluded by colIndex > 0.
		int rowIndex = m_tblTime.BasicDataView.RowSelectionModel.AnchIndex;
		int colIndex = m_tblTime.BasicDataView.ColSelectionModel.AnchIndex;

		if (   rowIndex >= 0 && rowIndex < m_tblTimeModel.RowCount 
			&& colIndex > 0  && colIndex < m_tblTimeModel.ColumnCount
	    )
		{
			genTime = m_tblTimeModel.GetGenTime(rowIndex, colIndex);
		} 

		return genTime;
	} 


	private bool	InnerSetTime(DateTime aTime)
	{
		// For example, a period length of 6 with 14:30 gives 14/6 = 2, the third period. The
		// selector moves first, so GetPosition looks the time up in the model's current period.
		int periodIndex = aTime.Hour / CXDateTime.DayTimePeriodRangeLength;
		m_dayTimeSel.ValueIndex = periodIndex;
		Point pos = m_tblTimeModel.GetPosition(aTime);

		// An empty Point (X and Y both 0) means the model found no cell for the time. Otherwise X
		// is the column and Y the row.
		if (pos.IsEmpty)
		{
			DeselectTime();
			return false;
		} 

		m_tblTime.BasicDataView.ChangeSelectionWithHotCellSync(
			                                 pos.Y                          // row index  
							 ,                pos.X                          // col index 
							 ,                false                          // extend selection
							 ,                false                          // toggle selection
							 ,                CXSelectionActor.Other         // actor type
							 ); 
		return true;
	} 

 
	/// <summary>
	/// Minute columns get max(width of "00", MinAbbr) + 2, and the column just before them gets
	/// max("00", HourAbbr) + 4. In 12-hour mode, an extra column for the AM/PM designator, at the
	/// start or end, gets the wider designator + 2. For example, in 24-hour mode stCol is 1, so
	/// column 0 gets the hour width. With the designator at the start, stCol is 2: column 1 gets
	/// the hour width and column 0 the designator width.
	/// </summary>
	private void	CalcColWidths()
	{
		// Disposed along with strFormat at the end of the method.
		Graphics g			   = this.CreateGraphics();
		StringFormat strFormat = new StringFormat(); 
		SizeF       hourSize   = g.MeasureString("00", this.Font, 1000, strFormat);
		string	    hourAbbr   = "";
		string      minAbbr    = "";

		CXTimeTblHdrRenderer hRend = m_tblTime.ColumnsModel[0].HeaderCellRenderer as CXTimeTblHdrRenderer;

		if (hRend != null)
		{
			hourAbbr = hRend.HourAbbr;
			minAbbr = hRend.MinAbbr;
		} 

		SizeF       minSize    = g.MeasureString(minAbbr, this.Font, 1000, strFormat);

		float contentWidth     = System.Math.Max(hourSize.Width, minSize.Width);
		// For example, a measured width of 14.3 rounds up to 15, giving 17.
		int StdColWidth    = (int) System.Math.Ceiling(contentWidth) + 2;
		int stCol = 1;
		int endCol = m_tblTimeModel.ColumnCount-1;

		if (CXDateTime.IsIn12HourMode)
		{
			if (CXDateTime.AmPmDesignatorAtStart)
				stCol += 1;
			else
				endCol -= 1;
		} 

		for (int i=stCol; i <= endCol; i++)
			m_tblTime.ColumnsModel[i].FixedWidth = StdColWidth;

		SizeF       colHdrSize   = g.MeasureString(hourAbbr, this.Font, 1000, strFormat);

		contentWidth = System.Math.Max(hourSize.Width, colHdrSize.Width);
		StdColWidth  = (int) System.Math.Ceiling(contentWidth) + 4;

		// stCol-1 is column 0 in 24-hour mode, or column 1 when the AM/PM column leads.
		m_tblTime.ColumnsModel[stCol-1].FixedWidth = StdColWidth;

		if (CXDateTime.IsIn12HourMode)
		{
			float amWidth = g.MeasureString(CXDateTime.AmDesignator, this.Font, 1000, strFormat).Width;
			float pmWidth = g.MeasureString(CXDateTime.PmDesignator, this.Font, 1000, strFormat).Width;
			contentWidth  = System.Math.Max(amWidth, pmWidth);
			StdColWidth   = (int) System.Math.Ceiling(contentWidth) + 2;

			if (CXDateTime.AmPmDesignatorAtStart)
				m_tblTime.ColumnsModel[0].FixedWidth = StdColWidth;
			else
				m_tblTime.ColumnsModel[endCol+1].FixedWidth = StdColWidth;
		} 

		strFormat.Dispose();
		g.Dispose();
	} 


	/// can only be done after <see cref="CalcColWidths()"/>
	private void	CalcPrefSize()
	{
		// For example, a selector of 120x20 and a table of 150x100 give a width of max(120,150)+10
		// = 160 and a height of 20+5+100+10 = 135.
		Size valSelSize = m_dayTimeSel.L_PreferredSize;
		Size tblTimeSize = m_tblTime.FullSize;

		int widthNeeded = System.Math.Max(valSelSize.Width, tblTimeSize.Width )
						  + 2 * CYREZA_BORDERWIDTH;
		int heightNeeded = valSelSize.Height + CYREZA_SPACING + tblTimeSize.Height
						  + 2 * CYREZA_BORDERWIDTH;

		m_prefSize  = new Size(widthNeeded, heightNeeded);
	} 


	/// <summary>
	/// The selector spans the client width minus both borders. If that is wider than the table's
	/// full size, the table keeps its full size and is centered. Otherwise it takes the narrower
	/// width at the left border.
	/// </summary>
	private void	CalcLayout()
	{
		// Value Selector:
		Size valSelSize = new Size(
			                       ClientRectangle.Width - 2 * CYREZA_BORDERWIDTH      // width
			      ,                m_dayTimeSel.L_PreferredSize.Height            // height
			      );
		m_dayTimeSel.Size = valSelSize;

		// Table:
		Size tblTimeSize = new Size(
			                       valSelSize.Width                                 // width
			      ,                m_tblTime.FullSize.Height                      // height
			      );

		if (tblTimeSize.Width > m_tblTime.FullSize.Width)
		{
			int excess = tblTimeSize.Width - m_tblTime.FullSize.Width;
			// The integer division runs before the cast. For example, an excess of 41 gives 20,
			// then 25 after the border.
			int xPos = (int)System.Math.Ceiling((float)(excess / 2)) + CYREZA_BORDERWIDTH;

			m_tblTime.Left = xPos;
			m_tblTime.Size = m_tblTime.FullSize;
		}
		else
		{
			m_tblTime.Left = CYREZA_BORDERWIDTH;
			m_tblTime.Size = tblTimeSize;
		} 

		// Places the table under the selector, whatever branch set its width.
		m_tblTime.Top = m_dayTimeSel.Bottom + CYREZA_SPACING;
	} 


	/// <summary>
	/// Re-measures columns and the preferred size for the new font. Layout is redone on the next
	/// resize.
	/// </summary>
	protected override void OnFontChanged(EventArgs e)
	{
		base.OnFontChanged (e);

		CalcColWidths();
		CalcPrefSize();
	} 


	protected override void OnResize(System.EventArgs e)
	{
		base.OnResize(e);
		CalcLayout();
	} 

// Event methods:
// ==============
	private void OnValueChanged_dayTimeSel(object sender, System.EventArgs e)
	{
		int colIndex  = m_tblTime.BasicDataView.ColSelectionModel.AnchIndex;
		int rowIndex  = m_tblTime.BasicDataView.RowSelectionModel.AnchIndex;

		int firstHour = m_dayTimeSel.ValueIndex * CXDateTime.DayTimePeriodRangeLength;
		m_tblTimeModel.SetStartHour(firstHour);

		if (colIndex >= 0 && rowIndex >=0)
			m_tblTime.BasicDataView.ChangeSelectionWithHotCellSync(
							  rowIndex                          // row index  
							 ,                colIndex                          // col index 
							 ,                false                          // extend selection
							 ,                false                          // toggle selection
							 ,                CXSelectionActor.Other         // actor type
							 ); 
	} 


	/// <summary>
	/// Clears the hot-cell highlight when the table loses focus. A row or column of -1 means no hot
	/// cell is set.
	/// </summary>
	private void OnLeave_table(Object sender, System.EventArgs e)
	{
		CXTableView tblView = sender as CXTableView;

		if (tblView != null)
		{
			if (   tblView.CurrentHotCellRow != -1
				&& tblView.CurrentHotCellColumn != -1
			   )
				tblView.UnsetHotCell();
		} 
	} 


	/// <summary>
	/// Any selection change is reported as a time change, and listeners read CurrentTime for the
	/// value.
	/// </summary>
	private void OnCellSelChangedEvent_timeTbl(Object sender, CXCellSelectionEventArgs aCSea)
	{
		OnTimeChanged(System.EventArgs.Empty);
	} 


	private void L_DblClickEvent_CRend(Object sender, System.EventArgs e)
	{
		OnAcceptAction(System.EventArgs.Empty);
	} 


	/// <summary>
	/// Only unmodified keys are handled. The time columns run from 1 to the last column, narrowed
	/// by one at the side where a 12-hour designator column sits. For example, in 12-hour mode with
	/// the designator at the end and 6 columns, the range is 1 to 4.
	/// </summary>
	private void OnKeyDownEvent_timeTbl(Object sender, CXKeyEventArgs kea)
	{
		bool processed = false;

		if (!kea.ShiftPressed && !kea.ControlPressed && !kea.AltPressed)
		{
			int minTimeColIndex = 1;
			int maxTimeColIndex = m_tblTimeModel.ColumnCount - 1;

			if (CXDateTime.IsIn12HourMode)
			{
				if (CXDateTime.AmPmDesignatorAtStart)
					minTimeColIndex += 1;
				else
					maxTimeColIndex -= 1;
			} 

			switch (kea.KeyValue)
			{
				case 13:                               // enter
					// fall trough intended !
				case 32:                               // space bar
				{
					int colIndex  = m_tblTime.BasicDataView.ColSelectionModel.AnchIndex;

					// Enter or Space counts only on a time column. Elsewhere the key is left to
					// the table.
					if (colIndex >= minTimeColIndex && colIndex <= maxTimeColIndex)
					{
						OnAcceptAction(System.EventArgs.Empty);
						processed = true;
					} 
					break;
				}

				case 37:                               // left arrow
				{
					// Left on the first time column wraps to the last time column of the previous
					// row. From row 0 it goes to the last row of the previous period. In the first
					// period it moves nothing, but the key is still consumed.
					if (m_tblTime.BasicDataView.ColSelectionModel.AnchIndex == minTimeColIndex)
					{
						int rowIndex = m_tblTime.BasicDataView.RowSelectionModel.AnchIndex;
						if (rowIndex == 0)
						{
							if (m_dayTimeSel.ValueIndex > 0)
							{ 
								m_dayTimeSel.ValueIndex -= 1;
								m_tblTime.BasicDataView.ChangeSelectionWithHotCellSync(
										 m_tblTimeModel.RowCount - 1
							 			,maxTimeColIndex 
										,false 
										,false 
										,CXSelectionActor.Other); 
							} 
						} 
						else
						{
							rowIndex -= 1;
							m_tblTime.BasicDataView.ChangeSelectionWithHotCellSync(
										 rowIndex
							 			,maxTimeColIndex 
										,false 
										,false 
										,CXSelectionActor.Other); 
						} 
						processed= true;
					}
					else if (m_tblTime.BasicDataView.ColSelectionModel.IsEmpty())
					{
						m_tblTime.BasicDataView.ChangeSelectionWithHotCellSync(
										 m_tblTimeModel.RowCount - 1
							 			,maxTimeColIndex 
										,false 
										,false 
										,CXSelectionActor.Other); 
						processed= true;
					} 
					break;
				}

				case 39:                               // right arrow
				{
					// The mirror of Left: it wraps to the first time column of the next row, or of
					// row 0 in the next period.
					if (m_tblTime.BasicDataView.ColSelectionModel.AnchIndex == maxTimeColIndex)
					{
						int rowIndex = m_tblTime.BasicDataView.RowSelectionModel.AnchIndex;
						if (rowIndex == m_tblTimeModel.RowCount - 1)
						{
							if (m_dayTimeSel.ValueIndex < m_dayTimeSel.Values.Length - 1)
							{ 
								m_dayTimeSel.ValueIndex += 1;
								m_tblTime.BasicDataView.ChangeSelectionWithHotCellSync(
										 0
							 			,minTimeColIndex 
										,false 
										,false 
										,CXSelectionActor.Other); 
							} 
						} 
						else
						{
							rowIndex += 1;
							m_tblTime.BasicDataView.ChangeSelectionWithHotCellSync(
										 rowIndex
							 			,minTimeColIndex 
										,false 
										,false 
										,CXSelectionActor.Other); 
						} 
						processed= true;
					}
					else if (m_tblTime.BasicDataView.ColSelectionModel.IsEmpty())
					{
						m_tblTime.BasicDataView.ChangeSelectionWithHotCellSync(
										 0
							 			,minTimeColIndex 
										,false 
										,false 
										,CXSelectionActor.Other); 
						processed= true;
					} 
					break;
				}

				case 38:                               // up arrow
					// Up from the top row goes to the previous period's last row, in the same
					// column. Any other Up is left to the table's own navigation.
					if (m_tblTime.BasicDataView.RowSelectionModel.AnchIndex == 0)
					{
						if (m_dayTimeSel.ValueIndex > 0)
						{ 
							int colIndex = m_tblTime.BasicDataView.ColSelectionModel.AnchIndex;
							m_dayTimeSel.ValueIndex -= 1;
							m_tblTime.BasicDataView.ChangeSelectionWithHotCellSync(
										 m_tblTimeModel.RowCount - 1
							 			,colIndex 
										,false 
										,false 
										,CXSelectionActor.Other); 
						} 
						processed = true;
					}
					else if (m_tblTime.BasicDataView.RowSelectionModel.IsEmpty())
					{
						m_tblTime.BasicDataView.ChangeSelectionWithHotCellSync(
										 m_tblTimeModel.RowCount - 1
							 			,maxTimeColIndex 
										,false 
										,false 
										,CXSelectionActor.Other); 
						processed= true;
					} 
					break;

				case 40:                               // down arrow
					// Down from the bottom row goes to the next period's first row, in the same
					// column.
					if (m_tblTime.BasicDataView.RowSelectionModel.AnchIndex == m_tblTimeModel.RowCount - 1)
					{
						if (m_dayTimeSel.ValueIndex < m_dayTimeSel.Values.Length - 1)
						{ 
							int colIndex = m_tblTime.BasicDataView.ColSelectionModel.AnchIndex;
							m_dayTimeSel.ValueIndex += 1;
							m_tblTime.BasicDataView.ChangeSelectionWithHotCellSync(
										 0
							 			,colIndex 
										,false 
										,false 
										,CXSelectionActor.Other); 
						} 
						processed = true;
					}
					else if (m_tblTime.BasicDataView.RowSelectionModel.IsEmpty())
					{
						m_tblTime.BasicDataView.ChangeSelectionWithHotCellSync(
										 0
							 			,minTimeColIndex 
										,false 
										,false 
										,CXSelectionActor.Other); 
						processed= true;
					} 
					break;

				case 34:                       // page down
					// The page keys switch period but keep the cell position. They are marked
					// handled even at the first or last period.
					if (m_dayTimeSel.ValueIndex < m_dayTimeSel.Values.Length - 1)
					{ 
						int colIndex = m_tblTime.BasicDataView.ColSelectionModel.AnchIndex;
						int rowIndex = m_tblTime.BasicDataView.RowSelectionModel.AnchIndex;

						m_dayTimeSel.ValueIndex += 1;
						m_tblTime.BasicDataView.ChangeSelectionWithHotCellSync(
									 rowIndex
						 			,colIndex 
									,false 
									,false 
									,CXSelectionActor.Other); 
					} 
					processed = true;
					break;

				case 33:                       // page up
					if (m_dayTimeSel.ValueIndex > 0)
					{ 
						int colIndex = m_tblTime.BasicDataView.ColSelectionModel.AnchIndex;
						int rowIndex = m_tblTime.BasicDataView.RowSelectionModel.AnchIndex;

						m_dayTimeSel.ValueIndex -= 1;
						m_tblTime.BasicDataView.ChangeSelectionWithHotCellSync(
									 rowIndex
						 			,colIndex 
									,false 
									,false 
									,CXSelectionActor.Other); 
					} 
					processed = true;
					break;

				case 36:                       // home
					// Home and End reach the first or last time cell of the current period only.
					m_tblTime.BasicDataView.ChangeSelectionWithHotCellSync(
								 0
								,minTimeColIndex 
								,false 
								,false 
								,CXSelectionActor.Other); 
					processed = true;
					break;

				case 35:                       // end
					m_tblTime.BasicDataView.ChangeSelectionWithHotCellSync(
								 m_tblTimeModel.RowCount - 1
								,maxTimeColIndex 
								,false 
								,false 
								,CXSelectionActor.Other); 
					processed = true;
					break;

			} 

			// With a modifier pressed, Handled is left untouched, and unprocessed keys fall
			// through to the table.
			kea.Handled = processed;
		} 
	} 


    private void OnColorsChangedEvent_Theme(object sender, System.EventArgs e)
    {
		SetUIColors();
		// Repaints the child controls too, since their colors changed.
		Invalidate(true);
	} 


	private void OnTimeChanged(System.EventArgs e)
	{
		// No listener means nothing is raised.
		if(m_timeChanged != null)
			m_timeChanged(this, e);
	} 


	private void OnAcceptAction(EventArgs e)
	{
		// Raised by a double-click, Enter or Space on a time column.
		if (m_acceptAction != null)
			m_acceptAction(this, e);
	} 
} 
} 
