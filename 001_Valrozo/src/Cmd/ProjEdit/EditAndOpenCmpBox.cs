/*
 * Menu command tied to a ProjHandler. The constructor sets the command's name and localized text,
 * and perform hands all of the work to the handler's EditSelectedObjectAndOpenCmpBox for the
 * currently selected object.
 */
using Valrozo.CYREZA;
using Valrozo.CYREZA.Dialog.MessageBox;
using Valrozo.Model;
using Valrozo.Main;
using Valrozo.Ctls;

namespace Valrozo.Cmd.ProjEdit
{
    public class EditAndOpenCmpBox : ProjHndlCmd
    {

        #region init

        public EditAndOpenCmpBox(ProjHandler projHndl)
            : base(projHndl)
        {
            L_Init();
        }

        private void L_Init()
        {
            this.Name = "cmdEditWCmpBox";
            this.Text = CXResMan.RM.GetString("cmdProjEditEditWCBoxTxt");
        }

        #endregion init

        #region CXMenuCmd aktuell

        public override void perform()
        {
            this.ProjHandler.EditSelectedObjectAndOpenCmpBox();
        }

        #endregion CXMenuCmd aktuell

    }
}
