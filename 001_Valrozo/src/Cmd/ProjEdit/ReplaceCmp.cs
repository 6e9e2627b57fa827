/*
 * Command that takes its label from resources and, when performed, calls the project handler's
 * ReplaceSelectedObjects.
 */
using System.Text;

using Valrozo.CYREZA;
using Valrozo.Main;

namespace Valrozo.Cmd.ProjEdit
{
    public class ReplaceCmp: ProjHndlCmd
	{
		public ReplaceCmp(ProjHandler projHndl): base(projHndl)
		{
			L_Init();
		}
		private void L_Init()
		{
			this.Name = "cmdReplaceCmp";
			this.Text = CXResMan.RM.GetString("cmdProjEditReplaceTxt");
		}
		public override void perform()
		{
			ProjHandler.ReplaceSelectedObjects();
		}
	}
}
