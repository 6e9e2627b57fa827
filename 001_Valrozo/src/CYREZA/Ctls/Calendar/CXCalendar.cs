using System;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using System.Threading;

using Valrozo.CYREZA.Ctls.Table;
using Valrozo.CYREZA.Ctls.Table.UI;
using Valrozo.CYREZA.Ctls.Table.UI.Editor;
using Valrozo.CYREZA.Ctls.Table.Model;

using Valrozo.CYREZA.Utils;
using Valrozo.CYREZA.Theme;

namespace Valrozo.CYREZA.Ctls.Calendar
{
	/// <summary>
	/// Summary description for CXCalendar.
	/// </summary>
	public class CXCalendar : Control
	{
		// Member fields
		private static int STN_SPACING = 5;


		// Event fields
		private event EventHandler monthChanged;

		/// <summary>
		/// Raised on every cell selection change of the table, including programmatic ones.
		/// </summary>
		private event EventHandler dayChanged;

		/// <summary>
		/// Raised when keyboard navigation leaves the displayed grid; handlers report acceptance
		/// through KeyHandled.
		/// </summary>
		private event CXDateOutOfRangeEventHandler dateOutOfRange;

		/// <summary>
		/// Raised on double click of a day cell and on Enter or Space over a day column.
		/// </summary>
		private event EventHandler acceptAction;


		// Events delegates
		public event EventHandler MonthChangedEvent
		{
			add {
				monthChanged += value;
			}

			remove {
				monthChanged -= value;
			}
		}
		
		public event EventHandler DayChangedEvent
		{
			add {
				dayChanged += value;
			}

			remove {
				dayChanged -= value;
			}
		}

		public event CXDateOutOfRangeEventHandler CXDateOutOfRangeEvent
		{
			add {
				dateOutOfRange += value;
			}

			remove {
				dateOutOfRange -= value;
			}
		}

		public event EventHandler AcceptActionEvent
		{
			add {
				acceptAction += value;
			}

			remove {
				acceptAction -= value;
			}
		}
		

		#region Windows Form Editor generated code & IDisposable member
		
		private bool m_disposed = false;
		private System.ComponentModel.Container components = null;

		public CXCalendar()
		{
			components = new System.ComponentModel.Container();

			this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.Selectable, false);

			L_Init();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		protected bool L_Disposed
		{
			get { return m_disposed; }
		}

		/// <summary>
		/// Unhooks every handler attached in L_Init and SetCalTableLayout, including the theme's
		/// static event, which otherwise keeps this control reachable.
		/// </summary>
		public virtual void L_Dispose()
		{
			if (!L_Disposed) {
				CXUITheme.SInst.ColorsChangedEvent -= new EventHandler(this.OnColorsChangedEvent_Theme);

				m_monthSel.MonthChangedEvent -= new EventHandler(this.OnMonthChanged_monthSel);

				m_tblCal.BasicDataView.Leave -= new EventHandler(OnLeave_table);
				m_tblCal.BasicDataView.L_CellSelChangedEvent -= new CXCellSelectionChangedEventHandler(OnCellSelChangedEvent_calTbl);
				m_tblCal.BasicDataView.L_KeyDownEvent -= new CXKeyDownEventHandler(OnKeyDownEvent_calTbl);

				// The same renderer instance was subscribed once, so unhooking through both slots
				// removes only what was added.
				CXCalTblCellRenderer cCellR = m_tblCal.ColumnsModel[0].CellRenderer as CXCalTblCellRenderer;
				if (cCellR != null)
					cCellR.CXDblClickEvent -= new EventHandler(this.L_DblClickEvent_CRend); 
				cCellR = m_tblCal.ColumnsModel[0].DisplayCellRenderer as CXCalTblCellRenderer;
				if (cCellR != null)
					cCellR.CXDblClickEvent -= new EventHandler(this.L_DblClickEvent_CRend); 
		
				// The columns model is taken before the table is disposed and set to null, then
				// disposed afterwards.
				ICXTableColsModel colMdl = m_tblCal.ColumnsModel;
				m_tblCal.TableModel = null;
				m_tblCal.L_Dispose();
				m_tblCal = null;
				colMdl.L_Dispose();

				m_tblCalModel.L_Dispose();
				m_tblCalModel = null;

				m_monthSel.L_Dispose();

				// After this the table and model fields are null, so members that use them must
				// not run.
				m_disposed = true;
			}
		}

