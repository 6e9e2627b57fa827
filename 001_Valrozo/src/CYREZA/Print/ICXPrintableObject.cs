/*
 * Declares a printable object that reports its minimum height at a width and prints into a
 * rectangle, both given the controller and last printed marker.
 */
using System.Drawing;
using System.Drawing.Printing;

namespace Valrozo.CYREZA.Print
{
  public interface ICXPrintableObject
  {
    void L_Dispose();
    float GetRequiredMinHeight(Graphics pgrfx, int aWidth, CXPrintController aPrtCtl, object aLastPrintedMarker);
    CXPrintReturnValues Print(PrintPageEventArgs pea, RectangleF aRect, CXPrintController aPrtCtl, object aLastPrintedMarker, bool isLoopPage);
  }
}
