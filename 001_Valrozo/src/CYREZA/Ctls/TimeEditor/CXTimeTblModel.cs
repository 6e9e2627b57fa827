/*
 * Table model for a grid of times of day: each row is one hour counted from a start hour, and each
 * minute column is one period of CXDateTime.MinutePeriodRangeLength minutes. Column 0 shows the
 * hour, unless 12-hour mode puts the AM/PM designator first, which moves the hour to column 1; a
 * trailing designator takes the last column. Only minute cells are selectable and editable, and
 * GetGenTime and GetPosition convert between such a cell and a DateTime. SetStartHour shifts the
 * hours and tells views to rebuild.
 */
using System;

using Valrozo.CYREZA.Ctls.Table;
using Valrozo.CYREZA.Ctls.Table.UI;
using Valrozo.CYREZA.Ctls.Table.Model;

using Valrozo.CYREZA.Ctls.TimeEditor;
using Valrozo.CYREZA.Utils;

using Font=System.Drawing.Font;
using SysTimeSpan=System.TimeSpan;
using Point=System.Drawing.Point;
using Size=System.Drawing.Size;
using Color=System.Drawing.Color;

using Marshal=System.Runtime.InteropServices.Marshal;
using Valrozo.CYREZA.Cmd;
using System.Windows.Forms;
using Clipboard = System.Windows.Forms.Clipboard;
using IDataObject = System.Windows.Forms.IDataObject;



namespace Valrozo.CYREZA.Ctls.TimeEditor {
	////////////////////////////////////////////
	// table model for CXTimeEditorTable
	////////////////////////////////////////////
	public class CXTimeTblModel: CXGenTableModel {
	
		////////////////////////////////////////////
		// Member fields
		////////////////////////////////////////////
		private int m_startHour;

		
		////////
		// Constructor
		public CXTimeTblModel() {
			L_Init();
		}//Constructor		

		
		
		#region inits
		////////
		//L_Init
		//
		private void L_Init() {
			m_startHour=0;
		}//L_Init
		
		
		#endregion inits
		
		
		#region predicats
		///////////////////////////////////////////
		// Predicats
		///////////////////////////////////////////

		/////
		// ColumnCount
		//
		public override int ColumnCount {
			get {
				// For a 15-minute period there are 4 minute columns, giving 5 columns in 24-hour
				// mode and 6 in 12-hour mode.
				if (CXDateTime.IsIn12HourMode) return GetMinutePeriodCount()+2;
				else return GetMinutePeriodCount()+1;
			}
		}
		
		
		/////
		// RowCount
		//
		public override int RowCount {
			get {
				return CXDateTime.DayTimePeriodRangeLength;
			}
		}
		#endregion predicats
		
		
		#region setter
		///////////////////////////////////////////
		// Setter methods
		///////////////////////////////////////////
		
		////
		// isCellEditable
		//
		public override bool isCellEditable( int rowIndex, int columnIndex) {
			return IsSelectableCell( rowIndex, columnIndex);
		}//isCellEditable
		
		
		////
		// isCellSelectable
		//
		public override bool isCellSelectable( int rowIndex, int columnIndex)  {
			return IsSelectableCell( rowIndex, columnIndex);
		}
		#endregion setter


		#region getter
		///////////////////////////////////////////
		// Getter Funktionen
		///////////////////////////////////////////

