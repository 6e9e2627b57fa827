using System;
using Valrozo.CYREZA.Ctls.Table.UI.Renderer;
using System.Drawing;
using System.Windows.Forms;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Ctls.Table.UI;

namespace Valrozo.Ctls.Output
{
    /** MessageRenderer.
     */
    public class MessageRenderer : CXDefaultCellRenderer
    {
        //--- static private -----------------------------------
        public enum TextAlign
        {
            Horizontal,
            Vertical
        }
        private static Size sm_dateTimeSize = Size.Empty;
        private static Size sm_timeSize = Size.Empty;
        private static StringFormat sm_stnTxtFormat;
        private static StringFormat sm_multiLineTxtFormat;


        //--- Member fields ---------------------------------
        private TextAlign m_textAlign;

        /** Constructur.
         * @param aReferredType The type, normally the class, which contains the content for the renderer.
         */
        public MessageRenderer(Type aReferredType)
            : base(aReferredType)
        {
            SetStyle(ControlStyles.StandardDoubleClick, false);
            L_Init();
        }

        private void L_Init()
        {
            // The format objects and the text sizes are static and shared by all instances; only
            // the first renderer sets them up while the date-time size is still empty.
            if (sm_dateTimeSize.IsEmpty)
            {
                sm_stnTxtFormat = new StringFormat(StringFormat.GenericTypographic);
                sm_stnTxtFormat.Alignment = StringAlignment.Near;
                sm_stnTxtFormat.LineAlignment = StringAlignment.Near;
                sm_multiLineTxtFormat = new StringFormat();
                // LineLimit keeps only whole lines inside the rectangle, and MeasureTrailingSpaces
                // keeps measured and painted widths in step.
                sm_multiLineTxtFormat.FormatFlags = sm_multiLineTxtFormat.FormatFlags |
                    StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.FitBlackBox |
                    StringFormatFlags.LineLimit;

                CalcDateTimeSizes();
            }
        }

