/*
 * Builds a preferences page for the screenshot controller, with storage options (clipboard copy,
 * save dialog, folder, file extension, JPEG quality) and magnifier options (factor, padding, show
 * on start). AddControls creates the controls, reads the settings from the controller reached
 * through ScsController, and keeps the user's real choices in the m_coreVal fields while the
 * controls may show a substitute. When a value is cleared or too small, the change handlers record
 * -1 or an empty string, put a fallback into the control and grey it while it lacks focus.
 * CheckValues validates the folder, and AcceptValues writes the recorded values back to the
 * controllers, not the displayed ones.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using Valrozo.CYREZA.Dialog.MessageBox;
using Valrozo.CYREZA.Utils;

using Valrozo.CYREZA;
using Valrozo.Main;
using Valrozo.Ctls.ImageDevice;
using Valrozo.Connector;
using Valrozo.Ctls.TWin;
using Valrozo.Ctls.Tools;

namespace Valrozo.Dialog.Preferences
{
	public class PrefPageImageViewScs: PreferencesPage
	{
		private GroupBox m_gbxStorage;
		private CheckBox m_ckbxCopyToClpBrd;
		private CheckBox m_ckbxShowSaveDlg;
		
		private Label m_lblStnFolder;
		private TextBox m_txbStnFolder;
		private Label m_lblStnFileExt;
		private ComboBox m_cbxStnFileExt;
		private Label m_lblJpgQuality;
		private NumericUpDown m_nudJpgQuality;

		private GroupBox m_gbxMagnifier;
		private Label m_lblScsMagnPad;
		private NumericUpDown m_nudScsMagnPad;
		private Label m_lblScsMagnFact;
		private NumericUpDown m_nudScsMagnFact;
		private CheckBox m_ckbxScsMagnShow;

		//required to retrive oldvalues. After accepting values it would be possibe to retrieve
		//values directly from ImageSaveController because Preferences change values directly
		//in the ImageSaveController.
		// but at check we do have to enshure that value in AbstractImageSaveController is okay
		//so will save the values here as "backup" values
		private string m_coreValStnFolder;
		private int m_coreValImgQual;
		private int m_coreValMagnPad;
		private int m_coreValMagnFact;

		/// <summary>
		/// a variable for helping changing textboxvalues more easy
		/// values are changed in stationary control within the set value methode.
		/// so the textbox tries to change the value too. This would result in recursive
		/// set methode calling. To prevent these names with changing event handling
		/// can be added.
		/// </summary>
		private bool m_valChangeWithEventHandling;

		
		private System.ComponentModel.Container components = null;


		public PrefPageImageViewScs ()
			: base (false)
		{
			InitializeComponent ();
			L_Init ();
		}

		protected override void Dispose (bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose ();
				}
			}
			base.Dispose (disposing);
		}
		
		/// <summary>
		/// Detaches the handlers that AddControls attached, and runs only while L_Disposed is
		/// false, before handing on to base.L_Dispose.
		/// </summary>
		public override void L_Dispose ()
		{
			if (!L_Disposed)
			{
				UnRegisterTxbCtl (m_txbStnFolder);
				UnRegisterNudCtl (m_nudJpgQuality);
				UnRegisterNudCtl (m_nudScsMagnPad);
				UnRegisterNudCtl (m_nudScsMagnFact);
				base.L_Dispose ();
			}
		}

		/// <summary>
		/// Must remove exactly the handlers RegisterTxbCtl adds, so the two methods change
		/// together.
		/// </summary>
		private void UnRegisterTxbCtl (TextBox aTxbCtl)
		{
			aTxbCtl.TextChanged -= new EventHandler (Txb_OnTextChanged);
			aTxbCtl.Enter -= new EventHandler (StnSensControl_OnEnter);
			aTxbCtl.Leave -= new EventHandler (Txb_OnLeave);
		}

		private void UnRegisterNudCtl (NumericUpDown aNudCtl)
		{
			aNudCtl.ValueChanged -= new EventHandler (Nud_OnValueChanged);
			aNudCtl.Enter -= new EventHandler (StnSensControl_OnEnter);
			aNudCtl.Leave -= new EventHandler (Nud_OnLeave);
		}

		private void InitializeComponent ()
		{
			this.components = new System.ComponentModel.Container ();
		}

		private void L_Init ()
		{

		}

		/// <summary>
		/// Adds each entry of ImageDevice.IMAGE_FORMATS in array order; a value given later to
		/// SelectedItem must be one of these entries to be selected.
		/// </summary>
		private void FillScsFileExtCombo ()
		{
			string[] formats = ImageDevice.IMAGE_FORMATS;
			for (int i = 0; i < formats.Length; i++)
			{
				m_cbxStnFileExt.Items.Add (formats[i]);
			}
		}

		private void RegisterTxbCtl (TextBox aTxbCtl)
		{
			aTxbCtl.TextChanged += new EventHandler (Txb_OnTextChanged);
			aTxbCtl.Enter += new EventHandler (StnSensControl_OnEnter);
			aTxbCtl.Leave += new EventHandler (Txb_OnLeave);
		}

		/// <summary>
		/// Enter clears the grey colour, Leave recomputes it, and ValueChanged records the new
		/// value; each control registered here needs a matching UnRegisterNudCtl call in L_Dispose.
		/// </summary>
		private void RegisterNudCtl (NumericUpDown aNudCtl)
		{
			aNudCtl.ValueChanged += new EventHandler (Nud_OnValueChanged);
			aNudCtl.Enter += new EventHandler (StnSensControl_OnEnter);
			aNudCtl.Leave += new EventHandler (Nud_OnLeave);
		}

		protected override void AddControls ()
		{
			m_valChangeWithEventHandling = true;

			m_gbxStorage = new GroupBox ();
			
			m_ckbxCopyToClpBrd = new CheckBox ();
			m_ckbxShowSaveDlg = new CheckBox ();
			m_lblStnFolder = new Label ();
			m_txbStnFolder = new TextBox ();
			m_lblStnFileExt = new Label ();
			m_cbxStnFileExt = new ComboBox ();
			m_lblJpgQuality = new Label ();
			m_nudJpgQuality = new NumericUpDown ();

			m_gbxMagnifier = new GroupBox ();

			m_lblScsMagnPad = new Label ();
			m_nudScsMagnPad = new NumericUpDown ();
			m_lblScsMagnFact = new Label ();
			m_nudScsMagnFact = new NumericUpDown ();
			m_ckbxScsMagnShow = new CheckBox ();

			m_gbxStorage.SuspendLayout ();
			m_gbxMagnifier.SuspendLayout ();
			SuspendLayout ();

			m_ckbxCopyToClpBrd.Text = CXResMan.RM.GetString ("dlgPrefImgViewerScsCpToClpBrd");
			m_ckbxCopyToClpBrd.Size = new Size (
				ClientRectangle.Width - Stn_GrpBxSpacing_Left - Stn_GrpBxSpacing_Right, 21);
			m_ckbxCopyToClpBrd.Location = new Point (Stn_GrpBxSpacing_Left, Stn_GrpBxSpacing_Top);
			m_ckbxCopyToClpBrd.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			m_ckbxCopyToClpBrd.Checked = ScsController.ImageSaveController.CopyToClipboard;
			m_ckbxCopyToClpBrd.TabIndex = 0;
			
			m_ckbxShowSaveDlg.Text = CXResMan.RM.GetString ("dlgPrefLinkWinShowSaveDlg");
			m_ckbxShowSaveDlg.Size = new Size (
				ClientRectangle.Width - Stn_GrpBxSpacing_Left - Stn_GrpBxSpacing_Right, 21);
			m_ckbxShowSaveDlg.Location = new Point (Stn_GrpBxSpacing_Left, m_ckbxCopyToClpBrd.Bottom + 5);
			m_ckbxShowSaveDlg.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			m_ckbxShowSaveDlg.Checked = ScsController.ImageSaveController.ShowSaveDialog;
			m_ckbxShowSaveDlg.TabIndex = 1;

			string selectFolderText = CXResMan.RM.GetString ("dlgPrefImgViewerScsStnFolder");
			// The resource string's placeholder is filled with AppConnector.LINKFILES_DIR.
			m_lblStnFolder.Text = string.Format (selectFolderText, AppConnector.LINKFILES_DIR);
			m_lblStnFolder.Size = new Size (300, 15);
			m_lblStnFolder.Location = new Point (Stn_GrpBxSpacing_Left, m_ckbxShowSaveDlg.Bottom + 12);
			m_lblStnFolder.TabIndex = 2;
			
			m_txbStnFolder.Size = new Size (
				ClientRectangle.Width - Stn_GrpBxSpacing_Left - Stn_GrpBxSpacing_Right, 22);
			m_txbStnFolder.Location = new Point (Stn_GrpBxSpacing_Left, m_lblStnFolder.Bottom);
			m_txbStnFolder.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			m_txbStnFolder.TabIndex = 3;

			int nextLocY = m_txbStnFolder.Bottom + 5;

			m_lblStnFileExt.Text = CXResMan.RM.GetString ("dlgPrefImgViewerScsStnFileExt");
			m_lblStnFileExt.Size = new Size (240, 15);
			m_lblStnFileExt.Location = new Point (Stn_GrpBxSpacing_Left, nextLocY);
			m_lblStnFileExt.TabIndex = 5;
			
			m_cbxStnFileExt.Size = new Size (50, 21);
			// CXPaintUtil computes the combo's top from the label and the combo, so the combo's
			// Size has to be set before this call.
			nextLocY = Valrozo.CYREZA.Utils.CXPaintUtil.GetCenteredAlignedTop (
				m_lblStnFileExt,
				m_cbxStnFileExt);
			// Right-aligned with 140 pixels left free to its right; the three number boxes use the
			// same offset, so all four line up.
			m_cbxStnFileExt.Location = new Point (
				ClientRectangle.Right - Stn_GrpBxSpacing_Right - m_cbxStnFileExt.Width - 140, nextLocY);
			m_cbxStnFileExt.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			m_cbxStnFileExt.DropDownStyle = ComboBoxStyle.DropDownList;
			FillScsFileExtCombo ();
			m_cbxStnFileExt.TabIndex = 6;
			m_cbxStnFileExt.SelectedItem = ScsController.ImageSaveController.StnFileExtension;

			// The next row starts 5 pixels below whichever of label or combo reaches lower.
			nextLocY = Math.Max (m_lblStnFileExt.Bottom, m_cbxStnFileExt.Bottom) + 5;

			m_lblJpgQuality.Text = CXResMan.RM.GetString ("dlgPrefImgViewerScsJpgQual");
			m_lblJpgQuality.Size = new Size (240, 15);
			m_lblJpgQuality.Location = new Point (Stn_GrpBxSpacing_Left, nextLocY);
			m_lblJpgQuality.TabIndex = 7;

			// The Name is the key that the switch statements in SyncNudForeColor and
			// Nud_OnValueChanged use, so it must match those strings exactly.
			m_nudJpgQuality.Name = "nudScsJpgQuality";
			// Minimum -1 lets the unset marker be shown; no Maximum is set, so the NumericUpDown
			// default of 100 applies.
			m_nudJpgQuality.Minimum = new decimal (-1);
			m_nudJpgQuality.Size = new Size (50, 21);
			nextLocY = Valrozo.CYREZA.Utils.CXPaintUtil.GetCenteredAlignedTop (m_lblJpgQuality, m_nudJpgQuality);
			m_nudJpgQuality.Location = new Point (
				ClientRectangle.Right - Stn_GrpBxSpacing_Right - m_nudJpgQuality.Width - 140, nextLocY);
			m_nudJpgQuality.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			m_nudJpgQuality.TabIndex = 8;

			m_gbxStorage.ForeColor = ForeColor;
			m_gbxStorage.Text = CXResMan.RM.GetString ("dlgPrefLinkWinStorage");
			// The group's height reaches the bottom of the quality label plus the bottom spacing.
			m_gbxStorage.Size = new Size (ClientRectangle.Width, m_lblJpgQuality.Bottom + Stn_GrpBxSpacing_Bottom);
			m_gbxStorage.Location = new Point (0, 0);
			m_gbxStorage.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			m_gbxStorage.TabIndex = 0;

			m_gbxStorage.Controls.AddRange (new Control [] {
				m_nudJpgQuality,
				m_lblJpgQuality,

				m_cbxStnFileExt,
				m_lblStnFileExt,

				m_txbStnFolder,
				m_lblStnFolder,

				m_ckbxShowSaveDlg,
				m_ckbxCopyToClpBrd});

			// The placeholders get 2 and 10, the limits that Nud_OnValueChanged (below 2 becomes
			// -1) and Maximum enforce.
			m_lblScsMagnFact.Text = String.Format (CXResMan.RM.GetString ("dlgPrefImgViewerScsMagnFact"), 2, 10);
			m_lblScsMagnFact.Size = new Size (240, 15);
			m_lblScsMagnFact.Location = new Point (Stn_GrpBxSpacing_Left, Stn_GrpBxSpacing_Top);
			m_lblScsMagnFact.TabIndex = 0;

			m_nudScsMagnFact.Name = "nudScsMagnFact";
			// Minimum -1 rather than 2 allows the marker; any value from -1 to 1 is turned into -1
			// by Nud_OnValueChanged.
			m_nudScsMagnFact.Minimum = new decimal (-1);
			m_nudScsMagnFact.Maximum = 10;
			m_nudScsMagnFact.Size = new Size (50, 21);
			nextLocY = Valrozo.CYREZA.Utils.CXPaintUtil.GetCenteredAlignedTop (m_lblScsMagnFact, m_nudScsMagnFact);
			m_nudScsMagnFact.Location = new Point (
				ClientRectangle.Right - Stn_GrpBxSpacing_Right - m_nudScsMagnFact.Width - 140, nextLocY);
			m_nudScsMagnFact.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			m_nudScsMagnFact.TabIndex = 1;

			nextLocY = Math.Max (m_lblScsMagnFact.Bottom, m_nudScsMagnFact.Bottom) + 5;

			// Padding limits 4 and 20 match the below-4 check in Nud_OnValueChanged and the
			// Maximum set below.
			m_lblScsMagnPad.Text = String.Format (CXResMan.RM.GetString ("dlgPrefImgViewerScsMagnPad"), 4, 20);
			m_lblScsMagnPad.Size = new Size (240, 15);
			m_lblScsMagnPad.Location = new Point (Stn_GrpBxSpacing_Left, nextLocY);
			m_lblScsMagnPad.TabIndex = 2;

			m_nudScsMagnPad.Name = "nudScsMagnPad";
			m_nudScsMagnPad.Minimum = new decimal (-1);
			m_nudScsMagnPad.Maximum = 20;
			m_nudScsMagnPad.Size = new Size (50, 21);
			nextLocY = Valrozo.CYREZA.Utils.CXPaintUtil.GetCenteredAlignedTop (m_lblScsMagnPad, m_nudScsMagnPad);
			m_nudScsMagnPad.Location = new Point (
				ClientRectangle.Right - Stn_GrpBxSpacing_Right - m_nudScsMagnPad.Width - 140, nextLocY);
			m_nudScsMagnPad.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			m_nudScsMagnPad.TabIndex = 3;

			nextLocY = Math.Max (m_lblScsMagnPad.Bottom, m_nudScsMagnPad.Bottom) + 5;

			m_ckbxScsMagnShow.Text = CXResMan.RM.GetString ("dlgPrefImgViewerScsMagnShow");
			m_ckbxScsMagnShow.Size = new Size (
				ClientRectangle.Width - Stn_GrpBxSpacing_Left - Stn_GrpBxSpacing_Right, 38);
			m_ckbxScsMagnShow.Location = new Point (Stn_GrpBxSpacing_Left, nextLocY);
			m_ckbxScsMagnShow.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			m_ckbxScsMagnShow.Checked = ScsController.ShowMagnifierOnStart;
			m_ckbxScsMagnShow.TabIndex = 4;
				
			m_gbxMagnifier.ForeColor = ForeColor;
			m_gbxMagnifier.Text = CXResMan.RM.GetString ("dlgPrefImgViewerScsMagn");
			m_gbxMagnifier.Size = new Size (ClientRectangle.Width, m_ckbxScsMagnShow.Bottom + Stn_GrpBxSpacing_Bottom);
			// The magnifier group sits 12 pixels below the storage group.
			m_gbxMagnifier.Location = new Point (0, m_gbxStorage.Bottom + 12);
			m_gbxMagnifier.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			m_gbxMagnifier.TabIndex = 1;

			m_gbxMagnifier.Controls.AddRange (new Control [] {
				m_ckbxScsMagnShow,
				m_nudScsMagnFact,
				m_lblScsMagnFact,
				m_nudScsMagnPad,
				m_lblScsMagnPad});

			Controls.AddRange (new Control [] {
				m_gbxMagnifier,
				m_gbxStorage
				});
			// Handlers are attached before the values are loaded below, so those loads raise the
			// events; the flag keeps them from overwriting the backup values.
			RegisterTxbCtl (m_txbStnFolder);
			RegisterNudCtl (m_nudJpgQuality);
			RegisterNudCtl (m_nudScsMagnPad);
			RegisterNudCtl (m_nudScsMagnFact);

			// Backup values come from the controller's Core properties and are read before any
			// control is filled; the controls themselves are filled from the StnFolder,
			// MagnifierPad and MagnifierFactor properties.
			m_coreValStnFolder = ScsController.ImageSaveController.CoreStnFolder;
			m_coreValImgQual = ScsController.ImageSaveController.ImageQuality;
			m_coreValMagnPad = ScsController.CoreMagnifierPad;
			m_coreValMagnFact = ScsController.CoreMagnifierFactor;

			// Set to false before each load, because a load that hits the replacement branch in
			// Nud_OnValueChanged or Txb_OnTextChanged leaves the flag true when it returns.
			m_valChangeWithEventHandling = false;
			m_txbStnFolder.Text = ScsController.ImageSaveController.StnFolder;
			m_valChangeWithEventHandling = false;
			m_nudJpgQuality.Value = ScsController.ImageSaveController.ImageQuality;
			m_valChangeWithEventHandling = false;
			m_nudScsMagnPad.Value = ScsController.MagnifierPad;
			m_valChangeWithEventHandling = false;
			m_nudScsMagnFact.Value = ScsController.MagnifierFactor;
			// From here on, edits by the user update the backup values.
			m_valChangeWithEventHandling = true;

			// Greys each control whose backup value is unset; focus is ignored at this point.
			SyncTbxForeColor (m_txbStnFolder, false);
			SyncNudForeColor (m_nudJpgQuality, false);
			SyncNudForeColor (m_nudScsMagnPad, false);
			SyncNudForeColor (m_nudScsMagnFact, false);

			m_gbxMagnifier.ResumeLayout (false);
			m_gbxMagnifier.PerformLayout ();
			m_gbxStorage.ResumeLayout (false);
			m_gbxStorage.PerformLayout ();
			ResumeLayout (false);
			PerformLayout ();
		}

		/// <summary>
		/// Validates the backup folder, not the displayed text; CXStnException is not caught here,
		/// unlike in Txb_OnLeave, so a failure leaves this method before base.CheckValues runs.
		/// </summary>
		internal override void CheckValues ()
		{
			ScsController.ImageSaveController.EnsureValidStnFolder (m_coreValStnFolder);
			
			base.CheckValues ();
		}

		/// <summary>
		/// Folder, quality, padding and factor come from the backup fields, so a displayed fallback
		/// such as 12 or "screenshots" is never stored; -1 and the empty string are passed on as
		/// they are, while check boxes and the combo are read directly.
		/// </summary>
		internal override void AcceptValues ()
		{
			ScreenshotCtlr smsc = ScsController;
			ImageSaveCtlr isav = smsc.ImageSaveController;

			isav.CopyToClipboard = m_ckbxCopyToClpBrd.Checked;
			isav.ShowSaveDialog = m_ckbxShowSaveDlg.Checked;
			
			isav.StnFolder = m_coreValStnFolder;
			// The as cast yields null when no item is selected.
			isav.StnFileExtension = m_cbxStnFileExt.SelectedItem as string;
			isav.ImageQuality = m_coreValImgQual;
			
			smsc.MagnifierPad = m_coreValMagnPad;
			smsc.MagnifierFactor = m_coreValMagnFact;
			smsc.ShowMagnifierOnStart = m_ckbxScsMagnShow.Checked;
		}

		/// <summary>
		/// With the flag true, these assignments go through the change handlers: the empty text
		/// records an empty folder and displays "screenshots", while -1 in padding and factor
		/// records -1 and displays 12 and 6; quality shows -1 in the control.
		/// </summary>
		protected override void SetStandardValues ()
		{
			m_ckbxCopyToClpBrd.Checked = false;
			m_ckbxShowSaveDlg.Checked = false;
			
			m_txbStnFolder.Text = "";
			m_cbxStnFileExt.SelectedItem = "png";
			m_nudJpgQuality.Value = -1;
			
			m_nudScsMagnPad.Value = -1;
			m_nudScsMagnFact.Value = -1;
			m_ckbxScsMagnShow.Checked = false;
		}

		protected override void OnForeColorChanged (EventArgs e)
		{
			base.OnForeColorChanged (e);

			//check for initialized - controls, because base.OnParent...
			//be called within base ctor where these controls are not created yet
			if (m_gbxStorage != null)
			{
				m_gbxStorage.ForeColor = ForeColor;
			}
			if (m_gbxMagnifier != null)
			{
				m_gbxMagnifier.ForeColor = ForeColor;
			}
		}

		/// <summary>
		/// Looked up again on every access through the application's start window, which must be a
		/// MainForm for the access to succeed.
		/// </summary>
		private ScreenshotCtlr ScsController
		{
			get
			{
				MainForm mf = CXWinApplication.CurrentApplication.StartWindow as MainForm;
				return mf.TWImageDevice.ScreenshotController;
			}
		}

		/// <summary>
		/// Maps the control's Name to its backup value; any name not listed yields -1, which greys
		/// the control.
		/// </summary>
		private void SyncNudForeColor (Control aCtl, bool checkFocus)
		{
			int value = -1;
			switch (aCtl.Name)
			{
				case "nudScsJpgQuality": value = m_coreValImgQual; break;
				case "nudScsMagnPad": value = m_coreValMagnPad; break;
				case "nudScsMagnFact": value = m_coreValMagnFact; break;
			}
			SyncNudForeColor (aCtl, value, checkFocus);
		}

		/// <summary>
		/// Greys when the backup is -1, unless checkFocus is true and the control has focus; typing
		/// 3 into padding records -1 but keeps the normal colour until the control is left.
		/// </summary>
		private void SyncNudForeColor (Control aCtl, int aCoreValue, bool checkFocus)
		{
			if (aCoreValue == -1 && (!checkFocus || !aCtl.Focused))
			{
				aCtl.ForeColor = WinTextHeavyDisabledColor;
			}
			else
			{
				aCtl.ForeColor = Color.Empty;
			}
		}
		
		/// <summary>
		/// Same rule for the folder: an empty backup string greys the box, whatever text it
		/// currently shows.
		/// </summary>
		private void SyncTbxForeColor (Control aCtl, bool checkFocus)
		{
			string value = m_coreValStnFolder;
			if ((value == "") && (!checkFocus || !aCtl.Focused))
			{
				aCtl.ForeColor = WinTextHeavyDisabledColor;
			}
			else
			{
				aCtl.ForeColor = Color.Empty;
			}
		}

		/// <summary>
		/// Entering any registered control restores the normal colour, so the user edits a value
		/// that is not greyed.
		/// </summary>
		private void StnSensControl_OnEnter (object sender, EventArgs e)
		{
			Control ctl = sender as Control;
			if (ctl != null)
			{
				ctl.ForeColor = Color.Empty;
			}
		}

		private void Nud_OnLeave (object sender, EventArgs e)
		{
			NumericUpDown nud = sender as NumericUpDown;
			if (nud != null)
			{
				SyncNudForeColor (nud, false);
			}
		}

		/// <summary>
		/// Greys the box if needed, then validates the backup folder and shows a CXStnException as
		/// an input error instead of letting it escape the event handler.
		/// </summary>
		private void Txb_OnLeave (object sender, EventArgs e)
		{
			TextBox tbx = sender as TextBox;
			if (tbx != null)
			{
				SyncTbxForeColor (tbx, false);

				try
				{
					ScsController.ImageSaveController.EnsureValidStnFolder (m_coreValStnFolder);
				}
				catch (CXStnException cex)
				{
					CXMessageBox.ShowInputErrorMessage (cex);
				}

			}
		}

		/// <summary>
		/// Too-small values are first mapped to -1 (padding below 4, factor below 2; any quality
		/// value is kept). With the flag true, the result becomes the backup. On -1 the control is
		/// set to 12 or 6 with the flag false, so the nested ValueChanged leaves the backup at -1.
		/// For example, padding 3 gives backup -1, displays 12, keeps the normal colour while
		/// focused and turns grey on Leave.
		/// </summary>
		private void Nud_OnValueChanged (object sender, EventArgs e)
		{
			NumericUpDown nud = sender as NumericUpDown;
			if (nud != null)
			{
				int value = (int) nud.Value;
				switch (nud.Name)
				{
					case "nudScsJpgQuality": break;
					case "nudScsMagnPad": if (value < 4) {value = -1;} break;
					case "nudScsMagnFact": if (value < 2) {value = -1;} break;
				}
				if (m_valChangeWithEventHandling)
				{
					switch (nud.Name)
					{
						case "nudScsJpgQuality": m_coreValImgQual = value; break;
						case "nudScsMagnPad": m_coreValMagnPad = value; break;
						case "nudScsMagnFact": m_coreValMagnFact = value; break;
					}
				}
				if (value == -1)
				{
					m_valChangeWithEventHandling = false;
					switch (nud.Name)
				{
					case "nudScsJpgQuality": break;
					case "nudScsMagnPad": nud.Value = 12; break;
					case "nudScsMagnFact": nud.Value = 6; break;
				}
					// The flag is left true here even if it was false on entry.
					m_valChangeWithEventHandling = true;
						
				}
				SyncNudForeColor (nud, true);
			}
		}

		/// <summary>
		/// When the flag is true, the text becomes the backup; an emptied box records "" and then
		/// shows "screenshots" without touching the backup. Clearing the box therefore gives backup
		/// "", text "screenshots", and grey after Leave.
		/// </summary>
		private void Txb_OnTextChanged (object sender, EventArgs e)
		{
			TextBox tbx = sender as TextBox;
			if (tbx != null)
			{
				if (m_valChangeWithEventHandling)
				{
				m_coreValStnFolder = tbx.Text;
				}
				if (String.IsNullOrEmpty (tbx.Text))
				{
					m_valChangeWithEventHandling = false;
					tbx.Text = "screenshots";
					m_valChangeWithEventHandling = true;
				}
				SyncTbxForeColor (tbx, true);
			}
		}


	}
}
