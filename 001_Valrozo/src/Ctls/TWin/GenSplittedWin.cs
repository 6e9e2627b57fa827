/*
 * Hosts two tabbed tile-window panes in a resizable splitter and treats one of them as the active
 * pane. L_Init builds a tile manager, the splitter and both panes. The panes share one tab context
 * menu that holds the Move, Close, CloseAll and Align commands. Enter, visibility and
 * current-tile-window events from either pane run through SetActiveMTW and SetMarkCurrentTab,
 * which keep the active pane, command enablement and tab marking in step. The handlers then call
 * the abstract hooks that derived classes implement. RestoreSplitState stores a pending split
 * position, which the visibility handler applies once both panes are shown, and SaveSplitState
 * writes the alignment and position back.
 */
namespace Valrozo.Ctls.TWin
{
	using System;
	using System.Collections;
	using System.Drawing;
	using System.Windows.Forms;
    using Valrozo.Utils;
    using Valrozo.CYREZA;
    using Valrozo.CYREZA.Theme;
    using Valrozo.CYREZA.Ctls.ToolStrip;
    using Valrozo.CYREZA.Ctls.Panel;
    using Valrozo.CYREZA.Ctls.TabC;
    using Valrozo.CYREZA.Ctls.TWin;
    using Valrozo.CYREZA.Cmd;
    using Valrozo.CYREZA.PropStore;
    using Cmd.SplittedWin;

    /// <summary>
    /// Derived classes supply SynchronizeDependants, AfterMTWEnter and AfterTWinCha, which the pane
    /// event handlers call after the active pane or its current tile window changes.
    /// </summary>
    public abstract class GenSplittedWin : Valrozo.CYREZA.Ctls.TWin.CXGenTileWin, ICXWinTileControl
    {

        private CXSplitted              m_spnlMain = null;
        
		private CXMultiTileWin          m_mtwTopLeft;
        private CXMultiTileWin          m_mtwBottomRight;
        private CXWinTileManager        m_winTMan;
        /// <summary>
        /// Pane that the close, move and status actions apply to; L_Init sets it to the top-left
        /// pane, so it is not null once construction finishes.
        /// </summary>
        private CXMultiTileWin          m_mtwActiveMTW = null;
        /// <summary>
        /// Holds Move, Close and CloseAll; enabled only while the active pane shows a tile window
        /// and the parent group is enabled.
        /// </summary>
        private CXCommandGroup          m_cmdGrpSpltWin;
        private Align                   m_cmdSpltAlign;
        /// <summary>
        /// Split position read by RestoreSplitState and waiting to be applied; it is 0 before any
        /// restore and -1 after it has been applied, and the visibility handler skips both values.
        /// </summary>
        private int                     m_spltPos;
        /// <summary>
        /// Wraps the context menu shared by both panes' tabs; kept as a field so its font can
        /// follow theme font changes.
        /// </summary>
        private CXTSStripItemGroup      m_lCtxMnuStripTabCtl;
        private System.ComponentModel.IContainer components = null;
        
        public GenSplittedWin()
		{
			InitializeComponent();
            L_Init();
		}

        #region Dispose
		
		protected override void Dispose( bool disposing )
			// Clean up any resources being used.
		{
			if( disposing )
			{
                if(components != null)
                {
                    components.Dispose();
                }
            }
			base.Dispose( disposing );
		}

        #endregion Dispose
		
		#region Windows Form Designer generated code

        private void InitializeComponent()
			// Required method for Designer support - do not modify
			// the contents of this method with the code editor.
		{
            this.components = new System.ComponentModel.Container();
        }
						
		#endregion Windows Form Designer generated code
        
        #region Init Methods
		
