/*
 * Builds a preferences page that edits how tabs are styled, with active and inactive tabs side by
 * side: border, background and foreground colors, a visual style, its intensity percentage, a
 * control-box dimming percentage and whether tab icons show. AddControls creates the controls, and
 * SetSubWinRows lays them out in a three-column table and wires their events. Every change handler
 * pushes its new value straight into one or both live preview controls. Percentages use -1 to
 * stand for the standard value: the spin boxes accept -1, the handlers swap it for the standard
 * number, and separate int fields keep what the user chose. Theme values come from virtual
 * properties whose base versions return null, None or -1, so a working page needs a subclass that
 * supplies them.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Valrozo.Dialog.Preferences
{
	/// <summary>
	/// Controls are created in AddControls rather than in the constructor, so every control field
	/// stays null until that method has run; the handlers and L_Dispose assume it has.
	/// </summary>
	public class PrefPageGenStyle : PreferencesPage, IThemeDepPrefPage
	{
		/// <summary>
		/// Theme being edited, taken from the value holder in SetValueHolder. It is null when the
		/// holder is not a CXUITheme, and both L_Init and L_Dispose dereference it.
		/// </summary>
		private Valrozo.CYREZA.Theme.CXUITheme m_workingTheme;
		
		private GroupBox m_gbxColors;
		/// <summary>
		/// Three-column grid: column 0 holds the row labels, column 1 the active-tab controls and
		/// column 2 the inactive-tab controls, with row 0 holding the two column headers.
		/// </summary>
		private TableLayoutPanel m_tblGenTabStyle;
		private Label m_lblGenBorder;
		private Label m_lblGenTabActive;
		private Label m_lblGenTabInactive;
		private Label m_lblGenTabBackgrd;
		private Label m_lblGenTabForegrd;
		private Label m_lblGenTabStyle;
		private Label m_lblGenTabStyleIntensity;
		private Label m_lblGenTabPreview;
		
		private Valrozo.CYREZA.Ctls.Colors.CXColorControl m_cctlGenBorderActive;
		private Valrozo.CYREZA.Ctls.Colors.CXColorControl m_cctlGenBorderInactive;
		private Valrozo.CYREZA.Ctls.Colors.CXColorControl m_cctlGenTabBackActive;
		private Valrozo.CYREZA.Ctls.Colors.CXColorControl m_cctlGenTabForeActive;
		/// <summary>
		/// On both sides, a combo entry mapped to None makes the preview fall back to the standard
		/// style of that side.
		/// </summary>
		private ComboBox m_cbxGenTabStyleActive;
		private NumericUpDown m_nudGenTabStylePercActive;
		
		private Valrozo.CYREZA.Ctls.Colors.CXColorControl m_cctlGenTabBackInactive;
		private Valrozo.CYREZA.Ctls.Colors.CXColorControl m_cctlGenTabForeInactive;
		private ComboBox m_cbxGenTabStyleInactive;
		private NumericUpDown m_nudGenTabStylePercInactive;
		
		/// <summary>
		/// Percentages as the user chose them, kept apart from what the spin boxes show: after a
		/// reset they stay -1 while the box displays the standard value, and these fields are what
		/// PrefStyleUtil.SyncCtlForeColor receives.
		/// </summary>
		private int m_genTabStyleActivePerc;
		private int m_genTabStyleInactivePerc;
		
		/// <summary>
		/// When false, the ValueChanged handlers leave the tracked percentage fields untouched.
		/// Code turns it off around programmatic Value assignments so that loading or substituting
		/// a value is not recorded as a user choice.
		/// </summary>
		private bool m_percChangeWithEventHandling;

		/// <summary>
		/// The previews mirror the current control values live; nothing in this class reads values
		/// back from them.
		/// </summary>
		private Valrozo.CYREZA.Ctls.Colors.CXVisualStylePreview m_vsPreviewActive;
		private Valrozo.CYREZA.Ctls.Colors.CXVisualStylePreview m_vsPreviewInactive;
		
		private Label m_lblHideCtlBoxPerc;
		private NumericUpDown m_nudHideCtlBoxPerc;
		/// <summary>
		/// Tracked dimming percentage, where -1 means the standard value; AcceptValues writes it to
		/// both tab control styles.
		/// </summary>
		private int m_hideCtlBoxPerc;
		
		private CheckBox m_ckbxShowIcons;


		/// <summary>
		/// Container disposed in Dispose; InitializeComponent only creates it.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// L_Init subscribes to the theme right away, so m_workingTheme must already have been set
		/// through SetValueHolder by then, or the subscription throws a NullReferenceException.
		/// </summary>
		public PrefPageGenStyle(Object aValueHolder)
			: base(true,true,aValueHolder)
		{
			InitializeComponent();
			L_Init();
    }
		
		/// <summary>
		/// Releases only the component container; event subscriptions and the custom controls are
		/// released separately in L_Dispose.
		/// </summary>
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
		
		public override void L_Dispose()
		{
			// The L_Disposed guard skips the whole teardown once it is set.
			if (!L_Disposed)
			{
				// The theme subscription is removed first so the theme stops calling
				// OnColorsChanged_Theme on a page whose previews are about to be disposed.
				// Removing with a new delegate works because delegates compare equal by target and
				// method.
				m_workingTheme.ColorsChangedEvent -= new EventHandler(OnColorsChanged_Theme);
				m_cctlGenBorderActive.CurrentColorChangedEvent -= new EventHandler(OnCurrentColorChanged_cctlGenBorderActive);
				m_cctlGenBorderInactive.CurrentColorChangedEvent -= new EventHandler(OnCurrentColorChanged_cctlGenBorderInactive);
				m_cctlGenTabBackActive.CurrentColorChangedEvent -= new EventHandler(OnCurrentColorChanged_cctlGenTabBackActive);
				m_cctlGenTabBackInactive.CurrentColorChangedEvent -= new EventHandler(OnCurrentColorChanged_cctlGenTabBackInactive);
				m_cctlGenTabForeActive.CurrentColorChangedEvent -= new EventHandler(OnCurrentColorChanged_cctlGenTabForeActive);
				m_cctlGenTabForeInactive.CurrentColorChangedEvent -= new EventHandler(OnCurrentColorChanged_cctlGenTabForeInactive);
				
				m_ckbxShowIcons.CheckedChanged -= new EventHandler(OnCheckedChanged_ckbxShowIcons);
				m_nudHideCtlBoxPerc.ValueChanged -= new EventHandler(OnValueChanged_nudHideCtlBoxPerc);
				m_nudHideCtlBoxPerc.Enter -= new EventHandler(OnEnter_ForFontColor);
				m_nudHideCtlBoxPerc.Leave -= new EventHandler(OnLeave_nudHideCtlBoxPerc);
				m_nudGenTabStylePercInactive.Leave -= new EventHandler(OnLeave_nudGenTabStylePercInactive);
				m_nudGenTabStylePercInactive.Enter -= new EventHandler(OnEnter_ForFontColor);
				m_nudGenTabStylePercInactive.ValueChanged -= new EventHandler(OnValueChanged_nudGenTabStylePercInactive);
				m_nudGenTabStylePercActive.Leave -= new EventHandler(OnLeave_nudGenTabStylePercActive);
				m_nudGenTabStylePercActive.Enter -= new EventHandler(OnEnter_ForFontColor);
				m_nudGenTabStylePercActive.ValueChanged -= new EventHandler(OnValueChanged_nudGenTabStylePercActive);
				m_cbxGenTabStyleInactive.Leave -= new EventHandler(OnLeave_cbxGenTabStyleInactive);
				m_cbxGenTabStyleInactive.Enter -= new EventHandler(OnEnter_ForFontColor);
				m_cbxGenTabStyleInactive.SelectedIndexChanged -= new EventHandler(OnSelectedIndexChanged_cbxGenTabStyleInactive);
				m_cbxGenTabStyleActive.Leave -= new EventHandler(OnLeave_cbxGenTabStyleActive);
				m_cbxGenTabStyleActive.Enter -= new EventHandler(OnEnter_ForFontColor);
				m_cbxGenTabStyleActive.SelectedIndexChanged -= new EventHandler(OnSelectedIndexChanged_cbxGenTabStyleActive);
				
				// Previews are disposed before the color controls. The color-change handlers are
				// already detached, so disposing a color control cannot push a color into a
				// disposed preview.
				m_vsPreviewInactive.L_Dispose();
				m_vsPreviewActive.L_Dispose();

				m_cctlGenBorderActive.L_Dispose();
				m_cctlGenTabBackActive.L_Dispose();
				m_cctlGenTabForeActive.L_Dispose();
				
				m_cctlGenBorderInactive.L_Dispose();
				m_cctlGenTabBackInactive.L_Dispose();
				m_cctlGenTabForeInactive.L_Dispose();
				
				// base.L_Dispose comes last, after this page has released its own references and
				// children.
				m_workingTheme = null;
				base.L_Dispose();
			}
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}

		#region Setup Controls
		
		/// <summary>
		/// Only the theme subscription is made here; control events are wired in SetSubWinRows and
		/// AddControls, once the controls exist.
		/// </summary>
		private void L_Init()
		{
			m_workingTheme.ColorsChangedEvent += new EventHandler(OnColorsChanged_Theme);
		}

		/// <summary>
		/// Called from AddControls after all controls are constructed and before they are placed in
		/// the table, so every field used here is already non-null.
		/// </summary>
		private void SetSubWinRows()
		{
			InitColorSubWinRows(m_lblGenBorder,m_cctlGenBorderActive,m_cctlGenBorderInactive);
			InitColorSubWinRows(m_lblGenTabBackgrd,m_cctlGenTabBackActive,m_cctlGenTabBackInactive);
			InitColorSubWinRows(m_lblGenTabForegrd,m_cctlGenTabForeActive,m_cctlGenTabForeInactive);

			// The virtual color hooks run before the color-change handlers are attached at the end
			// of this method, so colors they set do not reach the previews through those handlers.
			InitStnColors();
			InitCurrentColors();

			SetTableLabelValues(m_lblGenTabStyle);
			SetTableLabelValues(m_lblGenTabStyleIntensity);
			SetTableLabelValues(m_lblGenTabPreview);
			// The preview label's 10-pixel top margin matches the 10-pixel top margin given to the
			// previews below.
			m_lblGenTabPreview.Margin = new Padding (0,10,0,0);
			
			// DropDownList blocks free text, so the user can only pick items that FillEffectsList
			// added.
			m_cbxGenTabStyleActive.DropDownStyle = ComboBoxStyle.DropDownList;
			m_cbxGenTabStyleActive.DropDownWidth = 160;
			PrefStyleUtil.FillEffectsList(m_cbxGenTabStyleActive, StnActiveVisualStyle);
			PrefStyleUtil.SetCbxVisualStyle(m_cbxGenTabStyleActive, BaseActiveVisualStyle);
			// The handlers are attached after the initial selection is set, so loading the theme
			// style skips the handler's sync with true; the following SyncVisualStyleCtlForeColor
			// call applies the initial fore color with false instead.
			m_cbxGenTabStyleActive.SelectedIndexChanged += new EventHandler(OnSelectedIndexChanged_cbxGenTabStyleActive);
			m_cbxGenTabStyleActive.Enter  += new EventHandler(OnEnter_ForFontColor);
			m_cbxGenTabStyleActive.Leave  += new EventHandler(OnLeave_cbxGenTabStyleActive);
			SetTableControlValues(m_cbxGenTabStyleActive,true);
			PrefStyleUtil.SyncVisualStyleCtlForeColor(m_cbxGenTabStyleActive,false);
			
			m_cbxGenTabStyleInactive.DropDownStyle = ComboBoxStyle.DropDownList;
			m_cbxGenTabStyleInactive.DropDownWidth = 160;
			PrefStyleUtil.FillEffectsList(m_cbxGenTabStyleInactive, StnInactiveVisualStyle);
			PrefStyleUtil.SetCbxVisualStyle(m_cbxGenTabStyleInactive, BaseInactiveVisualStyle);
			m_cbxGenTabStyleInactive.SelectedIndexChanged += new EventHandler(OnSelectedIndexChanged_cbxGenTabStyleInactive);
			m_cbxGenTabStyleInactive.Enter  += new EventHandler(OnEnter_ForFontColor);
			m_cbxGenTabStyleInactive.Leave  += new EventHandler(OnLeave_cbxGenTabStyleInactive);
			SetTableControlValues(m_cbxGenTabStyleInactive,false);
			PrefStyleUtil.SyncVisualStyleCtlForeColor(m_cbxGenTabStyleInactive,false);
			
			// Minimum is lowered to -1 so that the sentinel is a legal Value; with the default
			// minimum of 0, assigning -1 would throw ArgumentOutOfRangeException. Spinning down to
			// -1 is how the user asks for the standard value.
			m_nudGenTabStylePercActive.Minimum = new decimal(-1);
			SetTableControlValues(m_nudGenTabStylePercActive,true);
			// ValueChanged is attached before the initial Value is set so that the handler
			// substitutes the standard value for -1 and updates the preview. Handling is off, so
			// the field keeps the base value seeded in AddControls; with a base of -1 and an
			// effective value of 40, the box shows 40 and the field stays -1.
			m_nudGenTabStylePercActive.ValueChanged += new EventHandler(OnValueChanged_nudGenTabStylePercActive);
			m_nudGenTabStylePercActive.Enter  += new EventHandler(OnEnter_ForFontColor);
			m_nudGenTabStylePercActive.Leave  += new EventHandler(OnLeave_nudGenTabStylePercActive);
			m_percChangeWithEventHandling = false;
			m_nudGenTabStylePercActive.Value =  (decimal) ActiveVisualStylePerc;
			m_percChangeWithEventHandling = true;
			
			m_nudGenTabStylePercInactive.Minimum = new decimal(-1);
			SetTableControlValues(m_nudGenTabStylePercInactive,false);
			m_nudGenTabStylePercInactive.ValueChanged += new EventHandler(OnValueChanged_nudGenTabStylePercInactive);
			m_nudGenTabStylePercInactive.Enter  += new EventHandler(OnEnter_ForFontColor);
			m_nudGenTabStylePercInactive.Leave  += new EventHandler(OnLeave_nudGenTabStylePercInactive);
			m_percChangeWithEventHandling = false;
			m_nudGenTabStylePercInactive.Value =  (decimal) InactiveVisualStylePerc;
			m_percChangeWithEventHandling = true;

			// The active preview sits in column 1 with a 2-pixel right margin and the inactive one
			// in column 2 with a 2-pixel left margin, matching SetTableControlValues.
			SetTableControlValues(m_vsPreviewActive,true);
			m_vsPreviewActive.Margin = new Padding (0,10,2,2);
			SetStylePreviewControl(m_vsPreviewActive);
			
			SetTableControlValues(m_vsPreviewInactive,false);
			m_vsPreviewInactive.Margin = new Padding (2,10,0,2);
			SetStylePreviewControl(m_vsPreviewInactive);
			
			// Color handlers come last. Each one forwards a single SelectedColor to a single
			// preview.
			m_cctlGenBorderActive.CurrentColorChangedEvent += new EventHandler(OnCurrentColorChanged_cctlGenBorderActive);
			m_cctlGenBorderInactive.CurrentColorChangedEvent += new EventHandler(OnCurrentColorChanged_cctlGenBorderInactive);
			m_cctlGenTabBackActive.CurrentColorChangedEvent += new EventHandler(OnCurrentColorChanged_cctlGenTabBackActive);
			m_cctlGenTabBackInactive.CurrentColorChangedEvent += new EventHandler(OnCurrentColorChanged_cctlGenTabBackInactive);
			m_cctlGenTabForeActive.CurrentColorChangedEvent += new EventHandler(OnCurrentColorChanged_cctlGenTabForeActive);
			m_cctlGenTabForeInactive.CurrentColorChangedEvent += new EventHandler(OnCurrentColorChanged_cctlGenTabForeInactive);
		}
		
		/// <summary>
		/// A fixed 27-pixel-high preview drawn at a 90-degree style angle, rounded on top and with
		/// no bottom border. The icon and image names come from virtual properties that are null in
		/// this class.
		/// </summary>
		private void SetStylePreviewControl(Valrozo.CYREZA.Ctls.Colors.CXVisualStylePreview aStylePreview)
		{
			aStylePreview.Height = 27;
			aStylePreview.VisualStyleAngle = 90.0F;
			aStylePreview.ShowBorderBottom = false;
			aStylePreview.RoundType = Valrozo.CYREZA.Theme.CXStyledBordered.CXRoundedType.Top;
			aStylePreview.RoundIntens = Valrozo.CYREZA.Theme.CXStyledBordered.CXRoundedIntens.Light;
			aStylePreview.IconName = StandardPreviewIconName;
			aStylePreview.ControlImageName = StandardPreviewCtlImageName;
		}
		
		/// <summary>
		/// Lays out one color row: the row label, the active control on the left and the inactive
		/// control on the right.
		/// </summary>
		protected void InitColorSubWinRows (Label aLbl,Valrozo.CYREZA.Ctls.Colors.CXColorControl anActCCtl,Valrozo.CYREZA.Ctls.Colors.CXColorControl anInActCCtl)
		{
			SetTableLabelValues(aLbl);
			SetTableControlValues(anActCCtl,true);
			SetTableControlValues(anInActCCtl,false);
		}
		
		/// <summary>
		/// Labels are 120 by 21 with no margin and vertically centred text.
		/// </summary>
		protected void SetTableLabelValues(Label aLabel)
		{
			aLabel.Margin = new Padding (0);
			aLabel.TextAlign = ContentAlignment.MiddleLeft;
			aLabel.Size = new Size (120,21);
		}
		
		/// <summary>
		/// Active controls (leftPos true) get a 2-pixel right margin and inactive ones a 2-pixel
		/// left margin, leaving a 4-pixel gap between the two columns. With 120-pixel labels and
		/// 115-pixel controls a row spans 120 + 117 + 117 = 354 pixels, and the AutoSize table
		/// grows to that from its initial 250.
		/// </summary>
		protected void SetTableControlValues(Control aControl, bool leftPos)
		{
			if (leftPos)
			{
				aControl.Margin = new Padding(0,2,2,2);
			}
			else
			{
				aControl.Margin = new Padding(2,2,0,2);
			}
			aControl.Size = new Size (115,21);
		}
		
		/// <summary>
		/// Empty hook. It runs during setup and again from OnColorsChanged_Theme whenever the
		/// theme's colors change.
		/// </summary>
		protected virtual void InitStnColors()
		{
			
		}
		
		/// <summary>
		/// Empty hook. It runs during setup and from SyncCtlValuesWithTheme, before the combo boxes
		/// and spin boxes are reloaded.
		/// </summary>
		protected virtual void InitCurrentColors()
		{
			
		}
		
		protected virtual String StandardPreviewIconName
		{
			get
			{
				return null;
			}
		}
		
		protected virtual String StandardPreviewCtlImageName
		{
			get
			{
				return null;
			}
		}
		
		/// <summary>
		/// Reloads every control from the theme. The tracked percentages come from the base style
		/// percentages and CoreControlBoxDimmPerc, while the spin boxes show ActiveVisualStylePerc,
		/// InactiveVisualStylePerc and ControlBoxDimmPerc, so a field and its display can differ.
		/// </summary>
		private void SyncCtlValuesWithTheme()
		{
			m_genTabStyleActivePerc = BaseActiveVisualStylePerc;
			m_genTabStyleInactivePerc = BaseInactiveVisualStylePerc;
			m_hideCtlBoxPerc = WorkingTabControlStyle.CoreControlBoxDimmPerc;
			InitCurrentColors();
			// The combo boxes are set with their handlers attached, so a changed selection updates
			// the preview and runs the fore color sync with true.
			PrefStyleUtil.SetCbxVisualStyle(m_cbxGenTabStyleActive, BaseActiveVisualStyle);
			PrefStyleUtil.SetCbxVisualStyle(m_cbxGenTabStyleInactive, BaseInactiveVisualStyle);
			// Handling is off for all three assignments so that the fields just loaded are kept;
			// if a value is -1, the handlers still swap in the standard value.
			m_percChangeWithEventHandling = false;
			m_nudGenTabStylePercActive.Value =  (decimal) ActiveVisualStylePerc;
			m_nudGenTabStylePercInactive.Value =  (decimal) InactiveVisualStylePerc;
			m_nudHideCtlBoxPerc.Value =  (decimal) WorkingTabControlStyle.ControlBoxDimmPerc;
			m_percChangeWithEventHandling = true;
			// The CheckedChanged handler fires only if the value actually changes, and it only
			// updates the previews.
			m_ckbxShowIcons.Checked = WorkingTabControlStyle.ShowTabImages;
		}
		#endregion
		#region PreferencesPage Implementation

		/// <summary>
		/// The as-cast yields null for any other holder type instead of throwing.
		/// </summary>
		protected override void SetValueHolder(Object aValueHolder)
		{
			m_workingTheme = aValueHolder as Valrozo.CYREZA.Theme.CXUITheme;
		}

		/// <summary>
		/// This method dereferences WorkingTabControlStyle, which returns null in this class, so a
		/// subclass has to override that property.
		/// </summary>
		protected override void AddControls()
		{
			// Handling starts on; the spin-box setups below switch it off only around their
			// initial assignments.
			m_percChangeWithEventHandling = true;
			
			// The tracked percentages are seeded before SetSubWinRows so that the initial Value
			// assignments there, made with handling off, leave these values in place.
			m_genTabStyleActivePerc = BaseActiveVisualStylePerc;
			m_genTabStyleInactivePerc = BaseInactiveVisualStylePerc;
			m_hideCtlBoxPerc = WorkingTabControlStyle.CoreControlBoxDimmPerc;

			m_gbxColors = new GroupBox();
			m_tblGenTabStyle = new TableLayoutPanel();

			m_lblGenTabActive = new Label();
			m_lblGenTabInactive = new Label();
			m_lblGenBorder = new Label();
			m_lblGenTabBackgrd = new Label();
			m_lblGenTabForegrd = new Label();
			m_lblGenTabStyle = new Label();
			m_lblGenTabStyleIntensity = new Label();
			m_lblGenTabPreview = new Label();

			m_cctlGenBorderActive = new Valrozo.CYREZA.Ctls.Colors.CXColorControl();
			m_cctlGenBorderInactive = new Valrozo.CYREZA.Ctls.Colors.CXColorControl();
			m_cctlGenTabBackActive = new Valrozo.CYREZA.Ctls.Colors.CXColorControl();
			m_cctlGenTabForeActive = new Valrozo.CYREZA.Ctls.Colors.CXColorControl();
			m_cbxGenTabStyleActive = new System.Windows.Forms.ComboBox();
			m_nudGenTabStylePercActive = new System.Windows.Forms.NumericUpDown();
			
			m_cctlGenTabBackInactive = new Valrozo.CYREZA.Ctls.Colors.CXColorControl();
			m_cctlGenTabForeInactive = new Valrozo.CYREZA.Ctls.Colors.CXColorControl();
			m_cbxGenTabStyleInactive = new System.Windows.Forms.ComboBox();
			m_nudGenTabStylePercInactive = new System.Windows.Forms.NumericUpDown();

			m_vsPreviewActive = new Valrozo.CYREZA.Ctls.Colors.CXVisualStylePreview();
			m_vsPreviewInactive = new Valrozo.CYREZA.Ctls.Colors.CXVisualStylePreview();
			
			m_lblHideCtlBoxPerc = new Label();
			m_nudHideCtlBoxPerc = new NumericUpDown();
			
			m_ckbxShowIcons = new CheckBox();
			
			// Layout is suspended before SetSubWinRows changes the margins and sizes of the new
			// controls.
			m_tblGenTabStyle.SuspendLayout();
			SuspendLayout();
			
			SetSubWinRows();
			
			m_tblGenTabStyle.AutoSize = true;
			m_tblGenTabStyle.Padding = new Padding (0);
			m_tblGenTabStyle.Margin = new Padding (0);
			// Three columns and seven rows. Row 1 holds the border controls, rows 2 and 3 the tab
			// background and foreground colors, row 4 the style combo boxes, row 5 the percentage
			// boxes and row 6 the previews.
			m_tblGenTabStyle.ColumnCount = 3;
			m_tblGenTabStyle.ColumnStyles.Add(new ColumnStyle());
			m_tblGenTabStyle.ColumnStyles.Add(new ColumnStyle());
			m_tblGenTabStyle.ColumnStyles.Add(new ColumnStyle());
			m_tblGenTabStyle.RowCount = 7;
			m_tblGenTabStyle.RowStyles.Add(new RowStyle());
			m_tblGenTabStyle.RowStyles.Add(new RowStyle());
			m_tblGenTabStyle.RowStyles.Add(new RowStyle());
			m_tblGenTabStyle.RowStyles.Add(new RowStyle());
			m_tblGenTabStyle.RowStyles.Add(new RowStyle());
			m_tblGenTabStyle.RowStyles.Add(new RowStyle());
			m_tblGenTabStyle.RowStyles.Add(new RowStyle());
			
			m_tblGenTabStyle.Controls.Add(m_lblGenTabActive,1,0);
			m_tblGenTabStyle.Controls.Add(m_lblGenTabInactive,2,0);
			m_tblGenTabStyle.Controls.Add(m_lblGenBorder,0,1);
			m_tblGenTabStyle.Controls.Add(m_lblGenTabBackgrd,0,2);
			m_tblGenTabStyle.Controls.Add(m_lblGenTabForegrd,0,3);
			m_tblGenTabStyle.Controls.Add(m_lblGenTabStyle,0,4);
			m_tblGenTabStyle.Controls.Add(m_lblGenTabStyleIntensity,0,5);
			m_tblGenTabStyle.Controls.Add(m_lblGenTabPreview,0,6);
			m_tblGenTabStyle.Controls.Add(m_cctlGenBorderActive,1,1);
			m_tblGenTabStyle.Controls.Add(m_cctlGenBorderInactive,2,1);
			m_tblGenTabStyle.Controls.Add(m_cctlGenTabBackActive,1,2);
			m_tblGenTabStyle.Controls.Add(m_cctlGenTabBackInactive,2,2);
			m_tblGenTabStyle.Controls.Add(m_cctlGenTabForeActive,1,3);
			m_tblGenTabStyle.Controls.Add(m_cctlGenTabForeInactive,2,3);
			m_tblGenTabStyle.Controls.Add(m_cbxGenTabStyleActive,1,4);
			m_tblGenTabStyle.Controls.Add(m_cbxGenTabStyleInactive,2,4);
			m_tblGenTabStyle.Controls.Add(m_nudGenTabStylePercActive,1,5);
			m_tblGenTabStyle.Controls.Add(m_nudGenTabStylePercInactive,2,5);
			m_tblGenTabStyle.Controls.Add(m_vsPreviewActive,1,6);
			m_tblGenTabStyle.Controls.Add(m_vsPreviewInactive,2,6);

			// The table is offset inside the group box by the base spacing values. The group box
			// height is then taken from the table's Bottom, 170 pixels below its top, plus the
			// bottom spacing.
			m_tblGenTabStyle.Location = new System.Drawing.Point(Stn_GrpBxSpacing_Left, Stn_GrpBxSpacing_Top);
			m_tblGenTabStyle.Name = "tableLayoutPanel1";
			m_tblGenTabStyle.Size = new System.Drawing.Size(250, 170);
			m_tblGenTabStyle.TabIndex = 0;
			
			m_lblGenBorder.Text = Valrozo.CYREZA.CXResMan.RM.GetString("dlgPrefViewSubWBorder");
			
			m_gbxColors.ForeColor = ForeColor;
			m_gbxColors.Text = Valrozo.CYREZA.CXResMan.RM.GetString("dlgPrefViewSubWColorsStyles");
			// The width follows the page's client area, and the right anchor keeps the group box
			// stretching with the page.
			m_gbxColors.Size = new Size (ClientRectangle.Width, m_tblGenTabStyle.Bottom + Stn_GrpBxSpacing_Bottom);
			m_gbxColors.Location = new Point (0,0);
			m_gbxColors.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
			m_gbxColors.TabIndex = 0;
			m_gbxColors.Controls.AddRange(new Control[] {m_tblGenTabStyle});
			
			m_lblHideCtlBoxPerc.Size = new Size (240, 15);
			// The label sits 2 pixels lower than the spin box beside it (Bottom + 14 against
			// Bottom + 12), and the box starts 2 pixels to the right of the 240-pixel label.
			m_lblHideCtlBoxPerc.Location = new Point (0, GbxColors.Bottom + 12 + 2);
			m_lblHideCtlBoxPerc.TabIndex = 1;
			
			// Same -1 minimum as the style percentage boxes, so -1 can stand for the standard
			// dimming value.
			m_nudHideCtlBoxPerc.Minimum = new decimal(-1);
			m_nudHideCtlBoxPerc.Size = new Size (50, 21);
			m_nudHideCtlBoxPerc.Location = new Point (m_lblHideCtlBoxPerc.Width + 2, GbxColors.Bottom + 12);
			m_nudHideCtlBoxPerc.Anchor = AnchorStyles.Left | AnchorStyles.Top;
			m_nudHideCtlBoxPerc.TabIndex = 2;
			m_nudHideCtlBoxPerc.ValueChanged += new EventHandler(OnValueChanged_nudHideCtlBoxPerc);
			m_nudHideCtlBoxPerc.Enter  += new EventHandler(OnEnter_ForFontColor);
			m_nudHideCtlBoxPerc.Leave  += new EventHandler(OnLeave_nudHideCtlBoxPerc);
			// Handling is off so that m_hideCtlBoxPerc keeps the value seeded from
			// CoreControlBoxDimmPerc while the box shows ControlBoxDimmPerc.
			m_percChangeWithEventHandling = false;
			m_nudHideCtlBoxPerc.Value =  (decimal) WorkingTabControlStyle.ControlBoxDimmPerc;
			m_percChangeWithEventHandling = true;
			
			m_ckbxShowIcons.Text = Valrozo.CYREZA.CXResMan.RM.GetString("dlgPrefTWinHdrShowImages");
			m_ckbxShowIcons.Size = new Size (Width, 21);
			m_ckbxShowIcons.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
			m_ckbxShowIcons.CheckedChanged += new EventHandler(OnCheckedChanged_ckbxShowIcons);
			// Assigned after the handler is attached, so a true value also switches the icons on
			// in both previews.
			m_ckbxShowIcons.Checked =  WorkingTabControlStyle.ShowTabImages;
		}

		internal override void CheckValues()
		{
			base.CheckValues();
		}

		/// <summary>
		/// This method stores only the dimming percentage and the icon flag, each into both the
		/// working and the active tab control style. It stores the tracked field, so a reset value
		/// goes in as -1 rather than as the standard number the box shows.
		/// </summary>
		internal override void AcceptValues()
		{
			WorkingTabControlStyle.ControlBoxDimmPerc = m_hideCtlBoxPerc;
			ActiveTabControlStyle.ControlBoxDimmPerc = m_hideCtlBoxPerc;
			
			WorkingTabControlStyle.ShowTabImages = m_ckbxShowIcons.Checked;
			ActiveTabControlStyle.ShowTabImages = m_ckbxShowIcons.Checked;
		}

		/// <summary>
		/// Puts every control back to its sentinel: Color.Empty for colors, None for styles and -1
		/// for percentages. Handling is on here, so each tracked field becomes -1 and the handlers
		/// then display the standard value; the checkbox gets the standard icon flag directly.
		/// </summary>
		protected override void SetStandardValues()
		{
			m_cctlGenBorderActive.CurrentColor = Color.Empty;
			m_cctlGenTabBackActive.CurrentColor = Color.Empty;
			m_cctlGenTabForeActive.CurrentColor = Color.Empty;
			m_cctlGenBorderInactive.CurrentColor = Color.Empty;
			m_cctlGenTabBackInactive.CurrentColor = Color.Empty;
			m_cctlGenTabForeInactive.CurrentColor = Color.Empty;
			
			PrefStyleUtil.SetCbxVisualStyle(m_cbxGenTabStyleActive,Valrozo.CYREZA.CXVisualControlStyle.None);
			PrefStyleUtil.SetCbxVisualStyle(m_cbxGenTabStyleInactive,Valrozo.CYREZA.CXVisualControlStyle.None);
			m_nudGenTabStylePercActive.Value =  (decimal) -1;
			m_nudGenTabStylePercInactive.Value =  (decimal) -1;
			m_nudHideCtlBoxPerc.Value =  (decimal) -1;
			
			m_ckbxShowIcons.Checked =  WorkingTabControlStyle.ShowTabImagesStn;
		}
		#endregion
		
		/// <summary>
		/// Public virtual entry that only runs SyncCtlValuesWithTheme.
		/// </summary>
		public virtual void ResetForNewTheme()
		{
			SyncCtlValuesWithTheme();
		}
		
		#region Properties
		
		protected Valrozo.CYREZA.Theme.CXUITheme WorkingTheme
		{
			get
			{
				return m_workingTheme;
			}
		}
		
		/// <summary>
		/// Returns null in this class, yet AcceptValues writes to it, so a subclass must supply a
		/// style object.
		/// </summary>
		protected virtual Valrozo.CYREZA.Theme.CXTabControlStyle ActiveTabControlStyle
		{
			get
			{
				return null;
			}
		}
		
		/// <summary>
		/// Returns null in this class, yet AddControls, SyncCtlValuesWithTheme, AcceptValues,
		/// SetStandardValues and the dimming handler all dereference it.
		/// </summary>
		protected virtual Valrozo.CYREZA.Theme.CXTabControlStyle WorkingTabControlStyle
		{
			get
			{
				return null;
			}
		}
		
		/// <summary>
		/// Pushes the full current state into both previews; OnColorsChanged_Theme uses it after
		/// the theme's colors change.
		/// </summary>
		protected void SyncPreviews()
		{
			SyncPreviewActive();
			SyncPreviewInactive();
		}
		
		/// <summary>
		/// Reads SelectedColor from the color controls, as the single-color handlers also do. A
		/// None selection falls back to the standard active style, so the preview shows that style
		/// whenever the combo box holds None.
		/// </summary>
		protected virtual void SyncPreviewActive()
		{
			m_vsPreviewActive.BorderColor = m_cctlGenBorderActive.SelectedColor;
			m_vsPreviewActive.BackColor = m_cctlGenTabBackActive.SelectedColor;
			m_vsPreviewActive.ForeColor = m_cctlGenTabForeActive.SelectedColor;
			Valrozo.CYREZA.CXVisualControlStyle theStyle = PrefStyleUtil.GetVisualStyleFrom(m_cbxGenTabStyleActive);
			if (theStyle == Valrozo.CYREZA.CXVisualControlStyle.None) theStyle = StnActiveVisualStyle;
			m_vsPreviewActive.VisualStyle = theStyle;
			m_vsPreviewActive.VisualStylePercentage = (int) m_nudGenTabStylePercActive.Value;;
			m_vsPreviewActive.ControlDimmPercentage = (int) m_nudHideCtlBoxPerc.Value;
			m_vsPreviewActive.ShowIcon = m_ckbxShowIcons.Checked;
		}
		
		protected virtual void SyncPreviewInactive()
		{
			m_vsPreviewInactive.BorderColor = m_cctlGenBorderInactive.SelectedColor;
			m_vsPreviewInactive.BackColor = m_cctlGenTabBackInactive.SelectedColor;
			m_vsPreviewInactive.ForeColor = m_cctlGenTabForeInactive.SelectedColor;
			Valrozo.CYREZA.CXVisualControlStyle theStyle = PrefStyleUtil.GetVisualStyleFrom(m_cbxGenTabStyleInactive);
			if (theStyle == Valrozo.CYREZA.CXVisualControlStyle.None) theStyle = StnInactiveVisualStyle;
			m_vsPreviewInactive.VisualStyle = theStyle;
			m_vsPreviewInactive.VisualStylePercentage = (int) m_nudGenTabStylePercInactive.Value;
			m_vsPreviewInactive.ControlDimmPercentage = (int) m_nudHideCtlBoxPerc.Value;
			m_vsPreviewInactive.ShowIcon = m_ckbxShowIcons.Checked;
		}

		/// <summary>
		/// Protected accessors that hand the page's controls to subclasses; they return null until
		/// AddControls has run.
		/// </summary>
		protected GroupBox GbxColors
		{
			get
			{
				return m_gbxColors;
			}
		}

		protected TableLayoutPanel TblGenTabStyle
		{
			get
			{
				return m_tblGenTabStyle;
			}
		}

		protected Label LblGenTabActive
		{
			get
			{
				return m_lblGenTabActive;
			}
		}

		protected Label LblGenTabInactive
		{
			get
			{
				return m_lblGenTabInactive;
			}
		}

		protected Label LblGenTabBackgrd
		{
			get
			{
				return m_lblGenTabBackgrd;
			}
		}

		protected Label LblGenTabForegrd
		{
			get
			{
				return m_lblGenTabForegrd;
			}
		}

		protected Label LblGenTabStyle
		{
			get
			{
				return m_lblGenTabStyle;
			}
		}

		protected Label LblGenTabStyleIntensity
		{
			get
			{
				return m_lblGenTabStyleIntensity;
			}
		}

		protected Label LblGenTabPreview
		{
			get
			{
				return m_lblGenTabPreview;
			}
		}

		protected Valrozo.CYREZA.Ctls.Colors.CXColorControl CctlGenBorderActive
		{
			get
			{
				return m_cctlGenBorderActive;
			}
		}

		protected Valrozo.CYREZA.Ctls.Colors.CXColorControl CctlGenTabBackActive
		{
			get
			{
				return m_cctlGenTabBackActive;
			}
		}

		protected Valrozo.CYREZA.Ctls.Colors.CXColorControl CctlGenTabForeActive
		{
			get
			{
				return m_cctlGenTabForeActive;
			}
		}

		protected ComboBox CbxGenTabStyleActive
		{
			get
			{
				return m_cbxGenTabStyleActive;
			}
		}

		protected NumericUpDown NudGenTabStylePercActive
		{
			get
			{
				return m_nudGenTabStylePercActive;
			}
		}

		protected Valrozo.CYREZA.Ctls.Colors.CXColorControl CctlGenBorderInactive
		{
			get
			{
				return m_cctlGenBorderInactive;
			}
		}

		protected Valrozo.CYREZA.Ctls.Colors.CXColorControl CctlGenTabBackInactive
		{
			get
			{
				return m_cctlGenTabBackInactive;
			}
		}

		protected Valrozo.CYREZA.Ctls.Colors.CXColorControl CctlGenTabForeInactive
		{
			get
			{
				return m_cctlGenTabForeInactive;
			}
		}

		protected ComboBox CbxGenTabStyleInactive
		{
			get
			{
				return m_cbxGenTabStyleInactive;
			}
		}

		protected NumericUpDown NudGenTabStylePercInactive
		{
			get
			{
				return m_nudGenTabStylePercInactive;
			}
		}

		/// <summary>
		/// These expose the tracked percentages, which are -1 when the user asked for the standard
		/// value, not the number shown in the spin boxes.
		/// </summary>
		protected int GenTabStyleActivePerc
		{
			get
			{
				return  m_genTabStyleActivePerc;
			}
		}

		protected int GenTabStyleInactivePerc
		{
			get
			{
				return  m_genTabStyleInactivePerc;
			}
		}
		
		protected Valrozo.CYREZA.Ctls.Colors.CXVisualStylePreview VsPreviewActive
		{
			get
			{
				return m_vsPreviewActive;
			}
		}
		
		protected Valrozo.CYREZA.Ctls.Colors.CXVisualStylePreview VsPreviewInactive
		{
			get
			{
				return m_vsPreviewInactive;
			}
		}
		
		protected Label LblHideCtlBoxPerc
		{
			get
			{
				return m_lblHideCtlBoxPerc;
			}
		}
		
		protected NumericUpDown NudHideCtlBoxPerc
		{
			get
			{
				return m_nudHideCtlBoxPerc;
			}
		}
		
		protected CheckBox CkbxShowIcons
		{
			get
			{
				return m_ckbxShowIcons;
			}
		}
		
		#region Theme Interface Properties
		
		/// <summary>
		/// Base defaults for the theme values. None and -1 are the same sentinels the controls use
		/// for the standard value, so a subclass overrides these to supply real values.
		/// </summary>
		protected virtual Valrozo.CYREZA.CXVisualControlStyle BaseActiveVisualStyle
		{
			get
			{
				return Valrozo.CYREZA.CXVisualControlStyle.None;
			}
		}
		
		protected virtual Valrozo.CYREZA.CXVisualControlStyle StnActiveVisualStyle
		{
			get
			{
				return Valrozo.CYREZA.CXVisualControlStyle.None;
			}
		}
		
		protected virtual Valrozo.CYREZA.CXVisualControlStyle BaseInactiveVisualStyle
		{
			get
			{
				return Valrozo.CYREZA.CXVisualControlStyle.None;
			}
		}
		
		protected virtual Valrozo.CYREZA.CXVisualControlStyle StnInactiveVisualStyle
		{
			get
			{
				return Valrozo.CYREZA.CXVisualControlStyle.None;
			}
		}
		
		protected virtual int ActiveVisualStylePerc
		{
			get
			{
				return -1;
			}
		}
		
		protected virtual int BaseActiveVisualStylePerc
		{
			get
			{
				return -1;
			}
		}
		
		protected virtual int StnActiveVisualStylePerc
		{
			get
			{
				return -1;
			}
		}
		
		protected virtual int InactiveVisualStylePerc
		{
			get
			{
				return -1;
			}
		}
		
		protected virtual int BaseInactiveVisualStylePerc
		{
			get
			{
				return -1;
			}
		}
		
		protected virtual int StnInactiveVisualStylePerc
		{
			get
			{
				return -1;
			}
		}
		
		#endregion
		#endregion

		#region Event Handling
		
		/// <summary>
		/// The group box copies the page's fore color; the null check covers changes that happen
		/// before AddControls has created it.
		/// </summary>
		protected override void OnForeColorChanged(EventArgs e)
		{
			base.OnForeColorChanged(e);
			if (m_gbxColors != null)
			{
				m_gbxColors.ForeColor = ForeColor;
			}
		}
		
		/// <summary>
		/// Shared Enter handler. Color.Empty makes the focused control fall back to its parent's
		/// fore color, undoing any color the PrefStyleUtil sync applied; each Leave handler
		/// reapplies it.
		/// </summary>
		protected void OnEnter_ForFontColor(object sender, EventArgs e)
		{
			Control aCtl = sender as Control;
			if (aCtl != null) aCtl.ForeColor = Color.Empty;
		}
		
		/// <summary>
		/// The hook runs first so that the previews are rebuilt from the refreshed colors.
		/// </summary>
		private void OnColorsChanged_Theme(object sender, EventArgs e)
		{
			InitStnColors();
			SyncPreviews();
		}
		
		/// <summary>
		/// Example with a standard value of 30: the user spins down to -1 with handling on, so the
		/// field becomes -1. Handling then goes off and the box is set to 30, which re-enters this
		/// handler; there the field stays -1, 30 is not -1, and the preview gets 30. Back in the
		/// outer call, handling is restored, the fore color sync sees -1, and the preview is set to
		/// 30 again.
		/// </summary>
		private void OnValueChanged_nudGenTabStylePercActive(object sender, EventArgs e)
		{
			if (m_percChangeWithEventHandling) m_genTabStyleActivePerc = (int) m_nudGenTabStylePercActive.Value;
			
			if (m_nudGenTabStylePercActive.Value == (decimal) -1)
			{
				// The previous flag is saved and restored rather than set to true, so a call made
				// while a caller had handling off leaves it off.
				bool wasHandling = m_percChangeWithEventHandling;
				m_percChangeWithEventHandling = false;
				m_nudGenTabStylePercActive.Value =  (decimal) StnActiveVisualStylePerc;
				m_percChangeWithEventHandling = wasHandling;
			}
			
			// The fore color sync reads the tracked field, not the displayed value.
			PrefStyleUtil.SyncCtlForeColor(m_nudGenTabStylePercActive, m_genTabStyleActivePerc, true);
			m_vsPreviewActive.VisualStylePercentage = (int) m_nudGenTabStylePercActive.Value;
		}
		
		private void OnValueChanged_nudGenTabStylePercInactive(object sender, EventArgs e)
		{
			if (m_percChangeWithEventHandling) m_genTabStyleInactivePerc = (int) m_nudGenTabStylePercInactive.Value;
			
			if (m_nudGenTabStylePercInactive.Value == (decimal) -1)
			{
				bool wasHandling = m_percChangeWithEventHandling;
				m_percChangeWithEventHandling = false;
				m_nudGenTabStylePercInactive.Value =  (decimal) StnInactiveVisualStylePerc;
				m_percChangeWithEventHandling = wasHandling;
			}
			
			PrefStyleUtil.SyncCtlForeColor(m_nudGenTabStylePercInactive, m_genTabStyleInactivePerc, true);
			m_vsPreviewInactive.VisualStylePercentage = (int) m_nudGenTabStylePercInactive.Value;
		}
		
		/// <summary>
		/// On leaving, the same sync runs with false, after OnEnter_ForFontColor cleared the color
		/// on entry.
		/// </summary>
		private void OnLeave_nudGenTabStylePercActive(object sender, EventArgs e)
		{
			PrefStyleUtil.SyncCtlForeColor(m_nudGenTabStylePercActive, m_genTabStyleActivePerc, false);
		}
		
		private void OnLeave_nudGenTabStylePercInactive(object sender, EventArgs e)
		{
			PrefStyleUtil.SyncCtlForeColor(m_nudGenTabStylePercInactive, m_genTabStyleInactivePerc, false);
		}
		
		/// <summary>
		/// The fore color sync runs with true while the selection changes, and Leave repeats it
		/// with false. A None selection previews the standard active style.
		/// </summary>
		private void OnSelectedIndexChanged_cbxGenTabStyleActive(object sender, EventArgs e)
		{
			PrefStyleUtil.SyncVisualStyleCtlForeColor(m_cbxGenTabStyleActive,true);
			Valrozo.CYREZA.CXVisualControlStyle theStyle = PrefStyleUtil.GetVisualStyleFrom(m_cbxGenTabStyleActive);
			if (theStyle == Valrozo.CYREZA.CXVisualControlStyle.None) theStyle = StnActiveVisualStyle;
			m_vsPreviewActive.VisualStyle = theStyle;
		}
		
		private void OnSelectedIndexChanged_cbxGenTabStyleInactive(object sender, EventArgs e)
		{
			PrefStyleUtil.SyncVisualStyleCtlForeColor(m_cbxGenTabStyleInactive,true);
			Valrozo.CYREZA.CXVisualControlStyle theStyle = PrefStyleUtil.GetVisualStyleFrom(m_cbxGenTabStyleInactive);
			if (theStyle == Valrozo.CYREZA.CXVisualControlStyle.None) theStyle = StnInactiveVisualStyle;
			m_vsPreviewInactive.VisualStyle = theStyle;
		}
		
		private void OnLeave_cbxGenTabStyleActive(object sender, EventArgs e)
		{
			PrefStyleUtil.SyncVisualStyleCtlForeColor(m_cbxGenTabStyleActive,false);
		}
		
		private void OnLeave_cbxGenTabStyleInactive(object sender, EventArgs e)
		{
			PrefStyleUtil.SyncVisualStyleCtlForeColor(m_cbxGenTabStyleInactive,false);
		}
		
		/// <summary>
		/// Each color handler updates only the matching property of one preview and never touches
		/// the other side.
		/// </summary>
		private void OnCurrentColorChanged_cctlGenBorderActive(object sender, EventArgs e)
		{
			m_vsPreviewActive.BorderColor = m_cctlGenBorderActive.SelectedColor;
		}
		
		private void OnCurrentColorChanged_cctlGenBorderInactive(object sender, EventArgs e)
		{
			m_vsPreviewInactive.BorderColor = m_cctlGenBorderInactive.SelectedColor;
		}
		
		private void OnCurrentColorChanged_cctlGenTabBackActive(object sender, EventArgs e)
		{
			m_vsPreviewActive.BackColor = m_cctlGenTabBackActive.SelectedColor;
		}
		
		private void OnCurrentColorChanged_cctlGenTabBackInactive(object sender, EventArgs e)
		{
			m_vsPreviewInactive.BackColor = m_cctlGenTabBackInactive.SelectedColor;
		}
		
		private void OnCurrentColorChanged_cctlGenTabForeActive(object sender, EventArgs e)
		{
			m_vsPreviewActive.ForeColor = m_cctlGenTabForeActive.SelectedColor;
		}
		
		private void OnCurrentColorChanged_cctlGenTabForeInactive(object sender, EventArgs e)
		{
			m_vsPreviewInactive.ForeColor = m_cctlGenTabForeInactive.SelectedColor;
		}
		
		/// <summary>
		/// Same -1 substitution as the style percentages, with ControlBoxDimmPercStn as the
		/// standard value, but this single spin box drives the dimming in both previews.
		/// </summary>
		private void OnValueChanged_nudHideCtlBoxPerc(object sender, EventArgs e)
		{
			if (m_percChangeWithEventHandling) m_hideCtlBoxPerc = (int) m_nudHideCtlBoxPerc.Value;
			
			if (m_nudHideCtlBoxPerc.Value == (decimal) -1)
			{
				m_percChangeWithEventHandling = false;
				m_nudHideCtlBoxPerc.Value =  (decimal) WorkingTabControlStyle.ControlBoxDimmPercStn;
				m_percChangeWithEventHandling = true;
			}
			
			PrefStyleUtil.SyncCtlForeColor(m_nudHideCtlBoxPerc, m_hideCtlBoxPerc, true);
			m_vsPreviewActive.ControlDimmPercentage = (int) m_nudHideCtlBoxPerc.Value;
			m_vsPreviewInactive.ControlDimmPercentage = (int) m_nudHideCtlBoxPerc.Value;
		}
		
		private void OnLeave_nudHideCtlBoxPerc(object sender, EventArgs e)
		{
			PrefStyleUtil.SyncCtlForeColor(m_nudHideCtlBoxPerc, m_hideCtlBoxPerc, false);
		}
		
		/// <summary>
		/// Icons are shown or hidden in both previews together; the stored flag changes only in
		/// AcceptValues.
		/// </summary>
		private void OnCheckedChanged_ckbxShowIcons(object sender, EventArgs e)
		{
			m_vsPreviewActive.ShowIcon = m_ckbxShowIcons.Checked;
			m_vsPreviewInactive.ShowIcon = m_ckbxShowIcons.Checked;
		}
		#endregion
	}
}
