/*
 * Command that flips the visibility of the status bar of the I_HideableStatusBar it was built
 * with, and shows the new state as its Checked flag.
 */
using Valrozo.CYREZA;
using Valrozo.CYREZA.Help;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Ctls.TWin;

namespace Valrozo.Ctls.TWin
{
	public class CmdToggleGenLWinSBVis : CXGenericCommand
	{
		I_HideableStatusBar m_winSBHideable;
		
		public CmdToggleGenLWinSBVis( I_HideableStatusBar aWinSBHideable ):base()
		{
			m_winSBHideable = aWinSBHideable;
			
			L_Init();
		}

		private void L_Init()
		{
			Name = "cmdSB"+m_winSBHideable.Name;
			
			Text = CXResMan.RM.GetString("cmdLnkWinStatBarTxt");
			ImageName = "imIcoLnkWinInfoSB#it#";
			Checked = false;
		}
		
		public override void perform()
		{
			m_winSBHideable.StatusBarVisible = !m_winSBHideable.StatusBarVisible;
			// Checked is read back from the target rather than negated, so the check mark follows
			// the target even when the two started out of step.
			Checked = m_winSBHideable.StatusBarVisible;
		}

	}
}
