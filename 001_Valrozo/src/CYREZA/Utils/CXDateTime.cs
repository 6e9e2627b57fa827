using System;
using System.Globalization;
using System.Threading;

namespace Valrozo.CYREZA.Utils
{
    /// <summary>
    /// static
    /// </summary>
    public class CXDateTime
    {
        #region static and const definition
        /// <summary>
        /// Allowed calendar count range for both range editors is 1 to 3; values outside fall back
        /// to the per-editor default.
        /// </summary>
        internal const int STN_DATE_CALCOUNT_MIN = 1;
        internal const int STN_DATE_CALCOUNT_MAX = 3;
        internal const int STN_DATE_CALCOUNT_STN = 2;
        internal const int STN_DATETIME_CALCOUNT_STN = 1;
        internal const bool STN_DATETIME_CALWEEKSHOW_STN = true;
        /// <summary>
        /// Lazily created singleton; the culture values are read once on first access, so a later
        /// culture change is not picked up.
        /// </summary>
        private static CXDateTime sm_inst;

        /// <summary>
        /// way to call instance of this singleton class
        /// </summary>
        internal static CXDateTime SInst
        {
            get
            {
                // Creation is not locked, so two threads on first access could each build an
                // instance.
                if (sm_inst == null)
                {
                    // the one and only instance
                    sm_inst = new CXDateTime();
                }

                return sm_inst;
            }
        }


        /// <summary>
        /// the length of one day time period controls in the 
        /// default graphic time year chart when the duration of a column is one day
        /// </summary>
        public static int DayTimePeriodRangeLength
        {
            get { return 8; }		//  8 hours
        }

        /// <summary>
        /// the minutes time period length in STN uniform time unit part selectors
        /// </summary>
        public static int MinutePeriodRangeLength
        {
            get { return 15; }		// 15 minutes
        }
        #endregion static and const definitions

        #region minute to hour conversions
        #region hour/12-hour conversions
        #region fields
        private bool m_isIn12HourMode = false;
        private bool m_amPmDesignatorAtStart = true;
        // m_amDesignator and m_pmDesignator are taken from regional settings
        private string m_amDesignator;
        private string m_pmDesignator;
        #endregion fields

        public static bool IsIn12HourMode
        {
            get { return SInst.m_isIn12HourMode; }
        }

        public static bool AmPmDesignatorAtStart
        {
            get { return SInst.m_amPmDesignatorAtStart; }
        }

        /// <summary>
        /// no tick marked time string (standard: AM)
        /// </summary>
        public static string AmDesignator
        {
            get { return SInst.m_amDesignator; }
        }

        /// <summary>
        /// no tick marked time string (standard: PM)
        /// </summary>
        public static string PmDesignator
        {
            get { return SInst.m_pmDesignator; }
        }

        /// <summary>
        /// Hours 0 to 11 are AM, 12 to 23 are PM, e.g. 12 gives PM and 0 gives AM.
        /// </summary>
        public static string GetAmPmDesignator(int anHour)
        {
            if (anHour < 12)
                return SInst.m_amDesignator;
            else
                return SInst.m_pmDesignator;
        }

        /// <summary>
        /// In 12-hour mode 13 becomes "1 PM" or "PM 1" depending on designator position; otherwise
        /// the 24-hour number as is.
        /// </summary>
        public static string GetFormattedHour(int anHour)
        {
            if (CXDateTime.IsIn12HourMode)
            {
                if (CXDateTime.AmPmDesignatorAtStart)
                    return CXDateTime.GetAmPmDesignator(anHour) + " " + CXDateTime.GetCultureDepHour(anHour);
                else
                    return CXDateTime.GetCultureDepHour(anHour) + " " + CXDateTime.GetAmPmDesignator(anHour);
            }
            else
            {
                return anHour.ToString();
            }
        }


        /// <summary>
        /// Maps a 24-hour value to 12-hour display: 0 becomes 12, 13 to 23 become 1 to 11, 12 stays
        /// 12. Unchanged outside 12-hour mode.
        /// </summary>
        public static int GetCultureDepHour(int anHour)
        {
            int retHour = anHour;
            if (IsIn12HourMode)
            {
                if (retHour == 0)
                    retHour = 12;
                else if (retHour > 12)
                    retHour -= 12;
            }

            return retHour;
        }
        #endregion hour/12-hour conversions
        #endregion minute to hour conversions

