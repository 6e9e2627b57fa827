using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Globalization;
using System.Threading;


using Valrozo.CYREZA.Utils;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Form;
using Valrozo.CYREZA.Ctls.Calendar;
using Valrozo.CYREZA.Ctls.ToolStrip;



namespace Valrozo.CYREZA.Ctls.TimeEditor
{
    /// <summary>
    /// Clasa reprezentand un control de tip sub-forma folosit pentru sub-ferestrele editoarelor de data, timp, data si timp
    /// </summary>
	public class CXTimeEditor : CXGenSubFormControl {
		#region - Constructori

		/// <summary>
		/// Constructorul clasei
		/// </summary>
		public CXTimeEditor() {
			components = new System.ComponentModel.Container();

			// Double buffering with user paint keeps the toolbar, calendar and time selector from
			// flickering while the clock relabels the value four times a second.
			this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			
			// L_Init subscribes to the theme and CXDateTime singletons, so L_Dispose must run to
			// detach them; Dispose(bool) alone does not.
			L_Init();
		}
		#endregion

		#region - Disposing

		/// <summary>
		/// Eliberarea resurselor sistem
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		/// <summary>
		/// Metoda pentru eliberarea resurselor sistem pentru componenta librariei CRoadX
		/// </summary>
		public override void L_Dispose() {
			// L_Dispose mirrors every subscription made in L_Init; add a matching removal here
			// whenever a handler is added there.
			if (!L_Disposed) {
				// The timer is stopped before its handler is detached so no tick lands on a
				// half-released control.
				m_timClock.Enabled = false;
				m_timClock.Tick -= new EventHandler(OnTick_timClock);

				// calendar control event handler
				m_timeCtl.TimeChangedEvent -= new EventHandler(TimeChanged_timeCtl);
				m_timeCtl.AcceptActionEvent -= new EventHandler(OnAcceptAction_tableCtls);

				// calendar control event handler
				m_calendarCtl.DateChangedEvent -= new EventHandler(DateChanged_calendarCtl);
				m_calendarCtl.AcceptActionEvent -= new EventHandler(OnAcceptAction_tableCtls);

				// toolstrip event handler
				m_tsbtnAccept.Click -= new EventHandler(OnClick_tsbtnAccept);
				m_tsbtnNow.Click -= new EventHandler(OnClick_tsbtnNow);

				// theme changed event handlers
				CXUITheme.SInst.IconStyleChangedEvent -= new EventHandler(OnIconStyleChanged_Theme);
				CXUITheme.SInst.ToolStripStyleChanged -= new EventHandler(OnToolStripStyleChanged_Theme);

				// cx date time event handler
				CXDateTime.SInst.CalEdCalCountChangedEvent -= new EventHandler(OnCalEdCalCountChanged_cxDateTime);

				m_calendarCtl.L_Dispose();
				m_timeCtl.L_Dispose();
				m_timClock.Dispose();
				// The base call comes last because the child controls and the timer are released
				// first.
				base.L_Dispose();
			}
		}

