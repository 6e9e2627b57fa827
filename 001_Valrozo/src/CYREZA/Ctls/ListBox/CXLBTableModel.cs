/*
 * A list box table model that adds no members to CXGenTableModel, so everything it does comes from
 * the base class and its parameterless construction.
 */
using System.Windows.Forms;
using Valrozo.CYREZA.Ctls.TabC;
using Valrozo.CYREZA.Ctls.Table;
using Valrozo.CYREZA.Ctls.Table.Model;
using Valrozo.CYREZA.Utils;
using Valrozo.CYREZA.Ctls.Table.UI.Renderer;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Ctls.Table.UI.Editor;
using Valrozo.CYREZA.Globalization;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Ctls.Table.UI;

namespace Valrozo.CYREZA.Ctls.ListBox
{
   public class CXLBTableModel:CXGenTableModel
   {
      public CXLBTableModel()
      {
      }
   }
}
