/*
 * A toolbar command, also bound to F10, that toggles whether link windows are connected in the
 * shared AppConnector instance and shows the new state as its checked mark.
 */
using System.Windows.Forms;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Cmd;

namespace Valrozo.Connector {
	////////////////
    #region Commands
	////////////////

    public class CmdLinkConnect : CXGenericCommand {
        public CmdLinkConnect() {
            L_Init();
        }
        private void L_Init() {
            Name = "cmdLnkConn";
            Text = CXResMan.RM.GetString("cmdLinkConnect");
            AbbriviatedText = CXResMan.RM.GetString("cmdLinkConnectAbb");
            ImageName = "imIcoConnectLinks#it#";
            ToolbarGroupName = "cmdGrpMainLink";
            Shortcut = Shortcut.F10;
            ShortcutKeys = Keys.F10;
        }
        public override void perform() {
            // Checked is read back from the connector after the toggle, so the mark always matches
            // the stored state.
            AppConnector.Inst.LinkWinsConnected = !AppConnector.Inst.LinkWinsConnected;
            Checked = AppConnector.Inst.LinkWinsConnected;
        }
    }

    #endregion
}