		#region - Windows Form Designer Code
		private void L_Init() {
			m_tsTbMain = new System.Windows.Forms.ToolStrip();
			m_tsbtnNow = new ToolStripButton();
			m_tsbtnAccept = new ToolStripButton();
			m_tssepLbl = new ToolStripSeparator();
			m_tslblDateTime = new ToolStripLabel();

			m_calendarCtl = new CXCalendarPage();
			m_timeCtl = new CXTimeSelector();
			m_timClock = new System.Windows.Forms.Timer();

			// Layout is suspended while the toolbar and child controls are built so sizes are
			// computed once, after ResumeLayout.
			this.SuspendLayout();

			// tool strip buttons
			m_tsbtnNow.Text = CXResMan.RTM.GetString("ctlDateTimeEdCurrTime");
			m_tsbtnNow.DisplayStyle = ToolStripItemDisplayStyle.Image;
			m_tsbtnNow.Click += new EventHandler(OnClick_tsbtnNow);

			m_tsbtnAccept.Text = CXResMan.RTM.GetString("ctlDateTimeEdAccept");
			m_tsbtnAccept.DisplayStyle = ToolStripItemDisplayStyle.Image;
			m_tsbtnAccept.Click += new EventHandler(OnClick_tsbtnAccept);

			InitToolStripImages();

			// time label
			m_tslblDateTime.Padding = new Padding(5, 0, 5, 0);
			m_tslblDateTime.Text = "";

			// tool strip
			m_tsTbMain.Dock = DockStyle.Top;
			m_tsTbMain.GripStyle = ToolStripGripStyle.Hidden;
			m_tsTbMain.ImageScalingSize = CXUITheme.ToolStrips.GetToolbarIconSize(CXToolStripWinType.Editor);
			m_tsTbMain.Renderer = CXUITheme.ToolStrips.GetToolStripRenderer(CXToolStripWinType.Editor);
			m_tsTbMain.Font = this.Font;

			// SetPadding runs before the items are added and before the first size calculation,
			// which reads the toolbar's preferred size.
			SetPadding();

			m_tsTbMain.Items.Add(m_tsbtnNow);
			m_tsTbMain.Items.Add(m_tsbtnAccept);
			m_tsTbMain.Items.Add(m_tssepLbl);
			m_tsTbMain.Items.Add(m_tslblDateTime);

			// special controls
			// calendar
			m_calendarCtl.Left = 0;
			m_calendarCtl.DateChangedEvent += new EventHandler(DateChanged_calendarCtl);
			m_calendarCtl.AcceptActionEvent += new EventHandler(OnAcceptAction_tableCtls);

			// time selector
			m_timeCtl.Left = 0;
			m_timeCtl.TimeChangedEvent += new EventHandler(TimeChanged_timeCtl);
			m_timeCtl.AcceptActionEvent += new EventHandler(OnAcceptAction_tableCtls);

			// this control
			this.Controls.AddRange(new Control[] { m_calendarCtl, m_timeCtl, m_tsTbMain });
			
			SetUIColors();

			this.ResumeLayout();

			// Item padding is applied after ResumeLayout because it depends on the image scaling
			// size set above.
			SetItemPadding();

			// SetEditMode sizes and places the children, so it must follow the toolbar setup and
			// SetItemPadding.
			m_ctlSetInternal = false;
			SetEditMode(TimeEditMode.DateTime);

			m_timClock.Enabled = false;
			// 250 ms gives four label refreshes per second, so the shown seconds lag the wall
			// clock by at most a quarter second.
			m_timClock.Interval = 250;
			m_timClock.Tick += new EventHandler(OnTick_timClock);

			CXUITheme.SInst.IconStyleChangedEvent += new EventHandler(OnIconStyleChanged_Theme);
			CXUITheme.SInst.ToolStripStyleChanged += new EventHandler(OnToolStripStyleChanged_Theme);

			CXDateTime.SInst.CalEdCalCountChangedEvent += new EventHandler(OnCalEdCalCountChanged_cxDateTime);
		}

		private void InitToolStripImages() {
			m_tsbtnNow.Image = CXSystemDesign.GetToolStripImage("imIcoClock#it#", CXTSType.Toolbar, CXToolStripWinType.Editor);
			m_tsbtnAccept.Image = CXSystemDesign.GetToolStripImage("imIcoArrowUp#it#", CXTSType.Toolbar, CXToolStripWinType.Editor);
		}
		#endregion

		#region - Proprietati UI

		/// <summary>
		/// Dimensiunea ferestrei sub-formei
		/// </summary>
		public override Size L_PreferredSize {
			get { return m_prefSize; }
		}


		/// <summary>
		/// Metoda pentru actiunile de executate la ascunderea sub-formei
		/// </summary>
		public override void PerformHidingActions() {
			if (m_timClock.Enabled) {
				m_timClock.Enabled = false;
				m_tsbtnNow.Checked = false;
			}
		}

		/// <summary>
		/// Metoda pentru tratarea shortcut-urilor controlului
		/// </summary>
		/// <param name="aKey"></param>
		/// <returns></returns>
		public override Boolean PerformControlKey(Keys aKey) {
			// Only the T key is handled; it toggles the live clock exactly as the "now" button
			// does. The method always returns false.
			if (aKey == Keys.T) {
				OnClick_tsbtnNow(null, EventArgs.Empty);
			}
			return false;
		}

