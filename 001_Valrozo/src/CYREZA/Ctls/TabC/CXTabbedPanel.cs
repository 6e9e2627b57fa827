using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Theme;


namespace Valrozo.CYREZA.Ctls.TabC
{
	/// <summary>
	/// A panel with tab-pages inside - only one visible at once.
	/// </summary>
	public class CXTabbedPanel : ContainerControl
	{
		#region Public event:SelectedPageChangedEvent ...
		/// <summary>
		/// 'SelectedPageChanged' event.
		/// </summary>
		public event SelectedPageChangedEventHandler SelectedPageChangedEvent
		{
			// The first subscriber creates the delegate and later ones are combined. Removing a
			// handler when there are none is ignored.
			add
			{
				if (_SelectedPageChanged == null)
					_SelectedPageChanged = new SelectedPageChangedEventHandler(value);
				else
					_SelectedPageChanged += value;
			}
			remove
			{
				if (_SelectedPageChanged != null)
					_SelectedPageChanged -= value;
			}
		}
		#endregion


		#region Public event:PageIndexChangedEvent ...
		/// <summary>
		/// 'PageChanged' event.
		/// </summary>
		public event PageIndexChangedEventHandler PageIndexChangedEvent
		{
			add
			{
				if (_PageIndexChanged == null)
					_PageIndexChanged = new PageIndexChangedEventHandler(value);
				else
					_PageIndexChanged += value;
			}
			remove
			{
				if (_PageIndexChanged != null)
					_PageIndexChanged -= value;
			}
		}
		#endregion


		#region Public event:PageBeforeRemoveEvent ...
		/// <summary>
		/// 'PageBeforeRemove' event.
		/// </summary>
		public event PageBeforeRemoveEventHandler PageBeforeRemoveEvent
		{
			add
			{
				if (_PageBeforeRemove == null)
					_PageBeforeRemove = new PageBeforeRemoveEventHandler(value);
				else
					_PageBeforeRemove += value;
			}
			remove
			{
				if (_PageBeforeRemove != null)
					_PageBeforeRemove -= value;
			}
		}
		#endregion


		#region Public event:PageRemovedEvent ...
		/// <summary>
		/// 'PageRemoved' event.
		/// </summary>
		public event PageRemovedEventHandler PageRemovedEvent
		{
			add
			{
				if (_PageRemoved == null)
					_PageRemoved = new PageRemovedEventHandler(value);
				else
					_PageRemoved += value;
			}
			remove
			{
				if (_PageRemoved != null)
					_PageRemoved -= value;
			}
		}
		#endregion


		#region Public event:PageAddedEvent ...
		/// <summary>
		/// 'PageAdded' event.
		/// </summary>
		public event PageAddedEventHandler PageAddedEvent
		{
			add
			{
				if (_PageAdded == null)
					_PageAdded = new PageAddedEventHandler(value);
				else
					_PageAdded += value;
			}
			remove
			{
				if (_PageAdded != null)
					_PageAdded -= value;
			}
		}
		#endregion


		#region Public event:TabbedPanelClickEvent ...
		/// <summary>
		/// 'TabbedPanelClick' event.
		/// </summary>
		public event TabbedPanelClickEventHandler TabbedPanelClickEvent
		{
			add
			{
				if (_TabbedPanelClick == null)
					_TabbedPanelClick = new TabbedPanelClickEventHandler(value);
				else
					_TabbedPanelClick += value;
			}
			remove
			{
				if (_TabbedPanelClick != null)
					_TabbedPanelClick -= value;
			}
		}
		#endregion


		#region Protected event:SelectedPageChanged ...
		/// <summary>
		/// Storage behind the custom event accessors; a null value means no subscribers.
		/// </summary>
		private SelectedPageChangedEventHandler _SelectedPageChanged;
		#endregion


		#region Protected event:PageIndexChanged ...
		private PageIndexChangedEventHandler _PageIndexChanged;
		#endregion


