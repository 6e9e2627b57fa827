using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Ctls.ToolStrip;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.PropStore;
using Valrozo.CYREZA.Utils;

using Valrozo.Cmd;


namespace Valrozo.Ctls.Main {
  /// <summary>
  /// Main toolbar that can be made customisable: display style, docking side and status bar
  /// visibility items are added by SetCustomizable, and the visible elements and display style are
  /// saved and restored under the toolbar's name.
  /// </summary>
  public class CToolBar: ToolStrip {

    #region Fields
    private string m_name;

    private ICToolBarController m_toolBarCtlr;
    private CXTSStripItemGroup m_mainTSItemGroup;

    private ToolStripDropDownButton m_tsCustDispStyle;
    private ToolStripDropDownButton m_tsCustTBAlign;
    private ToolStripButton m_tsbtnStatusBarVis;

    private TSItemDisplayStyle m_currItemDispStyle;

    private SubToolBarCmd m_subToolBarCmd;

    private System.ComponentModel.Container components = null;
    #endregion


    #region Types
    public enum Alignment {
      Top,
      Left,
      Right,
      Bottom
    }
    #endregion


    #region Static Methods and Constants
    /// <summary>
    /// Default comma-separated list of visible sub toolbar elements, used when no saved value
    /// exists and passed to the sub toolbar on init.
    /// </summary>
    private static string STN_TBMAIN_VISELEMENTS = "ts_cmdSaveProj,ts_cmdUndo,sep_4,ts_cmdStartCmpProc,ts_cmdAppConn,ts_cmdLnkConn,ts_cmdOptionsDlg,ts_cmdSearchReplace,ts_cmdSearchTextInput,sep_8";
    #endregion


    #region Construction and Destruction
    public CToolBar(string aName) {

      InitializeComponent();
      
      m_name = aName;
      L_Init();

    }
    #endregion