		/// <summary>
		/// Metoda pentru acordarea focusului in momentul afisarii controlului
		/// </summary>
		public override void PerformFocusOnShow() {
			if (m_editMode == TimeEditMode.Time) {
				m_timeCtl.SelectTable();
			} else {
				m_calendarCtl.SelectFirstCalendar();
			}
		}
		
		/// <summary>
		/// Metoda ce configureaza culorile pentru control
		/// </summary>
		internal override void SetUIColors() {
			this.BackColor = CXUITheme.Colors.ToolWindow.Value;
			this.ForeColor = CXUITheme.Colors.ToolWindowText.Value;
		}
		#endregion

		#region - Proprietati specifice controlului
		
		/// <summary>
		/// Proprietate ce defineste modul pentru controlul de editare
		/// </summary>
		public TimeEditMode EditMode {
			get { return m_editMode; }
			set {
				// Setting the same mode again does nothing; OnCalEdCalCountChanged_cxDateTime
				// calls SetEditMode directly to force a recalculation.
				if (m_editMode != value) {
					SetEditMode(value);
				}
			}
		}

		/// <summary>
		/// Proprietate ce contine valoarea actuala a editorului de  data si timp
		/// </summary>
		public DateTime CurrentDateTime {
			get { return m_currentDateTime; }
			set {
				// Any value set from outside stops the live clock first, otherwise the next tick
				// would overwrite it with DateTime.Now.
				if (m_tsbtnNow.Checked) {
					m_timClock.Enabled = false;
					m_tsbtnNow.Checked = false;
				}
				SetDateTime(value);
			}
		}

		/// <summary>
		/// Metoda pentru pornirea cu valoarea actuala date si timp
		/// </summary>
		public void StartWithDateTimeNow() {
			// The button is checked before the clock starts so the Checked state and the timer
			// stay in step.
			m_tsbtnNow.Checked = true;
			SetDateTime(DateTime.Now);
			m_timClock.Enabled = true;
		}
		#endregion

		#region - Metodele interne ale clasei

		/// <summary>
		/// Metoda pentru setarea noului mod al editorului
		/// </summary>
		/// <param name="anEditMode"></param>
		private void SetEditMode(TimeEditMode anEditMode) {
			m_editMode = anEditMode;
			switch (m_editMode) {
				case TimeEditMode.DateTime:
					m_calendarCtl.PreferredCalCount = CXDateTime.DateTimeEditorCalCount;
					m_calendarCtl.Visible = true;
					m_timeCtl.Visible = true;
					break;
				case TimeEditMode.Date:
					m_calendarCtl.PreferredCalCount = CXDateTime.DateEditorCalCount;
					m_calendarCtl.Visible = true;
					m_timeCtl.Visible = false;
					break;
				case TimeEditMode.Time:
					// In Time mode the calendar count is left unchanged because the calendar is
					// hidden.
					m_calendarCtl.Visible = false;
					m_timeCtl.Visible = true;
					break;
			}
			// The preferred size must be calculated before the layout, because CalcLayout reads
			// the children's preferred heights.
			CalcPrefSize();
			CalcLayout();
		}

