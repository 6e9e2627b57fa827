/*
 * Preferences page that edits three font settings of a working CXUITheme supplied as the value
 * holder: the application font, whether toolstrips use that font, and the style used for marked
 * nodes. SetValueHolder must provide a CXUITheme before AddControls runs, because AddControls,
 * SyncAppFontTexts and FillMarkedNodeFontCBox all read m_workingTheme without null checks. The app
 * font is shown read-only in three disabled text boxes and changed only through the font dialog,
 * which writes into the working theme. AcceptValues then pushes each setting from the working
 * theme and controls to the global CXUITheme.Fonts, touching a global value only when it differs,
 * and ResetForNewTheme refreshes all controls after a different working theme is loaded.
 */
using System;
using System.Text;

using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Valrozo.Utils;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Utils;

namespace Valrozo.Dialog.Preferences
{
	public class PrefPageThemeFont : PreferencesPage, IThemeDepPrefPage
	{
		//================================= ui ====================================
		private CXUITheme		 m_workingTheme = null;

		// Application look
		private GroupBox         m_gbxAppFont			= null;

		private Label            m_lblAppFontName		= null;
		private TextBox          m_txbAppFontName		= null;

		private Label            m_lblAppFontSize		= null;
		private TextBox          m_txbAppFontSize		= null;

		private Label            m_lblAppFontStyle		= null;
		private TextBox          m_txbAppFontStyle		= null;

		private Button           m_btnBrowseAppFont		= null;
		private CheckBox		 m_ckbxTSUseAppFont		= null;

		private Label			 m_lblMarkedNodeFontStyle = null;
		private ComboBox		 m_cbxMarkedNodeFontStyle = null;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

		//============================================================================
		public PrefPageThemeFont(object aValueHolder) : base(true, true, aValueHolder)
		{
			InitializeComponent();
			L_Init();
		}

		//============================================================================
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

		//============================================================================
		public override void L_Dispose()
		{
			if (!L_Disposed)
			{
				// Detaches the handler attached in AddControls; a new delegate with the same
				// target and method compares equal, so removal works. The button must already
				// exist, so AddControls must have run.
				m_btnBrowseAppFont.Click -= new EventHandler(OnClick_browseFonts);
				m_workingTheme = null;
				base.L_Dispose();
			}
		}

		//============================================================================
		// Create Designer Controls
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		//============================================================================
		private void L_Init()
		{
		}

		//============================================================================
		private void FillMarkedNodeFontCBox()
		{
			// Adds five choices, each tagged with its FontStyle, and selects the one whose tag
			// equals the theme's current style exactly. A style with no matching entry, such as
			// Strikeout or Bold plus Underline, leaves nothing selected, and AcceptValues then
			// leaves the marked style unchanged.
			FontStyle markedFontStyle = m_workingTheme.InstFonts.MarkedNodeFontStyle;
			TaggedString tString = null;

			tString = new TaggedString(CXResMan.RM.GetString("dlgPrefFontStyleReg"), FontStyle.Regular);
			m_cbxMarkedNodeFontStyle.Items.Add(tString);
			if (markedFontStyle == FontStyle.Regular) m_cbxMarkedNodeFontStyle.SelectedItem = tString;

			tString = new TaggedString(CXResMan.RM.GetString("dlgPrefFontStyleItal"), FontStyle.Italic);
			m_cbxMarkedNodeFontStyle.Items.Add(tString);
			if (markedFontStyle == FontStyle.Italic) m_cbxMarkedNodeFontStyle.SelectedItem = tString;

			tString = new TaggedString(CXResMan.RM.GetString("dlgPrefFontStyleBold"), FontStyle.Bold);
			m_cbxMarkedNodeFontStyle.Items.Add(tString);
			if (markedFontStyle == FontStyle.Bold) m_cbxMarkedNodeFontStyle.SelectedItem = tString;

			// The combined entry reuses the Bold and Italic resource texts joined by a space,
			// matching the text GetFontStyleText builds for a bold italic font.
			String tBoldItal = CXResMan.RM.GetString("dlgPrefFontStyleBold") + ' ' + CXResMan.RM.GetString("dlgPrefFontStyleItal");
			tString = new TaggedString(tBoldItal, FontStyle.Bold | FontStyle.Italic);
			m_cbxMarkedNodeFontStyle.Items.Add(tString);
			if (markedFontStyle == (FontStyle.Bold | FontStyle.Italic)) m_cbxMarkedNodeFontStyle.SelectedItem = tString;

			tString = new TaggedString(CXResMan.RM.GetString("dlgPrefFontStyleUnderline"), FontStyle.Underline);
			m_cbxMarkedNodeFontStyle.Items.Add(tString);
			if (markedFontStyle == FontStyle.Underline) m_cbxMarkedNodeFontStyle.SelectedItem = tString;
		}

