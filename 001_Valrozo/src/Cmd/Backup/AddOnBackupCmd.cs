/*
 * Command named "cmdAddOnBackup" with localized text whose perform simply hands off to the project
 * handler's DoAddOnBackup.
 */
using System.Text;

using Valrozo.CYREZA;
using Valrozo.Main;

namespace Valrozo.Cmd.Backup
{
    public class AddOnBackupCmd: ProjHndlCmd
    {
        public AddOnBackupCmd(ProjHandler projHndl): base(projHndl)
		{
			L_Init();
		}

		private void L_Init()
		{
			this.Name = "cmdAddOnBackup";
			this.Text = CXResMan.RM.GetString("cmdAddOnBackupTxt");
		}

		public override void perform()
		{
			ProjHandler.DoAddOnBackup();
		}

    }
}
