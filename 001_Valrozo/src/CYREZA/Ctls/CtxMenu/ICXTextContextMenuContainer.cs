/*
 * Declares what a text context menu container exposes: its calling text box and flags for the
 * advanced menu and advanced paste.
 */
using System.Windows.Forms;

namespace Valrozo.CYREZA.Ctls.CtxMenu
{
  public interface ICXTextContextMenuContainer
  {
    TextBoxBase ContextMenuCaller { get;}
    bool HasAdvancedContextMenu { get; }
    bool CanDoAdvancedPaste { get; }
  }
}
