/*
 * A toolbar command that flips the property window's show-only-editable filter each time it runs
 * and mirrors the resulting filter state in its own checked flag.
 */
using System.Windows.Forms;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Cmd;
using Valrozo.Ctls.TWin;

namespace Valrozo.Ctls.Property
{
   public class CmdOnlyEditable: CXGenericCommand
   {
      Valrozo.Ctls.TWin.Property propWindow;

      public CmdOnlyEditable (Valrozo.Ctls.TWin.Property aPropWin)
      {
         propWindow  = aPropWin;
         L_Init ();
      }
      private void L_Init()
      {
         Name        = "cmdOnlyEditable";
         Text        = CXResMan.RM.GetString ("cmdPropOnlyEditable");
         ImageName   = "imIcoEditableProps#it#";
      }
      public override void perform ()
      {
         // Checked is read back from the window after the flip, so the button reports the filter
         // state the window actually holds.
         propWindow.ShowOnlyEditableProps
            = !propWindow.ShowOnlyEditableProps;

         Checked = propWindow.ShowOnlyEditableProps;
      }
   }
}