		//============================================================================
		protected override void SetValueHolder(object aValueHolder)
		{
			// A holder of any other type yields null here, and later calls that read the working
			// theme would then throw.
			m_workingTheme = aValueHolder as CXUITheme;
		}

		//============================================================================
		protected override void AddControls()
		{
			m_gbxAppFont			= new GroupBox();

			m_lblAppFontName		= new Label();
			m_txbAppFontName		= new TextBox();

			m_lblAppFontSize	= new Label();
			m_txbAppFontSize	= new TextBox();

			m_lblAppFontStyle	= new Label();
			m_txbAppFontStyle	= new TextBox();

			m_btnBrowseAppFont	= new Button();

			m_ckbxTSUseAppFont	= new CheckBox();

			m_lblMarkedNodeFontStyle = new Label();
			m_cbxMarkedNodeFontStyle = new ComboBox();

			this.SuspendLayout();

			// GroupBox GbxAppFont
			m_gbxAppFont.ForeColor = ForeColor;
			m_gbxAppFont.Text = CXResMan.RM.GetString("dlgPrefViewAppFont");
			// The height of 200 is provisional; it is replaced once the checkbox is placed, so the
			// box fits its contents.
			m_gbxAppFont.Size = new Size(ClientRectangle.Width, 200);
			m_gbxAppFont.Location = new Point(0, 0);
			m_gbxAppFont.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
			m_gbxAppFont.TabIndex = 0;
			m_gbxAppFont.Controls.AddRange(new Control[] {
				m_ckbxTSUseAppFont,
				
				m_btnBrowseAppFont,
				
				m_txbAppFontStyle,
				m_lblAppFontStyle,
				
				m_txbAppFontSize,
				m_lblAppFontSize,
				
                m_txbAppFontName, 
				m_lblAppFontName
			});

			// Label LblAppFontName
			m_lblAppFontName.Text = CXResMan.RM.GetString("dlgPrefLblAppFontName");
			m_lblAppFontName.Size = new Size(100, 15);
			m_lblAppFontName.Location = new Point(PreferencesPage.Stn_GrpBxSpacing_Left, PreferencesPage.Stn_GrpBxSpacing_Top + 2);
			m_lblAppFontName.TabIndex = 0;
			// TextBox TxbAppFontName
			m_txbAppFontName.Size = new Size(m_gbxAppFont.Width - m_lblAppFontName.Width - PreferencesPage.Stn_GrpBxSpacing_Left - PreferencesPage.Stn_GrpBxSpacing_Right - CXSystemDesign.STN_DLG_BTN_WIDTH - CXSystemDesign.STN_DLG_BTN_SPACING, 22);
			m_txbAppFontName.Location = new Point(m_lblAppFontName.Right, PreferencesPage.Stn_GrpBxSpacing_Top);
			m_txbAppFontName.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
			m_txbAppFontName.TabIndex = 1;
			m_txbAppFontName.Enabled = false;


			// Label LblAppFontSize
			m_lblAppFontSize.Text = CXResMan.RM.GetString("dlgPrefLblAppFontSize");
			m_lblAppFontSize.Size = m_lblAppFontName.Size;
			// Rows are spaced 5 pixels apart, and each label is 2 pixels lower than its text box,
			// as with the name label.
			m_lblAppFontSize.Location = new Point(PreferencesPage.Stn_GrpBxSpacing_Left, m_txbAppFontName.Bottom + 5 + 2); 
			m_lblAppFontSize.TabIndex = 2;
			// TextBox TxbAppFontSize
			m_txbAppFontSize.Size = new Size(50, 22);
			m_txbAppFontSize.Location = new Point(m_txbAppFontName.Left, m_txbAppFontName.Bottom + 5);
			m_txbAppFontSize.TabIndex = 3;
			m_txbAppFontSize.Enabled = false;


			// Label LblAppFontStyle
			m_lblAppFontStyle.Text = CXResMan.RM.GetString("dlgPrefLblAppFontStyle");
			m_lblAppFontStyle.Size = m_lblAppFontName.Size;
			m_lblAppFontStyle.Location = new Point(PreferencesPage.Stn_GrpBxSpacing_Left, m_txbAppFontSize.Bottom + 5 + 2);
			m_lblAppFontStyle.TabIndex = 4;
			// TextBox TxbAppFontStyle
			m_txbAppFontStyle.Size = new Size(100, 22);
			m_txbAppFontStyle.Location = new Point(m_txbAppFontName.Left, m_txbAppFontSize.Bottom + 5);
			m_txbAppFontStyle.TabIndex = 5;
			m_txbAppFontStyle.Enabled = false;


			// Reads the working theme, so a CXUITheme must already be set at this point.
			m_workingTheme.InstStyledElements.SetWinStyle(m_btnBrowseAppFont);
			// Button BtnBrowseAppFont
			m_btnBrowseAppFont.Size	= CXSystemDesign.StdDialogButtonSize;

			// The button top is chosen so it is vertically centred against the name text box;
			// CalcLayout repeats this computation later.
			int tYPos = CXPaintUtil.GetCenteredAlignedTop(m_txbAppFontName, m_btnBrowseAppFont);

			m_btnBrowseAppFont.Text = CXResMan.RM.GetString("dlgBtnBrowse");
			// Aligned to the group box right edge minus the right spacing and anchored right, so
			// it stays beside the stretching name box.
			m_btnBrowseAppFont.Location = new Point(m_gbxAppFont.Width - PreferencesPage.Stn_GrpBxSpacing_Right - m_btnBrowseAppFont.Width, tYPos);
			m_btnBrowseAppFont.Anchor = AnchorStyles.Right | AnchorStyles.Top;
			m_btnBrowseAppFont.TabIndex = 6;

			m_btnBrowseAppFont.Click += new EventHandler(OnClick_browseFonts);


			// CheckBox CkbxTSUseAppFont
			m_ckbxTSUseAppFont.Text = CXResMan.RM.GetString("dlgPrefLblTSUseAppFont");
			m_ckbxTSUseAppFont.Size = new Size(ClientRectangle.Width - PreferencesPage.Stn_GrpBxSpacing_Left - PreferencesPage.Stn_GrpBxSpacing_Right, 21);
			m_ckbxTSUseAppFont.Location = new Point(PreferencesPage.Stn_GrpBxSpacing_Left, m_txbAppFontStyle.Bottom + 12);
			m_ckbxTSUseAppFont.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			m_ckbxTSUseAppFont.TabIndex = 7;
			// The checkbox starts from the working theme, not from the global font settings.
			m_ckbxTSUseAppFont.Checked = m_workingTheme.InstFonts.UseAppFontForToolstrips;

			// Final group box height: checkbox bottom plus the bottom spacing.
			m_gbxAppFont.Height = m_ckbxTSUseAppFont.Bottom + PreferencesPage.Stn_GrpBxSpacing_Bottom;



			// Label LblMarkedNodeFontStyle
			m_lblMarkedNodeFontStyle.Text = CXResMan.RM.GetString("dlgPrefLblMNodeFontStyle");
			m_lblMarkedNodeFontStyle.Size = new Size(240, 15);
			// Placed 12 pixels below the group box, with the label 2 pixels lower than the combo
			// box, which is right-aligned to the client width.
			m_lblMarkedNodeFontStyle.Location = new Point(0, m_gbxAppFont.Bottom + 12 + 2);
			m_lblMarkedNodeFontStyle.TabIndex = 1;
			// ComboBox CbxMarkedNodeFontStyle
			m_cbxMarkedNodeFontStyle.DropDownStyle = ComboBoxStyle.DropDownList;
			m_cbxMarkedNodeFontStyle.Margin = new Padding(0, 2, 2, 2);
			m_cbxMarkedNodeFontStyle.Size = new Size(130, 21);
			m_cbxMarkedNodeFontStyle.Location = new Point(ClientRectangle.Width - m_cbxMarkedNodeFontStyle.Width, m_gbxAppFont.Bottom + 12);
			m_cbxMarkedNodeFontStyle.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			m_cbxMarkedNodeFontStyle.TabIndex = 2;	

			// Filled after the combo box is configured and before SyncAppFontTexts, which needs
			// the text boxes but not the combo.
			FillMarkedNodeFontCBox();

			this.Controls.AddRange(new Control[] { 
				m_cbxMarkedNodeFontStyle,
				m_lblMarkedNodeFontStyle,
				
				m_gbxAppFont
			});

			// Fills the three read-only text boxes from the working theme's current app font.
			SyncAppFontTexts();

			this.ResumeLayout(false);
			this.PerformLayout();
		}

