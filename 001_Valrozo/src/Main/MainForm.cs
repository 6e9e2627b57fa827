/*
 * Builds and runs the application's main window: a menu strip, a customizable main toolbar and a
 * status strip around a nested tree of splitter panels, whose leaves are multi tile windows that
 * host eight tile windows (structure, properties, help, output, design, media device, image
 * device, browser). Construction runs in a fixed order: persistence groups are registered, the
 * splitter tree and tile windows are built, then menu and toolbar commands are assembled from
 * those windows and from the project handler, printing, help and connector singletons. Splitter
 * layout, tile windows, toolbar placement, menu and status bar visibility and browser choice are
 * saved and restored through the form's state persistence. At run time the form keeps the title in
 * step with the current project, and follows tile window selection to drive print enabling, the
 * accept button and status text.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Ctls.Panel;
using Valrozo.CYREZA.Ctls.TabC;
using Valrozo.CYREZA.Ctls.ToolStrip;
using Valrozo.CYREZA.Form;
using Valrozo.CYREZA.PropStore;
using Valrozo.CYREZA.Utils;
using Valrozo.CYREZA.Ctls.TWin;
using Valrozo.CYREZA.Ctls.CtxMenu;
using Valrozo.CYREZA.Globalization;
using Valrozo.CYREZA.Help;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Print;
using Valrozo.Ctls.Main;
using Valrozo.Ctls.TWin;
using Valrozo.Ctls.DesPage;
using Valrozo.Ctls.CtxMenu;
using Valrozo.Ctls.DesPage.Cmd;
using Valrozo.Ctls.DesPage.Start.Cmd;
using Valrozo.Cmd;
using Valrozo.Cmd.ProjEdit;
using Valrozo.Model;
using Valrozo.Connector;

using Help = Valrozo.Ctls.TWin.Help;

namespace Valrozo.Main
{
   /// <summary>
   /// Main form; it also serves as the tile control that the window tile manager lays out and as
   /// the controller that docks toolbars into its ToolStripContainer panels.
   /// </summary>
   public class MainForm : CXForm, ICXWinTileControl, ICToolBarController
   {
      #region private static fields
      /// <summary>
      /// Gap in pixels kept between the content panel's edges and the root splitter spnlMain;
      /// AdjustControls applies it on every side.
      /// </summary>
      private static int STN_MAIN_SPACING = CXSplitter.SPLT_EXTEND;
      /// <summary>
      /// Static, so it is shared by all instances; only the bool constructor writes it, and
      /// BuildMainToolbar reads it to decide whether the multi toolbar button is added.
      /// </summary>
      private static bool sm_showSeparatToolBars = false;
      #endregion

      #region private fields
      /// <summary>
      /// Project opened in OnLoad when non-empty; only the string constructor sets it.
      /// </summary>
      private string startProjectPath = null;

      // Window structures of this form:
      private CXWinTileManager winTMan = null;                     // Tile Windows
      /// <summary>
      /// Taken from the design tile window after it is built; its view command group feeds the View
      /// menu's design sub-window entries.
      /// </summary>
      private CXWinTileManager desWinTMan = null;                  // additonal Tile Windows of Design
      /// <summary>
      /// Holds all eight tile windows; before a restore its handler hides the splitters and empties
      /// every tile window.
      /// </summary>
      private CXStatePersistCompGroup persistTWinGroup = null;     // Gruppe zum Sichern aller TWins
      /// <summary>
      /// Holds all eight splitter panels; before a restore its handler makes every one of them
      /// visible again.
      /// </summary>
      private CXStatePersistCompGroup persistSpltPnlGroup = null;  // Gruppe zum Sichern der Spilttpanels

      // Form-Ctls
      private MenuStrip m_tsMnuSMain = null;
      /// <summary>
      /// Docks filling the form; its content panel hosts spnlMain and its four side panels take the
      /// main toolbar.
      /// </summary>
      private ToolStripContainer m_tsCntMain = null;
      /// <summary>
      /// Main toolbar; it may be moved between the container's side panels and keeps its own item
      /// positions in the saved state.
      /// </summary>
      private CExtendedToolBar m_tsTbMain = null;
      /// <summary>
      /// Status strip; its text follows the selected tile window through SetTWinStatusInfo.
      /// </summary>
      private CStatusStrip m_tsStSMain = null;       // Status Bar

      /// <summary>
      /// Turns the main menu command tree into the items of m_tsMnuSMain.
      /// </summary>
      private CXTSStripItemGroup m_cTSItGrpMainMenu = null;     // main menu item group
      /// <summary>
      /// Turns the main toolbar command tree into the items of m_tsTbMain; items are later appended
      /// to it by AddNewTSItem.
      /// </summary>
      private CXTSStripItemGroup m_cTSItGrpMainToolBar = null;  // main tool bar item group

      /// <summary>
      /// Toolbar command placed first on the toolbar; ToggleMainMenuVisible enables it only while
      /// the main menu strip is hidden.
      /// </summary>
      private MainMenuHolderCmd m_mainMnuHolder = null;
      /// <summary>
      /// File menu sub-group holding the command that hides the main menu; exposed through
      /// FileHideMainMnuGrp.
      /// </summary>
      private CXCommandGroup m_fileHideMainMnuGrp = null;

      /// <summary>
      /// Listed in the Extras menu and also appended to the right end of the main toolbar.
      /// </summary>
      private PreferencesCmd m_cmdPrefs = null;

      // Tile Wins
      private CXSplitted spnlMain = null;
      /// <summary>
      /// Splitter tree built in buildTileWins: spnlMain splits into spnlN and spnlF, and each inner
      /// splitter in turn holds further splitters or multi tile windows.
      /// </summary>
      private CXSplitted spnlN = null, spnlF = null, spnlNN = null, spnlFN = null, spnlFF = null;
      private CXSplitted spnlFNN = null, spnlFFN = null;
      /// <summary>
      /// Tile windows created in buildSubWindows; the menu and toolbar builders read their command
      /// groups, so they must exist before BuildControls runs.
      /// </summary>
      private Design twnDesWin = null;
      private Structure twnStruct = null;
      private Property twnProps = null;
      private Help twnHelp = null;
      private Output twnOutput = null;
      private MediaDevice twnMDevice = null;
      private ImageDevice twnImDevice = null;
      private Browser twnBrowser = null;

      // commands
      private PrintCmd m_printPreviewCmd, m_printSetUpCmd, m_printImmediateCmd;
      /// <summary>
      /// The update command is created with an empty link and is not placed in any menu group here;
      /// both commands are handed out through ApplicationUpdateCommand and
      /// ApplicationOnlineCommand.
      /// </summary>
      private CXGenericCommand m_applicUpdateCmd = null, m_appOnlineCmd = null;
      private ShowProjectHelp m_showPrjHlpCmd = null;

      /// <summary>
      /// Component container created in InitializeComponent and disposed in Dispose.
      /// </summary>
      private System.ComponentModel.IContainer components = null;
      #endregion

      #region constructors, disposer, init
      /// <summary>
      /// Sets the shared separate-toolbars flag after InitializeComponent and before L_Init,
      /// because L_Init builds the main toolbar, which reads that flag.
      /// </summary>
      public MainForm(bool showSeparatToolBars)
      {
         InitializeComponent();

         sm_showSeparatToolBars = showSeparatToolBars;

         L_Init();
      }

      /// <summary>
      /// Leaves the separate-toolbars flag at its current static value; the project path is only
      /// stored here and opened later in OnLoad.
      /// </summary>
      public MainForm(string aProjectPath)
      {
         InitializeComponent();

         L_Init();

         startProjectPath = aProjectPath;
      }

      /// <summary>
      /// Only the components container is disposed here; the remaining controls are handled by the
      /// base form's disposal.
      /// </summary>
      protected override void Dispose( bool disposing )
      {
         if( disposing )
         {
            if (components != null) 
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
      private void InitializeComponent()
      {
         this.components = new System.ComponentModel.Container();
         System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainForm));
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
         this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
         this.Name = "MainForm";
      }
      #endregion

      /// <summary>
      /// The order of steps matters: the persistence groups must exist before buildTileWins adds
      /// splitters and tile windows to them, the tile windows must exist before BuildControls
      /// builds commands from them, and SyncAppFont and AdjustControls need the strips and the
      /// container that BuildControls creates.
      /// </summary>
      private void L_Init()
      {
         // Application-Name style
         Text = CXWinApplication.CurrentApplication.Name;

         // Form style
         SavePreferences = true;
         WindowState = FormWindowState.Normal;
         StartPosition = System.Windows.Forms.FormStartPosition.Manual;
         DesktopLocation = new Point(10, 10);

         // Initial size is three quarters of the primary screen in each direction, for example
         // 1920 x 1080 gives a 1440 x 810 window placed at (10, 10).
         int stMainHeight = Screen.PrimaryScreen.Bounds.Height * 3 / 4;
         int stMainWidth = Screen.PrimaryScreen.Bounds.Width * 3 / 4;
         this.Size = new Size(stMainWidth, stMainHeight);

         // Tile manager that owns all tile windows and multi tile windows of this form; it is
         // registered for persistence after the two groups.
         winTMan = new CXWinTileManager("WTM", this, false);
         winTMan.CmdViewGroup.SortSingleElsFirst = true;
         persistSpltPnlGroup = new CXStatePersistCompGroup();
         // Both groups get a before-restore hook: the tile window hook hides the splitters and
         // clears the tile windows, and the splitter hook shows the splitters again.
         persistSpltPnlGroup.BeforeRestoreEvent += new CXPersistCompEventHandler(OnPersSpltPnlGrp_BeforeRestore);
         persistTWinGroup = new CXStatePersistCompGroup();
         persistTWinGroup.BeforeRestoreEvent += new CXPersistCompEventHandler(OnPersTWinGrp_BeforeRestore);

         // Windows
         this.addStatePersistComp(persistSpltPnlGroup);
         // Persistence components are registered in this order: splitter group, tile window group,
         // then the tile manager itself.
         this.addStatePersistComp(persistTWinGroup);
         this.addStatePersistComp(winTMan);
         // build all windows
         buildTileWins();

         // Needs twnDesWin, which buildSubWindows has just created.
         desWinTMan = twnDesWin.WinTileManager;

         // build all controls
         BuildControls();
         // Must follow BuildControls because it compares and sets the fonts of the menu, toolbar
         // and status strips.
         SyncAppFont();
         AdjustControls();

         // Runs after BuildControls so the toolstrip container's content panel exists and receives
         // the theme colours.
         InitThemeDepColors();

         // load original html-help index
         CXWinApplication.CurrentApplication.HelpManager.DisplayManager = twnDesWin;
         // Help index is looked up in a "help" folder beside the executable; the design window
         // serves as the initial help display, which UseExternalBrowser compares against.
         string helpIndexDir = System.IO.Path.Combine( Application.StartupPath, "help");
         ICXTranslator htmlHelpTranslator = new CXTranslator(helpIndexDir , "index");
         CXWinApplication.CurrentApplication.HelpManager.SetAppHelpLocIndex(htmlHelpTranslator);

         // components
         this.addStatePersistComp(MainApp.SecurityController);
         // Application-wide singletons saved and restored together with this form's own state.
         this.addStatePersistComp(CXWinApplication.CurrentApplication.HelpManager);
         this.addStatePersistComp(ProjHandler.Inst);
         this.addStatePersistComp(AppConnector.Inst);
         this.addStatePersistComp(CXSystemDesign.Inst);
         this.addStatePersistComp(CXPrintManager.Inst);
         // The custom provider is set before the text context menu controller is registered for
         // persistence.
         CXTextContextMenuController.Inst.CustomMenuProvider = new CustomCtxMenuProvider();
         addStatePersistComp( CXTextContextMenuController.Inst );

         // Keeps the window title and the project help command in step with project changes.
         ProjHandler.Inst.ProjectChangedEvent += new ProjectChangedEventHandler(OnProjChanged_ProjHandler);

         // set theme depending events and fields
         CXUITheme.SInst.ColorsChangedEvent += new EventHandler(OnColorsChangedEvent_Theme);
      }

      /// <summary>
      /// Applies theme colours to the content panel (if built) and to the form; called at startup
      /// and on each theme colour change.
      /// </summary>
      private void InitThemeDepColors()
      {
         if(m_tsCntMain != null && m_tsCntMain.ContentPanel != null)
         {
            m_tsCntMain.ContentPanel.BackColor = CXUITheme.Colors.SubWinFrame.Value;
            m_tsCntMain.ContentPanel.ForeColor = CXUITheme.Colors.SubWinFrameText.Value;
         }
         BackColor = CXUITheme.Colors.Control.Value;
         ForeColor = CXUITheme.Colors.ControlText.Value;
      }

      /// <summary>
      /// Chooses the toolstrip font from the theme: the form's font when UseAppFontForToolstrips is
      /// set, otherwise the system menu font.
      /// </summary>
      public override void SyncAppFont()
      {
         ResetCompFormats(); // This has only an effect on initial application startup. Do it before !!!
         base.SyncAppFont();

         // toolstrip fonts.
         Font strFont = this.Font;
         // Falls back to the system menu font when toolstrips should not follow the application
         // font.
         if( !CXUITheme.Fonts.UseAppFontForToolstrips )
         {
            strFont = SystemFonts.MenuFont;
         }

         // The three strips are only reassigned when the menu strip's font differs from the chosen
         // one; the menu strip stands for all three.
         if( !strFont.Equals( m_tsMnuSMain.Font ) )
         {
            // sync the toolstrips with the new font
            m_tsMnuSMain.Font = strFont;
            m_tsTbMain.Font = strFont;
            m_tsStSMain.Font = strFont;
         }
      }

      // Build controls
      private void BuildControls()
      {
         // static init in the controls lead to problems.
         m_tsCntMain = new ToolStripContainer();
         // Creates the toolstrip container, menu strip, status strip and main toolbar, then builds
         // their command items; layout of every strip and panel is suspended during the build and
         // then resumed and performed.
         m_tsMnuSMain = new MenuStrip();
         m_tsStSMain = new CStatusStrip();
         m_tsTbMain = new CExtendedToolBar("TSMainTB");

         // tool bar inside the top toolstrip panel
         this.m_tsCntMain.TopToolStripPanel.SuspendLayout();
         // All panels, strips and the form are suspended here and each is resumed and laid out
         // again at the end of the method.
         this.m_tsCntMain.BottomToolStripPanel.SuspendLayout();
         this.m_tsCntMain.LeftToolStripPanel.SuspendLayout();
         this.m_tsCntMain.RightToolStripPanel.SuspendLayout();
         this.m_tsCntMain.ContentPanel.SuspendLayout();
         this.m_tsCntMain.SuspendLayout();
         this.m_tsStSMain.SuspendLayout();
         this.m_tsMnuSMain.SuspendLayout();
         this.m_tsTbMain.SuspendLayout();
         this.SuspendLayout();
         // m_tsCntMain
         this.m_tsCntMain.ContentPanel.Controls.Add(this.spnlMain);
         // The size set here is only a starting value; Dock Fill resizes the container to the
         // form's client area.
         this.m_tsCntMain.Dock = System.Windows.Forms.DockStyle.Fill;
         this.m_tsCntMain.Name = "mainToolStrip";
         this.m_tsCntMain.Size = new System.Drawing.Size(453, 417);
         this.m_tsCntMain.TabIndex = 0;
         this.m_tsCntMain.Text = "mainToolStrip";
         // Each resize of the content panel refits spnlMain through AdjustControls.
         this.m_tsCntMain.ContentPanel.Resize += new System.EventHandler(this.OnResize_tsCntMain);
         // The main toolbar starts in the top panel; restoreState may move it with
         // AssignToolStripToPanel.
         this.m_tsCntMain.TopToolStripPanel.Controls.Add( m_tsTbMain );
         // m_tsMnuSMain
         this.m_tsMnuSMain.Dock = System.Windows.Forms.DockStyle.Top;
         this.m_tsMnuSMain.Name = "mainMenu";
         this.m_tsMnuSMain.TabIndex = 0;
         this.m_tsMnuSMain.Text = "mainMenu";
         // m_tsTbMain
         this.m_tsTbMain.GripStyle = ToolStripGripStyle.Hidden;
         // Icon size comes from the theme for the main toolstrip type.
         this.m_tsTbMain.ImageScalingSize = CXUITheme.ToolStrips.GetToolbarIconSize(CXToolStripWinType.Main);
         this.m_tsTbMain.Name = "mainToolbar";
         this.m_tsTbMain.TabIndex = 1;
         this.m_tsTbMain.Text = "mainToolbar";
         this.m_tsTbMain.Dock = System.Windows.Forms.DockStyle.Top;
         this.m_tsTbMain.Stretch = true;

         // init main menus  
         BuildMainMenuAndToolBar();

         // put toolstripcontainer and menu strip onto form
         m_tsStSMain.Dock = DockStyle.Bottom;
         // The status strip draws with the application's tool strip renderer (what a null
         // renderer gives under .NET; under Mono a null renderer fails to paint).
         m_tsStSMain.RenderMode = ToolStripRenderMode.ManagerRenderMode;
         // Added after the container so the menu strip and status strip dock at the top and bottom
         // edges.
         this.Controls.Add(this.m_tsCntMain);
         this.Controls.Add(this.m_tsMnuSMain);
         this.Controls.Add(this.m_tsStSMain);
         // Registers the menu strip as the form's main menu.
         this.MainMenuStrip = this.m_tsMnuSMain;
         // Each SuspendLayout above is balanced here with ResumeLayout(false) followed by an
         // explicit PerformLayout.
         m_tsCntMain.TopToolStripPanel.ResumeLayout(false);
         m_tsCntMain.TopToolStripPanel.PerformLayout();
         this.m_tsCntMain.BottomToolStripPanel.ResumeLayout(false);
         this.m_tsCntMain.BottomToolStripPanel.PerformLayout();
         this.m_tsCntMain.LeftToolStripPanel.ResumeLayout(false);
         this.m_tsCntMain.LeftToolStripPanel.PerformLayout();
         this.m_tsCntMain.RightToolStripPanel.ResumeLayout(false);
         this.m_tsCntMain.RightToolStripPanel.PerformLayout();
         this.m_tsCntMain.ContentPanel.ResumeLayout(false);
         this.m_tsCntMain.ContentPanel.PerformLayout();
         this.m_tsCntMain.ResumeLayout(false);
         this.m_tsCntMain.PerformLayout();
         this.m_tsStSMain.ResumeLayout(false);
         this.m_tsStSMain.PerformLayout();
         this.m_tsMnuSMain.ResumeLayout(false);
         this.m_tsMnuSMain.PerformLayout();
         this.m_tsTbMain.ResumeLayout(false);
         this.m_tsTbMain.PerformLayout();
         // The form itself is resumed last, after all its children.
         this.ResumeLayout(false);
      }

      // This menu builder creates the menu tree 
      private void BuildMainMenuAndToolBar()
      {
         // File ---------------------
         CXCommandGroup fileCmdGrp = new CXCommandGroup( "File", true, false);
         // Each top-level group gets its menu text from resources; many entries are filled by the
         // project handler and other singletons.
         fileCmdGrp.Text = CXResMan.RM.GetString("cmdM0File"); // Tag: Still static

         // project (new, open, close, save, ...)
         ProjHandler.Inst.AddFileCommands( fileCmdGrp );
         // backup group
         ProjHandler.Inst.addBackupCommands( fileCmdGrp );

         // print menu
         CXCommandGroup printCmdGrp = new CXCommandGroup("Print", false, false);
         // Print group flagged ForToolbar = false; the toolbar builds its own print group from the
         // immediate and preview commands.
         printCmdGrp.ForToolbar = false;
         CXPrintManager.Inst.AddFileCommands(printCmdGrp);
         // Print commands act on the design window; the preview command is also reused in the
         // toolbar's print group.
         m_printPreviewCmd = new PrintCmd(twnDesWin, Option.Preview);
         m_printSetUpCmd = new PrintCmd(twnDesWin, Option.SetUp);
         printCmdGrp.add (m_printPreviewCmd);
         printCmdGrp.add (m_printSetUpCmd);
         fileCmdGrp.add(printCmdGrp);

         // hide main with alt-up
         this.m_fileHideMainMnuGrp = new CXCommandGroup("HideMenu", false, false);
         // Holds the command that hides the main menu strip; the toolbar's main menu holder
         // command is enabled while the strip is hidden.
         this.m_fileHideMainMnuGrp.ForToolbar = false;
         this.m_fileHideMainMnuGrp.add (new ToggleMainMenuCmd( ToggleMainMenuCmd.ToggleMode.Hide ));
         fileCmdGrp.add (m_fileHideMainMnuGrp);

         // last file group
         CXCommandGroup fileLastCmdGrp = new CXCommandGroup("FileLast", false, false);
         fileLastCmdGrp.ForToolbar = false;
         fileLastCmdGrp.AutomaticSeparators = false;
         fileLastCmdGrp.add (new CXQuitAppCommand());
         fileCmdGrp.add(fileLastCmdGrp);

         // Edit ---------------------
         CXCommandGroup editCmdGrp = new CXCommandGroup( "Edit", true, false );
         // Edit menu content comes entirely from the project handler's edit and undo commands.
         editCmdGrp.Text = CXResMan.RM.GetString("cmdM0Edit");

         // Adds the project handler's edit and undo commands.
         ProjHandler.Inst.AddEditAndUndoCommands( editCmdGrp );

         // View ---------------------
         CXCommandGroup viewCmdGrp = new CXCommandGroup("View", true, false);
         viewCmdGrp.Text = CXResMan.RM.GetString("cmdM0View");
         viewCmdGrp.MenuCheckMarginChangeable = true;

         // default command groups which are supplied by the stn-framework
         viewCmdGrp.add (new ShowStartPage( twnDesWin ));
         // Adds one show command per known tile window, in the fixed order of GetTWinViewCommands.
         viewCmdGrp.add (this.GetTWinViewCommands());

         // Sub-menu listing the design window's own sub-windows, taken from its tile manager.
         CXCommandGroup viewDesWGrp = new CXCommandGroup("ViewDesW", true, false);
         viewDesWGrp.ForToolbar = false;
         viewDesWGrp.Text = CXResMan.RM.GetString("cmdDesSubWins");
         viewDesWGrp.add (desWinTMan.CmdViewGroup);
         viewCmdGrp.add(viewDesWGrp);

         // Visibility toggles for the toolbars of the property, media device and image device
         // windows.
         CXCommandGroup viewTBVisCmdGrp = new CXCommandGroup("ViewTBVis", true, false);
         viewTBVisCmdGrp.MenuCheckMarginChangeable = true;
         viewTBVisCmdGrp.ShowMenuImgageMargin = false;
         viewTBVisCmdGrp.ForToolbar = false;
         viewTBVisCmdGrp.Text = CXResMan.RM.GetString("cmdTBVisibility"); // Tag
         viewTBVisCmdGrp.add (twnProps.getCmdTBVisible() );
         viewTBVisCmdGrp.add (twnMDevice.getCmdTBVisible() );
         viewTBVisCmdGrp.add (twnImDevice.getCmdTBVisible() );
         viewCmdGrp.add(viewTBVisCmdGrp);

         // subwin distribution
         CXCommandGroup viewDistCmdGrp = new CXCommandGroup("ViewSubWinDist", false, false);
         // Commands that redistribute sub-windows among the multi tile windows, supplied by the
         // tile manager.
         viewDistCmdGrp.ForToolbar = false;
         viewDistCmdGrp.AutomaticSeparators = false;
         viewDistCmdGrp.add( this.winTMan.CmdSubWinDist );
         viewCmdGrp.add(viewDistCmdGrp);

         // Extras ---------------------
         CXCommandGroup extrasCmdGrp = new CXCommandGroup( "Extras", true, false );
         // Extras menu order: main element commands, connector commands, schema commands, then
         // preferences.
         extrasCmdGrp.Text = CXResMan.RM.GetString("cmdM0Extras"); // Tag
         extrasCmdGrp.MenuCheckMarginChangeable = true;

         // The connector singleton supplies its whole group ready-made.
         CXCommandGroup connCmdGrp = AppConnector.Inst.GetCmdGroup();

         //start proc and edit comp
         CXCommandGroup mainElemCmdGroup = new CXCommandGroup("cmdGrpMainElement", false, false);
         // Start-process and edit-component commands for the project's main element.
         mainElemCmdGroup.add( ProjHandler.Inst.GetStartCompProcessCmd() );
         mainElemCmdGroup.add( ProjHandler.Inst.GetEditCompCmd() );

         // Schema commands are filled in by the project handler.
         CXCommandGroup schemaCmdGroup = new CXCommandGroup("ExtrSchemaGrp", false, false);
         ProjHandler.Inst.addSchemaCommands(schemaCmdGroup); 

         // preferences command
         this.m_cmdPrefs = new PreferencesCmd();

         // Adds the four extras groups in their final menu order.
         extrasCmdGrp.add(mainElemCmdGroup);
         extrasCmdGrp.add(connCmdGrp);
         extrasCmdGrp.add(schemaCmdGroup);
         extrasCmdGrp.add(m_cmdPrefs);

         // Window ---------------------
         CXCommandGroup winCmdGrp = new CXCommandGroup("Window", true, false);
         // Window menu: one sub-menu per tile window that has its own command set.
         winCmdGrp.Text = CXResMan.RM.GetString("cmdM0Window"); // Tag

         // windows
         CXCommandGroup winViewGrp = new CXCommandGroup("WinStructGrp", true, false);
         // The same local is reused for each of the four sub-menus; each new group is added to
         // winCmdGrp before it is replaced.
         winViewGrp.MenuCheckMarginChangeable = true;
         winViewGrp.ForToolbar = false;
         winViewGrp.Text = CXResMan.RM.GetString("tWinStructTitle");
         winViewGrp.add( this.twnStruct.GetCmdGroup() );
         winCmdGrp.add( winViewGrp );

         // Property window command sub-menu.
         winViewGrp = new CXCommandGroup("WinPropGrp", true, false);
         winViewGrp.MenuCheckMarginChangeable = true;            
         winViewGrp.ForToolbar = false;
         winViewGrp.Text = CXResMan.RM.GetString("tWinPropTitle");
         winViewGrp.add( this.twnProps.GetCmdGroup() );
         winCmdGrp.add( winViewGrp );

         // Media and image device sub-menus are left flagged for the toolbar, unlike structure and
         // properties.
         winViewGrp = new CXCommandGroup("WinMDevGrp", true, false);
         winViewGrp.MenuCheckMarginChangeable = true;
         winViewGrp.Text = CXResMan.RM.GetString("tWinMDevTitle");
         winViewGrp.add( this.twnMDevice.MainCmdCtlGroup );
         winCmdGrp.add( winViewGrp );

         winViewGrp = new CXCommandGroup("WinIDevGrp", true, false);
         winViewGrp.MenuCheckMarginChangeable = true;
         winViewGrp.Text = CXResMan.RM.GetString("tWinImDevTitle");
         winViewGrp.add( this.twnImDevice.MainCmdCtlGroup );
         winCmdGrp.add( winViewGrp );

         // Help ---------------------
         CXCommandGroup helpCmdGrp = new CXCommandGroup("Help", true, false /*no Icons*/);
         // The help menu is flagged ForToolbar = false, while still passed to the toolbar builder.
         helpCmdGrp.ForToolbar = false;
         helpCmdGrp.Text = CXResMan.RM.GetString("cmdM0Help"); // Tag

         // Project help stays disabled until OnProjChanged_ProjHandler sees a non-null project.
         this.m_showPrjHlpCmd = new ShowProjectHelp();
         // Starts disabled because no project is open yet.
         m_showPrjHlpCmd.setEnabled( false );
         // The help manager's command group is shown as is; the project help command is slotted
         // into its last element.
         CXCommandGroup htmlViewCmdGrp = CXWinApplication.CurrentApplication.HelpManager.CmdHelpGroup;
         // Only if that group is non-empty and its last element is itself a group; otherwise the
         // project help command is not placed in the menu.
         if( htmlViewCmdGrp.Count > 0 )
         {
            CXCommandElement comEle = htmlViewCmdGrp[htmlViewCmdGrp.Count-1];
            CXCommandGroup grpTmp = comEle as CXCommandGroup;
            if( grpTmp != null )
            {
               grpTmp.add( this.m_showPrjHlpCmd );
            }
         }
         // Adds the help manager's group, possibly extended with project help.
         helpCmdGrp.add(htmlViewCmdGrp);
         CXCommandGroup helpManCmdGrp = new CXCommandGroup( "HelpService", false, false );
         // Created with an empty link and not added to a group here; it is kept for
         // ApplicationUpdateCommand.
         OpenSecureWebLink updateCmd = new OpenSecureWebLink( "", CXResMan.RTM.GetString( "wliApplicUpdate" ) );
         updateCmd.ImageName = "imIcoUpdate#it#";
         m_applicUpdateCmd = updateCmd;
         // The online command's link and text both come from resources.
         m_appOnlineCmd = new OpenSecureWebLink( CXResMan.RTM.GetString( "wliApplicUrl" ), CXResMan.RTM.GetString( "wliApplicOnline" ));
         helpManCmdGrp.add( m_appOnlineCmd );

         helpCmdGrp.add(helpManCmdGrp);

         // Registration, system view and about commands close the help menu.
         CXCommandGroup helpLastCmdGrp = new CXCommandGroup("HelpLast", false, false);
         helpLastCmdGrp.add (new ProdRegDlgCmd());
         helpLastCmdGrp.add (new CXSysViewCommand());
         helpLastCmdGrp.add (new CXAppInfoCommand());
         helpCmdGrp.add(helpLastCmdGrp);

         // The same command group objects feed both the menu and the toolbar, so one command
         // appears in both places.
         this.BuildMainMenu(fileCmdGrp, editCmdGrp, viewCmdGrp, extrasCmdGrp, winCmdGrp, helpCmdGrp );
         this.BuildMainToolbar(fileCmdGrp, editCmdGrp, viewCmdGrp, extrasCmdGrp, winCmdGrp, helpCmdGrp );
      }

      /// <summary>
      /// Collects the show command of each tile window whose name is in the list, in the list's
      /// order; for example, if no tile window is named "twBrowser" that entry is skipped and the
      /// rest keep their order.
      /// </summary>
      CXCommandGroup GetTWinViewCommands()
      {
         // Fixed menu order of the tile window show commands, matched against each tile window's
         // Name.
         string[] tileWinArray = { "twStructure", "twDesign", "twProperty", "twImageDevice", "twMDevice", "twBrowser", 
                                   "twOutput", "twHelp", };
         CXCommandGroup grp = new CXCommandGroup("cmdGrpMainTWins", false, false);
         // All tile windows known to the main tile manager.
         ArrayList twLi = winTMan.getAllTileWins();
	      // The outer loop over names sets the menu order, not the manager's list order.
	      for (int i = 0; i < tileWinArray.Length; i++)
	      {
            // Only the first tile window with a matching name is used for each entry.
            foreach (ICXTileWin tileWin in twLi)
            {
               if(tileWin.Name == tileWinArray[i])
               {
                  grp.add(tileWin.WinTileCommand);
                  break;
               }
            }
         }
         // Returns the collected group, possibly empty.
         return grp;
      }

      /// <summary>
      /// Wraps the six top-level groups in one root group and builds the menu strip items from it.
      /// </summary>
      private void BuildMainMenu( CXCommandGroup aFileCmdGrp, CXCommandGroup anEditCmdGrp, CXCommandGroup aViewCmdGrp, 
         CXCommandGroup anExtrasCmdGrp, CXCommandGroup aWinCmdGrp, CXCommandGroup aHlpCmdGrp ) 
      {
         CXCommandGroup mainMenu = new CXCommandGroup("mainMnuCmdGrp", false, false);
         mainMenu.add (aFileCmdGrp);
         mainMenu.add (anEditCmdGrp);
         mainMenu.add (aViewCmdGrp);
         mainMenu.add (anExtrasCmdGrp);
         mainMenu.add (aWinCmdGrp);
         mainMenu.add (aHlpCmdGrp);
         // No parent item group and no toolstrip window type are given for the menu strip.
         this.m_cTSItGrpMainMenu = new CXTSStripItemGroup( this.m_tsMnuSMain, null, mainMenu, CXToolStripWinType.None );
         // No pre-sorted command list is passed for the menu.
         this.m_cTSItGrpMainMenu.BuildToolStrip(null);
      }

      // ***************************************************
      //      Tool Bar
      // ***************************************************
      private void BuildMainToolbar( CXCommandGroup aFileCmdGrp, CXCommandGroup anEditCmdGrp, CXCommandGroup aViewCmdGrp, 
         CXCommandGroup anExtrasCmdGrp, CXCommandGroup aWinCmdGrp, CXCommandGroup aHlpCmdGrp ) 
      {
         // standard toolbar cmd group
         CXCommandGroup mainToolbar = new CXCommandGroup("mainTBCmdGrp", false, false);

         // confirm cmd group
         CXCommandGroup confCmdGrp = new CXCommandGroup("mainTBConfCmdGrp", false, false);
         // Enabled only while the main menu strip is hidden, see ToggleMainMenuVisible.
         this.m_mainMnuHolder = new MainMenuHolderCmd();

         confCmdGrp.add (m_mainMnuHolder);
         // Button for the supplementary toolbar; it is also handed to SetCustomizable.
         SubToolBarCmd supplTBCmd = new SubToolBarCmd("cmdTBMainSupplTB", "imIcoHiddenBtnBlue#it#", false);
         confCmdGrp.add(supplTBCmd);
         mainToolbar.add(confCmdGrp);

         // File, print, edit, extras, view, window and help follow the leading group, in that
         // order.
         mainToolbar.add(aFileCmdGrp);
         
         // Print group
         CXCommandGroup printCmdGrp = new CXCommandGroup("mainTBPrintCmdGrp", false, false);
         // The immediate print command only exists on the toolbar; the preview command is shared
         // with the File menu.
         m_printImmediateCmd = new PrintCmd(twnDesWin, Option.Immediate);
         printCmdGrp.add (m_printImmediateCmd);
         // Preview command shared with the File menu's print group.
         printCmdGrp.add (m_printPreviewCmd);
         mainToolbar.add (printCmdGrp);

         mainToolbar.add(anEditCmdGrp);
         mainToolbar.add(anExtrasCmdGrp);
         mainToolbar.add(aViewCmdGrp);
         mainToolbar.add(aWinCmdGrp);
         mainToolbar.add(aHlpCmdGrp);
         // The toolbar item group is created here but built below, once the sorted command list is
         // ready.
         this.m_cTSItGrpMainToolBar = new CXTSStripItemGroup(this.m_tsTbMain, null, mainToolbar, CXToolStripWinType.Main );

         // Search-replace and preferences are passed as the sorted command list to BuildToolStrip,
         // and then appended again at the end by AddNewTSItem.
         SearchReplace searchReplaceCmd = ProjHandler.Inst.GetSearchReplaceCmd();
         // Initial capacity 1; the list grows to hold its two commands.
         ArrayList sortedCommands = new ArrayList(1);
         sortedCommands.Add(searchReplaceCmd);
         sortedCommands.Add(this.m_cmdPrefs)
            ;
         // Builds the toolbar items from the command tree.
         this.m_cTSItGrpMainToolBar.BuildToolStrip(sortedCommands);

         // tweak placement of toolbar items
         this.m_cTSItGrpMainToolBar.AddNewTSItem( -1, this.m_cmdPrefs, null, false );
         this.m_cTSItGrpMainToolBar.AddNewTSItem( -1, searchReplaceCmd, null, false );
         // The search text input works on the design window and is registered with the
         // search-replace command.
         SearchTextInput searchTextInputCmd = new SearchTextInput( this.twnDesWin );
         // Links the text input to the search-replace command.
         searchReplaceCmd.RegisterSearchTextItem( searchTextInputCmd );
         this.m_cTSItGrpMainToolBar.AddNewTSItem( -1, searchTextInputCmd, null, false );

         // Stays null when separate toolbars are shown; SetCustomizable then receives null for it.
         SubToolBarCmd multiTbCmd = null;
         // A separator and the multi toolbar button are added only when toolbars are not shown
         // separately.
         if( !sm_showSeparatToolBars )
         {
            multiTbCmd = new SubToolBarCmd("cmdTBMainMultiTB", "imIcoHiddenBtnGreen#it#", true);
            // Separator placed directly in the toolstrip's item collection, ahead of the multi
            // toolbar button.
            m_cTSItGrpMainToolBar.TSControl.Items.Add(new ToolStripSeparator());
            this.m_cTSItGrpMainToolBar.AddNewTSItem(-1, multiTbCmd, null, false);
         }

         // init icon style event
         this.m_cTSItGrpMainToolBar.IconStyleChangedEvent += new EventHandler(OnIconStyleChangedEvent_cTSItGrpMainToolBar);

         // Passes this form as toolbar controller, both sub toolbar buttons, the built item group
         // and the design window's toolbars.
         m_tsTbMain.SetCustomizable(this, supplTBCmd, m_cTSItGrpMainToolBar, multiTbCmd, this.twnDesWin.ToolBars );
      }

      #endregion

      #region build of comp window
      //build all tile windows
      private void buildTileWins()
      {
         // split windows
         spnlMain = new CXSplitted();
         // The root splitter is named so its saved state can be matched on restore.
         spnlMain.Name = "spnlMain";
         // Preferred split positions are starting values in pixels; saved split state is restored
         // through persistSpltPnlGroup.
         spnlMain.PreferredSplitPosition = 280;
         spnlN = new CXSplitted();
         spnlN.Name = "spnlN";
         // About seven text lines of the form's font, for example a 13 pixel font height gives 91.
         spnlN.PreferredSplitPosition = 7 * Font.Height; // standard height
         spnlN.SplitAlignment = CXSplitter.Alignment.Horizontal;
         // The bottom-right pane is fixed in spnlN, spnlF, spnlFN and spnlFF.
         spnlN.FixedPanel = CXSplitter.FixedOrientation.BottomRight;   
         spnlF = new CXSplitted();
         spnlF.Name = "spnlF";
         spnlF.PreferredSplitPosition = spnlMain.PreferredSplitPosition;
         spnlF.FixedPanel = CXSplitter.FixedOrientation.BottomRight;   
         // spnlMain holds spnlN and spnlF.
         spnlMain.TopLeftControl = spnlN;
         spnlMain.BottomRightControl = spnlF;

         // spnlNN sits in spnlN's top-left pane and holds two multi tile windows; spnlN's
         // bottom-right pane holds a third.
         spnlNN = new CXSplitted();
         spnlNN.Name = "spnlNN";
         // A quarter of the primary screen height, for example 1080 gives 270; spnlFNN and spnlFFN
         // reuse this value.
         int height = Screen.PrimaryScreen.Bounds.Height / 4;
         spnlNN.PreferredSplitPosition = height;
         spnlNN.SplitAlignment = CXSplitter.Alignment.Horizontal;
         // Each leaf of the tree is a multi tile window; nine are created in all.
         spnlNN.TopLeftControl = createNewMTWin("L_NNN");
         spnlNN.BottomRightControl = createNewMTWin("L_NNF");
         spnlN.TopLeftControl = spnlNN;
         spnlN.BottomRightControl = createNewMTWin("L_NF");

         // spnlF's top-left pane: spnlFN holds spnlFNN (two multi tile windows) and one more multi
         // tile window.
         spnlFN = new CXSplitted();
         spnlFN.Name = "spnlFN";
         spnlFN.PreferredSplitPosition = spnlN.PreferredSplitPosition;
         spnlFN.SplitAlignment = CXSplitter.Alignment.Horizontal;   
         spnlFN.FixedPanel = CXSplitter.FixedOrientation.BottomRight;   
         spnlF.TopLeftControl = spnlFN;      
         spnlFNN = new CXSplitted();
         spnlFNN.Name = "spnlFNN";
         spnlFNN.PreferredSplitPosition = spnlNN.PreferredSplitPosition;
         spnlFNN.SplitAlignment = CXSplitter.Alignment.Horizontal;   
         spnlFNN.TopLeftControl = createNewMTWin("L_FNNN");
         spnlFNN.BottomRightControl = createNewMTWin("L_FNNF");
         spnlFN.TopLeftControl = spnlFNN;
         spnlFN.BottomRightControl = createNewMTWin("L_FNF");

         // spnlF's bottom-right pane: spnlFF holds spnlFFN (two multi tile windows) and one more
         // multi tile window.
         spnlFF = new CXSplitted();
         spnlFF.Name = "spnlFF";
         spnlFF.PreferredSplitPosition = spnlN.PreferredSplitPosition;
         spnlFF.SplitAlignment = CXSplitter.Alignment.Horizontal;   
         spnlFF.FixedPanel = CXSplitter.FixedOrientation.BottomRight;   
         spnlF.BottomRightControl = spnlFF;
         spnlFFN = new CXSplitted();
         spnlFFN.Name = "spnlFFN";
         spnlFFN.PreferredSplitPosition = spnlNN.PreferredSplitPosition;
         spnlFFN.SplitAlignment = CXSplitter.Alignment.Horizontal;   
         spnlFFN.TopLeftControl = createNewMTWin("L_FFNN");
         spnlFFN.BottomRightControl = createNewMTWin("L_FFNF");
         spnlFF.TopLeftControl = spnlFFN;      
         spnlFF.BottomRightControl = createNewMTWin("L_FFF");

         // alle split panels gemeinsam laden/sichern
         persistSpltPnlGroup.addComp(spnlMain);
         // All eight splitters are saved and restored as one group.
         persistSpltPnlGroup.addComp(spnlN);
         persistSpltPnlGroup.addComp(spnlF);
         persistSpltPnlGroup.addComp(spnlNN);
         persistSpltPnlGroup.addComp(spnlFN);
         persistSpltPnlGroup.addComp(spnlFF);
         persistSpltPnlGroup.addComp(spnlFNN);
         persistSpltPnlGroup.addComp(spnlFFN);

         // Tile windows are created only after the splitter tree and its multi tile windows exist.
         buildSubWindows();
      }

      /// <summary>
      /// Creates a multi tile window on the main tile manager; entering it or switching its current
      /// tile window runs the same selection handler.
      /// </summary>
      private CXMultiTileWin createNewMTWin(string aName)
      {
         // Every multi tile window belongs to winTMan and uses the tile window tab style.
         CXMultiTileWin mtWin = new CXMultiTileWin(aName, winTMan, TabControlType.TileWin);
         // Both events go to OnTWinSelection_MTWin, so the status bar, print commands and accept
         // button follow the focused tile window.
         mtWin.Enter += new EventHandler(OnTWinSelection_MTWin);
         mtWin.CurrTWinChangedEvent += new CXCurrTWinChangedEventHandler(OnTWinSelection_MTWin);
         return mtWin;
      }

      /// <summary>
      /// Creates the eight tile windows, registers each for persistence and attaches all of them to
      /// the tile manager in one call.
      /// </summary>
      private void buildSubWindows()
      {
         // Collects the tile windows for the single attach call at the end.
         ArrayList twList = new ArrayList();

         // Struktur-, Properties-, Help-, Output-Window
         twnStruct = new Structure();
         addTileWin(twnStruct, twList);

         twnProps  = new Property();
         addTileWin(twnProps, twList);

         twnHelp   = new Help();
         addTileWin(twnHelp, twList);

         // The output window is a shared singleton instance, not created here.
         twnOutput = Output.Inst;
         addTileWin(twnOutput, twList);

         // Design window
         twnDesWin  = new Design();
         addTileWin(twnDesWin, twList);

         // Media Device
         twnMDevice = new MediaDevice();
         addTileWin(twnMDevice, twList);

         // Image Device
         twnImDevice = new ImageDevice();
         addTileWin(twnImDevice, twList);

         // Browser
         twnBrowser = new Browser();
         addTileWin(twnBrowser, twList);

         // All tile windows are attached at once after they have all been created.
         winTMan.attachTileWins(twList);
      }

      /// <summary>
      /// Registers a tile window for persistence and adds it to the attach list.
      /// </summary>
      private void addTileWin( CXGenTileWin aTWin, ArrayList aList )
      {
         this.persistTWinGroup.addComp(aTWin);
         aList.Add(aTWin);
      }

      /// <summary>
      /// Returns a new list of the eight splitters in tree order, from spnlMain to spnlFFN.
      /// </summary>
      public ArrayList getSplittedWins()
      {
         ArrayList cliList = new ArrayList();
         cliList.AddRange( new CXSplitted[] {
            this.spnlMain,
            this.spnlN,
            this.spnlF,
            this.spnlNN,
            this.spnlFN,
            this.spnlFF,
            this.spnlFNN,
            this.spnlFFN} );
         return cliList;
      }
      #endregion

      #region ICToolBarController Members

      /// <summary>
      /// Reports on which side of the toolstrip container a strip sits; Top is returned when its
      /// parent is not a ToolStripPanel or is not one of the four container panels.
      /// </summary>
      public CToolBar.Alignment GetToolStripAlignment(ToolStrip aToolStrip)
      {
         CToolBar.Alignment alignment = CToolBar.Alignment.Top;
         // Floating or unparented strips have no ToolStripPanel parent.
         ToolStripPanel panel = aToolStrip.Parent as ToolStripPanel;
         if(panel != null)
         {
            if (this.m_tsCntMain.TopToolStripPanel == panel)
               alignment = CToolBar.Alignment.Top;
            else if (this.m_tsCntMain.LeftToolStripPanel == panel)
               alignment = CToolBar.Alignment.Left;
            else if (this.m_tsCntMain.RightToolStripPanel == panel)
               alignment = CToolBar.Alignment.Right;
            else if (this.m_tsCntMain.BottomToolStripPanel == panel)
               alignment = CToolBar.Alignment.Bottom;
         }
         return alignment;
      }
  
      /// <summary>
      /// Moves a strip out of its current panel and joins it to the container panel for the given
      /// side; restoreState uses it to reapply the saved toolbar side.
      /// </summary>
      public void AssignToolStripToPanel(CToolBar.Alignment anAlignment, ToolStrip aToolStrip)
      {
         // The strip's current parent is taken to be a ToolStripPanel.
         ToolStripPanel panel = aToolStrip.Parent as ToolStripPanel;
         panel.Controls.Remove(aToolStrip);
         // The strip is joined to one of the four container panels according to the requested
         // side.
         switch (anAlignment)
         {
            case CToolBar.Alignment.Top:
               this.m_tsCntMain.TopToolStripPanel.Join(aToolStrip);
               break;
            case CToolBar.Alignment.Left:
               this.m_tsCntMain.LeftToolStripPanel.Join(aToolStrip);
               break;
            case CToolBar.Alignment.Right:
               this.m_tsCntMain.RightToolStripPanel.Join(aToolStrip);
               break;
            case CToolBar.Alignment.Bottom:
               this.m_tsCntMain.BottomToolStripPanel.Join(aToolStrip);
               break;
         }
      }

      /// <summary>Status bar visibility</summary>
      public bool StatusBarVisible
      {
         // Reads and writes the status strip's visibility directly.
         get
         {
            return this.m_tsStSMain.Visible;
         }
         set
         {
            this.m_tsStSMain.Visible = value;
         }
      }

      #endregion

      #region save and restore the data and Preferences of this form with "State"
      //  save all data from inquiry and put it into al, using appPref.
      protected override void saveState(ArrayList al, ICXPropStorage appPref)
      {
         // Form preferences are stored under a copy of the caller's path list, and toolbar keys
         // under that copy extended by "TSPref".
         base.saveState(al, appPref);

         // Copying keeps the "TSPref" entry added below out of the caller's list.
         ArrayList alTmp = new ArrayList(al);
         appPref.setPropertyValue(alTmp, "UseExtBrowser", this.UseExternalBrowser );
         appPref.setPropertyValue(alTmp, "ExtBrowserPath", this.ExternalBrowserPath );

         // Menu and status bar visibility, toolbar side and toolbar item positions are stored
         // under the "TSPref" sub-path.
         alTmp.Add("TSPref");
         appPref.setPropertyValue(alTmp, "TSMainMnuVis", m_tsMnuSMain.Visible);
         appPref.setPropertyValue(alTmp, "TSMainStBarVis", m_tsStSMain.Visible);
         // The side is stored as the enum name, for example "Left".
         CToolBar.Alignment tsMainTBAlignment = GetToolStripAlignment( this.m_tsTbMain );
         appPref.setPropertyValue(alTmp, "TSMainTBAlign", tsMainTBAlignment.ToString());

         // save toolbar item positions
         m_tsTbMain.saveState(alTmp, appPref);
      }

      //  restore all data into al, using appPref.
      protected override void restoreState(ArrayList al, ICXPropStorage appPref)
      {
         // Mirrors saveState with the same keys; missing values fall back to defaults: internal
         // browser, hidden menu and status bar, toolbar on top.
         base.restoreState(al, appPref);

         // Same copy-and-extend scheme as saveState, so the keys match.
         ArrayList alTmp = new ArrayList(al);
         this.UseExternalBrowser = appPref.getPropertyValue(alTmp, "UseExtBrowser", false); 
         this.ExternalBrowserPath = appPref.getPropertyValue(alTmp, "ExtBrowserPath", "" );

         alTmp.Add("TSPref");
         // Goes through ToggleMainMenuVisible so the menu holder command's enabling matches the
         // restored visibility.
         bool mainMenuVisible = appPref.getPropertyValue(alTmp, "TSMainMnuVis", false);
         this.ToggleMainMenuVisible( mainMenuVisible);
         this.m_tsStSMain.Visible = appPref.getPropertyValue(alTmp, "TSMainStBarVis", false);
         // The toolbar is synced after the status strip's visibility is restored.
         m_tsTbMain.SyncStatusBarVisible();
         string tsMainTBAlignStr = appPref.getPropertyValue(alTmp, "TSMainTBAlign", 
            CToolBar.Alignment.Top.ToString());
         // An unknown stored name falls back to Top.
         CToolBar.Alignment align = CXStringUtil.StringToEnum<CToolBar.Alignment>(tsMainTBAlignStr, CToolBar.Alignment.Top);
         // Moves the main toolbar to the restored side before its item positions are restored.
         AssignToolStripToPanel(align, m_tsTbMain);

         // restore toolbar item positions
         m_tsTbMain.restoreState(alTmp, appPref);
      }
