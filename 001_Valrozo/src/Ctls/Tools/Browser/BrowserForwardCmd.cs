/*
 * A toolbar command that asks the active design page to go forward, when that page supports simple
 * browser navigation.
 */
using Valrozo.Ctls.TWin;
using Valrozo.CYREZA.Cmd;
using static Valrozo.CYREZA.CXResMan;
using Valrozo.Ctls.DesPage.Cmd;

namespace Valrozo.Ctls.Tools.Browser {
	/// <summary>
	/// Summary description for BrowserForwardCmd.
	/// </summary>
	public class BrowserForwardCmd : GenCmd {
		public BrowserForwardCmd(Design aDesWin):base(aDesWin) {
			L_Init();
		}

		private void L_Init() {
			Name = "cmdDPNaviFwrd";
			Text = RM.GetString("cmdDPNaviFwrd");
			ImageName = "imIcoNavHlpForward#it#";
			ToolbarGroupName = "cmdGrpDesWinNavi";
		}

		public override void perform() {
			// For a page that does not implement I_SimpleBrowserNavigation the cast yields null,
			// and the command does nothing.
			I_SimpleBrowserNavigation sb = DesignWindow.ActiveDesPage as I_SimpleBrowserNavigation;
			if(sb != null)
				sb.GoForward();
		}
	}
}