		//============================================================================
		internal override void CheckValues()
		{
			base.CheckValues();
		}

		//============================================================================
		internal override void AcceptValues()
		{
			// Compares the global core font with the working one. If the global is null and the
			// working font exists, the global font is set from it. If the global exists and
			// Font.Equals reports a difference, the global is replaced, and set to null when the
			// working font is null. Equal fonts, such as the same name, size and style on both
			// sides, leave the global untouched.
			Font tCurCoreFont = CXUITheme.Fonts.CoreStandardAppFont;
			Font tWrkFont	  = m_workingTheme.InstFonts.CoreStandardAppFont;

			if (tCurCoreFont == null)
			{
				if (tWrkFont != null)
				{
					CXUITheme.Fonts.StandardAppFont	= CXFonts.GetFont(tWrkFont, tWrkFont.Style);
				}
			}
			else
			{
				if (!(tCurCoreFont.Equals(tWrkFont)))
				{
					Font tFont = null;
					if (tWrkFont != null)
					{
						tFont = CXFonts.GetFont(tWrkFont, tWrkFont.Style);
					}
					CXUITheme.Fonts.StandardAppFont = tFont;
				}
			}

			// The checkbox is stored in the working theme first, and the global flag is written
			// only when it differs.
			m_workingTheme.InstFonts.UseAppFontForToolstrips	= m_ckbxTSUseAppFont.Checked;
			if (m_workingTheme.InstFonts.UseAppFontForToolstrips != CXUITheme.Fonts.UseAppFontForToolstrips)
			{
				CXUITheme.Fonts.UseAppFontForToolstrips = m_workingTheme.InstFonts.UseAppFontForToolstrips;
			}

			// SelectedItem is null when nothing matched in FillMarkedNodeFontCBox, which skips
			// this whole step.
			TaggedString tString = m_cbxMarkedNodeFontStyle.SelectedItem as TaggedString;
			if (tString != null)
			{
				FontStyle tFontSt = (FontStyle)tString.Tag;
				m_workingTheme.InstFonts.MarkedNodeFontStyle = tFontSt;
				if (m_workingTheme.InstFonts.MarkedNodeFontStyle != CXUITheme.Fonts.MarkedNodeFontStyle)
				{
					// Goes through ApplyMarkedFontStyle so the open structure view also receives
					// the new style, not just the global setting.
					this.ApplyMarkedFontStyle(m_workingTheme.InstFonts.MarkedNodeFontStyle);
	        	}
			}
		}