		#region Protected event:PageBeforeRemove ...
		private PageBeforeRemoveEventHandler _PageBeforeRemove;
		#endregion


		#region Protected event:PageRemoved ...
		private PageRemovedEventHandler _PageRemoved;
		#endregion


		#region Protected event:PageAdded ...
		private PageAddedEventHandler _PageAdded;
		#endregion


		#region Protected event:TabbedPanelClick ...
		private TabbedPanelClickEventHandler _TabbedPanelClick;
		#endregion


		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;


		#region protected variables
		private CXTabPageColl m_tabPages;	// pages
		private CXGenTabControl m_tabCtl;	// tab ctl; can be std tab buttons or file-type tabs

		// configuration settings
		private TabAlign m_tabAlign;
		private bool m_autoHideTabCtl;
		private int m_borderWidth;

		// current page
		private int m_currPageIndex;
		#endregion



		#region constructors
		public CXTabbedPanel( TabControlType aTabCtlType, CXCommandGroup aPageSelectGrp ) : base()
		{
			// Required designer support.
			InitializeComponent();

			L_Init(aTabCtlType, aPageSelectGrp);
		}
		#endregion


		#region L_Dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				CXUITheme.SInst.ColorsChangedEvent -= new EventHandler(OnColorStyleChanged_Theme);
				CXUITheme.SInst.TabCtlSizeRelChangedEvent -= new EventHandler(OnTabCtlSizeRelChanged_Theme);
				CXUITheme.SInst.TabCtlControlBoxChangedEvent -= new EventHandler(OnTabCtlControlBoxChanged_Theme);
				CXUITheme.SInst.IconStyleChangedEvent -= new EventHandler(OnIconStyleChanged_sysDes);

				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion


		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion


		#region L_Init
		/// <summary>
		/// Must be called by all constructors.
		/// </summary>
		private void L_Init( TabControlType aTabCtlType, CXCommandGroup aPageSelectGrp )
		{
			// pages
			m_tabPages = new CXTabPageColl(this);

			// tab ctl
			switch( aTabCtlType )
			{
				case TabControlType.Standard:
					// The tab control type is fixed at construction; the code below expects
					// m_tabCtl to have been set by one of these cases.
					m_tabCtl = new CXStnTabControl( this, aPageSelectGrp );
					break;

				case TabControlType.TileWin:
					m_tabCtl = new Valrozo.CYREZA.Ctls.TWin.CXTileWinTabControl( this );
					break;
			}


			// configuration settings
			m_tabAlign = TabAlign.Top;
			m_autoHideTabCtl = true;
			m_borderWidth = 0;


			// tabctl setup
			m_tabCtl.Visible = false; // will sync with count of tabbuttons
			// current page
			m_currPageIndex = -1;


			// ctl params
			this.Margin = new Padding(0);
			this.Padding = new Padding(0);

			// Docking is set before the tab control is added, so it takes its edge on the first
			// layout.
			AttachTabCtl();


			this.Controls.Add( m_tabCtl );


			// Watch changes in UI theme
			CXUITheme.SInst.ColorsChangedEvent += new EventHandler(OnColorStyleChanged_Theme);
			// The panel subscribes to the shared theme instance, so theme changes reach every
			// panel built this way.
			CXUITheme.SInst.TabCtlSizeRelChangedEvent += new EventHandler(OnTabCtlSizeRelChanged_Theme);
			CXUITheme.SInst.TabCtlControlBoxChangedEvent += new EventHandler(OnTabCtlControlBoxChanged_Theme);

			// Watch changes in icon style
			CXUITheme.SInst.IconStyleChangedEvent += new EventHandler(OnIconStyleChanged_sysDes);
		}
		#endregion


		#region BorderWidth
		/// <summary>
		/// Gets or sets the width (in pixels) of the border around the display area of the page control.
		/// </summary>
		public int L_BorderWidth
		{
			get
			{
				return m_borderWidth;
			}
			set
			{
				if ( value != m_borderWidth )
				{
					m_borderWidth = value;
					AdjustCtls();
				}
			}
		}
		#endregion


