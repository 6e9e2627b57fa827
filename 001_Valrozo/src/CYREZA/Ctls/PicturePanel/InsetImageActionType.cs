/*
 * Enumerates inset image actions: Set, Unset and Insert, with Set as zero.
 */
namespace Valrozo.CYREZA.Ctls.PicturePanel
{
  public enum InsetImageActionType
  {
    Set,
    Unset,
    Insert
  }
}