		//============================================================================
		protected override void SetStandardValues()
		{
			// SyncAppFontTexts reads Name from this property without a null check, so the working
			// theme must still return a font after null is assigned.
			m_workingTheme.InstFonts.StandardAppFont		= null;
			SyncAppFontTexts();

			// Restores the theme's Stn values for the checkbox and marked style; only the controls
			// change here, and AcceptValues copies them later.
			m_ckbxTSUseAppFont.Checked = m_workingTheme.InstFonts.UseAppFontForToolstripsStn;

			this.SetCbxMarkedFontStyle(m_workingTheme.InstFonts.MarkedNodeFontStyleStn);
		}

		//============================================================================
		internal override void CalcLayout()
		{
			int tYPos;
	
			// Repeats the AddControls centring so the Browse button stays level with the name box
			// after the layout changes.
			tYPos = CXPaintUtil.GetCenteredAlignedTop(m_txbAppFontName, m_btnBrowseAppFont);
			m_btnBrowseAppFont.Top	= tYPos;
		}

		//============================================================================
		protected override void OnForeColorChanged(EventArgs e)
		{
			base.OnForeColorChanged(e);

			// The group box exists only after AddControls, and ForeColor can change before that.
			if (m_gbxAppFont != null)
			{
				m_gbxAppFont.ForeColor = this.ForeColor;
			}
		}

		//================================= IThemeDepPrefPage ===============================================

		//============================================================================
		public void ResetForNewTheme()
		{
			// Reloads every control from the current working theme; the marked style combo keeps
			// its old selection if the new style has no matching entry.
			SyncAppFontTexts();
			m_ckbxTSUseAppFont.Checked = m_workingTheme.InstFonts.UseAppFontForToolstrips;
			SetCbxMarkedFontStyle(m_workingTheme.InstFonts.MarkedNodeFontStyle);
		}

