/*
 * Defines the F6 project-editing command, which asks the project handler to insert a new default
 * component by back insertion.
 */
namespace Valrozo.Cmd.ProjEdit {

  using Valrozo.Cmd;
  using Valrozo.Model;
  using Valrozo.CYREZA;
  using Valrozo.Main;
  using System.Windows.Forms;

  public class NewCmpBackInsComposite: ProjHndlCompCmd
  {
    public NewCmpBackInsComposite(ProjHandler aProjHandler)
      : base(aProjHandler)
    {
      L_Init();
    }

    private void L_Init()
    {
      Name = "cmdProjEditNewCmpBackIns";
      Text = CXResMan.RM.GetString("cmdProjEditNewCmpBackInsTxt");
      AbbriviatedText = Text;
      ImageName = "imIcoNewCmpBackIns#it#";
      ToolbarGroupName = "cmdGrpMainProj";
      Shortcut = Shortcut.F6;
      ShortcutKeys = Keys.F6;
      // Marked as performable right from creation, so the caller must make sure the selection
      // supports back insertion, as perform() requires.
      CanDoPerform = true;
    }

    // Precondition: the selection in the ProjHandler is able to process back insertion.
    public override void perform()
    {
      ProjHandler.InsertNewDefaultCmpBackIns();
    }
  }
}
