/*
 * Wraps a single media-device position move as a command: performing it asks the device to step
 * forward or backward, fast or normally, using the two flags fixed when the command was built.
 */
using System.Text;

using Valrozo.CYREZA.Cmd;
using static Valrozo.CYREZA.CXResMan;
using Valrozo.Ctls.TWin;

namespace Valrozo.Ctls.MediaDevice
{
	public class CmdPosMove : CXGenericCommand
	{
		private Valrozo.Ctls.TWin.MediaDevice m_MediaDevice;
		private bool m_Forward;
		private bool m_Fast;

		public CmdPosMove(Valrozo.Ctls.TWin.MediaDevice aDevice, string aName, string aTextId, string anImageName, bool forward, bool fast) : base()
		{
			m_MediaDevice = aDevice;

			Name = aName;
			Text = RM.GetString(aTextId);
			ImageName = anImageName;

			m_Forward = forward;
			m_Fast = fast;
		}

		public override void perform()
		{
			m_MediaDevice.PerformPosMove(m_Forward, m_Fast);
		}
	}
}