        private void L_Init()
        {
            // Tile manager for the tile windows of both panes; its view command group stays
            // disabled until mtwVisibleChanged enables it.
            this.m_winTMan = new CXWinTileManager("GenWTM",
                                                  this,
                                                  true);
            this.m_winTMan.CmdViewGroup.ForToolbar = false;
            this.m_winTMan.CmdViewGroup.setEnabled(false);
            this.m_winTMan.CountableTWinCmds = true;

            this.m_spnlMain = new CXSplitted();
            m_spnlMain.Name = "spnlGen";
            m_spnlMain.Dock = DockStyle.Fill;
            m_spnlMain.ToggleSplitAlignmentAllowed = true;
            m_spnlMain.DekorationType = CXSplitter.DekoType.MidLine;
            // Preferred position is ten lines of the current font, e.g. a 13-pixel font height
            // gives 130; the visibility handler also uses it as the smallest accepted restored
            // position and subtracts it from the panel size to get the largest.
            m_spnlMain.PreferredSplitPosition = 10 * this.Font.Height;
            m_spnlMain.FixedPanel = CXSplitter.FixedOrientation.BottomRight;
            
            // lFixCmds gathers the tile window commands and the Align command so that they feed
            // both the tab context menu and the manager's view group.
            CXCommandGroup          lFixCmds = new CXCommandGroup("FixCmds", false, false);
             
            m_cmdGrpSpltWin = new CXCommandGroup("TWinCmds", false, false);
            m_cmdGrpSpltWin.add(new Move(this));
            m_cmdGrpSpltWin.add(new Close(this));
            m_cmdGrpSpltWin.add(new CloseAll(this));
            // Starts disabled; SetActiveMTW and OnCurrTWinCha_MTW enable it once a pane has a
            // current tile window.
            m_cmdGrpSpltWin.setEnabled(false);
            lFixCmds.add(m_cmdGrpSpltWin);
            m_cmdSpltAlign = new Align(this);
            lFixCmds.add(m_cmdSpltAlign);
                 
            // One ContextMenuStrip instance is handed to both panes, so both tab strips show the
            // same commands, and those commands act on whichever pane is active.
            ContextMenuStrip        lCtxMnuStripTabCtl = new ContextMenuStrip();
            
            m_lCtxMnuStripTabCtl = new CXTSStripItemGroup(lCtxMnuStripTabCtl,
                                                          null,
                                                          lFixCmds,
                                                          CXToolStripWinType.None);
            m_lCtxMnuStripTabCtl.BuildToolStrip(null);  
                    
            this.m_mtwTopLeft = GetNewMultiTileWin("PDesWin", lCtxMnuStripTabCtl);
            // Caption comes from the resource key "cmd" plus the pane name, e.g. cmdPDesWin.
            this.m_mtwTopLeft.Text = CXResMan.RM.GetString("cmd" + m_mtwTopLeft.Name);
            m_spnlMain.TopLeftControl = m_mtwTopLeft;
            this.m_mtwBottomRight = GetNewMultiTileWin("SDesWin", lCtxMnuStripTabCtl);
            this.m_mtwBottomRight.Text = CXResMan.RM.GetString("cmd" + m_mtwBottomRight.Name);
            m_spnlMain.BottomRightControl = m_mtwBottomRight;

            m_winTMan.CmdViewGroup.add(lFixCmds);
            
            // Top-left starts as the active pane so that setInnerFocus and the command handlers
            // have a pane before any Enter event; both panes then start hidden.
            SetActiveMTW(m_mtwTopLeft);
            m_mtwTopLeft.Visible = false;
            m_mtwBottomRight.Visible = false;

          	SetUIColors();
           	SetMenuFont();
			// Keeps the context menu font in step with later theme font changes.
			CXUITheme.SInst.StandardAppFontChanged += new EventHandler(UITheme_StandardAppFontChanged);
        }
        
        private void SetUIColors()
        {
            this.BackColor = CXUITheme.Colors.Control.Value;
            this.ForeColor = CXUITheme.Colors.ControlText.Value;
            
            bool                mtwHighLighted = false;
            CXMultiTileWin      mtw = this.GetMultiTileWin();
            
            if (mtw != null)
            {
                mtwHighLighted = mtw.HighLighted;
            }
                        
            this.m_spnlMain.DekorationColor = CXUITheme.Colors.ControlLittleControlDark;
        }
        
        private void SetMenuFont()
        {
            if  ((m_lCtxMnuStripTabCtl != null) && (m_lCtxMnuStripTabCtl.TSControl != null))
            {
                m_lCtxMnuStripTabCtl.TSControl.Font = CXUITheme.Fonts.AppMenuFont;
            }
        }
        
        #endregion Init Methods
        
        #region Public Methods 

