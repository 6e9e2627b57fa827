/*
 * A preferences page for the internal browser: AddControls creates and stacks the controls and
 * seeds them from the main form's browser, or from the Browser STN defaults when there is no
 * browser. The mode combo box holds TaggedString entries whose Tag is a ContentMode, so selection
 * and read-back go through SetCbxBrwsMode and GetCbxBrwsMode. CheckValues validates the file-type
 * text. AcceptValues writes the control values back to the browser, and SetStandardValues resets
 * only the controls. Every method that touches a control needs AddControls to have run first,
 * because L_Init leaves the fields unset.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Valrozo.Ctls.TWin;
using Valrozo.CYREZA;
using Valrozo.CYREZA.IO;
using Valrozo.Utils;
using Valrozo.Main;
using System.Drawing;
using ContentMode = Valrozo.Ctls.TWin.Browser.ContentMode;

namespace Valrozo.Dialog.Preferences {
  using Browser = Valrozo.Ctls.TWin.Browser;
  /// <summary>
  ///  Preferences page for the internal web browser.
  /// </summary>
  public class PrefPageBrowserWin : PreferencesPage {
    #region (1) constructor
    /// <summary>
    /// Initialisieren der Membervariablen und Füllen der Controls mit Werten.
    /// </summary>
    public PrefPageBrowserWin() : base(false) {
      // 
      // Required for Designer support
      //
      InitializeComponent();
      // L_Init has an empty body, so no control exists after construction; the fields stay null
      // until AddControls creates them.
      L_Init();
    }
    #endregion //(1) constructor

    #region (2) member variables
    /// <summary>
    /// All eight controls are created in AddControls; CheckValues, AcceptValues, SetStandardValues
    /// and the combo helpers dereference them without null checks.
    /// </summary>
    private Label m_lblBrowserUsage;
    private ComboBox m_cbxBrowserMode;
    private Label m_lblSupportedFileTypes;
    private TextBox m_txbSupportedFileTypes;
    private CheckBox m_ckbxElTitleToClpb;
    private CheckBox m_ckbxEmptyPgOnEmptyLnk;
    private CheckBox m_ckbxSuppressScriptErrs;
    private CheckBox m_ckbxUseIECtxMenu;

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    #endregion //member variables

    #region (3) methods

    #region (3.1) init- and dispose-Methoden
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing) {
      // Only the designer container is disposed here; the page's controls sit in Controls and are
      // left to the base class.
      if (disposing) {
        if (components != null) {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    public override void L_Dispose() {
      // The L_Disposed guard keeps repeated calls from reaching base.L_Dispose more than once.
      if (!L_Disposed) {
        base.L_Dispose();
      }
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      components = new System.ComponentModel.Container();
    }    

    private void L_Init() {
    }

    private void FillBrowserModeList() {
      // The default of None stands when the start window is not a MainForm or it has no browser,
      // so the None entry ends up selected.
      ContentMode currCm = ContentMode.None;
      MainForm mainForm = CXWinApplication.CurrentApplication.StartWindow as MainForm;
      if (mainForm != null) {
        if (mainForm.TWBrowser != null) {
          currCm = mainForm.TWBrowser.CurrentMode;
        }
      }
      // Entries are added in a fixed order, and the one equal to the current mode is selected as
      // it is added. Example: a current mode of LocalLinked selects index 1.
      AddBrowserMode(ContentMode.All, currCm);
      AddBrowserMode(ContentMode.LocalLinked, currCm);
      AddBrowserMode(ContentMode.Local, currCm);
      AddBrowserMode(ContentMode.None, currCm);
    }

    private void AddBrowserMode(ContentMode aBrowserMode, ContentMode aCurrBrowserMode) {
      // The combo box shows the localized name, while the Tag keeps the ContentMode value that
      // GetCbxBrwsMode casts back.
      TaggedString ts = new TaggedString(GetBrowserModeName(aBrowserMode), aBrowserMode);
      m_cbxBrowserMode.Items.Add(ts);
      if (aCurrBrowserMode == aBrowserMode) {
        m_cbxBrowserMode.SelectedItem = ts;
      }
    }

    private string GetBrowserModeName(ContentMode aBrowserMode) {
      // The resource key is the prefix plus the enum member name, e.g. Local gives
      // "dlgIntBrwsrModeLocal". Renaming an enum member therefore needs a matching resource entry.
      string propName = "dlgIntBrwsrMode" + aBrowserMode.ToString();
      return CXResMan.RM.GetString(propName);
    }
    #endregion //(3.1) init- and dispose-Methoden

    #region (3.3) create controls
    #region (3.3.1) method AddControls()
    /// <summary>
    /// Each control below the combo box takes its Y position from the Bottom of the control above
    /// it, so the order of these blocks decides the vertical layout.
    /// </summary>
    protected override void AddControls() {
      // (1) create necessary controls
      m_lblBrowserUsage = new System.Windows.Forms.Label();
      m_cbxBrowserMode = new System.Windows.Forms.ComboBox();
      m_lblSupportedFileTypes = new System.Windows.Forms.Label();
      m_txbSupportedFileTypes = new System.Windows.Forms.TextBox();
      m_ckbxElTitleToClpb = new System.Windows.Forms.CheckBox();
      m_ckbxEmptyPgOnEmptyLnk = new System.Windows.Forms.CheckBox();
      m_ckbxSuppressScriptErrs = new System.Windows.Forms.CheckBox();
      m_ckbxUseIECtxMenu = new System.Windows.Forms.CheckBox();

      MainForm mainForm = CXWinApplication.CurrentApplication.StartWindow as MainForm;
      // tWBrowser stays null when the main form or its browser is missing; each control then falls
      // back to a default, except the file-type text box.
      Browser tWBrowser = null;
      if (mainForm != null) {
        tWBrowser = mainForm.TWBrowser;
      }

      // (2) properties
      this.SuspendLayout();
      // lblBrowserUsage
      this.m_lblBrowserUsage.Size = new System.Drawing.Size(40, 13);
      this.m_lblBrowserUsage.AutoSize = true;
      this.m_lblBrowserUsage.Location = new System.Drawing.Point(0, 2);
      this.m_lblBrowserUsage.Text = CXResMan.RM.GetString("dlgPrefBrowserUsage");
      this.m_lblBrowserUsage.TabIndex = 0;
      // cbxBrowserMode
      this.m_cbxBrowserMode.DropDownStyle = ComboBoxStyle.DropDownList;
      this.m_cbxBrowserMode.DropDownWidth = 200;
      this.m_cbxBrowserMode.Margin = new Padding(0, 2, 2, 2);
      this.m_cbxBrowserMode.Size = new System.Drawing.Size(180, 21);
      // The Width of 180 set just above puts the combo box flush against the right edge of the
      // client area, and the Top|Right anchor keeps it there on resize.
      this.m_cbxBrowserMode.Location = new System.Drawing.Point(ClientRectangle.Right - m_cbxBrowserMode.Width, 0);
      this.m_cbxBrowserMode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.m_cbxBrowserMode.TabIndex = 1;
      // The mode list must be filled after the combo box exists and before anything reads its
      // selection.
      FillBrowserModeList();
      // lblSupportedFileTypes
      this.m_lblSupportedFileTypes.Size = new System.Drawing.Size(ClientRectangle.Width, 15);
      // A 12-pixel gap below the combo box separates the mode row from the file-type section.
      this.m_lblSupportedFileTypes.Location = new System.Drawing.Point(0, m_cbxBrowserMode.Bottom + 12);
      this.m_lblSupportedFileTypes.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
      this.m_lblSupportedFileTypes.Text = CXResMan.RM.GetString("dlgPrefBrwsSuppFTypes");
      this.m_lblSupportedFileTypes.TabIndex = 2;
      // txbSupportedFileTypes
      this.m_txbSupportedFileTypes.Multiline = true;
      this.m_txbSupportedFileTypes.Size = new System.Drawing.Size(ClientRectangle.Width, 45);
      this.m_txbSupportedFileTypes.Location = new System.Drawing.Point(0, m_lblSupportedFileTypes.Bottom + 1);
      this.m_txbSupportedFileTypes.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
      this.m_txbSupportedFileTypes.Padding = new Padding(0);
      this.m_txbSupportedFileTypes.Margin = new Padding(0);
      m_txbSupportedFileTypes.ScrollBars = ScrollBars.Vertical;
      // Without a browser the text box stays empty here; the STN file-type default is only written
      // by SetStandardValues.
      if (tWBrowser != null) { 
        this.m_txbSupportedFileTypes.Text = tWBrowser.SupportedFileTypes; 
      }
      this.m_txbSupportedFileTypes.TabIndex = 3;
      // ckbxElTitleToClpb
      this.m_ckbxElTitleToClpb.Text = CXResMan.RM.GetString("dlgPrefBrwsDTitleClpb");
      this.m_ckbxElTitleToClpb.Size = new System.Drawing.Size(ClientRectangle.Width, 21);
      this.m_ckbxElTitleToClpb.Location = new System.Drawing.Point(0, m_txbSupportedFileTypes.Bottom + 5);
      this.m_ckbxElTitleToClpb.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
          | System.Windows.Forms.AnchorStyles.Right)));
      if (tWBrowser != null) {
        this.m_ckbxElTitleToClpb.Checked = tWBrowser.CopyElementTitleToClipboard;
      } else {
        this.m_ckbxElTitleToClpb.Checked = Browser.STN_COPYDOCTITLE_TO_CLPB;
      }
      this.m_ckbxElTitleToClpb.TabIndex = 4;
       // ckbxEmptyPgOnEmptyLnk
      this.m_ckbxEmptyPgOnEmptyLnk.Text = CXResMan.RM.GetString("dlgPrefBrwsEmptyPgLnk");
      this.m_ckbxEmptyPgOnEmptyLnk.Size = new System.Drawing.Size(ClientRectangle.Width, 21);
      this.m_ckbxEmptyPgOnEmptyLnk.Location = new System.Drawing.Point(0, m_ckbxElTitleToClpb.Bottom + 5);
      this.m_ckbxEmptyPgOnEmptyLnk.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
          | System.Windows.Forms.AnchorStyles.Right)));
      if (tWBrowser != null) {
        this.m_ckbxEmptyPgOnEmptyLnk.Checked = tWBrowser.ShowEmptyPageOnEmptyLink;
      } else {
        // This option has no STN constant; false is used here and again in SetStandardValues.
        this.m_ckbxEmptyPgOnEmptyLnk.Checked = false;
      }
      this.m_ckbxEmptyPgOnEmptyLnk.TabIndex = 5;
       // ckbxSuppressScriptErrs
      string suppressScrErrs = CXResMan.RM.GetString("dlgPrefBrwsSupprScriptErrs");
      // The text joins two resource strings with a newline, so this checkbox is 42 high (twice the
      // 21 of the others) and follows the previous control with no 5-pixel gap.
      suppressScrErrs += "\n" + CXResMan.RM.GetString("dlgPrefBrwsSupprScriptErrsHnt");
      this.m_ckbxSuppressScriptErrs.Text = suppressScrErrs;
      this.m_ckbxSuppressScriptErrs.Size = new System.Drawing.Size(ClientRectangle.Width, 42);
      this.m_ckbxSuppressScriptErrs.Location = new System.Drawing.Point(0, m_ckbxEmptyPgOnEmptyLnk.Bottom);
      this.m_ckbxSuppressScriptErrs.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
          | System.Windows.Forms.AnchorStyles.Right)));
      if (tWBrowser != null) {
        this.m_ckbxSuppressScriptErrs.Checked = tWBrowser.SuppressScriptErrors;
      } else {
        this.m_ckbxSuppressScriptErrs.Checked = Browser.STN_SUPPR_SCRIPTERRS;
      }
      this.m_ckbxSuppressScriptErrs.TabIndex = 6;
      // ckbxUseIECtxMenu
      this.m_ckbxUseIECtxMenu.Text = CXResMan.RM.GetString("dlgPrefBrwsUseIECtxMnu");
      this.m_ckbxUseIECtxMenu.Size = new System.Drawing.Size(ClientRectangle.Width, 21);
      // This checkbox sits directly under the two-line checkbox, again with no gap.
      this.m_ckbxUseIECtxMenu.Location = new System.Drawing.Point(0, m_ckbxSuppressScriptErrs.Bottom);
      this.m_ckbxUseIECtxMenu.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
          | System.Windows.Forms.AnchorStyles.Right)));
      if (tWBrowser != null) {
        this.m_ckbxUseIECtxMenu.Checked = tWBrowser.UseIECtxMenus;
      } else {
        this.m_ckbxUseIECtxMenu.Checked = Browser.STN_USE_IECTXMNU;
      }
      this.m_ckbxUseIECtxMenu.TabIndex = 7;
      // (3) initialize controls and add them to the collection
      this.Controls.AddRange(new System.Windows.Forms.Control[] {
        m_ckbxUseIECtxMenu, m_ckbxSuppressScriptErrs, m_ckbxEmptyPgOnEmptyLnk, m_ckbxElTitleToClpb,
           m_txbSupportedFileTypes, m_lblSupportedFileTypes, m_cbxBrowserMode, m_lblBrowserUsage});
      // Layout is resumed without an immediate pass, and PerformLayout then runs one pass over all
      // the added controls.
      this.ResumeLayout(false);
      this.PerformLayout();
    }    
    #endregion //(3.3.1) method AddControls()
    #endregion //(3.3) create controls

    #region (3.5) public methods
    #region (3.5.1) apply- / reset- / standard-Methoden
    internal override void CheckValues() {
      string errMsg = CXResMan.RM.GetString("dlgErrPrefBrwsSuppFTypes");
      // The entered text is checked together with a localized error message and a help key before
      // the base checks run; the base is only reached if this call returns normally.
      CXIOUtils.CheckFileTypesDefinition(m_txbSupportedFileTypes.Text, errMsg, "hdlgPrefPgBrowserWin");
      base.CheckValues();
    }

    internal override void AcceptValues() {
      // Nothing is stored when the start window is not a MainForm or has no browser, so edits on
      // the page are then dropped.
      MainForm mainForm = CXWinApplication.CurrentApplication.StartWindow as MainForm;
      if (mainForm != null) {
        if (mainForm.TWBrowser != null) {
          Browser browser = mainForm.TWBrowser;
          // The mode is always assigned, while the other settings are assigned only when they
          // differ, so their setters run only for real changes.
          browser.CurrentMode = GetCbxBrwsMode();
          if (m_txbSupportedFileTypes.Text != browser.SupportedFileTypes) {
            browser.SupportedFileTypes = m_txbSupportedFileTypes.Text;
          }
          if (m_ckbxElTitleToClpb.Checked != browser.CopyElementTitleToClipboard) {
            browser.CopyElementTitleToClipboard = m_ckbxElTitleToClpb.Checked;
          }
          if (m_ckbxEmptyPgOnEmptyLnk.Checked != browser.ShowEmptyPageOnEmptyLink) {
            browser.ShowEmptyPageOnEmptyLink = m_ckbxEmptyPgOnEmptyLnk.Checked;
          }
          if (m_ckbxSuppressScriptErrs.Checked != browser.SuppressScriptErrors) {
            browser.SuppressScriptErrors = m_ckbxSuppressScriptErrs.Checked;
          }
          if (m_ckbxUseIECtxMenu.Checked != browser.UseIECtxMenus) {
            browser.UseIECtxMenus = m_ckbxUseIECtxMenu.Checked;
          }
        }
      }
    }        

    protected override void SetStandardValues() {
      // Only the controls are reset here; the browser sees these values when AcceptValues runs.
      SetCbxBrwsMode(Browser.STN_BRWSRUSAGE_MODE);
      m_txbSupportedFileTypes.Text = Browser.STN_INTBRWS_FILETYPES;
      m_ckbxElTitleToClpb.Checked = Browser.STN_COPYDOCTITLE_TO_CLPB;
      m_ckbxEmptyPgOnEmptyLnk.Checked = false;
      m_ckbxSuppressScriptErrs.Checked = Browser.STN_SUPPR_SCRIPTERRS;
      m_ckbxUseIECtxMenu.Checked = Browser.STN_USE_IECTXMNU;
    }
    #endregion //(3.5.1) apply- / reset- / standard-Methoden

    /// <summary>
    /// Getter für alle definierten Dateitypen
    /// </summary>
    internal string GetAllFileTypeAssignments() {
      // Returns the raw text box content, whether or not CheckValues has validated it.
      return m_txbSupportedFileTypes.Text;
    }
    #endregion //(3.5) public methods

    #region (3.6) private methods

    #region (3.6.2) combobox-methoden
    /// <summary>
    /// Zugehöriger Eintrag wird gesucht und auf markiert.
    /// </summary>
    /// <param name="aBrwsMode">Zu markierender Eintrag</param>
    private void SetCbxBrwsMode(ContentMode aBrwsMode) {
      // A linear search compares each entry's Tag with the requested mode. If nothing matches, the
      // current selection is left as it is.
      for (int i = 0; i < m_cbxBrowserMode.Items.Count; i++) {
        TaggedString tStrIt = m_cbxBrowserMode.Items[i] as TaggedString;
        if (tStrIt != null) {
          if ((ContentMode)tStrIt.Tag == aBrwsMode) {
            m_cbxBrowserMode.SelectedIndex = i;
            break;
          }
        }
      }
    }

    private ContentMode GetCbxBrwsMode() {
      // Falls back to the STN usage mode when nothing is selected or the selected item is not a
      // TaggedString.
      ContentMode retVal = Browser.STN_BRWSRUSAGE_MODE;
      TaggedString tStr = m_cbxBrowserMode.SelectedItem as TaggedString;
      if (tStr != null) {
        retVal = (ContentMode)tStr.Tag;
      }
      return retVal;
    }
    #endregion //(3.6.2) combobox-methoden
    #endregion //(3.6) private methods
    
		#endregion //(3) methods
	}
}
