/*
 * Wraps the backup-restore action as a named command whose label comes from the resource manager,
 * and hands the work to the project handler's DoBURestore when performed.
 */
using System.Text;

using Valrozo.CYREZA.Cmd;
using Valrozo.Main;

namespace Valrozo.Cmd.Backup {
	public class RestoreCmd: ProjHndlCmd {
		#region Constructor(s) & destructor.
		public RestoreCmd(ProjHandler projHndl): base(projHndl) {
			L_Init();
		}

		private void L_Init() {
			Name = "cmdBURestore";
			Text = Valrozo.CYREZA.CXResMan.RM.GetString("cmdBURestoreTxt");
		}
		#endregion

		public override void perform() {
			ProjHandler.DoBURestore();
		}
	}
}	// namespace Valrozo.Cmd.Backup
