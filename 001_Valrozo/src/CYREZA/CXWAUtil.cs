using System;
using System.Windows.Forms;

namespace Valrozo.CYREZA
{
  // W.A. work-around utility function
  public sealed class CXWAUtil
  {
    /// <summary>
    /// Static helper class; it cannot be instantiated.
    /// </summary>
    private CXWAUtil()
    {
    }

    /// <summary>
    /// Entfernt das Control aus dem Container, falls es darin enthalten ist.
    /// </summary>
    /// <param name="aContainerCtl"></param>
    /// <param name="anItem"></param>
    public static void WARemoveCtl(Control aContainerCtl, Control anItem)
    {
      // Checks first so removing a control that is not a child is a no-op.
      if (aContainerCtl.Controls.Contains(anItem))
        aContainerCtl.Controls.Remove(anItem);
    }

    ///<summary>
    ///Konvertiert eine UTC-DateTime in eine DateTime in der CurrentTimeZone.
    ///berücksichtigt bei Überschreitung der Sommerzeitgrenzen die
    ///Zeitbildung des Datumswertes aus der UTC und nicht aus der lokalen Zeit.
    ///</summary>
    /// <example>
    ///Generell: Lokale Zeit in UTC ausgedrückt: CurrentTimeZone.ToUniversalTime(DateTime).
    ///UTC in lokale Zeit: CurrentTimeZone.ToLocalTime(bug)
    ///<br/>
    ///Buggy in Deutschland:
    ///<br/>
    /// DateTime.ParseExact("2005-03-27T02:00Z", "yyyy-MM-ddTHH:mmZ", null).ToLocalTime() => 27.03.2005 02:00:00
    /// DateTime.ParseExact("2005-03-27T03:00Z", "yyyy-MM-ddTHH:mmZ", null).ToLocalTime() => 27.03.2005 04:00:00
    /// DateTime.ParseExact("2005-03-27T03:00Z", "yyyy-MM-ddTHH:mmZ", null) => 27.03.2005 03:00:00
    /// DateTime.ParseExact("2005-03-27T03:00Z", "yyyy-MM-ddTHH:mmZ", null) => hier wird bereits das Datum, 
    /// welches aus der lokalen Zeit abgeleitet wird falsch berechnet.
    ///<br/>
    ///Richtig:
    ///<br/>
    /// CXWAUtil.GetLocalTimeFromUtc(DateTime.ParseExact("2005-03-27T02:00Z", "yyyy-MM-ddTHH:mmZ", null)) => 27.03.2005 03:00:00
    /// CXWAUtil.GetLocalTimeFromUtc(DateTime.ParseExact("2005-10-30T03:00Z", "yyyy-MM-ddTHH:mmZ", null)) => 30.10.2005 03:00:00
    ///</example> 
    public static DateTime GetLocalTimeFromUtc(DateTime aUtcDate)
    {
      // Converts first, then corrects by the daylight delta depending on whether daylight time
      // applies now versus at the converted instant.
      DateTime vDateTime = System.TimeZone.CurrentTimeZone.ToLocalTime(aUtcDate);
      DateTime vNow = DateTime.Now;
      // Despite its name this flag reflects whether daylight time is in effect now, not at the
      // date being converted.
      bool vXCyrezaDaylightSavingTimeInPast = System.TimeZone.CurrentTimeZone.IsDaylightSavingTime(vNow);
      bool vDaylightSavingCorrected = System.TimeZone.CurrentTimeZone.IsDaylightSavingTime(vDateTime);
      System.TimeZone vTimeZone = System.TimeZone.CurrentTimeZone;
      System.Globalization.DaylightTime vDaylightTime = vTimeZone.GetDaylightChanges(vDateTime.Year);

      // When now is summer time and the result falls in winter time, the delta is added; in the
      // opposite case it is subtracted. A null daylight definition means no correction.
      if (vXCyrezaDaylightSavingTimeInPast)
      {
        if (!vDaylightSavingCorrected && vDaylightTime != null)
          vDateTime = vDateTime.Add(vDaylightTime.Delta);
      }
      else
      {
        if (vDaylightSavingCorrected && vDaylightTime != null)
          vDateTime = vDateTime.Subtract(vDaylightTime.Delta);
      }
      return vDateTime;
    }


    /// <summary>
    /// Virtual key codes, as Windows gives them in key messages.
    /// </summary>
    public const int VK_TAB = 0x09;
    public const int VK_RETURN = 0x0D;
    public const int VK_SPACE = 0x20;
    public const int VK_PRIOR = 0x21;
    public const int VK_NEXT = 0x22;
    public const int VK_END = 0x23;
    public const int VK_HOME = 0x24;
    public const int VK_LEFT = 0x25;
    public const int VK_UP = 0x26;
    public const int VK_RIGHT = 0x27;
    public const int VK_DOWN = 0x28;

    /// <summary>
    /// Intentionally empty; called to mark a caught exception as deliberately ignored.
    /// </summary>
    public static void L_Ignore(Object anObject)
    {
    }

  } 
}
