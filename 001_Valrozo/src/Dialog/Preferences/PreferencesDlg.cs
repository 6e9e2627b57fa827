/*
 * Shows the preferences dialog, with a category tree on the left and a stack of page controls on
 * the right. Each tree node holds its page in Tag, and selecting a node makes that page visible
 * while hiding the previous one. A node with no page shows the empty page instead. AddMaskControls
 * builds every page and the tree, and L_Init must run after it because it selects the first node.
 * OK first runs every page's CheckValues and then the cross-page file-type checks, and only then
 * calls AcceptValues on each page. A CXStnException selects the page at fault and keeps the dialog
 * open. The tree's fold state is captured on closing and can be restored through
 * CategoryNodesState.
 */
namespace Valrozo.Dialog.Preferences
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using Valrozo.CYREZA.Dialog;
    using Valrozo.CYREZA;
    using System.Windows.Forms;
    using Valrozo.CYREZA.Help;
    using Valrozo.CYREZA.Dialog.MessageBox;
    using System.Drawing;
    using System.ComponentModel;
    using Valrozo.CYREZA.IO;
    using Valrozo.Ctls.TWin;
    using Valrozo.CYREZA.Utils;

    public class PreferencesDlg : CXGenStnDialog
    {
        /// <summary>
        /// Left-docked container holding the category label and tree.
        /// </summary>
        private System.Windows.Forms.Panel m_pnlCategories;
        private System.Windows.Forms.Label m_lblCategories;
        /// <summary>
        /// Category tree; each node's Tag is the PreferencesPage it shows, or null for a pure
        /// grouping node.
        /// </summary>
        private System.Windows.Forms.TreeView m_trvCategories;
        /// <summary>
        /// Blank left-docked strip, StnDlgMargin wide, that separates the tree from the pages.
        /// </summary>
        private System.Windows.Forms.Panel m_pnlSpacing;
        /// <summary>
        /// Fill-docked host in which all pages, including the empty one, are stacked.
        /// </summary>
        private System.Windows.Forms.Panel m_pnlPages;

        /// <summary>
        /// Every page except m_prefPgEmpty. This array drives disposal, checking, accepting and
        /// layout, and its order sets which page's CheckValues runs first.
        /// </summary>
        private System.Windows.Forms.Control[] m_prefPages;
        private PrefPageEnvGen m_prefPgEnvGen;
        private PrefPageSecMessages m_prefPgSecMsgs;
        private PrefPageTheme m_prefPgTheme;
        private PrefPageThemeFont m_prefPgThemeFont;
        private PrefPageIconStyles m_prefPgIconStyles;
        private PrefPageTSStyles m_prefPgTSStyles;
        private PrefPageToolbarStyles m_prefPgToolbarStyles;
        private PrefPageSubWinStyle m_prefPgSubWinStyle;
        private PrefPageTabRegStyle m_prefPgTabRegStyle;
        private PrefPageColorsStyles m_prefPgColorsStyles;
        private PrefPageSubWins m_prefPgSubWins;
        private PrefPageDesignWin m_prefPgDesignWin;
        private PrefPageOutputWin m_prefPgOutputWin;
        private PrefPageBrowserWin m_prefPgBrowserWin;
        private PrefPageBrowserStorage m_prefPgBrowserStrg;
        private PrefPageImageViewScs m_prefPgImgViewScs;
        private PrefPageImageViewScan m_prefPgImgViewScan;
        private PrefPageImageViewClpb m_prefPgImgViewClpb;
        private PrefPageAVPlayer m_prefPgAVPlayer;
        private PrefPageAVPlayerNav m_prefPgAVPlayerNav;
        private PrefPageAVPlayerConv m_prefPgAVPlayerConv;
        private PrefPageAVDeviceAssign m_prefPgAVDeviceAssign;
        private PrefPageDateTimeInput m_prefPgDateTimeInput;
        private PrefPageCustTxtMnu m_prefPgCustTxtMnu;
        private PrefPageLinks m_prefPgLinks;
        private PrefPageSecurity m_prefPgSecurity;
        private PrefPageStartPage m_prefPgStartPage;
        /// <summary>
        /// Placeholder page shown when the selected node has no page of its own.
        /// </summary>
        private PrefPageEmpty m_prefPgEmpty;

        /// <summary>
        /// The page now visible. It is null until the first selection and is set only by
        /// SetCurrentPage.
        /// </summary>
        private PreferencesPage m_ppgCurrPage;

        /// <summary>
        /// Expand/collapse state of the category tree in the string form produced and read by
        /// CXTreeViewUtil. It is null until the dialog closes or the property is set.
        /// </summary>
        private string m_categoryNodesState;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public PreferencesDlg()
            : base(true, null)
        {
            // Created before L_Init, so the container already exists during initialisation.
            components = new System.ComponentModel.Container();

            // L_Init selects Nodes[0], so the tree must already have been filled by
            // AddMaskControls by this point.
            L_Init();
        }
        /// <summary>
        /// Tears down the page array and the shared page spacing before base disposal, and does so
        /// only once because of the L_Disposed guard.
        /// </summary>
        public override void L_Dispose()
        {
            if (!L_Disposed)
            {
                // Pre dispose handling
                m_trvCategories.AfterSelect -= new TreeViewEventHandler(OnAfterSelect_trvCategories);
                for (int i = 0; i < m_prefPages.Length; i++)
                {
                    // Entries that are not PreferencesPage are skipped but still cleared.
                    PreferencesPage pg = m_prefPages[i] as PreferencesPage;
                    if (pg != null)
                        pg.L_Dispose();
                    m_prefPages[i] = null;
                }
                // The reset goes through a static member of PreferencesPage, so it affects state
                // shared by all pages, not only this dialog's.
                PreferencesPage.ResetStnSpacing();  // reset max space

                base.L_Dispose();
            }
        }
        private void L_Init()
        {
            L_Title = CXResMan.RM.GetString("dlgOptionsTitle");

            SetHelpAttribute(new CXHelpAttribute("hdlgPref"));
            // Node 0 is the Environment root, whose Tag is the general environment page. Selecting
            // it goes through OnAfterSelect_trvCategories, which is already attached.
            m_trvCategories.SelectedNode = m_trvCategories.Nodes[0];    // for initial setting
            // Null means no fold state has been recorded yet.
            m_categoryNodesState = null;
        }
        /// <summary>
        /// Builds all pages, the category tree and the panel layout inside MaskControl, and wires
        /// the tree's selection handler.
        /// </summary>
        protected override void AddMaskControls(object aCoordParam)
        {
            #region Allocate controls
            m_pnlCategories = new Panel();
            m_lblCategories = new Label();
            m_trvCategories = new TreeView();
            m_pnlSpacing = new Panel();
            m_pnlPages = new Panel();

            // TabIndex values give each page a distinct tab order. The empty page takes 1 so that
            // its position is fixed.
            m_prefPgEmpty = new PrefPageEmpty();
            m_prefPgEmpty.Name = "PgEmpty";
            m_prefPgEmpty.TabIndex = 1;

            m_prefPgEnvGen = new PrefPageEnvGen();
            m_prefPgEnvGen.Name = "PgEnvGen";
            m_prefPgEnvGen.TabIndex = 2;

            m_prefPgSecMsgs = new PrefPageSecMessages();
            m_prefPgSecMsgs.Name = "PgSecMsgs";
            m_prefPgSecMsgs.TabIndex = 3;

            m_prefPgTheme = new PrefPageTheme();
            m_prefPgTheme.Name = "PgTheme";
            m_prefPgTheme.TabIndex = 4;

            // Each style page is built on the theme page's WorkingTheme and then registered with
            // RegisterThemeDep. That ties these pages to the theme page, so that they work on the
            // same theme object.
            m_prefPgThemeFont = new PrefPageThemeFont(m_prefPgTheme.WorkingTheme);
            m_prefPgThemeFont.Name = "PgThemeFnt";
            m_prefPgThemeFont.TabIndex = 5;
            m_prefPgTheme.RegisterThemeDep(m_prefPgThemeFont);

            m_prefPgIconStyles = new PrefPageIconStyles(m_prefPgTheme.WorkingTheme);
            m_prefPgIconStyles.Name = "PgIcoStyle";
            m_prefPgIconStyles.TabIndex = 6;
            m_prefPgTheme.RegisterThemeDep(m_prefPgIconStyles);

            m_prefPgTSStyles = new PrefPageTSStyles(m_prefPgTheme.WorkingTheme);
            m_prefPgTSStyles.Name = "PgTSStyle";
            m_prefPgTSStyles.TabIndex = 7;
            m_prefPgTheme.RegisterThemeDep(m_prefPgTSStyles);

            m_prefPgToolbarStyles = new PrefPageToolbarStyles(m_prefPgTheme.WorkingTheme);
            m_prefPgToolbarStyles.Name = "PgTbStyle";
            m_prefPgToolbarStyles.TabIndex = 8;
            m_prefPgTheme.RegisterThemeDep(m_prefPgToolbarStyles);

            m_prefPgSubWinStyle = new PrefPageSubWinStyle(m_prefPgTheme.WorkingTheme);
            m_prefPgSubWinStyle.Name = "PgSubWStyle";
            m_prefPgSubWinStyle.TabIndex = 9;
            m_prefPgTheme.RegisterThemeDep(m_prefPgSubWinStyle);

            m_prefPgTabRegStyle = new PrefPageTabRegStyle(m_prefPgTheme.WorkingTheme);
            m_prefPgTabRegStyle.Name = "PgTabRStyle";
            m_prefPgTabRegStyle.TabIndex = 10;
            m_prefPgTheme.RegisterThemeDep(m_prefPgTabRegStyle);

            m_prefPgColorsStyles = new PrefPageColorsStyles(m_prefPgTheme.WorkingTheme);
            m_prefPgColorsStyles.Name = "PgColStyle";
            m_prefPgColorsStyles.TabIndex = 11;
            m_prefPgTheme.RegisterThemeDep(m_prefPgColorsStyles);

            m_prefPgSubWins = new PrefPageSubWins();
            m_prefPgSubWins.Name = "PgSubWins";
            m_prefPgSubWins.TabIndex = 12;

            m_prefPgDesignWin = new PrefPageDesignWin();
            m_prefPgDesignWin.Name = "PgDesWin";
            m_prefPgDesignWin.TabIndex = 13;

            m_prefPgOutputWin = new PrefPageOutputWin();
            m_prefPgOutputWin.Name = "PgOutpWin";
            m_prefPgOutputWin.TabIndex = 14;

            m_prefPgBrowserWin = new PrefPageBrowserWin();
            m_prefPgBrowserWin.Name = "PgBrowserWin";
            m_prefPgBrowserWin.TabIndex = 15;

            m_prefPgBrowserStrg = new PrefPageBrowserStorage();
            m_prefPgBrowserStrg.Name = "PgBrowserStrg";
            m_prefPgBrowserStrg.TabIndex = 16;

            m_prefPgImgViewScs = new PrefPageImageViewScs();
            m_prefPgImgViewScs.Name = "PgImViewScs";
            m_prefPgImgViewScs.TabIndex = 17;

            m_prefPgImgViewScan = new PrefPageImageViewScan();
            m_prefPgImgViewScan.Name = "PgImViewScan";
            m_prefPgImgViewScan.TabIndex = 18;

            m_prefPgImgViewClpb = new PrefPageImageViewClpb();
            m_prefPgImgViewClpb.Name = "PgImViewClpb";
            m_prefPgImgViewClpb.TabIndex = 19;

            m_prefPgAVPlayer = new PrefPageAVPlayer();
            m_prefPgAVPlayer.Name = "PgAVPlayer";
            m_prefPgAVPlayer.TabIndex = 20;

            m_prefPgAVPlayerNav = new PrefPageAVPlayerNav();
            m_prefPgAVPlayerNav.Name = "PgAVPlNav";
            m_prefPgAVPlayerNav.TabIndex = 21;

            m_prefPgAVPlayerConv = new PrefPageAVPlayerConv();
            m_prefPgAVPlayerConv.Name = "PgAVPlConv";
            m_prefPgAVPlayerConv.TabIndex = 22;

            m_prefPgAVDeviceAssign = new PrefPageAVDeviceAssign();
            m_prefPgAVDeviceAssign.Name = "PgAVPlDevAsg";
            m_prefPgAVDeviceAssign.TabIndex = 23;

            m_prefPgDateTimeInput = new PrefPageDateTimeInput();
            m_prefPgDateTimeInput.Name = "PgDateTInp";
            m_prefPgDateTimeInput.TabIndex = 24;

            m_prefPgCustTxtMnu = new PrefPageCustTxtMnu();
            m_prefPgCustTxtMnu.Name = "PgCustTxtMnu";
            m_prefPgCustTxtMnu.TabIndex = 25;

            m_prefPgLinks = new PrefPageLinks();
            m_prefPgLinks.Name = "PgLinks";
            m_prefPgLinks.TabIndex = 26;

            m_prefPgSecurity = new PrefPageSecurity();
            m_prefPgSecurity.Name = "PgSecurity";
            m_prefPgSecurity.TabIndex = 27;

            m_prefPgStartPage = new PrefPageStartPage();
            m_prefPgStartPage.Name = "PgStartPg";
            m_prefPgStartPage.TabIndex = 28;

            // The pages are listed in roughly reverse creation order, without the empty page.
            // OK_Clicked walks this order, so the start page is checked first and the general
            // environment page last.
            this.m_prefPages = new Control[]
            {
                this.m_prefPgStartPage,
                this.m_prefPgSecurity,
                this.m_prefPgDateTimeInput, 
                this.m_prefPgLinks,
                this.m_prefPgCustTxtMnu, 
                this.m_prefPgBrowserStrg,
                this.m_prefPgBrowserWin, 
                this.m_prefPgAVDeviceAssign, 
                this.m_prefPgAVPlayerConv,
                this.m_prefPgAVPlayerNav, 
                this.m_prefPgAVPlayer, 
                this.m_prefPgImgViewClpb, 
                this.m_prefPgImgViewScan, 
                this.m_prefPgImgViewScs,
                this.m_prefPgOutputWin, 
                this.m_prefPgDesignWin, 
                this.m_prefPgSubWins, 
                this.m_prefPgColorsStyles, 
                this.m_prefPgTabRegStyle, 
                this.m_prefPgSubWinStyle, 
                this.m_prefPgToolbarStyles, 
                this.m_prefPgTSStyles, 
                this.m_prefPgIconStyles, 
                this.m_prefPgThemeFont, 
                this.m_prefPgTheme, 
                this.m_prefPgSecMsgs, 
                this.m_prefPgEnvGen
            };
            #endregion


            // Layout is suspended while the panels and pages are added and docked, and resumed
            // once after all of them are in place.
            MaskControl.SuspendLayout();

            #region Setup controls

            // The label docks at the top of m_pnlCategories. It is added after the tree, so it is
            // docked first, and the tree fills the remaining space below it.
            this.m_lblCategories.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_lblCategories.Text = CXResMan.RM.GetString("dlgPrefCategories");
            this.m_lblCategories.Size = new Size(190, 15);

            this.m_trvCategories.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_trvCategories.ShowRootLines = true;
            this.m_trvCategories.ShowLines = true;
            this.m_trvCategories.LabelEdit = false;
            this.m_trvCategories.HideSelection = false;
            // The tree is filled before the AfterSelect handler is attached, and the handler is
            // attached before L_Init selects the first node.
            FillCategories();
            this.m_trvCategories.AfterSelect += new TreeViewEventHandler(OnAfterSelect_trvCategories);

            this.m_pnlCategories.Dock = System.Windows.Forms.DockStyle.Left;
            this.m_pnlCategories.Width = 190;
            this.m_pnlCategories.TabIndex = 0;
            // WinForms docks the last-added control first, so the label takes the top strip before
            // the tree fills the rest.
            this.m_pnlCategories.Controls.AddRange(new Control[] {
							  this.m_trvCategories,
							  this.m_lblCategories});

            this.m_pnlSpacing.Width = StnDlgMargin;
            this.m_pnlSpacing.Dock = System.Windows.Forms.DockStyle.Left;

            this.m_pnlPages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_pnlPages.TabIndex = 1;

            // The empty page goes in first and then every other page, so all of them share
            // m_pnlPages and only visibility decides which one is seen.
            this.m_pnlPages.Controls.Add(this.m_prefPgEmpty);
            this.m_pnlPages.Controls.AddRange(this.m_prefPages);
            #endregion

            // Because docking runs from the last-added control, m_pnlCategories takes the left 190
            // pixels first. m_pnlSpacing then docks left of what remains, and m_pnlPages fills the
            // rest.
            this.MaskControl.Controls.AddRange(new Control[] {
							  this.m_pnlPages,
							  this.m_pnlSpacing,
							  this.m_pnlCategories});

            this.MaskControl.ResumeLayout();
            // With no default button, Enter is not consumed by a button and reaches OnKeyPress,
            // which runs the OK path itself.
            AcceptButton = null;    // no default button
            // KeyPreview lets the form see key presses before the focused control does. OnKeyPress
            // depends on this to catch Enter.
            KeyPreview = true;
        }

        /// <summary>
        /// Builds the category tree and sets each page's Description to its path of node texts
        /// joined by " / ". For example, a parent with text P and a child with text C gives the
        /// child page "P / C".
        /// </summary>
        private void FillCategories()
        {
            // nd is reused for every leaf. After the last assignment it holds the start-page root
            // node added below.
            TreeNode nd = null;

            #region Environment
            TreeNode env = new TreeNode(CXResMan.RM.GetString("dlgOptNodeEnv"));
            this.m_prefPgEnvGen.Description = env.Text;
            // The root node shows the general environment page itself, so selecting the root is
            // not an empty selection.
            env.Tag = this.m_prefPgEnvGen;

            nd = new TreeNode(CXResMan.RM.GetString("dlgOptNodeEnvSecurity"));
            this.m_prefPgSecurity.Description = env.Text + " / " + nd.Text;
            nd.Tag = this.m_prefPgSecurity;
            env.Nodes.Add(nd);

            nd = new TreeNode(CXResMan.RM.GetString("dlgOptNodeEnvSecMsgs"));
            this.m_prefPgSecMsgs.Description = env.Text + " / " + nd.Text;
            nd.Tag = this.m_prefPgSecMsgs;
            env.Nodes.Add(nd);

            nd = new TreeNode(CXResMan.RM.GetString("dlgOptNodeEnvDTimeInp"));
            this.m_prefPgDateTimeInput.Description = env.Text + " / " + nd.Text;
            nd.Tag = this.m_prefPgDateTimeInput;
            env.Nodes.Add(nd);

            nd = new TreeNode(CXResMan.RM.GetString("dlgOptNodeEnvCustTxtMnu"));
            this.m_prefPgCustTxtMnu.Description = env.Text + " / " + nd.Text;
            nd.Tag = this.m_prefPgCustTxtMnu;
            env.Nodes.Add(nd);

            nd = new TreeNode(CXResMan.RM.GetString("dlgOptNodeEnvLinks"));
            this.m_prefPgLinks.Description = env.Text + " / " + nd.Text;
            nd.Tag = this.m_prefPgLinks;
            env.Nodes.Add(nd);
            #endregion

            #region Theme
            TreeNode thm = new TreeNode(CXResMan.RM.GetString("dlgOptNodeTheme"));
            this.m_prefPgTheme.Description = thm.Text;
            thm.Tag = this.m_prefPgTheme;

            nd = new TreeNode(CXResMan.RM.GetString("dlgOptNodeThemeFont"));
            this.m_prefPgThemeFont.Description = thm.Text + " / " + nd.Text;
            nd.Tag = this.m_prefPgThemeFont;
            thm.Nodes.Add(nd);

            nd = new TreeNode(CXResMan.RM.GetString("dlgOptNodeViewIcoStyle"));
            this.m_prefPgIconStyles.Description = thm.Text + " / " + nd.Text;
            nd.Tag = this.m_prefPgIconStyles;
            thm.Nodes.Add(nd);

            nd = new TreeNode(CXResMan.RM.GetString("dlgOptNodeViewTSStyle"));
            this.m_prefPgTSStyles.Description = thm.Text + " / " + nd.Text;
            nd.Tag = this.m_prefPgTSStyles;
            thm.Nodes.Add(nd);

            nd = new TreeNode(CXResMan.RM.GetString("dlgOptNodeViewToolbarStyle"));
            this.m_prefPgToolbarStyles.Description = thm.Text + " / " + nd.Text;
            nd.Tag = this.m_prefPgToolbarStyles;
            thm.Nodes.Add(nd);

            nd = new TreeNode(CXResMan.RM.GetString("dlgOptNodeViewSubWStyle"));
            this.m_prefPgSubWinStyle.Description = thm.Text + " / " + nd.Text;
            nd.Tag = this.m_prefPgSubWinStyle;
            thm.Nodes.Add(nd);

            nd = new TreeNode(CXResMan.RM.GetString("dlgOptNodeViewTabRStyle"));
            this.m_prefPgTabRegStyle.Description = thm.Text + " / " + nd.Text;
            nd.Tag = this.m_prefPgTabRegStyle;
            thm.Nodes.Add(nd);

            nd = new TreeNode(CXResMan.RM.GetString("dlgOptNodeViewColorsStyles"));
            this.m_prefPgColorsStyles.Description = thm.Text + " / " + nd.Text;
            nd.Tag = this.m_prefPgColorsStyles;
            thm.Nodes.Add(nd);
            #endregion

            #region Sub-Windows
            TreeNode sw = new TreeNode(CXResMan.RM.GetString("dlgOptNodeSubWins"));
            this.m_prefPgSubWins.Description = sw.Text;
            sw.Tag = this.m_prefPgSubWins;

            nd = new TreeNode(CXResMan.RM.GetString("dlgOptNodeDesignWin"));
            this.m_prefPgDesignWin.Description = sw.Text + " / " + nd.Text;
            nd.Tag = this.m_prefPgDesignWin;
            sw.Nodes.Add(nd);

            nd = new TreeNode(CXResMan.RM.GetString("dlgOptNodeOutputWin"));
            this.m_prefPgOutputWin.Description = sw.Text + " / " + nd.Text;
            nd.Tag = this.m_prefPgOutputWin;
            sw.Nodes.Add(nd);

            #region ImageView
            // The image-view group node gets no Tag, so selecting it shows the empty page. Its
            // children still include its text in their three-part descriptions.
            TreeNode imgnd = new TreeNode(CXResMan.RM.GetString("dlgOptNodeImgView"));

            nd = new TreeNode(CXResMan.RM.GetString("dlgOptNodeImgViewScs"));
            this.m_prefPgImgViewScs.Description = sw.Text + " / " + imgnd.Text + " / " + nd.Text;
            nd.Tag = this.m_prefPgImgViewScs;
            imgnd.Nodes.Add(nd);

            nd = new TreeNode(CXResMan.RM.GetString("dlgOptNodeImgViewScan"));
            this.m_prefPgImgViewScan.Description = sw.Text + " / " + imgnd.Text + " / " + nd.Text;
            nd.Tag = this.m_prefPgImgViewScan;
            imgnd.Nodes.Add(nd);

            nd = new TreeNode(CXResMan.RM.GetString("dlgOptNodeImgViewClpb"));
            this.m_prefPgImgViewClpb.Description = sw.Text + " / " + imgnd.Text + " / " + nd.Text;
            nd.Tag = this.m_prefPgImgViewClpb;
            imgnd.Nodes.Add(nd);

            sw.Nodes.Add(imgnd);
            #endregion

            #region AVPlayer
            // Unlike the image-view group, the AV player group node carries its own page.
            TreeNode avnd = new TreeNode(CXResMan.RM.GetString("dlgOptNodeAVPlayer"));
            this.m_prefPgAVPlayer.Description = sw.Text + " / " + avnd.Text;
            avnd.Tag = this.m_prefPgAVPlayer;

            nd = new TreeNode(CXResMan.RM.GetString("dlgOptNodeAVPlayerNav"));
            this.m_prefPgAVPlayerNav.Description = sw.Text + " / " + avnd.Text + " / " + nd.Text;
            nd.Tag = this.m_prefPgAVPlayerNav;
            avnd.Nodes.Add(nd);

            nd = new TreeNode(CXResMan.RM.GetString("dlgOptNodeAVPlayerConv"));
            this.m_prefPgAVPlayerConv.Description = sw.Text + " / " + avnd.Text + " / " + nd.Text;
            nd.Tag = this.m_prefPgAVPlayerConv;
            avnd.Nodes.Add(nd);

            nd = new TreeNode(CXResMan.RM.GetString("dlgOptNodeAVDeviceAsgn"));
            this.m_prefPgAVDeviceAssign.Description = sw.Text + " / " + avnd.Text + " / " + nd.Text;
            nd.Tag = this.m_prefPgAVDeviceAssign;
            avnd.Nodes.Add(nd);

            sw.Nodes.Add(avnd);
            #endregion
            #region Browser
            // The browser group node also carries a page, and its storage child gets a three-part
            // description.
            TreeNode brwsnd = new TreeNode(CXResMan.RM.GetString("dlgOptNodeBrowserWin"));
            this.m_prefPgBrowserWin.Description = sw.Text + " / " + brwsnd.Text;
            brwsnd.Tag = this.m_prefPgBrowserWin;

            nd = new TreeNode(CXResMan.RM.GetString("dlgOptNodeBrowserStrg"));
            this.m_prefPgBrowserStrg.Description = sw.Text + " / " + brwsnd.Text + " / " + nd.Text;
            nd.Tag = this.m_prefPgBrowserStrg;
            brwsnd.Nodes.Add(nd);

            sw.Nodes.Add(brwsnd);
            #endregion
            #endregion

            // The start page is a top-level node, so its description is just its own text.
            nd = new TreeNode(CXResMan.RM.GetString("dlgOptNodeStartPage"));
            this.m_prefPgStartPage.Description = nd.Text; ;
            nd.Tag = this.m_prefPgStartPage;

            // The roots are added in this order: Environment, Theme, Sub-Windows, Start Page.
            // Nodes[0] is Environment.
            this.m_trvCategories.Nodes.AddRange(new TreeNode[] { env, thm, sw, nd });
        }

        /// <summary>
        /// Returns the dialog's hint text from resources.
        /// </summary>
        protected override string GetHintText()
        {
            return CXResMan.RM.GetString("hnmDlgOptionsTxt");
        }
        /// <summary>
        /// Validates every page before any page is accepted. If a check throws CXStnException, the
        /// page that threw is selected, the error is shown and OK is refused.
        /// </summary>
        protected override void OK_Clicked()
        {
            // This tracks the page whose check is running, so the catch block knows which node to
            // select when a check throws.
            PreferencesPage checkPage = null;
            try
            {
                #region Checks
                int i;
                for (i = 0; i < this.m_prefPages.Length; i++)
                {
                    PreferencesPage pp = this.m_prefPages[i] as PreferencesPage;
                    if (pp != null)
                    {
                        // checkPage is assigned before CheckValues, so if the call throws it names
                        // this page.
                        checkPage = pp;
                        pp.CheckValues();
                    }
                }
                // DoGlobalChecks updates checkPage through ref to the page blamed by each
                // file-type check.
                DoGlobalChecks(ref checkPage);
                #endregion

                // Cleared before accepting, so a CXStnException from AcceptValues shows its
                // message without moving the tree selection.
                checkPage = null;
                #region Update settings
                // This is reached only when every page check and global check has passed.
                for (i = 0; i < this.m_prefPages.Length; i++)
                {
                    PreferencesPage pp = this.m_prefPages[i] as PreferencesPage;
                    if (pp != null)
                    {
                        pp.AcceptValues();
                    }
                }
                #endregion
            }
            catch (CXStnException e)
            {
                // checkPage is null here when the failure came from the accept phase. In that case
                // the selection stays where it is.
                if (checkPage != null)
                {
                    // Searches the whole tree by the page reference stored in Tag.
                    TreeNode nd = FindNode(checkPage, this.m_trvCategories.Nodes);
                    if (nd != null)
                    {
                        // Selecting the node raises AfterSelect, which makes the failing page
                        // visible.
                        this.m_trvCategories.SelectedNode = nd;
                    }
                }
                CXMessageBox.ShowInputErrorMessage(e);
                // Refused, the dialog stays open so the user can correct the input.
                RefuseOK();
            }
        }

        /// <summary>
        /// A fixed mask area of 580 by 340 for the tree and pages.
        /// </summary>
        protected override Size GetMaskSize()
        {
            return new Size(580, 340);
        }
        /// <summary>
        /// Forwards the layout request to each page in m_prefPages.
        /// </summary>
        protected override void CalcLayout()
        {
            // m_prefPages is null until AddMaskControls has run, so a layout call before then does
            // nothing.
            if (this.m_prefPages != null)
            {
                for (int pg = 0; pg < this.m_prefPages.Length; pg++)
                {
                    PreferencesPage pp = this.m_prefPages[pg] as PreferencesPage;
                    if (pp != null)
                    {
                        pp.CalcLayout();
                    }
                }
            }
        }

        /// <summary>
        /// Forwards help to the page being shown. On every help call it also runs
        /// SetExternalBrowserPath on the general environment page, whichever page is visible.
        /// </summary>
        protected override void HelpCalled()
        {
            if (this.m_ppgCurrPage != null)
                this.m_ppgCurrPage.HelpCalled();
            if (this.m_prefPgEnvGen != null)
                this.m_prefPgEnvGen.SetExternalBrowserPath();
        }
        /// <summary>
        /// Selects the node whose page control Name matches, for example "PgLinks". The node is
        /// scrolled into view and expanded first. An unknown name leaves the selection unchanged.
        /// </summary>
        internal void ShowPage(string aPageCtlName)
        {
            TreeNode nd = FindNode(aPageCtlName, this.m_trvCategories.Nodes);
            if (nd != null)
            {
                nd.EnsureVisible();
                nd.Expand();
                this.m_trvCategories.SelectedNode = nd;
            }
        }

        /// <summary>
        /// The setter stores the state and applies it to the tree at once. The getter returns the
        /// last value stored or captured on closing.
        /// </summary>
        internal string CategoryNodesState
        {
            get { return this.m_categoryNodesState; }
            set
            {
                this.m_categoryNodesState = value;
                CXTreeViewUtil.SetNodesState(this.m_trvCategories, this.m_categoryNodesState);
            }
        }

        /// <summary>
        /// Switches the visible page and points help at it. Calling it with the page already shown
        /// does nothing.
        /// </summary>
        private void SetCurrentPage(PreferencesPage aPage)
        {
            if (aPage != this.m_ppgCurrPage)
            {
                if (this.m_ppgCurrPage != null)
                {
                    this.m_ppgCurrPage.Visible = false;
                }

                if (aPage != null)
                {
                    // Only one page is made visible at a time; the previous page was hidden above.
                    aPage.Visible = true;
                    this.m_ppgCurrPage = aPage;
                }
                else
                {
                    // A null page falls back to m_prefPgEmpty, so m_ppgCurrPage is never null
                    // after the first switch.
                    this.m_prefPgEmpty.Visible = true;
                    this.m_ppgCurrPage = this.m_prefPgEmpty;
                }

                // The help key is "hdlgPref" followed by the page's control Name. For example, the
                // links page gives "hdlgPrefPgLinks" and the empty page gives "hdlgPrefPgEmpty".
                string helpattr = "hdlgPref" + m_ppgCurrPage.Name;
                SetHelpAttribute(new CXHelpAttribute(helpattr));
            }
        }
        /// <summary>
        /// Depth-first, pre-order search that compares each node's Tag with aPage by reference. It
        /// returns the first match, or null.
        /// </summary>
        private TreeNode FindNode(PreferencesPage aPage, TreeNodeCollection nodeCollection)
        {
            TreeNode tnd = null;
            foreach (TreeNode nd in nodeCollection)
            {
                if (nd.Tag == aPage)
                {
                    tnd = nd;
                    break;
                }
                else
                {
                    // Descends into the children only when this node did not match. A match found
                    // there ends the loop.
                    tnd = FindNode(aPage, nd.Nodes);
                    if (tnd != null)
                    {
                        break;
                    }
                }
            }
            return tnd;
        }
        /// <summary>
        /// Same depth-first search as the page overload, but it matches on the page control's Name.
        /// Nodes without a PreferencesPage Tag are never matched themselves, though their children
        /// are still searched.
        /// </summary>
        private TreeNode FindNode(string aPageCtlName, TreeNodeCollection nodeCollection)
        {
            TreeNode tnd = null;
            foreach (TreeNode nd in nodeCollection)
            {
                PreferencesPage pp = nd.Tag as PreferencesPage;
                if (pp != null && pp.Name == aPageCtlName)
                {
                    tnd = nd;
                    break;
                }
                else
                {
                    tnd = FindNode(aPageCtlName, nd.Nodes);
                    if (tnd != null)
                    {
                        break;
                    }
                }
            }
            return tnd;
        }
        /// <summary>
        /// Runs the cross-page checks after all per-page checks. aLastCheckedPage is set to the
        /// page blamed if one of them throws.
        /// </summary>
        private void DoGlobalChecks(ref PreferencesPage aLastCheckedPage)
        {
            DoFileAssignmentChecks(ref aLastCheckedPage);
        }
        /// <summary>
        /// Runs three pairwise checks over file-type lists: the standard image types with the AV
        /// device assignments, the standard image types with the browser assignments, and the AV
        /// assignments with the browser assignments. Before each call it points aLastCheckedPage at
        /// the page to blame.
        /// </summary>
        private void DoFileAssignmentChecks(ref PreferencesPage aLastCheckedPage)
        {
            // Check all as if they are a single list
            string standardFTypes = ImageDevice.STN_IMAGE_FILETYPES;
            string assigns = this.m_prefPgAVDeviceAssign.GetAllFileTypeAssignments();
            string uses = this.m_prefPgBrowserWin.GetAllFileTypeAssignments();
            string errTxt;

            // so have dupl assigns of either std or assigns or uses and assigns
            errTxt = CXResMan.RM.GetString("dlgErrPrefFTypeAsgImView");
            // The two lists are joined by plain concatenation and passed to
            // CheckFileTypesDefinition, which is given the error text and help key to use.
            string tocheck = standardFTypes + assigns;
            aLastCheckedPage = this.m_prefPgAVDeviceAssign;
            CXIOUtils.CheckFileTypesDefinition(tocheck, errTxt, "hdlgPrefPgFileTypeAsg");

            tocheck = standardFTypes + uses;
            // This check reuses the image-view error text but blames the browser page.
            aLastCheckedPage = this.m_prefPgBrowserWin;
            CXIOUtils.CheckFileTypesDefinition(tocheck, errTxt, "hdlgPrefPgFileTypeAsg");

            // A different error text is used for a clash between the AV assignments and the
            // browser assignments, and the browser page is blamed.
            errTxt = CXResMan.RM.GetString("dlgErrPrefFTypeAsgAVBrws");
            tocheck = assigns + uses;
            aLastCheckedPage = this.m_prefPgBrowserWin;
            CXIOUtils.CheckFileTypesDefinition(tocheck, errTxt, "hdlgPrefPgFileTypeAsg");
        }
        #region Event handling

        protected override void OnClosing(CancelEventArgs e)
        {
            // need to record fold state for next call
            this.m_categoryNodesState = CXTreeViewUtil.GetNodesState(this.m_trvCategories);
            // The fold state is captured before base closing runs, while the tree is still intact.
            base.OnClosing(e);
        }

        /// <summary>
        /// Enter runs the same checks as OK. The dialog closes only if they passed.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs ke)
        {
            base.OnKeyPress(ke);
            // Need to treat entering of key back into list 
            // box as the the same as if the user has pressed OK
            if (ke.KeyChar == '\r')
            {    // strangely, need to stop being seen as close as well
                // Marking the key handled keeps Enter from also being treated as a close.
                ke.Handled = true;
                DoOKClick();
            }
        }
        #region Control Event handling
        /// <summary>
        /// Shows the page held by the selected node. A null node, or a node whose Tag is not a
        /// PreferencesPage, gives null, which SetCurrentPage turns into the empty page.
        /// </summary>
        private void OnAfterSelect_trvCategories(object sender, TreeViewEventArgs e)
        {
            if (e.Node != null)
            {
                PreferencesPage pp = e.Node.Tag as PreferencesPage;
                SetCurrentPage(pp);
            }
            else
            {
                SetCurrentPage(null);
            }
        }
        #endregion
        #endregion
    }
}
