/*
 * Table cell renderer for header rows. It prepares an enlarged font, aligns text to the top,
 * reports a taller preferred size and draws a half-transparent line along the cell's bottom. Clone
 * creates a renderer for the same referred type and copies the vertical alignment on top of the
 * base content.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Valrozo.CYREZA.Ctls.Table.UI;
using Valrozo.CYREZA.Ctls.Table.UI.Renderer;
using Valrozo.CYREZA.Ctls.Table.Model;
using Valrozo.CYREZA.Theme;

namespace Valrozo.Ctls.DesPage.Start
{
    public class HeaderCellRenderer : CXDefaultCellRenderer
    {
        #region constructors + init
        public HeaderCellRenderer(Type aReferredType)
            : base(aReferredType)
        {
            L_Init();
        }
        #endregion // constructors + init

        #region i_disposable
        public override void L_Dispose()
        {
            if (!L_IsDisposed)
            {
                base.L_Dispose();
            }
        }
        #endregion // i_disposable

        #region disposing
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
            }

            base.Dispose(disposing);
        }
        #endregion // disposing
        
        #region private methods
        private void L_Init()
        {
            // Near vertical alignment puts header text at the top of the cell, leaving the extra
            // height below it for the line.
            VerticAlign = StringAlignment.Near;
        }		
        #endregion // private methods

        #region cloning
        public override object Clone()
        {
            HeaderCellRenderer aClone = new HeaderCellRenderer(ReferredType);

            CloneContent(aClone);

            return aClone;
        }

        protected override void CloneContent(CXGenCellRenderer aGenCellRend)
        {
            base.CloneContent(aGenCellRend);

            HeaderCellRenderer aClone = (HeaderCellRenderer)aGenCellRend;
            // The clone repeats VerticAlign after the base copy, so the alignment survives
            // cloning.
            aClone.VerticAlign = VerticAlign;
        }
        #endregion // cloning

        #region size calculating
        public override Size L_PreferredSize
        {
            get
            {
                Size aPrefSize = base.L_PreferredSize;
                // The extra 4 px give room for the line drawn 2 px above the bottom edge in
                // OnPaintBackground.
                aPrefSize.Height += 4;

                return aPrefSize;
            }
        }
        #endregion // size calculating

        #region basic size + paint preparation		
        public override void L_Prepare(CXTableView aTableView, int aRowIndex, int aColumnIndex, bool isHotCell)
        {
            base.L_Prepare(aTableView, aRowIndex, aColumnIndex, isHotCell);

            // The enlarged font is built once at 1.8 times the current size (a 10 pt font gives 18
            // pt) and cached in L_Font. Later prepares reuse it instead of scaling the already
            // enlarged font again.
            if (L_Font == null)
            {
                L_Font = CXFonts.GetFont(this.Font.FontFamily.Name, this.Font.Size * 1.8f);
            }
            this.Font = L_Font;
        }
        #endregion basic size + paint preparation

        #region painting
        protected override void OnPaintBackground(PaintEventArgs pea)
        {   
            base.OnPaintBackground(pea);

            // Alpha 128 draws the line at half opacity of the foreground color. It is inset 2 px
            // from the left and right and sits 2 px above the bottom of the clip rectangle.
            using (Pen aPen = new Pen(Color.FromArgb(128, this.ForeColor)))
            {
                pea.Graphics.DrawLine(aPen, pea.ClipRectangle.Left + 2, pea.ClipRectangle.Bottom - 2,
                    pea.ClipRectangle.Right - 2, pea.ClipRectangle.Bottom - 2);
            }
        }
        #endregion // painting
	}
}
