/*
 * Hosts a group of tile windows as pages of one tabbed panel inside a bordered frame, and keeps a
 * command group, a minimum size and a highlight border in step with those pages. The constructor
 * builds the command group first, because L_Init hands it to the new tabbed panel, and only then
 * registers the control with the tile manager. Page events from the panel do the bookkeeping: they
 * insert, move, check and remove each window's command, recompute the minimum size, ask the
 * manager before a page closes and tell it afterwards. Logical visibility is kept apart from the
 * control's own Visible and is pushed to the manager and to every hosted window.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;
using System.ComponentModel;

using Valrozo.CYREZA.Ctls.Panel;
using Valrozo.CYREZA.Ctls.TabC;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Theme;

namespace Valrozo.CYREZA.Ctls.TWin
{
	public class CXMultiTileWin : CXBordered, ICXMinSize
	{
		private IContainer components = null;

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

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container ();
		}

		/// <summary>
		/// Needs m_viewCommands already assigned, since the tabbed panel is built with it. If the
		/// panel's tab control is not a CXTileWinTabControl, m_tileWinTabControl stays null and
		/// every maximize, tile and minimize method later does nothing.
		/// </summary>
		private void L_Init(Ctls.TabC.TabControlType aTabCtlType)
		{
			base.Visible = true;
			l_Visible = true;
			minWidth = 0;
			minHeight = 0;
			
			// Set before AdjustCtls and GetBaseMinHeight run, since the base minimum height adds
			// this width twice.
			L_BorderWidth = 1;
			
			m_autoHide = true;

			m_tbpWins = new Ctls.TabC.CXTabbedPanel(aTabCtlType, m_viewCommands);
			m_tileWinTabControl = m_tbpWins.TabCtl as CXTileWinTabControl;
			if (m_tileWinTabControl != null)
				m_tileWinTabControl.MultiTileWin = this;

			m_tbpWins.Location = L_ClientRectangle.Location;
			m_tbpWins.AutoHideTabControl = false;

			m_tbpWins.SelectedPageChangedEvent += new Ctls.TabC.SelectedPageChangedEventHandler(OnPageChanged_tbpWins);
			m_tbpWins.PageIndexChangedEvent += new Ctls.TabC.PageIndexChangedEventHandler(OnPageIndexChanged_tbpWins);
			m_tbpWins.PageAddedEvent += new Ctls.TabC.PageAddedEventHandler(OnPageAdded_tbpWins);
			m_tbpWins.PageBeforeRemoveEvent += new Ctls.TabC.PageBeforeRemoveEventHandler(OnPageBeforeRemove_tbpWins);
			m_tbpWins.PageRemovedEvent += new Ctls.TabC.PageRemovedEventHandler(OnPageRemoved_tbpWins);
			m_tbpWins.TabbedPanelClickEvent += new Ctls.TabC.TabbedPanelClickEventHandler(OnTabbedPanelClick_tbpWins);

			// Fits the panel to the client area before it is added, so it never shows at a default
			// size.
			AdjustCtls();

			this.Controls.Add(m_tbpWins);

			// The first minimum width is the tab control's own minimum with no border added. Page
			// changes later switch to GetBaseMinWidth, which does add the border.
			MinWidth = m_tbpWins.TabCtl.MinWidth;
			MinHeight = GetBaseMinHeight();
			// Starts unhighlighted, which also sets the inactive theme border colour.
			SetHighLighted(false);

			// The theme is shared, so a colour change re-evaluates the border colour of every
			// instance.
			CXUITheme.SInst.ColorsChangedEvent += new EventHandler (OnColorsChanged_Theme);
		}

		// ICXMinSize
		private CXMinSizeChangedEventHandler m_minSizeChanged;
		/// <summary>
		/// The accessors are synchronized on the instance. The event is raised through
		/// OnMinSizeChangedEvent only when MinWidth or MinHeight actually changes.
		/// </summary>
		public event Ctls.Panel.CXMinSizeChangedEventHandler MinSizeChangedEvent
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add 
			{ 
				m_minSizeChanged 
					+= value; 
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove 
			{ 
				m_minSizeChanged 
					-= value; 
			}
		}

		// ICXVisible
		private CXVisibleChangedEventHandler m_visibleChanged;
		/// <summary>
		/// Raised from the Visible setter before the manager and the hosted windows are told of the
		/// change.
		/// </summary>
		public event Ctls.Panel.CXVisibleChangedEventHandler L_VisibleChangedEvent
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add 
			{ 
				m_visibleChanged 
					+= value; 
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove 
			{ 
				m_visibleChanged 
					-= value; 
			}
		}
		private CXCurrTWinChangedEventHandler m_currTWinChanged;
		/// <summary>
		/// Raised after every current-page change, once the minimum size and the checked command
		/// have been updated.
		/// </summary>
		public event CXCurrTWinChangedEventHandler CurrTWinChangedEvent
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add 
			{ 
				m_currTWinChanged 
					+= value; 
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove 
			{ 
				m_currTWinChanged 
					-= value; 
			}
		}
		
		/// <summary>
		/// Receives split-window registration, maximize and restore requests, visibility changes,
		/// and the before-close and after-close questions for pages.
		/// </summary>
		private CXWinTileManager m_winTMan = null;
		/// <summary>
		/// Logical visibility. Visible compares against this field rather than base.Visible,
		/// because base.Visible also reads false while a parent is hidden.
		/// </summary>
		private bool l_Visible;
		private int minWidth;
		private int minHeight;
		private bool m_autoHide;

		private CXTabbedPanel m_tbpWins = null;
		private CXTileWinTabControl m_tileWinTabControl = null;
		
		private CXCommandGroup m_viewCommands;

		public CXMultiTileWin (string aName, CXWinTileManager aWtm, TabControlType aTabCtlType)
		{
			InitializeComponent();

			this.Name = aName;

			m_viewCommands = new CXCommandGroup(aName, false, true);
			m_viewCommands.MenuCheckMarginChangeable = true;
			m_winTMan = aWtm;
			L_Init(aTabCtlType);
			// Registration happens after L_Init, so the manager gets a fully built control with
			// its panel in place.
			aWtm.addSplitWin(this);

			m_tbpWins.TabPageDragController = aWtm;
		}

		public Color TabBackColor
		{ 
			get { return m_tbpWins.BackColor; }
			set { m_tbpWins.BackColor = value; }
		}

		public TabAlign TabAlignment
		{ 
			get { return m_tbpWins.TabAlignment; }
			set { m_tbpWins.TabAlignment = value; }
		}

		public bool AutoHideTabControl
		{ 
			get { return m_tbpWins.AutoHideTabControl; }
			set { m_tbpWins.AutoHideTabControl = value; }
		}

		public bool MarkCurrentTab
		{ 
			get { return m_tbpWins.MarkCurrentTab; }
			set { m_tbpWins.MarkCurrentTab = value; }
		}

		/// <summary>
		/// The getter guards against a null panel. The setter calls SetHighLighted only on a real
		/// change, which also updates the border colour.
		/// </summary>
		public bool HighLighted
		{ 
			get 
			{
				if (m_tbpWins != null) {
					return m_tbpWins.HighLighted; 
				}
				else return false;
			}
			set
			{ 
				if (!(m_tbpWins.HighLighted == value))
					SetHighLighted(value); 
			}
		}
		
		public ContextMenuStrip TabContextMenu
		{
			get 
			{ 
				return m_tbpWins.TabContextMenu;
			}
			set
			{
				m_tbpWins.TabContextMenu = value;
			}
		}

		public bool AutoHide
		{ 
			get { return m_autoHide; }
			set 
			{
				m_autoHide = value;
			}
		}
		
		public int TWinCount
		{ 
			get { return m_tbpWins.Pages.Count; }
		}

		public CXCommandGroup ViewCommands
		{
			get { return m_viewCommands; }
		}
		
		/// <summary>
		/// Only switches the tab control between its full and tiled look. The parameterless
		/// SetMaximized asks the manager to do the actual maximizing.
		/// </summary>
		public void SetMaximized (bool aMaxState)
		{
			if (m_tileWinTabControl != null) {
				if (aMaxState)
					m_tileWinTabControl.SetAsFullWin();
				else
					m_tileWinTabControl.SetAsTileWin();
			}
		}
			
		internal ICXTabStyleController TabStyleController
		{
			get { return m_tbpWins.TabStyleController; }
		}

		internal void setFocused()
		{
			if (CurrentTileWin != null)
				CurrentTileWin.setInnerFocus();
			if (!this.ContainsFocus)
				Select();
		}

		/// <summary>
		/// Linear search by reference. The hosted window is taken as the first control of the
		/// matching page.
		/// </summary>
		internal ICXTileWin getTileWin(CXTabPage aTabPage)
		{
			ICXTileWin res;
			foreach (CXTabPage tabPage in m_tbpWins.Pages)
				if (tabPage == aTabPage) {
					res = tabPage.Controls[0] as ICXTileWin;
					return res;
				}
			return null;
		}

		/// <summary>
		/// Compares each page's first control with the window by reference. It returns null when
		/// this control does not host the window.
		/// </summary>
		internal CXTabPage getTabPage(ICXTileWin tWin)
		{
			foreach (CXTabPage tabPage in m_tbpWins.Pages)
				if (tabPage.Controls[0] == tWin)
					return tabPage;
			return null;
		}

		internal bool containsTabbedPanel(CXTabbedPanel aTabbedPanel)
		{
			return aTabbedPanel != null && m_tbpWins == aTabbedPanel;
		}

		internal void moveTileWinTo(ICXTileWin aTWin, int anIndex)
		{
			CXTabPage tabPage = getTabPage(aTWin);
			if (tabPage != null) {
				m_tbpWins.movePageTo(tabPage, anIndex);
			}
		}

		/// <summary>
		/// Skipped when already maximized, so repeated requests do not reach the manager again.
		/// </summary>
		internal void SetMaximized()
		{
			if (m_tileWinTabControl != null && !m_tileWinTabControl.IsMaximized) {
				m_winTMan.maximizeSplitWin(this);
			}
		}
		
		internal void SetTiled()
		{
			if (m_tileWinTabControl != null) {
				m_winTMan.restoreLastSplitWins();
			}
		}

		/// <summary>
		/// While maximized, minimizing restores the other split windows instead of this one.
		/// Otherwise the control just hides itself, which runs the full Visible notification path.
		/// </summary>
		internal void SetMinimized()
		{
			if (m_tileWinTabControl != null) {
				if (m_tileWinTabControl.IsMaximized)
					m_winTMan.restoreLastSplitWinsExcept(this);
				else
					Visible = false;
			}
		}

		/// <summary>
		/// Appends the window after the last page.
		/// </summary>
		internal void addTileWin (ICXTileWin aTWin)
		{
			addTileWin(m_tbpWins.Pages.Count, aTWin);
		}

		/// <summary>
		/// Inserting the page raises PageAddedEvent, which puts the window's command at the same
		/// index in the command group. The text and image subscriptions keep the tab in step with
		/// the window afterwards.
		/// </summary>
		internal void addTileWin (int anIndex, ICXTileWin aTWin)
		{
			CXTabPage tabPage = new CXTabPage(aTWin.Text);
			tabPage.Name = aTWin.Name;
			tabPage.TabImageName = aTWin.ImageName;
			tabPage.ToolTipText = aTWin.ShortDesc;
			((Control)aTWin).Dock = DockStyle.Fill;
			tabPage.Controls.Add(((Control)aTWin));
			m_tbpWins.Pages.Insert(anIndex, tabPage);

			aTWin.TextChanged += new EventHandler(OnTextChanged_twin);
			aTWin.ImageNameChangedEvent += new EventHandler(OnImageNameChanged_twin);
		}

		/// <summary>
		/// Handlers are detached first. Pages.Remove raises PageBeforeRemoveEvent, where the
		/// manager may refuse, and the page is disposed only when removal really happened. The
		/// current window's command check is then synced with its visibility.
		/// </summary>
		internal void removeTileWin(ICXTileWin aTWin)
		{
			aTWin.ImageNameChangedEvent -= new EventHandler(OnImageNameChanged_twin);
			aTWin.TextChanged -= new EventHandler(OnTextChanged_twin);

			CXTabPage tabPage = getTabPage(aTWin);
			if (tabPage != null){
				if (m_tbpWins.Pages.Remove(tabPage)) {
					tabPage.L_Dispose();
				}
			}

			if (CurrentTileWin != null) {
				CurrentTileWin.WinTileCommand.Checked = CurrentTileWin.Visible;
			}
		}

		/// <summary>
		/// GetAllTileWins returns a separate list, so removing pages while looping over it is
		/// sound. Removals the manager refuses leave those windows in place.
		/// </summary>
		internal void RemoveAllTileWinsExceptCurr(ICXTileWin anAddExceptTWin)
		{
			List<ICXTileWin> alWinToRemove = GetAllTileWins();
			foreach(ICXTileWin tWin in alWinToRemove) {
				if (tWin != CurrentTileWin && tWin != anAddExceptTWin) {
					removeTileWin(tWin);
				}
			}
			alWinToRemove.Clear();
		}

		/// <summary>
		/// Pages with no controls, or whose first control is not an ICXTileWin, are skipped.
		/// </summary>
		public List<ICXTileWin> GetAllTileWins()
		{
			List<ICXTileWin> winList = new List<ICXTileWin>(m_tbpWins.Pages.Count);
			for (int i=0; i<m_tbpWins.Pages.Count; i++){
				if (m_tbpWins.Pages[i].Controls.Count > 0) {
					ICXTileWin twin = m_tbpWins.Pages[i].Controls[0] as ICXTileWin;
					if (twin != null)
						winList.Add(twin);
				}
			}
			return winList;
		}

		/// <summary>
		/// Uses a direct cast, so the current page's first control must be an ICXTileWin.
		/// </summary>
		public ICXTileWin CurrentTileWin
		{
			get {
				if (m_tbpWins == null || m_tbpWins.CurrentPage == null)
					return null;
				else
					return (ICXTileWin)m_tbpWins.CurrentPage.Controls[0];
			}
		}
		
		/// <summary>
		/// On a real change the order is: update the field, set base.Visible, raise
		/// L_VisibleChangedEvent, then run SetVisible for the manager, the commands and the hosted
		/// windows.
		/// </summary>
		public bool Visible
		{
			get { return base.Visible; }
			set
			{
				if (!(l_Visible == value)) {
					l_Visible = value;
					base.Visible = value;
					OnL_VisibleChangedEvent(new EventArgs());
					SetVisible(value);
				}
			}
		}
		
		public bool L_Visible
		{
			get { return l_Visible; }
		}

		/// <summary>
		/// Listeners are notified only when the value really changes, so setting the same value
		/// twice raises one event.
		/// </summary>
		public int MinWidth
		{
			get { return minWidth; }
			set {
				if (!(minWidth == value)) {
					minWidth = value;
					OnMinSizeChangedEvent(new EventArgs());
				}
			}
		}

		public int MinHeight
		{
			get { return minHeight; }
			set {
				if (!(minHeight == value)) {
					minHeight = value;
					OnMinSizeChangedEvent(new EventArgs());
				}
			}
		}

		/// <summary>
		/// Showing re-checks the current window's command. Hiding unchecks all commands and drops
		/// the highlight. Every hosted window is then told about the change.
		/// </summary>
		private void SetVisible (bool aB)
		{
			if (m_winTMan != null)
				m_winTMan.spltWin_VisibilityChanged(this);
			
			if (l_Visible) {
				if (CurrentTileWin != null)
					m_viewCommands.check(CurrentTileWin.WinTileCommand);
			}
			else {
				this.ViewCommands.uncheckAll();
				this.HighLighted = false;
			}
			
			foreach (ICXTileWin tWin in this.GetAllTileWins())
				tWin.mtwVisibleChanged(this);
		}
		
		private void SetHighLighted(bool aHighLightState)
		{
			m_tbpWins.HighLighted = aHighLightState;
			SetActiveStateColors();
		}
		private void SetActiveStateColors()
		{
			if (m_tbpWins.HighLighted) {
				L_BorderColor = CXUITheme.Colors.TileWinBorderActive.Value;
			}
			else {
				L_BorderColor = CXUITheme.Colors.TileWinBorderInactive.Value;
			}
		}

		#region Helpers & Overrides
		private void AdjustCtls()
		{
			m_tbpWins.Bounds = L_ClientRectangle;
		}

		/// <summary>
		/// Example: a tab control 24 pixels high with a border width of 1 gives 24 + 2 = 26.
		/// </summary>
		private int GetBaseMinHeight()
		{
			return m_tbpWins.TabCtl.Height + L_BorderWidth * 2;
		}
		
		private int GetBaseMinWidth()
		{
			return m_tbpWins.TabCtl.MinWidth + L_BorderWidth * 2;
		}
		
		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter(e);
			HighLighted = true;
		}
		
		protected override void OnLeave(EventArgs e)
		{
			base.OnLeave(e);
			HighLighted = false;
		}
		
		/// <summary>
		/// BeginInvoke needs a window handle, which reading Handle creates. Posting AdjustCtls runs
		/// it after the current resize handling has finished. Nothing happens while the top-level
		/// form is minimized.
		/// </summary>
		protected override void OnResize(EventArgs ea)
		{
			base.OnResize(ea);
			
			System.Windows.Forms.Form frm = TopLevelControl as System.Windows.Forms.Form;
			if (frm != null && frm.WindowState != FormWindowState.Minimized) {
				// The following is needed at least when re-maximizing a windows
				// form from the taskbar
				IntPtr handle = this.Handle;    // Forces handle creation
				BeginInvoke (new MethodInvoker(AdjustCtls));
			}
		}

		/// <summary>
		/// A font change can change the tab control's height, so the base minimum height is
		/// recomputed and the panel refitted.
		/// </summary>
		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			MinHeight = GetBaseMinHeight();
			AdjustCtls();
		}

		/// <summary>
		/// The command group shows this control's text as its own.
		/// </summary>
		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			m_viewCommands.Text = Text;
		}
		#endregion

		#region TabbedPanel Event Handling
		/// <summary>
		/// The minimum size is the base plus the current window's minimum. Example: base height 26
		/// plus a window MinHeight of 100 gives 126. The current page must host an ICXTileWin,
		/// since twin is used without a null check.
		/// </summary>
		private void OnPageChanged_tbpWins (object sender, EventArgs e)
		{
			if (m_tbpWins.CurrentPage != null) {
				ICXTileWin twin = m_tbpWins.CurrentPage.Controls[0] as ICXTileWin;
				MinHeight = GetBaseMinHeight() + twin.MinHeight;
				MinWidth = GetBaseMinWidth() + twin.MinWidth;
				m_viewCommands.check(twin.WinTileCommand);
			}
			else {
				MinHeight = GetBaseMinHeight();
				MinWidth = GetBaseMinWidth();
				m_viewCommands.uncheckAll();
			}
			OnCurrTWinChangedEvent(new EventArgs());
		}
		
		/// <summary>
		/// Mirrors a tab move in the command group, so command order follows tab order.
		/// </summary>
		private void OnPageIndexChanged_tbpWins (
			object sender, 
			CXPageIndexChangedEventArgs e
			)
		{
			ICXTileWin twin = e.TabPage.Controls[0] as ICXTileWin;
			if (twin != null)
				m_viewCommands.moveElement(
					twin.WinTileCommand,
					e.NewIndex
					);
		}

		/// <summary>
		/// CurrIndex places the command at the same position as the new tab.
		/// </summary>
		private void OnPageAdded_tbpWins (object sender, CXPageCollChangedEventArgs e)
		{
			ICXTileWin twin = e.TabPage.Controls[0] as ICXTileWin;
			if (twin != null)
				m_viewCommands.insert(e.TabPage.CurrIndex, 
				                      twin.WinTileCommand);
		}

		/// <summary>
		/// The manager can veto closing by setting CanRemove. Without a manager or a tile window
		/// the default is kept.
		/// </summary>
		private void OnPageBeforeRemove_tbpWins(object sender, CXPageBeforeRemoveEventArgs e)
		{
			ICXTileWin twin = e.TabPage.Controls[0] as ICXTileWin;
			if (twin != null && m_winTMan != null)
				e.CanRemove = m_winTMan.tileWinPageBeforeClose(twin);
		}

		/// <summary>
		/// Removes the window's command, hides the container once its last page is gone, then tells
		/// the manager the page is closed.
		/// </summary>
		private void OnPageRemoved_tbpWins (object sender, CXPageCollChangedEventArgs e)
		{
			ICXTileWin twin = e.TabPage.Controls[0] as ICXTileWin;
			if (twin != null) {
				m_viewCommands.remove(twin.WinTileCommand);
				if (m_tbpWins.Pages.Count == 0)
					Visible = false;

				if (m_winTMan != null)
					m_winTMan.tileWinPageClosed(twin);
			}
		}

		private void OnTabbedPanelClick_tbpWins(object sender, EventArgs e)
		{
			// Help is set only when a current tile window exists.
			if (CurrentTileWin != null)
				CXWinApplication.CurrentApplication.HelpManager.setTypeHelp(CurrentTileWin.GetType());
		}
		#endregion

		#region TileWin-Change Event Handling
		/// <summary>
		/// Tab text and tooltip both follow the window's text and short description.
		/// </summary>
		private void OnTextChanged_twin(object sender, EventArgs e)
		{
			ICXTileWin twin = sender as ICXTileWin;
			if (twin != null) {
				CXTabPage tabPage = getTabPage(twin);
				if (tabPage != null) {
					tabPage.Text = twin.Text;
					tabPage.ToolTipText = twin.ShortDesc;
				}
			}
		}

		private void OnImageNameChanged_twin(object sender, EventArgs e)
		{
			ICXTileWin twin = sender as ICXTileWin;
			if (twin != null) {
				CXTabPage tabPage = getTabPage(twin);
				if (tabPage != null) {
					// Unlike addTileWin, which copies ImageName as it is, changes are resolved to
					// a full external image path through the project handler.
					tabPage.TabImageName = Main.ProjHandler.Inst.GetFullExternalImagePathString(twin.ImageName, true);
				}
			}
		}
		#endregion

		#region Theme Event Handling
		private void OnColorsChanged_Theme(object sender, EventArgs e)
		{
			SetActiveStateColors();
		}
		#endregion

		#region Events
		#region ICXMinSize Events
		private void OnMinSizeChangedEvent(EventArgs e)
		{
			if (m_minSizeChanged != null)
				m_minSizeChanged (this, e);
		}
		#endregion
		#region ICXVisible Events
		private void OnL_VisibleChangedEvent(EventArgs e)
		{
			if (m_visibleChanged != null)
				m_visibleChanged (this, e);
		}
		#endregion
		#region CurrTWinChangedEvent Events
		private void OnCurrTWinChangedEvent(EventArgs e)
		{
			if (m_currTWinChanged != null)
				m_currTWinChanged (this, e);
		}
		#endregion
		#endregion
	}
}
