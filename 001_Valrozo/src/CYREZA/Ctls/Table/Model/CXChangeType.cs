/*
 * Enumerates table change kinds: Insert, Update, Delete, or a Full change.
 */
namespace Valrozo.CYREZA.Ctls.Table.Model
{
  public enum CXChangeType
  {
    Insert,
    Update,
    Delete,
    Full
  }
}
