/*
 * Enumerates what triggered a selection: mouse, inset image, or anything else.
 */
using System.Windows.Forms;
using Valrozo.CYREZA.Ctls.Panel;

namespace Valrozo.CYREZA.Ctls.PicturePanel
{
  public enum SelectionCause
  {
    Mouse,
    InsetImage,
    Other
  }  
}
