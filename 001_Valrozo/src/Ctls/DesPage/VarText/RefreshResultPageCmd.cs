/*
 * Toolbar command that refreshes the active variable result page. Construction sets its name,
 * localized full and abbreviated text and icon. perform focuses the page and then calls
 * RefreshResultPage on it.
 */
using Valrozo.CYREZA.Cmd;
using Valrozo.Ctls.TWin;
using Valrozo.Ctls.DesPage.Cmd;
using Valrozo.CYREZA;

namespace Valrozo.Ctls.DesPage.VarText
{
    /// <summary>
    /// Summary description for RefreshResultPageCmd.
    /// </summary>
    public class RefreshResultPageCmd : GenCmd
    {
        #region Construction

        public RefreshResultPageCmd(Design aDesWin)
            : base(aDesWin)
        {
            L_Init();
        }

        private void L_Init()
        {
            Name = "cmdDPParTextRefreshPage";
            Text = CXResMan.RM.GetString("cmdDPParTextRefreshPage");
            AbbriviatedText = CXResMan.RM.GetString("cmdDPParTextRefreshPageAbb");
            ImageName = "imIcoRefreshTabPage#it#";
        }
        #endregion

        #region Working

        public override void perform()
        {
            // Does nothing when there is no active design page or when it is not a
            // VariableResultPage.
            if (DesignWindow.ActiveDesPage as VariableResultPage is VariableResultPage aResultPage) {
                aResultPage.setInnerFocus();
                aResultPage.RefreshResultPage();
            }
        }
        #endregion
    }
}
