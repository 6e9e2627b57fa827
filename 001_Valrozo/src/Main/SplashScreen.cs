using System;
using System.Drawing;
using System.Data;
using System.Text;
using System.Resources;
using System.Windows.Forms;
using System.Threading;
using System.Globalization;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Form;
using Valrozo.CYREZA.Utils;
using Valrozo.Main;
using Valrozo.CYREZA.Dialog;
using Valrozo.CYREZA.Dialog.MessageBox;
using Valrozo.CYREZA.Help;
using Valrozo.CYREZA.Theme;


namespace Valrozo.Main
{
	public class SplashScreen : Valrozo.CYREZA.Form.CXSplashScreen
	{
    //- static data members (2) ---------------------------------------------------------------
    static int   CYREZA_GAP = 5;
    /// <summary>
    /// Left inset of every label; L_PreferredWidth counts it on both sides.
    /// </summary>
    static int   CYREZA_LEFTPOS = 4;

    /// <summary>
    /// Switches both ValVer and the label filling between the beta and the licence-check paths.
    /// </summary>
    static bool    IS_BETA = false;
   
    static DateTime BETA_ENDDATE = new DateTime(2012, 11, 15, 23, 59, 59);

    /// <summary>
    /// Written only by ValVer; read by the constructor and the LicText and ShortAppVersionDesc
    /// properties.
    /// </summary>
    private static string ms_licText;
    private static string ms_licAbbr;
    /// <summary>
    /// Assigned in ValVer's non-beta path even when the check fails, and may then be null.
    /// </summary>
    private static CXLc    ms_lc;    // in case of valid license set the informations

    //- data members (3) ----------------------------------------------------------------------
    private System.Windows.Forms.Label lblPrgVer;
    private System.Windows.Forms.Label lblCopyright;
    private System.Windows.Forms.Label lblRegNo;
    private System.Windows.Forms.Label lblRegID;
    private System.Windows.Forms.Label m_lblLicType;
    private System.Windows.Forms.Label lblRegHint;
    private System.Windows.Forms.Label m_lblAddHnt;
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    //- constructor (1) -----------------------------------------------------------------------
    public SplashScreen()
    {
      InitializeComponent();
      L_Init();
    }

    //- protected overriden methods (2) -------------------------------------------------------
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.Size = new System.Drawing.Size(300,300);
      this.Text = "SplashScreen";
    }

    //- public methods (0) -------------------------------------------------------------------


