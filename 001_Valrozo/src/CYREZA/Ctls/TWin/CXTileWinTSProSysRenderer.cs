/*
 * A ToolStrip renderer that uses system colors and square corners, and fills each strip that is
 * not a dropdown menu with a horizontal gradient between two theme colors over the base
 * background.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

using Valrozo.CYREZA.Theme;
namespace Valrozo.CYREZA.Ctls.TWin
{
    public class CXTileWinTSProSysRenderer : ToolStripProfessionalRenderer
    {
        public CXTileWinTSProSysRenderer()
        {
            ColorTable.UseSystemColors = true;
            RoundedEdges = false;
        }

        protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
        {
            base.OnRenderToolStripBackground(e);

            // Dropdown menus keep the base background only.
            if (! (e.ToolStrip is ToolStripDropDownMenu))
            {
                using (LinearGradientBrush brush = new LinearGradientBrush(e.AffectedBounds, CXUITheme.Colors.ControlMinWin, CXUITheme.Colors.ControlLittleWin, 0.0f))
                {
                    e.Graphics.FillRectangle(brush, e.AffectedBounds);
                }
            }
            
        }
    }
}
