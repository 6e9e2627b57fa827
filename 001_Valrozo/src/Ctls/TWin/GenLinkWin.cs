/*
 * Manages a tile window bound to at most one linked file and shows that file's state in a name
 * label above a main panel, with an optional toolbar and status bar. SetLink drives the flow: it
 * runs dirty-file handling, lets the subclass prepare, checks the link with IsSuitableFor (which
 * also records whether the file exists), and then either disconnects or loads the file through the
 * subclass's CoreSetFile. The label font carries the state: italic for a message, a disconnected
 * window or a missing file, and bold when FileIsDirty. Four lazily built fonts are static, so
 * every instance shares them. Toolbar and status-bar visibility and toolbar customization are
 * saved and restored under a key path extended with the window's Name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Valrozo.Connector;
using Valrozo.Ctls.Tools;
using Valrozo.Model;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Ctls.Label;
using Valrozo.CYREZA.Ctls.ToolStrip;
using Valrozo.CYREZA.Ctls.TWin;
using Valrozo.CYREZA.Dialog.MessageBox;
using Valrozo.CYREZA.PropStore;
using Valrozo.CYREZA.Theme;

namespace Valrozo.Ctls.TWin
{
    /// <summary>
    /// Subclasses supply their controls, their commands and the actual file loading through the
    /// three abstract members. The virtual hooks further down default to no-ops or neutral values.
    /// </summary>
    public abstract class GenLinkWin : CXGenTileWin, I_HideableToolBar, I_HideableStatusBar, I_LinkWin
    {
        /// <summary>
        /// Returned unchanged by preferredMultiTileWinName and preferredVisibleState; every
        /// instance reports the same values.
        /// </summary>
        private static string PREFERRED_MULTITILEWIN_NAME="L_FFNF";
        private static bool PREFERRED_VISIBLE_STATE=false;
        /// <summary>
        /// The four font fields are static and filled lazily from the Font of whichever instance
        /// reads them first. OnFontChanged nulls all four so they are rebuilt from the new font.
        /// </summary>
        private static Font sm_fontRegular;
        private static Font sm_fontItalic;
        private static Font sm_fontBold;
        private static Font sm_fontBoldItalic;

        /// <summary>
        /// Stays null until getCmdTBVisible is called; restoreState calls perform on it whenever
        /// the stored toolbar visibility differs from the current one.
        /// </summary>
        private CmdToggleTBVisible m_cmdTBVisible;
        private CmdToggleGenLWinSBVis m_cmdSBVisible;

        private bool m_isDefaultLinkWin;
        private string m_currFileName;
        private string m_currFileExt;
        /// <summary>
        /// ResetCurrFilePars sets these to DateTime.Now and -1, while RefreshFilePars sets the
        /// file's UTC last-write time and its byte length; -1 therefore marks "no file loaded".
        /// </summary>
        private DateTime m_currFileLastWrite;
        private long m_currFileLength;
        private bool m_connected;
        /// <summary>
        /// Written only through SetCurrentFileAvailable, which IsSuitableFor calls. SetSuitableFile
        /// reads it to choose between loading the file and showing the not-found message.
        /// </summary>
        private bool m_currentFileAvailable;
        private bool m_newLinkAllowed;
        private bool m_toolbarVisible;
        private Panel m_pnlToolbar;
        private ToolStrip m_tsTbMain;
        private CXTSStripItemGroup m_ltsMainToolbar;
        private CXLabelWithHint m_lblFilename;
        private Panel m_mainPanel;
        private CXLabelWithHint m_statusBar;
        private CXCommandGroup m_MainMnuCtlGroup; //contains all controls for the main menu/toolbar including items that only belong to the menu
        private CXCommandGroup m_ToolBarCtlGroup; //contains all controls for the toolbar
        private ToolBarCustomizer m_tbCustomizer;
        /// <summary>
        /// Stored inverted, so its default of false means dirty-file handling starts enabled.
        /// </summary>
        private bool m_noDirtyFileHandling;

        abstract protected void AddControls();
        abstract protected void InitCommands();
        /// <summary>
        /// Also called with null to clear the window after a failure or a disconnect.
        /// </summary>
        abstract protected void CoreSetFile(string aFileName);

        private System.ComponentModel.IContainer components = null;

        public GenLinkWin()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            
            // L_Init calls the abstract and virtual hooks. Because it runs inside this base
            // constructor, a subclass's overrides execute before that subclass's own constructor
            // body.
            L_Init();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
        }
        #endregion

        public override string preferredMultiTileWinName()
        {
            return PREFERRED_MULTITILEWIN_NAME;
        }

        public override bool preferredVisibleState()
        {
            return PREFERRED_VISIBLE_STATE;
        }

        /// <summary>
        /// Creates the child controls, command groups and toolbar. It then registers the window
        /// with AppConnector and subscribes to the theme's font-change event. The subclass hooks
        /// run at fixed points: AddToolBarControls before the tool strip is placed, AddControls
        /// after the base controls are added, InitCommands before the status-bar group is attached,
        /// and CustomizeToolBar after the strip is built.
        /// </summary>
        private void L_Init()
        {
            m_cmdTBVisible=null;
            m_isDefaultLinkWin=false;
            m_pnlToolbar=new Panel();
            m_tsTbMain=new ToolStrip();
            m_lblFilename=new CXLabelWithHint();
            m_mainPanel=new Panel();
            m_statusBar=new CXLabelWithHint();


            // Layout is suspended while docking properties and children are set, so the layout
            // pass runs once at ResumeLayout.
            SuspendLayout();

            m_tsTbMain.Dock=DockStyle.Top;
            m_tsTbMain.GripStyle=ToolStripGripStyle.Hidden;
            m_tsTbMain.ImageScalingSize=CXUITheme.ToolStrips.GetToolbarIconSize(CXToolStripWinType.SubWin);
            m_tsTbMain.Renderer=CXUITheme.ToolStrips.GetToolStripRenderer(CXToolStripWinType.SubWin);
            m_tsTbMain.Padding=new Padding(1, 0, 1, 0);

            m_pnlToolbar.Dock=DockStyle.Top;
            // The panel takes the strip's height now and is resized again in
            // CalcToolBarControlSizes once item padding is known.
            m_pnlToolbar.Height=m_tsTbMain.Height;
            AddToolBarControls();
            m_pnlToolbar.Controls.Add(m_tsTbMain);
            // Starts hidden, and m_toolbarVisible is kept equal to it so the ToolBarVisible setter
            // can detect a real change.
            m_pnlToolbar.Visible=false;
            m_toolbarVisible=false;

            m_lblFilename.Dock=DockStyle.Top;
            m_lblFilename.Trimming=StringTrimming.EllipsisPath;

            // The main panel is not docked; only its Left is set here, while adjustCtls computes
            // its Top and Size.
            m_mainPanel.Left=PaddingExtend;

            m_statusBar.Dock=DockStyle.Bottom;
            m_statusBar.L_Visible=false;

            SetUIColors();

            // WinForms docks controls in reverse collection order, so the toolbar panel, added
            // last, takes the top slot and the filename label docks below it.
            Controls.AddRange(new Control[] {m_mainPanel, m_statusBar, m_lblFilename, m_pnlToolbar});
            AddControls();

            ResumeLayout();

            // Holds the menu-side commands and has ForToolbar off; m_ToolBarCtlGroup feeds the
            // tool strip.
            m_MainMnuCtlGroup=new CXCommandGroup("mainCtls", false, false);
            m_MainMnuCtlGroup.ForToolbar=false;

            m_ToolBarCtlGroup=new CXCommandGroup("toolbarCtls", false, false);

            // The status-bar toggle lives in its own group, which is appended to both the menu
            // group and the toolbar group only after InitCommands has run.
            CXCommandGroup cmdGroup=new CXCommandGroup("sbGrp", false, true);
            cmdGroup.AutomaticSeparators=false;
            m_cmdSBVisible=new CmdToggleGenLWinSBVis(this);
            cmdGroup.add(m_cmdSBVisible);
            //now add all commands that are specific for the component type
            InitCommands();
            //add cmds
            m_MainMnuCtlGroup.add(cmdGroup);
            m_ToolBarCtlGroup.add(cmdGroup);

            // The strip is built from the toolbar group after every command group has been
            // attached. The two style events re-measure and re-layout the toolbar.
            m_ltsMainToolbar=new CXTSStripItemGroup(m_tsTbMain, null, m_ToolBarCtlGroup, CXToolStripWinType.SubWin);
            m_ltsMainToolbar.BuildToolStrip(null);
            m_ltsMainToolbar.IconStyleChangedEvent+=new EventHandler(OnIconStyleChanged_mainTB);
            m_ltsMainToolbar.ToolStripStyleChangedEvent+=new EventHandler(OnTSStyleChanged_mainTB);

            CustomizeToolBar();
            SetMenuFont();

            // The customizer starts from the subclass's default visible items (empty unless
            // overridden) and offers every command and icon name found in the toolbar group.
            m_tbCustomizer=new ToolBarCustomizer(m_tsTbMain, StnVisToolBarItems);
            Dictionary<string, string> dctSupCmdAndIcon=m_ToolBarCtlGroup.GetAllCmdAndIconNames();
            m_tbCustomizer.BuildCustMenu(dctSupCmdAndIcon);

            // Sizes must be calculated before adjustCtls, because the main panel's position
            // depends on the label's height.
            CalcPrefCtlSizes();
            adjustCtls();

            AppConnector.Inst.RegisterLinkWin(this);
            ResetCurrFilePars();

            CXUITheme.SInst.StandardAppFontChanged+=new EventHandler(UITheme_StandardAppFontChanged);
        }

        /// <summary>
        /// The null checks let this run even when the child controls have not been created yet;
        /// after that it reapplies theme colors on each OnThemeColorsChanged.
        /// </summary>
        private void SetUIColors()
        {
            BackColor=CXUITheme.Colors.SuppWindow.Value;
            ForeColor=CXUITheme.Colors.SuppWindowText.Value;
            if(m_pnlToolbar!=null)
            {
                m_pnlToolbar.BackColor=CXUITheme.Colors.Control.Value;
                m_pnlToolbar.ForeColor=CXUITheme.Colors.ControlText.Value;
            }
            if(m_lblFilename!=null)
            {
                m_lblFilename.BackColor=CXUITheme.Colors.Control.Value;
                m_lblFilename.ForeColor=CXUITheme.Colors.ControlText.Value;
            }
            if(m_statusBar!=null)
            {
                m_statusBar.BackColor=CXUITheme.Colors.Control.Value;
                m_statusBar.ForeColor=CXUITheme.Colors.ControlText.Value;
            }
        }

        /// <summary>
        /// Gives the tool strip and the status bar the theme's menu font; it is called again
        /// whenever the standard app font changes.
        /// </summary>
        protected virtual void SetMenuFont()
        {
            //@changetheme
            //set font of toolbar control
            if(m_tsTbMain!=null)
            {
                m_tsTbMain.Font=CXUITheme.Fonts.AppMenuFont;
            }
            if(m_statusBar!=null)
            {
                m_statusBar.Font=CXUITheme.Fonts.AppMenuFont;    //otherwise we get the default dialog font
            }
        }

        /// <summary>
        /// Clears the name and the file parameters, but not m_currFileExt, which callers clear
        /// separately where needed.
        /// </summary>
        private void ResetCurrFilePars()
        {
            m_currFileName=null;
            m_currFileLastWrite=DateTime.Now;
            m_currFileLength=-1;
        }

        public override void saveState(System.Collections.ArrayList al, ICXPropStorage propStore)
        {
            base.saveState(al, propStore);

            // The caller's key path is copied before Name is appended, so each window stores its
            // values under its own branch without changing the caller's list.
            System.Collections.ArrayList alG=new System.Collections.ArrayList(al);
            alG.Add(Name);

            propStore.setPropertyValue(alG, "SBVis", StatusBarVisible);
            propStore.setPropertyValue(alG, "TBVis", ToolBarVisible);

            m_tbCustomizer.saveState(alG, propStore);
        }

        public override void restoreState(System.Collections.ArrayList al, ICXPropStorage propStore)
        {
            base.restoreState(al, propStore);

            System.Collections.ArrayList alG=new System.Collections.ArrayList(al);
            alG.Add(Name);

            // A missing status-bar entry defaults to hidden, and a missing toolbar entry defaults
            // to StnToolBarVisibility. Each command is performed only when the stored value
            // differs from the current state.
            bool aBoo=propStore.getPropertyValue(alG, "SBVis", false);
            if(aBoo!=StatusBarVisible) m_cmdSBVisible.perform();

            aBoo=propStore.getPropertyValue(alG, "TBVis", StnToolBarVisibility);
            if(aBoo!=ToolBarVisible) m_cmdTBVisible.perform();

            m_tbCustomizer.restoreState(alG, propStore);
        }

        /// <summary>
        /// Only the change to false does work here: the label turns italic (bold italic if dirty)
        /// and SyncCommands runs. Going to true leaves the font until SetFileLabel or
        /// SetCurrentFileAvailable runs.
        /// </summary>
        public bool Connected
        {
            get
            {
                return m_connected;
            }
            set
            {
                if(value!=m_connected)
                {
                    m_connected=value;
                    if(!m_connected)
                    {
                        m_lblFilename.Font=FileIsDirty ? BoldItalicFont : ItalicFont;
                        SyncCommands();
                    }
                }
            }
        }

        public string CurrentLinkName
        {
            get
            {
                return m_currFileName;
            }
        }

        internal string CurrentLinkExt
        {
            get
            {
                return m_currFileExt;
            }
        }


        public bool DirtyFileHandlingEnabled
        {
            get
            {
                return !m_noDirtyFileHandling;
            }
            set
            {
                m_noDirtyFileHandling=!value;
            }
        }

        /// <summary>
        /// Public entry point that passes true; SetLink passes false because it is about to switch
        /// to another link.
        /// </summary>
        public void DoDirtyFileHandling()
        {
            InnerDoDirtyFileHandling(true);
        }

        private void InnerDoDirtyFileHandling(bool resetToCurrFile)
        {
            if(FileIsDirty && DirtyFileHandlingEnabled)
            {
                LinkedDirtyFileHandling(resetToCurrFile);
            }
        }

        /// <summary>
        /// Cases: null with newLinkAllowed false disconnects at once. Null with true falls to
        /// IsSuitableFor, which returns m_isDefaultLinkWin. For a well-formed path, IsSuitableFor
        /// returns true even when the file does not exist, and SetSuitableFile then shows the
        /// not-found message.
        /// </summary>
        public void SetLink(string aFullLinkName, bool newLinkAllowed)
        {
            InnerDoDirtyFileHandling(false);

            // Stored before PrepareForNewLink so that hook can already read NewLinkAllowed.
            m_newLinkAllowed=newLinkAllowed;
            PrepareForNewLink();

            if(aFullLinkName==null && !newLinkAllowed)
            {
                DisconnectFromFile();
            }
            else
            {
                bool bolSuitableForFile=IsSuitableFor(aFullLinkName);
                if(bolSuitableForFile)
                {
                    // ShowDevice runs before the file is loaded and does something only while
                    // Connected.
                    ShowDevice();
                    SetSuitableFile(aFullLinkName);
                }
                else
                {
                    DisconnectFromFile();
                }
            }
        }

        /// <summary>
        /// Closes only when a link is open and the argument is empty or equals CurrentLinkName; the
        /// comparison is case-sensitive. For example, with "C:\a.txt" open, ForceClose("c:\a.txt")
        /// returns false and leaves it open.
        /// </summary>
        public bool ForceClose(string aFullLink)
        {
            bool ret=false;
            if(CurrentLinkName!=null && CurrentLinkName.Length>0)
            {
                if(aFullLink==null || aFullLink.Length==0 || aFullLink==CurrentLinkName)
                {
                    SetLink(null, false);
                    ret=true;
                }
            }
            return ret;
        }

        public void SetLinkEndInCurrComp(string aVal)
        {
            // Forwarded to AppConnector only while connected; otherwise the value is dropped.
            if(m_connected)
            {
                AppConnector.Inst.SetLinkEndInCurrComp(aVal);
            }
        }

        public virtual bool ToolBarVisible
        {
            get
            {
                return m_toolbarVisible;
            }
            // Shows or hides the toolbar panel and re-lays out the window only when the value
            // actually changes.
            set
            {
                if(m_toolbarVisible!=value)
                {
                    m_toolbarVisible=value;
                    m_pnlToolbar.Visible=m_toolbarVisible;
                    adjustCtls();
                }
            }
        }

        /// <summary>
        /// Each call builds a new command and replaces the field. Checked starts false, matching
        /// the initially hidden toolbar.
        /// </summary>
        public CmdToggleTBVisible getCmdTBVisible()
        {
            m_cmdTBVisible=new CmdToggleTBVisible(this);
            m_cmdTBVisible.Name="cmdTB"+Name;
            m_cmdTBVisible.Text=Text;
            m_cmdTBVisible.Checked=false;
            return m_cmdTBVisible;
        }

        /// <summary>
        /// The visibility flag lives in the status label itself; showing it also refreshes its
        /// text, because hidden labels are never updated.
        /// </summary>
        public bool StatusBarVisible
        {
            get
            {
                return m_statusBar.L_Visible;
            }
            set
            {
                if(m_statusBar.L_Visible!=value)
                {
                    m_statusBar.L_Visible=value;
                    adjustCtls();
                    if(value) RefreshStatusBar();
                }
            }
        }

        /// <summary>
        /// Skipped while hidden; the text comes from GetStatusBarText, which returns null unless a
        /// subclass overrides it.
        /// </summary>
        protected void RefreshStatusBar()
        {
            if(m_statusBar.L_Visible)
            {
                m_statusBar.Text=GetStatusBarText();
            }
        }

        protected virtual string GetStatusBarText()
        {
            return null;
        }

        /// <summary>
        /// Places the main panel between the label and the window's bottom edge. Example: client
        /// 300x200, label bottom 40, PaddingExtend 1 gives Top 41 and height 300-41-1=258, minus a
        /// 20-pixel status bar = 238, and width 200-2=198.
        /// </summary>
        protected override void adjustCtls()
        {
            base.adjustCtls();
            SuspendLayout();
            m_mainPanel.Top=m_lblFilename.Bottom+PaddingExtend;

            int hm=ClientRectangle.Height-m_mainPanel.Top-PaddingExtend;
            if(m_statusBar.L_Visible)
            {
                hm-=m_statusBar.Height;
            }
            m_mainPanel.Size=new System.Drawing.Size(ClientRectangle.Width-PaddingExtend*2, hm);
            ResumeLayout();
        }

        protected override void CalcPrefCtlSizes()
        {
            base.CalcPrefCtlSizes();
            m_lblFilename.Height=m_lblFilename.L_PreferredSize.Height;

            //@changetheme
            int preferredSBHeight=(int)((float)m_statusBar.Font.Height*0.5); //(Font.Height is maximal line spacing)
            m_statusBar.Height=m_statusBar.L_PreferredSize.Height+preferredSBHeight;

            CalcToolBarControlSizes();
        }

        /// <summary>
        /// Reapplies item padding to the strip and then matches the panel height to it; it is
        /// called after icon-style or strip-style changes.
        /// </summary>
        protected virtual void CalcToolBarControlSizes()
        {
            CXTSUtil.SetItemPadding(m_tsTbMain, null);
            m_pnlToolbar.Height=m_tsTbMain.Height;
        }

        /// <summary>
        /// Built on first use from this instance's Font and cached statically.
        /// RefreshFileLabelLayout relies on reference equality with these cached objects.
        /// </summary>
        private Font RegularFont
        {
            get
            {
                if(sm_fontRegular==null)
                {
                    sm_fontRegular=CXFonts.GetFont(Font, FontStyle.Regular);
                }
                return sm_fontRegular;
            }
        }

        private Font ItalicFont
        {
            get
            {
                if(sm_fontItalic==null)
                {
                    sm_fontItalic=CXFonts.GetFont(Font, FontStyle.Italic);
                }
                return sm_fontItalic;
            }
        }

        private Font BoldFont
        {
            get
            {
                if(sm_fontBold==null)
                {
                    sm_fontBold=CXFonts.GetFont(Font, FontStyle.Bold);
                }
                return sm_fontBold;
            }
        }

        private Font BoldItalicFont
        {
            get
            {
                if(sm_fontBoldItalic==null)
                {
                    sm_fontBoldItalic=CXFonts.GetFont(Font, FontStyle.Bold | FontStyle.Italic);
                }
                return sm_fontBoldItalic;
            }
        }

        /// <summary>
        /// Besides deciding suitability, this always updates m_currentFileAvailable. An empty name
        /// yields false for availability. A path FileInfo rejects leaves both results false. Any
        /// accepted path is suitable, whether or not the file exists.
        /// </summary>
        protected virtual bool IsSuitableFor(string aFullLinkName)
        {
            bool ret=false;
            bool bolFileIsAvail=false;
            if(aFullLinkName==null || aFullLinkName.Length==0)
            {
                ret=m_isDefaultLinkWin;
            }
            else
            {
                try
                {
                    FileInfo aFi=new FileInfo(aFullLinkName);
                    bolFileIsAvail=aFi.Exists;
                    ret=true;
                }
                catch(Exception ex)
                {
                    CXWAUtil.L_Ignore(ex);
                    //may come from invalid parameters of FileInfo() (e.g. drive not existing)
                }
            }
            SetCurrentFileAvailable(bolFileIsAvail);
            return ret;
        }

        internal CXCommandGroup MainCmdCtlGroup
        {
            get
            {
                return m_MainMnuCtlGroup;
            }
        }

        internal CXCommandGroup ToolBarCmdCtlGroup
        {
            get
            {
                return m_ToolBarCtlGroup;
            }
        }

        internal ToolStrip MainToolBar
        {
            get
            {
                return m_tsTbMain;
            }
        }

        internal Panel ToolBarPanel
        {
            get
            {
                return m_pnlToolbar;
            }
        }

        /// <summary>
        /// The default is empty, so the customizer starts with no preferred items.
        /// </summary>
        virtual protected string[] StnVisToolBarItems
        {
            get
            {
                return new string[0];
            }
        }

        virtual protected void CustomizeToolBar()
        {
            //no op
        }

        /// <summary>
        /// Padding in pixels around the main panel, used on the left, the right, the top and the
        /// bottom in adjustCtls.
        /// </summary>
        virtual protected int PaddingExtend
        {
            get
            {
                return 1;
            }
        }

        virtual protected bool StnToolBarVisibility
        {
            get
            {
                return false;
            }
        }

        virtual protected void AddToolBarControls()
        {
            //no op
        }

        virtual protected void PrepareForNewLink()
        {
            //no op
        }

        virtual protected void SyncCommands()
        {
            //no op
        }

        /// <summary>
        /// Messages and disconnected windows use italic, connected file names use regular, and
        /// dirty adds bold in both cases. A message is shown as given. A file name is put into
        /// AppConnector's format string, and "- - -" replaces an empty name.
        /// </summary>
        virtual protected void SetFileLabel(string aFileLabel, bool isMsg)
        {
            if(isMsg || !m_connected)
            {
                m_lblFilename.Font=FileIsDirty ? BoldItalicFont : ItalicFont;
            }
            else
            {
                m_lblFilename.Font=FileIsDirty ? BoldFont : RegularFont;
            }

            if(isMsg)
            {
                m_lblFilename.L_Text=aFileLabel;
            }
            else
            {
                string fName=aFileLabel;
                if(fName==null || fName.Length==0) fName="- - -";
                string lt=AppConnector.Inst.GetCompLabelFormatString();
                m_lblFilename.L_Text=String.Format(lt, fName);
            }
        }

        /// <summary>
        /// Returns false here, so dirty handling and bold fonts only happen in subclasses that
        /// override it.
        /// </summary>
        virtual public bool FileIsDirty
        {
            get
            {
                return false;
            }
        }

        virtual protected void LinkedDirtyFileHandling(bool resetToCurrFile)
        {
            //no op
        }

        protected bool NewLinkAllowed
        {
            get
            {
                return m_newLinkAllowed;
            }
        }

        protected Component CurrentComponent
        {
            get
            {
                return AppConnector.Inst.CurrentComponent;
            }
        }

        protected Control MainPanel
        {
            get
            {
                return m_mainPanel;
            }
        }

        protected DateTime CurrFileLastWrite
        {
            get
            {
                return m_currFileLastWrite;
            }
        }

        protected long CurrFileLength
        {
            get
            {
                return m_currFileLength;
            }
        }

        /// <summary>
        /// FileInfo.Length throws if the file is missing or unreadable. SetSuitableFile catches
        /// this and resets the parameters.
        /// </summary>
        protected void RefreshFilePars(string aFullFileName)
        {
            if(aFullFileName==null || aFullFileName.Length==0)
            {
                ResetCurrFilePars();
            }
            else
            {
                FileInfo aFi=new FileInfo(aFullFileName);
                m_currFileLastWrite=aFi.LastWriteTimeUtc;
                m_currFileLength=aFi.Length;
            }
        }

        /// <summary>
        /// Toggles bold without touching italic. Example: a dirty file whose label is ItalicFont
        /// switches to BoldItalicFont, and a clean one in BoldFont returns to RegularFont.
        /// </summary>
        protected void RefreshFileLabelLayout()
        {
            Font currFont=m_lblFilename.Font;
            if(FileIsDirty)
            {
                if((currFont.Style&FontStyle.Bold)!=FontStyle.Bold)
                {
                    m_lblFilename.Font=currFont==RegularFont ? BoldFont : BoldItalicFont;
                }
            }
            else
            {
                if((currFont.Style&FontStyle.Bold)==FontStyle.Bold)
                {
                    m_lblFilename.Font=currFont==BoldFont ? RegularFont : ItalicFont;
                }
            }
        }

        /// <summary>
        /// The label turns regular or bold only when the file exists and the window is connected;
        /// every other combination gives italic.
        /// </summary>
        private void SetCurrentFileAvailable(bool aValue)
        {
            m_currentFileAvailable=aValue;
            if(m_currentFileAvailable && Connected)
            {
                m_lblFilename.Font=FileIsDirty ? BoldFont : RegularFont;
            }
            else
            {
                m_lblFilename.Font=FileIsDirty ? BoldItalicFont : ItalicFont;
            }
        }

        /// <summary>
        /// The name is stored before CoreSetFile so the subclass sees the new CurrentLinkName. On
        /// an exception the error is shown, the extension and parameters are cleared, and the
        /// subclass is cleared with null, but the label keeps its previous text.
        /// </summary>
        private void SetSuitableFile(string aFullFileName)
        {
            if(m_currentFileAvailable)
            {
                try
                {
                    RefreshFilePars(aFullFileName);
                    m_currFileName=aFullFileName;
                    SetCurrentFileExt(aFullFileName);
                    CoreSetFile(aFullFileName);
                    SetFileLabel(aFullFileName, false);
                }
                catch(Exception ex)
                {
                    if(ex is CXStnException) CXMessageBox.ShowAppExceptionError((CXStnException)ex);
                    else CXMessageBox.ShowSysExceptionError(ex);
                    m_currFileExt=null;
                    CoreSetFile(null);
                    ResetCurrFilePars();
                }
            }
            else
            {
                try
                {
                    string msg=CXResMan.RM.GetString("msgFileNFOrNoAcc")+" ("+aFullFileName+")";
                    m_currFileExt=null;
                    CoreSetFile(null);
                    ResetCurrFilePars();
                    SetFileLabel(msg, true);
                }
                catch(Exception ex)
                {
                    if(ex is CXStnException) CXMessageBox.ShowAppExceptionError((CXStnException)ex);
                    else CXMessageBox.ShowSysExceptionError(ex);
                    m_currFileExt=null;
                    CoreSetFile(null);
                    ResetCurrFilePars();
                }
            }
        }
        /// <summary>
        /// Stores the lowercase extension, for example ".xml" for "Data.XML"; the result is empty
        /// when the name has no extension and null if FileInfo throws.
        /// </summary>
        private void SetCurrentFileExt(string aFullFileName)
        {
            m_currFileExt=null;
            try
            {
                FileInfo fInfo=new FileInfo(aFullFileName);
                m_currFileExt=fInfo.Extension;
                if(m_currFileExt!=null && m_currFileExt.Length>0)
                {
                    m_currFileExt=m_currFileExt.ToLower();
                }
            }
            catch(Exception ex)
            {
                CXWAUtil.L_Ignore(ex);
                //invalid parameters for FileInfo or not allowed...
            }
        }

        /// <summary>
        /// Clears the file parameters and the subclass, then shows a null message in italic.
        /// </summary>
        private void DisconnectFromFile()
        {
            ResetCurrFilePars();
            CoreSetFile(null);
            SetFileLabel(null, true);
        }

        /// <summary>
        /// Makes the window visible only while connected, and only when no tile in the same
        /// multi-tile window is a Structure or a Design.
        /// </summary>
        private void ShowDevice()
        {
            if(Connected)
            {
                bool bolDoShow=true;
                CXMultiTileWin mWin=GetMultiTileWin();
                if(mWin!=null)
                {
                    foreach(ICXTileWin tWin in mWin.GetAllTileWins())
                    {
                        if(tWin is Structure || tWin is Design)
                        {
                            bolDoShow=false;
                            break;
                        }
                    }
                }
                if(bolDoShow) Visible=true;
            }
        }

        /// <summary>
        /// Drops the shared font cache so it is rebuilt from the new font, then reapplies the
        /// label's current style. The switch matches exact styles, so Bold|Italic (or any other
        /// combination) falls to the default and becomes BoldItalicFont.
        /// </summary>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            sm_fontItalic=null;
            sm_fontRegular=null;
            sm_fontBold=null;
            sm_fontBoldItalic=null;
            if(m_lblFilename!=null)
            {
                switch(m_lblFilename.Font.Style)
                {
                    case FontStyle.Bold:
                        m_lblFilename.Font=BoldFont;
                        break;
                    case FontStyle.Italic:
                        m_lblFilename.Font=ItalicFont;
                        break;
                    case FontStyle.Regular:
                        m_lblFilename.Font=RegularFont;
                        break;
                    default:
                        m_lblFilename.Font=BoldItalicFont;
                        break;
                }
                //get height of label-with-hint control
                CalcPrefCtlSizes();
            }
        }

        protected override void OnThemeColorsChanged()
        {
            base.OnThemeColorsChanged();
            SetUIColors();
        }

        /// <summary>
        /// Lets the customizer react to the new icon style, then re-measures the toolbar and
        /// re-lays out the window.
        /// </summary>
        virtual protected void OnIconStyleChanged_mainTB(object sender, EventArgs e)
        {
            m_tbCustomizer.IconStyleChanged();
            CalcToolBarControlSizes();
            adjustCtls();
        }

        private void OnTSStyleChanged_mainTB(object sender, EventArgs e)
        {
            CalcToolBarControlSizes();
            adjustCtls();
        }

        /// <summary>
        /// Reapplies the menu font and recalculates sizes, because the label and status-bar heights
        /// depend on the font.
        /// </summary>
        private void UITheme_StandardAppFontChanged(object sender, EventArgs e)
        {
            SetMenuFont();
            CalcPrefCtlSizes();
            adjustCtls();
        }

        #region I_HideableStatusBar members
        /// <summary>
        /// Explicit interface member that reads and writes the control's Name, which also keys the
        /// saved state.
        /// </summary>
        string I_HideableStatusBar.Name
        {
            get
            {
                return Name;
            }
            set
            {
                Name=value;
            }
        }
        #endregion
    }
}
