/*
 * Declares the operation that moves a tab page into a target tabbed panel at a given index.
 */
using Valrozo.CYREZA.Ctls.Panel;

namespace Valrozo.CYREZA.Ctls.TabC
{
  public interface ICXPageDragController
  {    
    void movePageTo(CXTabPage aTabPage, CXTabbedPanel aTargetTabbedPanel, int anIndex);
  }
}