		#region TabStyleController
		internal ICXTabStyleController TabStyleController
		{
			get
			{
				return m_tabCtl.TabStyleController;
			}
		}
		#endregion


		#region TabControlStyle
		internal CXTabControlStyle TabControlStyle
		{
			get
			{
				return m_tabCtl.TabControlStyle;
			}
		}
		#endregion


		#region configuration properties
		/// <summary>
		/// Get or set tab alignment
		/// </summary>
		public TabAlign TabAlignment
		{
			set
			{
				m_tabAlign = value;

				AttachTabCtl();

				m_tabCtl.TabAlignment = m_tabAlign;

				AdjustCtls();
			}
			get
			{
				return m_tabAlign;
			}
		}


		/// <summary>
		/// Hide or show the control?
		/// </summary>
		public bool AutoHideTabControl
		{
			set
			{
				m_autoHideTabCtl = value;

				// Tabs are shown when more than one is visible or auto-hide is off. Example: a
				// single tab with auto-hide on keeps the tab control hidden.
				m_tabCtl.Visible = ( m_tabCtl.VisibleTabs.Count > 1 || ! m_autoHideTabCtl );

				AdjustCtls();
			}
			get
			{
				return m_autoHideTabCtl;
			}
		}


		/// <summary>
		/// Enable or disable dragging the tabs?
		/// </summary>
		public bool PageDraggingAllowed
		{
			get
			{
				return m_tabCtl.PageDraggingAllowed;
			}
			set
			{
				m_tabCtl.PageDraggingAllowed = value;
			}
		}


		/// <summary>
		/// Want to paint a background color to the current tab label?
		/// </summary>
		public bool MarkCurrentTab
		{
			get
			{
				return m_tabCtl.MarkCurrentTab;
			}
			set
			{
				m_tabCtl.MarkCurrentTab = value;
			}
		}


		/// <summary>
		/// Want to highlight tab-labels of unselected tabs, if the mouse is over them ?
		/// </summary>
		public bool HighLighted
		{
			get
			{
				return m_tabCtl.HighLighted;
			}
			set
			{
				m_tabCtl.HighLighted = value;
			}
		}


		/// <summary>
		/// Associates a context menu with tab label of the current page.
		/// </summary>
		public ContextMenuStrip TabContextMenu
		{
			get
			{
				return m_tabCtl.TabContextMenu;
			}
			set
			{
				m_tabCtl.TabContextMenu = value;
			}
		}
		#endregion


		#region Pages, Index, Current Page
		/// <summary>
		/// Collection of tab-pages.
		/// </summary>
		public CXTabPageColl Pages
		{
			get
			{
				return m_tabPages;
			}
		}


		/// <summary>
		/// The index of a current tab-page.
		/// </summary>
		public int CurrentPageIndex
		{
			set
			{
				// -1 means no current page. Out-of-range or unchanged values are ignored without
				// raising the event.
				if ( m_currPageIndex != value && value >= -1 && value < m_tabPages.Count ) // index is to be changed and valid
				{
					int oldPageIndex = m_currPageIndex;

					m_currPageIndex = value;

					if ( m_currPageIndex >= 0 )
					{
						// The new page is sized and shown before the old one is hidden, and
						// SelectedPageChanged is raised only after both.
						m_tabPages[m_currPageIndex].Bounds = getPageRect(); // ? size and location
						m_tabPages[m_currPageIndex].L_CoreVisible = true;
					}

					// The old index is range-checked because pages may already have been removed
					// from the collection.
					if ( oldPageIndex >= 0 && oldPageIndex < m_tabPages.Count )
						m_tabPages[oldPageIndex].L_CoreVisible = false;

					fireSelectedPageChanged();					
				}
			}

			get
			{
				return m_currPageIndex;
			}
		}


