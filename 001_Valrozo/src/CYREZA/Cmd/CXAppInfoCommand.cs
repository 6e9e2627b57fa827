namespace Valrozo.CYREZA.Cmd
{ 
	using Valrozo.CYREZA.Ctls.Table.UI;
	using Valrozo.CYREZA.Form;
	using Valrozo.TypeLib;

	/// <summary>
	///  a class definition for an application info command as part of the
	///  common command suite -> shows the splash screen of the application
	///  as an info window when executed.
	/// </summary> 
	public class CXAppInfoCommand
		: CXGenericCommand
	{
		public CXAppInfoCommand()
		{
			L_Init();
		}//constructor
	
		// Initialization
		private void L_Init()
		{
			Name = "cmdAppInfo";
			Text = CXResMan.RTM.GetString("cmdAppInfoTxt");
			ForToolbar = false;
		}//L_Init

		//---------------------------
		//=== Interface stuff ===
		//---------------------------

		public override void perform()
		{
			// The running application's splash screen is reused if there is one. Otherwise a new
			// one is requested, and nothing is shown if that also yields null.
			Valrozo.CYREZA.Form.CXSplashScreen sds = CXWinApplication.CurrentApplication.SplashScreen;

			if (sds == null)
			{
				sds = CXWinApplication.CurrentApplication.getNewSplashScreen();
			}
			if (sds != null)
			{
				// Shown modally over the start window in its info-window mode.
				sds.AsInfoWindow = true;
				sds.ShowDialog(CXWinApplication.CurrentApplication.StartWindow);
			}

		}//perform
	}//CXAppInfoCommand
}//namespace
