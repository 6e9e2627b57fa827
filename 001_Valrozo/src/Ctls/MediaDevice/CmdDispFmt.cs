/*
 * A command that sets one fixed video display format on a media device and then marks itself as
 * checked in its parent group.
 */
namespace Valrozo.Ctls.MediaDevice {
	using Valrozo.CYREZA.Cmd;
	using Valrozo.CYREZA.WinAPI;
	using Valrozo.CYREZA.WinAPI.MMedia;
	using static Valrozo.CYREZA.CXResMan;
	using Valrozo.Ctls.TWin;

	/// <summary>
	/// Summary description for CmdDispFmt.
	/// </summary>
	public class CmdDispFmt : CXGenericCommand {
		#region Private members
		private MediaDevice m_MediaDevice;
		private CXVideoDisplayFormat m_DispFmt;
		#endregion Private members

		public CmdDispFmt(MediaDevice aDevice,string aName,string aTextId,string anImageName,CXVideoDisplayFormat aDispFmt) {
			m_MediaDevice = aDevice;
			Name = aName;
			// Only the text is looked up in the resources by its id; name and image name are
			// stored as given.
			Text = RM.GetString(aTextId);
			ImageName = anImageName;
			m_DispFmt = aDispFmt;
		}

		public override void perform() {
			// The format is applied to the device before ParentGroup.check marks this command.
			m_MediaDevice.VideoDisplayFormat = m_DispFmt;
			ParentGroup.check(this);
		}
	}
}