		/// <summary>
		/// Metoda ce extrage valoarea date si timp din controale
		/// </summary>
		/// <returns></returns>
		private DateTime GetDateTime() {
			System.Globalization.Calendar lCalendar = new GregorianCalendar();
			// The default result is year 1 in the Gregorian calendar; it is returned only
			// if the mode matches no case.
			DateTime lResultDtTm = new DateTime(1, 1, 1, 0, 0, 0, lCalendar);
			object loTime;
			DateTime lTime;
			object loTimeNow;

			switch (m_editMode) {
				case TimeEditMode.DateTime:
					// calendarul contine "00" la sec si milisec. - pastram secundele din m_currentDateTime
					// in masura in care nu se modifica ..
					loTime = m_timeCtl.CurrentTime;
					// A null time means the selector holds no readable value, so the previous time
					// of day, including seconds and milliseconds, is kept.
					if (loTime == null) {
						lResultDtTm = new DateTime(m_calendarCtl.CurrentDate.Year,
							m_calendarCtl.CurrentDate.Month, 
							m_calendarCtl.CurrentDate.Day, 
							m_currentDateTime.Hour,
							m_currentDateTime.Minute, 
							m_currentDateTime.Second, 
							m_currentDateTime.Millisecond,
							lCalendar);
					} else {	// am citit o valoare din control
						lTime = (DateTime)loTime;
						// The selector gives only hour and minute, so seconds are set to 0. For
						// example, a calendar date of 5 March and a selector time of 14:30 give 5
						// March 14:30:00.
						lResultDtTm = new DateTime(m_calendarCtl.CurrentDate.Year,
							m_calendarCtl.CurrentDate.Month,
							m_calendarCtl.CurrentDate.Day,
							lTime.Hour,
							lTime.Minute, 0,
							lCalendar);
					}
					break;
				case TimeEditMode.Date:
					lResultDtTm = m_calendarCtl.CurrentDate;
					break;
				case TimeEditMode.Time:
					loTimeNow = m_timeCtl.CurrentTime;
					if (loTimeNow == null) {
						// When the selector has no value in Time mode, the previous value is kept,
						// date part included.
						lResultDtTm = m_currentDateTime;
					} else {
						lTime = (DateTime)loTimeNow;
						// Time mode stores its value on day 1/1/1 so that only the time of day
						// carries meaning.
						lResultDtTm = new DateTime(1, 1, 1, 
							lTime.Hour, lTime.Minute, 0,
							lCalendar);
					}
					break;
			}
			
			return lResultDtTm;
		}

		/// <summary>
		/// Metoda ce configureaza noua valoare date si timp pentru controale
		/// </summary>
		/// <param name="aDateTime"></param>
		private void SetDateTime(DateTime aDateTime) {
			// This flag makes the change events raised by the children during a programmatic set
			// skip PerformUserCtlInteraction, which would otherwise stop the clock.
			m_ctlSetInternal = true;
			switch (m_editMode) {
				case TimeEditMode.DateTime:
					m_calendarCtl.CurrentDate = aDateTime;
					m_timeCtl.SetTime(aDateTime);
					break;
				case TimeEditMode.Date:
					m_calendarCtl.CurrentDate = aDateTime;
					break;
				case TimeEditMode.Time:
					m_timeCtl.SetTime(aDateTime);
					break;
			}

			// InnerSetDateTime receives the full input value, so seconds that the selector cannot
			// show are still kept in DateTime mode.
			InnerSetDateTime(aDateTime);
			// The flag is not reset if a child setter throws; a later user edit would then be
			// ignored.
			m_ctlSetInternal = false;
		}

		/// <summary>
		/// Metoda ce seteaza noua valoare pentru controalele utilizator pentru editorul de data,timp
		/// </summary>
		/// <param name="aDateTime"></param>
		private void InnerSetDateTime(DateTime aDateTime) {
			System.Globalization.Calendar lCalendar = new GregorianCalendar();
			String fmtStr = null;
			switch (m_editMode) {
				case TimeEditMode.DateTime:
					// precedent am pierdut secundele -> configurez valoarea specificata din aDateTime
					m_currentDateTime = aDateTime;
					fmtStr = "G";	// date time - short + long time
					break;
				case TimeEditMode.Date:
					// precedent am pierdut timpul -> trebuie eliminat momentan ..
					m_currentDateTime = new DateTime(aDateTime.Year, aDateTime.Month, aDateTime.Day, lCalendar);
					fmtStr = "d";	// date - short format
					break;
				case TimeEditMode.Time:
					// precedent am pierdut datele -> trebuie eliminate momentan ..
					m_currentDateTime = new DateTime(1, 1, 1, aDateTime.Hour, aDateTime.Minute, 
						aDateTime.Second, aDateTime.Millisecond, lCalendar);
					fmtStr = "T";
					break;
			}
			IFormatProvider lFP = Thread.CurrentThread.CurrentCulture;
			// The label uses the same format codes as GetHeaderPrefSize, so its measured width
			// matches what is shown.
			m_tslblDateTime.Text = m_currentDateTime.ToString(fmtStr, lFP);
		}