    //- private methods (4) -------------------------------------------------------------------
    private void L_Init()
    {
      lblPrgVer   = new System.Windows.Forms.Label();
      lblCopyright = new System.Windows.Forms.Label();
      lblRegNo = new System.Windows.Forms.Label();
      lblRegID = new System.Windows.Forms.Label();
      m_lblLicType = new System.Windows.Forms.Label();
      lblRegHint = new System.Windows.Forms.Label();
      m_lblAddHnt = new System.Windows.Forms.Label();
      // The labels are added between SuspendLayout and ResumeLayout, so the panel lays them out
      // once rather than after each addition.
      this.TextPanel.SuspendLayout();
      // 
      // lblPrgVer
      // 
      lblPrgVer.Location = new System.Drawing.Point(CYREZA_LEFTPOS, 10);
      lblPrgVer.Name = "lblPrgVer";
      lblPrgVer.Click += new System.EventHandler(this.winClose_Click);
      // 
      // lblCopyright
      // 
      lblCopyright.Location = new System.Drawing.Point(CYREZA_LEFTPOS, 40);
      lblCopyright.Name = "lblCopyright";
      lblCopyright.Click += new System.EventHandler(this.winClose_Click);
      // 
      // lblRegNo
      // 
      lblRegNo.Location = new System.Drawing.Point(CYREZA_LEFTPOS, 64);
      lblRegNo.Name = "lblRegNo";
      lblRegNo.Click += new System.EventHandler(this.winClose_Click);
      // 
      // lblRegID
      // 
      lblRegID.Location = new System.Drawing.Point(CYREZA_LEFTPOS, 96);
      lblRegID.Name = "lblRegID";
      lblRegID.Click += new System.EventHandler(this.winClose_Click);
      // 
      // lblLicType
      // 
      m_lblLicType.Location = new System.Drawing.Point(CYREZA_LEFTPOS, 128);
      m_lblLicType.Name = "lblLicType";
      m_lblLicType.Click += new System.EventHandler(this.winClose_Click);
      // 
      // lblRegHint
      //
      lblRegHint.Location = new System.Drawing.Point(CYREZA_LEFTPOS, 150);
      lblRegHint.Name = "lblRegHint";
      lblRegHint.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      lblRegHint.Click += new System.EventHandler(this.winClose_Click);
      // 
      // lblBetaRun  - the same pos is used for two different content
      // 
      m_lblAddHnt.Location = new System.Drawing.Point(CYREZA_LEFTPOS, 172);
      m_lblAddHnt.Name = "lblBetaRun";
      m_lblAddHnt.Click += new System.EventHandler(this.winClose_Click);
      // 
      // this.TextPanel
      // 
      this.TextPanel.Controls.AddRange(new Control[] {  lblPrgVer,
                                                        lblCopyright,
                                                        lblRegNo,
                                                        lblRegID,
                                                        m_lblLicType,
                                                        lblRegHint,
                                                        m_lblAddHnt});
      this.TextPanel.ResumeLayout();

      // - fill all the labels
      lblPrgVer.Text = FullAppVersionDesc;
      lblCopyright.Text = CXResMan.RM.GetString("msgLCopyright");
      lblRegNo.Text = CXResMan.RM.GetString("dlgSplashRegID");
      // Placeholder that stays only in beta mode; the licence path replaces it with ms_lc.Obflck.
      lblRegID.Text = @"x x x x - x x x x - x x x x - x x x x";
      m_lblLicType.Text = CXResMan.RM.GetString("dlgProdRegLblLicType");
      lblRegHint.Text = ms_licText;

      // The beta path does not touch ms_lc, which stays unset when IS_BETA is on.
      if (IS_BETA)
      {
        lblRegHint.BackColor = Color.FromArgb(245, 249, 251);
        lblRegHint.ForeColor = Color.Red;

        StringBuilder wSb = new StringBuilder();
        
        wSb.Append(CXResMan.RM.GetString("msgLBetaRunsUntil"));
        wSb.Append("  ");
        // The date is formatted with the current culture, which ValVer may have switched to en-US.
        IFormatProvider wFr = System.Threading.Thread.CurrentThread.CurrentCulture;
        wSb.Append(BETA_ENDDATE.Date.ToString("d", wFr));
        m_lblAddHnt.Text = wSb.ToString();
        m_lblAddHnt.Visible = true;
      }
      else
      {
        lblRegID.Text = ms_lc.Obflck;
        // Pid 1 colours the hint dark blue, Pid 2 leaves it black, and Pid 20 colours it dark
        // green and fills the extra line from Remtstd.
        switch (ms_lc.Pid)
        {
          case 1: lblRegHint.ForeColor = System.Drawing.Color.DarkBlue; break;
          case 2: /* standard (black) */ break;
          case 20: 
              lblRegHint.ForeColor = System.Drawing.Color.DarkGreen; 
              string wFormat = CXResMan.RM.GetString("msgLEvalLicRemain");
              m_lblAddHnt.Text = string.Format(wFormat, ms_lc.Remtstd); 
              break;
        }
        // Every case except Pid 2 gets the light background behind the hint.
        if (ms_lc.Pid != 2)
          lblRegHint.BackColor = Color.FromArgb(245, 249, 251);
        m_lblAddHnt.Visible = (ms_lc.Pid == 20); 
      }
      
      // - get the splash image
      ResourceManager wRm = new ResourceManager(typeof(SplashScreen));
      // - set the image and all the sizes
      SplashImage = (Bitmap)wRm.GetObject(@"pboLogo.Image");

      // Order matters: sizes come from the text, positions from the sizes, and recalcSize needs
      // both plus the image.
      initSizes();
      calcPositions();
      recalcSize();
    }

