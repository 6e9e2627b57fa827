/*
 * Renders a table cell's value as text, in either a single-line or a wrapping layout, and offers
 * the full text as a tooltip when the cell is too narrow. L_Prepare binds the renderer to a cell
 * through the base class. It copies the value into Text, brings the text brush in line with the
 * chosen fore colour and decides whether the cell is multi-line. Painting and size measurement
 * then pick the matching StringFormat. Print views draw and measure with GDI+ Graphics calls and
 * screen views with TextRenderer, so a size computed in either mode matches how that mode paints.
 * The StringFormats, brush and tooltip are created once in L_Init and belong to the instance until
 * disposal.
 */
namespace Valrozo.CYREZA.Ctls.Table.UI.Renderer {

    using System;
    using System.Windows.Forms;
    using System.Drawing;
    using System.Drawing.Text;
    using System.Drawing.Drawing2D ;

    using Valrozo.CYREZA.Utils ;

    public class CXDefaultCellRenderer : CXGenCellRenderer {

        // Text painting relevant members

        private SolidBrush m_txtBrush;
        /// <summary>
        /// Single-line layout: left-aligned, vertically centred, no wrapping and cut with an
        /// ellipsis. HorizAlign, VerticAlign and Trimming read and write this format only, never
        /// the multi-line one.
        /// </summary>
        private StringFormat m_stnTxtFormat;
        /// <summary>
        /// Wrapping layout used when the current cell is multi-line; LineLimit keeps only whole
        /// lines inside the layout box.
        /// </summary>
        private StringFormat m_multiLineTxtFormat;
        /// <summary>
        /// Recomputed from the table view in every L_Prepare, so it reflects the cell that was
        /// prepared last.
        /// </summary>
        private bool m_isMultiLine;

        // ToolTipt relevant member
        private ToolTip m_fullTextTT;
        private RichTextBox m_rTextBox;

        /// <summary>
        /// Container passed to the tooltip's constructor.
        /// </summary>
        private System.ComponentModel.Container components = null;

        // Constructor

        public CXDefaultCellRenderer(Type aReferredType) : base(aReferredType) {
            L_Init();
        }

        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (this.m_stnTxtFormat != null) this.m_stnTxtFormat.Dispose();
                if (this.m_multiLineTxtFormat != null) this.m_multiLineTxtFormat.Dispose();
                if (this.m_txtBrush != null) this.m_txtBrush.Dispose();
                if (this.m_fullTextTT != null) this.m_fullTextTT.Dispose();
                if (this.m_rTextBox != null) this.m_rTextBox.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The disposed flag is checked before base.L_Dispose sets it, so the release below runs on
        /// the first call and is skipped on every later one. Each field is nulled so nothing is
        /// freed twice.
        /// </summary>
        public override void L_Dispose() {
            if (!L_IsDisposed) {
                base.L_Dispose();

                if (this.m_txtBrush != null) {
                    this.m_txtBrush.Dispose();
                    this.m_txtBrush = null;
                }

                if (m_stnTxtFormat != null) {
                    this.m_stnTxtFormat.Dispose();
                    this.m_stnTxtFormat = null;
                }

                if (this.m_multiLineTxtFormat != null) {
                    this.m_multiLineTxtFormat.Dispose();
                    this.m_multiLineTxtFormat = null;
                }

                if (this.m_fullTextTT != null) {
                    // Clearing the tooltip's associations before disposing it drops the text it
                    // still holds for this control.
                    this.m_fullTextTT.RemoveAll();
                    this.m_fullTextTT.Dispose() ;
                    this.m_fullTextTT = null;
                }

                if (m_rTextBox != null) {
                    this.m_rTextBox.Dispose();
                    this.m_rTextBox = null;
                }
            }
        }

        private void L_Init() {
            components = new System.ComponentModel.Container();
            // Starting from GenericTypographic measures without the extra padding of a default
            // StringFormat, which keeps preferred sizes tight.
            m_stnTxtFormat = new System.Drawing.StringFormat(System.Drawing.StringFormat.GenericTypographic);
            this.m_stnTxtFormat.Alignment = StringAlignment.Near;
            this.m_stnTxtFormat.LineAlignment = StringAlignment.Center;
            this.m_stnTxtFormat.Trimming = StringTrimming.EllipsisCharacter;
            this.m_stnTxtFormat.FormatFlags = StringFormatFlags.NoWrap;
            this.m_stnTxtFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None ;

            this.m_multiLineTxtFormat = new StringFormat();
            this.m_multiLineTxtFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None ;
            // MeasureTrailingSpaces counts spaces at line ends in the measured width, and
            // FitBlackBox lets glyphs overhang the layout rectangle instead of being moved inside
            // it.
            this.m_multiLineTxtFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.FitBlackBox | StringFormatFlags.LineLimit ;
            
            this.m_isMultiLine = false;

            // Created with the fore colour at construction; L_Prepare later changes its colour for
            // each cell instead of creating a new brush.
            this.m_txtBrush = new SolidBrush(ForeColor);

            this.m_fullTextTT = new ToolTip(components);

            this.m_rTextBox = null ;
        }

