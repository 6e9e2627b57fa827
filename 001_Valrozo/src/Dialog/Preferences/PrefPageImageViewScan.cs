/*
 * Builds a preferences page for storing scanned images: a group box with two check boxes, a folder
 * text box, a file-extension drop-down and a quality spinner, all filled from the scan
 * controller's ImageSaveCtlr. The folder and quality that get saved are kept in two core-value
 * fields rather than read back from the controls, since the controls may show other values: an
 * empty folder displays "scans", and both an empty folder and a quality of -1 are shown grey. The
 * m_valChangeWithEventHandling flag lets the code set control values without the change handlers
 * copying them into the core fields. CheckValues validates the core folder, AcceptValues writes
 * the check boxes, the selected extension and both core values back to the controller, and
 * L_Dispose removes the handlers that AddControls attached.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Utils;
using Valrozo.Connector;

using Valrozo.Ctls.TWin;
using Valrozo.Ctls.Tools;
using Valrozo.Ctls.ImageDevice;

namespace Valrozo.Dialog.Preferences
{
    /// <summary>
    /// Controls are built in the AddControls override rather than in the constructor, so every
    /// control field stays null until that runs.
    /// </summary>
    public class PrefPageImageViewScan : PreferencesPage
    {
        #region Member Variables

        private GroupBox                               m_gbxStorage;
        private CheckBox                               m_ckbxCopyToClpBrd;
        private CheckBox                               m_ckbxShowSaveDlg;
        private Label                                  m_lblStnFolder;
        private TextBox                                m_txbStnFolder;
        private Label                                  m_lblStnFileExt;
        private ComboBox                               m_cbxStnFileExt;
        private Label                                  m_lblJpgQuality;
        private NumericUpDown                          m_nudJpgQuality;

        /// <summary>
        /// Folder value that AcceptValues saves; it follows the user's typing but not text set
        /// while m_valChangeWithEventHandling is false, so the "scans" placeholder never reaches
        /// it.
        /// </summary>
        private String                                 m_coreValStnFolder;
        /// <summary>
        /// Quality value that AcceptValues saves; it is updated from the spinner only while the
        /// flag is true, and -1 makes the spinner grey.
        /// </summary>
        private int                                    m_coreValImgQual;

        /// <summary>
        /// When true, TextChanged and ValueChanged copy the control value into the core fields;
        /// code sets it false around its own writes so display-only values do not become saved
        /// ones.
        /// </summary>
        private bool                                   m_valChangeWithEventHandling;

        // Required designer variable.
        private System.ComponentModel.Container        components = null;

        #endregion

        #region Construction & Destruction

        /// <summary>
        /// The page's controls are not created here; they come from AddControls.
        /// </summary>
        public PrefPageImageViewScan() :
            base(false)
        {
            InitializeComponent();

            L_Init();
        }


        /// <summary>
        /// Releases the designer container only when disposing is true, then lets the base class
        /// finish.
        /// </summary>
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

        /// <summary>
        /// Detaches the handlers that AddControls attached to the folder box and quality spinner;
        /// the L_Disposed check keeps a second call from detaching them again.
        /// </summary>
        public override void L_Dispose()
        {
            if (!L_Disposed)
            {
                UnRegisterTxbCtl(m_txbStnFolder);
                UnRegisterNudCtl(m_nudJpgQuality);

                base.L_Dispose();
            }
        }

        /// <summary>
        /// Removing through a new EventHandler works because delegates compare equal when they wrap
        /// the same method on the same instance; this must stay in step with RegisterTxbCtl.
        /// </summary>
        private void UnRegisterTxbCtl(TextBox aTxbCtl)
        {
            aTxbCtl.TextChanged -= new EventHandler(Txb_OnTextChanged);
            aTxbCtl.Enter -= new EventHandler(StnSensControl_OnEnter);
            aTxbCtl.Leave -= new EventHandler(Txb_OnLeave);
        }

        /// <summary>
        /// Counterpart of RegisterNudCtl, removing the same three handlers.
        /// </summary>
        private void UnRegisterNudCtl(NumericUpDown aNudCtl)
        {
            aNudCtl.ValueChanged -= new EventHandler(Nud_OnValueChanged);
            aNudCtl.Enter -= new EventHandler(StnSensControl_OnEnter);
            aNudCtl.Leave -= new EventHandler(Nud_OnLeave);
        }

        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion

        #region Member Functions

        private void L_Init()
        {
        }

        /// <summary>
        /// Adds each entry of ImageDevice.IMAGE_FORMATS in order; it runs before SelectedItem is
        /// set, since a drop-down list can only select an item it already holds.
        /// </summary>
        private void FillFileExtCombo()
        {
            String[] extensions = ImageDevice.IMAGE_FORMATS;
            for (int i = 0; i < extensions.Length; i++)
            {
                m_cbxStnFileExt.Items.Add(extensions[i]);
            }
        }

        /// <summary>
        /// Typing updates the core folder, entering clears the grey colour, and leaving re-greys
        /// and validates.
        /// </summary>
        private void RegisterTxbCtl(TextBox aTxbCtl)
        {
            aTxbCtl.TextChanged += new EventHandler(Txb_OnTextChanged);
            aTxbCtl.Enter += new EventHandler(StnSensControl_OnEnter);
            aTxbCtl.Leave += new EventHandler(Txb_OnLeave);
        }

        /// <summary>
        /// Same wiring for the spinner, except that leaving only re-syncs the colour.
        /// </summary>
        private void RegisterNudCtl(NumericUpDown aNudCtl)
        {
            aNudCtl.ValueChanged += new EventHandler(Nud_OnValueChanged);
            aNudCtl.Enter += new EventHandler(StnSensControl_OnEnter);
            aNudCtl.Leave += new EventHandler(Nud_OnLeave);
        }

        /// <summary>
        /// Builds the page top to bottom, placing each control from the bottom of the one above,
        /// with layout suspended until all are added. Handlers are attached only after the controls
        /// exist, and the core fields are loaded before the displayed values are set.
        /// </summary>
        protected override void AddControls()
        {
            m_valChangeWithEventHandling = true;

            m_gbxStorage = new GroupBox();
            m_ckbxCopyToClpBrd = new CheckBox();
            m_ckbxShowSaveDlg = new CheckBox();
            m_lblStnFolder = new Label();
            m_txbStnFolder = new TextBox();
            m_lblStnFileExt = new Label();
            m_cbxStnFileExt = new ComboBox();
            m_lblJpgQuality = new Label();
            m_nudJpgQuality = new NumericUpDown();          
            
            m_gbxStorage.SuspendLayout();
            this.SuspendLayout();

            m_ckbxCopyToClpBrd.Text = CXResMan.RM.GetString("dlgPrefImgViewerScsCpToClpBrd");
            // Width spans the client area minus the left and right spacing, and the Right anchor
            // keeps that margin when the page resizes.
            m_ckbxCopyToClpBrd.Size = new Size(this.ClientRectangle.Width - PreferencesPage.Stn_GrpBxSpacing_Left - PreferencesPage.Stn_GrpBxSpacing_Right, 21);
            m_ckbxCopyToClpBrd.Location = new Point(PreferencesPage.Stn_GrpBxSpacing_Left, PreferencesPage.Stn_GrpBxSpacing_Top);
            m_ckbxCopyToClpBrd.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_ckbxCopyToClpBrd.Checked = ScanController.ImageSaveController.CopyToClipboard;
            m_ckbxCopyToClpBrd.TabIndex = 0;

            m_ckbxShowSaveDlg.Text = CXResMan.RM.GetString("dlgPrefLinkWinShowSaveDlg");
            m_ckbxShowSaveDlg.Size = new Size(this.ClientRectangle.Width - PreferencesPage.Stn_GrpBxSpacing_Left - PreferencesPage.Stn_GrpBxSpacing_Right, 21);
            m_ckbxShowSaveDlg.Location = new Point(PreferencesPage.Stn_GrpBxSpacing_Left, m_ckbxCopyToClpBrd.Bottom + 5);
            m_ckbxShowSaveDlg.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_ckbxShowSaveDlg.Checked = ScanController.ImageSaveController.ShowSaveDialog;
            m_ckbxShowSaveDlg.TabIndex = 1;

            String rmText = CXResMan.RM.GetString("dlgPrefImgViewerScsStnFolder");
            // The resource text is a format string whose placeholder receives
            // AppConnector.LINKFILES_DIR.
            m_lblStnFolder.Text = String.Format(rmText, AppConnector.LINKFILES_DIR); 
            m_lblStnFolder.Size = new Size(300, 15);
            m_lblStnFolder.Location = new Point(PreferencesPage.Stn_GrpBxSpacing_Left, m_ckbxShowSaveDlg.Bottom + 12);
            m_lblStnFolder.TabIndex = 2;

            m_txbStnFolder.Size = new Size(this.ClientRectangle.Width - PreferencesPage.Stn_GrpBxSpacing_Left - PreferencesPage.Stn_GrpBxSpacing_Right, 22);
            m_txbStnFolder.Location = new Point(PreferencesPage.Stn_GrpBxSpacing_Left, m_lblStnFolder.Bottom);
            m_txbStnFolder.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_txbStnFolder.TabIndex = 3;

            // top carries the running vertical position, here 5 pixels below the folder box.
            int top = m_txbStnFolder.Bottom + 5;

            m_lblStnFileExt.Text = CXResMan.RM.GetString("dlgPrefImgViewerScsStnFileExt");
            m_lblStnFileExt.Size = new Size(240, 15);
            m_lblStnFileExt.Location = new Point(PreferencesPage.Stn_GrpBxSpacing_Left, top);
            m_lblStnFileExt.TabIndex = 5;

            m_cbxStnFileExt.Size = new Size(50, 21);
            // The combo's size is set first, then its top is taken from
            // CXPaintUtil.GetCenteredAlignedTop given the label and the combo.
            top = CXPaintUtil.GetCenteredAlignedTop(m_lblStnFileExt, m_cbxStnFileExt);
            // Right-aligned: client right edge minus the right spacing, the combo's 50-pixel width
            // and a further 140; the Top | Right anchor keeps that distance from the right edge.
            m_cbxStnFileExt.Location = new Point(this.ClientRectangle.Right - PreferencesPage.Stn_GrpBxSpacing_Right - m_cbxStnFileExt.Width - 140, top);
            m_cbxStnFileExt.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            m_cbxStnFileExt.DropDownStyle = ComboBoxStyle.DropDownList;
            FillFileExtCombo();
            m_cbxStnFileExt.TabIndex = 6;
            m_cbxStnFileExt.SelectedItem = ScanController.ImageSaveController.StnFileExtension;

            // The next row starts 5 pixels below whichever of the label or the combo reaches
            // lower.
            top = Math.Max(m_lblStnFileExt.Bottom, m_cbxStnFileExt.Bottom) + 5;

            m_lblJpgQuality.Text = CXResMan.RM.GetString("dlgPrefImgViewerScsJpgQual");
            m_lblJpgQuality.Size = new Size(240, 15);
            m_lblJpgQuality.Location = new Point(PreferencesPage.Stn_GrpBxSpacing_Left, top);
            m_lblJpgQuality.TabIndex = 7;

            // The name is the key that SyncNudForeColor and Nud_OnValueChanged switch on, so
            // renaming the control breaks both.
            m_nudJpgQuality.Name = "nudScsJpgQuality";
            // Allows -1, the value SetStandardValues uses and the one that is shown in the grey
            // colour.
            m_nudJpgQuality.Minimum = -1;
            m_nudJpgQuality.Size = new Size(50, 21);
            top = CXPaintUtil.GetCenteredAlignedTop(m_lblJpgQuality, m_nudJpgQuality);
            m_nudJpgQuality.Location = new Point(this.ClientRectangle.Right - PreferencesPage.Stn_GrpBxSpacing_Right - m_nudJpgQuality.Width - 140, top);
            m_nudJpgQuality.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            m_nudJpgQuality.TabIndex = 8;


            m_gbxStorage.ForeColor = this.ForeColor;
            m_gbxStorage.Text = CXResMan.RM.GetString("dlgPrefLinkWinStorage");
            // Height ends at the quality label's bottom plus the bottom spacing; the children's
            // positions are relative to the group box.
            m_gbxStorage.Size = new Size(this.ClientRectangle.Width, m_lblJpgQuality.Bottom + PreferencesPage.Stn_GrpBxSpacing_Bottom);
            m_gbxStorage.Location = new Point(0, 0);
            m_gbxStorage.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_gbxStorage.TabIndex = 0;
            m_gbxStorage.Controls.AddRange(new Control[]{m_nudJpgQuality, m_lblJpgQuality,
                                                         m_cbxStnFileExt, m_lblStnFileExt,
                                                         m_txbStnFolder, m_lblStnFolder,
                                                         m_ckbxShowSaveDlg, m_ckbxCopyToClpBrd});

            this.Controls.AddRange(new Control[]{m_gbxStorage});

            RegisterTxbCtl(m_txbStnFolder);            
            RegisterNudCtl(m_nudJpgQuality);
          
            // init values
            m_coreValStnFolder = ScanController.ImageSaveController.CoreStnFolder;
            m_coreValImgQual = ScanController.ImageSaveController.ImageQuality;

            // With the flag false, the initial text and quality do not overwrite the core values
            // just loaded; Nud_OnValueChanged turns the flag back on by itself for -1, and the
            // flag is set true afterwards in any case.
            m_valChangeWithEventHandling = false;
            m_txbStnFolder.Text = ScanController.ImageSaveController.StnFolder;
            m_valChangeWithEventHandling = false;
            m_nudJpgQuality.Value = ScanController.ImageSaveController.ImageQuality;
            m_valChangeWithEventHandling = true;

            // Passing false ignores focus, so an empty core folder or a -1 quality starts grey.
            SyncTbxForeColor(m_txbStnFolder, false);
            SyncNudForeColor(m_nudJpgQuality, false);

            // Resumes the group box before the page, so both lay out with all controls in place.
            m_gbxStorage.ResumeLayout(false);
            m_gbxStorage.PerformLayout();

            this.ResumeLayout(false);
            this.PerformLayout();
        }
        /// <summary>
        /// Validates the core folder, not the shown text, before the base checks, so the "scans"
        /// placeholder is never what gets checked.
        /// </summary>
        internal override void CheckValues()
        {
            ScanController.ImageSaveController.EnsureValidStnFolder(m_coreValStnFolder);

            base.CheckValues();
        }

        /// <summary>
        /// Fetches the controller once and writes all five settings, taking the folder and quality
        /// from the core fields. Example: after the folder box is cleared it shows "scans", but
        /// StnFolder receives "". The as cast yields null when nothing is selected.
        /// </summary>
        internal override void AcceptValues()
        {
            ScanCtlr             scanCtlr = this.ScanController;
            ImageSaveCtlr        ctlr     = scanCtlr.ImageSaveController;

            ctlr.CopyToClipboard  = m_ckbxCopyToClpBrd.Checked;
            ctlr.ShowSaveDialog   = m_ckbxShowSaveDlg.Checked;
            ctlr.StnFolder        = m_coreValStnFolder;
            ctlr.StnFileExtension = m_cbxStnFileExt.SelectedItem as String;
            ctlr.ImageQuality     = m_coreValImgQual;
        }

        /// <summary>
        /// Resets the controls while the flag is true, so the empty text stores "" as the core
        /// folder and then shows "scans", and -1 is stored as the core quality; the spinner turns
        /// grey, and the folder box turns grey unless it has focus.
        /// </summary>
        protected override void SetStandardValues()
        {
            m_ckbxCopyToClpBrd.Checked = false;
            m_ckbxShowSaveDlg.Checked = false;
            m_txbStnFolder.Text = "";
            m_cbxStnFileExt.SelectedItem = "png";
            m_nudJpgQuality.Value = -1;
        }


        /// <summary>
        /// Passes the page's fore colour on to the group box; the null check covers calls made
        /// before AddControls has created it.
        /// </summary>
        protected override void OnForeColorChanged(EventArgs e)
        {
            base.OnForeColorChanged(e);

            if (m_gbxStorage != null)
            {
                m_gbxStorage.ForeColor = this.ForeColor;
            }
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// Looks up the controller through the application's start window on every access, so a
        /// method that uses it several times keeps a local copy, as AcceptValues does.
        /// </summary>
        private ScanCtlr ScanController
        {
            get
            {                
                Main.MainForm mainForm = CXWinApplication.CurrentApplication.StartWindow as Main.MainForm;
                
                return mainForm.TWImageDevice.ScanController;
            }
        }


        #endregion


        #region private member functions

        /// <summary>
        /// Picks the core value belonging to the control by its Name; an unknown name keeps -1 and
        /// is therefore greyed.
        /// </summary>
        private void SyncNudForeColor(Control aCtl, bool checkFocus)
        {
            int checkValue = -1;

            string n = aCtl.Name;
            if (n != null)
            {
                switch (n)
                {
                    case "nudScsJpgQuality":
                        {
                            checkValue = m_coreValImgQual; break;
                        }
                }
            }

            SyncNudForeColor(aCtl, checkValue, false);
        }

        /// <summary>
        /// Grey when the core value is -1, unless focus checking is on and the control has focus;
        /// otherwise Color.Empty returns the control to its default colour. Example: core 75 gives
        /// the default colour, core -1 gives WinTextHeavyDisabledColor.
        /// </summary>
        private void SyncNudForeColor(Control aCtl, int aCoreValue, bool checkFocus)
        {
            if ((aCoreValue == -1) &&
                !(checkFocus && aCtl.Focused))
            {
                aCtl.ForeColor = this.WinTextHeavyDisabledColor;
            }
            else
            {
                aCtl.ForeColor = Color.Empty;
            }
        }

        /// <summary>
        /// Same rule for the folder box, keyed on m_coreValStnFolder being empty; because the core
        /// value is tested, the "scans" text shown for an empty folder is still greyed.
        /// </summary>
        private void SyncTbxForeColor(Control aCtl, bool checkFocus)
        {
            String checkValue = m_coreValStnFolder;

            if ( (checkValue == "") &&
                 !( checkFocus && aCtl.Focused ) )
            {
                aCtl.ForeColor = this.WinTextHeavyDisabledColor;
            }
            else
            {
                aCtl.ForeColor = Color.Empty;
            }
        }

        #endregion

        #region event handler
        /// <summary>
        /// Entering either registered control drops the grey, so the user edits in the normal
        /// colour.
        /// </summary>
        private void StnSensControl_OnEnter(object sender, System.EventArgs e)
        {
            Control aCtl = sender as Control;
            if (aCtl != null)
            {
                aCtl.ForeColor = Color.Empty;
            }
        }

        /// <summary>
        /// On leave the spinner is greyed again if its core value is -1.
        /// </summary>
        private void Nud_OnLeave(object sender, System.EventArgs e)
        {
            NumericUpDown aNudCtl = sender as NumericUpDown;
            if (aNudCtl != null)
            {
                SyncNudForeColor(aNudCtl, false);
            }
        }

        /// <summary>
        /// Re-greys the box, then validates the core folder; a CXStnException is only reported as
        /// an input error, and the core value stays as typed.
        /// </summary>
        private void Txb_OnLeave(object sender, System.EventArgs e)
        {
            TextBox aTxbCtl = sender as TextBox;
            if (aTxbCtl != null)
            {
                SyncTbxForeColor(aTxbCtl, false);

                try
                {
                    this.ScanController.ImageSaveController.EnsureValidStnFolder(m_coreValStnFolder);
                }

                catch (CXStnException ex)
                {
                    Valrozo.CYREZA.Dialog.MessageBox.CXMessageBox.ShowInputErrorMessage(ex);
                }
            }
        }

        private void Nud_OnValueChanged(object sender, System.EventArgs e)
        {
            NumericUpDown aNudCtl = sender as NumericUpDown;
            if (aNudCtl != null)
            {
                // The decimal value is cast to int; it reaches m_coreValImgQual only while the
                // flag is true and the sender's Name matches.
                int aNewValue = (int)(aNudCtl.Value);

                if (m_valChangeWithEventHandling)
                {
                    string n = aNudCtl.Name;
                    if (n != null)
                    {
                        switch (n)
                        {
                            case "nudScsJpgQuality":
                                {
                                    m_coreValImgQual = aNewValue; break;
                                }
                        }
                    }
                }

                // A value of -1 turns the flag back on, so even a write of -1 made with the flag
                // off leaves event handling enabled.
                if (aNewValue == -1)
                {
                    m_valChangeWithEventHandling = true;
                }

                SyncNudForeColor(aNudCtl, true);
            }
        }

        /// <summary>
        /// Copies the text into the core folder while the flag is true, then puts in the
        /// placeholder when the box is empty.
        /// </summary>
        private void Txb_OnTextChanged(object sender, System.EventArgs e)
        {
            TextBox aTxbCtl = sender as TextBox;
            if (aTxbCtl != null)
            {
                if (m_valChangeWithEventHandling)
                {
                    m_coreValStnFolder = aTxbCtl.Text;
                }

                // An empty box gets "scans" for display only; the flag stops that text from
                // replacing the "" just stored, and the text is selected so that what the user
                // types next replaces it. Example: clearing the box stores "" and shows "scans" in
                // grey once focus leaves.
                if (String.IsNullOrEmpty(aTxbCtl.Text))
                {
                    m_valChangeWithEventHandling = false;
                    aTxbCtl.Text = "scans";
                    aTxbCtl.SelectAll();
                    m_valChangeWithEventHandling = true;
                }

                // Focus is checked here, so the box keeps its normal colour while the user is
                // typing. Example: clearing the box while it has focus stores "", shows "scans"
                // selected in normal colour, and turns grey on leave.
                SyncTbxForeColor(aTxbCtl, true);
            }
        }

        #endregion
    }
}
