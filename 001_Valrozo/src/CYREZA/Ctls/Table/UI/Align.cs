/*
 * Enumerates two alignments, Top and Side, with Top as zero.
 */
namespace Valrozo.CYREZA.Ctls.Table.UI
{
  public enum Align
  {
    Top
    , Side
  }
}
