/*
 * Switches the property window to category sort order, then asks its parent group to check this
 * command. perform does nothing while the command is already checked.
 */
using Valrozo.Ctls.TWin;
using Valrozo.Model;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Cmd;
using Valrozo.TypeLib;

namespace Valrozo.Ctls.Property {
  public class CmdSortOrderCategory : CXGenericCommand {

    private Ctls.TWin.Property propWindow;

    public CmdSortOrderCategory(Ctls.TWin.Property aPropWin) {
      propWindow = aPropWin;
      L_Init();
    }

    private void L_Init() {
      Name = "cmdSortOrderCategory";
      Text = CXResMan.RM.GetString("cmdPropSortCategory");
      ImageName = "imIcoSortOrderCat#it#";
    }

    public override void perform() {
      if (! Checked) {
        propWindow.SortOrder = SortOrder.Category;
        ParentGroup.check(this);
      }
    }

  }

}
