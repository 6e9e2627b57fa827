using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.ComponentModel;
using System.Windows.Forms;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Dialog.MessageBox;
using Valrozo.CYREZA.Utils;
using Valrozo.Dialog.Browser;

namespace Valrozo.Ctls.Browser
{
/// <summary>
/// A control for displaying an address tool
/// </summary>
public class AddrToolControl : Control
{
	/// <summary>
	/// Raised only when an entry is clicked in a list, not from the context menus.
	/// </summary>
	public event AddressSelectedEventHandler AddressSelected;
	
	private bool m_disposed = false;
	private System.ComponentModel.Container components = null;

	/// <summary>
	/// Upper bound on entries in the Visited and Closed lists; Favorites has no limit.
	/// </summary>
	private const int	STN_MAX_ITEMCOUNT	= 50;
	/// <summary>
	/// Gap in pixels above the lists, also used as their minimum height.
	/// </summary>
	private const int	STN_VERT_DIST		= 5;
	
	public enum Mode
	{
		Favorites,
		Visited,
		Closed
	}
	
	private Valrozo.Ctls.TWin.Browser	m_browser;
	private ListBox			m_lbxFavorites;
	private ListBox			m_lbxVisited;
	private ListBox			m_lbxClosed;
	private ToolTip			m_ttpAddr;
	
	private	ContextMenuStrip	m_ctmFavorites;
	private ToolStripMenuItem	m_tsiFavsInNewPage;
	private ToolStripMenuItem	m_tsiFavsInExtBrws;
	private ToolStripMenuItem	m_tsiFavsAppend;
	private ToolStripMenuItem	m_tsiFavsInsert;
	private ToolStripMenuItem	m_tsiFavsEdit;
	private ToolStripMenuItem	m_tsiFavsDelete;
	private ToolStripMenuItem	m_tsiFavsResetToStn;
	private ToolStripMenuItem	m_tsiFavsClear;

	private	ContextMenuStrip	m_ctmVisited;
	private ToolStripMenuItem	m_tsiVisitedInNewPage;
	private ToolStripMenuItem	m_tsiVisitedInExtBrws;
	private ToolStripMenuItem	m_tsiVisitedClear;

	private	ContextMenuStrip	m_ctmClosed;
	private ToolStripMenuItem	m_tsiClosedInExtBrws;
	private ToolStripMenuItem	m_tsiClosedClear;
	
	/// <summary>
	/// Address captured when a context menu opens; shared by all three menus and null when nothing
	/// was selected.
	/// </summary>
	private BrowserAddress	m_brwsAddrForCtxMnu;
	
	private Color			m_colDisabled;
	
	
	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="aBrwsWin">the Browser window</param>
	public AddrToolControl( Valrozo.Ctls.TWin.Browser aBrwsWin ) : base()
	{
		m_browser = aBrwsWin;
		
		// Required for Designer support
		InitializeComponent();

		// Additional initialization
		SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
		SetStyle(ControlStyles.UserPaint, true);
		SetStyle(ControlStyles.AllPaintingInWmPaint, true);

		L_Init();
	}
	
	
	#region Component Designer generated code
	
	/// <summary>
	/// Dispose method
	/// </summary>
	protected override void Dispose( bool disposing )
	{
		if( disposing )
		{
			if (components != null) 
			{
				components.Dispose();
			}
			CXUITheme.SInst.StandardAppFontChanged -= OnStandardAppFontChanged_Theme;
			CXUITheme.SInst.ColorsChangedEvent -= OnColorsChangedEvent_Theme;
		}
		
		base.Dispose( disposing );
	}
	
	
	/// <summary>
	/// True if this is disposed, false otherwise
	/// </summary>
	protected bool L_Disposed
	{
		get
		{
			return m_disposed;
		}
	}
	
	
	/// <summary>
	/// Before dispose...
	/// </summary>
	public virtual void L_Dispose()
	{
		if( !L_Disposed )
		{
			m_disposed = true;
		}
	}
	
	
	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
	}
	
	#endregion
	
