/*
 * Adapts a WinForms ToolStripRenderer so that each painting step is first offered to a
 * CXTSDefaultRenderer, together with the window type this instance was built for. Each background,
 * border, check, image, separator and grip override calls the matching Do... method, and falls
 * back to the base ToolStripRenderer only when that method returns false. The arrow and text
 * overrides work differently: the default renderer sets values on the event args, and then the
 * base class always paints. Overflow and split buttons also get a drop-down arrow, computed here
 * and drawn after their background. GetNewCXWinRenderer makes a copy with the same window type
 * that is bound to a different default renderer.
 */
namespace Valrozo.CYREZA.Theme.ToolStrip
{
    using System.Windows.Forms;
    using System.Drawing;

  public class CXWinTSBaseRenderer : ToolStripRenderer, ICXWinTSRenderer
  {
    #region *** private variables - own ***
    /// <summary>
    /// Passed to every call on m_tsRenderer so the default renderer can tell which window type is
    /// being painted.
    /// </summary>
    CXToolStripWinType      m_winType;
    CXTSDefaultRenderer     m_tsRenderer;

    #endregion

    #region *** construction & destruction - own ***
    public CXWinTSBaseRenderer(CXToolStripWinType aWinType)
    {
      m_winType = aWinType;

      // Starts bound to the shared CXTSDefaultRenderer.Renderer; GetNewCXWinRenderer is the only
      // shown way to bind another instance.
      m_tsRenderer = CXTSDefaultRenderer.Renderer;
    }

    public ToolStripRenderer GetNewCXWinRenderer(CXTSDefaultRenderer aCXRenderer)
    {
      CXWinTSBaseRenderer newCXWinR = new CXWinTSBaseRenderer(m_winType);

      // Replaces the shared renderer the constructor assigned, so the copy keeps this window type
      // but delegates to aCXRenderer.
      newCXWinR.m_tsRenderer = aCXRenderer;

      return newCXWinR;
    }

    #endregion

    #region *** protected methods - overrides of class ToolStripRenderer ***
    protected override void OnRenderArrow(ToolStripArrowRenderEventArgs e)
    {
        // The default renderer adjusts the arrow args first, and the base call then paints with
        // whatever values it left in e.
        m_tsRenderer.SetRenderArrowPars(m_winType, e);
        base.OnRenderArrow(e);
    }

    protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
    {
        // A true result means the default renderer painted the background itself; false falls back
        // to standard WinForms painting. The other Do... overrides below follow the same pattern.
        if (!m_tsRenderer.DoRenderButtonBackground(m_winType, e))
        {
            base.OnRenderButtonBackground(e);
        }
    }

    protected override void OnRenderDropDownButtonBackground(ToolStripItemRenderEventArgs e)
    {
        if (!m_tsRenderer.DoRenderDropDownButtonBackground(m_winType, e))
        {
            base.OnRenderDropDownButtonBackground(e);
        }
    }

    protected override void OnRenderImageMargin(ToolStripRenderEventArgs e)
    {
        if (!m_tsRenderer.DoRenderImageMargin(m_winType, e))
        {
            base.OnRenderImageMargin(e);
        }
    }

    protected override void OnRenderItemBackground(ToolStripItemRenderEventArgs e)
    {
        if (!m_tsRenderer.DoRenderItemBackground(m_winType, e))
        {
            base.OnRenderItemBackground(e);
        }
    }

    protected override void OnRenderItemCheck(ToolStripItemImageRenderEventArgs e)
    {
        if (!m_tsRenderer.DoRenderItemCheck(m_winType, e))
        {
            base.OnRenderItemCheck(e);
        }
    }

    protected override void OnRenderItemImage(ToolStripItemImageRenderEventArgs e)
    {
        if (!m_tsRenderer.DoRenderItemImage(m_winType, e))
        {
            base.OnRenderItemImage(e);
        }
    }

    protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
    {
        m_tsRenderer.SetRenderItemTextPars(m_winType, e);
        base.OnRenderItemText(e);
    }

    protected override void OnRenderLabelBackground(ToolStripItemRenderEventArgs e)
    {
        if (!m_tsRenderer.DoRenderLabelBackground(m_winType, e))
        {
            base.OnRenderLabelBackground(e);
        }
    }

    protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
    {
        if (!m_tsRenderer.DoRenderMenuItemBackground(m_winType, e))
        {
            base.OnRenderMenuItemBackground(e);
        }
    }

    protected override void OnRenderOverflowButtonBackground(ToolStripItemRenderEventArgs e)
    {
        if (!m_tsRenderer.DoRenderOverflowButtonBackground(m_winType, e))
        {
            base.OnRenderOverflowButtonBackground(e);
        }

        // The arrow is drawn whether or not the default renderer handled the background.
        Rectangle r = m_tsRenderer.GetOverflowButtonArea(e);
        int x = r.X;
        int y = r.Y;
        int sz = 0;

        ArrowDirection aDir = ArrowDirection.Down;
        // A horizontal strip gets a down arrow in a square as wide as the area, placed at its
        // bottom. A vertical strip gets a right arrow in a square as tall as the area, placed at
        // its right edge. For example, a 12x20 area on a horizontal strip gives y = 20 - 12 = 8
        // and a 12x12 square.
        if (e.ToolStrip.Orientation == Orientation.Horizontal)
        {
            y = r.Height - r.Width;
            sz = r.Width;
        }
        else
        {
            aDir = ArrowDirection.Right;
            x = r.Width - r.Height;
            sz = r.Height;
        }

        Rectangle aRect = new Rectangle(x, y, sz, sz);

        // Black is only the starting colour; the args go through SetRenderArrowPars, as in
        // OnRenderArrow, before DrawArrow paints them.
        ToolStripArrowRenderEventArgs arrowRendE = new ToolStripArrowRenderEventArgs(
                                        e.Graphics, e.Item, aRect, Color.Black, aDir);

        m_tsRenderer.SetRenderArrowPars(m_winType, arrowRendE);
        DrawArrow(arrowRendE);
    }

    protected override void OnRenderSeparator(ToolStripSeparatorRenderEventArgs e)
    {
        if (!m_tsRenderer.DoRenderSeparator(m_winType, e))
        {
            base.OnRenderSeparator(e);
        }
    }

    protected override void OnRenderSplitButtonBackground(ToolStripItemRenderEventArgs e)
    {
        if (!m_tsRenderer.DoRenderSplitButtonBackground(m_winType, e))
        {
            base.OnRenderSplitButtonBackground(e);
        }

        // Only split buttons get the extra arrow; any other item passed here gets just the
        // background.
        ToolStripSplitButton sb = e.Item as ToolStripSplitButton;
        if (sb != null)
        {
          // Places the arrow over the drop-down part at the right end. For a 60-pixel item with a
          // 12-pixel drop-down width, x = 60 - 12 - 1 = 47, and the arrow spans the content
          // rectangle's height.
          int x = e.Item.Width - sb.DropDownButtonWidth - 1;

          Rectangle aRect = new Rectangle(x, sb.ContentRectangle.Y, 
                                          sb.DropDownButtonWidth, sb.ContentRectangle.Height);

          ToolStripArrowRenderEventArgs arrowRendE = new ToolStripArrowRenderEventArgs(
                                          e.Graphics, e.Item, aRect, Color.Black, ArrowDirection.Down);

          m_tsRenderer.SetRenderArrowPars(m_winType, arrowRendE);
          DrawArrow(arrowRendE);
        }
    }

    protected override void OnRenderStatusStripSizingGrip(ToolStripRenderEventArgs e)
    {
        if (!m_tsRenderer.DoRenderStatusStripSizingGrip(m_winType, e))
        {
            base.OnRenderStatusStripSizingGrip(e);
        }
    }

    protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
    {
        if (!m_tsRenderer.DoRenderToolStripBackground(m_winType, e))
        {
            base.OnRenderToolStripBackground(e);
        }
    }

    protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
    {
        if (!m_tsRenderer.DoRenderToolStripBorder(m_winType, e))
        {
            base.OnRenderToolStripBorder(e);
        }
    }

    protected override void OnRenderToolStripStatusLabelBackground(ToolStripItemRenderEventArgs e)
    {
        if (!m_tsRenderer.DoRenderToolStripStatusLabelBackground(m_winType, e))
        {
            base.OnRenderToolStripStatusLabelBackground(e);
        }
    }

    #endregion
  }
}