    private void initSizes()
    {
      lblPrgVer.Width = lblPrgVer.PreferredWidth;
      lblPrgVer.Height = lblPrgVer.PreferredHeight;

      lblCopyright.Width = lblCopyright.PreferredWidth;
      lblCopyright.Height = lblCopyright.PreferredHeight;

      lblRegNo.Width = lblRegNo.PreferredWidth;
      lblRegNo.Height = lblRegNo.PreferredHeight;

      lblRegID.Width = lblRegID.PreferredWidth;
      lblRegID.Height = lblRegID.PreferredHeight;

      m_lblLicType.Width = m_lblLicType.PreferredWidth;
      m_lblLicType.Height = m_lblLicType.PreferredHeight;

      // Four extra pixels, because this label can have a background colour and should not fit its
      // text tightly.
      lblRegHint.Width = lblRegHint.PreferredWidth + 4;
      lblRegHint.Height = lblRegHint.PreferredHeight + 4;

      m_lblAddHnt.Width = m_lblAddHnt.PreferredWidth + 4;
      m_lblAddHnt.Height = m_lblAddHnt.PreferredHeight;
    }

    private void calcPositions()
    {
      int wGap = lblCopyright.Height;
      // - set left
      lblCopyright.Top = lblPrgVer.Bottom + CYREZA_GAP;
      lblRegNo.Top = lblCopyright.Bottom + wGap + CYREZA_GAP;

      lblRegID.Top = lblRegNo.Bottom + CYREZA_GAP;

      m_lblLicType.Top = lblRegID.Bottom + wGap + CYREZA_GAP;

      lblRegHint.Top = m_lblLicType.Bottom + CYREZA_GAP;

      m_lblAddHnt.Top = lblRegHint.Bottom + wGap + CYREZA_GAP;
    }

    #region Properties
    //- protected methods (0) -----------------------------------------------------------------
    //- internal methods (4) ------------------------------------------------------------------
    internal static string LicText { get { return ms_licText; } }
    /// <summary>
    /// Set by ValVer to "beta", "eval", "pe" or "pro", and otherwise left unset.
    /// </summary>
    internal static string LicAbbr { get { return ms_licAbbr; } }

    internal static string FullAppVersionDesc
    {
      get
      {
        // Fallback text used when no application object exists yet.
        string wAppName = "- - - ";
        if (CXWinApplication.CurrentApplication != null)
          wAppName = CXWinApplication.CurrentApplication.Name;
        return wAppName + " Version " + ExtendedAppVersion;
      }
    }
    
    internal static string ShortAppVersionDesc
    {
      get
      {
        string wAppName = "- - - ";
        // The licence abbreviation is included only when an application object exists.
        if (CXWinApplication.CurrentApplication != null)
          wAppName = CXWinApplication.CurrentApplication.Name + " " + ms_licAbbr;
        return wAppName + " " + AppVersion;
      }
    }

    internal static string ExtendedAppVersion
    {
      get
      {
        string wReturn = AppVersion;
        // A version starting with "0." gets " (Beta)" added. "1.0.9" comes back unchanged.
        if (wReturn.StartsWith(@"0."))
        {
          wReturn += " (Beta)";
        }
        return wReturn;
      }
    }

    internal static string AppVersion
    {
      get
      {
        return @"1.0.9";
      }
    }