        /// <summary>
        /// Every pane gets the same fixed tab settings, and its visibility, Enter and
        /// current-tile-window events are wired to this window's handlers, which is how the active
        /// pane is tracked.
        /// </summary>
        private CXMultiTileWin GetNewMultiTileWin(string aName, ContextMenuStrip aCTxtMenu)
        {
            CXMultiTileWin          mtw = new CXMultiTileWin(aName, m_winTMan, TabControlType.Standard);

            mtw.L_BorderWidth = 0;
            mtw.TabAlignment = TabAlign.Top;
            mtw.AutoHideTabControl = false;
            mtw.AutoHide = false;
            mtw.TabContextMenu = aCTxtMenu;
            mtw.L_VisibleChangedEvent += new CXVisibleChangedEventHandler(OnVisCha_MTW);
            mtw.Enter += new EventHandler(OnEnter_MTW);
            mtw.CurrTWinChangedEvent += new CXCurrTWinChangedEventHandler(OnCurrTWinCha_MTW);
            
            return mtw;
        }
        
        /// <summary>
      	/// Asks the inner controls of this widget to set the focus
       	/// </summary>
       	public override void setInnerFocus()
        {
            // Focuses the active pane first, and falls back to the base focus logic only if focus
            // still did not land inside this window.
            if (!m_mtwActiveMTW.ContainsFocus)
            {
                m_mtwActiveMTW.setFocused();
            }
                
            if (!this.ContainsFocus)
        	{
        		base.setInnerFocus ();    				
            }
        }

        public ArrayList getSplittedWins()
        {
            ArrayList           al = new ArrayList();
            
			// Only the one splitter is returned, wrapped in a list.
			al.AddRange (new CXSplitted[]{m_spnlMain});
            return al;
        }
        
        protected void SaveSplitState(ArrayList al, ICXPropStorage propStore)
        {
            // Any alignment that is not vertical is saved as "H"; RestoreSplitState maps "V" back
            // to vertical and every other string to horizontal.
            string		splitAl = "H";

			if (m_spnlMain.SplitAlignment == CXSplitter.Alignment.Vertical)
				splitAl = "V";

			propStore.setPropertyValue (al, "SpltAl", splitAl);
			propStore.setPropertyValue (al, "SpltPos", m_spnlMain.SplitPosition);
        }
        
        protected void RestoreSplitState(ArrayList al, ICXPropStorage propStore)
        {
            // A missing entry defaults to vertical alignment, and a missing position defaults to
            // 100.
            string              splitAl = propStore.getPropertyValue (al, "SpltAl", "V");
            
            if (splitAl.Equals ("V"))
                m_spnlMain.SplitAlignment = CXSplitter.Alignment.Vertical;
            else
                m_spnlMain.SplitAlignment = CXSplitter.Alignment.Horizontal;

            // The position is only stored here; OnVisCha_MTW applies it once both panes are
            // visible, since its range check uses the panel's current width or height.
            m_spltPos = propStore.getPropertyValue (al, "SpltPos", 100);
        }
		
		public override void mtwVisibleChanged (CXMultiTileWin aMTWin)
        {
            // View commands follow the visibility of the pane that reported the change.
            m_winTMan.CmdViewGroup.setEnabled(aMTWin.L_Visible);
        }
        #endregion Public Methods
        
        #region Protected Methods 

        protected override void OnThemeColorsChanged()
        {
            base.OnThemeColorsChanged ();
            
            // Re-applies the back color, fore color and splitter decoration color from the theme
            // after the base has handled the change.
            SetUIColors();
        }
        
        /// <summary>
        /// SynchronizeDependants runs when Enter changes the active pane and on every
        /// current-tile-window change; AfterMTWEnter runs after each Enter, and AfterTWinCha after
        /// each current-tile-window change.
        /// </summary>
        protected abstract void SynchronizeDependants();
        protected abstract void AfterMTWEnter();
        protected abstract void AfterTWinCha(CXMultiTileWin aMTWin);
        
        protected CXSplitted SplittedPanel
        {
            get
            { 
                return m_spnlMain;
            }
        }

        protected CXMultiTileWin MtwTopLeft
        {
            get
            { 
                return m_mtwTopLeft;
            }
        }

        protected CXMultiTileWin MtwBottomRight
        {
            get
            { 
                return m_mtwBottomRight;
            }
        }
        
