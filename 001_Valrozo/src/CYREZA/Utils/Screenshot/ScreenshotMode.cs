/*
 * Enumerates capture targets: an area, the active window, the primary working area or screen, the
 * second to fourth screens, or the virtual desktop.
 */
using Valrozo.CYREZA.Utils.Screenshot;

namespace Valrozo.CYREZA.Utils.Screenshot
{
  public enum ScreenshotMode
  {
    Area,
    ActiveWindow,
    PrimaryWorkingArea,
    PrimaryScreen,
    SecondScreen,
    ThirdScreen,
    FourthScreen,
    VirtualDesktop
  }
}