	/// <summary>
	/// Initializes this
	/// </summary>
	private void L_Init()
	{		
		// Create the controls
		m_lbxFavorites	= new ListBox();
		m_lbxVisited	= new ListBox();
		m_lbxClosed		= new ListBox();
		
		m_ttpAddr = new ToolTip();
		
		m_ctmFavorites = new ContextMenuStrip();
		m_tsiFavsInNewPage = new ToolStripMenuItem();
		m_tsiFavsInExtBrws = new ToolStripMenuItem();
		m_tsiFavsAppend = new ToolStripMenuItem();
		m_tsiFavsInsert = new ToolStripMenuItem();
		m_tsiFavsEdit = new ToolStripMenuItem();
		m_tsiFavsDelete = new ToolStripMenuItem();
		m_tsiFavsResetToStn = new ToolStripMenuItem();
		m_tsiFavsClear = new ToolStripMenuItem();
		
		m_ctmVisited = new ContextMenuStrip();
		m_tsiVisitedInNewPage = new ToolStripMenuItem();
		m_tsiVisitedInExtBrws = new ToolStripMenuItem();
		m_tsiVisitedClear = new ToolStripMenuItem();
		
		m_ctmClosed = new ContextMenuStrip();
		m_tsiClosedInExtBrws = new ToolStripMenuItem();
		m_tsiClosedClear = new ToolStripMenuItem();
		
		SuspendLayout();
		
		// Suspend menus layout 
		m_ctmFavorites.SuspendLayout();
		m_ctmVisited.SuspendLayout();
		m_ctmClosed.SuspendLayout();
		
		// Control:ListBox (Favorites)
		m_lbxFavorites.Name = "lbxFavorites";
		InitListBox( m_lbxFavorites );
		m_lbxFavorites.ContextMenuStrip = m_ctmFavorites;
		
		// Control:ListBox (Visited)
		m_lbxVisited.Name = "lbxVisited";
		InitListBox( m_lbxVisited );
		m_lbxVisited.ContextMenuStrip = m_ctmVisited;
		
		// Control:ListBox (Closed)
		m_lbxClosed.Name = "lbxClosed";
		InitListBox( m_lbxClosed );
		m_lbxClosed.ContextMenuStrip = m_ctmClosed;
		
		// ToolTip
		this.m_ttpAddr.InitialDelay = 1000;
		
		// Context Menu for Favorites
		m_ctmFavorites.Items.AddRange( new ToolStripItem[]{ m_tsiFavsInNewPage,
															m_tsiFavsInExtBrws,
															new ToolStripSeparator(),
															m_tsiFavsAppend,
															m_tsiFavsInsert,
															new ToolStripSeparator(),
															m_tsiFavsEdit,
															m_tsiFavsDelete,
															new ToolStripSeparator(),
															m_tsiFavsResetToStn,
															m_tsiFavsClear
		});
		
		m_ctmFavorites.Name = "ctmFixed";
        m_ctmFavorites.Opening += new CancelEventHandler(OnOpening_ctmFixed);
        
		// ToolStripMenuItem: In New Page
		m_tsiFavsInNewPage.Name = "tsiFavsInNewPage";
		m_tsiFavsInNewPage.Text = CXResMan.RM.GetString("ctlBrwsAddrCtxMnuInNewPage");
		m_tsiFavsInNewPage.Click += new EventHandler( OnClick_tsiInNewPage );
		
        // ToolStripMenuItem: In External Browser
		m_tsiFavsInExtBrws.Name = "tsiFavsInExtBrws";
		m_tsiFavsInExtBrws.Text = CXResMan.RM.GetString("ctlBrwsAddrCtxMnuInExtBrws");
		m_tsiFavsInExtBrws.Click += new EventHandler( OnClick_tsiInExtBrws );

        // ToolStripMenuItem: Append
		m_tsiFavsAppend.Name = "tsiFavsAppend";
		m_tsiFavsAppend.Text = CXResMan.RM.GetString("ctlBrwsAddrCtxMnuAppend");
		m_tsiFavsAppend.Click += new EventHandler( OnClick_tsiAppend );
		
        // ToolStripMenuItem: Insert
		m_tsiFavsInsert.Name = "tsiFavsInsert";
		m_tsiFavsInsert.Text = CXResMan.RM.GetString("ctlBrwsAddrCtxMnuInsert");
		m_tsiFavsInsert.Click += new EventHandler( OnClick_tsiInsert );

        // ToolStripMenuItem: Edit/Arrange
		m_tsiFavsEdit.Name = "tsiFavsEdit";
		m_tsiFavsEdit.Text = CXResMan.RM.GetString("ctlBrwsAddrCtxMnuEdit");
		m_tsiFavsEdit.Click += new EventHandler( OnClick_tsiEdit );
		
        // ToolStripMenuItem: Delete
		m_tsiFavsDelete.Name = "tsiFavsDelete";
		m_tsiFavsDelete.Text = CXResMan.RM.GetString("ctlBrwsAddrCtxMnuDelete");
		m_tsiFavsDelete.Click += new EventHandler( OnClick_tsiDelete );
		
        // ToolStripMenuItem: Reset
		m_tsiFavsResetToStn.Name = "tsiFavsResetToStn";
		m_tsiFavsResetToStn.Text = CXResMan.RM.GetString("ctlBrwsAddrCtxMnuResetToStn");
		m_tsiFavsResetToStn.Click += new EventHandler( OnClick_tsiResetToStn );
		
        // ToolStripMenuItem: Clear
		m_tsiFavsClear.Name = "tsiFavsClear";
		m_tsiFavsClear.Text = CXResMan.RM.GetString("ctlBrwsAddrCtxMnuClear");
		m_tsiFavsClear.Click += new EventHandler( OnClick_tsiClear );
		
		
		// Context Menu for Visited
		m_ctmVisited.Items.AddRange( new ToolStripItem[]{ m_tsiVisitedInNewPage,
														  m_tsiVisitedInExtBrws,
														  new ToolStripSeparator(),
														  m_tsiVisitedClear
		});
		
		m_ctmVisited.Name = "ctmVisited";
        m_ctmVisited.Opening += new CancelEventHandler(OnOpening_ctmVisited);
        
		// ToolStripMenuItem: In New Page
		m_tsiVisitedInNewPage.Name = "tsiVisitedInNewPage";
		m_tsiVisitedInNewPage.Text = CXResMan.RM.GetString("ctlBrwsAddrCtxMnuInNewPage");
		m_tsiVisitedInNewPage.Click += new EventHandler( OnClick_tsiInNewPage );
		
        // ToolStripMenuItem: In External Browser
		m_tsiVisitedInExtBrws.Name = "tsiVisitedInExtBrws";
		m_tsiVisitedInExtBrws.Text = CXResMan.RM.GetString("ctlBrwsAddrCtxMnuInExtBrws");
		m_tsiVisitedInExtBrws.Click += new EventHandler( OnClick_tsiInExtBrws );
		
        // ToolStripMenuItem: Clear
		m_tsiVisitedClear.Name = "tsiVisitedClear";
		m_tsiVisitedClear.Text = CXResMan.RM.GetString("ctlBrwsAddrCtxMnuClear");
		m_tsiVisitedClear.Click += new EventHandler( OnClick_tsiClear );
		
		
		// Context Menu for Closed
		m_ctmClosed.Items.AddRange( new ToolStripItem[]{ m_tsiClosedInExtBrws,
														 new ToolStripSeparator(),
														 m_tsiClosedClear
		});
		
		m_ctmClosed.Name = "ctmClosed";
        m_ctmClosed.Opening += new CancelEventHandler(OnOpening_ctmClosed);
        
		// ToolStripMenuItem: In External Browser
		m_tsiClosedInExtBrws.Name = "tsiClosedInExtBrws";
		m_tsiClosedInExtBrws.Text = CXResMan.RM.GetString("ctlBrwsAddrCtxMnuInExtBrws");
		m_tsiClosedInExtBrws.Click += new EventHandler( OnClick_tsiInExtBrws );
		
        // ToolStripMenuItem: Clear
		m_tsiClosedClear.Name = "tsiClosedClear";
		m_tsiClosedClear.Text = CXResMan.RM.GetString("ctlBrwsAddrCtxMnuClear");
		m_tsiClosedClear.Click += new EventHandler( OnClick_tsiClear );
		

		// Control:AddrToolControl
		Controls.AddRange( new Control[] { m_lbxClosed, m_lbxVisited, m_lbxFavorites } );
		
		// Other initializations
		SetUIColors();
		SetMenuFont();
		Margin = new Padding(0);
		Padding = new Padding(0);
		
		// Resume menus layout 
		m_ctmFavorites.ResumeLayout();
		m_ctmVisited.ResumeLayout();
		m_ctmClosed.ResumeLayout();
		
		ResumeLayout(false);
		PerformLayout();
		
		// Sizes the lists to the control once the children are in place; OnSizeChanged repeats
		// this on every resize.
		AdjustControls();
		
		// Register Theme event handlers
		CXUITheme.SInst.StandardAppFontChanged += OnStandardAppFontChanged_Theme;
		CXUITheme.SInst.ColorsChangedEvent += OnColorsChangedEvent_Theme;
	}
	
	
	/// <summary>
	/// Initializes the list box
	/// </summary>
	/// <param name="aListBox">the list box to initialize</param>
	private void InitListBox( ListBox aListBox )
	{		
		// ListBox settings
		aListBox.Margin = new Padding(0);
		// Lists start STN_VERT_DIST pixels down, leaving a strip above them for the focus;
		// AdjustControls takes the same amount off their height.
		aListBox.Location = new Point(0, STN_VERT_DIST);		// distance for the focus
		aListBox.BorderStyle = BorderStyle.None;
		aListBox.IntegralHeight = false;
		aListBox.MinimumSize = new Size(5, STN_VERT_DIST);
		aListBox.SelectionMode = SelectionMode.One;
		// OwnerDrawVariable makes the ListBox raise MeasureItem for each item and leaves all
		// drawing to OnDrawItem_lbxGen.
		aListBox.DrawMode = DrawMode.OwnerDrawVariable;
		
		// Event Handlers
		aListBox.Click					+= new EventHandler( OnClick_lbxGen );
		aListBox.MouseMove				+= new MouseEventHandler( OnMouseMove_lbxGen );
		aListBox.SelectedIndexChanged	+= new EventHandler( OnSelectedIndexChanged_lbxGen );
		
		// Drawing events
		aListBox.MeasureItem	+= new MeasureItemEventHandler( OnMeasureItem_lbxGen );
		aListBox.DrawItem		+= new DrawItemEventHandler( OnDrawItem_lbxGen );
	}
	
	
	/// <summary>
	/// Determines the UI colors
	/// </summary>
	private void SetUIColors()
	{
		Color colBg = CXUITheme.ToolStrips.SubWinToolbarRend.TSStyle.Color;
		Color colFg = CXUITheme.ToolStrips.SubWinToolbarRend.TSStyle.ForeColor;

		BackColor = colBg;
		ForeColor = colFg;

		m_lbxFavorites.BackColor = colBg;
		m_lbxFavorites.ForeColor = colFg;

		m_lbxVisited.BackColor = colBg;
		m_lbxVisited.ForeColor = colFg;

		m_lbxClosed.BackColor = colBg;
		m_lbxClosed.ForeColor = colFg;
		
		m_colDisabled = CXColorUtil.MixColor(colBg, colFg, 100);
	}
	
	
	/// <summary>
	/// Determines the standard app font
	/// </summary>
	private void SetMenuFont()
	{
		if( Font != CXUITheme.Fonts.AppMenuFont )
		{
			Font = CXUITheme.Fonts.AppMenuFont;
			
			// The lists and menus get the font explicitly, and Invalidate(true) repaints the lists
			// as well.
			m_lbxFavorites.Font = this.Font;
			m_lbxVisited.Font = this.Font;
			m_lbxClosed.Font = this.Font;
			
			m_ctmFavorites.Font = this.Font;
			m_ctmVisited.Font = this.Font;
			m_ctmClosed.Font = this.Font;
			
			Invalidate( true );
		}
	}
	
	
	/// <summary>
	/// Property:ContextMenuStrip for Favorites
	/// </summary>
	internal ContextMenuStrip ContextMenuFavorites
	{
		get
		{
			return m_ctmFavorites;
		}
	}
	
	
	/// <summary>
	/// Property:ContextMenuStrip for Visited
	/// </summary>
	internal ContextMenuStrip ContextMenuVisited
	{
		get
		{
			return m_ctmVisited;
		}
	}
	
	
	/// <summary>
	/// Property:ContextMenuStrip for Closed
	/// </summary>
	internal ContextMenuStrip ContextMenuClosed
	{
		get
		{
			return m_ctmClosed;
		}
	}
	
	
	/// <summary>
	/// Property:Mode
	/// </summary>
	public Mode CurrentMode
	{
		get
		{
			// Checked front to back because Favorites is never hidden; it shows only when neither
			// list above it is visible.
			if( m_lbxClosed.Visible )
			{
				return AddrToolControl.Mode.Closed;
			}
			else if( m_lbxVisited.Visible )
			{
				return AddrToolControl.Mode.Visited;
			}
			else
			{
				return AddrToolControl.Mode.Favorites;
			}
		}
		set
		{
			SuspendLayout();
			
			switch( value )
			{
				case AddrToolControl.Mode.Closed:
				{
					m_lbxClosed.Visible	 = true;
					m_lbxVisited.Visible = false;
					
					break;
				}
				case AddrToolControl.Mode.Visited:
				{
					m_lbxClosed.Visible		= false;
					m_lbxVisited.Visible	= true;
					
					break;
				}
				// Favorites and any other value hide both upper lists, which uncovers Favorites.
				default:
				{
					m_lbxClosed.Visible	 = false;
					m_lbxVisited.Visible = false;
					
					break;
				}
			}
			
			// Selection follows the mouse, so this drops highlights left from the previous mode
			// before a list becomes visible again.
			ClearSelections();
			
			ResumeLayout(false);
			PerformLayout();
		}
	}
	
	
	/// <summary>
	/// Clears all selections
	/// </summary>
	public void ClearSelections()
	{
		m_lbxFavorites.ClearSelected();
		m_lbxVisited.ClearSelected();
		m_lbxClosed.ClearSelected();
	}
		
	
	/// <summary>
	/// Adds an address
	/// </summary>
	/// <param name="aTitle">the title</param>
	///	<param name="aUrl">the URL</param>
	///	<param name="aMode">the mode</param>
	public void AddAddress( string aTitle, string aUrl, Mode aMode )
	{
		// An empty or blank-page URL is an error for Favorites but is ignored for Visited and
		// Closed, so the history lists never record the blank page.
		if( String.IsNullOrEmpty(aUrl) || (aUrl == BrowserView.EMPTYPAGE_URL) )
		{
			// Sanity
			if( aMode == Mode.Favorites )
			{
				ThrowBrwsException( CXResMan.RM.GetString("msgErrAddrToolWinAddUrlEmpty") );
			}
			// else do nothing
		}
		else
		{
			BrowserAddress brwsAddr = GetNewBrowserAddress( aTitle, aUrl, aMode );
			
			switch( aMode )
			{
				case Mode.Favorites :
					AddAddrToList( m_lbxFavorites, brwsAddr, -1 );
					break;
				
				case Mode.Visited :
					AddAddrHistoricToList( m_lbxVisited, brwsAddr );
					break;
					
				case Mode.Closed :
					AddAddrHistoricToList( m_lbxClosed, brwsAddr );
					break;
			}
		}
	}
	
	
	/// <summary>
	/// Inserts an address to the favorites
	/// </summary>
	/// <param name="aTitle">the title</param>
	///	<param name="aUrl">the URL</param>
	public void InsertToFavorites( string aTitle, string aUrl, int anIndex )
	{
		// Unlike AddAddress, an empty or blank-page URL is always an error here.
		if( String.IsNullOrEmpty(aUrl) || (aUrl == BrowserView.EMPTYPAGE_URL) )
		{
			ThrowBrwsException( CXResMan.RM.GetString("msgErrAddrToolWinAddUrlEmpty") );
		}
		else
		{
			BrowserAddress brwsAddr = GetNewBrowserAddress( aTitle, aUrl, Mode.Favorites );
			
			AddAddrToList( m_lbxFavorites, brwsAddr, anIndex );
		}
	}
	
	
	/// <summary>
	/// Updates the title of a BrowserAddress in 'Visited' listbox, if any
	/// </summary>
	/// <param name="aTitle">the title</param>
	/// <param name="aUrl">the URL</param>
	public void UpdateVisitedTitle( string aTitle, string aUrl )
	{
		for( int i = 0; i < m_lbxVisited.Items.Count; ++i )
		{
			BrowserAddress brwsAddr = m_lbxVisited.Items[i] as BrowserAddress;
			if( (brwsAddr != null)
				&& (brwsAddr.AbsUrl == aUrl)
				&& (brwsAddr.Title != aTitle) )
			{
				// Every matching entry is updated. Invalidate is needed because the ListBox holds
				// the object and does not see the Title change; the item height measured when the
				// item was added is kept.
				brwsAddr.Title = aTitle;
				m_lbxVisited.Invalidate();
			}
			// else do nothing
		}
	}
	
	
	
