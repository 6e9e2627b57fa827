/*
 * Command that toggles the Tab setting of the active text editing page. Each perform flips the
 * checked state and then passes the new state to the page's AcceptTab.
 */
using System.Text;

using Valrozo.CYREZA.Cmd;
using Valrozo.Ctls.DesPage.Cmd;
using Valrozo.Ctls.DesPage.Edit.Text;
using Valrozo.Ctls.TWin;
using Valrozo.TextEdit.Base;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Utils;

namespace Valrozo.Ctls.DesPage.Edit.Text.Cmd
{
    public class AcceptTabCmd : GenCmd
    {
        #region constructors + init
        public AcceptTabCmd(Design aDesWin)
            : base(aDesWin)
        {
            L_Init();
        }

        private void L_Init()
        {
            Name = "cmdDPTxtAcceptTab";
            Text = CXResMan.RM.GetString("cmdEditAcceptTabTxt");
        }
        #endregion // constructors + init

        #region overriden perform
        public override void perform()
        {
            // The flip happens before the page check. The checked state therefore also toggles
            // when no text editing page is active, and in that case no page receives it.
            Checked = !Checked;

            I_TextEditingPage aTxECPage = DesignWindow.ActiveDesPage as I_TextEditingPage;

            if (aTxECPage != null)
                 aTxECPage.AcceptTab(Checked);
        }
        #endregion // overriden perform
    }
}
