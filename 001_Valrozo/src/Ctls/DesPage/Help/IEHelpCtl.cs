/*
 * Shows help pages inside a design page. A WebBrowser displays local help files, a read-only text
 * box covers it with an error message when a topic cannot be loaded, and an optional bottom label
 * shows the current URL path. Topics and pages are resolved to URLs and navigated to, and failures
 * switch to the error text. Browser events keep the toolbar, the title and the status line in
 * step, and any navigation to a non-file scheme is cancelled and passed to the main form's browser
 * window. Status bar visibility lives in a static field that SaveState and RestoreState persist,
 * and l_close must run to detach event handlers and dispose the browser.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Valrozo.Model;
using System.Collections;
using System.Drawing;
using Valrozo.CYREZA.Help;
using Valrozo.CYREZA.Ctls.Label;

using Valrozo.Ctls.TWin;
using Valrozo.CYREZA;
using Valrozo.CYREZA.PropStore;
using Valrozo.CYREZA.Theme;
using System.Diagnostics.CodeAnalysis;
using Valrozo.Ctls.Tools.Browser;
using Microsoft.Win32;
using Valrozo.Main;

namespace Valrozo.Ctls.DesPage.Help
{
    /// <summary>
    /// Summary description for HtmlDesPage.
    /// </summary>
    [CXHelp("htDesPgHelp")]
    public class IEHelpCtl : GenDesPage, I_SimpleBrowserNavigation
    {
        #region private Constants
        /// <summary>
        /// Serves as the control name and as the extra path segment under which SaveState and
        /// RestoreState store status bar visibility.
        /// </summary>
        private const string STN_CTL_NAME = "HelpPage";
        #endregion
        #region Controls
        private WebBrowser m_wbrMain;
        private RichTextBox m_rtbError;
        private CXLabelWithHint m_statusBar;
        #endregion
        #region Member
        private static Type STAT_L_ToolBarType = typeof(HelpToolBar);
        #endregion
        #region Variables
        /// <summary>
        /// Localized title with every '&amp;' removed; it is used as Text whenever the loaded
        /// document has no title of its own.
        /// </summary>
        private string m_baseTitle;
        #endregion
        #region Static Variables
        /// <summary>
        /// Static, so the value is shared by every instance. New controls start with it, the
        /// StatusBarVisible setter updates it, and RestoreState loads it from the property store.
        /// </summary>
        private static bool sm_statusbarVisible = false;
        #endregion

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        #region Construction
        public IEHelpCtl(Design aDesWin)
            : base(aDesWin)
        {
            // Required for Windows Form Designer support
            InitializeComponent();
            this.L_Init();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion

        private void L_Init()
        {
            // Erzeuge HelpTitle bezogen auf gesetzte UI-Culture
            m_baseTitle = CXResMan.RM.GetString("tWinHelpViewTitle");
            // Resource strings may contain '&' hotkey markers, which would otherwise appear
            // literally in the page title.
            m_baseTitle = this.RemoveHotKeyChar(m_baseTitle);
            
            // Controls erzeugen
            m_wbrMain = new WebBrowser();
            m_rtbError = new RichTextBox();
            m_statusBar = new CXLabelWithHint();

            this.SuspendLayout();

            #region Controls einstellen
            // 
            // Browser
            // 
            m_wbrMain.Dock = DockStyle.Fill;
            m_wbrMain.TabIndex = 1;
            // Both navigation-availability events use one handler that resynchronizes the active
            // toolbar.
            m_wbrMain.CanGoBackChanged += OnCanGoNavChanged_wbrMain;
            m_wbrMain.CanGoForwardChanged += OnCanGoNavChanged_wbrMain;
            m_wbrMain.DocumentTitleChanged += OnDocumentTitleChanged_wbrMain;
            m_wbrMain.StatusTextChanged += OnStatusTextChanged_wbrMain;
            // The Navigating handler cancels URLs that are not file URLs and passes them on to
            // another window.
            m_wbrMain.Navigating += OnNavigating_wbrMain;
            m_wbrMain.Navigated += OnNavigated_wbrMain;
            // 
            // rtbError
            // 
            m_rtbError.Dock = DockStyle.Fill;
            m_rtbError.BorderStyle = BorderStyle.None;
            m_rtbError.MaxLength = 1000;
            m_rtbError.Name = "rtbError";
            m_rtbError.ReadOnly = true;
            m_rtbError.Size = Size;
            m_rtbError.TabIndex = 0;
            // Stays hidden until ShowError runs. DisplaysError reads this flag, and the navigation
            // methods hide the box again.
            m_rtbError.Visible = false;
            // 
            // m_statusBar
            // 
            m_statusBar.Dock = DockStyle.Bottom;
            // Uses the visibility last stored in the static field, so a new help page matches the
            // previous one.
            m_statusBar.L_Visible = sm_statusbarVisible;
            SetUIColors();
            #endregion
            //
            // HtmlViewDesPage
            //
            this.Name = STN_CTL_NAME;
            // Falls im CollapsedMode angezeigt wird, wird Text angezeigt
            this.Text = m_baseTitle;
            this.ImageName = "imIcoHelpContent#it#";
            // m_rtbError comes before m_wbrMain in the collection, so it sits above the browser in
            // z-order and covers it when visible. Both fill the area left by the bottom-docked
            // status bar.
            this.Controls.AddRange(new Control[] {
                                                            m_rtbError
                                                            , m_wbrMain
                                                            , m_statusBar});
            SetMenuFont();
            // Sizes the status bar from its current font and must run after SetMenuFont, which
            // sets that font.
            CalcPrefCtlSizes();
            this.ResumeLayout(false);
            this.PerformLayout();

            // Static event subscription; it is removed again in l_close.
            CXUITheme.SInst.StandardAppFontChanged += UITheme_StandardAppFontChanged;
        }
        private void SetMenuFont()
        {
            if (m_statusBar != null) {
                m_statusBar.Font = CXUITheme.Fonts.AppMenuFont;
            }
        }
        /// <summary>
        /// Removes '&amp;' characters one at a time until IndexOf finds none. For example,
        /// "&amp;Help &amp;&amp; Info" becomes "Help  Info", with two spaces. A null or empty input
        /// is returned unchanged.
        /// </summary>
        private string RemoveHotKeyChar(string aStr)
        {
            var res = aStr;
            if (!string.IsNullOrEmpty(aStr)) {
                int hotkeyPos = 0;
                while (hotkeyPos >= 0) {
                    hotkeyPos = res.IndexOf('&');
                    if (hotkeyPos >= 0) res = res.Remove(hotkeyPos, 1);
                }
            }
            return res;
        }
        /// <summary>
        /// Does nothing until L_Init has created the status bar, because OnThemeColorsChanged also
        /// calls it.
        /// </summary>
        private void SetUIColors()
        {
            if (m_statusBar != null) {
                m_statusBar.BackColor
                    = CXUITheme.Colors.ControlMinWin;
                m_statusBar.ForeColor
                    = CXUITheme.Colors.ControlText.Value;
            }
        }
        #endregion

        #region Statische Methoden
        /// <summary>
        /// Copies the caller's path list before appending STN_CTL_NAME, so the list passed in is
        /// left unchanged. It then stores the shared static visibility under the key StatBarVis.
        /// </summary>
        internal static new void SaveState(ArrayList al, ICXPropStorage aPropStore)
        {
            ArrayList newWay = new ArrayList(al);
            newWay.Add(STN_CTL_NAME);
            aPropStore.setPropertyValue(newWay, "StatBarVis", sm_statusbarVisible);
        }
        internal static new void RestoreState(ArrayList al, ICXPropStorage aPropStore)
        {
            ArrayList newWay = new ArrayList(al);
            newWay.Add(STN_CTL_NAME);
            // Defaults to false when nothing is stored. Only controls created afterwards pick up
            // the value, since existing status bars are not touched here.
            sm_statusbarVisible = aPropStore.getPropertyValue(newWay, "StatBarVis", false);
        }
        #endregion
        #region Zugriff
        internal static bool StatBarVisible
        {
            get
            {
                return sm_statusbarVisible;
            }
        }
        #endregion

        #region I_BrowserCmdDevice
        #region I_SimpleBrowserNavigation
        public bool BackwardEnabled
        {
            get
            {
                return m_wbrMain.CanGoBack;
            }
        }
        public bool ForwardEnabled
        {
            get
            {
                return m_wbrMain.CanGoForward;
            }
        }
        public bool HomeEnabled
        {
            get
            {
                return true;
            }
        }
        public string Url
        {
            get
            {
                Uri aUri = m_wbrMain.Url;
                if (aUri == null) {
                    return (string.Empty);
                }
                else {
                    return m_wbrMain.Url.AbsolutePath;
                }
            }
        }
        /// <summary>
        /// While the error text is shown, Back only hides it and reveals the page underneath; it
        /// does not navigate.
        /// </summary>
        public void GoBackward()
        {
            if (this.DisplaysError) {
                m_rtbError.Visible = false;
            }
            else {
                m_wbrMain.GoBack();
            }
        }
        public void GoForward()
        {
            if (this.DisplaysError) {
                m_rtbError.Visible = false;
            }
            else {
                m_wbrMain.GoForward();
            }
        }
        /// <summary>
        /// Unlike Back and Forward, this always navigates, even right after hiding the error text.
        /// It resolves the URL from a help attribute created with a null argument.
        /// </summary>
        public void GoHome()
        {
            if (this.DisplaysError) {
                m_rtbError.Visible = false;
            }
            this.ShowTopic(new CXHelpAttribute(null));
        }
        #endregion
        #endregion

        #region Working
        /// <summary>
        /// The setter acts only on a real change. When the bar is shown, it fills the bar with the
        /// current URL immediately, because RefreshStatusBar skips hidden bars. It then copies the
        /// new state into the static field for later pages and for SaveState.
        /// </summary>
        public bool StatusBarVisible
        {
            get
            {
                return m_statusBar.L_Visible;
            }
            set
            {
                if (m_statusBar.L_Visible != value) {
                    m_statusBar.L_Visible = value;
                    if (value) {
                        this.RefreshStatusBar();
                    }
                    sm_statusbarVisible = m_statusBar.L_Visible;
                }
            }
        }

        /// <summary>
        /// Builds a new status object on every read from the browser's current status text.
        /// </summary>
        public override Valrozo.CYREZA.Ctls.TWin.CXStatusInfo StatusInfo
        {
            get
            {
                return new Valrozo.CYREZA.Ctls.TWin.CXStatusInfo(null, m_wbrMain.StatusText);
            }
        }

        public override Type getToolBarType()
        {
            return STAT_L_ToolBarType;
        }

        public override void setInnerFocus()
        {
        }
        #endregion

        #region Aufräumfunktionen
        /// <summary>
        /// Closing the help page turns off the help manager's continuous help display if it is on.
        /// </summary>
        public override bool l_beforeClose()
        {
            if (CXWinApplication.CurrentApplication.HelpManager.ContinuousHelpDisplay)
                CXWinApplication.CurrentApplication.HelpManager.ContinuousHelpDisplay = false;

            return base.l_beforeClose();
        }

        /// <summary>
        /// Detaches the browser handlers and the static theme handler, because a static event would
        /// otherwise keep this control reachable. The browser is disposed after the base close, so
        /// no navigation member may be called afterwards.
        /// </summary>
        public override void l_close()
        {
            m_wbrMain.CanGoBackChanged -= OnCanGoNavChanged_wbrMain;
            m_wbrMain.CanGoForwardChanged -= OnCanGoNavChanged_wbrMain;
            m_wbrMain.DocumentTitleChanged -= OnDocumentTitleChanged_wbrMain;
            m_wbrMain.StatusTextChanged -= OnStatusTextChanged_wbrMain;
            m_wbrMain.Navigating -= OnNavigating_wbrMain;
            CXUITheme.SInst.StandardAppFontChanged -= UITheme_StandardAppFontChanged;

            // On close im Basisfenster
            base.l_close();
            m_wbrMain.Dispose();
            m_wbrMain = null;
        }
        #endregion

        #region Basisvirtuelle Methoden
        protected override void CalcPrefCtlSizes()
        {
            base.CalcPrefCtlSizes();

            // The margin is half the font height: a 16-pixel font gives 8, so the bar is its
            // preferred height plus 8.
            int margin = (int)(m_statusBar.Font.Height * 0.5);
            m_statusBar.Height = m_statusBar.L_PreferredSize.Height + margin;
        }
        protected override void OnThemeColorsChanged()
        {
            base.OnThemeColorsChanged();
            SetUIColors();
        }
        #endregion

        #region Help-Dokument anzeigen
        private void RefreshStatusBar()
        {
            if (m_statusBar.L_Visible) {
                m_statusBar.Text = this.Url;
            }
        }
        public bool DisplaysError
        {
            get
            {
                return m_rtbError.Visible;
            }
        }
        /// <summary>
        /// DisplayUrl catches its own exceptions, so a CXExcUrlNotFound can only come from GetUrl.
        /// That exception is shown as the message and explanation separated by a blank line. Other
        /// exceptions from GetUrl propagate and skip the toolbar sync.
        /// </summary>
        public void ShowTopic(ICXHelpTopic aHelpTopic)
        {
            try {
                string dest = aHelpTopic.GetUrl();
                this.DisplayUrl(dest);
            }
            catch (CXExcUrlNotFound exc) {
                string mess = exc.Message + "\n\n" + exc.Explanation;
                this.ShowError(mess);
            }
            this.SynchronizeActiveToolBar();
        }

        /// <summary>
        /// The help manager combines the base path and file path into a full URL. HideProjectHelp
        /// passes null for both.
        /// </summary>
        public void ShowPage(string aBasePath, string aFilePath)
        {
            try {
                string destUrl
                    = CXWinApplication.CurrentApplication.HelpManager
                                      .ConvertToFullHelpUrl(aBasePath, aFilePath);
                DisplayUrl(destUrl);
            }
            catch (CXExcUrlNotFound exc) {
                string mess = exc.Message + "\n\n" + exc.Explanation;
                this.ShowError(mess);
            }
            this.SynchronizeActiveToolBar();
        }

        /// <summary>
        /// Replaces the page only when no error is shown and the browser displays a local file
        /// whose path starts with the project's path. For example, a project at C:\Proj and a page
        /// at C:\Proj\help\x.htm match.
        /// </summary>
        public void HideProjectHelp(Project aProj)
        {
            if (aProj != null && m_rtbError.Visible == false) {
                Uri url = m_wbrMain.Url;
                if (url != null && url.IsFile) {
                    string localPath = url.LocalPath;
                    if (localPath != null && localPath.StartsWith(aProj.Path)) {
                        this.ShowPage(null, null);
                    }
                }
            }
        }
        #endregion
        #region private Methods
        /// <summary>
        /// Navigate only starts loading, so the error box is hidden as soon as the call returns.
        /// Any exception thrown synchronously becomes the error text.
        /// </summary>
        private void DisplayUrl(string aUrl)
        {
            try {
                m_wbrMain.Navigate(aUrl);
                if (m_rtbError.Visible) {
                    m_rtbError.Visible = false;
                }
            }
            catch (Exception aExc) {
                this.ShowError(aExc.Message);
            }
        }

        /// <summary>
        /// Replaces any earlier error text. The layout is a newline, the localized heading, three
        /// newlines, then the details.
        /// </summary>
        private void ShowError(string anErrorString)
        {
            string err = CXResMan.RM.GetString("msgErrOccC");
            string errMess = "\n" + err + "\n\n\n" + anErrorString;
            m_rtbError.Text = errMess;
            m_rtbError.Visible = true;
        }
        #endregion
        #region Event Handling
        private void OnCanGoNavChanged_wbrMain(object sender, EventArgs e)
        {
            this.SynchronizeActiveToolBar();
        }
        /// <summary>
        /// Falls back to the base title while the document has no title, for example between pages.
        /// </summary>
        private void OnDocumentTitleChanged_wbrMain(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(m_wbrMain.DocumentTitle))
                this.Text = m_baseTitle;
            else
                this.Text = m_wbrMain.DocumentTitle;
        }
        /// <summary>
        /// Forwards each change of the browser's status text to SetStatusInfo; StatusInfo supplies
        /// that text.
        /// </summary>
        private void OnStatusTextChanged_wbrMain(object sender, EventArgs e)
        {
            this.SetStatusInfo();
        }
        /// <summary>
        /// After each completed navigation, refreshes the toolbar and shows the new URL path in the
        /// status bar if it is visible.
        /// </summary>
        private void OnNavigated_wbrMain(object sender, WebBrowserNavigatedEventArgs e)
        {
            this.SynchronizeActiveToolBar();
            this.RefreshStatusBar();
        }
        /// <summary>
        /// ACHTUNG!! Muss fuer mailto und externe
        /// einstellen. Sonst freeze
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnNavigating_wbrMain(object sender, WebBrowserNavigatingEventArgs e)
        {
            // ! Abgegrenzt auf file sonst werden bei external link auch die css dateien nicht angezeigt !
            if (e.Url != null && e.Url.Scheme != Uri.UriSchemeFile) {
                // Runs for every URL whose scheme is not file. If the main form and its browser
                // window exist, the link opens there; otherwise it is dropped.
                var mainForm = CXWinApplication.CurrentApplication.StartWindow as MainForm;
                if (mainForm != null && mainForm.TWBrowser != null) {
                    mainForm.TWBrowser.ShowLink(e.Url.AbsoluteUri);
                }
                // The help browser always cancels these navigations, so only local files load in
                // it.
                e.Cancel = true;
            }
        }
        /// <summary>
        /// Wird fuer Einstellung Schriftart und Groesse benoetigt
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UITheme_StandardAppFontChanged(object sender, EventArgs e)
        {
            // After an application font change, resets the status bar font and recomputes its
            // height.
            SetMenuFont();
            CalcPrefCtlSizes();
        }
        #endregion
    }
}
