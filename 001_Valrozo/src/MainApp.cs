using System;
using System.Windows.Forms;

using Valrozo.CYREZA;
using Valrozo.Main;
using Valrozo.CYREZA.Form;
using Valrozo.CYREZA.Security;

namespace Valrozo
{
	public class MainApp : CXWinApplication
	{
    #region Constructor
    public MainApp(string aName) : base(aName)
    {
    }

    #endregion

    #region Main Start method
    [STAThread]
    public static void Main(string[] args) 
    {
      try
      {
        // The same name is passed to exception handling, the licence check and the application,
        // and it keys the licence lookup.
        string wAppName = @"CRoadX";
        // The handler is set up first so that failures during the licence check are reported
        // through it.
        GlobalExceptionHandler.Init(wAppName);

        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);

        // The main window is created only after the licence check passes; otherwise Main returns
        // and the process ends.
        if (Valrozo.Main.SplashScreen.ValVer(wAppName))
        {
          MainApp wMainApp = new MainApp(wAppName);
          wMainApp.SavePreferences = true;
          if (args.Length == 0)
            wMainApp.StartWindow = new MainForm(false);
          else
          {
            // The switch /ui:tbsep selects the boolean constructor; any other first argument goes
            // to the window as a string.
            if (args[0] == @"/ui:tbsep")
              wMainApp.StartWindow = new MainForm(true);
            else
              wMainApp.StartWindow = new MainForm(args[0]);
          }
          wMainApp.Run();
        }
      }
      catch (Exception ex)
      {
        // If the handler failed to initialise, a plain message box is used instead.
        if (GlobalExceptionHandler.Inst != null)
        {
          GlobalExceptionHandler.Inst.ShowThreadExceptionDialog(ex);
        }
        else
        {
          string wMsg = String.Format("Error during application setting:\n\n{0}", ex.Message);
          MessageBox.Show(wMsg, "CRoadX", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
      }
    }

    internal static AppSecurityController SecurityController
    {
      get
      {
        return (AppSecurityController)CXWinApplication.CurrentApplication.CoreSecurityController;
      }
    }
    #endregion

    #region external App content Stuff
    //- methods to get app specific forms  -------------------------------------------------

    /// <summary>
    /// Returns the SplashScreen. if the SplashScreen wasn't shown before, a new splash screen 
    /// is returned - otherwise the splash screen which was shown before at startup is
    /// returned.
    /// </summary>
    public override CXSplashScreen getNewSplashScreen()
    {
      // Reuses the splash that is still open from start-up; coreClose clears it, so afterwards
      // each call creates a new one.
      if (SplashScreen == null)
        return new Valrozo.Main.SplashScreen();
      else
        return SplashScreen;
    }


    /// <summary>
    /// The concrete security controller is provided in the main project.
    /// </summary>
    /// <returns>Valrozo.CYREZA.Security.ICXSecurityController</returns>
    internal override ICXSecurityController GetSecurityController()
    {
      return new AppSecurityController();
    }

    #endregion

  }
}
