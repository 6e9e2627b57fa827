/*
 * Renders the separator rows of the start page's news table: a group caption in an enlarged font
 * with the start page colors, drawn below a gap of StartPage.STN_STARTPAGESPACING pixels and
 * underlined by a thin line. L_Prepare sets the text for each cell from its value, taking the link
 * text when the value is an OpenNewsItemLink. The extra height reported by L_PreferredSize is
 * matched by GetClientRectangle, which shifts the drawing area down by the same spacing. Focus
 * markers are not drawn.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Ctls.Table.UI;
using Valrozo.CYREZA.Ctls.Table.UI.Renderer;
using Valrozo.CYREZA.Theme;
using Valrozo.Ctls.DesPage.Start.Cmd;
using Valrozo.Ctls.DesPage.Start;
using Valrozo.CYREZA.Ctls.Table.Model;

namespace Valrozo.Ctls.DesPage.Start
{
    /// <summary>
    /// Renderer für NewsPage: Trennzeile zur Gruppenanzeige
    /// </summary>
    public class NewsItemSepRenderer : CXDefaultCellRenderer
    {
        #region Member
        private OpenNewsItemLink m_cmdLnk;
        #endregion

        #region Lifecycle

        public NewsItemSepRenderer(Type aReferredType)
            : base(aReferredType)
        {
            // Switches off the control's standard DoubleClick handling for this renderer.
            SetStyle(ControlStyles.StandardDoubleClick, false);
            L_Init();
        }

        /// <summary>
        /// Guarded by L_IsDisposed, so a second call does nothing. Only the reference to the link
        /// is dropped here; the link object itself is not disposed.
        /// </summary>
        public override void L_Dispose()
        {
            if (!this.L_IsDisposed)
            {
                m_cmdLnk = null;
                base.L_Dispose();
            }
        }

        private void L_Init()
        {
            VerticAlign = StringAlignment.Near;
            m_cmdLnk = null;
            // A new formatter is created before InitCellColors, which writes its colors into it.
            this.CellFormatter = new CXCellFormatter();
            this.InitCellColors();
        }

        internal void InitCellColors()
        {
            CellFormatter.BackColor = CXUITheme.StyledElements.StartPageStyle.BackColor.Value;
            CellFormatter.ForeColor = CXUITheme.StyledElements.StartPageStyle.ServicesHeaderForeColor.Value;
            // Disabled cells keep the normal fore color, so the caption looks the same whether or
            // not the row is enabled.
            CellFormatter.ForeColorDisabled = CellFormatter.ForeColor;
        }
        #endregion

        #region Clone
        public override object Clone()
        {
            NewsItemSepRenderer renderer = new NewsItemSepRenderer(this.ReferredType);
            this.CloneContent(renderer);
            return renderer;
        }

        protected override void CloneContent(CXGenCellRenderer aGenCellRend)
        {
            base.CloneContent(aGenCellRend);
            NewsItemSepRenderer cloned = (NewsItemSepRenderer)aGenCellRend;
            cloned.Cursor = this.Cursor;
            // The clone shares the same link object rather than a copy. L_Prepare replaces it
            // anyway with the value of the cell being prepared.
            cloned.m_cmdLnk = m_cmdLnk;
        }
        #endregion

        #region Eigenschaften
        public override Size L_PreferredSize
        {
            get
            {
                Size ps = base.L_PreferredSize;
                // Adds 4 pixels plus the start page spacing to the base height. For example, with
                // a base of 20 and a spacing of 8, the row would ask for 32.
                ps.Height += 4 + StartPage.STN_STARTPAGESPACING;
                return ps;
            }
        }
        protected override Rectangle GetClientRectangle()
        {
            Rectangle clientRectangle = base.GetClientRectangle();
            // Moves the top down by the spacing and shrinks the height by the same amount, so the
            // bottom edge stays put and the text starts below the gap added in L_PreferredSize.
            clientRectangle.Y += StartPage.STN_STARTPAGESPACING;
            clientRectangle.Height -= StartPage.STN_STARTPAGESPACING;
            return clientRectangle;
        }
        #endregion

        public override void L_Prepare(CXTableView aTableView, int aRowIndex, int aColumnIndex, bool isHotCell)
        {
            base.L_Prepare(aTableView, aRowIndex, aColumnIndex, isHotCell);
            // Textzeile ist größer
            if (L_Font == null)
            {
                // The enlarged font is created only while L_Font is still null and is reused for
                // later cells. A 9 pt base font becomes 11.7 pt.
                L_Font = CXFonts.GetFont(Font.FontFamily.Name, Font.Size * 1.3f);
            }
            base.Font = L_Font;

            // The value is either an OpenNewsItemLink, whose Text is shown, or any other object,
            // shown through ToString. The link is kept in m_cmdLnk.
            m_cmdLnk = CellValue as OpenNewsItemLink;
            if (m_cmdLnk != null)
            {
                L_SetText(m_cmdLnk.Text);
            }
            else
            {
                L_SetText(CellValue.ToString());
            }
        }

        protected override void OnPaintBackground(PaintEventArgs pea)
        {
            base.OnPaintBackground(pea);
            using (Pen p = new Pen(CXUITheme.StyledElements.StartPageStyle.ServiceHeaderLineColor))
            {
                Rectangle clipRect = pea.ClipRectangle;
                // The line lies 2 pixels above the bottom of the clip rectangle and is inset 2
                // pixels from its left and right edges.
                pea.Graphics.DrawLine(p, clipRect.Left + 2, clipRect.Bottom - 2, clipRect.Right - 2, clipRect.Bottom - 2);
            }
        }

        /// <summary>
        /// Overridden with an empty body, so neither a marker nor a focus rectangle is drawn over
        /// the separator.
        /// </summary>
        protected override void PaintMarkerOrFocusRect(Graphics aGrfx, Rectangle aRect)
        {
            // kein OnStateFocus
        }
    }
}
