/*
 * Presents one table row per entry of the globalizer's base dictionary, and pairs each row by ID
 * with an entry of an optional translation dictionary. Rows are built once at construction. After
 * that, the model follows the current project's component events to add, remove, re-pair and
 * refresh rows, firing matching table notifications. When a change may break the current order, it
 * clears the active column sort. Sorting by column 0 restores base dictionary order, and the other
 * columns use a value comparer. A sorted list of IDs is cached and dropped whenever base entries
 * are added, removed or renamed. L_Dispose unhooks the project events and disposes the rows.
 */
using System;
using System.Collections;

using Valrozo.Exc;
using Valrozo.Main;
using Valrozo.Model;
using Valrozo.Model.Globalization;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Ctls.Table.Model;
using Valrozo.CYREZA.Dialog.MessageBox;

namespace Valrozo.Ctls.Globalization.Editor {
  /**
   * <summary>This class handles the logic of the globalization model.</summary>
   */
 public class GlobalizeTableModel : CXGenTableModel {

    private Project m_project;
    private Globalizer m_globalizer;
    /// <summary>
    /// True for the editor variant, which shows a fourth column holding the translated value.
    /// </summary>
    private bool m_isEditorTable;
    /// <summary>
    /// GlobalizeTableRow objects, one per base dictionary entry, kept in the currently displayed
    /// order.
    /// </summary>
    private ArrayList m_rows;
    private GlobDictFile m_baseDictionary;
    private GlobDictFile m_translDictionary;
    /// <summary>
    /// Lazily built cache of base IDs in ascending order; null means it must be rebuilt.
    /// </summary>
    private string[] m_sortedTranslIDList;

    public GlobalizeTableModel(Globalizer aGlobalizer, bool anIsEditorTableState) {
      m_globalizer = aGlobalizer;
      m_isEditorTable = anIsEditorTableState;
      // m_globalizer must be set before this call, because InitDicts reads its base dictionary.
      L_Init();
    }

    /**
     * <summary>Releases any resources used by the component.</summary>
     */
    public override void L_Dispose() {
      if (!L_IsDisposed) {
        // Handlers are removed with the project captured in L_Init, so the project stops calling
        // into a disposed model.
        m_project.L_Components.ComponentAddedEvent -= new ComponentAddedEventHandler(OnCmpAdded_modelComps);
        m_project.L_Components.ComponentRemovedEvent -= new ComponentRemovedEventHandler(OnCmpRemoved_modelComps);
        m_project.ComponentPropertyChangedEvent -= new ComponentPropertyChangedEventHandler(OnCmpPropCha_proj);

        foreach (GlobalizeTableRow aRow in m_rows) aRow.L_Dispose();
        m_rows.Clear();
        m_globalizer = null;
        m_project = null;
        base.L_Dispose();
      }
    }

    private void L_Init() {
      m_rows = new ArrayList();
      // Rows are created in base dictionary order, which is exactly what the Historical ascending
      // sort state recorded next describes.
      InitDicts();
      SetCurrentSortValues(GetGTableColIndex(GlobTableColumn.Historical),
                            CXTableColumn.SortOrder.Asc);

      // The project that is current at construction is the one whose events are followed until
      // disposal.
      m_project = ProjHandler.Inst.CurrentProject;
      m_project.L_Components.ComponentAddedEvent += new ComponentAddedEventHandler(OnCmpAdded_modelComps);
      m_project.L_Components.ComponentRemovedEvent += new ComponentRemovedEventHandler(OnCmpRemoved_modelComps);
      m_project.ComponentPropertyChangedEvent += new ComponentPropertyChangedEventHandler(OnCmpPropCha_proj);
    }

    private void InitDicts() {
      m_baseDictionary = m_globalizer.BaseDictionary;
      if (m_baseDictionary != null) {
        // With no base dictionary the table stays empty, and SortHistorical does nothing.
        foreach (DictEntry aDEntry in m_baseDictionary.L_Components) m_rows.Add(new GlobalizeTableRow(this, aDEntry));
      }
    }


    #region -- Table model accessor overrides --

    public override int ColumnCount {
      get {
        if (m_isEditorTable) return 4; else return 3;
      }
    }

    public override int RowCount {
      get {
        return m_rows.Count;
      }
    }

