/*
 * Adds a source file field and a Browse button to the create-and-copy link file dialog. OK is
 * enabled only while the source text is non-empty, and it is refused if the source file does not
 * exist. Whenever the source is set, typed or browsed, an empty target name is filled with the
 * source's file name. Browsing starts in the directory of the typed source or the last remembered
 * directory, and afterwards records the chosen directory.
 */
using System;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Help;
using static Valrozo.CYREZA.CXResMan;
using static Valrozo.CYREZA.Theme.CXUITheme;
using Valrozo.CYREZA.Dialog.MessageBox;
using Valrozo.TypeLib.XML.TypeEditor;

namespace Valrozo.Dialog
{
	public class DlgLinkFileWSou : DlgLinkFileHandling
	{
		private TextBox   m_txbSourceFileName;
		private Button    m_btnBrowse;
		private System.ComponentModel.IContainer	components;

		#region Constructor

		/// <summary>
		/// Runs the base dialog in create-and-copy mode.
		/// </summary>
		public 
		DlgLinkFileWSou() : base(DlgLinkFileHandling.DlgType.CrAndCp)
		{
			L_Init();
		}

		protected override
		void 
		Dispose(bool disposing)
		{
			if (disposing) if (components != null) components.Dispose();
			base.Dispose(disposing);
		}

		private
		void
		L_Init()
		{
			// m_btnBrowse is created only in AddMaskControls, so that must already have run by
			// this point.
			components = new System.ComponentModel.Container();

			m_btnBrowse.Text  = RM.GetString("dlgBtnBrowse");

			// OK starts disabled. It is re-evaluated through CheckOkEnabling as the source text
			// changes.
			BtnOK_Enabled     = false;
		}
		#endregion

		protected override
		void
		AddMaskControls(object aCoordParam)
		{
			base.AddMaskControls(aCoordParam);

			HideSourceFileName(); // We want our own SourceFileName field inserted between the label above and the creation and overwrite panel below.

			// Layout is suspended while both controls are added, so it is computed once at
			// ResumeLayout.
			MaskControl.SuspendLayout();

			m_txbSourceFileName  = new TextBox();
			// The text box ends one button spacing before the Browse button, which is
			// right-aligned at x 552 (see below).
			m_txbSourceFileName.Size     = new Size(552 - GetSourceFileTextXPos() - CXSystemDesign.STN_DLG_BTN_WIDTH - CXSystemDesign.STN_DLG_BTN_SPACING, 22);
			m_txbSourceFileName.Location = new Point(GetSourceFileTextXPos(), 5);
			m_txbSourceFileName.TabIndex = 0;
			m_txbSourceFileName.TextChanged += new EventHandler(m_txbSourceFileName_TextChanged);
			m_txbSourceFileName.Leave       += new EventHandler(m_txbSourceFileName_Leave);

			m_btnBrowse  = new Button();
			StyledElements.SetWinStyle(m_btnBrowse);
			// Right-aligns the button at x 552, the same edge used for the text box width.
			m_btnBrowse.Location  = new Point(552 - CXSystemDesign.STN_DLG_BTN_WIDTH, 3);
			m_btnBrowse.Name     = "btnBrowse";
			m_btnBrowse.Size     = CXSystemDesign.StdDialogButtonSize;
			m_btnBrowse.TabIndex = 1;
			m_btnBrowse.Click   += new System.EventHandler(m_btnBrowse_Click);

			MaskControl.Controls.AddRange(new Control[] { m_btnBrowse,   m_txbSourceFileName });

			MaskControl.ResumeLayout();
		}

		protected override
		string
		GetHintText()
		{
			return RM.GetString("hnmLnkFilesSouTarPars");
		}

		protected override
		void
		OK_Clicked()
		{
			// A path that FileInfo rejects by throwing counts as a missing file and gets the same
			// error message.
			bool  isTheSrcExisting = false;

			try
			{
				FileInfo src  = new FileInfo(SourceFileName);
				isTheSrcExisting = src.Exists;
			}
			catch (Exception e)
			{
				CXWAUtil.L_Ignore(e);
			}

			if (isTheSrcExisting)
			{
				base.OK_Clicked();
			}
			else
			{
				string stxt  = RM.GetString("msgDlgFileHdlSouNExH") + "\n\n" + SourceFileName;
				CXMessageBox.ShowInputErrorMessage(RM.GetString("msgDlgFileHdlSouNExM"), stxt, new CXHelpAttribute("hdlgFileHdlSouNEx"));

				// RefuseOK keeps the dialog open, so the user can correct the source
				// after the error message.
				RefuseOK();
			}
		}

