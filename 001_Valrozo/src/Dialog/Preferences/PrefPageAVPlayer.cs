/*
 * Preferences page for the media device's record storage and auto start. It offers a save-dialog
 * check box, a folder text box, and numeric fields for the auto-start delay (100 to 5000, step 10)
 * and offset (0 to 90). AddControls builds the controls, loads them from the device reached
 * through the main form and attaches the text box handlers; L_Dispose removes those handlers. The
 * folder keeps a core value apart from the shown text, so the box can show a placeholder while the
 * core value is empty. Only the core value is validated by CheckValues and written by
 * AcceptValues.
 */
using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;

using Valrozo.CYREZA;
using Valrozo.Connector;

namespace Valrozo.Dialog.Preferences
{
	public class PrefPageAVPlayer : PreferencesPage
	{
		private GroupBox m_gbxStorage;
		private CheckBox m_ckbxShowSaveDlg;
		private Label    m_lblCyrezaFolder;
		private TextBox  m_txbCyrezaFolder;
		private GroupBox m_gbxAutoStart;
		private NumericUpDown m_nudAVAutoStartDelay;
		private Label         m_lblAVAutoStartDelay;
		private NumericUpDown m_nudAVAutoStartOffset;
		private Label         m_lblAVAutoStartOffset;
		private System.ComponentModel.Container components = null;

		// Vars
		private String m_coreValCyrezaFolder;
		/// <summary>
		/// False while the text box is filled in code, so Txb_OnTextChanged leaves
		/// m_coreValCyrezaFolder untouched and the shown text can differ from the stored value.
		/// </summary>
		private bool   m_valChangeWithEventHandling;

		public PrefPageAVPlayer()
			: base(false)
		{
			InitializeComponent();
			L_Init();
		}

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

		#region Local Clean Up

		/// <summary>
		/// The L_Disposed guard keeps the handlers from being removed twice. It relies on
		/// AddControls having created the text box.
		/// </summary>
		public override void L_Dispose()
		{
			if (!L_Disposed)
			{
				UnRegisterTxbCtl(m_txbCyrezaFolder);
				base.L_Dispose();
			}
		}

		/// <summary>
		/// Mirrors RegisterTxbCtl; both must name the same three handlers.
		/// </summary>
		private void UnRegisterTxbCtl(TextBox aTxbCtl)
		{
			aTxbCtl.TextChanged -= Txb_OnTextChanged;
			aTxbCtl.Enter       -= CyrezaSensControl_OnEnter;
			aTxbCtl.Leave       -= Txb_OnLeave;
		}

		#endregion

		#region Von CYREZA editierter Code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		private void L_Init()
		{}

		private void RegisterTxbCtl(TextBox aTxbCtl)
		{
			aTxbCtl.TextChanged += Txb_OnTextChanged;
			aTxbCtl.Enter       += CyrezaSensControl_OnEnter;
			aTxbCtl.Leave       += Txb_OnLeave;
		}
		#endregion

