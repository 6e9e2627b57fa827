/*
 * Shows the tab labels of a CXTabbedPanel in one strip, with a right-docked toolbar panel holding
 * a ToolStrip control box beside them. A tab style controller, supplied by subclasses through
 * GetNewTabStyleCtl, provides the gaps, margins and start position, and paints both panels. Page
 * visibility changes feed m_visibleTabs through SetTabLabelVisibility, which runs AdjustHeights.
 * AdjustHeights sizes the strip, lays out the panel and then calls AdjustTabLabels, which gives
 * each label a width and a left position. Mouse drags start a drag-and-drop of the page
 * collection, and drops accept pages only from this control or from panels sharing the same
 * ICXPageDragController; arrow keys and Alt mnemonics switch pages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Security.Permissions;
using System.Text;
using System.Windows.Forms;
using Valrozo.CYREZA.Ctls.Panel;
using Valrozo.CYREZA.Ctls.TWin;
using Valrozo.CYREZA.Theme;

namespace Valrozo.CYREZA.Ctls.TabC
{
    /// <summary>
    /// Zusammenfassung für CXGenTabControl.
    /// </summary>
    public class CXGenTabControl : Control
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private Container components = null;
        /// <summary>
        /// The panel whose Pages, TabAlignment and AutoHideTabControl settings drive every layout
        /// decision here.
        /// </summary>
        private CXTabbedPanel               m_tabPnl;
        /// <summary>
        /// Labels of the pages that are currently shown, in the order they became visible; width
        /// distribution and height use only these, while AlignTabLabels walks the page order
        /// instead.
        /// </summary>
        private List<CXTabLabel>            m_visibleTabs;
        private int                         m_tabLabelStartPos = 0;
        /// <summary>
        /// Sum of the visible labels' preferred widths plus the gaps between them, cached by
        /// CalcPreferredTotalTabLabelWidth and compared against the panel width when fitting.
        /// </summary>
        private int                         m_preferredTotalLabelWidth;
        private CXBordered                  m_pnlTabLabels;
        private CXBordered                  m_pnlToolBar;
        private System.Windows.Forms.ToolStrip                 m_tsMain;
        private ICXTabStyleController       m_tabStyleController;
        private ToolTip                     m_lblToolTips;
        private Boolean                     m_pageDraggingAllowed = true;
        private Boolean                     m_markCurrentTab = false;
        private Boolean                     m_highLighted = false;
        private Boolean                     m_isInHover = false;
        /// <summary>
        /// Starts far outside any real screen point, so a left-button move seen before any recorded
        /// press already exceeds the 5-pixel drag threshold.
        /// </summary>
        private Point                       m_oldMousePos = new Point(-9999, -9999);
        /// <summary>
        /// Shared mediator for moving pages between tab controls; drops from another control are
        /// accepted only when both hold the same instance.
        /// </summary>
        private ICXPageDragController       m_tpDragController;

        /// <summary>
        /// Code constructor
        /// </summary>
        /// <param name="aTabPnl"></param>
        public CXGenTabControl(CXTabbedPanel aTabPnl)
            : base()
        {
            // L_Init needs m_tabPnl for event wiring, so it is assigned before L_Init runs.
            InitializeComponent();
            m_tabPnl = aTabPnl;
            // Double buffering, user paint and painting all in WM_PAINT let the style controller
            // draw without flicker; OnPaintBackground is emptied to match.
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            L_Init();
        }

        #region Dispose
        /// <summary>
        /// Value last assigned to Visible.
        /// </summary>
        private Boolean l_Visible;

        /// <summary>
        /// Unhooks from the theme singleton, whose event delegate would otherwise keep this control
        /// reachable and keep calling SetCtlColors on it after disposal.
        /// </summary>
        protected override void Dispose( Boolean disposing )
        {
            if( disposing )
            {
                CXUITheme.SInst.ColorsChangedEvent -= new EventHandler(OnColorsChanged_Theme);
                if( components != null )
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        #endregion

        #region generated Code 

        private void InitializeComponent()
        {
            components = new Container();
        }
        #endregion

        #region Ctl init

        private void L_Init()
        {
            // Created first because CyrezaTabLabelStartPosition and every gap or margin lookup
            // later in this method read it.
            m_tabStyleController = GetNewTabStyleCtl();
            m_tsMain = new System.Windows.Forms.ToolStrip();
            m_pnlTabLabels = new CXBordered();
            m_pnlTabLabels.L_BorderWidth = 0;
            m_pnlToolBar = new CXBordered();
            m_pnlToolBar.L_BorderWidth = 0;

            SuspendLayout();

            // m_tsMain
            //
            m_tsMain.Dock = DockStyle.None;
            m_tsMain.GripStyle = ToolStripGripStyle.Hidden;
            // Hook for subclasses to set a ToolStrip renderer before the strip is sized and shown.
            InitTSMainRenderer();
            m_tsMain.Padding = new Padding(3, 0, 0, 0);
            m_tsMain.Top = 0;
            // The toolbar panel follows the ToolStrip's width, and label heights are recomputed
            // whenever the control box grows or shrinks.
            m_tsMain.SizeChanged += new EventHandler(OnSizeChanged_tsMain);
            m_tsMain.MouseEnter += new EventHandler(OnMouseEnter_tsMain);
            m_tsMain.MouseLeave += new EventHandler(OnMouseLeave_tsMain);

            // m_pnlTabLabels
            //
            m_pnlTabLabels.Margin = new Padding(0);
            m_pnlTabLabels.Padding = new Padding(0);
            // Fills the space left of the right-docked toolbar, so its width is the room available
            // for labels.
            m_pnlTabLabels.Dock = DockStyle.Fill;
            m_pnlTabLabels.AllowDrop = true;
            m_pnlTabLabels.Paint += new PaintEventHandler(OnPaint_pnlTabLabels);
            m_pnlTabLabels.SizeChanged += new EventHandler(OnSizeChanged_pnlTabLabels);
            m_pnlTabLabels.DragEnter += new DragEventHandler(OnDragEnter_pnlTabLabels);
            m_pnlTabLabels.DragDrop += new DragEventHandler(OnDragDrop_pnlTabLabels);
            m_pnlTabLabels.MouseDown += new MouseEventHandler(OnMouseDown_pnlTabLabels);
            m_pnlTabLabels.MouseMove += new MouseEventHandler(OnMouseMove_pnlTabLabels);

            // m_pnlToolBar
            //
            m_pnlToolBar.Margin = new Padding(0);
            m_pnlToolBar.Padding = new Padding(0);
            m_pnlToolBar.Dock = DockStyle.Right;
            // Hidden here; subclasses that fill the control box are expected to show it.
            m_pnlToolBar.Visible = false;
            m_pnlToolBar.Paint += new PaintEventHandler(OnPaint_pnlToolbar);

            m_pnlToolBar.Controls.Add(m_tsMain);

            SetCtlColors();


            // Ctl
            //
            this.Margin = new Padding(0);
            Padding = new Padding(0);

            // Labels start at the style controller's offset; AlignTabLabels begins its running
            // left position here.
            m_tabLabelStartPos = CyrezaTabLabelStartPosition;
            m_preferredTotalLabelWidth = 0;

            Controls.AddRange(new Control[] { m_pnlTabLabels, m_pnlToolBar });
            m_lblToolTips = new ToolTip(components);

            // Created after the child controls are wired, which is why the size-changed handlers
            // test m_visibleTabs for null before using it.
            m_visibleTabs = new List<CXTabLabel>(10);

            ResumeLayout();

            //Event-Callbacks
            m_tabPnl.SelectedPageChangedEvent += new SelectedPageChangedEventHandler(m_tabPnl_SelectedPageChangedEvent);
            // The controller signals before and after it rebuilds control box images so subclasses
            // can release old images and then resync the ToolStrip.
            m_tabStyleController.ControlBoxImageInitStart += new EventHandler(OnControlBoxImageInitStart_tabStyleController);
            m_tabStyleController.ControlBoxImageInitEnd += new EventHandler(OnControlBoxImageInitEnd_tabStyleController);
            CXUITheme.SInst.ColorsChangedEvent += new EventHandler(OnColorsChanged_Theme);
        }

        #endregion

        #region MouseEvents

        /// <summary>
        /// Starts a move drag of the whole page collection once the left button has moved more than
        /// 5 pixels from the recorded press point; OnDragEnter_pnlTabLabels decides which targets
        /// accept it.
        /// </summary>
        private void OnMouseMove_pnlTabLabels(object sender, MouseEventArgs mea)
        {
            if (mea.Button == MouseButtons.Left && PageDraggingAllowed)
            {
                // Converted to screen coordinates so it is comparable with the point stored in
                // OnMouseDown_pnlTabLabels.
                Point pt = PointToScreen(new Point(mea.X, mea.Y));
                if (Math.Abs(pt.X - m_oldMousePos.X) > 5 || Math.Abs(pt.Y - m_oldMousePos.Y) > 5 && TabbedPanel.CurrentPage != null)
                {
                    DoDragDrop(TabbedPanel.Pages, DragDropEffects.Move);
                }
            }
        }

        private void OnMouseDown_pnlTabLabels(object sender, MouseEventArgs mea)
        {
            if (mea.Button == MouseButtons.Left)
                m_oldMousePos = PointToScreen(new Point(mea.X, mea.Y));
            // Clicking a label moves focus to this control or, when it is not selectable, into the
            // current page.
            L_Focus();
        }

        #endregion

        #region Protected virtual interface

        /// <summary>
        /// Does nothing by default. If you use a special renderer for your ControlBox items, 
        /// you can set it by overwriting this method.
        /// </summary>
        protected virtual void InitTSMainRenderer()
        {
        }

        /// <summary>
        /// Applied at startup and again on every theme colour change; the label panel, toolbar
        /// panel and ToolStrip share one colour.
        /// </summary>
        private void SetCtlColors()
        {
            BackColor = CXUITheme.Colors.ControlMinWin;
            m_pnlTabLabels.BackColor = CXUITheme.Colors.ControlLittleWin;
            m_pnlToolBar.BackColor = m_pnlTabLabels.BackColor;
            m_tsMain.BackColor = m_pnlTabLabels.BackColor;
        }

        /// <summary>
        /// If a Tabstyle allows other tab positions and aligns than TabAlignment.Top and TabAlign.Left, this have to be overwritten.
        /// </summary>
        internal virtual int CyrezaTabLabelStartPosition
        {
            get
            {
                return m_tabStyleController.StnTabLabelStartPosition;
            }
        }

        /// <summary>
        /// returns whether it is possible to close the tabs via a X at the tab label.
        /// By default, closing via the tab label is not allowed.
        /// </summary>
        internal virtual Boolean TabLabelClosingAllowed
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Called when the panel's selected page changes; the base just repaints via
        /// SetCurrentLabelVisible.
        /// </summary>
        internal virtual void SelectCurrentLabel()
        {
            SetCurrentLabelVisible();
        }

        internal virtual void SetCurrentLabelVisible()
        {
            Refresh();
        }

        /// <summary>
        /// Returns null here; subclasses supply the controller that L_Init stores and uses for all
        /// metrics and painting.
        /// </summary>
        protected virtual ICXTabStyleController GetNewTabStyleCtl()
        {
            return null;
        }

        /// <summary>
        /// Tooltips are cleared first because FitLabelsToAvailableWidth and AlignTabLabels rebuild
        /// them, and AddTextToToolTip appends to any text already set.
        /// </summary>
        protected virtual void AdjustTabLabels()
        {
            if (m_visibleTabs.Count > 0)
            {
                m_lblToolTips.RemoveAll();

                FitLabelsToAvailableWidth();
                AlignTabLabels();
            }
        }

        protected virtual void SyncOnHighlightChanged()
        {
        }

        protected virtual void ReleaseControlBoxImages()
        {
        }

        protected virtual void SyncToolStripImages()
        {
        }

        internal virtual void SyncTabControlBox()
        {
        }

        /// <summary>
        /// With Alt held, the first page whose Text holds a mnemonic for the pressed character
        /// becomes current and focus follows; anything else is left unhandled.
        /// </summary>
        [UIPermissionAttribute(SecurityAction.LinkDemand, Window = UIPermissionWindow.AllWindows)]
        protected override Boolean ProcessMnemonic(Char charCode)
        {
            if ((ModifierKeys & Keys.Alt) == Keys.Alt)
            {
                foreach (CXTabPage tp in m_tabPnl.Pages)
                {
                    if (IsMnemonic(charCode, tp.Text))
                    {
                        m_tabPnl.CurrentPage = tp;
                        L_Focus();
                        return true;
                    }
                }
            }
            return false;
        }

        #endregion

        #region L_Internal properties

        /// <summary>
        /// Needed for AutoHide TabControl because TabControl.Visible will be overwritten by CXPage.Visible
        /// </summary>
        public Boolean Visible
        {
            // Hides Control.Visible so every assignment is also recorded in l_Visible.
            get
            {
                return base.Visible;
            }
            set
            {
                l_Visible = value;
                base.Visible = value;
            }
        }

        /// <summary>
        /// The last value assigned through Visible; unlike Control.Visible, it stays true while a
        /// parent is hidden.
        /// </summary>
        public Boolean L_Visible
        {
            get
            {
                return l_Visible;
            }
        }

        public CXTabbedPanel TabbedPanel
        {
            get { return m_tabPnl; }
        }

        /// <summary>
        /// Toolbar width plus the label start offset, the narrowest width at which the control box
        /// and the start of the label strip fit.
        /// </summary>
        public Int32 MinWidth
        {
            get { return m_pnlToolBar.Width + m_tabStyleController.StnTabLabelStartPosition; }
        }

        internal CXBordered ToolbarPanel
        {
            get { return m_pnlToolBar; }
        }

        internal CXBordered TabLabelPanel
        {
            get { return m_pnlTabLabels; }
        }

        internal ICXTabStyleController TabStyleController
        {
            get { return m_tabStyleController; }
        }

        /// <summary>
        /// TileWin tab style controllers use the TileWin theme style; any other controller, null
        /// included, gets the standard style.
        /// </summary>
        internal CXTabControlStyle TabControlStyle
        {
            get
            {
                CXTabControlStyle style = null;

                if (TabStyleController is CXTileWinTabStyleController)
                {
                    style = CXUITheme.StyledElements.TWinTabControlStyle;
                }
                else
                {
                    style = CXUITheme.StyledElements.StnTabControlStyle;
                }
                return style;
            }
        }

        internal Boolean MarkCurrentTab
        {
            get
            {
                return m_markCurrentTab;
            }
            // Repaints only on an actual change, so repeated assignments cost nothing.
            set
            {
                if (m_markCurrentTab != value)
                {
                    m_markCurrentTab = value;
                    Refresh();
                }
            }
        }

        internal Boolean HighLighted
        {
            get
            {
                return m_highLighted;
            }
            // Repaints and then calls SyncOnHighlightChanged, letting subclasses update extra
            // visuals after the new state is stored.
            set
            {
                if (m_highLighted != value)
                {
                    m_highLighted = value;
                    Refresh();
                    SyncOnHighlightChanged();
                }
            }
        }

        #endregion

        #region Protected properties

        protected System.Windows.Forms.ToolStrip TabControlBox
        {
            get { return m_tsMain; }
        }

        /// <summary>
        /// Subclasses may shift where AlignTabLabels places the first label.
        /// </summary>
        protected int TabLabelStartPosition
        {
            get { return m_tabLabelStartPos; }
            set { m_tabLabelStartPos = value; }
        }

        protected int PreferredTotalLabelWidth
        {
            get { return m_preferredTotalLabelWidth; }
        }

        protected ToolTip LabelToolTips
        {
            get { return m_lblToolTips; }
        }

        /// <summary>
        /// True while the mouse is over the ToolStrip; set by its enter and leave handlers before
        /// SyncToolStripImages runs.
        /// </summary>
        protected Boolean ControlBoxInHover
        {
            get { return m_isInHover; }
        }

        #endregion

        #region Friend Internal properties

        internal TabAlign TabAlignment
        {
            get
            {
                return m_tabPnl.TabAlignment;
            }
            // The assigned value is not stored; alignment is read from the panel, and the setter
            // only invalidates this control and its children.
            set
            {
                this.Invalidate(true);
            }
        }

        internal List<CXTabLabel> VisibleTabs
        {
            get { return m_visibleTabs; }
        }

        internal Boolean PageDraggingAllowed
        {
            get { return m_pageDraggingAllowed; }
            set { m_pageDraggingAllowed = value; }
        }

        internal ICXPageDragController TabPageDragController
        {
            get { return m_tpDragController; }
            set { m_tpDragController = value; }
        }

        internal ContextMenuStrip TabContextMenu
        {
            get { return ContextMenuStrip; }
            set { ContextMenuStrip = value; }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Places the label on the cross axis for the panel's alignment, parents it to the label
        /// panel, and lets SetTabLabelVisibility add it to m_visibleTabs if its page is visible.
        /// </summary>
        internal virtual void AddTabLabel(CXTabPage tp)
        {
            switch (m_tabPnl.TabAlignment)
            {
                // Top tabs are pushed down by the controller margin so they sit against the page
                // area; Bottom tabs start at 0. Left and Right do the same horizontally.
                case TabAlign.Top:
                    tp.TabLabel.Top = TabStyleController.TabLabelToTabCtlMargin;
                    break;
                case TabAlign.Bottom:
                    tp.TabLabel.Top = 0;
                    break;
                case TabAlign.Left:
                    tp.TabLabel.Left = TabStyleController.TabLabelToTabCtlMargin;
                    break;
                case TabAlign.Right:
                    tp.TabLabel.Left = 0;
                    break;
            }
            tp.TabLabel.TabControl = this;
            m_pnlTabLabels.Controls.Add(tp.TabLabel);
            // Entering the page repaints so its label shows as current.
            tp.Enter += new EventHandler(OnEnter_tabPage);
            SetTabLabelVisibility(tp.TabLabel);
        }

        /// <summary>
        /// Reverses AddTabLabel; because TabControl is cleared first, SetTabLabelVisibility removes
        /// the label from m_visibleTabs and relayouts.
        /// </summary>
        internal virtual void RemoveTabLabel(CXTabPage tp)
        {
            m_pnlTabLabels.Controls.Remove(tp.TabLabel);
            // Unsubscribing with a new delegate works because delegates compare equal by target
            // and method.
            tp.Enter -= new EventHandler(OnEnter_tabPage);
            tp.TabLabel.TabControl = null;
            SetTabLabelVisibility(tp.TabLabel);
        }

        /// <summary>
        /// Recomputes the preferred size of every label in the panel, hidden ones included, then
        /// relayouts using the new sizes.
        /// </summary>
        internal void RecalcTabsSizes()
        {
            CXTabLabel tl = null;
            foreach (Control c in m_pnlTabLabels.Controls)
            {
                tl = c as CXTabLabel;
                if (tl != null)
                    tl.CalcPrefSize();
            }
            AdjustHeights();
        }

        internal void RefreshTabDistribution()
        {
            AdjustTabLabels();
            SetCurrentLabelVisible();
        }

        /// <summary>
        /// This method is called by various CXTabPage and TabControl events which change the tab visibility such as creation or removal of tabs, selecting a new tab,...
        /// Affects the data structures pagecollection, visible tabs and label controls.
        /// </summary>
        internal void SetTabLabelVisibility(CXTabLabel aTl)
        {
            // A label counts as visible only while it belongs to this control and its page is
            // visible; IndexOf prevents duplicates.
            if (aTl.TabControl == this && aTl.TabPage.Visible)
            {
                if (m_visibleTabs.IndexOf(aTl) < 0)
                    m_visibleTabs.Add(aTl);
            }
            else
            {
                m_visibleTabs.Remove(aTl);
            }

            // With auto-hide on, the strip shows only when more than one tab is visible; for
            // example, one remaining tab hides it, and two show it.
            Visible = !m_tabPnl.AutoHideTabControl || m_visibleTabs.Count > 1;

            // Keyboard selection is offered only with several tabs; L_Focus uses CanSelect to send
            // focus into the page otherwise.
            SetStyle(ControlStyles.Selectable, (m_visibleTabs.Count > 1));

            AdjustHeights();
        }

        /// <summary>
        /// Does nothing if focus is already inside; otherwise focuses this control or, when it
        /// cannot be selected, passes focus into the current page.
        /// </summary>
        internal void L_Focus()
        {
            if (!ContainsFocus)
            {
                if (CanSelect)
                {
                    Focus();
                }
                else
                {
                    if (!TabbedPanel.ContainsFocus)
                    {
                        if (TabbedPanel.CurrentPage != null)
                        {
                            if (TabbedPanel.CurrentPage.Controls.Count > 0)
                            {
                                // A TileWin as the page's first child gets inner focus; if the
                                // panel still lacks focus afterwards, the page itself is focused.
                                ICXTileWin tw = TabbedPanel.CurrentPage.Controls[0] as ICXTileWin;
                                if (tw != null)
                                    tw.setInnerFocus();
                            }
                            if (!TabbedPanel.ContainsFocus)
                                TabbedPanel.CurrentPage.Focus();
                        }
                    }
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Lays out labels left to right in page order, skipping hidden pages; for example, with a
        /// start of 4, gap 2 and widths 30 and 70, they land at 4 and 36.
        /// </summary>
        protected void AlignTabLabels()
        {
            int tabLabelLeftPos = m_tabLabelStartPos;
            int gap = TabStyleController.TabLabelGap;

            foreach (CXTabPage tp in m_tabPnl.Pages)
            {
                if (tp.Visible)
                {
                    tp.TabLabel.Left = tabLabelLeftPos;
                    tabLabelLeftPos += tp.TabLabel.Width;
                    tabLabelLeftPos += gap;

                    // Added after FitLabelsToAvailableWidth has run, so this text is put in front
                    // of any truncated-label text already set.
                    if (tp.ToolTipText != null)
                        AddTextToToolTip(tp.TabLabel, tp.ToolTipText);
                }
            }

            Refresh();
        }

        /// <summary>
        /// sets all TabLabels to their required widths. It is assumed that there is enough width
        /// </summary>
        protected void SetLabelsToRequiredWidth()    //total label width has been checked already
        {
            foreach (CXTabLabel tl in m_visibleTabs)
                tl.Width = tl.L_PreferredSize.Width;
        }

        /// <summary>
        /// Runs on dock changes and resets only the cross-axis offset of every label: the margin
        /// for Top or Left, and 0 for Bottom or Right.
        /// </summary>
        private void AdjustCtlsAlign()
        {
            int p = 0;
            Control c;

            if (m_tabPnl.TabAlignment == TabAlign.Top || m_tabPnl.TabAlignment == TabAlign.Bottom)
            {
                if (m_tabPnl.TabAlignment == TabAlign.Top)
                {
                    p = TabStyleController.TabLabelToTabCtlMargin;
                }
                else
                {
                    p = 0;
                }

                foreach (Object o in m_pnlTabLabels.Controls)
                {
                    c = (Control)o;
                    if (c is CXTabLabel)
                        c.Top = p;
                }
            }
            else
            {
                if (m_tabPnl.TabAlignment == TabAlign.Left)
                {
                    p = TabStyleController.TabLabelToTabCtlMargin;
                }
                else
                {
                    p = 0;
                }
                foreach (Object o in m_pnlTabLabels.Controls)
                {
                    c = (Control)o;
                    if (c is CXTabLabel)
                        c.Left = p;
                }
            }
        }

        /// <summary>
        /// Central relayout. It refreshes the preferred total width, sets the strip height, places
        /// the control box, sizes the labels, lets the panel rearrange, and then distributes label
        /// widths.
        /// </summary>
        private void AdjustHeights()
        {
            CalcPreferredTotalTabLabelWidth();

            SuspendLayout();

            int maxHeight = 0;

            // The control box contributes its height only when the ToolStrip is wider than 5
            // pixels.
            if (m_tsMain.Width > 5)
                maxHeight = GetPreferredControlBoxHeight();

            foreach (CXTabLabel tp in m_visibleTabs)
                maxHeight = Math.Max(maxHeight, tp.L_PreferredSize.Height + TabStyleController.TabLabelToTabCtlMargin);

            Height = maxHeight;
            AdjustControlBox();

            maxHeight -= TabStyleController.TabLabelToTabCtlMargin;
            SetTabLabelHeight(maxHeight);

            ResumeLayout();

            // The panel lays out its controls against the new strip height before label widths are
            // fitted.
            m_tabPnl.AdjustCtls();

            AdjustTabLabels();
        }

        protected virtual int GetPreferredControlBoxHeight()
        {
            return m_tsMain.Height;
        }

        protected virtual void AdjustControlBox()
        {
            // Bottom-aligns the ToolStrip one pixel above the control's lower edge; for example,
            // Height 25 and a ToolStrip of 22 give a Top of 2.
            m_tsMain.Top = this.Height - m_tsMain.Height - 1;
        }

        protected virtual void SetTabLabelHeight(int aHeight)
        {
            foreach (CXTabLabel tl in m_visibleTabs)
                tl.Height = aHeight;
        }

        /// <summary>
        /// For example, widths of 50, 60 and 70 with a gap of 2 give 180 plus three gaps, minus the
        /// trailing one, which is 184; with no tabs the result is 0.
        /// </summary>
        private void CalcPreferredTotalTabLabelWidth()
        {
            int preferredWidth = 0;
            foreach (CXTabLabel tl in m_visibleTabs)
            {
                preferredWidth += tl.L_PreferredSize.Width;
                preferredWidth += m_tabStyleController.TabLabelGap;
            }

            if (m_visibleTabs.Count > 0)
                preferredWidth -= TabStyleController.TabLabelGap;

            m_preferredTotalLabelWidth = preferredWidth;
        }

        /// <summary>
        /// This method distributes the available width to all tab labels
        /// </summary>
        private void FitLabelsToAvailableWidth()
        {
            // The start offset is counted on both sides, so the labels need their widths plus a
            // margin left and right.
            int totalPrefLabelWidth = m_preferredTotalLabelWidth + m_tabStyleController.StnTabLabelStartPosition * 2;

            if (totalPrefLabelWidth <= m_pnlTabLabels.Width)
            {
                // Simple case: Everything fits well.
                //
                SetLabelsToRequiredWidth();
            }
            else
            {
                int totalGapWidth = 0;

                if (m_visibleTabs.Count > 0)
                    totalGapWidth = TabStyleController.TabLabelGap * (m_visibleTabs.Count - 1);

                int availableWidth = m_pnlTabLabels.Width - totalGapWidth - 2 * CyrezaTabLabelStartPosition;

                // Base share per label. Labels preferring less than this release the difference,
                // and labels preferring more compete for the released space.
                int equaledTabWidth = (int)Math.Floor((double)(availableWidth / m_visibleTabs.Count));    // minimum Width
                int totalEffectiveMargin = 0;
                int effMarginDivider = 0;

                CXTabLabel tl;
                foreach (CXTabLabel iTl in m_visibleTabs)
                {
                    tl = iTl;
                    if (tl.L_PreferredSize.Width <= equaledTabWidth)
                        totalEffectiveMargin += equaledTabWidth - tl.L_PreferredSize.Width;
                    else
                        effMarginDivider++;
                }

                // No label is narrower than its share, so all get exactly the share and a tooltip
                // showing their full text.
                if (totalEffectiveMargin == 0)  // every tab's width is equal or greater division result
                {
                    foreach (CXTabLabel iTl in m_visibleTabs)
                    {
                        tl = iTl;
                        tl.Width = equaledTabWidth;
                        AddTextToToolTip(tl, tl.Text);
                    }
                }
                else
                {
                    // Adds the remainder of the integer division so no pixels are lost.
                    totalEffectiveMargin += availableWidth - equaledTabWidth * m_visibleTabs.Count;  // minimum Width might be too large

                    // Sorted by preferred width ascending, so labels that need little extra are
                    // settled first and their unused slack raises the allowance for wider ones.
                    ArrayList tls = GetVisibleLabelsSorted();
                    
                    // effMarginDivider can't be 0 here because the labels don't fit into the available width
                    int EqualWidthToCheck = totalEffectiveMargin / effMarginDivider;

                    // Worked example: panel 200, start 4, gap 2, preferences 30, 70 and 100.
                    // Available space is 188, the share is 62 and the slack is 32+2=34 over 2 wide
                    // labels, giving 17 each. The 70 label fits 62+17, so it keeps 70 and returns
                    // 26 for the last label, which gets 62+26=88 and a tooltip. The total is 188.
                    foreach (Object o in tls)
                    {
                        tl = (CXTabLabel)o;

                        if (tl.L_PreferredSize.Width <= equaledTabWidth)    // preferred width is less than equal-width division: use preferred width
                        {
                            tl.Width = tl.L_PreferredSize.Width;
                        }
                        else
                        {
                            if (tl.L_PreferredSize.Width <= equaledTabWidth + EqualWidthToCheck)    // preferred width is less than equaled width + margin width: use preferred width
                            {
                                tl.Width = tl.L_PreferredSize.Width;
                                totalEffectiveMargin -= tl.Width - equaledTabWidth;
                                effMarginDivider--;

                                if (effMarginDivider == 0)
                                    EqualWidthToCheck = totalEffectiveMargin;
                                else
                                    EqualWidthToCheck = totalEffectiveMargin / effMarginDivider;
                            }
                            else    // use equal width as much as possible
                            {
                                tl.Width = equaledTabWidth + EqualWidthToCheck;
                                AddTextToToolTip(tl, tl.Text);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Puts the new text in front of any existing tooltip, separated by a newline, so several
        /// sources can share one label's tooltip within a layout pass.
        /// </summary>
        private void AddTextToToolTip(CXTabLabel aTabLabel, String aText)
        {
            String text = PrepareToolTipText(aText);

            String toolTip = m_lblToolTips.GetToolTip(aTabLabel);
            if (toolTip == null || toolTip.Length == 0)
            {
                m_lblToolTips.SetToolTip(aTabLabel, text);
            }
            else
            {
                StringBuilder b = new StringBuilder();
                b.Append(text);
                b.Append('\n');
                b.Append(toolTip);

                m_lblToolTips.SetToolTip(aTabLabel, b.ToString());
            }
        }

        /// <summary>
        /// Subclasses can reshape text before it enters a tooltip.
        /// </summary>
        protected virtual String PrepareToolTipText(String aText)
        {
            return aText;
        }

        /// <summary>
        /// Orders labels by preferred width for the fitting pass.
        /// </summary>
        private class PrefWidthComparer : System.Collections.IComparer
        {
            public int Compare(object a, object b)
            {
                return ((CXTabLabel)a).L_PreferredSize.Width.CompareTo(((CXTabLabel)b).L_PreferredSize.Width);
            }
        }

        private ArrayList GetVisibleLabelsSorted()
        {
            ArrayList sortedVisTabList = new ArrayList(m_visibleTabs.Count);
            foreach (Control c in m_visibleTabs)
                sortedVisTabList.Add(c);

            sortedVisTabList.Sort(new PrefWidthComparer());

            return sortedVisTabList;
        }

        #endregion

        #region Ctl methods

        /// <summary>
        /// Left empty so no separate erase happens; the panels and the style controller paint the
        /// visible area.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {

        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            // Label sizes depend on the font, so heights and widths are recomputed.
            AdjustHeights();
        }

        protected override void OnDockChanged(EventArgs e)
        {
            base.OnDockChanged(e);
            AdjustCtlsAlign();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Takes focus before any further click handling.
            Select(); // geht immer zuerst (lt. PSDK)
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            m_tabPnl.fireTabbedPanelClick();
        }

        protected override void OnGotFocus(EventArgs e)
        {
            // Children are invalidated too, so labels can redraw their focus look.
            Invalidate(true);
            base.OnGotFocus(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            Invalidate(true);
            base.OnLostFocus(e);
        }

        /// <summary>
        /// Unmodified arrow keys are claimed as input so they reach OnKeyDown instead of moving
        /// focus to another control; all other keys defer to the base.
        /// </summary>
        protected override Boolean IsInputKey(Keys keyData)
        {
            Boolean inputKey = false;
            Boolean KeyIsModified = false;

            if ((keyData & Keys.Shift) == Keys.Shift)
                KeyIsModified = true;
            else if ((keyData & Keys.Control) == Keys.Control)
                KeyIsModified = true;
            else if ((keyData & Keys.Alt) == Keys.Alt)
                KeyIsModified = true;

            switch (keyData)
            {
                case Keys.Left:
                case Keys.Up:
                case Keys.Right:
                case Keys.Down:
                    if (!KeyIsModified)
                        inputKey = true;
                    break;
                default:
                    inputKey = base.IsInputKey(keyData);
                    break;
            }

            return inputKey;
        }

        /// <summary>
        /// Unmodified Left and Right switch to the previous or next page; all four arrows are
        /// marked handled even when modified, while KeyCode ignores the modifiers.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            Boolean KeyIsModified = false;

            if ((e.KeyData & Keys.Shift) == Keys.Shift)
                KeyIsModified = true;
            else if ((e.KeyData & Keys.Control) == Keys.Control)
                KeyIsModified = true;
            else if ((e.KeyData & Keys.Alt) == Keys.Alt)
                KeyIsModified = true;

            switch (e.KeyCode)
            {
                case Keys.Left:
                    if (!KeyIsModified)
                        m_tabPnl.Pages.setPreviousPageAsCurrent();
                    e.Handled = true;
                    break;
                case Keys.Right:
                    if (!KeyIsModified)
                        m_tabPnl.Pages.setNextPageAsCurrent();
                    e.Handled = true;
                    break;
                case Keys.Up:
                    e.Handled = true;
                    break;
                case Keys.Down:
                    e.Handled = true;
                    break;
            }
            base.OnKeyDown(e);
        }

        protected virtual void OnColorsChanged_Theme(Object sender, EventArgs e)
        {
            SetCtlColors();
        }

        private void OnPaint_pnlTabLabels(object sender, PaintEventArgs pea)
        {
            if (m_tabStyleController != null)
                m_tabStyleController.PaintTabLabelPnl(pea, this);
        }

        private void OnPaint_pnlToolbar(object sender, PaintEventArgs pea)
        {
            if (m_tabStyleController != null)
                m_tabStyleController.PaintToolbarPnl(pea, this);
        }

        /// <summary>
        /// Keeps the toolbar panel as wide as the ToolStrip; the null check covers size changes
        /// raised during L_Init before m_visibleTabs exists.
        /// </summary>
        private void OnSizeChanged_tsMain(object sender, EventArgs e)
        {
            m_pnlToolBar.Width = m_tsMain.Width;

            if (m_visibleTabs != null)
                AdjustHeights();
        }

        private void OnMouseEnter_tsMain(object sender, EventArgs e)
        {
            m_isInHover = true;
            // Subclasses can swap control box images for the hover state.
            SyncToolStripImages();
        }

        private void OnMouseLeave_tsMain(object sender, EventArgs e)
        {
            m_isInHover = false;
            SyncToolStripImages();
        }

        /// <summary>
        /// A resize changes the available width, so widths are redistributed; during L_Init the
        /// list may still be null.
        /// </summary>
        private void OnSizeChanged_pnlTabLabels(object sender, EventArgs e)
        {
            if (m_visibleTabs != null)
                AdjustTabLabels();
        }

        private void OnEnter_tabPage(object sender, EventArgs e)
        {
            SetCurrentLabelVisible();
        }

        /// <summary>
        /// Accepts a single page from this control or from one sharing the drag controller. It
        /// accepts a page collection only from another panel with the same controller, and refuses
        /// everything else.
        /// </summary>
        private void OnDragEnter_pnlTabLabels(Object sender, DragEventArgs dea)
        {
            CXTabPage tp = (CXTabPage)dea.Data.GetData(typeof(CXTabPage));
            if (tp != null)
            {
                if (tp.TabLabel.TabControl == this)
                    dea.Effect = DragDropEffects.Move;
                else
                {
                    if (TabPageDragController != null && TabPageDragController == tp.TabLabel.TabControl.TabPageDragController)
                        dea.Effect = DragDropEffects.Move;
                    else
                        dea.Effect = DragDropEffects.None;
                }
            }
            else
            {
                CXTabPageColl col = (CXTabPageColl)dea.Data.GetData(typeof(CXTabPageColl));
                if (col != null && col != m_tabPnl.Pages && TabPageDragController != null &&
                    TabPageDragController == col.TabbedPanel.TabPageDragController)
                {
                    dea.Effect = DragDropEffects.Move;
                }
                else
                {
                    dea.Effect = DragDropEffects.None;
                }
            }
        }

        private void OnDragDrop_pnlTabLabels(Object sender, DragEventArgs dea)
        {
            CXTabPage tp = (CXTabPage)(dea.Data.GetData(typeof(CXTabPage)));
            if (tp != null)
            {
                if (tp.TabLabel.TabControl == this)
                {
                    // Dropping a page on its own strip moves it to the last position.
                    m_tabPnl.Pages.movePageTo(tp, m_tabPnl.Pages.Count - 1);
                }
                else
                {
                    if (TabPageDragController != null && TabPageDragController == tp.TabLabel.TabControl.TabPageDragController)
                    {
                        // Pages from another control are appended through the shared controller.
                        TabPageDragController.movePageTo(tp, m_tabPnl, m_tabPnl.Pages.Count);
                    }
                }
            }
            else
            {
                CXTabPageColl col = (CXTabPageColl)dea.Data.GetData(typeof(CXTabPageColl));
                if (col != null && col != m_tabPnl.Pages && TabPageDragController != null &&
                    TabPageDragController == col.TabbedPanel.TabPageDragController)
                {
                    // Iterates a snapshot so the loop does not run over the collection that the
                    // moves may change.
                    ArrayList pageSecurityCopy = new ArrayList(col);
                    foreach (CXTabPage p in pageSecurityCopy)
                        TabPageDragController.movePageTo(p, m_tabPnl, m_tabPnl.Pages.Count);
                }
            }
        }

        private void m_tabPnl_SelectedPageChangedEvent(object sender, EventArgs e)
        {
            SelectCurrentLabel();
        }

        private void OnControlBoxImageInitStart_tabStyleController(object sender, EventArgs e)
        {
            // Called before the controller rebuilds control box images, so old ones can be
            // released.
            ReleaseControlBoxImages();
        }

        private void OnControlBoxImageInitEnd_tabStyleController(object sender, EventArgs e)
        {
            SyncToolStripImages();
        }

        #endregion
    }
}
