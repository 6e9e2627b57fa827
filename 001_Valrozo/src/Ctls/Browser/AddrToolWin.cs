/*
 * Shows a drop-down of browser addresses with three exclusive tab buttons (favorites, visited,
 * closed pages) and a hosted AddrToolControl that shows the list for the current mode. A table
 * layout with five columns puts the three buttons and two separators in the first row and the
 * control, spanning all five columns, in the second. The m_dontCloseDDWin flag is set on a tab
 * mouse-down and while a context menu opens. OnClosing reads it to cancel the next close and then
 * always clears it, so switching tabs or using a context menu does not close the window. The
 * public methods only forward address data to the hosted control. Theme handlers are added in
 * L_Init and removed in Dispose.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Theme;
using static Valrozo.CYREZA.CXResMan;

namespace Valrozo.Ctls.Browser {

  public class AddrToolWin : ToolStripDropDown {
    // we hold our browser window for the address control
    private Valrozo.Ctls.TWin.Browser m_browser;
    // toggle buttons to switch the automatic address lists
    private ToolStripButton m_tsbtnFavorites;
    private ToolStripButton m_tsbtnVisited;
    private ToolStripButton m_tsbtnClosed;
    // our combined address list control
    private AddrToolControl m_addrToolCtl;
    // flag to mark the toggling mode of the tool strip buttons, because they have stopped drop down windows otherwise from closing
    private bool m_dontCloseDDWin;
        
    public AddrToolWin( Valrozo.Ctls.TWin.Browser aBrwsWin) {
      m_browser = aBrwsWin;
      L_Init();
    }
    
    private void L_Init() {
      
      this.SuspendLayout();
      
      // adjust layout
      this.LayoutStyle = ToolStripLayoutStyle.Table;
      // Because LayoutStyle was just set to Table, LayoutSettings is a TableLayoutSettings here;
      // that lets the column span be set on the host further down.
      TableLayoutSettings layout = (TableLayoutSettings)LayoutSettings;
      layout.ColumnCount = 5;
      layout.RowCount = 2;
      SetPadding();
      
      m_tsbtnFavorites = new ToolStripButton();
      m_tsbtnVisited = new ToolStripButton();
      m_tsbtnClosed = new ToolStripButton();
      
      m_tsbtnFavorites.Name = "btnFixed";     
      m_tsbtnFavorites.Text = RM.GetString( "ctlAddrToolWinFavs");
      m_tsbtnFavorites.DisplayStyle = ToolStripItemDisplayStyle.Text;
      m_tsbtnFavorites.Checked = true;
      m_tsbtnFavorites.Click += new EventHandler( OnClick_tsButton);
      m_tsbtnFavorites.MouseDown += new MouseEventHandler( OnMouseDown_tsTabBtn);
      Items.Add( m_tsbtnFavorites);
      Items.Add( new ToolStripSeparator());
      
      m_tsbtnVisited.Name = "btnVisited";      
      m_tsbtnVisited.Text = RM.GetString( "ctlAddrToolWinVisited");
      m_tsbtnVisited.DisplayStyle = ToolStripItemDisplayStyle.Text;
      m_tsbtnVisited.Click += new EventHandler( OnClick_tsButton);
      m_tsbtnVisited.MouseDown += new MouseEventHandler( OnMouseDown_tsTabBtn);
      Items.Add( m_tsbtnVisited);
      Items.Add( new ToolStripSeparator());
      
      m_tsbtnClosed.Name = "btnClosed";      
      m_tsbtnClosed.Text = RM.GetString( "ctlAddrToolWinClosed");
      m_tsbtnClosed.DisplayStyle = ToolStripItemDisplayStyle.Text;
      m_tsbtnClosed.Click += new EventHandler( OnClick_tsButton);
      m_tsbtnClosed.MouseDown += new MouseEventHandler( OnMouseDown_tsTabBtn);
      Items.Add( m_tsbtnClosed);
      
      // GetAddrToolControl also assigns m_addrToolCtl, so it has to run before the event wiring
      // below uses that field.
      ToolStripControlHost cHost = GetAddrToolControl();
      Items.Add( cHost);
      layout.SetColumnSpan( cHost, 5);
      
      m_addrToolCtl.AddressSelected += new AddressSelectedEventHandler( OnAddressSelected_addrToolCtl);
      // Each of the three context menus shares the same handlers: opening keeps the drop-down
      // open, opened locks the tabs and list, and closed unlocks them and closes the drop-down.
      m_addrToolCtl.ContextMenuFavorites.Opening += new CancelEventHandler( OnOpening_ContextMenu);
      m_addrToolCtl.ContextMenuFavorites.Opened += new EventHandler( OnOpened_ContextMenu);
      m_addrToolCtl.ContextMenuFavorites.Closed += new ToolStripDropDownClosedEventHandler( OnClosed_ContextMenu);
      m_addrToolCtl.ContextMenuVisited.Opening += new CancelEventHandler( OnOpening_ContextMenu);
      m_addrToolCtl.ContextMenuVisited.Opened += new EventHandler( OnOpened_ContextMenu);
      m_addrToolCtl.ContextMenuVisited.Closed += new ToolStripDropDownClosedEventHandler( OnClosed_ContextMenu);
      m_addrToolCtl.ContextMenuClosed.Opening += new CancelEventHandler( OnOpening_ContextMenu);
      m_addrToolCtl.ContextMenuClosed.Opened += new EventHandler( OnOpened_ContextMenu);
      m_addrToolCtl.ContextMenuClosed.Closed += new ToolStripDropDownClosedEventHandler( OnClosed_ContextMenu);
      
      Renderer = CXUITheme.ToolStrips.GetToolStripRenderer( CXToolStripWinType.SubWin);
      
      SetUIColors();
      SetMenuFont();
      
      AutoSize = true;
      ShowItemToolTips = false;
      
      this.ResumeLayout( false);
      this.PerformLayout();
      
      // set default mode
      m_addrToolCtl.CurrentMode = AddrToolControl.Mode.Favorites;
      
      // The panel follows theme changes for as long as it exists. These handlers are removed in
      // Dispose.
      CXUITheme.SInst.StandardAppFontChanged += new EventHandler( OnStandardAppFontChanged_Theme);
      CXUITheme.SInst.ColorsChangedEvent += new EventHandler( OnColorsChangedEvent_Theme);
      CXUITheme.SInst.ToolStripStyleChanged += new EventHandler( OnToolStripStyleChanged_Theme);
    }
    
    private ToolStripControlHost GetAddrToolControl() {
      m_addrToolCtl = new AddrToolControl( m_browser);
      ToolStripControlHost cHost = new ToolStripControlHost( m_addrToolCtl);
      cHost.AutoSize = true;
      cHost.Margin = new Padding( 0);
      cHost.Padding = new Padding( 0);
      return cHost;
    }

    private void SetMenuFont() {
      if (  Font !=  CXUITheme.Fonts.AppMenuFont) {
        Font = CXUITheme.Fonts.AppMenuFont;
      }      
    }
    
    private void SetUIColors() {
      
    }
    
    /// <summary>
    /// Returns true only when the padding actually changed, so the caller can tell whether a new
    /// layout follows. Horizontal and vertical orientation use different theme pad values.
    /// </summary>
    private bool SetPadding() {
      bool change = false;
      Padding padd = Padding.Empty;
      if ( Orientation == System.Windows.Forms.Orientation.Horizontal) {
        padd = new Padding( CXUITheme.ToolStrips.SubWinToolbar.HorizontalHPad, CXUITheme.ToolStrips.SubWinToolbar.HorizontalVPad, CXUITheme.ToolStrips.SubWinToolbar.HorizontalHPad, CXUITheme.ToolStrips.SubWinToolbar.HorizontalVPad);
      } else {
        padd = new Padding( CXUITheme.ToolStrips.SubWinToolbar.VerticalHPad, CXUITheme.ToolStrips.SubWinToolbar.VerticalVPad, CXUITheme.ToolStrips.SubWinToolbar.VerticalHPad, CXUITheme.ToolStrips.SubWinToolbar.VerticalVPad);
      }
      
      if ( !Padding.Equals ( padd)) {
        Padding = padd;
        change = true;
      }
      
      return change;
    }
    
    // public accessors
    public void SetNewVisitedAddress( string aTitle, string anAbsUrl) {
      m_addrToolCtl.AddAddress( aTitle, anAbsUrl, AddrToolControl.Mode.Visited);
    }

    public void UpdatedVisitedTitle( string aTitle, string anAbsUrl) {
      m_addrToolCtl.UpdateVisitedTitle( aTitle, anAbsUrl);
    }
    
    public void SetClosedPageAddress( string aTitel, string anAbsUrl) {
      m_addrToolCtl.AddAddress( aTitel, anAbsUrl, AddrToolControl.Mode.Closed);
    }
    
    public void InsertToFavorites( string aTitel, string anAbsUrl, int anIndex) {
      m_addrToolCtl.InsertToFavorites( aTitel, anAbsUrl, anIndex);
    }
    
    public List< BrowserAddress> GetFixedAddresses() {
      return m_addrToolCtl.GetFixedAddresses();
    }
    
    public void SetFixedAddresses( List< BrowserAddress> anAddrList) {      
      m_addrToolCtl.SetFixedAddresses( anAddrList);
    }
    
    // overrides
    protected override void OnOpening( CancelEventArgs e) {
      // The list is made as wide as the first row of items plus 50 pixels, and half as tall,
      // rounded up. For example, if the first five items are 60, 6, 50, 6 and 55 wide, the width
      // is 177+50=227 and the height is ceil(113.5)=114. If there are four items or fewer, only
      // the three button widths are summed. Selections are cleared on each opening.
      base.OnOpening( e);
      int width = 0;
      if ( Items.Count > 4) {
        for ( int i = 0; i < 5; ++i) {
          width += Items[ i].Width;
        }        
      } else {
        width = m_tsbtnFavorites.Width
              + m_tsbtnVisited.Width
              + m_tsbtnClosed.Width;        
      }
      width += 50;
      m_addrToolCtl.Width = width;
      m_addrToolCtl.Height = (int)Math.Ceiling( width / 2f);
      m_addrToolCtl.ClearSelections();
    }

    protected override void OnOpened( EventArgs e) {
      base.OnOpened (e);
    }

    protected override void Dispose( bool disposing) {
      if ( disposing) {
        // Removing a new delegate instance still works, because delegates compare equal by target
        // and method; this releases the theme singleton's reference to this window.
        CXUITheme.SInst.StandardAppFontChanged -= new EventHandler( OnStandardAppFontChanged_Theme);
        CXUITheme.SInst.ColorsChangedEvent -= new EventHandler( OnColorsChangedEvent_Theme);
        CXUITheme.SInst.ToolStripStyleChanged -= new EventHandler( OnToolStripStyleChanged_Theme);
      }
      base.Dispose( disposing);
    }

    protected override void OnClosing( ToolStripDropDownClosingEventArgs e) {
      // A pending flag cancels exactly one close request, because the flag is cleared below
      // whatever the outcome. Context menus are only force-closed when the drop-down really
      // closes.
      if ( m_dontCloseDDWin) {
        e.Cancel = true;
      }
      // if not canceled, we (force) close our context menu
      if ( !e.Cancel) {
        if ( m_addrToolCtl.ContextMenuFavorites.Visible) {
          m_addrToolCtl.ContextMenuFavorites.Close();      
        }
        if ( m_addrToolCtl.ContextMenuVisited.Visible) {
          m_addrToolCtl.ContextMenuVisited.Close();        
        }
        if ( m_addrToolCtl.ContextMenuClosed.Visible) {
          m_addrToolCtl.ContextMenuClosed.Close();        
        }
      }
      m_dontCloseDDWin = false;
      base.OnClosing( e);
    }

    
    // event handlers
    private void OnAddressSelected_addrToolCtl( object sender, AddressSelectedEventArgs e) {
      // Choosing an address closes the drop-down with ItemClicked as the reason.
      Close( ToolStripDropDownCloseReason.ItemClicked);
    }
    
    private void OnClick_tsButton( object sender, EventArgs e) {
      ToolStripButton btn = sender as ToolStripButton;
      if ( btn != null) {
        // Favorites, named "btnFixed", falls through to the default branch, as does any other
        // name. Each branch checks one button, unchecks the other two and switches the control to
        // the matching mode.
        switch ( btn.Name) {
          case "btnVisited" :
          m_tsbtnFavorites.Checked = false;
          m_tsbtnClosed.Checked    = false;
          m_tsbtnVisited.Checked   = true;
          m_addrToolCtl.CurrentMode = AddrToolControl.Mode.Visited;
          break;
          
          case "btnClosed" :
          m_tsbtnFavorites.Checked = false;
          m_tsbtnVisited.Checked   = false;
          m_tsbtnClosed.Checked    = true;
          m_addrToolCtl.CurrentMode = AddrToolControl.Mode.Closed;
          break;
          
          default :
          m_tsbtnVisited.Checked = false;
          m_tsbtnClosed.Checked  = false;
          m_tsbtnFavorites.Checked = true;
          m_addrToolCtl.CurrentMode = AddrToolControl.Mode.Favorites;
          break;
        }
      }
    }
    
    private void OnMouseDown_tsTabBtn( object sender, MouseEventArgs e) {
      // Mouse-down comes before the close that a click on an item would start, so setting the flag
      // here lets OnClosing cancel that close and keep the window open while the tab changes.
      m_dontCloseDDWin = true;
    }
    
    private void OnOpening_ContextMenu( object sender, CancelEventArgs e) {
      m_dontCloseDDWin = true;      
    }

    private void OnOpened_ContextMenu( object sender, EventArgs e) {
      // While a context menu is open, the list and tab buttons are disabled, and the flag is set
      // again in case the opening already used it up.
      m_addrToolCtl.Enabled = false;
      m_tsbtnFavorites.Enabled = false;
      m_tsbtnVisited.Enabled = false;
      m_tsbtnClosed.Enabled = false;      
      m_dontCloseDDWin = true;
    }
    
    private void OnClosed_ContextMenu( object sender, ToolStripDropDownClosedEventArgs e) {
      m_addrToolCtl.Enabled = true;
      m_tsbtnFavorites.Enabled = true;
      m_tsbtnVisited.Enabled = true;
      m_tsbtnClosed.Enabled = true;
      // The flag is cleared before Close so this close is not cancelled; the drop-down then closes
      // with the same reason as the context menu.
      m_dontCloseDDWin = false;
      Close( e.CloseReason);
    }
    
    private void OnStandardAppFontChanged_Theme( object sender, EventArgs e) {
      SetMenuFont();
    }
    
    private void OnColorsChangedEvent_Theme( object sender, EventArgs e) {
      SetUIColors();
    }

    private void OnToolStripStyleChanged_Theme( object sender, EventArgs e) {
      // When the padding is unchanged, nothing else triggers a new layout, so Invalidate(true)
      // repaints the window and its children with the new renderer.
      this.Renderer = CXUITheme.ToolStrips.GetToolStripRenderer( CXToolStripWinType.SubWin);
      if ( SetPadding()) {
      
      } else {
        Invalidate( true);
      }
    }

  }
} // namespace Valrozo.Ctls.Browser
