/*
 * Defines the Shift+F1 command, which opens the main help page and passes it the current project's
 * path when a project is open.
 */
namespace Valrozo.Cmd {
  using Valrozo.Cmd;
  using Valrozo.CYREZA;
  using Valrozo.TypeLib;
  using Valrozo.CYREZA.Cmd;
  using Valrozo;
  using Valrozo.Main;

  using Valrozo.Model;
  using Valrozo.CYREZA.IO;
  using System.Windows.Forms;

  public class ShowProjectHelp: CXGenericCommand
  {
    public ShowProjectHelp()
    {
      L_Init();
    }

    private void L_Init()
    {
      Name = "cmdShowPrjHlp";
      Text = CXResMan.RM.GetString("cmdShowPrjHlp");
      Shortcut = Shortcut.ShiftF1;
      ShortcutKeys = Keys.F1 | Keys.Shift;
    }

    public override void perform()
    {
      // Stays null when no project is open, so the help page is then asked for without a project
      // path.
      string projPath = null;
      Project currProj = ProjHandler.Inst.CurrentProject;
      if (currProj != null)
      {
        projPath = currProj.Path;
      }

      CXWinApplication.CurrentApplication.HelpManager.DisplayMainHelpPage(projPath);
    }
  }
}