#endregion

#region properties   
      /// <summary>
      /// Shared flag set by the bool constructor.
      /// </summary>
      internal static bool ShowSeparatToolBars
      {
         get 
         {
            return sm_showSeparatToolBars;
         }
      }

      internal CXWinTileManager WinTileManager 
      {
         get 
         {
            return this.winTMan;
         }
      }

      internal Design TWDesign 
      {
         get 
         {
            return this.twnDesWin;
         }
      }

      internal Structure TWStructure
      {
         get 
         {
            return this.twnStruct;
         }
      }

      internal MediaDevice TWMediaDevice
      {
         get 
         {
            return this.twnMDevice;
         }
      }

      internal ImageDevice TWImageDevice
      {
         get 
         {
            return this.twnImDevice;
         }
      }

      internal Browser TWBrowser 
      {
         get 
         {
            return this.twnBrowser;
         }
      }
      
      /// <summary>
      /// True whenever the help display manager is anything other than the design window.
      /// </summary>
      internal bool UseExternalBrowser 
      {
         get 
         {
            // Compares the current help display manager against the design window.
            return !( CXWinApplication.CurrentApplication.HelpManager.DisplayManager == this.twnDesWin );
         }
         set
         {
            // Acts only on a real change: turning it on installs an external browser call, turning
            // it off reinstalls the design window.
            if( UseExternalBrowser != value )
            {
               if( value )
                  CXWinApplication.CurrentApplication.HelpManager.DisplayManager = new CXExternalStnBrowserCall();
               else
                  CXWinApplication.CurrentApplication.HelpManager.DisplayManager = this.twnDesWin;

               // Continuous help display is on only while the internal design window shows help.
               CXWinApplication.CurrentApplication.HelpManager.ContinuousHelpDisplayEnabled = !value;
            }
         }
      }

      /// <summary>
      /// Forwards to the shared environment setting, so the value is global to the application.
      /// </summary>
      internal string ExternalBrowserPath
      {
         get 
         {
            return CXEnvironment.ExternalBrowserPath;
         }
         set 
         {
            CXEnvironment.ExternalBrowserPath = value;
         }
      }

      /// <summary>
      /// Update command created with an empty link in BuildMainMenuAndToolBar and not placed in a
      /// menu there.
      /// </summary>
      internal CXGenericCommand ApplicationUpdateCommand
      {
         get 
         {
            return this.m_applicUpdateCmd;
         }
      }

      internal CXGenericCommand ApplicationOnlineCommand
      {
         get
         {
            return this.m_appOnlineCmd;
         }
      }

      internal CXTSStripItemGroup CTSItemGrpMainMenu
      {
         get 
         {
            return this.m_cTSItGrpMainMenu;
         }
      }

      internal CXTSStripItemGroup CTSItemGrpMainToolBar
      {
         get 
         {
            return this.m_cTSItGrpMainToolBar;
         }
      }

      internal CXCommandGroup FileHideMainMnuGrp
      {
         get 
         {
            return this.m_fileHideMainMnuGrp;
         }
      }
