/*
 * Hosts a CustomWebBrowser that fills a tile window and keeps the tile's text in step with the
 * page title or address. Closing and moving take two stages. First, l_beforeClose or l_beforeMove
 * loads the blank page and returns false. Then a one-shot DocumentCompleted handler finishes the
 * removal or move through the owning Browser window's tile manager, and after a move the saved
 * address is loaded again. Navigate records a target address that stands in for the browser's URL
 * until navigation actually starts. l_close detaches the handlers, disposes the browser and raises
 * BrowserViewClosed.
 */
using System;
using System.Windows.Forms;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Utils;
using Valrozo.CYREZA.Dialog;
using Valrozo.CYREZA.Dialog.MessageBox;
using Valrozo.CYREZA.PropStore;
using Valrozo.CYREZA.Ctls;
using Valrozo.CYREZA.Ctls.Table;
using Valrozo.CYREZA.Ctls.Table.Model;
using Valrozo.CYREZA.Ctls.TWin;
using Valrozo.Ctls.TWin;
using Valrozo.Ctls;
using Valrozo.Ctls.ImageDevice;
using Valrozo.Ctls.Tools;
namespace Valrozo.Ctls.Browser
{
  /// <summary>
  /// Summary description for BrowserView.
  /// </summary>
  public class BrowserView : CXGenTileWin {
    /// <summary>
    /// The blank page counts as "no page" throughout: the URL getters return "" for it, and the
    /// tile text falls back to the empty-page title.
    /// </summary>
    internal static string EMPTYPAGE_URL = "about:blank";
    private System.ComponentModel.IContainer components = null;
    private Valrozo.Ctls.TWin.Browser m_browserWin;
    private CustomWebBrowser m_wbrMain;

    private string m_emptyPageTitle;
    /// <summary>
    /// Set by Navigate and cleared by the Navigating event. While it is null, ReadableTargetAddress
    /// reports the browser's current URL instead.
    /// </summary>
    private string m_targetAddress;
    /// <summary>
    /// State captured by l_beforeMove and used by OnMovingDocCompleted_wbrMain once the blank page
    /// has finished loading.
    /// </summary>
    private Valrozo.CYREZA.Ctls.TWin.CXMultiTileWin m_targetMTWForMove;
    private int m_targetIdxForMove;
    private string m_urlBeforeMove;
    // Events
    public event System.EventHandler BeforeBrowserViewClose;
    public event System.EventHandler BrowserViewClosed;

    public BrowserView(Valrozo.Ctls.TWin.Browser aBrowserWin)
      : base() {
      InitializeComponent();
      m_browserWin = aBrowserWin;
      L_Init();
    }