		protected override void AddControls()
		{
			// Event handling is on while the controls are built, so every text change updates the
			// core value until the controlled load below.
			m_valChangeWithEventHandling = true;

			#region Gui Objects

			m_gbxStorage          = new GroupBox();
			m_ckbxShowSaveDlg     = new CheckBox();
			m_lblCyrezaFolder        = new Label();
			m_txbCyrezaFolder        = new TextBox();
			//
			m_gbxAutoStart        = new GroupBox();
			m_nudAVAutoStartDelay = new NumericUpDown();
			m_lblAVAutoStartDelay = new Label();
			m_nudAVAutoStartOffset= new NumericUpDown();
			m_lblAVAutoStartOffset= new Label();

			#endregion

			#region GroupBox Linkfile Storage

			// Layout of both group boxes and the page stays suspended until the end of
			// AddControls, where each is resumed and laid out.
			m_gbxStorage.SuspendLayout();
			m_gbxAutoStart.SuspendLayout();
			SuspendLayout();

			// CheckBox ShowSaveDialog
			m_ckbxShowSaveDlg.Text     = CXResMan.RM.GetString("dlgPrefLinkWinShowSaveDlg");
			// Fills the page width minus the left and right group-box spacing; the anchor
			// stretches it on resize.
			m_ckbxShowSaveDlg.Size     = new Size(ClientRectangle.Width - Stn_GrpBxSpacing_Left - Stn_GrpBxSpacing_Right, 21);
			m_ckbxShowSaveDlg.Location = new Point(Stn_GrpBxSpacing_Left, Stn_GrpBxSpacing_Top);
			m_ckbxShowSaveDlg.Anchor   = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			m_ckbxShowSaveDlg.Checked  = MDevice.ShowSaveDialog;
			m_ckbxShowSaveDlg.TabIndex = 0;

			// Label LinkfileFolder
			String lblFmt = CXResMan.RM.GetString("dlgPrefImgViewerScsCyrezaFolder");
			// The label format takes the link-file folder name as its argument.
			m_lblCyrezaFolder.Text     = String.Format(lblFmt, AppConnector.LINKFILES_DIR);
			m_lblCyrezaFolder.Size     = new Size(300, 15);
			m_lblCyrezaFolder.Location = new Point(Stn_GrpBxSpacing_Left, m_ckbxShowSaveDlg.Bottom + 12);
			m_lblCyrezaFolder.TabIndex = 1;
			// Textbox LinkfileFolder
			m_txbCyrezaFolder.Size     = new Size(ClientRectangle.Width - Stn_GrpBxSpacing_Left - Stn_GrpBxSpacing_Right, 22);
			m_txbCyrezaFolder.Location = new Point(Stn_GrpBxSpacing_Left, m_lblCyrezaFolder.Bottom);
			m_txbCyrezaFolder.Anchor   = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			m_txbCyrezaFolder.TabIndex = 2;
			// GroupBox GroupBox
			m_gbxStorage.ForeColor  = ForeColor;
			m_gbxStorage.Text       = CXResMan.RM.GetString("dlgPrefMediaWinAVRecStore");
			// The height ends Stn_GrpBxSpacing_Bottom below the text box, so the group encloses
			// all three controls.
			m_gbxStorage.Size       = new Size(ClientRectangle.Width, m_txbCyrezaFolder.Bottom + Stn_GrpBxSpacing_Bottom);
			m_gbxStorage.Location   = new Point(0, 0);
			m_gbxStorage.Anchor     = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			m_gbxStorage.TabIndex   = 0;
			m_gbxStorage.Controls.AddRange(
				new Control[] { m_txbCyrezaFolder, m_lblCyrezaFolder, m_ckbxShowSaveDlg });

			#endregion

			#region GroupBox AutoStart

			// Label AVAutoStartDelay
			m_lblAVAutoStartDelay.Size      = new Size(40, 13);
			m_lblAVAutoStartDelay.AutoSize  = true;
			m_lblAVAutoStartDelay.Location  = new Point(Stn_GrpBxSpacing_Left, Stn_GrpBxSpacing_Top + 2);
			m_lblAVAutoStartDelay.TabIndex  = 0;
			String labelFmt = CXResMan.RM.GetString("dlgPrefMediaWinAVStartDelay");
			// These arguments repeat the delay range set on the control below, so change both
			// together.
			m_lblAVAutoStartDelay.Text      = String.Format(labelFmt, 100, 5000);
			// NumericUpDown AVAutoStartDelay
			m_nudAVAutoStartDelay.Size      = new Size    (60, 20);
			// Right-aligned: the page's right edge minus the spacing minus the control's own
			// width.
			m_nudAVAutoStartDelay.Location  = new Point   (ClientRectangle.Right - Stn_GrpBxSpacing_Right - m_nudAVAutoStartDelay.Width, Stn_GrpBxSpacing_Top);
			m_nudAVAutoStartDelay.Minimum   = new decimal (100);
			m_nudAVAutoStartDelay.Maximum   = new decimal (5000);
			m_nudAVAutoStartDelay.DecimalPlaces = 0;
			m_nudAVAutoStartDelay.Increment = new decimal (10);
			m_nudAVAutoStartDelay.TabIndex  = 1;
			m_nudAVAutoStartDelay.Anchor    = AnchorStyles.Top | AnchorStyles.Right;
			// Minimum and Maximum are set first because NumericUpDown throws
			// ArgumentOutOfRangeException for a value outside its range. The device's delay must
			// lie between 100 and 5000.
			m_nudAVAutoStartDelay.Value     = MDevice.MediaAutoStarter.Delay;
			// Label AVAutoStartOffset
			m_lblAVAutoStartOffset.Size     = new Size(40, 13);
			m_lblAVAutoStartOffset.AutoSize = true;
			m_lblAVAutoStartOffset.Location = new Point(Stn_GrpBxSpacing_Left, m_nudAVAutoStartDelay.Bottom + 5 + 2);
			m_lblAVAutoStartOffset.TabIndex = 2;
			labelFmt = CXResMan.RM.GetString("dlgPrefMediaWinAVStartOffset");
			// The 90 repeats the Maximum of the offset control.
			m_lblAVAutoStartOffset.Text     = String.Format(labelFmt, 90);
			// NumericUpDown AVAutoStartOffset
			m_nudAVAutoStartOffset.Size     = new Size    (60, 20);
			m_nudAVAutoStartOffset.Location = new Point   (m_nudAVAutoStartDelay.Left, m_nudAVAutoStartDelay.Bottom + 5);
			m_nudAVAutoStartOffset.Minimum  = new decimal (0);
			m_nudAVAutoStartOffset.Maximum  = new decimal (90);
			m_nudAVAutoStartOffset.DecimalPlaces = 0;
			m_nudAVAutoStartOffset.Increment= new decimal (1);
			m_nudAVAutoStartOffset.TabIndex = 3;
			m_nudAVAutoStartOffset.Anchor   = AnchorStyles.Top | AnchorStyles.Right;
			// For the same reason, the device's offset must lie between 0 and 90.
			m_nudAVAutoStartOffset.Value    = MDevice.MediaAutoStarter.Offset;
			// GroupBox AutoStart
			m_gbxAutoStart.ForeColor = ForeColor;
			m_gbxAutoStart.Text      = CXResMan.RM.GetString("dlgPrefAVPlayerAutoStart");
			m_gbxAutoStart.Size      = new Size(ClientRectangle.Width, m_nudAVAutoStartOffset.Bottom + Stn_GrpBxSpacing_Bottom);
			// Placed 12 pixels under the storage group.
			m_gbxAutoStart.Location  = new Point(0, m_gbxStorage.Bottom + 12);
			m_gbxAutoStart.Anchor    = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			m_gbxAutoStart.TabIndex  = 1;
			m_gbxAutoStart.Controls.AddRange(
				new Control[] { m_nudAVAutoStartOffset, m_lblAVAutoStartOffset,
						m_nudAVAutoStartDelay, m_lblAVAutoStartDelay });
			#endregion

			Controls.AddRange(new Control[] { m_gbxAutoStart, m_gbxStorage });

			#region Events

			// Handlers are attached after all controls exist but before the folder is loaded. The
			// load therefore runs through Txb_OnTextChanged with event handling switched off.
			RegisterTxbCtl(m_txbCyrezaFolder);
			#endregion

			// The core value is taken from CoreAudioRecFolder, while the box shows
			// StnAudioRecFolder. The flag is cleared around the assignment so TextChanged
			// does not overwrite the core value with the shown text.
			m_coreValCyrezaFolder = MDevice.CoreAudioRecFolder;
			m_valChangeWithEventHandling = false;
			m_txbCyrezaFolder.Text = MDevice.StnAudioRecFolder;
			m_valChangeWithEventHandling = true;
			// Runs after the core value is set, because the grey colour depends on
			// m_coreValCyrezaFolder being empty, not on the box text.
			SyncTbxForeColor(m_txbCyrezaFolder, false);

			m_gbxAutoStart.ResumeLayout(false);
			m_gbxAutoStart.PerformLayout();
			m_gbxStorage.ResumeLayout(false);
			m_gbxStorage.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}

