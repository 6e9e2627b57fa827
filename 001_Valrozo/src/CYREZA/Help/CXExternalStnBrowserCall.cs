using System;
using System.Security.Policy;
using System.Security.Permissions;
using Valrozo.CYREZA.Dialog.MessageBox;

namespace Valrozo.CYREZA.Help {
    /// <summary>
    /// Class pair that provide a solution for bounds of security framework.
    /// This class realizes a helper class accociated with an assembly (DLL) lacking 
    /// web page browsing functionality but having an application class (device application host) 
    /// realizing processing. See externals application class CXApplication and associated Begin/End 
    /// processing methods (attribute "dllProcessing") and StnDlg::BeginProc/CXStnDlgHelper::EndProc.
    /// 
    /// This happens to hold for the setup routine which cannot release the installation assembly (helper assembly)
    /// and cannot load a new assembly to fullfill browsing.
    /// </summary>
    public class CXExternalStnBrowserCall : ICXDisplayManager{

        /// <summary>
        /// Class to invoke web page browsing according to URL retrieved from associated 
        /// class implementing CXIExternalApp ([attributes] dllClass and dllHostApp)
        /// </summary>
        public CXExternalStnBrowserCall () {
        }

        /// <summary>
        /// Displays a help page
        /// </summary>
        /// <param name="aHelpTopic">help topic</param>
        /// <param name="forceDisplay">unused</param>
        /// <exception cref="CXExcUrlNotFound" />
        public void ShowHelpPage (ICXHelpTopic aHelpTopic, bool forceDisplay) {
            try {
                //apply full path at browser invokation
                string xUrl = aHelpTopic.GetUrl();
                CXEnvironment.ShowWebPageExternal (xUrl);
            } catch (CXExcUrlNotFound e) {
                // A missing page is shown to the user instead of being passed on to the caller.
                CXMessageBox.ShowAppExceptionError (e);
            }
        }

        /// <summary>
        /// Displays a help page
        /// </summary>
        /// <param name="aBasePath">Path to help file folder, e.g. locale folder</param>
        /// <param name="aFilePath">Path to file, e.g. "basics/home.htm"</param>
        /// <exception cref="CXExcUrlNotFound" />
        public void ShowHelpPage (String aBasePath, String aFilePath) {
            try {
                // The base and file paths are joined by the current application's help manager
                // into the full URL.
                string xUrl = CXWinApplication.CurrentApplication.HelpManager.ConvertToFullHelpUrl (aBasePath, aFilePath);
                CXEnvironment.ShowWebPageExternal (xUrl);
            } catch (CXExcUrlNotFound e) {
                CXMessageBox.ShowAppExceptionError (e);
            }
        }
    }
}
