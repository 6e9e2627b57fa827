/*
 * Enumerates day visibility options: None (0), Preceding, Following or Both.
 */
namespace Valrozo.CYREZA.Ctls.Calendar
{
  public enum DayVisibility
  {
    None = 0,
    Preceding,
    Following,
    Both
  }
}
