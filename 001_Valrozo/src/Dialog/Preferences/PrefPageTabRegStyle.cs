/*
 * Preferences page for the regular tab-control style, built on PrefPageGenStyle. It maps the
 * generic border, background and foreground color pickers, the visual style choices and the
 * percentages onto StnTabControlStyle, and it adds a bold-font checkbox for the current tab label.
 * Two style objects take part. WorkingTabControlStyle belongs to the theme being edited, and
 * ActiveTabControlStyle is the one in global use. Pickers and the checkbox are filled from the
 * working style, and AcceptValues writes each value to both objects.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Help;

namespace Valrozo.Dialog.Preferences {
	/// <summary>
	/// Summary description for PrefPageTabRegStyle.
	/// </summary>
	public class PrefPageTabRegStyle : PrefPageGenStyle {
		
		private const string STN_PREVIEW_ICONNAME = "imIcoMoCData#it#";
		
		/// <summary>
		/// Created in AddControls, so it is null until the base has called that override.
		/// </summary>
		private CheckBox m_ckbxBoldFont;
		private System.ComponentModel.Container components = null;

		#region  --------------------  constructors and destructors  --------------------

		public PrefPageTabRegStyle(object aValueHolder) : base(aValueHolder) {
			InitializeComponent();
			
			L_Init();
		}
		
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		public override void L_Dispose() {
			if (!L_Disposed) {
				// Detached inside the L_Disposed guard, so a repeated dispose does not remove the
				// handler twice.
				m_ckbxBoldFont.CheckedChanged -= new EventHandler(OnCheckedChanged_ckbxBoldFont);
				base.L_Dispose();
			}
		}
		#endregion
		
		#region ZZStnD zStandardMethods
		
		#region  --------------------  initializing  --------------------
		
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
		}
		
		private void L_Init() {
		}

		/// <summary>
		/// Called after the base reset so the checkbox follows the newly loaded theme.
		/// </summary>
		private void SyncCtlValuesWithTheme() {
			m_ckbxBoldFont.Checked = WorkingTabControlStyle.BoldFontForCurrTabLabel;
		}
		#endregion
		
		#region  --------------------  overrides  --------------------
		
		/// <summary>
		/// Standard colors are the style's defaults, taken from the Stn members; InitCurrentColors
		/// below fills the live values from the Core members.
		/// </summary>
		protected override void InitStnColors() {
			CctlGenBorderActive.StandardColor = WorkingTabControlStyle.TabCtlBorderColorCurrStn;
			CctlGenBorderInactive.StandardColor = WorkingTabControlStyle.TabCtlBorderColorStn;
			CctlGenTabBackActive.StandardColor = WorkingTabControlStyle.TabLabelStyleCurr.CoreColor.ValueCyreza;
			CctlGenTabBackInactive.StandardColor = WorkingTabControlStyle.TabLabelStyle.CoreColor.ValueCyreza;
			CctlGenTabForeActive.StandardColor = WorkingTabControlStyle.TabLabelStyleCurr.CoreForeColor.ValueCyreza;
			CctlGenTabForeInactive.StandardColor = WorkingTabControlStyle.TabLabelStyle.CoreForeColor.ValueCyreza;
		}

		protected override void InitCurrentColors() {
			CctlGenBorderActive.CurrentColor = WorkingTabControlStyle.CoreTabCtlBorderColorCurr;
			CctlGenBorderInactive.CurrentColor = WorkingTabControlStyle.CoreTabCtlBorderColor;
			CctlGenTabBackActive.CurrentColor = WorkingTabControlStyle.TabLabelStyleCurr.CoreColor.CoreValue;
			CctlGenTabBackInactive.CurrentColor = WorkingTabControlStyle.TabLabelStyle.CoreColor.CoreValue;
			CctlGenTabForeActive.CurrentColor = WorkingTabControlStyle.TabLabelStyleCurr.CoreForeColor.CoreValue;
			CctlGenTabForeInactive.CurrentColor = WorkingTabControlStyle.TabLabelStyle.CoreForeColor.CoreValue;
		}

		protected override string StandardPreviewIconName {
			get {
				return STN_PREVIEW_ICONNAME;
			}
		}
		
		protected override void AddControls() {
			// Created before base.AddControls runs, so the field is already set during the base
			// setup.
			m_ckbxBoldFont = new CheckBox();

			base.AddControls();
			//----------------- initialize sub controls ---------------
			LblGenTabActive.Text = CXResMan.RM.GetString("dlgPrefViewTabRegActive");
			LblGenTabActive.AutoSize = true;
			LblGenTabInactive.Text = CXResMan.RM.GetString("dlgPrefViewTabRegInactive");
			LblGenTabInactive.AutoSize = true;
			LblGenTabBackgrd.Text = CXResMan.RM.GetString("dlgPrefViewTabRegBackGrd");
			LblGenTabForegrd.Text = CXResMan.RM.GetString("dlgPrefViewTabRegForeGrd");
			LblGenTabStyle.Text = CXResMan.RM.GetString("dlgPrefViewTabRegStyle");
			LblGenTabStyleIntensity.Text = CXResMan.RM.GetString("dlgPrefViewTabRegStylePerc");
			LblGenTabPreview.Text = CXResMan.RM.GetString("dlgPrefViewTabRegPreview");

			LblHideCtlBoxPerc.Text = CXResMan.RM.GetString("dlgPrefViewTRegCtlBoxHide");
			LblHideCtlBoxPerc.Size = new Size(320, 15);
			// The label sits 2 px lower than the 21 px up-down control next to it: with
			// GbxColors.Bottom at 200, the label is at y 214 and the control at 212.
			LblHideCtlBoxPerc.Location = new Point(0, GbxColors.Bottom + 12 + 2);
			LblHideCtlBoxPerc.TabIndex = 1;
			
			NudHideCtlBoxPerc.Size = new Size(50, 21);
			// Right-aligned: x is the client width minus 50, and the right anchor keeps it at the
			// edge on resize.
			NudHideCtlBoxPerc.Location = new Point(ClientRectangle.Width - NudHideCtlBoxPerc.Width, GbxColors.Bottom + 12);
			NudHideCtlBoxPerc.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			NudHideCtlBoxPerc.TabIndex = 2;
			
			m_ckbxBoldFont.Text = CXResMan.RM.GetString("dlgPrefTabRegBoldFont");
			m_ckbxBoldFont.Size = new Size(Width, 21);
			// Continuing the example, the up-down ends at 233, so this checkbox is at 238 and
			// CkbxShowIcons at 264.
			m_ckbxBoldFont.Location = new Point(0, NudHideCtlBoxPerc.Bottom + 5);
			m_ckbxBoldFont.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			m_ckbxBoldFont.TabIndex = 3;
			// The handler is attached before Checked is set, so a true theme value also reaches
			// the preview; a false value raises no event, because CheckedChanged fires only on a
			// change from the unchecked default.
			m_ckbxBoldFont.CheckedChanged += new EventHandler(OnCheckedChanged_ckbxBoldFont);
			m_ckbxBoldFont.Checked = WorkingTabControlStyle.BoldFontForCurrTabLabel; 

			CkbxShowIcons.Text = CXResMan.RM.GetString("dlgPrefTabRegShowImages");
			CkbxShowIcons.Size = new Size(Width, 21);
			CkbxShowIcons.Location = new Point(0, m_ckbxBoldFont.Bottom + 5);
			CkbxShowIcons.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			CkbxShowIcons.TabIndex = 4;

			//----------- add controls
			Controls.AddRange(new Control[] {CkbxShowIcons, m_ckbxBoldFont,
					NudHideCtlBoxPerc, LblHideCtlBoxPerc, GbxColors});
			
			//----------------- initialize controls ---------------
			SyncPreviews();

			//--- finalize
			TblGenTabStyle.ResumeLayout(false);
			// Ends the layout suspension of the table and the page, then lays out once with all
			// controls in place.
			TblGenTabStyle.PerformLayout();
			this.ResumeLayout(false);
			PerformLayout();
		}
		
		internal override void CheckValues() {
		 	base.CheckValues();
		}
		
		internal override void AcceptValues() {
			//-------------- accept
			WorkingTabControlStyle.TabCtlBorderColorCurr = CctlGenBorderActive.CurrentColor;
			ActiveTabControlStyle.TabCtlBorderColorCurr = CctlGenBorderActive.CurrentColor;
			WorkingTabControlStyle.TabCtlBorderColor = CctlGenBorderInactive.CurrentColor;
			ActiveTabControlStyle.TabCtlBorderColor = CctlGenBorderInactive.CurrentColor;
			WorkingTabControlStyle.TabLabelStyleCurr.Color = CctlGenTabBackActive.CurrentColor;
			ActiveTabControlStyle.TabLabelStyleCurr.Color = CctlGenTabBackActive.CurrentColor;
			WorkingTabControlStyle.TabLabelStyle.Color = CctlGenTabBackInactive.CurrentColor;
			ActiveTabControlStyle.TabLabelStyle.Color = CctlGenTabBackInactive.CurrentColor;
			WorkingTabControlStyle.TabLabelStyleCurr.ForeColor = CctlGenTabForeActive.CurrentColor;
			ActiveTabControlStyle.TabLabelStyleCurr.ForeColor = CctlGenTabForeActive.CurrentColor;
			WorkingTabControlStyle.TabLabelStyle.ForeColor = CctlGenTabForeInactive.CurrentColor;
			ActiveTabControlStyle.TabLabelStyle.ForeColor = CctlGenTabForeInactive.CurrentColor;
			
			WorkingTabControlStyle.TabLabelStyleCurr.VisualStyle = PrefStyleUtil.GetVisualStyleFrom(CbxGenTabStyleActive);
			ActiveTabControlStyle.TabLabelStyleCurr.VisualStyle = PrefStyleUtil.GetVisualStyleFrom(CbxGenTabStyleActive);

			WorkingTabControlStyle.TabLabelStyle.VisualStyle = PrefStyleUtil.GetVisualStyleFrom(CbxGenTabStyleInactive);
			ActiveTabControlStyle.TabLabelStyle.VisualStyle = PrefStyleUtil.GetVisualStyleFrom(CbxGenTabStyleInactive);

			WorkingTabControlStyle.TabLabelStyleCurr.Percentage = GenTabStyleActivePerc;
			ActiveTabControlStyle.TabLabelStyleCurr.Percentage = GenTabStyleActivePerc;
			WorkingTabControlStyle.TabLabelStyle.Percentage = GenTabStyleInactivePerc;
			ActiveTabControlStyle.TabLabelStyle.Percentage = GenTabStyleInactivePerc;

			WorkingTabControlStyle.BoldFontForCurrTabLabel = m_ckbxBoldFont.Checked;
			ActiveTabControlStyle.BoldFontForCurrTabLabel = m_ckbxBoldFont.Checked;

			base.AcceptValues();
		}
		
		protected override void SetStandardValues() {
			// The bold flag returns to its standard value before the base resets the colors and
			// styles.
			m_ckbxBoldFont.Checked = WorkingTabControlStyle.BoldFontForCurrTabLabelStn;
			base.SetStandardValues();
		}
		
		public override void ResetForNewTheme() {
			base.ResetForNewTheme();
			SyncCtlValuesWithTheme();
		}
		
		protected override Valrozo.CYREZA.Theme.CXTabControlStyle ActiveTabControlStyle {
			// The style from the globally applied theme, which AcceptValues also updates.
			get { return Valrozo.CYREZA.Theme.CXUITheme.StyledElements.StnTabControlStyle; }
		}

		protected override Valrozo.CYREZA.Theme.CXTabControlStyle WorkingTabControlStyle {
			// The style from the theme being edited on this page; every read on the page goes
			// through it.
			get { return WorkingTheme.InstStyledElements.StnTabControlStyle; }
		}
		
		protected override CXVisualControlStyle BaseActiveVisualStyle {
			// The Base properties return Core values, and the Stn properties return the defaults
			// used by SetStandardValues.
			get { return WorkingTabControlStyle.TabLabelStyleCurr.CoreVisualStyle; }
		}
		
		protected override CXVisualControlStyle StnActiveVisualStyle {
			get { return WorkingTabControlStyle.TabLabelStyleCurr.VisualStyleStn; }
		}
		
		protected override CXVisualControlStyle BaseInactiveVisualStyle {
			get { return WorkingTabControlStyle.TabLabelStyle.CoreVisualStyle; }
		}
		
		protected override CXVisualControlStyle StnInactiveVisualStyle {
			get { return WorkingTabControlStyle.TabLabelStyle.VisualStyleStn; }
		}
		
		protected override int ActiveVisualStylePerc {
			get { return WorkingTabControlStyle.TabLabelStyleCurr.Percentage; }
		}
			
		protected override int BaseActiveVisualStylePerc {
			get { return WorkingTabControlStyle.TabLabelStyleCurr.CorePercentage; }
		}
			
		protected override int StnActiveVisualStylePerc {
			get { return WorkingTabControlStyle.TabLabelStyleCurr.PercentageStn; }
		}
			
		protected override int InactiveVisualStylePerc {
			get { return WorkingTabControlStyle.TabLabelStyle.Percentage; }
		}
			
		protected override int BaseInactiveVisualStylePerc {
			get { return WorkingTabControlStyle.TabLabelStyle.CorePercentage; }
		}
			
		protected override int StnInactiveVisualStylePerc {
			get { return WorkingTabControlStyle.TabLabelStyle.PercentageStn; }
		}
			
		//------------------ Control events ---------------
		private void OnCheckedChanged_ckbxBoldFont(object sender, EventArgs e) {
			// Only the active preview takes the bold font, because the setting applies to the
			// current tab label alone.
			VsPreviewActive.BoldFont = m_ckbxBoldFont.Checked;
		}
		
		#endregion
		
		#endregion
		
	}
}