        protected CXMultiTileWin ActiveMultiTileWin
        {
            get
            { 
                return m_mtwActiveMTW;
            }
        }
        #endregion Protected Methods 
        
        #region Internal Methods 

        internal CXWinTileManager WinTileManager 
        {
            get
            {
                return m_winTMan;
            }
        }
        #endregion Internal Methods 
        
        #region Private Methods
                       
        /// <summary>
        /// Returns true only when the active pane actually changes; passing the already active pane
        /// leaves command enablement and tab marking untouched, which is why OnCurrTWinCha_MTW
        /// recomputes enablement itself.
        /// </summary>
        protected bool SetActiveMTW(CXMultiTileWin aMTWin)
        {
            if (m_mtwActiveMTW != aMTWin)
            {
                m_mtwActiveMTW = aMTWin;
                // aMTWin must not be null here, because its CurrentTileWin is read.
                m_cmdGrpSpltWin.setEnabled((m_mtwActiveMTW.CurrentTileWin != null) &&
                           					m_cmdGrpSpltWin.ParentGroup.isEnabled());
                SetMarkCurrentTab();
                
                return true;
            }
            return false;
        }
        
        private void SetMarkCurrentTab()
        {
            if (m_mtwActiveMTW != null)
            {
                // The active pane marks its current tab only when both panes are visible, so a
                // lone pane shows no marker; the other pane is always unmarked, leaving at most
                // one marked tab.
                m_mtwActiveMTW.MarkCurrentTab = m_mtwTopLeft.L_Visible && m_mtwBottomRight.L_Visible;
                
                if (m_mtwTopLeft == m_mtwActiveMTW)
                {
                    m_mtwBottomRight.MarkCurrentTab = false;
                }
                else
                {
                    m_mtwTopLeft.MarkCurrentTab = false;
                }
            }
        }
        #endregion Private Methods 
        
        #region Internal Methods 
           
        internal void ToggleSplitAlignment()
        {            
            if (m_spnlMain.SplitAlignment == CXSplitter.Alignment.Horizontal)
            {
                m_spnlMain.SplitAlignment = CXSplitter.Alignment.Vertical;
            }
            else
            {
                m_spnlMain.SplitAlignment = CXSplitter.Alignment.Horizontal;
            }
        }      
        
        internal void CloseCurrentTileWin()
        {
            if (m_mtwActiveMTW != null)
            {
                // Only the active pane is affected.
                m_mtwActiveMTW.removeTileWin (m_mtwActiveMTW.CurrentTileWin);
            }
        }
        
        internal void CloseNotVisibleTWins()
        {
            if (m_mtwActiveMTW != null)
            {
                m_mtwActiveMTW.RemoveAllTileWinsExceptCurr (null);
            }
        }
                
        /// <summary>
        /// Moves the active pane's current tile window to the opposite pane through the tile
        /// manager, showing the target pane if it is hidden.
        /// </summary>
        internal void MoveCurrentTileWin()
        {
            if (m_mtwActiveMTW != null)
            {
                bool        hasFocus;
                
                if (m_mtwTopLeft == m_mtwActiveMTW)
                {
                    // Focus is read before the move, so focus follows the tile window only if the
                    // source pane held it.
                    hasFocus = m_mtwTopLeft.ContainsFocus;
                    m_winTMan.moveCurrentTileWin(m_mtwTopLeft, m_mtwBottomRight);
                    if (!m_mtwBottomRight.Visible)
                    {
                        // The target may be hidden, for instance both panes start hidden, so it is
                        // shown to keep the moved window visible.
                        m_mtwBottomRight.Visible = true;
                    }
                
                    if (hasFocus)
                    {
                        m_mtwBottomRight.setFocused();
                    }
                }
                else
                {
                    hasFocus = m_mtwBottomRight.ContainsFocus;
                    m_winTMan.moveCurrentTileWin(m_mtwBottomRight, m_mtwTopLeft);
                    if (!m_mtwTopLeft.Visible)
                    {
                        m_mtwTopLeft.Visible = true;
                    }
                
                    if (hasFocus)
                    {
                        m_mtwTopLeft.setFocused();
                    }
                }
            }
        }
        #endregion Internal Methods 
        
        #region Event Handlers