    public override bool isCellEditable(int aRowIndex, int aColumnIndex) {
      bool hasChoice = false;
      if (m_isEditorTable) {
        // Column 0 (Historical) is never editable, and column 3 only when a translation dictionary
        // is set. For example, with no translation dictionary, columns 1 and 2 are editable and
        // column 3 is not.
        hasChoice = (aColumnIndex != 0 && (aColumnIndex != 3 || m_translDictionary != null));
      }
      else {
        hasChoice = (aColumnIndex != 0);
      }
      return hasChoice;
    }

    #endregion


    #region -- Table model override methods --

    public override object l_getValue(int aRowIndex, int aColumnIndex) {
      object retVal = null;
      // Out-of-range indices yield null instead of throwing.
      if (aRowIndex >= 0 && aRowIndex < RowCount) {
        GlobalizeTableRow aRow = m_rows[aRowIndex] as GlobalizeTableRow;
        if (aRow != null) retVal = aRow.GetValue(aColumnIndex);
      }
      return retVal;
    }

    public override void l_setValue(object aValue, int aRowIndex, int aColumnIndex) {
      if (aRowIndex >= 0 && aRowIndex < RowCount) {
        GlobalizeTableRow aRow = m_rows[aRowIndex] as GlobalizeTableRow;
        if (aRow != null) {
          try {
            // Only StnException from the row's SetValue is caught and shown as an input error; the
            // value must be a string or null for the cast.
            aRow.SetValue(aColumnIndex, (string)aValue, this);
          }
          catch(StnException ex) {
            CXMessageBox.ShowInputErrorMessage(ex);
          }
        }
      }
    }

    public override object l_getRowObject(int aRowIndex) {
      if (aRowIndex >= 0 && aRowIndex < m_rows.Count) return m_rows[aRowIndex];
      else return null;
    }

    #endregion


    #region -- Globalization specific methods --

    public Globalizer GlobalizeComp {
      get {
        return m_globalizer;
      }
    }

    public GlobDictFile BaseDictionary {
      get {
        return m_baseDictionary;
      }
    }

    public GlobDictFile TranslDictionary {
      get {
        return m_translDictionary;
      }
      set {
        // Assigning the dictionary already in use does nothing; any other value re-pairs every
        // row.
        if (m_translDictionary != value) SetTranslDict(value);
      }
    }

    public int GetRowIndex(string aTranslID) {
      return InnerGetRowIndex(aTranslID);
    }

    public string GetTranslID(int aRowIndex) {
      if (aRowIndex >= 0 && aRowIndex < RowCount) {
        GlobalizeTableRow aRow = GetRow(aRowIndex);
        // The translation ID of a row is its base entry's ID.
        return aRow.BaseEntry.ID;
      }
      else return null;
    }

    /**
     * <summary>Method for getting the sorted Translation ID array.</summary>
     */
    public string[] GetSortedTranslIDList() {
      // Sorting happens on a copy, so the displayed row order is untouched. Rows whose base ID is
      // null are left out, and empty IDs sort first.
      if (m_sortedTranslIDList == null) {
        ArrayList rowArr = (ArrayList)m_rows.Clone();
        ArrayList retArr = new ArrayList(rowArr.Count);
        rowArr.Sort(new GlobalizeTableRowComparer(GlobTableColumn.ID, CXTableColumn.SortOrder.Asc));
        foreach (GlobalizeTableRow aRow in rowArr) {
          if (aRow.BaseEntry != null && (object)aRow.BaseEntry.ID != null) retArr.Add(aRow.BaseEntry.ID);
        }
        m_sortedTranslIDList = (string[])retArr.ToArray(typeof(string));
        rowArr.Clear();
        retArr.Clear();
      }
      return m_sortedTranslIDList;
    }

    #endregion


    #region -- Sort methods --

    protected override void InnerSortColumn(int aColumnIndex, CXTableColumn.SortOrder aSortOrder) {
      // Indices outside 0..3, including -1, leave the rows as they are and fire no notification.
      switch (aColumnIndex) {
        case -1:
          // do nothing
          break;
        case 0:
          Sort(GlobTableColumn.Historical, aSortOrder);
          break;
        case 1:
          Sort(GlobTableColumn.ID, aSortOrder);
          break;
        case 2:
          Sort(GlobTableColumn.BaseValue, aSortOrder);
          break;
        case 3:
          Sort(GlobTableColumn.TranslValue, aSortOrder);
          break;
      }
    }

