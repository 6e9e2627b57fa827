/*
 * Paints the tool strip control box of a tile window tab control with the tile window tab style of
 * the current theme. The background pass first lets the base renderer paint, then fills the
 * affected bounds with the highlight or the normal style, depending on whether the tab control is
 * highlighted. For a tile window tab control that belongs to a multi tile window, it also draws a
 * line in that window's border color. Selected buttons get a themed back whose colors follow the
 * same highlight choice; other items use the base rendering.
 */
using System.Windows.Forms;
using System.Drawing;
using Valrozo.CYREZA.Ctls.TabC;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Utils;

namespace Valrozo.CYREZA.Ctls.TWin
{
   public class CXTileWinControlBoxTSRenderer:CXGenControlBoxProfRenderer
   {
      public CXTileWinControlBoxTSRenderer(CXGenTabControl aTabControl):base(aTabControl)
      {
      }

      protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
      {
         base.OnRenderToolStripBackground(e);

         ICXTabStyleController tabStyleController=TabControl.TabStyleController;

         CXTabControlStyle currentStyle=CXUITheme.StyledElements.TWinTabControlStyle;
         // The highlight state picks both the fill style here and the button colors in
         // GetBaseBackColor and GetBaseForeColor, so buttons match the strip.
         if (TabControl.HighLighted)
         {
            CXPaintUtil.StyledFillRectangle(e.Graphics, currentStyle.ControlStyleHighlight.VisualStyle, e.AffectedBounds, currentStyle.ControlStyleHighlight.Color, currentStyle.ControlStyleHighlight.Percentage);
         }
         else
         {
            CXPaintUtil.StyledFillRectangle(e.Graphics, currentStyle.ControlStyle.VisualStyle, e.AffectedBounds, currentStyle.ControlStyle.Color, currentStyle.ControlStyle.Percentage);
         }

      // draw right side separator line
         CXTileWinTabControl tWinTC=TabControl as CXTileWinTabControl;
         if (tWinTC != null)
         {
            CXMultiTileWin mtWin=tWinTC.MultiTileWin;
            if (mtWin != null)
            {
               // The pen takes the border color of the owning multi tile window and is disposed by
               // the using block once the line is drawn.
               using (Pen sepPen=new Pen(mtWin.L_BorderColor))
               {
                  e.Graphics.DrawLine(sepPen, e.AffectedBounds.Right, 0, e.AffectedBounds.Right-1, 0);
               }
            }
         }
      }

      protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
      {
         ToolStripItem tsItem=e.Item;
         // Only a ToolStripButton that is selected gets the custom back; Pressed selects the
         // pressed look.
         if (tsItem is ToolStripButton && tsItem.Selected)
         {
            Graphics gfx=e.Graphics;
            Rectangle contentRect=tsItem.ContentRectangle;
            // The height loses one pixel, so a 20-pixel-high content rectangle is painted 19
            // pixels high.
            contentRect=new Rectangle(contentRect.X, contentRect.Y, contentRect.Width, contentRect.Height-1);
            Color borderColor=GetBaseForeColor();
            Color bgColor=GetBaseBackColor();
            CXPaintUtil.DrawSelectedStdTSButtonBack(gfx, contentRect, borderColor, bgColor, tsItem.Pressed);
         }
         else
         {
            base.OnRenderButtonBackground(e);
         }
      }

      /// <summary>
      /// Color.Empty is only a starting value; both branches overwrite it.
      /// </summary>
      private Color GetBaseBackColor()
      {
         Color result=Color.Empty;
         if (TabControl.HighLighted)
         {
            result=CXUITheme.StyledElements.TWinTabControlStyle.ControlStyleHighlight.Color;
         }
         else
         {
            result=CXUITheme.StyledElements.TWinTabControlStyle.ControlStyle.Color;
         }

         return result;
      }

      private Color GetBaseForeColor()
      {
         Color result=Color.Empty;
         if (TabControl.HighLighted)
         {
            result=CXUITheme.StyledElements.TWinTabControlStyle.ControlStyleHighlight.ForeColor;
         }
         else
         {
            result=CXUITheme.StyledElements.TWinTabControlStyle.ControlStyle.ForeColor;
         }

         return result;
      }
   }
}
