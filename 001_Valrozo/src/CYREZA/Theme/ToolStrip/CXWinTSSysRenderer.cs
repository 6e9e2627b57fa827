/*
 * Lets a separate CXTSDefaultRenderer style ToolStrip drawing on top of the standard system
 * renderer for a given Windows theme type. Each render override first asks that renderer's
 * matching Do… method, passing the stored theme type; if it returns false, the stock
 * ToolStripSystemRenderer paints the part instead. Arrows and item text take a different path: the
 * renderer only adjusts the event arguments through its Set…Pars methods, and the base class then
 * draws them. The overflow and split buttons are the exception: when the custom renderer handles
 * them, their drop-down arrow is built and drawn here, because the base arrow drawing is skipped
 * along with the base background.
 */
namespace Valrozo.CYREZA.Theme.ToolStrip
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    public class CXWinTSSysRenderer : ToolStripSystemRenderer, ICXWinTSRenderer
    {
        //eigene Member
        private CXToolStripWinType m_winType;
        /// <summary>
        /// Receives every Do… and Set…Pars call, always together with m_winType.
        /// </summary>
        private CXTSDefaultRenderer m_tsRenderer;


        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="aWinType">Type of Windows theme</param>
        public CXWinTSSysRenderer(CXToolStripWinType aWinType)
        {
            this.m_winType = aWinType;
            // Starts with the shared CXTSDefaultRenderer.Renderer; GetNewCXWinRenderer can replace
            // it on a fresh instance.
            this.m_tsRenderer = CXTSDefaultRenderer.Renderer;
        }
        /// <summary>
        /// Returns a new renderer with the same theme type but the given CXTSDefaultRenderer, so
        /// one theme type can be paired with different custom renderers.
        /// </summary>
        public ToolStripRenderer GetNewCXWinRenderer(CXTSDefaultRenderer aCXRenderer)
        {
            CXWinTSSysRenderer rslt = new CXWinTSSysRenderer(m_winType);
            // Overwrites the default that the constructor just assigned.
            rslt.m_tsRenderer = aCXRenderer;

            return rslt;
        }


        protected override void OnRenderArrow(ToolStripArrowRenderEventArgs e)
        {
            // Changes the arrow arguments in place and does not draw, so the base call is always
            // made.
            m_tsRenderer.SetRenderArrowPars(m_winType, e);

            base.OnRenderArrow(e);
        }

        protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
        {
            // A true result means the custom renderer painted the background itself, so the base
            // painting is skipped; the other Do… overrides below follow the same rule.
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
				// As with arrows, only the text arguments are adjusted; the base class always
				// draws the text.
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
            // When the custom renderer takes the background, the overflow arrow is drawn here
            // instead.
            if (!m_tsRenderer.DoRenderOverflowButtonBackground(m_winType, e))
            {
                base.OnRenderOverflowButtonBackground(e);
            }
            else
            {
                //inherited arrow renderer is not called. Because inherited renderer draws ToolStrip default arrow

                int parsRectYPos = e.Item.Height - e.Item.Width;
                // Square at the bottom of the item, as wide as the item; e.g. an item 10 wide and
                // 40 high gets (0, 30, 10, 10).
                Rectangle parsRect = new Rectangle(0, parsRectYPos, e.Item.Width, e.Item.Width);
                ToolStripArrowRenderEventArgs pars =
                    new ToolStripArrowRenderEventArgs(e.Graphics, e.Item, parsRect, Color.Black, System.Windows.Forms.ArrowDirection.Down);

                // Black, pointing down, is only the starting value and goes through the same
                // parameter hook as other arrows before drawing.
                m_tsRenderer.SetRenderArrowPars(m_winType, pars);

                //do it manually this way!
                this.DrawArrow(pars);
            }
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
            else
            {
                //inherited arrow renderer is not called. Because inherited renderer draws ToolStrip default arrow
                ToolStripSplitButton ddb = e.Item as ToolStripSplitButton;
                if (ddb != null)
                {
                    // Puts the arrow area on the right end of the content rectangle; e.g. content
                    // X 2, width 40, DropDownButtonWidth 11 gives X 31, width 11.
                    int parsRectXPos = ddb.ContentRectangle.X + (ddb.ContentRectangle.Width - ddb.DropDownButtonWidth);
                    Rectangle parsRect = new Rectangle(parsRectXPos, ddb.ContentRectangle.Y, ddb.DropDownButtonWidth, ddb.ContentRectangle.Height);
                    ToolStripArrowRenderEventArgs pars =
                        new ToolStripArrowRenderEventArgs(e.Graphics, e.Item, parsRect, Color.Black, System.Windows.Forms.ArrowDirection.Down);

                    // The arrow is drawn only when the item really is a ToolStripSplitButton;
                    // otherwise nothing is drawn after the custom background.
                    m_tsRenderer.SetRenderArrowPars(m_winType, pars);

                    //do it manually this way!
                    this.DrawArrow(pars);
                }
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
    }

}