		#endregion


		#region Internal members

		// Internal Objects
		private CXMonthSelector m_monthSel;
		private CXTable m_tblCal;
		private CXCalTblModel m_tblCalModel;


		// Internal fields
		private Size m_prefSize;


		/// <summary>
		/// Layout is suspended while the child controls are created and added, then sizes are
		/// computed once afterwards.
		/// </summary>
		private void L_Init()
		{
			SuspendLayout();

			m_monthSel = new CXMonthSelector();
			m_tblCalModel = new CXCalTblModel();
			m_tblCal = new CXTable();

			m_monthSel.Location = new Point(0, 0);
			m_monthSel.MonthChangedEvent += new EventHandler(OnMonthChanged_monthSel);

			// Has to be in this order for initializations
			SetCalTableLayout();
			// The layout and columns model must exist before the table model is attached, which is
			// why the order is fixed.
			m_tblCal.ColumnsModel = GetCalTableColsModel();
			// Column auto-sync is off so the fixed eight-column model is not rebuilt from the
			// table model.
			m_tblCal.BasicDataView.HasAutoSyncColModel = false;
			m_tblCal.TableModel = m_tblCalModel;

			// Initial Position for left member
			m_tblCal.Left = 0;

			Controls.AddRange(new Control[]{m_monthSel, m_tblCal});

			ResumeLayout();

			// Column widths need the font and the columns model; preferred size needs the widths;
			// layout needs the preferred size.
			CalcColWidths();
			CalcPrefSize();
			CalcLayout();

			SetUIColors();

			// Removed again in L_Dispose.
			CXUITheme.SInst.ColorsChangedEvent += new EventHandler(this.OnColorsChangedEvent_Theme); 
		}


		/// <summary>
		/// Needs to be called to apply a global CXUITheme.
		/// </summary>
		private void SetUIColors()
		{
			BackColor = CXUITheme.Colors.ToolWindow.Value;
			ForeColor = CXUITheme.Colors.ToolWindowText.Value;

			if (m_monthSel != null) {
				m_monthSel.BackColor = CXUITheme.Colors.Control.Value;
				m_monthSel.ForeColor = CXUITheme.Colors.ControlText.Value;
			}
			if (m_tblCal != null) {
				m_tblCal.TableBackColor = BackColor;
				m_tblCal.TableCellBackColor = BackColor;
				m_tblCal.HeaderCellBackColor = BackColor;
				m_tblCal.HeaderGridColor = BackColor;

				m_tblCal.TableForeColor = ForeColor;
				m_tblCal.HeaderForeColor = ForeColor;

				if (m_tblCal.BasicDataView != null) {
					m_tblCal.BasicDataView.CellSelectedBackground = CXUITheme.Colors.Highlight.Value;
					m_tblCal.BasicDataView.CellSelectedForeground = CXUITheme.Colors.HighlightText.Value;
				}
			}
		}


