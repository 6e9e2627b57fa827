/*
 * Declares an enumerable column collection indexed by position, with column add and remove, a
 * total width, per-column sort order, and events for column property and model changes.
 */
using System.Collections;

namespace Valrozo.CYREZA.Ctls.Table.Model
{
  public interface ICXTableColsModel : IEnumerable
  { 
    event CXColPropertyChangedEventHandler ColPropertyChangedEvent;
    event CXColModelChangedEventHandler ColModelChangedEvent;
      
    void L_Dispose();
    int ColumnCount{ get;}
    int TotalColsWidth{ get;}
    CXTableColumn this[int anIndex]{ get;}
    void addColumn(CXTableColumn aTableColumn);
    void removeColumn(CXTableColumn aTableColumn);
    int IndexOf(object obj);    
    void SetColumnSortOrder(int aColumnIndex, CXTableColumn.SortOrder aSortOrder);
  }
}
