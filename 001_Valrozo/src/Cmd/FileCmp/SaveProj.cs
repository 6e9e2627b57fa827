namespace Valrozo.Cmd.FileCmp {
	using System.Windows.Forms;
	using static Valrozo.CYREZA.CXResMan;
	using Valrozo.CYREZA.Ctls;
	using Valrozo.Main;

	// The command class
	public class SaveProj : ProjHndlCmd {
		/// <summary>
		/// Creates the SaveProj command.
		/// </summary>
		/// <param name="projHndl">The project handler</param>
		public SaveProj (ProjHandler projHndl) : base (projHndl) {
			L_Init ();
		}

		private void L_Init () {
			Name = "cmdSaveProj";
			Text = RM.GetString ("cmdSaveProjTxt");
			ImageName = "imIcoSave#it#";
			ToolbarGroupName = "cmdGrpMainProj";
			// Shortcut and ShortcutKeys both state Ctrl+S and must be changed together.
			Shortcut = Shortcut.CtrlS;
			ShortcutKeys = Keys.Control | Keys.S;
		}

		/// <summary>
		/// Saves the project.
		/// </summary>
		public override void perform () {
			// Saving goes through the checked save of the project handler, called with true.
			ProjHandler.CheckedSaveProject (true);
		}
	}
}