		//================================= private ==========================================================
		//============================================================================
		private void SyncAppFontTexts()
		{
			// Size is shown in points via SizeInPoints, whatever unit the font was created with.
			Font wrkAppFont = m_workingTheme.InstFonts.StandardAppFont;
			m_txbAppFontName.Text = wrkAppFont.Name;
			m_txbAppFontSize.Text = wrkAppFont.SizeInPoints.ToString();
			m_txbAppFontStyle.Text = this.GetFontStyleText(wrkAppFont);
		}

		//============================================================================
		private string GetFontStyleText(Font aFont)
		{
			// A regular font yields the Regular text; otherwise Bold and Italic texts are joined
			// with a space, so Bold plus Italic gives "Bold Italic". Underline or Strikeout alone
			// gives an empty string, as does a null font.
			StringBuilder sBldr = new StringBuilder();

			if (aFont != null)
			{
				if (aFont.Style == FontStyle.Regular)
				{
					sBldr.Append(CXResMan.RM.GetString("dlgPrefFontStyleReg"));
				}
				else
				{
					if (aFont.Bold) sBldr.Append(CXResMan.RM.GetString("dlgPrefFontStyleBold"));

					if (aFont.Italic)
					{
						if (sBldr.Length > 0) sBldr.Append(' ');
						sBldr.Append(CXResMan.RM.GetString("dlgPrefFontStyleItal"));
					}
				}
			}
			return sBldr.ToString();
		}

		//============================================================================
		private void SetCbxMarkedFontStyle(FontStyle aFontStyle)
		{
			int cnt = m_cbxMarkedNodeFontStyle.Items.Count;
			TaggedString tString;
			// Linear search for the first entry whose tag equals the style exactly; with no match
			// the selection is left as it was.
			for (int ni = 0; ni < cnt; ni++)
			{
				tString = m_cbxMarkedNodeFontStyle.Items[ni] as TaggedString;
				if (tString != null && (FontStyle)tString.Tag == aFontStyle)
				{
					m_cbxMarkedNodeFontStyle.SelectedIndex = ni;
					return;
				}
			}
		}

		//============================================================================
		private void ApplyMarkedFontStyle(FontStyle aFontStyle)
		{
			CXUITheme.Fonts.MarkedNodeFontStyle = aFontStyle;

			// The style also goes to the start window's structure view, but only when that window
			// is a Main.MainForm and its TWStructure exists; otherwise only the global setting
			// changes.
			Main.MainForm tMsFormTest = CXWinApplication.CurrentApplication.StartWindow as Main.MainForm;
			if (tMsFormTest != null && tMsFormTest.TWStructure != null)
			{
				tMsFormTest.TWStructure.MarkedNodeFontStyle = aFontStyle;
			}
		}

		//========================================== EH ==============================================
		//============================================================================
		private void OnClick_browseFonts(Object sender, EventArgs e)
		{
			FontDialog tFontDialog = null;
			Font tWorkFont = null;
			try
			{
				tFontDialog = new FontDialog();

				Font wrkFont = m_workingTheme.InstFonts.StandardAppFont;
				// The dialog is seeded from the working font through CXFonts.GetFont; the working
				// theme must return a font here.
				tWorkFont = CXFonts.GetFont(wrkFont, wrkFont.Style);

				tFontDialog.Font = tWorkFont;
				tFontDialog.AllowVerticalFonts	= false;
				tFontDialog.FontMustExist		= true;
				tFontDialog.ShowApply			= false;
				tFontDialog.ShowColor			= false;
				tFontDialog.ShowHelp			= false;
				// Sizes are limited to 6 through 16 points, and color and effects are hidden, so
				// only name, size and style can change.
				tFontDialog.MaxSize				= 16;
				tFontDialog.MinSize				= 6;
				tFontDialog.AllowScriptChange	= true;
				tFontDialog.ShowEffects			= false;

				DialogResult tRes = tFontDialog.ShowDialog(this.FindForm());
				if (tRes == DialogResult.OK)
				{
					// After OK, tWorkFont is the dialog's returned font; the theme stores the
					// separate result of CXFonts.GetFont, and the text boxes are refreshed from
					// it.
					tWorkFont = tFontDialog.Font;
					m_workingTheme.InstFonts.StandardAppFont = CXFonts.GetFont(tWorkFont, tWorkFont.Style);
					SyncAppFontTexts();
				}
			}
			finally
			{
				// The dialog is disposed, along with whatever tWorkFont refers to at this point:
				// the seed font on cancel, or the dialog's returned font after OK.
				if (tFontDialog != null)	tFontDialog.Dispose();
				if (tWorkFont != null)		tWorkFont.Dispose();
			}
		}
	}
}