		/// <summary>
		/// Setups the UI aspects of CalTable.
		/// </summary>
		private void SetCalTableLayout()
		{
			m_tblCal.ShowRowHeader = false;
			m_tblCal.ShowColumnHeader = true;
			m_tblCal.GridLineWidth = 0;
			m_tblCal.HCellSpacing = 0;
			m_tblCal.VCellSpacing = 1;

			m_tblCal.BasicDataView.EnsureBottomMarginGridLine = false;
			m_tblCal.BasicDataView.EnsureRightMarginGridLine = false;

			m_tblCal.BasicDataView.HotCellBorderEnabled = true; 
			m_tblCal.BasicDataView.InitAsQuickEditTable();

			m_tblCal.ColHeaderDataView.GridLineWidth = 0;

			m_tblCal.BasicDataView.ColumnSelectionEnabled = true;
			m_tblCal.BasicDataView.RowSelectionEnabled = true;

			m_tblCal.BasicDataView.SelectFirstCellOnFocus = false;

			m_tblCal.ResizeMode = ColResizeMode.ResizeOthersOff;

			m_tblCal.BasicDataView.Leave += new EventHandler(this.OnLeave_table);
			m_tblCal.BasicDataView.L_CellSelChangedEvent += new CXCellSelectionChangedEventHandler(OnCellSelChangedEvent_calTbl);
			m_tblCal.BasicDataView.L_KeyDownEvent += new CXKeyDownEventHandler(OnKeyDownEvent_calTbl);
		}


		/// <summary>
		/// Gets a CalTable specific ColsModel to satisfy our needs.
		/// </summary>
		/// <returns>The CalTable ColsModel.</returns>
		private CXSimpleTableColsModel GetCalTableColsModel()
		{
			CXCalTblHdrRenderer hCellRenderer =  new CXCalTblHdrRenderer(typeof(string));
			CXCalTblCellRenderer cellRenderer = new CXCalTblCellRenderer(typeof(DateTime), this);
			cellRenderer.CXDblClickEvent += new EventHandler(this.L_DblClickEvent_CRend);
			CXImmediateEditor cellEditor = new CXImmediateEditor(typeof(DateTime));

			CXSimpleTableColsModel tblColsModel = new CXSimpleTableColsModel();
			// Column 0 holds week numbers and has no editor; columns 1 to 7 are weekdays and share
			// one editor.
			for (int i=0; i<8; i++) {   // 8 Columns, 1st for weeks
				CXTableColumn newCol = new CXTableColumn(i);
				newCol.HeaderCellRenderer = hCellRenderer;
				newCol.CellRenderer = cellRenderer;
				if (i>0)
					newCol.CellEditor = cellEditor;
				tblColsModel.addColumn(newCol);
			}

			return tblColsModel;
		}


		// Internal Properties

		public Color MonthSelBackColor
		{
			get {
				return m_monthSel.BackColor;
			}
			set {
				m_monthSel.BackColor = value;
			}
		}

		public DayVisibility DayVisibilityState
		{
			get {
				return m_tblCalModel.DayVisibilityState;
			}
			// The selected day is reapplied because changing visibility can rebuild the grid and
			// lose the selection; a day of 0 means nothing was selected.
			set {
				int oldDay = this.Day;
				m_tblCalModel.DayVisibilityState = value;
				if (oldDay > 0)
					this.SetDay(oldDay);
			}
		}

		/// <summary>
		/// The preferred size of this control.
		/// </summary>
		public Size L_PreferredSize
		{
			get {
				return m_prefSize;
			}
		}

		/// <summary>
		/// Integer containing year displayed
		/// </summary>
		public int Year
		{
			get {
				return m_monthSel.Year;
			}
		}
		
		/// <summary>
		/// Integer containing the month displayed
		/// </summary>
		public int Month
		{
			get {
				return m_monthSel.Month;
			}
		}

		/// <summary>
		/// The selected day in current month, or 0 when no day was selected.
		/// </summary>
		public int Day
		{
			// Returns 0 when SelectedDate is not a DateTime, such as when nothing is selected.
			get {
				int day = 0; 
				object obj = this.SelectedDate;
				if (obj is DateTime)
					day = ((DateTime)obj).Day;
				return day;
			}
		}

