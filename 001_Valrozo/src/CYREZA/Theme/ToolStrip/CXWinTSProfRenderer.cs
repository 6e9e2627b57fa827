/*
 * Paints tool strips for one window type by asking a shared CXTSDefaultRenderer to handle each
 * paint step first, and falling back to the ToolStripProfessionalRenderer drawing only when the
 * delegate reports that it did not paint. For arrows and item text, the delegate only adjusts the
 * event arguments, and the base class then draws with them. When the delegate has painted an
 * overflow or split button background, this class draws the down arrow itself. Instances come only
 * from GetNewRenderer or GetNewCXWinRenderer, because the constructor is private.
 */
using System.Drawing;
using System.Windows.Forms;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Ctls;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Theme.ToolStrip;

namespace Valrozo.CYREZA.Theme.ToolStrip
{
    public class CXWinTSProfRenderer : ToolStripProfessionalRenderer, ICXWinTSRenderer
    {
        #region Structural
        /// <summary>
        /// Window type handed to every delegate call, so the delegate can choose styling per window
        /// kind.
        /// </summary>
        private CXToolStripWinType
        m_winType;

        /// <summary>
        /// Delegate consulted before every base paint. It starts as the shared
        /// CXTSDefaultRenderer.Renderer and is replaced only in copies made by GetNewCXWinRenderer.
        /// </summary>
        private CXTSDefaultRenderer
        m_tsRenderer;

        #endregion // Structural

        private
        CXWinTSProfRenderer(CXToolStripWinType aWinType, ProfessionalColorTable aColorTable)
            :base(aColorTable)
        {
            m_winType    = aWinType;
            m_tsRenderer = CXTSDefaultRenderer.Renderer;
            // Square corners are used for the professional drawing instead of the rounded default.
            this.RoundedEdges = false;
        }

        /// <summary>
        /// Each call gets its own new color table. With useSysColors true, that table reports
        /// system colors instead of the professional palette.
        /// </summary>
        public
        static
        CXWinTSProfRenderer
        GetNewRenderer(CXToolStripWinType aWinType, bool useSysColors)
        {
            ProfessionalColorTable  colorTable  = new ProfessionalColorTable();
            colorTable.UseSystemColors = useSysColors;

            return new CXWinTSProfRenderer(aWinType, colorTable);
        }

        /// <summary>
        /// Builds a separate renderer with the same window type and the same UseSystemColors
        /// setting but a fresh color table, then swaps in the given delegate. This instance keeps
        /// its own delegate.
        /// </summary>
        public 
        ToolStripRenderer 
        GetNewCXWinRenderer(CXTSDefaultRenderer aCXRenderer)
        {
             CXWinTSProfRenderer  rendr   = CXWinTSProfRenderer.GetNewRenderer(m_winType, this.ColorTable.UseSystemColors);
             rendr.m_tsRenderer = aCXRenderer;
             return rendr;
        }

        #region Rendering Methods

        override
        protected 
        void OnRenderArrow(ToolStripArrowRenderEventArgs e)
        {
            // The delegate may change arrow settings on e, such as its color, before the base
            // class draws the arrow.
            m_tsRenderer.SetRenderArrowPars(m_winType, e);
            base.OnRenderArrow(e);
        }

        override 
        protected 
        void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
        {
            // Each Do* call returns true when the delegate painted the part itself; false lets the
            // professional renderer paint it.
            if (!m_tsRenderer.DoRenderButtonBackground(m_winType, e))
            {
                base.OnRenderButtonBackground(e);
            }
        }

        override 
        protected 
        void OnRenderDropDownButtonBackground(ToolStripItemRenderEventArgs e)
        {
            if (!m_tsRenderer.DoRenderDropDownButtonBackground(m_winType, e))
            { 
                base.OnRenderDropDownButtonBackground(e);
            }
        }

        override 
        protected 
        void OnRenderImageMargin(ToolStripRenderEventArgs e)
        {
            if (!m_tsRenderer.DoRenderImageMargin(m_winType, e))
            { 
                base.OnRenderImageMargin(e);
            }
        }

        override 
        protected 
        void OnRenderItemBackground(ToolStripItemRenderEventArgs e)
        {
            if (!m_tsRenderer.DoRenderItemBackground(m_winType, e))
            {
                base.OnRenderItemBackground(e);
            }
        }

        override 
        protected 
        void OnRenderItemCheck(ToolStripItemImageRenderEventArgs e)
        {
            if (!m_tsRenderer.DoRenderItemCheck(m_winType, e))
            { 
                base.OnRenderItemCheck(e);
            }
        }