		/// <summary>
		/// The current tab-page.
		/// </summary>
		public CXTabPage CurrentPage
		{
			set
			{
				if ( value != null )
				{
					int index = m_tabPages.IndexOf(value);
					if ( index >= 0 )
						CurrentPageIndex = index;
				}
			}

			get
			{
				// Null when there is no current page or the collection is empty.
				if ( CurrentPageIndex < 0 || m_tabPages.Count == 0 )
					return null;
				return m_tabPages[CurrentPageIndex];
			}
		}
		#endregion


		#region L_Focus - implementation for CXTabPage.L_Focus()
		/// <summary>
		/// Implements CXTabPage.L_Focus().
		/// </summary>
		public bool L_Focus()
		{
			// Focus is moved to the tab control; the return value tells whether it really got it.
			if ( m_tabCtl.ContainsFocus == false )
				m_tabCtl.Select();

			return m_tabCtl.ContainsFocus;
		}
		#endregion


		#region Page drag util
		/// <summary>
		/// The tab ctl.
		/// </summary>
		internal CXGenTabControl TabCtl
		{
			get
			{
				return m_tabCtl;
			}
		}


		/// <summary>
		/// Controls page dragging within the panel.
		/// </summary>
		internal ICXPageDragController TabPageDragController
		{
			get
			{
				return m_tabCtl.TabPageDragController;
			}
			set
			{
				m_tabCtl.TabPageDragController = value;
			}
		}
		#endregion


		#region fireXXX
		internal void fireTabbedPanelClick()
		{
			OnTabbedPanelClickEvent(new System.EventArgs());
		}


        internal void firePageIndexChanged(CXTabPage aTabPage, int anIndex)
        {
            CXPageIndexChangedEventArgs arg = new CXPageIndexChangedEventArgs(aTabPage, anIndex);
            OnPageIndexChangedEvent(arg);
        }


		internal void fireSelectedPageChanged()
		{
			OnSelectedPageChangedEvent(new System.EventArgs());
		}


		/// <summary>
		/// CanRemove starts true and every handler shares the same args object, so the last
		/// assignment decides whether the page is removed.
		/// </summary>
		internal bool firePageBeforeRemove(CXTabPage aTabPage)
		{
			CXPageBeforeRemoveEventArgs arg = new CXPageBeforeRemoveEventArgs(aTabPage);
			OnPageBeforeRemoveEvent(arg);
			return arg.CanRemove;
		}


		internal void firePageRemoved(CXTabPage aTabPage)
		{
			CXPageCollChangedEventArgs arg = new CXPageCollChangedEventArgs(aTabPage);
			OnPageRemovedEvent(arg);
		}


		internal void FirePageAdded(CXTabPage aTabPage)
		{
			CXPageCollChangedEventArgs arg = new CXPageCollChangedEventArgs(aTabPage);
			OnPageAddedEvent(arg);
		}
		#endregion


		#region add/remove pages
        internal void Insert(CXTabPage tp, int newCurrIndex)
        {
            Controls.Add(tp);
            m_tabCtl.AddTabLabel(tp);

            // The index is set directly first, so when newCurrIndex already equals tp's position,
            // CurrentPage finds no change. Bounds, visibility and SelectedPageChanged are then
            // skipped for this insert.
            m_currPageIndex = newCurrIndex;
            FirePageAdded( tp );
            CurrentPage = tp;
		}


		internal void Remove(CXTabPage tp, int newCurrIndex)
		{
			// The index is updated first: the page list is already shortened, and the focus move
			// below runs Enter handlers that read CurrentPage. It also precedes the label removal,
			// so the tab control redistributes its tabs around the new current page.
			m_currPageIndex = newCurrIndex;
			// Focus moves to the tab control first so it does not vanish with the removed page.
			if ( tp.ContainsFocus )
				L_Focus();
			Controls.Remove(tp);

			m_tabCtl.RemoveTabLabel( tp );
		}
		#endregion