    /// <summary>
    /// Maps columns to display indices: Historical 0, ID 1, BaseValue 2, TranslValue 3. None and
    /// unknown values give -1.
    /// </summary>
    private int GetGTableColIndex(GlobTableColumn aGTabCol) {
      int retVal = -1;
      switch (aGTabCol) {
        case GlobTableColumn.None:
          // do nothing
          break;
        case GlobTableColumn.Historical:
          retVal = 0;
          break;
        case GlobTableColumn.ID:
          retVal = 1;
          break;
        case GlobTableColumn.BaseValue:
          retVal = 2;
          break;
        case GlobTableColumn.TranslValue:
          retVal = 3;
          break;
      }
      return retVal;
    }

    /// <summary>
    /// Inverse of GetGTableColIndex; indices outside 0..3 give None.
    /// </summary>
    private GlobTableColumn GetGTableColID(int aColIndex) {
      GlobTableColumn retVal = GlobTableColumn.None;
      switch (aColIndex) {
        // 0 is Historical
        case 0:
          retVal = GlobTableColumn.Historical;
          break;
        // 1 is ID
        case 1:
          retVal = GlobTableColumn.ID;
          break;
        // 2 is BaseVal
        case 2:
          retVal = GlobTableColumn.BaseValue;
          break;
        // 3 is TranslVal
        case 3:
          retVal = GlobTableColumn.TranslValue;
          break;
      }
      return retVal;
    }

    private void Sort(GlobTableColumn aGTabCol, CXTableColumn.SortOrder aSortOrder) {
      switch (aGTabCol) {
        case GlobTableColumn.Historical:
          SortHistorical(aSortOrder);
          break;
        case GlobTableColumn.ID:
        case GlobTableColumn.BaseValue:
        case GlobTableColumn.TranslValue:
          // Each comparer breaks equal values by ID, so equal cells still end up in a repeatable
          // order.
          m_rows.Sort(new GlobalizeTableRowComparer(aGTabCol, aSortOrder));
          break;
      }
      // Fires even when SortHistorical returned early because no base dictionary exists.
      fireTableStructureChanged();
    }

    /**
     * Sorts the rows by the order of the entries in the base dictionary.
     * 
     * @param        aSortOrder                The sort order, asc or desc
     */
    private void SortHistorical(CXTableColumn.SortOrder aSortOrder) {
      int aRowIndex;
      DictEntry aDEntry;
      int aDestIntex;
      GlobalizeTableRow aRow;
      if (m_baseDictionary == null) return;
      // Each base entry is expected to have a row, which the add and remove handlers maintain.
      // Ascending moves entry i's row to position i. Earlier positions are already fixed, so later
      // moves never disturb them. Example: rows [B,C,A] and dictionary [A,B,C]. At i=0, A moves
      // from 2 to 0, giving [A,B,C]; B and C are then already in place.
      if (aSortOrder == CXTableColumn.SortOrder.Asc) {
        aRowIndex = 0;
        for (; aRowIndex < m_baseDictionary.L_Components.Count; aRowIndex++) {
          aDEntry = (DictEntry)m_baseDictionary.L_Components[aRowIndex];
          aDestIntex = GetRowIndexFromBaseEntry(aDEntry);
          if (aDestIntex != aRowIndex) {
            aRow = (GlobalizeTableRow)m_rows[aDestIntex];
            m_rows.RemoveAt(aDestIntex);
            m_rows.Insert(aRowIndex, aRow);
          }
        }
      }
      else {
        // Walking from the last entry, entry i goes to Count-1-i, so positions fill from 0 upward.
        // For dictionary [A,B,C], C goes to 0, B to 1 and A to 2, giving [C,B,A].
        aRowIndex = m_baseDictionary.L_Components.Count - 1;
        for (; aRowIndex >= 0; aRowIndex--) {
          aDEntry = (DictEntry)m_baseDictionary.L_Components[aRowIndex];
          aDestIntex = GetRowIndexFromBaseEntry(aDEntry);
          int revDestIndex = m_baseDictionary.L_Components.Count - 1 - aRowIndex;
          if (aDestIntex != revDestIndex) {
            aRow = (GlobalizeTableRow)m_rows[aDestIntex];
            m_rows.RemoveAt(aDestIntex);
            m_rows.Insert(revDestIndex, aRow);
          }
        }
      }
    }

    private class GlobalizeTableRowComparer : IComparer {

      private GlobTableColumn m_gTableCol;
      private CXTableColumn.SortOrder m_sOrder;

      public GlobalizeTableRowComparer(GlobTableColumn aGTableCol, CXTableColumn.SortOrder aSortOrder) {
        m_gTableCol = aGTableCol;
        m_sOrder = aSortOrder;
      }

