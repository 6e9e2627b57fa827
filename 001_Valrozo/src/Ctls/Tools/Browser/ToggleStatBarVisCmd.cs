/*
 * The command's check mark is kept in step with the status bar state of the active page, provided
 * that page supports browser navigation.
 */
using Valrozo.Ctls.DesPage.Cmd;
using Valrozo.Ctls.TWin;
using Valrozo.CYREZA;
using static Valrozo.CYREZA.CXResMan;
using Valrozo.Main;

namespace Valrozo.Ctls.Tools.Browser
{
    /// <summary>
    /// Toggles the visibility of the status bar of the active browser page.
    /// </summary>
    public class ToggleStatBarVisCmd : GenCmd
    {
        public ToggleStatBarVisCmd(Design aDesWin, bool statBarVis) : base (aDesWin)
        {
            L_Init(statBarVis);
        }

        private void L_Init(bool statBarVis)
        {
            this.Name = "cmdDPShowStatBar";
            this.Text = RM.GetString("cmdDPShowStatBarTxt");
            this.AbbriviatedText = this.Text;
            this.ImageName = "imIcoLnkWinInfoSB#it#";
            this.ToolbarGroupName = "cmdGrpStatBarInfo";
            // The initial check mark comes from the caller; perform later overwrites it from the
            // page.
            this.Checked = statBarVis;
        }

        public override void perform()
        {
            I_SimpleBrowserNavigation aBrowseCtl = DesignWindow.ActiveDesPage as I_SimpleBrowserNavigation;

            if (aBrowseCtl != null)
            {
                aBrowseCtl.StatusBarVisible = !aBrowseCtl.StatusBarVisible;
                // The property is read back rather than taken from the toggled value, so the check
                // mark shows the page's actual state; pages without browser navigation leave
                // Checked unchanged.
                this.Checked = aBrowseCtl.StatusBarVisible;
            }
        }
    }
}
