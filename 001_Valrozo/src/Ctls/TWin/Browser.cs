/*
 * Hosts an internal web browser tool window that manages a set of BrowserView tiles inside split
 * multi-tile windows, with one toolbar that follows whichever view is current. RegisterBrowserView
 * moves the browser event subscriptions and toolbar state to the current view. ShowLink, SetLink
 * and ShowUrl decide, from the ContentMode and the link's scheme or file extension, whether an
 * address opens in a view or in an external program. Settings, favorites and the image folder pass
 * through saveState and restoreState, which ends by checking the Internet Explorer emulation value
 * in the registry. Moving the window first blanks every view and finishes the move from
 * DocumentCompleted handlers.
 */
namespace Valrozo.Ctls.TWin
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using Valrozo.Connector;
    using Valrozo.Ctls.Browser;
    using Valrozo.Dialog.Preferences;
    using Valrozo.CYREZA;
    using Valrozo.CYREZA.Cmd;
    using Valrozo.CYREZA.Ctls.TWin;
    using Valrozo.CYREZA.Ctls.ToolStrip;
    using Valrozo.CYREZA.Dialog.MessageBox;
    using Valrozo.CYREZA.Help;
    using Valrozo.CYREZA.IO;
    using Valrozo.CYREZA.PropStore;
    using Valrozo.CYREZA.Theme;
    using Valrozo.CYREZA.Utils;
    using CmdType = Valrozo.Ctls.Browser.CmdType;

    /// <summary>
    /// This is the internal World Wide Web Browser.
    /// </summary>
    [CXHelp("htTWinBrowser")]
    public class Browser : GenSplittedWin, I_LinkWin
    {
        /// <summary>
        /// The content Mode.
        /// </summary>
        public enum ContentMode
        {
            /// <summary>
            /// The browser performs no action.
            /// </summary>
            None,

            /// <summary>
            /// The browser shows only the local devices.
            /// </summary>
            Local,

            /// <summary>
            /// The browser shows the local devices and perform web requests. In an other case the href content opens an external browser.
            /// </summary>
            LocalLinked,

            /// <summary>
            /// The browser show all linked content.
            /// </summary>
            All
        }

        /// <summary>
        /// Defaults read back by restoreState when nothing is stored: whether an empty link blanks
        /// the current view, and whether the image save controller shows its dialog.
        /// </summary>
        internal const Boolean STN_EMPTYPG_ONEMPTYLNK = false;
        internal const Boolean STN_SHOWIMG_SAVEDLG = false;

        /// <summary>
        /// The standard subfolder for saved images.
        /// </summary>
        internal const String STN_BRWSIMG_FOLDER = "browserimages";
        /// <summary>
        /// The standard file extension for saved images.
        /// </summary>
        internal const String STN_BRWSIMG_FILEEXT = "png";

        /// <summary>
        /// File name prefix handed to the image save controller in L_Init, together with the folder
        /// and extension standards declared above.
        /// </summary>
        private const String STN_BRWSIMG_FILEPREFIX = "bim";
        /// <summary>
        /// Values reported to the tile framework by preferredMultiTileWinName and
        /// preferredVisibleState.
        /// </summary>
        private static String PREFERRED_MULTITILEWIN_NAME = "L_FFNF";
        private static Boolean PREFERRED_VISIBLE_STATE = false;
        /// <summary>
        /// Registry path under HKEY_LOCAL_MACHINE where CheckIECompMode and SetDestIECompMode read
        /// and write the browser emulation value, named after this executable's file name.
        /// </summary>
        private static String IE_REGPATH_32 = @"SOFTWARE\Microsoft\Internet Explorer\MAIN\FeatureControl\FEATURE_BROWSER_EMULATION";

        /// <summary>
        /// Defaults used by restoreState: the usage mode, the slash-separated extension list that
        /// CheckLocalPath matches local files against, copying the document title to the clipboard
        /// on link acceptance, script error suppression and use of the native context menus.
        /// </summary>
        internal static Browser.ContentMode STN_BRWSRUSAGE_MODE = Browser.ContentMode.All;
        internal static String STN_INTBRWS_FILETYPES = "htm/html/xml/txt/pdf/";
        internal static Boolean STN_COPYDOCTITLE_TO_CLPB = true;
        internal static Boolean STN_SUPPR_SCRIPTERRS = true;
        internal static Boolean STN_USE_IECTXMNU = false;

        /// <summary>
        /// Default for the new-tab toggle. The two image names are swapped on m_cmdRefrStop, so one
        /// button shows refresh while idle and stop while loading.
        /// </summary>
        private static Boolean STN_NEWTAB_FORLINKS = false;
        private static String BROWSER_REFR_IMNAME = "imIcoNavBrwRefresh#it#";
        private static String BROWSER_STOP_IMNAME = "imIcoNavBrwStop#it#";

        /// <summary>
        /// The main toolbar. The field name is also passed as a string to setFieldHelp in
        /// OnClick_tsTbMain, so renaming the field breaks the context help lookup.
        /// </summary>
        [CXHelp("hfTWinBrowsTb")]
        private ToolStrip m_tsTbMain = null;
        /// <summary>
        /// Binds m_CmdGroup to the tool strip. The commands below are built once in InitCommands,
        /// and their enabled states are then switched as the current view changes.
        /// </summary>
        private CXTSStripItemGroup m_ltsMainToolbar = null;
        private CmdSimple m_cmdNavBack = null;
        private CmdSimple m_cmdNavForw = null;
        private CmdSimple m_cmdRefrStop = null;
        private UrlCmd m_cmdUrl = null;
        private AddrCmd m_cmdAddr = null;
        private CmdSimple m_cmdEmptyTab = null;
        private CmdSimple m_cmdCreateLink = null;
        private CmdSimple m_cmdNewTab = null;
        private CXCommandGroup m_CmdGroup = null;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The view whose browser events are subscribed. Only RegisterBrowserView changes it, and
        /// it detaches from the previous view before doing so.
        /// </summary>
        private BrowserView m_currentBrwsView = null;
        /// <summary>
        /// The ContentMode starts as None and is set by restoreState or CurrentMode. The link name
        /// and URI hold the link last shown on behalf of the application and are cleared by
        /// ResetCurrLinkPars.
        /// </summary>
        private ContentMode m_currBrowserMode = ContentMode.None;
        private String m_currLinkName = null;
        private System.Uri m_currUri = null;
        /// <summary>
        /// Only while this is true do SetLinkEndInCurrComp and ShowDevice act.
        /// </summary>
        private Boolean m_connected = false;

        /// <summary>
        /// State of a move deferred in l_beforeMove: the target window and index, how many views
        /// were sent to the empty page, and how many DocumentCompleted events have come back from
        /// them.
        /// </summary>
        private CXMultiTileWin m_targetMTWForMove = null;
        private int m_targetIdxForMove = 0;
        private int m_notEmptyViewsCountForMove = 0;
        private int m_docCompletedFromMove = 0;
        /// <summary>
        /// Builds the context menus for browser requests. m_ctxMnuDocFixed is the fixed strip
        /// attached to the current view when its ShowCtxMenuDocFixed is set.
        /// </summary>
        private BrowserCtxMenuProvider m_ctxMnuProv = null;

        private ContextMenuStrip m_ctxMnuDocFixed = null;

        /// <summary>
        /// Set by SetLink. SyncCommands combines it with Connected and the current component to
        /// enable the create-link command.
        /// </summary>
        private Boolean m_newLinkAllowed = false;
        private String m_supportedFileTypes = null;

        /// <summary>
        /// Options exposed through the internal properties and persisted by saveState.
        /// m_showCompHintMsgBox turns off when the user ticks the box in the emulation hint
        /// message.
        /// </summary>
        private Boolean m_copyElementTitleToClpb = false;
        private Boolean m_showCompHintMsgBox = true;
        private Boolean m_suppressScriptErrs = false;
        private Boolean m_useIECtxMenus = false;
        private Boolean m_emptyPageOnEmptyLink = false;
        /// <summary>
        /// Filled by CheckIECompMode. The emulation value stays 0 until the check runs, becomes -1
        /// when the registry key is absent, and otherwise holds the stored value or the value just
        /// written.
        /// </summary>
        private Version m_ieVersion = null;
        private int m_compMode = 0;
        /// <summary>
        /// Saves images from pages. Its standards are set in L_Init and its folder and dialog
        /// option are restored from the store.
        /// </summary>
        private Valrozo.Ctls.Tools.ImageSaveCtlr m_imSaveCtlr = null;

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        public Browser()
        {
            // InitializeComponent must run first, because it creates the components container that
            // Dispose releases.
            InitializeComponent();
            L_Init();
        }

        /// <summary>
        /// Disposes ressources.
        /// </summary>
        /// <param name="disposing"> use of the dispose.  A value of true indicates a standard use and a value of false ist recommended in a finalizer context.</param>
        protected override void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                // The tool strip does not dispose a drop-down it did not create.
                ((ToolStripDropDownItem)m_cmdAddr.ToolStripItem).DropDown.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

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
            WinTileManager.FocusOnSpltWinVisCha = false;

            // do not set the standard img folder here, because than the main app cannot set the global folder.
            m_imSaveCtlr = new Valrozo.Ctls.Tools.ImageSaveCtlr(this);
            // Registers the standard prefix, extension and subfolder, the allowed image formats,
            // and the resource key of the folder validation error message.
            m_imSaveCtlr.SetStandards(STN_BRWSIMG_FILEPREFIX, STN_BRWSIMG_FILEEXT, STN_BRWSIMG_FOLDER, Valrozo.Ctls.Tools.ImageSaveCtlr.SAVE_IMAGE_FORMATS,
                                      "msgErrBimStnFolderValidation");

            m_ctxMnuProv = new BrowserCtxMenuProvider(this);
            // The placeholder item keeps the strip non-empty, so WinForms raises Opening without
            // cancelling it. OnOpening_ctxMnuDocFixed then hands the strip to the provider to
            // prepare for the current browser.
            m_ctxMnuDocFixed = new System.Windows.Forms.ContextMenuStrip();
            m_ctxMnuDocFixed.Items.Add("Dummy");
            m_ctxMnuDocFixed.Opening += new CancelEventHandler(OnOpening_ctxMnuDocFixed);
            m_ctxMnuDocFixed.Closed += new ToolStripDropDownClosedEventHandler(OnClosed_ctxMnuDocFixed);

            m_tsTbMain = new ToolStrip();
            // Layout is suspended while the panel and toolbar are added and the commands built. It
            // is resumed before the font and size calculations, which need the items in place.
            this.SuspendLayout();
            // 
            // tsToolBar
            // 
            m_tsTbMain.Dock = DockStyle.Top;
            m_tsTbMain.GripStyle = ToolStripGripStyle.Hidden;
            m_tsTbMain.Stretch = true;
            m_tsTbMain.CanOverflow = true;
            // Icon size and renderer come from the theme for sub-windows, matching the
            // CXToolStripWinType passed to the item group in InitCommands.
            m_tsTbMain.ImageScalingSize = CXUITheme.ToolStrips.GetToolbarIconSize(CXToolStripWinType.SubWin);
            m_tsTbMain.Renderer = CXUITheme.ToolStrips.GetToolStripRenderer(CXToolStripWinType.SubWin);
            // A click shows field help, a mouse-down moves focus into this window, and each client
            // size change recomputes the URL box width.
            m_tsTbMain.Click += new System.EventHandler(OnClick_tsTbMain);
            m_tsTbMain.MouseDown += new System.Windows.Forms.MouseEventHandler(OnMouseDown_ctl);
            m_tsTbMain.ClientSizeChanged += new System.EventHandler(OnSizeChanged_tsTbMain);
            // 
            // ctlToolBrowser
            // 
            this.Name = "twBrowser";
            this.Text = CXResMan.RM.GetString("tWinBrowserTitle");
            this.ImageName = "imIcoWorld#it#";
            this.Controls.AddRange(new Control[] { this.SplittedPanel, this.m_tsTbMain });
            SetUIColors();
            InitCommands();
            this.ResumeLayout();
            SetMenuFont();
            CalcPrefCtlSizes();

            // Registers this window with the application connector as its link window, then starts
            // with no current link.
            AppConnector.Inst.RegisterLinkWin(this);
            ResetCurrLinkPars();

            // A changed application font resets the menu fonts and recalculates toolbar sizes in
            // UITheme_StandardAppFontChanged.
            CXUITheme.SInst.StandardAppFontChanged += new EventHandler(UITheme_StandardAppFontChanged);
        }

        private void SetUIColors()
        {
            // The window takes the support-window theme colors and the toolbar takes the control
            // colors. The null check guards calls made while the toolbar does not exist.
            this.BackColor = CXUITheme.Colors.SuppWindow.Value;
            this.ForeColor = CXUITheme.Colors.SuppWindowText.Value;
            if (m_tsTbMain != null)
            {
                m_tsTbMain.BackColor = CXUITheme.Colors.Control.Value;
                m_tsTbMain.ForeColor = CXUITheme.Colors.ControlText.Value;
            }
        }

        private void InitCommands()
        {
            // All toolbar commands sit in one navigation subgroup of m_CmdGroup, added below in
            // this order.
            m_CmdGroup = new CXCommandGroup("brwsCmdGrp", false, false);

            CXCommandGroup navGroup = new CXCommandGroup("navGrp", false, false);

            // Back, forward and refresh/stop start disabled; RegisterBrowserView and the browser
            // events enable them. Overflow Never keeps them on the visible strip, where
            // CalcUrlItemWidth subtracts their widths.
            m_cmdNavBack = new Valrozo.Ctls.Browser.CmdSimple(this, "imIcoNavBrwBackward#it#", Valrozo.Ctls.Browser.CmdType.Backward);
            m_cmdNavBack.Overflow = ToolStripItemOverflow.Never;
            m_cmdNavBack.setEnabled(false);

            m_cmdNavForw = new Valrozo.Ctls.Browser.CmdSimple(this, "imIcoNavBrwForward#it#", Valrozo.Ctls.Browser.CmdType.Forward);
            m_cmdNavForw.Overflow = ToolStripItemOverflow.Never;
            m_cmdNavForw.setEnabled(false);

            m_cmdRefrStop = new Valrozo.Ctls.Browser.CmdSimple(this, Browser.BROWSER_REFR_IMNAME, Valrozo.Ctls.Browser.CmdType.RefrStop);
            m_cmdRefrStop.Overflow = ToolStripItemOverflow.Never;
            m_cmdRefrStop.setEnabled(false);

            // The URL text box and the address drop-down. The drop-down behind m_cmdAddr is
            // disposed explicitly in Dispose.
            m_cmdUrl = new Valrozo.Ctls.Browser.UrlCmd(this);
            m_cmdUrl.Overflow = ToolStripItemOverflow.Never;

            m_cmdAddr = new Valrozo.Ctls.Browser.AddrCmd(this);
            m_cmdAddr.Overflow = ToolStripItemOverflow.Never;

            m_cmdEmptyTab = new Valrozo.Ctls.Browser.CmdSimple(this, "imIcoAddNewTab#it#", Valrozo.Ctls.Browser.CmdType.EmptyTab);
            m_cmdEmptyTab.Overflow = ToolStripItemOverflow.Never;

            // Create-link starts disabled and is switched by SetLink and SyncCommands.
            m_cmdCreateLink = new Valrozo.Ctls.Browser.CmdSimple(this, "imIcoAcceptValue#it#", Valrozo.Ctls.Browser.CmdType.CreateLink);
            m_cmdCreateLink.Overflow = ToolStripItemOverflow.Never;
            m_cmdCreateLink.setEnabled(false);

            // The new-tab toggle has its own group and, like the preferences page command, always
            // sits in the overflow menu. ShowUrl reads its Checked state to decide whether to open
            // a new view.
            CXCommandGroup newTabTgl = new CXCommandGroup("newTabToggle", false, true);
            m_cmdNewTab = new Valrozo.Ctls.Browser.CmdSimple(this, "imIcoAutoAddNewTab#it#", Valrozo.Ctls.Browser.CmdType.NewTab);
            m_cmdNewTab.Overflow = ToolStripItemOverflow.Always;
            newTabTgl.add(m_cmdNewTab);
            
            PreferencesPageCmd brwsPpgCmd = new PreferencesPageCmd("PgBrowserWin");
            brwsPpgCmd.DisplayStyle = ToolStripItemDisplayStyle.Text;
            brwsPpgCmd.Overflow = ToolStripItemOverflow.Always;
            
            navGroup.add(m_cmdNavBack);
            navGroup.add(m_cmdNavForw);
            navGroup.add(m_cmdRefrStop);
            navGroup.add(m_cmdUrl);
            navGroup.add(m_cmdAddr);
            navGroup.add(m_cmdCreateLink);
            navGroup.add(m_cmdEmptyTab);
            navGroup.add(brwsPpgCmd);
            navGroup.add(newTabTgl);

            m_CmdGroup.add(navGroup);

            // BuildToolStrip fills m_tsTbMain from the command groups. Icon style and tool strip
            // style changes both recompute control sizes, because item widths change.
            m_ltsMainToolbar = new CXTSStripItemGroup(m_tsTbMain, null, m_CmdGroup, CXToolStripWinType.SubWin);
            m_ltsMainToolbar.BuildToolStrip(null);
            m_ltsMainToolbar.IconStyleChangedEvent += new EventHandler(OnTSStyleChanged_mainTB);
            m_ltsMainToolbar.ToolStripStyleChangedEvent += new EventHandler(OnTSStyleChanged_mainTB);
        }

        private void SetMenuFont()
        {
            // Applies the application menu font to the toolbar and lets the context menu provider
            // update its own menus. It runs at init and again whenever the standard font changes.
            if (m_tsTbMain != null)
            {
                m_tsTbMain.Font = CXUITheme.Fonts.AppMenuFont;
            }
            if (m_ctxMnuProv != null)
            {
                m_ctxMnuProv.SetMenuFont();
            }
        }

        private void ResetCurrLinkPars()
        {
            // Forgets the last shown link. Called at startup, when no view is current, when
            // ShowLink has no view, and when DisconnectFromLink blanks the page.
            m_currLinkName = null;
            m_currUri = null;
        }

        private void CheckIECompMode()
        {
            // Reads the version from a temporary WebBrowser control, disposed right away, and maps
            // its major version to an emulation value: 11 to 11000, 10 to 10000, 9 to 9000, 8 to
            // 8000. Any lower version gives 0, and nothing is written; above 11 the value stays
            // 11000. SetDestIECompMode is reached only when the registry key exists; otherwise
            // m_compMode becomes -1.
            WebBrowser tmp = new WebBrowser();
            m_ieVersion = tmp.Version;
            tmp.Dispose();

            if (CXRegistry.HasKey(CXRegistry.RegistryRootKeys.HKEY_LOCAL_MACHINE, IE_REGPATH_32))
            {
                int ieVers = m_ieVersion.Major;
                int tgtMode = 11000;
                if (ieVers > 11)
                {
                    // do never downgrade
                }
                else
                {
                    switch (ieVers)
                    {
                        case 11:
                            tgtMode = 11000;
                            break;

                        case 10:
                            tgtMode = 10000;
                            break;

                        case 9:
                            tgtMode = 9000;
                            break;

                        case 8:
                            tgtMode = 8000;
                            break;

                        default:
                            tgtMode = 0;
                            break;
                    }
                }
                if (tgtMode > 0)
                {
                    SetDestIECompMode(tgtMode);
                }
            }
            else
            {
                m_compMode = -1;
            }
        }

        private void SetDestIECompMode(int aCompMode)
        {
            // Compares the stored value for this executable with the requested one. A missing
            // value, or a positive value that differs, triggers a write. A zero or non-integer
            // value, which the swallowed cast leaves as 0, does not. Example: stored 9000 with
            // 11000 requested gives changed = true; stored 11000 leaves the registry alone and
            // m_compMode becomes 11000.
            String destExeName = System.IO.Path.GetFileName(Application.ExecutablePath);
            Object val = CXRegistry.ReadValue(CXRegistry.RegistryRootKeys.HKEY_LOCAL_MACHINE, IE_REGPATH_32, destExeName, null);
            int valI = 0;
            Boolean changed = false;

            if (val != null)
            {
                try
                {
                    valI = (int)val;
                }
                catch
                {
                }
                if ((valI > 0) && (valI != aCompMode))
                {
                    changed = true;
                }
            }
            else
            {
                // if no value exists, it must be created
                changed = true;
            }

            // m_compMode first takes the stored value and becomes the requested value only after a
            // successful write.
            m_compMode = valI;
            if (changed)
            {
                // Without write access to HKEY_LOCAL_MACHINE, a question box explains that the
                // mode is not set. Ticking its option suppresses the box on later checks, and
                // saveState persists that choice.
                Boolean hasAccess = CXRegistry.CanWriteRegistry(CXRegistry.RegistryRootKeys.HKEY_LOCAL_MACHINE);
                if (hasAccess)
                {
                    try
                    {
                        CXRegistry.WriteValue(CXRegistry.RegistryRootKeys.HKEY_LOCAL_MACHINE, IE_REGPATH_32, destExeName, aCompMode, false);
                        m_compMode = aCompMode;
                    }
                    catch (Exception e)
                    {
                        // A write error is reported in a message box, and m_compMode keeps the
                        // stored value.
                        CXMessageBox.ShowSysExceptionError(e);
                    }
                }
                else
                {
                    if (m_showCompHintMsgBox)
                    {
                        String title = CXResMan.RM.GetString("msgBrwsCompModeNotSet");
                        String txt1 = CXResMan.RM.GetString("msgBrwsCompModeHnt1");
                        String txt2 = txt1 + "\n\n" + CXResMan.RM.GetString("msgBrwsCompModeHnt2");
                        CXDialogResult cdr = CXMessageBox.ShowMessage(CXIconType.Question, title, txt2, CXMessageType.Close, true, null, null);
                        m_showCompHintMsgBox = !cdr.UserReqState;
                    }
                }
            }
        }

        /// <summary>
        /// Is called to synchronize dependand objects to appereance changes.
        /// This implementation uses the active multitilewin to register the browser view,
        /// because this window cannot be docked.
        /// </summary>
        protected override void SynchronizeDependants()
        {
            // Re-evaluates which view is current whenever the appearance of the tile layout
            // changes.
            RegisterBrowserView();
        }

        /// <summary>
        /// Supports the actualization of the visual object during move of the object.
        /// </summary>
        protected override void AfterMTWEnter()
        {
        }

        /// <summary>
        /// Supports the actualization of the visual object after his movement.
        /// </summary>
        protected override void AfterTWinCha(CXMultiTileWin aMTWin)
        {
        }

        private void RegisterBrowserView()
        {
            // Takes the current tile of the active multi-tile window as the view, which is null
            // when that tile is not a BrowserView. Only a change is processed. Every handler is
            // removed from the old browser with the same delegates it was added with, so each
            // browser is subscribed at most once. The toolbar is then synchronised from the new
            // browser, or cleared when there is none.
            BrowserView mWebView = this.ActiveMultiTileWin.CurrentTileWin as BrowserView;

            // if it is changed
            if (m_currentBrwsView != mWebView)
            {
                // unregister the former WXBrowser
                CustomWebBrowser mWebBrwsOld;
                if (m_currentBrwsView != null)
                {
                    mWebBrwsOld = m_currentBrwsView.Browser;
                    // The fixed strip is moved from the old browser to the new one, so only the
                    // current view carries it when OnOpening_ctxMnuDocFixed prepares it for
                    // m_currentBrwsView.
                    if (mWebBrwsOld.ShowCtxMenuDocFixed)
                    {
                        mWebBrwsOld.ContextMenuStrip = null;
                    }
                    mWebBrwsOld.CanGoBackChanged -= new System.EventHandler(this.OnCanGoBackChanged_wbrMain);
                    mWebBrwsOld.CanGoForwardChanged -= new System.EventHandler(this.OnCanGoForwChanged_wbrMain);
                    mWebBrwsOld.StatusTextChanged -= new System.EventHandler(this.OnStatusTextChanged_wbrMain);
                    mWebBrwsOld.Navigated -= new System.Windows.Forms.WebBrowserNavigatedEventHandler(this.OnNavigated_wbrMain);
                    mWebBrwsOld.CXBusyChanged -= new System.EventHandler(this.OnCXBusyChanged_wbrMain);
                    mWebBrwsOld.CXNavigating -= new NavigatingEventHandler(this.OnCXNavigating_wbrMain);
                    mWebBrwsOld.DocumentCompleted -= new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.OnDocumentCompleted_wbrMain);
                    mWebBrwsOld.ContextMenuRequest -= new ContextMenuRequestEventHandler(OnContextMenuRequest_wbrMain);
                }

                // register the new browser
                m_currentBrwsView = mWebView;
                if (m_currentBrwsView != null)
                {
                    mWebBrwsOld = m_currentBrwsView.Browser;
                    if (mWebBrwsOld.ShowCtxMenuDocFixed)
                    {
                        mWebBrwsOld.ContextMenuStrip = m_ctxMnuDocFixed;
                    }
                    mWebBrwsOld.CanGoBackChanged += new System.EventHandler(this.OnCanGoBackChanged_wbrMain);
                    mWebBrwsOld.CanGoForwardChanged += new System.EventHandler(this.OnCanGoForwChanged_wbrMain);
                    mWebBrwsOld.StatusTextChanged += new System.EventHandler(this.OnStatusTextChanged_wbrMain);
                    mWebBrwsOld.Navigated += new System.Windows.Forms.WebBrowserNavigatedEventHandler(this.OnNavigated_wbrMain);
                    mWebBrwsOld.CXBusyChanged += new System.EventHandler(this.OnCXBusyChanged_wbrMain);
                    mWebBrwsOld.CXNavigating += new NavigatingEventHandler(this.OnCXNavigating_wbrMain);
                    mWebBrwsOld.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.OnDocumentCompleted_wbrMain);
                    mWebBrwsOld.ContextMenuRequest += new ContextMenuRequestEventHandler(OnContextMenuRequest_wbrMain);

                    m_cmdNavBack.setEnabled(mWebBrwsOld.CanGoBack);
                    m_cmdNavForw.setEnabled(mWebBrwsOld.CanGoForward);
                    // A browser without a URL yet, such as a fresh empty tab, gets empty address
                    // fields and a disabled refresh button. With a URL, refresh is enabled only if
                    // the readable address is non-empty, and the button image follows CXBusy.
                    if (mWebBrwsOld.Url != null)
                    {
                        String addr = m_currentBrwsView.ReadableCurrentAbsoluteUrl;
                        SyncUrlInDependend(addr, mWebBrwsOld.DocumentTitle);
                        if (mWebBrwsOld.CXBusy)
                        {
                            m_cmdRefrStop.ImageName = Browser.BROWSER_STOP_IMNAME;
                        }
                        else
                        {
                            m_cmdRefrStop.ImageName = Browser.BROWSER_REFR_IMNAME;
                        }
                        m_cmdRefrStop.setEnabled(!String.IsNullOrEmpty(addr));
                    }
                    else
                    {
                        m_cmdRefrStop.ImageName = Browser.BROWSER_REFR_IMNAME;
                        m_cmdRefrStop.setEnabled(false);
                        SyncUrlInDependend("", "");
                    }

                    // The link name and URI follow the newly current view.
                    m_currLinkName = m_currentBrwsView.ReadableTargetAddress;
                    m_currUri = mWebBrwsOld.Url;
                }
                else
                {
                    m_cmdNavBack.setEnabled(false);
                    m_cmdNavForw.setEnabled(false);
                    m_cmdRefrStop.ImageName = Browser.BROWSER_REFR_IMNAME;
                    m_cmdRefrStop.setEnabled(false);
                    SyncUrlInDependend("", "");
                    ResetCurrLinkPars();
                }
            }
        }

        /// <summary>
        /// Returns the name of the TilWin to attach if no one exists.
        /// </summary>
        /// <returns>the name of the TilWin to attach if no one exists</returns>
        public override String preferredMultiTileWinName()
        {
            return Browser.PREFERRED_MULTITILEWIN_NAME;
        }

        /// <summary>
        /// Returns the standard visible state.
        /// </summary>
        /// <returns>the standard visible state</returns>
        public override bool preferredVisibleState()
        {
            return Browser.PREFERRED_VISIBLE_STATE;
        }

        /// <summary>
        /// Saves the state of this visual object.
        /// </summary>
        /// <param name="al">specifyies the context</param>
        /// <param name="propStore">specifies the property store</param>
        public override void saveState(ArrayList al, ICXPropStorage propStore)
        {
            // Properties are stored under the caller's context path extended by this window's
            // Name, which is the same path restoreState builds. The split layout is stored first.
            // Favorites are the address drop-down's fixed entries, encoded into one string.
            base.saveState(al, propStore);
            ArrayList storeCont = new ArrayList(al);
            storeCont.Add(this.Name);
            SaveSplitState(storeCont, propStore);

            propStore.setPropertyValue(storeCont, "NewTabForLinks", m_cmdNewTab.Checked);
            propStore.setPropertyValue(storeCont, "SuppFileTypes", m_supportedFileTypes);
            propStore.setPropertyValue(storeCont, "CopyElTitleToClpb", m_copyElementTitleToClpb);
            propStore.setPropertyValue(storeCont, "SupprScriptErrs", m_suppressScriptErrs);
            propStore.setPropertyValue(storeCont, "ShowCompHintMsgBox", m_showCompHintMsgBox);
            propStore.setPropertyValue(storeCont, "UsageMode", m_currBrowserMode.ToString());
            propStore.setPropertyValue(storeCont, "UseIECtxMenus", m_useIECtxMenus);
            propStore.setPropertyValue(storeCont, "EmptyPgOnEmptyLnk", m_emptyPageOnEmptyLink);
            propStore.setPropertyValue(storeCont, "ShowImgSaveDlg", m_imSaveCtlr.ShowSaveDialog);
            propStore.setPropertyValue(storeCont, "StnImgFolder", m_imSaveCtlr.StnFolder);

            List<BrowserAddress> baddrs = m_cmdAddr.GetFixedAddresses();
            String baddrsString = BrowserAddress.EncodeAddressList(baddrs);
            propStore.setPropertyValue(storeCont, "Favorites", baddrsString);
        }

        /// <summary>
        /// Restores the state of this visual object.
        /// </summary>
        /// <param name="al">specifyies the context</param>
        /// <param name="propStore">specifies the property store</param>
        public override void restoreState(ArrayList al, ICXPropStorage propStore)
        {
            // Each value falls back to its default when absent. The usage mode is stored as the
            // enum name, and an unparsable name falls back to STN_BRWSRUSAGE_MODE.
            base.restoreState(al, propStore);
            ArrayList storeCont = new ArrayList(al);
            storeCont.Add(this.Name);
            RestoreSplitState(storeCont, propStore);

            m_cmdNewTab.Checked = propStore.getPropertyValue(storeCont, "NewTabForLinks", STN_NEWTAB_FORLINKS);
            m_supportedFileTypes = propStore.getPropertyValue(storeCont, "SuppFileTypes", STN_INTBRWS_FILETYPES);
            m_copyElementTitleToClpb = propStore.getPropertyValue(storeCont, "CopyElTitleToClpb", STN_COPYDOCTITLE_TO_CLPB);
            m_suppressScriptErrs = propStore.getPropertyValue(storeCont, "SupprScriptErrs", STN_SUPPR_SCRIPTERRS);
            m_showCompHintMsgBox = propStore.getPropertyValue(storeCont, "ShowCompHintMsgBox", true);
            String tmp = propStore.getPropertyValue(storeCont, "UsageMode", STN_BRWSRUSAGE_MODE.ToString());
            m_currBrowserMode = CXStringUtil.StringToEnum<ContentMode>(tmp, STN_BRWSRUSAGE_MODE);
            m_useIECtxMenus = propStore.getPropertyValue(storeCont, "UseIECtxMenus", STN_USE_IECTXMNU);
            m_emptyPageOnEmptyLink = propStore.getPropertyValue(storeCont, "EmptyPgOnEmptyLnk", STN_EMPTYPG_ONEMPTYLNK);
            m_imSaveCtlr.ShowSaveDialog = propStore.getPropertyValue(storeCont, "ShowImgSaveDlg", STN_SHOWIMG_SAVEDLG);
            // An empty stored folder clears the standard folder. A non-empty one goes through
            // SilentSetStnFolder.
            String storedFolder = propStore.getPropertyValue(storeCont, "StnImgFolder", "");
            if (String.IsNullOrEmpty(storedFolder))
            {
                m_imSaveCtlr.StnFolder = "";
            }
            else
            {
                m_imSaveCtlr.SilentSetStnFolder(storedFolder);
            }

            List<BrowserAddress> restFavorites = null;
            // A single space is the "not stored" default. This keeps a stored empty string (no
            // favorites) distinct from a first start, which gets the standard list.
            String favorites = propStore.getPropertyValue(storeCont, "Favorites", " ");
            if (favorites == " ")
            {
                restFavorites = GetStandardFixedAddrList();
            }
            else
            {
                restFavorites = BrowserAddress.DecodeAddresses(favorites);
            }
            m_cmdAddr.SetFixedAddresses(restFavorites);

            // Runs last, after m_showCompHintMsgBox has been restored, because SetDestIECompMode
            // consults it before showing the hint box.
            CheckIECompMode();
        }

        internal List<BrowserAddress> GetStandardFixedAddrList()
        {
            // Builds the default favorites from four resource entries, in the order added.
            List<BrowserAddress> font = new List<BrowserAddress>();
            AddStandardFixedAddress(font, "ctlBrwsFAddrStnGoogle");
            AddStandardFixedAddress(font, "ctlBrwsFAddrStnBing");
            AddStandardFixedAddress(font, "ctlBrwsFAddrStnWikipedia");
            AddStandardFixedAddress(font, "ctlBrwsFAddrStnYoutube");
            return font;
        }

        private void AddStandardFixedAddress(List<BrowserAddress> anAddrList, String aStnAddr)
        {
            // Splits the resource text at the first '#' only: "A#B#C" gives "A" and "B#C", which
            // become the two constructor arguments. Text without a '#' adds nothing.
            String resText = CXResMan.RM.GetString(aStnAddr);
            String[] addrParts = resText.Split(new char[] { '#' }, 2);
            if (addrParts.Length == 2)
            {
                BrowserAddress stnAddr = new BrowserAddress(addrParts[0], addrParts[1]);
                if (stnAddr != null)
                { anAddrList.Add(stnAddr); }
            }
        }

        public Boolean Connected
        {
            get
            { return m_connected; }
            set
            {
                // Only a change is acted on. Switching to false runs SyncCommands, which then
                // disables the create-link command; switching to true leaves the commands alone.
                if (value != m_connected)
                {
                    m_connected = value;
                    if (!m_connected)
                    { SyncCommands(); }
                }
            }
        }

        public String CurrentLinkName
        {
            get
            { return m_currLinkName; }
            internal set
            { m_currLinkName = value; }
        }

        /// <summary>
        /// Always reports true and ignores assignments; DoDirtyFileHandling does nothing for this
        /// window.
        /// </summary>
        public Boolean DirtyFileHandlingEnabled
        {
            get
            { return true; }
            set
            { }
        }

        public void DoDirtyFileHandling()
        {
        }

        public void SetLink(String aFullLinkName, Boolean newLinkAllowed)
        {
            // The create-link command follows newLinkAllowed directly. A null link with no new
            // link allowed, or a link that IsSuitableFor rejects, goes to DisconnectFromLink. A
            // suitable link may make the window visible through ShowDevice and is then shown.
            m_newLinkAllowed = newLinkAllowed;
            m_cmdCreateLink.setEnabled(m_newLinkAllowed);
            if ((aFullLinkName == null) && (!m_newLinkAllowed))
            {
                DisconnectFromLink();
            }
            else
            {
                Uri suitableUri = IsSuitableFor(aFullLinkName);
                if (suitableUri != null)
                {
                    ShowDevice();
                    SetSuitableLink(aFullLinkName, suitableUri);
                }
                else
                {
                    DisconnectFromLink();
                }
            }
        }

        public void SetLinkEndInCurrComp(String aVal)
        {
            // Does nothing unless connected. For a file URI the target becomes the local path.
            // When GetLeftPart(Path) is shorter than AbsoluteUri, because a query or fragment
            // follows the path, the tail is rebuilt from the unescaped string. Any parse error
            // leaves aVal as the target and localFqn null.
            if (m_connected)
            {
                String trgtFileName = aVal;
                String localFqn = null;

                try
                {
                    Uri auri = new Uri(aVal);
                    if (auri.Scheme == Uri.UriSchemeFile)
                    {
                        localFqn = auri.LocalPath;

                        String fileUriPath = auri.GetLeftPart(UriPartial.Path);
                        trgtFileName = localFqn;
                        if (fileUriPath.Length != auri.AbsoluteUri.Length)
                        {
                            // try to reconstruct a valid linked file name in case of special characters in the dest path
                            String auriStrg = auri.ToString();
                            if (auriStrg.Length > 9)
                            {
                                auriStrg = auriStrg.Substring(7);
                                int idx = auriStrg.IndexOf('/');
                                if ((idx >= 0) && (auriStrg.Length > (idx + 1)))
                                {
                                    auriStrg = auriStrg.Substring(idx + 1);
                                    idx = auriStrg.IndexOf('%');
                                    // A '%' within the first localFqn.Length characters means the
                                    // two strings cannot be aligned by length. The user gets an
                                    // input error naming the local path, and the target stays that
                                    // path.
                                    if ((idx >= 0)&&(idx<=localFqn.Length))
                                    {
                                        // not enough consistency 
                                        String tl1 = CXResMan.RM.GetString("msgBrowserAccLnkOnlyLoc");
                                        String tl2 = CXResMan.RM.GetString("msgBrowserAccLnkOnlyLocHnt");
                                        tl2 = tl2 + "\n\n" + localFqn;
                                        CXMessageBox.ShowInputErrorMessage(tl1, tl2);
                                    }
                                    else
                                    {
                                        if (auriStrg.Length > localFqn.Length)
                                        {
                                            String toAdd = auriStrg.Substring(localFqn.Length);
                                            trgtFileName = localFqn + toAdd;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch
                {
                }
                // The connector gets the target in every connected case, even after the error
                // message. The security check gets the local path, which is null for non-file
                // links.
                AppConnector.Inst.SetLinkEndInCurrComp(trgtFileName);
                MainApp.SecurityController.CheckForNotAdmFileType(localFqn);
            }
        }

        public Boolean ForceClose(String aFullLink)
        {
            // An empty link selects every browser view; any other link selects views by the local
            // path of its readable form. When any view matches, a close dialog is shown modally
            // over the owning form's client area in screen coordinates (an empty rectangle without
            // a form), and true is returned. With no match nothing is shown and the result is
            // false.
            Boolean retVal = false;

            List<BrowserView> bviews = null;
            if (String.IsNullOrEmpty(aFullLink))
            {
                // close all
                bviews = new List<BrowserView>();
                ArrayList tileWiAl = this.WinTileManager.getAllTileWins();
                foreach (ICXTileWin tw in tileWiAl)
                {
                    BrowserView bv = tw as BrowserView;
                    if (bv != null)
                    {
                        bviews.Add(bv);
                    }
                }
            }
            else
            {
                // close only those views who have this link
                String rop = CXIOUtils.GetReadableAbsoluteUri(aFullLink);
                bviews = this.GetBrowserViews(rop, true);
            }
            if (bviews.Count > 0)
            {
                Rectangle scRect = Rectangle.Empty;
                Form currF = this.FindForm();
                if (currF != null)
                {
                    scRect = currF.ClientRectangle;
                    Point clP = currF.PointToScreen(scRect.Location);
                    scRect = new Rectangle(clP, scRect.Size);
                }
                Valrozo.Dialog.Browser.BrowserViewCloseDlg bvcd = new Valrozo.Dialog.Browser.BrowserViewCloseDlg(WinTileManager, bviews, scRect);
                bvcd.ShowDialog(this.FindForm());
                bvcd.Dispose();

                retVal = true;
            }

            return retVal;
        }

        private void DisconnectFromLink()
        {
            // Only with the empty-page option on does losing the link clear the link parameters
            // and navigate the current view to nothing; otherwise the last page stays.
            if (m_emptyPageOnEmptyLink)
            {
                ResetCurrLinkPars();
                ShowUrl(null);
            }
        }

        private Uri IsSuitableFor(String aFullLinkName)
        {
            // Returns the URI to show internally. The result is null when the mode is None, the
            // link is empty, it cannot be converted, or CheckUriForInternalUse rejects it.
            // Conversion errors are swallowed and also give null.
            Uri retUri = null;

            if ((m_currBrowserMode != ContentMode.None) && (!String.IsNullOrEmpty(aFullLinkName)))
            {
                try
                {
                    Uri auri = CXIOUtils.GetUriFromFullLink(aFullLinkName);
                    if (auri != null)
                    {
                        retUri = CheckUriForInternalUse(auri);
                    }
                }
                catch
                {
                }
            }
            return retUri;
        }

        private Uri CheckUriForInternalUse(Uri aUrl)
        {
            // File URIs pass only if their extension is listed. http and https pass only in All or
            // LocalLinked mode. Every other scheme gives null.
            Uri retUri = null;
            if (aUrl.Scheme == Uri.UriSchemeFile)
            {
                retUri = CheckLocalPath(aUrl);
            }
            else if ((aUrl.Scheme == Uri.UriSchemeHttp) || (aUrl.Scheme == Uri.UriSchemeHttps))
            {
                if ((m_currBrowserMode == ContentMode.All) ||
                    (m_currBrowserMode == ContentMode.LocalLinked))
                {
                    retUri = aUrl;
                }
            }
            return retUri;
        }

        private Uri CheckLocalPath(Uri aUrl)
        {
            // FileInfo returns the extension with its leading dot, e.g. ".pdf" for "C:\a\b.pdf",
            // and it is looked up in m_supportedFileTypes. An invalid path throws inside the try
            // and gives null.
            Uri retUri = null;
            if (aUrl != null)
            {
                try
                {
                    String localPath = aUrl.LocalPath;
                    FileInfo fiLPath = new FileInfo(localPath);
                    String fileExt = fiLPath.Extension;
                    if (CXIOUtils.ContainsFileType(m_supportedFileTypes, fileExt))
                    {
                        retUri = aUrl;
                    }
                }
                catch
                {
                }
            }
            return retUri;
        }

        private void SetSuitableLink(String aFullLinkName, Uri anUri)
        {
            // Records the link and URI before showing the original string, so both describe the
            // page being opened.
            m_currLinkName = aFullLinkName;
            m_currUri = anUri;
            ShowUrl(anUri.OriginalString);
        }

        public override Valrozo.CYREZA.Ctls.TWin.CXStatusInfo StatusInfo
        {
            get
            {
                // Uses the status text of the current view's browser, or an empty string without
                // one. StatusTextChanged pushes updates through SetStatusInfo.
                String it = "";
                if ((m_currentBrwsView != null) && (m_currentBrwsView.Browser != null))
                {
                    it = m_currentBrwsView.Browser.StatusText;
                }
                return new CXStatusInfo(null, it);
            }
        }

        public override bool l_beforeMove(CXMultiTileWin aTargetMTWin, int aTargetIndex)
        {
            // If the base allows the move and any view shows a page other than the empty one, the
            // move is postponed. Each such view records its URL in UrlBeforeMove, is counted, and
            // navigates to the empty page, and false is returned. OnMovingBrwsDocCompleted
            // performs the move once all views are empty and then restores the URLs. When every
            // view is already empty, the base result is returned unchanged.
            bool retVal = base.l_beforeMove(aTargetMTWin, aTargetIndex);
            if (retVal)
            {
                Boolean anyOrigViewWithUrl = false;
                ArrayList wiAl = this.WinTileManager.getAllTileWins();
                foreach (Object o in wiAl)
                {
                    ICXTileWin tw = (ICXTileWin)o;
                    BrowserView bv = tw as BrowserView;
                    if (bv != null)
                    {
                        if ((bv.Browser.Url != null) &&
                            (bv.Browser.Url.AbsoluteUri != BrowserView.EMPTYPAGE_URL))
                        {
                            anyOrigViewWithUrl = true;
                            break;
                        }
                    }
                }

                if (anyOrigViewWithUrl)
                {
                    m_notEmptyViewsCountForMove = 0;
                    m_docCompletedFromMove = 0;
                    m_targetMTWForMove = aTargetMTWin;
                    m_targetIdxForMove = aTargetIndex;

                    foreach (Object o in wiAl)
                    {
                        ICXTileWin tw = (ICXTileWin)o;
                        BrowserView bv = tw as BrowserView;
                        if (bv != null)
                        {
                            // Views without a URL are recorded as the empty page, so they are
                            // neither blanked nor navigated back afterwards.
                            String urString = BrowserView.EMPTYPAGE_URL;
                            if (bv.Browser.Url != null)
                            {
                                urString = bv.Browser.Url.AbsoluteUri;
                            }
                            bv.UrlBeforeMove = urString;

                            // set the empty page
                            if (urString != BrowserView.EMPTYPAGE_URL)
                            {
                                retVal = false;
                                m_notEmptyViewsCountForMove++;
                                if (bv == m_currentBrwsView)
                                {
                                    // The normal handler is removed from the current view, so the
                                    // empty-page loads do not update visited titles.
                                    // OnMovingBrwsDocCompleted adds it back once every blanked
                                    // view has completed.
                                    m_currentBrwsView.Browser.DocumentCompleted -= new WebBrowserDocumentCompletedEventHandler(OnDocumentCompleted_wbrMain);
                                }
                                bv.Browser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(OnMovingBrwsDocCompleted_wbrMain);
                                bv.Browser.CXNavigate(BrowserView.EMPTYPAGE_URL);
                            }
                        }
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Show a new browser view with the given address.
        /// </summary>
        /// <param name="anAddress">the new address</param>
        public void ShowNewBrowserView(String anAddress)
        {
            // Always adds a new view to the active multi-tile window. A null address, as the
            // empty-tab command passes, gives a blank tab.
            BrowserView browserView = new BrowserView(this);

            this.ActiveMultiTileWin.addTileWin(browserView);
            browserView.Navigate(anAddress);
            browserView.Visible = true;
        }

        /// <summary>
        /// Shows a link and redirects this link to the specific browser
        /// if possible.
        /// </summary>
        /// <param name="aLink">a (full) link, like a file name</param>
        public void ShowLink(String aLink)
        {
            // In any mode but None, a link that converts to a URI is shown internally if
            // CheckUriForInternalUse accepts it, and otherwise handed to ShowUrlExtrnal. Links
            // that give no URI, and every link in None mode, reach the second branch. There, All
            // and LocalLinked show them in a view, and other modes open them as an external web
            // page. Conversion errors are swallowed.
            Boolean isExtAddr = false;
            if (!String.IsNullOrEmpty(aLink))
            {
                if (m_currBrowserMode != ContentMode.None)
                {
                    try
                    {
                        Uri auri = CXIOUtils.GetUriFromFullLink(aLink);
                        isExtAddr = (auri != null);
                        Uri tuUri = isExtAddr ? CheckUriForInternalUse(auri) : null;
                        if (tuUri != null)
                        {
                            ShowDevice();
                            SetSuitableLink(aLink, tuUri);
                        }
                        else
                        {
                            // auri may be null here, in which case ShowUrlExtrnal does nothing and
                            // the second branch below handles the link.
                            ShowUrlExtrnal(auri);
                        }
                    }
                    catch
                    {
                    }
                }
                if (!isExtAddr)
                {
                    if ((m_currBrowserMode == ContentMode.All) ||
                        (m_currBrowserMode == ContentMode.LocalLinked))
                    {
                        // The link name and URI are recorded only when a current view exists
                        // afterwards; otherwise they are cleared.
                        ShowUrl(aLink);
                        if (m_currentBrwsView != null)
                        {
                            m_currUri = m_currentBrwsView.Browser.Url;
                            m_currLinkName = aLink;
                        }
                        else
                        {
                            ResetCurrLinkPars();
                        }
                    }
                    else
                    {
                        CXEnvironment.ShowWebPageExternal(aLink);
                    }
                }
            }
        }

        /// <summary>
        /// Shows a web page in an internal browser.
        /// </summary>
        /// <param name="anAddress">address of the web page</param>
        public void ShowUrl(String anAddress)
        {
            // Honours the new-tab toggle.
            ShowUrl(anAddress, false);
        }

        /// <summary>
        /// Shows a web page in an internal browser.
        /// </summary>
        /// <param name="anAddress">address of the web page</param>
        /// <param name="ignoreNewTab">ignores an active "NewTab"-option and show the page in the activeView</param>
        public void ShowUrl(String anAddress, Boolean ignoreNewTab)
        {
            // The start window shows the wait cursor until done, and the finally block restores
            // it. Nothing happens when the address is empty and no view is current. A view whose
            // target address matches is reused without navigating. Otherwise the current tile is
            // reused unless the new-tab toggle is on (ignoreNewTab overrides it), and a new view
            // is created when neither applies.
            Form mf = CXWinApplication.CurrentApplication.StartWindow;
            mf.Cursor = Cursors.WaitCursor;
            try
            {
                Boolean bA = !String.IsNullOrEmpty(anAddress);
                if ((m_currentBrwsView != null) || bA)
                {
                    // A non-empty address makes the window visible if it is hidden.
                    if (bA && (!this.Visible))
                    {
                        this.Visible = true;
                    }

                    List<BrowserView> foundViews = GetBrowserViews(anAddress, false);
                    BrowserView reqView = null;
                    if (foundViews.Count > 0)
                    {
                        reqView = foundViews[0];
                    }
                    if (reqView == null)
                    {
                        if ((!m_cmdNewTab.Checked) || ignoreNewTab)
                        {
                            reqView = this.ActiveMultiTileWin.CurrentTileWin as BrowserView;
                        }
                        if (reqView == null)
                        {
                            reqView = new BrowserView(this);
                            this.ActiveMultiTileWin.addTileWin(reqView);
                        }
                        reqView.Navigate(anAddress);
                    }
                    if (bA || this.Visible)
                    {
                        reqView.Visible = true;
                    }

                    // With both split panels visible, the view may sit in the other panel. That
                    // panel is then activated and the view re-registered, so the toolbar stays in
                    // step.
                    if ((MtwTopLeft.L_Visible) && (MtwBottomRight.L_Visible))
                    {
                        CXMultiTileWin mainTileWin = this.WinTileManager.getMultiTWin(reqView);
                        if (mainTileWin != this.ActiveMultiTileWin)
                        {
                            this.SetActiveMTW(mainTileWin);
                            RegisterBrowserView();
                        }
                    }
                }
            }
            finally
            {
                mf.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Returns a list of existing browser views with the given absolute url.
        /// </summary>
        /// <param name="aReadableAbsoluteUrl">an absolute url</param>
        /// <param name="checkPathOnly">if using an URI, only the local path should be compared</param>
        /// <returns>a list of existing browser views</returns>
        private List<BrowserView> GetBrowserViews(String aReadableAbsoluteUrl, Boolean checkPathOnly)
        {
            // A view matches first when its readable target address equals the given one, with
            // null treated as "". Otherwise, if the address converts to a URI, checkPathOnly
            // compares local paths, so two file links that differ only in a fragment match.
            // Without checkPathOnly, the view address must equal the URI's ToString form.
            List<BrowserView> retVal = new List<BrowserView>();

            String url = aReadableAbsoluteUrl;
            Uri aUri = null;
            if (url == null)
            {
                url = "";
            }
            else
            {
                aUri = CXIOUtils.GetUriFromFullLink(aReadableAbsoluteUrl);
            }
            foreach (ICXTileWin tw in this.WinTileManager.getAllTileWins())
            {
                BrowserView bv = tw as BrowserView;
                if (bv != null)
                {
                    Boolean found = false;
                    String bvUrl = bv.ReadableTargetAddress;
                    if (bvUrl == url)
                    {
                        found = true;
                    }
                    else if (aUri != null)
                    {
                        if (checkPathOnly)
                        {
                            Uri aUriTest = CXIOUtils.GetUriFromFullLink(bvUrl);
                            if (aUriTest != null)
                            {
                                found = (aUriTest.LocalPath == aUri.LocalPath);
                            }
                        }
                        else
                        {
                            found = bvUrl == aUri.ToString();
                        }
                    }
                    if (found)
                    {
                        retVal.Add(bv);
                    }
                }
            }
            return retVal;
        }

        internal void CloseBrowserView(BrowserView aBrowserView)
        {
            // Removes the view from the tile manager; null is ignored.
            if (aBrowserView != null)
            {
                this.WinTileManager.removeTileWin(aBrowserView);
            }
        }

        private void ShowUrlExtrnal(Uri aUrl)
        {
            // http and https open as external web pages. Other schemes, such as file, are started
            // as a process with their absolute URI. Null does nothing.
            if (aUrl != null)
            {
                if ((aUrl.Scheme == Uri.UriSchemeHttp) || (aUrl.Scheme == Uri.UriSchemeHttps))
                {
                    CXEnvironment.ShowWebPageExternal(aUrl.AbsoluteUri);
                }
                else
                {
                    CXEnvironment.StartProcess(aUrl.AbsoluteUri, true);
                }
            }
        }

        internal Valrozo.Ctls.Tools.ImageSaveCtlr ImageSaveController
        {
            get
            {
                return m_imSaveCtlr;
            }
        }

        /// <summary>
        /// Address and title of the current view; null or empty strings when no view is current.
        /// </summary>
        public System.Uri CurrentUrl
        {
            get
            {
                Uri retVal = null;
                if (m_currentBrwsView != null)
                {
                    retVal = m_currentBrwsView.Browser.Url;
                }
                return retVal;
            }
        }

        public String ReadableCurrentAbsoluteUrl
        {
            get
            {
                String retVal = "";
                if (m_currentBrwsView != null)
                {
                    retVal = m_currentBrwsView.ReadableCurrentAbsoluteUrl;
                }
                return retVal;
            }
        }

        public String CurrentDocumentTitle
        {
            get
            {
                String retVal = "";
                if (m_currentBrwsView != null)
                {
                    retVal = m_currentBrwsView.Text;
                }
                return retVal;
            }
        }

        /// <summary>
        /// The raw text in the URL box. It can differ from the loaded page while the user types,
        /// and it is what NavigateTo and InsertToFavorites use.
        /// </summary>
        public String CurrentAddressText
        {
            get
            {
                return m_cmdUrl.ToolStripItem.Text;
            }
        }

        /// <summary>
        /// Changing the mode affects only later link and navigation decisions; views already open
        /// keep their pages.
        /// </summary>
        public ContentMode CurrentMode
        {
            get
            {
                return m_currBrowserMode;
            }
            set
            {
                if (m_currBrowserMode != value)
                {
                    m_currBrowserMode = value;
                }
            }
        }

        public Boolean ShowEmptyPageOnEmptyLink
        {
            get
            { return m_emptyPageOnEmptyLink; }
            set
            { m_emptyPageOnEmptyLink = value; }
        }

        public Boolean UseIECtxMenus
        {
            get
            {
                return m_useIECtxMenus;
            }
            // A change is pushed to every view's browser. The fixed strip is swapped only on the
            // current view, and only when that view shows the fixed document menu.
            set
            {
                if (m_useIECtxMenus != value)
                {
                    m_useIECtxMenus = value;
                    foreach (ICXTileWin tw in this.WinTileManager.getAllTileWins())
                    {
                        BrowserView bv = tw as BrowserView;
                        if (bv != null)
                        {
                            // always set isContextMenuEnabled the same, to be enabled if no ContextMenuStrip shold be shown
                            bv.Browser.SetIsWebBrowserContextMenuEnabled(m_useIECtxMenus);
                            if ((bv == m_currentBrwsView) && (bv.Browser.ShowCtxMenuDocFixed))
                            {
                                if (m_useIECtxMenus)
                                {
                                    bv.Browser.ContextMenuStrip = null;
                                }
                                else
                                {
                                    bv.Browser.ContextMenuStrip = m_ctxMnuDocFixed;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// These report the enabled state of the toolbar commands, which RegisterBrowserView and
        /// the browser events keep in step with the current view.
        /// </summary>
        public Boolean CanGoBackward
        {
            get
            {
                return m_cmdNavBack.isEnabled();
            }
        }

        public Boolean CanGoForward
        {
            get
            {
                return m_cmdNavForw.isEnabled();
            }
        }

        public Boolean CanRefrStop
        {
            get
            {
                return m_cmdRefrStop.isEnabled();
            }
        }

        public Boolean CanCreateLink
        {
            get
            {
                return m_cmdCreateLink.isEnabled();
            }
        }

        /// <summary>
        /// Slash-separated extension list that CheckLocalPath matches local files against.
        /// </summary>
        internal String SupportedFileTypes
        {
            get
            {
                return m_supportedFileTypes;
            }
            set
            {
                m_supportedFileTypes = value;
            }
        }

        internal Boolean CopyElementTitleToClipboard
        {
            get
            { return m_copyElementTitleToClpb; }
            set
            { m_copyElementTitleToClpb = value; }
        }

        internal Boolean SuppressScriptErrors
        {
            get
            { return m_suppressScriptErrs; }
            set
            { m_suppressScriptErrs = value; }
        }

        /// <summary>
        /// Valid only after CheckIECompMode has run in restoreState; before that they are null and
        /// 0.
        /// </summary>
        internal Version IEVersion
        {
            get
            {
                return m_ieVersion;
            }
        }

        internal int CompMode
        {
            get
            {
                return m_compMode;
            }
        }

        /// <summary>
        /// The component currently selected in the application connector; SyncCommands needs it to
        /// be non-null.
        /// </summary>
        private Valrozo.Model.Component CurrentComponent
        {
            get
            {
                return AppConnector.Inst.CurrentComponent;
            }
        }

        /// <summary>
        /// Performs the given command.
        /// </summary>
        /// <param name="aCmdType">the command</param>
        public void Perform(CmdType aCmdType)
        {
            // Dispatches toolbar commands. Each browser action needs a current view with a browser
            // and is ignored otherwise.
            switch (aCmdType)
            {
                case CmdType.Backward:
                    if ((m_currentBrwsView != null) && (m_currentBrwsView.Browser != null))
                    {
                        m_currentBrwsView.Browser.GoBack();
                    }
                    break;

                case CmdType.Forward:
                    if ((m_currentBrwsView != null) && (m_currentBrwsView.Browser != null))
                    {
                        m_currentBrwsView.Browser.GoForward();
                    }
                    break;

                case CmdType.NavigateTo:
                    // Navigates to the URL box text. Without a current view, a new one is opened.
                    String toAdr = m_cmdUrl.ToolStripItem.Text;
                    m_currLinkName = toAdr;
                    if (toAdr != null)
                    {
                        if (m_currentBrwsView == null)
                        {
                            this.ShowNewBrowserView(toAdr);
                        }
                        else
                        {
                            m_currentBrwsView.Navigate(toAdr);
                        }
                    }
                    break;

                case CmdType.RefrStop:
                    // A busy browser is stopped. When the browser is idle but the stop image still
                    // shows, only the image is reset. Otherwise the page is refreshed and the stop
                    // image shown until OnCXBusyChanged_wbrMain switches it back.
                    if ((m_currentBrwsView != null) && (m_currentBrwsView.Browser != null))
                    {
                        CustomWebBrowser mWebBrwsOld = m_currentBrwsView.Browser;
                        if (mWebBrwsOld.CXBusy)
                        {
                            mWebBrwsOld.CXStop();
                            m_cmdRefrStop.ImageName = Browser.BROWSER_REFR_IMNAME;
                        }
                        else
                        {
                            if (m_cmdRefrStop.ImageName == Browser.BROWSER_STOP_IMNAME)
                            {
                                m_cmdRefrStop.ImageName = Browser.BROWSER_REFR_IMNAME;
                            }
                            else
                            {
                                mWebBrwsOld.CXRefresh();
                                m_cmdRefrStop.ImageName = Browser.BROWSER_STOP_IMNAME;
                            }
                        }
                    }
                    break;

                case CmdType.CreateLink:
                    if ((m_currentBrwsView != null) && (m_currentBrwsView.Browser != null))
                    {
                        try
                        {
                            // The link comes from the URL text box and the title from the view
                            // text. Application exceptions and other exceptions get separate
                            // message boxes.
                            AcceptLinkInComponent(m_cmdUrl.TSTextBox.Text, m_currentBrwsView.Text);
                        }
                        catch (CXStnException appEx)
                        {
                            CXMessageBox.ShowAppExceptionError(appEx);
                        }
                        catch (Exception ex)
                        {
                            CXMessageBox.ShowSysExceptionError(ex);
                        }
                    }
                    break;

                case CmdType.NewTab:
                    // Only flips the toggle; ShowUrl reads it later.
                    m_cmdNewTab.Checked = !m_cmdNewTab.Checked;
                    break;

                case CmdType.EmptyTab:
                    ShowNewBrowserView(null);
                    break;
            }
        }

        public void InsertToFavorites(int anIndex)
        {
            // Inserts the URL box text with the current document title at the given index. Empty
            // text is ignored, and address errors are shown as input errors.
            String curAdr = this.CurrentAddressText;
            if (!String.IsNullOrEmpty(curAdr))
            {
                try
                {
                    m_cmdAddr.InsertToFavorites(this.CurrentDocumentTitle, curAdr, anIndex);
                }
                catch (BrowserAddressException adrEx)
                {
                    CXMessageBox.ShowInputErrorMessage(adrEx);
                }
            }
        }

        /// <summary>
        /// Is called from a BrowserView directly before he closes.
        /// </summary>
        /// <param name="aBrowserView">the browserView</param>
        internal void BrowserViewClosing(BrowserView aBrowserView)
        {
            // Reports the closed page to the address drop-down, skipping views that never had a
            // target address.
            String rai = aBrowserView.ReadableTargetAddress;
            if (!String.IsNullOrEmpty(rai))
            {
                m_cmdAddr.SetPageClosed(aBrowserView.Text, rai);
            }
        }

        internal void AcceptLinkInComponent(String aLinkText, String docTitle)
        {
            // Needs a current view. The link is stored when the component already links to the
            // same local file, compared through file URIs built from both strings, or when
            // CheckForExistingLinkFile returns true. On success, with the option on, a non-empty
            // document title is copied to the clipboard.
            if ((m_currentBrwsView != null) && (m_currentBrwsView.Browser != null))
            {
                Boolean alreadyLinked = false;
                String linked = AppConnector.Inst.GetLinkEndInCurrComp(true);
                if (!String.IsNullOrEmpty(linked))
                {
                    Uri liu = CXIOUtils.GetFileUriFromFullLink(linked);
                    if (liu != null)
                    {
                        Uri ltu = CXIOUtils.GetFileUriFromFullLink(aLinkText);
                        alreadyLinked = (ltu != null) && (ltu.LocalPath == liu.LocalPath);
                    }
                }
                if (alreadyLinked || AppConnector.Inst.CheckForExistingLinkFile())
                {
                    SetLinkEndInCurrComp(aLinkText);
                    if (m_copyElementTitleToClpb)
                    {
                        if (!String.IsNullOrEmpty(docTitle))
                        {
                            Clipboard.SetText(docTitle);
                        }
                    }
                }
            }
        }

        private void SyncCommands()
        {
            // The create-link command needs all three: a new link allowed, the connected state and
            // a current component.
            m_cmdCreateLink.setEnabled((m_newLinkAllowed) && (this.Connected) && (this.CurrentComponent != null));
        }

        private void SyncUrlInDependend(String aUrl, String aTitle)
        {
            // Keeps the URL box and the address drop-down's navigation record in step.
            m_cmdUrl.SetAbsoluteUrl(aUrl);
            m_cmdAddr.SetNavigatedTo(aTitle, aUrl);
        }

        private void ShowDevice()
        {
            // Acts only when connected. The window is made visible unless its own multi-tile
            // window already holds a Structure or Design tile.
            if (this.Connected)
            {
                Boolean maximize = true;
                CXMultiTileWin mainTileWin = this.GetMultiTileWin();
                if (mainTileWin != null)
                {
                    foreach (ICXTileWin tw in mainTileWin.GetAllTileWins())
                    {
                        if ((tw is Structure) || (tw is Design))
                        {
                            maximize = false;
                            break;
                        }
                    }
                }
                if (maximize)
                {
                    this.Visible = true;
                }
            }
        }

        /// <summary>
        /// Calculates the preferred control sizes.
        /// </summary>
        protected override void CalcPrefCtlSizes()
        {
            // Adds the toolbar item padding and the URL box width to the base sizes.
            base.CalcPrefCtlSizes();
            CalcToolBarControlSizes();
        }

        private void CalcToolBarControlSizes()
        {
            CXTSUtil.SetItemPadding(m_tsTbMain, null);
            CalcUrlItemWidth();
        }

        private void CalcUrlItemWidth()
        {
            // The URL box takes the toolbar's display width minus the right padding, the overflow
            // button and every other non-overflowed item with its margins, with a floor of 100.
            // Example: width 600, padding 2, overflow button 12 with margin 2, four items of 24
            // with margin 2 each gives 600 − 2 − 14 − 104 = 480.
            int maxW = m_tsTbMain.DisplayRectangle.Width - m_tsTbMain.Padding.Right;

            maxW = maxW - m_tsTbMain.OverflowButton.Width - m_tsTbMain.OverflowButton.Margin.Horizontal;
            foreach (ToolStripItem tsi in m_tsTbMain.Items)
            {
                if ((!tsi.IsOnOverflow) && (tsi != m_cmdUrl.ToolStripItem))
                {
                    maxW = maxW - tsi.Width - tsi.Margin.Horizontal;
                }
            }
            maxW = Math.Max(100, maxW);
            m_cmdUrl.ToolStripItem.Width = maxW;
            // Mono lays a hosted text box out at the width of its text (none when empty): its size
            // limits keep the width given here.
            Control urlBox = ((ToolStripControlHost)m_cmdUrl.ToolStripItem).Control;
            urlBox.MinimumSize = urlBox.MaximumSize = new Size(maxW, 0);
        }

        #region private ctx menu stuff

        private BrowserView GetBrowserView(CustomWebBrowser aWebBrowser)
        {
            BrowserView retVal = null;
            ArrayList wiAl = this.WinTileManager.getAllTileWins();
            foreach (ICXTileWin tw in wiAl)
            {
                BrowserView bv = tw as BrowserView;
                if ((bv != null) && (bv.Browser == aWebBrowser))
                {
                    retVal = bv;
                    break;
                }
            }
            return retVal;
        }

        #endregion

        /// <summary>
        /// Recognize changes of the Theme-Colors.
        /// </summary>
        protected override void OnThemeColorsChanged()
        {
            base.OnThemeColorsChanged();
            SetUIColors();
        }

        #region EventHandling

        private void OnCanGoBackChanged_wbrMain(Object sender, System.EventArgs e)
        {
            // Reads the current view rather than the sender. This holds because only the current
            // browser is subscribed.
            m_cmdNavBack.setEnabled(m_currentBrwsView.Browser.CanGoBack);
        }

        private void OnCanGoForwChanged_wbrMain(Object sender, System.EventArgs e)
        {
            m_cmdNavForw.setEnabled(m_currentBrwsView.Browser.CanGoForward);
        }

        private void OnStatusTextChanged_wbrMain(Object sender, System.EventArgs e)
        {
            this.SetStatusInfo();
        }

        private void OnNavigated_wbrMain(Object sender, WebBrowserNavigatedEventArgs e)
        {
            // Events from a browser that is no longer current are ignored.
            if ((m_currentBrwsView != null) && (m_currentBrwsView.Browser != null) &&
                (m_currentBrwsView.Browser == sender))
            {
                CustomWebBrowser mWebBrwsOld = m_currentBrwsView.Browser;
                SyncUrlInDependend(m_currentBrwsView.ReadableCurrentAbsoluteUrl, mWebBrwsOld.DocumentTitle);
            }
        }

        private void OnDocumentCompleted_wbrMain(Object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            if ((m_currentBrwsView != null) && (m_currentBrwsView.Browser != null))
            {
                CustomWebBrowser mWebBrwsOld = m_currentBrwsView.Browser;
                // Updates the visited title for the current address; skipped while the page has no
                // URL.
                if (mWebBrwsOld.Url != null)
                {
                    m_cmdAddr.UpdateVisitedTitle(mWebBrwsOld.DocumentTitle, m_currentBrwsView.ReadableCurrentAbsoluteUrl);
                }
            }
        }

        private void OnMovingBrwsDocCompleted_wbrMain(Object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // Counts each completion from the move and unsubscribes the sender, so each view
            // reports once. Once no view shows a non-empty page and a target is pending, this
            // window is moved through the main form's tile manager. When the count reaches the
            // number of blanked views, the normal handler returns and each view navigates back.
            // Example: with three views, two of them with pages, the move and the restore both
            // happen on the second completion.
            m_docCompletedFromMove++;
            WebBrowser senderB = sender as WebBrowser;
            if (senderB != null)
            {
                senderB.DocumentCompleted -= new WebBrowserDocumentCompletedEventHandler(OnMovingBrwsDocCompleted_wbrMain);

                ArrayList wiAl = this.WinTileManager.getAllTileWins();
                Boolean allEmpty = true;
                foreach (Object o in wiAl)
                {
                    ICXTileWin tw = (ICXTileWin)o;
                    BrowserView bv = tw as BrowserView;
                    if (bv != null)
                    {
                        if ((bv.Browser.Url != null) && 
                            (bv.Browser.Url.AbsoluteUri != BrowserView.EMPTYPAGE_URL))
                        {
                            allEmpty = false;
                            break;
                        }
                    }
                }

                if ((allEmpty) && (m_targetMTWForMove != null))
                {
                    CXMultiTileWin tWin = m_targetMTWForMove;
                    // The target is cleared before moving, so a later completion cannot start the
                    // move twice.
                    m_targetMTWForMove = null;
                    Valrozo.Main.MainForm mf = CXWinApplication.CurrentApplication.StartWindow as Valrozo.Main.MainForm;
                    if ((mf != null) && (mf.WinTileManager != null))
                    {
                        mf.WinTileManager.moveTileWin(this, tWin, m_targetIdxForMove);
                    }
                }

                if (m_docCompletedFromMove == m_notEmptyViewsCountForMove)
                {
                    if ((m_currentBrwsView != null) && (m_currentBrwsView.Browser != null))
                    {
                        m_currentBrwsView.Browser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(OnDocumentCompleted_wbrMain);
                    }

                    foreach (Object o in wiAl)
                    {
                        ICXTileWin tw = (ICXTileWin)o;
                        BrowserView bv = tw as BrowserView;
                        if (bv != null)
                        {
                            if (bv.UrlBeforeMove != BrowserView.EMPTYPAGE_URL)
                            {
                                bv.Browser.CXNavigate(bv.UrlBeforeMove);
                            }
                        }
                    }
                }
            }
        }

        private void OnCXNavigating_wbrMain(Object sender, NavigatingEventArgs e)
        {
            // Per mode: All allows everything. LocalLinked keeps a first external http call
            // internal, sends a first internal one outside, and cancels other http navigation.
            // Local cancels http and opens it outside unless the type is Other. None cancels all
            // and opens only first external calls outside. Non-http navigation passes in
            // LocalLinked and Local.
            Boolean showAsExtern = false;
            Boolean linkedAsHttp = (e.NavigationUrl != null) && ((e.NavigationUrl.Scheme == Uri.UriSchemeHttp) || (e.NavigationUrl.Scheme == Uri.UriSchemeHttps));
            switch (m_currBrowserMode)
            {
                case ContentMode.All:
                    break;

                case ContentMode.LocalLinked:
                    if (linkedAsHttp)
                    {
                        switch (e.NavigationType)
                        {
                            case CustomWebBrowser.NavigationType.FirstExternal:
                                break;

                            case CustomWebBrowser.NavigationType.FirstInternal:
                                showAsExtern = true;
                                break;

                            case CustomWebBrowser.NavigationType.Other:
                                showAsExtern = false;
                                e.Cancel = true;
                                break;
                        }
                    }
                    break;

                case ContentMode.Local:
                    if (linkedAsHttp)
                    {
                        // you cannot navigate internally to a http source
                        e.Cancel = true;
                        showAsExtern = (e.NavigationType != CustomWebBrowser.NavigationType.Other);
                    }
                    break;

                case ContentMode.None:
                    // nothing to do in internal mode
                    e.Cancel = true;
                    showAsExtern = (e.NavigationType == CustomWebBrowser.NavigationType.FirstExternal);
                    break;

                default:
                    e.Cancel = true;
                    return;
            }

            // Navigations shown externally are always cancelled here, and the empty page is never
            // handed out. An internal navigation that is still allowed enables refresh/stop.
            if (showAsExtern)
            {
                e.Cancel = true;
                if ((e.NavigationUrl != null) && (e.NavigationUrl.AbsoluteUri != BrowserView.EMPTYPAGE_URL))
                {
                    this.ShowUrlExtrnal(e.NavigationUrl);
                }
            }
            else
            {
                if (!e.Cancel)
                {
                    m_cmdRefrStop.setEnabled(true);
                }
            }
        }

        private void OnCXBusyChanged_wbrMain(Object sender, System.EventArgs e)
        {
            // Switches the refresh/stop image with the busy state of the current browser.
            if (m_currentBrwsView != null)
            {
                CustomWebBrowser mWebBrwsOld = m_currentBrwsView.Browser;
                if (mWebBrwsOld.CXBusy)
                {
                    m_cmdRefrStop.ImageName = Browser.BROWSER_STOP_IMNAME;
                }
                else
                {
                    m_cmdRefrStop.ImageName = Browser.BROWSER_REFR_IMNAME;
                }
            }
        }

        private void OnContextMenuRequest_wbrMain(Object sender, ContextMenuRequestEventArgs e)
        {
            CustomWebBrowser mWebBrwsOld = sender as CustomWebBrowser;
            if (mWebBrwsOld != null)
            {
                // The provider chooses the strip shown for this request.
                e.CtxMenuStrip = m_ctxMnuProv.HandleContextRequest(mWebBrwsOld, e);
            }
        }

        private void OnOpening_ctxMnuDocFixed(object sender, CancelEventArgs e)
        {
            // Prepares the fixed strip for the current browser just before it opens. On close, the
            // provider is told the close reason.
            if ((m_currentBrwsView != null) && (m_currentBrwsView.Browser != null))
            {
                m_ctxMnuProv.PrepareCtxMenuDocFixed(m_currentBrwsView.Browser, m_ctxMnuDocFixed);
            }
        }

        private void OnClosed_ctxMnuDocFixed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            m_ctxMnuProv.OnClosedCtxMenuDocFixed(e.CloseReason);
        }

        private void OnClick_tsTbMain(System.Object sender, System.EventArgs ea)
        {
            // show context help
            CXWinApplication.CurrentApplication.HelpManager.setFieldHelp(this.GetType(), "m_tsTbMain");
        }

        private void OnMouseDown_ctl(System.Object sender, System.Windows.Forms.MouseEventArgs mea)
        {
            // Any mouse-down on the toolbar gives this window inner focus.
            setInnerFocus();
        }

        protected virtual void OnIconStyleChanged_mainTB(object sender, EventArgs e)
        {
            CalcToolBarControlSizes();
        }

        private void OnTSStyleChanged_mainTB(object sender, EventArgs e)
        {
            // Both icon style and tool strip style changes end here.
            CalcToolBarControlSizes();
        }

        void UITheme_StandardAppFontChanged(object sender, EventArgs e)
        {
            // Font changes alter item widths, so sizes are recomputed after the fonts are applied.
            SetMenuFont();
            CalcPrefCtlSizes();
        }

        private void OnSizeChanged_tsTbMain(object sender, EventArgs e)
        {
            // Keeps the URL box filling whatever width the other items leave.
            CalcUrlItemWidth();
        }


        #endregion
    }
}
