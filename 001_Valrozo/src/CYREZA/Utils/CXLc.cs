/*
 * Stores a date and an id, and derives from them a validity flag and a count of whole days left.
 */
using System;
namespace Valrozo.CYREZA.Utils {
  class CXLc {
    private const int STN_DAYS_TO_DATE=20;
    private DateTime m_dt;
    private int m_pid;
    private String m_obflck;
    internal CXLc(DateTime dt,int pid) {
      m_dt=dt;
      m_pid=pid;
    }
    internal DateTime Dt{
      get {return m_dt;}
    }
    internal int Pid{
      get {return m_pid;}
    }
    internal String Obflck {
      get {return m_obflck;}
      set {m_obflck=value;}
    }
    internal bool IsValid{
      get {return (m_dt!=DateTime.MinValue && m_pid>0);}
    }
    /// <summary>
    /// Both dates are cut to the day; the stored date is used as it is, while now is taken in UTC.
    /// With now 5 days after the stored day, the target 20 days after it leaves 15; on or after the
    /// target day the result is 0.
    /// </summary>
    internal int Remtstd {
      get {
        DateTime dtTestExpDt=new DateTime(m_dt.Year,m_dt.Month,m_dt.Day,System.Globalization.CultureInfo.InvariantCulture.Calendar);
        dtTestExpDt=dtTestExpDt.AddDays(STN_DAYS_TO_DATE);
        DateTime dtNow=DateTime.Now.ToUniversalTime();
        dtNow=new DateTime(dtNow.Year,dtNow.Month,dtNow.Day,System.Globalization.CultureInfo.InvariantCulture.Calendar);
        if (dtNow>=dtTestExpDt) return 0;
        TimeSpan ts=dtTestExpDt.Subtract(dtNow);
        return ts.Days;
      }
    }
  }
}
