using System.Windows.Forms;
using System.Security.Permissions;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Ctls.Table.UI.Renderer;
using Valrozo.CYREZA.Ctls.ToolStrip;

namespace Valrozo.CYREZA.Ctls
{  
}
