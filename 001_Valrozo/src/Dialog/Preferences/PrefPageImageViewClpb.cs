/*
 * Preferences page for how clipboard images are stored: whether a save dialog shows, the storage
 * folder, the file extension and the image quality. AddControls builds and lays out the controls,
 * fills them from the main window's ImageSaveController and subscribes the folder box and the
 * quality spinner. Edits to those two are mirrored into m_coreValStnFolder and m_coreValImgQual,
 * which hold the values actually kept. An empty folder or a quality of -1 is shown greyed out, and
 * an empty folder box without focus displays placeholder text. CheckValues validates the folder,
 * and AcceptValues writes all four values back to the controller.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Ctls;
using Valrozo.CYREZA.Utils;
using Valrozo.CYREZA.Dialog.MessageBox;
using Valrozo.Main;
using Valrozo.Connector;
using Valrozo.Ctls;
using Valrozo.Ctls.Tools;
using Valrozo.Ctls.ImageDevice;
using Valrozo.Ctls.TWin;

namespace Valrozo.Dialog.Preferences {
  
  public class PrefPageImageViewClpb : PreferencesPage {
    
    private GroupBox m_gbxStorage;
    
    private CheckBox m_ckbxShowSaveDlg;
    
    private Label   m_lblStnFolder;
    private TextBox m_txbStnFolder;
    private Label   m_lblStnFileExt;
    private ComboBox m_cbxStnFileExt;
    private Label   m_lblJpgQuality;
    private NumericUpDown m_nudJpgQuality;
    
    /// <summary>
    /// The folder value that is actually kept. It can be empty while the box shows placeholder
    /// text, and it is what gets validated and saved.
    /// </summary>
    private string   m_coreValStnFolder;
    /// <summary>
    /// Quality value copied from the spinner; -1 is shown greyed out.
    /// </summary>
    private int      m_coreValImgQual;
    
    
    /// <summary>
    /// When false, the change handlers update only the display and do not copy the control's value
    /// into the core fields. It is switched off around programmatic text and value changes.
    /// </summary>
    private bool m_valChangeWithEventHandling;
    
    private System.ComponentModel.Container components = null;
    
    /// <summary>
    /// Reached through the start window, which must be a MainForm; every read goes back through it.
    /// </summary>
    private ClipBoardCtlr ClpBrdController {
      get {

        MainForm mainWin = CXWinApplication.CurrentApplication.StartWindow as MainForm;

        return mainWin.TWImageDevice.ClipboardController;
      }
    }
    
    
    public PrefPageImageViewClpb() : base(false) {
      
      InitializeComponent();
      L_Init();
    }
    
    protected override void Dispose(bool disposing) {
      if( disposing ) {
        if(components != null) {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }
    public override void L_Dispose() {
      if(!L_Disposed) {
        
        // Detach the handlers added in AddControls before the base disposes the page.
        UnRegisterTxbCtl(m_txbStnFolder);
        UnRegisterNudCtl(m_nudJpgQuality);
        
        base.L_Dispose();
      }
    }
    private void UnRegisterTxbCtl(TextBox aTxbCtl) {
      aTxbCtl.TextChanged -= Txb_OnTextChanged;
      aTxbCtl.Enter       -= StnSensControl_OnEnter;
      aTxbCtl.Leave       -= Txb_OnLeave;
    }
    private void UnRegisterNudCtl(NumericUpDown aNudCtl) {
      // Removing a newly created delegate works because delegates compare equal by target and
      // method.
      aNudCtl.ValueChanged -= new EventHandler(Nud_OnValueChanged);
      aNudCtl.Enter        -= new EventHandler(StnSensControl_OnEnter);
      aNudCtl.Leave        -= new EventHandler(Nud_OnLeave);
    }
    
    private void InitializeComponent() {
      components = new System.ComponentModel.Container();
    }
    private void L_Init() {
    }
    
    private void FillFileExtCombo() {
      
      string[] fileExtensions = Valrozo.Ctls.TWin.ImageDevice.IMAGE_FORMATS;

      for (int i = 0; i < fileExtensions.Length; i++) {
        m_cbxStnFileExt.Items.Add(fileExtensions[i]);
      }
    }
      
    private void RegisterTxbCtl(TextBox aTxbCtl) {

      aTxbCtl.TextChanged += Txb_OnTextChanged;
      aTxbCtl.Enter       += StnSensControl_OnEnter;
      aTxbCtl.Leave       += Txb_OnLeave;
    }
    private void RegisterNudCtl(NumericUpDown aNudCtl) {
      
      aNudCtl.ValueChanged += new EventHandler(Nud_OnValueChanged);
      aNudCtl.Enter        += new EventHandler(StnSensControl_OnEnter);
      aNudCtl.Leave        += new EventHandler(Nud_OnLeave);
    }
      
    protected override void AddControls() {
      
      // Turned off again later, before the stored values are loaded into the boxes.
      m_valChangeWithEventHandling = true;
      
      m_gbxStorage        = new GroupBox();
      
      m_ckbxShowSaveDlg   = new CheckBox();
      
      m_lblStnFolder      = new Label();
      m_txbStnFolder      = new TextBox();
      m_lblStnFileExt     = new Label();
      m_cbxStnFileExt     = new ComboBox();
      m_lblJpgQuality     = new Label();
      m_nudJpgQuality     = new NumericUpDown();

      m_gbxStorage.SuspendLayout();
      this.SuspendLayout();
      
      m_ckbxShowSaveDlg.Text       = CXResMan.RM.GetString("dlgPrefLinkWinShowSaveDlg");
      // The width fills the page minus the group box's side spacings; the folder box uses the same
      // sizing.
      m_ckbxShowSaveDlg.Size       = new Size(ClientRectangle.Width - Stn_GrpBxSpacing_Left - Stn_GrpBxSpacing_Right, 21);
      m_ckbxShowSaveDlg.Location   = new Point(Stn_GrpBxSpacing_Left, Stn_GrpBxSpacing_Top);
      m_ckbxShowSaveDlg.Anchor     = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      m_ckbxShowSaveDlg.Checked    = ClpBrdController.ImageSaveController.ShowSaveDialog;
      m_ckbxShowSaveDlg.TabIndex   = 0;
      
      string labelFormat = CXResMan.RM.GetString("dlgPrefImgViewerScsStnFolder");
      
      // The resource format gets AppConnector.LINKFILES_DIR inserted into its placeholder.
      m_lblStnFolder.Text          = String.Format(labelFormat, AppConnector.LINKFILES_DIR);      
      
      m_lblStnFolder.Size          = new Size(300, 15);
      m_lblStnFolder.Location      = new Point(Stn_GrpBxSpacing_Left, m_ckbxShowSaveDlg.Bottom + 12);
      m_lblStnFolder.TabIndex      = 1;
      
      m_txbStnFolder.Size          = new Size(ClientRectangle.Width - Stn_GrpBxSpacing_Left - Stn_GrpBxSpacing_Right, 22);
      m_txbStnFolder.Location      = new Point(Stn_GrpBxSpacing_Left, m_lblStnFolder.Bottom);
      m_txbStnFolder.Anchor        = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      m_txbStnFolder.TabIndex      = 2;

      int labelTop = m_txbStnFolder.Bottom + 5;

      m_lblStnFileExt.Text          = CXResMan.RM.GetString("dlgPrefImgViewerScsStnFileExt");
      
      m_lblStnFileExt.Size          = new Size(240, 15);
      m_lblStnFileExt.Location      = new Point(Stn_GrpBxSpacing_Left, labelTop);
      m_lblStnFileExt.TabIndex      = 4;
      
      m_cbxStnFileExt.Size          = new Size(50, 21);
      
      // Computes a top that centers the combo box vertically on its label.
      int compTop = CXPaintUtil.GetCenteredAlignedTop(m_lblStnFileExt, m_cbxStnFileExt);
      
      // Placed 140 pixels in from the right spacing and anchored right, so it keeps that position
      // when the page widens.
      m_cbxStnFileExt.Location      = new Point(ClientRectangle.Right - Stn_GrpBxSpacing_Right - m_cbxStnFileExt.Width - 140, compTop);
      m_cbxStnFileExt.Anchor        = AnchorStyles.Top | AnchorStyles.Right;
      
      m_cbxStnFileExt.DropDownStyle = ComboBoxStyle.DropDownList;
      
      FillFileExtCombo();

      m_cbxStnFileExt.TabIndex      = 5;

      m_cbxStnFileExt.SelectedItem = ClpBrdController.ImageSaveController.StnFileExtension;

      // The next row starts 5 pixels below whichever of the label and the combo box reaches lower.
      labelTop = Math.Max(m_lblStnFileExt.Bottom, m_cbxStnFileExt.Bottom) + 5;

      m_lblJpgQuality.Text         = CXResMan.RM.GetString("dlgPrefImgViewerScsJpgQual");
      m_lblJpgQuality.Size         = new Size(240, 15);
      m_lblJpgQuality.Location     = new Point(Stn_GrpBxSpacing_Left, labelTop);
      m_lblJpgQuality.TabIndex     = 6;

      m_nudJpgQuality.Name         = "nudScsJpgQuality";
      // Lets the spinner go down to -1, which SyncNudForeColor shows greyed out.
      m_nudJpgQuality.Minimum      = -1;
      m_nudJpgQuality.Size = new Size(50, 21);
      
      compTop = CXPaintUtil.GetCenteredAlignedTop(m_lblJpgQuality, m_nudJpgQuality);
      
      m_nudJpgQuality.Location     = new Point(ClientRectangle.Right - Stn_GrpBxSpacing_Right - m_nudJpgQuality.Width - 140, compTop);
      m_nudJpgQuality.Anchor       = AnchorStyles.Top | AnchorStyles.Right;      
      m_nudJpgQuality.TabIndex     = 7;


      m_gbxStorage.ForeColor = ForeColor;
      
      m_gbxStorage.Text      = CXResMan.RM.GetString("dlgPrefLinkWinStorage");

      // The group box height ends below the quality label, plus the bottom spacing.
      m_gbxStorage.Size = new Size(ClientRectangle.Width, m_lblJpgQuality.Bottom + Stn_GrpBxSpacing_Bottom);
      m_gbxStorage.Location = new Point(0, 0);
      m_gbxStorage.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      m_gbxStorage.TabIndex = 0;
      
      m_gbxStorage.Controls.AddRange(new Control[] {
          m_nudJpgQuality,
          m_lblJpgQuality,
          
          m_cbxStnFileExt,
          m_lblStnFileExt,
          m_txbStnFolder,
          m_lblStnFolder,
          
          m_ckbxShowSaveDlg});
      
      Controls.AddRange(new Control[] {
          m_gbxStorage});
      
      
      // Handlers are attached before the boxes are filled, so filling them runs the handlers with
      // the flag off.
      RegisterTxbCtl(m_txbStnFolder);
      RegisterNudCtl(m_nudJpgQuality);
      
      // Core values are read first, so the handlers, which run with the flag off, leave them as
      // loaded.
      m_coreValStnFolder        = ClpBrdController.ImageSaveController.CoreStnFolder;
      m_coreValImgQual          = ClpBrdController.ImageSaveController.ImageQuality;
      
      m_valChangeWithEventHandling = false;
      
      // With the flag off this text is only displayed; if it is empty, the handler puts in the
      // placeholder, because the box has no focus.
      m_txbStnFolder.Text       = ClpBrdController.ImageSaveController.StnFolder;

      // Turned off again because the text handler switches the flag back on after inserting the
      // placeholder.
      m_valChangeWithEventHandling = false;
      
      // This raises ValueChanged only if the value differs, and the core value is left alone; a
      // value of -1 turns the flag back on in the handler.
      m_nudJpgQuality.Value     = ClpBrdController.ImageSaveController.ImageQuality;
      
      m_valChangeWithEventHandling = true;
      
      // Both controls are greyed out here without regard to focus when their core values are empty
      // or -1.
      SyncTbxForeColor(m_txbStnFolder, false);
      
      SyncNudForeColor(m_nudJpgQuality, false);

      m_gbxStorage.ResumeLayout(false);
      m_gbxStorage.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
    
    internal override void CheckValues() {
      
      // throws STN Exception
      ClpBrdController.ImageSaveController.EnsureValidStnFolder(m_coreValStnFolder);
      
      // Validates the core folder value, not the displayed text, so the placeholder itself is
      // never checked.
      base.CheckValues();
    }

    internal override void AcceptValues() {
      
      ClipBoardCtlr clpBrdCtlr = ClpBrdController;

      ImageSaveCtlr imgSaveCtlr = clpBrdCtlr.ImageSaveController;
      
      imgSaveCtlr.ShowSaveDialog      = m_ckbxShowSaveDlg.Checked;
      
      // Saves the core values, so an empty folder is stored as empty even while the box shows the
      // placeholder.
      imgSaveCtlr.StnFolder           = m_coreValStnFolder;
      // The cast gives null when no extension is selected.
      imgSaveCtlr.StnFileExtension    = m_cbxStnFileExt.SelectedItem as string;
      imgSaveCtlr.ImageQuality        = m_coreValImgQual;
    }

    protected override void SetStandardValues() {
      
      // The flag stays on, as AddControls leaves it. Clearing the box therefore copies an empty
      // folder into the core value, and setting the spinner to -1 copies -1.
      m_ckbxShowSaveDlg.Checked = false;
      
      m_txbStnFolder.Text = "";
      
      m_cbxStnFileExt.SelectedItem = "png";
      
      m_nudJpgQuality.Value = -1;
    }
    protected override void OnForeColorChanged(EventArgs e) {
      
      base.OnForeColorChanged(e);
      
      // The group box does not exist yet if the fore color changes before AddControls runs.
      if(m_gbxStorage!=null) {
        m_gbxStorage.ForeColor = ForeColor;
      }  
    }
    
    /// <summary>
    /// Maps the control's Name to its core value; an unknown name falls back to -1 and so greys the
    /// control.
    /// </summary>
    private void SyncNudForeColor(Control aCtl, bool checkFocus) {

      int coreValue = -1;
      
      switch(aCtl.Name) {
        case "nudScsJpgQuality":
          coreValue = m_coreValImgQual;
          break;
      }
      
      SyncNudForeColor(aCtl, coreValue, checkFocus);

    }
    
    private void SyncNudForeColor(Control aCtl, int aCoreValue, bool checkFocus) {
      
      // With checkFocus set, a focused control keeps the default color even at -1.
      if (aCoreValue == -1 && (!checkFocus || !aCtl.Focused)) {
        aCtl.ForeColor = WinTextHeavyDisabledColor;
      } else {
        // Color.Empty lets the control take its inherited fore color again.
        aCtl.ForeColor = Color.Empty;
      }
    }
    
    private void SyncTbxForeColor(Control aCtl, bool checkFocus) {
    
      string coreValue = m_coreValStnFolder;
      
      if(coreValue=="" && (!checkFocus || !aCtl.Focused)) {        
        aCtl.ForeColor = WinTextHeavyDisabledColor;
      } else {
        aCtl.ForeColor = Color.Empty;
      }
    }
    
    
    /// <summary>
    /// Entering either control restores the normal color. For an empty core folder it also clears
    /// the placeholder, and because the box now has focus no placeholder comes back.
    /// </summary>
    private void StnSensControl_OnEnter(object sender, EventArgs e) {
      
      Control ctl = sender as Control;
      
      if(ctl!=null) {
        ctl.ForeColor = Color.Empty;
        if(ctl == m_txbStnFolder && string.IsNullOrEmpty(m_coreValStnFolder)) {
          ctl.Text = "";
        }
      }
    }
    private void Nud_OnLeave(object sender, EventArgs e) {
      
      NumericUpDown nudCtl = sender as NumericUpDown;
      
      if(nudCtl!=null) {
        SyncNudForeColor(nudCtl, false);
      }      
    }

    private void Txb_OnLeave(object sender, EventArgs e) {

      TextBox txbCtl = sender as TextBox;
      
      if(txbCtl!=null) {     
        // An empty box gets the placeholder back with the flag off, so the core folder stays
        // empty.
        if(string.IsNullOrEmpty(txbCtl.Text)) {
          m_valChangeWithEventHandling = false;
          txbCtl.Text = "clipboard";
          m_valChangeWithEventHandling = true;
        }
        SyncTbxForeColor(txbCtl, false);
        
        // sanity test
        try {
          // A bad folder is only reported in a message and focus still leaves the box; CheckValues
          // repeats the check on accept.
          ClpBrdController.ImageSaveController.EnsureValidStnFolder(m_coreValStnFolder);
        } catch(CXStnException dirEx) {
          CXMessageBox.ShowInputErrorMessage(dirEx);
        }
      }
    }
    private void Nud_OnValueChanged(object sender, EventArgs e) {
      
      NumericUpDown nudCtl = sender as NumericUpDown;
      
      if(nudCtl!=null) {
        
        // The decimal is truncated to int; with no decimal places set on the spinner, its values
        // are whole numbers.
        int nonSignedVal = (int)nudCtl.Value;
        
        if(m_valChangeWithEventHandling) {

          switch(nudCtl.Name) {
            
            case "nudScsJpgQuality":
              m_coreValImgQual = nonSignedVal;
              break;
          }
        }
        
        // A value of -1 switches core copying back on, even when this change arrived with the flag
        // off.
        if(nonSignedVal==-1) {
          m_valChangeWithEventHandling = true;
        }
        
        // Focus is checked, so the spinner keeps the default color while it is being edited.
        SyncNudForeColor(nudCtl, true);
      }
            
    }
    
    private void Txb_OnTextChanged(object sender, EventArgs e) {
      
      TextBox txbCtl = sender as TextBox;
      
      if(txbCtl!=null) {
        
        if(m_valChangeWithEventHandling) {
          m_coreValStnFolder = txbCtl.Text;
        }
        
        // An emptied box without focus shows the placeholder text; the flag stops that text from
        // becoming the chosen folder, which stays empty.
        if(string.IsNullOrEmpty(txbCtl.Text) && !txbCtl.Focused) {
          m_valChangeWithEventHandling = false;
          txbCtl.Text = "clipboard";
          m_valChangeWithEventHandling = true;
        }
        
        // With focus checked, the box is never greyed while being typed in, even when the core
        // folder is empty.
        SyncTbxForeColor(txbCtl, true);
      }
    }
    
  }
}
