/*
 * An open-project command tied to a project handler. Construction sets its name, localized text,
 * icon, toolbar group and Ctrl+O shortcut, and perform passes the work to the handler's
 * open-project dialog method.
 */
using System.Text;

using System.Windows.Forms; // for shortcuts

using static Valrozo.CYREZA.CXResMan;

using Valrozo.Main;

namespace Valrozo.Cmd.FileCmp
{
	public class OpenProjDlg : ProjHndlCmd
	{
        // Constructors
        public OpenProjDlg(ProjHandler projHndl )
			: base(projHndl)
		{
			L_Init();
		}

		private void L_Init()
		{
			Name = "cmdOpenProj";
			Text = RM.GetString( "cmdOpenProjTxt" );
			ImageName = "imIcoOpenFld#it#";
			ToolbarGroupName = "cmdGrpMainProj";
			Shortcut = Shortcut.CtrlO;
			ShortcutKeys = Keys.O | Keys.Control;
		}

		override public void perform()
		{
			this.ProjHandler.OpenProjectDlg();
		}
	}
}
