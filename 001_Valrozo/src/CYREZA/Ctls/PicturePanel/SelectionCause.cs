using System.Windows.Forms;
using Valrozo.Imaging;
using Valrozo.CYREZA.Ctls.Panel;
using Valrozo.TypeLib.Table;

namespace Valrozo.CYREZA.Ctls.PicturePanel
{
  public enum SelectionCause
  {
    Mouse,
    InsetImage,
    Other
  }  
}