    #region Bass Class Overrides
    protected override void Dispose(bool disposing) {
      if (disposing) {
        if (components != null) {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Requiered method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      components = new System.ComponentModel.Container();
    }

    #endregion


    #region Methods

    private void L_Init() {
      // Starts as Image so the first assignment of a different style through ItemDisplayStyle
      // triggers a full resync; restoring Image itself changes nothing.
      m_currItemDispStyle = TSItemDisplayStyle.Image;

      // Set default toolbar padding
      SetPadding();

      // Set for UI theme changes
      CXUITheme.SInst.ToolStripStyleChanged += new EventHandler(this.OnToolStripStyleChanged_Theme);

    }


    /// <summary>Init additional tool bar conterols that are used for custmising tool bar appearance
    ///
    /// </summary>
    private void InitCustomizeItems() {
    
      // Init Item Display customize
      InitCustomizeItemDisplay();

      // Init Toolbar aligment customize
      InitCustomizeTBAlignment();

      // Init Status Bar visible
      m_tsbtnStatusBarVis = new ToolStripButton(CXResMan.RM.GetString("cmdMainStatBarVisibleTxt"));
      
      m_tsbtnStatusBarVis.DisplayStyle = ToolStripItemDisplayStyle.Text;
      // The customise items always sit in the overflow menu, so they never compete for space with
      // the user's command items.
      m_tsbtnStatusBarVis.Overflow = ToolStripItemOverflow.Always;

      m_tsbtnStatusBarVis.Checked = m_toolBarCtlr.StatusBarVisible;
      m_tsbtnStatusBarVis.Click += new EventHandler(this.TSbtnStatusBarVis_OnClick);

      Items.Add(m_tsbtnStatusBarVis);

    }

    
    private void InitCustomizeItemDisplay() {

      // Init
      m_tsCustDispStyle = new ToolStripDropDownButton(CXResMan.RM.GetString("cmdMainTBCustItemDisplay"));  

      m_tsCustDispStyle.Overflow = ToolStripItemOverflow.Always;
      // The drop down may not be a ToolStripDropDownMenu, so the margin settings are applied only
      // when the cast succeeds.
      ToolStripDropDownMenu  tstDDn = m_tsCustDispStyle.DropDown as ToolStripDropDownMenu;
      if (tstDDn != null) {
        tstDDn.ShowCheckMargin = false;
        tstDDn.ShowImageMargin = true;
      }

      ToolStripMenuItem   tsMenuItem;

      tsMenuItem       = new ToolStripMenuItem();
      tsMenuItem.Text  = CXResMan.RM.GetString("cmdMainTBCustItemDispTxt");
      // The Tag holds the display style; the click handler and SyncMenuItemsWithDispMode cast it
      // back, so every item in this drop down must carry a TSItemDisplayStyle tag.
      tsMenuItem.Tag   = TSItemDisplayStyle.Text;
      m_tsCustDispStyle.DropDownItems.Add(tsMenuItem); 

      tsMenuItem       = new ToolStripMenuItem();
      tsMenuItem.Text  = CXResMan.RM.GetString("cmdMainTBCustItemDispIm");
      tsMenuItem.Tag   = TSItemDisplayStyle.Image;
      m_tsCustDispStyle.DropDownItems.Add(tsMenuItem); 
    
      tsMenuItem       = new ToolStripMenuItem();
      tsMenuItem.Text  = CXResMan.RM.GetString("cmdMainTBCustItemDispImTxtBtm");
      tsMenuItem.Tag   = TSItemDisplayStyle.ImageAndTextBottom;
      m_tsCustDispStyle.DropDownItems.Add(tsMenuItem);

      tsMenuItem       = new ToolStripMenuItem();
      tsMenuItem.Text  = CXResMan.RM.GetString("cmdMainTBCustItemDispImTxtRgt");
      tsMenuItem.Tag   = TSItemDisplayStyle.ImageAndTextRight;
      m_tsCustDispStyle.DropDownItems.Add(tsMenuItem);
      
      // Now attch events
      m_tsCustDispStyle.DropDownItemClicked += new ToolStripItemClickedEventHandler(this.OnDropDownItemClicked_itemDispMode);

      // Add control to the toolbar
      Items.Add(m_tsCustDispStyle); 


      // Now do setup work
      SyncMenuItemsWithDispMode();

    }


    private void InitCustomizeTBAlignment() {

      // Init
      m_tsCustTBAlign = new ToolStripDropDownButton(CXResMan.RM.GetString("cmdMainTBCustTBAlign"));

      m_tsCustTBAlign.Overflow = ToolStripItemOverflow.Always;
      ToolStripDropDownMenu  tstDDn = m_tsCustTBAlign.DropDown as ToolStripDropDownMenu;
      if (tstDDn != null) {
        tstDDn.ShowCheckMargin = false;
        tstDDn.ShowImageMargin = true;
      }

      ToolStripMenuItem   tsMenuItem;

      tsMenuItem       = new ToolStripMenuItem();
      tsMenuItem.Text  = CXResMan.RM.GetString("cmdMainTBCustTBAlignTopTxt");
      // The Tag holds the alignment that the click handler passes to the controller; every item
      // here must carry an Alignment tag.
      tsMenuItem.Tag   = Alignment.Top;
      m_tsCustTBAlign.DropDownItems.Add(tsMenuItem); 

      tsMenuItem       = new ToolStripMenuItem();
      tsMenuItem.Text  = CXResMan.RM.GetString("cmdMainTBCustTBAlignLeftTxt");
      tsMenuItem.Tag   = Alignment.Left;
      m_tsCustTBAlign.DropDownItems.Add(tsMenuItem); 
    
      tsMenuItem       = new ToolStripMenuItem();
      tsMenuItem.Text  = CXResMan.RM.GetString("cmdMainTBCustTBAlignRightTxt");
      tsMenuItem.Tag   = Alignment.Right;
      m_tsCustTBAlign.DropDownItems.Add(tsMenuItem);

      tsMenuItem       = new ToolStripMenuItem();
      tsMenuItem.Text  = CXResMan.RM.GetString("cmdMainTBCustTBAlignBottomTxt");
      tsMenuItem.Tag   = Alignment.Bottom;
      m_tsCustTBAlign.DropDownItems.Add(tsMenuItem);      
      
      // Now attch events
      m_tsCustTBAlign.DropDownOpening += new EventHandler(this.OnDropDownOpening_tsCustTBAlign);
      m_tsCustTBAlign.DropDownItemClicked += new ToolStripItemClickedEventHandler(this.OnDropDownItemClicked_tsCustTBAlign);

      // Add control to the toolbar
      Items.Add(m_tsCustTBAlign);

    }

    #region SAVE and RESTORE APP STATE
    /// <summary>Save most recent state of the tool bar to storage module. 
    /// 
    /// </summary>
    /// <param name="al"></param>
    /// <param name="propStore"></param>
    internal virtual void saveState(ArrayList al, ICXPropStorage propStore) {

      // Copies the key path so adding this toolbar's name does not change the caller's list.
      ArrayList  lal = new ArrayList(al);
      lal.Add(m_name);

      // The path plus the toolbar name keys the settings, so two toolbars with different names
      // keep separate values.
      propStore.setPropertyValue(lal, "MainVisEls", GetVisibleElementNames());
      propStore.setPropertyValue(lal, "ItDispStyle", ItemDisplayStyle.ToString());
    }

    /// <param name="al"></param>
    /// <param name="propStore"></param>
    internal virtual void restoreState(ArrayList al, ICXPropStorage propStore) {

      ArrayList  lal = new ArrayList(al);
      lal.Add(m_name);

      // Visiblie Elements
      string   visElList = propStore.getPropertyValue(lal, "MainVisEls", STN_TBMAIN_VISELEMENTS);
      // Needs SetCustomizable to have run first, because m_subToolBarCmd is dereferenced.
      SetVisibleElements(visElList);

      // Item Display Style
      string   itStyStr = propStore.getPropertyValue(lal, "ItDispStyle", TSItemDisplayStyle.Image.ToString());
      // An unknown or damaged saved string falls back to Image instead of failing.
      TSItemDisplayStyle   itSty = CXStringUtil.StringToEnum<TSItemDisplayStyle>(itStyStr, TSItemDisplayStyle.Image);
      ItemDisplayStyle = itSty;

    }

    #endregion
    #endregion


    #region Properties
    public string L_Name {
      get {return m_name;}
    }
    
    internal CXTSStripItemGroup MainTSItemGroup {
      get {return m_mainTSItemGroup;}
    }


    /// <summary>
    /// Init main tool bar as customizeable tool bar.
    /// </summary>
    /// <param name="aToolBarCtlr"></param>
    /// <param name="aSubToolBarCmd"></param>
    /// <param name="aTSItemGroup"></param>
    public void SetCustomizable(ICToolBarController aToolBarCtlr, SubToolBarCmd aSubToolBarCmd, CXTSStripItemGroup aTSItemGroup) {

      // The controller is required; the sub toolbar command and item group are not checked here,
      // but m_subToolBarCmd is dereferenced a few lines below.
      if (aToolBarCtlr == null) {
        throw new ArgumentNullException("ToolBarCtlr");
      }
      m_toolBarCtlr = aToolBarCtlr;

      m_subToolBarCmd = aSubToolBarCmd;
      
      m_mainTSItemGroup = aTSItemGroup;


      // Get child tool strip (sub tool bar) tool strip items as a list.
      List<ToolStripItem> tsItemList = GetSubToolBarTSItems();


      // Insert position is just after the sub toolbar command; if that item is not in Items,
      // IndexOf returns -1 and the position becomes 0.
      int   subToolBarInsertNo = Items.IndexOf(m_subToolBarCmd.ToolStripItem) + 1; 
      m_subToolBarCmd.TSSubToolBar.InitWith(aTSItemGroup, tsItemList, STN_TBMAIN_VISELEMENTS, subToolBarInsertNo, m_currItemDispStyle);

      // Init customize controls
      InitCustomizeItems();

      // Syn Item padding & display in all controls that belong to this tool bar
      SetItemPadding();
      
    }


    /// <summary>
    /// Get cild tool strip items (sub tool bar tool strip items) as a list.
    /// Child tool bar items component of parent tool strip (the tool bar). 
    /// </summary>
    /// <returns></returns>
    private List<ToolStripItem> GetSubToolBarTSItems() {
      List<ToolStripItem>    tsItemList = new List<ToolStripItem>();

      // Recurd all tool strip items that belong to sub toolbar
      bool found = false;
      // Collects every item after the first item whose Tag is the sub toolbar command; if none
      // matches, the list stays empty.
      foreach (ToolStripItem tsIm in Items) {
        if (!found) {
          // Sub tool bar cmd will be between preceding commands and following commands
          // Look for Sub tool bar command 
          if (tsIm.Tag == m_subToolBarCmd) {
            found = true;
          }
        } else {
          // Add tool strip items after the sub tool bar cmd 
          tsItemList.Add(tsIm);
        }

      } // end - foreach 


      return tsItemList;
    }



    /// <summary>
    /// Only allowed to be set for the toolbar controlled by the toolbar container.
    /// </summary>
    /// <param name="aCommaSepElList"></param>
    public void SetVisibleElements(string aCommaSepElList) {
      m_subToolBarCmd.TSSubToolBar.SetVisibleElements(aCommaSepElList);
    }


    public string GetVisibleElementNames() {
      return m_subToolBarCmd.TSSubToolBar.GetVisibleElementNames();
    }

    #endregion


    #region Virtual Properties
    public virtual TSItemDisplayStyle ItemDisplayStyle {
      get {return m_currItemDispStyle;}
      set {
        // Assigning the current style is a no-op, so no relayout happens.
        if (value != m_currItemDispStyle) {
          m_currItemDispStyle = value;

          // Layout is suspended while every item changes style, then one layout pass runs at the
          // end.
          this.SuspendLayout();

          SyncItemsWithDispMode();
          SyncMenuItemsWithDispMode();

          m_subToolBarCmd.TSSubToolBar.SetMainItemDisplayStyle(m_currItemDispStyle, false);

          this.ResumeLayout(false);
          this.PerformLayout();
        }
      }
    }
    #endregion


    #region Methods
    /// <summary>If Main window's Status Bar visiblity is changed and set the new 
    /// visibility state by script than updating the toolbar status bar visibility
    /// setting is necessary.
    /// </summary>
    internal void SyncStatusBarVisible() {
      if ((m_tsbtnStatusBarVis != null) && (m_toolBarCtlr != null)) {
        m_tsbtnStatusBarVis.Checked = m_toolBarCtlr.StatusBarVisible;
      }
    }


    #endregion


    #region Virtual Methods
    protected virtual bool IsUserToolBarElement(ToolStripItem aTsItem) {
      // The three customise items keep their own text-only or drop down style and are excluded
      // from display style changes.
      return ((aTsItem != m_tsCustDispStyle) && (aTsItem != m_tsCustTBAlign) && (aTsItem != m_tsbtnStatusBarVis));
    }


    private void SyncItemsWithDispMode() {
      foreach (ToolStripItem tempTSItem in Items) {
        if (IsUserToolBarElement(tempTSItem)) {
          CXTSUtil.SetItemDisplayStyle(tempTSItem, m_currItemDispStyle);
        }
      }
    }


    private void SyncMenuItemsWithDispMode() {
      ToolStripMenuItem  tsMenuIt;
      TSItemDisplayStyle tsDisMo;

      foreach (ToolStripItem tempTSItem in m_tsCustDispStyle.DropDownItems) {
        tsMenuIt = tempTSItem as ToolStripMenuItem;
        if (tsMenuIt != null) {
          // Unboxing throws if any menu item has a Tag that is not a TSItemDisplayStyle.
          tsDisMo = (TSItemDisplayStyle)tsMenuIt.Tag;
          tsMenuIt.Checked = (tsDisMo == m_currItemDispStyle);
        }
      }
    }


    private void SyncMenuItemsWithTBAlignment() {

        // Without a controller, Top is shown as checked.
        Alignment currAlignment = Alignment.Top;

      if (m_toolBarCtlr != null) {
        currAlignment = m_toolBarCtlr.GetToolStripAlignment(this);
      }

      ToolStripMenuItem  tsMenuIt;
      Alignment         tbAlignment;

      foreach (ToolStripItem tempTSItem in m_tsCustTBAlign.DropDownItems) {
        tsMenuIt = tempTSItem as ToolStripMenuItem;
        if (tsMenuIt != null) {
          tbAlignment = (Alignment)tsMenuIt.Tag;

          tsMenuIt.Checked = (tbAlignment == currAlignment);
        }
      }
    }


    /// <summary>Set main toolbar margin and padding depends on the orientation
    /// of the toolbar.
    /// </summary>
    private bool SetPadding() {
      // Returns true only when the padding really changed, which lets callers skip an extra
      // repaint.
      bool   toolBarPaddingChanged = false;

      Padding tbPadding = Padding.Empty;

      // Horizontal padding leaves the right side 0 and vertical padding leaves the bottom 0, so no
      // gap follows the last item.
      if (Orientation == Orientation.Horizontal) {
        tbPadding = new Padding(CXUITheme.ToolStrips.MainToolbar.HorizontalHPad, 
                                CXUITheme.ToolStrips.MainToolbar.HorizontalVPad,
                                0,
                                CXUITheme.ToolStrips.MainToolbar.HorizontalVPad);
      } else {
        tbPadding = new Padding(CXUITheme.ToolStrips.MainToolbar.VerticalHPad, 
                                CXUITheme.ToolStrips.MainToolbar.VerticalVPad,
                                CXUITheme.ToolStrips.MainToolbar.VerticalHPad,
                                0);
      }

      if (!this.Padding.Equals(tbPadding)) {
        this.Padding = tbPadding;
        toolBarPaddingChanged = true;
      }

      return toolBarPaddingChanged;
    }


    internal void SetItemPadding() {
      CXTSUtil.SetItemPadding(this, null);
    }
    #endregion


    #region Handling Events
    protected override void OnClick(EventArgs e) {
      
      base.OnClick(e);

      // Set type help for the help system
      CXWinApplication.CurrentApplication.HelpManager.setTypeHelp((this.GetType()));
    }
    
    
    private void OnDropDownItemClicked_itemDispMode(object sender, ToolStripItemClickedEventArgs e) {
      ItemDisplayStyle = (TSItemDisplayStyle)(e.ClickedItem.Tag);
    }
    
    
    private void OnDropDownItemClicked_tsCustTBAlign(object sender, ToolStripItemClickedEventArgs e) {
      if (m_toolBarCtlr != null) {
        Alignment  tsAlign = (Alignment)e.ClickedItem.Tag;
        // Docking can change orientation, so padding is recomputed after the move.
        m_toolBarCtlr.AssignToolStripToPanel(tsAlign, this);

        // The main tool bar padding depends on its Orientation. Need to call it.
        SetPadding();
      }
    }


    private void OnDropDownOpening_tsCustTBAlign(object sender, EventArgs e) {
      SyncMenuItemsWithTBAlignment();
    }

  
    private void OnToolStripStyleChanged_Theme(object sender, EventArgs e) {

      // Setting new padding already relays out and repaints; otherwise the style change still
      // needs a full invalidate including children.
      if (!SetPadding()) {
        Invalidate(true);
      }
    }


    private void TSbtnStatusBarVis_OnClick(object sender, EventArgs e) {
      if (m_toolBarCtlr != null) {
        // The button is toggled manually because it is a plain ToolStripButton without
        // CheckOnClick.
        m_tsbtnStatusBarVis.Checked = !m_tsbtnStatusBarVis.Checked;
        m_toolBarCtlr.StatusBarVisible = m_tsbtnStatusBarVis.Checked;
      }
    }
    #endregion

  
  }
}
