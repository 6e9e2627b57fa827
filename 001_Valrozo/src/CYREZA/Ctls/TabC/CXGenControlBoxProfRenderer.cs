namespace Valrozo.CYREZA.Ctls.TabC
{
    using System.Drawing;
    using System.Windows.Forms;

    using Valrozo.CYREZA.Utils;

    /// <summary>
    /// Since tscmdbox is a kneeny thing, this class draws some frames and marks in it.
    /// </summary>
    public class CXGenControlBoxProfRenderer : ToolStripProfessionalRenderer
    {
        #region ctor.

        /// <summary>
        ///		Construct an instance for a given tabcontrol.
        /// </summary>
        /// <param name="aTabControl">The related tab control for a tscmdbox</param>
        public CXGenControlBoxProfRenderer(CXGenTabControl aTabControl)
        {
            m_tabControl = aTabControl;
            ColorTable.UseSystemColors = true;
            RoundedEdges = false;
        }
        #endregion

        #region properties

        /// <summary>
        /// Returns the given tab control
        /// </summary>
        protected CXGenTabControl TabControl
        {
            get { return (m_tabControl); }
        }
        #endregion

        #region ouvrages

        /// <see cref="System.Windows.Forms.ToolStripRenderer.OnRenderToolStripBorder">overridden</see>
        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
            // Only drop-down menus get a border; the strip itself is drawn without one.
            if (e.ToolStrip is ToolStripDropDown) base.OnRenderToolStripBorder(e);
        }

        /// <see cref="System.Windows.Forms.ToolStripRenderer.OnRenderButtonBackground">overridden</see>
        protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
        {
            ToolStripItem item = e.Item;
            if (item is ToolStripButton && item.Selected)
            {
                Graphics grfx = e.Graphics;
                Rectangle rect = item.ContentRectangle;
                // Grows the content rectangle one pixel up and left so the selection frame sits
                // around the content.
                rect = new Rectangle(rect.X - 1, rect.Y - 1, rect.Width + 1, rect.Height + 1);
                CXPaintUtil.DrawSelectedStdTSButtonBack(grfx, rect, item.ForeColor, item.BackColor, item.Pressed);
            }
            else
                base.OnRenderButtonBackground(e);
        }	// protected override void OnRenderButtonBackground

        /// <see cref="System.Windows.Forms.ToolStripProfessionalRenderer.OnRenderDropDownButtonBackground">overridden</see>
        protected override void OnRenderDropDownButtonBackground(ToolStripItemRenderEventArgs e)
        {
            // A pressed drop-down button falls back to the base renderer's pressed look.
            if (e.Item is ToolStripDropDownButton && e.Item.Selected && !e.Item.Pressed)
            {
                Graphics grfx = e.Graphics;
                Rectangle rect = e.Item.ContentRectangle;
                CXPaintUtil.DrawSelectedStdTSButtonBack(grfx, rect, e.Item.ForeColor, e.Item.BackColor, false);
            }
            else
                base.OnRenderDropDownButtonBackground(e);
        }
        #endregion

        #region private members

        /// <summary>
        /// Related tab control for a tscmdbox
        /// </summary>
        private CXGenTabControl m_tabControl;
        #endregion
    }
}
