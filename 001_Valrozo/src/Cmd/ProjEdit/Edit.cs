/*
 * An edit command tied to a project handler. Construction sets its name, full and abbreviated
 * localized text, icon, toolbar group and F8 key, and perform asks the handler to edit the
 * selected objects.
 */
using System.Text;

using System.Windows.Forms; // for shortcuts

using static Valrozo.CYREZA.CXResMan;

using Valrozo.Main;

namespace Valrozo.Cmd.ProjEdit
{
	public class Edit : ProjHndlCmd
	{
		public Edit( ProjHandler projHndl )
			: base(projHndl)
		{
			L_Init();
		}

		private void L_Init()
		{
			Name = "cmdEdit";
			Text = RM.GetString( "cmdProjEditEditTxt" );
			AbbriviatedText = RM.GetString( "cmdProjEditEditTxtAbb" );
			ImageName = "imIcoEdit#it#";
			ToolbarGroupName = "cmdGrpMainElement";
			Shortcut = Shortcut.F8;
			ShortcutKeys = Keys.F8;
		}

		override public void perform()
		{
			this.ProjHandler.EditSelectedObjects();
		}
	}
}
