using System;
using System.Text;
using System.Windows.Forms;
using Valrozo.CYREZA.Ctls.ValueSelector;
using Valrozo.CYREZA.Utils;

using System.Drawing;

namespace Valrozo.CYREZA.Ctls.Calendar
{
    /// <summary>
    /// Represents a general control, which allows to select a month.
    /// To avoid burdens with recalculations in paint, precedence order
    /// (=current behaviour of MS Outlook 2003) the control has contextmenu
    /// based. Items can be selected directly and are limited to the defined boundaries.
    /// The current year is at the center of the year menu.
    /// 
    /// Overwrites L_Dispose from the base class CXGenValSelector.
    /// 
    /// The foreground color is for the text of the control.
    /// </summary>
	public class CXMonthSelector:CXGenValSelector
	{
		#region Construction
        /// <summary>
        /// Initializes properties and calls base construction.
        /// </summary>
        public CXMonthSelector():base()
		{
            // Runs after the base constructor, so CalcPrefSize is repeated here to include the
            // measured month text.
            L_Init();
		}

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Calls basic members and discards unmanaged control-specific
        /// objects.
        /// Overrides L_Dispose from CXGenValSelector.
        /// </summary>
        public override void L_Dispose()
        {
            if (L_Disposed == false)
            {
                // Everything, this control directly related to, should be
                // save to dispose.
                if (ContextMenuStrip != null)
                {
                    // Items are removed before the menu is detached so that their click handlers
                    // no longer reference this control.
                    DisposeItems();

                    ContextMenuStrip.Opening -= new System.ComponentModel.CancelEventHandler(OnOpening_CtxMnu);
                    ContextMenuStrip.Closed -= new ToolStripDropDownClosedEventHandler(OnClosed_CtxMnu);
                    // Setting null drops the menu from the control; the menu object itself is not
                    // disposed here.
                    ContextMenuStrip = null;
                }

                base.L_Dispose();
            }
        }

        /// <summary>
        /// Menu: remove handles before deleting the items.
        /// </summary>
        private void DisposeItems()
        {
            // Iterates backwards because items are removed by index inside the loop.
            for (int mm = ContextMenuStrip.Items.Count - 1; mm >= 0; mm--)
            {
                ToolStripMenuItem theTypeMenu = ContextMenuStrip.Items[mm] as ToolStripMenuItem;
                if (theTypeMenu != null)
                {
                    for (int mi = theTypeMenu.DropDownItems.Count - 1; mi >= 0; mi--)
                    {
                        ToolStripMenuItem theItem = theTypeMenu.DropDownItems[mi] as ToolStripMenuItem;
                        if (theItem != null)
                        {
                            // Position 0 holds the month items and position 1 the year items,
                            // matching the order used in InitCtxMnu.
                            if (mm == 0)
                            {
                                theItem.Click -= new EventHandler(OnClick_MonthMnuItem);
                            }
                            else if (mm == 1)
                            {
                                theItem.Click -= new EventHandler(OnClick_YearMnuItem);
                            }

                            theTypeMenu.DropDownItems.RemoveAt(mi);
                            theItem.Dispose();
                        }
                    }
                }

                ContextMenuStrip.Items.RemoveAt(mm);
                // theTypeMenu is null when a top level item is not a ToolStripMenuItem, so this
                // line would then throw.
                theTypeMenu.Dispose();
            }
        }
        #endregion

        #region Initialisation
        /// <summary>
        /// Initialises auxiliary members.
        /// </summary>
        private void L_Init()
        {
            // Set Context Menu.Calc PrefSize from base class
            CalcPrefSize();

            // Init and Setup CtxMenu.
            InitCtxMnu();

            // Set font for CtxMenu
            SetMenuFont();
        }

