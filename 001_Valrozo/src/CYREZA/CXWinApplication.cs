using System;
using System.Drawing;
using System.Windows.Forms;

using Valrozo.CYREZA.Form;
using Valrozo.CYREZA.Help;
using Valrozo.CYREZA.PropStore;
using Valrozo.CYREZA.Security;
using Valrozo.CYREZA.TypeLib;


namespace Valrozo.CYREZA
{

/// <summary>
/// <para>
/// Class <c>CXWinApplication</c> supports the design of an application 
/// a standard internal structure, i.e. access to the startup window 
/// and the handling of application preferences.
/// </para>
/// <para>
/// It realizes a singleton pattern. 
/// If an application has another application class, this should
/// inherit it.
/// </para>
/// </summary>
public class CXWinApplication
{

// attributes
static CXWinApplication currApp;
string               name;
bool                 savePref;
CXForm               startWindow = null;

CXSplashScreen           splashScreen     = null;
CXPersistProps           appPref          = null;
CXTypeLibrarian          typeLibrarian    = null;
CXHelpManager            helpMan          = null;
ICXSecurityController    m_secController  = null;



/// <summary>
/// Constructor.
/// <para>
/// The newly created instance becomes the current application.
/// </para>
/// </summary>
/// <param name="anApplicationName">The application's name</param>
public CXWinApplication(string anApplicationName)
{
name   = anApplicationName;
// Set before the virtual factory calls below, so overrides can already read CurrentApplication.
// The most recently constructed instance always becomes current.
currApp = this;

// This virtual call runs before a derived constructor's body, so an override must not rely on
// fields set there. The default returns null, which means no splash screen is shown.
splashScreen = getNewSplashScreen();
if (splashScreen != null)
{
    splashScreen.AsInfoWindow = false;
    splashScreen.Show();
    splashScreen.Refresh();
}
// Preferences are keyed by the application name. Run saves them under CurrentApplication.Name,
// which is the same key only while this instance is still the current one.
appPref       = new CXPersistProps(anApplicationName);
savePref      = false;
// GetLibrarianType must return a type derived from CXTypeLibrarian that has a public parameterless
// constructor. Otherwise creating the instance or the cast throws, and the constructor fails.
typeLibrarian = (CXTypeLibrarian)Activator.CreateInstance(GetLibrarianType());
helpMan       = new CXHelpManager();

// Also a virtual call from the constructor, with the same limits as getNewSplashScreen.
m_secController = GetSecurityController();
}



/// <summary>
/// Getter method for the current application
/// </summary>
/// <returns>Current <c>CXWinApplication</c></returns>
public static CXWinApplication CurrentApplication
{
    get { return currApp; }
}

// GETTERS/SETTERS
//-------------------------------------

/// <summary>
/// Getter/setter method for the main application
/// <para>
/// <b>CAUTION:</b> The startup window is not created in the constructor.
/// This should be done only by the application code.
/// </para>
/// </summary>
/// <returns>Current startup window.</returns>
public CXForm StartWindow
{
get { return startWindow; }
set { 
      startWindow = value;
      // Every assignment, including null, is also passed to CXSystemDesign.AddTo.
      CXSystemDesign.AddTo(startWindow);
    }
}



/// <summary>
/// Getter/setter method for the application's splash screen
/// </summary>
/// <returns>Application's splash screen.</returns>
public CXSplashScreen SplashScreen
{
    get { return splashScreen; }
    set { splashScreen = value; }
}



/// <summary>
/// Getter method for the application icon
/// </summary>
/// <return>Icon. If no start window has been instantiated, null</return>
public Icon ApplicationIcon
    { get { return startWindow != null ? startWindow.Icon : null; } }
     


/// <summary>
/// Getter method for the application's name
/// </summary>
/// <returns>Application's name.</returns>
public string Name
    { get { return name; } }



/// <summary>
/// Getter method for the current user-specific prefs
/// </summary>
/// <returns>Preferences. If no preferences are assigned, null</returns>
public ICXPropStorage AppPreferences
    { get { return appPref; } }



/// <summary>
/// Getter/setter method for the save preference option.
/// (if set, the preferences are saved in the finalisation-code)
/// </summary>
/// <returns>Value of the save preferences flag</returns>
public bool SavePreferences
{
get { return savePref; }
set { savePref = value; }
}



/// <summary>
/// Getter method for help manager.
/// </summary>
public CXHelpManager HelpManager
{
   get { return helpMan; }
}

public CXTypeLibrarian TypeLibrarian
    { get { return typeLibrarian;}  }



/// <summary>
/// Getter method for the core security controller
/// </summary>
/// <returns>Core security controller.</returns>
internal ICXSecurityController CoreSecurityController
   { get { return m_secController;} }
   


/// <summary>
/// Runs the application
/// </summary>
public void Run()
{
   // Processing the startup window
   if (StartWindow != null) Application.Run(StartWindow);

   // store application prefs
   if (SavePreferences) appPref.save(CurrentApplication.Name);
}


/// <summary>
/// Quits the <c>CXWinApplication</c>. 
/// </summary>
public void Quit()
{
   // Closing the start window ends Application.Run inside Run, which then saves the preferences if
   // SavePreferences is set.
   if (StartWindow != null)
      StartWindow.Close();
}


/// <summary>
/// Override to supply another security controller. It is called once, during construction.
/// </summary>
internal virtual ICXSecurityController GetSecurityController()
{
    return new CXGenSecurityController();
}



protected virtual Type GetLibrarianType()
{
    return typeof(CXTypeLibrarian);
}



/// <summary>
/// Specific method which facilitates dynamic instantiation 
/// of the corresponding <c>CXSplashScreen</c>.
/// 
/// <para>Implementers should override this method accordingly.</para>
/// </summary>
/// <remarks>Default method returns <c>null</c></remarks>
public virtual CXSplashScreen getNewSplashScreen()
    { return null; }


} // public class CXWinApplication

} // namespace Valrozo.STN
