/*
 * Builds a preferences page for where new documents are stored: a save-dialog checkbox, a
 * standard-folder text box, a checkbox allowing external files to be overwritten, and a hint text
 * painted below them. The folder value lives in m_coreValStnFolder rather than in the box's text.
 * When the user empties the box, it shows "documents" in a dimmed colour while the stored value
 * stays empty. m_valChangeWithEventHandling stops programmatic text changes from being copied into
 * the stored value. Leaving the box and CheckValues both validate the stored value through
 * AppConnector, and AcceptValues writes all three settings back.
 */
using System;
using System.Collections.Generic;

using System.Drawing;
using System.Windows.Forms;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Dialog.MessageBox;
using Valrozo.CYREZA.Help;

using Valrozo.Connector;
using Valrozo.Main;
using Valrozo.Ctls.TWin;

namespace Valrozo.Dialog.Preferences
{
	public class PrefPageLinks : PreferencesPage
	{
		#region ' Fields '
		private GroupBox m_gbxNewDocStorage = null;
		private CheckBox m_ckbxShowSaveDlg = null;
		private Label m_lblStnFolder = null;
		private TextBox m_txbStnFolder = null;
		private CheckBox m_ckbxAllowOverwrite = null;

		/// <summary>
		/// Built once in AddControls and drawn by OnPaint into the free space below the controls.
		/// </summary>
		private string m_hntMessage;

		/// <summary>
		/// The folder value that is validated and saved. It can be empty while the text box shows
		/// "documents".
		/// </summary>
		private string m_coreValStnFolder;
		/// <summary>
		/// While false, TextChanged leaves m_coreValStnFolder alone, so text set by code is only
		/// displayed and not stored.
		/// </summary>
		private bool m_valChangeWithEventHandling;
		#endregion ' Fields '

		#region ' Construction and Destruction '
		public PrefPageLinks() : base(false)
		{
			InitializeComponent();
			this.L_Init();
		}

		private System.ComponentModel.Container components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Removes the handlers attached in AddControls, which are the overwrite checkbox handler
		/// and the three text box handlers.
		/// </summary>
		public override void L_Dispose()
		{
			if (!this.L_Disposed)
			{
				m_ckbxAllowOverwrite.CheckedChanged -= new EventHandler(this.CkbxAllowOverwrite_CheckedChanged);
				this.UnRegisterTxbCtl(m_txbStnFolder);
				base.L_Dispose();
			}
		}

