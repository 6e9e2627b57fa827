/*
 * Edits the colors and visual styles of a working copy of the UI theme, and copies them into the
 * active theme when the user accepts. The element tree pairs each editable element of the working
 * theme with the element at the same path in CXUITheme.SInst, and stores that pair as a
 * StyleRelation in the node's Tag. Selecting a node runs PrepareForEdit, which loads the working
 * element into the editor controls and enables only the editors that apply to its type. Each
 * editor's change handler writes straight into the selected working element and updates the
 * preview. Accepting walks the tree, copies working into active, and then raises the
 * colors-changed event on both themes. Resetting restores standards on the working elements only,
 * and holding Control narrows either action to the selected node's subtree.
 */
namespace Valrozo.Dialog.Preferences {
    #region Using directives

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Valrozo.CYREZA;
    using Valrozo.CYREZA.Ctls.Colors;
    using Valrozo.CYREZA.Dialog.MessageBox;
    using Valrozo.CYREZA.Theme;
    using Valrozo.CYREZA.Utils;

    #endregion

    /// <summary>
    /// The calls run in this order: the constructor computes the disabled label color,
    /// SetValueHolder must supply a CXUITheme, AddControls then builds the tree from that theme and
    /// wires the editors, and L_Dispose detaches the handlers and releases the node tags again. The
    /// active theme is only written by AcceptColsStylesValues, through StyleRelation.AcceptValues,
    /// so all intermediate edits stay in the working theme.
    /// </summary>
    public class PrefPageColorsStyles : PreferencesPage, IThemeDepPrefPage {

        #region Constants

        /// <summary>
        /// Passed to PrefStyleUtil.FillEffectsList when the visual style combo is filled; it is the
        /// only place this constant is read.
        /// </summary>
        private const CXVisualControlStyle STN_VISCTLSTYLE = CXVisualControlStyle.Flat;

        #endregion

        #region Privates

        /// <summary>
        /// Theme being edited, taken from the value holder. Every Init*Elements method dereferences
        /// it for each leaf, so it must be a CXUITheme by the time AddControls runs. Edits land
        /// here and reach CXUITheme.SInst only through AcceptValues.
        /// </summary>
        private CXUITheme              m_workingTheme;

        /// <summary>
        /// Outer one-row grid: the element tree sits in the left column and the nested
        /// m_tblColsStyles editor grid in the right one.
        /// </summary>
        private TableLayoutPanel       m_tblMain;
        
        private Label                  m_lblElementList;
        private TreeView               m_trvElements;

        /// <summary>
        /// Nine-row, two-column grid holding one caption label in column 0 and its editor in column
        /// 1 per row, with the preview in the last row.
        /// </summary>
        private TableLayoutPanel       m_tblColsStyles;

        private Label                  m_lblBackColor;
        private Label                  m_lblVisualStyle;
        private Label                  m_lblVisualStylePerc;
        private Label                  m_lblVisualStyleAngle;
        private Label                  m_lblForeColor;
        private Label                  m_lblBorderColor;
        private Label                  m_lblRoundType;
        private Label                  m_lblRoundIntens;
        private Label                  m_lblPreview;

        /// <summary>
        /// Color editors for back, fore and border color. Each one raises CurrentColorChangedEvent,
        /// and the matching handler writes the color into the selected working element.
        /// </summary>
        private CXColorControl         m_cctlBackColor;
        private ComboBox               m_cbxVisualStyle;
        private NumericUpDown          m_nudVisualStylePerc;
        private NumericUpDown          m_nudVisualStyleAngle;
        private CXColorControl         m_cctlForeColor;
        private CXColorControl         m_cctlBorderColor;
        private ComboBox               m_cbxRoundType;
        private ComboBox               m_cbxRoundIntens;
        /// <summary>
        /// Sample rendering of the values currently shown in the editors. It is fed from the
        /// controls, not from the theme element.
        /// </summary>
        private CXVisualStylePreview   m_vsPreview;

        /// <summary>
        /// Last value the user chose in each spinner, kept apart from what the spinner displays.
        /// When -1 is chosen, the spinner is switched to the standard value but these fields keep
        /// -1, and that -1 is what reaches CorePercentage and CoreAngle.
        /// </summary>
        private Int32                  m_visualStylePerc;
        private Int32                  m_visualStyleAngle;
        /// <summary>
        /// Guard shared by both spinner handlers. While it is false, a ValueChanged raised by the
        /// handler's own reassignment of the spinner leaves m_visualStylePerc and
        /// m_visualStyleAngle untouched. AddControls sets it to true before any handler can run.
        /// </summary>
        private bool                   m_percChangeWithEventHandling;
        /// <summary>
        /// Caption color for disabled editors, mixed from the page's ForeColor and BackColor by
        /// InitDisabledLabelColor.
        /// </summary>
        private Color                  m_disabledLabelColor;

        /// <summary>
        /// Component container created by InitializeComponent and disposed with the page in
        /// Dispose.
        /// </summary>
        private System.ComponentModel.Container components = null;

        #endregion


        #region Construction and Destruction

        /// <summary>
        /// Hands the value holder to the base page, then creates the component container and
        /// computes the disabled label color. The child controls are not created here; AddControls
        /// builds them later.
        /// </summary>
        public PrefPageColorsStyles(Object aValueHolder)
            : base(true, true, aValueHolder) {
            InitializeComponent();
            L_Init();
        }

        /// <summary>
        /// Standard disposing pattern: managed components are released only when disposing is true,
        /// and the base class always runs.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Runs once, guarded by L_Disposed. Handlers are detached first, so that releasing the
        /// color controls, the preview or the node tags cannot start an editor handler that writes
        /// into a released StyleRelation. After that the tags are cleared, the custom controls are
        /// released, and the working theme reference is dropped before the base teardown runs.
        /// </summary>
        public override void L_Dispose() {
            if (!L_Disposed) {
                m_cctlBorderColor.CurrentColorChangedEvent       -= OnCurrentColorChanged_cctlBorderColor;
                m_cctlForeColor.CurrentColorChangedEvent         -= OnCurrentColorChanged_cctlForeColor;
                m_cctlBackColor.CurrentColorChangedEvent         -= OnCurrentColorChanged_cctlBackColor;
                m_nudVisualStyleAngle.Leave                   -= OnLeave_nudVisualStyleAngle;
                m_nudVisualStyleAngle.Enter                   -= OnEnter_ForFontColor;
                m_nudVisualStyleAngle.ValueChanged            -= OnValueChanged_nudVisualStyleAngle;
                m_nudVisualStylePerc.Leave                    -= OnLeave_nudVisualStylePerc;
                m_nudVisualStylePerc.Enter                    -= OnEnter_ForFontColor;
                m_nudVisualStylePerc.ValueChanged             -= OnValueChanged_nudVisualStylePerc;
                m_cbxRoundIntens.Leave                        -= OnLeave_cbxRoundIntens;
                m_cbxRoundIntens.Enter                        -= OnEnter_ForFontColor;
                m_cbxRoundIntens.SelectedIndexChanged         -= OnSelectedIndexChanged_cbxRoundIntens;
                m_cbxRoundType.Leave                          -= OnLeave_cbxRoundType;
                m_cbxRoundType.Enter                          -= OnEnter_ForFontColor;
                m_cbxRoundType.SelectedIndexChanged           -= OnSelectedIndexChanged_cbxRoundType;
                m_cbxVisualStyle.Leave                        -= OnLeave_cbxVisualStyle;
                m_cbxVisualStyle.Enter                        -= OnEnter_ForFontColor;
                m_cbxVisualStyle.SelectedIndexChanged         -= OnSelectedIndexChanged_cbxVisualStyle;
                m_trvElements.AfterSelect                     -= OnAfterSelect_trvElements;
                                                              
                // A null node starts the walk at each root of the element tree.
                DisposeTreeViewTags(null);
                
                m_vsPreview.L_Dispose();
                m_cctlBorderColor.L_Dispose();
                m_cctlForeColor.L_Dispose();
                m_cctlBackColor.L_Dispose();
                
                m_workingTheme = null;

                base.L_Dispose();
            }
        }

        /// <summary>
        /// Depth-first walk. A null node means visit each root. Otherwise the node releases a
        /// StyleRelation tag, clears any tag (even one of another type), and recurses into its
        /// children. Group nodes carry no tag and are only traversed.
        /// </summary>
        private void DisposeTreeViewTags(TreeNode aNode) {
            if (aNode == null) {
                foreach (TreeNode child in m_trvElements.Nodes) {
                    DisposeTreeViewTags(child);
                }
            }
            else {
                if (aNode.Tag != null) {
                    StyleRelation sr = aNode.Tag as StyleRelation;
                    if (sr != null) {
                        sr.L_Dispose();
                    }
                    aNode.Tag = null;
                }
                foreach (TreeNode child in aNode.Nodes) {
                    DisposeTreeViewTags(child);
                }
            }
        }

        #endregion
    
        #region Initialization

        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
        }

        /// <summary>
        /// Only the disabled label color depends on the page at construction time; everything else
        /// waits for AddControls.
        /// </summary>
        private void L_Init() {
            InitDisabledLabelColor();
        }

        #endregion

        #region Top Level Controls

        /// <summary>
        /// Recomputed whenever the page's fore or back color changes. Captions that are already
        /// greyed keep the old color until the next SetColorCtlValue or SetCtlEnabled call repaints
        /// them.
        /// </summary>
        private void InitDisabledLabelColor() {
            m_disabledLabelColor = CXColorUtil.MixColor(ForeColor, BackColor, 130);
        }

        #endregion

        #region Preferences Element Tree View

        /// <summary>
        /// Adds the nine top-level groups in display order. Each leaf comes from GetNewStyleRelNode
        /// and carries a StyleRelation. Group nodes carry no tag, so selecting one disables all
        /// editors through PrepareForNullEdit.
        /// </summary>
        private void InitElementList() {
            InitColorElements();
            InitMainMenuElements();
            InitSubMenuElements();
            InitMainToolBarElements();
            InitSubToolBarElements();
            InitEditToolBarElements();
            InitStatusBarElements();
            InitXmlElements();
            InitMiscElements();
        }

        #region  StyleRelation TreeNode construction