		/// <summary>
		/// The selected DateTime or null.
		/// </summary>
		public object SelectedDate 
		{
			get { 
				object date = null;
				// Column 0 is excluded because it holds week numbers, not dates.
				int row = m_tblCal.BasicDataView.RowSelectionModel.AnchIndex;
				int col = m_tblCal.BasicDataView.ColSelectionModel.AnchIndex;
				if (row >= 0 && row < m_tblCalModel.RowCount
					&& col > 0 && col < m_tblCalModel.ColumnCount)
				{
					date = m_tblCalModel.l_getValue(row, col);
				}
				return date; 
			}
		}

		/// <summary>
		/// The selected DateTime (incl. days that don't belong to the current month) or null.
		/// </summary>
		public object GenSelectedDate
		{
			// Unlike SelectedDate, this also yields dates of leading or trailing days from
			// neighbouring months shown in the grid.
			get {
				object date = null;
				int row = m_tblCal.BasicDataView.RowSelectionModel.AnchIndex;
				int col = m_tblCal.BasicDataView.ColSelectionModel.AnchIndex;
				if (row >= 0 && row < m_tblCalModel.RowCount
					&& col > 0 && col < m_tblCalModel.ColumnCount)
				{
					date = m_tblCalModel.GetGenDate(row, col);
				}
				return date;
			}
		}

		#endregion


		#region Internal Methods

		// Internal Methods
		public void SetMonth(int aMonth, int aYear)
		{
			m_monthSel.SetMonth(aMonth, aYear);
		}

		/// <summary>
		/// Selects the specified day in the current month.
		/// </summary>
		/// <param name="aDay">Day to be selected (1..last day of month)</param>
		/// <returns>True on succes, false on failure.</returns>
		public bool SetDay(int aDay) 
		{
			// Values above the month length are clamped: day 31 in a 30-day month selects day 30;
			// values of 0 or below fail.
			int daysInMonth = DateTime.DaysInMonth(Year, Month);
			int idx = Math.Min(aDay, daysInMonth);
			if (idx > 0)
				return this.InnerSetDay(idx);
			else
				return false;
		}

		/// <summary>
		/// Deselects the selected day (if any).
		/// </summary>
		public void DeselectDay()
		{
			// Only perform if there is selection.
			if (this.GenSelectedDate != null) {
				m_tblCal.BasicDataView.ClearSelection();
			}
		}

		public void SetNextMonth() 
		{
			m_monthSel.SetNextMonth();
		}

		public void SetPreviousMonth() 
		{
			m_monthSel.SetPreviousMonth();
		}

		/// <summary>
		/// Select the dataview of the calendar table.
		/// </summary>
		public void SelectTable()
		{
			m_tblCal.BasicDataView.Select();
		}

		/// <summary>
		/// Calculates the minimum width Header column and 
		/// the minimum width for the weekday columns.
		/// </summary>
		private void CalcColWidths()
		{
			// Cheap way to gain a Graphics
			Graphics g = this.CreateGraphics();

			// Get the CellFormatting
			StringFormat sFmt = new StringFormat();
			
			// Calc first column width (for the week numbers)
			// Week numbers are from 00 to 53
			SizeF sz1 = g.MeasureString("00", this.Font, 1000, sFmt);
			// The week column is as wide as the wider of "00" and the localized week abbreviation,
			// plus 2 pixels.
			string hStr = CXResMan.RTM.GetString("ctlCalCWeekAbbr");
			SizeF hsz = g.MeasureString(hStr, this.Font, 1000, sFmt);
			m_tblCal.ColumnsModel[0].FixedWidth = 
				(int)Math.Max(Math.Ceiling(sz1.Width), Math.Ceiling(hsz.Width)) + 2;

			// Calc day width (for all the other columns)
			SizeF sz2 = new SizeF(sz1.Width, sz1.Height);
			// Each day column is as wide as the widest abbreviated day name, but never narrower
			// than "00".
			foreach (string s in CXDateTime.AbbrDayNames) {
				SizeF s2 = g.MeasureString(s, this.Font, 1000, sFmt);
				sz2.Width = Math.Max(sz2.Width, s2.Width);
			}
			int dWidth = (int)Math.Ceiling(sz2.Width);
			for (int i=1; i<=7; i++) {
				m_tblCal.ColumnsModel[i].FixedWidth = dWidth;
			}
		
			sFmt.Dispose();
			g.Dispose();
		}
		
