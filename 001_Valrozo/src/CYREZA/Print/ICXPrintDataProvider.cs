/*
 * Supplies print objects one at a time, each call given the last print object.
 */
namespace Valrozo.CYREZA.Print
{
  public interface ICXPrintDataProvider
  {
    ICXPrintableObject GetNextPrintObject(ICXPrintableObject aLastPrtObject);
  }
}
