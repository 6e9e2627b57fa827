/*
 * Two toolbar commands for browser-style design pages, one for going home and one for going back.
 * Each sets its name, resource text, image and shared toolbar group at construction. perform
 * forwards to the active design page, but only when that page implements
 * I_SimpleBrowserNavigation.
 */
using System.Windows.Forms;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Utils;
using Valrozo.CYREZA.Ctls.ToolStrip;

using Valrozo.Ctls.TWin;

using Valrozo.Ctls.DesPage.Cmd;
namespace Valrozo.Ctls.Tools.Browser {
  public class BrowserHomeCmd : GenCmd {

    public BrowserHomeCmd(Design aDesWin) : base(aDesWin) { L_Init(); }

    void L_Init() {
      Name = "cmdDPNaviHome";
      Text = CXResMan.RM.GetString("cmdDPNaviHome");
      ImageName = "imIcoWebNavHome#it#";
      ToolbarGroupName = "cmdGrpDesWinNavi";
    }
    public override void perform() {
      // When the active page does not implement the navigation interface, the command does
      // nothing.
      I_SimpleBrowserNavigation naviCtrl = DesignWindow.ActiveDesPage as I_SimpleBrowserNavigation;
      if (naviCtrl != null) naviCtrl.GoHome();
    }
  }

  public class BrowserBackwardCmd : GenCmd {

    public BrowserBackwardCmd(Design aDesWin) : base(aDesWin) { L_Init(); }

    void L_Init() {
      Name = "cmdDPNaviBack";
      Text = CXResMan.RM.GetString("cmdDPNaviBack");
      ImageName = "imIcoNavHlpBackward#it#";
      ToolbarGroupName = "cmdGrpDesWinNavi";
    }
    public override void perform() {
      I_SimpleBrowserNavigation naviCtrl = DesignWindow.ActiveDesPage as I_SimpleBrowserNavigation;
      if (naviCtrl != null) naviCtrl.GoBackward();
    }
  }
}
