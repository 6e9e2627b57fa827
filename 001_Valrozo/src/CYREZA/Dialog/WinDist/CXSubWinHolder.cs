using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using Valrozo.CYREZA.Ctls.TWin;
using Valrozo.CYREZA.Theme;

namespace Valrozo.CYREZA.Dialog.WinDist
{
    /// <summary>
    /// Places Tile Sub-Windows within a Tile Win panel.
    /// </summary>
    public class CXSubWinHolder : Control
    {
        #region Private statics
        // Format for drawing texts.
        private static StringFormat txtFormat = null;
        #endregion Private statics

        #region Private variables
        // Constainer
        private IContainer components = null;

        // Panel containing the windows panel managing this holder.
        private CXWinTilePanel m_winTilePnl = null;

        // Displayed SubWin
        private ICXTileWin m_tileWin = null;

        // remember the old pos
        private Point oldMousePos;
        #endregion Private variables

        #region Construction and Destruction
        /// <summary>
        /// Constructor
        /// </summary>
        public CXSubWinHolder()
        {
            InitializeComponent();

            // set the style
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            // Owner drawing with double buffering and full painting in WM_PAINT avoids flicker
            // when the header is repainted on every focus change.
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            // The header must be selectable, since the highlight colour in OnPaint depends on
            // Focused.
            SetStyle(ControlStyles.Selectable, true);

            // L_Init runs after the styles are set, so the drop target is enabled last.
            L_Init();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion Construction and Destruction

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion Component Designer generated code

        #region Private functions
        private void L_Init()
        {
            // Static
            if (txtFormat == null)
            {
                // The format is shared by all holders and built only once, by the first instance
                // created.
                txtFormat = new StringFormat();
                txtFormat.Alignment = StringAlignment.Near;
                txtFormat.LineAlignment = StringAlignment.Center;
                txtFormat.Trimming = StringTrimming.EllipsisCharacter;
                // The header is a single line: no wrapping, with an ellipsis when the sub-window
                // text is too wide.
                txtFormat.FormatFlags = StringFormatFlags.NoWrap;
                // An ampersand in a sub-window title is drawn as an ampersand, not as a hotkey
                // underline.
                txtFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Hide;
            }

            m_winTilePnl = null;
            m_tileWin = null;
            AllowDrop = true;
            // The far-off start position makes sure no stale press point can count as the start of
            // a drag.
            oldMousePos = new Point(-9999, -9999);
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Text to be displayed
        /// </summary>
        public string Text
        {
            get
            {
                // SubWin must be assigned before the header is painted, or this throws.
                return m_tileWin.Text;
            }
        }

        /// <summary>
        /// Sub-window.
        /// </summary>
        public ICXTileWin SubWin
        {
            get { return m_tileWin; }
            set { m_tileWin = value; }
        }
        #endregion Public properties

        #region Internally used properties

        /// <summary>
        /// Preferred height for sub-windows.
        /// </summary>
        internal int L_PreferredHeight
        {
            // Two pixels of padding above and below one text line; for example a 13 pixel font
            // gives a height of 17.
            get { return 4 + Font.Height; }
        }

        internal CXWinTilePanel WinTilePnl { get { return m_winTilePnl; } set { m_winTilePnl = value; } }
        #endregion Internally used properties

        #region Base class overrides
        /// <summary>
        /// Paint upon Pint message (gets automatically called by OS).
        /// </summary>
        /// <param name="pea">Paint Event Argument</param>
        protected override void OnPaint(PaintEventArgs pea)
        {
            base.OnPaint(pea);

            Graphics gfx = pea.Graphics;

            // Erase Background.
            // Is it the focused element
            Color backColor = Color.Empty;
            Color foreColor = Color.Empty;
            // Only the focused header takes the highlight style, so the active sub-window can be
            // seen at a glance.
            if (Focused)
            {
                backColor = CXUITheme.StyledElements.TWinTabControlStyle.ControlStyleHighlight.Color;
                foreColor = CXUITheme.StyledElements.TWinTabControlStyle.ControlStyleHighlight.ForeColor;
            }
            else
            {
                backColor = CXUITheme.StyledElements.TWinTabControlStyle.ControlStyle.Color;
                foreColor = CXUITheme.StyledElements.TWinTabControlStyle.ControlStyle.ForeColor;
            }
            using (Brush bgBrush = new SolidBrush(backColor))
            {
                gfx.FillRectangle(bgBrush, ClientRectangle);
            }
            using (Brush stxBrush = new SolidBrush(foreColor))
            {
                gfx.DrawString(Text, Font, stxBrush, ClientRectangle, txtFormat);
            }
        }

        /// <summary>
        /// Collect focus.
        /// </summary>
        /// <param name="ea">Event arguments</param>
        protected override void OnGotFocus(EventArgs ea)
        {
            base.OnGotFocus(ea);
            // The colours depend on focus, so both focus changes force a repaint.
            Invalidate();
        }

        /// <summary>
        /// Lose focus.
        /// </summary>
        /// <param name="ea">Event arguments</param>
        protected override void OnLostFocus(EventArgs ea)
        {
            base.OnLostFocus(ea);
            Invalidate();
        }

        /// <summary>
        /// Select on mousedown.
        /// </summary>
        /// <param name="mea">Event arguments</param>
        protected override void OnMouseDown(MouseEventArgs mea)
        {
            if (mea.Button == MouseButtons.Left)
            {
                // Screen coordinates are kept, so that the distance still holds if the control
                // moves during the drag.
                oldMousePos = PointToScreen(new Point(mea.X, mea.Y));
            }

            // When clicked on a non-selected but contained control first,
            // ContainsFocus remains false, but Focused is true. We do
            // not want to select again, otherwise the control would get 
            // the focus again.
            if (!ContainsFocus || !Focused)
                Select();

            base.OnMouseDown(mea);
        }

        /// <summary>
        /// If not dragged yet, start dragging.
        /// </summary>
        /// <param name="mea">Event arguments</param>
        protected override void OnMouseMove(MouseEventArgs mea)
        {
            if (mea.Button == MouseButtons.Left)
            {
                Point newMousePos = PointToScreen(new Point(mea.X, mea.Y));
                // A drag starts only after the pointer moves more than 5 pixels on either axis
                // from the press point, so a plain click only selects.
                if (Math.Abs(newMousePos.X - oldMousePos.X) > 5 || Math.Abs(newMousePos.Y - oldMousePos.Y) > 5)
                    DoDragDrop(this, DragDropEffects.Move);
            }
            base.OnMouseMove(mea);
        }

        /// <summary>
        /// Drag dropping allowed if own control.
        /// </summary>
        /// <param name="dea">Event arguments.</param>
        protected override void OnDragEnter(DragEventArgs dea)
        {
            base.OnDragEnter(dea);
            // Do own GetData operation, because the object for GetDataPresent cannot 
            // be transferred between different AppDomains, so we would get null
            // in VS design mode.
            CXSubWinHolder holder = (CXSubWinHolder)dea.Data.GetData(typeof(CXSubWinHolder));
            if (holder != null)
            {
                // Only a dragged holder is accepted; any other data keeps the default effect of
                // none.
                dea.Effect = DragDropEffects.Move;
            }
        }

        /// <summary>
        /// Notification of our parent panel
        /// </summary>
        /// <param name="dea">Event arguments</param>
        protected override void OnDragDrop(DragEventArgs dea)
        {
            base.OnDragDrop(dea);
            // Do own GetData operation, because the object for GetDataPresent cannot 
            // be transferred between different AppDomains, so we would get null
            // in VS design mode.
            CXSubWinHolder holder = (CXSubWinHolder)dea.Data.GetData(typeof(CXSubWinHolder));
            // Dropping a header on itself is ignored. Otherwise the parent panel moves the dragged
            // holder to this position.
            if (holder != null && holder != this)
            {
                // WinTilePnl must be set before a drop happens on this holder.
                m_winTilePnl.InsertSubWinHld(holder, this);
                // Focus follows the moved sub-window.
                holder.Select();
            }
        }
        #endregion Base class overrides
    }
}
