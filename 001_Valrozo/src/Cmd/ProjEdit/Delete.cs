/*
 * Defines the project-edit delete command, bound to the Delete key and the main edit toolbar
 * group; performing it asks the project handler to delete the currently selected objects.
 */
using System.Windows.Forms;

using Valrozo.CYREZA;
using Valrozo.Main;

namespace Valrozo.Cmd.ProjEdit
{
	public class Delete : ProjHndlCmd
	{
		public Delete(ProjHandler projHndl) : base (projHndl)
		{
			L_Init();
		}

		private void L_Init()
		{	
			Name = "cmdDelete";
			Text = CXResMan.RM.GetString("cmdProjEditDelTxt");

			ImageName = "imIcoDelete#it#";
			ToolbarGroupName = "cmdGrpMainEdit";
			Shortcut = System.Windows.Forms.Shortcut.Del;
			ShortcutKeys = System.Windows.Forms.Keys.Delete;
		}

		public override void perform() { ProjHandler.DeleteSelectedObjects(); }
	}
}
