/*
 * Declares a table data source with row and column counts, column types and names, per-cell edit,
 * selection and default-value checks, and sorting state with a current sort column.
 */
using System;

namespace Valrozo.CYREZA.Ctls.Table.Model
{
  public interface ICXTableModel
  { 
    event CXTableChangedEventHandler TableChangedEvent;
      event EventHandler ColumnSortChangedEvent;
      
    void L_Dispose();
    int ColumnCount{ get;}
    int RowCount{ get;}
    Type getColumnType(int columnIndex);
    String getColumnName(int columnIndex);
    bool isCellEditable(int rowIndex, int columnIndex);
    bool isCellSelectable(int rowIndex, int columnIndex);
    bool containsDefaultValue(int rowIndex, int columnIndex);
    object l_getValue(int rowIndex, int columnIndex);
    /// <summary>
    /// The value comes first, then row and column indices, unlike l_getValue which takes only the
    /// indices.
    /// </summary>
    void l_setValue(object aValue, int rowIndex, int columnIndex);
    object l_getRowObject(int rowIndex);
    void SortColumn(int aColumnIndex, CXTableColumn.SortOrder aSortOrder);
    void ClearCurrentColumnSort();
    int CurrentSortColumnIndex{get;}
      CXTableColumn.SortOrder CurrentSortOrder { get;}
    CXTableColumn.SortOrder GetSortOrder(int aColumnIndex);
  }
}
