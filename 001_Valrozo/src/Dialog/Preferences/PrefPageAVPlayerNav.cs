/*
 * A preferences page for the media player's navigation settings: stop-to-start, millisecond
 * display, and short and long step lengths. AddControls builds and positions the controls and
 * loads their values from the main window's MediaDevice. AcceptValues writes the edited values
 * back to that device. SetStandardValues resets only the controls to the MediaDevice defaults, so
 * the device keeps its settings until the values are accepted.
 */
namespace Valrozo.Dialog.Preferences
{
  using System.ComponentModel;
  using System.Drawing;
  using System.Windows.Forms;

  using Valrozo.CYREZA;
  using static Valrozo.CYREZA.CXResMan;
  using Valrozo.CYREZA.WinAPI;
  using Valrozo.CYREZA.PropStore;
  
  using Valrozo.Ctls;
  using Valrozo.Ctls.TWin;

  using Valrozo.Main;
  
  public class PrefPageAVPlayerNav : PreferencesPage {
    #region ===== Constants------------------------------------------------------------
    #endregion
    #region ===== Instance fields-------------------------------------------------------
    private System.ComponentModel.Container components = null;
    #endregion
    #region ===== Properties------------------------------------------------------------
    /// <summary>
    /// Looks the device up on every access through the application's start window. If that window
    /// is not a MainForm, the as-cast yields null and reading TWMediaDevice throws.
    /// </summary>
    private MediaDevice MDevice {
       get {
         MainForm w = CXWinApplication.CurrentApplication.StartWindow as MainForm;
         return w.TWMediaDevice;
       }
    }

    #endregion
    #region ===== Instance variables----------------------------------------------------
    private NumericUpDown m_nudAVShortStep;
    private Label         m_lblAVShortStep;
    private NumericUpDown m_nudAVLongStep;
    private Label         m_lblAVLongStep;
    private CheckBox      m_ckbxAVStopToStart;
    private CheckBox      m_ckbxAVShowMilliSecs;
    #endregion

    #region ===== Constructors----------------------------------------------------------
    public PrefPageAVPlayerNav() : base(false) {
      InitializeComponent();
      L_Init();
    }

