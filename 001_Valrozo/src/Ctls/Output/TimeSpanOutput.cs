/*
 * Times an operation from construction until DoFinallyOps. Construction sets the start window's
 * cursor to the wait cursor unless it already is one, registers this instance as message
 * coordinator for the given ID and records the start time. DoFinallyOps posts the elapsed time as
 * a message, unregisters the coordinator and restores the default cursor.
 */
using Valrozo.Main;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Utils;
using Valrozo.Ctls.TWin;

namespace Valrozo.Ctls.Output
{
  /// <summary>Measures the duration of an operation and reports it as an output message.</summary>
  public class TimeSpanOutput
  {
    private string  m_msgCoordID;
    private bool    m_cursorSet;
    private System.DateTime m_startTime;

    /// <summary>Initializes a new instance of the TimeSpanOutput class.</summary>
    public TimeSpanOutput(string aMsgCoordinatorID)
    {
      m_msgCoordID = aMsgCoordinatorID;
      L_Init();
    }

    private void L_Init()
    {
      MainForm mainForm = CXWinApplication.CurrentApplication.StartWindow as MainForm;
      // True only when this instance switched the cursor, so a wait cursor that was already
      // showing is not reset here.
      m_cursorSet       = mainForm.Cursor != System.Windows.Forms.Cursors.WaitCursor;
      if(m_cursorSet)
        mainForm.Cursor = System.Windows.Forms.Cursors.WaitCursor;
      Valrozo.Ctls.TWin.Output.Inst.SetMessageCoordinator(this, m_msgCoordID);

      m_startTime     = System.DateTime.Now;
    }

    public void DoFinallyOps(string aMsg, string aProcName)
    {
      System.DateTime endTime         = System.DateTime.Now;
      System.TimeSpan durationTime    = endTime.Subtract(m_startTime);
      string          sDurationTime   = CXDateTime.FormatTimeSpanToSecsForCurrCulture(durationTime);
      // aMsg is a format string: {0} receives the formatted duration and {1} the process name.
      string          msg             = string.Format(aMsg, sDurationTime, aProcName);
      Valrozo.Ctls.TWin.Output.Inst.AddMessage(m_msgCoordID, msg);
      Valrozo.Ctls.TWin.Output.Inst.ResetMessageCoordinator(this, m_msgCoordID);

      if(m_cursorSet)
      {
        MainForm mainForm = CXWinApplication.CurrentApplication.StartWindow as MainForm;
        mainForm.Cursor = System.Windows.Forms.Cursors.Default;
      }
    }
  }
}
