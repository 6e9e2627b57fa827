/*
 * Enumerates tab sizing modes: Available (zero), MultiLine and Required.
 */
namespace Valrozo.CYREZA.Ctls.TabC
{
  public enum TabSizeMode
  {
    Available,
    MultiLine,
    Required
  }
}
