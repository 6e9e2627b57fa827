/*
 * Declares the control that calls a sub form: its client rectangle, screen mapping, enabling flag
 * and value acceptance.
 */
using System.Drawing;

namespace Valrozo.CYREZA.Form
{
  public interface ICXSubFormCallControl
  {
    Rectangle ClientRectangle{ get;}
    Rectangle RectangleToScreen(Rectangle aRect);
    bool SubFormCallEnabled{get; set;}
    void PerformValueAccepted();
  }
}
