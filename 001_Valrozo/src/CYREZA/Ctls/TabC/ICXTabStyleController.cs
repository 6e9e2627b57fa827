using System;
using System.Drawing;
using System.Windows.Forms;

namespace Valrozo.CYREZA.Ctls.TabC
{
  /// <summary>
  /// ICXTabStyleController declares the provision of all the values
  /// required for the visual style of a TabbedPanel (TabCtl). It also declares
  /// all TabbedPanel (TabCtl) paint tasks currently known. 
  /// </summary>
  public interface ICXTabStyleController   
  {
    /// <summary>
    /// Start and End surround the initialisation of the control box images, so listeners can pause
    /// and resume repainting.
    /// </summary>
    event EventHandler ControlBoxImageInitStart;
    event EventHandler ControlBoxImageInitEnd;
    /// <summary>
    /// Frees the resources of the style controller. Call it when the owning control is disposed.
    /// </summary>
    void L_Dispose();
    int StnTabLabelStartPosition { get;}
    int TabLabelToTabCtlMargin { get;}
    int TabLabelGap { get;}
    System.Windows.Forms.Padding TabLabelPadding { get;}
    Size GetPreferredSize(CXTabLabel aTabLabel);
    Rectangle GetCloseButtonRectangle(CXTabLabel aTabLabel);
    /// <summary>
    /// Looks up a control box image by index.
    /// </summary>
    Image GetControlBoxImage(int anIndex);
    void PaintTabLabelPnl(PaintEventArgs pea, CXGenTabControl aTabCtl);
    void PaintToolbarPnl(PaintEventArgs pea, CXGenTabControl aTabCtl);
    void PaintTabLabel(PaintEventArgs pea, CXTabLabel aTabLabel);
  }
}