      public int Compare(object a, object b) {
        GlobalizeTableRow rA = a as GlobalizeTableRow;
        GlobalizeTableRow rB = b as GlobalizeTableRow;
        int outInt = 0;
        switch (m_gTableCol) {
          case GlobTableColumn.ID:
            outInt = CompareID(rA, rB);
            break;
          case GlobTableColumn.BaseValue:
            outInt = CompareBaseValue(rA, rB);
            break;
          case GlobTableColumn.TranslValue:
            outInt = CompareTranslValue(rA, rB);
            break;
        }
        // Descending is the ascending result negated; ties broken by ID are reversed too.
        if(m_sOrder == CXTableColumn.SortOrder.Desc) outInt *= -1;
        return outInt;
      }

      private int CompareID(GlobalizeTableRow rA, GlobalizeTableRow rB) {
        // Null or empty IDs sort before any non-empty ID in ascending order. Two missing IDs
        // compare equal.
        if(rA.BaseEntry.ID != null && rA.BaseEntry.ID.Length > 0)
        {
          if(rB.BaseEntry.ID != null && rB.BaseEntry.ID.Length > 0)
            return rA.BaseEntry.ID.CompareTo(rB.BaseEntry.ID);
          else
            return 1;
        }
        else
        {
          if(rB.BaseEntry.ID != null && rB.BaseEntry.ID.Length > 0)
            return -1;
          else
            return 0;
        }
      }

      private int CompareBaseValue(GlobalizeTableRow rA, GlobalizeTableRow rB) {
        // Missing or empty base values sort first, and equal values fall back to the ID
        // comparison.
        if(rA.BaseEntry.Value != null && rA.BaseEntry.Value.Length > 0)
        {
          if(rB.BaseEntry.Value != null && rB.BaseEntry.Value.Length > 0)
          {
            int outInt = rA.BaseEntry.Value.CompareTo(rB.BaseEntry.Value);
            if(outInt == 0)
              return CompareID(rA, rB);
            else
              return outInt;
          }
          else
          {
            return 1;
          }
        }
        else
        {
          if(rB.BaseEntry.Value != null && rB.BaseEntry.Value.Length > 0)
            return -1;
          else
            return CompareID(rA, rB);
        }
      }

      private int CompareTranslValue(GlobalizeTableRow rA, GlobalizeTableRow rB) {
        // A row with no translation entry counts the same as an empty translation value and sorts
        // first in ascending order.
        if(rA.TranslEntry != null
            && rA.TranslEntry.Value != null
            && rA.TranslEntry.Value.Length > 0)
        {
          if(rB.TranslEntry != null
              && rB.TranslEntry.Value != null
              && rB.TranslEntry.Value.Length > 0)
          {
            int outInt = rA.TranslEntry.Value.CompareTo(rB.TranslEntry.Value);
            if(outInt == 0)
              return CompareID(rA, rB);
            else
              return outInt;
          }
          else
          {
            return 1;
          }
        }
        else
        {
          if(rB.TranslEntry != null
              && rB.TranslEntry.Value != null
              && rB.TranslEntry.Value.Length > 0)
            return -1;
          else
            return CompareID(rA, rB);
        }
      }
    }

    #endregion


    #region -- Internal methods --

    internal GlobalizeTableRow GetRow(int anIndex) {
      GlobalizeTableRow outRow = null;
      if (anIndex >= 0 && anIndex < m_rows.Count) outRow = m_rows[anIndex] as GlobalizeTableRow;
      return outRow;
    }

    private void AddDictEntry(DictEntry aDEntry, int anIndex) {
      // Only a base entry creates a row; the sorted ID cache is dropped because the ID set
      // changed.
      if (aDEntry.Parent == m_baseDictionary) {
        m_sortedTranslIDList = null;
        GlobalizeTableRow aRow = new GlobalizeTableRow(this, aDEntry);
        // The event index equals the row position only while rows follow base dictionary order
        // ascending. Otherwise the row is appended and the sort cleared. For example, an entry
        // inserted at dictionary index 2 while sorted by ID goes to the end.
        if(anIndex >= 0
            && anIndex <= m_rows.Count
            && this.CurrentSortColumnIndex == GetGTableColIndex(GlobTableColumn.Historical)
            && this.CurrentSortOrder == CXTableColumn.SortOrder.Asc) {
          m_rows.Insert(anIndex, aRow);
          fireTableRowsInserted(anIndex, anIndex);
        }
        else {
          m_rows.Add(aRow);
          int rowIndex = m_rows.Count - 1;
          fireTableRowsInserted(rowIndex, rowIndex);
          this.ClearCurrentColumnSort();
        }
      }
      else if (aDEntry.Parent == m_translDictionary) {
        // A new translation entry is attached to the first row whose base ID matches; no match
        // changes nothing.
        int rowIndex = InnerGetRowIndex(aDEntry.ID);
        if (rowIndex >= 0) {
          GlobalizeTableRow aRow = GetRow(rowIndex);
          if (aRow != null) {
            aRow.TranslEntry = aDEntry;
            int updatEdColIndex = GetGTableColIndex(GlobTableColumn.TranslValue);
            fireTableCellUpdated(rowIndex, updatEdColIndex);
            // The new translated value may break the order if the table is sorted on that column.
            if (this.CurrentSortColumnIndex == updatEdColIndex) this.ClearCurrentColumnSort();
          }
        }
      }
    }

