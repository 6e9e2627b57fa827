/*
 * Menu command that, when performed, asks its ProjHandler to back-insert the currently selected
 * objects; its name and display text are set at construction.
 */
using System;

using Valrozo.CYREZA.Cmd;
using static Valrozo.CYREZA.CXResMan;

using Valrozo.Main;


namespace Valrozo.Cmd.ProjEdit {

	/////////////////////////////////////////////////
	// BackInsCmp
	/////////////////////////////////////////////////

	public class BackInsCmp: ProjHndlCmd {

		///////////////////////////////////////////////
		// Construction/Destruction
		///////////////////////////////////////////////

		public  BackInsCmp( ProjHandler projHndl): base( projHndl) {
			L_Init();
		}
		
		
		
		///////////////////////////////////////////////
		// Inisialization
		
		private void L_Init() {
			Name=@"cmdBackInsCmp";
			Text=RM.GetString(@"cmdProjEditBackInsTxt");
		}
		
		
		
		///////////////////////////////////////////////
		// Action
		
		public override void perform() {
				// All work is delegated; this command adds no checks of its own before the call.
				ProjHandler.BackInsertSelectedObjects();
		}
	}
}
