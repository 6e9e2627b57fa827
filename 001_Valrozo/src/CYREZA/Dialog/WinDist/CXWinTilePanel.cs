/*
 * Stacks CXSubWinHolder controls vertically in a scrolling panel, each SWHLD_SPACING pixels apart
 * and as wide as the panel minus the margins. AddTileWin wraps a tile window in a new holder. A
 * holder can also arrive by drag and drop, and AddSubWinHld first takes it out of whatever panel
 * it was in. Each holder's WinTilePnl points back to its panel and is kept in step by the add and
 * remove methods. Insert and remove re-stack all children in Controls order, and widths drop by
 * the scrollbar width while a vertical scrollbar shows.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Valrozo.CYREZA.Ctls.TWin;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Utils;



namespace Valrozo.CYREZA.Dialog.WinDist
{
    public class CXWinTilePanel : Panel
    {
        /// <summary>
        /// Gap in pixels between holders and around the panel edge.
        /// </summary>
        private static int SWHLD_SPACING = 1;

        private CXMultiTileWin m_mTileWin;

        private System.ComponentModel.IContainer components = null;

        public CXWinTilePanel()
            : base()
        {
            InitializeComponent();
            L_Init();

        }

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

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion

        /** Initialize the panel. */
        private void L_Init()
        {
            m_mTileWin = null;
            Size = new Size(CXSubWinDist.WTILEPANEL_WIDTH, CXSubWinDist.WTILEPANEL_HEIGHT);
            BackColor = CXUITheme.Colors.Window.Value;
            AutoScroll = true;
            AllowDrop = true;
        }

        /** MultiTileWin for controlling this panel */
        public CXMultiTileWin SplitWin
        {
            get { return m_mTileWin; }
            set { m_mTileWin = value; }
        }

        /** Add a query window to this panel. */
        public void AddTileWin(ICXTileWin aTileWin)
        {
            // create the subwin holder
            CXSubWinHolder swHolder = new CXSubWinHolder();
            swHolder.Font = this.Font;
            swHolder.Height = swHolder.L_PreferredHeight;
            swHolder.SubWin = aTileWin;
            AddSubWinHld(swHolder);
        }

        /** Add a SubWinHld */
        internal void AddSubWinHld(CXSubWinHolder aSubWHld)
        {
            if (aSubWHld.WinTilePnl != null)
            {
                // remove from old panel
                aSubWHld.WinTilePnl.RemoveSubWinHld(aSubWHld);
            }

            // set the position of the newly created SubWin relative to others
            int yPos = SWHLD_SPACING + Controls.Count * (aSubWHld.Height + SWHLD_SPACING);
            aSubWHld.Location = new Point(SWHLD_SPACING, yPos);
            aSubWHld.Width = Width - 2*SWHLD_SPACING;
            if (VScroll)
            {
                aSubWHld.Width -= SystemInformation.VerticalScrollBarWidth;
            }
            Controls.Add(aSubWHld);
            // Set after Controls.Add so that a later move or drop can find and leave this panel.
            aSubWHld.WinTilePnl = this;
            // If a horizontal scrollbar shows after the add, every child is reset to the panel
            // width minus the margins and the vertical scrollbar width.
            if (HScroll)
            {
                foreach (Control aCtl in Controls)
                {
                    aCtl.Width = Width - 2 * SWHLD_SPACING - SystemInformation.VerticalScrollBarWidth;
                }
            }
        }

        /** Insert a SubWinHld in front of a given other SubWinHld */
        internal void InsertSubWinHld(CXSubWinHolder aSubWHldForInsert, CXSubWinHolder aSubWHldPosition)
        {
            // get the index of position SubWinHld
            int index = Controls.IndexOf(aSubWHldPosition);
            // Returns silently when the position holder is not in this panel.
            if (index < 0) return;

            // A holder coming from elsewhere is appended first. A holder already in this panel is
            // only reordered.
            if (aSubWHldForInsert.WinTilePnl != this)
            {
                // add swholder to panel, but then change order
                AddSubWinHld(aSubWHldForInsert);
            }
            // Moving to the position's index pushes that holder and the ones after it down one
            // place. For example, [A,B,C] with X inserted before B becomes [A,X,B,C], and the loop
            // re-stacks them using each child's own height.
            Controls.SetChildIndex(aSubWHldForInsert, index);
            // set new Location
            int yPos = SWHLD_SPACING;
            foreach (Control aCtl in Controls)
            {
                aCtl.Location = new Point(SWHLD_SPACING, yPos);
                yPos += aCtl.Height + SWHLD_SPACING;
            }
        }

        /** Remove SubWinHld */
        internal void RemoveSubWinHld(CXSubWinHolder aSubWHld)
        {
            // Records whether a vertical scrollbar showed before the removal. If it has since
            // disappeared, the children are widened back to the full width.
            bool isVScroll = VScroll;
            CXWAUtil.WARemoveCtl(this, aSubWHld);
            aSubWHld.WinTilePnl = null;
            int yPos = SWHLD_SPACING;
            foreach (Control aCtl in Controls)
            {
                aCtl.Location = new Point(SWHLD_SPACING, yPos);
                yPos += aCtl.Height + SWHLD_SPACING;
            }
            if (isVScroll && !VScroll)
            {
                foreach (Control aCtl in Controls)
                {
                    aCtl.Width = Width - 2 * SWHLD_SPACING;
                }
            }
        }

        protected override void OnDragEnter(DragEventArgs dea)
        {
            base.OnDragEnter(dea);
            // GetData yields null when the drag carries no holder, so Effect is left unchanged.
            CXSubWinHolder swHolder = (CXSubWinHolder)dea.Data.GetData(typeof(CXSubWinHolder));
            if (swHolder != null)
            {
                // swHolder was dropped on tile panel!
                dea.Effect = DragDropEffects.Move;
            }
        }

        protected override void OnDragDrop(DragEventArgs dea)
        {
            base.OnDragDrop(dea);
            CXSubWinHolder swHolder = (CXSubWinHolder)dea.Data.GetData(typeof(CXSubWinHolder));
            if (swHolder != null)
            {
                // A holder dropped on its own panel is removed and re-added, which moves it to the
                // bottom.
                AddSubWinHld(swHolder);
                swHolder.Select();
            }
        }
    }
}
