/*
 * Hosts up to three stacked CXCalendar month views and keeps one current date, held without its
 * time, in step with them. SetBaseMonth sets mid and bottom from the calendar above and then calls
 * SetNextMonth on each. A month change on any calendar is turned back into a new top month, and
 * all three calendars are re-based from it. Each calendar's month, day, out-of-range and accept
 * events come back through the private handlers here. Two flags keep the events caused by this
 * page's own SetMonth and SetDay calls from being handled again. Changes to the date raise
 * DateChangedEvent, and CalcLayout decides how many calendars fit.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using System.Threading;

namespace Valrozo.CYREZA.Ctls.Calendar
{
	//*********************************************************
	//  CXCalendarPage class
	//*********************************************************
	public class CXCalendarPage: Control
	{
		/// <summary>
		/// Gap in pixels around the calendars and between stacked calendars; both CalcPrefSize and
		/// CalcLayout use these values.
		/// </summary>
		private static int CYREZA_BORDERWIDTH = 5; //Pixels
		private static int CYREZA_CALSPACING = 5;  //Pixels
		bool m_disposed = false;

		
		/// <summary>
		/// DateChangedEvent is raised from SetCurrentDate whenever the date part changes;
		/// AcceptActionEvent relays any calendar's accept action with this page as sender.
		/// </summary>
		public event EventHandler DateChangedEvent;
		public event EventHandler AcceptActionEvent;

		//calendars
		private CXCalendar m_topCal;
		/// <summary>
		/// The top calendar is always visible; mid and bottom are shown only when CalcLayout finds
		/// room for two or three.
		/// </summary>
		private CXCalendar m_midCal;
		private CXCalendar m_bottomCal;

		//layout and state
		private Size m_prefSize;
		/// <summary>
		/// The requested count (1 to 3, set through PreferredCalCount) differs from the count
		/// CalcLayout found room for; SyncCurrentDate and SyncWithDate use the latter.
		/// </summary>
		private int m_noOfPrefCals;
		private int m_noOfCurrCals;
		/// <summary>
		/// Holds only the date part, because SetCurrentDate drops the time; it is DateTime.MinValue
		/// until L_Init assigns today.
		/// </summary>
		private DateTime m_currDate;
		/// <summary>
		/// While false, calendar month or day events caused by this page's own calls are ignored
		/// instead of being handled again.
		/// </summary>
		private bool m_monthSetByEventEnabled;
		private bool m_daySetByEventEnabled;

		//designer stuff
		private System.ComponentModel.Container components = null;

		//-----------------------------------
		//=== constructor stuff  ===
		//-----------------------------------
		public CXCalendarPage()
		{
			components = new System.ComponentModel.Container();

			// The page itself is not selectable; selection goes into a calendar through
			// SelectTable.
			SetStyle(ControlStyles.Selectable,false);

			L_Init();
			
		}//constructor(...)


		//========================================================
		// 
		// Enforced Dispose implementation pattern
		//
		//========================================================

		protected override void Dispose( bool disposing ) 
		{
			// Only the components container is released here; the calendar handlers are detached
			// by L_Dispose, which this method does not call.
			if (disposing) 
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}//Dispose(...)


		protected bool L_Disposed
		{
			get { return m_disposed; }
		}//L_Disposed


		/// <summary>
		/// Detaches the twelve handlers wired in L_Init and calls each calendar's L_Dispose; the
		/// m_disposed flag makes a second call do nothing.
		/// </summary>
		public virtual void L_Dispose()
		{
			if (!L_Disposed)
			{
				m_topCal.MonthChangedEvent -= new EventHandler(OnMonthChanged_cal);
				m_topCal.DayChangedEvent -= new EventHandler(OnDayChanged_cal);
				m_topCal.CXDateOutOfRangeEvent -= new CXDateOutOfRangeEventHandler(OnDateOutOfRange_cal);
				m_topCal.AcceptActionEvent -= new EventHandler(OnAcceptAction_cal);

				m_midCal.MonthChangedEvent -= new EventHandler(OnMonthChanged_cal);
				m_midCal.DayChangedEvent -= new EventHandler(OnDayChanged_cal);
				m_midCal.CXDateOutOfRangeEvent -= new CXDateOutOfRangeEventHandler(OnDateOutOfRange_cal);
				m_midCal.AcceptActionEvent -= new EventHandler(OnAcceptAction_cal);

				m_bottomCal.MonthChangedEvent -= new EventHandler(OnMonthChanged_cal);
				m_bottomCal.DayChangedEvent -= new EventHandler(OnDayChanged_cal);
				m_bottomCal.CXDateOutOfRangeEvent -= new CXDateOutOfRangeEventHandler(OnDateOutOfRange_cal);
				m_bottomCal.AcceptActionEvent -= new EventHandler(OnAcceptAction_cal);

				m_topCal.L_Dispose();
				m_midCal.L_Dispose();
				m_bottomCal.L_Dispose();

				m_disposed = true;

			}//if

		}//L_Dispose()


		//-----------------------------------
		//=== Init stuff ===
		//-----------------------------------

		private void L_Init()
		{
			// Defaults to one calendar; mid and bottom exist from the start but stay hidden until
			// CalcLayout shows them.
			m_noOfPrefCals = 1;
			m_noOfCurrCals = m_noOfPrefCals;
			m_monthSetByEventEnabled = true;
			m_daySetByEventEnabled = true;

			//create new calendars
			m_topCal = new CXCalendar();
			m_midCal = new CXCalendar();
			m_bottomCal = new CXCalendar();

			//define positions of cals
			SuspendLayout();
			m_topCal.Name = "topCal";
			m_topCal.Location = new Point(CYREZA_BORDERWIDTH,CYREZA_BORDERWIDTH); //border left from edge 
			m_topCal.MonthChangedEvent += new EventHandler(OnMonthChanged_cal);
			m_topCal.DayChangedEvent += new EventHandler(OnDayChanged_cal);
			m_topCal.CXDateOutOfRangeEvent += new CXDateOutOfRangeEventHandler(OnDateOutOfRange_cal);
			m_topCal.AcceptActionEvent += new EventHandler(OnAcceptAction_cal);


			m_midCal.Name = "midCal";
			m_midCal.Left = m_topCal.Left;
			m_midCal.Visible = false;
			m_midCal.MonthChangedEvent += new EventHandler(OnMonthChanged_cal);
			m_midCal.DayChangedEvent += new EventHandler(OnDayChanged_cal);
			m_midCal.CXDateOutOfRangeEvent += new CXDateOutOfRangeEventHandler(OnDateOutOfRange_cal);
			m_midCal.AcceptActionEvent += new EventHandler(OnAcceptAction_cal);

			m_bottomCal.Name = "bottomCal";
			m_bottomCal.Left = m_topCal.Left;
			m_bottomCal.Visible = false;
			m_bottomCal.MonthChangedEvent += new EventHandler(OnMonthChanged_cal);
			m_bottomCal.DayChangedEvent += new EventHandler(OnDayChanged_cal);
			m_bottomCal.CXDateOutOfRangeEvent += new CXDateOutOfRangeEventHandler(OnDateOutOfRange_cal);
			m_bottomCal.AcceptActionEvent += new EventHandler(OnAcceptAction_cal);
			// The bottom calendar keeps Following permanently, since CalcLayout only changes the
			// top and mid visibility modes.
			m_bottomCal.DayVisibilityState = DayVisibility.Following;


			Controls.AddRange(new Control[]{m_topCal,m_midCal,m_bottomCal});
			ResumeLayout();

			// Sizing needs the top calendar's preferred size, and layout needs that size in place.
			// Setting CurrentDate afterwards differs from MinValue, so it bases the months and
			// selects today.
			CalcPrefSize();
			CalcLayout();
			
			//initialize current date
			this.CurrentDate = DateTime.Now;

		}//L_Init

		//-----------------------------------
		//=== Interface stuff ===
		//-----------------------------------

		public Size L_PreferredSize
		{
			get{return m_prefSize;}
		}//PreferredSize


		public int PreferredCalCount
		{
			get{return m_noOfPrefCals;}

			set
			{
				// Values outside 1..3, or equal to the current count, are ignored without error.
				if (value > 0 && value < 4 && value != m_noOfPrefCals)
				{
					m_noOfPrefCals = value;
					CalcPrefSize();
					CalcLayout();

				}//if

			}//set
		}//PreferredCalCount


		public DateTime CurrentDate
		{
			get{return m_currDate;}

			set
			{
				// Only a new date part re-bases the calendars; assigning the same day again leaves
				// them unchanged.
				if (SetCurrentDate(value))
				{
					//the Date has changed
					//do corrective action on all cals
					SetBaseMonth(m_currDate.Month,m_currDate.Year);
					m_midCal.DeselectDay();
					m_bottomCal.DeselectDay();
					m_topCal.SetDay(m_currDate.Day);

				}//if

			}//set

		}//CurrentDate



		public void SelectFirstCalendar()
		{
			m_topCal.SelectTable();

		}//SelectFirstCalendar()



		private void CalcPrefSize()
		{
			// Example with a calendar preferred size of 200 by 150 and three calendars: width is
			// 10+200=210, and height is 10+450+10=470.
			int width = 2*CYREZA_BORDERWIDTH + m_topCal.L_PreferredSize.Width;
			int height =  2*CYREZA_BORDERWIDTH + 
				m_noOfPrefCals*m_topCal.L_PreferredSize.Height +
				CYREZA_CALSPACING*(m_noOfPrefCals-1);
			m_prefSize = new Size(width,height);						   
		}//CalcPrefSize


		/// <summary>
		/// Every calendar is stretched to the client width minus borders, at its preferred height.
		/// The count then drops if a calendar would end inside the bottom spacing. Example with
		/// calendar height 150 and client height 320: mid ends at 310, within 315, but bottom ends
		/// at 465, so three preferred gives two. If mid does not fit, only one calendar is shown
		/// even when three are preferred.
		/// </summary>
		private void CalcLayout()
		{
			
			//calculate size of calendar objects
			Size calSize = new Size(
				ClientRectangle.Width - 2*CYREZA_BORDERWIDTH,
				m_topCal.L_PreferredSize.Height);

			//size all cals
			m_topCal.Size = calSize;
			m_midCal.Size = calSize;
			m_bottomCal.Size = calSize;

			//calculate positions
			m_midCal.Top = m_topCal.Bottom + CYREZA_CALSPACING;
			m_bottomCal.Top = m_midCal.Bottom + CYREZA_CALSPACING;
							
			//calc no of labels actually shown
			m_noOfCurrCals = m_noOfPrefCals;
			if (m_noOfPrefCals > 1 && 
				m_midCal.Bottom > ClientRectangle.Bottom - CYREZA_CALSPACING)
			{
				//not enough space show only one cal
				m_noOfCurrCals = 1;
			}
			else if (m_noOfPrefCals > 2 && 
				m_bottomCal.Bottom > ClientRectangle.Bottom - CYREZA_CALSPACING)
			{
				//not enough space show only two cals
				m_noOfCurrCals = 2;
			}
			
			//show cals according to calc'ed noof
			if (m_noOfCurrCals > 1)
			{
				// With several calendars the top one takes Preceding, the last visible one
				// Following, and a calendar between them None; a single calendar gets Both.
				m_topCal.DayVisibilityState = DayVisibility.Preceding;
				if (m_noOfCurrCals > 2)
				{
					m_midCal.DayVisibilityState = DayVisibility.None;
					m_bottomCal.Visible = true;
				}
				else
				{
					m_midCal.DayVisibilityState = DayVisibility.Following;
					m_bottomCal.Visible = false;
				}//if-else
				m_midCal.Visible = true;
			}
			else
			{
				m_topCal.DayVisibilityState = DayVisibility.Both;
				m_midCal.Visible = false;
				m_bottomCal.Visible = false;
			}//if-else
		}//CalcLayout()


		//delegate month seting
		private void SetBaseMonth(int aMonth, int aYear)
		{
			// Clearing the flag keeps the SetMonth calls below from coming back through
			// OnMonthChanged_cal.
			m_monthSetByEventEnabled = false;
			
			//calc proper settings for cals
			m_topCal.SetMonth(aMonth,aYear);
			m_midCal.SetMonth(m_topCal.Month,m_topCal.Year);
			m_midCal.SetNextMonth();
			m_bottomCal.SetMonth(m_midCal.Month,m_midCal.Year);
			m_bottomCal.SetNextMonth();

			m_monthSetByEventEnabled = true;

			// After re-basing, the current date may no longer sit on a visible calendar;
			// SyncCurrentDate repairs that.
			SyncCurrentDate();
		}//SetBaseMonth


		/// <summary>
		/// Looks for a visible calendar showing the current month, checking month first and year
		/// second. Otherwise the current date is moved onto the nearer outer calendar, passing on
		/// its day number. Example with two calendars showing March and April and a current date of
		/// 20 May: top is 80 days away and mid 49, so the date becomes 20 April. Ties go to the
		/// later calendar.
		/// </summary>
		private void SyncCurrentDate()
		{
			switch(m_noOfCurrCals)
			{
			    case 1:
					if (m_topCal.Month != m_currDate.Month ||
						m_topCal.Year != m_currDate.Year)
					{
						//repair top cal
						SyncWithCal(m_topCal);
					}
					else if (m_topCal.Day != m_currDate.Day)
					{
						//repair the day component of top cal
						m_topCal.SetDay(m_currDate.Day);
					}

					break;


				case 2:
					if (m_topCal.Month == m_currDate.Month)
					{
						if (m_topCal.Year == m_currDate.Year)
							m_topCal.SetDay(m_currDate.Day);
						else
							SyncWithCal(m_topCal);
					}
					else if (m_midCal.Month == m_currDate.Month)
					{
						if (m_midCal.Year == m_currDate.Year)
							m_midCal.SetDay(m_currDate.Day);
						else
							SyncWithCal(m_midCal);
					}
					else
					{
						if (GetCalDelta(m_topCal) < GetCalDelta(m_midCal))
							SyncWithCal(m_topCal);
						else
							SyncWithCal(m_midCal);
					}
					
					break;


				case 3:
					if (m_topCal.Month == m_currDate.Month)
					{
						if (m_topCal.Year == m_currDate.Year)
							m_topCal.SetDay(m_currDate.Day);
						else
							SyncWithCal(m_topCal);
					}
					else if (m_midCal.Month == m_currDate.Month)
					{
						if (m_midCal.Year == m_currDate.Year)
							m_midCal.SetDay(m_currDate.Day);
						else
							SyncWithCal(m_midCal);
					}
					else if (m_bottomCal.Month == m_currDate.Month)
					{
						if (m_bottomCal.Year == m_currDate.Year)
							m_bottomCal.SetDay(m_currDate.Day);
						else
							SyncWithCal(m_bottomCal);
					}
					else
					{
						if (GetCalDelta(m_topCal) < GetCalDelta(m_bottomCal))
							SyncWithCal(m_topCal);
						else
							SyncWithCal(m_bottomCal);
					}
					
					break;
			}//switch

		}//SyncCurrentDate


		/// <summary>
		/// Distance from the first of the calendar's month to the current date; Duration makes it
		/// positive in either direction.
		/// </summary>
		private TimeSpan GetCalDelta(CXCalendar aCal)
		{
			System.Globalization.Calendar cal = new GregorianCalendar();
			// The first of the calendar's month is built in the Gregorian calendar, in which
			// Year and Month are given.
			DateTime calDateTime = new DateTime(aCal.Year,aCal.Month,1,cal);
			return (calDateTime.Subtract(m_currDate)).Duration();
		}//GetCalDelta

		//syncWith
		private void SyncWithCal(CXCalendar aCal)
		{
			// Here the date follows the calendar: the calendar keeps its month, and the current
			// date is rebuilt from it.
			aCal.SetDay(m_currDate.Day);
			SetDateFromCal(aCal);

		}//SyncWithCal


		//delegate DateTime
		private void SetDateFromCal(CXCalendar aCal)
		{
			System.Globalization.Calendar clndr = new GregorianCalendar();
			DateTime calDateTime = new DateTime(
				aCal.Year,
				aCal.Month,
				aCal.Day,
				clndr);
			SetCurrentDate(calDateTime);
		}//SetDateFromCal


		/// <summary>
		/// Handles a user pick. If the date is in the picking calendar's month, only the other
		/// calendars are deselected. Otherwise that calendar is first switched to the date's month,
		/// and since the month flag is still set here, a MonthChangedEvent from SetMonth goes
		/// through OnMonthChanged_cal. Only months are compared, not years.
		/// </summary>
		private void RealDateSelected(DateTime aDate, CXCalendar aCal)
		{
			switch(aCal.Name)
			{
				case "topCal":
					if (aDate.Month == m_topCal.Month)
					{
						m_midCal.DeselectDay();
						m_bottomCal.DeselectDay();
					}
					else
					{
						m_topCal.SetMonth(aDate.Month,aDate.Year);
						m_midCal.DeselectDay();
						m_bottomCal.DeselectDay();
						m_topCal.SetDay(aDate.Day);
					}

					SetDateFromCal(m_topCal);
					break;


				case "midCal":
					if (aDate.Month == m_midCal.Month)
					{
						m_topCal.DeselectDay();
						m_bottomCal.DeselectDay();
					}
					else
					{
						m_midCal.SetMonth(aDate.Month,aDate.Year);
						m_topCal.DeselectDay();
						m_bottomCal.DeselectDay();
						m_midCal.SetDay(aDate.Day);
					}

					SetDateFromCal(m_midCal);
					break;


				case "bottomCal":
					if (aDate.Month == m_bottomCal.Month)
					{
						m_topCal.DeselectDay();
						m_midCal.DeselectDay();
					}
					else
					{
						m_bottomCal.SetMonth(aDate.Month,aDate.Year);
						m_topCal.DeselectDay();
						m_midCal.DeselectDay();
						m_bottomCal.SetDay(aDate.Day);
					}

					SetDateFromCal(m_bottomCal);
					break;
			}//switch

		}//RealDateSelected


		/// <summary>
		/// Runs when a calendar reports no real selection but GenSelectedDate still holds a
		/// DateTime. Top and bottom hand the day to mid. Mid compares the date with its own month
		/// to choose top or bottom, and the chosen calendar then gets SelectTable.
		/// </summary>
		private void EmptyDateSelected(CXCalendar aCal)
		{
			object selDate =  aCal.GenSelectedDate;
			if (selDate != null && selDate is DateTime)
			{
				DateTime selDateTime = (DateTime)selDate;
				switch(aCal.Name)
				{
					case "topCal":
						//move to following month
						m_topCal.DeselectDay();
						m_bottomCal.DeselectDay();
						m_midCal.SetDay(selDateTime.Day);
						SetDateFromCal(m_midCal);
						m_midCal.SelectTable();
						break;

				    case "midCal":
						m_midCal.DeselectDay();
						if (selDateTime.Year < m_midCal.Year ||
							selDateTime.Year == m_midCal.Year &&
							selDateTime.Month < m_midCal.Month)
						{	//move to preceding month
							m_bottomCal.DeselectDay();
							m_topCal.SetDay(selDateTime.Day);
							SetDateFromCal(m_topCal);
							m_topCal.SelectTable();
						}
						else
						{	//move to following month
							m_topCal.DeselectDay();
							m_bottomCal.SetDay(selDateTime.Day);
							SetDateFromCal(m_bottomCal);
							m_bottomCal.SelectTable();
						}//if-else
						break;

					case "bottomCal":
						m_topCal.DeselectDay();
						m_bottomCal.DeselectDay();
						m_midCal.SetDay(selDateTime.Day);
						SetDateFromCal(m_midCal);
						m_midCal.SelectTable();
						break;
				}//switch
				
			}//if
		}//EmptyDateSelected(...)


		/// <summary>
		/// Sets the current date first, because GetCalDelta below measures from m_currDate. A
		/// visible calendar already showing that month and year takes the day; otherwise the nearer
		/// of the top and the last visible calendar is switched to the date.
		/// </summary>
		private bool SyncWithDate(System.DateTime aDateTime)
		{
			SetCurrentDate(aDateTime);
			bool datefit = false;

			//check if any cal is matching the date
			if (m_topCal.Month == aDateTime.Month &&
				m_topCal.Year == aDateTime.Year)
			{
				SetCalToDate(m_topCal,aDateTime);
				datefit = true;
			}
			else if (m_noOfCurrCals > 1)
			{
				if (m_midCal.Month == aDateTime.Month &&
					m_midCal.Year == aDateTime.Year)
				{
					SetCalToDate(m_midCal,aDateTime);
					datefit = true;
				}
				else if (m_noOfCurrCals > 2)
				{
					if (m_bottomCal.Month == aDateTime.Month &&
						m_bottomCal.Year == aDateTime.Year)
					{
                        SetCalToDate(m_bottomCal,aDateTime);
						datefit = true;
					}//if
				}
			}
			
			//if no cal was close to date set one
			if (!datefit)
			{
				switch(m_noOfCurrCals)
				{
					case 1:
						SetCalToDate(m_topCal,aDateTime);
						break;
					case 2:
						if (GetCalDelta(m_topCal) < GetCalDelta(m_midCal))
							SetCalToDate(m_topCal,aDateTime);
						else
							SetCalToDate(m_midCal,aDateTime);
						break;
					case 3:
					    if (GetCalDelta(m_topCal) < GetCalDelta(m_bottomCal))
							SetCalToDate(m_topCal,aDateTime);
						else
							SetCalToDate(m_bottomCal,aDateTime);
						break;
				}//switch
			}

			return true;
		}//SyncWithDate(...)


		private void SetCalToDate(CXCalendar aCal, System.DateTime aDateTime)
		{
			if (aCal != m_topCal)
                m_topCal.DeselectDay();
			if (aCal != m_midCal)
				m_midCal.DeselectDay();
			if (aCal != m_bottomCal)
				m_bottomCal.DeselectDay();

			aCal.SetMonth(aDateTime.Month,aDateTime.Year);
			aCal.SetDay(aDateTime.Day);

			aCal.SelectTable();

		}//SetCalToDate(...)

		/// <summary>
		/// Drops the time and raises DateChangedEvent before returning true, so handlers run before
		/// the CurrentDate setter re-bases the calendars.
		/// </summary>
		private bool SetCurrentDate(System.DateTime aDateTime)
		{
			bool changed = false;
			DateTime datetime = new DateTime(
				aDateTime.Year,
				aDateTime.Month,
				aDateTime.Day);

			if (!datetime.Equals(m_currDate))
			{
				m_currDate = datetime;
				this.OnDateChanged(EventArgs.Empty);
				changed = true;
				
			}//if

			return changed;

		}//SetCurrentDate(...)

		//==========================================================
		// eventhandling
		//==========================================================

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			// Only the preferred size is refreshed here; the layout is recalculated on the next
			// resize.
			CalcPrefSize();

		}//OnFontChanged()


		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			// Resizing can change how many calendars fit, and with that their visibility modes.
			CalcLayout();

		}//OnResize()


		/// <summary>
		/// Turns the sender's month back into a top month: mid minus one month, bottom minus two.
		/// Example: mid at January 2024 gives a top month of December 2023.
		/// </summary>
		private void OnMonthChanged_cal(object sender, EventArgs e)
		{
			if (m_monthSetByEventEnabled)
			{
				m_monthSetByEventEnabled = false;
				Control cal = sender as Control;
				if (cal != null)
				{
					switch(cal.Name)
					{
						case "topCal":
							//all cals are following
							SetBaseMonth(m_topCal.Month,m_topCal.Year);
							break;
						case "midCal":
							//top cal is always preceding
							System.Globalization.Calendar clndr = new GregorianCalendar();
							DateTime calDateTime = new DateTime(
							    m_midCal.Year,
								m_midCal.Month,
								1,
								clndr);
							calDateTime = calDateTime.AddMonths(-1);
							SetBaseMonth(calDateTime.Month,calDateTime.Year);
							break;
						case "bottomCal":
							//all cal are preceding
							System.Globalization.Calendar clndr2 = new GregorianCalendar();
							DateTime calDateTime2 = new DateTime(
								m_bottomCal.Year,
								m_bottomCal.Month,
								1,
								clndr2);
							calDateTime2 = calDateTime2.AddMonths(-2);
							SetBaseMonth(calDateTime2.Month,calDateTime2.Year);
							break;
					}//switch
				}//if
				m_monthSetByEventEnabled = true;
			}//if
		}//OnMonthChanged


		private void OnDayChanged_cal(object sender, EventArgs e)
		{
			if (m_daySetByEventEnabled)
			{
				m_daySetByEventEnabled = false;
				// A non-null SelectedDate that is not a DateTime is ignored; null goes to
				// EmptyDateSelected.
				CXCalendar cal = sender as CXCalendar;
				if (cal != null)
				{
					object selDate = cal.SelectedDate;
					if (selDate != null)
					{
						if (selDate is DateTime)
							RealDateSelected((DateTime)selDate,cal);
					}
					else
					{
						EmptyDateSelected(cal);
					}//if-else
				}//if
				m_daySetByEventEnabled = true;
			}//if
		}//OnDayChanged()

		private void OnDateOutOfRange_cal(object sender, CXDateOutOfRangeEventArgs dea)
		{
			// SyncWithDate always returns true, so the key is always marked as handled.
			dea.KeyHandled = SyncWithDate(dea.Date);
		}//OnDateOutOfRange_cal

		private void OnAcceptAction_cal(object sender, EventArgs e)
		{
			OnAcceptAction(EventArgs.Empty);

		}//OnAcceptAction_cal

		

		private void OnDateChanged(EventArgs e)
		{
			if (this.DateChangedEvent != null)
				this.DateChangedEvent(this, e);

		}//OnDateChanged


		private void OnAcceptAction(EventArgs e)
		{
			if (this.AcceptActionEvent != null)
				this.AcceptActionEvent(this, e);

		}//OnAcceptAction


	}//CXCalendarPage
}//namespace
