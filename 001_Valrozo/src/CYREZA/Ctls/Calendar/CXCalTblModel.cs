/*
 * Supplies the data for a month calendar shown as an 8-column, 6-row table: column 0 holds week
 * numbers and columns 1 to 7 hold six consecutive weeks that start at m_firstCalDay. SetMonth
 * clamps the year and calls InnerSetMonth only when the month or year changes. InnerSetMonth works
 * out the first shown day from CXDateTime.FirstDayOfWeek and the DayVisibility setting, then fires
 * a structure change. Every cell value is computed on demand from m_firstCalDay, and GetPosition
 * maps a date back to its cell.
 */
using System;
using System.Threading;
using Valrozo.CYREZA.Ctls.Table.Model;
using Valrozo.CYREZA.Utils;

namespace Valrozo.CYREZA.Ctls.Calendar
{
	public class CXCalTblModel : CXGenTableModel
	{
		/// <summary>
		/// Month and year stay 0 until the first SetMonth, and DayVisibilityState uses that to tell
		/// whether a layout exists yet.
		/// </summary>
		int m_month;
		int m_year;
		/// <summary>
		/// Date shown in row 0, column 1. Every other cell is this date plus row * 7 + column - 1
		/// days.
		/// </summary>
		DateTime m_firstCalDay;

		DayVisibility m_dayVisibility;

		public CXCalTblModel()
		{
			L_Init();
		}

		private void L_Init()
		{
			m_month = 0;
			m_year = 0;
			m_dayVisibility = DayVisibility.Both;
		}

		#region THTableModel Members

		public override int ColumnCount
		{
			get { return 8; }
		}

		public override int RowCount
		{
			get { return 6; }
		}

		#region Cell Editable

		public override bool isCellEditable(int rowIndex, int columnIndex)
		{
			// Column 0 holds week numbers, so only the seven day columns can be edited.
			return (columnIndex > 0);
		}

		#endregion

		#region Cell Selectable

		public override bool isCellSelectable(int rowIndex, int columnIndex)
		{
			return (columnIndex > 0);
		}

		#endregion

		public override object l_getValue(int rowIndex, int columnIndex)
		{
			// GetDay may return null for days of a neighbouring month that the visibility setting
			// hides.
			if (columnIndex == 0)
				return GetWeek(rowIndex);
			else
				return GetDay(rowIndex, columnIndex);
		}

		#endregion

		/** state of day visibility. */
		public DayVisibility DayVisibilityState
		{
			get { return m_dayVisibility; }
			set
			{
				m_dayVisibility = value;
				// The layout is rebuilt because visibility decides whether a month starting on the
				// first weekday gets a full leading week of the previous month.
				if(m_month > 0 && m_year > 0)
					InnerSetMonth(m_month, m_year);
			}
		}

		/** Set a new month. */
		public void SetMonth(int aMonth, int aYear)
		{
			int month = aMonth;
			int year = aYear;
			// Months outside 1 to 12 are ignored. An out-of-range year also replaces the month, so
			// SetMonth(5, 1) shows January of year 2. This keeps grid days, which can fall in the
			// previous or next year, inside DateTime's years 1 to 9999.
			if(aMonth > 0 && aMonth < 13)
			{
				// correct year
				if (aYear < 2)
				{
					month = 1;
					year = 2;
				}
				else if (aYear > 9998)
				{
					month = 12;
					year = 9998;
				}

				if (month != m_month || year != m_year)
					InnerSetMonth(month, year);
			}
		}

		/** Get the table position of a day. */
		public System.Drawing.Point GetPosition(int aDay)
		{
			System.Globalization.Calendar cal = new System.Globalization.GregorianCalendar();
			// aDay must be valid for the current month. Before the first SetMonth, m_year is 0 and
			// this constructor throws.
			DateTime dt = new DateTime(m_year, m_month, aDay, cal);
			return GetPosition(dt);
		}

