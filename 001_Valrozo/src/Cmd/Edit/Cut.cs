/*
 * A cut command bound to the project handler that it passes to its base class. Init sets its name,
 * text, icon, toolbar group and Ctrl+X shortcut, and perform calls CutObjects on the handler.
 */
namespace Valrozo.Cmd.Edit
{
    using Valrozo.CYREZA.Cmd;
    using static Valrozo.CYREZA.CXResMan;
    using Valrozo.Main;

    public class Cut : ProjHndlCmd
    {
        public Cut( ProjHandler projHndl ) : base(projHndl)
        {
            L_Init();
        }

        private void L_Init()
        {
            Name = "cmdCut";
            Text =  RM.GetString("cmdEditCutTxt");
            ImageName = "imIcoCut#it#";
            ToolbarGroupName ="cmdGrpMainEdit";
            // Ctrl+X is given twice, once through the older Shortcut enum and once as a Keys
            // combination, and both name the same keys.
            Shortcut = System.Windows.Forms.Shortcut.CtrlX;
            ShortcutKeys = (System.Windows.Forms.Keys) (System.Windows.Forms.Keys.X | System.Windows.Forms.Keys.Control);
        }

        public override void perform()
        {
           ProjHandler.CutObjects();
        }
        
    }
}