        #region UI
        #region fields
        private int m_dateTimeCalCount;
        private int m_dateCalCount;
        #endregion

        private event EventHandler m_calEdCalCountChangedEvent;

        public event EventHandler CalEdCalCountChangedEvent
        {
            // Add and remove lock on this singleton so concurrent subscribers do not lose each
            // other.
            add
            {
                lock (this)
                {
                    // multithread safety code 
                    m_calEdCalCountChangedEvent += value;
                }
            }
            remove
            {
                lock (this)
                {
                    // multithread safety code 
                    m_calEdCalCountChangedEvent -= value;
                }
            }
        }

        #region show calendar weeks
        private bool m_showCalendarWeek;

        public static bool ShowCalendarWeek
        {
            get { return SInst.m_showCalendarWeek; }
            set { SInst.m_showCalendarWeek = value; }
        }
        #endregion

        #region calendar count

        public static int DateTimeEditorCalCount
        {
            get { return SInst.m_dateTimeCalCount; }
            set { SInst.SetDateTimeEditorCalCount(value); }
        }

        public static int DateEditorCalCount
        {
            get { return SInst.m_dateCalCount; }
            set { SInst.SetDateEditorCalCount(value); }
        }

        /// <summary>
        /// Out-of-range values become the default of 1; the event is raised whenever the incoming
        /// value differs, even if the stored value ends up unchanged.
        /// </summary>
        private void SetDateTimeEditorCalCount(int aValue)
        {
            if (m_dateTimeCalCount != aValue)
            {
                if (aValue < STN_DATE_CALCOUNT_MIN
                    || aValue > STN_DATE_CALCOUNT_MAX)
                {
                    m_dateTimeCalCount = STN_DATETIME_CALCOUNT_STN;
                }
                else
                {
                    m_dateTimeCalCount = aValue;
                }

                this.OnCalEdCalCountChangedEvent();
            }
        }

        /// <summary>
        /// Same rule as SetDateTimeEditorCalCount but with default 2.
        /// </summary>
        private void SetDateEditorCalCount(int aValue)
        {
            if (m_dateCalCount != aValue)
            {
                if (aValue < STN_DATE_CALCOUNT_MIN
                    || aValue > STN_DATE_CALCOUNT_MAX)
                {
                    m_dateCalCount = STN_DATE_CALCOUNT_STN;
                }
                else
                {
                    m_dateCalCount = aValue;
                }

                this.OnCalEdCalCountChangedEvent();
            }
        }

        private void OnCalEdCalCountChangedEvent()
        {
            // Delegate is read twice without a local copy, so an unsubscribe on another thread
            // between the check and the call could leave it null.
            if (this.m_calEdCalCountChangedEvent != null)
                this.m_calEdCalCountChangedEvent(this, EventArgs.Empty);
        }
        #endregion calendar count

        #endregion UI

        #region date and time

        #region constructor
        private CXDateTime()
        {
            this.L_Init();
        }
        #endregion constructor

        private void L_Init()
        {
            // recognize format of time culture-dependent by test if shortest time format contains a 'h'
            // but it is not completely sure that it is really culture-dependent
            string shortTimePattern = System.Threading.Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortTimePattern;
            // A lowercase 'h' in the short time pattern means a 12-hour clock, e.g. "h:mm tt";
            // "HH:mm" gives 24-hour mode.
            m_isIn12HourMode = shortTimePattern.IndexOf('h') >= 0;

            // recognize if time format contains am/pm designator that it is at start of formatted time string
            m_amPmDesignatorAtStart = shortTimePattern.StartsWith("t");

            // retrieve designators
            m_amDesignator = System.Threading.Thread.CurrentThread.CurrentCulture.DateTimeFormat.AMDesignator;
            m_pmDesignator = System.Threading.Thread.CurrentThread.CurrentCulture.DateTimeFormat.PMDesignator;

            // recognize calendar count in daterange editor
            m_dateCalCount = STN_DATE_CALCOUNT_STN;

            // recognize calendar count in datetimerange editor
            m_dateTimeCalCount = STN_DATETIME_CALCOUNT_STN;

            // retrieve if calendarweeks should be shown in default month editors
            m_showCalendarWeek = STN_DATETIME_CALWEEKSHOW_STN;
        }

