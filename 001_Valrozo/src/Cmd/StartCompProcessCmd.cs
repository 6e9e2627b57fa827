/*
 * Command that starts a process for the project handler's current selection; it takes its label
 * from resources, sits in the main-element toolbar group and is bound to F7.
 */
using System.Windows.Forms;
using Valrozo.CYREZA.Cmd;
using Valrozo.Main;

namespace Valrozo.Cmd {
	public class StartCompProcessCmd: ProjHndlCmd {
		#region Constructor(s) & destructor.
		public StartCompProcessCmd(ProjHandler projHndl): base(projHndl) {
			L_Init();
		}

		private void L_Init() {
			Name = "cmdStartCmpProc";
			Text = Valrozo.CYREZA.CXResMan.RM.GetString("cmdProjStartCmpProcTxt");
			// The short label copies the full text, so it must be assigned after Text.
			AbbriviatedText = Text;
			ImageName = "imIcoRun#it#";
			ToolbarGroupName = "cmdGrpMainElement";
			Shortcut = Shortcut.F7;
			ShortcutKeys = Keys.F7;
		}
		#endregion

		public override void perform() {
			ProjHandler.StartProcessForCurrentSelection();
		}
	}
}	// namespace Valrozo.Cmd
