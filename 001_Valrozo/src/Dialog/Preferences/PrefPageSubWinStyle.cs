/*
 * Adapts the general style preferences page to sub windows by tying its color pickers, labels,
 * previews and style sources to the tile window border colors and the sub window tab control
 * style. The constructor builds the designer container and then runs L_Init. InitStnColors fills
 * each picker's standard color from ValueCyreza, and InitCurrentColors fills its current color
 * from CoreValue. AddControls lays out the control box and icon widgets below the colors group.
 * AcceptValues writes each picker and style choice into both the working theme and CXUITheme, then
 * lets the base class finish.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Theme;

namespace Valrozo.Dialog.Preferences
{
	/// <summary>
	/// Preferences page for the style of sub windows
	/// </summary>
	public class PrefPageSubWinStyle : PrefPageGenStyle
	{
		/// <summary>
		/// Preview resource names handed to the base page through StandardPreviewIconName and
		/// StandardPreviewCtlImageName.
		/// </summary>
		private const string STN_PREVIEW_ICONNAME = "imIcoTwinStructure#it#";
		private const string STN_PREVIEW_CTLIMAGENAME = "imIcoTWinMax#it#";
		/// <summary>
		/// Created by InitializeComponent and released in Dispose(bool) only when disposing is
		/// true.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public PrefPageSubWinStyle(object aValueHolder) : base(aValueHolder)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// Runs after InitializeComponent, so components already exists; its body is empty.
			L_Init();
			}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit Dispose call; base.Dispose runs
			// in both cases.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		public override void L_Dispose() 
			{
			// Returns early once L_Disposed is set, so base.L_Dispose is skipped on repeated
			// calls.
			if(L_Disposed) return;
			base.L_Dispose();
			}

		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		private void L_Init()
		{
		}

		/// <summary>
		/// Active colors map to ControlStyleHighlight and inactive colors to ControlStyle; border
		/// colors come from the working theme's tile window entries.
		/// </summary>
		protected override void InitStnColors()
			{
			CctlGenBorderActive.StandardColor = WorkingTheme.InstColors.TileWinBorderActive.ValueCyreza;
			CctlGenBorderInactive.StandardColor = WorkingTheme.InstColors.TileWinBorderInactive.ValueCyreza;
			CctlGenTabBackActive.StandardColor = this.WorkingTabControlStyle.ControlStyleHighlight.CoreColor.ValueCyreza;
			CctlGenTabBackInactive.StandardColor = this.WorkingTabControlStyle.ControlStyle.CoreColor.ValueCyreza;
			CctlGenTabForeActive.StandardColor = this.WorkingTabControlStyle.ControlStyleHighlight.CoreForeColor.ValueCyreza;
			CctlGenTabForeInactive.StandardColor = this.WorkingTabControlStyle.ControlStyle.CoreForeColor.ValueCyreza;
			}

		protected override void InitCurrentColors()
			{
			CctlGenBorderActive.CurrentColor = WorkingTheme.InstColors.TileWinBorderActive.CoreValue;
			CctlGenBorderInactive.CurrentColor = WorkingTheme.InstColors.TileWinBorderInactive.CoreValue;
			CctlGenTabBackActive.CurrentColor = this.WorkingTabControlStyle.ControlStyleHighlight.CoreColor.CoreValue;
			CctlGenTabBackInactive.CurrentColor = this.WorkingTabControlStyle.ControlStyle.CoreColor.CoreValue;
			CctlGenTabForeActive.CurrentColor = this.WorkingTabControlStyle.ControlStyleHighlight.CoreForeColor.CoreValue;
			CctlGenTabForeInactive.CurrentColor = this.WorkingTabControlStyle.ControlStyle.CoreForeColor.CoreValue;
			}

		protected override string StandardPreviewIconName
			{
			get {return STN_PREVIEW_ICONNAME;}
			}

		protected override string StandardPreviewCtlImageName
			{
			get {return STN_PREVIEW_CTLIMAGENAME;}
			}

		protected override void AddControls()
			{
			// The base controls come first; the positions below are computed from
			// GbxColors.Bottom.
			base.AddControls();

			this.LblGenTabActive.Text = Valrozo.CYREZA.CXResMan.RM.GetString("dlgPrefViewSubWActive");
			this.LblGenTabActive.AutoSize = true;
			this.LblGenTabInactive.Text = Valrozo.CYREZA.CXResMan.RM.GetString("dlgPrefViewSubWInactive");
			this.LblGenTabInactive.AutoSize = true;
			this.LblGenTabBackgrd.Text = Valrozo.CYREZA.CXResMan.RM.GetString("dlgPrefViewSubWHdrBackGrd");
			this.LblGenTabForegrd.Text = Valrozo.CYREZA.CXResMan.RM.GetString("dlgPrefViewSubWHdrForeGrd");
			this.LblGenTabStyle.Text = Valrozo.CYREZA.CXResMan.RM.GetString("dlgPrefViewSubWHdrStyle");
			this.LblGenTabStyleIntensity.Text = Valrozo.CYREZA.CXResMan.RM.GetString("dlgPrefViewSubWHdrStylePerc");
			this.LblGenTabPreview.Text = Valrozo.CYREZA.CXResMan.RM.GetString("dlgPrefViewSubWHdrPreview");
			this.VsPreviewActive.BoldFont = true;
			this.VsPreviewInactive.BoldFont = true;

			this.LblHideCtlBoxPerc.Text = Valrozo.CYREZA.CXResMan.RM.GetString("dlgPrefViewSubWCtlBoxHide");
			this.LblHideCtlBoxPerc.Size = new Size(240, 15);
			// The label sits 14 px below the colors group and the numeric field 12 px below it, so
			// the label text lines up with the 21 px field. For example, with GbxColors.Bottom at
			// 200 the label is at y 214, and the field is at x 242, y 212.
			this.LblHideCtlBoxPerc.Location = new Point(0, this.GbxColors.Bottom + 12 + 2);
			this.LblHideCtlBoxPerc.TabIndex = 1;

			this.NudHideCtlBoxPerc.Size = new Size(50, 21);
			this.NudHideCtlBoxPerc.Location = new Point(this.LblHideCtlBoxPerc.Width + 2, this.GbxColors.Bottom + 12);
			this.NudHideCtlBoxPerc.Anchor = AnchorStyles.Top | AnchorStyles.Left;
			this.NudHideCtlBoxPerc.TabIndex = 2;

			this.CkbxShowIcons.Size = new Size(this.Width, 21);
			// With the field at y 212 and 21 px high, its Bottom is 233, so the checkbox lands at
			// y 238.
			this.CkbxShowIcons.Location = new Point(0, this.NudHideCtlBoxPerc.Bottom + 5);
			// Anchored left and right so the full-width checkbox stretches with the page.
			this.CkbxShowIcons.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.CkbxShowIcons.TabIndex = 3;

			// TabIndex 1 to 3 above give the order label, numeric field, then checkbox.
			Controls.AddRange(new Control [] {this.CkbxShowIcons, this.NudHideCtlBoxPerc, this.LblHideCtlBoxPerc, this.GbxColors});

			// Previews are synced after the controls are added but before layout resumes.
			this.SyncPreviews();

			// Layout resumes without an immediate pass and is then performed explicitly, the inner
			// table first, so its size is settled before the page lays out.
			this.TblGenTabStyle.ResumeLayout(false);
			this.TblGenTabStyle.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
			}

		internal override void CheckValues()
			{
			base.CheckValues();
			}

		internal override void AcceptValues()
			{
			// Each value is written twice, into the theme being edited and into the theme in use
			// (CXUITheme or ActiveTabControlStyle), so both hold the same setting.
			WorkingTheme.InstColors.TileWinBorderActive.Value = CctlGenBorderActive.CurrentColor;
			CXUITheme.Colors.TileWinBorderActive.Value = CctlGenBorderActive.CurrentColor;
			WorkingTheme.InstColors.TileWinBorderInactive.Value = CctlGenBorderInactive.CurrentColor;
			CXUITheme.Colors.TileWinBorderInactive.Value = CctlGenBorderInactive.CurrentColor;

			this.WorkingTabControlStyle.ControlStyleHighlight.Color = CctlGenTabBackActive.CurrentColor;
			this.ActiveTabControlStyle.ControlStyleHighlight.Color = CctlGenTabBackActive.CurrentColor;
			this.WorkingTabControlStyle.ControlStyle.Color = CctlGenTabBackInactive.CurrentColor;
			this.ActiveTabControlStyle.ControlStyle.Color = CctlGenTabBackInactive.CurrentColor;

			this.WorkingTabControlStyle.ControlStyleHighlight.ForeColor = CctlGenTabForeActive.CurrentColor;
			this.ActiveTabControlStyle.ControlStyleHighlight.ForeColor = CctlGenTabForeActive.CurrentColor;
			this.WorkingTabControlStyle.ControlStyle.ForeColor = CctlGenTabForeInactive.CurrentColor;
			this.ActiveTabControlStyle.ControlStyle.ForeColor = CctlGenTabForeInactive.CurrentColor;

			// Visual styles are read from the combo boxes through PrefStyleUtil, and percentages
			// from the base page's intensity values.
			this.WorkingTabControlStyle.ControlStyleHighlight.VisualStyle = PrefStyleUtil.GetVisualStyleFrom(this.CbxGenTabStyleActive);
			this.ActiveTabControlStyle.ControlStyleHighlight.VisualStyle = PrefStyleUtil.GetVisualStyleFrom(this.CbxGenTabStyleActive);
			this.WorkingTabControlStyle.ControlStyle.VisualStyle = PrefStyleUtil.GetVisualStyleFrom(CbxGenTabStyleInactive);
			this.ActiveTabControlStyle.ControlStyle.VisualStyle = PrefStyleUtil.GetVisualStyleFrom(CbxGenTabStyleInactive);

			this.WorkingTabControlStyle.ControlStyleHighlight.Percentage = this.GenTabStyleActivePerc;
			this.ActiveTabControlStyle.ControlStyleHighlight.Percentage = this.GenTabStyleActivePerc;
			this.WorkingTabControlStyle.ControlStyle.Percentage = this.GenTabStyleInactivePerc;
			this.ActiveTabControlStyle.ControlStyle.Percentage = this.GenTabStyleInactivePerc;
			
			// The base class runs only after every sub window value has been stored.
			base.AcceptValues();
			}

		/// <summary>
		/// ActiveTabControlStyle is the live theme's sub window tab style, and
		/// WorkingTabControlStyle is the edited theme's. All style and percentage properties below
		/// read only the working style. Active maps to ControlStyleHighlight and inactive to
		/// ControlStyle, Base to the Core members and Stn to the Stn members.
		/// </summary>
		protected override CXTabControlStyle ActiveTabControlStyle
			{get {return CXUITheme.StyledElements.TWinTabControlStyle;}}

		protected override CXTabControlStyle WorkingTabControlStyle
			{get {return WorkingTheme.InstStyledElements.TWinTabControlStyle;}}

		protected override CXVisualControlStyle BaseActiveVisualStyle
			{get {return WorkingTabControlStyle.ControlStyleHighlight.CoreVisualStyle;}}

		protected override CXVisualControlStyle StnActiveVisualStyle
			{get {return WorkingTabControlStyle.ControlStyleHighlight.VisualStyleStn;}}

		protected override CXVisualControlStyle BaseInactiveVisualStyle
			{get {return WorkingTabControlStyle.ControlStyle.CoreVisualStyle;}}

		protected override CXVisualControlStyle StnInactiveVisualStyle
			{get {return WorkingTabControlStyle.ControlStyle.VisualStyleStn;}}

		protected override int ActiveVisualStylePerc
			{get {return WorkingTabControlStyle.ControlStyleHighlight.Percentage;}}

		protected override int BaseActiveVisualStylePerc
			{get {return WorkingTabControlStyle.ControlStyleHighlight.CorePercentage;}}

		protected override int StnActiveVisualStylePerc
			{get {return WorkingTabControlStyle.ControlStyleHighlight.PercentageStn;}}

		protected override int InactiveVisualStylePerc
			{get {return WorkingTabControlStyle.ControlStyle.Percentage;}}

		protected override int BaseInactiveVisualStylePerc
			{get {return WorkingTabControlStyle.ControlStyle.CorePercentage;}}

		protected override int StnInactiveVisualStylePerc
			{get {return WorkingTabControlStyle.ControlStyle.PercentageStn;}}

		}
}