		/// <summary>
		/// Needs to be called whenever the m_calTable changes its pref.size.
		/// </summary>
		private void CalcPrefSize()
		{
			Size sMSel = m_monthSel.L_PreferredSize;
			Size sTblCal = m_tblCal.FullSize;

			int width = Math.Max(sMSel.Width, sTblCal.Width);
			// Example: a 20-pixel selector, 5 spacing and a 120-pixel table give a preferred
			// height of 145.
			int height = sMSel.Height + STN_SPACING + sTblCal.Height;

			m_prefSize = new Size(width, height);
		}

		private void CalcLayout()
		{
			Size mSize = new Size(ClientRectangle.Width, m_monthSel.L_PreferredSize.Height);			
			m_monthSel.Size = mSize;

			Size tSize = new Size(
					Math.Min(m_tblCal.FullSize.Width, ClientRectangle.Width),
					m_tblCal.FullSize.Height);

			// Center table
			if (ClientRectangle.Width > m_tblCal.FullSize.Width) {
				// Center, figure out the left
				int xExtra = ClientRectangle.Width - m_tblCal.FullSize.Width;
				// Integer division happens before Ceiling, so an odd surplus rounds down: 11 extra
				// pixels give an offset of 5.
				int offset = (int)Math.Ceiling((double)(xExtra / 2));
				m_tblCal.Left = offset;
				m_tblCal.Size = tSize;
			}
			else {
				// Align to left
				m_tblCal.Left = 0;
				// When the table does not fit, it takes the full client width at the left edge.
				tSize.Width = mSize.Width;
				m_tblCal.Size = tSize;
			}

			// Now align just under m_monthSel
			m_tblCal.Top = m_monthSel.Bottom + STN_SPACING;
		}


		private bool InnerSetDay(int aDay)
		{
			// An empty point means the day is not in the grid, so nothing is selected.
			Point p = m_tblCalModel.GetPosition(aDay);
			if (p.IsEmpty) {
				// No day found
				return false;
			}
			else {
				m_tblCal.BasicDataView.ChangeSelectionWithHotCellSync(p.Y, p.X, false, false, CXSelectionActor.Other);
				return true;
			}
		}


		private bool InnerSetDate(DateTime aDate) 
		{	
			Point p = m_tblCalModel.GetPosition(aDate);
			if (p.IsEmpty) {
				// No day found
				return false;
			}
			else {
				m_tblCal.BasicDataView.ChangeSelectionWithHotCellSync(p.Y, p.X, false, false, CXSelectionActor.Other);
				return true;
			}
		}


		private bool SetFirstDayOfMonth()
		{
			// The date is built in the Gregorian calendar, in which Year, Month and
			// DaysInMonth are treated.
			System.Globalization.Calendar cal = new GregorianCalendar();
			DateTime dt = new DateTime(this.Year, this.Month, 1, cal);
			return InnerSetDate(dt);
		}


		private bool SetLastDayOfMonth()
		{
			int daysInMonth = DateTime.DaysInMonth(this.Year, this.Month);
			System.Globalization.Calendar cal = new GregorianCalendar();
			DateTime dt = new DateTime(this.Year, this.Month, daysInMonth, cal);
			return InnerSetDate(dt);
		}

		#endregion


		#region Event handling members

		// Overidden event handling members

		protected override void OnFontChanged(EventArgs e)
		{
			// Clean up our private CellRenderers
			CXCalTblHdrRenderer hCR = m_tblCal.ColumnsModel[0].HeaderCellRenderer as CXCalTblHdrRenderer;
			if (hCR != null)
				hCR.L_Font = null;
			
			// Widths are recomputed after the base call so measuring uses the new Font.
			base.OnFontChanged(e);
			CalcColWidths();
			CalcPrefSize();
		}


		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			CalcLayout();
		}

		
		private void OnMonthChanged_monthSel(object sender, EventArgs e)
		{
			// The table model follows the selector; clients are notified only afterwards.
			m_tblCalModel.SetMonth(m_monthSel.Month, m_monthSel.Year);

			OnMonthChanged(EventArgs.Empty);
		}