		/// <summary>
		/// Metoda generic pentru procesarea interactiunilor utilizator cu controalele interne
		/// </summary>
		private void PerformUserCtlInteraction() {
			// Only real user edits arrive here with the flag false. Any such edit ends the live
			// clock before the value is read back from the controls.
			if (!m_ctlSetInternal) {
				if (m_tsbtnNow.Checked) {
					m_timClock.Enabled = false;
					m_tsbtnNow.Checked = false;
				}
				InnerSetDateTime(GetDateTime());
			}
		}

		/// <summary>
		/// Metoda pentru setarea paddingului pentru Tool Strip
		/// </summary>
		/// <returns></returns>
		private Boolean SetPadding() {
			Boolean lChanged = false;
			Padding lPadding = Padding.Empty;
			if (m_tsTbMain.Orientation == Orientation.Horizontal) {
				lPadding = new Padding(CXUITheme.ToolStrips.EditorToolbar.HorizontalHPad,
										CXUITheme.ToolStrips.EditorToolbar.HorizontalVPad,
										CXUITheme.ToolStrips.EditorToolbar.HorizontalHPad,
										CXUITheme.ToolStrips.EditorToolbar.HorizontalVPad);
			} else {
				lPadding = new Padding(CXUITheme.ToolStrips.EditorToolbar.VerticalHPad,
										CXUITheme.ToolStrips.EditorToolbar.VerticalVPad,
										CXUITheme.ToolStrips.EditorToolbar.VerticalHPad,
										CXUITheme.ToolStrips.EditorToolbar.VerticalVPad);
			}
			// The padding is assigned only when it differs, and the return value tells the caller
			// whether a relayout is needed.
			if ( !m_tsTbMain.Padding.Equals(lPadding) ) {
				m_tsTbMain.Padding = lPadding;
				lChanged = true;
			}
			return lChanged;
		}

		/// <summary>
		/// Metoda pentru setarea paddingului pentru itemii de Tool Strip
		/// </summary>
		private void SetItemPadding() {
			if (m_tsTbMain.Items.Count > 0) {
				ToolStripItem lItem = m_tsTbMain.Items[0];
				// Only the first toolbar item gets a 1-pixel padding, and only with 16-pixel
				// icons; any other icon size gets none.
				if (m_tsTbMain.ImageScalingSize.Height == 16) {
					lItem.Padding = new Padding(1);
				} else {
					lItem.Padding = new Padding(0);
				}
			}
		}

		/// <summary>
		/// Metoda pentru calcularea dimensiunii preferate a ferestrei
		/// </summary>
		private void CalcPrefSize() {
			Size lTbPrefSize = GetHeaderPrefSize();
			int lPrefWidth = 0;
			int lPrefHeight = 0;
			switch (m_editMode) {
				case TimeEditMode.DateTime:
					lPrefWidth = Math.Max(lTbPrefSize.Width, m_calendarCtl.L_PreferredSize.Width);
					lPrefWidth = Math.Max(lPrefWidth, m_timeCtl.L_PreferredSize.Width);
					// Heights add up because the toolbar, calendar and time selector are stacked;
					// the width is the widest of them.
					lPrefHeight = lTbPrefSize.Height + m_calendarCtl.L_PreferredSize.Height + m_timeCtl.L_PreferredSize.Height;
					break;
				case TimeEditMode.Date:
					lPrefWidth = Math.Max(lTbPrefSize.Width, m_calendarCtl.L_PreferredSize.Width);
					lPrefHeight = lTbPrefSize.Height + m_calendarCtl.L_PreferredSize.Height;
					break;
				case TimeEditMode.Time:
					lPrefWidth = Math.Max(lTbPrefSize.Width, m_timeCtl.L_PreferredSize.Width);
					lPrefHeight = lTbPrefSize.Height + m_timeCtl.L_PreferredSize.Height;
					break;
			}
			m_prefSize = new Size(lPrefWidth, lPrefHeight);
		}