	/// <summary>
	/// Gets the fixed addresses
	/// </summary>
	/// <returns>list of addresses</returns>
	public List<BrowserAddress> GetFixedAddresses()
	{
		// A new list on each call, in list order, holding the same address objects; items that are
		// not BrowserAddress are left out.
		List<BrowserAddress> addrList = new List<BrowserAddress>();
		
		for( int i = 0; i < m_lbxFavorites.Items.Count; ++i )
		{
			BrowserAddress brwsAddr = m_lbxFavorites.Items[i] as BrowserAddress;
			if( brwsAddr != null )
			{
				addrList.Add( brwsAddr );
			}
			// else do nothing
		}

		return addrList;
	}
	
	
	/// <summary>
	/// Sets the fixed addresses
	/// </summary>
	/// <param name="anAddrList">the fixed address list</param>
	public void SetFixedAddresses( List<BrowserAddress> anAddrList )
	{
		// Merges into the current favorites instead of replacing them. Nulls are ignored, and
		// entries whose AbsUrl is already present are skipped, including repeats within anAddrList
		// itself.
		if( anAddrList != null )
		{
			foreach( BrowserAddress brwsAddr in anAddrList )
			{
				if( brwsAddr != null )
				{
					bool bNotInList = true;
					for( int i = 0; i < m_lbxFavorites.Items.Count; ++i )
					{
						BrowserAddress crntFavAddr = m_lbxFavorites.Items[i] as BrowserAddress;
						if( (crntFavAddr != null) && (crntFavAddr.AbsUrl == brwsAddr.AbsUrl) )
						{
							bNotInList = false;
							
							break;
						}
						// else check other item
					}
					
					if( bNotInList )
					{
						m_lbxFavorites.Items.Add( brwsAddr );
					}
					// else do nothing
				}
				// else do nothing
			}
		}
		// else do nothing
	}
	
	
	/// <summary>
	/// Gets a new BrowserAddress
	/// </summary>
	/// <param name="aTitle">the title</param>
	/// <param name="aUrl">the URL</param>
	///	<param name="aMode">the mode</param>
	/// <returns>a new BrowserAddress</returns>
	private BrowserAddress GetNewBrowserAddress( string aTitle, string aUrl, Mode aMode )
	{
		BrowserAddress brwsAddr = null;
		
		// Favorites get a plain BrowserAddress and the history lists a BrowserAddressHistoric; any
		// other mode yields null.
		switch( aMode )
		{
			case Mode.Favorites :
				brwsAddr = new BrowserAddress( aTitle, aUrl );
				break;
			
			case Mode.Visited :
			case Mode.Closed :
				brwsAddr = new BrowserAddressHistoric( aTitle, aUrl );
				break;
		}
		
		return brwsAddr;
	}
	
	
	/// <summary>
	/// Adds a new address to a BrowserAddress
	/// </summary>
	/// <param name="aLBox">the ListBox</param>
	/// <param name="aBrwsAddr">the BrowserAddress to add</param>
	/// <param name="anIndex">the index</param>
	private void AddAddrToList( ListBox aLBox, BrowserAddress aBrwsAddr, int anIndex )
	{
		// Check if address already exists
		for( int i = 0; i < aLBox.Items.Count; ++i )
		{
			BrowserAddress crntItem = aLBox.Items[i] as BrowserAddress;
			if( (crntItem != null) && (crntItem.AbsUrl == aBrwsAddr.AbsUrl) )
			{
				// A duplicate AbsUrl throws before anything changes, so the list and its selection
				// stay as they were.
				string msg = CXResMan.RM.GetString("msgErrAddrToolWinAddUrlExists")
							+ "\n\n" + aBrwsAddr.AbsUrl;
				
				ThrowBrwsException( msg );
			}
			// else do nothing
		}
		
		// Clear selection if needed
		aLBox.ClearSelected();
		
		// Add address
		if( (anIndex < 0) || (anIndex >= aLBox.Items.Count) )	// Sanity
		{
			// A negative index, or one at or past the end, appends; any other index inserts before
			// the item currently there.
			aLBox.Items.Add( aBrwsAddr );
		}
		else
		{
			aLBox.Items.Insert( anIndex, aBrwsAddr );
		}
	}
	
	
	/// <summary>
	/// Adds a new 'historic' address to a BrowserAddress
	/// </summary>
	/// <param name="aLBox">the ListBox</param>
	/// <param name="aBrwsAddr">the BrowserAddress to add</param>
	private void AddAddrHistoricToList( ListBox aLBox, BrowserAddress aBrwsAddr )
	{
		// The newest entry always goes to the top, and the walk below starts at index 1 so the new
		// entry itself is never matched or removed.
		aLBox.Items.Insert( 0, aBrwsAddr );
		
		// i counts positions walked and j is the index of the next item to examine. Removing at j
		// moves the following item into j, so j only advances when an item is kept, and the bound
		// re-reads Items.Count after each removal. Entries met here with the same AbsUrl as the
		// new one are dropped, and so is every item reached once i is at STN_MAX_ITEMCOUNT.
		// Example: a full list of 50 with no match grows to 51 by the insert, then the item at
		// index 50 is removed, leaving 50.
		for( int i = 1, j = 1; i < aLBox.Items.Count; ++i )
		{
			if( i < STN_MAX_ITEMCOUNT )
			{
				BrowserAddress crntItem = aLBox.Items[j] as BrowserAddress;
				if( (crntItem != null) && (crntItem.AbsUrl == aBrwsAddr.AbsUrl) )
				{
					aLBox.Items.RemoveAt( j );
				}
				else
				{
					++j;
				}
			}
			else
			{
				aLBox.Items.RemoveAt( j );
			}
		}
	}
	
	
	
