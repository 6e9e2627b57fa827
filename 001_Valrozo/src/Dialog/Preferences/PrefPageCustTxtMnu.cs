/*
 * A preferences page for editing a tree of custom context-menu entries: items that carry an
 * ordered list of commands, categories that hold sub-entries, and separators. AddControls builds
 * the controls and fills a TreeView from clones of the provider's entries. From then on, tree and
 * list selection drive the Sync* methods, which enable the edit controls and fill them from the
 * selected entry or command. The edit handlers write user changes back into the cloned entries and
 * mirror them in the tree and list view. AcceptValues later copies the tree's root entries into
 * the provider's list and rebuilds the menu, but only when they differ. Two flags, m_progSetVals
 * and m_itemMoving, stop the sync code and the handlers from feeding back into each other.
 */
namespace Valrozo.Dialog.Preferences
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Valrozo.CYREZA;
    using Valrozo.CYREZA.Ctls.CtxMenu;
    using Valrozo.CYREZA.Theme;
    using Valrozo.CYREZA.Utils;
    /// <summary>
    /// Preference page for the custom context text menu.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability",
                                                     "CA1506",
                                                     Justification = "Method contains only instantiations.")]
    public class PrefPageCustTxtMnu : PreferencesPage
    {
        private Label m_lblCustMnus;
        /// <summary>
        /// Each node's Tag holds the menu entry it shows, and every edit goes through that Tag.
        /// Because of this, the tree is the working copy of the whole menu until AcceptValues runs.
        /// </summary>
        private TreeView m_trvCustMnus = null;
        private Button m_btnMnuEntryNew;
        private Button m_btnMnuEntryUp;
        private Button m_btnMnuEntryDown;
        private Button m_btnMnuEntryDel;
        private Label m_lblMnuItemTxt;
        private TextBox m_txbMnuItemTxt;

        /// <summary>
        /// Has one row per command of the selected menu item, in the same order as that item's
        /// CmdList. Row index and list index are used interchangeably, so every insert, move or
        /// delete changes both at the same position.
        /// </summary>
        private ListView m_lvMnuItemCmds;
        private ColumnHeader m_lvchdMnuItemCmdTxt;
        private ColumnHeader m_lvchdMnuItemCmdRep;
        private ColumnHeader m_lvchdMnuItemCmdCPg;
        private Button m_btnMnuItemCmdNew;
        private Button m_btnMnuItemCmdUp;
        private Button m_btnMnuItemCmdDown;
        private Button m_btnMnuItemCmdDel;
        private Label m_lblMnuItemCmdTxt;
        private TextBox m_txbMnuItemCmdTxt;
        private Label m_lblMnuItemCmdRep;
        private TextBox m_txbMnuItemCmdRep;
        private Label m_lblMnuItemCmdCodePg;
        private ComboBox m_cxbMnuItemCmdCodePg;

        /// <summary>
        /// Created by InitializeComponent and disposed in Dispose(bool).
        /// </summary>
        private Container components = null;

        /// <summary>
        /// Set while the sync methods write into the edit controls. The TextChanged and
        /// SelectedIndexChanged handlers check it and skip their write-back, so refreshing the view
        /// never changes the model.
        /// </summary>
        private bool m_progSetVals = false;
        /// <summary>
        /// Set by MoveCmd for the whole of a command move. SyncCurrentMnuItemCmd does nothing while
        /// it is set, so the selection events raised by removing and reinserting a list row do not
        /// refresh the command controls partway through the move.
        /// </summary>
        private bool m_itemMoving = false;

        /// <summary>
        /// Initializes a new instance of the PrefPageCustTxtMnu class.
        /// </summary>
        public PrefPageCustTxtMnu()
            : base(false)
        {
            // The component container must exist before late initialisation, because Dispose
            // relies on it.
            this.InitializeComponent();
            this.L_Init();
        }

        /// <summary>
        /// Resource management for Controls.
        /// Releases all resources used by this PrefPageCustTxtMnu.
        /// </summary>
        /// <param name="disposing">True to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only when called from Dispose(), not from a
            // finaliser.
            if (disposing)
            {
                // Call dispose on all components and free them
                // All GDI objects assigned to controls will be set to null
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            } // if

            base.Dispose(disposing);
        }

        /// <summary>
        /// Disposes non-.Net objects.
        /// </summary>
        public override void L_Dispose()
        {
            // The teardown runs only while L_Disposed is false. It undoes what AddControls set up:
            // the tree's selection handler, the code-page items and the button image.
            if (!this.L_Disposed)
            {
                this.m_trvCustMnus.AfterSelect -=
                    new TreeViewEventHandler(this.OnAfterSelect_trvCustMnus);

                // Drops the CXEncoding objects that InitCpSelector added.
                this.m_cxbMnuItemCmdCodePg.Items.Clear();

                // AddControls set this image as a clone of a theme image, so the page owns it. It
                // is detached from the button before it is disposed, so the button never keeps a
                // disposed image.
                Image chBoxImage = this.m_btnMnuEntryNew.Image;
                if (chBoxImage != null)
                {
                    this.m_btnMnuEntryNew.Image = null;
                    this.m_btnMnuEntryNew.ContextMenu = null;
                    chBoxImage.Dispose();
                    chBoxImage = null;
                } // if

                base.L_Dispose();
            }
        }

        /// <summary>
        /// Required method for designer support.
        /// </summary>
        /// <remarks>Do not remove, modify or relocate! (Do not even look at this method.)</remarks>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        /// <summary>
        /// Late initialization of the control.
        /// </summary>
        private void L_Init()
        {
        }

        /// <summary>
        /// Gets a context menu for adding new menu entries.
        /// </summary>
        /// <returns>A context menu strip.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability",
                                                         "CA1502",
                                                         Justification = "Acceptable for this method.")]
        private ContextMenuStrip GetNewMnuItemCtxMenu()
        {
            // Builds the drop-down that appears under the New button. All three items share one
            // click handler, and that handler tells them apart by the Name given as the fourth
            // argument ("item", "cat", "sep"). These names must match the switch in
            // OnClick_entryNewCtxMnu.
            ContextMenuStrip cxmResult = new ContextMenuStrip();

            ToolStripMenuItem tsmiHost = null;

            // Item
            tsmiHost = new ToolStripMenuItem(CXResMan.RM.GetString("dlgPrefCustTxtMnuNewEntryItem"),
                                             null,
                                             this.OnClick_entryNewCtxMnu,
                                             "item");
            cxmResult.Items.Add(tsmiHost);

            // Category
            tsmiHost = new ToolStripMenuItem(CXResMan.RM.GetString("dlgPrefCustTxtMnuNewEntryCat"),
                                             null,
                                             this.OnClick_entryNewCtxMnu,
                                             "cat");
            cxmResult.Items.Add(tsmiHost);

            // Separator
            tsmiHost = new ToolStripMenuItem(CXResMan.RM.GetString("dlgPrefCustTxtMnuNewEntrySep"),
                                             null,
                                             this.OnClick_entryNewCtxMnu,
                                             "sep");
            cxmResult.Items.Add(tsmiHost);
            // Uses the application menu font from the theme for the strip's items.
            cxmResult.Font = CXUITheme.Fonts.AppMenuFont;

            return cxmResult;
        }

        /// <summary>
        /// Fills the code page selector with encoding objects.
        /// </summary>
        private void InitCpSelector()
        {
            // Each combo item is a CXEncoding object, not a string. GetCodePageName and
            // SyncMnuItemCmdCtls search these items by CodePage, so the combo must be filled
            // before any command row is built.
            CXEncoding[] encoding = CXEncoding.GetCXEncodings();
            this.m_cxbMnuItemCmdCodePg.Items.AddRange(encoding);
        }

        /// <summary>
        /// Fills the menu entry view.
        /// </summary>
        private void FillView()
        {
            // Reads the provider's current entries. The two-argument overloads below do the actual
            // tree building.
            this.FillView(
                CXTextContextMenuController.Inst.CustomMenuProvider.MenuEntries);
        }

        /// <summary>
        /// Fills the menu entry view.
        /// </summary>
        /// <param name="aMnuEntryList">A list with menu entries to fill the view with.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability",
                                                        "CA2000",
                                                        Justification="Will be disposed by the TreeView object that holds it.")]
        private void FillView(List<CXGenCustCtxMenuEntry> aMnuEntryList)
        {
            // Each top-level entry is cloned, so the tree edits the clones and not the provider's
            // list. The provider only sees the changes when AcceptValues copies the tree's root
            // entries back.
            List<CXGenCustCtxMenuEntry> srtsLst =
                new List<CXGenCustCtxMenuEntry>();
            foreach (CXGenCustCtxMenuEntry entry in aMnuEntryList)
            {
                srtsLst.Add(entry.Clone());
            } // foreach

            // Fills the root collection of the tree from the cloned list.
            this.FillView(
                srtsLst, this.m_trvCustMnus.Nodes);
        }

        /// <summary>
        /// Fills the menu entry view.
        /// </summary>
        /// <param name="aMnuEntryList">A list with menu entries to fill the view with.</param>
        /// <param name="aNodeColl">The node collection to add the new nodes to.</param>
        private void FillView(List<CXGenCustCtxMenuEntry> aMnuEntryList,
                              TreeNodeCollection aNodeColl)
        {
            // Builds one node per entry, with the entry as its Tag. For a category it recurses
            // into SubEntries with the new node's child collection, so the nesting of the tree
            // matches the nesting of the entries. For example, a category with two items becomes
            // one node with two child nodes.
            TreeNode newNode = null;
            CXCustomCtxMenuCategory cat = null;
            foreach (CXGenCustCtxMenuEntry entry in aMnuEntryList)
            {
                newNode = new TreeNode(entry.MenuText);
                newNode.Tag = entry;
                aNodeColl.Add(newNode);

                cat = entry as CXCustomCtxMenuCategory;
                if (cat != null)
                {
                    this.FillView(cat.SubEntries, newNode.Nodes);
                } // if
            } // foreach
        }

        /// <summary>
        /// Adds all controls to the preferences page.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability",
                                                         "CA1502",
                                                         Justification = "Number of controls and their properties require many lines.")]
        protected override void AddControls()
        {
            ////                                                               ////
            #region Create control objects
            ////                                                               ////
            this.m_lblCustMnus = new Label();
            // All controls are created first, so the layout code below can read the position and
            // size of any of them.
            this.m_trvCustMnus = new TreeView();
            this.m_btnMnuEntryNew = new Button();
            this.m_btnMnuEntryUp = new Button();
            this.m_btnMnuEntryDown = new Button();
            this.m_btnMnuEntryDel = new Button();

            this.m_lblMnuItemTxt = new Label();
            this.m_txbMnuItemTxt = new TextBox();

            this.m_lvMnuItemCmds = new ListView();
            this.m_lvchdMnuItemCmdTxt = new ColumnHeader();
            this.m_lvchdMnuItemCmdRep = new ColumnHeader();
            this.m_lvchdMnuItemCmdCPg = new ColumnHeader();
            this.m_btnMnuItemCmdNew = new Button();
            this.m_btnMnuItemCmdUp = new Button();
            this.m_btnMnuItemCmdDown = new Button();
            this.m_btnMnuItemCmdDel = new Button();
            this.m_lblMnuItemCmdTxt = new Label();
            this.m_txbMnuItemCmdTxt = new TextBox();
            this.m_lblMnuItemCmdRep = new Label();
            this.m_txbMnuItemCmdRep = new TextBox();
            this.m_lblMnuItemCmdCodePg = new Label();
            this.m_cxbMnuItemCmdCodePg = new ComboBox();
            #endregion Create control objects

            // Layout stays suspended while sizes, locations and anchors are set, and it resumes
            // once all controls are added.
            this.SuspendLayout();
            ////                                                               ////
            #region Custom Menus
            ////                                                               ////
            this.m_lblCustMnus.Text = CXResMan.RM.GetString("dlgPrefCustTxtMnu");
            this.m_lblCustMnus.Size = new Size(200, 15);
            this.m_lblCustMnus.TabIndex = 0;

            // The tree is as tall as the column of buttons to its right: three button heights
            // (New, the Up/Down row, Delete) plus two gaps. For example, with 23 px buttons and 6
            // px spacing, the height is 23*3 + 6*2 = 81.
            int trvHeight = CXSystemDesign.StdDialogButtonSize.Height * 3 +
                            CXSystemDesign.STN_DLG_BTN_SPACING * 2;
            // The width leaves room for one standard button and one gap on the right. Together
            // with the Left|Right anchor, this keeps that space when the page is resized.
            this.m_trvCustMnus.Size =
                new Size(this.Width - CXSystemDesign.STN_DLG_BTN_WIDTH -
                         CXSystemDesign.STN_DLG_BTN_SPACING,
                         trvHeight);
            this.m_trvCustMnus.Location =
                new Point(0,
                          this.m_lblCustMnus.Bottom);
            this.m_trvCustMnus.Anchor =
                AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.m_trvCustMnus.TabIndex = 1;
            // Keeps the selected node highlighted while focus is in the text boxes that edit it.
            this.m_trvCustMnus.HideSelection = false;
            this.m_trvCustMnus.ShowLines = false;
            // Selection drives all the editing controls. Expanding or collapsing only changes
            // which nodes are visible, so those events refresh only the Up and Down buttons.
            this.m_trvCustMnus.AfterSelect +=
                new TreeViewEventHandler(this.OnAfterSelect_trvCustMnus);
            this.m_trvCustMnus.AfterExpand +=
                new TreeViewEventHandler(this.OnAfterExpandOrCollapse_trvCustMnus);
            this.m_trvCustMnus.AfterCollapse +=
                new TreeViewEventHandler(this.OnAfterExpandOrCollapse_trvCustMnus);


            CXUITheme.StyledElements.SetWinStyle(this.m_btnMnuEntryNew);
            this.m_btnMnuEntryNew.Size = CXSystemDesign.StdDialogButtonSize;

            // Every button in this column is placed relative to the tree's top edge or to the
            // button above it.
            int buttonTop = this.m_trvCustMnus.Top;

            this.m_btnMnuEntryNew.Text = CXResMan.RM.GetString("dlgPrefCustTxtMnuBtnNew");
            this.m_btnMnuEntryNew.Location = new Point(this.Width - this.m_btnMnuEntryNew.Width,
                                              buttonTop);
            this.m_btnMnuEntryNew.Anchor =
                AnchorStyles.Top | AnchorStyles.Right;
            this.m_btnMnuEntryNew.TabIndex = 2;
            this.m_btnMnuEntryNew.Click +=
                new EventHandler(this.OnClick_btnMnuEntryNew);
            // Clicking the button only shows this strip, positioned below the button (see
            // OnClick_btnMnuEntryNew). The strip is also set as the button's right-click menu.
            this.m_btnMnuEntryNew.ContextMenuStrip =
                this.GetNewMnuItemCtxMenu();
            // The theme image is cloned, so the copy can be disposed in L_Dispose without
            // affecting the shared theme image.
            this.m_btnMnuEntryNew.Image =
                (Image)CXUITheme.Images.SmallArrowDownControlText.Clone();
            this.m_btnMnuEntryNew.ImageAlign = ContentAlignment.MiddleRight;




            // Up and Down share one button width side by side. Up is left-aligned with New and
            // Down is right-aligned to the page edge. The division is integer division: a 75 px
            // button gives two 37 px buttons and a 1 px gap.
            int halfWidth = CXSystemDesign.StdDialogButtonSize.Width / 2;

            CXUITheme.StyledElements.SetWinStyle(this.m_btnMnuEntryUp);
            this.m_btnMnuEntryUp.Size =
                new Size(halfWidth,
                         CXSystemDesign.StdDialogButtonSize.Height);

            buttonTop = this.m_btnMnuEntryNew.Bottom + CXSystemDesign.STN_DLG_BTN_SPACING;

            this.m_btnMnuEntryUp.Text = CXResMan.RM.GetString("dlgPrefCustTxtMnuBtnUp");
            this.m_btnMnuEntryUp.Location = new Point(this.m_btnMnuEntryNew.Left,
                                                      buttonTop);
            this.m_btnMnuEntryUp.Anchor =
                AnchorStyles.Top | AnchorStyles.Right;
            this.m_btnMnuEntryUp.TabIndex = 3;
            this.m_btnMnuEntryUp.Click +=
                new EventHandler(this.OnClick_btnMnuEntryUp);
            // The Up, Down and Delete buttons start disabled. SyncMnuEntryBtns enables them once a
            // node is selected.
            this.m_btnMnuEntryUp.Enabled = false;

            CXUITheme.StyledElements.SetWinStyle(this.m_btnMnuEntryDown);
            this.m_btnMnuEntryDown.Size = this.m_btnMnuEntryUp.Size;

            this.m_btnMnuEntryDown.Text = CXResMan.RM.GetString("dlgPrefCustTxtMnuBtnDown");
            this.m_btnMnuEntryDown.Location = new Point(this.Width - this.m_btnMnuEntryDown.Width,
                                                        this.m_btnMnuEntryUp.Top);
            this.m_btnMnuEntryDown.Anchor =
                AnchorStyles.Top | AnchorStyles.Right;
            this.m_btnMnuEntryDown.TabIndex = 4;
            this.m_btnMnuEntryDown.Click +=
                new EventHandler(this.OnClick_btnMnuEntryDown);
            this.m_btnMnuEntryDown.Enabled = false;

            buttonTop = this.m_btnMnuEntryUp.Bottom + CXSystemDesign.STN_DLG_BTN_SPACING;

            CXUITheme.StyledElements.SetWinStyle(this.m_btnMnuEntryDel);
            this.m_btnMnuEntryDel.Size = CXSystemDesign.StdDialogButtonSize;

            this.m_btnMnuEntryDel.Text = CXResMan.RM.GetString("dlgPrefCustTxtMnuBtnDel");
            this.m_btnMnuEntryDel.Location = new Point(this.m_btnMnuEntryNew.Left,
                                              buttonTop);
            this.m_btnMnuEntryDel.Anchor =
                AnchorStyles.Top | AnchorStyles.Right;
            this.m_btnMnuEntryDel.TabIndex = 5;
            this.m_btnMnuEntryDel.Click +=
                new EventHandler(this.OnClick_btnMnuEntryDel);
            this.m_btnMnuEntryDel.Enabled = false;


            // The entry text label and box sit 5 px below the tree. The box has the same width as
            // the tree, so it stops short of the button column.
            buttonTop = this.m_trvCustMnus.Bottom + 5;
            this.m_lblMnuItemTxt.Text = CXResMan.RM.GetString("dlgPrefCustTxtMnuItemTxt");
            this.m_lblMnuItemTxt.Size = new Size(200, 15);
            this.m_lblMnuItemTxt.Location = new Point(0,
                                                      buttonTop);
            this.m_lblMnuItemTxt.TabIndex = 6;

            buttonTop = this.m_lblMnuItemTxt.Bottom + 1;
            this.m_txbMnuItemTxt.Size = new Size(this.m_trvCustMnus.Width, 22);
            this.m_txbMnuItemTxt.Location = new Point(0,
                                                      buttonTop);
            this.m_txbMnuItemTxt.Anchor =
                AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.m_txbMnuItemTxt.TabIndex = 7;
            // Stays disabled until SyncMnuItemTxtCtl finds a selected entry that is not a
            // separator.
            this.m_txbMnuItemTxt.Enabled = false;
            this.m_txbMnuItemTxt.TextChanged +=
                new EventHandler(this.OnTextChanged_txbMnuItemTxt);

            buttonTop = this.m_txbMnuItemTxt.Bottom + 5;
            // The column order (command text, replacement, code page) matches the order of the
            // sub-item strings in GetListViewItem. It also matches the sub-item indexes 0, 1 and 2
            // that the three edit handlers update.
            this.m_lvMnuItemCmds.Columns.AddRange(new ColumnHeader[] {
            this.m_lvchdMnuItemCmdTxt,
            this.m_lvchdMnuItemCmdRep,
            this.m_lvchdMnuItemCmdCPg});
            this.m_lvMnuItemCmds.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            // The command list takes the tree's size, so the lower block of list plus button
            // column repeats the geometry of the upper block.
            this.m_lvMnuItemCmds.Size = this.m_trvCustMnus.Size;
            this.m_lvMnuItemCmds.Location =
                new Point(0,
                          buttonTop);
            this.m_lvMnuItemCmds.Anchor =
                AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            // Single selection matters: every command handler reads only SelectedIndices[0].
            this.m_lvMnuItemCmds.MultiSelect = false;
            this.m_lvMnuItemCmds.Sorting = SortOrder.None;
            this.m_lvMnuItemCmds.TabIndex = 8;
            this.m_lvMnuItemCmds.UseCompatibleStateImageBehavior = false;
            this.m_lvMnuItemCmds.View = View.Details;
            this.m_lvMnuItemCmds.HideSelection = false;
            this.m_lvMnuItemCmds.Enabled = false;
            this.m_lvMnuItemCmds.SelectedIndexChanged +=
                new EventHandler(this.OnSelectedIndexChanged_lvMnuItemCmds);

            // The fixed column widths add up to 330 px. They are not anchored to the control's
            // width.
            this.m_lvchdMnuItemCmdTxt.Text = CXResMan.RM.GetString("dlgPrefCustTxtCmdTxtSh");
            this.m_lvchdMnuItemCmdTxt.Width = 160;
            this.m_lvchdMnuItemCmdRep.Text = CXResMan.RM.GetString("dlgPrefCustTxtCmdRepSh");
            this.m_lvchdMnuItemCmdRep.Width = 30;
            this.m_lvchdMnuItemCmdCPg.Text = CXResMan.RM.GetString("dlgPrefCustTxtCmdCPgSh");
            this.m_lvchdMnuItemCmdCPg.Width = 140;

            CXUITheme.StyledElements.SetWinStyle(this.m_btnMnuItemCmdNew);
            this.m_btnMnuItemCmdNew.Size = CXSystemDesign.StdDialogButtonSize;

            // The command buttons are stacked beside the list in the same way as the entry buttons
            // beside the tree.
            buttonTop = this.m_lvMnuItemCmds.Top;
            this.m_btnMnuItemCmdNew.Text = CXResMan.RM.GetString("dlgPrefCustTxtCmdBtnNew");
            this.m_btnMnuItemCmdNew.Location = new Point(this.Width - this.m_btnMnuItemCmdNew.Width,
                                                         buttonTop);
            this.m_btnMnuItemCmdNew.Anchor =
                AnchorStyles.Top | AnchorStyles.Right;
            this.m_btnMnuItemCmdNew.TabIndex = 9;
            this.m_btnMnuItemCmdNew.Click +=
                new EventHandler(this.OnClick_btnMnuItemCmdNew);
            this.m_btnMnuItemCmdNew.Enabled = false;


            CXUITheme.StyledElements.SetWinStyle(this.m_btnMnuItemCmdUp);
            this.m_btnMnuItemCmdUp.Size =
                new Size(halfWidth,
                         CXSystemDesign.StdDialogButtonSize.Height);

            buttonTop = this.m_btnMnuItemCmdNew.Bottom + CXSystemDesign.STN_DLG_BTN_SPACING;

            this.m_btnMnuItemCmdUp.Text = CXResMan.RM.GetString("dlgPrefCustTxtCmdBtnUp");
            this.m_btnMnuItemCmdUp.Location = new Point(this.m_btnMnuItemCmdNew.Left,
                                                        buttonTop);
            this.m_btnMnuItemCmdUp.Anchor =
                AnchorStyles.Top | AnchorStyles.Right;
            this.m_btnMnuItemCmdUp.TabIndex = 10;
            this.m_btnMnuItemCmdUp.Click +=
                new EventHandler(this.OnClick_btnMnuItemCmdUp);
            this.m_btnMnuItemCmdUp.Enabled = false;

            CXUITheme.StyledElements.SetWinStyle(this.m_btnMnuItemCmdDown);
            this.m_btnMnuItemCmdDown.Size = this.m_btnMnuItemCmdUp.Size;

            this.m_btnMnuItemCmdDown.Text = CXResMan.RM.GetString("dlgPrefCustTxtCmdBtnDown");
            this.m_btnMnuItemCmdDown.Location = new Point(this.Width - this.m_btnMnuItemCmdDown.Width,
                                                          this.m_btnMnuItemCmdUp.Top);
            this.m_btnMnuItemCmdDown.Anchor =
                AnchorStyles.Top | AnchorStyles.Right;
            this.m_btnMnuItemCmdDown.TabIndex = 11;
            this.m_btnMnuItemCmdDown.Click +=
                new EventHandler(this.OnClick_btnMnuItemCmdDown);
            this.m_btnMnuItemCmdDown.Enabled = false;

            buttonTop = this.m_btnMnuItemCmdUp.Bottom + CXSystemDesign.STN_DLG_BTN_SPACING;

            CXUITheme.StyledElements.SetWinStyle(this.m_btnMnuItemCmdDel);
            this.m_btnMnuItemCmdDel.Size = CXSystemDesign.StdDialogButtonSize;

            this.m_btnMnuItemCmdDel.Text = CXResMan.RM.GetString("dlgPrefCustTxtCmdBtnDel");
            this.m_btnMnuItemCmdDel.Location = new Point(this.m_btnMnuItemCmdNew.Left,
                                              buttonTop);
            this.m_btnMnuItemCmdDel.Anchor =
                AnchorStyles.Top | AnchorStyles.Right;
            this.m_btnMnuItemCmdDel.TabIndex = 12;
            this.m_btnMnuItemCmdDel.Click +=
                new EventHandler(this.OnClick_btnMnuItemCmdDel);
            this.m_btnMnuItemCmdDel.Enabled = false;




            // The command text box uses the full page width, because no button column sits beside
            // it.
            buttonTop = this.m_lvMnuItemCmds.Bottom + 5;
            this.m_lblMnuItemCmdTxt.Text = CXResMan.RM.GetString("dlgPrefCustTxtCmdTxtLg");
            this.m_lblMnuItemCmdTxt.Size = new Size(200, 15);
            this.m_lblMnuItemCmdTxt.Location = new Point(0,
                                                         buttonTop);
            this.m_lblMnuItemCmdTxt.TabIndex = 13;

            buttonTop = this.m_lblMnuItemCmdTxt.Bottom + 1;
            this.m_txbMnuItemCmdTxt.Size = new Size(this.Width, 22);
            this.m_txbMnuItemCmdTxt.Location = new Point(0,
                                                         buttonTop);
            this.m_txbMnuItemCmdTxt.Anchor =
                AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.m_txbMnuItemCmdTxt.TabIndex = 14;
            this.m_txbMnuItemCmdTxt.Enabled = false;
            this.m_txbMnuItemCmdTxt.TextChanged +=
                new EventHandler(this.OnTextChanged_txbMnuItemCmdTxt);


            // The replacement label sits 2 px lower than the text box to its right, which is
            // placed at Bottom + 5.
            buttonTop = this.m_txbMnuItemCmdTxt.Bottom + 5 + 2;
            this.m_lblMnuItemCmdRep.Text = CXResMan.RM.GetString("dlgPrefCustTxtCmdRepLg");
            this.m_lblMnuItemCmdRep.Size = new Size(150, 15);
            this.m_lblMnuItemCmdRep.Location = new Point(0,
                                                         buttonTop);
            this.m_lblMnuItemCmdRep.TabIndex = 15;

            buttonTop = this.m_txbMnuItemCmdTxt.Bottom + 5;
            this.m_txbMnuItemCmdRep.Size = new Size(30, 22);
            this.m_txbMnuItemCmdRep.Location = new Point(this.m_lblMnuItemCmdRep.Right + 1,
                                                         buttonTop);
            this.m_txbMnuItemCmdRep.TabIndex = 16;
            this.m_txbMnuItemCmdRep.Enabled = false;
            this.m_txbMnuItemCmdRep.TextChanged +=
                new EventHandler(this.OnTextChanged_txbMnuItemCmdRep);

            // The code-page combo is one standard button wide and right-aligned. Its 70 px label
            // is placed directly to the left of it, at the same height as the replacement label.
            int wCodePg = CXSystemDesign.StdDialogButtonSize.Width;
            this.m_lblMnuItemCmdCodePg.Text = CXResMan.RM.GetString("dlgPrefCustTxtCmdCPgLg");
            this.m_lblMnuItemCmdCodePg.Size = new Size(70, 15);
            this.m_lblMnuItemCmdCodePg.Location = new Point(this.Width - wCodePg - this.m_lblMnuItemCmdCodePg.Width,
                                                            this.m_lblMnuItemCmdRep.Top);
            this.m_lblMnuItemCmdCodePg.Anchor =
                AnchorStyles.Top | AnchorStyles.Right;
            this.m_lblMnuItemCmdCodePg.TabIndex = 17;

            this.m_cxbMnuItemCmdCodePg.Size = new Size(wCodePg, 21);
            this.m_cxbMnuItemCmdCodePg.Location = new Point(this.Width - this.m_cxbMnuItemCmdCodePg.Width,
                                                            this.m_txbMnuItemCmdRep.Top);
            this.m_cxbMnuItemCmdCodePg.Anchor =
                AnchorStyles.Top | AnchorStyles.Right;
            this.m_cxbMnuItemCmdCodePg.TabIndex = 18;
            // The drop-down list opens three times as wide as the closed box.
            this.m_cxbMnuItemCmdCodePg.DropDownWidth = this.m_cxbMnuItemCmdCodePg.Width * 3;
            // DropDownList allows only existing CXEncoding items to be chosen, so SelectedItem is
            // always an encoding or null.
            this.m_cxbMnuItemCmdCodePg.DropDownStyle = ComboBoxStyle.DropDownList;

            // The combo is filled and cleared to no selection before its SelectedIndexChanged
            // handler is attached. This initial setup therefore never reaches the handler.
            this.InitCpSelector();
            this.m_cxbMnuItemCmdCodePg.SelectedIndex = -1;
            this.m_cxbMnuItemCmdCodePg.Enabled = false;
            this.m_cxbMnuItemCmdCodePg.SelectedIndexChanged +=
                 new EventHandler(this.OnSelectedIndexChanged_cxbMnuItemCmdCodePg);
            #endregion

            ////                                                               ////
            #region Add controls
            ////                                                               ////
            this.Controls.AddRange(
                new Control[] {
                    this.m_cxbMnuItemCmdCodePg,
                    this.m_lblMnuItemCmdCodePg,
                    this.m_txbMnuItemCmdRep,
                    this.m_lblMnuItemCmdRep,
                    this.m_txbMnuItemCmdTxt,
                    this.m_lblMnuItemCmdTxt,
                    this.m_btnMnuItemCmdDel,
                    this.m_btnMnuItemCmdDown,
                    this.m_btnMnuItemCmdUp,
                    this.m_btnMnuItemCmdNew,
                    this.m_lvMnuItemCmds,
                    this.m_txbMnuItemTxt,
                    this.m_lblMnuItemTxt,

                    this.m_btnMnuEntryDel,
                    this.m_btnMnuEntryDown,
                    this.m_btnMnuEntryUp,
                    this.m_btnMnuEntryNew,
                    this.m_trvCustMnus,
                    this.m_lblCustMnus});
            #endregion
            ////                                                               ////
            #region Execute final layouting
            ////                                                               ////
            this.ResumeLayout(false);
            // The tree is filled only after layout is complete and the code-page combo holds its
            // items.
            this.PerformLayout();

            this.FillView();
            #endregion
        } // AddControls()

        /// <summary>
        /// Prepares the dialog to display content.
        /// </summary>
        internal override void CheckValues()
        {
            // Adds nothing to the base behaviour.
            base.CheckValues();
        } // CheckValues()

        /// <summary>
        /// Saves the dialog values.
        /// </summary>
        internal override void AcceptValues()
        {
            // Only root nodes are collected here. Nested entries travel inside their categories'
            // SubEntries, which the move, add and delete handlers keep in step with the tree.
            List<CXGenCustCtxMenuEntry> entries =
                CXTextContextMenuController.Inst.CustomMenuProvider.MenuEntries;
            List<CXGenCustCtxMenuEntry> newEntries =
                new List<CXGenCustCtxMenuEntry>(this.m_trvCustMnus.Nodes.Count);
            foreach (TreeNode node in this.m_trvCustMnus.Nodes)
            {
                CXGenCustCtxMenuEntry entry = node.Tag as CXGenCustCtxMenuEntry;
                if (entry != null)
                {
                    newEntries.Add(entry);
                } // if
            } // foreach

            // Compares the lists by count and then position by position using the entries' Equals.
            // The provider list is replaced only on the first difference found. If nothing
            // differs, the menu is not rebuilt.
            bool sync = entries.Count != newEntries.Count;
            if (!sync)
            {
                for (int i = 0; i < entries.Count; i++)
                {
                    if (!entries[i].Equals(newEntries[i]))
                    {
                        sync = true;
                        break;
                    } // if
                } // for
            } // if

            if (sync)
            {
                // The provider's list object is emptied and refilled in place rather than
                // replaced. Anything holding a reference to it therefore sees the new entries.
                entries.Clear();
                foreach (CXGenCustCtxMenuEntry entry in newEntries)
                {
                    entries.Add(entry);
                } // foreach

                CXTextContextMenuController.Inst.RebuildCustomMenu();
            } // if
        } // AcceptValues()

        /// <summary>
        /// Setup controls with standard values.
        /// </summary>
        protected override void SetStandardValues()
        {
            // The selection is cleared before the nodes are removed. The sync call then finds no
            // current entry and clears and disables every edit control.
            this.m_trvCustMnus.SelectedNode = null;
            this.m_trvCustMnus.Nodes.Clear();
            this.SyncCurrentMenuEntry();

            // Refills the tree with clones of CYREZAMenuEntries instead of the user's MenuEntries.
            // Nothing reaches the provider until AcceptValues runs.
            this.FillView(
                CXTextContextMenuController.Inst.CustomMenuProvider.CYREZAMenuEntries);
        }

        /// <summary>
        /// Gets the current menu entry.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design",
                                                         "CA1051",
                                                         Justification = "Complexity is acceptable.")]
        private CXGenCustCtxMenuEntry CurrentMenuEntry
        {
            get
            {
                // Returns null when no node is selected or the selected node's Tag is not a menu
                // entry. Every handler treats null as "nothing to edit".
                CXGenCustCtxMenuEntry crMnuEntry = null;
                TreeNode node = this.m_trvCustMnus.SelectedNode;
                if (node != null)
                {
                    crMnuEntry = node.Tag as CXGenCustCtxMenuEntry;
                } // if

                return crMnuEntry;
            } // CurrentMenuEntry
        }

        /// <summary>
        /// Gets the current menu entry item selected in the list view.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design",
                                                         "CA1051",
                                                         Justification = "Complexity is acceptable.")]
        private CXCustomCtxCommand CurrentMnuItemCmd
        {
            get
            {
                CXCustomCtxCommand crMnuItemCmd = null;
                // Uses the first selected row as an index into the current item's CmdList. Returns
                // null when no row is selected, the selected entry is not a CXCustomCtxMenuItem,
                // or the index is past the end of the list.
                if (this.m_lvMnuItemCmds.SelectedIndices.Count > 0)
                {
                    int crIdx = this.m_lvMnuItemCmds.SelectedIndices[0];
                    CXCustomCtxMenuItem crMnuItem = this.CurrentMenuEntry as CXCustomCtxMenuItem;
                    if ((crMnuItem != null) &&
                        (crMnuItem.CmdList.Count > crIdx))
                    {
                        crMnuItemCmd = crMnuItem.CmdList[crIdx];
                    } // if
                } // if

                return crMnuItemCmd;
            } // CurrentMnuItemCmd
        }

        /// <summary>
        /// Syncronize the current menu entryprops, items and commands controls.
        /// </summary>
        private void SyncCurrentMenuEntry()
        {
            // The order is entry buttons, then the entry text box, then the command list. The
            // command list step also refreshes the command buttons and fields through
            // SyncCurrentMnuItemCmd.
            this.SyncMnuEntryBtns();
            this.SyncMnuItemTxtCtl();
            this.SyncMnuItemCmdsCtl();
        }

        /// <summary>
        /// Syncronize the current menu entry controls.
        /// </summary>
        private void SyncMnuEntryBtns()
        {
            // Works on visible nodes only, which means collapsed children are skipped. With one
            // visible node or no selection, neither Up nor Down can move anything, so both are
            // disabled.
            List<TreeNode> nodeList =
                CXTreeViewUtil.GetAllVisibleNodes(this.m_trvCustMnus);
            if ((nodeList.Count > 1) && (this.m_trvCustMnus.SelectedNode != null))
            {
                // Up is possible unless the selection is the first visible node, which is the
                // first root node. Down uses the same look-ahead as OnClick_btnMnuEntryDown, so
                // the button is enabled only when that handler would find a target.
                this.m_btnMnuEntryUp.Enabled =
                    this.m_trvCustMnus.SelectedNode != nodeList[0];
                this.m_btnMnuEntryDown.Enabled =
                    this.GetNextNodeForMoving(this.m_trvCustMnus.SelectedNode) != null;
            }
            else
            {
                this.m_btnMnuEntryUp.Enabled = false;
                this.m_btnMnuEntryDown.Enabled = false;
            } // if..else

            // Delete needs only a selection, whatever its type.
            this.m_btnMnuEntryDel.Enabled =
                this.m_trvCustMnus.SelectedNode != null;

            nodeList.Clear();
        }

        /// <summary>
        /// Syncronize the menu entry text controls.
        /// </summary>
        private void SyncMnuItemTxtCtl()
        {
            // Writing Text raises TextChanged, and this flag stops OnTextChanged_txbMnuItemTxt
            // from writing the value back into the entry.
            this.m_progSetVals = true;

            CXGenCustCtxMenuEntry crMnuEntry = this.CurrentMenuEntry;
            // A separator has no editable text, so it is treated the same as no selection: the box
            // is emptied and disabled.
            if ((crMnuEntry == null) ||
                (crMnuEntry is CXCustomCtxMenuSep))
            {
                this.m_txbMnuItemTxt.Text = "";
                this.m_txbMnuItemTxt.Enabled = false;
            }
            else
            {
                this.m_txbMnuItemTxt.Text = crMnuEntry.MenuText;
                this.m_txbMnuItemTxt.Enabled = true;
            } // if..else

            this.m_progSetVals = false;
        }

        /// <summary>
        /// Syncronize the item commands controls.
        /// </summary>
        private void SyncMnuItemCmdsCtl()
        {
            // The list is cleared for every selection. Only a CXCustomCtxMenuItem has commands, so
            // categories and separators leave it empty and disabled.
            CXGenCustCtxMenuEntry crMnuEntry = this.CurrentMenuEntry;
            this.m_lvMnuItemCmds.Items.Clear();
            if ((crMnuEntry != null) &&
                (crMnuEntry is CXCustomCtxMenuItem))
            {
                this.m_lvMnuItemCmds.Enabled = true;
                this.m_btnMnuItemCmdNew.Enabled = true;

                this.FillMnuItemsCmdList(
                    (CXCustomCtxMenuItem)crMnuEntry);
                // Selecting row 0 makes the first command the current one. When the item has no
                // commands, nothing is selected, and the final sync clears and disables the
                // command fields.
                if (this.m_lvMnuItemCmds.Items.Count > 0)
                {
                    this.m_lvMnuItemCmds.SelectedIndices.Clear();
                    this.m_lvMnuItemCmds.SelectedIndices.Add(0);
                } // if
            }
            else
            {
                this.m_lvMnuItemCmds.Enabled = false;
                this.m_btnMnuItemCmdNew.Enabled = false;
            } // if

            // Called directly as well as through the list's selection event. This covers the case
            // where no row is selected and no event fires.
            this.SyncCurrentMnuItemCmd();
        }

        /// <summary>
        /// Fills the custom command list.
        /// </summary>
        /// <param name="aMnuItem">The menu item whose commands will be used.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability",
                                                         "CA2000",
                                                         Justification = "Item will be disposed by list control.")]
        private void FillMnuItemsCmdList(CXCustomCtxMenuItem aMnuItem)
        {
            ListViewItem item;
            foreach (CXCustomCtxCommand cmd in aMnuItem.CmdList)
            {
                // One row per command, in CmdList order, so row index and list index match.
                item = this.GetListViewItem(cmd);
                this.m_lvMnuItemCmds.Items.Add(item);
            } // foreach
        }

        /// <summary>
        /// Builds a list view item based on command data.
        /// </summary>
        /// <param name="aCmd">A custom command.</param>
        /// <returns>A list view item.</returns>
        private ListViewItem GetListViewItem(CXCustomCtxCommand aCmd)
        {
            // Shows the code page by its encoding name. If no combo item has that CodePage, the
            // column is empty.
            string codePg = this.GetCodePageName(aCmd.CodePage);
            ListViewItem item =
                new ListViewItem(new string[] { aCmd.CommandText,
                                                aCmd.SpaceReplacement,
                                                codePg});
            return item;
        }

        /// <summary>
        /// Gets the encoding name for a given code page id.
        /// </summary>
        /// <param name="aCodePage">A code page id.</param>
        /// <returns>The encoding description as contained in a CXEncoding object.</returns>
        private string GetCodePageName(int aCodePage)
        {
            string result = "";
            // A linear search through the combo's CXEncoding items that stops at the first match.
            // For example, a command with CodePage 0 shows an empty column unless an encoding with
            // code page 0 is listed.
            foreach (CXEncoding cPage in this.m_cxbMnuItemCmdCodePg.Items)
            {
                if (cPage.CodePage == aCodePage)
                {
                    result = cPage.ToString();
                    break;
                } // if
            } // foreach

            return result;
        }

        /// <summary>
        /// Syncronize the command controls.
        /// </summary>
        private void SyncCurrentMnuItemCmd()
        {
            // Skipped while MoveCmd runs. MoveCmd refreshes the buttons itself once the move is
            // done, and the moved command stays selected, so its fields need no refresh.
            if (!this.m_itemMoving)
            {
                this.SyncMnuItemCmdBtns();
                this.SyncMnuItemCmdCtls();
            } // if
        }

        /// <summary>
        /// Synchronizes the command buttons.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability",
                                                         "CA1502",
                                                         Justification = "Acceptable here.")]
        private void SyncMnuItemCmdBtns()
        {
            // Up is enabled unless the first row is selected, and Down unless the last row is
            // selected. For example, with three rows and row 2 selected, Up is enabled and Down is
            // disabled. A single row or no selection disables both.
            if ((this.m_lvMnuItemCmds.Items.Count > 1) &&
                (this.m_lvMnuItemCmds.SelectedIndices.Count > 0))
            {
                this.m_btnMnuItemCmdUp.Enabled =
                    this.m_lvMnuItemCmds.SelectedIndices[0] != 0;
                this.m_btnMnuItemCmdDown.Enabled =
                    this.m_lvMnuItemCmds.SelectedIndices[0] !=
                        this.m_lvMnuItemCmds.Items.Count - 1;
            }
            else
            {
                this.m_btnMnuItemCmdUp.Enabled = false;
                this.m_btnMnuItemCmdDown.Enabled = false;
            } // if..else

            // Delete needs only a selected row.
            this.m_btnMnuItemCmdDel.Enabled =
                (this.m_lvMnuItemCmds.SelectedIndices.Count > 0);
        }

        /// <summary>
        /// Synchronizes the command controls.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability",
                                                         "CA1502",
                                                         Justification = "Acceptable here.")]
        private void SyncMnuItemCmdCtls()
        {
            // Stops the command handlers from writing these programmatic values back into the
            // command, including the combo's SelectedIndexChanged.
            this.m_progSetVals = true;

            CXCustomCtxCommand crMnuItemCmd = this.CurrentMnuItemCmd;
            // With no current command, all three fields are emptied and disabled, and the combo is
            // set to no selection.
            if (crMnuItemCmd == null)
            {
                this.m_txbMnuItemCmdTxt.Text = "";
                this.m_txbMnuItemCmdTxt.Enabled = false;
                this.m_txbMnuItemCmdRep.Text = "";
                this.m_txbMnuItemCmdRep.Enabled = false;
                this.m_cxbMnuItemCmdCodePg.SelectedIndex = -1;
                this.m_cxbMnuItemCmdCodePg.Enabled = false;
            }
            else
            {
                this.m_txbMnuItemCmdTxt.Text = crMnuItemCmd.CommandText;
                this.m_txbMnuItemCmdTxt.Enabled = true;
                this.m_txbMnuItemCmdRep.Text = crMnuItemCmd.SpaceReplacement;
                this.m_txbMnuItemCmdRep.Enabled = true;

                // Finds the combo position whose CodePage matches the command. It stays -1 (no
                // selection) if no encoding matches.
                int codeIdx = -1;
                for (int i = 0; i < this.m_cxbMnuItemCmdCodePg.Items.Count; i++)
                {
                    CXEncoding cPage = this.m_cxbMnuItemCmdCodePg.Items[i] as CXEncoding;
                    if ((cPage != null) &&
                        (cPage.CodePage == crMnuItemCmd.CodePage))
                    {
                        codeIdx = i;
                        break;
                    } // if
                } // foreach

                this.m_cxbMnuItemCmdCodePg.SelectedIndex = codeIdx;
                this.m_cxbMnuItemCmdCodePg.Enabled = true;
            } // if..else

            this.m_progSetVals = false;
        }

        /// <summary>
        /// Moves a command up or down the command list.
        /// </summary>
        /// <param name="aCurrMnuItem">The currently selected menu item.</param>
        /// <param name="aCurrIdx">The current node index.</param>
        /// <param name="aNewIdx">The new node index.</param>
        private void MoveCmd(CXCustomCtxMenuItem aCurrMnuItem,
                             int aCurrIdx,
                             int aNewIdx)
        {
            // The command is moved in CmdList and in the list view at the same indexes, so both
            // stay aligned. For example, moving from 2 to 1 in [a, b, c] removes c and inserts it
            // at 1, giving [a, c, b] in both.
            this.m_itemMoving = true;

            CXCustomCtxCommand crRmvCmd = aCurrMnuItem.CmdList[aCurrIdx];
            aCurrMnuItem.CmdList.RemoveAt(aCurrIdx);
            aCurrMnuItem.CmdList.Insert(aNewIdx, crRmvCmd);

            ListViewItem crRmvItem = this.m_lvMnuItemCmds.Items[aCurrIdx];
            this.m_lvMnuItemCmds.Items.RemoveAt(aCurrIdx);
            this.m_lvMnuItemCmds.Items.Insert(aNewIdx, crRmvItem);
            // The moved row is selected again and scrolled into view while the flag still
            // suppresses SyncCurrentMnuItemCmd.
            this.m_lvMnuItemCmds.SelectedIndices.Clear();
            this.m_lvMnuItemCmds.SelectedIndices.Add(aNewIdx);
            this.m_lvMnuItemCmds.EnsureVisible(aNewIdx);

            this.m_itemMoving = false;
            // Called after the flag is cleared, because moving to or from either end changes which
            // of Up and Down apply.
            this.SyncMnuItemCmdBtns();
        }

        /// <summary>
        /// Moves a tree node.
        /// </summary>
        /// <param name="aNode">The node to move.</param>
        /// <param name="aTargetNode">The to be parent node.</param>
        /// <param name="anIndex">The new index to insert at.</param>
        private void MoveMenuNode(TreeNode aNode,
                                  TreeNode aTargetNode,
                                  int anIndex)
        {
            // A negative index means no move. The entry is taken out of its old parent category's
            // SubEntries before the node is removed, while aNode.Parent still shows the old
            // parent.
            if (anIndex >= 0)
            {
                bool rootParent = false;

                // First remove the old entry from the claimed menu entries.
                // This is neccessary to determine the new relationship.
                CXGenCustCtxMenuEntry crEntry = aNode.Tag as CXGenCustCtxMenuEntry;
                // A root node has no parent, so there is no SubEntries list to update. The root
                // list is rebuilt from the tree in AcceptValues.
                if (aNode.Parent != null)
                {
                    CXCustomCtxMenuCategory crEntryCat = aNode.Parent.Tag as CXCustomCtxMenuCategory;
                    if (crEntryCat != null)
                    {
                        crEntryCat.SubEntries.Remove(crEntry);
                    }
                    else
                    {
                        // The parent's Tag is not a category. The node is then left where it is
                        // and the move is cancelled.
                        rootParent = true;
                    } // if..else
                } // if

                // Only do something if the action is valid
                if (!rootParent)
                {
                    // Now move the node
                    aNode.Remove();
                    // When the target is a category, the entry goes into its SubEntries and the
                    // node into its child collection, both at anIndex. With no target, only the
                    // root node collection changes.
                    if (aTargetNode != null)
                    {
                        CXCustomCtxMenuCategory crEntryCat = aTargetNode.Tag as CXCustomCtxMenuCategory;
                        if (crEntryCat != null)
                        {
                            crEntryCat.SubEntries.Insert(anIndex, crEntry);
                        } // if

                        aTargetNode.Nodes.Insert(anIndex, aNode);
                    }
                    else
                    {
                        this.m_trvCustMnus.Nodes.Insert(anIndex, aNode);
                    } // if..else
                } // if
            } // if
        }

        /// <summary>
        /// Gets the next correct node for moving a node down.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability",
                                                         "CA1502",
                                                         Justification = "Acceptable here.")]
        private TreeNode GetNextNodeForMoving(TreeNode aNode)
        {
            // Finds the node a downward move should go past. Normally this is the next visible
            // node. If that node is aNode's own child (an expanded category), the move jumps over
            // aNode's subtree instead: to its next sibling, or else to the node after its last
            // child. For example, with an expanded A holding a1 and a2, followed by B, the result
            // is B.
            TreeNode nextNode = aNode.NextVisibleNode;
            if ((nextNode != null) && (nextNode.Parent == aNode))
            {
                nextNode = aNode.NextNode;
                if (nextNode == null)
                {
                    nextNode = aNode.LastNode.NextVisibleNode;
                } // if
            } // if

            return nextNode;
        }

        /// <summary>
        /// Handles the AfterSelect event of trvCustMnus.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void OnAfterSelect_trvCustMnus(object sender,
                                               TreeViewEventArgs e)
        {
            // Any change of selection in the tree refreshes every editing control.
            this.SyncCurrentMenuEntry();
        }

        /// <summary>
        /// Handles the AfterExpand and AfterCollapse event of trvCustMnus.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void OnAfterExpandOrCollapse_trvCustMnus(object sender,
                                                         TreeViewEventArgs e)
        {
            // Expanding or collapsing changes the set of visible nodes that SyncMnuEntryBtns and
            // GetNextNodeForMoving work on.
            this.SyncMnuEntryBtns();
        }

        /// <summary>
        /// Handles the SelectedIndexChanged event of lvMnuItemCmds.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void OnSelectedIndexChanged_lvMnuItemCmds(object sender,
                                                          EventArgs e)
        {
            // A new command row selection refreshes the command buttons and fields, unless a move
            // is in progress.
            this.SyncCurrentMnuItemCmd();
        }

        /// <summary>
        /// Handles the Click event of new context menu item entry.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability",
                                                         "CA1502",
                                                         Justification = "Number of lines acceptable.")]
        private void OnClick_entryNewCtxMnu(object sender,
                                            System.EventArgs e)
        {
            // The strip item's Name chooses the kind of entry. New items and categories get
            // resource texts, and a separator gets empty text.
            ToolStripMenuItem tsmiHost = sender as ToolStripMenuItem;
            if (tsmiHost != null)
            {
                CXGenCustCtxMenuEntry crMnuEntry = null;
                switch (tsmiHost.Name)
                {
                    case "item":
                        string cmdTxt =
                            CXResMan.RM.GetString("dlgPrefCustTxtNCmdTxt");
                        string instTxt =
                            CXResMan.RM.GetString("dlgPrefCustTxtNInstTxt");
                        crMnuEntry = new CXCustomCtxMenuItem(cmdTxt, instTxt);
                        break;
                    case "cat":
                        string catTxt =
                            CXResMan.RM.GetString("dlgPrefCustTxtNCatTxt");
                        crMnuEntry = new CXCustomCtxMenuCategory("",
                                                                 catTxt);
                        break;
                    case "sep":
                        crMnuEntry = new CXCustomCtxMenuSep("");
                        break;
                } // switch

                TreeNode newNode = new TreeNode(crMnuEntry.MenuText);
                newNode.Tag = crMnuEntry;
                TreeNode selNode = this.m_trvCustMnus.SelectedNode;
                TreeNode targetNode = null;
                TreeNodeCollection targColl = null;

                // Only a category can hold children. When a category is selected, the new entry
                // goes inside it. When another entry is selected, the new entry goes next to it in
                // the same parent. When nothing is selected, it goes at root level.
                if (selNode != null)
                {
                    // Only a category can have a sub category or item node
                    CXCustomCtxMenuCategory selCat = selNode.Tag as CXCustomCtxMenuCategory;
                    if (selCat != null)
                    {
                        targColl = selNode.Nodes;
                        targetNode = selNode;
                    }
                    else
                    {
                        targetNode = selNode.Parent;
                        if (targetNode == null)
                        {
                            targColl = this.m_trvCustMnus.Nodes;
                        }
                        else
                        {
                            targColl = targetNode.Nodes;
                        } // if..else
                    } // if..else

                }
                else
                {
                    targColl = this.m_trvCustMnus.Nodes;
                } // if..else

                // Starting from Count - 1 and adding one appends to the collection. If the
                // selection is a sibling, the index becomes the one just after it instead. For
                // example, with root [A, B, C] and B selected, the index is 1 + 1 = 2, so the new
                // entry goes between B and C.
                int newIdx = targColl.Count - 1;
                if ((selNode != null) &&
                    (selNode != targetNode))
                {
                    newIdx = targColl.IndexOf(selNode);
                } // if

                newIdx++;
                // Inside a category, the entry must also go into SubEntries at the same index. At
                // root level, only the node is added, and AcceptValues collects it from the tree.
                if (targetNode != null)
                {
                    // Only a category can have a sub category or item node
                    CXCustomCtxMenuCategory targCat = targetNode.Tag as CXCustomCtxMenuCategory;
                    targCat.SubEntries.Insert(newIdx, crMnuEntry);
                } // if

                targColl.Insert(newIdx, newNode);
                newNode.EnsureVisible();
                // Selecting the new node raises AfterSelect, which loads it into the edit
                // controls.
                this.m_trvCustMnus.SelectedNode = newNode;
            } // if
        }

        /// <summary>
        /// Handles the Click event of btnMnuEntryNew.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void OnClick_btnMnuEntryNew(object sender,
                                          EventArgs e)
        {
            // Opens the New strip at the button's bottom-left corner (y = button height), which
            // puts it directly below the button.
            this.m_btnMnuEntryNew.ContextMenuStrip.Show(
                this.m_btnMnuEntryNew,
                0,
                this.m_btnMnuEntryNew.Height);
        }

        /// <summary>
        /// Handles the Click event of btnMnuEntryUp.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability",
                                                        "CA1506",
                                                        Justification="Acceptable.")]
        private void OnClick_btnMnuEntryUp(object sender,
                                           EventArgs e)
        {
            // The target comes from the previous visible node, so moving up walks the tree as it
            // is shown and steps into or out of categories.
            if (this.m_trvCustMnus.SelectedNode != null)
            {
                TreeNode selNode = this.m_trvCustMnus.SelectedNode;
                TreeNode prevNode = selNode.PrevVisibleNode;
                if (prevNode != null)
                {
                    TreeNode targetNode = prevNode.Parent;
                    int newIdx = prevNode.Index;

                    // Prepare to move under the next higher visible node
                    // if: (we are on the same level) and
                    // (we are a category node) and
                    // (it has no children)
                    if ((selNode.Level == prevNode.Level) &&
                        (prevNode.Tag is CXCustomCtxMenuCategory) &&
                        (prevNode.Nodes.Count == 0))
                    {
                        targetNode = prevNode;
                        newIdx = 0;
                    }
                    else
                    {
                        // If the previous node is deeper than the selection, it is the last
                        // visible descendant of an earlier sibling. The node then goes just after
                        // it, one level down. If the previous node is shallower, the selection is
                        // its first child and takes that parent's place, moving out of the
                        // category ahead of it. For example, with root [X, Y] and Y selected, Y
                        // goes to index 0.
                        if (targetNode != null)
                        {
                            // We will come up one or more levels
                            // Therefore we need to increment the index
                            // in order to put our entry behind the
                            // previous value
                            if (selNode.Level < prevNode.Level)
                            {
                                newIdx++;
                            } // if
                        }
                        else
                        {
                            // At root level, the position is looked up in the tree's root
                            // collection.
                            newIdx =
                                this.m_trvCustMnus.Nodes.IndexOf(prevNode);
                        } // if..else
                    } // if..else

                    this.MoveMenuNode(selNode, targetNode, newIdx);
                    // Selects the node again after it is reinserted, which runs the sync through
                    // AfterSelect.
                    this.m_trvCustMnus.SelectedNode = selNode;
                } // if
            } // if
        }

        /// <summary>
        /// Handles the Click event of btnMnuEntryDown.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability",
                                                         "CA1506",
                                                         Justification = "Acceptable.")]
        private void OnClick_btnMnuEntryDown(object sender,
                                             EventArgs e)
        {
            if (this.m_trvCustMnus.SelectedNode != null)
            {
                TreeNode selNode = this.m_trvCustMnus.SelectedNode;
                // GetNextNodeForMoving skips the selection's own expanded children, so a category
                // moves down together with its subtree.
                TreeNode nextNode = this.GetNextNodeForMoving(selNode);
                if (nextNode != null)
                {
                    TreeNode targetNode = nextNode.Parent;
                    int newIdx = nextNode.Index;

                    // Prepare to move under the next lower visible node
                    // if: (we are on the same level) and
                    // (we are a category node) and
                    // ((the node is expanded) or (it has no children))
                    if ((selNode.Level == nextNode.Level) &&
                        (nextNode.Tag is CXCustomCtxMenuCategory) &&
                        (nextNode.IsExpanded || (nextNode.Nodes.Count == 0)))
                    {
                        targetNode = nextNode;
                        newIdx = 0;
                    }
                    else
                    {
                        // We are on the same level, but the node is not a category
                        // or the category is not expanded and has children.
                        // Insert a childless node directly after
                        if (targetNode == null)
                        {
                            newIdx =
                                this.m_trvCustMnus.Nodes.IndexOf(nextNode);
                        } // if
                    } // if

                    this.MoveMenuNode(selNode, targetNode, newIdx);
                    this.m_trvCustMnus.SelectedNode = selNode;
                } // if
            } // if
        }

        /// <summary>
        /// Handles the Click event of btnMnuEntryDel.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability",
                                                         "CA1502",
                                                         Justification = "Method contains only instantiations.")]
        private void OnClick_btnMnuEntryDel(object sender,
                                            EventArgs e)
        {
            // The node is removed from its parent's collection, and the entry is also removed from
            // the parent category's SubEntries. At root level, only the tree changes.
            CXGenCustCtxMenuEntry crMnuEntry = this.CurrentMenuEntry;
            if (crMnuEntry != null)
            {
                TreeNode crNode = this.m_trvCustMnus.SelectedNode;
                if (crNode != null)
                {
                    TreeNode crParNode = crNode.Parent;
                    if (crParNode == null)
                    {
                        this.m_trvCustMnus.Nodes.Remove(crNode);
                    }
                    else
                    {
                        crParNode.Nodes.Remove(crNode);
                        CXCustomCtxMenuCategory crCat = crParNode.Tag as CXCustomCtxMenuCategory;
                        if (crCat != null)
                        {
                            crCat.SubEntries.Remove(crMnuEntry);
                        } // if
                    } // if..else
                } // if
            } // if

            // When nodes remain, the tree's new selection drives the sync. When the tree is empty,
            // no node can be selected, so the controls are cleared and disabled here.
            if (this.m_trvCustMnus.Nodes.Count == 0)
            {
                this.SyncCurrentMenuEntry();
            } // if
        }

        /// <summary>
        /// Handles the TextChanged event of txbMnuItemTxt.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void OnTextChanged_txbMnuItemTxt(object sender,
                                                 EventArgs e)
        {
            // Only user typing gets past this check. The text goes into the entry and is mirrored
            // as the node's caption, so the tree shows the change at once.
            if (!this.m_progSetVals)
            {
                CXGenCustCtxMenuEntry mnuItm = this.CurrentMenuEntry;
                if (mnuItm != null)
                {
                    mnuItm.MenuText = this.m_txbMnuItemTxt.Text;
                    if (this.m_trvCustMnus.SelectedNode != null)
                    {
                        m_trvCustMnus.SelectedNode.Text = this.m_txbMnuItemTxt.Text;
                    } // if
                } // if
            } // if
        }

        /// <summary>
        /// Handles the Click event of btnMnuItemCmdNew.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability",
                                                         "CA1506",
                                                         Justification = "Method contains only instantiations.")]
        private void OnClick_btnMnuItemCmdNew(object sender,
                                              EventArgs e)
        {
            CXCustomCtxMenuItem mnuItm = this.CurrentMenuEntry as CXCustomCtxMenuItem;
            if (mnuItm != null)
            {
                // The new command goes just after the selected row, or at the end when no row is
                // selected. For example, with 3 rows and row 0 selected, it is inserted at index
                // 1.
                int navIdx = this.m_lvMnuItemCmds.Items.Count - 1;
                if (this.m_lvMnuItemCmds.SelectedIndices.Count > 0)
                {
                    navIdx = this.m_lvMnuItemCmds.SelectedIndices[0];
                } // if
                navIdx++;

                // A new command starts with resource text, a null space replacement and code page
                // 0.
                CXCustomCtxCommand mnuItmCmd =
                    new CXCustomCtxCommand(CXResMan.RM.GetString("dlgPrefCustTxtNInstTxt"),
                                           null,
                                           0);
                // Inserted into CmdList and into the list view at the same index, to keep them
                // aligned.
                mnuItm.CmdList.Insert(navIdx, mnuItmCmd);

                ListViewItem lvItm = this.GetListViewItem(mnuItmCmd);
                this.m_lvMnuItemCmds.Items.Insert(navIdx, lvItm);

                // Selecting the new row raises SelectedIndexChanged, which loads it into the
                // command fields.
                this.m_lvMnuItemCmds.SelectedIndices.Clear();
                this.m_lvMnuItemCmds.SelectedIndices.Add(navIdx);
            } // if
        }

        /// <summary>
        /// Handles the Click event of btnMnuItemCmdUp.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability",
                                                         "CA1506",
                                                         Justification = "Method contains only instantiations.")]
        private void OnClick_btnMnuItemCmdUp(object sender,
                                             EventArgs e)
        {
            CXCustomCtxMenuItem crMnuItm = this.CurrentMenuEntry as CXCustomCtxMenuItem;
            if ((crMnuItm != null) &&
                (this.m_lvMnuItemCmds.SelectedIndices.Count > 0))
            {
                int crIdx = this.m_lvMnuItemCmds.SelectedIndices[0];
                // Index 0 is already first, so there is nothing to move.
                if (crIdx > 0)
                {
                    this.MoveCmd(crMnuItm, crIdx, crIdx - 1);
                } // if
            } // if
        }

        /// <summary>
        /// Handles the Click event of btnMnuItemCmdDown.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability",
                                                         "CA1506",
                                                         Justification = "Method contains only instantiations.")]
        private void OnClick_btnMnuItemCmdDown(object sender,
                                               EventArgs e)
        {
            CXCustomCtxMenuItem crMnuItm = this.CurrentMenuEntry as CXCustomCtxMenuItem;
            if ((crMnuItm != null) &&
                (this.m_lvMnuItemCmds.SelectedIndices.Count > 0))
            {
                int crIdx = this.m_lvMnuItemCmds.SelectedIndices[0];
                // The last index cannot move down.
                if (crIdx < crMnuItm.CmdList.Count - 1)
                {
                    this.MoveCmd(crMnuItm, crIdx, crIdx + 1);
                } // if
            } // if
        }

        /// <summary>
        /// Handles the Click event of btnMnuItemCmdDel.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability",
                                                         "CA1502",
                                                         Justification = "Method contains only instantiations.")]
        private void OnClick_btnMnuItemCmdDel(object sender,
                                              EventArgs e)
        {
            CXCustomCtxMenuItem crMnuItm = this.CurrentMenuEntry as CXCustomCtxMenuItem;
            if (crMnuItm != null)
            {
                // selIdx stays -1 when nothing was removed, and then the selection is left as it
                // was.
                int selIdx = -1;
                CXCustomCtxCommand rmvCmd = this.CurrentMnuItemCmd;
                if ((rmvCmd != null) &&
                    (this.m_lvMnuItemCmds.SelectedIndices.Count > 0))
                {
                    selIdx = this.m_lvMnuItemCmds.SelectedIndices[0];
                    if (selIdx >= 0)
                    {
                        this.m_lvMnuItemCmds.Items.RemoveAt(selIdx);
                        crMnuItm.CmdList.RemoveAt(selIdx);
                    } // if
                } // if

                // Once the last command is gone, no selection event can refresh the fields, so
                // they are cleared and disabled directly.
                if (this.m_lvMnuItemCmds.Items.Count == 0)
                {
                    this.SyncCurrentMnuItemCmd();
                    return;
                } // if

                if (selIdx >= 0)
                {
                    // Keeps the same position selected, or the one before it if the deleted row
                    // was last. For example, with 3 commands, deleting index 2 leaves 2 rows, so
                    // index 1 is selected.
                    if (this.m_lvMnuItemCmds.Items.Count <= selIdx)
                    {
                        selIdx--;
                    } // if
                    this.m_lvMnuItemCmds.SelectedIndices.Clear();
                    this.m_lvMnuItemCmds.SelectedIndices.Add(selIdx);
                } // if
            } // if
        }

        /// <summary>
        /// Handles the TextChanged event of txbMnuItemCmdTxt.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void OnTextChanged_txbMnuItemCmdTxt(object sender,
                                                    EventArgs e)
        {
            // Only user edits get past this check. The selected row's index is used in CmdList,
            // and sub-item 0 (the command text column) is updated to match.
            if (!this.m_progSetVals)
            {
                CXCustomCtxMenuItem mnuItm = this.CurrentMenuEntry as CXCustomCtxMenuItem;
                if ((mnuItm != null) &&
                    (this.m_lvMnuItemCmds.SelectedIndices.Count > 0))
                {
                    int selIdx = this.m_lvMnuItemCmds.SelectedIndices[0];
                    CXCustomCtxCommand mnuItmCmd = mnuItm.CmdList[selIdx];
                    mnuItmCmd.CommandText = this.m_txbMnuItemCmdTxt.Text;
                    ListViewItem lvItm = this.m_lvMnuItemCmds.Items[selIdx];
                    lvItm.SubItems[0].Text = this.m_txbMnuItemCmdTxt.Text;
                } // if
            } // if
        }

        /// <summary>
        /// Handles the TextChanged event of txbMnuItemCmdRep.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void OnTextChanged_txbMnuItemCmdRep(object sender,
                                                    EventArgs e)
        {
            // Same pattern as the command text handler, updating SpaceReplacement and sub-item 1
            // (the replacement column).
            if (!this.m_progSetVals)
            {
                CXCustomCtxMenuItem mnuItm = this.CurrentMenuEntry as CXCustomCtxMenuItem;
                if ((mnuItm != null) &&
                    (this.m_lvMnuItemCmds.SelectedIndices.Count > 0))
                {
                    int selIdx = this.m_lvMnuItemCmds.SelectedIndices[0];
                    CXCustomCtxCommand mnuItmCmd = mnuItm.CmdList[selIdx];
                    mnuItmCmd.SpaceReplacement = this.m_txbMnuItemCmdRep.Text;
                    ListViewItem lvItm = this.m_lvMnuItemCmds.Items[selIdx];
                    lvItm.SubItems[1].Text = this.m_txbMnuItemCmdRep.Text;
                } // if
            } // if
        }

        /// <summary>
        /// Handles the selection of a new code page in cxbMnuItemCmdCodePg.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void OnSelectedIndexChanged_cxbMnuItemCmdCodePg(object sender,
                                                                EventArgs e)
        {
            // Only a user's choice in the combo changes the command. The CodePage number is stored
            // in the command, and the encoding's name is shown in sub-item 2 (the code-page
            // column). With no selected item, the command is left as it is.
            if (!this.m_progSetVals)
            {
                CXCustomCtxMenuItem mnuItm = this.CurrentMenuEntry as CXCustomCtxMenuItem;
                if ((mnuItm != null) &&
                    (this.m_lvMnuItemCmds.SelectedIndices.Count > 0))
                {
                    int selIdx = this.m_lvMnuItemCmds.SelectedIndices[0];
                    CXCustomCtxCommand mnuItmCmd = mnuItm.CmdList[selIdx];
                    CXEncoding cp = this.m_cxbMnuItemCmdCodePg.SelectedItem as CXEncoding;
                    if (cp != null)
                    {
                        mnuItmCmd.CodePage = cp.CodePage;
                        ListViewItem lvItm = this.m_lvMnuItemCmds.Items[selIdx];
                        lvItm.SubItems[2].Text = cp.ToString();
                    } // if
                } // if
            } // if
        }
    } // class
} // namespace
