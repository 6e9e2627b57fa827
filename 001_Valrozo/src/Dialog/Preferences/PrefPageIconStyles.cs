/*
 * Lets the user edit, on a working theme, the tool-strip icon style for three window kinds and two
 * start-page settings. SetValueHolder stores the theme. AddControls builds two group boxes, fills
 * each combo box with TaggedString entries tagged by CXIconStyle, and then copies the theme's
 * values into the controls. AcceptValues writes the control values back to the working theme and
 * forwards any value that differs to the global CXUITheme. The dim percentage uses -1 to mean the
 * standard value: m_hideTBoxPerc holds what the user chose, while the up-down control may display
 * the standard number. m_percChangeWithEventHandling stops programmatic changes from overwriting
 * that choice.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Theme;
using Valrozo.Utils;

namespace Valrozo.Dialog.Preferences
{
	/// <summary>
	/// Summary description for PrefPageIconStyles.	
	/// </summary>
	public class PrefPageIconStyles : PreferencesPage, IThemeDepPrefPage
	{
		/// <summary>
		/// Set by SetValueHolder and null when the value holder is not a CXUITheme; every read and
		/// write of settings goes through it.
		/// </summary>
		private CXUITheme m_workingTheme;

		private GroupBox            m_gbxIcoStyle;
		private Label               m_lblWinMain;
		private Label               m_lblWinTWin;
		private Label               m_lblWinEdit;
		private ComboBox            m_cbxTSIcoStyleMain;
		private ComboBox            m_cbxTSIcoStyleTWin;
		private ComboBox            m_cbxTSIcoStyleEdit;

		private GroupBox            m_gbxStartpage;
		private Label               m_lblHideTBoxPerc;
		private NumericUpDown       m_nudHideTBoxPerc;
		private CheckBox            m_ckbxShowStPgMenuIcons;
		/// <summary>
		/// The percentage that AcceptValues stores; it can be -1 even while m_nudHideTBoxPerc shows
		/// the standard number.
		/// </summary>
		private int                 m_hideTBoxPerc;

		/// <summary>
		/// While false, OnValueChanged_nudHideTBoxPerc leaves m_hideTBoxPerc alone; code that sets
		/// the control's Value itself clears the flag around the assignment.
		/// </summary>
		private bool                m_percChangeWithEventHandling;


		/// <summary>
		/// Designer container, released in Dispose when disposing is true.
		/// </summary>
		private System.ComponentModel.Container components = null;		
		// -------------------------------------------------------------------------
		// constructor
		// -------------------------------------------------------------------------
		public PrefPageIconStyles(object aValueHolder) : base(true, true, aValueHolder)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// general initializations
			L_Init();
		}
		// -------------------------------------------------------------------------
		// Dispose
		// -------------------------------------------------------------------------
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer components are released only on an explicit dispose, while the base call
			// runs in both cases.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		// -------------------------------------------------------------------------
		// L_Dispose
		// -------------------------------------------------------------------------
		public override void L_Dispose()
		{
			// The guard makes the handlers detach and the theme reference drop just once, before
			// the base clean-up runs.
			if (!L_Disposed)
			{
				// detach event handlers
				m_nudHideTBoxPerc.ValueChanged   -= new EventHandler(this.OnValueChanged_nudHideTBoxPerc);
				m_nudHideTBoxPerc.Enter          -= new EventHandler(this.OnEnter_ForFontColor);
				m_nudHideTBoxPerc.Leave          -= new EventHandler(this.OnLeave_nudHideTBoxPerc);

				// general clean-up
				m_workingTheme         = null;

				base.L_Dispose ();
			}
		}
		// -------------------------------------------------------------------------
		// InitializeComponent
		// -------------------------------------------------------------------------
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		// -------------------------------------------------------------------------
		// L_Init
		// -------------------------------------------------------------------------
		private void L_Init()
		{
		}
        #region private methods for filling of InitControls method

		// -------------------------------------------------------------------------
		// FillTSStylesWinType
		// -------------------------------------------------------------------------
		private void FillTSStylesWinType(CXToolStripWinType aTSWinType, Label aLblWinType,
			                             ComboBox aTSIcoStyleCBox, bool withNoneValue, int aYPos)
		{
			// Size is set before Location because the x position subtracts the box width: with a
			// right edge of 400 and a right spacing of 10, x = 400 - 10 - 130 - 90 = 170.
			aTSIcoStyleCBox.Size     = new Size(130, 21);  // combobox was too width
			aTSIcoStyleCBox.Location = new Point(ClientRectangle.Right -
				Stn_GrpBxSpacing_Right -
				aTSIcoStyleCBox.Width  - 90, aYPos);
			// Anchoring to the right keeps the box at the page's right edge on resize.
			aTSIcoStyleCBox.Anchor   = (AnchorStyles.Right | AnchorStyles.Top);
			
			// The label sits at the left spacing, 2 pixels below the box top, so it lines up with
			// the box text.
			aLblWinType.Size         = new Size(240, 15);
			aLblWinType.Location     = new Point(Stn_GrpBxSpacing_Left,
				aTSIcoStyleCBox.Top + 2);

			// --------------------------------------------------
			// Fill local version of TS-Types
			TaggedString theTStrngX   = null;
			// DropDownList allows only the listed entries, so a selection is one of the
			// TaggedString items added below.
			aTSIcoStyleCBox.DropDownStyle = ComboBoxStyle.DropDownList;
			// When withNoneValue is set, None comes first; the Main box is built without it, so it
			// has four entries and the other two have five.
			if (withNoneValue)
			{
				theTStrngX = new TaggedString(CXResMan.RM.GetString("dlgOptTSIcoStyleNone"),
											  CXIconStyle.None);
				aTSIcoStyleCBox.Items.Add(theTStrngX);
			}
			theTStrngX = new TaggedString(CXResMan.RM.GetString("dlgOptTSIcoStyleClassic16"),
										  CXIconStyle.Classic16);
			aTSIcoStyleCBox.Items.Add(theTStrngX);					
			theTStrngX = new TaggedString(CXResMan.RM.GetString("dlgOptTSIcoStyleXP16"),
										  CXIconStyle.XP16);
			aTSIcoStyleCBox.Items.Add(theTStrngX);					
			theTStrngX = new TaggedString(CXResMan.RM.GetString("dlgOptTSIcoStyleXP24"),
										  CXIconStyle.XP24);
			aTSIcoStyleCBox.Items.Add(theTStrngX);					
			theTStrngX = new TaggedString(CXResMan.RM.GetString("dlgOptTSIcoStyleXP32"),
										  CXIconStyle.XP32);
			aTSIcoStyleCBox.Items.Add(theTStrngX);					
	
		}
		// -------------------------------------------------------------------------
		// SyncCtlValuesWithTheme
		// -------------------------------------------------------------------------
		private void SyncCtlValuesWithTheme()
		{
			// Reads each window kind's style from the working theme and selects the matching
			// entry; a style with no entry leaves that box unchanged.
			CXIconStyle theIStyle = m_workingTheme.InstToolStrips.GetToolStripIconStyle(CXToolStripWinType.Main, true);
			SetIconStyleCbxVal(m_cbxTSIcoStyleMain, theIStyle);
			theIStyle = m_workingTheme.InstToolStrips.GetToolStripIconStyle(CXToolStripWinType.SubWin, true);
			SetIconStyleCbxVal(m_cbxTSIcoStyleTWin, theIStyle);
			theIStyle = m_workingTheme.InstToolStrips.GetToolStripIconStyle(CXToolStripWinType.Editor, true);
			SetIconStyleCbxVal(m_cbxTSIcoStyleEdit, theIStyle);

			// ------------------
			// Startpage
			m_ckbxShowStPgMenuIcons.Checked = !m_workingTheme.InstStyledElements.StartPageStyle.HideCmdImages;

			// The stored choice comes from CoreControlBoxDimmPerc, while the control shows
			// ControlBoxDimmPerc. The flag is cleared around the assignment so the ValueChanged
			// handler does not replace m_hideTBoxPerc with the displayed number.
			m_hideTBoxPerc               = m_workingTheme.InstStyledElements.StartPageStyle.CoreControlBoxDimmPerc;
			m_percChangeWithEventHandling = false;
			m_nudHideTBoxPerc.Value      = m_workingTheme.InstStyledElements.StartPageStyle.ControlBoxDimmPerc;
			m_percChangeWithEventHandling = true;
		}
        #endregion private methods for filling of InitControls method
		// -------------------------------------------------------------------------
		// SetValueHolder - inherited from PreferencesPage - works for editing themes
		// and preferences
		// -------------------------------------------------------------------------
		protected override void SetValueHolder(Object aValueHolder)
		{
			m_workingTheme = aValueHolder as CXUITheme;
		}
		// -------------------------------------------------------------------------
		// AddControls - inherited from PreferencesPage
		// -------------------------------------------------------------------------
		protected override void AddControls()
		{
			// Turned on here so that user edits are captured after setup; SyncCtlValuesWithTheme
			// below clears and restores it around its own assignment.
			m_percChangeWithEventHandling = true;
			// ------------------
			// Icon Style
			m_gbxIcoStyle       = new GroupBox();
			m_lblWinMain        = new Label();
			m_lblWinTWin        = new Label();
			m_lblWinEdit        = new Label();
			m_cbxTSIcoStyleMain = new ComboBox();
			m_cbxTSIcoStyleTWin = new ComboBox();
			m_cbxTSIcoStyleEdit = new ComboBox();
			m_lblHideTBoxPerc       = new Label();
			m_nudHideTBoxPerc       = new NumericUpDown();
			m_ckbxShowStPgMenuIcons = new CheckBox();
			m_gbxStartpage          = new GroupBox();

			// Layout stays suspended while controls are sized and placed, and resumes only after
			// all of them are added and filled.
			m_gbxIcoStyle.SuspendLayout();
			m_gbxStartpage.SuspendLayout();
			this.SuspendLayout();

			m_lblWinMain.Text   = CXResMan.RM.GetString("dlgPrefTSWinMain");
			m_lblWinTWin.Text   = CXResMan.RM.GetString("dlgPrefTSWinTWin");
			m_lblWinEdit.Text   = CXResMan.RM.GetString("dlgPrefTSWinEdit");

			// Tab order interleaves each label with its combo box: the labels take 0, 2 and 4, and
			// the boxes take 1, 3 and 5.
			m_lblWinMain.TabIndex        = 00;
			m_lblWinTWin.TabIndex        = 02;
			m_lblWinEdit.TabIndex        = 04;

			// Each row is placed at the previous box's Bottom plus 5, so the rows must be filled
			// top to bottom in this order.
			FillTSStylesWinType(CXToolStripWinType.Main,   m_lblWinMain, m_cbxTSIcoStyleMain,
				false, Stn_GrpBxSpacing_Top);
			m_cbxTSIcoStyleMain.TabIndex = 01;
			FillTSStylesWinType(CXToolStripWinType.SubWin, m_lblWinTWin, m_cbxTSIcoStyleTWin,
				true, m_cbxTSIcoStyleMain.Bottom + 5);
			m_cbxTSIcoStyleTWin.TabIndex = 03;
			FillTSStylesWinType(CXToolStripWinType.Editor, m_lblWinEdit, m_cbxTSIcoStyleEdit,
				true, m_cbxTSIcoStyleTWin.Bottom + 5);
			m_cbxTSIcoStyleEdit.TabIndex = 05;

			m_gbxIcoStyle.ForeColor = this.ForeColor;
			m_gbxIcoStyle.Text      = CXResMan.RM.GetString("dlgOptTSStyleLblIcoStyle");
			// The group height follows the last box's Bottom plus the bottom spacing, so it grows
			// with the rows above.
			m_gbxIcoStyle.Size      = new Size(ClientRectangle.Width,
											   m_cbxTSIcoStyleEdit.Bottom +
				                               Stn_GrpBxSpacing_Bottom);
			m_gbxIcoStyle.Location  = new Point(0, 0);
			m_gbxIcoStyle.Anchor    = (AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top);
			m_gbxIcoStyle.TabIndex  = 0;
			m_gbxIcoStyle.Controls.AddRange(new Control[] {
													    m_cbxTSIcoStyleEdit,
													    m_lblWinEdit,
													    m_cbxTSIcoStyleTWin,
													    m_lblWinTWin,
													    m_cbxTSIcoStyleMain,
													    m_lblWinMain
														      });
		
			// -----------------
			// Startpage
			m_ckbxShowStPgMenuIcons.Text    = CXResMan.RM.GetString("dlgPrefStPgShowMnuIcons");
			m_ckbxShowStPgMenuIcons.Size    = new Size(this.Width, 21);
			m_ckbxShowStPgMenuIcons.AutoSize = true;
			m_ckbxShowStPgMenuIcons.Location= new Point(Stn_GrpBxSpacing_Left, Stn_GrpBxSpacing_Top);
			m_ckbxShowStPgMenuIcons.Anchor  = (AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top);
			m_ckbxShowStPgMenuIcons.TabIndex    = 00;

			m_lblHideTBoxPerc.Text           = CXResMan.RM.GetString("dlgPrefStPgNewsTBoxHide");
			m_lblHideTBoxPerc.Size           = new Size(240, 15);
			// The label sits 2 pixels lower than the up-down control, which is placed at the
			// checkbox's Bottom plus 5.
			m_lblHideTBoxPerc.Location       = new Point(Stn_GrpBxSpacing_Left, m_ckbxShowStPgMenuIcons.Bottom + 5 + 2);
			m_lblHideTBoxPerc.TabIndex       = 01;

			// A minimum of -1 lets the control hold the standard-value marker; the default maximum
			// of 100 still applies.
			m_nudHideTBoxPerc.Minimum        = new decimal(-1);
			m_nudHideTBoxPerc.Size           = new Size(50, 21);
			m_nudHideTBoxPerc.Location       = new Point(ClientRectangle.Right - 
				Stn_GrpBxSpacing_Right -
				m_nudHideTBoxPerc.Width - 90, m_ckbxShowStPgMenuIcons.Bottom + 5);
			m_nudHideTBoxPerc.Anchor         = (AnchorStyles.Right | AnchorStyles.Top);
			m_nudHideTBoxPerc.TabIndex       = 02;

			// These are the three handlers that L_Dispose detaches.
			m_nudHideTBoxPerc.ValueChanged   += new EventHandler(this.OnValueChanged_nudHideTBoxPerc);
			m_nudHideTBoxPerc.Enter          += new EventHandler(this.OnEnter_ForFontColor);
			m_nudHideTBoxPerc.Leave          += new EventHandler(this.OnLeave_nudHideTBoxPerc);

			m_gbxStartpage.ForeColor      = this.ForeColor;
			m_gbxStartpage.Text           = CXResMan.RM.GetString("dlgOptIcoStyleStartPage");
			m_gbxStartpage.Size           = new Size(ClientRectangle.Width,
													 m_nudHideTBoxPerc.Bottom +
				                                     Stn_GrpBxSpacing_Bottom);
			// The start-page group is placed 12 pixels below the icon-style group.
			m_gbxStartpage.Location       = new Point(0, m_gbxIcoStyle.Bottom + 12);
			m_gbxStartpage.Anchor         = (AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top);
			m_gbxStartpage.TabIndex       = 01;
			m_gbxStartpage.Controls.AddRange(new Control[] {
													    m_nudHideTBoxPerc,
													    m_lblHideTBoxPerc,
													    m_ckbxShowStPgMenuIcons
													     });
																					    
			// ---------------
			// add GroupBoxes to Controls collection
			this.Controls.AddRange(new Control[] {
													 m_gbxStartpage,
													 m_gbxIcoStyle
												  });

			// Values are synced only after every control exists, so the ValueChanged handler finds
			// m_nudHideTBoxPerc already created.
			SyncCtlValuesWithTheme();

			// Inner group boxes resume before the page itself, so the page lays out their final
			// sizes.
			m_gbxStartpage.ResumeLayout(false);
			m_gbxStartpage.PerformLayout();
			m_gbxIcoStyle.ResumeLayout(false);
			m_gbxIcoStyle.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		} // end AddControls
		// -------------------------------------------------------------------------
		// CheckValues - inherited from PreferencesPage
		// called back by PrefPanels.PrefMainDialog when user pressed OK
		// -------------------------------------------------------------------------
		internal override void CheckValues()
		{
			base.CheckValues();
		}
		// -------------------------------------------------------------------------
		// AcceptValues - inherited from PreferencesPage
		// called back by PrefPanels.PrefMainDialog when user pressed OK
		// -------------------------------------------------------------------------
		internal override void AcceptValues()
		{
			// Each combo box is written back only when it has a selection.
			AcceptTSIcoStyleCbxValues(CXToolStripWinType.Main,   m_cbxTSIcoStyleMain);
			AcceptTSIcoStyleCbxValues(CXToolStripWinType.SubWin, m_cbxTSIcoStyleTWin);
			AcceptTSIcoStyleCbxValues(CXToolStripWinType.Editor, m_cbxTSIcoStyleEdit);

			// --------------------
			// Startpage
			m_workingTheme.InstStyledElements.StartPageStyle.ControlBoxDimmPerc     = m_hideTBoxPerc;
			// The working theme is written first, and the global setting changes only when it
			// differs: a working -1 against a global 40 makes the global -1.
			if (m_workingTheme.InstStyledElements.StartPageStyle.ControlBoxDimmPerc !=
				CXUITheme.StyledElements.StartPageStyle.ControlBoxDimmPerc)
			{
				CXUITheme.StyledElements.StartPageStyle.ControlBoxDimmPerc = m_workingTheme.InstStyledElements.StartPageStyle.ControlBoxDimmPerc;
			}

			// The checkbox is negated on the way back, so a checked box means HideCmdImages is
			// false.
			m_workingTheme.InstStyledElements.StartPageStyle.HideCmdImages          = !m_ckbxShowStPgMenuIcons.Checked;
			if (m_workingTheme.InstStyledElements.StartPageStyle.HideCmdImages !=
				CXUITheme.StyledElements.StartPageStyle.HideCmdImages)
			{
				CXUITheme.StyledElements.StartPageStyle.HideCmdImages = m_workingTheme.InstStyledElements.StartPageStyle.HideCmdImages;
			}
		}
		// -------------------------------------------------------------------------
		// SetStandardValues - inherited from PreferencesPage
		// called back by PrefPanels.PrefMainDialog when user pressed Default
		// -------------------------------------------------------------------------
		protected override void SetStandardValues()
		{
			// Defaults are STN_TSICOTYPE_MAIN for Main and None for the other two; they stay in
			// the controls until AcceptValues runs.
			SetIconStyleCbxVal(m_cbxTSIcoStyleMain, CXStyledToolStrips.STN_TSICOTYPE_MAIN);
			SetIconStyleCbxVal(m_cbxTSIcoStyleTWin, CXIconStyle.None);
			SetIconStyleCbxVal(m_cbxTSIcoStyleEdit, CXIconStyle.None);
			// Setting -1 runs the ValueChanged handler with capture on: m_hideTBoxPerc becomes -1,
			// and the control then shows the standard value.
			m_nudHideTBoxPerc.Value = new decimal(-1);
			m_ckbxShowStPgMenuIcons.Checked = true;
		}
		// -------------------------------------------------------------------------
		// ResetForNewTheme
		// -------------------------------------------------------------------------
		/// <summary>
		/// resetForNewTheme
		/// </summary>
		public void ResetForNewTheme()
		{
			// Reloads the controls from the working theme, replacing any edits that were not
			// accepted.
			SyncCtlValuesWithTheme();
		}
		// -------------------------------------------------------------------------
		// AcceptTSStyleValues
		// -------------------------------------------------------------------------
		private void AcceptTSIcoStyleCbxValues(CXToolStripWinType aTSWinType,
											   ComboBox aTSIcoStyleCbx)
		{
			// Null when nothing is selected, and in that case neither theme changes.
			TaggedString theTStrg        = aTSIcoStyleCbx.SelectedItem as TaggedString;
			if (theTStrg != null)
			{
				CXIconStyle theIStyle        = (CXIconStyle)theTStrg.Tag;
				m_workingTheme.InstToolStrips.SetToolStripIconStyle(theIStyle, aTSWinType);
				// The global tool strips are updated only when their style differs from the chosen
				// one.
				if (theIStyle != CXUITheme.ToolStrips.GetToolStripIconStyle(aTSWinType, true)) 
				{
					CXUITheme.ToolStrips.SetToolStripIconStyle(theIStyle, aTSWinType);
				}
			}
		}
		// -------------------------------------------------------------------------
		// SetIconStyleCbxVal
		// -------------------------------------------------------------------------
		private void SetIconStyleCbxVal(ComboBox aTSIcoStyleCbx, CXIconStyle aTSIcoStyle)
		{
			// Linear scan where the first matching tag wins; with no match the selection stays as
			// it was, e.g. None on the Main box, which has no None entry.
			for (int theIndex = 0; theIndex < aTSIcoStyleCbx.Items.Count; ++theIndex)
			{
				TaggedString theTStrgX = aTSIcoStyleCbx.Items[theIndex] as TaggedString;
				if (theTStrgX != null)
				{
					if (aTSIcoStyle == (CXIconStyle)theTStrgX.Tag)
					{
						aTSIcoStyleCbx.SelectedIndex  = theIndex;
						return;
					}
				}
			}
		}
		// -------------------------------------------------------------------------
		// SyncPercForeColor
		// -------------------------------------------------------------------------
		private void SyncPercForeColor(Control aCtl, int aStnValue, bool checkFocus)
		{
			// Text is dimmed only when the stored value is -1 and, if checkFocus is set, the
			// control lacks focus; otherwise the default color is restored. Example: at -1 while
			// the user is in the box the text stays normal, and on Leave (checkFocus false) it
			// dims.
			if ( (aStnValue == -1)  &&
			     ((!checkFocus) || (!aCtl.Focused) )
			   ) 
			{
				aCtl.ForeColor = this.WinTextHeavyDisabledColor;
			}
			else
			{
				aCtl.ForeColor = Color.Empty;
			}
		}
		// -------------------------------------------------------------------------
		// OnForeColorChanged
		// -------------------------------------------------------------------------
		protected override void OnForeColorChanged(EventArgs e)
		{
			base.OnForeColorChanged (e);

			// The group boxes are null until AddControls runs, so a fore color change before then
			// only reaches the page.
			if (m_gbxIcoStyle != null)
			{
				m_gbxIcoStyle.ForeColor = this.ForeColor;
			}
			if (m_gbxStartpage != null)
			{
				m_gbxStartpage.ForeColor = this.ForeColor;
			}
		}
        #region UI event handler

		// -------------------------------------------------------------------------
		// OnEnter_ForFontColor
		// -------------------------------------------------------------------------
		private void OnEnter_ForFontColor(object sender, EventArgs e)
		{
			// Entering the control always shows the normal color, whatever the stored value.
			Control theCtl = sender as Control;
			if (theCtl != null)
			{
				theCtl.ForeColor = Color.Empty;
			}
		}
		// -------------------------------------------------------------------------
		// OnLeave_nudHideTBoxPerc
		// -------------------------------------------------------------------------
		private void OnLeave_nudHideTBoxPerc(object sender, EventArgs e)
		{
			SyncPercForeColor(m_nudHideTBoxPerc, m_hideTBoxPerc, false);
		}
		// -------------------------------------------------------------------------
		// OnValueChanged_nudHideTBoxPerc
		// -------------------------------------------------------------------------
		private void OnValueChanged_nudHideTBoxPerc(object sender, EventArgs e)
		{
			// Example: the user steps from 0 to -1 with capture on, so m_hideTBoxPerc becomes -1.
			// The value is then replaced by ControlBoxDimmPercStn, say 30. That nested
			// ValueChanged runs with capture off, so m_hideTBoxPerc stays -1 while the box shows
			// 30.
			if (m_percChangeWithEventHandling) m_hideTBoxPerc = (int)m_nudHideTBoxPerc.Value;
			if (m_nudHideTBoxPerc.Value == -1)
			{
				m_percChangeWithEventHandling = false;
				m_nudHideTBoxPerc.Value       = m_workingTheme.InstStyledElements.StartPageStyle.ControlBoxDimmPercStn;
				m_percChangeWithEventHandling = true;
			}

			// Coloring follows the stored choice rather than the displayed number, and focus is
			// checked so the text stays readable while it is being edited.
			SyncPercForeColor(m_nudHideTBoxPerc, m_hideTBoxPerc, true);
		}
        #endregion UI event handler
	} // end class PrefPageIconStyles
} // end namespace Valrozo.Dialog.Preferences
