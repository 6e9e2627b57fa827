using System;
using System.Windows.Forms;
using System.Drawing;

using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Utils;

namespace Valrozo.CYREZA.Ctls.ValueSelector
{
    /// <summary>
    /// Represents a basic control that allows a user to select a value
    /// through a history of sequential values.
    /// <para>
    /// Base class for dialogues, which implements the most basic GUI
    /// operations. Features a context menu for values for direct selection.<br />
    /// The method <see cref="Control.OnPaint"/> is only implemented partially
    /// and has to be expanded to show the concrete value. It can be assumed,
    /// that the state images have already been drawn.<br />
    /// <see cref="SelectPreviousValue"/> and <see cref="SelectNextValue"/>
    /// represent the default behavior of the control, for operations with a
    /// shift-modifier are <see cref="SelectPreviousStep"/> and
    /// <see cref="SelectNextStep"/> which have to be overwritten by a subclass
    /// </para>
    /// </summary>
    public class CXGenValSelector : Control
    {

        # region Constants

        /// <summary>
        /// Icon height in pixels for the arrow status images; together with the spacing and a fixed
        /// 2 pixel padding it sets the button width and height as 9 + 2*1 + 2 = 13.
        /// </summary>
        private static int CYREZA_ICON_HEIGHT =  9;
        private static int CYREZA_ICON_SPACING = 1;

        #endregion

        # region Class Properties

        /// <summary>
        /// Format for the text, shown in the control.
        /// </summary>
        private static StringFormat sm_txtFormat;

        #endregion

        # region Private Properties

        /// <summary>
        /// Preferred Size of the control
        /// </summary>
        private Size m_prefSize;

        /// <summary>
        /// Clickable area for the control of the previous value.
        /// </summary>
        private Rectangle m_leftBtnRect;

        /// <summary>
        /// Clickable area for the control of the next value.
        /// </summary>
        private Rectangle m_rightBtnRect;

        /// <summary>
        /// Text's rectangle. Used for paint and hit-tests.
        /// </summary>
        private Rectangle m_textRect;

        /// <summary>
        /// True if the control can select previous values.
        /// </summary>
        private bool m_leftBtnEnabled;

        /// <summary>
        /// True if the control can select subsequent values.
        /// </summary>
        private bool m_rightBtnEnabled;

        /// <summary>
        /// True if the currently selected mouse pointer is inside
        /// the control.
        /// </summary>
        private bool m_inHoverState;

        /// <summary>
        /// Currently selected rectangle. Empty if control is in default state.
        /// </summary>
        private Rectangle m_selRect;

        /// <summary>
        /// Indicates if the Shift Key is currently pressed. Used for special
        /// menu operations with a shift-click.
        /// </summary>
        private bool m_shiftPressed;

        #endregion

        #region Construction

        /// <summary>
        /// Constructor
        /// </summary>
        public CXGenValSelector()
        {
            // Set Control Styles
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            // UserPaint and AllPaintingInWmPaint make OnPaint draw everything, background erase
            // included, so the double buffer holds the whole frame and repaints do not flicker.
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);