#endregion

      //enable disable print cmd
      internal void SetPrintEnabled(bool aVal)
      {
         // The null check covers the time before the menu is built; once built, the preview, setup
         // and immediate commands are switched together.
         if (m_printPreviewCmd != null)
         {
            m_printPreviewCmd.setEnabled(aVal);
            m_printSetUpCmd.setEnabled(aVal);
            m_printImmediateCmd.setEnabled(aVal);
         }
      }

      /// <summary>
      /// Returns the first highlighted multi tile window of the main tile manager, or null when
      /// none is highlighted.
      /// </summary>
      internal CXMultiTileWin GetCurrentMTWin()
      {
         CXMultiTileWin currMTW = null;
         // Loop stops at the first highlighted multi tile window.
         foreach(CXMultiTileWin mtw in this.winTMan.SplitWindows )
         {
            if (mtw.HighLighted)
            {
               currMTW = mtw;
               break;
            }
         }
         return currMTW;
      }

      /// <summary>
      /// After a translation change the project's alias name cache is cleared, then the property,
      /// help and design windows redraw with the new texts.
      /// </summary>
      internal void InvalidateOnTranslationChanges()
      {
         Project currProj = ProjHandler.Inst.CurrentProject;
         if (currProj != null)
            currProj.ClearPathAliasNameCache();
         
         this.twnProps.Invalidate(true);
         this.twnHelp.RefreshHelpTopicDisplay();
         this.twnDesWin.InvalidateOnTranslationChanges();
      }

      /// <summary>
      /// Shows the given tile window's status info, or clears it when the window is null; does
      /// nothing before the status strip exists.
      /// </summary>
      internal void SetTWinStatusInfo(ICXTileWin aTWin)
      {
         if (m_tsStSMain != null) 
         {
            if (aTWin != null) 
               m_tsStSMain.SetStatusInfo( aTWin.StatusInfo );
            else
               m_tsStSMain.SetStatusInfo( null );
         }
      }

      /// <summary>
      /// Shows or hides the main menu strip; the toolbar's holder command is enabled exactly when
      /// the menu is hidden.
      /// </summary>
      internal void ToggleMainMenuVisible(bool aVisibleState)
      {
         m_tsMnuSMain.Visible = aVisibleState;
         // Enabled only while the menu strip is hidden.
         m_mainMnuHolder.setEnabled( !aVisibleState );
      }

      #region GUI style adjustments
      // Sync Size and Pos of Splitter Win
      private void AdjustControls()
      {
         // changes to form size
         if(WindowState != FormWindowState.Minimized && spnlMain != null && m_tsCntMain != null)
         {
            // leave space at all borders
            spnlMain.Location = new Point(STN_MAIN_SPACING, STN_MAIN_SPACING);
            // Fits spnlMain inside the content panel with the spacing on all four sides; the local
            // named width holds the inset height and the local named height the inset width, so
            // Size receives the inset width first, for example a 800 x 600 client area with
            // spacing 4 gives 792 x 592.
            int width = m_tsCntMain.ContentPanel.ClientRectangle.Height - STN_MAIN_SPACING * 2;
            int height = this.m_tsCntMain.ContentPanel.ClientRectangle.Width - STN_MAIN_SPACING * 2;
            // Applies the inset size computed above; skipped while minimized or before the
            // controls exist.
            spnlMain.Size = new Size(height, width);
         }

         // adjust this form's margins
         CXSystemDesign.ResetWorkingArea(this);
      }

      // Sync formats of Gui components data format at the project's schema files to the gui look & feel values.
      //  the app might have switched between classical and modern looks, thus the datat format has to be cleaned up.
      private void ResetCompFormats()
      {
         // No-op when no project is open; otherwise every schema file's data schema resets its
         // component formats.
         Project currProj = ProjHandler.Inst.CurrentProject;
         if (currProj != null)
         {
            SchemaFile[] schemaFiles = currProj.SchemaFiles;
            foreach (SchemaFile schemaFile in schemaFiles)
            {
               // Schema files without a data schema are skipped.
               if (schemaFile.DataSchema != null)
               {
                  schemaFile.DataSchema.ResetCompFormats();
               }
            }
         }
      }
