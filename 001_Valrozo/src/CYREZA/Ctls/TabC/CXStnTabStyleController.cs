using System;
using System.Drawing;
using System.Windows.Forms;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Utils;

namespace Valrozo.CYREZA.Ctls.TabC
{
  /// <summary>
  /// Tab style controller of the standard tab control (<c>CXStnTabControl</c>). It paints the
  /// tab labels in the theme's standard tab control style and holds the control box images in
  /// the order of <c>CXStnTabControlArg</c>.
  /// </summary>
  public class CXStnTabStyleController : CXGenTabStyleController
  {
    internal const string C_PageSelect_ImName   = "imIcoNavMenuClassic9";
    internal const string C_PagerBackward_ImName = "imIcoNavBackwardClassic9";
    internal const string C_PagerForward_ImName = "imIcoNavForwardClassic9";
    internal const string C_PageClose_ImName    = "imIcoNavCloseClassic9";

    private const int C_ImageCount = 8;

    //---------
    public CXStnTabStyleController() : base()
    {
      L_Init();
    }

    //------------
    private void L_Init()
    {
      this.StnTabLabelStartPosition = 4;
      this.TabLabelToTabCtlMargin = 2;
      this.TabLabelGap = 2;
      this.TabLabelPadding = new System.Windows.Forms.Padding(6, 2, 6, 2);
    }

    //---------
    /// <summary>
    /// Plain images are dimmed towards the control box background by ControlBoxDimmPerc; the
    /// hover images take the plain fore color.
    /// </summary>
    protected override void InitControlBoxImages()
    {
      if (this.ControlBoxImages.Count != C_ImageCount)
      {
        this.ControlBoxImages.Clear();
        for (int i = 0; i < C_ImageCount; i++)
          this.ControlBoxImages.Add(null);
      }
      CXTabControlStyle tcs = TabControlStyle;
      Color hoverColor = tcs.ControlStyle.ForeColor;
      Color plainColor = hoverColor;
      if (tcs.ControlBoxDimmPerc > 0)
      {
        Color backColor = tcs.ControlStyle.Color;
        if (backColor.IsEmpty)
          backColor = CXUITheme.Colors.ControlLittleWin;
        plainColor = CXColorUtil.MixColorByPerc(backColor, hoverColor, tcs.ControlBoxDimmPerc);
      }

      SetControlBoxImage(CXStnTabControlArg.Plain_PageSelect, C_PageSelect_ImName, plainColor);
      SetControlBoxImage(CXStnTabControlArg.Plain_PagerBackward, C_PagerBackward_ImName, plainColor);
      SetControlBoxImage(CXStnTabControlArg.Plain_PagerForward, C_PagerForward_ImName, plainColor);
      SetControlBoxImage(CXStnTabControlArg.Plain_PageClose, C_PageClose_ImName, plainColor);
      SetControlBoxImage(CXStnTabControlArg.Inhover_PageSelect, C_PageSelect_ImName, hoverColor);
      SetControlBoxImage(CXStnTabControlArg.Inhover_PagerBackward, C_PagerBackward_ImName, hoverColor);
      SetControlBoxImage(CXStnTabControlArg.Inhover_PagerForward, C_PagerForward_ImName, hoverColor);
      SetControlBoxImage(CXStnTabControlArg.Inhover_PageClose, C_PageClose_ImName, hoverColor);
    }

    //---------
    private void SetControlBoxImage(CXStnTabControlArg anIndex, string anImageName, Color aColor)
    {
      Image img = this.ControlBoxImages[(int) anIndex];
      this.ControlBoxImages[(int) anIndex] = CXImageUtil.GetSingleColoredImage(CXResMan.RM.GetCachedImage(anImageName), aColor);
      if (img != null)
        img.Dispose();
    }

