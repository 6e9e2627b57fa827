/*
 * Tool window that lists the properties of the project's main selected component in a two-column
 * table, with a label naming that component above it and a toolbar offering sort order and an
 * editable-only filter. L_Init builds the controls and the commands and subscribes to selection,
 * project and schema events of ProjHandler.Inst. Selection changes all go through
 * setCurrentComponent, which moves the per-component event subscriptions and feeds the selection
 * to MemberSpecTableModel. Sort and filter changes go through properties that remember the
 * selected property's name before changing the model and select it again afterwards. Sort order,
 * filter and toolbar visibility are persisted by saveState and restored by replaying the matching
 * commands.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Help;
using Valrozo.CYREZA.Ctls.TWin;
using Valrozo.CYREZA.Ctls.Label;
using Valrozo.CYREZA.Ctls.ToolStrip;
using Valrozo.CYREZA.Ctls.Table.Model;
using Valrozo.CYREZA.Ctls.Table.UI;
using Valrozo.CYREZA.Cmd;

using Valrozo.Main;
using Valrozo.Model;
using Valrozo.Ctls.Property;

using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.PropStore;


using Valrozo.TypeLib;
using Valrozo.TypeLib.XML;
using SortOrder = Valrozo.TypeLib.SortOrder;
// =============================================================================
namespace Valrozo.Ctls.TWin
{
   [CXHelp("htTWinProp")]
   public  class Property : CXGenTileWin, I_HideableToolBar
   {
      /// <summary>
      /// Returned by preferredMultiTileWinName; nothing in this class assigns it again.
      /// </summary>
      private static string     PREFERRED_MULTITILEWIN_NAME        = "L_NNF";
      private const  int        STN_DISPLBLEXTEND                  = 4;
      /// <summary>
      /// Returned by preferredVisibleState.
      /// </summary>
      private static
      bool                      PREFERRED_VISIBLE_STATE            = true;

      /// <summary>
      /// The field name matters: OnClick_tsTbMain passes the literal "m_tsTbMain" to setFieldHelp,
      /// so renaming this field breaks that help lookup.
      /// </summary>
      [CXHelp("hfTWinPropTb")]
      private ToolStrip                m_tsTbMain;
      /// <summary>
      /// Builds m_tsTbMain's items from m_CmdGroup and holds the toolbar's visible state, which
      /// adjustCtls, ToolBarVisible and state persistence all read.
      /// </summary>
      private CXTSStripItemGroup       m_ltsMainToolbar;
      private CXLabelWithHint          m_LblDisplayedComponent;
      private CXTable                  m_tblCompProperties;
      /// <summary>
      /// Holds the sort order and the editable-only flag; the SortOrder and ShowOnlyEditableProps
      /// properties only forward to it.
      /// </summary>
      private MemberSpecTableModel     m_tblModelMemberSpecs;
      /// <summary>
      /// Component whose property and display-name events are subscribed; setCurrentComponent
      /// unsubscribes it before replacing it.
      /// </summary>
      private Component                m_currComponent;
      /// <summary>
      /// Name of the last selected property, used to reselect the same property after the rows
      /// change; null until a named row has been selected.
      /// </summary>
      private String                   m_lastSelectedPropName;
      private CmdToggleTBVisible       m_cmdTBVisible;
      private CmdSortOrderCategory     m_cmdSortOrderCategory;
      private CmdSortOrderName         m_cmdSortOrderName;
      private CmdOnlyEditable          m_cmdOnlyEditable;
      private CXCommandGroup           m_CmdGroup;
      
      private System.ComponentModel.IContainer components = null;
      public Property()
      {
         InitializeComponent();
         L_Init();
      }
      protected override void Dispose( bool disposing )
      {
         if( disposing )
         {
            if( components != null )
            {
               components.Dispose();
            }
         }
         base.Dispose ( disposing );
      }
      #region Component-Designer-Code
      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         this.components = new System.ComponentModel.Container();
      }
      #endregion Component-Designer-Code
      #region Init-L_Methods
      // -----------------------------------------------------------------------
      private void L_Init()
      {
         // The model is created before the table so that it can be bound at the TableModel
         // assignment below.
         m_tblModelMemberSpecs   = new MemberSpecTableModel ();
         m_currComponent         = null;
         
         m_tsTbMain              = new ToolStrip();
         m_LblDisplayedComponent = new CXLabelWithHint();
         m_tblCompProperties     = new CXTable();

         // Layout stays suspended until the end of the method, so the placement and sizing done in
         // between do not trigger repeated layout passes.
         this.SuspendLayout();
         #region CtlInit

         m_tsTbMain.Dock        = DockStyle.Top;
         m_tsTbMain.GripStyle   = ToolStripGripStyle.Hidden;
         m_tsTbMain.ImageScalingSize = CXUITheme.ToolStrips.GetToolbarIconSize(CXToolStripWinType.SubWin);
         m_tsTbMain.Renderer    = CXUITheme.ToolStrips.GetToolStripRenderer(CXToolStripWinType.SubWin);
         m_tsTbMain.Click      += new EventHandler                   (this.OnClick_tsTbMain);
         m_tsTbMain.MouseDown  += new MouseEventHandler              (this.OnMouseDown_ctl);

         m_LblDisplayedComponent.HorAlignment  = StringAlignment.Center;
         m_LblDisplayedComponent.VerAlignment  = StringAlignment.Near;
         // Only an initial position; adjustCtls later places the label by the toolbar's visibility
         // and the label's computed height.
         m_LblDisplayedComponent.Location      = new Point(1, m_tsTbMain.Height + 1);
         m_LblDisplayedComponent.MouseDown    += new MouseEventHandler    (this.OnMouseDown_ctl);
         m_LblDisplayedComponent.Paint        += new PaintEventHandler    (this.OnPaint_LblDisplComp);

         // Column 0 shows the property name and column 1 its value; SaveSelectedPropName reads the
         // name from column 0.
         CXSimpleTableColsModel cols = new CXSimpleTableColsModel();
         CXTableColumn colP = new CXTableColumn(0);
         colP.MinWidth    = 50;
         colP.HeaderValue = CXResMan.RM.GetString("ctlPropPTxt");// Property
         CXTableColumn colV = new CXTableColumn(1);
         colV.HeaderValue = CXResMan.RM.GetString("ctlPropPVal");// Value
         colV.MinWidth    = 50;
         cols.addColumn (colP);
         cols.addColumn (colV);

         m_tblCompProperties.BasicDataView.ColSelectionModel = new CXPermittedListSelectionModel (1);
         m_tblCompProperties.TableModel  = m_tblModelMemberSpecs;
         m_tblCompProperties.ColumnsModel= cols;
         m_tblCompProperties.BasicDataView.CellViewController
                                         = new MemberSpecViewController ();
         m_tblCompProperties.GridLineWidth  = 0;
         m_tblCompProperties.BasicDataView.EnsureBottomMarginGridLine = false;
         m_tblCompProperties.BasicDataView.ShowSelectionIfNotFocused  = false;
         m_tblCompProperties.BasicDataView.InitAsQuickEditTable();
         m_tblCompProperties.ShowColumnHeader = false;
         m_tblCompProperties.BasicDataView.ShowColHeaderGridLine = false;

         m_tblCompProperties.EditingObserver = ProjHandler.Inst;

         // Row selection changes set the help topic only for keyboard moves; mouse clicks reach
         // SetHelpTopic through CellMouseDownEvent instead.
         m_tblCompProperties.BasicDataView.RowSelectionModel.ListSelectionChangedEvent +=
         new CXListSelectionChangedEventHandler (this.OnSelCha_tblCompProp);
         m_tblCompProperties.BasicDataView.CellMouseDownEvent += new CXCellMouseDownEventHandler(OnCellMouseDown_tblCompProp);



         this.Name              = "twProperty"           ;
         this.Text              = CXResMan.RM.GetString("tWinPropTitle");
         ImageName              = "imIcoTwinProperty#it#";
         
         Controls.AddRange (new Control [] {m_LblDisplayedComponent, m_tblCompProperties, m_tsTbMain});
         #endregion CtlInit
         // Runs after the columns model is assigned, so column 0 receives the window colors here.
         this.SetUIColors();
         // Creates the commands and builds the toolbar, so m_ltsMainToolbar exists before
         // adjustCtls reads its VisibleState.
         this.InitCommands();
         // Stays null until getCmdTBVisible creates the command; restoreState calls it whenever
         // the stored toolbar visibility differs from the current one.
         m_cmdTBVisible = null;
         
         // The label height set here is what adjustCtls uses, through the label's Bottom, to place
         // the table.
         CalcPrefCtlSizes();
         adjustCtls();
         this.ResumeLayout(false);

         // Adding, removing or replacing selected components all rebuild the display from the
         // current selection through setCurrentComponent.
         ProjHandler.Inst.SelectedComponents.ComponentAddedEvent
                                  += new ComponentAddedEventHandler(this.OnCompCollCha_selComps);
         ProjHandler.Inst.SelectedComponents.ComponentRemovedEvent
                                  += new ComponentRemovedEventHandler(this.OnCompCollCha_selComps);
         ProjHandler.Inst.SelectedComponents.CompCollReplacedEvent
                                  += new CompCollReplacedEventHandler(this.OnCompCollRepl_selComps);
         ProjHandler.Inst.ProjectChangedEvent
                                  += new ProjectChangedEventHandler(this.OnProjectChanged_prjHndl);
         ProjHandler.Inst.SchemaChangedEvent
                                  += new SchemaChangedEventHandler(this.OnSchemaChanged_prjHndl);

         // With no remembered name, the first RestoreSelectedProp falls back to the first editable
         // property.
         m_lastSelectedPropName = null;
      }
      /// <summary>
      /// The null checks let this run whether or not the label and table have been created yet.
      /// </summary>
      private void SetUIColors()
      {
         BackColor = CXUITheme.Colors.SuppWindow    .Value;
         ForeColor = CXUITheme.Colors.SuppWindowText.Value;
         
         if (m_LblDisplayedComponent != null)
         {
            m_LblDisplayedComponent.BackColor = BackColor;
            m_LblDisplayedComponent.ForeColor = ForeColor;
         }
         if (m_tblCompProperties != null)
         {
            m_tblCompProperties.BasicDataView.GridColor
                                             = ForeColor;
            m_tblCompProperties.BasicDataView.BackColor
                                             = BackColor;
            m_tblCompProperties.HeaderCellBackColor
                                             = CXUITheme.Colors.Control      .Value;
            m_tblCompProperties.HeaderForeColor
                                             = CXUITheme.Colors.ControlText  .Value;
            m_tblCompProperties.HeaderGridColor
                                             = CXUITheme.Colors.Control      .Value;

            // Only the property-name column takes the window colors; the value column keeps its
            // own.
            if (m_tblCompProperties.ColumnsModel != null
             && m_tblCompProperties.ColumnsModel.ColumnCount > 0)
            {
               CXTableColumn colPr = m_tblCompProperties.ColumnsModel[0];
               colPr.BackColor     = BackColor;
               colPr.ForeColor     = ForeColor;
            }

         }
      }
      private void InitCommands()
      {
         m_CmdGroup = new CXCommandGroup ("propCmdGrp", false, false);

         // The two sort commands share a group whose AllowAllUp is false, while the editable
         // toggle gets a group of its own.
         CXCommandGroup cmdSortOrderGrp = new CXCommandGroup ("sortToggle", false, true);
         cmdSortOrderGrp.AllowAllUp     = false;
         m_cmdSortOrderCategory         = new CmdSortOrderCategory (this);
         m_cmdSortOrderName             = new CmdSortOrderName     (this);
         cmdSortOrderGrp.add (m_cmdSortOrderCategory);
         cmdSortOrderGrp.add (m_cmdSortOrderName);
         m_CmdGroup.add (cmdSortOrderGrp);

         CXCommandGroup cmdEditableGrp  = new CXCommandGroup ("editableToggle", false, true);
         m_cmdOnlyEditable              = new CmdOnlyEditable (this);
         cmdEditableGrp.add (m_cmdOnlyEditable);
         m_CmdGroup.add (cmdEditableGrp);
         
         #region m_ltsMainToolbar
         // The toolbar is built from m_CmdGroup, so every command must be added to it before this
         // call.
         m_ltsMainToolbar = new CXTSStripItemGroup (m_tsTbMain, null, m_CmdGroup, CXToolStripWinType.SubWin);
         m_ltsMainToolbar.BuildToolStrip (null);
         m_ltsMainToolbar.IconStyleChangedEvent
                                                  += new EventHandler(this.OnTSStyleChanged_mainTB);
         m_ltsMainToolbar.ToolStripStyleChangedEvent
                                                  += new EventHandler(this.OnTSStyleChanged_mainTB);
         #endregion m_ltsMainToolbar
         // Category sort is checked once the toolbar items exist.
         cmdSortOrderGrp.check (m_cmdSortOrderCategory);
      }
      #endregion Init-L_Methods
      // -----------------------------------------------------------------------
      #region I_TilableWin: stateIO
      // =======================================================================
      public override void saveState (ArrayList al, ICXPropStorage propStore)
      {
         base.saveState (al, propStore);

         // The key path is a copy of the caller's list with this window's Name appended, so al
         // itself is left unchanged; e.g. [A, B] becomes [A, B, "twProperty"].
         ArrayList alObjId = new ArrayList (al);
         alObjId.Add (Name);

         // Only SortOrder.Name is stored as "Name"; any other sort order is stored as "Cat".
         string valIDsortOrder = "Cat";
         if (m_tblModelMemberSpecs.SortOrder == SortOrder.Name) valIDsortOrder = "Name";
         propStore.setPropertyValue (alObjId, "SOrder", valIDsortOrder);
         propStore.setPropertyValue (alObjId, "OEdit",  m_tblModelMemberSpecs.OnlyEditableMembers);
         propStore.setPropertyValue (alObjId, "TBVis",  m_ltsMainToolbar.VisibleState);
      }

      public override void restoreState (ArrayList al, ICXPropStorage propStore)
      {
         base.restoreState (al, propStore);

         ArrayList alObjId = new ArrayList (al);
         alObjId.Add (Name);

         // State is restored by running commands rather than setting fields; any stored sort value
         // other than "Cat" selects name sort.
         String valS = propStore.getPropertyValue (alObjId, "SOrder", "Cat");
         if (valS.Equals ("Cat")) m_cmdSortOrderCategory.perform();
         else                     m_cmdSortOrderName    .perform();

         bool valI = propStore.getPropertyValue (alObjId, "OEdit",  false);
         // The editable command flips the filter, so it runs only when the stored value differs:
         // stored true and current false runs it once, giving true.
         if (!(valI == m_tblModelMemberSpecs.OnlyEditableMembers))   m_cmdOnlyEditable.perform();

         valI      = propStore.getPropertyValue (alObjId, "TBVis",  false);
         // Same rule for toolbar visibility, using the command held in m_cmdTBVisible.
         if (!(valI == m_ltsMainToolbar.VisibleState)) m_cmdTBVisible.perform();
      }
      // -----------------------------------------------------------------------
      public override String preferredMultiTileWinName ()
      {
            return PREFERRED_MULTITILEWIN_NAME;
      }
      public override bool preferredVisibleState()
      {
         return PREFERRED_VISIBLE_STATE;
      }
      public override void setInnerFocus ()
      {
         // The table takes focus only when focus is not already inside this window, so a focused
         // control in here keeps it.
         if (!ContainsFocus)
         {
            m_tblCompProperties.L_Focus();
         }
      }
      #endregion I_TilableWin: stateIO
      // -----------------------------------------------------------------------
      #region I_HideableToolBar
      // =======================================================================
      public bool ToolBarVisible
      {
         get
         {
            return m_ltsMainToolbar.VisibleState;
         }
         set
         {
            // A repeated assignment of the same value skips the re-layout.
            if (!(m_ltsMainToolbar.VisibleState == value))
            {
               m_ltsMainToolbar.VisibleState = value;
               adjustCtls ();
            }
         }
      }
      public CmdToggleTBVisible getCmdTBVisible ()
      {
         // Each call builds a new command and replaces the stored one, which is what restoreState
         // later runs; it starts checked whatever the toolbar's current state.
         m_cmdTBVisible =  new CmdToggleTBVisible (this);
         m_cmdTBVisible.Name   = "cmdTBProp"        ;
         m_cmdTBVisible.Text   = Text               ;
         m_cmdTBVisible.Checked= true               ;
         return m_cmdTBVisible;
      }
      #endregion I_HideableToolBar
      // -----------------------------------------------------------------------
      #region Adjust_CalcSize
      protected override void adjustCtls ()
      {
         // Stacks the toolbar, label and table from the top: with a visible 25-pixel toolbar and a
         // 20-pixel label, the label sits at y 25 with Bottom 45, and the table starts at (1, 46)
         // with size (width - 2, height - 47).
         this.SuspendLayout();
         int  cliTop=  0;
         if (m_ltsMainToolbar.VisibleState) cliTop+= m_tsTbMain.Height;
         m_LblDisplayedComponent.Location = new Point (0, cliTop);
         m_LblDisplayedComponent.Width    = ClientRectangle.Width;
         m_tblCompProperties.Location     = new Point (1, m_LblDisplayedComponent.Bottom + 1);
         m_tblCompProperties.Size         = new Size  (ClientRectangle.Width -2,
                                                       ClientRectangle.Height-m_LblDisplayedComponent.Bottom -2);
         this.ResumeLayout();
         Invalidate();
      }
      protected override void CalcPrefCtlSizes ()
      {
         // Four pixels are added to the label's preferred height as margin below the text.
         m_LblDisplayedComponent.Height = (m_LblDisplayedComponent.L_PreferredSize).Height +4;

         CXTSUtil.SetItemPadding (m_tsTbMain, null);
      }
      #endregion Adjust_CalcSize
      // -----------------------------------------------------------------------
      protected override void OnThemeColorsChanged ()
      {
         base.OnThemeColorsChanged ();
      
         SetUIColors();
      }
      /// <summary>
      /// Gives other code in the assembly the root group holding the sort and editable commands.
      /// </summary>
      internal CXCommandGroup GetCmdGroup ()
      {
         return m_CmdGroup;
      }
      // ========================================================
      #region SortOrder
      // -----------------------------------------------------------------------
      public SortOrder SortOrder
      {
         get
         {
            return m_tblModelMemberSpecs.SortOrder;
         }
         set
         {
            // The selected name is saved before the model is reordered and reselected afterwards,
            // because the old row index would point at a different property.
            if (!(m_tblModelMemberSpecs.SortOrder == value))
            {
               SaveSelectedPropName();
               m_tblModelMemberSpecs.SortOrder  = value;
               RestoreSelectedProp();              
            }
         }
      }
      #endregion
      // ========================================================
      #region OnlyEditable
      // -----------------------------------------------------------------------
      public bool ShowOnlyEditableProps
      {
         get
         {
            return m_tblModelMemberSpecs.OnlyEditableMembers;
         }
         set
         {
            // Filtering changes which rows exist, so the selection is carried across by name, as
            // with the sort order.
            if (!(m_tblModelMemberSpecs.OnlyEditableMembers == value))
            {
               SaveSelectedPropName();
               m_tblModelMemberSpecs.OnlyEditableMembers  = value;
               RestoreSelectedProp();               
            }
         }
      }
      #endregion
      // ========================================================
      #region Selected
      // -----------------------------------------------------------------------
      private void setCurrentComponent ()
      {
         // The outgoing component's selected property name is saved first, so the same property is
         // reselected for the new component if it has one.
         if (m_currComponent != null)
         {
            SaveSelectedPropName();
            
            m_currComponent.ComponentPropertyChangedEvent
                         -= new ComponentPropertyChangedEventHandler(this.OnCompPropCha_currComp);
            m_currComponent.ComponentDisplayNameChangedEvent
                         -= new ComponentDisplayElementChangedEventHandler(this.OnCompDispNameCha_currComp);
         }

         // MainComponent is null when nothing is selected; then the label is cleared and no events
         // are subscribed.
         ComponentSelection compColl= ProjHandler.Inst.SelectedComponents;
         m_currComponent= compColl.MainComponent;
         if      (m_currComponent == null)
         {
            m_LblDisplayedComponent.L_Text = "";
         }
         else
         {
            m_LblDisplayedComponent.L_Text = m_currComponent.DescriptionString;

            m_currComponent.ComponentPropertyChangedEvent
                     += new ComponentPropertyChangedEventHandler(this.OnCompPropCha_currComp);
            m_currComponent.ComponentDisplayNameChangedEvent
                     += new ComponentDisplayElementChangedEventHandler(this.OnCompDispNameCha_currComp);
         }

         // The model receives the whole selection as well as the main component.
         m_tblModelMemberSpecs.setComponents (compColl, compColl.MainComponent);

         // Reselection happens only when there is a main component to show.
         if (m_currComponent != null)
         {
            RestoreSelectedProp();
         }
      }
      private void SaveSelectedPropName()
      {
         // A MinIndex of -1 means no row is selected; the remembered name is then kept.
         int minRow =m_tblCompProperties.BasicDataView.RowSelectionModel.MinIndex;
         if (!(minRow == -1))   //save the cur prop
         {  string curPropName= (m_tblModelMemberSpecs.l_getValue (minRow, 0) as String);
            // A missing or non-string name in column 0 also keeps the previous name.
            if (curPropName != null) m_lastSelectedPropName = curPropName;
         }
      }
      private void RestoreSelectedProp()
      {  int     rowToSelect  = -1;

         if (m_lastSelectedPropName != null)
         {  rowToSelect =m_tblModelMemberSpecs.FindPropertyIndex (m_lastSelectedPropName);
         }
         if (rowToSelect == -1)
         {  rowToSelect = m_tblModelMemberSpecs.FindFirstEditablePropIndex();
         }
         rowToSelect = rowToSelect == -1? 0: rowToSelect;
         m_tblCompProperties.BasicDataView.SelectRow (rowToSelect);
      }
      void SetHelpTopic (int anIndex)
      {
         // A negative index leaves the current help topic unchanged.
         if (!(anIndex < 0))
         {
            object                objMS = m_tblModelMemberSpecs.GetMemberSpecAt(anIndex);
            XMLMemberSpec         xmlMS = objMS as XMLMemberSpec;
            // Only XML member specs give a help topic; any other spec clears it.
            if (xmlMS != null)
            {
               XMLMemberHelp  xmlMH= new XMLMemberHelp (xmlMS);
               CXWinApplication.CurrentApplication.HelpManager.Topic = xmlMH;
            }
            else
            {
               CXWinApplication.CurrentApplication.HelpManager.Topic = null;
            }
         }
      }
      #endregion
      // ========================================================      
      protected override void OnFontChanged (EventArgs e)
      {
         if (m_tblCompProperties != null &&  m_tblCompProperties.BasicDataView != null)
         {  MemberSpecViewController mViewCtl =
               (MemberSpecViewController)m_tblCompProperties.BasicDataView.CellViewController;
            mViewCtl.RefreshCategoryRendererFont();
         }
         base.OnFontChanged (e);
      }

      // -----------------------------------------------------------------------
      #region Event dispatch (Controls)
      private void OnClick_tsTbMain (object sender, EventArgs ea)
      {
         CXWinApplication.CurrentApplication.HelpManager.setFieldHelp (GetType(), "m_tsTbMain");
      }
      void OnTSStyleChanged_mainTB (object sender, EventArgs e)
      {
         // A toolbar style change can alter the toolbar's height, so sizes are recomputed before
         // re-layout.
         CalcPrefCtlSizes ();
         adjustCtls();
      }
      private void OnMouseDown_ctl (object sender, MouseEventArgs mea)
      {
         // Mouse-downs on the toolbar and label move focus into the table.
         setInnerFocus();
      }
      #endregion Event dispatch (Controls)
      // -----------------------------------------------------------------------
      #region EventRcvDispatch_ProjHandler
      private void OnProjectChanged_prjHndl (
         object                    sender,
         ProjectChangedEventArgs   pcea)
      {
         // The model is pointed at the new project before the controller's and view's content is
         // disposed.
         m_tblModelMemberSpecs.SetProject (pcea.NewProj);
         ((MemberSpecViewController)m_tblCompProperties.BasicDataView.CellViewController).ContentDispose(); // clear enum-bundles, etc.
         m_tblCompProperties.BasicDataView.ContentDispose(); // clear enum-bundles, etc.
      }
      private void OnSchemaChanged_prjHndl (
         object                    sender,
         SchemaChangedEventArgs   pcea)
      {
         // A schema change only refreshes the model's member list; component and selection are
         // left as they are.
         m_tblModelMemberSpecs.RefreshMembers();
      }
      #endregion EventRcvDispatch_ProjHandler
      // -----------------------------------------------------------------------
      #region EventRcvDispatch_SelectedComponents
      private void OnCompCollCha_selComps (
         object                    sender,
         CompCollChangedEventArgs  e)
      {
         setCurrentComponent ();
      }
      private void OnCompCollRepl_selComps (
         object                       sender,
         CompCollReplacedEventArgs    e)
      {
         setCurrentComponent ();
      }
      #endregion EventRcvDispatch_SelectedComponents
      // -----------------------------------------------------------------------
      #region EventRcvDispatch_CurrComponent
      private void OnCompPropCha_currComp (
         object                       sender,
         ComponentPropertyChangedEventArgs e)
      {
      }
      private void OnCompDispNameCha_currComp (
         object                       sender,
         ComponentDisplayElementChangedEventArgs e)
      {
         // Keeps the label in step with the current component's description, clearing it when
         // there is no component.
         if(m_currComponent != null)
         {
            m_LblDisplayedComponent.L_Text = m_currComponent.DescriptionString;
         }
         else
         {
            m_LblDisplayedComponent.L_Text = "";
         }
      }
      #endregion EventRcvDispatch_CurrComponent
      // -----------------------------------------------------------------------
      private void OnCellMouseDown_tblCompProp(
         object                       sender,
         CXCellMouseDownEventArgs     e)
      {
         SetHelpTopic (e.RowIndex);
      }
      private void OnSelCha_tblCompProp (
         object                       sender,
         CXListSelectionChangedEventArgs e)
      {
         ICXListSelectionModel selMod = sender as ICXListSelectionModel;
         if (selMod != null)
         {  if (e.Actor == CXSelectionActor.Keyboard)
            {  SetHelpTopic (selMod.MinIndex);
            }
         }
      }
      // -----------------------------------------------------------------------
      private void OnPaint_LblDisplComp   (
         object           sender,
         PaintEventArgs   pea)
      {
         // The underline is drawn only when the label has text.
         if (m_LblDisplayedComponent != null
          &&!String.IsNullOrEmpty (m_LblDisplayedComponent.Text))
         {
            pea.Graphics.DrawLine (CXUITheme.Pens.SuppWinDimmedText,
                                      2,
                                      (m_LblDisplayedComponent.Bottom-1),
                                      (m_LblDisplayedComponent.Right -2),
                                      (m_LblDisplayedComponent.Bottom-1));
         }
      }
      // -----------------------------------------------------------------------
   }
}