    private void RemoveDictEntry(DictEntry aDEntry, int anIndex) {
      if (aDEntry.Parent == m_baseDictionary) {
        m_sortedTranslIDList = null;
        // Rows are found by reference to the base entry, not by ID. Removing a row keeps the
        // remaining order, so the sort is kept.
        int rowIndex = GetRowIndexFromBaseEntry(aDEntry);
        if (rowIndex >= 0) {
          m_rows.RemoveAt(rowIndex);
          fireTableRowsDeleted(rowIndex, rowIndex);
        }
      }
      else if (aDEntry.Parent == m_translDictionary) {
        // The row stays in the table, now without a translation.
        int rowIndex = GetRowIndexFromTranslEntry(aDEntry);
        if (rowIndex >= 0) {
          GlobalizeTableRow aRow = GetRow(rowIndex);
          if (aRow != null) {
            aRow.TranslEntry = null;
            fireTableCellUpdated(rowIndex, GetGTableColIndex(GlobTableColumn.TranslValue));
          }
        }
      }
    }

    /// <summary>
    /// Handles property changes other than the ID: only the value column of the affected row is
    /// refreshed.
    /// </summary>
    private void UpdateDictEntry(DictEntry aDEntry) {
      if (aDEntry.Parent == m_baseDictionary) {
        int rowIndex = GetRowIndexFromBaseEntry(aDEntry);
        if (rowIndex >= 0) {
          int updateColIndex = GetGTableColIndex(GlobTableColumn.BaseValue);
          fireTableCellUpdated(rowIndex, updateColIndex);
          if (this.CurrentSortColumnIndex == updateColIndex) this.ClearCurrentColumnSort();
        }
      }
      else if (aDEntry.Parent == m_translDictionary) {
        int rowIndex = GetRowIndexFromTranslEntry(aDEntry);
        if (rowIndex >= 0) {
          int updateColIndex = GetGTableColIndex(GlobTableColumn.TranslValue);
          fireTableCellUpdated(rowIndex, updateColIndex);
          if (this.CurrentSortColumnIndex == updateColIndex) this.ClearCurrentColumnSort();
        }
      }
    }

    private void UpdateDictEntryID(DictEntry aDEntry) {
      // A renamed base entry may now match a different translation entry, so the pairing is
      // redone. The whole row is refreshed, and the sort is cleared whatever the sort column,
      // since both the ID and translation columns may have changed.
      if (aDEntry.Parent == m_baseDictionary) {
        m_sortedTranslIDList = null;
        int rowIndex = GetRowIndexFromBaseEntry(aDEntry);
        if (rowIndex >= 0) {
          GlobalizeTableRow aRow = GetRow(rowIndex);
          if (aRow != null) {
            DictEntry translEntry = null;
            if (m_translDictionary != null) translEntry = m_translDictionary.GetDictEntry(aDEntry.ID);
            aRow.TranslEntry = translEntry;
          }
          fireTableRowsUpdated(rowIndex, rowIndex);
          this.ClearCurrentColumnSort();
        }
      }
      else if (aDEntry.Parent == m_translDictionary) {
        // A renamed translation entry is attached to the row whose base ID equals its new ID.
        int rowIndex = InnerGetRowIndex(aDEntry.ID);
        if (rowIndex >= 0) {
          GlobalizeTableRow aRow = GetRow(rowIndex);                                        
          if (aRow != null) aRow.TranslEntry = aDEntry;
          int updateColIndex = GetGTableColIndex(GlobTableColumn.TranslValue);
          fireTableCellUpdated(rowIndex, updateColIndex);
          if (this.CurrentSortColumnIndex == updateColIndex) this.ClearCurrentColumnSort();
        }
      }
    }

