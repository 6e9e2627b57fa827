/*
 * Declares a host that shows a sub form with the arguments ICXSubForm.L_Show takes and reports
 * whether one is current.
 */
using System.Drawing;

namespace Valrozo.CYREZA.Form
{
  public interface ICXSubFormEnabled
  {
    void ShowSubForm(ICXSubForm aSubForm, ICXSubFormCallControl aCallingCtl, Rectangle anAlignmentRect, bool initByMouse);
    bool HasCurrentSubForm { get;}    
  }
}
