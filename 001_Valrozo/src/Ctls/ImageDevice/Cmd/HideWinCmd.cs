/*
 * Command whose caption is a resource string formatted with the application's name; perform only
 * toggles Checked.
 */
namespace Valrozo.Ctls.ImageDevice.Cmd
{
	using System;

	using Valrozo.CYREZA;
	using Valrozo.CYREZA.Cmd;

	using Valrozo.Ctls.TWin;


	public class HideWinCmd : CXGenericCommand
	{
		Valrozo.Ctls.TWin.ImageDevice m_ImageDevice;

		public HideWinCmd(Valrozo.Ctls.TWin.ImageDevice aDevice)
		{
			m_ImageDevice = aDevice;

			L_Init();
		}

		// == Private Behaviour
		private void L_Init()
		{
			Name = "cmdHideMainWin";

			String txt = CXResMan.RM.GetString("cmdImDevScrshHideMWinTxt");

			// The resource text serves as a format pattern with the application name as its one
			// argument.
			txt = String.Format(txt, CXWinApplication.CurrentApplication.Name);

			Text = txt;
		}

		// == Public Behaviour

		public override void perform()
		{
			Checked = !Checked;
		}
	}
}