		/// <summary>
		/// Metoda pentru calcularea dimensiunii preferate pentru Tool Strip
		/// </summary>
		/// <returns></returns>
		private Size GetHeaderPrefSize() {
			// salvez valoarea actuala
			String lLbTxtCur = m_tslblDateTime.Text;

			String fmtStr = null;
			switch (m_editMode) {
				case TimeEditMode.DateTime:
					fmtStr = "G";	// date time - short + long time
					break;
				case TimeEditMode.Date:
					fmtStr = "d";	// date - short format
					break;
				case TimeEditMode.Time:
					fmtStr = "T";
					break;
			}
			CultureInfo lCulture = Thread.CurrentThread.CurrentCulture;
			// The label is measured with a wide sample value (two-digit day and month, hour 23, 59
			// minutes and seconds), then restored, so the window does not resize as the time
			// ticks.
			DateTime lDateTime = new DateTime(2000, 12, 30, 23, 59, 59, lCulture.Calendar);
			m_tslblDateTime.Text = lDateTime.ToString(fmtStr, lCulture);
			
			int lPrefWidth = m_tsTbMain.PreferredSize.Width;
			
			// In 12-hour mode, 23:59 shows as 11:59 PM; the 11:59 AM sample is also measured and
			// the larger width is kept, since the two markers can differ in width.
			if (CXDateTime.IsIn12HourMode) {
				lDateTime = new DateTime(2000, 12, 30, 11, 59, 59, lCulture.Calendar);
				m_tslblDateTime.Text = lDateTime.ToString(fmtStr, lCulture);
				lPrefWidth = Math.Max(lPrefWidth, m_tsTbMain.PreferredSize.Width);
			}

			int lPrefHeight = m_tsTbMain.PreferredSize.Height;
			
			// resetez valoarea actuala
			m_tslblDateTime.Text = lLbTxtCur;

			return new Size(lPrefWidth, lPrefHeight);
		}

		/// <summary>
		/// Metoda pentru calcularea layout-ului 
		/// </summary>
		private void CalcLayout() {
			// Every child spans the full client width and takes its own preferred height, stacked
			// under the toolbar.
			Size lSize = new Size(this.ClientRectangle.Width, 0);
			switch (m_editMode) {
				case TimeEditMode.DateTime:
					lSize.Height = m_calendarCtl.L_PreferredSize.Height;
					m_calendarCtl.Size = lSize;
					m_calendarCtl.Top = m_tsTbMain.Bottom;
					lSize.Height = m_timeCtl.L_PreferredSize.Height;
					m_timeCtl.Size = lSize;
					m_timeCtl.Top = m_calendarCtl.Bottom;
					break;
				case TimeEditMode.Date:
					lSize.Height = m_calendarCtl.L_PreferredSize.Height;
					m_calendarCtl.Size = lSize;
					m_calendarCtl.Top = m_tsTbMain.Bottom;
					break;
				case TimeEditMode.Time:
					lSize.Height = m_timeCtl.L_PreferredSize.Height;
					m_timeCtl.Size = lSize;
					m_timeCtl.Top = m_tsTbMain.Bottom;
					break;
			}

		}
		#endregion

		#region - Metode extinse

		/// <summary>
		/// Metoda extinsa pentru actiuni UI la schimbarea fontului
		/// </summary>
		/// <param name="e"></param>
		protected override void OnFontChanged(EventArgs e) {
			base.OnFontChanged(e);
			// The toolbar is null while the base constructor runs, and a font change can be raised
			// then.
			if (m_tsTbMain != null) {
				m_tsTbMain.Font = this.Font;
				// Only the preferred size is recalculated here; the layout is redone when the host
				// resizes the window.
				CalcPrefSize();
			}
		}

		/// <summary>
		/// Metoda pentru calcularea layout-ului la schimbarea dimensiunii ferestrei
		/// </summary>
		/// <param name="e"></param>
		protected override void OnResize(EventArgs e) {
			base.OnResize (e);
			CalcLayout();
		}
		#endregion
		