		#region movePageTo
		internal void movePageTo(CXTabPage tp, int anIndex)
		{
			m_tabPages.movePageTo(tp, anIndex);
		}
		#endregion


		#region synchronize pages
		/// <summary>
		/// Used when moving "current page" pointer (m_currPageIndex) while positions in tab-pages are not changing.
		/// </summary>
		internal void synchronizeCurrIndex(int newCurrIndex)
		{
			// Only the pointer and the tab layout change; page visibility and the
			// SelectedPageChanged event are not touched.
			m_currPageIndex = newCurrIndex;
			m_tabCtl.RefreshTabDistribution();
		}
		#endregion


		/// <summary>
		/// Size and location of area where page is to be shown.
		/// </summary>
		internal Rectangle getPageRect()
		{
			// The page area leaves out the tab control and the border. No border is subtracted on
			// the tab side. Example: Top tabs, 400x300, tab height 25, border 2 gives
			// (2,25,396,273).
			if ( m_tabCtl.L_Visible )
			{
				int w = Width;
				if ( TabAlignment == TabAlign.Left || TabAlignment == TabAlign.Right )
					w -= m_tabCtl.Width + m_borderWidth;
				else
					w -= m_borderWidth * 2;

				int h = Height;
				if ( TabAlignment == TabAlign.Top || TabAlignment == TabAlign.Bottom)
					h -= m_tabCtl.Height + m_borderWidth;
				else
					h -= m_borderWidth * 2;


				int y = 0;
				if ( TabAlignment == TabAlign.Top )
					y += m_tabCtl.Height;
				else
					y = m_borderWidth;

				int x = 0;
				if ( TabAlignment == TabAlign.Left )
					x += m_tabCtl.Width ;
				else
					x = m_borderWidth;


				return new Rectangle(x, y, w, h);
			}

			else
				return this.ClientRectangle;
		}


        /// <summary>
		/// Adjusts size and location of all tab-pages.
		/// </summary>
		internal void AdjustCtls()
		{
			// Only the current page is resized; the others get their bounds when they become
			// current.
			if ( CurrentPage != null )
			{
				this.SuspendLayout();
				CurrentPage.Bounds = getPageRect();
				this.ResumeLayout();
				this.Invalidate();
			}
		}


        /// <summary>
		/// Scales and positions the tab ctl.
		/// </summary>
		private void AttachTabCtl()
		{
			if ( TabAlignment == TabAlign.Top )
				m_tabCtl.Dock = System.Windows.Forms.DockStyle.Top;
			else if ( TabAlignment == TabAlign.Bottom )
				m_tabCtl.Dock = System.Windows.Forms.DockStyle.Bottom;
			else if ( TabAlignment == TabAlign.Left )
				m_tabCtl.Dock = System.Windows.Forms.DockStyle.Left;
			else if ( TabAlignment == TabAlign.Right )
				m_tabCtl.Dock = System.Windows.Forms.DockStyle.Right;
		}


		#region OnResize
		protected override void OnResize(EventArgs ea)
		{
			// Resizing is skipped while the parent form is minimized, so pages are not squeezed to
			// its tiny size.
			if ( ParentForm == null ||
				( ParentForm != null && ParentForm.WindowState != FormWindowState.Minimized ) )
			{
				// Reading Handle forces its creation, which BeginInvoke requires. The deferred
				// call lets the docked tab control finish its layout before the page is fitted.
				IntPtr k = this.Handle; // to be sure "BeginInvoke" works :)
				this.BeginInvoke(new MethodInvoker(AdjustCtls));
			}

			base.OnResize(ea);
		}
		#endregion


		#region Theme sign handlers simple - re-draw only
		private void OnColorStyleChanged_Theme(object sender, EventArgs e)
		{
			m_tabCtl.Invalidate(true);
		}
		#endregion


