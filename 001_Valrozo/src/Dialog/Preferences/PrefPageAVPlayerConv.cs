/*
 * Builds and runs a preferences page for the media device's external compression and decompression
 * commands. AddControls creates two group boxes, lays them out row by row and fills them from the
 * device's FileCompressor settings, its compress mode and its delete-source flag. AcceptValues
 * writes the edited values back, and SetStandardValues resets the controls to defaults. While the
 * page is open, the command text boxes are checked by the compressor when they lose focus, and the
 * two browse buttons share one file-dialog handler. Every control field stays null until
 * AddControls runs, and L_Dispose detaches the handlers that AddControls attached.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;

using Valrozo.Ctls.TWin;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Dialog.MessageBox;
using Valrozo.CYREZA.Utils;
using Valrozo.Main;

namespace Valrozo.Dialog.Preferences
{
	/// <summary>
	/// Preferences page whose controls are built in the AddControls override rather than in
	/// InitializeComponent, and which reads and writes its settings through the MDevice property.
	/// </summary>
	public class PrefPageAVPlayerConv : PreferencesPage
	{
		#region Variables
        /// <summary>
        /// Controls of the compression group box; they are created in AddControls, so they are null
        /// before it runs.
        /// </summary>
        private GroupBox m_gbxCompr;
        private Label m_lblCmdCompr;
        private TextBox m_txbCmdCompr;
        private Button m_btnBrowseCmdCompr;
        private Label m_lblComprArgs;
        private TextBox m_txbComprArgs;
        private Label m_lblComprExt;
        private TextBox m_txbComprExt;
        private Label m_lblComprMode;
        private ComboBox m_cbxComprMode;
        private CheckBox m_ckbxDelSrcFile;
        /// <summary>
        /// Controls of the decompression group box, laid out the same way as the compression group.
        /// </summary>
        private GroupBox m_gbxDecompr;
        private Label m_lblCmdDecompr;
        private TextBox m_txbCmdDecompr;
        private Button m_btnBrowseCmdDecompr;
        private Label m_lblDecomprArgs;
        private TextBox m_txbDecomprArgs;
        private Label m_lblDecomprExt;
        private TextBox m_txbDecomprExt;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		#endregion

		#region PrefPageAVPlayerConv Constructor
		/// <summary>
		/// Standard do-be-done.
		/// </summary>
		public PrefPageAVPlayerConv() : base(false)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            // L_Init currently has no steps, so all control setup happens in AddControls.
            L_Init();
		}
        #endregion

		#region Dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Components are released only on an explicit Dispose, not when called from a
			// finalizer.
			if( disposing )
			{
				if(components != null)
				{
                    components.Dispose();
                }
            }
			base.Dispose( disposing );
		}
        /// <summary>
        /// Detaches the Leave and Click handlers that AddControls attached; the L_Disposed check
        /// skips the unhooking when the flag is already set.
        /// </summary>
        public override void L_Dispose()
		{
			if (!L_Disposed) 
			{
                UnRegisterCmdTxbCtl(m_txbCmdCompr);
                UnRegisterCmdTxbCtl(m_txbCmdDecompr);
                // Both browse buttons share one click handler, so it must be removed from each.
                m_btnBrowseCmdCompr.Click -= BtnBrowseCmdProc_OnClick;
                m_btnBrowseCmdDecompr.Click -= BtnBrowseCmdProc_OnClick;

				base.L_Dispose();
			}
		}
		#endregion

        #region L_UnInit
        /// <summary>
        /// Counterpart of RegisterCmdTxbCtl; removes the validation handler from one command text
        /// box.
        /// </summary>
        private void UnRegisterCmdTxbCtl(TextBox aTxbCtl)
        {
            aTxbCtl.Leave -= CmdTxb_OnLeave;
        }
        #endregion

        #region Vom Designer generierter Code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
		}
		#endregion

        #region L_Init
        private void L_Init()
        {
        }
        #endregion

        #region RegisterCmdTxbCtl
        /// <summary>
        /// Hooks Leave so the command in the box is checked each time focus moves away from it.
        /// </summary>
        private void RegisterCmdTxbCtl(TextBox aTxbCtl)
        {
            aTxbCtl.Leave += CmdTxb_OnLeave;
        }
        #endregion

        #region FillComprModeList
        /// <summary>
        /// Adds the three modes in the fixed order Auto, Query, Manual and preselects the device's
        /// current mode; if that mode is none of the three, nothing is selected and GetCbxComprMode
        /// later falls back to Manual.
        /// </summary>
        private void FillComprModeList()
        {
            MediaDevice.CompressMode nCurrComprMode = MDevice.FileCompressMode;
            AddComprMode(MediaDevice.CompressMode.Auto, nCurrComprMode);
            AddComprMode(MediaDevice.CompressMode.Query, nCurrComprMode);
            AddComprMode(MediaDevice.CompressMode.Manual, nCurrComprMode);
        }
        /// <summary>
        /// The resource key is the prefix plus the enum's name, so Query is looked up as
        /// "dlgPrefMediaWinAVComprModeQuery"; the TaggedString keeps the enum value as its Tag so
        /// that SetCbxComprMode and GetCbxComprMode can match items by value instead of by display
        /// text.
        /// </summary>
        private void AddComprMode(MediaDevice.CompressMode aComprMode, MediaDevice.CompressMode aCurrComprMode)
        {
            string lBaseComprID = "dlgPrefMediaWinAVComprMode" + aComprMode;
            string lComprID = CXResMan.RM.GetString(lBaseComprID);
            Valrozo.Utils.TaggedString lTagComprItem = 
                    new Valrozo.Utils.TaggedString(lComprID, aComprMode);
            m_cbxComprMode.Items.Add(lTagComprItem);
            // Selecting while adding means the match is found without a second pass over the list.
            if (aCurrComprMode == aComprMode)
                m_cbxComprMode.SelectedItem = lTagComprItem;
        }
        #endregion

        #region PrefPage abstract methods
        /// <summary>
        /// Abstract method called by <see cref="PreferencesPage"/> after 
        /// the page has been constructed.
        /// When the method returns the Panel should have a valid ClientSize.
        /// </summary>
        protected override void AddControls()
        {
            // All controls must exist before any layout below, because later rows read the Bottom
            // and Right of earlier ones.
            this.m_gbxCompr = new GroupBox();
            this.m_lblCmdCompr = new Label();
            this.m_txbCmdCompr = new TextBox();
            this.m_btnBrowseCmdCompr = new Button();
            this.m_lblComprArgs = new Label();
            this.m_txbComprArgs = new TextBox();
            this.m_lblComprExt = new Label();
            this.m_txbComprExt = new TextBox();
            this.m_lblComprMode = new Label();
            this.m_cbxComprMode = new ComboBox();
            this.m_ckbxDelSrcFile = new CheckBox();
            this.m_gbxDecompr = new GroupBox();
            this.m_lblCmdDecompr = new Label();
            this.m_txbCmdDecompr = new TextBox();
            this.m_btnBrowseCmdDecompr = new Button();
            this.m_lblDecomprArgs = new Label();
            this.m_txbDecomprArgs = new TextBox();
            this.m_lblDecomprExt = new Label();
            this.m_txbDecomprExt = new TextBox();

            // Layout is suspended on both group boxes and the page while the many size and
            // location changes are made, and resumed at the end of this method.
            m_gbxCompr.SuspendLayout();
            m_gbxDecompr.SuspendLayout();
            this.SuspendLayout();

            // nTop acts as a running vertical cursor: each row starts below the lower edge of the
            // previous row.
            int nTop, nBottom;

            m_lblCmdCompr.Text = CXResMan.RM.GetString("dlgPrefMediaWinAVCmprLblCmd");
            // Width is the client width minus the group box side margins; the group box is later
            // given the full client width, so the child fits inside those margins.
            m_lblCmdCompr.Size = new System.Drawing.Size((ClientRectangle.Width - Stn_GrpBxSpacing_Left - Stn_GrpBxSpacing_Right), 15);
            m_lblCmdCompr.Location = new System.Drawing.Point(Stn_GrpBxSpacing_Left, Stn_GrpBxSpacing_Top);
            m_lblCmdCompr.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            m_lblCmdCompr.TabIndex = 0;

            // The text box leaves room on its right for the browse button and its gap; say a
            // client width of 400, side margins of 8, a button of 75 and spacing of 6 give 400 - 8
            // - 8 - 75 - 6 = 303.
            m_txbCmdCompr.Size = new System.Drawing.Size((ClientRectangle.Width - Stn_GrpBxSpacing_Left - Stn_GrpBxSpacing_Right - CXSystemDesign.STN_DLG_BTN_WIDTH - CXSystemDesign.STN_DLG_BTN_SPACING), 22);
            m_txbCmdCompr.Location = new System.Drawing.Point(Stn_GrpBxSpacing_Left, m_lblCmdCompr.Bottom);
            m_txbCmdCompr.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            m_txbCmdCompr.TabIndex = 1;
            m_txbCmdCompr.Text = MDevice.FileCompressor.CompressProcessor;

            Valrozo.CYREZA.Theme.CXUITheme.StyledElements.SetWinStyle(m_btnBrowseCmdCompr);
            m_btnBrowseCmdCompr.Size = CXSystemDesign.StdDialogButtonSize;
            // The button's top is taken from CXPaintUtil relative to the text box, so the two sit
            // on one row even though their heights differ.
            nTop = CXPaintUtil.GetCenteredAlignedTop(m_txbCmdCompr, m_btnBrowseCmdCompr);
            m_btnBrowseCmdCompr.Text = CXResMan.RM.GetString("dlgBtnBrowse");
            // Right-aligned: x is the client width minus the right margin minus the button width.
            m_btnBrowseCmdCompr.Location = new System.Drawing.Point(ClientRectangle.Width - Stn_GrpBxSpacing_Right - m_btnBrowseCmdCompr.Width, nTop);
            m_btnBrowseCmdCompr.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            m_btnBrowseCmdCompr.TabIndex = 2;
            m_btnBrowseCmdCompr.Click += BtnBrowseCmdProc_OnClick;
            
            // The next row starts below whichever of the text box and the button reaches lower.
            nTop = Math.Max(m_txbCmdCompr.Bottom, m_btnBrowseCmdCompr.Bottom);
            m_lblComprArgs.Size = new System.Drawing.Size(170, 13);
            // AutoSize is switched on after the fixed Size, so the label's width can follow its
            // text; the argument box's width is computed from the label's Width as it stands at
            // that point.
            m_lblComprArgs.AutoSize = true;
            // A 12 pixel gap separates the command row from the argument row.
            m_lblComprArgs.Location = new System.Drawing.Point(Stn_GrpBxSpacing_Left, (nTop + 12));
            m_lblComprArgs.Text = CXResMan.RM.GetString("dlgPrefMediaWinAVComprLblArgs");
            m_lblComprArgs.TabIndex = 3;

            // The argument box fills the rest of the row to the right of its label, ending at the
            // right margin.
            m_txbComprArgs.Size = new System.Drawing.Size((ClientRectangle.Width - Stn_GrpBxSpacing_Left - Stn_GrpBxSpacing_Right - m_lblComprArgs.Width), 22);
            nTop = CXPaintUtil.GetCenteredAlignedTop(m_lblComprArgs, m_txbComprArgs);
            m_txbComprArgs.Location = new System.Drawing.Point(m_lblComprArgs.Right, nTop);
            m_txbComprArgs.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            m_txbComprArgs.TabIndex = 4;
            m_txbComprArgs.Text = MDevice.FileCompressor.CompressArguments;

            nTop = Math.Max(m_lblComprArgs.Bottom, m_txbComprArgs.Bottom);
            m_lblComprExt.Size = new System.Drawing.Size(170, 13);
            m_lblComprExt.AutoSize = true;
            m_lblComprExt.Location = new System.Drawing.Point(Stn_GrpBxSpacing_Left, (nTop + 5));
            m_lblComprExt.Text = CXResMan.RM.GetString("dlgPrefMediaWinAVComprLblExt");
            m_lblComprExt.TabIndex = 5;

            // The extension box has a fixed width of 50 and is anchored only top-left, so it does
            // not stretch with the page.
            m_txbComprExt.Size = new System.Drawing.Size(50, 22);
            nTop = CXPaintUtil.GetCenteredAlignedTop(m_lblComprExt, m_txbComprExt);
            m_txbComprExt.Location = new System.Drawing.Point(m_lblComprExt.Right, nTop);
            m_txbComprExt.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left)));
            m_txbComprExt.TabIndex = 6;
            m_txbComprExt.Text = MDevice.FileCompressor.CompressedExt;

            // Here the 5 pixel gap is added to nTop itself, while the other rows add it when
            // setting Location.
            nTop = Math.Max(m_lblComprExt.Bottom, m_txbComprExt.Bottom) + 5;
            m_lblComprMode.Text = CXResMan.RM.GetString("dlgPrefMediaWinAVComprLblMode");
            m_lblComprMode.Size = new System.Drawing.Size(170, 15);
            m_lblComprMode.Location = new System.Drawing.Point(Stn_GrpBxSpacing_Left, nTop);
            m_lblComprMode.TabIndex = 7;

            m_cbxComprMode.Size = new System.Drawing.Size(100, 21);
            nTop = CXPaintUtil.GetCenteredAlignedTop(m_lblComprMode, m_cbxComprMode);
            m_cbxComprMode.Location = new System.Drawing.Point(m_lblComprMode.Right, nTop);
            m_cbxComprMode.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left)));
            // DropDownList restricts the choice to the listed modes, so the selected item is
            // always one of the TaggedStrings added by FillComprModeList.
            m_cbxComprMode.DropDownStyle = ComboBoxStyle.DropDownList;
            FillComprModeList();
            m_cbxComprMode.TabIndex = 8;

            nTop = Math.Max(m_lblComprMode.Bottom, m_cbxComprMode.Bottom);
            m_ckbxDelSrcFile.Text = CXResMan.RM.GetString("dlgPrefMediaWinAVComprLblDelSrc");
            m_ckbxDelSrcFile.Size = new System.Drawing.Size((ClientRectangle.Width - Stn_GrpBxSpacing_Left - Stn_GrpBxSpacing_Right), 21);
            m_ckbxDelSrcFile.Location = new System.Drawing.Point(Stn_GrpBxSpacing_Left, (nTop + 5));
            m_ckbxDelSrcFile.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            // The checkbox starts from the device's current delete-source setting.
            m_ckbxDelSrcFile.Checked = MDevice.DeleteSourceAfterCompress;
            m_ckbxDelSrcFile.TabIndex = 9;
            

            m_gbxCompr.ForeColor = this.ForeColor;
            m_gbxCompr.Text = CXResMan.RM.GetString("dlgPrefMediaWinAVRecCompr");
            // The group's height is the checkbox's bottom plus the bottom margin, so it ends just
            // below its last row.
            m_gbxCompr.Size = new System.Drawing.Size(ClientRectangle.Width, (m_ckbxDelSrcFile.Bottom + Stn_GrpBxSpacing_Bottom));
            m_gbxCompr.Location = new System.Drawing.Point(0, 0);
            m_gbxCompr.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            m_gbxCompr.TabIndex = 0;
            m_gbxCompr.Controls.AddRange(new System.Windows.Forms.Control[] {
                m_ckbxDelSrcFile,
                m_cbxComprMode,
                m_lblComprMode,
                m_txbComprExt,
                m_lblComprExt,
                m_txbComprArgs,
                m_lblComprArgs,
                m_btnBrowseCmdCompr,
                m_txbCmdCompr,
                m_lblCmdCompr});

            // The decompression group repeats the compression layout with the same label resource
            // keys; positions are relative to each group box, so the same margins apply.
            m_lblCmdDecompr.Text = CXResMan.RM.GetString("dlgPrefMediaWinAVCmprLblCmd");
            m_lblCmdDecompr.Size = new System.Drawing.Size((ClientRectangle.Width - Stn_GrpBxSpacing_Left - Stn_GrpBxSpacing_Right), 15);
            m_lblCmdDecompr.Location = new System.Drawing.Point(Stn_GrpBxSpacing_Left, Stn_GrpBxSpacing_Top);
            m_lblCmdDecompr.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            m_lblCmdDecompr.TabIndex = 0;

            m_txbCmdDecompr.Size = new System.Drawing.Size((ClientRectangle.Width - Stn_GrpBxSpacing_Left - Stn_GrpBxSpacing_Right - CXSystemDesign.STN_DLG_BTN_WIDTH - CXSystemDesign.STN_DLG_BTN_SPACING), 22);
            m_txbCmdDecompr.Location = new System.Drawing.Point(Stn_GrpBxSpacing_Left, m_lblCmdCompr.Bottom);
            m_txbCmdDecompr.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            m_txbCmdDecompr.TabIndex = 1;
            m_txbCmdDecompr.Text = MDevice.FileCompressor.DecompressProcessor;

            Valrozo.CYREZA.Theme.CXUITheme.StyledElements.SetWinStyle(m_btnBrowseCmdDecompr);
            m_btnBrowseCmdDecompr.Size = CXSystemDesign.StdDialogButtonSize;
            // As in the compression group, the browse button is placed relative to its text box so
            // both sit on one row.
            nTop = CXPaintUtil.GetCenteredAlignedTop(m_txbCmdDecompr, m_btnBrowseCmdDecompr);
            m_btnBrowseCmdDecompr.Text = CXResMan.RM.GetString("dlgBtnBrowse");
            m_btnBrowseCmdDecompr.Location = new System.Drawing.Point(ClientRectangle.Width - Stn_GrpBxSpacing_Right - m_btnBrowseCmdDecompr.Width, nTop);
            m_btnBrowseCmdDecompr.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            m_btnBrowseCmdDecompr.TabIndex = 2;
            m_btnBrowseCmdDecompr.Click += BtnBrowseCmdProc_OnClick;

            nTop = Math.Max(m_txbCmdDecompr.Bottom, m_btnBrowseCmdDecompr.Bottom);
            m_lblDecomprArgs.Size = new System.Drawing.Size(170, 13);
            m_lblDecomprArgs.AutoSize = true;
            m_lblDecomprArgs.Location = new System.Drawing.Point(Stn_GrpBxSpacing_Left, (nTop + 12));
            m_lblDecomprArgs.Text = CXResMan.RM.GetString("dlgPrefMediaWinAVComprLblArgs");
            m_lblDecomprArgs.TabIndex = 3;

            // The argument box again takes the remaining row width to the right of its auto-sized
            // label.
            m_txbDecomprArgs.Size = new System.Drawing.Size((ClientRectangle.Width - Stn_GrpBxSpacing_Left - Stn_GrpBxSpacing_Right - m_lblDecomprArgs.Width), 22);
            nTop = CXPaintUtil.GetCenteredAlignedTop(m_lblDecomprArgs, m_txbDecomprArgs);
            m_txbDecomprArgs.Location = new System.Drawing.Point(m_lblDecomprArgs.Right, nTop);
            m_txbDecomprArgs.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            m_txbDecomprArgs.TabIndex = 4;
            m_txbDecomprArgs.Text = MDevice.FileCompressor.DecompressArguments;

            nTop = Math.Max(m_lblDecomprArgs.Bottom, m_txbDecomprArgs.Bottom);
            m_lblDecomprExt.Size = new System.Drawing.Size(170, 13);
            m_lblDecomprExt.AutoSize = true;
            m_lblDecomprExt.Location = new System.Drawing.Point(Stn_GrpBxSpacing_Left, (nTop + 5));
            m_lblDecomprExt.Text = CXResMan.RM.GetString("dlgPrefMediaWinAVComprLblExt");
            m_lblDecomprExt.TabIndex = 5;

            m_txbDecomprExt.Size = new System.Drawing.Size(50, 22);
            nTop = CXPaintUtil.GetCenteredAlignedTop(m_lblDecomprExt, m_txbDecomprExt);
            m_txbDecomprExt.Location = new System.Drawing.Point(m_lblDecomprExt.Right, nTop);
            m_txbDecomprExt.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left)));
            m_txbDecomprExt.TabIndex = 6;
            m_txbDecomprExt.Text = MDevice.FileCompressor.DecompressedExt;
            // The decompressed extension is shown but cannot be edited; AcceptValues does not
            // write it back and SetStandardValues leaves it unchanged.
            m_txbDecomprExt.Enabled = false;

            m_gbxDecompr.ForeColor = this.ForeColor;
            m_gbxDecompr.Text = CXResMan.RM.GetString("dlgPrefMediaWinAVRecDecompr");
            // The height is the bottom of the extension box plus the bottom margin, since that box
            // is the group's last row.
            m_gbxDecompr.Size = new System.Drawing.Size(ClientRectangle.Width, (m_txbDecomprExt.Bottom + Stn_GrpBxSpacing_Bottom));
            // The decompression group sits 12 pixels below the bottom of the compression group.
            m_gbxDecompr.Location = new System.Drawing.Point(0, m_gbxCompr.Bottom + 12);
            m_gbxDecompr.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            m_gbxDecompr.TabIndex = 1;
            m_gbxDecompr.Controls.AddRange(new System.Windows.Forms.Control[] { 
                m_txbDecomprExt,
                m_lblDecomprExt,
                m_txbDecomprArgs,
                m_lblDecomprArgs,
                m_btnBrowseCmdDecompr,
                m_txbCmdDecompr,
                m_lblCmdDecompr
            });
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                m_gbxDecompr,
                m_gbxCompr});
            // Leave handlers are attached only once the text boxes exist; L_Dispose removes them
            // again.
            RegisterCmdTxbCtl(m_txbCmdCompr);
            RegisterCmdTxbCtl(m_txbCmdDecompr);
            // Layout is resumed on the inner group boxes before the page, reversing the order in
            // which it was suspended.
            m_gbxDecompr.ResumeLayout(false);
            m_gbxDecompr.PerformLayout();
            m_gbxCompr.ResumeLayout(false);
            m_gbxCompr.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// The page adds no checks of its own beyond those of the base class.
        /// </summary>
        internal override void CheckValues()
        {
            base.CheckValues();
        }

        /// <summary>
        /// Copies the controls back into the device: compression command, arguments, extension,
        /// mode and delete flag, then decompression command and arguments.
        /// </summary>
        internal override void AcceptValues()
        {
            MediaDevice lTWMD = MDevice;
            lTWMD.FileCompressor.CompressProcessor = m_txbCmdCompr.Text;
            lTWMD.FileCompressor.CompressArguments = m_txbComprArgs.Text;
            lTWMD.FileCompressor.CompressedExt = m_txbComprExt.Text;
            // The mode comes from the selected combo item, with Manual when no item is selected.
            lTWMD.FileCompressMode = GetCbxComprMode();
            lTWMD.DeleteSourceAfterCompress = m_ckbxDelSrcFile.Checked;

            lTWMD.FileCompressor.DecompressProcessor = m_txbCmdDecompr.Text;
            lTWMD.FileCompressor.DecompressArguments = m_txbDecomprArgs.Text;
        }
        /// <summary>
        /// The defaults are empty commands, arguments and extension, Manual mode and the
        /// delete-source box checked.
        /// </summary>
        protected override void SetStandardValues()
        {
            m_txbCmdCompr.Text = "";
            m_txbComprArgs.Text = "";
            m_txbComprExt.Text = "";
            // The mode is selected by its tag value, not by list index, so it does not depend on
            // the order of the items.
            SetCbxComprMode(MediaDevice.CompressMode.Manual);
            m_ckbxDelSrcFile.Checked = true;

            m_txbCmdDecompr.Text = "";
            m_txbDecomprArgs.Text = "";
        }
        /// <summary>
        /// AddControls copies the page's ForeColor into the group boxes once, so later changes are
        /// forwarded here; the null checks cover the event firing before AddControls has created
        /// them.
        /// </summary>
        protected override void OnForeColorChanged(EventArgs e)
        {
            base.OnForeColorChanged(e);
            if (m_gbxCompr != null)
            {
                m_gbxCompr.ForeColor = this.ForeColor;
            }
            if (m_gbxDecompr != null)
            {
                m_gbxDecompr.ForeColor = this.ForeColor;
            }
        }
        #endregion

        #region MDevice
        /// <summary>
        /// Each access fetches the device again from the application's start window, cast as
        /// MainForm; the page keeps no reference of its own.
        /// </summary>
        private MediaDevice MDevice
        {
            get
            {
                MainForm lMF = CXWinApplication.CurrentApplication.StartWindow as MainForm;
                return lMF.TWMediaDevice;
            }
        }
        #endregion
        #region SetCbxComprMode
        /// <summary>
        /// Linear search that selects the first item whose tag equals the mode; if no item matches,
        /// the current selection is left as it was.
        /// </summary>
        private void SetCbxComprMode(MediaDevice.CompressMode aComprMode)
        {
            for (int i = 0; i < m_cbxComprMode.Items.Count; i++)
            {
                Valrozo.Utils.TaggedString lTnItem = m_cbxComprMode.Items[i] as Valrozo.Utils.TaggedString;
                if (lTnItem != null)
                {
                    // The Tag is unboxed back to the enum; every item added by AddComprMode
                    // carries a CompressMode as its tag.
                    if ((MediaDevice.CompressMode)(lTnItem.Tag) == aComprMode)
                    {
                        m_cbxComprMode.SelectedIndex = i;
                        return;
                    }
                }
            }
        }
        #endregion
        #region GetCbxComprMode
        /// <summary>
        /// Returns the tag of the selected item, or Manual when nothing is selected or the item is
        /// not a TaggedString.
        /// </summary>
        private MediaDevice.CompressMode GetCbxComprMode()
        {
            MediaDevice.CompressMode lResult = MediaDevice.CompressMode.Manual;
            Valrozo.Utils.TaggedString lTnItem = m_cbxComprMode.SelectedItem as Valrozo.Utils.TaggedString;
            if (lTnItem != null)
            {
                lResult = (MediaDevice.CompressMode)(lTnItem.Tag);
            }
            return lResult;
        }
        #endregion
        #region CmdTxb_OnLeave
        /// <summary>
        /// Checks the command text with the compressor; a CXStnException is shown as an input
        /// error, but focus still moves on and the text is kept. Other exception types are not
        /// caught here.
        /// </summary>
        private void CmdTxb_OnLeave(object sender, EventArgs e)
        {
            TextBox lTxb = sender as TextBox;
            if (lTxb != null)
            {
                try
                {
                    MDevice.FileCompressor.CheckProcessor(lTxb.Text);
                }
                catch (CXStnException cxStnException)
                {
                    CXMessageBox.ShowInputErrorMessage(cxStnException);
                }
            }
        }
        #endregion

        #region BtnBrowseCmdProc_OnClick
        /// <summary>
        /// Shared by both browse buttons and told apart by the sender; any sender other than the
        /// compression button is treated as the decompression button.
        /// </summary>
        private void BtnBrowseCmdProc_OnClick(object sender, EventArgs e)
        {
            TextBox lTxbCtl = null;
            string lStrPath = "";
            if (sender == m_btnBrowseCmdCompr)
            {
                lTxbCtl = m_txbCmdCompr;
                lStrPath = lTxbCtl.Text;
            }
            else
            {
                lTxbCtl = m_txbCmdDecompr;
                lStrPath = m_txbCmdDecompr.Text;
                // An empty decompression command starts the dialog from the compression command,
                // so with "C:\Tools\pack.exe" there the dialog opens in C:\Tools with pack.exe
                // preselected.
                if (string.IsNullOrEmpty(lStrPath))
                {
                    lStrPath = m_txbCmdCompr.Text;
                }
            }
            using (OpenFileDialog lOFD = new OpenFileDialog())
            {
                lOFD.Multiselect = false;
                lOFD.RestoreDirectory = true;
                string lStrLastExt = null;
                // With no path to start from, the dialog opens in the Program Files folder.
                if (string.IsNullOrEmpty(lStrPath))
                {
                    lOFD.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
                }
                else
                {
                    // InitialDirectory is cleared before the try so that a path without a
                    // directory part does not keep an earlier value.
                    lOFD.InitialDirectory = null;
                    try
                    {
                        // FileInfo can throw for a malformed path; the catch then falls back to
                        // Program Files with no preselected file name and ignores the exception.
                        System.IO.FileInfo lStdFI = new System.IO.FileInfo(lStrPath);
                        lOFD.FileName = lStdFI.Name;
                        lOFD.InitialDirectory = lStdFI.DirectoryName;
                        lStrLastExt = lStdFI.Extension;
                    }
                    catch (Exception ex)
                    {
                        lOFD.FileName = "";
                        lOFD.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
                        CXWAUtil.L_Ignore(ex);
                    }
                }
                // The filter has two entries, executables first and all files second.
                System.Text.StringBuilder lStrSB = new System.Text.StringBuilder();
                lStrSB.Append(CXResMan.RM.GetString("dlgOpenExeFiles"));
                lStrSB.Append(" (*.exe)|*.exe|");
                lStrSB.Append(CXResMan.RM.GetString("dlgOpenAllFiles"));
                lStrSB.Append(" (*.*)|*.*");
                lOFD.Filter = lStrSB.ToString();
                // FilterIndex is 1-based, so 1 selects the executable filter; the comparison is
                // case-sensitive, so a path ending in ".EXE" opens with the all-files filter.
                if (lStrLastExt == ".exe")
                {
                    lOFD.FilterIndex = 1;
                }
                else
                {
                    lOFD.FilterIndex = 2;
                }
                lOFD.Title = CXWinApplication.CurrentApplication.Name + " - " + CXResMan.RM.GetString("dlgPrefMediaWinAVSearchProc");
                // The text box changes only on OK; setting Text here does not raise Leave, so the
                // chosen path is not checked until the box next loses focus.
                if (lOFD.ShowDialog(this) == DialogResult.OK)
                {
                    lTxbCtl.Text = lOFD.FileName;
                }
            }
        }
        #endregion
    }
}
