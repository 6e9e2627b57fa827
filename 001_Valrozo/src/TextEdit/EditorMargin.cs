/*
 * A narrow strip docked left of a generic text editor. Clicking or dragging on it selects whole
 * lines, and it paints the bottom corner where the text control's non-client height extends beyond
 * its client area. It tracks the text control's client size changes to move that corner rectangle,
 * and theme color changes to reset its background; L_Dispose removes both handlers. A mouse press
 * sets the anchor line, later moves extend the selection, and release ends the drag.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using Valrozo.CYREZA.Theme;

namespace Valrozo.TextEdit
{
    public class EditorMargin : Control
    {
        private GenTextEditor m_editor;
        private Rectangle m_bottomRect;

        //userInteraction
        private int m_startSelLine;
        private int m_endSelLine;
        private bool m_mouseIsDown;

        private bool m_lastActionIsMDown;
        private Point m_lastMousePos;

        /// <summary>
        /// Not selectable, so a click leaves focus with the text control, which OnMouseDown focuses
        /// explicitly.
        /// </summary>
        public EditorMargin(GenTextEditor anEditor)
            : base()
        {
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.Selectable, false);

            L_Init(anEditor);
        }

        /// <summary>
        /// The handlers are removed while m_editor is still set; a second call does nothing.
        /// </summary>
        internal virtual void L_Dispose()
        {
            if (m_editor != null)
            {
                CXUITheme.SInst.ColorsChangedEvent -= new EventHandler(OnColorsChangedEvent_Theme);

                m_editor.TextControl.ClientSizeChanged -= new EventHandler(TextControl_ClientSizeChanged);
                m_editor = null;
            }
        }

        private void L_Init(GenTextEditor anEditor)
        {
            m_editor = anEditor;
            this.Dock = DockStyle.Left;
            // Two thirds of the system scrollbar width, using integer division: 17 px gives 11 px.
            this.Width = SystemInformation.VerticalScrollBarWidth * 2 / 3;

            SetUIColors();

            m_editor.TextControl.ClientSizeChanged += new EventHandler(TextControl_ClientSizeChanged);
            CXUITheme.SInst.ColorsChangedEvent += new EventHandler(OnColorsChangedEvent_Theme);

            m_mouseIsDown = false;
        }

        private void SetUIColors()
        {
            this.BackColor = CXUITheme.Colors.WinLittleControl;
        }

        private void AdjustBottomRect()
        {
            // Full height minus client height is the text control's non-client strip. For example,
            // 300 and 283 give a 17 px rectangle at Y = Height - 17.
            int bottomHeight = m_editor.TextControl.Size.Height - m_editor.TextControl.ClientSize.Height;
            int bottomY = this.Height - bottomHeight;

            if (bottomHeight != m_bottomRect.Height)
                m_bottomRect = new Rectangle(0, bottomY, this.Width, bottomHeight);
            else
                m_bottomRect.Y = bottomY;

            this.Invalidate();
        }

        protected override void OnPaintBackground(PaintEventArgs pea)
        {
            base.OnPaintBackground(pea);

            // handle paint for the bottom of editor (where the scrollbars meet)
            pea.Graphics.FillRectangle(CXUITheme.Brushes.Control, m_bottomRect);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            if (!m_editor.TextControl.Focused)
                m_editor.TextControl.Focus();

            // A press in the bottom corner still focuses the editor and starts a drag, but selects
            // nothing.
            if (!m_bottomRect.Contains(e.Location))
            {
                int startSelLine = m_editor.TextControl.GetLineFromCharIndex(m_editor.TextControl.SelectionStart);
                int endSelLine = m_editor.TextControl.GetLineFromCharIndex(m_editor.TextControl.SelectionStart + m_editor.TextControl.SelectionLength);

                // True when the current selection spans more than one line; it is passed to
                // SelectLines as the third argument.
                bool mouseIsDownBeforeAndAfterFromSel = startSelLine != endSelLine;

                int selLine = m_editor.TextControl.GetLineFromPosition(e.Location);
                m_startSelLine = selLine;
                m_endSelLine = selLine;

                m_editor.TextControl.SelectLines(selLine, selLine, mouseIsDownBeforeAndAfterFromSel);
            }

            m_mouseIsDown = true;
            // The first move after a press is skipped, so the press alone never extends the
            // selection.
            m_lastActionIsMDown = true;
            m_lastMousePos = e.Location;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // The selection grows only while the button is held, outside the bottom corner, and
            // when the pointer has actually moved.
            if (m_mouseIsDown && !m_lastActionIsMDown && !m_bottomRect.Contains(e.Location)
                && m_lastMousePos != e.Location)
            {
                int selLine = m_editor.TextControl.GetLineFromPosition(e.Location);

                // update selection
                if (selLine != m_endSelLine)
                {
                    m_endSelLine = selLine;
                    int startSelLine = m_startSelLine;
                    int endSelLine = m_endSelLine;
                    
                    if (endSelLine < startSelLine)
                    {
                        int tmp = startSelLine;
                        startSelLine = endSelLine;
                        endSelLine = tmp;
                    }
                    m_editor.TextControl.SelectLines(startSelLine, endSelLine, false);
                }
            }
            m_lastActionIsMDown = false;
            m_lastMousePos = e.Location;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            m_mouseIsDown = false;
            m_lastMousePos = e.Location;
        }

        private void TextControl_ClientSizeChanged(object sender, EventArgs e)
        {
            AdjustBottomRect();
        }

        private void OnColorsChangedEvent_Theme(object sender, EventArgs e)
        {
            SetUIColors();
        }
    }
}