    /// <summary>
    /// Linear search; the first row in the current display order wins when IDs repeat. A null ID
    /// matches a row whose base ID is null.
    /// </summary>
    private int InnerGetRowIndex(string aTranslID) {
      int retInt = -1;
      for(int i=0; i<m_rows.Count; i++)
      {
        GlobalizeTableRow aRow = GetRow(i);
        if(aRow != null
            && ((aRow.BaseEntry.ID != null && aRow.BaseEntry.ID.Equals(aTranslID))
                || (aRow.BaseEntry.ID == null && aTranslID == null))
          )
        {
          retInt = i;
          break;
        }
      }
      return retInt;
    }

    /// <summary>
    /// Matches by reference identity, so two entries with equal IDs are told apart.
    /// </summary>
    private int GetRowIndexFromBaseEntry(DictEntry aDEntry) {
      int retInt = -1;
      for (int i=0; i<m_rows.Count; i++)
      {
        GlobalizeTableRow aRow = GetRow(i);
        if(aRow != null
            && aRow.BaseEntry == aDEntry)
        {
          retInt = i;
          break;
        }
      }
      return retInt;
    }

    private int GetRowIndexFromTranslEntry(DictEntry aDEntry) {
      int retInt = -1;
      for(int i=0; i<m_rows.Count; i++)
      {
        GlobalizeTableRow aRow = GetRow(i);
        if(aRow != null
            && aRow.TranslEntry == aDEntry)
        {
          retInt = i;
          break;
        }
      }
      return retInt;
    }

    /// <summary>
    /// Each row gets the first translation entry with an equal ID. Rows with null or empty IDs get
    /// none, and a null dictionary clears every pairing. The cost grows with rows times translation
    /// entries.
    /// </summary>
    private void SetTranslDict(GlobDictFile aDict) {
      m_translDictionary = aDict;
      DictEntry aDEntry = null;
      foreach(GlobalizeTableRow aRow in m_rows) {
        aDEntry = null;
        if (m_translDictionary != null) {
          string trID = aRow.BaseEntry.ID;
          if ((object)trID != null && trID.Length > 0) {
            foreach (DictEntry tDEntry in m_translDictionary.L_Components) {
              if (trID.Equals(tDEntry.ID)) {
                aDEntry = tDEntry;
                break;
              }
            }
          }
        }
        aRow.TranslEntry = aDEntry;
      }
      int trColIndex = GetGTableColIndex(GlobTableColumn.TranslValue);
      fireTableColumnsChanged(trColIndex);
      if (this.CurrentSortColumnIndex == trColIndex) this.ClearCurrentColumnSort();
    }

    #endregion

    #region -- Component event handlers --
    private void OnCmpAdded_modelComps(object sender, CompCollChangedEventArgs e) {
      DictEntry aCmp = e.Component as DictEntry;
      // Project events cover every component, so only entries owned by the two current
      // dictionaries are passed on. The event's index is used as the position.
      if (aCmp != null && (aCmp.Parent == BaseDictionary || aCmp.Parent == TranslDictionary)) {
        AddDictEntry(aCmp, e.CompIndex);
      }
    }

    private void OnCmpRemoved_modelComps(object sender, CompCollChangedEventArgs e) {
      DictEntry aCmp = e.Component as DictEntry;
      if (aCmp != null && (aCmp.Parent == BaseDictionary || aCmp.Parent == TranslDictionary)) {
        RemoveDictEntry(aCmp, e.CompIndex);
      }
    }

    private void OnCmpPropCha_proj(object sender, ComponentPropertyChangedEventArgs cpcea) {
      DictEntry aCmp = (cpcea.Component as DictEntry);
      if (aCmp != null && (aCmp.Parent == BaseDictionary || aCmp.Parent == TranslDictionary)) {
        // The property name is compared case-sensitively; "id" changes re-pair rows, and any other
        // property only refreshes the value.
        if (cpcea.MemberSpec.Name.Equals("id")) UpdateDictEntryID(aCmp);
        else UpdateDictEntry(aCmp);
      }
    }
    #endregion

    /// <summary>
    /// Enum values differ from display indices (ID is 2 here but column 1), so GetGTableColIndex
    /// and GetGTableColID convert between them.
    /// </summary>
    public enum GlobTableColumn { None = 0, Historical = 1, ID = 2, BaseValue = 3, TranslValue = 4 }
  }
}