        /// <summary>
        /// Initialises the selector's contextmenu.
        /// </summary>
        private void InitCtxMnu()
        {
            ContextMenuStrip = new ContextMenuStrip();
            // Opening refreshes the check marks; Closed undoes the form registration made while
            // the menu was shown.
            ContextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(OnOpening_CtxMnu);
            ContextMenuStrip.Closed += new ToolStripDropDownClosedEventHandler(OnClosed_CtxMnu);

            ToolStripMenuItem theTypeMenu = new ToolStripMenuItem(
                CXResMan.RTM.GetString("ctlMonthSelLblMonth"));

            // insert months
            ToolStripMenuItem theItem;

            foreach (string curMon in CXDateTime.MonthNames)
            {
                // Empty names are skipped, so the month item index stays the month number minus
                // one only when the empty names come last.
                if (curMon != null && curMon.Length > 0)
                {
                    theItem = new ToolStripMenuItem(curMon);
                    theItem.Click += new EventHandler(OnClick_MonthMnuItem);
                    
                    theTypeMenu.DropDownItems.Add(theItem);
                }
            }

            ContextMenuStrip.Items.Add(theTypeMenu);

            // add year menu
            theTypeMenu = new ToolStripMenuItem(
                CXResMan.RTM.GetString("ctlMonthSelLblYear"));

            // The year list is fixed at creation time around the current year: with a radius of 5
            // it holds 11 years; years outside it are reachable by stepping only.
            int curYear = DateTime.Now.Year;
            int curLowerYear = curYear - MENU_VIEW_YEAR_RADIUS;

            // insert years and subtract radius years back in the past and
            // add radius years to the future
            for (; curLowerYear <= curYear + MENU_VIEW_YEAR_RADIUS; curLowerYear++)
            {
                theItem = new ToolStripMenuItem(curLowerYear.ToString());
                theItem.Click += new EventHandler(OnClick_YearMnuItem);
                
                theTypeMenu.DropDownItems.Add(theItem);
            }

            ContextMenuStrip.Items.Add(theTypeMenu);
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets currently set month (1-12).
        /// </summary>
        public int Month
        {
            get { return m_month; }
        }

        /// <summary>
        /// Gets the currently set year (2-9998)
        /// </summary>
        public int Year
        {
            get { return m_year; }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Sets a new month
        /// </summary>
        /// <param name="aMonth">
        /// new month (1-12), out-of-range-values are ignored
        /// </param>
        /// <param name="aYear">
        /// new year (2-9998), out-of-range-values are clamped to the boundaries
        /// </param>
        public void SetMonth(int aMonth, int aYear)
        {
            int newMonth = aMonth;
            int newYear = aYear;

            // Month values outside 1 to 12 make the whole call a no-op, year included.
            if (aMonth > 0 && aMonth < 13)
            {
                // check boundaries, no around clipping is done
                if (aYear < MIN_YEAR)
                {
                    // Years below the minimum clamp to January of the minimum year, not to the
                    // requested month.
                    newMonth = 1;
                    newYear = MIN_YEAR;
                }
                else if ((aYear) > MAX_YEAR)
                {
                    newMonth = 12;
                    newYear = MAX_YEAR;
                }

                // The event fires only on a real change, so clamped steps at a boundary raise
                // nothing.
                if (m_month != newMonth || m_year != newYear)
                {
                    // Set and refresh internals
                    m_month = newMonth;
                    m_year = newYear;

                    // m_month and m_year start at 0, so Text stays unset until the first
                    // successful SetMonth.
                    RefreshText();

                    // finaly trigger event
                    OnMonthChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Supports keyboard operation. Selects the next month if possible.
        /// </summary>
        public void SetNextMonth()
        {
            SelectNextValue();
        }

        /// <summary>
        /// Supports keyboard operation. Selects the previous month if possible.
        /// </summary>
        public void SetPreviousMonth()
        {
            SelectPreviousValue();
        }

        /// <summary>
        /// Event which is fired when month changed.
        /// </summary>
        public event EventHandler MonthChangedEvent;
		#endregion

        #region Overwritable members

        /// <summary>
        /// Maximum needed size for the control's text. Is calculated
        /// using months+year with max. width in respect to current font.
        /// </summary>
        protected override Size PrefTextSize
        {
            get
            {
                return GetMaxValueSize();
            }
        }

        /// <summary>
        /// Gets the previous month and calls <see cref="SetMonth"/>.
        /// </summary>
        protected override void SelectPreviousValue()
        {
            // From January this wraps to December of the previous year; SetMonth then clamps at
            // the year limits.
            int setMonth = m_month - 1;
            int setYear = m_year;

            if (setMonth <= 0)
            {
                setMonth = 12;
                setYear--;
            }

            SetMonth(setMonth, setYear);
        }

        /// <summary>
        /// Sets the next month, using <see cref="SetMonth"/>.
        /// </summary>
        protected override void SelectNextValue()
        {
            int setMonth = m_month + 1;
            int setYear = m_year;

            if (setMonth > 12)
            {
                setMonth = 1;
                setYear++;
            }

            SetMonth(setMonth, setYear);
        }

        /// <summary>
        /// (Feature-emulation)
        /// Selects the month in the previous year.
        /// </summary>
        protected override void SelectPreviousStep()
        {
            // SetMonth clamps both parts at the limits: stepping back from a year 2 month yields
            // January of year 2.
            SetMonth(m_month, m_year - 1);
        }

        /// <summary>
        /// (Feature-emulation)
        /// Selects the month in the next year.
        /// </summary>
        protected override void SelectNextStep()
        {
            SetMonth(m_month, m_year + 1);
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Internal method, i.e. for language changes.
        /// </summary>
        private void RefreshText()
        {
            // MIN_YEAR and MAX_YEAR keep this within the DateTime range even after stepping by one
            // year.
            DateTime theDate = new DateTime(m_year, m_month, 1);

            Text = CXDateTime.FormatYearMonthForCurrCulture(theDate);
            Invalidate();
        }

        /// <summary>
        /// Calculates the maximum size of the control content for
        /// the current font. Supports all cultures by calculating 
        /// all months.
        /// </summary>
        /// <returns>
        /// size with maximum width for all months and year for the 
        /// current culture-setting.
        /// </returns>
        private Size GetMaxValueSize()
        {
            // Majorant for preferred size of the text rect
            SizeF prefSize = new SizeF(TEXT_BORDER + 1, TEXT_BORDER + 1);

            // CreateGraphics forces the window handle to be created, here during construction.
            using (Graphics g = this.CreateGraphics())
            {
                using (StringFormat sf = new StringFormat())
                {
                    // Convert the whole year
                    for (int i = 1; i <= 12; i++)
                    {
                        // Any fixed year works since only month names vary; a four digit year
                        // gives the widest year text.
                        DateTime theDate = new DateTime(CYREZA_REFYEAR, i, 1);
                        string valString = CXDateTime.FormatYearMonthForCurrCulture(theDate);

                        // The layout width limits measurement to 1000 pixels; longer text is
                        // reported at most that wide.
                        SizeF curSize = g.MeasureString(valString, Font,
                            MAX_TEXT_MEASURE, sf);

                        prefSize.Width = Math.Max(prefSize.Width, curSize.Width);
                        prefSize.Height = Math.Max(prefSize.Height, curSize.Height);
                    }
                }
            }

            // Add Padding ton the calculated size
            prefSize.Width += TEXT_BORDER + 1;
            prefSize.Height += TEXT_BORDER + 1;

            // Return as size.
            int width =  (int)Math.Ceiling(prefSize.Width);
            int height = (int)Math.Ceiling(prefSize.Height);

            return new Size(width, height);
        }
        #endregion

        #region Events

        #region Context Menu Events

        /// <summary>
        /// Set new check-state, depending on the currently set year + month.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnOpening_CtxMnu(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // needed to recognize if the form is closed while the
            // context menu is shown.
            RegisterForFormStateChange(true);

            // Months
            ToolStripMenuItem theTypeMenu = ContextMenuStrip.Items[MENU_INDX_MONTH]
                as ToolStripMenuItem;

            if (theTypeMenu != null)
            {
                for (int mi = 0; mi < theTypeMenu.DropDownItems.Count; mi++)
                {
                    ToolStripMenuItem curMenu = theTypeMenu.DropDownItems[mi]
                        as ToolStripMenuItem;

                    if (curMenu != null)
                    {
                        // Assumes the months menu holds exactly twelve items in calendar order,
                        // with the index equal to the month minus one.
                        curMenu.Checked = mi == (m_month - 1);
                    }
                }
            }

            // Years
            theTypeMenu = ContextMenuStrip.Items[MENU_INDX_YEAR] as ToolStripMenuItem;
            if (theTypeMenu != null)
            {
                string strYear = m_year.ToString();

                for (int mi = 0; mi < theTypeMenu.DropDownItems.Count; mi++)
                {
                    ToolStripMenuItem curMenu = theTypeMenu.DropDownItems[mi]
                        as ToolStripMenuItem;

                    if (curMenu != null)
                    {
                        // faster than Int.Parse.
                        curMenu.Checked = curMenu.Text.Equals(strYear);
                    }
                }
            }
        }

        /// <summary>
        /// Unregister form state change.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClosed_CtxMnu(object sender, ToolStripDropDownClosedEventArgs e)
        {
            // needed to unregister for state change
            RegisterForFormStateChange(false);
        }

        /// <summary>
        /// Evaluate months from tool-strip-menu-handling
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClick_MonthMnuItem(object sender, EventArgs e)
        {
            ToolStripMenuItem curMenu = sender as ToolStripMenuItem;

            if (curMenu != null)
            {
                ToolStripMenuItem theTypeMenu = ContextMenuStrip.Items[MENU_INDX_MONTH]
                as ToolStripMenuItem;
                if (theTypeMenu != null)
                {
                    // The position in the month menu gives the month, so the menu order must match
                    // month numbers.
                    int curIndx = theTypeMenu.DropDownItems.IndexOf(curMenu);

                    if (curIndx >= 0)
                    {
                        SetMonth(curIndx + 1, m_year);
                    }
                }
            }
        }

        /// <summary>
        /// Evaluate years from tool-strip-menu-handling
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClick_YearMnuItem(object sender, EventArgs e)
        {
            ToolStripMenuItem curMenu = sender as ToolStripMenuItem;

            if (curMenu != null)
            {
                // Item text comes from int ToString, so parsing succeeds for menu items built in
                // InitCtxMnu.
                int curIndx = Int32.Parse(curMenu.Text);

                SetMonth(m_month, curIndx);
            }
        }
        #endregion

        /// <summary>
        /// Notifies about an event, which triggers the calendar to update
        /// 'sub-windows'.
        /// </summary>
        /// <param name="e"></param>
        private void OnMonthChanged(EventArgs e)
        {
            // Raised only after the new values and text are set, so handlers read the updated
            // Month and Year.
            if (MonthChangedEvent != null)
                MonthChangedEvent(this, e);
        }
        #endregion

        #region Literals
        /// <summary>
        /// Max. measure for string format class in GetMaxValueSize
        /// </summary>
        private const int MAX_TEXT_MEASURE = 1000;
        /// <summary>
        /// Minimum/Maximum year.
        /// </summary>
        private const int MIN_YEAR = 2;
        /// <summary>
        /// The limits keep one year of headroom from the DateTime range of 1 to 9999, so stepping
        /// by a year before clamping stays valid.
        /// </summary>
        private const int MAX_YEAR = 9998;

        /// <summary>
        /// Border for preferred size
        /// </summary>
        private const int TEXT_BORDER = 1;

        /// <summary>
        /// The year which is used for calculation of the preferred size
        /// of the control.
        /// </summary>
        private static int CYREZA_REFYEAR = 2000;

        /// <summary>
        /// index of the item containing the months in menu
        /// </summary>
        private const int MENU_INDX_MONTH = 0;
        /// <summary>
        /// index of the item containing the years in menu
        /// </summary>
        private const int MENU_INDX_YEAR =  1;
        /// <summary>
        /// Number of years in the past and in the future for the
        /// drop-down-menu in the context menu.
        /// </summary>
        private const int MENU_VIEW_YEAR_RADIUS = 5;
        #endregion

        #region Private Variables
        /// <summary>
        /// Both start at 0 until SetMonth is first called with a valid month.
        /// </summary>
        private int m_month;
        private int m_year;
        #endregion
    }
}
