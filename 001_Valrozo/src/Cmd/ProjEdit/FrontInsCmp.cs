namespace Valrozo.Cmd.ProjEdit {
	using System.Windows.Forms;
	using static Valrozo.CYREZA.CXResMan;
	using Valrozo.Main;

	// The command class
	public class FrontInsCmp : ProjHndlCmd {
		public FrontInsCmp (ProjHandler projHndl) : base (projHndl) {
			L_Init ();
		}

		private void L_Init () {
			Name = "cmdFrontInsCmp";
			// The string shown next to the action symbol in the menu and next to the icon in the toolbar
			Text = RM.GetString ("cmdProjEditFrontInsTxt");
		}
		/// <summary>
		/// Do the action
		/// </summary>
		public override void perform () {
			// All work is left to the project handler; this command only names and labels the
			// action.
			ProjHandler.FrontInsertSelectedObjects ();
		}
	}
}