    /// <summary>
    /// Returns true only when a licence text was set. On any failure it shows an error box named
    /// after anAppName and returns false.
    /// </summary>
    internal static bool ValVer(string anAppName)
    {
      // - with "key:control+shift" the english version
      //   of the splash screen will ne shown
      if (Control.ModifierKeys == (Keys.Shift | Keys.Control))
      {
        Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("en-US");
        if (Thread.CurrentThread.CurrentUICulture.IsNeutralCulture)
          Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
        else
          Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture;
      }

      string wErr = null;
      string wMsg = null;
      if (IS_BETA)
      {
        // After the end date, the beta path fails with the beta messages. Before it, the beta
        // licence text is used.
        if (DateTime.Now > BETA_ENDDATE)
        {
          StringBuilder wSb = new StringBuilder();
          wSb.Append(CXResMan.RM.GetString("msgLBetaRunsUntil")); 
          wSb.Append(BETA_ENDDATE.ToShortDateString());
          wErr = wSb.ToString();
          wSb.Length = 0;
          wSb.Append(CXResMan.RM.GetString("msgLNewBetaHint")); 
          wSb.Append("\n\n");
          wSb.Append(CXResMan.RM.GetString("msgLWebSiteHint")); 
          wMsg = wSb.ToString();
        }
        else
        {
          ms_licText = CXResMan.RM.GetString("msgLBetaV");
          ms_licAbbr = "beta";
        }
      }
      else
      {
        CXLkCtlr wLkc = new CXLkCtlr(anAppName);
        CXLc wLc = wLkc.Gclc();
        if (wLc == null)
        {
          Int32 wRemDays = -1;
          // - no local license, we first look for the test stat
          wLc = wLkc.Gtstlc();
          if (wLc == null)
          {
            // - no test stat we allow to install a new started eval
            //   stat. This new started stat is getting read
            wLc = wLkc.Ststper();
          }
          if (wLc != null)
          {
            // Only Pid 20 with IsValid is accepted in this fallback path. Any nonzero Remtstd
            // counts as remaining time, while 0 gives the expired messages.
            if (wLc.Pid == 20 && wLc.IsValid)
            {
              wRemDays = wLc.Remtstd;
              if (wRemDays != 0)
              {
                ms_licText = CXResMan.RM.GetString("dlgProdRegLicTypeEval");
                ms_licAbbr = "eval";
              }
              else
              {
                wErr = CXResMan.RM.GetString("msgLEvalLicExpired");
                wMsg = CXResMan.RM.GetString("msgLEvalLicExpiredHnt") + "\n\n" +
                      CXResMan.RM.GetString("msgLWebSiteHint");
              }
            }
            else
              wErr = @"lerr";
          }
          else
            wErr = @"lerr";
        }
        else
        {
          // A local CXLc is accepted only with Pid 1 or 2. Pid 20 is handled only in the fallback
          // path above, and here falls to default.
          if (wLc.IsValid)
          {
            switch (wLc.Pid)
            {
              case 1:
                ms_licText = CXResMan.RM.GetString("dlgProdRegLicTypePE"); 
                ms_licAbbr = "pe";
                break;
              case 2:
                ms_licText = CXResMan.RM.GetString("dlgProdRegLicTypePro"); 
                ms_licAbbr = "pro";
                break;
              default:
                // "lerr" is an internal marker that is swapped for the generic invalid-licence
                // texts below.
                wErr = @"lerr";
                break;
            }
          }
          else
          {
            wErr = @"lerr";
          }
        }
        ms_lc = wLc;
      }

      if (wErr != null)
      {
        if (wErr == @"lerr")
        {
          wErr = CXResMan.RM.GetString("msgLErrLicInvalid");
          wMsg = CXResMan.RM.GetString("msgLErrLicInvalidHnt");
        }
        CXMessageBox.ShowMessage(anAppName, CXIconType.Error,
                                  wErr, wMsg,
                                  CXMessageType.Close, false, null, null, CXDefaultButton.None); 

        return false;
      }
      else
        return true;
    }
    //- public methods (0) --------------------------------------------------------------------
    //- public Properties (0) -----------------------------------------------------------------
    public override int L_PreferredHeight 
    { 
      get 
      {
        // IS_BETA is tested first, so beta mode never reads ms_lc. The extra hint line counts only
        // in beta mode or for Pid 20, matching its visibility.
        if ((IS_BETA) || (ms_lc.Pid == 20))
        {
          return m_lblAddHnt.Bottom + CYREZA_GAP;
        }
        else
        {
          return lblRegHint.Bottom + CYREZA_GAP;
        }
      }
    }

    public override int L_PreferredWidth 
    { 
      get 
      {
        // Takes the widest of the fixed labels plus the left inset on both sides; m_lblAddHnt is
        // not part of this maximum.
        int wW = Math.Max(lblPrgVer.Width, lblCopyright.Width);
        wW = Math.Max(wW, lblRegNo.Width);
        wW = Math.Max(wW, lblRegID.Width);
        wW = Math.Max(wW, m_lblLicType.Width);
        wW = Math.Max(wW, lblRegHint.Width);
        return wW + 2 * CYREZA_LEFTPOS;
      }
    }  
    #endregion
  }
}
