using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Valrozo.CYREZA.Cmd;

namespace Valrozo.CYREZA.Ctls.ToolStrip {
  #region xConfigureTSItemList
  /// <summary>
  /// Keeps each toolbar item with its main/overflow flag in insertion order, plus two lazily built
  /// caches. The total cache covers every item and the sub cache covers overflow items only. A
  /// count of -1 marks a cache as stale.
  /// </summary>
  public class CXConfigureTSItemList {
    #region events
    private CXTSItemVisibleChangedEventHandler m_tsItemVisibleChanged;  
    public event CXTSItemVisibleChangedEventHandler TSItemVisibleChangedEvent {
      // Synchronized accessors lock the instance, so subscribing and unsubscribing from several
      // threads cannot lose a handler.
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { m_tsItemVisibleChanged += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { m_tsItemVisibleChanged -= value; }
    }
    #endregion //events

    #region constructor
    public CXConfigureTSItemList() { L_Init(); }
    #endregion //constructor

    #region member variables
    /// <summary>
    /// Insertion order is the toolbar order; group runs and insert indices are computed from it.
    /// </summary>
    List<ItemEntry> m_innerList;
    /// <summary>
    /// Positions on the main toolbar held by something other than these items; GetInsertIndex skips
    /// over them.
    /// </summary>
    List<int> m_reservedIndices;
    /// <summary>
    /// -1 means the total cache must be rebuilt before use.
    /// </summary>
    int m_sepCount;
    List<string> m_groupNames;
    Dictionary<string, int> m_grpItemCounts;
    /// <summary>
    /// -1 means the sub cache must be rebuilt before use.
    /// </summary>
    int m_subItemCount;
    List<string> m_subGroupNames;
    Dictionary<string, int> m_subGrpItemCounts;
    List<ToolStripItem> m_subToolBarItems;
    #endregion //member variables

    #region init
    private void L_Init() {
      m_innerList = new List<ItemEntry>();
      m_reservedIndices = new List<int>();
      m_groupNames = new List<string>();
      m_grpItemCounts = new Dictionary<string, int>();
      m_subGroupNames = new List<string>();
      m_subGrpItemCounts = new Dictionary<string, int>();
      m_subToolBarItems = new List<ToolStripItem>();
      InitTotalCacheValues();
      InitSubCacheValues();
    }

    /// <summary>
    /// Only clears when the cache is filled. This makes repeated resets cheap. It also covers the
    /// first call from L_Init, where the field still holds 0 and is set to -1 here.
    /// </summary>
    private void InitTotalCacheValues() {
      if (m_sepCount >= 0) {
        m_sepCount = -1;
        m_groupNames.Clear();
        m_grpItemCounts.Clear();
      }
    }

    /// <summary>
    /// Same rule as InitTotalCacheValues, applied to the overflow cache.
    /// </summary>
    private void InitSubCacheValues() {
      if (m_subItemCount >= 0) {
        m_subItemCount = -1;
        m_subGroupNames.Clear();
        m_subGrpItemCounts.Clear();
        m_subToolBarItems.Clear();
      }
    }
    #endregion //init

    #region public methods
    /// <summary>
    /// Adding changes both the item set and the overflow set, so both caches become stale.
    /// </summary>
    public void AddItem(ToolStripItem aTSItem, bool isOnMainToolBar) {
      m_innerList.Add(new ItemEntry(aTSItem, isOnMainToolBar));
      InitTotalCacheValues();
      InitSubCacheValues();
    }

    /// <summary>
    /// Not deduplicated. A duplicated value is still removed only once per scan in GetInsertIndex.
    /// </summary>
    public void AddReservedIndex(int anIndex) {
      m_reservedIndices.Add(anIndex);
    }

    /// <summary>
    /// Should be called after all items are added via AddItem!
    /// </summary>
    public int ItemCount { get { return m_innerList.Count; } }

    public int SeparatorCount {
      get {
        if (m_sepCount < 0) {
          FillTotalCacheValues();
        }
        return m_sepCount;
      }
    }

    /// <summary>
    /// Returns the cached list itself, so a later reset clears it under any caller still holding
    /// it.
    /// </summary>
    public List<string> ToolBarItemGroupNames {
      get {
        if (m_sepCount < 0) {
          FillTotalCacheValues();
        }
        return m_groupNames;
      }    
    }

    public List<ToolStripItem> GetItems() {
      List<ToolStripItem> retVal = new List<ToolStripItem>();
      foreach (ItemEntry itemEntry in m_innerList) {
        retVal.Add(itemEntry.TSItem);
      }
      return retVal;
    }

    /// <summary>
    /// Returns the count of all available items that belong to the passed group.
    /// </summary>
    public int GetGroupItemCount(string aGroupName) {
      int retVal = 0;
      if (m_sepCount < 0) {
        FillTotalCacheValues();
      }
      // TryGetValue leaves 0 for an unknown group or a null-free miss.
      m_grpItemCounts.TryGetValue(aGroupName, out retVal);
      return retVal;
    }

    /// <summary>
    /// Returns the highest count of all available items from the maximal filled groups.
    /// </summary>
    public int GetMaxGroupItemCount() {
      // 0 when there are no grouped items at all.
      int retVal = 0;
      if (m_sepCount < 0) {
        FillTotalCacheValues();
      }
      foreach (int groupCount in m_grpItemCounts.Values) {
        retVal = Math.Max(retVal, groupCount); 
      }
      return retVal;
    }

    /// <summary>
    /// Checks only the first entry. False for an empty list.
    /// </summary>
    public bool IsFirstItemSeparator {
      get {
        bool retVal = false;
        if (m_innerList.Count > 0) {
          retVal = (m_innerList[0].TSItem is ToolStripSeparator);
        }
        return retVal;
      }
    }

    public int SubToolBarItemCount { 
      get {
        if (m_subItemCount < 0) {
          FillSubCacheValues();
        }
        return m_subItemCount;
      }
    }

    public List<string> SubToolBarItemGroupNames {
      get {
        if (m_subItemCount < 0) {
          FillSubCacheValues();
        }
        return m_subGroupNames;
      }
    }

    /// <summary>
    /// Same live-list rule as ToolBarItemGroupNames; the list is cleared when the sub cache is
    /// reset.
    /// </summary>
    public List<ToolStripItem> SubToolBarItems {
      get {
        if (m_subItemCount < 0) {
          FillSubCacheValues();
        }
        return m_subToolBarItems;
      }    
    }

    public int GetSubGroupItemCount(string aGroupName) {
      int retVal = 0;
      if (m_subItemCount < 0) {
        FillSubCacheValues();
      }
      m_subGrpItemCounts.TryGetValue(aGroupName, out retVal);
      return retVal;
    } 

    /// <summary>
    /// Returns: List of all items on the main toolbar
    /// </summary> 
    public List<ToolStripItem> GetAllItemsOnMainToolBar() {
      List<ToolStripItem> retVal = new List<ToolStripItem>();
      foreach (ItemEntry itemEntry in m_innerList) {
        if (itemEntry.IsOnMainToolBar) {
          retVal.Add(itemEntry.TSItem);
        }
      }
      return retVal;
    }

    /// <summary>
    /// Returns: Information If the passed TSItem is on the main toolbar.
    /// </summary> 
    public bool IsOnMainToolBar(ToolStripItem aTSItem) {
      // An item that was never added reports false rather than failing.
      bool retVal = false;
      foreach (ItemEntry itemEntry in m_innerList) {
        if (itemEntry.TSItem == aTSItem) {
          retVal = itemEntry.IsOnMainToolBar;
          break;
        }
      }
      return retVal;
    }

    /// <summary>
    /// This method searches for ItemEntry's which coresponds to passed toolbar items and
    /// sets the according flags. Any ItemEntry that is not contained in the passed array
    /// will be positioned on the sub toolbar.
    ///
    /// Note: Do NOT call this method in your ctor as the controls are created with
    ///       input from this ItemList! If you do that, your will potentially get
    ///       a null-pointer exception.
    /// </summary>
    /// <param name="anItemList">The names of the items on the main toolbar; null: all on</param>
    public void SetOnMainToolBar(string[] anItemList) {
      // Items are matched by Name, so two items sharing a name both follow the same entry in the
      // array.
      foreach (ItemEntry itemEntry in m_innerList) {
        bool isOnMainToolBar = false;
        if (anItemList != null) {
          for (int i = 0; i < anItemList.Length; i++) {
            if (itemEntry.TSItem.Name == anItemList[i]) {
              isOnMainToolBar = true;
              break;
            }
          }
        }
        else {
          isOnMainToolBar = true;
        }
        // Only a real change resets the sub cache and raises the event. The reset runs first, so
        // handlers already read fresh overflow data. The total cache ignores placement and stays
        // valid.
        if (itemEntry.IsOnMainToolBar != isOnMainToolBar) {
          itemEntry.IsOnMainToolBar = isOnMainToolBar;
          InitSubCacheValues();
          FireTSItemVisibleChanged(itemEntry.TSItem, isOnMainToolBar);
        }
      }
    }    

    /// <summary>
    /// Only the first item with this name is changed. An unknown name does nothing and raises no
    /// event.
    /// </summary>
    public void SetOnMainToolBar(string anItemName, bool onMainToolBar) {
      ItemEntry retItemEntry = null;
      foreach (ItemEntry itemEntry in m_innerList) {
        if (itemEntry.TSItem.Name == anItemName) {
          retItemEntry = itemEntry;
          break;
        }
      }
      if (retItemEntry != null) {
        if (retItemEntry.IsOnMainToolBar != onMainToolBar) {
          retItemEntry.IsOnMainToolBar = onMainToolBar;
          InitSubCacheValues();
          FireTSItemVisibleChanged(retItemEntry.TSItem, onMainToolBar);
        }
      }
    }

    /// <summary>
    /// This method searches for ItemEntry's which coresponds to passed toolbar item and
    /// sets the according flag.
    ///
    /// Note: Do NOT call this method in your ctor as the controls are created with
    ///       input from this ItemList! If you do that, your will potentially get
    ///       a null-pointer exception.
    /// </summary>
    public void SetOnMainToolBar(ToolStripItem aTSItem, bool onMainToolBar) {
      // Matches by reference. An item that is not in the list is ignored.
      ItemEntry retItemEntry = null;
      foreach (ItemEntry itemEntry in m_innerList) {
        if (itemEntry.TSItem == aTSItem) {
          retItemEntry = itemEntry;
          break;
        }
      }
      if (retItemEntry != null) {
        if (retItemEntry.IsOnMainToolBar != onMainToolBar) {
          retItemEntry.IsOnMainToolBar = onMainToolBar;
          InitSubCacheValues();
          FireTSItemVisibleChanged(retItemEntry.TSItem, onMainToolBar);
        }
      }
    }

    /// <summary>
    /// Counts main-toolbar items before aTSItem, plus reserved slots. Returns -1 if the item is not
    /// in the list. A reserved index is a position in the full item list, reserved slots and overflow
    /// items included; it is consumed when the walk reaches that position, together with any run of
    /// reserved slots that follows. Example: reserved {0,1} with items A, B both on main gives 2 for A
    /// and 3 for B.
    /// </summary>
    public int GetInsertIndex(ToolStripItem aTSItem) {
      int retVal = 0;
      // Works on a copy so that consuming reserved indices leaves the stored list intact for later
      // calls.
      System.Collections.Generic.List<int> reservedIndices = new System.Collections.Generic.List<int>(m_reservedIndices.Count);
      foreach (int value in m_reservedIndices) {
        reservedIndices.Add(value);
      }
      bool found = false;
      for (int i = 0; i < m_innerList.Count; i++) {
        // Consumes a whole run of consecutive reserved slots starting at the full-list position of
        // item i, which is i plus the reserved slots consumed so far.
        for (int j = i + m_reservedIndices.Count - reservedIndices.Count; reservedIndices.Contains((int)j); j++) {
          reservedIndices.Remove((int)j);
          retVal++;
        }
        if (m_innerList[i].TSItem == aTSItem) {
          found = true;
          break;
        }
        // An overflow item takes no slot, so it does not push later items right.
        if (m_innerList[i].IsOnMainToolBar) {
          retVal++;
        }
      }
      if (!found) {
        retVal = -1;
      }
      return retVal;
    }
    
    #endregion //public methods

    #region private methods
    /// <summary>
    /// Groups are runs of consecutive items with the same ToolbarGroupName. Each group must form
    /// one run, because a name that reappears after another group makes Dictionary.Add throw.
    /// Separators are counted but do not end a run. Items whose Tag is not a CXGenericCommand are
    /// skipped entirely.
    /// </summary>
    private void FillTotalCacheValues() {
      string group = null;
      m_sepCount = 0;
      int currGroupItemCount = 0;
      foreach (ItemEntry itemEntry in m_innerList) {
        if (itemEntry.TSItem is ToolStripSeparator) {
          m_sepCount++;
        } else {
          CXGenericCommand genCmd = itemEntry.TSItem.Tag as CXGenericCommand;
          if (genCmd != null) {
            string itemGroup = genCmd.ToolbarGroupName;
            if (currGroupItemCount == 0) {
              group = itemGroup;
            } else {
              if (group != itemGroup) {
                m_groupNames.Add(group);
                m_grpItemCounts.Add(group, currGroupItemCount);
                group = itemGroup;
                currGroupItemCount = 0;
              }
            }
            currGroupItemCount++;
          }
        }
      }
      // Flushes the last open run. Nothing is added when no item carried a command.
      if (currGroupItemCount > 0) {
        m_groupNames.Add(group);
        m_grpItemCounts.Add(group, currGroupItemCount);
      }
    }
    
    /// <summary>
    /// Same run rule as FillTotalCacheValues, but only for overflow items that carry a command.
    /// Separators and untagged items are left out of the count, names and item list.
    /// </summary>
    private void FillSubCacheValues() {
      string group = null;
      m_subItemCount = 0; //this includes NO separators
      int currGroupItemCount = 0;
      foreach (ItemEntry itemEntry in m_innerList) {
        if (!itemEntry.IsOnMainToolBar) {
          CXGenericCommand genCmd = itemEntry.TSItem.Tag as CXGenericCommand;
          if (genCmd != null) {
            string itemGroup = genCmd.ToolbarGroupName;
            // m_subItemCount is 0 only before the first counted item, so this starts the first
            // group.
            if (m_subItemCount == 0) {
              group = itemGroup;
            } else {
              if (group != itemGroup) {
                m_subGroupNames.Add(group);
                m_subGrpItemCounts.Add(group, currGroupItemCount);
                group = itemGroup;
                currGroupItemCount = 0;
              }
            }
            currGroupItemCount++;
            m_subItemCount++; //this includes NO separators
            m_subToolBarItems.Add(itemEntry.TSItem);
          }
        }
      }
      if (m_subItemCount > 0) {
        m_subGroupNames.Add(group);
        m_subGrpItemCounts.Add(group, currGroupItemCount);
      }
    }

    private void FireTSItemVisibleChanged(ToolStripItem aTSItem, bool isOnMainToolBar) {
      OnTSItemVisibleChangedEvent(new CXTSItemVisibleChangedEventArgs(aTSItem, isOnMainToolBar));
    }

    private void OnTSItemVisibleChangedEvent(CXTSItemVisibleChangedEventArgs e) {
      // No subscribers is allowed and simply raises nothing.
      if (m_tsItemVisibleChanged != null) {
        m_tsItemVisibleChanged(this, e);
      }
    }
    #endregion //private methods

    #region private classes
    /// <summary>
    /// Mutable entry. The item reference is fixed, and only the placement flag changes.
    /// </summary>
    internal class ItemEntry {
      internal ItemEntry(ToolStripItem aTSItem, bool isOnMainToolBar) { m_tsItem = aTSItem; m_isOnMainToolBar = isOnMainToolBar; }
      internal ToolStripItem TSItem { get { return m_tsItem; } }
      internal bool IsOnMainToolBar {
        get { return m_isOnMainToolBar; }
        set { if (m_isOnMainToolBar != value) { m_isOnMainToolBar = value; } }
      }
      private ToolStripItem m_tsItem;
      private bool m_isOnMainToolBar;
    }
    #endregion //private classes
  }
  #endregion //xConfigureTSItemList

  #region xTSItemVisibleChangedEventArgs
  public class CXTSItemVisibleChangedEventArgs:EventArgs {
    public CXTSItemVisibleChangedEventArgs(ToolStripItem aTSItem, bool isOnMainToolBar) { m_tsItem = aTSItem; m_isOnMainToolBar = isOnMainToolBar; }
    public ToolStripItem TSItem { get { return m_tsItem; } }
    public bool IsOnMainToolBar { get { return m_isOnMainToolBar; } }
    
    private ToolStripItem m_tsItem;
    private bool m_isOnMainToolBar;
  }
  #endregion //xTSItemVisibleChangedEventArgs
}
