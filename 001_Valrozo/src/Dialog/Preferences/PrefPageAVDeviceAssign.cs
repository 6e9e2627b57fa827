/*
 * Builds a preferences page where the user edits four file-type lists that assign audio and video
 * file types to either the MCI or the WMP playback interface. AddControls creates two group boxes,
 * lays out each one's 3×2 table through InitTable, and loads the lists from the media controller
 * of the main window's media device. CheckValues checks each list on its own, rejects any list
 * that contains the wav extension, and then checks all lists joined together. AcceptValues hands
 * the four lists to the media device, and SetStandardValues resets them to the controller's
 * default constants.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Dialog.MessageBox;
using Valrozo.CYREZA.Help;

using Valrozo.Ctls.MediaDevice;
using MDevice = Valrozo.Ctls.TWin.MediaDevice;
using Valrozo.Main;
using Valrozo.CYREZA.IO;

namespace Valrozo.Dialog.Preferences
{
	public class PrefPageAVDeviceAssign : PreferencesPage
	{
		#region ' Fields '

		private GroupBox m_gbxAudio = null;
		private TableLayoutPanel m_tblAudio = null;
		private Label m_lblAudioIFace = null;
		private Label m_lblAudioFTypes = null;
		private Label m_lblMciAudio = null;
		private Label m_lblWmpAudio = null;
		private TextBox m_txbMciAudio = null;
		private TextBox m_txbWmpAudio = null;

		private GroupBox m_gbxVideo = null;
		private TableLayoutPanel m_tblVideo = null;
		private Label m_lblVideoIFace = null;
		private Label m_lblVideoFTypes = null;
		private Label m_lblMciVideo = null;
		private Label m_lblWmpVideo = null;
		private TextBox m_txbMciVideo = null;
		private TextBox m_txbWmpVideo = null;

		#endregion ' Fields '

		#region ' Construction and Destruction '

		public PrefPageAVDeviceAssign() : base(false)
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

		public override void L_Dispose()
		{
			if (!L_Disposed)
			{
				base.L_Dispose();
			}
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}

		private void L_Init() { }

		#endregion ' Construction and Destruction '

		private void InitTable(TableLayoutPanel aTable,
							   Label anIFaceLbl, Label aFTypesLbl, Label anMciLbl, Label aWmpLbl,
							   TextBox anMciTxb, TextBox aWmpTxb
		)
		{
			// Column gap taken from half the group-box left spacing: labels get it as their right
			// margin, text boxes as their left margin. The division is done on ints before the
			// cast, so a left spacing of 9 gives 4.
			int spcRight = (int)Math.Ceiling((double)(Stn_GrpBxSpacing_Left / 2));
			anIFaceLbl.Text = CXResMan.RM.GetString("dlgPrefAVDevAsgLblIFace");
			anIFaceLbl.TextAlign = ContentAlignment.TopLeft;
			anIFaceLbl.Padding = new Padding(0);
			anIFaceLbl.Margin = new Padding(0, 0, spcRight, 0);
			anIFaceLbl.Dock = DockStyle.Fill;
			anIFaceLbl.TabIndex = 0;

			aFTypesLbl.Text = CXResMan.RM.GetString("dlgPrefAVDevAsgLblFTypes");
			aFTypesLbl.TextAlign = ContentAlignment.TopLeft;
			aFTypesLbl.Padding = new Padding(0);
			aFTypesLbl.Margin = new Padding(0, 0, spcRight, 0);
			aFTypesLbl.Dock = DockStyle.Fill;
			aFTypesLbl.TabIndex = 1;

			anMciLbl.Text = CXResMan.RM.GetString("dlgPrefAVDevAsgLblMci");
			anMciLbl.TextAlign = ContentAlignment.MiddleLeft;
			anMciLbl.Padding = new Padding(0);
			anMciLbl.Margin = new Padding(0, 0, spcRight, 0);
			anMciLbl.Dock = DockStyle.Fill;
			anMciLbl.TabIndex = 2;

			// The text rows are only 36 px high, so the lists are multiline with a vertical scroll
			// bar to stay editable when they get long.
			anMciTxb.Multiline = true;
			anMciTxb.Padding = new Padding(0);
			anMciTxb.Margin = new Padding(spcRight, 1, 0, 1);
			anMciTxb.Dock = DockStyle.Fill;
			anMciTxb.ScrollBars = ScrollBars.Vertical;
			anMciTxb.TabIndex = 3;

			aWmpLbl.Text = CXResMan.RM.GetString("dlgPrefAVDevAsgLblWmp");
			aWmpLbl.TextAlign = ContentAlignment.MiddleLeft;
			aWmpLbl.Padding = new Padding(0);
			aWmpLbl.Margin = new Padding(0, 0, spcRight, 0);
			aWmpLbl.Dock = DockStyle.Fill;
			aWmpLbl.TabIndex = 4;

			aWmpTxb.Multiline = true;
			aWmpTxb.Padding = new Padding(0);
			aWmpTxb.Margin = new Padding(spcRight, 1, 0, 1);
			aWmpTxb.Dock = DockStyle.Fill;
			aWmpTxb.ScrollBars = ScrollBars.Vertical;
			aWmpTxb.TabIndex = 5;

			aTable.AutoSize = true;
			aTable.Padding = new Padding(0);
			aTable.Margin = new Padding(0);
			// Two equal columns and three fixed rows: a 24 px header row, then 36 px rows for MCI
			// and WMP. Together the rows come to the 96 px table height set below.
			aTable.ColumnCount = 2;
			aTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			aTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			aTable.RowCount = 3;
			aTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 24F));
			aTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 36F));
			aTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 36F));

			// Header labels sit in row 0, and each interface row pairs its label in column 0 with
			// its list box in column 1.
			aTable.Controls.Add(anIFaceLbl, 0, 0);
			aTable.Controls.Add(aFTypesLbl, 1, 0);
			aTable.Controls.Add(anMciLbl, 0, 1);
			aTable.Controls.Add(anMciTxb, 1, 1);
			aTable.Controls.Add(aWmpLbl, 0, 2);
			aTable.Controls.Add(aWmpTxb, 1, 2);

			// Coordinates are relative to the group box that will contain the table, offset 5 px
			// below the top spacing.
			aTable.Location = new Point(Stn_GrpBxSpacing_Left, Stn_GrpBxSpacing_Top + 5);
			// Width is the page width minus both side spacings, which fits the group box because
			// it spans the full page width.
			aTable.Size = new Size(this.ClientRectangle.Width - Stn_GrpBxSpacing_Left - Stn_GrpBxSpacing_Right, 96);
			aTable.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			aTable.TabIndex = 0;
		}

		/// <summary>
		/// Creates the controls with layout suspended and sizes each group box from its finished
		/// table, so InitTable has to run before that group box is sized.
		/// </summary>
		protected override void AddControls()
		{
			m_gbxAudio = new GroupBox();
			m_tblAudio = new TableLayoutPanel();
			m_lblAudioIFace = new Label();
			m_lblAudioFTypes = new Label();
			m_lblMciAudio = new Label();
			m_lblWmpAudio = new Label();
			m_txbMciAudio = new TextBox();
			m_txbWmpAudio = new TextBox();

			m_gbxVideo = new GroupBox();
			m_tblVideo = new TableLayoutPanel();
			m_lblVideoIFace = new Label();
			m_lblVideoFTypes = new Label();
			m_lblMciVideo = new Label();
			m_lblWmpVideo = new Label();
			m_txbMciVideo = new TextBox();
			m_txbWmpVideo = new TextBox();

			m_tblAudio.SuspendLayout();
			m_gbxAudio.SuspendLayout();
			m_tblVideo.SuspendLayout();
			m_gbxVideo.SuspendLayout();
			this.SuspendLayout();

			// m_tblAudio

			this.InitTable(m_tblAudio, m_lblAudioIFace, m_lblAudioFTypes, m_lblMciAudio, m_lblWmpAudio, m_txbMciAudio, m_txbWmpAudio);

			// m_gbxAudio

			m_gbxAudio.ForeColor = this.ForeColor;
			m_gbxAudio.Text = CXResMan.RM.GetString("dlgPrefAVDevAsgLblAudio");
			// Height follows the table bottom, for example a top spacing of 20 puts the table at
			// 25..121 and the box ends at 121 plus the bottom spacing.
			m_gbxAudio.Size = new Size(this.ClientRectangle.Width, m_tblAudio.Bottom + Stn_GrpBxSpacing_Bottom);
			m_gbxAudio.Location = new Point(0, 0);
			m_gbxAudio.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			m_gbxAudio.TabIndex = 0;
			m_gbxAudio.Controls.AddRange(new Control[] { m_tblAudio });

			// m_tblVideo

			this.InitTable(m_tblVideo, m_lblVideoIFace, m_lblVideoFTypes, m_lblMciVideo, m_lblWmpVideo, m_txbMciVideo, m_txbWmpVideo);

			// m_gbxVideo

			m_gbxVideo.ForeColor = this.ForeColor;
			m_gbxVideo.Text = CXResMan.RM.GetString("dlgPrefAVDevAsgLblVideo");
			m_gbxVideo.Size = new Size(this.ClientRectangle.Width, m_tblVideo.Bottom + Stn_GrpBxSpacing_Bottom);
			// The video box is stacked 12 px below the audio box, so its position depends on the
			// audio box being sized first.
			m_gbxVideo.Location = new Point(0, m_gbxAudio.Bottom + 12);
			m_gbxVideo.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			m_gbxVideo.TabIndex = 1;
			m_gbxVideo.Controls.AddRange(new Control[] { m_tblVideo });

			this.Controls.AddRange(new Control[] { m_gbxVideo, m_gbxAudio });
			// The lists shown are the ones the media controller currently holds, not the defaults.
			MDevice mDev = this.MDevice;
			m_txbMciAudio.Text = mDev.MediaController.MciAudioFormats;
			m_txbWmpAudio.Text = mDev.MediaController.WmpAudioFormats;
			m_txbMciVideo.Text = mDev.MediaController.MciVideoFormats;
			m_txbWmpVideo.Text = mDev.MediaController.WmpVideoFormats;

			m_tblAudio.ResumeLayout(false);
			m_tblAudio.PerformLayout();
			m_gbxAudio.ResumeLayout(false);
			m_gbxAudio.PerformLayout();
			m_tblVideo.ResumeLayout(false);
			m_tblVideo.PerformLayout();
			m_gbxVideo.ResumeLayout(false);
			m_gbxVideo.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Runs the audio MCI, audio WMP, video MCI and video WMP lists in that order.
		/// CheckFTypeListForWaveExt throws on the first list containing wav, so the lists after it
		/// and the combined check are not reached.
		/// </summary>
		internal override void CheckValues()
		{
			string mainMsg = CXResMan.RM.GetString("dlgErrPrefAVDevMciAudio");
			CXIOUtils.CheckFileTypesDefinition(m_txbMciAudio.Text, mainMsg, "hdlgAVDevFileTypesErr");
			CheckFTypeListForWaveExt(m_txbMciAudio.Text, mainMsg);

			mainMsg = CXResMan.RM.GetString("dlgErrPrefAVDevWmpAudio");
			CXIOUtils.CheckFileTypesDefinition(m_txbWmpAudio.Text, mainMsg, "hdlgAVDevFileTypesErr");
			CheckFTypeListForWaveExt(m_txbWmpAudio.Text, mainMsg);

			mainMsg = CXResMan.RM.GetString("dlgErrPrefAVDevMciVideo");
			CXIOUtils.CheckFileTypesDefinition(m_txbMciVideo.Text, mainMsg, "hdlgAVDevFileTypesErr");
			CheckFTypeListForWaveExt(m_txbMciVideo.Text, mainMsg);

			mainMsg = CXResMan.RM.GetString("dlgErrPrefAVDevWmpVideo");
			CXIOUtils.CheckFileTypesDefinition(m_txbWmpVideo.Text, mainMsg, "hdlgAVDevFileTypesErr");
			CheckFTypeListForWaveExt(m_txbWmpVideo.Text, mainMsg);

			// The joined lists go through the same definition check again, this time with the
			// multiple-entry message as its main text.
			string allFTypeAssignments = GetAllFileTypeAssignments();
			mainMsg = CXResMan.RM.GetString("dlgErrPrefAVDevMultipleEntry");
			CXIOUtils.CheckFileTypesDefinition(allFTypeAssignments, mainMsg, "hdlgAVDevFileTypesErr");

			base.CheckValues();
		}

		/// <summary>
		/// The arguments are in MCI-audio, MCI-video, WMP-audio, WMP-video order, which differs
		/// from the order the text boxes are checked in.
		/// </summary>
		internal override void AcceptValues()
		{
			MDevice.SetMediaConnectionPars(m_txbMciAudio.Text, m_txbMciVideo.Text, m_txbWmpAudio.Text, m_txbWmpVideo.Text);
		}

		protected override void SetStandardValues()
		{
			m_txbMciAudio.Text = MediaController.STN_MCIAUDIO_FILETYPES;
			m_txbWmpAudio.Text = MediaController.STN_WMPAUDIO_FILETYPES;
			m_txbMciVideo.Text = MediaController.STN_MCIVIDEO_FILETYPES;
			m_txbWmpVideo.Text = MediaController.STN_WMPVIDEO_FILETYPES;
		}

		/// <summary>
		/// The group boxes exist only after AddControls, so a colour change before that must skip
		/// them.
		/// </summary>
		protected override void OnForeColorChanged(EventArgs e)
		{
			base.OnForeColorChanged(e);
			if (m_gbxAudio != null) m_gbxAudio.ForeColor = this.ForeColor;
			if (m_gbxVideo != null) m_gbxVideo.ForeColor = this.ForeColor;
		}

		#region ' Helpers '

		/// <summary>
		/// The four texts are appended with no separator between them. The reserved "wav/" entry
		/// goes last, so the combined definition always includes wav next to every user entry.
		/// </summary>
		internal string GetAllFileTypeAssignments()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append(m_txbMciAudio.Text);
			sb.Append(m_txbWmpAudio.Text);
			sb.Append(m_txbMciVideo.Text);
			sb.Append(m_txbWmpVideo.Text);
			// Wave extension must not be contained
			sb.Append("wav/");

			return sb.ToString();
		}

		/// <summary>
		/// Throws a CXStnException. Its main text names the offending list, and its inner text is
		/// the reserved-extension message and its hint, separated by a blank line, with the same
		/// help topic as the other file-type errors.
		/// </summary>
		private void CheckFTypeListForWaveExt(string anFTypeList, string aMainMsg)
		{
			// Wave extension must not be contained
			if (CXIOUtils.ContainsFileType(anFTypeList, "wav")) {
				System.Text.StringBuilder sbInnerMessage = new System.Text.StringBuilder();
				sbInnerMessage.Append(CXResMan.RM.GetString("dlgErrPrefAVDevWavReserved"));
				sbInnerMessage.Append("\n\n");
				sbInnerMessage.Append(CXResMan.RM.GetString("dlgErrPrefAVDevWavReservedHnt"));
				throw new CXStnException(aMainMsg, sbInnerMessage.ToString(), new CXHelpAttribute("hdlgAVDevFileTypesErr"));
			}
		}

		/// <summary>
		/// Looked up on every access from the application's start window, cast with as to the main
		/// form.
		/// </summary>
		private MDevice MDevice
		{
			get
			{
				Main.MainForm mainForm = CXWinApplication.CurrentApplication.StartWindow as Main.MainForm;
				return mainForm.TWMediaDevice;
			}
		}

		#endregion ' Helpers '
	}
}
