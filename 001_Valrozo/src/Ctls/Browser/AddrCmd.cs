/*
 * Toolbar command for a browser window that shows an address tool window as the drop-down of a
 * button with no arrow. Construction sets the tooltip and builds the button with an AddrToolWin
 * bound to the browser. The public methods pass navigation, title, closed-page and favorites
 * updates, and the fixed-address list, on to that window. Each one finds the window through
 * GetAddrToolWin. When the tool strip item is not a drop-down button holding an AddrToolWin, they
 * silently do nothing, and GetFixedAddresses returns an empty list.
 */
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using Valrozo.Ctls.Browser;
using Valrozo.Ctls.TWin;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Ctls;

namespace Valrozo.Ctls.Browser {
  public class AddrCmd:CXExpandedCommand {
    
    private  Valrozo.Ctls.TWin.Browser        m_browser;
        
    public AddrCmd(Valrozo.Ctls.TWin.Browser aBrwsWin) : base() {
      
      // Must be set before L_Init, because InitToolStripItem passes it to the new AddrToolWin.
      m_browser = aBrwsWin;      
      L_Init();
    }
    
    public override void L_Dispose() {
      if(!L_IsDisposed) {
        
        m_browser = null;
        
        base.L_Dispose();
      }
    }
    
    private void L_Init() {
  
      Name = "cmdBrowserAdrCtl";
      ImageName    = "imIcoStar#it#";
      Text           = "";
      ShortDesc     = CXResMan.RM.GetString("cmdBrowserAdrCtlTTTxt");
      
      InitToolStripItem();
    }
    
    private void InitToolStripItem() {
      
      // For this command the item name is "ts_cmdBrowserAdrCtl".
      string itemName = "ts_" + Name;
        
      ToolStripDropDownButton tsItem = new ToolStripDropDownButton(itemName);
        
      tsItem.ShowDropDownArrow = false;
      // BelowLeft opens the window under the button and extends it to the button's left.
      tsItem.DropDownDirection = ToolStripDropDownDirection.BelowLeft;
        
      tsItem.DropDown = new AddrToolWin(m_browser);
        
      SetToolStripItem(tsItem);
    }

    
    public override void perform() {
      
    }
    
    public void SetNavigatedTo(string aTitle, string anAbsoluteUrl) {
      
      AddrToolWin addrWin = GetAddrToolWin();
      
      if(addrWin!=null) {
        addrWin.SetNewVisitedAddress(aTitle, anAbsoluteUrl);
      }
    }
    
    public void UpdateVisitedTitle(string aTitle, string anAbsoluteUrl) {
      
      AddrToolWin addrWin = GetAddrToolWin();
      
      if(addrWin!=null) {
      
        addrWin.UpdatedVisitedTitle(aTitle, anAbsoluteUrl);
      }
    }
    
    public void SetPageClosed(string aTitle, string anAbsoluteUrl) {
      AddrToolWin addrWin = GetAddrToolWin();
      
      if(addrWin!=null) {
        addrWin.SetClosedPageAddress(aTitle, anAbsoluteUrl);
      }
    }
    
    public void InsertToFavorites(string aTitle, string anAbsoluteUrl, int anIndex) {
      
      AddrToolWin addrWin = GetAddrToolWin();
      
      if(addrWin!=null) {
        addrWin.InsertToFavorites(aTitle, anAbsoluteUrl, anIndex);
      }
      
    }
    
    public List<BrowserAddress> GetFixedAddresses() {
      // Starts as an empty list, so callers get an empty list rather than nothing when no window
      // is found.
      List<BrowserAddress> fixedAddresses = new List<BrowserAddress>();
      
      AddrToolWin addrWin = GetAddrToolWin();
      
      if(addrWin!=null) {
        fixedAddresses = addrWin.GetFixedAddresses();
      }
      
      return fixedAddresses;
    }
    
    public void SetFixedAddresses(List<BrowserAddress> anAddrList) {
      
      AddrToolWin addrWin = GetAddrToolWin();
      
      if(addrWin!=null) {
        addrWin.SetFixedAddresses(anAddrList);
      }
    }
    
    /// <summary>
    /// Looks the window up from ToolStripItem on each call instead of caching it, so it always
    /// follows the item currently set.
    /// </summary>
    private AddrToolWin GetAddrToolWin() {
      
      AddrToolWin addrWin = null;
      
      ToolStripDropDownButton tsDrDwnBtn = ToolStripItem as ToolStripDropDownButton;
      
      if(tsDrDwnBtn!=null) {
        addrWin = tsDrDwnBtn.DropDown as AddrToolWin;
      }
      
      return addrWin;
    }
    
    
  }
}