		private void UnRegisterTxbCtl(TextBox aTxbCtl)
		{
			aTxbCtl.TextChanged -= new EventHandler(this.Txb_OnTextChanged);
			aTxbCtl.Enter -= new EventHandler(this.StnSensControl_OnEnter);
			aTxbCtl.Leave -= new EventHandler(this.Txb_OnLeave);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		private void L_Init() { }

		private void RegisterTxbCtl(TextBox aTxbCtl)
		{
			aTxbCtl.TextChanged += new EventHandler(this.Txb_OnTextChanged);
			aTxbCtl.Enter += new EventHandler(this.StnSensControl_OnEnter);
			aTxbCtl.Leave += new EventHandler(this.Txb_OnLeave);
		}
		#endregion ' Construction and Destruction '

		#region ' PrefPage '
		protected override void AddControls()
		{
			m_valChangeWithEventHandling = true;

			m_hntMessage = CXResMan.RM.GetString("dlgPrefLinkHintMsgAtt") + '\n' + CXResMan.RM.GetString("dlgPrefLinkHintMsg")
				+ '\n' + CXResMan.RM.GetString("dlgPrefLinkHintMsg2") + "\n\n" + CXResMan.RM.GetString("dlgPrefLinkHintMsg3");

			m_gbxNewDocStorage = new GroupBox();
			m_ckbxShowSaveDlg = new CheckBox();
			m_lblStnFolder = new Label();
			m_txbStnFolder = new TextBox();
			m_ckbxAllowOverwrite = new CheckBox();

			m_gbxNewDocStorage.SuspendLayout();
			this.SuspendLayout();

			//m_ckbxShowSaveDlg

			m_ckbxShowSaveDlg.Text = CXResMan.RM.GetString("dlgPrefLinkWinShowSaveDlg");
			m_ckbxShowSaveDlg.Size = new Size(this.ClientRectangle.Width - Stn_GrpBxSpacing_Left - Stn_GrpBxSpacing_Right, 21);
			m_ckbxShowSaveDlg.Location = new Point(Stn_GrpBxSpacing_Left, Stn_GrpBxSpacing_Top);
			m_ckbxShowSaveDlg.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			m_ckbxShowSaveDlg.Checked = AppConnector.Inst.ShowNewDocSaveDialog;
			m_ckbxShowSaveDlg.TabIndex = 0;

			//m_lblStnFolder

			string fmtStnFolder = CXResMan.RM.GetString("dlgPrefImgViewerScsStnFolder");
			// The label text is a format string filled with the link files directory name.
			m_lblStnFolder.Text = string.Format(fmtStnFolder, AppConnector.LINKFILES_DIR);
			m_lblStnFolder.Size = new Size(300, 15);
			m_lblStnFolder.Location = new Point(Stn_GrpBxSpacing_Left, m_ckbxShowSaveDlg.Bottom + 12);
			m_lblStnFolder.TabIndex = 1;

			//m_txbStnFolder

			m_txbStnFolder.Size = new Size(this.ClientRectangle.Width - Stn_GrpBxSpacing_Left - Stn_GrpBxSpacing_Right, 22);
			m_txbStnFolder.Location = new Point(Stn_GrpBxSpacing_Left, m_lblStnFolder.Bottom);
			m_txbStnFolder.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			m_txbStnFolder.TabIndex = 2;

			//m_gbxNewDocStorage

			m_gbxNewDocStorage.ForeColor = this.ForeColor;
			m_gbxNewDocStorage.Text = CXResMan.RM.GetString("dlgPrefLinkNDocStorage");
			m_gbxNewDocStorage.Size = new Size(this.ClientRectangle.Width, m_txbStnFolder.Bottom + Stn_GrpBxSpacing_Bottom);
			m_gbxNewDocStorage.Location = new Point(0, 0);
			m_gbxNewDocStorage.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			m_gbxNewDocStorage.TabIndex = 0;
			m_gbxNewDocStorage.Controls.AddRange(new Control[] { m_txbStnFolder, m_lblStnFolder, m_ckbxShowSaveDlg });

			//m_ckbxAllowOverwrite

			m_ckbxAllowOverwrite.Text = CXResMan.RM.GetString("dlgPrefLinkAllowOWrite");
			m_ckbxAllowOverwrite.Size = new Size(this.ClientRectangle.Width, 21);
			// Placed 24 px below the group box, which must already be sized.
			m_ckbxAllowOverwrite.Location = new Point(0, m_gbxNewDocStorage.Bottom + 24);
			m_ckbxAllowOverwrite.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			m_ckbxAllowOverwrite.Checked = MainApp.SecurityController.AllowOverwriteExtFiles;
			m_ckbxAllowOverwrite.TabIndex = 1;
			// Attached only after Checked has been set from the current setting, so loading an
			// already enabled setting does not raise the warning dialog.
			m_ckbxAllowOverwrite.CheckedChanged += new EventHandler(this.CkbxAllowOverwrite_CheckedChanged);

			//PrefPageLinks

			this.Controls.AddRange(new Control[] { m_ckbxAllowOverwrite, m_gbxNewDocStorage });

			// Handlers are registered before the text is assigned. The stored value is taken from
			// CoreNewDocFolder first, and the flag is cleared around the assignment so the
			// displayed StnNewDocFolder text does not overwrite it.
			this.RegisterTxbCtl(m_txbStnFolder);
			m_coreValStnFolder = AppConnector.Inst.CoreNewDocFolder;
			m_valChangeWithEventHandling = false;
			m_txbStnFolder.Text = AppConnector.Inst.StnNewDocFolder;
			m_valChangeWithEventHandling = true;
			// Dims the box right away if the stored value is empty.
			SyncTbxForeColor(m_txbStnFolder, false);

			m_gbxNewDocStorage.ResumeLayout(false);
			m_gbxNewDocStorage.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		internal override void CheckValues()
		{
			// Validates the stored value, not the displayed text.
			AppConnector.Inst.EnsureValidStnNewDocFolder(m_coreValStnFolder);

			base.CheckValues();
		}

		internal override void AcceptValues()
		{
			AppConnector appConn = AppConnector.Inst;
			appConn.ShowNewDocSaveDialog = m_ckbxShowSaveDlg.Checked;
			appConn.StnNewDocFolder = m_coreValStnFolder;
			// The security setting is written only when the checkbox differs from it.
			if (m_ckbxAllowOverwrite.Checked != MainApp.SecurityController.AllowOverwriteExtFiles)
				MainApp.SecurityController.AllowOverwriteExtFiles = m_ckbxAllowOverwrite.Checked;
		}

		protected override void SetStandardValues()
		{
			m_ckbxShowSaveDlg.Checked = false;
			// The flag is true here, so TextChanged stores "" and the box then shows "documents".
			m_txbStnFolder.Text = "";
			m_ckbxAllowOverwrite.Checked = AppSecurityController.STN_ALLOW_OWEXTFILES;
		}

		protected override void OnForeColorChanged(EventArgs e)
		{
			base.OnForeColorChanged(e);
			if (m_gbxNewDocStorage != null) m_gbxNewDocStorage.ForeColor = this.ForeColor;
		}

		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			base.OnPaint(e);

			Graphics g = e.Graphics;
			// The hint area runs from 12 px below the overwrite checkbox down to the bottom
			// margin. If the page is too small for a positive area, nothing is drawn.
			int Y = m_ckbxAllowOverwrite.Bottom + 12;

			RectangleF hintRect = new RectangleF(0, Y, this.ClientRectangle.Width, this.ClientRectangle.Height - Y - this.GetBottomMargin());

			if (hintRect.Width > 0 && hintRect.Height > 0)
			{
				g.FillRectangle(this.HintBackgroundBrush, hintRect);
				g.DrawString(m_hntMessage, this.Font, this.HintForegroundBrush, hintRect, StringFormat.GenericTypographic);
			}
		}
		#endregion ' PrefPage '

		#region ' Event Handling '
		#region ' Sensitive Controls '
		/// <summary>
		/// Decides by the stored value rather than the text. An empty value dims the box unless
		/// checkFocus is set and the box has focus, so the placeholder looks normal while the user
		/// is typing.
		/// </summary>
		private void SyncTbxForeColor(Control aCtl, bool checkFocus)
		{
			string tbxText = m_coreValStnFolder;

			if ((tbxText == "") && !(checkFocus && aCtl.Focused))
				aCtl.ForeColor = this.WinTextHeavyDisabledColor;
			else
				aCtl.ForeColor = Color.Empty;
		}

		/// <summary>
		/// Returns the box to its default colour on entry, so the placeholder is not dimmed while
		/// the user edits it.
		/// </summary>
		private void StnSensControl_OnEnter(object sender, EventArgs e)
		{
			Control tbx = sender as Control;
			if (tbx != null)
				tbx.ForeColor = Color.Empty;
		}

		/// <summary>
		/// Leaving the box recolours it and validates the stored value. A validation error is shown
		/// in a message box instead of propagating.
		/// </summary>
		private void Txb_OnLeave(object sender, EventArgs e)
		{
			TextBox txb = sender as TextBox;
			if (txb != null)
			{
				SyncTbxForeColor(txb, false);

				try
				{
					AppConnector.Inst.EnsureValidStnNewDocFolder(m_coreValStnFolder);
				}
				catch (CXStnException exc)
				{
					CXMessageBox.ShowInputErrorMessage(exc);
				}
			}
		}

		/// <summary>
		/// Example: the user deletes all text, so the stored value becomes "". The box is then
		/// refilled with "documents" while the flag is false, so the stored value stays "", and it
		/// is recoloured with focus taken into account.
		/// </summary>
		private void Txb_OnTextChanged(object sender, EventArgs e)
		{
			TextBox txb = sender as TextBox;
			if (txb != null)
			{
				if (m_valChangeWithEventHandling)
					m_coreValStnFolder = txb.Text;

				if (string.IsNullOrEmpty(txb.Text))
				{
					m_valChangeWithEventHandling = false;
					txb.Text = "documents";
					m_valChangeWithEventHandling = true;
				}
				SyncTbxForeColor(txb, true);
			}
		}
		#endregion ' Sensitive Controls '

		/// <summary>
		/// Checking the box asks for confirmation, and answering No unchecks it again. That uncheck
		/// raises this handler once more, but with Checked false it shows no dialog.
		/// </summary>
		private void CkbxAllowOverwrite_CheckedChanged(object sender, EventArgs e)
		{
			if (m_ckbxAllowOverwrite.Checked)
			{
				string mainMxg = CXResMan.RM.GetString("dlgPrefLinkOWFilesMsgBxTtl");
				string inrMsg = CXResMan.RM.GetString("dlgPrefLinkOWFilesMsgBxMsg");

				CXDialogResult dlgResult = CXMessageBox.ShowMessage(CXIconType.Warning, mainMxg, inrMsg, CXMessageType.YesNo, null);

				if (dlgResult.DlgResult == DialogResult.No)
					m_ckbxAllowOverwrite.Checked = false;
			}
		}
		#endregion ' Event Handling '
	}
}