		/** Get the table position of a date. */
		public System.Drawing.Point GetPosition(DateTime aDateTime)
		{
			System.Globalization.Calendar cal = new System.Globalization.GregorianCalendar();
			// The time of day is dropped so that Subtract yields whole days.
			DateTime dt = new DateTime(aDateTime.Year, aDateTime.Month, aDateTime.Day, cal);

			TimeSpan ts = dt.Subtract(m_firstCalDay);

			int days = ts.Days;
			if(days < 0)
				return System.Drawing.Point.Empty;

			// For example, a date 10 days after m_firstCalDay gives row 1 and column 10 % 7 + 1 =
			// 4. The column never exceeds 7, so only the row test below can fail, which happens
			// from day 42 on.
			int rowIndex = (int) Math.Floor( days / 7.0);
			int colIndex = (days % 7) + 1;
			if(rowIndex >= RowCount || colIndex >= ColumnCount)
				return System.Drawing.Point.Empty;

			return new System.Drawing.Point(colIndex, rowIndex);
		}

		#region GetGenDay

		/** Get the day of a cell. */
		public System.DateTime GetGenDate(int aRowIndex, int aColumnIndex)
		{
			// Unlike l_getValue, this never yields null. Column 0 gives the day before the row's
			// first day.
			return RawGetDay(aRowIndex, aColumnIndex);
		}

		#endregion

		#region Set Month

		/** Set Month. Expect non-null params, yet! (Checked outside) */
		private void InnerSetMonth(int aMonth, int aYear)
		{
			m_month = aMonth;
			m_year = aYear;

			System.Globalization.Calendar cal = new System.Globalization.GregorianCalendar();
			DateTime dt = new DateTime(m_year, m_month, 1, cal);

			// For example, if weeks start on Monday (1) and the 1st is a Wednesday (3), the offset
			// is -2, so the grid starts two days before the 1st. A positive offset would start the
			// grid after the 1st, so 7 is subtracted. An offset of 0 adds a full leading week only
			// for Both or Preceding.
			int offsetDays = (int)CXDateTime.FirstDayOfWeek - (int)dt.DayOfWeek;

			if(offsetDays > 0 || (offsetDays == 0 && (m_dayVisibility == DayVisibility.Both
				|| m_dayVisibility == DayVisibility.Preceding)))
			{
				m_firstCalDay = dt.AddDays(offsetDays-7);
			}
			else
			{
				m_firstCalDay = dt.AddDays(offsetDays);
			}
			fireTableStructureChanged();
		}

		#endregion

		#region access per Cell

		/** Get the visible part of an Week */
		private object GetWeek(int aRowIndex)
		{
			// Uses the date in the row's first day column.
			DateTime date = m_firstCalDay.AddDays(aRowIndex*7);
			// Rows 4 and 5 show no week number when their first day lies outside the month and the
			// visibility is Both or Preceding.
			if (aRowIndex > 3 && ((m_dayVisibility == DayVisibility.Both) 
				|| (m_dayVisibility == DayVisibility.Preceding))
				&& (date.Month != m_month))
			{
				return null;
			}
			else
			{
				return CXDateTime.GetWeekNo(date);
			}
		}

		/** Get the visible part of an day of the calendar. */
		private object GetDay(int aRowIndex, int aColumnIndex)
		{
			// Only row 0 and rows 4 to 5 can hide days. Rows 1 to 3 always return a date.
			bool cmpFlag = false;
			if (aRowIndex == 0)
			{
				if (m_dayVisibility == DayVisibility.Both || m_dayVisibility == DayVisibility.Following)
				{
					cmpFlag = (m_firstCalDay.AddDays((aColumnIndex - 1)).Month != m_month);
				}
			}
			else if (aRowIndex > 3)
			{
				if (m_dayVisibility == DayVisibility.Both || m_dayVisibility == DayVisibility.Preceding)
				{
					cmpFlag = (m_firstCalDay.AddDays((aRowIndex * 7 + aColumnIndex - 1)).Month != m_month);
				}
			}
			if (cmpFlag)
				return null;
			else
				return RawGetDay(aRowIndex, aColumnIndex);
		}

		/** Get the visible part of an day of the calendar. */
		private DateTime RawGetDay(int aRowIndex, int aColumnIndex)
		{
			return m_firstCalDay.AddDays((aRowIndex * 7 + aColumnIndex - 1));
		}

		#endregion
	}
}