#endregion

#region event handling
      /// <summary>
      /// Recording of last visible tile windows is off only during base.OnLoad, then turned on;
      /// afterwards the start page refreshes its news table, the start project opens and the status
      /// strip syncs.
      /// </summary>
      protected override void OnLoad(EventArgs e)
      {
         // Turned back on right after base.OnLoad.
         winTMan.RecordLastVisWins = false;
         base.OnLoad (e);  
         winTMan.RecordLastVisWins = true;

         // Uses this form for the start page's news refresh.
         twnDesWin.StartPageCtl.StartNewsTableRefresh(this);

         // This does not work as constructor parameter. Perform after the base.Onload() ??
         if (startProjectPath != null && startProjectPath.Length > 0)
            ProjHandler.Inst.OpenProject(startProjectPath, false);

         // Runs after any start project has been opened.
         m_tsStSMain.SyncQTableSelect();
      }

      /// <summary>
      /// The form closes only when the project handler closes its project and the start page
      /// agrees; the start page is asked only after a successful project close.
      /// </summary>
      protected override void OnClosing(System.ComponentModel.CancelEventArgs cea)
      {
         // Short-circuit: CanClose is not called when ProjHandler.Inst.Close returns false.
         bool okToClose = ProjHandler.Inst.Close() && twnDesWin.StartPageCtl.CanClose();
         if (okToClose)
         {
            base.OnClosing (cea);
         }
         else
         {
            // Cancelling here also skips base.OnClosing.
            cea.Cancel = true;
         }
      }

      /// <summary>
      /// The start page control is released after the base close handling.
      /// </summary>
      protected override void OnClosed(EventArgs e)
      {
         base.OnClosed (e);
         // Releases the start page control after the form has closed.
         twnDesWin.StartPageCtl.L_Dispose(); // Tag: Is here the better place?
      }

      /// <summary>
      /// The form's working area is recomputed each time the window moves.
      /// </summary>
      protected override void OnLocationChanged(EventArgs e)
      {
         base.OnLocationChanged (e);
         // :KLUDGE: the main window overlaps some windows
         CXSystemDesign.ResetWorkingArea( this );
      }

      /// <summary>
      /// Pressing the Menu (Alt) key turns mnemonic mode on once; repeated key-down events while it
      /// is on change nothing.
      /// </summary>
      protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
      {
         base.OnKeyDown(e);
         // Only turns mnemonic mode on when it is not already active.
         if( (e.KeyCode == System.Windows.Forms.Keys.Menu) && (!CXSystemDesign.MnemonicMode) ) 
            CXSystemDesign.SetMnemonicMode(this, true); 
      }

      /// <summary>
      /// Releasing Alt ends mnemonic mode; releasing F4 flips fast table selection.
      /// </summary>
      protected override void OnKeyUp(System.Windows.Forms.KeyEventArgs e)
      {
         base.OnKeyUp (e);
         // Alt release while mnemonic mode is off falls through to the F4 test and does nothing.
         if( (e.KeyCode == System.Windows.Forms.Keys.Menu) && (CXSystemDesign.MnemonicMode) )
         {
            CXSystemDesign.SetMnemonicMode(this, false);
         }
            // toggle fast table selection mode (F4)
         else if( e.KeyCode == System.Windows.Forms.Keys.F4)  
         {
            // Each F4 release flips the global fast selection flag.
            CXSystemDesign.TblModeFastSelection = !CXSystemDesign.TblModeFastSelection;
         }

      }

      // Handle Resizing of tsCntMain
      private void OnResize_tsCntMain(object sender, System.EventArgs e)
      {
         // Refits spnlMain whenever the content panel changes size.
         AdjustControls();
      }

      /// <summary>
      /// Before the splitter layout is restored, every splitter is made visible again.
      /// </summary>
      private void OnPersSpltPnlGrp_BeforeRestore(object sender, CXCompSaveEventArgs ea )
      {
         // show all splotter pannels
         foreach (CXSplitted spnl in persistSpltPnlGroup)
            spnl.Visible = true;
      }

      /// <summary>
      /// Before tile windows are restored, every splitter is hidden and all tile windows are
      /// emptied.
      /// </summary>
      private void OnPersTWinGrp_BeforeRestore(object sender, CXCompSaveEventArgs ea )
      {
         // hide all splitter pannels
         foreach (CXSplitted spnl in persistSpltPnlGroup)
            spnl.Visible = false;

         // free all content from TileWindows
          this.winTMan.hideAllWins();
      }

      /// <summary>
      /// Moves the display name subscription from the old project to the new one and rebuilds the
      /// title, for example "MyProj - AppName", or just the application name when no project is
      /// open.
      /// </summary>
      private void OnProjChanged_ProjHandler(object sender, ProjectChangedEventArgs ea)
      {
         System.Text.StringBuilder updatingProjList = new System.Text.StringBuilder();
         // Unsubscribes from the old project so it no longer updates the title.
         if(ea.OldProj != null)
            ea.OldProj.ComponentDisplayNameChangedEvent -= new ComponentDisplayElementChangedEventHandler(OnProjDisplayNameChanged_app);

         // A new project gets the subscription and puts its display name first in the title.
         if (ea.NewProj != null)
         {
            ea.NewProj.ComponentDisplayNameChangedEvent += new ComponentDisplayElementChangedEventHandler(OnProjDisplayNameChanged_app);
            updatingProjList.Append(ea.NewProj.DisplayName);

            updatingProjList.Append(" - ");
         }

         // The application name always ends the title.
         updatingProjList.Append(CXWinApplication.CurrentApplication.Name);
         Text = updatingProjList.ToString();
         // Project help is enabled only while a project is open.
         m_showPrjHlpCmd.setEnabled(ea.NewProj != null);
      }

      /// <summary>
      /// Rebuilds the title as "&lt;display name&gt; - &lt;application name&gt;" when a project's
      /// display name changes; a sender that is not a Project is ignored.
      /// </summary>
      private void OnProjDisplayNameChanged_app(object sender, ComponentDisplayElementChangedEventArgs ea)
      {
         Project aPrj = sender as Project;
         if(aPrj != null)
         {
            System.Text.StringBuilder colon = new System.Text.StringBuilder();
            colon.Append(aPrj.DisplayName);
            colon.Append(" - ");

            colon.Append(CXWinApplication.CurrentApplication.Name);

            Text = colon.ToString();
         }
      }

      #region events called by tile windows
      // Adjust status bar after a new multi tile window has been selected.
      private void OnTWinSelection_MTWin(object sender, EventArgs e)
      {
         // Called on Enter and on current tile window change of a multi tile window.
         CXMultiTileWin mtw = sender as CXMultiTileWin;
         // Windows that can select components publish their selection globally; if that returns
         // false only edit command enabling is refreshed, and any other window disables
         // component-related commands.
         I_CanSelectComps canSelectComps = mtw.CurrentTileWin as I_CanSelectComps;
         if (canSelectComps != null)
         {
            if( !canSelectComps.SetGlobalSelectedComponents() )
            {
               ProjHandler.Inst.AdjustEditCmdEnabling();
            }
         }
         else
         {
            ProjHandler.Inst.DisableComponentRelatedCmds();
         }
         // The Accept Button has to be set for every tile win.
         if(mtw.CurrentTileWin != null && mtw.CurrentTileWin.AcceptButton != null) 
         {
            // The form's accept button follows the current tile window and is cleared when it has
            // none.
            this.AcceptButton = (IButtonControl)mtw.CurrentTileWin.AcceptButton;
         }
         else
         {
            this.AcceptButton = null;
         }

         // check printability
         if (m_printPreviewCmd != null)
         {
            // Printing is enabled only when the current tile window is the design window and its
            // active page is printable.
            Design designWin = mtw.CurrentTileWin as Design;
            bool printable = false;
            if(designWin != null)
            {
               I_PrintablePage printDesPage = designWin.ActiveDesPage as I_PrintablePage;
               printable = printDesPage != null;
            }
            this.SetPrintEnabled( printable );
         }

         // Update status bar
         this.SetTWinStatusInfo(mtw.CurrentTileWin);         
      }
