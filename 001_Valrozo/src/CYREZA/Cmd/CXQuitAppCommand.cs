namespace Valrozo.CYREZA.Cmd
{
	using Valrozo.CYREZA.Cmd;
	
	/// <summary>
	///		Application specific command for the app to quit.
	/// </summary>
	public class CXQuitAppCommand : CXGenericCommand
	{
		public CXQuitAppCommand()
		{
			L_Init();
		}

		private void L_Init()
		{
			Name = "cmdQuitApp";
			Text = CXResMan.RTM.GetString("cmdQuitAppTxt");
			ForToolbar = false;
		}
		
		/// <see cref="Valrozo.CYREZA.Cmd.CXCommand.perform" />
		public override void perform()
		{
			// Ends the whole application, not only the current window.
			CXWinApplication.CurrentApplication.Quit ();
		}	// public override void perform
	}	// public class CXQuitAppCommand : CXGenericCommand
}