    //---------
    public override void PaintTabLabelPnl(PaintEventArgs pea, CXGenTabControl aTabCtl)
    {
      CXStnTabControlBoxRenderer.DrawControlBoxBackground(pea.Graphics, aTabCtl.TabLabelPanel.ClientRectangle);
    }

    //---------
    public override void PaintToolbarPnl(PaintEventArgs pea, CXGenTabControl aTabCtl)
    {
      CXStnTabControlBoxRenderer.DrawControlBoxBackground(pea.Graphics, aTabCtl.ToolbarPanel.ClientRectangle);
    }

    //---------
    protected override void DrawTabLabelBackground(Graphics grfx, CXTabLabel aTabLabel, bool isCurrPage)
    {
      CXStyledContent style = isCurrPage ? TabControlStyle.TabLabelStyleCurr : TabControlStyle.TabLabelStyle;
      if (!style.Color.IsEmpty)
        CXPaintUtil.StyledFillRectangle(grfx, style.VisualStyle, aTabLabel.ClientRectangle, style.Color, style.Percentage);
    }

    //---------
    /// <summary>
    /// Left, top and right edge; the current label stays open towards its page and gets the mark
    /// line on top if the tab control marks the current tab.
    /// </summary>
    protected override void DrawTabLabelBorder(Graphics grfx, CXTabLabel aTabLabel, bool isCurrPage)
    {
      Rectangle rect = aTabLabel.ClientRectangle;
      Color borderColor = isCurrPage ? TabControlStyle.TabCtlBorderColorCurr : TabControlStyle.TabCtlBorderColor;
      if (!borderColor.IsEmpty)
      {
        using (Pen borderPen = new Pen(borderColor))
        {
          grfx.DrawLine(borderPen, rect.Left, rect.Bottom - 1, rect.Left, rect.Top);
          grfx.DrawLine(borderPen, rect.Left, rect.Top, rect.Right - 1, rect.Top);
          grfx.DrawLine(borderPen, rect.Right - 1, rect.Top, rect.Right - 1, rect.Bottom - 1);
          if (!isCurrPage)
            grfx.DrawLine(borderPen, rect.Left, rect.Bottom - 1, rect.Right - 1, rect.Bottom - 1);
        }
      }
      if (isCurrPage && aTabLabel.TabControl.MarkCurrentTab)
      {
        using (Pen markPen = new Pen(TabControlStyle.LabelMarkColor.Value, 2))
        {
          grfx.DrawLine(markPen, rect.Left + 1, rect.Top + 1, rect.Right - 1, rect.Top + 1);
        }
      }
    }

    //---------
    protected override void DrawTabLabelForeground(Graphics grfx, CXTabLabel aTabLabel, bool isCurrPage)
    {
      Rectangle imageRect = DrawTabLabelImage(grfx, aTabLabel, isCurrPage);
      DrawText(grfx, aTabLabel, isCurrPage, imageRect);

      Rectangle closeRect = aTabLabel.CloseButtonRectangle;
      if (!closeRect.IsEmpty)
      {
        Image closeImage = isCurrPage ? CXUITheme.Images.TabLabelCurrClose : CXUITheme.Images.TabLabelClose;
        if (closeImage != null)
        {
          int x = closeRect.Left + (closeRect.Width - closeImage.Width) / 2;
          int y = closeRect.Top + (closeRect.Height - closeImage.Height) / 2;
          CXImageUtil.DrawUnscaledImage(grfx, closeImage, x, y);
        }
      }
    }

    //---------
    protected override void DrawTabLabelFocused(Graphics grfx, CXTabLabel aTabLabel, bool isCurrPage)
    {
      DrawTabLabelFocusRect(grfx, aTabLabel, TabControlStyle.TabLabelStyleCurr.ForeColor, new Padding(2, 2, 2, 1));
    }

    //---------
    protected override CXTabControlStyle TabControlStyle
    {
      get
      {
        return CXUITheme.StyledElements.StnTabControlStyle;
      }
    }
  }
}
