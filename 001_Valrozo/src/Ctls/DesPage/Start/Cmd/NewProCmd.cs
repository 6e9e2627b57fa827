/*
 * Start-page command that creates a new project. Construction sets its fixed name, localized text
 * and icon, and perform asks the inherited project handler for a new project, passing null.
 */
using Valrozo.Cmd;
using Valrozo.CYREZA;

namespace Valrozo.Ctls.DesPage.Start.Cmd
{
    /// <summary>
    /// Summary description for NewProCmd.
    /// </summary>
    public class NewProCmd : ProjHndlCmd
    {
        #region Construction

        public NewProCmd(Valrozo.Main.ProjHandler projHndl)
            : base(projHndl)
        {
            L_Init();
        }

        private void L_Init()
        {
            Name = "cmdStPgNewPro";
            Text = CXResMan.RM.GetString("tWinStPgNewProCmdTxt");
            ImageName = "imIcoProjectNew#it#";
        }
        #endregion

        #region Working
        public override void perform()
        {
            ProjHandler.NewProject(null);
        }
        #endregion
    }
}
