/*
 * Builds a preferences page for the styling of three toolbars (main, sub window and editor). It
 * covers whether each toolbar's items are grouped, the rounding intensity of those groups, and
 * padding values; the VerticalHPad and VerticalVPad spinners exist only for the main toolbar. The
 * theme passed in as value holder fills the controls through SyncCtlValuesWithTheme, both when
 * AddControls builds the page and when ResetForNewTheme is called. AcceptValues writes the edited
 * values into that theme and into the static CXUITheme.ToolStrips. Each padding spinner is paired
 * with an int field holding its core value, where -1 selects the standard value and the spinner
 * shows the standard number in a dimmed color. The ValueChanged handler keeps each field and its
 * spinner in step, and m_padChangeWithEventHandling tells it when a value set by code must not
 * overwrite the field.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Valrozo.CYREZA;
using static Valrozo.CYREZA.CXResMan;
using Valrozo.CYREZA.Theme;

namespace Valrozo.Dialog.Preferences {
	/// <summary>
	/// Shows two group boxes, each holding a four-column table whose column 0 carries row captions
	/// and whose columns 1 to 3 belong to the main, sub window and editor toolbars.
	/// </summary>
	public class PrefPageToolbarStyles : PreferencesPage, IThemeDepPrefPage {

//	=============================================================================
//		Attributes (Working Values)
//	-----------------------------------------------------------------------------

		private CXUITheme m_workingTheme;

//	=============================================================================
//		Controls
//	-----------------------------------------------------------------------------

		// A.  Buttons

		private System.Windows.Forms.GroupBox			m_gbxButtons;
		/// <summary>
		/// Three rows: column captions, the grouping check boxes, then the rounding combos.
		/// </summary>
		private System.Windows.Forms.TableLayoutPanel	m_tblGrouping;

		private System.Windows.Forms.Label			m_lblGrpWinMain;
		private System.Windows.Forms.Label			m_lblGrpWinSub;
		private System.Windows.Forms.Label			m_lblGrpWinEditor;

		private System.Windows.Forms.Label			m_lblGrpDoGroup;
		private System.Windows.Forms.Label			m_lblGrpGroupRnd;

		/// <summary>
		/// One per toolbar, loaded from and written back to BuildItemGroups.
		/// </summary>
		private System.Windows.Forms.CheckBox		m_ckbxDoGrpWinMain;
		private System.Windows.Forms.CheckBox		m_ckbxDoGrpWinSub;
		private System.Windows.Forms.CheckBox		m_ckbxDoGrpWinEditor;

		/// <summary>
		/// One per toolbar, loaded and read back through PrefStyleUtil with the RoundedIntens
		/// values.
		/// </summary>
		private System.Windows.Forms.ComboBox		m_cbxGrpRndWinMain;
		private System.Windows.Forms.ComboBox		m_cbxGrpRndWinSub;
		private System.Windows.Forms.ComboBox		m_cbxGrpRndWinEditor;

		// B. Padding

		private System.Windows.Forms.GroupBox			m_gbxPadding;
		/// <summary>
		/// Six rows: column captions, a HorizontalHPad row and a HorizontalVPad row for all three
		/// toolbars, a caption spanning all columns, then a VerticalHPad row and a VerticalVPad row
		/// for the main toolbar only.
		/// </summary>
		private System.Windows.Forms.TableLayoutPanel	m_tblPadding;

		private System.Windows.Forms.Label		m_lblPadWinMain;
		private System.Windows.Forms.Label		m_lblPadWinSub;
		private System.Windows.Forms.Label		m_lblPadWinEditor;

		private System.Windows.Forms.Label		m_lblPadHAlignHor;
		/// <summary>
		/// Show HorizontalHPad of each toolbar; their core values come from CoreHorizontalHPad.
		/// </summary>
		private System.Windows.Forms.NumericUpDown		m_nudPadHAlignHorMain;
		private System.Windows.Forms.NumericUpDown		m_nudPadHAlignHorSub;
		private System.Windows.Forms.NumericUpDown		m_nudPadHAlignHorEditor;

		private System.Windows.Forms.Label		m_lblPadHAlignVer;
		/// <summary>
		/// Show HorizontalVPad of each toolbar; their core values come from CoreHorizontalVPad.
		/// </summary>
		private System.Windows.Forms.NumericUpDown		m_nudPadHAlignVerMain;
		private System.Windows.Forms.NumericUpDown		m_nudPadHAlignVerSub;
		private System.Windows.Forms.NumericUpDown		m_nudPadHAlignVerEditor;

		private System.Windows.Forms.Label		m_lblPadVAlignTxt;
		private System.Windows.Forms.Label		m_lblPadVAlignHor;
		/// <summary>
		/// Only the main toolbar gets VerticalHPad and VerticalVPad spinners, so this row and the
		/// next hold one editor each.
		/// </summary>
		private System.Windows.Forms.NumericUpDown		m_nudPadVAlignHorMain;

		private System.Windows.Forms.Label		m_lblPadVAlignVer;
		private System.Windows.Forms.NumericUpDown		m_nudPadVAlignVerMain;

		/// <summary>
		/// Core padding values, one per spinner, matched to it by the spinner's Name in the
		/// switches below. -1 stands for the standard value, and it is these fields, not the
		/// displayed numbers, that AcceptValues writes.
		/// </summary>
		private int		m_padValHAlignHorMain;
		private int		m_padValHAlignHorSub;
		private int		m_padValHAlignHorEditor;
		private int		m_padValHAlignVerMain;
		private int		m_padValHAlignVerSub;
		private int		m_padValHAlignVerEditor;
		private int		m_padValVAlignHorMain;
		private int		m_padValVAlignVerMain;

		/// <summary>
		/// When false, the ValueChanged handler leaves the core fields alone, so a value set by
		/// code changes only the display. The handler sets it back to true after it replaces a -1.
		/// </summary>
		private bool	m_padChangeWithEventHandling;

	// =============================================================================

		private System.ComponentModel.Container components = null;

		//	=============================================================================
		//      Construction/Destruction
		//	-----------------------------------------------------------------------------

		public PrefPageToolbarStyles( object aValueHolder ) : base( true, true, aValueHolder ) {
			// Creates the container that Dispose releases.
			InitializeComponent();

			L_Init();
		}

		/// <summary>
		/// Releases only the component container; the spinner event handlers are removed separately
		/// in L_Dispose.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if ( disposing ) {
				if (components != null) {
					components.Dispose();
				}
			}

			base.Dispose( disposing );
		}

		/// <summary>
		/// Guarded by L_Disposed, so a repeated call does nothing; unhooks the spinner handlers
		/// before handing on to the base class.
		/// </summary>
		public override void L_Dispose() {
			if ( L_Disposed == false ) {

				// All eight spinners are created together in AddControls, so testing the first one
				// tells whether the controls exist at all.
				if ( m_nudPadHAlignHorMain != null ) {
					DisposePadNumUpDown( m_nudPadHAlignHorMain );
					DisposePadNumUpDown( m_nudPadHAlignHorSub );
					DisposePadNumUpDown( m_nudPadHAlignHorEditor );
					DisposePadNumUpDown( m_nudPadHAlignVerMain );
					DisposePadNumUpDown( m_nudPadHAlignVerSub );
					DisposePadNumUpDown( m_nudPadHAlignVerEditor );
					DisposePadNumUpDown( m_nudPadVAlignHorMain );
					DisposePadNumUpDown( m_nudPadVAlignVerMain );
				}

				m_workingTheme = null;

				base.L_Dispose();
			}
		}

		/// <summary>
		/// Undoes exactly the three subscriptions made in InitPadNumUpDown.
		/// </summary>
		private void DisposePadNumUpDown( NumericUpDown aNumUpDown ) {
			aNumUpDown.ValueChanged -= L_HandleEvent_OnValueChanged_nudPad;
			aNumUpDown.Enter -= L_HandleEvent_OnEnter_nudPad;
			aNumUpDown.Leave -= L_HandleEvent_OnLeave_nudPad;
		}

		//	=============================================================================
		//      Initialization
		//	-----------------------------------------------------------------------------

		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
		}

		private void L_Init() {

		}

		/// <summary>
		/// Gives the three column headers tab indexes 0 to 2 within their table, which is why the
		/// row captions and editors of each table start at 3.
		/// </summary>
		private void InitColLabels(
			Label	aWinMainLbl,
			Label	aWinSubLbl,
			Label	aWinEditorLbl)
		{
			aWinMainLbl.AutoSize = true;
			aWinMainLbl.Anchor = AnchorStyles.Top;
			aWinMainLbl.Text = RM.GetString( "dlgPrefTBStylesWinMain" );
			aWinMainLbl.TabIndex = 0;

			aWinSubLbl.AutoSize = true;
			aWinSubLbl.Anchor = AnchorStyles.Top;
			aWinSubLbl.Text = RM.GetString( "dlgPrefTBStylesWinSub" );
			aWinSubLbl.TabIndex = 1;

			aWinEditorLbl.AutoSize = true;
			aWinEditorLbl.Anchor = AnchorStyles.Top;
			aWinEditorLbl.Text = RM.GetString( "dlgPrefTBStylesWinEditor" );
			aWinEditorLbl.TabIndex = 2;
		}

		/// <summary>
		/// Row caption for column 0: a fixed 100 by 21 size, docked left, with text centred
		/// vertically so it lines up with the 21-pixel-high editors beside it.
		/// </summary>
		private void InitLeftColLabel( Label aLabel, string aStrRes, int aTabIndex ) {
			aLabel.Size = new Size( 100, 21 );
			aLabel.Margin = new Padding( 0, 2, 2, 2 );
			aLabel.TextAlign = ContentAlignment.MiddleLeft;
			aLabel.Dock = DockStyle.Left;
			aLabel.Text = RM.GetString( aStrRes );
			aLabel.TabIndex = aTabIndex;
		}

		/// <summary>
		/// Relies on m_workingTheme already being set, as InitGrpRndCombo does.
		/// </summary>
		private void InitDoGrpChkBox( CheckBox aCheckBox, int aTabIndex ) {
			aCheckBox.Size = new Size( 21, 21 );
			aCheckBox.Anchor = AnchorStyles.None;
			aCheckBox.TabIndex = aTabIndex;

			m_workingTheme.InstStyledElements.SetWinStyle( aCheckBox );
		}

		/// <summary>
		/// A drop-down list, so only the entries added by PrefStyleUtil.FillRoundIntensCombo can be
		/// chosen; SetCbxRoundIntens and GetRoundIntens are applied to the combo after this fill.
		/// </summary>
		private void InitGrpRndCombo( ComboBox aComboBox, int aTabIndex ) {
			m_workingTheme.InstStyledElements.SetWinStyle( aComboBox );

			aComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			aComboBox.Size = new System.Drawing.Size( 78, 21 );
			aComboBox.TabIndex = aTabIndex;
			PrefStyleUtil.FillRoundIntensCombo( aComboBox );
		}

		/// <summary>
		/// Every padding spinner is set up here. The Name set here is the key that SyncPadForeColor
		/// and both switches in the ValueChanged handler use, so it must match their case labels
		/// exactly.
		/// </summary>
		private void InitPadNumUpDown( NumericUpDown aNumUpDown, string aName, int aTabIndex ) {
			aNumUpDown.Size = new Size( 78, 21 );
			// Minimum is lowered to -1 before any value is assigned, since -1 is the value that
			// selects the standard padding; NumericUpDown throws on a Value outside -1 to 10.
			aNumUpDown.Minimum = -1;
			aNumUpDown.Maximum = 10;
			aNumUpDown.Anchor = AnchorStyles.None;
			aNumUpDown.TabIndex = aTabIndex;
			aNumUpDown.Name = aName;
			// Hooked here and unhooked in DisposePadNumUpDown; once hooked, the handler also fires
			// for values set by code.
			aNumUpDown.ValueChanged += L_HandleEvent_OnValueChanged_nudPad;
			aNumUpDown.Enter += L_HandleEvent_OnEnter_nudPad;
			aNumUpDown.Leave += L_HandleEvent_OnLeave_nudPad;
		}

		/// <summary>
		/// Loads every control from m_workingTheme, so the controls must already exist. The core
		/// pad fields come from the Core* properties, the spinners from the plain pad properties.
		/// </summary>
		private void SyncCtlValuesWithTheme() {
			m_ckbxDoGrpWinMain.Checked = m_workingTheme.InstToolStrips.MainToolbar.BuildItemGroups;
			m_ckbxDoGrpWinSub.Checked = m_workingTheme.InstToolStrips.SubWinToolbar.BuildItemGroups;
			m_ckbxDoGrpWinEditor.Checked = m_workingTheme.InstToolStrips.EditorToolbar.BuildItemGroups;

			PrefStyleUtil.SetCbxRoundIntens( m_cbxGrpRndWinMain, m_workingTheme.InstToolStrips.MainToolbar.RoundedIntens );
			PrefStyleUtil.SetCbxRoundIntens( m_cbxGrpRndWinSub, m_workingTheme.InstToolStrips.SubWinToolbar.RoundedIntens );
			PrefStyleUtil.SetCbxRoundIntens( m_cbxGrpRndWinEditor, m_workingTheme.InstToolStrips.EditorToolbar.RoundedIntens );

			// The core fields are filled before the spinners so that the dimming decided below
			// reads the theme's values.
			m_padValHAlignHorMain = m_workingTheme.InstToolStrips.MainToolbar.CoreHorizontalHPad;
			m_padValHAlignHorSub = m_workingTheme.InstToolStrips.SubWinToolbar.CoreHorizontalHPad;
			m_padValHAlignHorEditor = m_workingTheme.InstToolStrips.EditorToolbar.CoreHorizontalHPad;

			m_padValHAlignVerMain = m_workingTheme.InstToolStrips.MainToolbar.CoreHorizontalVPad;
			m_padValHAlignVerSub = m_workingTheme.InstToolStrips.SubWinToolbar.CoreHorizontalVPad;
			m_padValHAlignVerEditor = m_workingTheme.InstToolStrips.EditorToolbar.CoreHorizontalVPad;

			m_padValVAlignHorMain = m_workingTheme.InstToolStrips.MainToolbar.CoreVerticalHPad;
			m_padValVAlignVerMain = m_workingTheme.InstToolStrips.MainToolbar.CoreVerticalVPad;

			// The flag is cleared before each assignment, not once, because a handler run that
			// meets -1 sets it back to true; without the reset the next assignment would overwrite
			// its core field with the displayed number. An assignment equal to the current value
			// raises no ValueChanged.
			m_padChangeWithEventHandling = false;
			m_nudPadHAlignHorMain.Value = m_workingTheme.InstToolStrips.MainToolbar.HorizontalHPad;

			m_padChangeWithEventHandling = false;
			m_nudPadHAlignHorSub.Value = m_workingTheme.InstToolStrips.SubWinToolbar.HorizontalHPad;

			m_padChangeWithEventHandling = false;
			m_nudPadHAlignHorEditor.Value = m_workingTheme.InstToolStrips.EditorToolbar.HorizontalHPad;

			m_padChangeWithEventHandling = false;
			m_nudPadHAlignVerMain.Value = m_workingTheme.InstToolStrips.MainToolbar.HorizontalVPad;

			m_padChangeWithEventHandling = false;
			m_nudPadHAlignVerSub.Value = m_workingTheme.InstToolStrips.SubWinToolbar.HorizontalVPad;

			m_padChangeWithEventHandling = false;
			m_nudPadHAlignVerEditor.Value = m_workingTheme.InstToolStrips.EditorToolbar.HorizontalVPad;

			m_padChangeWithEventHandling = false;
			m_nudPadVAlignHorMain.Value = m_workingTheme.InstToolStrips.MainToolbar.VerticalHPad;

			m_padChangeWithEventHandling = false;
			m_nudPadVAlignVerMain.Value = m_workingTheme.InstToolStrips.MainToolbar.VerticalVPad;

			// Turned back on so that later user edits update the core fields.
			m_padChangeWithEventHandling = true;

			// Called without the focus check, so every spinner whose core value is -1 is dimmed,
			// focused or not.
			SyncPadForeColor( m_nudPadHAlignHorMain, false );
			SyncPadForeColor( m_nudPadHAlignHorSub, false );
			SyncPadForeColor( m_nudPadHAlignHorEditor, false );
			SyncPadForeColor( m_nudPadHAlignVerMain, false );
			SyncPadForeColor( m_nudPadHAlignVerSub, false );
			SyncPadForeColor( m_nudPadHAlignVerEditor, false );
			SyncPadForeColor( m_nudPadVAlignHorMain, false );
			SyncPadForeColor( m_nudPadVAlignVerMain, false );
		}

		//	=============================================================================
		//		Override
		//	-----------------------------------------------------------------------------

		protected override void SetValueHolder( object aValueHolder ) {
			// Null if the holder is not a CXUITheme; the rest of the page dereferences the field
			// without checking, so the holder has to be a CXUITheme, and the field must be set
			// before AddControls runs.
			m_workingTheme = aValueHolder as CXUITheme;
		}

		/// <summary>
		/// Builds both group boxes with layout suspended, fills them from the theme, and only then
		/// resumes layout, outer containers last.
		/// </summary>
		protected override void AddControls() {
			//	=============================================================================
			//      Init
			//	-----------------------------------------------------------------------------

			m_padChangeWithEventHandling = true;

			// The flag was set true just above, so user edits after construction reach the core
			// fields; the spinner handlers are attached below, before SyncCtlValuesWithTheme runs.
			m_gbxButtons = new System.Windows.Forms.GroupBox();

			m_tblGrouping = new System.Windows.Forms.TableLayoutPanel();

			m_lblGrpWinMain = new System.Windows.Forms.Label();
			m_lblGrpWinSub = new System.Windows.Forms.Label();
			m_lblGrpWinEditor = new System.Windows.Forms.Label();

			m_lblGrpDoGroup = new System.Windows.Forms.Label();
			m_lblGrpGroupRnd = new System.Windows.Forms.Label();

			m_ckbxDoGrpWinMain = new System.Windows.Forms.CheckBox();
			m_ckbxDoGrpWinSub = new System.Windows.Forms.CheckBox();
			m_ckbxDoGrpWinEditor = new System.Windows.Forms.CheckBox();

			m_cbxGrpRndWinMain = new System.Windows.Forms.ComboBox();
			m_cbxGrpRndWinSub = new System.Windows.Forms.ComboBox();
			m_cbxGrpRndWinEditor = new System.Windows.Forms.ComboBox();

			m_gbxPadding = new System.Windows.Forms.GroupBox();

			m_tblPadding = new System.Windows.Forms.TableLayoutPanel();

			m_lblPadWinMain = new System.Windows.Forms.Label();
			m_lblPadWinSub = new System.Windows.Forms.Label();
			m_lblPadWinEditor = new System.Windows.Forms.Label();

			m_lblPadHAlignHor = new System.Windows.Forms.Label();
			m_nudPadHAlignHorMain = new System.Windows.Forms.NumericUpDown();
			m_nudPadHAlignHorSub = new System.Windows.Forms.NumericUpDown();
			m_nudPadHAlignHorEditor = new System.Windows.Forms.NumericUpDown();

			m_lblPadHAlignVer = new System.Windows.Forms.Label();
			m_nudPadHAlignVerMain = new System.Windows.Forms.NumericUpDown();
			m_nudPadHAlignVerSub = new System.Windows.Forms.NumericUpDown();
			m_nudPadHAlignVerEditor = new System.Windows.Forms.NumericUpDown();

			m_lblPadVAlignTxt = new System.Windows.Forms.Label();
			m_lblPadVAlignHor = new System.Windows.Forms.Label();
			m_nudPadVAlignHorMain = new System.Windows.Forms.NumericUpDown();

			m_lblPadVAlignVer = new System.Windows.Forms.Label();
			m_nudPadVAlignVerMain = new System.Windows.Forms.NumericUpDown();

			// Suspended on each container so the many property changes and Controls.Add calls
			// below don't relayout one by one.
			m_tblGrouping.SuspendLayout();
			m_gbxButtons.SuspendLayout();
			m_tblPadding.SuspendLayout();
			m_gbxPadding.SuspendLayout();
			this.SuspendLayout();

			//	=============================================================================
			//      Buttons
			//	-----------------------------------------------------------------------------

			InitColLabels(
				m_lblGrpWinMain,
				m_lblGrpWinSub,
				m_lblGrpWinEditor );

			// Tab indexes go on row by row after the header labels: 3 for the caption, 4 to 6 for
			// the check boxes, 7 for the next caption, and so on.
			InitLeftColLabel( m_lblGrpDoGroup, "dlgPrefTBStylesGrpLbl", 3 );
			InitDoGrpChkBox( m_ckbxDoGrpWinMain, 4 );
			InitDoGrpChkBox( m_ckbxDoGrpWinSub, 5 );
			InitDoGrpChkBox( m_ckbxDoGrpWinEditor, 6 );

			InitLeftColLabel( m_lblGrpGroupRnd, "dlgPrefTBStylesRndInt", 7 );
			InitGrpRndCombo( m_cbxGrpRndWinMain, 8 );
			InitGrpRndCombo( m_cbxGrpRndWinSub, 9 );
			InitGrpRndCombo( m_cbxGrpRndWinEditor, 10 );

			// "layout"
			m_tblGrouping.AutoSize = true;
			m_tblGrouping.Padding = new Padding( 0, 0, 0, 0 );
			m_tblGrouping.Margin = new Padding( 0, 0, 0, 0 );
			m_tblGrouping.ColumnCount = 4;
			m_tblGrouping.ColumnStyles.Add( new ColumnStyle() );
			m_tblGrouping.ColumnStyles.Add( new ColumnStyle() );
			m_tblGrouping.ColumnStyles.Add( new ColumnStyle() );
			m_tblGrouping.ColumnStyles.Add( new ColumnStyle() );
			m_tblGrouping.RowCount = 3;
			m_tblGrouping.RowStyles.Add( new RowStyle() );
			m_tblGrouping.RowStyles.Add( new RowStyle() );
			m_tblGrouping.RowStyles.Add( new RowStyle() );
			m_tblGrouping.Controls.Add( m_lblGrpWinMain, 1, 0 );
			m_tblGrouping.Controls.Add( m_lblGrpWinSub, 2, 0 );
			m_tblGrouping.Controls.Add( m_lblGrpWinEditor, 3, 0 );

			m_tblGrouping.Controls.Add( m_lblGrpDoGroup, 0, 1 );
			m_tblGrouping.Controls.Add( m_ckbxDoGrpWinMain, 1, 1 );
			m_tblGrouping.Controls.Add( m_ckbxDoGrpWinSub, 2, 1 );
			m_tblGrouping.Controls.Add( m_ckbxDoGrpWinEditor, 3, 1 );

			m_tblGrouping.Controls.Add( m_lblGrpGroupRnd, 0, 2 );
			m_tblGrouping.Controls.Add( m_cbxGrpRndWinMain, 1, 2 );
			m_tblGrouping.Controls.Add( m_cbxGrpRndWinSub, 2, 2 );
			m_tblGrouping.Controls.Add( m_cbxGrpRndWinEditor, 3, 2 );

			// Placed at the standard group box inset; the box height below is derived from this
			// position.
			m_tblGrouping.Location = new System.Drawing.Point(
				PreferencesPage.Stn_GrpBxSpacing_Left,
				PreferencesPage.Stn_GrpBxSpacing_Top );
			m_tblGrouping.Name = "tableGrp";
			m_tblGrouping.Size = new System.Drawing.Size( 200, 70 );
			m_tblGrouping.TabIndex = 0;

			// "group box"
			m_gbxButtons.ForeColor = this.ForeColor;
			m_gbxButtons.Text = RM.GetString( "dlgPrefTBStylesBtns" );
			// Full page width. The height is the table's Bottom plus the bottom spacing, and
			// Bottom at this point comes from the Location and the 200 by 70 Size set above. For
			// example, a top spacing of 20 and a bottom spacing of 10 would give 20 + 70 + 10 =
			// 100.
			m_gbxButtons.Size = new Size( this.ClientRectangle.Width, m_tblGrouping.Bottom + PreferencesPage.Stn_GrpBxSpacing_Bottom );
			m_gbxButtons.Location = new Point( 0, 0 );
			// Anchored left, top and right so the box widens with the page.
			m_gbxButtons.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
			m_gbxButtons.TabIndex = 0;
			m_gbxButtons.Controls.AddRange( new System.Windows.Forms.Control[] { m_tblGrouping } );

			//	=============================================================================
			//      Padding
			//	-----------------------------------------------------------------------------

			InitColLabels(
				m_lblPadWinMain,
				m_lblPadWinSub,
				m_lblPadWinEditor );

			InitLeftColLabel( m_lblPadHAlignHor, "dlgPrefTBStylesPadHor", 3 );
			InitPadNumUpDown( m_nudPadHAlignHorMain, "padHAlignHorMain", 4 );
			InitPadNumUpDown( m_nudPadHAlignHorSub, "padHAlignHorSub", 5 );
			InitPadNumUpDown( m_nudPadHAlignHorEditor, "padHAlignHorEditor", 6 );

			InitLeftColLabel( m_lblPadHAlignVer, "dlgPrefTBStylesPadVer", 7 );
			InitPadNumUpDown( m_nudPadHAlignVerMain, "padHAlignVerMain", 8 );
			InitPadNumUpDown( m_nudPadHAlignVerSub, "padHAlignVerSub", 9 );
			InitPadNumUpDown( m_nudPadHAlignVerEditor, "padHAlignVerEditor", 10 );

			// This caption, at tab index 11, gets a row of its own spanning all four columns; the
			// two rows after it carry only a main-toolbar spinner.
			InitLeftColLabel( m_lblPadVAlignTxt, "dlgPrefTBStylesPadAtVer", 11 );
			InitLeftColLabel( m_lblPadVAlignHor, "dlgPrefTBStylesPadHor", 12 );
			InitPadNumUpDown( m_nudPadVAlignHorMain, "padVAlignHorMain", 13 );

			InitLeftColLabel( m_lblPadVAlignVer, "dlgPrefTBStylesPadVer", 14 );
			InitPadNumUpDown( m_nudPadVAlignVerMain, "padVAlignVerMain", 15 );

			// "layout"
			m_tblPadding.AutoSize = true;
			m_tblPadding.Padding = new Padding( 0, 0, 0, 0 );
			m_tblPadding.Margin = new Padding( 0, 0, 0, 0 );
			m_tblPadding.ColumnCount = 4;
			m_tblPadding.ColumnStyles.Add( new ColumnStyle() );
			m_tblPadding.ColumnStyles.Add( new ColumnStyle() );
			m_tblPadding.ColumnStyles.Add( new ColumnStyle() );
			m_tblPadding.ColumnStyles.Add( new ColumnStyle() );
			m_tblPadding.RowCount = 6;
			m_tblPadding.RowStyles.Add( new RowStyle() );
			m_tblPadding.RowStyles.Add( new RowStyle() );
			m_tblPadding.RowStyles.Add( new RowStyle() );
			m_tblPadding.RowStyles.Add( new RowStyle() );
			m_tblPadding.RowStyles.Add( new RowStyle() );
			m_tblPadding.RowStyles.Add( new RowStyle() );
			m_tblPadding.Controls.Add( m_lblPadWinMain, 1, 0 );
			m_tblPadding.Controls.Add( m_lblPadWinSub, 2, 0 );
			m_tblPadding.Controls.Add( m_lblPadWinEditor, 3, 0 );

			m_tblPadding.Controls.Add( m_lblPadHAlignHor, 0, 1 );
			m_tblPadding.Controls.Add( m_nudPadHAlignHorMain, 1, 1 );
			m_tblPadding.Controls.Add( m_nudPadHAlignHorSub, 2, 1 );
			m_tblPadding.Controls.Add( m_nudPadHAlignHorEditor, 3, 1 );

			m_tblPadding.Controls.Add( m_lblPadHAlignVer, 0, 2 );
			m_tblPadding.Controls.Add( m_nudPadHAlignVerMain, 1, 2 );
			m_tblPadding.Controls.Add( m_nudPadHAlignVerSub, 2, 2 );
			m_tblPadding.Controls.Add( m_nudPadHAlignVerEditor, 3, 2 );

			// The width of 250 and bottom-aligned text let the caption run across the columns and
			// sit just above the two rows it introduces.
			m_lblPadVAlignTxt.Width = 250;
			m_lblPadVAlignTxt.TextAlign = ContentAlignment.BottomLeft;
			m_tblPadding.Controls.Add( m_lblPadVAlignTxt, 0, 3 );
			m_tblPadding.SetColumnSpan( m_lblPadVAlignTxt, 4 );

			m_tblPadding.Controls.Add( m_lblPadVAlignHor, 0, 4 );
			m_tblPadding.Controls.Add( m_nudPadVAlignHorMain, 1, 4 );

			m_tblPadding.Controls.Add( m_lblPadVAlignVer, 0, 5 );
			m_tblPadding.Controls.Add( m_nudPadVAlignVerMain, 1, 5 );

			m_tblPadding.Location = new System.Drawing.Point(
				PreferencesPage.Stn_GrpBxSpacing_Left,
				PreferencesPage.Stn_GrpBxSpacing_Top );
			m_tblPadding.Name = "tablePad";
			m_tblPadding.Size = new System.Drawing.Size( 200, 140 );
			m_tblPadding.TabIndex = 0;

			// "group box"
			m_gbxPadding.ForeColor = this.ForeColor;
			m_gbxPadding.Text = RM.GetString( "dlgPrefTBStylesPad" );
			m_gbxPadding.Size = new Size( this.ClientRectangle.Width, m_tblPadding.Bottom + PreferencesPage.Stn_GrpBxSpacing_Bottom );
			// Stacked 12 pixels below the buttons box, whose Bottom is already fixed by the size
			// and location set above.
			m_gbxPadding.Location = new Point( 0, m_gbxButtons.Bottom + 12 );
			m_gbxPadding.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
			m_gbxPadding.TabIndex = 1;
			m_gbxPadding.Controls.AddRange( new System.Windows.Forms.Control[] { m_tblPadding } );

			//	=============================================================================
			//      Add Ctls
			//	-----------------------------------------------------------------------------

			this.Controls.AddRange( new System.Windows.Forms.Control[] {
				m_gbxPadding,
				m_gbxButtons
			} );

			// Runs while layout is still suspended but after the spinners are hooked, so the
			// handler fires for each spinner whose value changes.
			SyncCtlValuesWithTheme();

			// Resumed innermost first, each followed by PerformLayout, so each table is laid out
			// before its group box and the page.
			m_tblGrouping.ResumeLayout( false );
			m_tblGrouping.PerformLayout();

			m_gbxButtons.ResumeLayout( false );
			m_gbxButtons.PerformLayout();

			m_tblPadding.ResumeLayout( false );
			m_tblPadding.PerformLayout();

			m_gbxPadding.ResumeLayout( false );
			m_gbxPadding.PerformLayout();

			this.ResumeLayout( false );
			this.PerformLayout();
		}

		internal override void CheckValues() {
			base.CheckValues();
		}

		/// <summary>
		/// Each setting is written twice, into the working theme instance and into the static
		/// CXUITheme.ToolStrips; the rounding combos are read once for each write.
		/// </summary>
		internal override void AcceptValues() {
			m_workingTheme.InstToolStrips.MainToolbar.BuildItemGroups = m_ckbxDoGrpWinMain.Checked;
			CXUITheme.ToolStrips.MainToolbar.BuildItemGroups = m_ckbxDoGrpWinMain.Checked;

			m_workingTheme.InstToolStrips.SubWinToolbar.BuildItemGroups = m_ckbxDoGrpWinSub.Checked;
			CXUITheme.ToolStrips.SubWinToolbar.BuildItemGroups = m_ckbxDoGrpWinSub.Checked;

			m_workingTheme.InstToolStrips.EditorToolbar.BuildItemGroups = m_ckbxDoGrpWinEditor.Checked;
			CXUITheme.ToolStrips.EditorToolbar.BuildItemGroups = m_ckbxDoGrpWinEditor.Checked;

			m_workingTheme.InstToolStrips.MainToolbar.RoundedIntens = PrefStyleUtil.GetRoundIntens( m_cbxGrpRndWinMain );
			CXUITheme.ToolStrips.MainToolbar.RoundedIntens = PrefStyleUtil.GetRoundIntens( m_cbxGrpRndWinMain );

			m_workingTheme.InstToolStrips.SubWinToolbar.RoundedIntens = PrefStyleUtil.GetRoundIntens( m_cbxGrpRndWinSub );
			CXUITheme.ToolStrips.SubWinToolbar.RoundedIntens = PrefStyleUtil.GetRoundIntens( m_cbxGrpRndWinSub );

			m_workingTheme.InstToolStrips.EditorToolbar.RoundedIntens = PrefStyleUtil.GetRoundIntens( m_cbxGrpRndWinEditor );
			CXUITheme.ToolStrips.EditorToolbar.RoundedIntens = PrefStyleUtil.GetRoundIntens( m_cbxGrpRndWinEditor );

			// Padding takes the core fields, not the spinner values, so a pad left at standard is
			// written as -1 although its spinner shows a number. For example, a main
			// HorizontalHPad shown as a dimmed 3 is written as -1.
			m_workingTheme.InstToolStrips.MainToolbar.HorizontalHPad = m_padValHAlignHorMain;
			CXUITheme.ToolStrips.MainToolbar.HorizontalHPad = m_padValHAlignHorMain;

			m_workingTheme.InstToolStrips.SubWinToolbar.HorizontalHPad = m_padValHAlignHorSub;
			CXUITheme.ToolStrips.SubWinToolbar.HorizontalHPad = m_padValHAlignHorSub;

			m_workingTheme.InstToolStrips.EditorToolbar.HorizontalHPad = m_padValHAlignHorEditor;
			CXUITheme.ToolStrips.EditorToolbar.HorizontalHPad = m_padValHAlignHorEditor;

			m_workingTheme.InstToolStrips.MainToolbar.HorizontalVPad = m_padValHAlignVerMain;
			CXUITheme.ToolStrips.MainToolbar.HorizontalVPad = m_padValHAlignVerMain;

			m_workingTheme.InstToolStrips.SubWinToolbar.HorizontalVPad = m_padValHAlignVerSub;
			CXUITheme.ToolStrips.SubWinToolbar.HorizontalVPad = m_padValHAlignVerSub;

			m_workingTheme.InstToolStrips.EditorToolbar.HorizontalVPad = m_padValHAlignVerEditor;
			CXUITheme.ToolStrips.EditorToolbar.HorizontalVPad = m_padValHAlignVerEditor;

			m_workingTheme.InstToolStrips.MainToolbar.VerticalHPad = m_padValVAlignHorMain;
			CXUITheme.ToolStrips.MainToolbar.VerticalHPad = m_padValVAlignHorMain;

			m_workingTheme.InstToolStrips.MainToolbar.VerticalVPad = m_padValVAlignVerMain;
			CXUITheme.ToolStrips.MainToolbar.VerticalVPad = m_padValVAlignVerMain;
		}

		/// <summary>
		/// Resets to the theme's standard values: check boxes and combos take the *Stn properties
		/// directly, while each spinner is set to -1 and left to the ValueChanged handler.
		/// </summary>
		protected override void SetStandardValues() {
			m_ckbxDoGrpWinMain.Checked = m_workingTheme.InstToolStrips.MainToolbar.BuildItemGroupsStn;
			m_ckbxDoGrpWinSub.Checked = m_workingTheme.InstToolStrips.SubWinToolbar.BuildItemGroupsStn;
			m_ckbxDoGrpWinEditor.Checked = m_workingTheme.InstToolStrips.EditorToolbar.BuildItemGroupsStn;

			PrefStyleUtil.SetCbxRoundIntens( m_cbxGrpRndWinMain, m_workingTheme.InstToolStrips.MainToolbar.RoundedIntensStn );
			PrefStyleUtil.SetCbxRoundIntens( m_cbxGrpRndWinSub, m_workingTheme.InstToolStrips.SubWinToolbar.RoundedIntensStn );
			PrefStyleUtil.SetCbxRoundIntens( m_cbxGrpRndWinEditor, m_workingTheme.InstToolStrips.EditorToolbar.RoundedIntensStn );

			// With the flag true, assigning -1 stores -1 in the core field, and the handler then
			// swaps the display to the standard value. For example, a spinner at 4 goes to -1, its
			// core field becomes -1, and it then shows HorizontalHPadStn, dimmed unless focused.
			m_nudPadHAlignHorMain.Value = -1;
			m_nudPadHAlignHorSub.Value = -1;
			m_nudPadHAlignHorEditor.Value = -1;

			m_nudPadHAlignVerMain.Value = -1;
			m_nudPadHAlignVerSub.Value = -1;
			m_nudPadHAlignVerEditor.Value = -1;

			m_nudPadVAlignHorMain.Value = -1;
			m_nudPadVAlignVerMain.Value = -1;
		}

		//	=============================================================================
		//		IThemeDepPrefPage
		//	-----------------------------------------------------------------------------

		public void ResetForNewTheme() {
			// Reloads every control from m_workingTheme, so it assumes the page's controls have
			// already been built.
			SyncCtlValuesWithTheme();
		}

		//	=============================================================================
		//		Control Event Handling
		//	-----------------------------------------------------------------------------

		protected override void OnForeColorChanged( EventArgs e ) {
			base.OnForeColorChanged( e );

			// The boxes are null until AddControls has run, and ForeColor can change before that.
			if ( m_gbxButtons != null ) {
				m_gbxButtons.ForeColor = this.ForeColor;
			}

			if ( m_gbxPadding != null ) {
				m_gbxPadding.ForeColor = this.ForeColor;
			}
		}

		/// <summary>
		/// Looks up the control's core value by its Name; a name not listed leaves -1, so such a
		/// control is treated as showing the standard value.
		/// </summary>
		private void SyncPadForeColor( Control aCtl, bool checkFocus ) {
			int	coreValue = -1;
			switch ( aCtl.Name ) {
				case "padHAlignHorMain":	coreValue = m_padValHAlignHorMain;
											break;

				case "padHAlignHorSub":		coreValue = m_padValHAlignHorSub;
											break;

				case "padHAlignHorEditor":	coreValue = m_padValHAlignHorEditor;
											break;

				case "padHAlignVerMain":	coreValue = m_padValHAlignVerMain;
											break;

				case "padHAlignVerSub":		coreValue = m_padValHAlignVerSub;
											break;

				case "padHAlignVerEditor":	coreValue = m_padValHAlignVerEditor;
											break;

				case "padVAlignHorMain":	coreValue = m_padValVAlignHorMain;
											break;

				case "padVAlignVerMain":	coreValue = m_padValVAlignVerMain;
											break;

			}

			SyncPadForeColor( aCtl, coreValue, checkFocus );
		}

		/// <summary>
		/// Dims the control only when its core value is -1 and either focus is ignored or the
		/// control is unfocused. For example, with core -1, checkFocus true and the control
		/// focused, it keeps the normal color.
		/// </summary>
		private void SyncPadForeColor( Control aCtl, int aCoreValue, bool checkFocus ) {
			if (
				( aCoreValue == -1 ) &&
				( checkFocus == false || aCtl.Focused == false )
			) {
				aCtl.ForeColor = this.WinTextHeavyDisabledColor;
			} else {
				// Color.Empty drops the control's own fore color so it shows the inherited one
				// again.
				aCtl.ForeColor = Color.Empty;
			}
		}

		/// <summary>
		/// While a spinner has focus it is drawn in the normal color, even if it holds the standard
		/// value.
		/// </summary>
		private void L_HandleEvent_OnEnter_nudPad( object sender, EventArgs e ) {
			Control	ctl = sender as Control;
			if ( ctl != null ) {
				ctl.ForeColor = Color.Empty;
			}
		}

		/// <summary>
		/// On leaving, the dimmed color comes back if the core value is still -1.
		/// </summary>
		private void L_HandleEvent_OnLeave_nudPad( object sender, EventArgs e ) {
			NumericUpDown	numUpDown = sender as NumericUpDown;
			if ( numUpDown != null ) {
				SyncPadForeColor( numUpDown, false );
			}
		}

		/// <summary>
		/// Keeps the core fields in step with user edits and turns a -1 into the displayed standard
		/// value.
		/// </summary>
		private void L_HandleEvent_OnValueChanged_nudPad( object sender, EventArgs e ) {
			NumericUpDown	numUpDown = sender as NumericUpDown;
			if ( numUpDown != null ) {

				// Skipped for values set by code with the flag cleared, so those change the
				// display but not the core field.
				if ( m_padChangeWithEventHandling == true ) {
					switch ( numUpDown.Name ) {
						case "padHAlignHorMain":	m_padValHAlignHorMain = (int)numUpDown.Value;
													break;

						case "padHAlignHorSub":		m_padValHAlignHorSub = (int)numUpDown.Value;
													break;

						case "padHAlignHorEditor":	m_padValHAlignHorEditor = (int)numUpDown.Value;
													break;

						case "padHAlignVerMain":	m_padValHAlignVerMain = (int)numUpDown.Value;
													break;

						case "padHAlignVerSub":		m_padValHAlignVerSub = (int)numUpDown.Value;
													break;

						case "padHAlignVerEditor":	m_padValHAlignVerEditor = (int)numUpDown.Value;
													break;

						case "padVAlignHorMain":	m_padValVAlignHorMain = (int)numUpDown.Value;
													break;

						case "padVAlignVerMain":	m_padValVAlignVerMain = (int)numUpDown.Value;
													break;

					}
				}

				// Reached when the user enters -1 and from SetStandardValues. The flag is cleared
				// so that the nested ValueChanged raised by the assignment below keeps the core
				// field at -1; that nested run only recolors. For example, spinning the main
				// HorizontalHPad from 0 to -1 leaves its core at -1 and displays
				// HorizontalHPadStn.
				if ( numUpDown.Value == -1 ) {
					m_padChangeWithEventHandling = false;
					switch ( numUpDown.Name ) {
						case "padHAlignHorMain":	numUpDown.Value = m_workingTheme.InstToolStrips.MainToolbar.HorizontalHPadStn;
													break;

						case "padHAlignHorSub":		numUpDown.Value = m_workingTheme.InstToolStrips.SubWinToolbar.HorizontalHPadStn;
													break;

						case "padHAlignHorEditor":	numUpDown.Value = m_workingTheme.InstToolStrips.EditorToolbar.HorizontalHPadStn;
													break;

						case "padHAlignVerMain":	numUpDown.Value = m_workingTheme.InstToolStrips.MainToolbar.HorizontalVPadStn;
													break;

						case "padHAlignVerSub":		numUpDown.Value = m_workingTheme.InstToolStrips.SubWinToolbar.HorizontalVPadStn;
													break;

						case "padHAlignVerEditor":	numUpDown.Value = m_workingTheme.InstToolStrips.EditorToolbar.HorizontalVPadStn;
													break;

						case "padVAlignHorMain":	numUpDown.Value = m_workingTheme.InstToolStrips.MainToolbar.VerticalHPadStn;
													break;

						case "padVAlignVerMain":	numUpDown.Value = m_workingTheme.InstToolStrips.MainToolbar.VerticalVPadStn;
													break;

					}
					// Restored here, which is why SyncCtlValuesWithTheme clears the flag again
					// before each of its assignments.
					m_padChangeWithEventHandling = true;
				}

				// With focus checked, a spinner the user is editing keeps the normal color until
				// it loses focus.
				SyncPadForeColor( numUpDown, true );
			}
		}
	}
}