        /// <summary>
        /// Colors root with three child groups: base system colors, dependent colors and start-page
        /// colors.
        /// </summary>
        private void InitColorElements() {
            TreeNode root = new TreeNode(CXResMan.RM.GetString("dlgPrefClsStyElColRoot"));
            m_trvElements.Nodes.Add(root);
            InitBaseColorElements(root);
            InitDepColorElements(root);
            InitStartPageColorElements(root);
        }

        /// <summary>
        /// Each leaf pairs a working-theme color with the color at the same property path in
        /// CXUITheme.SInst. StyleRelation.AcceptValues later copies one into the other, so a new
        /// entry must name the same path on both sides.
        /// </summary>
        private void InitBaseColorElements(TreeNode aNode) {
            TreeNode baseCol = new TreeNode(CXResMan.RM.GetString("dlgPrefClsStyElColBase"));
            aNode.Nodes.Add(baseCol);
            // The active theme instance that supplies the second half of each pair.
            CXUITheme at = CXUITheme.SInst;

            baseCol.Nodes.Add(GetNewStyleRelNode("Control", m_workingTheme.InstColors.Control, at.InstColors.Control));
            baseCol.Nodes.Add(GetNewStyleRelNode("ControlText", m_workingTheme.InstColors.ControlText, at.InstColors.ControlText));
            baseCol.Nodes.Add(GetNewStyleRelNode("ControlDark", m_workingTheme.InstColors.ControlDark, at.InstColors.ControlDark));
            baseCol.Nodes.Add(GetNewStyleRelNode("ControlDarkDark", m_workingTheme.InstColors.ControlDarkDark, at.InstColors.ControlDarkDark));
            baseCol.Nodes.Add(GetNewStyleRelNode("ControlLightLight", m_workingTheme.InstColors.ControlLightLight, at.InstColors.ControlLightLight));
            baseCol.Nodes.Add(GetNewStyleRelNode("Window", m_workingTheme.InstColors.Window, at.InstColors.Window));
            baseCol.Nodes.Add(GetNewStyleRelNode("WindowText", m_workingTheme.InstColors.WindowText, at.InstColors.WindowText));
            baseCol.Nodes.Add(GetNewStyleRelNode("Highlight", m_workingTheme.InstColors.Highlight, at.InstColors.Highlight));
            baseCol.Nodes.Add(GetNewStyleRelNode("HighlightText", m_workingTheme.InstColors.HighlightText, at.InstColors.HighlightText));
            baseCol.Nodes.Add(GetNewStyleRelNode("Menu", m_workingTheme.InstColors.Menu, at.InstColors.Menu));
            baseCol.Nodes.Add(GetNewStyleRelNode("MenuText", m_workingTheme.InstColors.MenuText, at.InstColors.MenuText));
            baseCol.Nodes.Add(GetNewStyleRelNode("Info", m_workingTheme.InstColors.Info, at.InstColors.Info));
            baseCol.Nodes.Add(GetNewStyleRelNode("InfoText", m_workingTheme.InstColors.InfoText, at.InstColors.InfoText));
            baseCol.Nodes.Add(GetNewStyleRelNode("ActiveCaption", m_workingTheme.InstColors.ActiveCaption, at.InstColors.ActiveCaption));
            baseCol.Nodes.Add(GetNewStyleRelNode("ActiveCaptionText", m_workingTheme.InstColors.ActiveCaptionText, at.InstColors.ActiveCaptionText));
            baseCol.Nodes.Add(GetNewStyleRelNode("InactiveCaption", m_workingTheme.InstColors.InactiveCaption, at.InstColors.InactiveCaption));
            baseCol.Nodes.Add(GetNewStyleRelNode("InactiveCaptionText", m_workingTheme.InstColors.InactiveCaptionText, at.InstColors.InactiveCaptionText));
        }

        /// <summary>
        /// Display IDs do not always match the property they edit. For example, MainContentBack
        /// edits SubWinFrame and TextEditCtl edits TextEditGen. The last entry reads a color from
        /// the tab control style rather than from InstColors.
        /// </summary>
        private void InitDepColorElements(TreeNode aNode) {
            TreeNode depCol = new TreeNode(CXResMan.RM.GetString("dlgPrefClsStyElColDep"));
            aNode.Nodes.Add(depCol);
            CXUITheme at = CXUITheme.SInst;

            depCol.Nodes.Add(GetNewStyleRelNode("MenuModern", m_workingTheme.InstColors.MenuModern, at.InstColors.MenuModern));
            depCol.Nodes.Add(GetNewStyleRelNode("MenuModernText", m_workingTheme.InstColors.MenuModernText, at.InstColors.MenuModernText));
            depCol.Nodes.Add(GetNewStyleRelNode("MenuModernSeparator", m_workingTheme.InstColors.MenuModernSeparator, at.InstColors.MenuModernSeparator));
            depCol.Nodes.Add(GetNewStyleRelNode("MainContentBack", m_workingTheme.InstColors.SubWinFrame, at.InstColors.SubWinFrame));
            depCol.Nodes.Add(GetNewStyleRelNode("MainContentFore", m_workingTheme.InstColors.SubWinFrameText, at.InstColors.SubWinFrameText));
            depCol.Nodes.Add(GetNewStyleRelNode("SupplWindow", m_workingTheme.InstColors.SuppWindow, at.InstColors.SuppWindow));
            depCol.Nodes.Add(GetNewStyleRelNode("SupplWindowText", m_workingTheme.InstColors.SuppWindowText, at.InstColors.SuppWindowText));
            depCol.Nodes.Add(GetNewStyleRelNode("ImageDevice", m_workingTheme.InstColors.ImageDevice, at.InstColors.ImageDevice));
            depCol.Nodes.Add(GetNewStyleRelNode("MediaDevice", m_workingTheme.InstColors.MediaDevice, at.InstColors.MediaDevice));
            depCol.Nodes.Add(GetNewStyleRelNode("ToolWindow", m_workingTheme.InstColors.ToolWindow, at.InstColors.ToolWindow));
            depCol.Nodes.Add(GetNewStyleRelNode("ToolWindowText", m_workingTheme.InstColors.ToolWindowText, at.InstColors.ToolWindowText));
            depCol.Nodes.Add(GetNewStyleRelNode("TextEditCtl", m_workingTheme.InstColors.TextEditGen, at.InstColors.TextEditGen));
            depCol.Nodes.Add(GetNewStyleRelNode("TextEditCtlText", m_workingTheme.InstColors.TextEditGenText, at.InstColors.TextEditGenText));
            depCol.Nodes.Add(GetNewStyleRelNode("LinkText", m_workingTheme.InstColors.LinkText, at.InstColors.LinkText));
            depCol.Nodes.Add(GetNewStyleRelNode("TabLabelMark", m_workingTheme.InstStyledElements.StnTabControlStyle.LabelMarkColor, at.InstStyledElements.StnTabControlStyle.LabelMarkColor));
        }

        /// <summary>
        /// Start-page colors, all taken from StartPageStyle of the working and active themes.
        /// NewsItemHeader and NewsItemReadHeader edit the ServicesNews header colors.
        /// </summary>
        private void InitStartPageColorElements(TreeNode aNode) {
            TreeNode startPage = new TreeNode(CXResMan.RM.GetString("dlgPrefClsStyElStPg"));
            aNode.Nodes.Add(startPage);
            CXUITheme at = CXUITheme.SInst;

            startPage.Nodes.Add(GetNewStyleRelNode("Background", m_workingTheme.InstStyledElements.StartPageStyle.BackColor, at.InstStyledElements.StartPageStyle.BackColor));
            startPage.Nodes.Add(GetNewStyleRelNode("Text", m_workingTheme.InstStyledElements.StartPageStyle.ForeColor, at.InstStyledElements.StartPageStyle.ForeColor));
            startPage.Nodes.Add(GetNewStyleRelNode("Effect", m_workingTheme.InstStyledElements.StartPageStyle.EffectColor, at.InstStyledElements.StartPageStyle.EffectColor));
            startPage.Nodes.Add(GetNewStyleRelNode("FavoritesHeader", m_workingTheme.InstStyledElements.StartPageStyle.FavoritesHeaderForeColor, at.InstStyledElements.StartPageStyle.FavoritesHeaderForeColor));
            startPage.Nodes.Add(GetNewStyleRelNode("ProjectsHeader", m_workingTheme.InstStyledElements.StartPageStyle.ProjectsHeaderForeColor, at.InstStyledElements.StartPageStyle.ProjectsHeaderForeColor));
            startPage.Nodes.Add(GetNewStyleRelNode("ServicesHeader", m_workingTheme.InstStyledElements.StartPageStyle.ServicesHeaderForeColor, at.InstStyledElements.StartPageStyle.ServicesHeaderForeColor));
            startPage.Nodes.Add(GetNewStyleRelNode("NewsItemHeader", m_workingTheme.InstStyledElements.StartPageStyle.ServicesNewsHdrForeColor, at.InstStyledElements.StartPageStyle.ServicesNewsHdrForeColor));
            startPage.Nodes.Add(GetNewStyleRelNode("NewsItemReadHeader", m_workingTheme.InstStyledElements.StartPageStyle.ServicesNewsReadHdrForeColor, at.InstStyledElements.StartPageStyle.ServicesNewsReadHdrForeColor));
        }

        /// <summary>
        /// Main menu bar group: the bar itself and its selected and pressed top-level items, all
        /// from TSMenu.
        /// </summary>
        private void InitMainMenuElements() {
            TreeNode menuMain = new TreeNode(CXResMan.RM.GetString("dlgPrefClsStyElMnuMain"));
            m_trvElements.Nodes.Add(menuMain);
            CXUITheme at = CXUITheme.SInst;

            menuMain.Nodes.Add(GetNewStyleRelNode("MainMenu", m_workingTheme.InstToolStrips.TSMenu.Main, at.InstToolStrips.TSMenu.Main));
            menuMain.Nodes.Add(GetNewStyleRelNode("MainItemSelected", m_workingTheme.InstToolStrips.TSMenu.MainItemSelected, at.InstToolStrips.TSMenu.MainItemSelected));
            menuMain.Nodes.Add(GetNewStyleRelNode("MainItemPressed", m_workingTheme.InstToolStrips.TSMenu.MainItemPressed, at.InstToolStrips.TSMenu.MainItemPressed));
        }

