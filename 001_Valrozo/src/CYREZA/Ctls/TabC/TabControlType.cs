/*
 * Distinguishes a Standard tab control, which is zero, from a TileWin one.
 */
namespace Valrozo.CYREZA.Ctls.TabC
{
  public enum TabControlType
  {
    Standard,
    TileWin
  }
}
