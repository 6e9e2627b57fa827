/*
 * Declares a sub form shown for a calling control and alignment rectangle, with an OnlyHideForm
 * flag and a close-request event.
 */
using System;
using System.Drawing;

namespace Valrozo.CYREZA.Form
{
  public interface ICXSubForm
  {
    event EventHandler WantsCloseCallEvent;
    bool OnlyHideForm { get; set; }
    void L_Show(ICXSubFormCallControl aCtl, Rectangle anAlignmentRect, bool initByMouse);
    void Hide();
    void Close();
  }
}
