using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Ctls.ToolStrip;
using Valrozo.CYREZA.Cmd;

namespace Valrozo.CYREZA.Ctls.TabC
  {
  /**
   An <code>CXStnTabControl</code> provides all the basic functionality to manage specialized controls which allow to select so called tab pages in CRoadX's STN user interface style.
   @see CXTabbedPanel
   @see CXTabPage
   @see CXTabLabel
   **/  
  public class CXStnTabControl : CXGenTabControl
  {
  #region public

  #region construction / destruction
   /**
   Creates a new instance of this class.
   @param aTabPnl A reference to the associated <see cref="CXTabbedPanel">tabbed panel</see>.
   @param aPage A page selection command group.
   **/  
  public CXStnTabControl(CXTabbedPanel aTabPnl, CXCommandGroup aPageSelectGrp) : base(aTabPnl)
   {
    // InitializeComponent must run first so the components container exists before L_Init adds
    // tool strip items and subscribes to theme events.
    InitializeComponent();
    L_Init(aPageSelectGrp);
   }

   /**
   Cleans up any resources being used by this instance. 
   @param disposing true if managed resources should be disposed; otherwise, false. 
   **/  
   protected override void Dispose( bool disposing )
   {
    if( disposing ) 
     {
      if (components != null) 
        components.Dispose();

      CXUITheme.SInst.ToolStripStyleChanged -= new EventHandler(this.OnToolStripStyleChanged_Theme);
      CXUITheme.SInst.StandardAppFontChanged -= new EventHandler(this.UITheme_StandardAppFontChanged);
      
     }
    base.Dispose( disposing );
   }
  #endregion  //construction / destruction
  #endregion  //public

   #region private
    #region generated
    //Required designer variable.
    /**
    The required designer variable.
    **/  
    private System.ComponentModel.Container components = null;

    #region private void InitializeComponent()
     /**
     The entry point for the designer.
     @remarks Do not use the code editor to modify the contents of this method.
     **/  
     private void InitializeComponent()
     {
      this.components = new System.ComponentModel.Container();
     }
    #endregion  //private void InitializeComponent()
    #endregion  //generated

    //The margin between the bottom of the current's page label to the bottom of the tab page control.
    /**
    The margin between the bottom of the current's page label to the bottom of the tab page control.
    **/  
    private const int STN_MARGIN_CURRLABEL_TO_TABCTL = 2;

    //The page selection control box item doing the page selection drop down.
    private ToolStripDropDownButton m_tsDBtnPgSelect;
    private ToolStripButton m_tsBtnBackward;
    private ToolStripButton m_tsBtnForward;
    private ToolStripButton m_tsBtnPageClose;

    //The group of custom tool strip menu items displayed in the drop down of the tab page selection item.
    private CXTSStripItemGroup m_tsIGrpPgSelect;

   #region initialization
    #region private void L_Init(CXCommandGroup aPageSelectGrp)
    /**
    Intializes new instances of this class.
    @param aPage A page selection command group.
    **/  
    private void L_Init(CXCommandGroup aPageSelectGrp)
    {
     m_tsDBtnPgSelect = new ToolStripDropDownButton();
     m_tsBtnBackward = new ToolStripButton();
     m_tsBtnForward = new ToolStripButton();
     m_tsBtnPageClose = new ToolStripButton();

     // The item group fills the drop down of the page select button, so the button must be created
     // before the group that builds into it.
     m_tsIGrpPgSelect = new CXTSStripItemGroup(m_tsDBtnPgSelect.DropDown, null, aPageSelectGrp, CXToolStripWinType.SubWin);

     m_tsIGrpPgSelect.BuildToolStrip(null);

     SuspendLayout();

     //
     //tabControlBox, contains the tab page control box buttons.
     //
     //
     //tsDBtnPgSelect
     //
     this.m_tsDBtnPgSelect.ToolTipText = CXResMan.RTM.GetString("ctlTabCTTipPageMenu");
     // Page menu, backward and forward start disabled; CheckPageSelectBtns enables them once
     // visible tabs exist and the start position is known.
     this.m_tsDBtnPgSelect.Enabled = false;
     this.m_tsDBtnPgSelect.Visible = TabControlStyle.ShowPageMenu;
     this.m_tsDBtnPgSelect.ShowDropDownArrow = false;
     this.m_tsDBtnPgSelect.ImageScaling = ToolStripItemImageScaling.None;
     this.m_tsDBtnPgSelect.AutoSize = false;
     this.m_tsDBtnPgSelect.DropDownDirection = ToolStripDropDownDirection.BelowLeft;
     //
     //tsBtnBackward
     //
     this.m_tsBtnBackward.ToolTipText = CXResMan.RTM.GetString("ctlTabCTTipBackward");
     this.m_tsBtnBackward.Enabled = false;
     // Pager buttons are only needed when tabs keep their preferred width and may overflow; fitted
     // tabs never scroll.
     this.m_tsBtnBackward.Visible = !TabControlStyle.FitTabsToAvailWidth;
     this.m_tsBtnBackward.ImageScaling = ToolStripItemImageScaling.None;
     this.m_tsBtnBackward.AutoSize = false;
     this.m_tsBtnBackward.Click += new System.EventHandler(this.OnClick_tsBtnBackward);
     //
     //tsBtnForward
     //
     this.m_tsBtnForward.ToolTipText = CXResMan.RTM.GetString("ctlTabCTTipForward");
     this.m_tsBtnForward.Enabled = false;
     this.m_tsBtnForward.Visible = !TabControlStyle.FitTabsToAvailWidth;
     this.m_tsBtnForward.ImageScaling = ToolStripItemImageScaling.None;
     this.m_tsBtnForward.AutoSize = false;
     this.m_tsBtnForward.Click += new System.EventHandler(this.OnClick_tsBtnForward);
     //
     //tsBtnPageClose
     //
     this.m_tsBtnPageClose.ToolTipText = CXResMan.RTM.GetString("ctlTabCTTipClose");
     this.m_tsBtnPageClose.Visible = CentralPageClosingAllowed;
     this.m_tsBtnPageClose.ImageScaling = ToolStripItemImageScaling.None;
     this.m_tsBtnPageClose.AutoSize = false;
     this.m_tsBtnPageClose.Click += new System.EventHandler(this.OnClick_tsBtnPageClose);

     // Images and toolbar visibility are set before the items are added to TabControlBox, so they
     // are already in place when the control box first lays out.
     SyncToolStripImages();
     CheckToolBarVisibility();

     //
     //content of tabControlBox
     //
     this.TabControlBox.Items.AddRange(new ToolStripItem[] { m_tsDBtnPgSelect, m_tsBtnBackward, m_tsBtnForward, m_tsBtnPageClose });

     // Height is set inside the suspended layout so the control box and labels are laid out once
     // at the final height.
     Height = 28;

     ResumeLayout();

     SetMenuFont();

     // Both handlers subscribe to the shared theme singleton, which keeps this control reachable
     // until they are removed; Dispose removes them.
     CXUITheme.SInst.ToolStripStyleChanged += new EventHandler(this.OnToolStripStyleChanged_Theme);
     CXUITheme.SInst.StandardAppFontChanged += new EventHandler(this.UITheme_StandardAppFontChanged);
    }
    #endregion  //private void L_Init(CXCommandGroup aPageSelectGrp)
   #endregion  //initialization
   #region overrides
    #region protected override void InitTSMainRenderer()
    /**
    Initializes the main tool strip renderer.
    **/
    protected override void InitTSMainRenderer()
    {
     // Falls back to the global tool strip renderer when the theme has none for sub windows; only
     // a renderer implementing ICXWinTSRenderer is wrapped and assigned, otherwise TabControlBox
     // keeps its current renderer.
     ToolStripRenderer customRenderer = CXUITheme.ToolStrips.GetToolStripRenderer(CXToolStripWinType.SubWin);

     if(customRenderer == null)
      {
      customRenderer = ToolStripManager.Renderer;
      }

      Theme.ToolStrip.ICXWinTSRenderer stWinRenderer = customRenderer as Theme.ToolStrip.ICXWinTSRenderer;
      
      if(stWinRenderer != null)
       {
        customRenderer = stWinRenderer.GetNewCXWinRenderer(new CXStnTabControlBoxRenderer());
        TabControlBox.Renderer = customRenderer;
       }
    }
    #endregion  //protected override void InitTSMainRenderer()
    #region private void SetMenuFont()
    /**
    Sets the main menu font of selected UI styles.
    **/
    private void SetMenuFont()
    {
     // Guards against running before L_Init has created the drop down button.
     if((m_tsDBtnPgSelect != null)&&(m_tsDBtnPgSelect.DropDown != null))
      {
       m_tsDBtnPgSelect.DropDown.Font = CXUITheme.Fonts.AppMenuFont;
      }
    }
    #endregion  //private void SetMenuFont()
    #region protected override void ReleaseControlBoxImages()
    /**
    Releases all control box images.
    **/  
    protected override void ReleaseControlBoxImages()
    {
     m_tsDBtnPgSelect.Image = null;
     m_tsBtnBackward.Image = null;
     m_tsBtnForward.Image = null;
     m_tsBtnPageClose.Image = null;
    }
    #endregion  //protected override void ReleaseControlBoxImages()
    #region protected override void SyncToolStripImages()
    /**
    Synchronizes image of each control box tool strip button controlled by bool member variables which serve as conditions.
    **/
    protected override void SyncToolStripImages()
    {
     System.Drawing.Image newImg;

     // The hover flag picks one complete image set so all four buttons always show the same state.
     if(ControlBoxInHover)
      {
       newImg = TabStyleController.GetControlBoxImage((int) CXStnTabControlArg.Inhover_PageSelect);
       m_tsDBtnPgSelect.Image = newImg;

       newImg = TabStyleController.GetControlBoxImage((int) CXStnTabControlArg.Inhover_PagerBackward);
       m_tsBtnBackward.Image = newImg;

       newImg = TabStyleController.GetControlBoxImage((int) CXStnTabControlArg.Inhover_PagerForward);
       m_tsBtnForward.Image = newImg;

       newImg = TabStyleController.GetControlBoxImage((int) CXStnTabControlArg.Inhover_PageClose);
       m_tsBtnPageClose.Image = newImg;
      }
     else
      {
       newImg = TabStyleController.GetControlBoxImage((int) CXStnTabControlArg.Plain_PageSelect);
       m_tsDBtnPgSelect.Image = newImg;

       newImg = TabStyleController.GetControlBoxImage((int) CXStnTabControlArg.Plain_PagerBackward);
       m_tsBtnBackward.Image = newImg;

       newImg = TabStyleController.GetControlBoxImage((int) CXStnTabControlArg.Plain_PagerForward);
       m_tsBtnForward.Image = newImg;

       newImg = TabStyleController.GetControlBoxImage((int) CXStnTabControlArg.Plain_PageClose);
       m_tsBtnPageClose.Image = newImg;
      }
    }
    #endregion  //protected override void SyncToolStripImages()
    #region internal override void SyncTabControlBox()
    /**
    Synchronizes all tab page control box items with state variables.
    **/
    internal override void SyncTabControlBox()
    {
     m_tsDBtnPgSelect.Visible = TabControlStyle.ShowPageMenu;

     bool fit = TabControlStyle.FitTabsToAvailWidth;

     m_tsBtnBackward.Visible = !fit;
     m_tsBtnForward.Visible = !fit;

     // Resetting the start position after a style change puts the first label back at its default
     // offset, discarding any scroll.
     this.TabLabelStartPosition = CyrezaTabLabelStartPosition;

     m_tsBtnPageClose.Visible = CentralPageClosingAllowed;

     CheckToolBarVisibility();
    }
    #endregion  //internal override void SyncTabControlBox()
    #region internal override bool TabLabelClosingAllowed
    /**
    Returns if TabLabel as well as Central style of tab closing is allowed.
    @returns <code>true</code> if TabLabel as well as Central style of tab closing is allowed, otherwise <code>false</code>.
    **/
    internal override bool TabLabelClosingAllowed
    {
     get
     {
      return ((TabControlStyle.TabClosingMode == TabClosingMode.TabLabel) || (TabControlStyle.TabClosingMode == TabClosingMode.Both));
     }
    }
    #endregion  //internal override bool TabLabelClosingAllowed
    #region internal override void SelectCurrentLabel()
    /**
    Selects the current page's label rendering it visible by changing image and setting the <code>HasFocus</code> variable = <code>true</code>.
    **/
    internal override void SelectCurrentLabel()
    {
     if(TabStyleController != null)
      {
       // The current page's label is 2 pixels shorter than the client height so it reaches further
       // down than the others; for example a 28 pixel tall control gives it 26 pixels.
       int visLblHeight = ClientRectangle.Height - STN_MARGIN_CURRLABEL_TO_TABCTL;

       foreach(CXTabLabel tabLbl in VisibleTabs)
        {
         if(tabLbl.TabPage.isCurrentPage())
          {
           if(tabLbl.Height != visLblHeight)
            {
             tabLbl.Height = visLblHeight;
            }

           // Tops are only moved for top alignment; for other alignments only the height changes.
           if(TabAlignment == TabAlign.Top)
            {
             tabLbl.Top = STN_MARGIN_CURRLABEL_TO_TABCTL;
            }
          }
         else
          {
           // Only labels still at the current-label height are shrunk, which restores the label
           // that was current before without touching the rest.
           if(tabLbl.Height == visLblHeight)
            {
             tabLbl.Height = ClientRectangle.Height - TabStyleController.TabLabelToTabCtlMargin;
            }

           if(TabAlignment == TabAlign.Top)
            {
             tabLbl.Top = TabStyleController.TabLabelToTabCtlMargin;
            }
          }
        }
      }
     base.SelectCurrentLabel();
    }
    #endregion  //internal override void SelectCurrentLabel()

    #region internal override void SetCurrentLabelVisible()
    /**
    Scrolls the tab labels minimum required and sets s current page's label visible.
    @remarks Resets the label start position and tab page content if tab closing has set it to null before.
    **/
    internal override void SetCurrentLabelVisible()
    {
     if(!TabControlStyle.FitTabsToAvailWidth)
      {
       CXTabLabel currLabel = null;
       foreach(CXTabLabel lbl in VisibleTabs)
       if(lbl.TabPage.isCurrentPage())
        {
         currLabel = lbl;
         break;
        }

       if(currLabel != null)
        {
         // If the current label starts left of the default start, the whole strip shifts right by
         // the difference. For example start position -100, default 5, label left -40 gives new
         // start -100 + 5 + 40 = -55.
         if(currLabel.Left < CyrezaTabLabelStartPosition)
          {
           TabLabelStartPosition = TabLabelStartPosition + CyrezaTabLabelStartPosition - currLabel.Left;
          }
         else
          {
           // Otherwise, a label ending under the toolbar panel shifts the strip left until its
           // right edge meets the panel's left edge.
           int rightmostDif = currLabel.Right - ToolbarPanel.Left;
           if(rightmostDif > 0)
            {
             TabLabelStartPosition -= rightmostDif; //Left shift.
            }
          }

         AdjustTabLabels();
        }
      }
     else
      {
       base.SetCurrentLabelVisible();
      }
    }
    #endregion  //internal override void SetCurrentLabelVisible()
    #region protected override ICXTabStyleController GetNewTabStyleCtl()
    /**
    Returns a new instance of an <code>ICXTabStyleController</code>.
    @return A new instance of an <code>ICXTabStyleController</code>.
    **/
    protected override ICXTabStyleController GetNewTabStyleCtl()
    {
     return new CXStnTabStyleController();
    }
   #endregion  //protected override ICXTabStyleController GetNewTabStyleCtl()
   #region protected override void AdjustTabLabels()
   /**
   Adjusts start position, (re)sets the single tab label's bounds and refreshes the page select buttons.
   **/
   protected override void AdjustTabLabels()
   {
    // In fit mode the base class lays labels out; the page select buttons are still refreshed
    // below in both modes.
    if(TabControlStyle.FitTabsToAvailWidth)
     {
      base.AdjustTabLabels();
     }
    else
     {
      // With no visible tabs there is nothing to position, but CheckPageSelectBtns still runs and
      // disables the pager.
      if(VisibleTabs.Count > 0)
       {
        CalcTabLabelStartPos();

        // Tool tips are removed before widths are recomputed, as the labels are resized next.
        LabelToolTips.RemoveAll();
 
        SetLabelsToRequiredWidth();
        
        AlignTabLabels();
       }
     }

    CheckPageSelectBtns();
   }
   #endregion  //protected override void AdjustTabLabels()
   #region protected override int GetPreferredControlBoxHeight()
   /**
   Gets the preferred control box height.
   @returns The preferred control box height.
   **/
   protected override int GetPreferredControlBoxHeight()
    {
     int height = TabControlBox.PreferredSize.Height;

     // Adds the current label's margin so the raised current label fits inside the control box
     // height.
     height += STN_MARGIN_CURRLABEL_TO_TABCTL;

     return height;
    }
   #endregion  //protected override int GetPreferredControlBoxHeight()
   #region protected override void SetTabLabelHeight(int aHeight)
   /**
   Sets tab labels' heights.
   @param aHeight The height of the tab labels.

   **/
   protected override void SetTabLabelHeight(int aHeight)
   {
    // The current page's label is always the taller one regardless of aHeight, keeping the same
    // rule as SelectCurrentLabel.
    int visLblHeight = ClientRectangle.Height - STN_MARGIN_CURRLABEL_TO_TABCTL;
  
    foreach(CXTabLabel tabLbl in VisibleTabs)
     {
      if(tabLbl.TabPage.isCurrentPage()) tabLbl.Height = visLblHeight;
      else tabLbl.Height = aHeight;
     }
   }
  #endregion  //protected override void SetTabLabelHeight(int aHeight)
   #endregion  //overrides

  #region helper
   /**
   Returns if central style of tab closing is allowed.
   @returns <code>true</code> if central style of tab closing is allowed, otherwise <code>false</code>.
   **/
   internal bool CentralPageClosingAllowed
    {
     get
      {
       return ((TabControlStyle.TabClosingMode == TabClosingMode.Central) || (TabControlStyle.TabClosingMode == TabClosingMode.Both));
      }
    }
    #region private void CalcTabLabelStartPos()
    /**
    Calculates the tab label start position.
    @remarks Stretches tab labels to the available size if required.
    **/
    private void CalcTabLabelStartPos()
    {
     if(!TabControlStyle.FitTabsToAvailWidth)
      {
       // Right end of the label strip if laid out at preferred widths from the current start
       // position.
       int totalLblWidth = TabLabelStartPosition + this.PreferredTotalLabelWidth;
       int tabLblDif = TabLabelPanel.Width - totalLblWidth;

       // When the strip ends before the panel's right edge, the start moves right to close the
       // gap. For example panel 500, start -200, labels 600 gives a gap of 100 and start -100.
       if (tabLblDif > 0) //If tabs are wider than available tab control width too.
        {
         TabLabelStartPosition += tabLblDif;
        }

       // The start is capped at the default start so scrolling back never leaves empty space
       // before the first label.
       if(TabLabelStartPosition > CyrezaTabLabelStartPosition)
        {
         TabLabelStartPosition = CyrezaTabLabelStartPosition;
        }
      }
    }
   #endregion  //private void CalcTabLabelStartPos()
   #region private void CheckPageSelectBtns()
   /**
   Checks the page select buttons.
   **/
   private void CheckPageSelectBtns()
    {
     if(m_tsDBtnPgSelect != null)
      {
       int visCount = VisibleTabs.Count;

       // The page menu only helps with at least two tabs to choose between.
       m_tsDBtnPgSelect.Enabled = (visCount > 1);
       if(visCount == 0)
        {
         m_tsBtnBackward.Enabled = false;
         m_tsBtnForward.Enabled = false;
        }
       else
        {
         // Backward is enabled only while labels are scrolled left of the default start; forward
         // only while the strip still extends past the panel's right edge.
         m_tsBtnBackward.Enabled = TabLabelStartPosition < CyrezaTabLabelStartPosition;
         int lastLabelRight = TabLabelStartPosition + this.PreferredTotalLabelWidth;
         m_tsBtnForward.Enabled = lastLabelRight > TabLabelPanel.Width;
        }
      }
    }
   #endregion
   #region private void MoveTabLabels(int pixs)
   private void MoveTabLabels(int pixs)
   {
    // Positive values scroll labels right, negative left; AdjustTabLabels then clamps the start
    // through CalcTabLabelStartPos.
    TabLabelStartPosition += pixs;

    this.AdjustTabLabels();
   }
   #endregion  //private void MoveTabLabels(int pixs)
   #region private void CheckToolBarVisibility()
   private void CheckToolBarVisibility()
    {
     // The toolbar is hidden only when the page menu is off, tabs fit the width and central
     // closing is not allowed, meaning no button would be visible.
     this.ToolbarPanel.Visible = !((!this.TabControlStyle.ShowPageMenu) && (this.TabControlStyle.FitTabsToAvailWidth)) || this.CentralPageClosingAllowed;
    }
   #endregion
  #endregion  //helper
  #region handlers
  #region control box handlers
   #region private void OnClick_tsBtnBackward(object sender, EventArgs e)
   /**
   Reacts on a click event of the tsBtnBackward control.
   **/
   private void OnClick_tsBtnBackward(object sender, EventArgs e)
   {
    //Go left.
    MoveTabLabels(ClientRectangle.Width - TabControlBox.Width - 10);

    // The click is reported after scrolling so listeners see the new label positions.
    TabbedPanel.fireTabbedPanelClick();
   }
  #endregion  //private void OnClick_tsBtnBackward(object sender, EventArgs e)
   #region private void OnClick_tsBtnForward(object sender, EventArgs e)
   /**
   Reacts on a click event of the tsBtnForward control.
   **/
   private void OnClick_tsBtnForward(object sender, EventArgs e)
   {
    //Go right.
    MoveTabLabels(-(ClientRectangle.Width - TabControlBox.Width - 10));

    TabbedPanel.fireTabbedPanelClick();
   }
  #endregion  //private void OnClick_tsBtnForward(object sender, EventArgs e)
   #region private void OnClick_tsBtnPageClose(object sender, EventArgs e)
   /**
   Reacts on a click event of the tsBtnPageClose control.
   **/
   private void OnClick_tsBtnPageClose(object sender, EventArgs e)
    {
     CXTabPage currPage = TabbedPanel.CurrentPage;

     //Close page and leave tab control if there's no more tab page.
     if(TabbedPanel.Pages.Remove(currPage))
      {
       // L_Dispose runs only if Remove reports the page was actually in the collection.
       currPage.L_Dispose();
      }

     // No click is fired after the last page was closed, as there is no current page left.
     if(TabbedPanel.CurrentPage != null) TabbedPanel.fireTabbedPanelClick();  
    }
  #endregion  //private void OnClick_tsBtnPageClose(object sender, EventArgs e)
  #endregion  //control box handlers
  #region theme change handler
   //Reacts if style of the UI theme has changed.
   private void OnToolStripStyleChanged_Theme(object sender, EventArgs e)
    {
     // Rebuilding the renderer picks up the new theme style for the control box.
     InitTSMainRenderer();
    }

   //Reacts if the standard UI font has changed.
   private void UITheme_StandardAppFontChanged(object sender, EventArgs e)
    {
     SetMenuFont();
    }
  #endregion  //theme change handler
  #endregion  //handlers
   #endregion  //private
  }
  }
