/*
 * Enumerates tab closing modes; None is a separate value from CloseNotAllowed.
 */
namespace Valrozo.CYREZA.Ctls.TabC
{
  public enum TabClosingMode
  {
    None,  
    CloseNotAllowed,
    TabLabel,
    Central,
    Both,
  }
}
