/*
 * An immutable pair of a matching string and an insert index, both fixed at construction and
 * exposed through read-only properties.
 */
namespace Valrozo.TypeLib.XML.TypeEditor {
  public  class MatchingValue {
    private string m_matchString;
    private int m_insertIndex;
    // ---------------------------------------------
    // c'tor
    public MatchingValue(string aMatchingString, int anInsertIndex) {
      m_matchString = aMatchingString;
      m_insertIndex = anInsertIndex;
    }
    // ---------------------------------------------
    public string MatchingString {
      get {
        return m_matchString;
      }
    }
    public int InsertIndex {
      get {
        return m_insertIndex;
      }
    }
  }
}
