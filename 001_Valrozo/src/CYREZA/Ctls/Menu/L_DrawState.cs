/*
 * Enumerates menu item draw states: Normal, Selected and HotLight.
 */
namespace Valrozo.CYREZA.Ctls.Menu
{
  public enum L_DrawState
  {
    Normal,
    Selected,
    HotLight
  }
}