    #endregion
    #region ===== Destructor------------------------------------------------------------
    protected override void Dispose(bool disposing) {
      if (disposing) {
        if (components != null) {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// The L_Disposed guard makes repeated calls do nothing after the first.
    /// </summary>
    public override void L_Dispose() {
      if (!L_Disposed) {
        base.L_Dispose();
      }
    }
    #endregion
    #region ===== Methods---------------------------------------------------------------
    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
    }
    private void L_Init() {
    }
    #region  PreferencesPage
    /// <summary>
    /// Widths and the right-aligned x positions are taken from ClientRectangle at the time of the
    /// call, and the anchors then keep them in place when the page is resized. Layout is suspended
    /// while the controls are built.
    /// </summary>
    protected override void AddControls() {
      m_nudAVShortStep = new NumericUpDown();
      m_lblAVShortStep = new Label();
      m_nudAVLongStep = new NumericUpDown();
      m_lblAVLongStep = new Label();
      m_ckbxAVStopToStart = new CheckBox();
      m_ckbxAVShowMilliSecs = new CheckBox();
      SuspendLayout();

      // General Options--------
      m_ckbxAVStopToStart.Text = RM.GetString("dlgPrefMediaWinAVStopToStart");
      m_ckbxAVStopToStart.Size = new Size(ClientRectangle.Width, 21);
      m_ckbxAVStopToStart.Location = new Point(0, 0);
      m_ckbxAVStopToStart.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
      m_ckbxAVStopToStart.Checked = MDevice.StopToStart;
      m_ckbxAVStopToStart.TabIndex = 0;

      m_ckbxAVShowMilliSecs.Text = RM.GetString("dlgPrefMediaWinAVShowMSecs");
      m_ckbxAVShowMilliSecs.Size = new Size(ClientRectangle.Width, 21);
      // Controls are stacked downward, each placed from the Bottom of the one above, so they must
      // be sized and positioned in this order.
      m_ckbxAVShowMilliSecs.Location = new Point(0, m_ckbxAVStopToStart.Bottom+5);
      m_ckbxAVShowMilliSecs.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
      m_ckbxAVShowMilliSecs.Checked = MDevice.ShowMilliseconds;
      m_ckbxAVShowMilliSecs.TabIndex = 1;

      // Navigation Options-------
      m_lblAVShortStep.Size = new Size(40, 13);
      m_lblAVShortStep.AutoSize = true;
      // Placed 2 pixels lower than the short-step spinner, which uses Bottom+12, so the label text
      // lines up with the spinner's text.
      m_lblAVShortStep.Location = new Point(0, m_ckbxAVShowMilliSecs.Bottom+12+2);
      m_lblAVShortStep.TabIndex = 3;
      string str = RM.GetString("dlgPrefMediaWinAVShortStep");
      // The resource text receives the allowed minimum and maximum as format arguments, so the
      // label shows the same range the spinner enforces.
      m_lblAVShortStep.Text = string.Format(str, MediaDevice.STN_LENGTH_SHORTSTEP_MIN, MediaDevice.STN_LENGTH_SHORTSTEP_MAX);

      m_nudAVShortStep.Size = new Size(60, 20);
      // Right-aligned: x is ClientRectangle.Right minus the 60-pixel width.
      m_nudAVShortStep.Location = new Point(ClientRectangle.Right-m_nudAVShortStep.Width, m_ckbxAVShowMilliSecs.Bottom+12);
      m_nudAVShortStep.Minimum = MediaDevice.STN_LENGTH_SHORTSTEP_MIN;
      m_nudAVShortStep.Maximum = MediaDevice.STN_LENGTH_SHORTSTEP_MAX;
      m_nudAVShortStep.DecimalPlaces = 0;
      m_nudAVShortStep.Increment = 10;
      m_nudAVShortStep.TabIndex = 4;
      m_nudAVShortStep.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
      // Minimum and Maximum are set before Value because NumericUpDown throws
      // ArgumentOutOfRangeException for a value outside its range; a stored length outside these
      // limits would therefore throw here.
      m_nudAVShortStep.Value = MDevice.ShortStepLength;

      m_lblAVLongStep.Size = new Size(40, 13);
      m_lblAVLongStep.AutoSize = true;
      m_lblAVLongStep.Location = new Point(0, m_nudAVShortStep.Bottom+5+2);
      m_lblAVLongStep.TabIndex = 5;
      str = RM.GetString("dlgPrefMediaWinAVLongStep");
      m_lblAVLongStep.Text = string.Format(str, MediaDevice.STN_LENGTH_LONGSTEP_MIN, MediaDevice.STN_LENGTH_LONGSTEP_MAX);

      m_nudAVLongStep.Size = new Size(60, 20);
      // Shares the short-step spinner's left edge, so both spinners form one right-anchored
      // column.
      m_nudAVLongStep.Location = new Point(m_nudAVShortStep.Left, m_nudAVShortStep.Bottom+5);
      m_nudAVLongStep.Minimum = MediaDevice.STN_LENGTH_LONGSTEP_MIN;
      m_nudAVLongStep.Maximum = MediaDevice.STN_LENGTH_LONGSTEP_MAX;
      m_nudAVLongStep.DecimalPlaces = 0;
      m_nudAVLongStep.Increment = 100;
      m_nudAVLongStep.TabIndex = 6;
      m_nudAVLongStep.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
      m_nudAVLongStep.Value = MDevice.LongStepLength;

      Controls.AddRange(new Control[] { m_nudAVLongStep,
                                        m_lblAVLongStep,
                                        m_nudAVShortStep,
                                        m_lblAVShortStep,
                                        m_ckbxAVShowMilliSecs,
                                        m_ckbxAVStopToStart});
      // Layout is resumed without an immediate pass, then PerformLayout runs one pass for all the
      // added controls together.
      ResumeLayout(false);
      PerformLayout();
    }
    
    internal override void CheckValues() {
      base.CheckValues();
    }
    
    /// <summary>
    /// Each value is written straight to the live device. The int casts lose nothing, because both
    /// spinners have no decimal places and their limits are whole numbers.
    /// </summary>
    internal override void AcceptValues() {
      MediaDevice md = MDevice;
      int n         = (int)m_nudAVShortStep.Value;
      md.ShortStepLength = n;

      n             = (int)m_nudAVLongStep.Value;
      md.LongStepLength = n;
      md.StopToStart = m_ckbxAVStopToStart.Checked;
      md.ShowMilliseconds = m_ckbxAVShowMilliSecs.Checked;
    }
  
    /// <summary>
    /// The millisecond option resets to a literal false, whereas the other three settings use
    /// MediaDevice constants.
    /// </summary>
    protected override void SetStandardValues() {
      m_nudAVShortStep.Value = MediaDevice.STN_LENGTH_SHORTSTEP;
      m_nudAVLongStep.Value = MediaDevice.STN_LENGTH_LONGSTEP;
      m_ckbxAVStopToStart.Checked = MediaDevice.STN_STOP_TO_START_STATE;
      m_ckbxAVShowMilliSecs.Checked = false;
    }
    #endregion
    #endregion
  }

}