	/// <summary>
	/// Throws a BrowserAddressException
	/// </summary>
	/// <param name="aMsg">the exception message</param>
	private void ThrowBrwsException( string aMsg )
	{
		// This method always throws, so callers never continue past a call to it.
		string msg = CXResMan.RM.GetString("msgErrAddrToolWinAddMainMsg");
		
		throw new BrowserAddressException( msg, aMsg, null );
	}
	
	
	/// <summary>
	/// Adjusts the controls
	/// </summary>
	private void AdjustControls()
	{
		SuspendLayout();
		
		// Example: a control 200 wide and 300 high gives each list 200 by 295 placed at y = 5, so
		// their bottoms meet the control's.
		Size lBoxSz = new Size(Width, Height - STN_VERT_DIST);
		m_lbxFavorites.Size = lBoxSz;
		m_lbxVisited.Size = lBoxSz;
		m_lbxClosed.Size = lBoxSz;
		
		ResumeLayout(false);
		PerformLayout();
	}
	
	
	/// <summary>
	/// Gets the size of an item at index
	/// </summary>
	/// <param name="aListBox">the ListBox</param>
	/// <param name="anIndex">the index</param>
	/// <param name="aGrfx">the Graphics for measuring</param>
	/// <returns>the size</returns>
	private Size GetItemSize( ListBox aListBox, int anIndex, Graphics aGrfx )
	{
		string itemText = aListBox.Items[anIndex].ToString();
		SizeF strSize = aGrfx.MeasureString( itemText, aListBox.Font );
		// Width leaves room for a vertical scrollbar plus 5 pixels so text is not hidden under it.
		// Example: text measuring 120.3 wide with a 17-pixel scrollbar gives 121 + 17 + 5 = 143.
		int itmWidth = (int)Math.Ceiling(strSize.Width) + SystemInformation.VerticalScrollBarWidth + 5;
		int itmHeight = (int)Math.Ceiling(strSize.Height * 1.0);
		
		return new Size( itmWidth, itmHeight );
	}
	
	
	/// <summary>
	/// Processes OnSizeChanged events
	/// </summary>
	/// <param name="e">the event arguments</param>
	protected override void OnSizeChanged( EventArgs e )
	{
		base.OnSizeChanged(e);
		
		AdjustControls();
	}
	
	
	/// <summary>
	/// Processes the Click event
	/// </summary>
	/// <param name="sender">the sender</param>
	/// <param name="e">the EventArgs</param>
	private void OnClick_lbxGen( object sender, EventArgs e )
	{
		ListBox lBox = sender as ListBox;
		if( (lBox != null) && (lBox.SelectedItem != null) )
		{
			BrowserAddress brwsAddr = lBox.SelectedItem as BrowserAddress;
			if( brwsAddr != null )
			{
				// Only Closed entries open in a new view; Favorites and Visited entries load in
				// the current view. The event is raised before navigation starts.
				bool bNewPage = (lBox == m_lbxClosed);
				
				FireAddressSelected( brwsAddr.AbsUrl, bNewPage );
				
				if( bNewPage )
				{
					m_browser.ShowNewBrowserView( brwsAddr.AbsUrl );
				}
				else
				{
					m_browser.ShowUrl( brwsAddr.AbsUrl, true );
				}
			}
			// else do nothing
		}
		// else do nothing
	}
	
	
	/// <summary>
	/// Processes the MouseMove event
	/// </summary>
	/// <param name="sender">the sender</param>
	/// <param name="e">the MouseEventArgs</param>
	private void OnMouseMove_lbxGen( object sender, MouseEventArgs e )
	{
		// Hovering with no button pressed selects the item under the pointer, which drives the
		// tooltip and the target of the context menus. While a button is held the selection is
		// left alone.
		if( e.Button == MouseButtons.None )
		{
			ListBox lBox = sender as ListBox;
			if( lBox != null )
			{
				// Search element
				int itemIndex = -1;
				for( int i = 0; i < lBox.Items.Count; ++i )
				{
					if( lBox.GetItemRectangle(i).Contains(e.Location) )
					{
						itemIndex = i;
						break;
					}
					// else check next item
				}
				
				// Select element
				if( itemIndex >= 0 )
				{
					// Points outside every item, such as the empty space below the last one, keep
					// the current selection.
					lBox.SelectedIndex = itemIndex;
				}
			}
			// else do nothing
		}
		// else do nothing
	}
	
	
	/// <summary>
	/// Processes the SelectedIndexChanged event
	/// </summary>
	/// <param name="sender">the sender</param>
	/// <param name="e">the EventArgs</param>
	private void OnSelectedIndexChanged_lbxGen( object sender, EventArgs e )
	{
		ListBox lBox = sender as ListBox;
		string strShortDesc = null;
		if( lBox != null )
		{
			if( lBox.SelectedItem != null )
			{
				BrowserAddress brwsAddr = lBox.SelectedItem as BrowserAddress;
				if( brwsAddr != null )
				{
					// Toggling Active hides a tooltip still showing for the previous item before
					// the new text is set.
					m_ttpAddr.Active = false;
					m_ttpAddr.Active = true;
					strShortDesc = brwsAddr.ShortDescription;
				}
				// else do nothing
			}
			// else do nothing
		}
		// else do nothing
		
		if( strShortDesc == null )
		{
			// With no address selected, all tooltip text is removed so nothing from an earlier
			// item remains.
			m_ttpAddr.RemoveAll();
		}
		else
		{
			m_ttpAddr.SetToolTip( lBox, strShortDesc );
		}
	}
	
	
	/// <summary>
	/// Handles the MeasureItem event
	/// </summary>
	/// <param name="sender">the sender</param>
	/// <param name="e">the event arguments</param>
	private void OnMeasureItem_lbxGen( object sender, MeasureItemEventArgs e )
	{
		ListBox lBox = sender as ListBox;
		if( lBox != null )
		{
			Size itemSize = GetItemSize( lBox, e.Index, e.Graphics );
			e.ItemWidth = itemSize.Width;
			e.ItemHeight = itemSize.Height;
		}
		// else do nothing
	}
	
	
	/// <summary>
	/// Handles the DrawItem event
	/// </summary>
	/// <param name="sender">the sender</param>
	/// <param name="e">the event arguments</param>
	private void OnDrawItem_lbxGen( object sender, DrawItemEventArgs e )
	{
		ListBox lBox = sender as ListBox;
		if( lBox != null )
		{
			Graphics grfx = e.Graphics;
			Rectangle bounds = e.Bounds;
			
			// Index is -1 when the ListBox paints with no item, for example while it is empty;
			// then only the background is filled.
			if( e.Index >= 0 )
			{
				string itemString = lBox.Items[e.Index].ToString();

				Color bgColor = Color.Empty;
				Color fgColor = Color.Empty;
				if( (e.State & DrawItemState.Selected) == DrawItemState.Selected )
				{
					bgColor = CXUITheme.Colors.Highlight.Value;
					fgColor = CXUITheme.Colors.HighlightText.Value;
				}
				else
				{
					bgColor = lBox.BackColor;
					// The disabled color applies when this control, not the ListBox, is disabled;
					// selected items keep the theme highlight either way.
					if( Enabled )
					{
						fgColor = lBox.ForeColor;
					}
					else
					{
						fgColor = m_colDisabled;
					}
				}

				using( SolidBrush backgroundBrush = new SolidBrush(bgColor) )
				{
					grfx.FillRectangle( backgroundBrush, bounds );
				}

				using( SolidBrush textBrush = new SolidBrush(fgColor) )
				{
					grfx.DrawString( itemString, lBox.Font, textBrush, bounds.X, bounds.Y );
				}
			}
			else
			{
				if( (bounds.Width > 0) && (bounds.Height > 0) )
				{
					using( SolidBrush backgroundBrush = new SolidBrush(lBox.BackColor) )
					{
						grfx.FillRectangle(  backgroundBrush, bounds );
					}
				}
				// else nothing really to draw
			}
		}
		// else do nothing
	}
	
	
	/// <summary>
	/// Processes the ColorsChangedEvent event
	/// </summary>
	/// <param name="sender">the sender</param>
	/// <param name="e">the event arguments</param>
	private void OnColorsChangedEvent_Theme( object sender, EventArgs e )
	{
		SetUIColors();
	}
	
	
	/// <summary>
	/// Processes the StandardAppFontChanged event
	/// </summary>
	/// <param name="sender">the sender</param>
	/// <param name="e">the event arguments</param>
	private void OnStandardAppFontChanged_Theme( object sender, EventArgs e )
	{
		SetMenuFont();
	}
	
	
	/// <summary>
	/// Processes the Opening event of Favorites ContextMenu
	/// </summary>
	/// <param name="sender">the sender</param>
	/// <param name="e">the CancelEventArgs</param>
	private void OnOpening_ctmFixed( object sender, CancelEventArgs e )
	{
		bool bHasFavItems = (m_lbxFavorites.Items.Count > 0);
		// A browser view counts as available when its current address text is non-empty.
		bool bIsBrowserViewAvailable = !String.IsNullOrEmpty(m_browser.CurrentAddressText);
		
		m_tsiFavsInNewPage.Enabled	= bHasFavItems;
		m_tsiFavsInExtBrws.Enabled	= bHasFavItems;
		
		m_tsiFavsAppend.Enabled		= bIsBrowserViewAvailable;
		// Insert needs both a current address to add and an existing item to insert before. Reset
		// is not touched here, so it stays enabled even on an empty list.
		m_tsiFavsInsert.Enabled		= bIsBrowserViewAvailable? bHasFavItems : false;
		m_tsiFavsEdit.Enabled		= bHasFavItems;
		m_tsiFavsDelete.Enabled		= bHasFavItems;
		
		m_tsiFavsClear.Enabled		= bHasFavItems;
		
		// The item is captured when the menu opens, because selection tracks the mouse. All three
		// menus share this field. It stays null when nothing is selected, and the In New Page and
		// External Browser handlers then do nothing.
		m_brwsAddrForCtxMnu = null;
		if( bHasFavItems )
		{
			m_brwsAddrForCtxMnu = m_lbxFavorites.SelectedItem as BrowserAddress;
		}
		// else do nothing
	}
	
	
	/// <summary>
	/// Processes the Opening event of Visited ContextMenu
	/// </summary>
	/// <param name="sender">the sender</param>
	/// <param name="e">the CancelEventArgs</param>
	private void OnOpening_ctmVisited( object sender, CancelEventArgs e )
	{
		bool bHasItems = (m_lbxVisited.Items.Count > 0);
		m_tsiVisitedInNewPage.Enabled	= bHasItems;
		m_tsiVisitedInExtBrws.Enabled	= bHasItems;
		m_tsiVisitedClear.Enabled		= bHasItems;
		
		m_brwsAddrForCtxMnu = null;
		if( bHasItems )
		{
			m_brwsAddrForCtxMnu = m_lbxVisited.SelectedItem as BrowserAddress;
		}
		// else do nothing
	}
	
	
	/// <summary>
	/// Processes the Opening event of Closed ContextMenu
	/// </summary>
	/// <param name="sender">the sender</param>
	/// <param name="e">the CancelEventArgs</param>
	private void OnOpening_ctmClosed( object sender, CancelEventArgs e )
	{
		bool bHasItems = (m_lbxClosed.Items.Count > 0);
		m_tsiClosedInExtBrws.Enabled	= bHasItems;
		m_tsiClosedClear.Enabled		= bHasItems;
		
		m_brwsAddrForCtxMnu = null;
		if( bHasItems )
		{
			m_brwsAddrForCtxMnu = m_lbxClosed.SelectedItem as BrowserAddress;
		}
		// else do nothing
	}
	
	
	/// <summary>
	/// Processes the Click event on tsiInNewPage
	/// </summary>
	/// <param name="sender">the sender</param>
	/// <param name="e">the EventArgs</param>
	private void OnClick_tsiInNewPage( object sender, EventArgs e )
	{
		if( m_brwsAddrForCtxMnu != null )
		{
			m_browser.ShowNewBrowserView( m_brwsAddrForCtxMnu.AbsUrl );
		}
		// else do nothing
	}
	
	
	/// <summary>
	/// Processes the Click event on tsiInExtBrws
	/// </summary>
	/// <param name="sender">the sender</param>
	/// <param name="e">the EventArgs</param>
	private void OnClick_tsiInExtBrws( object sender, EventArgs e )
	{
		if( m_brwsAddrForCtxMnu != null )
		{
			CXEnvironment.ShowWebPageExternal(
						m_brwsAddrForCtxMnu.AbsUrl
			);
		}
		// else do nothing
	}
	
	
	/// <summary>
	/// Processes the Click event on tsiAppend
	/// </summary>
	/// <param name="sender">the sender</param>
	/// <param name="e">the EventArgs</param>
	private void OnClick_tsiAppend( object sender, EventArgs e )
	{
		m_browser.InsertToFavorites( -1 );
	}
	
	
	/// <summary>
	/// Processes the Click event on tsiInsert
	/// </summary>
	/// <param name="sender">the sender</param>
	/// <param name="e">the EventArgs</param>
	private void OnClick_tsiInsert( object sender, EventArgs e )
	{
		int index = -1;
		if( m_brwsAddrForCtxMnu != null )
		{
			// IndexOf gives -1 when the captured item is no longer in the list, and -1 is also
			// passed when nothing was captured.
			index = m_lbxFavorites.Items.IndexOf( m_brwsAddrForCtxMnu );
		}
		// else do nothing
		
		m_browser.InsertToFavorites( index );
	}
	
	
	/// <summary>
	/// Processes the Click event on tsiEdit
	/// </summary>
	/// <param name="sender">the sender</param>
	/// <param name="e">the EventArgs</param>
	private void OnClick_tsiEdit( object sender, EventArgs e )
	{
		// Uses the live selection, not the item captured when the menu opened.
		int itemIndex = m_lbxFavorites.SelectedIndex;
		
		List<BrowserAddress> addrList = GetFixedAddresses();
		if( (itemIndex >= 0) && (itemIndex < addrList.Count) )
		{
			// The editor receives a fresh list holding the same address objects. The index comes
			// from the ListBox but is used in addrList, so it points at the same entry only while
			// every item is a BrowserAddress, because GetFixedAddresses skips others.
			BrowserAddressEditor dlg = new BrowserAddressEditor( addrList, itemIndex );
			dlg.ShowDialog( CXWinApplication.CurrentApplication.StartWindow );
		}
		// else do nothing
	}
	
	
	/// <summary>
	/// Processes the Click event on tsiDelete
	/// </summary>
	/// <param name="sender">the sender</param>
	/// <param name="e">the EventArgs</param>
	private void OnClick_tsiDelete( object sender, EventArgs e )
	{
		int itemIndex = m_lbxFavorites.SelectedIndex;
		if( (itemIndex >= 0) && (itemIndex < m_lbxFavorites.Items.Count) )
		{
			// Removes at once without a confirmation prompt, unlike Reset and Clear, using the
			// live selection.
			m_lbxFavorites.Items.RemoveAt( itemIndex );
		}
		// else do nothing
	}
	
	
	/// <summary>
	/// Processes the Click event on tsiResetToStn
	/// </summary>
	/// <param name="sender">the sender</param>
	/// <param name="e">the EventArgs</param>
	private void OnClick_tsiResetToStn( object sender, EventArgs e )
	{
		string msg = CXResMan.RM.GetString("msgBrwsAddrCtxMnuResetToStn");
		string itemDesktop = CXResMan.RM.GetString("ctlAddrToolWinFavs");
		msg = String.Format( msg, itemDesktop );
		
		string hint = CXResMan.RM.GetString("msgConfirmIrreversibleDeleteHnt");

		// show info
		CXDialogResult result = CXMessageBox.ShowMessage(
										CXIconType.Warning,
										msg,
										hint,
										CXMessageType.OKCancel,
										null
									);

		if( result.DlgResult == DialogResult.OK )
		{
			// Runs only after OK. The standard list is added with AddRange, so it does not pass
			// through the duplicate check in AddAddrToList.
			m_lbxFavorites.Items.Clear();
			
			BrowserAddress[] stdFixAddrList = m_browser.GetStandardFixedAddrList().ToArray();
			m_lbxFavorites.Items.AddRange( stdFixAddrList );
		}
		// else do nothing
	}
	
	
	/// <summary>
	/// Processes the Click event on tsiClear
	/// </summary>
	/// <param name="sender">the sender</param>
	/// <param name="e">the EventArgs</param>
	private void OnClick_tsiClear( object sender, EventArgs e )
	{
		ToolStripMenuItem tsi = sender as ToolStripMenuItem;
		if( tsi != null )
		{
			string itemDesktop = "";
			ListBox lBox = null;
			
			// Dispatches on the menu item Name, so these strings must match the names set in
			// L_Init. An unmatched name still shows the prompt, but nothing is cleared because
			// lBox stays null.
			switch( tsi.Name )
			{
				case "tsiFavsClear" :
					itemDesktop = CXResMan.RM.GetString("ctlAddrToolWinFavs");
					lBox = m_lbxFavorites;
					break;
				
				case "tsiVisitedClear" :
					itemDesktop = CXResMan.RM.GetString("ctlAddrToolWinVisited");
					lBox = m_lbxVisited;
					break;
					
				case "tsiClosedClear" :
					itemDesktop = CXResMan.RM.GetString("ctlAddrToolWinClosed");
					lBox = m_lbxClosed;
					break;
			}
			
			string msg = CXResMan.RM.GetString("msgBrwsAddrCtxMnuClearList");
			msg = String.Format( msg, itemDesktop );
			
			string hint = CXResMan.RM.GetString("msgConfirmIrreversibleDeleteHnt");
			
			// show info
			CXDialogResult result = CXMessageBox.ShowMessage(
											CXIconType.Warning,
											msg,
											hint,
											CXMessageType.OKCancel,
											null
										);
			
			if( (result.DlgResult == DialogResult.OK) && (lBox != null) )
			{
				lBox.Items.Clear();
			}
			// else do nothing
		}
		// else do nothing
	}
	
	
	/// <summary>
	/// Fires the AddressSelected event
	/// </summary>
	/// <param name="anAbsUrl">the absolute URL</param>
	/// <param name="newPage">true if the address opens in a new page</param>
	private void FireAddressSelected( string anAbsUrl, bool newPage )
	{
		AddressSelectedEventArgs e = new AddressSelectedEventArgs( anAbsUrl, newPage );
		OnAddressSelectedEvent( e );
	}
	
	
	/// <summary>
	/// Fires the AddressSelected event
	/// </summary>
	/// <param name="e">the AddressSelectedEventArgs</param>
	private void OnAddressSelectedEvent( AddressSelectedEventArgs e )
	{
		if( AddressSelected != null )
		{
			AddressSelected( this, e );
		}
		// else do nothing
	}
	
}// class AddrToolControl

}// namespace Valrozo.Ctls.Browser
