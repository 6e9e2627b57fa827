/*
 * Defines the new-project command with its localized text, toolbar icon and group, and the Ctrl+N
 * shortcut; performing it calls the project handler's NewProject with a null argument.
 */
using System.Windows.Forms;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Cmd;

using Valrozo.Main;

namespace Valrozo.Cmd.FileCmp
{
	public class NewProj : ProjHndlCmd
	{
		public NewProj(ProjHandler projHndl) : base (projHndl)
		{
			L_Init();
		}

		private void L_Init()
		{	
			Name = "cmdNewProj";
			Text = CXResMan.RM.GetString("cmdNewProjTxt");

			ImageName="imIcoProjectNew#it#";
			ToolbarGroupName = "cmdGrpMainProj";
			Shortcut = System.Windows.Forms.Shortcut.CtrlN;
			ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N;
		}

		public override void perform() { ProjHandler.NewProject(null); }
	}
}
