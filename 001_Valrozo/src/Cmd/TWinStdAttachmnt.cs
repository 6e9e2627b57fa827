using System.Windows.Forms;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Cmd;


namespace Valrozo.Cmd 
{
	/// <summary>
	/// Dieses Kommando ordnet die Fenster wieder in die Standardwerte ein.
	/// </summary>
	public class TWinStdAttachmnt : CXGenericCommand {

		private CXWinTileManager winTMan;

		public TWinStdAttachmnt(CXWinTileManager aWinTMan)
			: base() {
			winTMan = aWinTMan;
			L_Init();
		}

		private void L_Init() {
			Name = "cmdTWinStnAttachment";
			Text = CXResMan.RM.GetString("cmdTWinStnAttTxt");
		}

		public override void perform() {
			// Only delegates; any reset rules are those of the tile manager given to the
			// constructor.
			winTMan.resetTileWinAttachment();
		}

	} // class TWinStdAttachmnt
}
