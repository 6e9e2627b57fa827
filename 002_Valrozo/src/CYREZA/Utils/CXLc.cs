/*
 * Holds one decoded key: its timestamp, its product id and a storage form that CXLkCtlr sets. It
 * adds a validity check and a days-left count over those values.
 */
namespace Valrozo.CYREZA.Utils
{
    using System;
    using System.Globalization;

    class CXLc
    {
        private DateTime m_dt;
        // product id
        private int m_pid;
        private string m_obflck;

        internal CXLc(DateTime dt, int pid)
        {
            m_dt = dt;
            m_pid = pid;
        }

        internal DateTime Dt
        {
            get { return m_dt; }
        }
        internal int Pid
        {
            get { return m_pid; }
        }
        internal string Obflck
        {
            get { return m_obflck; }
            set { m_obflck = value; }
        }

        internal bool IsValid
        {
            get { return (m_dt != DateTime.MinValue && m_pid > 0); }
        }

        /// <summary>
        /// Drops the time of day and compares calendar dates only. A key dated the 1st lasts until
        /// the 21st, so on the 15th this returns 6, and from the 21st on it returns 0.
        /// </summary>
        internal int Remtstd
        {
            get {
                DateTime dt = new DateTime(m_dt.Year, m_dt.Month, m_dt.Day,
                    CultureInfo.InvariantCulture.Calendar);
                dt = dt.AddDays(20);
                DateTime now = DateTime.Now.ToUniversalTime();
                now = new DateTime(now.Year, now.Month, now.Day,
                    CultureInfo.InvariantCulture.Calendar);
                if (now >= dt) {
                    return 0;
                }
                else {
                    TimeSpan ts = dt.Subtract(now);
                    return ts.Days;
                }
            }
        }
    }
}
