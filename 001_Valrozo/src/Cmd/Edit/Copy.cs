/*
 * Edit command bound to Ctrl+C and the main edit toolbar group. Performing it hands the work to
 * the project handler's CopyObjects.
 */
using System.Windows.Forms;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Cmd;
using Valrozo.Main;

namespace Valrozo.Cmd.Edit
{
	public class Copy : ProjHndlCmd
	{
		public Copy( ProjHandler projHndl) :base( projHndl)
		{
			L_Init();
		}

		private void L_Init()
		{
			Name			 = "cmdCopy"; 
			Text  = CXResMan.RM.GetString( "cmdEditCopyTxt");
            ImageName = "imIcoCopy#it#";
			ToolbarGroupName = "cmdGrpMainEdit";
			Shortcut		 = Shortcut.CtrlC;
			ShortcutKeys	 = Keys.C | Keys.Control;
		}

		override public void perform()           
		{
			ProjHandler.CopyObjects();
		}
	}
}
