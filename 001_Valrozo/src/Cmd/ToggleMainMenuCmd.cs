/*
 * Defines a command that is fixed at construction to either show or hide the main menu. The mode
 * chooses the command name and its resource text, and perform passes the mode on to the main form.
 */
using System.Text;
using System.Windows.Forms;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Cmd;

using Valrozo.Main;


namespace Valrozo.Cmd
{
	public class ToggleMainMenuCmd : CXGenericCommand
	{
		public enum ToggleMode
		{
			Show = 0,
			Hide = 1,
		}

		private ToggleMode m_toggleMode;



		public ToggleMainMenuCmd(ToggleMode aToggleMode) : base()
		{
			m_toggleMode = aToggleMode;
			L_Init();
		}

		public override void L_Dispose()
		{
			if (!L_IsDisposed)
			{
				base.L_Dispose();
			}
		}

		private void L_Init()
		{
			if (m_toggleMode == ToggleMode.Show)
			{
				Name = "cmdMainMenuShow";
				Text = CXResMan.RM.GetString("cmdMainMnuShow");
			}
			else
			{
				Name = "cmdMainMenuHide";
				Text = CXResMan.RM.GetString("cmdMainMnuHide");
			}
		}

		public override void perform()
		{
			// If the start window is not a MainForm, the command does nothing.
			MainForm mainForm = CXWinApplication.CurrentApplication.StartWindow as MainForm;
			if (mainForm != null)
			{
				mainForm.ToggleMainMenuVisible(m_toggleMode == ToggleMode.Show);
			}
		}
	}
}
