/*
 * Shows a license file as read-only rich text in a dialog with a single close button. The
 * constructor builds the controls, then L_Init applies the theme font and the localized texts from
 * CXResMan.RTM and lays them out. OnLoad reads the file from the application's startup folder. If
 * that read raises an IOException, an error box is shown and the message appears in the text box
 * instead. adjustCtls runs again on every resize so the text box keeps filling the area above the
 * button.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text;

namespace Valrozo.CYREZA.Dialog
{
	/// <summary>
	/// Summary description for CXLicenceView.
	/// </summary>
	public class CXLicenceView : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.RichTextBox rtbLicFile;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public CXLicenceView()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Must follow InitializeComponent, which creates btnOK and rtbLicFile that L_Init sets
			// texts on and sizes.
			L_Init();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			//set colors
            this.BackColor = Theme.CXUITheme.Colors.Control.Value;
            this.ForeColor = Theme.CXUITheme.Colors.ControlText.Value;
			this.rtbLicFile = new System.Windows.Forms.RichTextBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// rtbLicFile
			// 
			this.rtbLicFile.DetectUrls = false;
			this.rtbLicFile.Location = new System.Drawing.Point(13, 14);
			this.rtbLicFile.Name = "rtbLicFile";
			this.rtbLicFile.ReadOnly = true;
			this.rtbLicFile.BackColor = Theme.CXUITheme.Colors.WinLittleControl;
			this.rtbLicFile.ForeColor = Theme.CXUITheme.Colors.WinTextDisabled;
			this.rtbLicFile.Size = new System.Drawing.Size(460, 284);
			this.rtbLicFile.TabIndex = 0;
			this.rtbLicFile.Text = "";
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			Theme.CXUITheme.StyledElements.SetWinStyle(this.btnOK);
			this.btnOK.Location = new System.Drawing.Point(392, 312);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = CXSystemDesign.StdDialogButtonSize;
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = "btnOK";
			// 
			// CXLicenceView
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(584, 407);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.rtbLicFile);
			this.ShowIcon = false;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(592, 440);
			this.Name = "CXLicenceView";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "frmLicenceView";
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Inits this control.
		/// </summary>
		private void L_Init()
		{
            // Set Fonts
            this.Font = Theme.CXUITheme.Fonts.StandardDialogFont;

			// Localize Texts
			this.Text = CXResMan.RTM.GetString("dlgLicViewTitle");
			this.btnOK.Text = CXResMan.RTM.GetString("dlgBtnClose");

			adjustCtls();
		}

		private void adjustCtls()
		{
			// The box's left offset is reused as the right margin: a 584-wide client area with
			// Left 13 gives 584-26=558.
			int newWidth = this.ClientRectangle.Width - 2*rtbLicFile.Left;
			// The top offset is spent three times: above the box, between the box and the button,
			// and below the button.
			int newHeight = this.ClientRectangle.Height - 3*rtbLicFile.Top - btnOK.Height;

			rtbLicFile.Size = new Size(newWidth, newHeight);

			//arrange buttons
			int btnY = newHeight + 2*rtbLicFile.Top;
			int btnOKX = rtbLicFile.Right - btnOK.Width;
			btnOK.Location = new Point(btnOKX, btnY);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);

			try
			{
				//load license file

				string appPath = Application.StartupPath;
				StringBuilder fileNameBuf = new StringBuilder(appPath);
				// The separator is appended only when the startup path lacks one, so it is never
				// doubled.
				if (!Valrozo.CYREZA.IO.CXIOUtils.PathEndsWithDirSeparator(appPath))
					fileNameBuf.Append(System.IO.Path.DirectorySeparatorChar);
				fileNameBuf.Append(CXResMan.RTM.GetString("genLicFile"));

				rtbLicFile.LoadFile(fileNameBuf.ToString(), RichTextBoxStreamType.RichText);
			}
			catch (System.IO.IOException ioEx)
			{
				Dialog.MessageBox.CXMessageBox.ShowSysExceptionError(ioEx);
				// The dialog stays usable and shows the error text where the license would be.
				rtbLicFile.Text = ioEx.Message;
			}
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize (e);
			adjustCtls();
		}

	}
}