		private void OnLeave_table(Object sender, EventArgs e)
		{
			// Remove HotCell on leave
			CXTableView tv = sender as CXTableView;
			if (tv != null) {
				if (tv.CurrentHotCellRow != -1 && tv.CurrentHotCellColumn != -1)
					tv.UnsetHotCell();
			}
		}

		private void OnCellSelChangedEvent_calTbl(Object sender, CXCellSelectionEventArgs aCSea)
		{
			// Generate our DateChanged event
			OnDayChanged(EventArgs.Empty);
		}


		private void L_DblClickEvent_CRend(Object sender, EventArgs e)
		{
			OnAcceptAction(EventArgs.Empty);
		}


		private void OnKeyDownEvent_calTbl(Object sender, CXKeyEventArgs kea)
		{
			// Relevant keys: Arrows, PgUp, PgDn, Enter, Space

			bool handled = false;
			// Bale out any modified keys
			if (!kea.ShiftPressed && !kea.ControlPressed && !kea.AltPressed) {

				switch (kea.KeyValue) {
					// Accept Action
					case 13:    // Enter
					case 32:    // Space
						int caCol = m_tblCal.BasicDataView.ColSelectionModel.AnchIndex;
						// Accept applies only when a weekday column is anchored, not the week
						// column or no selection.
						if (caCol > 0 && caCol < 8) {
							OnAcceptAction(EventArgs.Empty);
							handled = true;
						}
						break;
					// Navigate
					case 37:    // Left
						// At the first weekday column, Left moves to the previous day; if that
						// date is not in the grid, clients may handle it through DateOutOfRange.
						// Within the row the table handles the key itself.
						if (m_tblCal.BasicDataView.ColSelectionModel.AnchIndex == 1) {
							object prdate = this.GenSelectedDate;
							if (prdate != null && prdate is DateTime) {
								DateTime prDateTime = (DateTime)prdate;
								prDateTime = prDateTime.AddDays(-1);
								handled = InnerSetDate(prDateTime);
								if (!handled)
									handled = FireDateOutOfRangeEvent(prDateTime);
							}
						}
						else if (m_tblCal.BasicDataView.ColSelectionModel.IsEmpty()) {
							handled = SetLastDayOfMonth();
						}
						break;
					case 39:    // Right
						if (m_tblCal.BasicDataView.ColSelectionModel.AnchIndex == 7) {
							object dfdate = this.GenSelectedDate;
							if (dfdate != null && dfdate is DateTime) {
								DateTime dfDateTime = (DateTime)dfdate;
								dfDateTime = dfDateTime.AddDays(1);
								handled = InnerSetDate(dfDateTime);
								if (!handled)
									handled = FireDateOutOfRangeEvent(dfDateTime);
							}
						}
						else if (m_tblCal.BasicDataView.ColSelectionModel.IsEmpty()) {
							handled = SetFirstDayOfMonth();
						}
						break;
					case 38:    // Up
						// Up and Down only need help at the top and bottom rows; moving a week out
						// of the grid is always left to DateOutOfRange clients.
						if (m_tblCal.BasicDataView.RowSelectionModel.AnchIndex == 0) {
							object puDate = this.GenSelectedDate;
							if (puDate != null && puDate is DateTime) {
								DateTime puDateTime = (DateTime)puDate;
								puDateTime = puDateTime.AddDays(-7);
								handled = FireDateOutOfRangeEvent(puDateTime);
							}
						}
						else if (m_tblCal.BasicDataView.RowSelectionModel.IsEmpty()) {
							handled = SetLastDayOfMonth();
						}
						break;
					case 40:    // Down
						// Row 5 is the last of six rows.
						if (m_tblCal.BasicDataView.RowSelectionModel.AnchIndex == 5) {
							object pdDate = this.GenSelectedDate;
							if (pdDate != null && pdDate is DateTime) {
								DateTime pdDateTime = (DateTime)pdDate;
								pdDateTime = pdDateTime.AddDays(7);
								handled = FireDateOutOfRangeEvent(pdDateTime);
							}
						}
						else if (m_tblCal.BasicDataView.RowSelectionModel.IsEmpty()) {
							handled = SetFirstDayOfMonth();
						}
						break;
					// Page keys do nothing without a selection; otherwise a date one month away is
					// offered to DateOutOfRange clients.
					case 34:    // PageDown
						// Since we may have an empty selection to begin with
						object naDate = GenSelectedDate;
						if (naDate != null && naDate is DateTime) {
							DateTime naDateTime = (DateTime)naDate;
							naDateTime = naDateTime.AddMonths(1);
							handled = FireDateOutOfRangeEvent(naDateTime);
						}
						break;
					case 33:    // PageUp
						object paDate = GenSelectedDate;
						if (paDate != null && paDate is DateTime) {
							DateTime paDateTime = (DateTime)paDate;
							paDateTime = paDateTime.AddMonths(-1);
							handled = FireDateOutOfRangeEvent(paDateTime);
						}
						break;
					case 36:    // Home
						handled = SetFirstDayOfMonth();
						break;
					case 35:    // End
						handled = SetLastDayOfMonth();
						break;
				}
				// Set the handled status
				kea.Handled = handled;
			}
		}


