namespace Valrozo.CYREZA.Dialog
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	
	using Valrozo.CYREZA.Theme;
	using Valrozo.CYREZA.Ctls.ProgressBar;

	/// <summary>
	/// Zusammenfassung für CXProgressDialog.
	/// </summary>
	public class CXProgressDialog : Form
	{
		/// <summary>
		/// Text shown in the top band; it is measured and drawn with m_mainTextFont when that font
		/// is set, falling back to the form font.
		/// </summary>
		private string m_mainText;
		private Font m_mainTextFont;
		private Rectangle m_mainTxtRect;

		private string m_explText;
		private Rectangle m_explTxtRect;

		private string m_detailText;
		private Rectangle m_detailTxtRect;

		private CXProgressBar m_prbProc;

		private Panel m_pnlCmds;
		private Button m_btnCancel;

		private int m_cyrezaDlgMargin;
		private int m_cyrezaDlgBtnWidth;

		/// <summary>
		/// Starts at tick zero; nothing in this class reads it after that.
		/// </summary>
		private DateTime m_lastBarRefresh;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#region ctor, dispose

		/// <summary>
		/// Construct an instance for a given titel
		/// </summary>
		/// <param name="aTitle">The window title</param>
		/// <param name="aMainText">The main text</param>
		/// <param name="anExplText">The explanation text</param>
		/// <param name="aDetailText">The detail text</param>
		public CXProgressDialog(string aTitle, string aMainText, string anExplText, string aDetailText)
		{
			this.Text = aTitle;
			m_mainText = aMainText;
			m_explText = anExplText;
			m_detailText = aDetailText;

			m_cyrezaDlgMargin = CXSystemDesign.CYREZA_DLG_MARGIN;
			m_cyrezaDlgBtnWidth = CXSystemDesign.CYREZA_DLG_BTN_WIDTH;

			// Double buffering with all painting in WM_PAINT keeps the texts and separator lines
			// from flickering on the frequent Refresh calls.
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);

			components = new System.ComponentModel.Container();

			// Runs while the texts passed in are still set, so the first layout is sized for them.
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

		protected bool L_Disposed
		{
			get { return m_disposed; }
		}

		/// <summary>
		/// Zur Vermeidg der teilweisen De-Referenzierung in neueren Versionen des .NET Framework
		/// können hier andere Objekte als die in diesem Steuerelement erzeugten freigegeben werden.
		/// Das Diposing-Flag dieses Ctrl ist davon unberührt. Ursache ist die Tatsache, daß Control
		/// vor Form freigegebenen wird, was aber massive Probleme bei Pop-Down Controls zur Folge hat!
		/// </summary>
		public virtual void L_Dispose()
		{
			// Guarded so a second call does not unhook the handler twice or dispose the font
			// again.
			if (!L_Disposed)
			{
				if (m_btnCancel != null)
					m_btnCancel.Click -= new EventHandler(OnClick_btnCancel);
				if (m_mainTextFont != null)
					m_mainTextFont.Dispose();

				m_disposed = true;
			}
		}
		private bool m_disposed = false;

		#endregion

		#region init

		private void L_Init()
		{
			// Tick zero means "never refreshed".
			m_lastBarRefresh = new DateTime(0);
			m_prbProc = new CXProgressBar();
			m_btnCancel = new Button();
			m_pnlCmds = new Panel();
			this.SuspendLayout();
			m_pnlCmds.SuspendLayout();

			m_prbProc.Left = m_cyrezaDlgMargin;
			// The bar is two thirds of a button's height, rounded up: a button height of 23 gives
			// ceil(46 / 3.0) = 16.
			m_prbProc.Height = (int) Math.Ceiling((CXSystemDesign.CYREZA_DLG_BTN_HEIGHT * 2) / 3.0);
			m_prbProc.Value = 0;
			PrepareCommandPanel();

			this.BackColor = CXUITheme.Colors.Window.Value;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6.0F, 13.0F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.AddRange(new Control[] {m_prbProc, m_pnlCmds});
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ControlBox = false;
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.Name = "L_MsgBox";
			this.Icon = CXWinApplication.CurrentApplication.ApplicationIcon;
			this.ShowInTaskbar = true;
			this.StartPosition = FormStartPosition.CenterParent;
			m_pnlCmds.ResumeLayout(false);
			this.ResumeLayout(false);

			// The main font must exist before CalcTextLayout, which measures the main text with
			// it.
			SetMainTextFont();
			CalcTextLayout();
			SetClientSize();

			this.Font = CXUITheme.Fonts.StandardMsgBoxFont;

			// Overrides the CenterParent set above: with no active form there is no parent to
			// center on, so the dialog centers on the screen.
			if (Form.ActiveForm != null) this.StartPosition = FormStartPosition.CenterParent;
			else this.StartPosition = FormStartPosition.CenterScreen;

			// Reads back the layout values from the controls, so the second layout pass below
			// works from the sizes they actually have.
			m_cyrezaDlgMargin = m_prbProc.Left;
			m_cyrezaDlgBtnWidth = m_btnCancel.Width;

			// Measured again after the standard message box font is applied, because the
			// explanation and detail texts are measured with this.Font.
			CalcTextLayout();
			SetClientSize();

			// Puts the cancel button flush right inside the command panel, one margin from the
			// edge.
			m_btnCancel.Left = ClientSize.Width - m_cyrezaDlgBtnWidth - m_cyrezaDlgMargin;

			// Prepare for clearing with background color
			m_mainText = " ";
			// Set after the size is fixed, so a later ExplText change repaints inside the existing
			// rectangle rather than resizing the dialog.
			m_explText = " ";

			KeyPreview = true;
		}

		/// <summary>
		///     Depending on texts, plugins and message box buttons,
		///		all client rect.s in the dialog have to be calculated.
		/// </summary>
		private void SetClientSize()
		{
			// Starts below the main text band; the explanation and detail blocks each add their
			// height plus one margin only when their text is not empty.
			int iClntHeight = m_mainTxtRect.Bottom;
			if (m_explText != null && m_explText.Length > 0)
				iClntHeight += m_explTxtRect.Height + m_cyrezaDlgMargin;
			if (m_detailText != null && m_detailText.Length > 0)
				iClntHeight += m_detailTxtRect.Height + m_cyrezaDlgMargin;
			iClntHeight += m_prbProc.Height + m_cyrezaDlgMargin;

			int iClntWidth = m_mainTxtRect.Width;

			// The extra 2 pixels leave room for the two-line separator that OnPaint draws just
			// above the command panel.
			this.ClientSize = new Size(iClntWidth + 2 * m_cyrezaDlgMargin,
				iClntHeight + 2 * m_cyrezaDlgMargin + 2 + m_pnlCmds.Height);

			// Places the bar in the last block, one margin above the bottom of the content area.
			m_prbProc.Top = iClntHeight + m_cyrezaDlgMargin - m_prbProc.Height;
			m_prbProc.Width = iClntWidth;
		}	// private void SetClientSize

		/// <summary>
		///     Prepares the panel containing the cancel button.
		/// </summary>
		private void PrepareCommandPanel()
		{
			m_btnCancel.Location = new Point(m_cyrezaDlgMargin, m_cyrezaDlgMargin);
			m_btnCancel.Size = new Size(m_cyrezaDlgBtnWidth, CXSystemDesign.CYREZA_DLG_BTN_HEIGHT);
			CXUITheme.StyledElements.SetWinStyle(m_btnCancel);
			m_btnCancel.Text = CXResMan.RTM.GetString("dlgMsgBtnCancelTxt");
			m_btnCancel.Click += new EventHandler(OnClick_btnCancel);

			m_pnlCmds.BackColor = CXUITheme.Colors.Control.Value;
			m_pnlCmds.ForeColor = CXUITheme.Colors.ControlText.Value;
			m_pnlCmds.Dock = DockStyle.Bottom;
			// Panel height is the button height with one margin above and one below.
			m_pnlCmds.Height = m_cyrezaDlgMargin * 2 + CXSystemDesign.CYREZA_DLG_BTN_HEIGHT;
			m_pnlCmds.Controls.AddRange(new Control[] {m_btnCancel});
		}	// private void PrepareCommandPanel
		#endregion

		#region events

		public string MainText
		{
			set
			{
				m_mainText = value;
				// Refresh rather than Invalidate, so the new text is painted at once even while
				// the caller keeps the UI thread busy.
				Refresh();
			}
			get { return m_mainText; }
		}

		public string ExplText
		{
			set { m_explText = value; this.Refresh(); } 
			get { return m_explText; }
		}

		public string DetailText
		{
			set { m_detailText = value; this.Refresh(); } 
			get { return m_detailText; }
		}

		public int ProcValue
		{
			set
			{
				m_prbProc.Value = value;
				// Repaints the bar straight away for the same reason the text setters call
				// Refresh.
				m_prbProc.Refresh();
			} 
			get { return m_prbProc.Value; }
		}

		protected bool CancelEnabled
		{
			set { m_btnCancel.Enabled = value; }
			get { return m_btnCancel.Enabled; }
		}

		protected virtual void DoCancel()
		{
			// Disabling first keeps a repeated Escape or click from cancelling twice.
			m_btnCancel.Enabled = false;
			DialogResult = DialogResult.Cancel;
			this.Close();
		}

		/// <summary>
		///     Calculate TextLayout: Rectangles and sizes of texts.
		/// </summary>
		private void CalcTextLayout()
		{
			// The text area is at least as wide as the command panel needs, and never narrower
			// than 300 pixels.
			int iCmdPanelWidth = GetMinCmdPanelWidth() - m_cyrezaDlgMargin * 2;
			const int iStndMinTextWith = 300;

			int iMaxWidth = iCmdPanelWidth;
			iMaxWidth = Math.Max(iMaxWidth, iStndMinTextWith);

			int iMainTxtHeight = 0;
			int iExplTxtHeight = 0;
			int iDetailTxtHeight = 0;
			using (Graphics grfx = this.CreateGraphics())
			{
				using (StringFormat sf = new StringFormat())
				{
					// Width 4000 means the text wraps only on explicit line breaks and sets its
					// own width.
					SizeF szText = grfx.MeasureString(m_mainText, m_mainTextFont, 4000, sf);

					SizeF szExpl = new SizeF(0, 0);
					if (m_explText != null && m_explText.Length > 0)
						szExpl = grfx.MeasureString(m_explText, this.Font, 4000, sf);

					iMaxWidth = Math.Max(iMaxWidth, (int) Math.Ceiling(szText.Width));
					iMaxWidth = Math.Max(iMaxWidth, (int) Math.Ceiling(szExpl.Width));

					SizeF szDetail = new SizeF(0, 0);
					if (m_detailText != null && m_detailText.Length > 0)
						szDetail = grfx.MeasureString(m_detailText, this.Font, iMaxWidth, sf);

					iMainTxtHeight = (int) Math.Ceiling(szText.Height);
					iExplTxtHeight = (int) Math.Ceiling(szExpl.Height);
					iDetailTxtHeight = ((int) Math.Ceiling(szDetail.Height));
				}
			}
			m_mainTxtRect = new Rectangle(m_cyrezaDlgMargin, m_cyrezaDlgMargin, iMaxWidth, iMainTxtHeight);

			if (m_explText != null && m_explText.Length > 0)
			{
				// Two margins below the main text, because the shaded top band ends one margin
				// below it.
				m_explTxtRect = new Rectangle(m_cyrezaDlgMargin, m_mainTxtRect.Bottom + m_cyrezaDlgMargin * 2,
					iMaxWidth, iExplTxtHeight);
			}

			if (m_detailText != null && m_detailText.Length > 0)
			{
				// I want to show the detail text
				int iDtlTop = m_mainTxtRect.Bottom + m_cyrezaDlgMargin * 2;
				if (m_explText != null && m_explText.Length > 0)
					iDtlTop = m_explTxtRect.Bottom + m_cyrezaDlgMargin;
				m_detailTxtRect = new Rectangle(m_cyrezaDlgMargin, iDtlTop, iMaxWidth,
					iDetailTxtHeight);
			}
		}	// private void CalcTextLayout

		/// <summary>
		/// Calculate the minimal command panel width. Enough for all buttons.
		/// </summary>
		/// <returns>The minimal width of all buttons in the panel</returns>
		private int GetMinCmdPanelWidth()
		{
			// One button with a margin on each side, plus five more margins as slack: a margin of
			// 8 and a button width of 75 give 16 + 75 + 40 = 131.
			int iResult = m_cyrezaDlgMargin * 2 + m_cyrezaDlgBtnWidth;
			iResult += m_cyrezaDlgMargin * 5;
			return iResult;
		}	// private int GetMinCmdPanelWidth

		/// <summary>
		///     Set the font, used for message text. Scale this CXFontobject
		///     to give it high importance.
		/// </summary>
		private void SetMainTextFont()
		{
			// Disposes the old font before replacing it, so a font change does not leak a GDI
			// handle.
			if (m_mainTextFont != null)
				m_mainTextFont.Dispose();
			// The main text is drawn 3 points larger than the form font.
			m_mainTextFont = CXFonts.GetFont(this.Font.FontFamily.Name, this.Font.SizeInPoints + 3f);
		}	// private void SetMainTextFont

		/// <see cref="System.Windows.Forms.Control.OnFontChanged">Overridden</see>
		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged (e);
			SetMainTextFont();
		}
		#endregion

		#region paint

		/// <see cref="System.Windows.Forms.Control.OnPaint">Overridden</see>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);
			Graphics grfx = e.Graphics;

			// The shaded band covers the main text plus one margin above and one below.
			Rectangle rect = new Rectangle(0, 0, this.ClientRectangle.Width,
				m_cyrezaDlgMargin * 2 + m_mainTxtRect.Height);
			grfx.FillRectangle(CXUITheme.Brushes.WinMinControlMinMinHighlight, rect);

			Font fntDraw;
			StringFormat sf = new StringFormat ();
			try
			{
				fntDraw = this.Font;
				if (m_mainTextFont != null) fntDraw = m_mainTextFont;
				grfx.DrawString(m_mainText, fntDraw, CXUITheme.Brushes.WinTextDisabledMinHighlight,
					m_mainTxtRect, sf);
				if(m_explText != null && m_explText.Length > 0)
					grfx.DrawString(m_explText, this.Font, CXUITheme.Brushes.WinTextNormal,
						m_explTxtRect, sf);
			}
			finally
			{
				sf.Dispose ();
			}

			if (m_detailText != null && m_detailText.Length > 0)
			{
				sf = new StringFormat ();
				try
				{
					// Shorten with '...'
					sf.Trimming = StringTrimming.EllipsisPath;
					grfx.DrawString(m_detailText, this.Font, CXUITheme.Brushes.WinTextNormal,
						m_detailTxtRect, sf);
				}
				finally
				{
					sf.Dispose ();
				}
			}
			// SEPARATOR Command-Panel
			grfx.DrawLine(CXUITheme.Pens.ControlLittleControlDark, 0, m_pnlCmds.Top - 2,
				this.ClientRectangle.Width, m_pnlCmds.Top - 2);
			grfx.DrawLine(CXUITheme.Pens.ControlLightLight, 0, m_pnlCmds.Top - 1,
				this.ClientRectangle.Width, m_pnlCmds.Top - 1);
		}

		/// <see cref="System.Windows.Forms.Control.OnKeyDown">Overridden</see>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown (e);

			// KeyPreview is set in L_Init, so Escape reaches the form even while the cancel button
			// has focus.
			if (e.KeyCode == Keys.Escape)
			{
				DoCancel();
			}
		}	// protected override void OnKeyDown 

		#endregion

		#region Handling Events

		/// <summary>
		/// Cancel button event handler
		/// </summary>
		/// <param name="sender">Sending object (cancel button)</param>
		/// <param name="e">EventArgs</param>
		private void OnClick_btnCancel(Object sender, System.EventArgs e)
		{
			DoCancel();
		}	
		#endregion
	}
}
