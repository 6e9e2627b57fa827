/*
 * Enumerates magnifier modes: None (zero), Selection or Free.
 */
namespace Valrozo.CYREZA.Utils.Screenshot
{
  public enum MagnifierMode
  {
    None,
    Selection,
    Free
  }
}
