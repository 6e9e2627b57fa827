/*
 * Base class for table cell renderers: a Windows Forms control that is bound to one cell at a time
 * and painted on the table's behalf. L_Prepare records the table view, row and column, and reads
 * the cell's selection, focus, anchor and editable state and its value from the view. It then sets
 * the back and fore colours, either from the view or from an assigned CXCellFormatter. L_Paint
 * draws the background, the subclass content from L_PaintContent and a focus or header marker into
 * a caller's paint event, and OnPaint does similar work when the control paints itself. Subclasses
 * extend L_PaintContent, L_PreferredSize, Clone and CloneContent, and L_Dispose drops references
 * once, guarded by a flag.
 */
using System;

using Drawing = System.Drawing;
using Forms = System.Windows.Forms;

namespace Valrozo.CYREZA.Ctls.Table.UI.Renderer {

    using Valrozo.CYREZA.Theme;

    public class CXGenCellRenderer : Forms.Control,
        ICXTableCellRenderer {

        /// <summary>
        /// Set only by L_Dispose; subclasses read it through L_IsDisposed so that their own release
        /// runs just once.
        /// </summary>
        private bool m_disposed = false;

        private Type m_referredType;

        private CXTableView m_tableView;

        /// <summary>
        /// Font owned by the renderer: L_Dispose disposes it, which is why CloneContent gives each
        /// clone its own copy.
        /// </summary>
        private Drawing.Font m_Font;

        private int m_currRow;
        private int m_currCol;
        private object m_value;

        private bool m_isHotCell;

        private bool m_isSelected;
        private bool m_hasFocus;
        private bool m_isAnchor;
        private bool m_isEditable;

        /// <summary>
        /// While true, PaintMarkerOrFocusRect also draws a border on unfocused cells; it starts out
        /// true.
        /// </summary>
        private bool m_markerRectEnabled;

        /// <summary>
        /// When this is set, L_Prepare takes its colours from the formatter instead of from the
        /// table view.
        /// </summary>
        private CXCellFormatter m_cellFormatter;


        // Constructor

        public CXGenCellRenderer(Type aReferredType) {

            // User painting with double buffering. Turning Selectable off keeps the renderer from
            // taking focus away from the table.
            this.SetStyle(Forms.ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(Forms.ControlStyles.UserPaint, true);
            this.SetStyle(Forms.ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(Forms.ControlStyles.Selectable, false);
            
            this.m_referredType = aReferredType;
            L_Init();
        }
        protected override void Dispose(bool disposing) {
            if (disposing) {
            }
            base.Dispose(disposing);
        }


        protected bool L_IsDisposed {
            get {
                return m_disposed;
            }
        }

        /// <summary>
        /// Temporarely public
        /// </summary>
        public virtual void L_Dispose() {
            // Clears the references to the view, value and formatter and disposes the owned font;
            // the flag makes any later call do nothing.
            if (!L_IsDisposed) {
                this.m_referredType = null;

                this.m_tableView = null;

                if (m_Font != null) m_Font.Dispose();
                this.m_Font = null;

                this.m_value = null;

                this.m_cellFormatter = null;
                this.m_disposed = true;
            }
        }

        private void L_Init() {
            this.m_disposed = false;

            this.m_Font = null;
            this.m_value = null;

            this.m_isHotCell = false;
            this.m_isSelected = false;
            this.m_hasFocus = false;
            this.m_isEditable = false;

            this.m_markerRectEnabled = true;

            this.m_cellFormatter = null;
        }

        public virtual Object Clone() {
            // The base class cannot be cloned and returns null; subclasses create a new instance
            // and fill it through CloneContent.
            return null;
        }

        protected virtual void CloneContent(CXGenCellRenderer aGenCellRend) {
            // The font is cloned rather than shared because each renderer disposes its own font.
            if (m_Font != null) aGenCellRend.L_Font = (Drawing.Font)m_Font.Clone();
            aGenCellRend.MarkerRectEnabled = this.m_markerRectEnabled;

            aGenCellRend.Text = this.Text ; 
        }

        public Type ReferredType {
            get {
                return m_referredType;
            }
        }

        protected CXTableView TableView {
            get {
                return m_tableView;
            }
        }

        public Drawing.Font L_Font {
            get {
                return m_Font;
            }
            set {
                // Also applies the font to the control. The renderer takes ownership of it, since
                // L_Dispose disposes it.
                this.m_Font = value;
                this.Font = this.m_Font;
            }
        }

        public virtual bool L_Visible {
            get {
                return this.Visible;
            }
            set {
                this.Visible = value;
            }
        }

        public bool MarkerRectEnabled {
            get {
                return m_markerRectEnabled;
            }
            set {
                this.m_markerRectEnabled = value;
            }
        }

        public virtual Drawing.Size L_PreferredSize {
            get {
                return new Drawing.Size(0,0);
            }
        }

        public int CurrRow {
            get {
                return m_currRow;
            }
        }

        public int CurrColumn {
            get {
                return m_currCol;
            }
        }

        public CXCellFormatter CellFormatter {
            get {
                return m_cellFormatter;
            }
            set {
                m_cellFormatter = value;
            }
        }

        protected object CellValue {
            get {
                return m_value;
            }
        }

        protected virtual bool HotCellBorderEnabled {
            get {
                // Reads the table view directly, so it works only after L_Prepare has set one.
                return m_tableView.HotCellBorderEnabled ;
            }
        }

        protected bool IsEditable {
            get {
                return m_isEditable;
            }
        }

        protected bool IsHotCell {
            get {
                return m_isHotCell;
            }
        }

        protected bool IsSelected {
            get {
                return m_isSelected;
            }
        }

        protected bool HasFocus {
            get {
                return m_hasFocus;
            }
        }

        protected bool IsAnchor {
            get {
                return m_isAnchor;
            }
        }

        protected bool IsHeaderTableCell {
            get {
                return this.m_tableView is CXHeaderTableView;
            }
        }

        /// <summary>
        /// Gives back the bounds of the wherein renderer should paint the client area
        /// </summary>
        protected virtual Drawing.Rectangle GetClientRectangle() {
            // Empty until L_Prepare has bound a table view; after that, the cell's client area as
            // the view reports it.
            if (m_tableView != null) return m_tableView.GetClientCellRect(m_currRow, m_currCol);
            else return Drawing.Rectangle.Empty;
        }

        /// <summary>
        /// 
        /// Called from CXTableView.OnKeyDown( KeyEventArgs )
        /// 
        /// If in a specific ICXTableCellRenderer implementation,
        /// a short cut isn't enoubh to have, you can overwrite this 
        /// member 
        /// 
        /// In that case the ICXTableCellRenderer implementation
        /// has to care about the cell reaction of key events
        /// </summary>
        public virtual bool HandleCellKeyDown(int aKeyValue, bool shiftPressed, bool controlPressed, bool altPressed) {
            return false;
        }

        // Paint relevant members

        public virtual void L_Prepare(CXTableView aTableView, int aRowIndex, int aColumnIndex, bool isHotCell) {
            // Each call rebinds the renderer, so one instance can serve many cells, and all the
            // state below is read fresh from the view for this cell.
            m_tableView = aTableView;
            m_isHotCell = isHotCell;

            m_currRow = aRowIndex ;
            m_currCol = aColumnIndex ;
            
            this.m_isSelected = m_tableView.IsCellSelected(aRowIndex, aColumnIndex);
            this.m_hasFocus = m_tableView.HasCellFocus(aRowIndex, aColumnIndex);
            this.m_isAnchor = m_tableView.IsAnchorCell(aRowIndex, aColumnIndex);
            this.m_isEditable = m_tableView.IsCellEditable(aRowIndex, aColumnIndex);

            this.m_value = m_tableView.L_GetValue(aRowIndex, aColumnIndex);

            if (this.m_cellFormatter == null) {

                // Selection colours apply only when the view shows selection without focus and the
                // cell is not both focused and editable. A selected, focused cell being edited
                // keeps its normal colours, while a selected, focused read-only cell shows the
                // selection colours.
                if (m_isSelected 
                    && m_tableView.ShowSelectionIfNotFocused
                    && (!this.HasFocus || !this.m_isEditable)) {
                    this.BackColor = this.m_tableView.CellSelectedBackground;
                    this.ForeColor = this.m_tableView.CellSelectedForeground;
                } else {
                    this.BackColor = m_tableView.GetCellBackColor(aRowIndex, aColumnIndex);
                    this.ForeColor = m_tableView.GetCellForeColor(aRowIndex, aColumnIndex);
                }
            } else {
                // With a formatter the selection state is not consulted, and non-editable cells
                // get the formatter's disabled fore colour.
                this.BackColor = m_cellFormatter.BackColor ;

                if (this.m_isEditable) {
                    this.ForeColor = m_cellFormatter.ForeColor ;
                } else {
                    this.ForeColor = m_cellFormatter.ForeColorDisabled ;
                }
            }
            
            // The control font is replaced by the table view's font for every cell, so a font set
            // through L_Font does not stay on the control after preparation.
            this.Font = null ;
            this.Font = m_tableView.Font ;
        }

        public void L_Paint(bool withBackground, Forms.PaintEventArgs pe) {
            Drawing.Rectangle clientRect = this.GetClientRectangle();
            // The clip rectangle's origin is taken as the cell's position in the target graphics,
            // so the cell rectangle is shifted by it.
            clientRect.X += pe.ClipRectangle.X ;
            clientRect.Y += pe.ClipRectangle.Y ;
            // Background, then content, then marker: this order keeps the border on top of the
            // text.
            if (withBackground) OnPaintBackground(pe);
            L_PaintContent(pe.Graphics, clientRect);
            if ( IsHeaderTableCell ) {
                PaintHdrFocusRect( pe.Graphics, pe.ClipRectangle ) ;
            } else if (m_hasFocus) {
                PaintMarkerOrFocusRect(pe.Graphics, pe.ClipRectangle);
            }
        }

        protected override void OnPaintBackground(Forms.PaintEventArgs pea) {
            // Fills only the clip rectangle, stretching the background image over it when one is
            // set.
            if (this.BackgroundImage != null) {
                pea.Graphics.DrawImage(BackgroundImage, pea.ClipRectangle);
            } else {
                using (Drawing.SolidBrush sb = new Drawing.SolidBrush(BackColor)) {
                    pea.Graphics.FillRectangle(sb, pea.ClipRectangle);
                }

            }
        }

        protected virtual void L_PaintContent(Drawing.Graphics aGrfx, Drawing.Rectangle aRect) {
        }

        protected virtual void PaintMarkerOrFocusRect(Drawing.Graphics aGrfx, Drawing.Rectangle aRect) {
            Drawing.Pen focusPen = null;
            // Pen choice: focused and editable uses Highlight, focused but read-only uses
            // ControlDark, and unfocused uses ControlDark only while the marker is enabled.
            // Otherwise nothing is drawn.
            if (m_hasFocus) {
                if ( m_isEditable) focusPen = CXUITheme.Pens.Highlight;
                else focusPen = CXUITheme.Pens.ControlDark ;

            } else if (this.m_markerRectEnabled) {
                focusPen = CXUITheme.Pens.ControlDark ;
            }

            if ( focusPen != null ) PaintBorderRect( aGrfx, aRect, focusPen ) ;
        }

        protected virtual void PaintHdrFocusRect(Drawing.Graphics aGrfx, Drawing.Rectangle aRect) {
            // The header focus marker appears only on the first column, and only when the system
            // design enables it and the header view asks for a focus rectangle.
            if (m_currCol == 0 && CXSystemDesign.DrawFocusMarker) {
                CXHeaderTableView hdrTabView = this.m_tableView as CXHeaderTableView ;
                if (hdrTabView != null && hdrTabView.DrawFocusRect ) {
                    // The dotted pen is created for each call and disposed after drawing.
                    Drawing.Pen pen = new Drawing.Pen(this.ForeColor) ;
                    pen.DashStyle = Drawing.Drawing2D.DashStyle.Dot ;
                    this.PaintBorderRect( aGrfx, aRect, pen);
                    pen.Dispose() ;
                }
            }
        }

        protected void PaintBorderRect( Drawing.Graphics aGrfx, Drawing.Rectangle aRect, Drawing.Pen aPen ) {
            // DrawRectangle with a one-pixel pen covers width + 1 pixels, so the copy is shrunk by
            // one. A 100 x 20 rectangle is then outlined from x to x + 99.
            Drawing.Rectangle focusRect = new Drawing.Rectangle(aRect.Location, aRect.Size);
            focusRect.Width -= 1;
            focusRect.Height -= 1;  
            aGrfx.DrawRectangle(aPen, focusRect);
        }

        // Override Event-HAndling Members

        protected override void OnPaint(Forms.PaintEventArgs pe) {
            // Paints only once bound to a table view. Here the marker is drawn before the content
            // and uses the control's own client area, while the content uses the cell rectangle
            // from GetClientRectangle.
            if (m_tableView != null) {
                Drawing.Rectangle clientRect = this.GetClientRectangle();
                if (IsHeaderTableCell) {
                    PaintHdrFocusRect(pe.Graphics, this.ClientRectangle);
                } else if (HotCellBorderEnabled || m_hasFocus) {
                    PaintMarkerOrFocusRect(pe.Graphics, this.ClientRectangle);
                }

                L_PaintContent(pe.Graphics, clientRect);
            }
        }

        protected override void OnResize(EventArgs e) {
            base.OnResize(e);
            // Invalidates the child controls too, so the whole renderer repaints after a size
            // change.
            this.Invalidate(true);
        }

        // Explicit Interface Members

        Drawing.Rectangle ICXTableCellRenderer.Bounds {
            get {
                // The explicit interface members forward to the control's own Bounds and
                // Invalidate.
                return this.Bounds;
            }
            set {
                this.Bounds = value;
            }
        }

        void ICXTableCellRenderer.Invalidate() => this.Invalidate() ;

    }
}
