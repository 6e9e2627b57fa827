/*
 * Menu command that, when performed, asks its ProjHandler to show the backup protocol; its name
 * and resource-based display text are fixed at construction.
 */
using System;

using Valrozo.CYREZA.Cmd;
using static Valrozo.CYREZA.CXResMan;

using Valrozo.Main;


namespace Valrozo.Cmd.Backup {

	/////////////////////////////////////////////////
	// ShowBackupProtocolCmd
	/////////////////////////////////////////////////

	public class ShowBackupProtocolCmd: ProjHndlCmd {

		///////////////////////////////////////////////
		// Construction/Destruction
		///////////////////////////////////////////////

		public  ShowBackupProtocolCmd( ProjHandler projHndl): base( projHndl) {
			L_Init();
		}
		
		
		
		///////////////////////////////////////////////
		// Inisialization
		
		private void L_Init() {
			Name=@"cmdShowBackupProtocol";
			// Text is read once here, so later resource changes do not update it.
			Text=RM.GetString(@"cmdShowBackupProtTxt");
		}
		
		
		
		///////////////////////////////////////////////
		// Action
		
		public override void perform() {
				ProjHandler.ShowBackupProtocol();
		}
	}
}
