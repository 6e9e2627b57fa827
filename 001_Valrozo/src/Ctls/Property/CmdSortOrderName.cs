/*
 * A property-window command that switches the window's sort order to by-name. It belongs to a
 * command group whose check call marks it as the active choice.
 */
using System.Text;
using System.Windows.Forms;

using Valrozo.Ctls.TWin;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Cmd;
using Valrozo.TypeLib;
using Valrozo.CYREZA.Undo;


namespace Valrozo.Ctls.Property
{
  /// <summary>
  /// Summary description for CmdSortOrderName.
  /// </summary>
  public class CmdSortOrderName : CXGenericCommand
  {
    #region Class members
    private TWin.Property propWindow;
    #endregion Class members

    #region Constructors
    public CmdSortOrderName(TWin.Property aPropWin)
    {
      propWindow = aPropWin;
      L_Init();
    }

    #endregion Constructors

    #region protected methods
    private void L_Init()
    {
      Name = "cmdSortOrderName";
      Text = CXResMan.RM.GetString("cmdPropSortName");      	
      ImageName = "imIcoSortOrderAsc#it#"; //use root from the it collection .. se CXImageTable      
    }
    #endregion protected methods

    public override void perform()
    {
      // Performing an already-checked command does nothing. ParentGroup is dereferenced here, so
      // the command has to belong to a group before it is performed.
      if (!this.Checked)
      {
        propWindow.SortOrder = TypeLib.SortOrder.Name;
        ParentGroup.check(this);
      }
    }


  }
}
