/*
 * Provides a rename command for the project tree: the constructor keeps the tree view and sets the
 * command's name, localized text and toolbar flag, and perform starts label editing on the
 * selected node.
 */
using Valrozo.CYREZA;
using Valrozo.CYREZA.Cmd;

using Valrozo.Main;
using Valrozo.Model;


namespace Valrozo.Ctls.Structure
{
    public class CmpRename : CXGenericCommand
    {
        private ProjectTreeView projTrv;

        public CmpRename(ProjectTreeView aProjTrv)
        {   projTrv = aProjTrv;
            L_Init();
        }

        #region private methods
        private void L_Init()
        { 
            Name = "cmdCmpRename";
            Text = CXResMan.RM.GetString("cmdStructRenTxt");
            ForToolbar = false;
        }
        #endregion

        #region ICXCommand public methods
        public override void perform()
        {   projTrv.SelectedNode.BeginEdit();
        }
        #endregion
    }
}
