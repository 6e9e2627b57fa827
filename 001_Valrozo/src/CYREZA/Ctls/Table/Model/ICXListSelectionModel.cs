/*
 * Declares an index-based selection model over Length items, where ranges are set, added, removed,
 * queried and stepped through, index ranges can be inserted or removed, and
 * ListSelectionChangedEvent reports changes.
 */
namespace Valrozo.CYREZA.Ctls.Table.Model
{
  public interface ICXListSelectionModel
  {
    event CXListSelectionChangedEventHandler ListSelectionChangedEvent;

    CXListSelectionMode SelectionMode { get;set;}
    CXSelectionActor SelectionActor { get;set;}
    int Length { get;set;}
    int MinIndex { get;}
    int MaxIndex { get;}
    bool IsInProgress { get;set;}
    int LeadIndex { get;set;}
    int AnchIndex { get;set;}

    void Clear();
    void SetRange(int startIndex, int endIndex);
    void AddRange(int startIndex, int endIndex);
    void RemoveRange(int startIndex, int endIndex);
    bool IsSelected(int anIndex);
    bool IsEmpty();
    int GetSelectedCount();
    int[] GetSelectedIndices();
    bool SelectNext();
    bool SelectPrevious();
    int GetNextSelectableIndexIncl(int aStartIndex, bool isLoopAllowed);
    int GetPreviousSelectableIndexIncl(int aStartIndex, bool isLoopAllowed);
    /// <summary>
    /// Takes a start and a length, while RemoveIndexRange below takes a start and an end index.
    /// </summary>
    void InsertIndexRange(int startIndex, int length);
    void RemoveIndexRange(int startIndex, int endIndex);
  }
}
