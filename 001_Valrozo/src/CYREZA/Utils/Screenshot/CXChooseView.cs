/*
 * A screen-area chooser overlay: it covers its client area with a translucent grey veil, leaves
 * the selected rectangle clear with a dotted border, and draws crosshair help lines through a
 * movement point. A mouse press anchors the selection at the help-line centre. After that, mouse
 * moves, or arrow and S/D/E/X keys moving one pixel at a time, stretch the selection from the
 * anchor to the centre. An owning CXAreaChooser must be set with SetChooser before any mouse or
 * key event. Mouse and key handlers call into it, and it decides whether mouse movement changes
 * the selection. The pens and brush come from L_Init in the constructor and are released only by
 * L_Dispose.
 */
namespace Valrozo.CYREZA.Utils.Screenshot
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    public class CXChooseView : UserControl
    {
        #region Public Methods

        /// <summary>
        /// Dark solid pen that sits under the dotted foreground, so the help lines show on both
        /// light and dark pixels.
        /// </summary>
        internal static Pen GetNewHelpLineBackground()
        {
            //help line background - a dark pen
            return new Pen(Color.FromArgb(40, 40, 40), 1.0f);
        }

        internal static Pen GetNewHelpLineForeground()
        {
            //help line foreground - a thin bright dotted pen 
            Pen p = new Pen(Color.FromArgb(250, 250, 250), 1.0f);
            p.DashStyle = DashStyle.Dot;
            return p;
        }

        /// <summary>
        /// Draws four arms out from the centre, each starting two pixels away, which leaves the
        /// centre and its direct neighbours unpainted. The right and bottom arms run to size + 1,
        /// one pixel past the last column or row.
        /// </summary>
        internal static void PaintHelpLines(Graphics grfx, Point aHlpLinesCenter, Size imageSize, Pen backgroundPen, Pen foregroundPen)
        {
            PaintMixedDottedLine(grfx, aHlpLinesCenter.X - 2, aHlpLinesCenter.Y, 0, aHlpLinesCenter.Y, backgroundPen, foregroundPen);
            PaintMixedDottedLine(grfx, aHlpLinesCenter.X + 2, aHlpLinesCenter.Y, imageSize.Width + 1, aHlpLinesCenter.Y, backgroundPen, foregroundPen);
            PaintMixedDottedLine(grfx, aHlpLinesCenter.X, aHlpLinesCenter.Y - 2, aHlpLinesCenter.X, 0, backgroundPen, foregroundPen);
            PaintMixedDottedLine(grfx, aHlpLinesCenter.X, aHlpLinesCenter.Y + 2, aHlpLinesCenter.X, imageSize.Height + 1, backgroundPen, foregroundPen);
        }

        private static void PaintMixedDottedLine(Graphics grfx, int xStart, int yStart, int xEnd, int yEnd, Pen backgroundPen, Pen foregroundPen)
        {
            // Handles only vertical or horizontal lines; a diagonal, or a zero-length vertical
            // line, draws nothing.
            if (xStart == xEnd)
            {
                if (yEnd != yStart)
                {
                    // The dotted foreground is the background line moved one pixel toward the end;
                    // e.g. from y 50 to y 0 the offset is 1, so the dots run from 49 to -1.
                    int yOffset = (yEnd > yStart) ? -1 : 1;
                    grfx.DrawLine(backgroundPen, xStart, yStart, xEnd, yEnd);
                    grfx.DrawLine(foregroundPen, xStart, yStart - yOffset, xEnd, yEnd - yOffset);
                }
            }
            else if (yStart == yEnd)
            {
                int xOffset = (xEnd > xStart) ? -1 : 1;
                grfx.DrawLine(backgroundPen, xStart, yStart, xEnd, yEnd);
                grfx.DrawLine(foregroundPen, xStart - xOffset, yStart, xEnd - xOffset, yEnd);
            }
        }


        #endregion

        #region Internal Methods

        internal void SetChooser(CXAreaChooser aChooser)
        {
            m_chooser = aChooser;
        }

        #endregion

        #region Properties

        internal Point CurrentMouseLocation
        {
            get { return m_currMouseLocation; }
        }

        public Rectangle SelectedArea
        {
            get { return m_currArea; }
        }

        public Point StartPoint
        {
            get { return m_startPoint; }
        }

        public Point HelpLinesCenter
        {
            get { return m_hlpLinesCenter; }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Builds the selection from m_startPoint to anEndPoint in either drag direction, counting
        /// both corner pixels. Start (10,10), end (7,15) gives X 7, width 3+1 = 4, Y 10, height 5+1
        /// = 6. With no anchor (X is int.MinValue) it returns Rectangle.Empty. With an end X of
        /// int.MinValue it returns a zero-size rectangle at the anchor.
        /// </summary>
        private Rectangle CalcCurrentRect(Point anEndPoint)
        {
            Rectangle rslt = Rectangle.Empty;
            if (m_startPoint.X > int.MinValue)
            {
                if (anEndPoint.X > int.MinValue)
                {
                    int xStart = m_startPoint.X;
                    int yStart = m_startPoint.Y;
                    int width = 0, height = 0;

                    if (anEndPoint.X >= m_startPoint.X)
                    {
                        width = anEndPoint.X - m_startPoint.X;
                    }
                    else
                    {
                        xStart = anEndPoint.X;
                        width = m_startPoint.X - anEndPoint.X;
                    }

                    if (anEndPoint.Y >= m_startPoint.Y)
                    {
                        height = anEndPoint.Y - m_startPoint.Y;
                    }
                    else
                    {
                        yStart = anEndPoint.Y;
                        height = m_startPoint.Y - anEndPoint.Y;
                    }

                    // The +1 makes the rectangle include the end pixel, so start equal to end
                    // gives a 1×1 area, not an empty one.
                    width = width + 1;
                    height = height + 1;

                    rslt = new Rectangle(xStart, yStart, width, height);
                }
                else
                {
                    //outside here - empty rectangle
                    rslt = new Rectangle(m_startPoint, new Size(0, 0));
                }
            }

            return rslt;
        }

        /// <summary>
        /// Used by keyboard steps, which move the centre without a mouse move; the chooser is asked
        /// to update its magnifier with both flags set.
        /// </summary>
        private void SyncAreaWithHelpLinesCenter()
        {
            m_currArea = CalcCurrentRect(m_hlpLinesCenter);
            m_chooser.SyncMagnifier(true, true);
        }

        #endregion

        #region Override

        /// <summary>
        /// Claims the arrow keys as input, so they reach OnKeyDown instead of moving focus to
        /// another control.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            bool result = false;
            switch (keyData)
            {
                case Keys.Left:
                case Keys.Up:
                case Keys.Right:
                case Keys.Down:
                    result = true;
                    break;
                default:
                    result = base.IsInputKey(keyData);
                    break;
            }
            return result;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics grfx = e.Graphics;
            // A zero-size area, as right after a mouse press, leaves no hole and no border.
            if (m_currArea.Width == 0 || m_currArea.Height == 0)
            {
                //no current rect to "hole" out. Use full rectangle as clip
                grfx.FillRectangle(m_markBrush, this.ClientRectangle);
            }
            else
            {
                //paint with a hole punched out for the current area 
                Region oldClip = grfx.Clip;
                // Xor with the current clip cuts the selected area out, so the veil fill below
                // leaves the selection uncovered.
                grfx.SetClip(m_currArea, CombineMode.Xor);

                grfx.FillRectangle(m_markBrush, this.ClientRectangle);

                // The clip is put back before the border and help lines are drawn, so those are
                // not cut out too.
                if (oldClip != null)
                {
                    grfx.Clip = oldClip;
                }
                else
                {
                    grfx.ResetClip();
                }

                // DrawRectangle paints one pixel wider and taller than the given size, so the
                // border is shrunk by one to stay inside the selection; a 4×6 area gets a 3×5
                // border rectangle.
                Rectangle borderRect = new Rectangle(m_currArea.X, m_currArea.Y, m_currArea.Width - 1, m_currArea.Height - 1);
                if (borderRect.Width >= 0 && borderRect.Height >= 0)
                {
                    grfx.DrawRectangle(m_markPen, borderRect);
                }
            }

            //paint help lines
            PaintHelpLines(grfx, m_hlpLinesCenter, this.Size, m_helpLineBack, m_helpLineFore);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // The chooser is told first; the anchor is then the help-line centre, not e.Location,
            // so it matches the crosshair even after keyboard steps.
            m_chooser.ChooseViewMouseDown();
            m_startPoint = m_hlpLinesCenter;
            m_currArea = new Rectangle(m_startPoint, new Size(0, 0));
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Recorded on every move, even when the selection stays fixed.
            m_currMouseLocation = e.Location;

            // When the chooser allows it, the crosshair follows the mouse and, once anchored, the
            // selection stretches to it.
            if (m_chooser.MouseMoveChangeSelection)
            {
                //mouse move changes selection 
                m_hlpLinesCenter = m_currMouseLocation;
                if (m_startPoint.X > int.MinValue)
                {
                    m_currArea = CalcCurrentRect(m_hlpLinesCenter);
                }
                Refresh();
            }

            // Called on every move, whether or not the selection changed.
            m_chooser.SyncMagnifier(false, false);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            m_chooser.ChooseViewMouseUp();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            m_chooser.ChooseViewKeyDown(e);

            // When mouse movement does not drive the selection, a key moves the centre one pixel
            // inside the control bounds. Otherwise, or once the centre reaches an edge, the system
            // cursor itself moves by one pixel.
            switch (e.KeyCode)
            {
                case Keys.Left:
                case Keys.S:
                    if (!m_chooser.MouseMoveChangeSelection && m_hlpLinesCenter.X > 0)
                    {
                        m_hlpLinesCenter.X -= 1;
                        SyncAreaWithHelpLinesCenter();
                    }
                    else
                    {
                        Cursor.Position = new Point(Cursor.Position.X - 1, Cursor.Position.Y);
                    }
                    break;
                case Keys.Right:
                case Keys.D:
                    if (!m_chooser.MouseMoveChangeSelection && m_hlpLinesCenter.X < Width - 1)
                    {
                        m_hlpLinesCenter.X += 1;
                        SyncAreaWithHelpLinesCenter();
                    }
                    else
                    {
                        Cursor.Position = new Point(Cursor.Position.X + 1, Cursor.Position.Y);
                    }
                    break;
                case Keys.Up:
                case Keys.E:
                    if (!m_chooser.MouseMoveChangeSelection && m_hlpLinesCenter.Y > 0)
                    {
                        m_hlpLinesCenter.Y -= 1;
                        SyncAreaWithHelpLinesCenter();
                    }
                    else
                    {
                        Cursor.Position = new Point(Cursor.Position.X, Cursor.Position.Y - 1);
                    }
                    break;
                case Keys.Down:
                case Keys.X:
                    if (!m_chooser.MouseMoveChangeSelection && m_hlpLinesCenter.Y < Height - 1)
                    {
                        m_hlpLinesCenter.Y += 1;
                        SyncAreaWithHelpLinesCenter();
                    }
                    else
                    {
                        Cursor.Position = new Point(Cursor.Position.X, Cursor.Position.Y + 1);
                    }
                    break;
            }
        }

        #endregion

        #region Fields
        private IContainer components = null;
        private CXAreaChooser m_chooser;
        private SolidBrush m_markBrush;
        private Pen m_markPen;
        private Pen m_helpLineBack;
        private Pen m_helpLineFore;

        //field to store the the choosings (position and size) ... in ChooseView-Coordinates!
        //but maybe it is empty 
        private Rectangle m_currArea;
        /// <summary>
        /// int.MinValue in X means no anchor yet; CalcCurrentRect and OnMouseMove test for it.
        /// </summary>
        private Point m_startPoint;

        //center of the help lines
        private Point m_hlpLinesCenter;

        //undisturbed mouse move position 
        private Point m_currMouseLocation;
        #endregion

        #region Construction and Destruction
        /// <summary>
        /// Releases only the designer components; the pens and brush need a separate L_Dispose
        /// call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        public CXChooseView()
        {
            InitializeComponent();
            // Makes the control focusable so it can receive the key events handled in OnKeyDown.
            this.SetStyle(ControlStyles.Selectable, true);
            L_Init();
        }

        /// <summary>
        /// Frees the GDI objects made in L_Init and drops the chooser. Painting or any mouse or key
        /// event after this would use the nulled fields.
        /// </summary>
        public void L_Dispose()
        {
            m_markBrush.Dispose();
            m_markBrush = null;

            m_markPen.Dispose();
            m_markPen = null;

            m_helpLineBack.Dispose();
            m_helpLineBack = null;

            m_helpLineFore.Dispose();
            m_helpLineFore = null;

            m_chooser = null;
        }

        private void L_Init()
        {
            // Alpha 100 of 255 gives a light grey veil that lets the screen show through.
            m_markBrush = new SolidBrush(Color.FromArgb(100, 200, 200, 200));

            m_markPen = new Pen(Color.Black, 1.0f);
            m_markPen.DashStyle = DashStyle.Dot;

            m_helpLineBack = GetNewHelpLineBackground();
            m_helpLineFore = GetNewHelpLineForeground();

            m_currArea = Rectangle.Empty;
            // Sets the no-anchor state until the first mouse press.
            m_startPoint = new Point(int.MinValue, int.MinValue);
        }
        #endregion 

        #region Component Designer generated code
        /// <summary>
        /// Double buffering avoids flicker from the many full repaints, and the transparent back
        /// colour lets whatever lies under the overlay show through the veil.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // CXChooseView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.DoubleBuffered = true;
            this.Name = "ChooseView";
            this.Size = new System.Drawing.Size(12, 12);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
