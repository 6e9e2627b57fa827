namespace Valrozo.CYREZA.Print
{
  /// <summary>
  /// holds the results of one print step: completion flag, last printed marker and next vertical position.
  /// </summary>
  public class CXPrintReturnValues
  {
    private bool    m_printCompleted;
    private object  m_lastPrintedMarker;
    /// <summary>
    /// Vertical position where the next print step should continue.
    /// </summary>
    private float   m_nextYPos;
    // ================

    public CXPrintReturnValues(bool aFlagPrintCompleted, object aLastPrintedMarker, float aNextYPos)
    {
      m_printCompleted = aFlagPrintCompleted;
      m_lastPrintedMarker = aLastPrintedMarker;
      m_nextYPos = aNextYPos;
    }

    public bool PrintCompleted
    {
      get
      {
        return m_printCompleted;
      }
    }

    public object LastPrintedMarker
    {
      get
      {
        return m_lastPrintedMarker;
      }
    }

    public float NextYPosition
    {
      get
      {
        return m_nextYPos;
      }
    }
  }
}