        /// <summary>
        /// Sub-menu group: four drop-down colors, followed by the nested Items and ItemImages
        /// groups, all read from TSMenu.
        /// </summary>
        private void InitSubMenuElements() {
            TreeNode mainTS = new TreeNode(CXResMan.RM.GetString("dlgPrefClsStyElSubMnu"));
            m_trvElements.Nodes.Add(mainTS);
            CXUITheme at = CXUITheme.SInst;

            mainTS.Nodes.Add(GetNewStyleRelNode("DropDown", m_workingTheme.InstToolStrips.TSMenu.DropDown, at.InstToolStrips.TSMenu.DropDown));
            mainTS.Nodes.Add(GetNewStyleRelNode("Border", m_workingTheme.InstToolStrips.TSMenu.DropDownBorderColor, at.InstToolStrips.TSMenu.DropDownBorderColor));
            mainTS.Nodes.Add(GetNewStyleRelNode("Separator", m_workingTheme.InstToolStrips.TSMenu.SeparatorColor, at.InstToolStrips.TSMenu.SeparatorColor));
            mainTS.Nodes.Add(GetNewStyleRelNode("ImageMargin", m_workingTheme.InstToolStrips.TSMenu.ImageMargin, at.InstToolStrips.TSMenu.ImageMargin));
            InitSubMenuItems(mainTS);
            InitSubMenuItemImages(mainTS);
        }

        /// <summary>
        /// Item states for sub-menu entries. These are separate TSMenu properties from the Main*
        /// ones used by the main menu group.
        /// </summary>
        private void InitSubMenuItems(TreeNode aNode) {
            TreeNode tsCtl = new TreeNode(CXResMan.RM.GetString("dlgPrefClsStyElSubMnuItems"));
            aNode.Nodes.Add(tsCtl);
            CXUITheme at = CXUITheme.SInst;

            tsCtl.Nodes.Add(GetNewStyleRelNode("Selected", m_workingTheme.InstToolStrips.TSMenu.ItemSelected, at.InstToolStrips.TSMenu.ItemSelected));
            tsCtl.Nodes.Add(GetNewStyleRelNode("Pressed", m_workingTheme.InstToolStrips.TSMenu.ItemPressed, at.InstToolStrips.TSMenu.ItemPressed));
            tsCtl.Nodes.Add(GetNewStyleRelNode("Disabled", m_workingTheme.InstToolStrips.TSMenu.ItemDisabled, at.InstToolStrips.TSMenu.ItemDisabled));
            tsCtl.Nodes.Add(GetNewStyleRelNode("SelectedDisabled", m_workingTheme.InstToolStrips.TSMenu.ItemSelectedDisabled, at.InstToolStrips.TSMenu.ItemSelectedDisabled));
        }

        /// <summary>
        /// Check-image states for sub-menu items: checked, checked while selected and checked while
        /// pressed.
        /// </summary>
        private void InitSubMenuItemImages(TreeNode aNode) {
            TreeNode tstlImg = new TreeNode(CXResMan.RM.GetString("dlgPrefClsStyElSubMnuItImgs"));
            aNode.Nodes.Add(tstlImg);
            CXUITheme at = CXUITheme.SInst;

            tstlImg.Nodes.Add(GetNewStyleRelNode("Checked", m_workingTheme.InstToolStrips.TSMenu.ItemImageChecked, at.InstToolStrips.TSMenu.ItemImageChecked));
            tstlImg.Nodes.Add(GetNewStyleRelNode("CheckedSelected", m_workingTheme.InstToolStrips.TSMenu.ItemImageCheckedSelected, at.InstToolStrips.TSMenu.ItemImageCheckedSelected));
            tstlImg.Nodes.Add(GetNewStyleRelNode("CheckedPressed", m_workingTheme.InstToolStrips.TSMenu.ItemImageCheckedPressed, at.InstToolStrips.TSMenu.ItemImageCheckedPressed));
        }

        /// <summary>
        /// Main toolbar group. The sub-window toolbar group below has the same shape but reads
        /// SubWinToolbar, and the editor toolbar group has no overflow group.
        /// </summary>
        private void InitMainToolBarElements() {
            TreeNode toolbars = new TreeNode(CXResMan.RM.GetString("dlgPrefClsStyElTBMain"));
            m_trvElements.Nodes.Add(toolbars);
            CXUITheme at = CXUITheme.SInst;

            toolbars.Nodes.Add(GetNewStyleRelNode("Toolbar", m_workingTheme.InstToolStrips.MainToolbar.TSStyle, at.InstToolStrips.MainToolbar.TSStyle));
            toolbars.Nodes.Add(GetNewStyleRelNode("Separator", m_workingTheme.InstToolStrips.MainToolbar.SeparatorColor, at.InstToolStrips.MainToolbar.SeparatorColor));
            InitMainToolBarItems(toolbars);
            InitMainToolBarOverflow(toolbars);
        }

        private void InitMainToolBarItems(TreeNode aNode) {
            // Uses the same resource key as the sub-window and editor toolbar item groups, so all
            // three groups show the same caption.
            TreeNode tsCtl = new TreeNode(CXResMan.RM.GetString("dlgPrefClsStyElTBItems"));
            aNode.Nodes.Add(tsCtl);
            CXUITheme at = CXUITheme.SInst;

            tsCtl.Nodes.Add(GetNewStyleRelNode("Standard", m_workingTheme.InstToolStrips.MainToolbar.Item, at.InstToolStrips.MainToolbar.Item));
            tsCtl.Nodes.Add(GetNewStyleRelNode("Selected", m_workingTheme.InstToolStrips.MainToolbar.ItemSelected, at.InstToolStrips.MainToolbar.ItemSelected));
            tsCtl.Nodes.Add(GetNewStyleRelNode("Pressed", m_workingTheme.InstToolStrips.MainToolbar.ItemPressed, at.InstToolStrips.MainToolbar.ItemPressed));
            tsCtl.Nodes.Add(GetNewStyleRelNode("Disabled", m_workingTheme.InstToolStrips.MainToolbar.ItemDisabled, at.InstToolStrips.MainToolbar.ItemDisabled));
            tsCtl.Nodes.Add(GetNewStyleRelNode("Checked", m_workingTheme.InstToolStrips.MainToolbar.ItemChecked, at.InstToolStrips.MainToolbar.ItemChecked));
            tsCtl.Nodes.Add(GetNewStyleRelNode("SelectedChecked", m_workingTheme.InstToolStrips.MainToolbar.ItemSelectedChecked, at.InstToolStrips.MainToolbar.ItemSelectedChecked));
        }

        /// <summary>
        /// Overflow drop-down area and overflow button states of the main toolbar.
        /// </summary>
        private void InitMainToolBarOverflow(TreeNode aNode) {
            TreeNode tsCtl = new TreeNode(CXResMan.RM.GetString("dlgPrefClsStyElTBOvFl"));
            aNode.Nodes.Add(tsCtl);
            CXUITheme at = CXUITheme.SInst;

            tsCtl.Nodes.Add(GetNewStyleRelNode("MenuArea", m_workingTheme.InstToolStrips.MainToolbar.OverflowDropDown, at.InstToolStrips.MainToolbar.OverflowDropDown));
            tsCtl.Nodes.Add(GetNewStyleRelNode("Button", m_workingTheme.InstToolStrips.MainToolbar.OverflowButton, at.InstToolStrips.MainToolbar.OverflowButton));
            tsCtl.Nodes.Add(GetNewStyleRelNode("ButtonSelected", m_workingTheme.InstToolStrips.MainToolbar.OverflowButtonSelected, at.InstToolStrips.MainToolbar.OverflowButtonSelected));
            tsCtl.Nodes.Add(GetNewStyleRelNode("ButtonPressed", m_workingTheme.InstToolStrips.MainToolbar.OverflowButtonPressed, at.InstToolStrips.MainToolbar.OverflowButtonPressed));
        }

        /// <summary>
        /// Same structure as InitMainToolBarElements, with every property taken from SubWinToolbar.
        /// </summary>
        private void InitSubToolBarElements() {
            TreeNode toolbars = new TreeNode(CXResMan.RM.GetString("dlgPrefClsStyElTBSub"));
            m_trvElements.Nodes.Add(toolbars);
            CXUITheme at = CXUITheme.SInst;

            toolbars.Nodes.Add(GetNewStyleRelNode("Toolbar", m_workingTheme.InstToolStrips.SubWinToolbar.TSStyle, at.InstToolStrips.SubWinToolbar.TSStyle));
            toolbars.Nodes.Add(GetNewStyleRelNode("Separator", m_workingTheme.InstToolStrips.SubWinToolbar.SeparatorColor, at.InstToolStrips.SubWinToolbar.SeparatorColor));
            InitSubToolBarItems(toolbars);
            InitSubToolBarOverflow(toolbars);
        }

        private void InitSubToolBarItems(TreeNode aNode) {
            TreeNode tsCtl = new TreeNode(CXResMan.RM.GetString("dlgPrefClsStyElTBItems"));
            aNode.Nodes.Add(tsCtl);
            CXUITheme at = CXUITheme.SInst;

            tsCtl.Nodes.Add(GetNewStyleRelNode("Standard", m_workingTheme.InstToolStrips.SubWinToolbar.Item, at.InstToolStrips.SubWinToolbar.Item));
            tsCtl.Nodes.Add(GetNewStyleRelNode("Selected", m_workingTheme.InstToolStrips.SubWinToolbar.ItemSelected, at.InstToolStrips.SubWinToolbar.ItemSelected));
            tsCtl.Nodes.Add(GetNewStyleRelNode("Pressed", m_workingTheme.InstToolStrips.SubWinToolbar.ItemPressed, at.InstToolStrips.SubWinToolbar.ItemPressed));
            tsCtl.Nodes.Add(GetNewStyleRelNode("Disabled", m_workingTheme.InstToolStrips.SubWinToolbar.ItemDisabled, at.InstToolStrips.SubWinToolbar.ItemDisabled));
            tsCtl.Nodes.Add(GetNewStyleRelNode("Checked", m_workingTheme.InstToolStrips.SubWinToolbar.ItemChecked, at.InstToolStrips.SubWinToolbar.ItemChecked));
            tsCtl.Nodes.Add(GetNewStyleRelNode("SelectedChecked", m_workingTheme.InstToolStrips.SubWinToolbar.ItemSelectedChecked, at.InstToolStrips.SubWinToolbar.ItemSelectedChecked));
        }