		#region Check/Accept

		internal override void CheckValues()
		{
			// Whatever EnsureValidStnAudioRecFolder throws propagates from here, so an invalid
			// core folder stops the check before base.CheckValues runs. The Leave handler catches
			// a CXStnException from the same call.
			MDevice.EnsureValidStnAudioRecFolder(m_coreValCyrezaFolder);
			base.CheckValues ();
		}

		internal override void AcceptValues()
		{
			Valrozo.Ctls.TWin.MediaDevice device = MDevice;
			device.ShowSaveDialog        = m_ckbxShowSaveDlg.Checked;
			// The core value is saved, not the shown text, so the placeholder is never stored.
			device.StnAudioRecFolder     = m_coreValCyrezaFolder;

			// Decimal values are cast to int; with DecimalPlaces 0 they are already whole.
			int val = (int)m_nudAVAutoStartDelay.Value;
			device.MediaAutoStarter.Delay = val;
			val = (int)m_nudAVAutoStartOffset.Value;
			device.MediaAutoStarter.Offset = val;
		}

		#endregion

		#region StdValues

		protected override void SetStandardValues()
		{
			m_ckbxShowSaveDlg     .Checked  = false;
			// Clearing the text raises TextChanged with event handling on. The core value becomes
			// empty and the box shows the placeholder.
			m_txbCyrezaFolder        .Text     = "";
			m_nudAVAutoStartDelay .Value    = 300;
			m_nudAVAutoStartOffset.Value    = 10;
		}