		#region Theme sign handlers hard - tabs are to be re-drawn
		/// <summary>
		/// A tab size change alters the tab control's extent, so the page rectangle is recomputed
		/// too.
		/// </summary>
		private void OnTabCtlSizeRelChanged_Theme(object sender, EventArgs e)
		{
			m_tabCtl.RecalcTabsSizes();
			AdjustCtls();
		}
		#endregion


		#region Sys descr - sign handlers
		private void OnTabCtlControlBoxChanged_Theme(object sender, EventArgs e)
		{
			m_tabCtl.SyncTabControlBox();
		}


		private void OnIconStyleChanged_sysDes(object sender, System.EventArgs e)
		{
			// Repainting is only needed when tab images are shown.
			if ( TabControlStyle.ShowTabImages ) // synch. control box is not necessary here (no layout sensitivity)
			{
				m_tabCtl.Invalidate(true);
			}
		}
		#endregion


		#region fireXXX - events dispatched
		private void OnSelectedPageChangedEvent(EventArgs e)
		{
			if (_SelectedPageChanged != null)
				_SelectedPageChanged(this, e);
		}


		private void OnPageIndexChangedEvent(CXPageIndexChangedEventArgs e)
		{
			if (_PageIndexChanged != null)
				_PageIndexChanged(this, e);
		}


		private void OnPageBeforeRemoveEvent(CXPageBeforeRemoveEventArgs e)
		{
			if (_PageBeforeRemove != null)
				_PageBeforeRemove(this, e);
		}


		private void OnPageRemovedEvent(CXPageCollChangedEventArgs e)
		{
			if (_PageRemoved != null)
				_PageRemoved(this, e);
		}


		private void OnPageAddedEvent(CXPageCollChangedEventArgs e)
		{
			if (_PageAdded != null)
				_PageAdded(this, e);
		}


		private void OnTabbedPanelClickEvent(EventArgs e)
		{
			if (_TabbedPanelClick != null)
				_TabbedPanelClick(this, e);
		}
		#endregion
	}




	#region event declarations and arguments
	/// <summary>
	/// PageIndexChanged event arguments.
	/// </summary>
	public class CXPageIndexChangedEventArgs : EventArgs
    {
        private CXTabPage tabPage;
        private int newIndex;


		public CXPageIndexChangedEventArgs(CXTabPage aTabPage, int aNewIndex)
		{
            tabPage = aTabPage;
            newIndex = aNewIndex;
		}


        /// <summary>
		/// Page this event occured to.
		/// </summary>
		public CXTabPage TabPage
		{
			get
			{
				return tabPage;
			}
		}


        /// <summary>
		/// New index of TabPage.
		/// </summary>
		public int NewIndex
		{
			get
			{
				return newIndex;
			}
		}
	}



	/// <summary>
	/// PageCollChanged event arguments.
	/// </summary>
	public class CXPageCollChangedEventArgs : EventArgs
	{
		private CXTabPage tabPage;


		public CXPageCollChangedEventArgs(CXTabPage aTabPage)
		{
			tabPage = aTabPage;
		}


		/// <summary>
		/// Page this event occured to.
		/// </summary>
		public CXTabPage TabPage
		{
			get
			{
				return tabPage;
			}
		}
	}



	/// <summary>
	/// PageBeforeRemove event arguments.
	/// </summary>
	public class CXPageBeforeRemoveEventArgs : EventArgs
	{
		private CXTabPage tabPage;
		private bool canRemove;


		public CXPageBeforeRemoveEventArgs(CXTabPage aTabPage)
		{
			tabPage = aTabPage;
			canRemove = true;
		}


		/// <summary>
		/// Page this event occured to.
		/// </summary>
		public CXTabPage TabPage
		{
			get
			{
				return tabPage;
			}
		}


		/// <summary>
		/// Can this page be removed?
		/// </summary>
		public bool CanRemove
		{
			get
			{
				return canRemove;
			}
			set
			{
				canRemove = value;
			}
		}
	}
	#endregion
}
