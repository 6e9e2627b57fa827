using System.ComponentModel;
using System.Windows.Forms;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Ctls.TWin;

namespace Valrozo.Ctls.DesPage
{
  /// <summary>
  /// Base page for results that depend on parameters: it flags stale results in the status info and
  /// logs timing for each recompute.
  /// </summary>
  public class GenParDepResultDesPage : GenDesPageWithSelection
  {
    private int m_pageResultCounter;
    private bool m_parametersChanged;
    private bool m_firstProcessingPerformed;
    private CXStatusInfo m_currStatusInfo;
    private System.ComponentModel.IContainer components = null;

    #region Construtor / Init / Dispose
    public GenParDepResultDesPage(Valrozo.Ctls.TWin.Design aDesWin, int aPageResultCounter)
      : base(aDesWin)
    {
      InitializeComponent();
      // The counter is fixed at construction and exposed as ResultNumber.
      m_pageResultCounter = aPageResultCounter;
      L_Init();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if ( components != null )
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
    }
    private void L_Init()
    {
      m_parametersChanged = false;
      m_firstProcessingPerformed = false;
      m_currStatusInfo = null;
    }
    #endregion

    public override CXStatusInfo StatusInfo
    {
      get { return m_currStatusInfo; }
    }
    
    #region close
    public override void l_close()
    {
      base.l_close();
    }
    #endregion

    #region abstract
    protected virtual string GetMsgResultNotInSync()
    {
      return null;
    }
    protected virtual string GetMsgProcessingPerformed()
    {
      return "{0}: {1}";
    }
    protected virtual string GetMsgProcessingAborted()
    {
      return "{0}: {1}";
    }
    /// <summary>
    /// MessageCoordinatorID (z.B. Timings) wird von Sub-Klasse zurückgegeben
    /// </summary>
    protected virtual string MessageCoordinatorID
    {
      get
      {
        return "none";
      }
    }
    /// <summary>
    /// Liefert Sichtbarkeit einer bestimmten Instanz
    /// </summary>
    protected virtual bool ResultIsVisible
    {
      get
      {
        return false;
      }
    }
    /// <summary>
    /// Fügt von der Sub-Klasse alles ein, was berechnet werden
    /// muss. Danach erfolgt die Anzeige der Resultate im GUI durch
    /// dis Funktion der Sub-Klasse.
    /// Aufgerufen von PerformProcessingWithProtocol(), die das
    /// Zeit-Protokoll erzeugt und den Wait-Cursor setzt und rücksetzt.
    /// </summary>
    protected virtual void PerformProcessing()
    {
    }
    #endregion abstract
    #region public member (getter/setter)
    /// <summary>
    /// m_pageResultCounter als int
    /// für Seiten-Titel mit Versions-Nummer
    /// </summary>
    public int ResultNumber
    {
      get { return m_pageResultCounter; }
    }
    /// <summary>
    /// Flag das der Anwender die Parameter schon verändert hat
    /// Wird von Sub-Klassen abgefragt, ob noch eine
    /// Neu-Berechnung der Resultate nötig ist
    /// </summary>
    protected bool ParametersChanged
    {
      get
      {
        return m_parametersChanged;
      }
      set
      {
        m_parametersChanged = value;
      }
    }
    /// <summary>
    /// Kennzeichnet das nach auslesen der Parameter Verarbeitung erfolgt ist
    /// Wird von Sub-Klassen verwendet für die Entscheidung: erste Verarbeitung
    /// oder Neu-Berechnung
    /// </summary>
    protected bool FirstProcessingPerformed
    {
      get
      {
        return m_firstProcessingPerformed;
      }
      set
      {
        m_firstProcessingPerformed = value;
      }
    }
    #endregion public member (getter/setter)
    #region protected member
    /// <summary>
    /// m_currStatusInfo setzen: ImageName und Meldungs-Text
    /// </summary>
    protected void SetCurrentStatusInfo(string anImageName, string aMessage)
    {
      m_currStatusInfo = new CXStatusInfo(anImageName, aMessage);
      SetStatusInfo();
    }
    /// <summary>
    /// Daten sind durch Parameter-Änderung ungültig (Ja/Nein)
    /// </summary>
    protected void ShowParametersChanged(bool aVisibleFlag)
    {
      // Nothing happens when the flag already has the requested value.
      if (m_parametersChanged != aVisibleFlag)
      {
        // Setting the stale flag needs a visible result; clearing it is always allowed. While the
        // result is hidden the flag stays false.
        if (!aVisibleFlag || ResultIsVisible)
        {
          m_parametersChanged = aVisibleFlag;
          string msg = null;
          // The warning text and icon appear only after a first run; before that the status info
          // is cleared.
          if (aVisibleFlag && m_firstProcessingPerformed)
            msg = GetMsgResultNotInSync();
          else
            msg = null;
          string iName = null;
          if (aVisibleFlag && m_firstProcessingPerformed)
            iName = "imIcoAttention#it#";
          SetCurrentStatusInfo(iName, msg);
        }
      }
    }
    /// <summary>
    /// Erst Zeit-Protokoll erzeugen, dann SubClass zur Verarbeitung der aktuellen
    /// Parameter auffordern. Schließt Zeit-Protokoll-Eintrag im Finally ab.
    /// Setzt und rücksetzt einen evtl. vorhandene Wait-Cursor.
    /// </summary>
    protected void PerformProcessingWithProtocol()
    {
      // The timing entry is created before processing starts, so the logged time includes the
      // whole run.
      Valrozo.Ctls.Output.TimeSpanOutput messageOut = new Valrozo.Ctls.Output.TimeSpanOutput(MessageCoordinatorID);
      // Stays false if PerformProcessing throws, so the log shows the aborted message.
      bool succ = false;
      Form currParent = CXWinApplication.CurrentApplication.StartWindow;
      currParent.Cursor = Cursors.WaitCursor;
      try
      {
        PerformProcessing();
        succ = true;
      }
      finally
      {
      string msg = GetMsgProcessingPerformed();
      if (!succ)
        msg = GetMsgProcessingAborted();
        // The log entry and cursor reset happen in finally, so they run even when processing
        // throws; the exception still propagates.
        messageOut.DoFinallyOps(msg, this.Text);
        currParent.Cursor = Cursors.Default;
      }
    }
    #endregion protected member
  }
}
