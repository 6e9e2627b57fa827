using System;
using System.Drawing;
using System.Windows.Forms;

namespace Valrozo.Ctls.Property
{
    //==========================================================
    /** CategoryCellRenderer.
     */
    public class CategoryCellRenderer : PropertyNameCellRenderer
    {

        public CategoryCellRenderer(Type aReferredType) : base(aReferredType)
        {
            L_Init();
        }

        //-----------------------------------------------------------
        /** Dispose content.
         */
        public override void L_Dispose()
        {
            // Guards against a second dispose; the base cleanup runs only while L_IsDisposed is
            // still false.
            if (L_IsDisposed == false)
            {
                base.L_Dispose();
            }
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
            }
            base.Dispose(disposing);
        }

        //--- private ---------------------------------------
        private void L_Init()
        {
            VerticAlign = StringAlignment.Far;

        }

        //--- public ---------------------------------------
        // Make a clone.
        public override object Clone()
        {
            // The clone keeps the referred type of this renderer; CloneContent then copies the
            // alignment over it.
            CategoryCellRenderer lClone = new CategoryCellRenderer(ReferredType);
            CloneContent(lClone);
            return lClone;
        }
        // Clone the content to another object.
        protected override void CloneContent(Valrozo.CYREZA.Ctls.Table.UI.Renderer.CXGenCellRenderer aGenCellRend)
        {
            base.CloneContent(aGenCellRend);
            CategoryCellRenderer lClone = (CategoryCellRenderer)aGenCellRend;
            lClone.VerticAlign = VerticAlign;
        }
        /** Returns the size needed to display the renderer.
         * It's the attributable preferred space for the double-click edit control.
         */
        public override Size L_PreferredSize
        {
            get
            {
                Size lSize = base.L_PreferredSize;
                // Category rows are 10 pixels taller than a plain name row, e.g. 18 becomes 28,
                // leaving room for the separator line below the text.
                lSize.Height += 10;
                return lSize;
            }
        }

        public override void L_SetText(object anObj)
        {
            object lObj = anObj;
            if (anObj != null)
            {
                // Strips the sort prefix so only the category name is displayed; a null text
                // passes through unchanged.
                lObj = TypeLib.GenMemberSpec.RemoveSortPrefix(anObj.ToString());
            }
            base.L_SetText(lObj);
        }
        //----------------------------------
        /** Event handling for renderers preparation.
         * Each subclass in advance shall handle his specific preparations in this
         * event handler.
         * For efficience reasons only one instance of a renderer is available,
         * which has to paint all displayed rows and columns.
         * So we have to update the specific renderer content and other render 
         * properties at this moment, as needed for the renderer cid, row and column.
         * Please note, that the caller has to supply isHotCell true, when the cell has focus.
         * 
         * @param aTableView Table view
         * @param aRowIndex Row
         * @param aColumnIndex Column
         * @param isHotCell True if this cell has the mouse. 
         */
        public override void L_Prepare(Valrozo.CYREZA.Ctls.Table.UI.CXTableView aTableView, int aRowIndex, int aColumnIndex,
                bool isHotCell)
        {
            base.L_Prepare(aTableView, aRowIndex, aColumnIndex, isHotCell);
            // The bold font is made once from the first font seen and reused on every later
            // prepare, so a later change of Font is not picked up here.
            if (L_Font == null)
            {
                L_Font = Valrozo.CYREZA.Theme.CXFonts.GetFont(Font, FontStyle.Bold);
            }
            Font = L_Font;
        }

        //----------------------------------
        /** Paint a separator line below the category in the first column.
         */
        protected override void PaintPropNameBackground(PaintEventArgs pea)
        {
            // Draws only in the first column, one pixel above the bottom edge and inset 2 pixels
            // at each side.
            if (CurrColumn == 0) pea.Graphics.DrawLine(
                Valrozo.CYREZA.Theme.CXUITheme.Pens.SuppWinDimmedText,
                pea.ClipRectangle.Left + 2, pea.ClipRectangle.Bottom - 1,
                pea.ClipRectangle.Right - 2, pea.ClipRectangle.Bottom - 1);
        }
    }
}
