/*
 * Enumerates tool strip styling choices; None is the zero default.
 */
namespace Valrozo.CYREZA
{
  public enum CXToolStripStyle
  {
    None,
    System,
    ProOfficeColors,
    ProSystemColors,
    Base
  }
}