            // L_Init is private here, so the subclass constructor calling its own L_Init runs
            // after this one; the base call to CalcPrefSize therefore sees the base PrefTextSize
            // only unless a virtual override answers already.
            L_Init();
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Dispose of managed objects.
        /// </summary>
        /// <param name="disposing">
        /// If true, managed resources should be disposed; otherwise, only
        /// unmanaged resources should be released.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // The theme subscription is removed by L_Dispose, which Dispose calls when disposing.
            if (disposing)
            {
                // Managed Objects should be disposed.
                L_Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// True if the instance has already been disposed of.
        /// </summary>
        protected bool L_Disposed
        {
            get { return m_disposed; }
        }
        private bool m_disposed = false;

        /// <summary>
        /// Dispose managed objects.
        /// </summary>
        public virtual void L_Dispose()
        {
            // Guards against unsubscribing twice; a second call does nothing.
            if (L_Disposed == false)
            {
                // The theme singleton holds a reference to this control through the handler, so
                // without this the control stays reachable after its form is gone.
                CXUITheme.SInst.StandardAppFontChanged -=
                    new EventHandler(UITheme_StandardAppFontChanged);

                m_disposed = true;
            }
        }

        #endregion

        #region Initialisation

        /// <summary>
        /// Initialises the control
        /// </summary>
        private void L_Init()
        {
            // Initialise Text Format for GenCtl
            if (sm_txtFormat == null)
            {
                // The format is static and shared by every instance, so it is built once by the
                // first control and never disposed.
                sm_txtFormat = new StringFormat();

                sm_txtFormat.Alignment = StringAlignment.Center;
                sm_txtFormat.LineAlignment = StringAlignment.Center;
                // Centered, single line text that is trimmed with an ellipsis when the text
                // rectangle is narrower than the string.
                sm_txtFormat.Trimming = StringTrimming.EllipsisCharacter;
                sm_txtFormat.FormatFlags = StringFormatFlags.NoWrap;
            }

            // Calc PrefSize + rects
            CalcPrefSize();
            // ClientRectangle may still be empty here; OnResize recomputes the rectangles once the
            // real size is known.
            CalcRects();

            // initiate values
            m_leftBtnEnabled = true;
            m_rightBtnEnabled = true;

            m_inHoverState = false;

            m_selRect = Rectangle.Empty;

            m_shiftPressed = false;

            // Register to Notifications for default font chaning.
            CXUITheme.SInst.StandardAppFontChanged +=
                new EventHandler(UITheme_StandardAppFontChanged);
        }

        /// <summary>
        /// Call this method to update the ContextMenu's font according
        /// to the theme/user preferences.
        /// </summary>
        protected void SetMenuFont()
        {
            // Subclasses may not set a context menu; without this check a theme font change would
            // throw.
            if (ContextMenuStrip != null)
            {
                ContextMenuStrip.Font = CXUITheme.Fonts.AppMenuFont;
            }
        }
        #endregion

        #region Abstract behaviour

        /// <summary>
        /// Control's preferred size. Based on the text preferred size
        /// and a 2 pixel border.
        /// </summary>
        public Size L_PreferredSize
        {
            get
            {
                // Only a cached value; it is refreshed by CalcPrefSize on construction and on font
                // change, not on every read.
                return m_prefSize;
            }
        }

        /// <summary>
        /// Returns the maximum size for the text of the control. Has
        /// to be overwritten by subclasses.
        /// </summary>
        protected virtual Size PrefTextSize
        {
            get
            {
                // Empty means no text area; CalcPrefSize then sizes the control for the two arrow
                // buttons and the border alone.
                return Size.Empty;
            }
        }

        /// <summary>
        /// Gets the logically preceding value and calls <see cref="SetValue"/>
        /// if the control is enabled.
        /// </summary>
        protected virtual void SelectPreviousValue()
        {
        }

        /// <summary>
        /// Gets the logically next value and calls <see cref="SetValue"/>
        /// if the control is enabled.
        /// </summary>
        protected virtual void SelectNextValue()
        {
        }

        /// <summary>
        /// Gets a temporally larger (one step) backward in time value and
        /// calls <see cref="SetValue"/> if the control is enabled.
        /// (Emulation of shift + left)
        /// </summary>
        protected virtual void SelectPreviousStep()
        {
        }

        /// <summary>
        /// Gets a temporally larger (one step) forward in time value and
        /// calls <see cref="SetValue"/> if the control is enabled.
        /// (Emulation of shift + right)
        /// </summary>
        protected virtual void SelectNextStep()
        {
        }

        /// <summary>
        /// Sets the left button's enabled state.
        /// </summary>
        protected bool LeftBtnEnabled
        {
            get { return m_leftBtnEnabled; }
            set
            {
                // Only a real change repaints, so setting the same state repeatedly costs nothing.
                if (m_leftBtnEnabled != value)
                {
                    m_leftBtnEnabled = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Sets the right button's enabled state.
        /// </summary>
        protected bool RightBtnEnabled
        {
            get { return m_rightBtnEnabled; }
            set
            {
                // Only a real change repaints, so setting the same state repeatedly costs nothing.
                if (m_rightBtnEnabled != value)
                {
                    m_rightBtnEnabled = value;
                    Invalidate();
                }
            }
        }
        #endregion

        # region Calculations

        /// <summary>
        /// Caclulates the preferred size.
        /// </summary>
        protected void CalcPrefSize()
        {
            // Reads the virtual property, so a subclass can supply its measured text size.
            Size prefTextSize = PrefTextSize;

            if (prefTextSize.IsEmpty)
                prefTextSize = new Size(0, 0);

            // Add border(2px) and save preferred size
            prefTextSize.Height += 2;
            prefTextSize.Width += 2;

            // Example: 9 + 2*1 + 2 = 13 pixels, the side of one square arrow area.
            int arrImgHeight = CYREZA_ICON_HEIGHT + 2 * CYREZA_ICON_SPACING + 2;

            // the height of the two rectangles with the status images should
            // be at least equal to the height of one status image plus two pixel
            // of spacing above and under the image. Additional two pixel for
            // padding.
            // the height of the area between these two rectangles shoud at
            // least have the preferred text size.
            // the width should be the sum of the two other widths + textsize.width
            // because of the equal height the preferred widths are equal each other.

            prefTextSize.Height = Math.Max(prefTextSize.Height, arrImgHeight);
            // Example: text 100x20 plus border gives 102x22; with 13 pixel arrows the result is
            // 102 + 26 = 128 wide and max(22, 13) = 22 high.
            prefTextSize.Width =  prefTextSize.Width + 2* arrImgHeight;

            // save the preferred size.
            m_prefSize = prefTextSize;
        }

        /// <summary>
        /// Updates the 'hit-testable' areas of the control.
        /// </summary>
        private void CalcRects()
        {
            // The height of the subareas of the control has to be the same
            // as the height of the control.
            m_leftBtnRect = new Rectangle(0, 0,
                CYREZA_ICON_HEIGHT + 2*CYREZA_ICON_SPACING + 2, ClientRectangle.Height);

            // The text area takes what remains between the two buttons; if the control is narrower
            // than both buttons this width turns negative and the right button overlaps the left.
            m_textRect = new Rectangle(m_leftBtnRect.Width, 0,
                ClientRectangle.Width - 2*m_leftBtnRect.Width,
                m_leftBtnRect.Height);

            // The right button starts where the text ends, so the three areas tile the client
            // width without gaps.
            m_rightBtnRect = new Rectangle(m_textRect.Right, 0,
                m_leftBtnRect.Width, m_leftBtnRect.Height);

        }

        #endregion

        # region Hover State / Selection
        /// <summary>
        /// Sets the HoverState. Repaints the control if a change occured.
        /// </summary>
        /// <param name="sta">
        /// true if control is hovered by the mouse pointer, otherwise false
        /// </param>
        private void SetHoverState(bool sta)
        {
            if (m_inHoverState != sta)
            {
                m_inHoverState = sta;
                Invalidate();
            }

        }

        /// <summary>
        /// Sets the control's selected rect. Repaints the control
        /// if selection changed.
        /// </summary>
        /// <param name="aRect"></param>
        private void SetSelRect(Rectangle aRect)
        {
            // Compares by value, so moving within the same area does not trigger repeated
            // repaints.
            if (m_selRect.Equals(aRect) == false)
            {
                m_selRect = aRect;
                Invalidate();
            }
        }

        /// <summary>
        /// Adds/Removes a handle to see if the parent form is closed.
        /// Hides the context menu in case the form is closed.
        /// </summary>
        /// <param name="doReg">
        /// true to register the handler, false to unregister it.
        /// </param>
        protected void RegisterForFormStateChange(bool doReg)
        {
            // FindForm returns null while the control is not yet on a form; registration is then
            // skipped silently.
            System.Windows.Forms.Form theForm = FindForm();

            if (theForm != null)
            {
                if (doReg)
                {
                    // VisibleChanged fires when the form is hidden or closed, which is used to
                    // hide a context menu that would otherwise stay open.
                    theForm.VisibleChanged += new EventHandler(OnFormClosing_form);
                }
                else
                {
                    // Removal must use the same handler method as registration, or the form keeps
                    // a reference to this control.
                    theForm.VisibleChanged -= new EventHandler(OnFormClosing_form);
                }
            }
        }
        #endregion
        # region Events

        /// <summary>
        /// Recalculates the PrefSize of the control if the font
        /// changes.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);

            // Only the preferred size follows the font; the current bounds and hit areas are not
            // resized here.
            CalcPrefSize();
        }

        /// <summary>
        /// Calculates the rects for blinking if control has been resized.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // The hit areas depend on the client height and width, so they must follow every
            // resize or clicks land in stale areas.
            CalcRects();
        }

        /// <summary>
        /// Register when mouse enters client area.
        /// </summary>
        /// <param name="ea"></param>
        protected override void OnMouseEnter(EventArgs ea)
        {
            base.OnMouseEnter(ea);

            // A disabled control shows no hover highlight.
            if (Enabled)
                SetHoverState(true);
        }

        /// <summary>
        /// Register when mouse leaves client area.
        /// </summary>
        /// <param name="ea"></param>
        protected override void OnMouseLeave(EventArgs ea)
        {
            base.OnMouseLeave(ea);

            if (Enabled)
            {
                SetHoverState(false);

                // Clears the highlight so a click after leaving and re-entering does not act on
                // the old area.
                if (m_selRect.IsEmpty == false)
                    SetSelRect(Rectangle.Empty);
            }
        }

        /// <summary>
        /// Sets the highlighting rectangle.
        /// </summary>
        /// <param name="mea"></param>
        protected override void OnMouseMove(MouseEventArgs mea)
        {
            // Hover is set here as well because OnMouseEnter skips it when the control was
            // disabled on entry.
            if (!m_inHoverState)
                SetHoverState(true);

            // A disabled arrow is never selected, which also keeps OnMouseUp from stepping in that
            // direction.
            if (this.m_leftBtnRect.Contains(mea.X, mea.Y) && m_leftBtnEnabled)
                SetSelRect(m_leftBtnRect);

            else if (this.m_textRect.Contains(mea.X, mea.Y))
                SetSelRect(m_textRect);

            else if (this.m_rightBtnRect.Contains(mea.X, mea.Y) && m_rightBtnEnabled)
                SetSelRect(m_rightBtnRect);
            else
                SetSelRect(Rectangle.Empty);

            base.OnMouseMove(mea);
        }

        /// <summary>
        /// Selects the control if an item gets selected using the context menu
        /// (There's precedence in WinXP)
        /// </summary>
        /// <param name="mea"></param>
        protected override void OnMouseDown(MouseEventArgs mea)
        {
            // Focus is needed so that the keyboard and wheel steps work after a click.
            if (!ContainsFocus)
                Select();

            base.OnMouseDown(mea);
        }

        /// <summary>
        /// Gets the next/previous value if user pressed the left
        /// or right rect.
        /// </summary>
        /// <param name="mea"></param>
        protected override void OnMouseUp(MouseEventArgs mea)
        {
            if (mea.Button == MouseButtons.Left)
            {
                // The action depends on the area highlighted by the last mouse move, not on the
                // release point itself.
                if (this.m_selRect.Equals(m_leftBtnRect))
                {

                    // Shift state comes from key events seen while focused, not from the mouse
                    // event's modifier keys.
                    if (m_shiftPressed)
                        SelectPreviousStep();
                    else
                        SelectPreviousValue();
                }
                else if (this.m_selRect.Equals(m_rightBtnRect))
                {
                    if (m_shiftPressed)
                        SelectNextStep();
                    else
                        SelectNextValue();
                }
            }
            base.OnMouseUp(mea);
        }

        /// <summary>
        /// If control gets selected and user scrolles the mouse wheel,
        /// the next/previous value gets selected.
        /// </summary>
        /// <param name="mea"></param>
        protected override void OnMouseWheel(MouseEventArgs mea)
        {
            // Any positive delta is one step forward; zero or negative counts as one step back,
            // whatever the wheel distance.
            if (mea.Delta > 0)
            {
                // wheel rotated forward: next value
                if (m_shiftPressed)
                    SelectNextStep();
                else
                    SelectNextValue();
            }
            else
            {
                if (m_shiftPressed)
                    SelectPreviousStep();
                else
                    SelectPreviousValue();
            }

            base.OnMouseWheel(mea);
        }

        /// <summary>
        /// Consumes cursor keys for key-down and key-up-events
        /// </summary>
        /// <param name="keyData"></param>
        /// <returns></returns>
        protected override bool IsInputKey(Keys keyData)
        {
            // Arrow keys are normally used for focus navigation; returning true here keeps them
            // for stepping in OnKeyDown.
            bool retVal = false;

            switch (keyData)
            {
                case Keys.Left:
                case Keys.Up:
                case Keys.Right:
                case Keys.Down:
                case Keys.Left | Keys.Shift:
                case Keys.Up | Keys.Shift:
                case Keys.Right | Keys.Shift:
                case Keys.Down | Keys.Shift:
                    retVal = true;
                    break;
                default:
                    retVal = base.IsInputKey(keyData);
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// Selects a next or previous value.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Set only when the Shift key itself goes down; any other key resets the flag, so a
            // later shift-click needs Shift pressed again.
            m_shiftPressed = (e.KeyCode == Keys.ShiftKey);

            switch (e.KeyCode)
            {
                case Keys.Left:
                case Keys.Down:
                    // For keys, the modifier in the event is used rather than the stored flag.
                    if (e.Shift)
                        SelectPreviousStep();
                    else
                        SelectPreviousValue();

                    // Marks the arrow keys as consumed so parents do not process them again.
                    e.Handled = true;
                    break;

                case Keys.Up:
                case Keys.Right:
                    if (e.Shift)
                        SelectNextStep();
                    else
                        SelectNextValue();

                    e.Handled = true;
                    break;
            }

            base.OnKeyDown(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            // Only the Shift release clears the flag; other key releases leave it unchanged.
            if (e.KeyCode == Keys.ShiftKey)
                m_shiftPressed = false;

            base.OnKeyUp(e);
        }
        /// <summary>
        /// Repaints the control to reflect the focused state.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);

            Invalidate();
            // Shift releases while unfocused are not seen, so the flag is reset on every focus
            // change to avoid a stuck shift state.
            m_shiftPressed = false;
        }

        /// <summary>
        /// Repaints the control to reflect that it is not focused a longer time.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);

            Invalidate();
            // Shift releases while unfocused are not seen, so the flag is reset on every focus
            // change to avoid a stuck shift state.
            m_shiftPressed = false;
        }
        #endregion

        #region Paint

        /// <summary>
        /// Paints the text, the status images, the selection and the focus marker.
        /// </summary>
        /// <param name="pea"></param>
        protected override void OnPaint(PaintEventArgs pea)
        {
            base.OnPaint(pea);

            Graphics g = pea.Graphics;

            CXStyledBordered selStyle = CXUITheme.StyledElements.GenCtlSelected;

            // Arrows and the selection are drawn only while hovered or focused; otherwise only the
            // text is shown.
            if (m_inHoverState || Focused)
            {
                // Fill the selected rect using the specified style
                if (m_selRect.IsEmpty == false)
                {
                    CXPaintUtil.StyleFillRectangleBordered(
                        g, selStyle.VisualStyle, m_selRect,
                        selStyle.Color, selStyle.Percentage, selStyle.BorderColor,
                        selStyle.RoundedType, selStyle.RoundedIntens,
                        selStyle.Angle);
                }

                // status images for navigation.

                // the icon height is 9 same for the height of the rectangles
                // so center them as well as possible in both directions

                int iconOffsetVert = (int)Math.Ceiling((double)(m_leftBtnRect.Height / 2)) -
                    (int)Math.Ceiling((double)(CYREZA_ICON_HEIGHT / 2));

                // The casts apply after integer division, so Ceiling has no effect. Example: 13/2
                // = 6 minus 9/2 = 4 gives an offset of 2.
                int iconOffsetHor = (int)Math.Ceiling((double)(m_leftBtnRect.Width/ 2)) -
                    (int)Math.Ceiling((double)(CYREZA_ICON_HEIGHT / 2));

                Image img = null;
                
                // draw the left status image (text back selected, ... disabled)
                if (m_leftBtnEnabled)
                {
                    if (m_leftBtnRect.Equals(m_selRect))
                    {
                        img = CXUITheme.Images.SmallNavBackControlTextSelected;
                    }
                    else
                    {
                        img = CXUITheme.Images.SmallNavBackControlText;
                    }
                }
                else
                {
                    img = CXUITheme.Images.SmallNavBackControlTextDisabled;
                }

                CXImageUtil.DrawUnscaledImage(g, img, m_leftBtnRect.Left + iconOffsetHor,
                    m_leftBtnRect.Top + iconOffsetVert);

                // draw the right status image (text forw selected, ... disabled)
                if (m_rightBtnEnabled)
                {
                    if (m_rightBtnRect.Equals(m_selRect))
                    {
                        img = CXUITheme.Images.SmallNavForwControlTextSelected;
                    }
                    else
                    {
                        img = CXUITheme.Images.SmallNavForwControlText;
                    }
                }
                else
                {
                    img = CXUITheme.Images.SmallNavForwControlTextDisabled;
                }

                CXImageUtil.DrawUnscaledImage(g, img, m_rightBtnRect.Left + iconOffsetHor,
                    m_rightBtnRect.Top + iconOffsetVert);

            }

            Color foreCol = ForeColor;

            // determine foreground color
            if (m_textRect.Equals(m_selRect))
            {
                foreCol = selStyle.ForeColor;
            }

            // Draw text
            using (Brush txtBrush = new SolidBrush(foreCol))
            {
                // The text foreground switches to the selected style color only while the text
                // area is highlighted.
                g.DrawString(Text, Font, txtBrush, (RectangleF)m_textRect, sm_txtFormat);
            }

            // Draw focus-rect, if control has the input focus (and system is
            // accessibility-ready).
            if (Focused && CXSystemDesign.DrawFocusMarker)
            {
                using (Pen focPen = new Pen(ForeColor))
                {
                    focPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                    // The focus rectangle is inset one pixel from the text area and three pixels
                    // smaller, so it stays inside it.
                    g.DrawRectangle(focPen, m_textRect.Left + 1, m_textRect.Top + 1,
                        m_textRect.Width - 3, m_textRect.Height - 3);
                }
            }
        }
        #endregion

        #region Handle Notifications

        /// <summary>
        /// Hides the context menu.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnFormClosing_form(object sender, EventArgs e)
        {
            if(ContextMenuStrip != null)
            {
                // Closes the menu when the owning form changes visibility so it does not stay open
                // without its form.
                ContextMenuStrip.Hide();
            }
        }

        /// <summary>
        /// Sets the font for the context menu.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UITheme_StandardAppFontChanged(object sender, EventArgs e)
        {
            // Raised by the theme singleton, so the handler runs for every live control until
            // L_Dispose unsubscribes it.
            SetMenuFont();
        }
        #endregion
    }
}
