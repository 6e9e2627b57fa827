/*
 * Editing button kinds: none, a combo drop-down, or a dialog.
 */
namespace Valrozo.TypeLib.XML.Renderer {
  public enum EditButtonType { None, Combo, Dialog }

} // namespace Valrozo.TypeLib.XML.Renderer  