        private void InitSubToolBarOverflow(TreeNode aNode) {
            TreeNode tsCtl = new TreeNode(CXResMan.RM.GetString("dlgPrefClsStyElTBOvFl"));
            aNode.Nodes.Add(tsCtl);
            CXUITheme at = CXUITheme.SInst;

            tsCtl.Nodes.Add(GetNewStyleRelNode("MenuArea", m_workingTheme.InstToolStrips.SubWinToolbar.OverflowDropDown, at.InstToolStrips.SubWinToolbar.OverflowDropDown));
            tsCtl.Nodes.Add(GetNewStyleRelNode("Button", m_workingTheme.InstToolStrips.SubWinToolbar.OverflowButton, at.InstToolStrips.SubWinToolbar.OverflowButton));
            tsCtl.Nodes.Add(GetNewStyleRelNode("ButtonSelected", m_workingTheme.InstToolStrips.SubWinToolbar.OverflowButtonSelected, at.InstToolStrips.SubWinToolbar.OverflowButtonSelected));
            tsCtl.Nodes.Add(GetNewStyleRelNode("ButtonPressed", m_workingTheme.InstToolStrips.SubWinToolbar.OverflowButtonPressed, at.InstToolStrips.SubWinToolbar.OverflowButtonPressed));
        }

        /// <summary>
        /// Editor toolbar group: bar, separator and item states only.
        /// </summary>
        private void InitEditToolBarElements() {
            TreeNode toolbars = new TreeNode(CXResMan.RM.GetString("dlgPrefClsStyElTBEdit"));
            m_trvElements.Nodes.Add(toolbars);
            CXUITheme at = CXUITheme.SInst;

            toolbars.Nodes.Add(GetNewStyleRelNode("Toolbar", m_workingTheme.InstToolStrips.EditorToolbar.TSStyle, at.InstToolStrips.EditorToolbar.TSStyle));
            toolbars.Nodes.Add(GetNewStyleRelNode("Separator", m_workingTheme.InstToolStrips.EditorToolbar.SeparatorColor, at.InstToolStrips.EditorToolbar.SeparatorColor));
            InitEditToolBarItems(toolbars);
        }

        private void InitEditToolBarItems(TreeNode aNode) {
            TreeNode tsCtl = new TreeNode(CXResMan.RM.GetString("dlgPrefClsStyElTBItems"));
            aNode.Nodes.Add(tsCtl);
            CXUITheme at = CXUITheme.SInst;

            tsCtl.Nodes.Add(GetNewStyleRelNode("Standard", m_workingTheme.InstToolStrips.EditorToolbar.Item, at.InstToolStrips.EditorToolbar.Item));
            tsCtl.Nodes.Add(GetNewStyleRelNode("Selected", m_workingTheme.InstToolStrips.EditorToolbar.ItemSelected, at.InstToolStrips.EditorToolbar.ItemSelected));
            tsCtl.Nodes.Add(GetNewStyleRelNode("Pressed", m_workingTheme.InstToolStrips.EditorToolbar.ItemPressed, at.InstToolStrips.EditorToolbar.ItemPressed));
            tsCtl.Nodes.Add(GetNewStyleRelNode("Disabled", m_workingTheme.InstToolStrips.EditorToolbar.ItemDisabled, at.InstToolStrips.EditorToolbar.ItemDisabled));
            tsCtl.Nodes.Add(GetNewStyleRelNode("Checked", m_workingTheme.InstToolStrips.EditorToolbar.ItemChecked, at.InstToolStrips.EditorToolbar.ItemChecked));
            tsCtl.Nodes.Add(GetNewStyleRelNode("SelectedChecked", m_workingTheme.InstToolStrips.EditorToolbar.ItemSelectedChecked, at.InstToolStrips.EditorToolbar.ItemSelectedChecked));
        }

        /// <summary>
        /// Status bar group with two leaves directly under the root entry and no nested groups.
        /// </summary>
        private void InitStatusBarElements() {
            TreeNode tsCtl = new TreeNode(CXResMan.RM.GetString("dlgPrefClsStyElStatBar"));
            m_trvElements.Nodes.Add(tsCtl);
            CXUITheme at = CXUITheme.SInst;

            tsCtl.Nodes.Add(GetNewStyleRelNode("Statusbar", m_workingTheme.InstToolStrips.Statusbar.TSStyle, at.InstToolStrips.Statusbar.TSStyle));
            tsCtl.Nodes.Add(GetNewStyleRelNode("Separator", m_workingTheme.InstToolStrips.Statusbar.SeparatorColor, at.InstToolStrips.Statusbar.SeparatorColor));
        }

        /// <summary>
        /// XML element group. Background and Text come from InstColors, while the hover, selection
        /// and edit states come from InstStyledElements, so selecting them shows different editor
        /// sets.
        /// </summary>
        private void InitXmlElements() {
            TreeNode xmlElav = new TreeNode(CXResMan.RM.GetString("dlgPrefClsStyElXmlEl"));
            m_trvElements.Nodes.Add(xmlElav);
            CXUITheme at = CXUITheme.SInst;

            xmlElav.Nodes.Add(GetNewStyleRelNode("Background", m_workingTheme.InstColors.XmlElementType, at.InstColors.XmlElementType));
            xmlElav.Nodes.Add(GetNewStyleRelNode("Text", m_workingTheme.InstColors.XmlElementTypeText, at.InstColors.XmlElementTypeText));
            xmlElav.Nodes.Add(GetNewStyleRelNode("Hover", m_workingTheme.InstStyledElements.XMLElementTypeHot, at.InstStyledElements.XMLElementTypeHot));
            xmlElav.Nodes.Add(GetNewStyleRelNode("HoverSelected", m_workingTheme.InstStyledElements.XMLElementTypeHotSelected, at.InstStyledElements.XMLElementTypeHotSelected));
            xmlElav.Nodes.Add(GetNewStyleRelNode("Selected", m_workingTheme.InstStyledElements.XMLElementTypeSelected, at.InstStyledElements.XMLElementTypeSelected));
            xmlElav.Nodes.Add(GetNewStyleRelNode("SelectedFocused", m_workingTheme.InstStyledElements.XMLElementTypeSelectedFocused, at.InstStyledElements.XMLElementTypeSelectedFocused));
            xmlElav.Nodes.Add(GetNewStyleRelNode("Edit", m_workingTheme.InstStyledElements.XMLElementTypeEdit, at.InstStyledElements.XMLElementTypeEdit));
        }

        /// <summary>
        /// Miscellaneous group. DesignRegister edits the tab control's ControlStyle, and
        /// ControlSelected edits the general selected-control style.
        /// </summary>
        private void InitMiscElements() {
            TreeNode tsCtl = new TreeNode(CXResMan.RM.GetString("dlgPrefClsStyElMisc"));
            m_trvElements.Nodes.Add(tsCtl);
            CXUITheme at = CXUITheme.SInst;

            tsCtl.Nodes.Add(GetNewStyleRelNode("DesignRegister", m_workingTheme.InstStyledElements.StnTabControlStyle.ControlStyle, at.InstStyledElements.StnTabControlStyle.ControlStyle));
            tsCtl.Nodes.Add(GetNewStyleRelNode("ControlSelected", m_workingTheme.InstStyledElements.GenCtlSelected, at.InstStyledElements.GenCtlSelected));
        }

        /// <summary>
        /// aTextID is shown verbatim as the node text; unlike group captions, it is not looked up
        /// in CXResMan. The pair is kept in Tag until DisposeTreeViewTags releases it.
        /// PrepareForEdit inspects the working element's runtime type at selection time to decide
        /// which editors apply.
        /// </summary>
        private TreeNode GetNewStyleRelNode(String aTextID, Object aWorkingElement, Object anActiveElement) {
            TreeNode tn = new TreeNode(aTextID);
            StyleRelation sr = new StyleRelation(aWorkingElement, anActiveElement);
            tn.Tag = sr;
            return tn;
        }

        #endregion
        
        #endregion

        #region Colors & Styles - Tab Control

        /// <summary>
        /// The fixed 100x21 size is only a starting size; Dock Fill lets the table cell decide the
        /// final size. The caption text is looked up by resource key.
        /// </summary>
        private void InitLeftColLabel(Label aLabel, String aStrRes, int aTabIndex) {
            aLabel.Size    = new Size(100, 21);
            aLabel.Margin  = new Padding(2, 2, 2, 2);
            aLabel.TextAlign = ContentAlignment.MiddleLeft;
            aLabel.Dock    = DockStyle.Fill;
            aLabel.Text    = CXResMan.RM.GetString(aStrRes);
            aLabel.TabIndex = aTabIndex;
        }

        /// <summary>
        /// leftPos chooses which side loses its margin: true drops the left margin and false drops
        /// the right one. Every call in this page passes false. Editors start disabled, and
        /// PrepareForEdit enables only the ones the selected element supports.
        /// </summary>
        private void SetTableControlValues(Control aControl, bool leftPos, int aTabIndex) {
            if (leftPos) {
                aControl.Margin = new Padding(0, 2, 2, 2);
            }
            else {
                aControl.Margin = new Padding(2, 2, 0, 2);
            }
            aControl.Size   = new Size(105, 21);
            aControl.Dock   = DockStyle.Fill;
            aControl.Enabled= false;
            aControl.TabIndex = aTabIndex;
        }

        #endregion
        
        #region IThemeDepPrefPage Members

        /// <summary>
        /// A value holder that is not a CXUITheme leaves m_workingTheme null. The tree built in
        /// AddControls dereferences it for every leaf, so a CXUITheme must be supplied before that.
        /// </summary>
        protected override void SetValueHolder(Object aValueHolder) {
            m_workingTheme = aValueHolder as CXUITheme;
        }

        #endregion

        #region Control Handling

