/*
 * Shows the browser's current address in a toolbar text box and lets the user start navigation
 * from it. Construction creates the text box, hooks its KeyDown, applies theme colors and
 * subscribes to theme color changes. L_Dispose removes both hooks before dropping the browser
 * reference. SetAbsoluteUrl pushes the loaded page's address in, and perform does nothing.
 * Pressing Return with text asks the browser to perform NavigateTo, and any other key clears the
 * browser's current link name.
 */
using System.Windows.Forms;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Ctls.ToolStrip;

using Valrozo.Ctls.TWin;

namespace Valrozo.Ctls.Browser {

  /// <summary>Browser command controls menu items and toolbar icons that become
  /// highlighted for corresponding navigation operation.
  /// 
  /// </summary>
  public class UrlCmd: CXExpandedCommand {

    #region Fields
    /// <summary>
    /// Browser window that receives NavigateTo requests and link-name resets from the key handler;
    /// set to null in L_Dispose.
    /// </summary>
    Valrozo.Ctls.TWin.Browser   m_browser;
    #endregion


    #region Construction and Destruction
    public UrlCmd(Valrozo.Ctls.TWin.Browser aBrwsWin) {
      m_browser = aBrwsWin;
      L_Init();
    }
    #endregion


    #region Base Class Overrides

    public override void L_Dispose() {
      
      if (!L_IsDisposed) {
        // The theme singleton holds this command through the event, so without this removal it
        // would keep the command alive and keep recoloring its item.
        CXUITheme.SInst.ColorsChangedEvent -= new System.EventHandler(OnColorsChangedEvent_Theme);

        if (ToolStripItem != null) {
          // TSTextBox is an 'as' cast and is null for any item that is not a ToolStripTextBox, so
          // the handler is removed only from the text box built in InitToolStripItem.
          ToolStripTextBox   tsItem = TSTextBox;
          if (tsItem != null) {
            tsItem.KeyDown -= new KeyEventHandler(OnKeyDown_tsItem);
          }
        }
        
        m_browser = null;
        base.L_Dispose();
      }
    }
    #endregion

 
    #region Methods
    private void L_Init() {
      Name = "cmdBrowserUrl";
      Text = "";
      ShortDesc = CXResMan.RM.GetString("cmdBrowserUrlTTTxt");

      InitToolStripItem();

      // Subscribed after the item exists, so a color change always finds an item to paint.
      CXUITheme.SInst.ColorsChangedEvent += new System.EventHandler(OnColorsChangedEvent_Theme);
    }


    private void InitToolStripItem() {
      string   itemName = "ts_" + Name;

      ToolStripTextBox tsItem = new ToolStripTextBox(itemName);
      // AutoSize is off so the fixed 160 x 21 size set below is kept.
      tsItem.AutoSize = false;
      tsItem.Margin = new Padding(1, 1, 1, 1);
      tsItem.Size = new System.Drawing.Size(160, 21);
      tsItem.KeyDown += new KeyEventHandler(OnKeyDown_tsItem);

      SetToolStripItem(tsItem);

      SetUIColors();
    }


    private void SetUIColors() {
      ToolStripItem  tsItem = ToolStripItem;
      if (tsItem != null) {
        tsItem.BackColor = CXUITheme.Colors.TextEditGen.Value;
        tsItem.ForeColor = CXUITheme.Colors.TextEditGenText.Value;
      }
    }


    #endregion


    #region Props
    public string Url {
      // Reads the text box directly, so it returns whatever the user has typed, not necessarily
      // the address of the loaded page.
      get {return ToolStripItem.Text;}
    }

    #endregion


    #region Overridables
    public override void perform() {
      // Fot browser Url, there is currently nothing todo.
    }


    /// <summary>Absolute url of current page for display.
    /// 
    /// </summary>
    /// <param name="anAbsoluteUrl"></param>
    public void SetAbsoluteUrl(string anAbsoluteUrl) {

      string   lUrl = anAbsoluteUrl;
      // Both null and the browser's empty-page address show as a blank box.
      if ((lUrl == null) || (lUrl == BrowserView.EMPTYPAGE_URL)) {
        lUrl = "";
      }

      TSTextBox.Text = lUrl;
    }

    #endregion
    #region Convenient props


    internal ToolStripTextBox TSTextBox {
      get {return ToolStripItem as ToolStripTextBox;}
    }


    #endregion


    #region Events
    private void OnKeyDown_tsItem(object sender, KeyEventArgs e) {
      if (e.KeyCode == Keys.Return) {
        // Stops the Return from going on to the text box as a KeyPress.
        e.SuppressKeyPress = true;

        string   lUrl = TSTextBox.Text;
        // Empty text starts no navigation; only the command type is passed, not the text.
        if (!string.IsNullOrEmpty(lUrl)) {
          m_browser.Perform(CmdType.NavigateTo);
        }

      } else {
        // Clear link name on key down on Url box.
        // Link name, the name of the component that referes the url (if any)
        // .. will no longer be valid.

        m_browser.CurrentLinkName = "";
      }
    }


    private void OnColorsChangedEvent_Theme(object sender, System.EventArgs e) {
      SetUIColors();
    }

    #endregion


  }
}