		////
		// l_getValue
		//
		public override object l_getValue( int rowIndex, int columnIndex)  {
			// hourIndex ends as the index of the first minute column, so minute slot k is
			// columnIndex-hourIndex; with the designator first, for example, column 3 maps to slot
			// 1.
			int hourIndex=1;
			int stdIndex=ColumnCount-1;
			if (CXDateTime.IsIn12HourMode) {
				if (CXDateTime.AmPmDesignatorAtStart) {
					if (columnIndex==0)	return CXDateTime.GetAmPmDesignator( m_startHour+rowIndex);
					hourIndex++;
				}
				else {
					if (columnIndex==ColumnCount-1) return CXDateTime.GetAmPmDesignator( m_startHour+rowIndex);
					stdIndex--;
				}
			}
			if (columnIndex==hourIndex-1) return GetHour( rowIndex);
			else return GetMinute( rowIndex, columnIndex-hourIndex);
		}//l_getValue


		
		////
		// GetGenTime
		//
		public DateTime GetGenTime( int aRowIndex, int aColumnIndex) {
			return RawGetTime( aRowIndex, aColumnIndex);
		}//GetGenTime
		
		
		////
		// GetPosition
		//
		public Point GetPosition( DateTime aDateTime) {
			bool timeInMinuteRange=(aDateTime.Minute % CXDateTime.MinutePeriodRangeLength)==0;
			
			if (aDateTime.Second==0 && aDateTime.Millisecond==0 // ignore seconds for an absolute match
				&& aDateTime.Hour>=m_startHour && aDateTime.Hour<(m_startHour+CXDateTime.DayTimePeriodRangeLength)
				&& timeInMinuteRange) {
					int leadCols=1;
					if (CXDateTime.IsIn12HourMode && CXDateTime.AmPmDesignatorAtStart) {
						leadCols++;
					}
					// The row is the hour minus m_startHour.
					int rowIndex=aDateTime.Hour-m_startHour;
					// Example with start hour 8, a 15-minute period and 24-hour mode: 10:30 gives
					// row 2 and column 30/15+1 = 3.
					int colIndex=(aDateTime.Minute / CXDateTime.MinutePeriodRangeLength)+leadCols;
					return new Point( colIndex, rowIndex);
			}
			else {
				// Point.Empty is (0,0), which is never a minute cell, so callers can tell a miss
				// from a real position.
				return Point.Empty;
			}
		}//GetPosition
		
		#endregion getter
		
		
		#region Services
		///
		/// SetStartHour
		///
		public void SetStartHour( int anHour) {
			m_startHour=anHour;
			// Row contents depend on m_startHour, so views must rebuild after a change.
			this.fireTableStructureChanged();
		}//SetStartHour
		#endregion
		
		
		#region more
		///////////////////////////////////////////
		// more
		///////////////////////////////////////////
		
		
		////
		// GetMinutePeriodCount
		//
		private int GetMinutePeriodCount() {
			return 60/CXDateTime.MinutePeriodRangeLength;
		}//GetMinutePeriodCount
		
		
		
		/////
		// IsSelectableCell
		//
		private bool IsSelectableCell( int rowIndex, int columnIndex) {
			// Excludes the hour column and any AM/PM column, leaving only minute columns.
			if (CXDateTime.IsIn12HourMode)
				if (CXDateTime.AmPmDesignatorAtStart) return (columnIndex>1);
				else return (columnIndex>0 && columnIndex<(ColumnCount-1));
			else return columnIndex>0;
		}//IsSelectableCell
		
		
		////
		// GetHour
		//
		private object GetHour( int aRowIndex) {
			int stdIndex=m_startHour+aRowIndex;
			return CXDateTime.GetCultureDepHour( stdIndex);
		}//GetHour

		////
		// GetMinute
		//
		private object GetMinute( int aRowIndex, int aColumnIndex) {
			// The first minute column returns the string "00", while later ones return the minute
			// as an int, such as 15 or 30.
			if (aColumnIndex==0) return "00";
			else return aColumnIndex*CXDateTime.MinutePeriodRangeLength;
		}//GetMinute
		
		////
		// RawGetTime
		//
		private DateTime RawGetTime( int aRowIndex, int aColumnIndex) {
			int hourIndex=1;
			// Only a leading designator shifts the minute columns; a trailing one leaves the hour
			// in column 0.
			if (CXDateTime.IsIn12HourMode && CXDateTime.AmPmDesignatorAtStart) {
				hourIndex++;
			}
			int hour=m_startHour+aRowIndex;
			int minute=(aColumnIndex-hourIndex)*CXDateTime.MinutePeriodRangeLength;
			System.Globalization.Calendar cCal=new System.Globalization.GregorianCalendar();
			// The date part is fixed to 1/1/1 in the Gregorian calendar. An hour of 24 or more, or a
			// negative minute from a non-minute column, throws.
			return new DateTime(1,1,1,hour,minute,0,cCal);
		}//RawGetTime
		#endregion more

	}
}