#endregion
      
      // Only this form (not the content panel) implements these colours
      private void OnColorsChangedEvent_Theme(object sender, EventArgs e)
      {
         // Reapplies theme colours, resets component formats and redraws the form and all its
         // children.
         InitThemeDepColors();
         ResetCompFormats();  // This has only an effect on initial application startup??
         Invalidate(true);
      }

      /// <summary>
      /// Recomputes toolbar item padding after the toolbar's icon style changes.
      /// </summary>
      private void OnIconStyleChangedEvent_cTSItGrpMainToolBar(object sender, EventArgs e)
      {
         this.m_tsTbMain.SetItemPadding();
      }
#endregion

      #region ICXWinTileControl Members
      /// <summary>
      /// Explicit interface members forward to the form's own Name, SuspendLayout and ResumeLayout.
      /// </summary>
      string ICXWinTileControl.Name
      {
         get { return Name; }
         set { Name = value; }
      }

      /// <summary>
      /// Forwards to the form's SuspendLayout.
      /// </summary>
      void ICXWinTileControl.SuspendLayout()
      {
         SuspendLayout();
      }

      /// <summary>
      /// Forwards to the form's ResumeLayout.
      /// </summary>
      void ICXWinTileControl.ResumeLayout()
      {
         ResumeLayout();
      }
      #endregion
   }
}
