namespace Valrozo.CYREZA.Undo
{
  using System;
  using System.Text;
  using Valrozo.CYREZA.Utils;
  
  //-----------------------------------------
	/// <summary>
	/// Represents a human readable name and time for a given state of an entity.
	/// </summary>
  public class CXMementoDescription
  {
    private DateTime m_timeStamp;
    private string m_text;
    
    //---------
    /// <summary>
    /// Constructor CXMementoDescription
    /// </summary>
    public CXMementoDescription(DateTime aTimeStamp, string aText)
    {
      m_timeStamp = aTimeStamp;
      SetText (aText);
    }

    //---------
    /// <summary>
    /// TimeStamp
    /// </summary>
    /// <returns>the time stamp</returns> 
    public DateTime TimeStamp
    {
      get
      {
        return m_timeStamp;
      }
    }

    //---------
    /// <summary>
    /// Text
    /// </summary>
    /// <returns>the text</returns> 
    public string Text
    {
      get
      {
        return m_text;
      }
      set
      {
        SetText (value);
      }
    }

    //---------
    /// <summary>
    /// SetText
    /// </summary>
    private void SetText (string aText)
    {
      // A null or empty text leaves the previous text in place rather than clearing it; in the
      // constructor this leaves m_text null.
      if (!String.IsNullOrEmpty(aText))
      {
        StringBuilder sb = new StringBuilder (aText.Length);
        // Keeps at most 100 characters and then adds "...". A 150-character text becomes 103
        // characters, and a text of exactly 100 characters is left uncut.
        for (int i=0; i<aText.Length; i++)
        {
          if (i >= 100)
          {
            sb.Append ("...");
            break;
          }
          Char c = aText[i];
          // Control characters such as newlines and tabs become spaces, so the label stays on one
          // line.
          if (Char.IsControl(c))
            sb.Append (' ');
          else
            sb.Append (c);
        }
        m_text = sb.ToString();
      }
    }
    
    /// <summary>
    /// ToString
    /// </summary>
    /// <returns>a string, which identifies the object (normally including a timestamp and a text)</returns> 
    public override string ToString()
    {
      // A default DateTime (zero ticks) means no time is shown, and only the text is returned.
      if (m_timeStamp.Ticks == 0)
        return m_text;
      else
        return CXDateTime.FormatTimeForCurrCulture(m_timeStamp) + "  " + m_text;
    }
  }
}