        public override Object Clone() {
            CXDefaultCellRenderer result = new CXDefaultCellRenderer(this.ReferredType);
            this.CloneContent(result);
            return result;
        }

        /// <summary>
        /// Adds the horizontal alignment and the multi-line flag on top of the base state (font,
        /// marker flag, text). The cast requires the target to be a CXDefaultCellRenderer, which
        /// Clone provides.
        /// </summary>
        protected override void CloneContent(CXGenCellRenderer aGenCellRend) {
            base.CloneContent(aGenCellRend);
            
            CXDefaultCellRenderer _lDefaultCellRenderer = (CXDefaultCellRenderer) aGenCellRend ;
            _lDefaultCellRenderer.HorizAlign = this.HorizAlign ;
            _lDefaultCellRenderer.m_isMultiLine = this.m_isMultiLine;
        }


        public override bool L_Visible {
            get {
                return base.L_Visible;
            }
            // Before the renderer is shown, the tooltip is refreshed for the current cell: it gets
            // the full text when GetToolTipText reports trimming and is cleared otherwise. It is
            // then reactivated because OnMouseLeave switches it off.
            set {
                if (value) {
                    string toolTipText = this.GetToolTipText();
                    if (toolTipText == null || toolTipText.Length == 0) m_fullTextTT.RemoveAll() ;
                    else m_fullTextTT.SetToolTip(this, toolTipText);
                    m_fullTextTT.Active = true ;
                }

                base.L_Visible = value;
            }
        }

        public override System.Drawing.Size L_PreferredSize {
            get {
                // Measured from the current text, so the result depends on the font, the
                // multi-line state and the client width set up by the last L_Prepare.
                return GetTextSize(this.Text);
            }
        }
        
        public virtual System.Drawing.Size L_PreferredTextSize {
            get {
                return GetTextSize(this.Text);
            }
        }

        /// <summary>
        /// Chooses the measuring API to match L_PaintContent: GDI+ on the print graphics for print
        /// views and TextRenderer otherwise, with the cell's client width as the wrap width.
        /// </summary>
        protected Size GetTextSize(string aText) {
            Size size = Size.Empty;

            if ( this.TableView.IsPrintTableView ) {
                size = GetSizeFromGraphics( aText, this.TableView.PrintGraphics );
            } else {
                size = GetSizeFromTextRend(aText, GetClientRectangle().Width, this.Font);
            }

            return size ;
        }

        /// <summary>
        /// Measures with TextRenderer, using flags derived from the active StringFormat and an
        /// unlimited height so that wrapped text reports its full height. Null or empty text is
        /// measured as "W" to get a line height but reports width 0; for example, an empty cell
        /// whose font gives a 15-pixel line yields 0 x 15.
        /// </summary>
        private Size GetSizeFromTextRend(string aText, int aWidth, Font aFont) {
            Size size = Size.Empty;
            
            StringFormat lStringFormat = this.m_stnTxtFormat ;
            if ( m_isMultiLine ) {
                lStringFormat = this.m_multiLineTxtFormat;
            }
            TextFormatFlags _lTextFormatFlags = CXPaintUtil.GetTextBoxFormatFlags( false, lStringFormat, this.m_isMultiLine );
                        
            System.Drawing.Size _lProposedSize = new Size(aWidth, Int32.MaxValue) ;
            
            bool isEmptyString = false ;

            string _lText = aText ;
            if ( string.IsNullOrEmpty(_lText) ) {
                _lText = "W" ;
                isEmptyString = true ;
            }
            Size _lMeasuredSize = TextRenderer.MeasureText(_lText, aFont, _lProposedSize, _lTextFormatFlags);

            if ( isEmptyString ) {
                size = new Size(0, _lMeasuredSize.Height);
            } else {
                size = _lMeasuredSize;
            }

            return size ;
        }

