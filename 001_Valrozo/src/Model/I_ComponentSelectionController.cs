/*
 * Declares editor-opening options, a lookup of the design page editor for a component, and command
 * enabling.
 */
using Valrozo.Ctls.DesPage;

namespace Valrozo.Model
{
  public interface I_ComponentSelectionController
  {
    bool OpenNewComponentInEditor { get;}
    bool AllowOpenInDesignEditor { get; }
    GenDesPageWithSelection GetComponentEditor(Component aComp);
    void DoCommandEnabling();
  }
}