        override 
        protected 
        void OnRenderItemImage(ToolStripItemImageRenderEventArgs e)
        {
            if (!m_tsRenderer.DoRenderItemImage(m_winType, e))
            {
                base.OnRenderItemImage(e);
            }
        }

        override 
        protected 
        void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
        {
            // As with arrows, the delegate only adjusts the text arguments (colour, font and
            // similar) and the base class still draws the text.
            m_tsRenderer.SetRenderItemTextPars(m_winType, e);
            base.OnRenderItemText(e);
        }

        override 
        protected 
        void OnRenderLabelBackground(ToolStripItemRenderEventArgs e)
        {
            if (!m_tsRenderer.DoRenderLabelBackground(m_winType, e))
            {
                base.OnRenderLabelBackground(e);
            }
        }

        override 
        protected 
        void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
        {
            if (!m_tsRenderer.DoRenderMenuItemBackground(m_winType, e))
            {
                base.OnRenderMenuItemBackground(e);
            }
        }

        override 
        protected 
        void OnRenderOverflowButtonBackground(ToolStripItemRenderEventArgs e)
        {
            if (!m_tsRenderer.DoRenderOverflowButtonBackground(m_winType, e))
            {
                base.OnRenderOverflowButtonBackground(e);
            }
            else
            {
                // The arrow goes into a square as wide as the item at its bottom end. For example,
                // Height 40 and Width 12 give yOset 28 and the rectangle (0, 28, 12, 12).
                int  yOset    = e.Item.Height - e.Item.Width;
                Rectangle  arrowRect = new Rectangle(0, yOset, e.Item.Width, e.Item.Width);

                ToolStripArrowRenderEventArgs  e2  = new ToolStripArrowRenderEventArgs(e.Graphics, e.Item, arrowRect, Color.Black, ArrowDirection.Down);
                m_tsRenderer.SetRenderArrowPars(m_winType,e2);
                // Black is only the starting colour, because SetRenderArrowPars may replace it.
                // DrawArrow goes through OnRenderArrow above, so the delegate sees the arguments
                // again there.
                this.DrawArrow(e2);
            }
        }

        override 
        protected 
        void OnRenderSeparator(ToolStripSeparatorRenderEventArgs e)
        {
            if (!m_tsRenderer.DoRenderSeparator(m_winType, e))
            {
                base.OnRenderSeparator(e);
            }
        }

        override 
        protected 
        void OnRenderSplitButtonBackground(ToolStripItemRenderEventArgs e)
        {
            if (!m_tsRenderer.DoRenderSplitButtonBackground(m_winType, e))
            {
                base.OnRenderSplitButtonBackground(e);
            }
            else
            {
                ToolStripSplitButton splitButton  = e.Item as ToolStripSplitButton;
                // Items that are not split buttons get no extra arrow after a custom background.
                if (splitButton != null)
                {
                    // The drop-down part sits at the right end of the content rectangle. For
                    // example, X 2, Width 40 and DropDownButtonWidth 11 give xOset 31 and an arrow
                    // rectangle 11 wide.
                    int  xOset    = splitButton.ContentRectangle.X + (splitButton.ContentRectangle.Width - splitButton.DropDownButtonWidth);
                    Rectangle r   = new Rectangle(xOset, splitButton.ContentRectangle.Y , splitButton.DropDownButtonWidth,splitButton.ContentRectangle.Height);

                    ToolStripArrowRenderEventArgs  e2  = new ToolStripArrowRenderEventArgs(e.Graphics, e.Item, r, Color.Black, ArrowDirection.Down);
                    m_tsRenderer.SetRenderArrowPars(m_winType, e2);
                    this.DrawArrow(e2);
                }
            }
        }

        override 
        protected 
        void OnRenderStatusStripSizingGrip(ToolStripRenderEventArgs e)
        {
            if (!m_tsRenderer.DoRenderStatusStripSizingGrip(m_winType, e))
            {
                base.OnRenderStatusStripSizingGrip(e);
            }
        }

        override 
        protected 
        void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
        {
            if (!m_tsRenderer.DoRenderToolStripBackground(m_winType, e))
            {
                base.OnRenderToolStripBackground(e);
            }
        }

        override 
        protected 
        void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
            if (!m_tsRenderer.DoRenderToolStripBorder(m_winType, e))
            { 
                base.OnRenderToolStripBorder(e);
            }
        }

        override 
        protected 
        void OnRenderToolStripStatusLabelBackground(ToolStripItemRenderEventArgs e)
        {
            if (!m_tsRenderer.DoRenderToolStripStatusLabelBackground(m_winType, e))
            {
                base.OnRenderToolStripStatusLabelBackground(e);
            }
        }
        #endregion // Rendering Methods
    }
}
