/*
 * Opens the preferences dialog modally over the application's start window. It carries the
 * dialog's category-node state from one opening to the next, so each new dialog starts with its
 * category tree as the last one left it.
 */
using Valrozo.CYREZA;
using Valrozo.CYREZA.Cmd;
using Valrozo.Dialog.Preferences;

namespace Valrozo.Cmd {
    /// <summary>
	/// Models a Command
	/// Execute for opening the PreferencesDlg
	///
	/// Implements the interface ICXCommand.
	/// </summary>
    public class PreferencesCmd : CXGenericCommand
    {
        public PreferencesCmd()
            : base()
        {
            L_Init();
        }

        //initiate command
        private void L_Init()
        {
			Name = "cmdOptionsDlg";

			Text = CXResMan.RM.GetString("cmdOptionsDialog");
			ImageName = "imIcoCustomize#it#";
			ToolbarGroupName = "cmdGrpMainPrefs";
			DoToolBarRightAlign = true;

            m_categoryNodesState = null;
        }

        public override void perform()
        {
            PreferencesDlg preferencesDlg = new PreferencesDlg();
			// This is null on the first run, as L_Init sets it; after that it holds the state read
			// back from the previous dialog below.
			preferencesDlg.CategoryNodesState = m_categoryNodesState;
			preferencesDlg.ShowDialog(CXWinApplication.CurrentApplication.StartWindow);

			//store settings
			m_categoryNodesState = preferencesDlg.CategoryNodesState;

			preferencesDlg.L_Dispose();
			preferencesDlg.Dispose();
        } // perform


        private string m_categoryNodesState;
    }
}
