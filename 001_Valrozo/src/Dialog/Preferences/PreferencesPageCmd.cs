/*
 * A command that opens the modal preferences dialog at the page named in its constructor, owned by
 * the application's start window.
 */
using System.Text;
using System.Windows.Forms;
using Valrozo.CYREZA.Cmd;
using Valrozo.Dialog.Preferences;
using Valrozo.CYREZA;

namespace Valrozo.Dialog.Preferences
{
	public class PreferencesPageCmd : CXGenericCommand
	{
		private string m_pageName;

		public PreferencesPageCmd (string aPageName)
		{
			m_pageName = aPageName;
			L_Init ();
		}

		private void L_Init ()
		{
			Name = "cmdPrefPageSelect";
			Text = CXResMan.RM.GetString ("cmdPrefPageSelectTxt");
			AutoToolTip = false;
		}

		/// <summary>
		/// Creates a new dialog on each call and selects the page before ShowDialog, which blocks
		/// until the dialog closes; then L_Dispose runs before Dispose.
		/// </summary>
		public override void perform ()
		{
			PreferencesDlg prefDlg = new PreferencesDlg ();
			prefDlg.ShowPage (m_pageName);
			prefDlg.ShowDialog (CXWinApplication.CurrentApplication.StartWindow);
			prefDlg.L_Dispose ();
			prefDlg.Dispose ();
		}
	}

}