        private void OnVisCha_MTW(object sender, EventArgs ea)
        {        
            // Only a pending restored position (greater than 0) is applied; 0 means no restore
            // happened and -1 means it was already applied.
            if (m_spltPos > 0)
            {
                if ((m_mtwTopLeft != null) && (m_mtwBottomRight != null) &&
                    m_mtwTopLeft.L_Visible && m_mtwBottomRight.L_Visible)
                {
                    // The accepted range runs from PreferredSplitPosition to the panel size minus
                    // it, along the width for vertical alignment and the height for horizontal;
                    // outside that range the position becomes a third of the size. E.g. width 900
                    // and preferred 130 give 130..770, so a stored 100 becomes 300.
                    int         maxSplitPsotion = m_spnlMain.Width - m_spnlMain.PreferredSplitPosition;
                    int         newSplitPsotion = m_spnlMain.Width / 3;
                    
                    if (m_spnlMain.SplitAlignment == CXSplitter.Alignment.Horizontal)
                    {
                        maxSplitPsotion = m_spnlMain.Height - m_spnlMain.PreferredSplitPosition;
                        newSplitPsotion = m_spnlMain.Height / 3;
                    }
                    if (m_spltPos < m_spnlMain.PreferredSplitPosition ||
                        m_spltPos > maxSplitPsotion)
                    {
                        m_spltPos = newSplitPsotion;
                    }
                    
                    m_spnlMain.SplitPosition = m_spltPos;
                    // Marks the position as applied, so later visibility changes keep the user's
                    // splitter position.
                    m_spltPos = -1;
                }
            }
      
            SetMarkCurrentTab();
            
            if ((m_mtwTopLeft != null) && (m_mtwBottomRight != null))
            {
                // Align is only useful with both panes visible, and it also follows the parent
                // group's enablement.
                m_cmdSpltAlign.setEnabled(m_mtwTopLeft.L_Visible && m_mtwBottomRight.L_Visible &&
                                          m_cmdGrpSpltWin.ParentGroup.isEnabled());
            }
        }
        
        private void OnEnter_MTW(object sender, EventArgs ea)
        {
            // The sender is one of the two panes, because only panes from GetNewMultiTileWin are
            // wired to this handler.
            CXMultiTileWin      mtw = sender as CXMultiTileWin;
            bool                mtwHasChanged = SetActiveMTW(mtw);
            
            if (mtwHasChanged)
            {
                SynchronizeDependants();
            }
            // Status info is refreshed on every Enter, even when the pane was already active.
            SetStatusInfo(mtw.CurrentTileWin);
            AfterMTWEnter();
        }
        
        private void OnCurrTWinCha_MTW(object sender, EventArgs ea)
        {
            CXMultiTileWin          mtw = sender as CXMultiTileWin;
            
            if (mtw.CurrentTileWin != null)
            {
                SetActiveMTW(mtw);
            }
            else
            {
                // A pane left without a current tile window hands the active role to the other
                // pane.
                if (m_mtwTopLeft == mtw)
                {
                    SetActiveMTW(m_mtwBottomRight);
                }
                else
                {
                    SetActiveMTW(m_mtwTopLeft);
                }
            }
            // Recomputed here because SetActiveMTW skips this step when the active pane stays the
            // same, even though its current tile window changed.
            m_cmdGrpSpltWin.setEnabled((m_mtwActiveMTW.CurrentTileWin != null) &&
                					    m_cmdGrpSpltWin.ParentGroup.isEnabled());
                        
            SynchronizeDependants();
            // Status comes from the sender's current tile window, which is null when the sender
            // was just emptied.
            SetStatusInfo(mtw.CurrentTileWin);
            AfterTWinCha(mtw);
        }
        
        void UITheme_StandardAppFontChanged(object sender, System.EventArgs e)
        {
            SetMenuFont();
        }
        #endregion Event Handlers
        
        #region ICXWinTileControl Members

		/// <summary>
		/// Explicit interface members forward to the control's own Name and layout methods.
		/// </summary>
		string ICXWinTileControl.Name
		{
			get
			{
				return this.Name;
			}
			set
			{
				this.Name = value;
			}
		}

		void ICXWinTileControl.SuspendLayout()
		{
			this.SuspendLayout();
		}

		void ICXWinTileControl.ResumeLayout()
		{
			this.ResumeLayout();
		}

		#endregion ICXWinTileControl Members
	}
}