        public static System.DayOfWeek FirstDayOfWeek
        {
            get
            {
                CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
                return culture.DateTimeFormat.FirstDayOfWeek;
            }
        }

        public static string[] MonthNames
        {
            get
            {
                CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
                return culture.DateTimeFormat.MonthNames;
            }
        }

        /// <summary>
        /// Abbreviated day names
        /// </summary>
        public static string[] AbbrDayNames
        {
            get
            {
                CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
                return culture.DateTimeFormat.AbbreviatedDayNames;
            }
        }

        /// <summary>
        /// Culture week number, corrected for year end: a week above 52 becomes 1 when the date one
        /// week later is in week 2, e.g. a late December day that belongs to the next year's first
        /// week.
        /// </summary>
        public static int GetWeekNo(System.DateTime aDateTime)
        {
            CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            int week = culture.Calendar.GetWeekOfYear(aDateTime, culture.DateTimeFormat.CalendarWeekRule, culture.DateTimeFormat.FirstDayOfWeek);

            if (week > 52)
            {
                DateTime weekTest = aDateTime.AddDays(7);		// adding one week and testing the result
                int weekTestResult = culture.Calendar.GetWeekOfYear(weekTest, culture.DateTimeFormat.CalendarWeekRule, culture.DateTimeFormat.FirstDayOfWeek);
                if (weekTestResult == 2)
                    week = 1;
            }

            return week;
        }

        #region general datetime formatting
        public static string FormatDateTimeForCurrCulture(System.DateTime aDateTime)
        {
            System.IFormatProvider culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            return aDateTime.ToString("G", culture);
        }

        public static string FormatDateForCurrCulture(System.DateTime aDateTime)
        {
            System.IFormatProvider culture = System.Threading.Thread.CurrentThread.CurrentCulture;

            return aDateTime.ToString("d", culture);
        }

        public static string FormatTimeForCurrCulture(System.DateTime aDateTime)
        {
            System.IFormatProvider culture = System.Threading.Thread.CurrentThread.CurrentCulture;

            return aDateTime.ToString("T", culture);
        }

        /// <summary>
        /// formats the expected datetime into the culture-dependent year/month format
        /// </summary>
        /// <param name="aDateTime">datetime value to convert into formatted string</param>
        /// <returns>formatted string with year and month</returns>
        public static string FormatYearMonthForCurrCulture(System.DateTime aDateTime)
        {
            System.IFormatProvider culture = System.Threading.Thread.CurrentThread.CurrentCulture;

            return aDateTime.ToString("Y", culture);
        }

        /// <summary>
        /// formats timespan to a culture-dependent string containing total seconds
        /// </summary>
        public static string FormatTimeSpanToSecsForCurrCulture(System.TimeSpan aTimeSpan)
        {
            System.IFormatProvider culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // Total seconds with exactly three decimals using the culture's decimal separator,
            // e.g. 90.5 s gives "90.500" or "90,500".
            return aTimeSpan.TotalSeconds.ToString("####0.000", culture);
        }

        /// <summary>
        /// formats the expected datetime into format "yyyy_MM_dd_HHmmss_fff"
        /// to use in string sorting by date and millisecond
        /// </summary>
        /// <param name="aDateTime">datetime to format</param>
        public static string FormatDateTimeExactForSorting(System.DateTime aDateTime)
        {
            string retVal;

            // Fixed-width, most significant field first, so string order equals time order; uses
            // the current culture's calendar.
            retVal = aDateTime.ToString("yyyy_MM_dd_HHmmss");
            // "_00#" pads milliseconds to three digits, e.g. 7 gives "_007" and 250 gives "_250".
            retVal += aDateTime.Millisecond.ToString("_00#");

            return retVal;
        }
        #endregion general datetime formatting

        #endregion date and time
    }
}