		#endregion

		#region Core Event Handler

		protected override void OnForeColorChanged(EventArgs e)
		{
			base.OnForeColorChanged (e);

			// The null checks cover colour changes that arrive before AddControls has created the
			// group boxes.
			if (m_gbxStorage != null)
				m_gbxStorage.ForeColor = ForeColor;
			if (m_gbxAutoStart != null)
				m_gbxAutoStart.ForeColor = ForeColor;
		}

		#endregion

		#region Own

		private Valrozo.Ctls.TWin.MediaDevice MDevice
		{
			get {
				// Expects the start window to be the MainForm. The device is looked up again on
				// every access.
				Valrozo.Main.MainForm mf = CYREZA.CXWinApplication.CurrentApplication.StartWindow as Valrozo.Main.MainForm;
				return mf.TWMediaDevice;
			}
		}

		private void SyncTbxForeColor(Control aCtl, bool checkFocus)
		{
			String textVal = m_coreValCyrezaFolder;
			// Only the empty string greys the box, not null. With checkFocus set, a focused box
			// keeps the default colour while the user types.
			if (textVal == "" && (!checkFocus || !aCtl.Focused))
				aCtl.ForeColor = WinTextHeavyDisabledColor;
			else
				aCtl.ForeColor = Color.Empty;
		}
		#endregion

		#region Control Event Handler

		// Textbox-EventHandlers: (TextChanged)+(Enter/Leave) => Textbox-Text, sync Color
		// Textbox-EventHandlers: (Enter) => reset sonst-Color

		private void CyrezaSensControl_OnEnter(object sender, EventArgs e)
		{
			// Entering the box restores the default colour so typed text is not shown grey.
			Control aCtl = sender as Control;
			if (aCtl != null)
				aCtl.ForeColor = Color.Empty;
		}

		private void Txb_OnLeave(object sender, EventArgs e)
		{
			TextBox aTxbCtl = sender as TextBox;
			if (aTxbCtl != null)
			{
				// Focus is not checked because the box is losing it. Validation errors are shown
				// in a message box rather than thrown.
				SyncTbxForeColor(aTxbCtl, false);
				try {
					MDevice.EnsureValidStnAudioRecFolder(m_coreValCyrezaFolder);
				}
				catch (CXStnException cyrezaEx) {
					Valrozo.CYREZA.Dialog.MessageBox.CXMessageBox.ShowInputErrorMessage(cyrezaEx);
				}
			}
		}

		private void Txb_OnTextChanged(object sender, EventArgs e)
		{
			TextBox aTxbCtl = sender as TextBox;
			if (aTxbCtl != null)
			{
				// Suppose the user deletes all the text. The core value becomes "" and the box is
				// refilled with "audiorecords". That refill raises TextChanged again with handling
				// off, which only re-syncs the colour. The box stays default-coloured while
				// focused and turns grey on Leave.
				if (m_valChangeWithEventHandling)
					m_coreValCyrezaFolder = aTxbCtl.Text;
				if (String.IsNullOrEmpty(aTxbCtl.Text))
				{
					m_valChangeWithEventHandling = false;
					aTxbCtl.Text = "audiorecords";
					m_valChangeWithEventHandling = true;
				}

				SyncTbxForeColor(aTxbCtl, true);
			}
		}
		#endregion
	}
}