    protected override void Dispose(bool disposing) {
      if (disposing) {
        if (components != null) {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    #region Vom Designer generierter Code

    /// <summary>
    /// Erforderliche Methode für die Designerunterstützung.
    /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
    /// </summary>
    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
    }

    #endregion

    #region init

    private void L_Init() {
      m_targetAddress = null;
      m_emptyPageTitle = CXResMan.RM.GetString("twinBrwsEmptyPgTitle");
      // The browser options are read from the owning Browser window, so m_browserWin must be
      // assigned before L_Init runs; the constructor does this.
      m_wbrMain = new CustomWebBrowser(m_browserWin.SuppressScriptErrors);
      m_wbrMain.SetIsWebBrowserContextMenuEnabled(m_browserWin.UseIECtxMenus);
      this.SuspendLayout();
      //
      // m_wbrMain
      //
      m_wbrMain.Dock = DockStyle.Fill;
      m_wbrMain.DocumentTitleChanged += new System.EventHandler(this.OnDocumentTitleChanged_wbrMain);
      m_wbrMain.Navigated += new System.Windows.Forms.WebBrowserNavigatedEventHandler(this.OnNavigated_wbrMain);
      m_wbrMain.Navigating += new System.Windows.Forms.WebBrowserNavigatingEventHandler(this.OnNavigating_wbrMain);
      //
      // BrowserView
      //
      this.Name = "BrowserView";
      this.Text = m_emptyPageTitle;
      //
      this.Controls.AddRange(new System.Windows.Forms.Control[] { m_wbrMain });
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    #region properties

    public CustomWebBrowser Browser { get { return m_wbrMain; } }

    /// <summary>
    /// Uses Uri.ToString, the unescaped form suited to display, whereas CurrentAbsoluteUrl uses the
    /// escaped AbsoluteUri. Both return "" when there is no URL or the blank page is loaded.
    /// </summary>
    public string ReadableCurrentAbsoluteUrl {
      get {
        string aUrl = null;
        if (m_wbrMain.Url != null) {
          aUrl = m_wbrMain.Url.ToString();
        }
        if (aUrl == null || aUrl == EMPTYPAGE_URL)
          aUrl = "";
        return aUrl;
      }
    }

    public string CurrentAbsoluteUrl {
      get {
        string aUrl = null;
        if (m_wbrMain.Url != null) {
          aUrl = m_wbrMain.Url.AbsoluteUri;
        }
        if (aUrl == null || aUrl == EMPTYPAGE_URL)
          aUrl = "";
        return aUrl;
      }
    }

    /// <summary>
    /// There are three cases. A null target (no Navigate call, or navigation already started) gives
    /// the readable current URL. The blank page gives "". Any other value, including the "" that
    /// Navigate stores for a null address, is returned unchanged.
    /// </summary>
    internal string ReadableTargetAddress {
      get {
        if (m_targetAddress == null) {
          return ReadableCurrentAbsoluteUrl;
        } else if (m_targetAddress == EMPTYPAGE_URL) {
          return "";
        } else {
          return m_targetAddress;
        }
      }
    }

    internal string UrlBeforeMove {
      get { return m_urlBeforeMove; }
      set { m_urlBeforeMove = value; }
    }

    #endregion


    #region methods

    /// <summary>
    /// Stops current navigation, and invokes navigation to the specified Address.
    /// </summary>
    /// <param name="anAddress">The new target URL.</param>
    public void Navigate(string anAddress) {
      // Exceptions from stopping or starting navigation are shown in a system error box and are
      // not passed on to the caller.
      try {
        if (m_wbrMain.IsBusy) {
          m_wbrMain.CXStop();
        }
        m_targetAddress = anAddress;
        if (m_targetAddress == null)
          m_targetAddress = ""; // This is here, because BrowserView.ReadableTargetAddress returns "" only if the read value is "about:blank".
        m_wbrMain.CXNavigate(anAddress);
      } catch (Exception ex) {
        CXMessageBox.ShowSysExceptionError(ex);
      }
    }

    /// <summary>
    /// Performs the internal text resetting of the TabPage.
    /// Checks the WebBrowser's Document title value.
    /// If the TabPage text is set to the absolute path of currently loadet
    /// document.
    /// </summary>
    private void SetText() {
      // The document title wins; if it is empty, the readable URL is used. No URL or the blank
      // page then overrides both, so a blank page that has a title still shows the empty-page
      // title.
      if (String.IsNullOrEmpty(m_wbrMain.DocumentTitle)) {
        this.Text = this.ReadableCurrentAbsoluteUrl;
      } else {
        this.Text = m_wbrMain.DocumentTitle;
      }
      if (m_wbrMain.Url == null || m_wbrMain.Url.AbsoluteUri == EMPTYPAGE_URL) {
        this.Text = m_emptyPageTitle;
      }
    }

    #endregion

    #region sonstiges

    public override void setInnerFocus() { }

    /// <summary>
    /// When nothing is loaded, true lets the close go ahead at once, and BeforeBrowserViewClose is
    /// raised only on this path. Otherwise the blank page is loaded, and false defers the close
    /// until OnClosingDocCompleted_wbrMain removes the tile.
    /// </summary>
    public override bool l_beforeClose() {
      if (m_wbrMain.Url == null || m_wbrMain.Url.AbsoluteUri == EMPTYPAGE_URL) {
        FireBeforeBrowserViewCloseEvent();
        return true;
      }
      m_browserWin.BrowserViewClosing(this);
      // The handler is attached before navigation starts, so the blank page's completion cannot be
      // missed.
      m_wbrMain.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(OnClosingDocCompleted_wbrMain);
      m_wbrMain.CXNavigate(EMPTYPAGE_URL);
      return false;
    }

    /// <summary>
    /// Works like the deferred close. The current absolute URL is saved, the blank page is loaded,
    /// and OnMovingDocCompleted_wbrMain performs the move and reloads the saved URL in the new
    /// position. With nothing loaded, the move proceeds immediately.
    /// </summary>
    public override bool l_beforeMove(CXMultiTileWin aTargetMTWin, int aTargetIndex) {
      if (m_wbrMain.Url == null || m_wbrMain.Url.AbsoluteUri == EMPTYPAGE_URL) {
        return true;
      }
      m_urlBeforeMove = m_wbrMain.Url.AbsoluteUri;
      m_targetMTWForMove = aTargetMTWin;
      m_targetIdxForMove = aTargetIndex;
      m_wbrMain.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(OnMovingDocCompleted_wbrMain);
      m_wbrMain.CXNavigate(EMPTYPAGE_URL);
      return false;
    }

    /// <summary>
    /// The handlers are detached and loading is stopped before m_wbrMain is disposed and set to
    /// null, so later title or navigation events cannot reach SetText, which reads m_wbrMain.
    /// Removing a handler through a new delegate works because delegates compare by target and
    /// method. BrowserViewClosed is raised last.
    /// </summary>
    public override void l_close() {
      m_wbrMain.DocumentTitleChanged -= new System.EventHandler(OnDocumentTitleChanged_wbrMain);
      m_wbrMain.Navigated -= new System.Windows.Forms.WebBrowserNavigatedEventHandler(OnNavigated_wbrMain);
      m_wbrMain.Navigating -= new System.Windows.Forms.WebBrowserNavigatingEventHandler(OnNavigating_wbrMain);
      if (m_wbrMain.IsBusy) {
        m_wbrMain.CXStop();
      }
      m_browserWin = null;
      base.l_close();
      m_wbrMain.L_Dispose();
      m_wbrMain.Dispose();
      m_wbrMain = null;
      GC.Collect();
      FireBrowserViewClosedEvent();
    }

    private void OnDocumentTitleChanged_wbrMain(object sender, EventArgs e) {
      SetText();
    }

    private void OnNavigated_wbrMain(object sender, WebBrowserNavigatedEventArgs e) {
      SetText();
    }

    /// <summary>
    /// Once a navigation really starts, the recorded target is dropped and ReadableTargetAddress
    /// falls back to the browser's actual URL.
    /// </summary>
    private void OnNavigating_wbrMain(object sender, WebBrowserNavigatingEventArgs e) {
      m_targetAddress = null;
    }

    private void OnClosingDocCompleted_wbrMain(object sender, WebBrowserDocumentCompletedEventArgs e) {
      // Unsubscribing first makes this handler run exactly once, for the completion of the blank
      // page loaded by l_beforeClose.
      m_wbrMain.DocumentCompleted -= new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(OnClosingDocCompleted_wbrMain);
      m_browserWin.WinTileManager.removeTileWin(this);
    }

    private void OnMovingDocCompleted_wbrMain(object sender, WebBrowserDocumentCompletedEventArgs e) {
      // One-shot as well; the tile is moved first, and only then is the page that l_beforeMove
      // saved loaded again.
      m_wbrMain.DocumentCompleted -= new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(OnMovingDocCompleted_wbrMain);
      m_browserWin.WinTileManager.moveTileWin(this, m_targetMTWForMove, m_targetIdxForMove);
      m_wbrMain.CXNavigate(m_urlBeforeMove);
    }

    private void FireBeforeBrowserViewCloseEvent() {
      if (BeforeBrowserViewClose != null) {
        BeforeBrowserViewClose(this, EventArgs.Empty);
      }
    }

    private void FireBrowserViewClosedEvent() {
      if (BrowserViewClosed != null) {
        BrowserViewClosed(this, EventArgs.Empty);
      }
    }

    #endregion
  }
}
