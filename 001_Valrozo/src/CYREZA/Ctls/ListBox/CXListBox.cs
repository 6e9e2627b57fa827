using System;
using System.Drawing;
using System.Windows.Forms;

using Valrozo.CYREZA.Form;
using Valrozo.CYREZA.Ctls.Table.Model;
using Valrozo.CYREZA.Ctls.Table.UI;
using Valrozo.CYREZA.Ctls.Table.UI.Renderer;
using Valrozo.CYREZA.Ctls.Table.UI.Editor;
using Valrozo.CYREZA.Theme;

namespace Valrozo.CYREZA.Ctls.ListBox
  {
  /**
  A <code>CXListBox</code> represents a basic checking list box user control which is independent of MS Windows controls and based on the CRoadX STN UI table control concepts.  
  @ingroup STNUICtls  
  @see CXGenTableModel
  @see CXGenTableColsModel
  @see CXGenTableView
  @see CXGenTableCellViewController
  **/
  public class CXListBox : CXGenSubFormControl
  {
  #region Events
   /**
   Occurs when tables implementation item manually has been manually selected.
   **/
   public event EventHandler ItemManSelectedEvent; 
   #endregion //Events

  #region public
  #region construction / destruction
  /**
  Creates a new instance of this class. 
  **/
  public CXListBox()
  {
   InitializeComponent();
   L_Init(null, null);
  }

  /**
  Creates a new instance of this class. 
  @param anItemRend The item cell renderer.
  **/
  public CXListBox(ICXTableCellRenderer anItemRend)
  {
   InitializeComponent();
   L_Init(null, anItemRend);
  }

  /**
  Creates a new instance of this class. 
  @param aGenTblModel The general table model. 
  **/
  public CXListBox(CXGenTableModel aGenTblModel)
  {
   InitializeComponent();
   L_Init(aGenTblModel, null);
  }

  /**
  Creates a new instance of this class. 
  @param aGenTblModel The general table model.
  @param anItemRend The item cell renderer.
  **/
  public CXListBox(CXGenTableModel aGenTblModel, ICXTableCellRenderer anItemRend)
  {
   InitializeComponent();
   L_Init(aGenTblModel, anItemRend);
  }

  /**
  Cleans up any resources being used. 
  @param disposing true if managed resources should be disposed; otherwise, false. 
  **/
  protected override void Dispose( bool disposing )
  {
   if( disposing )
    {
     if (components != null) 
      components.Dispose();
    }
   base.Dispose( disposing );
  }

  /**
  Disposes this instance and all it's control and members.	
  **/
  public override void L_Dispose()
  {
   if(!L_Disposed)
    {
     // Handlers are removed before the columns model and view are disposed so no event reaches a
     // half-disposed list box.
     DataView.DataTableSizeChangedEvent -= new CXDataTableSizeChangedEventHandler(this.OnDataTableSizeCha_itemTable);
     DataView.EditingEndedEvent -= new CXEditingEndedEventHandler(this.OnEditingEnded_itemTable);

     DataView.L_KeyDownEvent -= new CXKeyDownEventHandler(this.OnL_KeyDown_dataView);
     DataView.LostFocus -= new EventHandler(this.OnLostFocus_dataView);

     // Only a renderer created by this list box is disposed; one passed in by the caller stays
     // owned by the caller.
     if(!m_rendererSetByExternal)
      {
       DataView.ColsModel[0].CellRenderer.L_Dispose();
      }

     // The editor is always created internally in CreateTableColsModel, so it is always disposed
     // here.
     DataView.ColsModel[0].CellEditor.L_Dispose();
     DataView.ColsModel = null;

     m_stvListView.L_Dispose();

     // A table model passed in by the caller is left intact; only the internally created one is
     // disposed.
     if(!m_tblModelSetByExternal)
      {
       DataView.TableModel.L_Dispose();
      }

     base.L_Dispose();
    }
  }
   #endregion  //construction / destruction

  #region miscellaneous
  /**
  Returns the number of items.
  @returns The number of items.  
  **/  
  public int ItemCount
  {
   get
   {
    return DataView.RowCount;
   }
  }

  /**
  Selects the item wit the given index and unchecks all others.
  @param anItemIndex The index of the item to be selected.
  **/
  public void Check(int anItemIndex)
  { 
   // Selection is always in column 0, the single column of the list.
   DataView.ChangeSelectionWithHotCellSync(anItemIndex, 0, false, false, CXSelectionActor.Other);
  }

  /**
  Unchecks all items.
  **/
  public void UnCheckAll()
  { 
   DataView.ClearSelection();

   DataView.UnsetHotCell();
  }

  /**
  Selects the given item. 
  @param anItemIndex The index of the item to be selected.
  @remarks If <code>anItemIndex</code> is -1 the navigation position will be unset
  **/
  public void SelectItem(int anItemIndex)
  {
   // Any negative index clears the hot item rather than being rejected.
   if (anItemIndex < 0)
    DataView.UnsetHotCell();
   else
    DataView.SetHotCell(anItemIndex, 0);
  }

  /**
  Ensures that the given item is visible. 
  @param anItemIndex The index of the item to be made visible.
  **/
  public void EnsureItemVisibility(int anItemIndex)
  {
   DataView.EnsureCellVisibility(anItemIndex, 0);
  }

  /**
  Sets the focus to this list box. 
  **/
  public void SelectList()
  {
   DataView.Select();
  }
  #endregion  //miscellaneous
  #endregion  //public
  #region internal
   #region miscellaneous
   /**
   Gets and sets the maximum number of visible items.
   @value 0 No maximum is used. (Default)
   **/
   internal int MaxVisibleMenuItems
   {
    get {return m_maxVisibleItems;}
    set
     {
      // The preferred size event fires only on a real change, since the maximum affects preferred
      // height and width.
      if(m_maxVisibleItems != value)
       {
        m_maxVisibleItems = value;
        FireL_PreferredSizeChanged();
       }
     }
   }

   /**
   Sets the item view controller.
   @param viewController The new item view controller.
   **/
   internal void SetItemViewController(CXGenTableCellViewController viewController)
   {
    DataView.CellViewController = viewController;
   }

   /**
   Focuses the list, but do not set a checking for the current hot cell.
   @remarks This functionality was added to sucessfully deal with focusing the list box while using the auto complete feature of the auto complete text box.
   **/
   internal void L_Focus()
   {
    // Unlike Check, only focus moves; SelectFirstCellOnFocus is off, so focusing does not select
    // an item.
    DataView.Select();
   }

   /**
   Gets the currently selected item index.
   @returns The index of the currently selected item(s). <code>-1</code> if no item is currently selected.
   **/
   internal int GetCurrentSelectedItemIndex()
   {
    return DataView.RowSelectionModel.AnchIndex;
   }

   /**
   Gets the currently hot item index.
   @returns The index of the currently hot item. <code>-1</code> if no item is currently selected.
   **/
   internal int GetCurrentHotItemIndex()
   {
    return DataView.CurrentHotCellRow;
   }
   #endregion  //miscellaneous
  #endregion  //internal
  #region private

  #region constants
  //This width (pixels) the border has.
  /**
  This width (pixels) the border has.
  **/
  private static int STN_BORDERWIDTH = 2;

  //This space (pixels) between two cells.
  /**
  This space (pixels) between two cells.
  **/
  private static int STN_CELLSPACING = 1;
  #endregion  //constants

  #region variables
  //The scrollable tableview showing the cells of this list box.
  /**
  The scrollable tableview showing the cells of this list box.
  **/
  private CXScrollableTableView m_stvListView;

  //Required designer variable.
  private System.ComponentModel.Container components = null;

  //The maximum number of visible menu items.
  /**
  The maximum number of visible menu items.
  @value 0 No maximum is used. (Default)
  **/
  private int m_maxVisibleItems;

  //Set to true if external renderer has been set.
  /**
  Set to true if external renderer has been set.
  **/
  private bool m_rendererSetByExternal;

  //Set to true if external table model has been set.
  /**
  Set to true if external table model has been set.
  **/
  private bool m_tblModelSetByExternal;
  #endregion  //variables

   #region initialization
    #region generated code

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

    #endregion  //generated code
    #region private void L_Init(CXGenTableModel aGenTblModel, ICXTableCellRenderer anItemRend)
    /**
    Intializes new instances of this class.
    @param aGenTblModel Contains the general table mode. (Optional may be null)
    @param anItemRend The item cell renderer. May be null.
    **/
    private void L_Init(CXGenTableModel aGenTblModel, ICXTableCellRenderer anItemRend)
    {
     CXGenTableModel tbl = null;

     if(aGenTblModel != null) tbl = aGenTblModel;
     else tbl = new CXLBTableModel();

     // Remembers ownership so L_Dispose frees only models created here.
     m_tblModelSetByExternal = (aGenTblModel != null);

     m_stvListView = new CXScrollableTableView(null);
     // The view is configured as a menu table before its spacing, model and columns are set.
     DataView.InitAsMenuTable();

     DataView.GridLineWidth = 0;
     DataView.HCellSpacing = STN_CELLSPACING;
     DataView.VCellSpacing = STN_CELLSPACING;
     DataView.EnsureBottomMarginGridLine = false;
     DataView.EnsureRightMarginGridLine = false;
     DataView.ShowColHeaderGridLine = false;
     DataView.HotCellBorderEnabled = true;
     DataView.TableModel = tbl;
     // Automatic column syncing is off so the single custom column built here is not replaced from
     // the model.
     DataView.HasAutoSyncColModel = false;
     DataView.ColsModel = CreateTableColsModel(anItemRend);
     DataView.SelectFirstCellOnFocus = false;
     DataView.IndependentFixedWidthCalc = true;
     DataView.ResizeMode = ColResizeMode.ResizeOthersOff;

     // Initial size is the data table size plus 6 pixels, two border widths of 2 plus 2 more
     // pixels.
     Height = DataView.DataTableHeight + 6;
     Width = DataView.DataTableWidth + 6;

     DataView.DataTableSizeChangedEvent += new CXDataTableSizeChangedEventHandler(this.OnDataTableSizeCha_itemTable);
     DataView.EditingEndedEvent += new CXEditingEndedEventHandler(this.OnEditingEnded_itemTable);

     DataView.L_KeyDownEvent += new CXKeyDownEventHandler(this.OnL_KeyDown_dataView);
     DataView.LostFocus += new EventHandler(this.OnLostFocus_dataView);

     // The view sits inside a 2 pixel border on each side; OnResize keeps that inset.
     m_stvListView.Location = new Point(STN_BORDERWIDTH, STN_BORDERWIDTH);
     this.Controls.Add(m_stvListView);

     // Colors are applied after the view exists so the DataView branch of SetUIColors takes
     // effect.
     SetUIColors();

     m_maxVisibleItems = 0;
    }
    #endregion  //private void L_Init(CXGenTableModel aGenTblModel, ICXTableCellRenderer anItemRend)
    #region private CXSimpleTableColsModel CreateTableColsModel(ICXTableCellRenderer anItemRend)
    /**
    Creats a new tables columns model.
    @param anItemRend The item cell renderer.
    @return A new instance of a tables columns model.
    **/
    private CXSimpleTableColsModel CreateTableColsModel(ICXTableCellRenderer anItemRend)
    {
     CXSimpleTableColsModel tblColsMod = new CXSimpleTableColsModel();

     CXTableColumn  tcItem = new CXTableColumn(0);

     if(anItemRend == null) tcItem.CellRenderer = new CXLBItemRenderer(typeof(Object));
     else  tcItem.CellRenderer = anItemRend;

     // Set here so L_Dispose knows whether the renderer belongs to this list box.
     m_rendererSetByExternal = (anItemRend != null);

     tcItem.CellEditor = new CXImmediateEditor(typeof(Object));
     tcItem.AcceptsAutoInput = false;
     // The column width follows its cells, which GetPrefColumnWidth uses for the preferred width.
     tcItem.HasCellDependentFixedWidth = true;

     tblColsMod.addColumn(tcItem);

     return tblColsMod;
    }
    #endregion //private CXSimpleTableColsModel CreateTableColsModel(ICXTableCellRenderer anItemRend)
   #endregion //initialization

  #region properties
    #region Form related
    /**
    Gets the preferred size of this list box. 
    @returns The preferred size.
    @remarks This value needs not to be fixed neccessary.
    **/	
    public override Size L_PreferredSize
    {
     get 
     {
      // Preferred width is the column plus one cell spacing on each side.
      int width = DataView.GetPrefColumnWidth(0) + 2 * STN_CELLSPACING;
      int height = DataView.DataTableHeight;

      // When more items exist than may be shown, height stops at the bottom of the last allowed
      // item and a vertical scroll bar width is added. For example a maximum of 5 with 8 items
      // measures down to item index 4.
      if((m_maxVisibleItems > 0)&&(m_maxVisibleItems < this.ItemCount))
       {
        height = DataView.GetAbsFullCellRect(m_maxVisibleItems - 1, 0).Bottom + 1;
        width += m_stvListView.VScrollBarWidth;
       }

      // Adds a 2 pixel border on each side, so 4 pixels to each dimension.
      return new Size(width + 2 * STN_BORDERWIDTH, height + 2 * STN_BORDERWIDTH);
     }
    }

    /**
    Gets the extension width, in pixels, of the preferred size. 
    @returns The extension width, in pixels.
    **/
    public override int GetPrefWidthExtension()
     {
      // The scroll bar width is already included in L_PreferredSize in this case, so it must not
      // be added twice.
      if((m_maxVisibleItems > 0)&&(m_maxVisibleItems < this.ItemCount))
       {
        return 0;
       }  
      else
       {
        return base.GetPrefWidthExtension();
       }
     }

    #endregion  //Form related
  #endregion  //properties
  #region UITheme related
   /**
   Sets the UI specific colors.
   **/
   internal override void SetUIColors()
    {
     // The list box uses tool window colors and passes them on to the data view.
     this.BackColor = CXUITheme.Colors.ToolWindow.Value;
     this.ForeColor = CXUITheme.Colors.ToolWindowText.Value;

     if(DataView != null)
      {
       DataView.BackColor = this.BackColor;
       DataView.ForeColor = this.ForeColor;
      }
    }
   #endregion  //UITheme related

  #region helper
    #region DataView
    /**
    Gets the data view.
    @returns The data view.
    **/
    private CXTableView DataView
    {
     get 
     { 
      // All table operations go through the scrollable view's inner table, which exists from
      // L_Init onward.
      return m_stvListView.BasicDataView;
     }
    }
    #endregion  //DataView
    #region private bool PerformNavigation(int aKeyValue)
    /**
    Performs a navigation triggered by keys.
    @param aKeyValue The value of the key which triggered the event.
    @returns <code>true</code> if the navigation was performed and further actions should be stopped, <code>false</code> if a further handling should be done.
    **/
    private bool PerformNavigation(int aKeyValue)
    {
     bool handled = false;

     switch (aKeyValue) 
      {
       // Left and right key values are marked handled so horizontal keys do not move out of the
       // single column.
       case 37: // left (as well as right) key navigation supported by had to stay within menu.
       case 39:
        handled = true;
        break;
      }

     return handled;
    }
   #endregion  // private bool PerformNavigation(int aKeyValue)
  #endregion  //helper

  #region overrides
    #region protected override void OnResize(EventArgs e)
    /**
    Resizes the list box / menu child control if required.
    @param e Event data.
    **/
    protected override void OnResize(System.EventArgs e) 
     {
      base.OnResize(e);

      // The scroll view fills the control minus the 2 pixel border on each side.
      m_stvListView.Size = new Size(Width - 2 * STN_BORDERWIDTH, Height - 2 * STN_BORDERWIDTH);

      int colWidth = m_stvListView.Width - 2 * STN_CELLSPACING;

      if((m_maxVisibleItems > 0)&&(m_maxVisibleItems < this.ItemCount))  
       {
        colWidth -= m_stvListView.VScrollBarWidth; //Reserve vertical scroll bar otherwise there may be horizontal ones (due to width conditions below).
       }

      // The single column always takes the full inner width so items span the list.
      DataView.ColsModel[0].Width = colWidth;
     }
    #endregion  //protected override void OnResize(EventArgs e)
  #endregion  //overrides

  #region handlers
    #region item table

    private void OnDataTableSizeCha_itemTable(object sender, EventArgs e)
     {
      this.FireL_PreferredSizeChanged();
     }

    private void OnEditingEnded_itemTable(object sender, EventArgs e)
     {
      // Ending an edit by the immediate editor is reported as a manual item selection.
      OnItemManSelected(EventArgs.Empty);
     }

    #endregion  //item table
    #region data view / item table
   /**
   Reacts on a key down event.
   @param sender The object which is the event originator.
   @param kea The event data.
   **/
   private void OnL_KeyDown_dataView(object sender, CXKeyEventArgs kea)
   { 
    kea.Handled = PerformNavigation(kea.KeyValue);
   }

   /**
   Unsets the hot cell in selection mode.
   @param sender The object which is the event originator.
   @param e The event data.
   **/
   private void OnLostFocus_dataView(object sender, EventArgs e)
   {
    // Dropping the hot cell on focus loss hides the navigation marker while the list is inactive.
    DataView.UnsetHotCell();
   }
   #endregion  //item table

  #region Firing
  private void OnItemManSelected(System.EventArgs e)
  {
   if (ItemManSelectedEvent != null)
    ItemManSelectedEvent(this, e);
  }
  #endregion  //Firing
  #endregion  //handlers
  #endregion  //private
  }
  }
