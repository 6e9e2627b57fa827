/*
 * Preferences page for storing images from the browser tool. It offers a checkbox for showing the
 * save dialog and a text box for the storage folder, both read from and written back to the image
 * save controller of the main form's browser window. The folder text is mirrored into a core field
 * that validation and acceptance use. An empty entry stays empty there, while the box shows a
 * default folder name in a dimmed color. Leaving the box validates the folder at once, CheckValues
 * validates again, and AcceptValues stores both settings.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Valrozo.CYREZA;
using Valrozo.Connector;
using Valrozo.Ctls.Tools;
using Valrozo.Ctls.TWin;
using Valrozo.CYREZA.Dialog.MessageBox;
using Valrozo.CYREZA.Theme;

namespace Valrozo.Dialog.Preferences
{
    /// <summary>
    /// Summary description for PrefPageBrowserStorage.
    /// </summary>
    public class PrefPageBrowserStorage : PreferencesPage
    {
        #region Controls
        private GroupBox m_gbxBrwsImgStorage;
        private CheckBox m_ckbxShowImgSaveDlg;
        private Label m_lblImgStnFolder;
        private TextBox m_txbImgStnFolder;
        #endregion

        #region Variables
        /// <summary>
        /// Holds the folder value that CheckValues, AcceptValues and the color logic actually use.
        /// It can be empty while the text box shows the default name.
        /// </summary>
        private string m_coreValImgStnFolder;
        /// <summary>
        /// When false, TextChanged does not copy the box text into the core field. Code turns it
        /// off around its own text assignments.
        /// </summary>
        private bool m_valChangeWithEventHandling;
        #endregion

        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        #region Construction
        public PrefPageBrowserStorage()
            : base(false)
        {
            InitializeComponent();
            L_Init();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The L_Disposed check makes handler removal and base disposal happen only once.
        /// </summary>
        public override void L_Dispose()
        {
            if (!L_Disposed
                ) {
                this.UnRegisterTxbCtl(m_txbImgStnFolder);
                base.L_Dispose();
            }
        }

        private void UnRegisterTxbCtl(TextBox aTxbCtl)
        {
            aTxbCtl.TextChanged -= Txb_OnTextChanged;
            // Falls der Focus auf dem Sensitivitäts-Control steht wird
            // die Standardschriftfarbe zur raschen Erkennung verwendet
            aTxbCtl.Enter -= StnSensControl_OnEnter;
            aTxbCtl.Leave -= Txb_OnLeave;
        }

        #endregion

        #region Component Designer generierter Code
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        private void L_Init()
        {
        }
        private void RegisterTxbCtl(TextBox aTxbCtl)
        {
            aTxbCtl.TextChanged += Txb_OnTextChanged;
            // Falls der Focus auf dem Sensitivitäts-Control steht wird
            // die Standardschriftfarbe zur raschen Erkennung verwendet
            aTxbCtl.Enter += StnSensControl_OnEnter;
            aTxbCtl.Leave += Txb_OnLeave;
        }
        #endregion

        #region Anlegen der Controls
        /// <summary>
        /// Stacks the checkbox at the top, the label 12 pixels below it and the text box directly
        /// under the label. The group box is then sized to end Stn_GrpBxSpacing_Bottom below the
        /// text box.
        /// </summary>
        protected override void AddControls()
        {
            m_valChangeWithEventHandling = true;

            #region Controls erzeugen
            m_gbxBrwsImgStorage = new GroupBox();
            m_ckbxShowImgSaveDlg = new CheckBox();
            m_lblImgStnFolder = new Label();
            m_txbImgStnFolder = new TextBox();
            #endregion

            m_gbxBrwsImgStorage.SuspendLayout();
            this.SuspendLayout();

            #region Eigenschaften setzen

            m_ckbxShowImgSaveDlg.Text = CXResMan.RM.GetString("dlgPrefLinkWinShowSaveDlg");
            // The width is the client width minus both side spacings; for example, 400 - 10 - 10
            // gives 380.
            m_ckbxShowImgSaveDlg.Size = new Size(ClientRectangle.Width - Stn_GrpBxSpacing_Left - Stn_GrpBxSpacing_Right
                , 21);
            m_ckbxShowImgSaveDlg.Location = new Point(Stn_GrpBxSpacing_Left, Stn_GrpBxSpacing_Top);
            m_ckbxShowImgSaveDlg.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
            m_ckbxShowImgSaveDlg.Checked = ImgSaveController.ShowSaveDialog;
            m_ckbxShowImgSaveDlg.TabIndex = 0;

            string title = CXResMan.RM.GetString("dlgPrefImgViewerScsStnFolder");
            // The localized title's placeholder receives the link files directory name.
            m_lblImgStnFolder.Text = string.Format(title, AppConnector.LINKFILES_DIR);
            m_lblImgStnFolder.Size = new Size(300, 15);
            m_lblImgStnFolder.Location = new Point(Stn_GrpBxSpacing_Left, m_ckbxShowImgSaveDlg.Bottom + 12);
            m_lblImgStnFolder.TabIndex = 1;

            m_txbImgStnFolder.Size = new Size(ClientRectangle.Width - Stn_GrpBxSpacing_Left - Stn_GrpBxSpacing_Right
                , 22);
            m_txbImgStnFolder.Location = new Point(Stn_GrpBxSpacing_Left, m_lblImgStnFolder.Bottom);
            m_txbImgStnFolder.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
            m_txbImgStnFolder.TabIndex = 2;

            m_gbxBrwsImgStorage.ForeColor = this.ForeColor;
            m_gbxBrwsImgStorage.Text = CXResMan.RM.GetString("dlgPrefBrwsImageStorage");
            m_gbxBrwsImgStorage.Size = new Size(ClientRectangle.Width, m_txbImgStnFolder.Bottom + Stn_GrpBxSpacing_Bottom);
            m_gbxBrwsImgStorage.Location = new Point(0, 0);
            m_gbxBrwsImgStorage.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
            m_gbxBrwsImgStorage.TabIndex = 0;
            m_gbxBrwsImgStorage.Controls.AddRange(new Control[] {
                                                                    m_txbImgStnFolder,
                                                                    m_lblImgStnFolder,
                                                                    m_ckbxShowImgSaveDlg });
            this.Controls.AddRange(new Control[] { m_gbxBrwsImgStorage });
            #endregion

            // Handlers are registered before the stored folder is assigned below, so that
            // assignment already passes through Txb_OnTextChanged.
            this.RegisterTxbCtl(m_txbImgStnFolder);

            // The core value comes from CoreStnFolder and the display from StnFolder. The flag is
            // off during the assignment so TextChanged keeps the core value.
            m_coreValImgStnFolder = ImgSaveController.CoreStnFolder;
            m_valChangeWithEventHandling = false;
            m_txbImgStnFolder.Text = ImgSaveController.StnFolder;
            m_valChangeWithEventHandling = true;
            // Dims the box when the core value is empty, without regard to focus.
            SyncTbxForeColor(m_txbImgStnFolder, false);

            m_gbxBrwsImgStorage.ResumeLayout(false);
            m_gbxBrwsImgStorage.PerformLayout();
            this.ResumeLayout(false);

            this.PerformLayout();
        }
        #endregion

        #region Anwendung
        /// <summary>
        /// A validation failure stops here, before the base checks run.
        /// </summary>
        internal override void CheckValues()
        {
            // Throws Error
            this.ImgSaveController.EnsureValidStnFolder(m_coreValImgStnFolder);

            base.CheckValues();
        }

        /// <summary>
        /// Stores the core value, not the displayed text, so an empty entry is saved as empty even
        /// while the box shows the default name.
        /// </summary>
        internal override void AcceptValues()
        {
            var controller = this.ImgSaveController;
            controller.ShowSaveDialog = m_ckbxShowImgSaveDlg.Checked;
            controller.StnFolder = m_coreValImgStnFolder;
        }
        /// <summary>
        /// Clearing the box fires TextChanged, which empties the core value, refills the box with
        /// the default name and dims it.
        /// </summary>
        protected override void SetStandardValues()
        {
            m_ckbxShowImgSaveDlg.Checked = false;
            m_txbImgStnFolder.Text = "";
        }
        protected override void OnForeColorChanged(EventArgs e)
        {
            base.OnForeColorChanged(e);
            if (m_gbxBrwsImgStorage != null) {
                m_gbxBrwsImgStorage.ForeColor = this.ForeColor;
            }
        }
        #region States of Sensitivity Controls
        /// <summary>
        /// The decision uses the core value, not the control's own text. With checkFocus, a focused
        /// box keeps the normal color even when the core value is empty. Color.Empty resets the
        /// text box to its default color.
        /// </summary>
        private void SyncTbxForeColor(Control aCtl, bool checkFocus)
        {
            string auxFName = m_coreValImgStnFolder;
            if (auxFName == "" && (!checkFocus || !aCtl.Focused)) {
                aCtl.ForeColor = WinTextHeavyDisabledColor;
            }
            else {
                // Reset to Default
                aCtl.ForeColor = Color.Empty;
            }
        }
        #endregion
        #endregion
        #region private Properties
        /// <summary>
        /// Looked up on every access from the application's start window, which must be a MainForm
        /// with a TWBrowser.
        /// </summary>
        private Valrozo.Ctls.Tools.ImageSaveCtlr ImgSaveController
        {
            get
            {
                var mainWin = CXWinApplication.CurrentApplication.StartWindow as Valrozo.Main.MainForm;
                return (mainWin.TWBrowser.ImageSaveController);
            }
        }
        #endregion

        #region Eventhandling
        /// <summary>
        /// On entry, shows the text in its normal color, so the default name is not dimmed while
        /// the user edits it.
        /// </summary>
        private void StnSensControl_OnEnter(object sender, EventArgs e)
        {
            // Weil bei Win98 das Setzen der Schriftfarbe aus dem Enter-Move-Handling des TWin-Form's
            // kommen muss (wenn man aus dem Fenster kommt) hier das Entfärben mit
            // dem Focus-Event
            Control aCtl = sender as Control;
            if (aCtl != null) {
                aCtl.ForeColor = Color.Empty;
            }
        }
        /// <summary>
        /// Dims the box again if the core value is empty, then validates the folder. A failure
        /// shows an input error message but does not keep focus in the box.
        /// </summary>
        private void Txb_OnLeave(object sender, EventArgs e)
        {
            var aTxb = sender as TextBox;
            if (aTxb != null) {
                SyncTbxForeColor(aTxb, false);
                try {
                    this.ImgSaveController.EnsureValidStnFolder(m_coreValImgStnFolder);
                }
                catch (CXStnException exc) {
                    CXMessageBox.ShowInputErrorMessage(exc);
                }
            }
        }
        /// <summary>
        /// If the user deletes all the text, the core value becomes empty and the box is refilled
        /// with "browserimages". The nested TextChanged from that refill leaves the core value
        /// untouched because the flag is off. The box stays in the normal color while focused and
        /// is dimmed on leave.
        /// </summary>
        private void Txb_OnTextChanged(object sender, EventArgs e)
        {
            // Der Text der Textbox kann verändert werden ohne dass
            // von außen der Text gesetzt wird, deshalb feuert TextChanged
            var aTxb = sender as TextBox;
            if (aTxb != null) {
                // Immer Core setzen. Die Werte werden erst bei Ok verarbeitet
                if (m_valChangeWithEventHandling) {
                    m_coreValImgStnFolder = aTxb.Text;
                }

                // Leere Anzeige mit dem Standardordner auffüllen
                if (string.IsNullOrEmpty(aTxb.Text)) {
                    m_valChangeWithEventHandling = false;
                    aTxb.Text = "browserimages";
                    m_valChangeWithEventHandling = true;
                }
                SyncTbxForeColor(aTxb, true);
            }
        }
        #endregion
    }
}
