/*
 * Declares a string table read by row and column and grown by appending rows.
 */
namespace Valrozo.CYREZA.PropStore
{
  public interface ICXStorableTable
  {
    int StorableRowCount{ get;}
    int StorableColumnCount{ get;}
    string GetStorableValueAsString(int rowIndex, int columnIndex);
    void AppendRow(string[] colValues);
  }
}