		public override
		string
		SourceFileName
		{
			get { return m_txbSourceFileName.Text; }
			set
			{
				m_txbSourceFileName.Text = value;
				// Setting the source also fills an empty target, whether the value comes from code
				// or from Browse.
				SetTargetWhenEmpty(value);
			}
		}

		/// <summary>
		/// Fills the target only while it is empty, using the file-name part of the path. For
		/// example, "C:\data\a.txt" gives "a.txt". A path that FileInfo rejects leaves the target
		/// unchanged.
		/// </summary>
		private 
		void
		SetTargetWhenEmpty(string aFilePath)
		{
			if (TargetFileName == null || TargetFileName.Length == 0)
			{
				try
				{
					FileInfo  src    = new FileInfo(aFilePath);
					TargetFileName   = src.Name;
				}
				catch (System.Exception  e)
				{
					CXWAUtil.L_Ignore(e);
				}
			}
		}

		protected override
		void
		CheckOkEnabling()
		{
			// The base class decides first; this override can only further disable OK, never
			// enable it.
			base.CheckOkEnabling();

			if (BtnOK_Enabled)
			{
				BtnOK_Enabled = m_txbSourceFileName.Text != null  &&  m_txbSourceFileName.Text.Length > 0;
			}
		}

		private
		void
		m_txbSourceFileName_TextChanged(object sender, System.EventArgs e)
		{
			CheckOkEnabling();
		}

		private
		void
		m_txbSourceFileName_Leave(object sender, System.EventArgs e)
		{
			// Text typed by hand fills the target when the field loses focus, because TextChanged
			// only rechecks OK.
			SetTargetWhenEmpty(m_txbSourceFileName.Text);
		}

		private
		void
		m_btnBrowse_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog  myOpenFileDialog  = new OpenFileDialog();

			myOpenFileDialog.Multiselect       = false;
			myOpenFileDialog.RestoreDirectory  = true;
			myOpenFileDialog.Title             = CXWinApplication.CurrentApplication.Name + " - " + RM.GetString("dlgLnkFileCreateTitle");

			// An empty field starts browsing in the directory remembered on CxLinkEditor.
			// Otherwise, browsing starts at the typed file and its directory.
			if (  m_txbSourceFileName.Text == null || m_txbSourceFileName.Text.Length == 0)
			{
				myOpenFileDialog.InitialDirectory = CxLinkEditor.TMP_LASTOPENDIRNAME;
			}
			else
			{
				myOpenFileDialog.InitialDirectory = null;
				try
				{
					FileInfo    srcFile =  new FileInfo(m_txbSourceFileName.Text);
					myOpenFileDialog.FileName         = srcFile.Name;
					myOpenFileDialog.InitialDirectory = srcFile.DirectoryName;
				}
				catch (Exception ex)
				{
					myOpenFileDialog.FileName         = "";
					// If the typed text is not a usable path, the name is cleared and the
					// directory remembered on FilePathEditor is used instead.
					myOpenFileDialog.InitialDirectory = FilePathEditor.TMP_LASTOPENDIRNAME;
					CXWAUtil.L_Ignore(ex);
				}
			}

			DialogResult aResult = myOpenFileDialog.ShowDialog(CXWinApplication.CurrentApplication.StartWindow);

			if (aResult == DialogResult.OK)
			{
                string selectedFileName  = myOpenFileDialog.FileName;

				try
				{
					FileInfo  srcFile =  new FileInfo(selectedFileName);
					// Remembers the chosen directory, so the next empty-field browse starts there.
					CxLinkEditor.TMP_LASTOPENDIRNAME = srcFile.DirectoryName;
				}
				catch (Exception ex)
				{
					CXWAUtil.L_Ignore(ex);
				}
				
			    // Goes through the property, so the target is filled when empty. The resulting
			    // TextChanged also rechecks OK.
			    SourceFileName = selectedFileName;
			}
			myOpenFileDialog.Dispose();
		}

	}

} // namespace Valrozo.Dialog
