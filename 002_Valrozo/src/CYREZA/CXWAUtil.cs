namespace Valrozo.CYREZA {
    using System;
    using System.Windows.Forms;
    public sealed class CXWAUtil {

        /// <summary>
        /// A private constructor, so only the static members are used.
        /// </summary>
        private CXWAUtil() {
        }

        public static void WARemoveCtl(Control aContainerCtl, Control anItem)
        {
            // Removes only when present, so a second call does nothing.
            if (aContainerCtl.Controls.Contains(anItem)) aContainerCtl.Controls.Remove(anItem);
        }
        public static DateTime GetLocalTimeFromUtc(DateTime aUtcDate)
        {
            // get local time from conversion
            DateTime retVal = TimeZone.CurrentTimeZone.ToLocalTime(aUtcDate);

            // check DST
            DateTime now = DateTime.Now;
            bool nowdst = TimeZone.CurrentTimeZone.IsDaylightSavingTime(now);
            bool valuedst = TimeZone.CurrentTimeZone.IsDaylightSavingTime(retVal);
            // we use current local culture time everywhere, therefore we assume all tz changes apply
            TimeZone tz = TimeZone.CurrentTimeZone;
            // The delta is taken from the value's year, not the current year.
            System.Globalization.DaylightTime daylightTime = tz.GetDaylightChanges(retVal.Year);
            // now is in daylight and value is not -> add
            if (nowdst) {
                if (!valuedst) {
                    if (daylightTime != null) {
                        retVal = retVal.Add(daylightTime.Delta);
                    }
                }
            }
            else {
                // value is in daylight and now is not -> subtract
                if (valuedst) {
                    if (daylightTime != null) {
                        retVal = retVal.Subtract(daylightTime.Delta);
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// The body is empty. Passing the caught exception marks it as used.
        /// </summary>
        public static void L_Ignore(Object anObject)
        {
        }
    }
}
