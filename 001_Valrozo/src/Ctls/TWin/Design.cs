/*
 * Hosts the design pages (start, help, component editors, search, query and transform results) in
 * two multi-tile windows, "PDesWin" and "SDesWin", that share the splitter spnlDesMain and one
 * tile manager, desWinTMan. Pages are created on demand by the Show* methods, and each goes
 * through addPage, which loads it, registers it with the toolbars and component boxes and adds it
 * to a pane. Handlers on the two panes track which pane is active in mtwActiveMTW. On each change
 * they resynchronize the toolbars, component boxes, print state, text-edit commands, status info,
 * accept button and the global component selection. saveState and restoreState persist the
 * splitter, the text-edit tab option and per-page settings under a key path ending in this
 * window's Name. The restored split position is applied later, on the first visibility change with
 * both panes shown. Project and schema change events close or update the open pages.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using Valrozo.Main;
using Valrozo.Model;
using Valrozo.Model.Query;
using Valrozo.Model.Text;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Ctls;
using Valrozo.CYREZA.Ctls.Panel;
using Valrozo.CYREZA.Ctls.ToolStrip;
using Valrozo.CYREZA.Ctls.TWin;
using Valrozo.CYREZA.Dialog.MessageBox;
using Valrozo.CYREZA.Help;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.PropStore;

namespace Valrozo.Ctls.TWin
{
    /// <summary>
    /// Every page lives in desWinTMan, so the lookups below scan getAllTileWins instead of keeping
    /// their own lists of pages.
    /// </summary>
    [CXHelp("htTWinDesign")]
    public class Design : CXGenTileWin, ICXWinTileControl, ICXDisplayManager, I_CanSelectComps, I_ProcessStarter
    {
        #region Instance Variables

        /// <summary>
        /// Returned unchanged by preferredMultiTileWinName; the string is used as it stands.
        /// </summary>
        private static string PREFERRED_MULTITILEWIN_NAME = "L_FNNF";
        /// <summary>
        /// Returned by preferredVisibleState.
        /// </summary>
        private static bool PREFERRED_VISIBLE_STATE = true;

        /// <summary>
        /// Holds mtwTopLeft in its first pane and mtwBottomRight in the second;
        /// toggleSplitAlignment and restoreState switch it between horizontal and vertical.
        /// </summary>
        private CXSplitted spnlDesMain = null;
        /// <summary>
        /// The start and help pages compare lastMultiTWinName with "SDesWin" to pick a pane; any
        /// other value, including "PDesWin", selects this pane.
        /// </summary>
        private CXMultiTileWin mtwTopLeft = null;
        private CXMultiTileWin mtwBottomRight = null;

        /// <summary>
        /// Keeps one toolbar per registered page and follows the active page through
        /// synchronizeWith.
        /// </summary>
        private Ctls.DesPage.ToolBars m_toolBars = null;
        /// <summary>
        /// Works like m_toolBars for the component boxes; regPage and unregPage always update both
        /// together.
        /// </summary>
        private Ctls.DesPage.CompBoxes compBoxes = null;

        /// <summary>
        /// Shared by both panes, so moving a page between panes and listing all pages go through
        /// this one manager.
        /// </summary>
        private CXWinTileManager desWinTMan = null;
        /// <summary>
        /// Set in L_Init to mtwTopLeft and afterwards changed only through setActiveMTW, which the
        /// Enter and current-page handlers call.
        /// </summary>
        private CXMultiTileWin mtwActiveMTW = null;
        /// <summary>
        /// Holds the Move and Close commands; it is enabled only while the active pane has a
        /// current page and its parent group is enabled.
        /// </summary>
        private CXCommandGroup cmdGrpDesWinTWin = null;
        /// <summary>
        /// Enabled by OnVisCha_MTW only while both panes are visible, because toggling the
        /// alignment needs two panes.
        /// </summary>
        private Cmd.DesWinSpltAlign cmdDesWinSpltAlign = null;

        /// <summary>
        /// These four commands are shared by every text-editing page; SynchronizeTextEditMenu sets
        /// their enabled states.
        /// </summary>
        private Ctls.DesPage.Edit.Text.Cmd.CutCmd      m_cmdTextEditCut     = null;
        private Ctls.DesPage.Edit.Text.Cmd.CopyCmd     m_cmdTextEditCopy    = null;
        private Ctls.DesPage.Edit.Text.Cmd.PasteCmd    m_cmdTextEditPaste   = null;
        private Ctls.DesPage.Edit.Text.Cmd.AcceptTabCmd     m_cmdTextEditAcceptTab  = null;
        /// <summary>
        /// Parent group for the text-edit context menu; m_winCtxMnuStripSTNTxtEdit is the WinForms
        /// menu built from it.
        /// </summary>
        private CXCommandGroup                         m_cmdGrpSTNTextEdit  = null;
        private CXTSStripItemGroup m_lCtxMnuStripSTNTxtEdit = null;
        private ContextMenuStrip   m_winCtxMnuStripSTNTxtEdit = null;
        /// <summary>
        /// Item group that builds the tab context menu shared by both panes.
        /// </summary>
        private CXTSStripItemGroup m_lCtxMnuStripTabCtl = null;

        /// <summary>
        /// Persists start-page settings and is told of each new project in OnProjChanged_projHndl.
        /// </summary>
        private Ctls.DesPage.Start.StartPageController m_startPageController = null;
        /// <summary>
        /// saveState writes this under "ShowWelcPg"; the WelcomePageAtStart property sets it.
        /// </summary>
        private bool welcomePageAtStart = false;

        /// <summary>
        /// restoreState stores the split position here rather than applying it, because the panes
        /// may still be hidden. OnVisCha_MTW applies it once and then sets it to -1, so later
        /// visibility changes keep the user's splitter.
        /// </summary>
        private int m_spltPos = 0;

        private System.ComponentModel.IContainer components = null;

        #endregion Instance Variables

        /// <summary>
        /// InitializeComponent runs first, so components exists before anything else can call
        /// Dispose.
        /// </summary>
        public Design()
            : base()
        {
            InitializeComponent();
            L_Init();
        }

        /// <summary>
        /// Disposes only the components container here; child controls are left to the base class.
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

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        /// <summary>
        /// Order matters: desWinTMan must exist before getNewMultiTileWin passes it to the panes,
        /// and cmdGrpDesWinTWin must exist before setActiveMTW enables or disables it.
        /// </summary>
        private void L_Init()
        {
            m_startPageController = new Ctls.DesPage.Start.StartPageController();
            Name = "twDesign";
            Text = CXResMan.RM.GetString("tWinDesignTitle");
            ImageName = "imIcoTwinDesign#it#";

            m_toolBars = new Ctls.DesPage.ToolBars(this);
            m_toolBars.Name = "DesWinTBs";
            m_toolBars.Visible = Valrozo.Main.MainForm.ShowSeparatToolBars;

            compBoxes = new Ctls.DesPage.CompBoxes(this);

            // Created before the panes, since every pane is built against this manager.
            desWinTMan = new CXWinTileManager("DesWTM", this, true);
            desWinTMan.CmdViewGroup.ForToolbar = false; // no tab control here
            desWinTMan.CmdViewGroup.setEnabled(false); // no subwin call possible
            desWinTMan.CountableTWinCmds = true; // only use for IEHelpControler (for count getTileWins)

            spnlDesMain = new CXSplitted();
            spnlDesMain.Name = "spnlDesMain";
            spnlDesMain.Dock = DockStyle.Fill;
            spnlDesMain.ToggleSplitAlignmentAllowed = true;
            spnlDesMain.DekorationType = CXSplitter.DekoType.MidLine;
            // Example: with a font height of 13 this is 130 pixels. OnVisCha_MTW also treats this
            // value as the smallest size a pane may get.
            spnlDesMain.PreferredSplitPosition = 10 * Font.Height;
            spnlDesMain.FixedPanel = CXSplitter.FixedOrientation.BottomRight;

            // Collects Move, Close and the split-align command, so the tab menu and the view
            // command group share the same command instances.
            CXCommandGroup fixCommandGroup = new CXCommandGroup("FixCmds", false, false);

            cmdGrpDesWinTWin = new CXCommandGroup("TWinCmds", false, false);
            cmdGrpDesWinTWin.add(new Cmd.DesWinMove(this));
            cmdGrpDesWinTWin.add(new Cmd.DesWinClose(this));
            cmdGrpDesWinTWin.setEnabled(false); // tWin not visible
            fixCommandGroup.add(cmdGrpDesWinTWin);
            // Kept in a field so OnVisCha_MTW can enable it alone, apart from Move and Close.
            cmdDesWinSpltAlign = new Cmd.DesWinSpltAlign(this);
            fixCommandGroup.add(cmdDesWinSpltAlign);

            // One menu instance is handed to both panes as their tab menu.
            ContextMenuStrip cmnu = new ContextMenuStrip();
            // Builds the menu items from fixCommandGroup.
            m_lCtxMnuStripTabCtl = new CXTSStripItemGroup(cmnu, null, fixCommandGroup, CXToolStripWinType.None);
            m_lCtxMnuStripTabCtl.BuildToolStrip(null);

            // Both panes get their event handlers wired inside getNewMultiTileWin.
            mtwTopLeft = getNewMultiTileWin("PDesWin", cmnu);
            // Form.Text setzen falls MTW als Fenster angezeigt wird
            mtwTopLeft.Text = CXResMan.RM.GetString("cmd" + mtwTopLeft.Name);
            // The pane's Name is also part of the resource key "cmd" + Name used for its title.
            spnlDesMain.TopLeftControl = mtwTopLeft;

            mtwBottomRight = getNewMultiTileWin("SDesWin", cmnu);
            // Form.Text setzen falls MTW als Fenster angezeigt wird
            mtwBottomRight.Text = CXResMan.RM.GetString("cmd" + mtwBottomRight.Name);
            spnlDesMain.BottomRightControl = mtwBottomRight;

            // Adds the fix commands under the manager's view group. From then on, enabling or
            // disabling that group (as mtwVisibleChanged does) affects the fix commands too.
            desWinTMan.CmdViewGroup.add(fixCommandGroup);

            // Marks mtwTopLeft active before either pane is shown.
            setActiveMTW(mtwTopLeft);
            mtwTopLeft.Visible = false; // set to false for first call display in startController
            mtwBottomRight.Visible = false; // set to false for first call display in startController
            // The splitter fills the remaining space and m_toolBars takes its own docked area.
            this.Controls.AddRange(new Control[] { spnlDesMain, m_toolBars });
            SetUIColors();
            SetMenuFont();
            // Subscribes to project, schema and font events so open pages follow project switches
            // and menus follow font changes.
            ProjHandler.Inst.ProjectChangedEvent += new ProjectChangedEventHandler(OnProjChanged_projHndl);
            ProjHandler.Inst.SchemaChangedEvent += new SchemaChangedEventHandler(OnSchemaChanged_projHndl);
            CXUITheme.SInst.StandardAppFontChanged += new EventHandler(UITheme_StandardAppFontChanged);
            // Builds the text-edit commands and their context menu now; StnTextEditContextMenu
            // would also build them on first use.
            InitTextEditCommands();
        }

        /// <summary>
        /// Called from L_Init and from OnThemeColorsChanged, so it must not assume anything else
        /// has been set up.
        /// </summary>
        private void SetUIColors()
        {
            BackColor = CXUITheme.Colors.Control.Value;
            ForeColor = CXUITheme.Colors.ControlText.Value;

            bool designWinActive = false;
            CXMultiTileWin mTWin = GetMultiTileWin();
            if (null != mTWin)
            {
                designWinActive = mTWin.HighLighted;
            }
            spnlDesMain.DekorationColor = CXUITheme.Colors.ControlLittleControlDark;
        }

        /// <summary>
        /// Both checks are needed because the tool strip control may not exist yet.
        /// </summary>
        private void SetMenuFont()
        {
            if ((null != m_lCtxMnuStripTabCtl) && (null != m_lCtxMnuStripTabCtl.TSControl))
            {
                m_lCtxMnuStripTabCtl.TSControl.Font = CXUITheme.Fonts.AppMenuFont;
            }
        }

        /// <summary>
        /// Builds two groups: cut/copy/paste, and the checkable accept-tab option. Both go into one
        /// context menu that text-editing pages get through StnTextEditContextMenu.
        /// </summary>
        private void InitTextEditCommands()
        {
            m_cmdGrpSTNTextEdit = new CXCommandGroup("STNTextEdit", false, false);

            CXCommandGroup stnBaseCmds = new CXCommandGroup("STNBaseCmds", false, false);
            // Each command receives this window.
            m_cmdTextEditCut = new Valrozo.Ctls.DesPage.Edit.Text.Cmd.CutCmd(this);
            m_cmdTextEditCopy = new Valrozo.Ctls.DesPage.Edit.Text.Cmd.CopyCmd(this);
            m_cmdTextEditPaste = new Valrozo.Ctls.DesPage.Edit.Text.Cmd.PasteCmd(this);
            
            stnBaseCmds.add(m_cmdTextEditCut);
            stnBaseCmds.add(m_cmdTextEditCopy);
            stnBaseCmds.add(m_cmdTextEditPaste);

            CXCommandGroup stnAcceptTab = new CXCommandGroup("AcceptTab", false, true);
            m_cmdTextEditAcceptTab = new Valrozo.Ctls.DesPage.Edit.Text.Cmd.AcceptTabCmd(this);

            stnAcceptTab.add(m_cmdTextEditAcceptTab);
            
            m_cmdGrpSTNTextEdit.add(stnBaseCmds);
            m_cmdGrpSTNTextEdit.add(stnAcceptTab);

            m_winCtxMnuStripSTNTxtEdit = new ContextMenuStrip();
            
            m_lCtxMnuStripSTNTxtEdit = new CXTSStripItemGroup(m_winCtxMnuStripSTNTxtEdit, null, m_cmdGrpSTNTextEdit, CXToolStripWinType.None);
            m_lCtxMnuStripSTNTxtEdit.BuildToolStrip(null);
        }

        /// <summary>
        /// Creates a pane bound to desWinTMan with top-aligned tabs that are always shown. It wires
        /// the visibility, Enter and current-page-changed handlers that drive the active-pane logic
        /// below.
        /// </summary>
        private CXMultiTileWin getNewMultiTileWin(string aName, ContextMenuStrip aCTxtMenu)
        {
            CXMultiTileWin mtWin = new CXMultiTileWin(aName, desWinTMan, Valrozo.CYREZA.Ctls.TabC.TabControlType.Standard);
            // Border 3D
            mtWin.L_BorderWidth = 0;
            mtWin.TabAlignment = Valrozo.CYREZA.Ctls.TabC.TabAlign.Top;
            mtWin.AutoHideTabControl = false;
            mtWin.AutoHide = false; // AutoHide produced grid display faults when grids are assigned
            // All panes get the same tab menu instance passed in by L_Init.
            mtWin.TabContextMenu = aCTxtMenu;
            mtWin.L_VisibleChangedEvent += new CXVisibleChangedEventHandler(OnVisCha_MTW);
            mtWin.Enter += new EventHandler(OnEnter_MTW);
            mtWin.CurrTWinChangedEvent += new CXCurrTWinChangedEventHandler(OnCurrTWinCha_MTW);

            return mtWin;
        }

		/// <summary>
		/// Stores settings under the key path al + Name. Copying al first leaves the caller's list
		/// unchanged for its later siblings.
		/// </summary>
		public override void saveState(ArrayList al, ICXPropStorage  propStore)
		{
			base.saveState(al, propStore);
			// ------
			ArrayList myAl = new ArrayList(al);
			myAl.Add(this.Name);
            // --- Splitter Orientation
            string splitterAlignment = "H";
            // Written as "H" or "V"; restoreState reads "V" as vertical and anything else as
            // horizontal.
            if (spnlDesMain.SplitAlignment == CXSplitter.Alignment.Vertical) splitterAlignment = "V";
            propStore.setPropertyValue(myAl, "SpltAl", splitterAlignment);
            // --- Splitter Position
            propStore.setPropertyValue(myAl, "SpltPos", spnlDesMain.SplitPosition);
            // --- Welcome Page
            propStore.setPropertyValue(myAl, "ShowWelcPg", welcomePageAtStart);

            // Each open GenDesPage writes its own entries under the same key path.
            foreach (ICXTileWin tWin in desWinTMan.getAllTileWins())
            {
                Ctls.DesPage.GenDesPage gdp = tWin as Ctls.DesPage.GenDesPage;
                if (gdp != null) gdp.saveState(myAl, propStore);
            }

            // --- TextPage Editor (Tab-option)
            propStore.setPropertyValue(myAl, "TxtEditAccTab", m_cmdTextEditAcceptTab.Checked);
            // The following sections save state for the start page, search, help and transform
            // pages, and for the toolbars.
            m_startPageController.SaveState(myAl, propStore);
            // --- SearchReplace pages
            Ctls.DesPage.Query.SearchReplacePage.SaveState(myAl, propStore);
            // --- HelpPages (Invisible)
            Ctls.DesPage.Help.IEHelpCtl.SaveState(myAl, propStore);
            Ctls.DesPage.Transform.TransformResultPage.SaveState(myAl, propStore);
            m_toolBars.SaveState(myAl, propStore);
        }

		/// <summary>
		/// Restores in this order: the alignment is applied at once; the split position is only
		/// stored, in m_spltPos; then the accept-tab option, page settings, the start page and
		/// toolbar states. Defaults are vertical alignment, position 100 and tab acceptance off.
		/// </summary>
		public override void restoreState(ArrayList al, ICXPropStorage propStore)
		{
			base.restoreState(al, propStore);
			// ------
			ArrayList myAl = new ArrayList(al);
			myAl.Add(this.Name);
            // --- Splitter Orientation
            string splitterAlignment = propStore.getPropertyValue(myAl, "SpltAl", "V");
            // Any stored value other than "V" gives a horizontal split.
            if (splitterAlignment.Equals("V")) spnlDesMain.SplitAlignment = CXSplitter.Alignment.Vertical;
            else spnlDesMain.SplitAlignment = CXSplitter.Alignment.Horizontal;
            // --- Splitter Position
            m_spltPos = propStore.getPropertyValue(myAl, "SpltPos", 100);
            // --- TextPage Editor (Tab-option)
            this.m_cmdTextEditAcceptTab.Checked = propStore.getPropertyValue(myAl, "TxtEditAccTab", false);
            // --- StartPage Settings
            m_startPageController.RestoreState(myAl,propStore);
            // --- SearchReplace pages
            Ctls.DesPage.Query.SearchReplacePage.RestoreState(myAl, propStore);
            // --- HelpPages (Invisible)
            Ctls.DesPage.Help.IEHelpCtl.RestoreState(myAl, propStore);
            // ShowStartPage runs after the start-page controller's settings are restored and
            // before the toolbar states.
            Ctls.DesPage.Transform.TransformResultPage.RestoreState(myAl, propStore);
            // --- make the startpage visible, if wanted
            ShowStartPage();
            // --- toolbar-states
            m_toolBars.RestoreState(myAl, propStore);
		}

		/// <summary>
		/// Passes on the active page's accept button, or null when no page is active.
		/// </summary>
		public override IButtonControl AcceptButton
        {
            get
            {
                IButtonControl control = null;
                if (ActiveDesPage != null)
                {
                    control = ActiveDesPage.AcceptButton;
                }
                return control;
            }
        }

        public override string preferredMultiTileWinName()
        {
            return PREFERRED_MULTITILEWIN_NAME;
        }

        public override bool preferredVisibleState()
        {
            return PREFERRED_VISIBLE_STATE;
        }

        /// <summary>
        /// Gives focus to the active pane first. The base focus logic is used only if focus still
        /// is not inside this window.
        /// </summary>
        public override void setInnerFocus()
        {
            if (!mtwActiveMTW.ContainsFocus) mtwActiveMTW.setFocused();
            if (!ContainsFocus) base.setInnerFocus();
        }

        /// <summary>
        /// This window has only spnlDesMain to report.
        /// </summary>
        public ArrayList getSplittedWins()
        {
            ArrayList al = new ArrayList();
            al.AddRange(new CXSplitted[] { spnlDesMain });
            return al;
        }

        /// <summary>
        /// forceDisplay decides whether an existing help page is brought up under continuous help
        /// display. The topic is then shown and the page focused.
        /// </summary>
        public void ShowHelpPage(ICXHelpTopic aHelpTopic, bool forceDisplay)
        {
            Ctls.DesPage.Help.IEHelpCtl helpCtl = InnerShowHelpPage(forceDisplay);
            helpCtl.ShowTopic(aHelpTopic);
            helpCtl.setInnerFocus();
        }

        /// <summary>
        /// Always forces display, since a page and base path are given explicitly.
        /// </summary>
        public void ShowHelpPage(string aBasePath, string aFilePath)
        {
            Ctls.DesPage.Help.IEHelpCtl helpCtl = InnerShowHelpPage(true);
            helpCtl.ShowPage(aBasePath, aFilePath);
        }

        #region ProjComps
        /// <summary>
        /// Lets the active pane's current page set the global selection. If that page cannot select
        /// components, the selection is cleared instead. Returns whatever those calls return.
        /// </summary>
        public bool SetGlobalSelectedComponents()
        {
            I_CanSelectComps iSelCmp = null;
            if (null != mtwActiveMTW)
            {
                iSelCmp = mtwActiveMTW.CurrentTileWin as I_CanSelectComps;
            }
            if (null != iSelCmp) return iSelCmp.SetGlobalSelectedComponents();
            else return ProjHandler.Inst.SelectedComponents.Clear();
        }
        #endregion

        /// <summary>
        /// Dispatches on type: an XPathDefFile opens a query result page, a TransformDefFile runs a
        /// transformation, and any other object is ignored.
        /// </summary>
        public void StartProcessing(Model.I_StartProcessing aStartProcessing)
        {
            XPathDefFile xPath = aStartProcessing as XPathDefFile;
            if (xPath != null)
            {
                ShowCmpQueryPage(xPath);
            }
            else
            {
                Model.Transform.TransformDefFile xform = aStartProcessing as Model.Transform.TransformDefFile;
                if (xform != null) ShowCmpTransformPage(xform);
            }
        }
        #region CodeDesPageIfaces

        internal Ctls.DesPage.ToolBars ToolBars
        {
            get
            {
                return m_toolBars;
            }
        }

        /// <summary>
        /// Writes the command only when the value actually changes.
        /// </summary>
        internal bool TextEditAcceptTab
        {
            get
            {
                return m_cmdTextEditAcceptTab.Checked;
            }
            set
            {
                if (m_cmdTextEditAcceptTab.Checked != value)
                {
                    m_cmdTextEditAcceptTab.Checked = value;
                }
            }
        }

        internal bool WelcomePageAtStart
        {
            get
            {
                return this.welcomePageAtStart;
            }
            set
            {
                this.welcomePageAtStart = value;
            }
        }

        internal CXWinTileManager WinTileManager
        {
            get
            {
                return desWinTMan;
            }
        }

        internal Ctls.DesPage.CompBoxes ComponentBoxes
        {
            get
            {
                return compBoxes;
            }
        }

        /// <summary>
        /// A direct cast: pages are added through addPage, which only takes GenDesPage. A null
        /// current page gives null.
        /// </summary>
        internal Ctls.DesPage.GenDesPage ActiveDesPage
        {
            get
            {
                if (null != mtwActiveMTW) return (Ctls.DesPage.GenDesPage)mtwActiveMTW.CurrentTileWin;
                else return null;
            }
        }

        /// <summary>
        /// Rebuilds the text-edit commands and menu if they are missing.
        /// </summary>
        internal ContextMenuStrip StnTextEditContextMenu
        {
            get
            {
                if (null == m_winCtxMnuStripSTNTxtEdit) InitTextEditCommands();
                return m_winCtxMnuStripSTNTxtEdit;
            }
        }

        internal Valrozo.Ctls.DesPage.Start.StartPageController StartPageCtl
        {
            get
            {
                return m_startPageController;
            }
        }

        /// <summary>
        /// Forwards the translation change to every open GenDesPage.
        /// </summary>
        internal void InvalidateOnTranslationChanges()
        {
            foreach (ICXTileWin tWin in desWinTMan.getAllTileWins())
            {
                Ctls.DesPage.GenDesPage gdp = tWin as Ctls.DesPage.GenDesPage;
                if (gdp != null) gdp.InvalidateOnTranslationChanges();
            }
        }

        /// <summary>
        /// Moves the active pane's current page to the other pane and shows that pane if it was
        /// hidden. Focus follows the page only if the source pane held it.
        /// </summary>
        internal void moveCurrentTileWin()
        {
            if (null != mtwActiveMTW) // trouble can arise if no tile present
            {
                bool hasFocus = false;
                if (mtwTopLeft == mtwActiveMTW)
                {
                    hasFocus = mtwTopLeft.ContainsFocus;
                    desWinTMan.moveCurrentTileWin(mtwTopLeft, mtwBottomRight);
                    if (!mtwBottomRight.Visible) mtwBottomRight.Visible = true;
                    if (hasFocus) mtwBottomRight.setFocused();
                }
                else
                {
                    hasFocus = mtwBottomRight.ContainsFocus;
                    desWinTMan.moveCurrentTileWin(mtwBottomRight, mtwTopLeft);
                    if (!mtwTopLeft.Visible) mtwTopLeft.Visible = true;
                    if (hasFocus) mtwTopLeft.setFocused();
                }
            }
        }

        /// <summary>
        /// Flips between the two alignments; the split position is left as it is.
        /// </summary>
        internal void toggleSplitAlignment()
        {
            if (spnlDesMain.SplitAlignment
                == CXSplitter.Alignment.Horizontal) spnlDesMain.SplitAlignment = CXSplitter.Alignment.Vertical;
            else spnlDesMain.SplitAlignment = CXSplitter.Alignment.Horizontal;
        }

        /// <summary>
        /// Removes the active pane's current page from that pane.
        /// </summary>
        internal void closeCurrentTileWin()
        {
            if (null != mtwActiveMTW) mtwActiveMTW.removeTileWin(mtwActiveMTW.CurrentTileWin);
        }
        #endregion CodeDesPageIfaces

        /// <summary>
        /// Shows the active page's status, falling back to the base status when no page is active.
        /// </summary>
        public override CXStatusInfo StatusInfo
        {
            get
            {
                CXStatusInfo retVal;
                Ctls.DesPage.GenDesPage desPage = ActiveDesPage;
                if (desPage != null) retVal = desPage.StatusInfo;
                else retVal = base.StatusInfo;
                return retVal;
            }
        }

        /// <summary>
        /// The view command group is enabled exactly while the given pane is visible.
        /// </summary>
        public override void mtwVisibleChanged(CXMultiTileWin aMTWin)
        {
            desWinTMan.CmdViewGroup.setEnabled(aMTWin.L_Visible);
        }
        protected override void OnThemeColorsChanged()
        {
            base.OnThemeColorsChanged();
            SetUIColors();
        }

        #region ShowPage

        /// <summary>
        /// Reuses the one existing start page. Otherwise it creates one and places it in the pane
        /// named by lastMultiTWinName, then always shows and focuses it.
        /// </summary>
        public void ShowStartPage()
        {
            if (!Visible)
            {
                Visible = true;
            }
            Ctls.DesPage.Start.StartPage startPage = GetStartPage();
            if (null == startPage)
            {
                startPage = new Ctls.DesPage.Start.StartPage(this);
                String mtwName = startPage.lastMultiTWinName();
                if (mtwName.Equals("SDesWin")) addPage(startPage, mtwBottomRight);
                else addPage(startPage, mtwTopLeft);
            }
            startPage.Visible = true;
            startPage.setInnerFocus();
        }

        /// <summary>
        /// Opens or reuses an editor for each component in turn.
        /// </summary>
        public void ShowCmpDefaultEditorPage(ComponentCollection aCmpColl)
        {
            foreach (Component cmp in aCmpColl) ShowCmpDefaultEditorPage(cmp);
        }

        /// <summary>
        /// Shows the wait cursor on the start window for the whole call; the finally block restores
        /// it even if opening the editor throws. Null or non-editable components are ignored.
        /// </summary>
        public void ShowCmpDefaultEditorPage(Component aCmp)
        {
            Form startForm = CXWinApplication.CurrentApplication.StartWindow;
            startForm.Cursor = Cursors.WaitCursor;
            try
            {
                if (null != aCmp && aCmp.IsEditable) InnerShowCmpDefaultEditorPage(aCmp);
            }
            finally
            {
                startForm.Cursor = Cursors.Default;
            }
        }
        /// <summary>
        /// Reuses the editor whose EditComponent is aCmp's next editable component. Otherwise it
        /// creates one through Activator, using the type from DesPageEditorType, so that type needs
        /// a constructor taking (Design, Component). The editor then selects aCmp itself.
        /// </summary>
        private void InnerShowCmpDefaultEditorPage(Component aCmp)
        {
            if (!Visible) Visible = true;
            Ctls.DesPage.Edit.GenCmpEditor editPage = getCmpEditorPage(aCmp);
            if (null == editPage)
            {
                Component cmp = aCmp.GetNextEditableComponentIncl();
                if (null == cmp) cmp = aCmp;
                Type pageType = cmp.DesPageEditorType;
                editPage = (Ctls.DesPage.Edit.GenCmpEditor)Activator.CreateInstance(
                    pageType,
                    new object[] { this, cmp });
                String mtwName = "";
                if (mtwName.Equals("SDesWin")) addPage(editPage, mtwBottomRight);
                else addPage(editPage, mtwTopLeft);
            }
            // Runs for both reused and new editors, so the editor moves to aCmp even when it was
            // opened for another component.
            editPage.SelectComponent(aCmp);
            editPage.Visible = true;
            editPage.setInnerFocus();
        }

        /// <summary>
        /// Does nothing unless the page is given and the component is non-null and editable.
        /// </summary>
        public void ShowCmpEditablePage(Ctls.DesPage.GenDesPageWithSelection anEditablePage, Component aCmp)
        {
            if (null != anEditablePage
                && null != aCmp && aCmp.IsEditable)
            {
                anEditablePage.SelectComponent(aCmp);
                anEditablePage.Visible = true;
                anEditablePage.setInnerFocus();
            }
        }

        /// <summary>
        /// Always creates a new search page, numbered with the lowest free number, and runs the
        /// search only after the page is shown and focused.
        /// </summary>
        public void ShowSearchReplacePage(string aSearchText)
        {
            if (!Visible) Visible = true;
            int resultPageNo = GetFirstFreeSearchReplacePageNo();
            Ctls.DesPage.Query.SearchReplacePage searchPage = new Ctls.DesPage.Query.SearchReplacePage(this, resultPageNo);
            addPage(searchPage, mtwTopLeft);
            searchPage.Visible = true;
            searchPage.setInnerFocus();
            searchPage.RunSearch(aSearchText);
        }

        /// <summary>
        /// An empty or null expression shows an input error. Otherwise reading HasVariables serves
        /// as the parse check: an exception there is shown as a message and rethrown only if
        /// ShowVarTextErrorMessage returns false. Unless a new window is requested, the existing
        /// result page for the same component is refreshed and reused.
        /// </summary>
        private void ShowCmpQueryPage(XPathDefFile anXPDefCmp)
        {
            string queryExpr = null;
            if (null != anXPDefCmp) queryExpr = anXPDefCmp.TextData;
            if (null != queryExpr && queryExpr.Length > 0)
            {
                bool isParseError = true;
                bool hasVars = false;
                try
                {
                    hasVars = anXPDefCmp.HasVariables;
                    isParseError = false;
                }
                catch (Exception e)
                {
                    if (! Ctls.DesPage.VarText.VariableResultPage.ShowVarTextErrorMessage(e, "msgQueryNotExecM"))
                    {
                        throw e;
                    }
                }
                if (!isParseError)
                {
                    if (!Visible) Visible = true;
                    Ctls.DesPage.Query.QueryResultPage queryResPage = null;

                    // With OpenNewResultWindow set, this lookup is skipped, so a new page is
                    // always added.
                    if (! anXPDefCmp.OpenNewResultWindow)
                    {
                        queryResPage = GetVarTextResultPage(anXPDefCmp) as Ctls.DesPage.Query.QueryResultPage;
                        if (null != queryResPage) queryResPage.RefreshResultPage();
                    }
                    if (null == queryResPage)
                    {
                        try
                        {
                            
                            // Numbers are counted per component; see
                            // GetFirstFreeParTextResultPageNo.
                            int resultPageNo = GetFirstFreeParTextResultPageNo(anXPDefCmp);
                            queryResPage = new Ctls.DesPage.Query.QueryResultPage(this, anXPDefCmp, resultPageNo);
                            addPage(queryResPage, mtwTopLeft);
                        }
                        catch (Exception aSqlException)
                        {
                            // queryResPage is assigned only after its constructor succeeds, so a
                            // non-null value here means addPage failed. The page is closed if the
                            // manager does not hold it.
                            if (!Ctls.DesPage.Query.QueryResultPage.ShowQueryErrorMessage(aSqlException)) throw aSqlException;
                            if (null != queryResPage && !ContainsDesPage(queryResPage))
                            {
                                queryResPage.l_close();
                                queryResPage = null;
                            }

                        }
                    }
                    // Null here means no page could be created and the error was already shown.
                    if (null != queryResPage)
                    {
                        queryResPage.Visible = true;
                        queryResPage.setInnerFocus();
                    }
                }
            }
            else
            {
                String msgMH = CXResMan.RM.GetString("msgQueryNotExecM");
                String msgH = CXResMan.RM.GetString("msgXPathErrEmptyExprH");
                CXMessageBox.ShowInputErrorMessage(
                    msgMH,
                    msgH,
                    new CXHelpAttribute("hdlgXPathErrEmptyExpr"));
            }
        }

        /// <summary>
        /// Empty expressions and parse errors are handled as in ShowCmpQueryPage. If the definition
        /// has variables or asks for internal display, the result goes to a result page reused per
        /// component. Otherwise the processor runs directly on the project's default data file, and
        /// with External display the result is then started as a process.
        /// </summary>
        private void ShowCmpTransformPage(Valrozo.Model.Transform.TransformDefFile aTransformDefCmp)
        {
            string transExpr = null;
            if (null != aTransformDefCmp) transExpr = aTransformDefCmp.TextData;
            if (null != transExpr && transExpr.Length > 0)
            {
                bool isParseError = true;
                bool hasVars = false;
                try
                {
                    hasVars = aTransformDefCmp.HasVariables;
                    isParseError = false;
                }
                catch (Exception e)
                {
                    if (!Ctls.DesPage.VarText.VariableResultPage.ShowVarTextErrorMessage(e, "msgXsltTransfNotExecM"))
                    {
                        throw e;
                    }
                }
                if (!isParseError)
                {
                    // Definitions with variables always use the result page, whatever ShowResult
                    // says.
                    if (hasVars 
                        || aTransformDefCmp.ShowResult 
                            == Model.Transform.TransformDefFile.ShowResultType.Internal)
                    {
                        //-- new output-window ---------------------------------------------------
                        Ctls.DesPage.Transform.TransformResultPage resPage = null;
                        if (!Visible) Visible = true;
                        
                        if (!aTransformDefCmp.OpenNewResultWindow)
                        {
                            resPage = GetVarTextResultPage(aTransformDefCmp) as Ctls.DesPage.Transform.TransformResultPage;
                            if (null != resPage) resPage.RefreshResultPage();
                        }
                        if (null == resPage)
                        {
                            try
                            {
                                int resultPageNo = GetFirstFreeParTextResultPageNo(aTransformDefCmp);
                                resPage = new Ctls.DesPage.Transform.TransformResultPage(this, aTransformDefCmp, resultPageNo);
                                addPage(resPage, mtwTopLeft);
                            }
                            catch (Exception aSqlException)
                            {
                                if (!Ctls.DesPage.Transform.TransformResultPage.ShowTransformationErrorMessage(aSqlException)) throw aSqlException;
                                if (null != resPage && !ContainsDesPage(resPage))
                                {
                                    resPage.l_close();
                                    resPage = null;
                                }

                            }
                        }
                        if (null != resPage)
                        {
                            resPage.Visible = true;
                            resPage.setInnerFocus();
                        }
                    }
                    else
                    {
                        //-- new textfile or application!-----------------------------------
                        try
                        {
                            // Processing uses the project's path as its folder and the XML data of
                            // the project's default data file as input.
                            string folder = aTransformDefCmp.getProject().Path;
                            Project project = aTransformDefCmp.getProject();
                            string result = null;
                            // Reports in the output window how the transformation ended, using the
                            // resource message for success or abort together with the component's
                            // display name.
                            Ctls.Output.TimeSpanOutput outputWindow = new Ctls.Output.TimeSpanOutput("TransfExec");
                            bool success = false;
                            try
                            {
                                result = 
                                    aTransformDefCmp.TransformProcessor.DoProcessing(folder, project.GetDefaultDataFile().XMLData);

                                success = true;
                            }
                            finally
                            {
                                // The finally block reports "aborted" whenever DoProcessing
                                // throws, before the outer catch handles the exception.
                                string operation = "msgTransformPerformed";
                                if (!success) operation = "msgTransformAborted";
                                string msgPart = CXResMan.RM.GetString(operation);
                                outputWindow.DoFinallyOps(msgPart, aTransformDefCmp.DisplayName);
                            }

                            if (success && aTransformDefCmp.ShowResult 
                                == Model.Transform.TransformDefFile.ShowResultType.External)
                            {
                                // Starts a process with the string returned by DoProcessing, and
                                // only when processing succeeded and ShowResult is External.
                                CXEnvironment.StartProcess(result, true, false, false, null);
                            }

                        }
                        catch (Exception chex)
                        {
                            if (!Ctls.DesPage.Transform.TransformResultPage.ShowTransformationErrorMessage(chex)) throw chex;
                        }
                    }
                }
            }
            else
            {
                String msgMH = CXResMan.RM.GetString("msgXsltTransfNotExecM");
                String msgH = CXResMan.RM.GetString("msgXsltErrEmptyExprH");
                CXMessageBox.ShowInputErrorMessage(
                    msgMH,
                    msgH,
                    new CXHelpAttribute("hdlgXsltErrEmptyExpr"));
            }
        }

        /// <summary>
        /// A new help page is always made visible. An existing one is brought up only when
        /// continuous help display is off or forceDisplay is set; otherwise it is returned as it
        /// is.
        /// </summary>
        private Ctls.DesPage.Help.IEHelpCtl InnerShowHelpPage(bool forceDisplay)
        {
            Ctls.DesPage.Help.IEHelpCtl helpPage = getHelpPage();
            if (null == helpPage)
            {
                helpPage = new Ctls.DesPage.Help.IEHelpCtl(this);
                string mtwName = helpPage.lastMultiTWinName();
                if (mtwName.Equals("SDesWin"))
                {
                    addPage(helpPage, mtwBottomRight);
                }
                else
                {
                    addPage(helpPage, mtwTopLeft);
                }
                if (!Visible)
                {
                    Visible = true;
                }
                helpPage.Visible = true;
            }
            else if (!CXWinApplication.CurrentApplication.HelpManager.ContinuousHelpDisplay || forceDisplay)
            {
                if (!Visible)
                {
                    Visible = true;
                }
                helpPage.Visible = true;
            }
            return helpPage;
        }

        #endregion ShowPage

        #region get/set
        /// <summary>
        /// Order: the page loads first, then is registered with the toolbars and component boxes,
        /// then is added to the pane.
        /// </summary>
        private void addPage(Ctls.DesPage.GenDesPage aDesPage, CXMultiTileWin aMTWin)
        {
            aDesPage.pageOnLoad();
            regPage(aDesPage);
            aMTWin.addTileWin(aDesPage);
        }

        /// <summary>
        /// Compares by reference against every page held by the manager.
        /// </summary>
        private bool ContainsDesPage(Ctls.DesPage.GenDesPage aDesPage)
        {
            bool retVal = false;
            foreach (ICXTileWin tWin in desWinTMan.getAllTileWins())
            {
                if (tWin == aDesPage)
                {
                    retVal = true;
                    break;
                }
            }
            return retVal;
        }
        /// <summary>
        /// Returns the first start page found, or null.
        /// </summary>
        internal Ctls.DesPage.Start.StartPage GetStartPage()
        {
            foreach (ICXTileWin tWin in desWinTMan.getAllTileWins())
            {
                Ctls.DesPage.Start.StartPage startPage = tWin as Ctls.DesPage.Start.StartPage;
                if (null != startPage) return startPage;
            }
            return null;
        }

        /// <summary>
        /// Returns the first help page found, or null.
        /// </summary>
        private Ctls.DesPage.Help.IEHelpCtl getHelpPage()
        {
            foreach (ICXTileWin tWin in desWinTMan.getAllTileWins())
            {
                Ctls.DesPage.Help.IEHelpCtl helpPage = tWin as Ctls.DesPage.Help.IEHelpCtl;
                if (null != helpPage) return helpPage;
            }
            return null;
        }

        /// <summary>
        /// Matches on aCmp's next editable component, the same value InnerShowCmpDefaultEditorPage
        /// creates editors for. So every component resolving to one editable component shares a
        /// single editor page.
        /// </summary>
        private Ctls.DesPage.Edit.GenCmpEditor getCmpEditorPage(Component aCmp)
        {
            foreach (ICXTileWin tWin in desWinTMan.getAllTileWins())
            {
                Ctls.DesPage.Edit.GenCmpEditor aEditorPage = tWin as Ctls.DesPage.Edit.GenCmpEditor;
                if (null != aEditorPage
                    && aEditorPage.EditComponent == aCmp.GetNextEditableComponentIncl())
                    return aEditorPage;
            }
            return null;
        }

        /// <summary>
        /// Returns the result page bound to exactly this component, or null.
        /// </summary>
        private Ctls.DesPage.VarText.VariableResultPage GetVarTextResultPage(VariableTextFile aVarTextDefComp)
        {
            foreach (ICXTileWin tWin in desWinTMan.getAllTileWins())
            {
                Ctls.DesPage.VarText.VariableResultPage aResultPage = tWin as Ctls.DesPage.VarText.VariableResultPage;
                if (null != aResultPage
                    && aResultPage.VarTextComponent == aVarTextDefComp)
                    return aResultPage;
            }
            return null;
        }

        /// <summary>
        /// Collects the numbers of all search pages and returns the lowest unused one.
        /// </summary>
        private int GetFirstFreeSearchReplacePageNo()
        {
            ArrayList queryResultNums = new ArrayList(10);
            // for DesPage
            foreach (ICXTileWin tWin in desWinTMan.getAllTileWins())
            {
                Ctls.DesPage.Query.SearchReplacePage searchPage = tWin as Ctls.DesPage.Query.SearchReplacePage;
                if (null != searchPage)
                    queryResultNums.Add(searchPage.ResultNumber);
            }
            return GetFirstFreeNumber(queryResultNums);
        }

        /// <summary>
        /// Counts only result pages of this component, so pages of different components can each be
        /// number 1.
        /// </summary>
        private int GetFirstFreeParTextResultPageNo(VariableTextFile aVarTextDefComp)
        {
            ArrayList queryResultNos = new ArrayList(10);
            // for DesPage
            foreach (ICXTileWin tWin in desWinTMan.getAllTileWins())
            {
                Ctls.DesPage.VarText.VariableResultPage resultPage = tWin as Ctls.DesPage.VarText.VariableResultPage;
                if (null != resultPage 
                    && resultPage.VarTextComponent == aVarTextDefComp) 
                    queryResultNos.Add(resultPage.ResultNumber);
            }
            return GetFirstFreeNumber(queryResultNos);
        }

        /// <summary>
        /// Example: for {1, 2, 4} the loop stops at i = 3 and returns 3. If 1 through 98 are all
        /// taken, the loop ends without a match and the initial 1 is returned.
        /// </summary>
        private int GetFirstFreeNumber(ArrayList aList)
        {
            int result = 1; // if for all numbers 1..99 true -> 1
            for (int i=1; i < 99; ++i)
            {
                if (!aList.Contains(i))
                {
                    result = i;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Asks the shared manager which pane holds the page.
        /// </summary>
        internal CXMultiTileWin getMultiTWin(ICXTileWin aTwin)
        {
            return desWinTMan.getMultiTWin(aTwin);
        }

        /// <summary>
        /// Registers the page with the toolbars and the component boxes together; unregPage undoes
        /// both.
        /// </summary>
        private void regPage(Ctls.DesPage.GenDesPage aDesPage)
        {
            m_toolBars.register(aDesPage);
            compBoxes.register(aDesPage);
        }

        internal void unregPage(Ctls.DesPage.GenDesPage aDesPage)
        {
            m_toolBars.unregister(aDesPage);
            compBoxes.unregister(aDesPage);
        }

        /// <summary>
        /// Removes the page through the manager, whichever pane holds it; null is ignored.
        /// </summary>
        internal void CloseDesPage(Ctls.DesPage.GenDesPage aDesPage)
        {
            if (null != aDesPage)
            {
                desWinTMan.removeTileWin(aDesPage);
            }
        }

        /// <summary>
        /// Direct casts: the active tools are expected to be GenToolBar and GenCompBox.
        /// </summary>
        internal Ctls.DesPage.GenToolBar getActiveToolBar()
        {
            return (Ctls.DesPage.GenToolBar)m_toolBars.ActiveTool;
        }

        internal Ctls.DesPage.GenCompBox getActiveCompBox()
        {
            return (Ctls.DesPage.GenCompBox)compBoxes.ActiveTool;
        }

        /// <summary>
        /// Ignored unless the page is the active one, so a background page cannot switch the tools.
        /// </summary>
        internal void SynchronizeTools(Ctls.DesPage.GenDesPage aDesPage)
        {
            if (aDesPage == ActiveDesPage) InnerSynchronizeTools();
        }

        /// <summary>
        /// Cut and Copy need a non-empty selection; Paste needs text on the clipboard.
        /// </summary>
        internal void SynchronizeTextEditMenu(TextBoxBase aTextBoxBase)
        {
            bool getNotEmpty = (aTextBoxBase.SelectionLength > 0);
            // Cut
            m_cmdTextEditCut.setEnabled(getNotEmpty);
            // Copy
            m_cmdTextEditCopy.setEnabled(getNotEmpty);
            // Paste
            // Mono gives no data object for an empty clipboard; ContainsData answers false then.
            bool dataPresent = Clipboard.ContainsData(DataFormats.Text);
            m_cmdTextEditPaste.setEnabled(dataPresent);
        }

        /// <summary>
        /// Print is enabled only if the active page implements I_PrintablePage and this window sits
        /// in a MainForm; the tools are synchronized either way.
        /// </summary>
        private void SynchronizePrintAndTools()
        {
            MainForm mf = this.FindForm() as MainForm;
            if (mf != null)
            {
                Ctls.DesPage.I_PrintablePage printablePage = ActiveDesPage as Ctls.DesPage.I_PrintablePage;
                mf.SetPrintEnabled(printablePage != null);
            }
            InnerSynchronizeTools();
        }

        /// <summary>
        /// Passes null when the active pane has no GenDesPage, so the toolbars and boxes can show
        /// no page's tools.
        /// </summary>
        private void InnerSynchronizeTools()
        {
            Ctls.DesPage.GenDesPage aDesPage = null;
            if (null != mtwActiveMTW) aDesPage = mtwActiveMTW.CurrentTileWin as Ctls.DesPage.GenDesPage;
            m_toolBars.synchronizeWith(aDesPage);
            compBoxes.synchronizeWith(aDesPage);
            SynchronizeTextEditMenu();
        }

        /// <summary>
        /// Has no effect when the active page does not edit text; the commands keep their last
        /// state.
        /// </summary>
        private void SynchronizeTextEditMenu()
        {
            Ctls.DesPage.Edit.Text.I_TextEditingPage textEditingPage = ActiveDesPage as Ctls.DesPage.Edit.Text.I_TextEditingPage;
            if (null != textEditingPage) SynchronizeTextEditMenu(textEditingPage.TextEditingControl);
        }

        /// <summary>
        /// Returns true only when the active pane really changed. Only then are the Move/Close
        /// state and the tab markers updated.
        /// </summary>
        private bool setActiveMTW(CXMultiTileWin aMTWin)
        {
            if (mtwActiveMTW != aMTWin)
            {
                mtwActiveMTW = aMTWin;
                cmdGrpDesWinTWin.setEnabled(
                    (null != mtwActiveMTW.CurrentTileWin)
                    && cmdGrpDesWinTWin.ParentGroup.isEnabled());
                setMarkCurrentTab();
                return true;
            }
            else return false;
        }
        /// <summary>
        /// Adjust for MarkCurrentTabs 
        /// </summary>
        private void setMarkCurrentTab()
        {
            // The current tab is marked only while both panes are visible, and only in the active
            // pane; the other pane's marker is cleared.
            if (null != mtwActiveMTW)
            {
                mtwActiveMTW.MarkCurrentTab = mtwTopLeft.L_Visible && mtwBottomRight.L_Visible;
                if (mtwTopLeft == mtwActiveMTW) mtwBottomRight.MarkCurrentTab = false;
                else mtwTopLeft.MarkCurrentTab = false;
            }
        }

        /// <summary>
        /// A null page clears the form's accept button. Nothing happens while this window is not on
        /// a form.
        /// </summary>
        internal void SetAcceptButton(ICXTileWin aTileWin)
        {
            IButtonControl acceptButton = null;
            if (aTileWin != null)
            {
                acceptButton = aTileWin.AcceptButton;
            }
            Form mainForm = this.FindForm();
            if (mainForm != null)
            {
                mainForm.AcceptButton = acceptButton;
            }
        }
        #endregion

        #region managerEvents
        /// <summary>
        /// On entering a pane: make it active (synchronizing print and tools only if it changed),
        /// update the global selection, then the status info and the accept button.
        /// </summary>
        private void OnEnter_MTW(object sender, EventArgs ea)
        {
            CXMultiTileWin mt = sender as CXMultiTileWin;
            bool actChanged = setActiveMTW(mt);
            if (actChanged) SynchronizePrintAndTools();
            I_CanSelectComps iSelCmp = mt.CurrentTileWin as I_CanSelectComps;
            bool selCmpChanged = false;
            if (null != iSelCmp)
            {
                selCmpChanged = iSelCmp.SetGlobalSelectedComponents();
            }
            else
            {
                // A help page leaves the current selection as it is; other pages that cannot
                // select components clear it.
                if (!(mt.CurrentTileWin is Valrozo.Ctls.DesPage.Help.IEHelpCtl)) selCmpChanged = ProjHandler.Inst.SelectedComponents.Clear();
            }
            SetStatusInfo(mt.CurrentTileWin);
            SetAcceptButton(mt.CurrentTileWin);
        }

        /// <summary>
        /// If the pane lost its last page, the other pane becomes active. The commands and tools
        /// are then resynchronized every time, but the selection is updated only while focus is
        /// inside this window.
        /// </summary>
        private void OnCurrTWinCha_MTW(object sender, EventArgs ea)
        {
            CXMultiTileWin mt = sender as CXMultiTileWin;
            if (null != mt.CurrentTileWin) setActiveMTW(mt);
            else
            {
                // activate the other mtw
                if (mtwTopLeft == mtwActiveMTW) setActiveMTW(mtwBottomRight);
                else setActiveMTW(mtwTopLeft);
            }
            cmdGrpDesWinTWin.setEnabled(
                    (null != mtwActiveMTW.CurrentTileWin)
                    && cmdGrpDesWinTWin.ParentGroup.isEnabled());
            SynchronizePrintAndTools();
            if (ContainsFocus)
            {
                I_CanSelectComps iSelCmp = mt.CurrentTileWin as I_CanSelectComps;
                bool selCmpChanged = false;
                if (null != iSelCmp)
                {
                    selCmpChanged = iSelCmp.SetGlobalSelectedComponents();
                }
                else
                {
                    if (!(mt.CurrentTileWin is Valrozo.Ctls.DesPage.Help.IEHelpCtl)) selCmpChanged = ProjHandler.Inst.SelectedComponents.Clear();
                }
                // When the selection did not change, its own handling did not run, so the
                // start-process command is adjusted here instead.
                if (!selCmpChanged) ProjHandler.Inst.AdjustStartProcessCmd();
            }
            SetStatusInfo(mt.CurrentTileWin);
            SetAcceptButton(mt.CurrentTileWin);
        }

        /// <summary>
        /// Applies the stored split position once, when both panes are visible. Example: width 900
        /// and preferred position 130 give a range of 130 to 770 and a default of 300. A stored 100
        /// is out of range and becomes 300; a stored 500 is kept. The position then becomes -1.
        /// </summary>
        private void OnVisCha_MTW(object sender, EventArgs ea)
        {
            // place splitter if not visible before tWin changes
            if (m_spltPos > 0)
            {
                if (null != mtwTopLeft && null != mtwBottomRight
                    && mtwTopLeft.L_Visible && mtwBottomRight.L_Visible)
                {
                    int maxsize = spnlDesMain.Width - spnlDesMain.PreferredSplitPosition;
                    int defsize = spnlDesMain.Width / 3;
                    // For a horizontal split the limits come from the height.
                    if (CXSplitter.Alignment.Horizontal == spnlDesMain.SplitAlignment)
                    {
                        maxsize = spnlDesMain.Height - spnlDesMain.PreferredSplitPosition;
                        defsize = spnlDesMain.Height / 3;
                    }
                    if (m_spltPos < spnlDesMain.PreferredSplitPosition || m_spltPos > maxsize)
                    {
                        m_spltPos = defsize;
                    }
                    spnlDesMain.SplitPosition = m_spltPos;
                    m_spltPos = -1;
                }
            }
            // Adjust for MarkCurrentTabs 
            setMarkCurrentTab();
            // The split-align command is enabled only while both panes are visible and the
            // Move/Close group's parent group is enabled.
            if (null != mtwTopLeft && null != mtwBottomRight)
                cmdDesWinSpltAlign.setEnabled(
                    mtwTopLeft.L_Visible && mtwBottomRight.L_Visible
                    && cmdGrpDesWinTWin.ParentGroup.isEnabled());
        }

        private void OnSizeChanged_ToolBars(object sender, EventArgs ea)
        {
            adjustCtls();
        }
        #endregion managerEvents

        #region ProjChangedEvents
        /// <summary>
        /// On a project change every page with a selection is closed, and help pages hide the old
        /// project's help. The start-page controller is then bound to the new project.
        /// </summary>
        private void OnProjChanged_projHndl(object sender, ProjectChangedEventArgs e)
        {
            // DesPages in case of different project must be closed
            // also all pages associated with a project (helppages)
            foreach (ICXTileWin tWin in desWinTMan.getAllTileWins())
            {
                Ctls.DesPage.GenDesPageWithSelection gDPWS = tWin as Ctls.DesPage.GenDesPageWithSelection;
                if (null != gDPWS)
                {
                    CloseDesPage(gDPWS);
                    continue;
                }
                Ctls.DesPage.Help.IEHelpCtl iEHC = tWin as Ctls.DesPage.Help.IEHelpCtl;
                if (null != iEHC)
                {
                    iEHC.HideProjectHelp(e.OldProj);
                    continue;
                }
            }
            // adjust associations of StartPageCtl
            m_startPageController.RegisterCurrProject(e.NewProj);
        }

        /// <summary>
        /// Closes editors whose component no longer has a design page. Every other page with a
        /// selection is told which schema component changed.
        /// </summary>
        private void OnSchemaChanged_projHndl(object sender, SchemaChangedEventArgs e)
        {
            foreach (ICXTileWin tWin in desWinTMan.getAllTileWins())
            {
                Ctls.DesPage.Edit.GenCmpEditor gEC = tWin as Ctls.DesPage.Edit.GenCmpEditor;
                if (null != gEC && !gEC.EditComponent.HasDesPage)
                {
                    CloseDesPage(gEC);
                    continue;
                }
                Ctls.DesPage.GenDesPageWithSelection gDPWS = tWin as Ctls.DesPage.GenDesPageWithSelection;
                if (null != gDPWS) gDPWS.OnDataSchemaChanged(e.SchemaComponent);
            }
        }
        #endregion ProjChangedEvents

        /// <summary>
        /// Only the tab menu font follows the application font here.
        /// </summary>
        private void UITheme_StandardAppFontChanged(object sender, EventArgs e)
        {
            SetMenuFont();
        }
        #region ICXWinTileControl Members

        /// <summary>
        /// Explicit interface members forward to the control's own Name and layout methods.
        /// </summary>
        string ICXWinTileControl.Name
        {
            get
            {
                return this.Name;
            }
            set
            {
                this.Name = value;
            }
        }

        void ICXWinTileControl.SuspendLayout()
        {
            this.SuspendLayout();
        }

        void ICXWinTileControl.ResumeLayout()
        {
            this.ResumeLayout();
        }
        #endregion
    }
}