		private void OnColorsChangedEvent_Theme(object sender, EventArgs e)
		{
			this.SetUIColors();
			this.Invalidate(true);
		}

		#endregion


		#region Virtual event invocators

		// Event delegate calls

		private bool FireDateOutOfRangeEvent(DateTime aDateTime)
		{
			CXDateOutOfRangeEventArgs psArgs = new CXDateOutOfRangeEventArgs(aDateTime);
			OnL_DateOutOfRangeEvent(psArgs);
			return psArgs.KeyHandled;
		}


		private void OnMonthChanged(EventArgs e)
		{
			if (this.monthChanged != null)
				this.monthChanged(this, e);
		}


		private void OnDayChanged(EventArgs e)
		{
			if (this.dayChanged != null)
				this.dayChanged(this, e);
		}


		private void OnL_DateOutOfRangeEvent(CXDateOutOfRangeEventArgs e)
		{
			if (this.dateOutOfRange != null)
				this.dateOutOfRange(this, e);
		}

		private void OnAcceptAction(EventArgs e)
		{
			if (this.acceptAction != null)
				this.acceptAction(this, e);
		}
	
		#endregion

	}

	
	/// <summary>
	/// ClassName: CXDateOutOfRangeEventArgs
	/// </summary>
	public class CXDateOutOfRangeEventArgs : EventArgs
	{
		// Member fields
		private DateTime m_date;
		/// <summary>
		/// Starts false; clients set it true to mark the triggering key as handled.
		/// </summary>
		private bool m_keyHandled;

		/// <summary>
		/// Costructor.
		/// </summary>
		/// <param name="aDate">The out-of-range date.</param>
		public CXDateOutOfRangeEventArgs(DateTime aDate)
		{
			m_date = aDate;
			m_keyHandled = false;
		}

		/// <summary>
		/// The over the edge overflow or underflow DateTime.
		/// </summary>
		public DateTime Date
		{
			get { return m_date; }
		}

		/// <summary>
		/// Whether the Key triggering the event was handled by the client(s).
		/// 
		/// Because of certain behaviour of the calendar some key presses may
		/// otherwise not have been handled.  Example : Right Arrow
		/// </summary>
		public bool KeyHandled
		{
			set { this.m_keyHandled = value; }
			get { return this.m_keyHandled; }
		}
	}

}