		// event handlers

		#region - Event Handlers

		/// <summary>
		/// Event handler la apasarea butonului de actualizare data-timp
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnClick_tsbtnNow(Object sender, EventArgs e) {
			m_tsbtnNow.Checked = !m_tsbtnNow.Checked;
			if (m_tsbtnNow.Checked)
				SetDateTime(DateTime.Now);
			m_timClock.Enabled = m_tsbtnNow.Checked;
		}

		/// <summary>
		/// Event handler la apasarea butonului de acceptare date
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnClick_tsbtnAccept(Object sender, EventArgs e) {
			FireL_ValueAccepted();
		}

		/// <summary>
		/// Event Handler pentru actiunea de acceptare a valorii controalelor interne
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnAcceptAction_tableCtls(object sender, EventArgs e) {
			FireL_ValueAccepted();
		}

		/// <summary>
		/// Event Handler pentru tick-ul ceasului
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnTick_timClock(Object sender, EventArgs e) {
			// Each tick goes through SetDateTime, so the flag stops the children's change events
			// from turning the clock off.
			SetDateTime(DateTime.Now);
		}

		/// <summary>
		/// Event Handler pentru modificarile calendarului
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DateChanged_calendarCtl(object sender, EventArgs e) {
			PerformUserCtlInteraction();
		}

		/// <summary>
		/// Event handler pentru schimbarea orei
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void TimeChanged_timeCtl(object sender, EventArgs e) {
			PerformUserCtlInteraction();
		}

		/// <summary>
		/// Event handler al clasei CXDateTime la schimbarea numarului de calendare pentru editor
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnCalEdCalCountChanged_cxDateTime(Object sender, EventArgs e) {
			SetEditMode(m_editMode);
		}

		/// <summary>
		/// Event handler pentru schimbarea stilului tool strip-urilor
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnToolStripStyleChanged_Theme(Object sender, EventArgs e) {
			m_tsTbMain.Renderer = CXUITheme.ToolStrips.GetToolStripRenderer(CXToolStripWinType.Editor);
			
			// A padding change alters the toolbar height and so the whole layout; otherwise only a
			// repaint is needed.
			if (SetPadding()) {
				CalcPrefSize();
				CalcLayout();
			} else {
				m_tsTbMain.Invalidate(true);
			}
		}

		/// <summary>
		/// Event handler pentru schimbarea stilului de iconuri pe tool strip-uri
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnIconStyleChanged_Theme(Object sender, EventArgs e) {
			// The scaling size is set first because SetItemPadding reads it to choose the item
			// padding.
			m_tsTbMain.ImageScalingSize = CXUITheme.ToolStrips.GetToolbarIconSize(CXToolStripWinType.Editor);
			InitToolStripImages();
			SetItemPadding();
			
			CalcPrefSize();
			CalcLayout();
		}
		#endregion

		#region - Membri proprietati

		/// <summary>
		/// Tipul de mod pentru editorul data / timp
		/// </summary>
		public enum TimeEditMode : int {
			Date,
			Time,
			DateTime
		}
        #endregion

        #region - Declaratii private
        // ui
		private System.Windows.Forms.ToolStrip m_tsTbMain;
		private ToolStripButton m_tsbtnNow;
		private ToolStripButton m_tsbtnAccept;
		private ToolStripSeparator m_tssepLbl;
		private ToolStripLabel m_tslblDateTime;
		private CXCalendarPage m_calendarCtl;
		private CXTimeSelector m_timeCtl;
		private System.Windows.Forms.Timer m_timClock;

		private TimeEditMode m_editMode;

		private Size m_prefSize;
		private DateTime m_currentDateTime;
		/// <summary>
		/// True while SetDateTime pushes a value into the children; see PerformUserCtlInteraction.
		/// </summary>
		private bool m_ctlSetInternal;
        #endregion

		/// <summary>
		/// Variabila necesara pentru suportul Windows Form Designer
		/// </summary>
		private System.ComponentModel.Container components = null;
	}
}