        /// <summary>
        /// GDI+ measurement for printing: the height is at least one font line, rounded up and then
        /// increased by one pixel, and empty text keeps width 0. For example, a font height of 13.2
        /// and a measured height of 10 keep 13.2, which rounds to 14 and gives a final height of
        /// 15.
        /// </summary>
        private Size GetSizeFromGraphics(string aText, Graphics aGraphics) {
            int width = 0;
            SizeF tmpSize = new SizeF(0f, 0f);
            if (!string.IsNullOrEmpty(aText)) {
                if (this.MultiLine) {
                    width = GetClientRectangle().Width;
                    tmpSize = aGraphics.MeasureString(aText, Font, width, m_multiLineTxtFormat);
                    if ( !TableView.IsPrintTableView ) tmpSize.Height += Font.GetHeight( aGraphics ) / 4f ;
                } else {
                    try {
                        // Any measurement exception is swallowed, leaving a zero size so that the
                        // height falls back to one font line.
                        tmpSize = aGraphics.MeasureString(aText, Font, width, m_stnTxtFormat);
                    } catch (Exception ex) {
                        CXWAUtil.L_Ignore( ex );
                    }
                }
            }

            float height = Font.GetHeight(aGraphics);
            if (tmpSize.Height > height) height = tmpSize.Height;
            Size size = new Size((int)Math.Ceiling(tmpSize.Width), ((int)Math.Ceiling(height) + 1));

            return size;
        }

        public StringAlignment HorizAlign {
            get {
                return m_stnTxtFormat.Alignment;
            }
            set {
                m_stnTxtFormat.Alignment = value;
            }
        }

        public StringAlignment VerticAlign {
            get {
                return m_stnTxtFormat.LineAlignment;
            }
            set {
                m_stnTxtFormat.LineAlignment = value;
            }
        }

        public StringTrimming Trimming {
            get {
                return m_stnTxtFormat.Trimming;
            }
            set {
                m_stnTxtFormat.Trimming = value;
            }
        }

        protected SolidBrush L_TextBrush {
            get {
                return m_txtBrush;
            }
        }

        protected StringFormat StnTextFormat {
            get {
                return m_stnTxtFormat;
            }
        }

        protected StringFormat MultiLineTextFormat {
            get {
                return m_multiLineTxtFormat;
            }
        }

        protected bool MultiLine {
            get {
                return m_isMultiLine;
            }
        }

        protected virtual string GetToolTipText() {
            // Returns the full text only when the client width is smaller than the preferred text
            // width (for example 80 < 120), that is, when painting would trim it. Null means no
            // tooltip.
            int myWidth = GetClientRectangle().Width;
            if (myWidth < L_PreferredTextSize.Width) return Text;
            else return null;
        }

        protected virtual bool GetMultiLineState() {
            // Virtual hook, so a subclass can force a layout instead of asking the table view.
            return this.TableView.IsCellMultiLine(this.CurrRow, this.CurrColumn);
        }

        public virtual void L_SetText(Object anObj) {
            // A null value renders as an empty string; any other value uses its ToString.
            if (anObj == null) this.Text = "";
            else this.Text = anObj.ToString();
        }

        public override void L_Prepare(CXTableView aTableView, int aRowIndex, int aColumnIndex, bool isHotCell) {
            // The base call must come first, because it stores the cell, the value and the fore
            // colour that the text, brush and multi-line state below read.
            base.L_Prepare(aTableView, aRowIndex, aColumnIndex, isHotCell);

            L_SetText(CellValue);
            
            // Writes the brush colour only when it differs from the prepared fore colour.
            if (m_txtBrush != null && m_txtBrush.Color != this.ForeColor) {
                m_txtBrush.Color = this.ForeColor;
            }

            this.m_isMultiLine = this.GetMultiLineState();
        }

        protected override void L_PaintContent(Graphics aGrfx, Rectangle aRect) {

            // Print views draw with GDI+ and the StringFormat directly. Screen views go through
            // TextRenderer with flags converted from the same StringFormat, so the layout matches
            // what GetTextSize measured.
            if ( this.TableView.IsPrintTableView ) {
                if (MultiLine) aGrfx.DrawString(this.Text, Font, m_txtBrush, aRect, m_multiLineTxtFormat);
                else aGrfx.DrawString(this.Text, Font, m_txtBrush, aRect, m_stnTxtFormat);
            } else {
                StringFormat _lStringFormat = this.m_stnTxtFormat ;
                if ( this.m_isMultiLine ) _lStringFormat = this.m_multiLineTxtFormat ;
                TextFormatFlags _lTextFormatFlags = CXPaintUtil.GetTextBoxFormatFlags( true, _lStringFormat, this.m_isMultiLine ) ;

                TextRenderer.DrawText( aGrfx
                                       , this.Text
                                       , this.Font
                                       , aRect
                                       , m_txtBrush.Color
                                       , _lTextFormatFlags ) ;
            }

        }

        protected override void OnMouseLeave(EventArgs ea) {
            // Switches the tooltip off when the pointer leaves; L_Visible turns it back on the
            // next time the renderer is shown.
            if (m_fullTextTT != null) m_fullTextTT.Active = false;
            base.OnMouseLeave (ea);
        }
    }
}