        /// <summary>
        /// Builds the page in a fixed order: raise the guard flag, create all controls, suspend
        /// layout, fill the tree from the working theme, configure and subscribe the editors,
        /// assemble both tables, and only then call ResetForNewTheme. That call must come last
        /// because the selection it makes runs OnAfterSelect_trvElements, which touches every
        /// editor and the preview.
        /// </summary>
        protected override void AddControls() {
            // Must be true before any spinner handler runs. Otherwise the user's spinner edits
            // would never be recorded in m_visualStylePerc or m_visualStyleAngle.
            m_percChangeWithEventHandling = true;
            this.m_tblMain              = new TableLayoutPanel();
            this.m_lblElementList       = new Label();
            this.m_trvElements          = new TreeView();
            this.m_tblColsStyles        = new TableLayoutPanel();
            this.m_lblBackColor         = new Label();
            this.m_lblVisualStyle       = new Label();
            this.m_lblVisualStylePerc   = new Label();
            this.m_lblVisualStyleAngle  = new Label();
            this.m_lblForeColor         = new Label();
            this.m_lblBorderColor       = new Label();
            this.m_lblRoundType         = new Label();
            this.m_lblRoundIntens       = new Label();
            this.m_lblPreview           = new Label();
            this.m_cctlBackColor        = new CXColorControl();
            this.m_cbxVisualStyle       = new ComboBox();
            this.m_nudVisualStylePerc   = new NumericUpDown();
            this.m_nudVisualStyleAngle  = new NumericUpDown();
            this.m_cctlForeColor        = new CXColorControl();
            this.m_cctlBorderColor      = new CXColorControl();
            this.m_cbxRoundType         = new ComboBox();
            this.m_cbxRoundIntens       = new ComboBox();
            this.m_vsPreview            = new CXVisualStylePreview();
            // Layout stays suspended on both tables and the page until the end of the method, so
            // the many property changes below are laid out in one pass.
            this.m_tblColsStyles.SuspendLayout();
            this.m_tblMain.SuspendLayout();
            this.SuspendLayout();
                                        
            this.m_lblElementList.Text  = CXResMan.RM.GetString("dlgPrefClsStyElList");
            this.m_lblElementList.Size  = new System.Drawing.Size(200, 15);
            this.m_lblElementList.TabIndex = 0;
                                        
            this.m_trvElements.Dock     = DockStyle.Fill;
            this.m_trvElements.Margin   = new Padding(0, 0, 4, 0);
            this.m_trvElements.ShowLines= false;
            // Keeps the edited node highlighted while focus is in one of the editors on the right.
            this.m_trvElements.HideSelection = false;
            this.m_trvElements.TabIndex = 1;
            this.m_trvElements.AfterSelect += OnAfterSelect_trvElements;
            // Requires m_workingTheme to be set; each leaf reads both its working and its active
            // element here.
            InitElementList();
                                        
            // Captions take even tab indices and each editor takes the following odd index, so the
            // order runs caption, editor, row by row.
            InitLeftColLabel(this.m_lblBackColor,       "dlgPrefClsStyBckCol",   0);
            InitLeftColLabel(this.m_lblVisualStyle,     "dlgPrefClsStyStyle",    2);
            InitLeftColLabel(this.m_lblVisualStylePerc, "dlgPrefClsStyStylePerc",4);
            InitLeftColLabel(this.m_lblVisualStyleAngle,"dlgPrefClsStyStyleAngle",6);
            InitLeftColLabel(this.m_lblForeColor,       "dlgPrefClsStyForeCol",  8);
            InitLeftColLabel(this.m_lblBorderColor,     "dlgPrefClsStyBrdCol",  10);
            InitLeftColLabel(this.m_lblRoundType,       "dlgPrefClsStyRndType", 12);
            InitLeftColLabel(this.m_lblRoundIntens,     "dlgPrefClsStyRndInt",  14);
            InitLeftColLabel(this.m_lblPreview,         "dlgPrefClsStyPreview", 20); 
                                        
            this.SetTableControlValues(this.m_cctlBackColor,   false,  1);
            this.m_cctlBackColor.CurrentColorChangedEvent +=  OnCurrentColorChanged_cctlBackColor;
            this.m_cbxVisualStyle.DropDownStyle = ComboBoxStyle.DropDownList;
            this.m_cbxVisualStyle.DropDownWidth = 160;
            // The list is filled before SelectedIndexChanged is attached, so any selection the
            // fill makes cannot write into a theme element.
            PrefStyleUtil.FillEffectsList(this.m_cbxVisualStyle, STN_VISCTLSTYLE);
            this.m_cbxVisualStyle.SelectedIndexChanged += OnSelectedIndexChanged_cbxVisualStyle;
            this.m_cbxVisualStyle.Enter +=  OnEnter_ForFontColor;
            this.m_cbxVisualStyle.Leave +=  OnLeave_cbxVisualStyle;
            this.SetTableControlValues(this.m_cbxVisualStyle,  false,  3);
            // Minimum -1 admits the sentinel that OnValueChanged_nudVisualStylePerc replaces with
            // the standard percentage. The maximum stays at the NumericUpDown default of 100.
            this.m_nudVisualStylePerc.Minimum = -1;
            this.SetTableControlValues(this.m_nudVisualStylePerc, false,  5);
            this.m_nudVisualStylePerc.ValueChanged += OnValueChanged_nudVisualStylePerc;
            this.m_nudVisualStylePerc.Enter +=  OnEnter_ForFontColor;
            this.m_nudVisualStylePerc.Leave +=  OnLeave_nudVisualStylePerc;
            // Here too -1 is the sentinel, standing for the standard angle; 0 to 359 covers a full
            // turn.
            this.m_nudVisualStyleAngle.Minimum = -1;
            this.m_nudVisualStyleAngle.Maximum = 359;
            this.SetTableControlValues(this.m_nudVisualStyleAngle, false,  7);
            this.m_nudVisualStyleAngle.ValueChanged += OnValueChanged_nudVisualStyleAngle;
            this.m_nudVisualStyleAngle.Enter += OnEnter_ForFontColor;
            this.m_nudVisualStyleAngle.Leave +=  OnLeave_nudVisualStyleAngle;
            this.SetTableControlValues(this.m_cctlForeColor,   false,  9);
            this.m_cctlForeColor.CurrentColorChangedEvent +=  OnCurrentColorChanged_cctlForeColor;
            this.SetTableControlValues(this.m_cctlBorderColor, false,  11);
            this.m_cctlBorderColor.CurrentColorChangedEvent +=  OnCurrentColorChanged_cctlBorderColor;
            this.m_cbxRoundType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.m_cbxRoundType.DropDownWidth = 160;
            // The round type and intensity combos, like the visual style combo, are filled before
            // their SelectedIndexChanged handlers are attached.
            PrefStyleUtil.FillRoundTypeCombo(m_cbxRoundType);
            this.m_cbxRoundType.SelectedIndexChanged += OnSelectedIndexChanged_cbxRoundType;
            this.m_cbxRoundType.Enter +=  OnEnter_ForFontColor;
            this.m_cbxRoundType.Leave +=  OnLeave_cbxRoundType;
            this.SetTableControlValues(this.m_cbxRoundType,    false,  13);
            this.m_cbxRoundIntens.DropDownStyle = ComboBoxStyle.DropDownList;
            this.m_cbxRoundIntens.DropDownWidth = 160;
            PrefStyleUtil.FillRoundIntensCombo(m_cbxRoundIntens);
            this.m_cbxRoundIntens.SelectedIndexChanged += OnSelectedIndexChanged_cbxRoundIntens;
            this.m_cbxRoundIntens.Enter +=  OnEnter_ForFontColor;
            this.m_cbxRoundIntens.Leave +=  OnLeave_cbxRoundIntens;
            this.SetTableControlValues(this.m_cbxRoundIntens,  false,  15);
            // The preview goes into the last grid row and is made taller than the 21-pixel
            // editors.
            this.SetTableControlValues(this.m_vsPreview,       false,  31);
            this.m_vsPreview.Height = 26;

            this.m_tblColsStyles.AutoSize   = true;
            this.m_tblColsStyles.Padding    = new Padding(0);
            this.m_tblColsStyles.Margin     = new Padding(0);
            this.m_tblColsStyles.ColumnCount= 2;
            // The two columns split the width evenly between captions and editors.
            this.m_tblColsStyles.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.m_tblColsStyles.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            // One row per caption/editor pair: seven editors, the intensity combo and the preview
            // make nine.
            this.m_tblColsStyles.RowCount   = 9;
            this.m_tblColsStyles.RowStyles.Add(new RowStyle());
            this.m_tblColsStyles.RowStyles.Add(new RowStyle());
            this.m_tblColsStyles.RowStyles.Add(new RowStyle());
            this.m_tblColsStyles.RowStyles.Add(new RowStyle());
            this.m_tblColsStyles.RowStyles.Add(new RowStyle());
            this.m_tblColsStyles.RowStyles.Add(new RowStyle());
            this.m_tblColsStyles.RowStyles.Add(new RowStyle());
            this.m_tblColsStyles.RowStyles.Add(new RowStyle());
            this.m_tblColsStyles.RowStyles.Add(new RowStyle());
            this.m_tblColsStyles.Controls.Add(this.m_lblBackColor,       0, 0);
            this.m_tblColsStyles.Controls.Add(this.m_lblVisualStyle,     0, 1);
            this.m_tblColsStyles.Controls.Add(this.m_lblVisualStylePerc, 0, 2);
            this.m_tblColsStyles.Controls.Add(this.m_lblVisualStyleAngle,0, 3);
            this.m_tblColsStyles.Controls.Add(this.m_lblForeColor,       0, 4);
            this.m_tblColsStyles.Controls.Add(this.m_lblBorderColor,     0, 5);
            this.m_tblColsStyles.Controls.Add(this.m_lblRoundType,       0, 6);
            this.m_tblColsStyles.Controls.Add(this.m_lblRoundIntens,     0, 7);
            this.m_tblColsStyles.Controls.Add(this.m_lblPreview,         0, 8);
            this.m_tblColsStyles.Controls.Add(this.m_cctlBackColor,      1, 0);
            this.m_tblColsStyles.Controls.Add(this.m_cbxVisualStyle,     1, 1);
            this.m_tblColsStyles.Controls.Add(this.m_nudVisualStylePerc, 1, 2);
            this.m_tblColsStyles.Controls.Add(this.m_nudVisualStyleAngle,1, 3);
            this.m_tblColsStyles.Controls.Add(this.m_cctlForeColor,      1, 4);
            this.m_tblColsStyles.Controls.Add(this.m_cctlBorderColor,    1, 5);
            this.m_tblColsStyles.Controls.Add(this.m_cbxRoundType,       1, 6);
            this.m_tblColsStyles.Controls.Add(this.m_cbxRoundIntens,     1, 7);
            this.m_tblColsStyles.Controls.Add(this.m_vsPreview,          1, 8);
            this.m_tblColsStyles.Name     = "tableColSty";
            this.m_tblColsStyles.TabIndex = 1;
            this.m_tblColsStyles.Dock     = DockStyle.Top;

            this.m_tblMain.AutoSize   = true;
            this.m_tblMain.Padding    = new Padding(0);
            this.m_tblMain.Margin     = new Padding(0);
            this.m_tblMain.ColumnCount= 2;
            // The tree gets 40 percent of the width and the editor grid 60 percent.
            this.m_tblMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40F));
            this.m_tblMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 60F));
            this.m_tblMain.RowCount   = 1;
            this.m_tblMain.RowStyles.Add(new RowStyle());
            this.m_tblMain.Controls.Add(this.m_trvElements,   0, 0);
            this.m_tblMain.Controls.Add(this.m_tblColsStyles, 1, 0);
            // Width is taken from the current client area and height is fixed at 250; the
            // left/right anchor then stretches the table with the page.
            this.m_tblMain.Size       = new Size(ClientRectangle.Width, 250);
            // Placed directly under the list caption. The caption's location is left at its
            // default, so its Bottom comes from the size set above.
            this.m_tblMain.Location   = new System.Drawing.Point(0, m_lblElementList.Bottom);
            this.m_tblMain.Anchor     = AnchorStyles.Top|AnchorStyles.Left|AnchorStyles.Right;
            this.m_tblMain.TabIndex   = 0;
                                        
            this.Controls.AddRange(new Control[] { m_tblMain, m_lblElementList});

            // Runs before layout resumes. It selects the first root, which has no tag, so the
            // editors start out blank and disabled.
            ResetForNewTheme();
            // Each container resumes and lays itself out once, inner table first, then the outer
            // table, then the page.
            this.m_tblColsStyles.ResumeLayout(false);
            this.m_tblColsStyles.PerformLayout();
            this.m_tblMain.ResumeLayout(false);
            this.m_tblMain.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Adds no checks of its own; OnClick_btnAccept relies on the base validation throwing
        /// CXStnException.
        /// </summary>
        internal override void CheckValues() {
            base.CheckValues();
        }

        // Copies the edited values back to the active theme.
        internal override void AcceptValues() {
            // A null node walks every root, so all edits are copied regardless of the current
            // selection or modifier keys.
            AcceptColsStylesValues(null);
        }

        /// <summary>
        /// With exactly Control held, only the selected node and its descendants are reset.
        /// Otherwise, or when nothing is selected, the whole tree is reset. Resetting touches
        /// working elements only. PrepareForEdit then reloads the editors so they show the restored
        /// values for the selected node.
        /// </summary>
        protected override void SetStandardValues() {
            TreeNode tn = m_trvElements.SelectedNode;
            // This is an equality test, not a flag test: Control combined with Shift or Alt counts
            // as no modifier and resets the whole tree.
            if (Control.ModifierKeys == Keys.Control) {
                SetColsStylesStandards(tn);
            }
            else {
                SetColsStylesStandards(null);
            }
            if (tn != null) {
                PrepareForEdit(tn.Tag);
            }
        }

        internal override void CalcLayout() {
        }

        #endregion

        #region Colors & Styles Support Methods

        /// <summary>
        /// Copies working into active for the subtree at aNode (null means all roots). It then
        /// raises the colors-changed event on the working theme and on the active instance, even
        /// when the subtree holds no tagged node. Example: Control+accept on the sub-menu group
        /// copies 11 relations: 4 drop-down colors, 4 item states and 3 image states.
        /// </summary>
        private void AcceptColsStylesValues(TreeNode aNode) {
            RecursiveAcceptColsStylesValues(aNode);
            
            m_workingTheme.FireColorsChangedEvent();

            CXUITheme.SInst.FireColorsChangedEvent();
        }

        /// <summary>
        /// Same walk as DisposeTreeViewTags: each node's own relation is accepted before its
        /// children's, and untagged group nodes are only traversed.
        /// </summary>
        private void RecursiveAcceptColsStylesValues(TreeNode aNode) {
            if (aNode == null) {
                foreach (TreeNode child in m_trvElements.Nodes) {
                    RecursiveAcceptColsStylesValues(child);
                }
            }
            else {
                if (aNode.Tag != null) {
                    StyleRelation sr = aNode.Tag as StyleRelation;
                    if (sr != null) {
                        sr.AcceptValues();
                    }
                }
                foreach (TreeNode child in aNode.Nodes) {
                    RecursiveAcceptColsStylesValues(child);
                }
            }
        }

        /// <summary>
        /// Same walk, calling ResetToStandards on each tagged node, which acts on the working
        /// element only.
        /// </summary>
        private void SetColsStylesStandards(TreeNode aNode) {
            if (aNode == null) {
                foreach (TreeNode child in m_trvElements.Nodes) {
                    SetColsStylesStandards(child);
                }
            }
            else {
                if (aNode.Tag != null) {
                    StyleRelation sr = aNode.Tag as StyleRelation;
                    if (sr != null) {
                        sr.ResetToStandards();
                    }
                }
                foreach (TreeNode child in aNode.Nodes) {
                    SetColsStylesStandards(child);
                }
            }
        }

        /// <summary>
        /// Chooses the editor set by the working element's runtime type, tested in this order:
        /// CXUIColor enables back color only, CXStyledBordered enables all editors, and
        /// CXStyledContent enables all but border color and rounding. Because `as` also matches
        /// subclasses, an earlier test wins for an element that satisfies several. A null argument
        /// or a tag that is not a StyleRelation blanks everything.
        /// </summary>
        private void PrepareForEdit(Object anElement) {
            StyleRelation sr = null;
            if (anElement != null) {
                sr = anElement as StyleRelation;
            }
            if (sr == null) {
                PrepareForNullEdit();
            }
            else {
                CXUIColor uic = sr.WorkingElement as CXUIColor;
                if (uic != null) {
                    PrepareForColorEdit(uic);
                }
                else {
                    CXStyledBordered sb = sr.WorkingElement as CXStyledBordered;
                    if (sb != null) {
                        PrepareForBorderedEdit(sb);
                    }
                    else {
                        CXStyledContent sc = sr.WorkingElement as CXStyledContent;
                        if (sc != null) {
                            PrepareForContentEdit(sc);
                        }
                        else {
                            CXStyledArea sa = sr.WorkingElement as CXStyledArea;
                            if (sa != null) {
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Blanks and disables every editor. PrepareForEdit calls this only when the selected
        /// node's tag is not a StyleRelation, so the change handlers raised by these assignments
        /// find no current relation and write nothing into either theme.
        /// </summary>
        private void PrepareForNullEdit() {
            SetColorCtlValue(m_cctlBackColor, null, m_lblBackColor);
            SetColorCtlValue(m_cctlForeColor, null, m_lblForeColor);
            SetColorCtlValue(m_cctlBorderColor, null, m_lblBorderColor);
            m_cbxVisualStyle.SelectedItem  = null;
            SetCtlEnabled(false, m_cbxVisualStyle, m_lblVisualStyle);
            m_nudVisualStylePerc.Value    = 0;
            SetCtlEnabled(false, m_nudVisualStylePerc, m_lblVisualStylePerc);
            m_nudVisualStyleAngle.Value   = 0;
            SetCtlEnabled(false, m_nudVisualStyleAngle, m_lblVisualStyleAngle);
            m_cbxRoundType.SelectedItem     = null;
            SetCtlEnabled(false, m_cbxRoundType, m_lblRoundType);
            m_cbxRoundIntens.SelectedItem   = null;
            SetCtlEnabled(false, m_cbxRoundIntens, m_lblRoundIntens);
            m_vsPreview.ShowSampleText      = false;
        }

        /// <summary>
        /// A plain color uses only the back-color editor; all style editors are cleared and
        /// disabled, and the preview drops its sample text.
        /// </summary>
        private bool PrepareForColorEdit(CXUIColor aColor) {
            if (aColor == null) {
                return false;
            }
            SetColorCtlValue(m_cctlBackColor, aColor, m_lblBackColor);
            SetColorCtlValue(m_cctlForeColor, null, m_lblForeColor);
            SetColorCtlValue(m_cctlBorderColor, null, m_lblBorderColor);
            m_cbxVisualStyle.SelectedItem = null;
            SetCtlEnabled(false, m_cbxVisualStyle, m_lblVisualStyle);
            m_nudVisualStylePerc.Value = 0;
            SetCtlEnabled(false, m_nudVisualStylePerc, m_lblVisualStylePerc);
            m_nudVisualStyleAngle.Value = 0;
            SetCtlEnabled(false, m_nudVisualStyleAngle, m_lblVisualStyleAngle);
            m_cbxRoundType.SelectedItem = null;
            SetCtlEnabled(false, m_cbxRoundType, m_lblRoundType);
            m_cbxRoundIntens.SelectedItem = null;
            SetCtlEnabled(false, m_cbxRoundIntens, m_lblRoundIntens);
            m_vsPreview.ShowSampleText = false;
            return true;
        }

        /// <summary>
        /// Content elements have a background, foreground, visual style, percentage and angle, but
        /// no border color or rounding. Setting a spinner's Value raises its ValueChanged handler,
        /// which writes the same value back into this element.
        /// </summary>
        private bool PrepareForContentEdit(CXStyledContent aStyledContent) {
            if (aStyledContent == null) {
                return false;
            }
            SetColorCtlValue(m_cctlBackColor, aStyledContent.CoreColor, m_lblBackColor);
            SetColorCtlValue(m_cctlForeColor, aStyledContent.CoreForeColor, m_lblForeColor);
            SetColorCtlValue(m_cctlBorderColor, null, m_lblBorderColor);
            PrefStyleUtil.SetCbxVisualStyle(m_cbxVisualStyle, aStyledContent.CoreVisualStyle);
            SetCtlEnabled(true, m_cbxVisualStyle, m_lblVisualStyle);
            // NumericUpDown throws ArgumentOutOfRangeException for a value outside
            // Minimum..Maximum, so CorePercentage must lie between -1 and 100 here and CoreAngle
            // between -1 and 359.
            m_nudVisualStylePerc.Value = aStyledContent.CorePercentage;
            // Assigned explicitly after the spinner, so the field holds the element's own value
            // even when it is -1 and the handler has switched the display to the standard.
            m_visualStylePerc = aStyledContent.CorePercentage;
            SetCtlEnabled(true, m_nudVisualStylePerc, m_lblVisualStylePerc);
            PrefStyleUtil.SyncCtlForeColor(m_nudVisualStylePerc, m_visualStylePerc, true);
            m_nudVisualStyleAngle.Value = (Int32)aStyledContent.CoreAngle;
            m_visualStyleAngle = (Int32)aStyledContent.CoreAngle;
            SetCtlEnabled(true, m_nudVisualStyleAngle, m_lblVisualStyleAngle);
            PrefStyleUtil.SyncCtlForeColor(m_nudVisualStyleAngle, m_visualStyleAngle, true);
            m_cbxRoundType.SelectedItem = null;
            SetCtlEnabled(false, m_cbxRoundType, m_lblRoundType);
            m_cbxRoundIntens.SelectedItem = null;
            SetCtlEnabled(false, m_cbxRoundIntens, m_lblRoundIntens);
            m_vsPreview.ShowSampleText = true;
            return true;
        }

        /// <summary>
        /// Loads all editors. It follows the same spinner sequence as PrepareForContentEdit, with
        /// the same ranges, and additionally sets border color, round type and round intensity.
        /// </summary>
        private bool PrepareForBorderedEdit(CXStyledBordered aStyledBordered) {
            if (aStyledBordered == null) {
                return false;
            }
            SetColorCtlValue(m_cctlBackColor,   aStyledBordered.CoreColor, m_lblBackColor);
            SetColorCtlValue(m_cctlForeColor,   aStyledBordered.CoreForeColor, m_lblForeColor);
            SetColorCtlValue(m_cctlBorderColor, aStyledBordered.CoreBorderColor, m_lblBorderColor);
            PrefStyleUtil.SetCbxVisualStyle(m_cbxVisualStyle,  aStyledBordered.CoreVisualStyle);
            SetCtlEnabled(true, m_cbxVisualStyle, m_lblVisualStyle);
            m_nudVisualStylePerc.Value = aStyledBordered.CorePercentage;
            m_visualStylePerc = aStyledBordered.CorePercentage;
            SetCtlEnabled(true, m_nudVisualStylePerc, m_lblVisualStylePerc);
            PrefStyleUtil.SyncCtlForeColor(m_nudVisualStylePerc, m_visualStylePerc, true);
            m_nudVisualStyleAngle.Value = (Int32)aStyledBordered.CoreAngle;
            m_visualStyleAngle = (Int32)aStyledBordered.CoreAngle;
            SetCtlEnabled(true, m_nudVisualStyleAngle, m_lblVisualStyleAngle);
            PrefStyleUtil.SyncCtlForeColor(m_nudVisualStyleAngle, m_visualStyleAngle, true);
            PrefStyleUtil.SetCbxRoundType(m_cbxRoundType, aStyledBordered.CoreRoundedType);
            SetCtlEnabled(true, m_cbxRoundType, m_lblRoundType);
            PrefStyleUtil.SetCbxRoundIntens(m_cbxRoundIntens, aStyledBordered.CoreRoundedIntens);
            SetCtlEnabled(true, m_cbxRoundIntens, m_lblRoundIntens);
            m_vsPreview.ShowSampleText = true;
            return true;
        }

        /// <summary>
        /// StandardColor is cleared in both branches. A null color empties and disables the control
        /// and greys its caption. Otherwise the control shows the element's CoreValue and the
        /// caption takes the page's ForeColor.
        /// </summary>
        private void SetColorCtlValue(CXColorControl aColCtl, CXUIColor aCXColor, Label aLabel) {
            if (aCXColor == null) {
                aColCtl.StandardColor = Color.Empty;
                aColCtl.CurrentColor = Color.Empty;
                aColCtl.Enabled = false;
                aLabel.ForeColor = m_disabledLabelColor;
            }
            else {        
                aColCtl.StandardColor = Color.Empty;
                aColCtl.CurrentColor = aCXColor.CoreValue;
                aColCtl.Enabled = true;
                aLabel.ForeColor = ForeColor;
            }
        }

        /// <summary>
        /// Keeps each editor's caption color in step with its enabled state, using the precomputed
        /// disabled color.
        /// </summary>
        private void SetCtlEnabled(bool aState, Control aCtl, Label aLabel) {
            aCtl.Enabled = aState;
            if (aState) {
                aLabel.ForeColor = ForeColor;
            }
            else {
                aLabel.ForeColor = m_disabledLabelColor;
            }
        }

        #endregion
        
        /// <summary>
        /// Selects the first root, the untagged colors group. When that changes the selection,
        /// OnAfterSelect_trvElements blanks the editors and syncs the preview. The existing nodes
        /// and their relations are kept. Nodes[0] needs at least one root, and InitElementList
        /// always adds nine.
        /// </summary>
        public void ResetForNewTheme() {
            m_trvElements.SelectedNode = m_trvElements.Nodes[0];
        }

        /// <summary>
        /// Relation of the selected node, or null when nothing is selected or the node is an
        /// untagged group. Every editor handler reads it to find its write target.
        /// </summary>
        private StyleRelation CurrentStyleRelation {
            get {
                StyleRelation sr = null;
                if (m_trvElements.SelectedNode != null 
                    && m_trvElements.SelectedNode.Tag != null) {
                    sr = m_trvElements.SelectedNode.Tag as StyleRelation;
                }
                return sr;
            }
        }

        /// <summary>
        /// Rebuilds every preview property from the editors rather than from the element, so it
        /// shows exactly what PrepareForEdit just loaded. A visual style of None is drawn as Flat,
        /// and the spinner decimals are cast to whole numbers.
        /// </summary>
        private void SyncPreview() {
            m_vsPreview.BackColor = m_cctlBackColor.SelectedColor;
            CXVisualControlStyle cxVCS = PrefStyleUtil.GetVisualStyleFrom(m_cbxVisualStyle);
            if (cxVCS == CXVisualControlStyle.None) {
                cxVCS = CXVisualControlStyle.Flat;
            }
            m_vsPreview.VisualStyle = cxVCS;
            m_vsPreview.VisualStylePercentage = (Int32)m_nudVisualStylePerc.Value;
            m_vsPreview.VisualStyleAngle = (Int32)m_nudVisualStyleAngle.Value;
            m_vsPreview.ForeColor = m_cctlForeColor.SelectedColor;
            m_vsPreview.BorderColor = m_cctlBorderColor.SelectedColor;
            m_vsPreview.RoundType = PrefStyleUtil.GetRoundType(m_cbxRoundType);
            m_vsPreview.RoundIntens = PrefStyleUtil.GetRoundIntens(m_cbxRoundIntens);
        }

        #region External Event Handlers (overridden)

        /// <summary>
        /// The disabled caption color derives from BackColor, so it is recomputed here;
        /// OnForeColorChanged does the same for ForeColor.
        /// </summary>
        protected override void OnBackColorChanged(EventArgs e) {
            base.OnBackColorChanged(e);
            InitDisabledLabelColor();
        }

        protected override void OnForeColorChanged(EventArgs e) {
            base.OnForeColorChanged(e);
            InitDisabledLabelColor();
        }

        /// <summary>
        /// CheckValues runs first, so a CXStnException from validation stops the accept before
        /// anything is copied and is shown as an input error. With exactly Control held, only the
        /// selected subtree is accepted. Without Control, or with no selection, the whole tree is
        /// accepted.
        /// </summary>
        protected override void OnClick_btnAccept(object sender, EventArgs e) {
            try {
                CheckValues();
                TreeNode tn = m_trvElements.SelectedNode;
                if (Control.ModifierKeys == Keys.Control) {
                    AcceptColsStylesValues(tn);
                }
                else {
                    AcceptColsStylesValues(null);
                }
            } 
            catch (CXStnException cieX) {
                CXMessageBox.ShowInputErrorMessage(cieX);
            }
        }
        #endregion

        #region Control Event Handlers

        /// <summary>
        /// Loads the newly selected node's working element into the editors, then rebuilds the
        /// whole preview from them. A null selection and untagged group nodes both end in
        /// PrepareForNullEdit.
        /// </summary>
        private void OnAfterSelect_trvElements(object sender, TreeViewEventArgs e) {
            TreeNode tn = m_trvElements.SelectedNode;
            if (tn != null) {
                PrepareForEdit(tn.Tag);
            }
            else {
                PrepareForEdit(null);
            }
            SyncPreview();
        }

        /// <summary>
        /// Color.Empty makes the control fall back to its parent's text color while it has focus,
        /// replacing any ForeColor assigned to it earlier.
        /// </summary>
        private void OnEnter_ForFontColor(object sender, EventArgs e) {
            Control ctl = sender as Control;
            if (ctl != null) {
                ctl.ForeColor = Color.Empty;
            }
        }

        /// <summary>
        /// The preview takes SelectedColor while the element takes CurrentColor. A plain CXUIColor
        /// is written through Value, and a styled area gets its nested CoreColor.CoreValue written
        /// instead. Nothing is written when no relation is selected.
        /// </summary>
        private void OnCurrentColorChanged_cctlBackColor(object sender, EventArgs e) {
            m_vsPreview.BackColor = m_cctlBackColor.SelectedColor;
            StyleRelation sr = CurrentStyleRelation;
            if (sr != null) {
                CXUIColor uic = sr.WorkingElement as CXUIColor;
                if (uic != null) {
                    uic.Value = m_cctlBackColor.CurrentColor;
                }
                else {
                    CXStyledArea sa = sr.WorkingElement as CXStyledArea;
                    if (sa != null) {
                        sa.CoreColor.CoreValue = m_cctlBackColor.CurrentColor;
                    }
                }
            }
        }

        /// <summary>
        /// Only CXStyledContent elements take a foreground color. For a plain color the editor is
        /// disabled, so normally only the preview would change.
        /// </summary>
        private void OnCurrentColorChanged_cctlForeColor(object sender, EventArgs e) {
            m_vsPreview.ForeColor = m_cctlForeColor.SelectedColor;
            StyleRelation sr = CurrentStyleRelation;
            if (sr != null) {
                CXStyledContent sc = sr.WorkingElement as CXStyledContent;
                if (sc != null) {
                    sc.CoreForeColor.CoreValue = m_cctlForeColor.CurrentColor;
                }
            }
        }

        /// <summary>
        /// Only CXStyledBordered elements take a border color; for other element types only the
        /// preview is updated.
        /// </summary>
        private void OnCurrentColorChanged_cctlBorderColor(object sender, EventArgs e) {
            m_vsPreview.BorderColor = m_cctlBorderColor.SelectedColor;
            StyleRelation sr = CurrentStyleRelation;
            if (sr != null) {
                CXStyledBordered sb = sr.WorkingElement as CXStyledBordered;
                if (sb != null) {
                    sb.CoreBorderColor.CoreValue = m_cctlBorderColor.CurrentColor;
                }
            }
        }
        /// <summary>
        /// The preview shows None as Flat, but the element receives the raw combo value. Choosing
        /// None therefore stores None, while the preview displays Flat.
        /// </summary>
        private void OnSelectedIndexChanged_cbxVisualStyle(object sender, EventArgs e) {
            PrefStyleUtil.SyncVisualStyleCtlForeColor(m_cbxVisualStyle, true);
            CXVisualControlStyle cxVCS = PrefStyleUtil.GetVisualStyleFrom(m_cbxVisualStyle);
            if (cxVCS == CXVisualControlStyle.None) {
                cxVCS = CXVisualControlStyle.Flat;
            }
            m_vsPreview.VisualStyle = cxVCS;
            StyleRelation sr = CurrentStyleRelation;
            if (sr != null) {
                CXStyledArea sb = sr.WorkingElement as CXStyledArea;
                if (sb != null) {
                    sb.CoreVisualStyle = PrefStyleUtil.GetVisualStyleFrom(m_cbxVisualStyle);
                }
            }
        }

        /// <summary>
        /// Counterpart to the change handler's call, made with false when focus leaves the combo;
        /// the round-type and round-intensity Leave handlers follow the same pattern.
        /// </summary>
        private void OnLeave_cbxVisualStyle(object sender, EventArgs e) {
            PrefStyleUtil.SyncVisualStyleCtlForeColor(m_cbxVisualStyle, false);
        }

        /// <summary>
        /// The round type goes to the preview and, only for CXStyledBordered elements, to the
        /// working element.
        /// </summary>
        private void OnSelectedIndexChanged_cbxRoundType(object sender, EventArgs e) {
            PrefStyleUtil.SyncVisualStyleCtlForeColor(m_cbxRoundType, true);
            m_vsPreview.RoundType = PrefStyleUtil.GetRoundType(m_cbxRoundType);
            StyleRelation sr = CurrentStyleRelation;
            if (sr != null) {
                CXStyledBordered sb = sr.WorkingElement as CXStyledBordered;
                if (sb != null) {
                    sb.CoreRoundedType = PrefStyleUtil.GetRoundType(m_cbxRoundType);
                }
            }
        }

        private void OnLeave_cbxRoundType(object sender, EventArgs e) {
            PrefStyleUtil.SyncVisualStyleCtlForeColor(m_cbxRoundType, false);
        }

        /// <summary>
        /// Same pattern as the round-type handler, for the rounding intensity.
        /// </summary>
        private void OnSelectedIndexChanged_cbxRoundIntens(object sender, EventArgs e) {
            PrefStyleUtil.SyncVisualStyleCtlForeColor(m_cbxRoundIntens, true);
            m_vsPreview.RoundIntens = PrefStyleUtil.GetRoundIntens(m_cbxRoundIntens);
            StyleRelation sr = CurrentStyleRelation;
            if (sr != null) {
                CXStyledBordered sb = sr.WorkingElement as CXStyledBordered;
                if (sb != null) {
                    sb.CoreRoundedIntens = PrefStyleUtil.GetRoundIntens(m_cbxRoundIntens);
                }
            }
        }

        private void OnLeave_cbxRoundIntens(object sender, EventArgs e) {
            PrefStyleUtil.SyncVisualStyleCtlForeColor(m_cbxRoundIntens, false);
        }

        /// <summary>
        /// Example: stepping from 0 to -1 with a styled area selected. The field becomes -1, the
        /// guard drops, and Value is set to PercentageStn. The nested ValueChanged leaves the field
        /// at -1, writes -1 to CorePercentage and shows the standard in the preview. Once the guard
        /// is raised again, the outer call repeats those last steps. The spinner then displays the
        /// standard while CorePercentage holds -1.
        /// </summary>
        private void OnValueChanged_nudVisualStylePerc(object sender, EventArgs e) {
            if (m_percChangeWithEventHandling) {
                m_visualStylePerc = (Int32)m_nudVisualStylePerc.Value;
            }
            StyleRelation sr = CurrentStyleRelation;
            CXStyledArea sa = null;
            if (sr != null) {
                sa = sr.WorkingElement as CXStyledArea;
            }
            // -1 never stays visible: it is swapped at once for the element's standard, or for 0
            // when no styled area is selected.
            if (m_nudVisualStylePerc.Value == -1) {
                m_percChangeWithEventHandling = false;
                if (sa != null) {
                    m_nudVisualStylePerc.Value = (Decimal)sa.PercentageStn;
                }
                else {
                    m_nudVisualStylePerc.Value = 0;
                }
                m_percChangeWithEventHandling = true;
            }
            PrefStyleUtil.SyncCtlForeColor(m_nudVisualStylePerc, m_visualStylePerc, true);
            m_vsPreview.VisualStylePercentage = (Int32)m_nudVisualStylePerc.Value;
            if (sa != null) {
                // Written from the field, not from the spinner, so the -1 sentinel is what gets
                // stored after the display switch.
                sa.CorePercentage = m_visualStylePerc;
            }
        }

        private void OnLeave_nudVisualStylePerc(object sender, EventArgs e) {
            PrefStyleUtil.SyncCtlForeColor(m_nudVisualStylePerc, m_visualStylePerc, false);
        }

        /// <summary>
        /// Mirrors the percentage handler, including the shared guard flag. The fallback display is
        /// AngleStn, or 90 when no styled area is selected, and CoreAngle receives
        /// m_visualStyleAngle, which may be -1.
        /// </summary>
        private void OnValueChanged_nudVisualStyleAngle(object sender, EventArgs e) {
            if (m_percChangeWithEventHandling) {
                m_visualStyleAngle = (Int32)m_nudVisualStyleAngle.Value;
            }
            StyleRelation sr = CurrentStyleRelation;
            CXStyledArea sa = null;
            if (sr != null) {
                sa = sr.WorkingElement as CXStyledArea;
            }
            if (m_nudVisualStyleAngle.Value == -1) {
                m_percChangeWithEventHandling = false;
                if (sa != null) {
                    m_nudVisualStyleAngle.Value = (Decimal)(Int32)sa.AngleStn;
                }
                else {
                    // Display fallback when the selection has no styled area.
                    m_nudVisualStyleAngle.Value = 90;
                }
                m_percChangeWithEventHandling = true;
            }

            PrefStyleUtil.SyncCtlForeColor(m_nudVisualStyleAngle, m_visualStyleAngle, true);
            m_vsPreview.VisualStyleAngle = (Int32)m_nudVisualStyleAngle.Value;
            if (sa != null) {
                sa.CoreAngle = m_visualStyleAngle;
            }
        }

        /// <summary>
        /// Counterpart to the change handler's call, made with false when focus leaves the angle
        /// spinner.
        /// </summary>
        private void OnLeave_nudVisualStyleAngle(object sender, EventArgs e) {
            PrefStyleUtil.SyncCtlForeColor(m_nudVisualStyleAngle, m_visualStyleAngle, false);
        }

        #endregion

        /// <summary>
        /// Pairs an element of the working theme with the element at the same path in the active
        /// theme. Reset acts on the working side only, and AcceptValues copies working into active.
        /// Only CXUIColor and CXStyledArea, including subclasses, are handled; both methods ignore
        /// any other element type.
        /// </summary>
        public class StyleRelation {
            private Object m_workingElement; 
            private Object m_activeElement;

            public StyleRelation(Object aWorkingElement, Object anActiveElement) {
                m_workingElement = aWorkingElement;
                m_activeElement  = anActiveElement;
            }

            public Object WorkingElement { get { return m_workingElement; } }
            public Object ActiveElement { get { return m_activeElement; } }

            /// <summary>
            /// Drops both references so the tree no longer keeps either theme's elements alive; the
            /// elements themselves are left untouched.
            /// </summary>
            internal void L_Dispose() {
                m_workingElement = null;
                m_activeElement = null;
            }

            /// <summary>
            /// Delegates to the working element's own ResetToStandards. The active element keeps
            /// its values until AcceptValues runs.
            /// </summary>
            internal void ResetToStandards() {
                CXUIColor uic = m_workingElement as CXUIColor;
                if (uic != null) {
                    uic.ResetToStandards();
                }
                else {
                    CXStyledArea sa = m_workingElement as CXStyledArea;
                    if (sa != null) {
                        sa.ResetToStandards();
                    }
                }
            }

            /// <summary>
            /// The cast assumes the working element has the same type as the active one. That holds
            /// for every pair built in this page, because both halves come from the same property
            /// path.
            /// </summary>
            internal void AcceptValues() {
                CXUIColor uic = m_activeElement as CXUIColor;
                if (uic != null) {
                    uic.CopyFrom((CXUIColor)m_workingElement);
                }
                else {
                    CXStyledArea sa = m_activeElement as CXStyledArea;
                    if (sa != null) {
                        sa.CopyFrom((CXStyledArea)m_workingElement);
                    }
                }
            }
        }
    }
}
