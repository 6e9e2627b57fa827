/*
 * Renders the day cells of a calendar month table whose cells in columns above 0 hold DateTime
 * values, while column 0 holds the optional week column. L_Prepare runs before painting and picks
 * the colours and the day-number text. L_PaintContent then draws a highlight fill under hot cells
 * and a red border around today's date. Because standard double-click handling is switched off,
 * OnMouseDown times successive clicks itself and raises CXDblClickEvent through the shared
 * m_dblClickHandler.
 */
namespace Valrozo.CYREZA.Ctls.Calendar
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using Valrozo.CYREZA.Utils;
	using Valrozo.CYREZA.Ctls.Table.UI;
	using Valrozo.CYREZA.Ctls.Table.UI.Renderer;
	
	/// <summary>
	/// Defines cell visualisation for month display of CXCalendar.
	/// </summary>
	public class CXCalTblCellRenderer: CXDefaultCellRenderer, ICXTableActionRenderer, ICloneable
	{
		private EventHandler m_dblClickHandler;
		private CXCalendar m_calendar;
		private DateTime m_lastClick = DateTime.Now;

		public CXCalTblCellRenderer(Type aReferredType, CXCalendar anLCalendar) : base(aReferredType)
		{
			SetStyle(ControlStyles.StandardDoubleClick, false);
			m_calendar = anLCalendar;
			L_Init();
		}

		public override void L_Dispose()
		{
			if (!L_IsDisposed)
			{
				base.L_Dispose();
				this.m_calendar = null;
			}
		}

		private void L_Init()
		{
			HorizAlign = StringAlignment.Center;
			VerticAlign = StringAlignment.Center;
			// Moving the last click a day into the past keeps the first real click from falling
			// inside the double-click window measured from construction time.
			this.m_lastClick = DateTime.Now.AddDays(-1.0d);
		}

		public override object Clone()
		{
			// The copy shares the same calendar. CloneContent then copies the base state and the
			// event subscribers.
			CXCalTblCellRenderer newItem = new CXCalTblCellRenderer(ReferredType, m_calendar);
			CloneContent(newItem);
			return newItem;
		}

		protected override void CloneContent(CXGenCellRenderer aGenCellRend)
		{
			base.CloneContent(aGenCellRend);
			CXCalTblCellRenderer newItem = (CXCalTblCellRenderer) aGenCellRend;
			// A cloned multicast delegate carries the same subscriber list, so the copy raises the
			// event to the same listeners without sharing the field.
			newItem.m_dblClickHandler = (this.m_dblClickHandler == null) ? null : (EventHandler) this.m_dblClickHandler.Clone();
		}

		/// <summary>
		/// Returnes true if the clicked and corresponding item is selectable (done for the choosen item).
		/// </summary>
		/// <remarks>Not selecteble within TableEditing are: rowmarker-column, TreeImage-column</remarks>
		public bool SelectionEnabled
		{
			get
			{
				// Column 0 is the week column, so only date cells count.
				return (this.CurrColumn > 0);
			}
		}

		/// <summary>
		/// Returnes true if the clicked and corresponding item is editable directly.
		/// Called from Clipboard-Dialogs, which actuate the CUT-Method.
		/// ('Edit'-actions applied to the content of the cells).
		/// NOTE: Row and column marker are None-Edit-Items
		/// </summary>
		public bool EditEnabled
		{
			get
			{
				return (this.CurrColumn > 0);
			}
		}



		public override void L_Prepare(CXTableView aTableView, int aRowIndex, int aColumnIndex, bool isHotCell)
		{
			base.L_Prepare(aTableView, aRowIndex, aColumnIndex, isHotCell);

			if (aColumnIndex > 0 && CellValue != null)
			{
				DateTime cellDate = (DateTime) CellValue;
				if (!IsSelected)
				{
					// For example, when the calendar shows March (Month 3), a cell holding 28
					// February gets the disabled text colour. A hot cell then overrides this with
					// the normal window text colour.
					if (cellDate.Month != m_calendar.Month)
					{
						ForeColor = Theme.CXUITheme.Colors.ToolWinTextDisabled;
					}
					if (IsHotCell)
					{
						BackColor = Theme.CXUITheme.Colors.WinMinControlMinHighlight;
						ForeColor = Theme.CXUITheme.Colors.WindowText.Value;
					}
				}
				else
				{	// selected
					BackColor = TableView.CellSelectedBackground;
					ForeColor = TableView.CellSelectedForeground;
				}
				// The text brush is drawn separately from ForeColor, so it must be resynchronised
				// after any colour change.
				this.L_TextBrush.Color = ForeColor;
				L_SetText(cellDate.Day.ToString());
			}
			else if (aColumnIndex == 0)
			{
				// With calendar weeks hidden, the week column stays blank.
				if (!CXDateTime.ShowCalendarWeek) L_SetText(null);
			}
			
		}



		protected override void OnPaintBackground(PaintEventArgs pea)
		{
			base.OnPaintBackground(pea);
			// The vertical line separates the week column from the date columns.
			if (this.CurrColumn == 0 && this.CellValue != null)
			{
				pea.Graphics.DrawLine(Theme.CXUITheme.Pens.ToolWinMinText,
					pea.ClipRectangle.Right - 1 , pea.ClipRectangle.Top,
					pea.ClipRectangle.Right - 1 , pea.ClipRectangle.Bottom - 1);
			}
		}

		protected override void L_PaintContent(Graphics aGrfx, Rectangle aRect)
		{
			// The styled fill is drawn before the base paints the text, so the day number appears
			// on top in the style's foreground colour.
			if (!IsSelected && IsHotCell && this.CurrColumn > 0 &&  this.CellValue != null)
			{
				Theme.CXStyledBordered selColorElem = Theme.CXUITheme.StyledElements.GenCtlSelected;
				Utils.CXPaintUtil.StyleFillRectangleBordered(
					aGrfx, selColorElem.VisualStyle, this.ClientRectangle,
					selColorElem.Color, selColorElem.Percentage,
					selColorElem.BorderColor, selColorElem.RoundedType,
					selColorElem.RoundedIntens, selColorElem.Angle);

				this.L_TextBrush.Color = selColorElem.ForeColor;
			}

			base.L_PaintContent(aGrfx, aRect);

			if (this.CurrColumn > 0 && this.CellValue != null)
			{
				DateTime cellDate = (DateTime) CellValue;
				DateTime currTime = DateTime.Now;
				// Comparing DayOfYear together with Year identifies today without the time of day.
				if (cellDate.DayOfYear == currTime.DayOfYear && cellDate.Year == currTime.Year)
				{
					using (Pen redPen = new Pen(Color.Red))
					{
						this.PaintBorderRect(aGrfx, aRect, redPen);
					}
				}
			}
		}
		// ensure that markers and focus rectangle are not painted
		protected override void PaintMarkerOrFocusRect(Graphics aGrfx, Rectangle aRect)
		{}


		protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
		{
			// For example, with a 500 ms DoubleClickTime, a click at 0 ms and another at 300 ms on
			// a selected date of the shown month raises the event. If the second click lands on an
			// unselected or out-of-month date, the method returns early and skips both the
			// timestamp update and base.OnMouseDown.
			if ((DateTime.Now - m_lastClick).TotalMilliseconds <= SystemInformation.DoubleClickTime
				&& this.CurrColumn > 0 && this.CellValue != null)
			{
				DateTime cellDate = (DateTime) CellValue;
				if (IsSelected && cellDate.Month == m_calendar.Month) OnL_DblClick(EventArgs.Empty);
				else return;
			}
			this.m_lastClick = DateTime.Now;
			base.OnMouseDown(e);
		}


		#region Modul DblClickEventHandler
	
		public event System.EventHandler CXDblClickEvent
		{
			add { m_dblClickHandler += value; }
			remove { m_dblClickHandler -= value; }
		}
		/// <summary>
		/// Throws the event, if the Calendar is double clicked.
		/// </summary>
		/// <param name="e">Empty EventArgs.</param>
		private void OnL_DblClick(System.EventArgs e) 
		{
			if (this.m_dblClickHandler != null) m_dblClickHandler(this,e);
		}

		#endregion Modul DblClickEventHandler
	}
}
