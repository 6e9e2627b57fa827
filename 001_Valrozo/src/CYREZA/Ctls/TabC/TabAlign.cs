/*
 * Enumerates tab alignment to each of the four sides, with Top as zero.
 */
namespace Valrozo.CYREZA.Ctls.TabC
{
  public enum TabAlign
  {
    Top,
    Bottom,
    Left,
    Right
  }
}
