/*
 * Enumerates tool strip window kinds; None, the first member, is zero.
 */
namespace Valrozo.CYREZA
{
  public enum CXToolStripWinType
  {
    None,
    Main,
    SubWin,
    Editor
  }
}