        //----------------------------------
        /** Make a clone.
         * @return A clone of the renderer.
         */
        public override object Clone()
        {
            MessageRenderer lClone = new MessageRenderer(ReferredType);
            CloneContent(lClone);
            return lClone;
        }
        //----------------------------------
        /** Clone the content to another object.
         * @param aGenCellRend Object to which the content shall be cloned.
         */
        protected override void CloneContent(CXGenCellRenderer aGenCellRend)
        {
            base.CloneContent(aGenCellRend);
        }
        /** Returns the size needed to display the renderer.
         * It's the attributable preferred space for the double-click edit control.
         */
        public override Size L_PreferredSize
        {
            get
            {
                // Today's messages show only the time, so the shorter time size is used for them.
                Size lDTSize = GetDTSize(MessageRow.PostedOn),
                    lSize = lDTSize;

                using (Graphics lGrfx = CreateGraphics())
                {
                    int lRectWidth = GetClientRectangle().Width;
                    if (m_textAlign == TextAlign.Horizontal)
                    {
                        // In horizontal layout the message starts after the date column and its
                        // spacing on both sides, e.g. 120 + 2 * 3 = 126 pixels.
                        int lIdent = lDTSize.Width + 2 * TableView.HCellSpacing;
                        lRectWidth -= lIdent;
                    }
                    SizeF lMsgSize = lGrfx.MeasureString(MessageRow.Message, Font, lRectWidth, sm_multiLineTxtFormat);
                    int lIntMsgHeight = (int)Math.Ceiling(lMsgSize.Height);
                    lSize.Width = lRectWidth;
                    if (m_textAlign == TextAlign.Horizontal)
                    {
                        // Side by side, the row is as tall as the taller of the date and the
                        // wrapped message.
                        lSize.Height = Math.Max(lDTSize.Height, lIntMsgHeight);
                        lSize.Width += 2 * TableView.HCellSpacing;
                    }
                    else
                    {
                        // Stacked, the row holds the date, the message and the vertical spacing
                        // between them.
                        lSize.Height = lDTSize.Height + lIntMsgHeight + 2 * TableView.VCellSpacing;
                    }
                }

                return lSize;
            }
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
        public override void L_Prepare(CXTableView aTableView, int aRowIndex, int aColumnIndex, bool isHotCell)
        {
            base.L_Prepare(aTableView, aRowIndex, aColumnIndex, isHotCell);
            m_textAlign = TextAlign.Horizontal;
            // When the cell is narrower than twice the full date-time width, the date goes above
            // the message instead of beside it; e.g. a 150-pixel-wide date switches below 300
            // pixels.
            if (GetClientRectangle().Width < 2 * sm_dateTimeSize.Width)
                m_textAlign = TextAlign.Vertical;
        }

        //----------------------------------
        /** Paint renderer in text mode.
         * Paints the posting time, a separator line and the message text
         * side by side or one below the other.
         * 
         * @param aGrfx How to paint
         * @param aRect Area to paint.
         */
        protected override void L_PaintContent(Graphics aGrfx, Rectangle aRect)
        {
            MessagesTableRow msgRow = MessageRow;
            // A cell of a row that Output.Clear has just removed may still get a paint message.
            if (msgRow == null) return;
            String pDateTimeStr = msgRow.PostedOn.ToString();
            // Messages posted today show only the long time; older ones show full date and time.
            // This must match GetDTSize so the column width fits the text.
            if (msgRow.PostedOn.Date.Equals(DateTime.Now.Date))
                pDateTimeStr = msgRow.PostedOn.ToLongTimeString();
            Size lDTSize = GetDTSize(msgRow.PostedOn);
            Rectangle lDTRect = new Rectangle(aRect.Location, aRect.Size);
            if (m_textAlign == TextAlign.Horizontal)
                lDTRect.Width = lDTSize.Width;
            else lDTRect.Height = lDTSize.Height;
            // The separator rectangle grows by the cell spacing on every side so the line sits in
            // the gap between date and message.
            Rectangle lIdent = new Rectangle(lDTRect.Location, lDTRect.Size);
            lIdent.Y -= TableView.VCellSpacing;
            lIdent.X -= TableView.HCellSpacing;
            lIdent.Height += 2 * TableView.VCellSpacing;
            lIdent.Width += 2 * TableView.HCellSpacing;
            if (IsSelected)
            {
                // When selected, the rectangle is pulled in by one pixel so the line stays inside
                // the selection marker.
                lIdent.X += 1; lIdent.Y += 1;
                lIdent.Height -= 2; lIdent.Width -= 1;
            }
            aGrfx.DrawLine(CXUITheme.Pens.SuppWinDimmedText,
                lIdent.Right, lIdent.Top, lIdent.Right, lIdent.Bottom - 1);
            aGrfx.DrawString(pDateTimeStr, this.Font, this.L_TextBrush, lDTRect, sm_stnTxtFormat);

            Rectangle lMsgRect = new Rectangle(aRect.Location, aRect.Size);
            // The message offset uses the same width or height as L_PreferredSize, so the measured
            // and painted layouts agree.
            if (m_textAlign == TextAlign.Horizontal)
            {
                int lWidthAdjustment = lDTSize.Width + 2 * TableView.HCellSpacing;
                lMsgRect.Width -= lWidthAdjustment;
                lMsgRect.X += lWidthAdjustment;
            }
            else
            {
                int lHeightAdjustMent = lDTSize.Height + 2 * TableView.VCellSpacing;
                lMsgRect.Height -= lHeightAdjustMent;
                lMsgRect.Y += lHeightAdjustMent;
            }
            aGrfx.DrawString(msgRow.Message, this.Font, this.L_TextBrush, lMsgRect, sm_multiLineTxtFormat);
        }

        //----------------------------------
        protected override void PaintMarkerOrFocusRect(Graphics aGrfx, Rectangle aRect)
        {
            // The marker or focus rectangle is painted only for the selected row while the table
            // has focus.
            if (IsSelected && TableView.ContainsFocus)
                base.PaintMarkerOrFocusRect(aGrfx, aRect);
        }

        //------------------------------
        //-------- private ------------
        /** Get MessagesTableRow for this cell.
         * @return The row object of the current row.
         */
        private MessagesTableRow MessageRow
        {
            get
            {
                // Expects the table model to hold a MessagesTableRow for every row; any other row
                // object makes the cast throw.
                return (MessagesTableRow)TableView.TableModel.l_getRowObject(CurrRow);
            }
        }
        private Size GetDTSize(DateTime aDateTime)
        {
            if (DateTime.Now.Date.Equals(aDateTime.Date))
                return sm_timeSize;
            return sm_dateTimeSize;
        }
        //-------------------------------
        private void CalcDateTimeSizes()
        {
            using (Graphics lGrfx = CreateGraphics())
            {
                String lDTStr = DateTime.Now.ToString();
                // Measures a sample of the current date-time format with a 2000-pixel width limit,
                // so a single line is expected.
                SizeF lSize = lGrfx.MeasureString(lDTStr, Font, 2000, sm_stnTxtFormat);
                sm_dateTimeSize.Width = (int)Math.Ceiling(lSize.Width);
                sm_dateTimeSize.Height = (int)Math.Ceiling(lSize.Height);
                lDTStr = DateTime.Now.ToLongTimeString();
                lSize = lGrfx.MeasureString(lDTStr, Font, 2000, sm_stnTxtFormat);
                sm_timeSize.Width = (int)Math.Ceiling(lSize.Width);
                sm_timeSize.Height = (int)Math.Ceiling(lSize.Height);
            }
        }
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            // The shared sizes depend on the font, so a font change on any instance measures them
            // again for all instances.
            CalcDateTimeSizes();
        }
    }
}
