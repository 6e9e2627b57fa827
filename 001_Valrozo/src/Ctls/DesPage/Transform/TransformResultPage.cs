/*
 * Shows the output of a transformation run on a project component. After processing, the result
 * file goes to an embedded web browser, is read as UTF-8 text into a read-only rich text box, is
 * handed to an external process, or is not shown at all. The choice depends on the component's
 * show-result setting and the result path's extension. InitWithVarTextComp decides which control
 * is visible, PerformProcessing produces the file and fills that control, and adjustCtls gives
 * both controls the same rectangle above an optional status bar. Browser events keep the toolbar
 * and the status-bar URL current, and intercepted links either open a referenced component or go
 * to the application's browser window. Status-bar visibility is a static value shared by all pages
 * and persisted through SaveState and RestoreState.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Text;
using System.IO;
using System.Xml.Xsl;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Ctls.Label;
using Valrozo.CYREZA.PropStore;
using Valrozo.CYREZA.Dialog.MessageBox;
using Valrozo.CYREZA.Help;
using Valrozo.CYREZA.Theme;
using Valrozo.Model;
using Valrozo.Model.Transform;
using Valrozo.Ctls.DesPage.VarText;
using Valrozo.Ctls.TWin;
using Valrozo.Main;
using Valrozo.Ctls.Tools.Browser;

namespace Valrozo.Ctls.DesPage.Transform
{
    [CXHelp("htDesPgTransformResult")]
    public class TransformResultPage : VariableResultPage, I_SimpleBrowserNavigation
    {
        /// <summary>
        /// Appended to the caller's ID path to form this page's key in the property store used by
        /// SaveState and RestoreState.
        /// </summary>
        private const string STN_CTL_NAME = "TransfResPage";
        /// <summary>
        /// Used to clear the browser, and treated as "no URL" by GetBrowserUrlInfo and
        /// OnNavigating_wbrMain.
        /// </summary>
        private const string STN_BROWSER_EMPTYPAGE = "about:blank";
        /// <summary>
        /// Marks a link as a component reference; EditComponent parses the text after it as an
        /// Int64 component ID.
        /// </summary>
        private const string STN_COMP_REFABB = "cx_ref:";
        /// <summary>
        /// Returned by getToolBarType, so every result page uses the same toolbar type.
        /// </summary>
        private static Type STAT_L_ToolBarType = typeof(TransformResultToolBar);
        /// <summary>
        /// Shared by all pages: new pages start with this value and StatusBarVisible writes it
        /// back, so toggling the bar on one page sets the default for pages created afterwards.
        /// </summary>
        private static bool sm_statusbarVisible = false;
        /// <summary>
        /// Extensions, compared case-insensitively, that route the result to the embedded browser;
        /// this list is checked before the text list.
        /// </summary>
        private static string[] sm_browserContentTypes = new string[] { "html", "htm", "xml", "rss", "php" };
        /// <summary>
        /// Extensions shown as plain text in the rich text box when no browser extension matched.
        /// </summary>
        private static string[] sm_textContentTypes = new string[] { "txt", "csv" };
        
        /// <summary>
        /// Copied from the component in InitWithVarTextComp; PerformProcessing switches on this
        /// copy, not on the component's current value.
        /// </summary>
        private TransformDefFile.ShowResultType m_showResType;  // curr. assumed showResType setting

        /// <summary>
        /// Shares its bounds with the browser; InitWithVarTextComp makes at most one of the two
        /// visible.
        /// </summary>
        private RichTextBox m_txbTransformResult;   // dummy text box for text result
        private WebBrowser m_wbrMain;  // web res. container
        private CXLabelWithHint m_statusBar;// status bar

        /// <summary>
        /// Shown in the status bar; always assign through Url so that a change refreshes the bar.
        /// </summary>
        private string m_resultPath;    // the result path

        private System.ComponentModel.IContainer components = null;

        public TransformResultPage(Design aDesWin, TransformDefFile aTransformComp, int aPageResultCounter)
            : base(aDesWin, aTransformComp, aPageResultCounter)
        {
            InitializeComponent();

            L_Init();
        }

        /// <summary> Clean up any resources being used. </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }


        #region ctl comp

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion

        #region ctlInit

        /// <summary>
        /// Init ctls.
        /// </summary>
        private void L_Init()
        {
            ImageName = "imIcoTransformResult#it#";

            //
            m_txbTransformResult = new RichTextBox();
            m_wbrMain = new WebBrowser();
            m_statusBar = new CXLabelWithHint();
            // Layout is suspended while the three controls are configured and added, and resumed
            // without a forced layout because adjustCtls has already set their bounds.
            this.SuspendLayout();
            m_txbTransformResult.Left = 1;
            m_txbTransformResult.ReadOnly = true;
            m_txbTransformResult.Multiline = true;
            m_txbTransformResult.BorderStyle = BorderStyle.None;
            // Stays hidden until InitWithVarTextComp decides which result control applies.
            m_txbTransformResult.Visible = false;

            m_wbrMain.Left = 1;
            // Both navigation-availability events share one handler, which only refreshes the
            // toolbar so that its back and forward buttons follow BackwardEnabled and
            // ForwardEnabled.
            m_wbrMain.CanGoBackChanged += new EventHandler(OnCanGoNavChanged_wbrMain);
            m_wbrMain.CanGoForwardChanged += new EventHandler(OnCanGoNavChanged_wbrMain);
            m_wbrMain.StatusTextChanged += new EventHandler(OnStatusTextChanged_wbrMain);
        m_wbrMain.Navigated += new WebBrowserNavigatedEventHandler(OnNavigated_wbrMain);
        // Navigating is where component-reference links and non-file links are intercepted before
        // the browser follows them.
        m_wbrMain.Navigating += new WebBrowserNavigatingEventHandler(OnNavigating_wbrMain);

            m_statusBar.Left = 1;
            // Starts from the shared setting, so a new page matches the last choice made on any
            // page.
            m_statusBar.L_Visible = sm_statusbarVisible;
            this.Controls.AddRange(new System.Windows.Forms.Control[] { m_statusBar, m_wbrMain, m_txbTransformResult });

            SetUIColors();

            // The status bar height must be known before adjustCtls, which subtracts it from the
            // result area.
            CalcPrefCtlSizes();
            adjustCtls();
            this.ResumeLayout(false);

            DisposableInit();
        }

        /// <summary>
        /// The null checks guard against calls made before L_Init has created the controls;
        /// OnThemeColorsChanged calls this again whenever the theme changes.
        /// </summary>
        private void SetUIColors()
        {
            if (m_txbTransformResult != null)
            {
                m_txbTransformResult.BackColor = CXUITheme.Colors.WinMinWinText;
                m_txbTransformResult.ForeColor = CXUITheme.Colors.WindowText.Value;
            }

            if (m_statusBar != null)
            {
                m_statusBar.BackColor = CXUITheme.Colors.ControlMinWin;
                m_statusBar.ForeColor = CXUITheme.Colors.ControlText.Value;
            }
        }

        /// <summary>
        /// Picks the visible result control. The browser is used for a browser extension shown
        /// internally, the text box for a text extension shown internally, and neither otherwise.
        /// Example: ResultPath "out.HTM" with Internal shows the browser, while "out.csv" with
        /// External hides both.
        /// </summary>
        protected override void InitWithVarTextComp ()
        {
            base.InitWithVarTextComp ();

            // assume showResType; dep. on showResType init visibility of controls
            m_showResType = TransformComponent.ShowResult;
            // Clears output from a previous component or run so stale text is not shown.
            m_txbTransformResult.Text = "";

            bool showInternally = m_showResType == TransformDefFile.ShowResultType.Internal;
            if (HasBrowserCompatibleContent() && showInternally)
            {
                m_wbrMain.Visible = true;
                m_txbTransformResult.Visible = false;
            }
            else if (HasTextCompatibleContent() && showInternally)
            {
                m_txbTransformResult.Visible = true;
                m_wbrMain.Visible = false;
            }
            else
            {
                m_txbTransformResult.Visible = false;
                m_wbrMain.Visible = false;
            }
            // The toolbar refresh must follow the visibility change, because the
            // navigation-enabled properties depend on whether the browser is visible.
            SynchronizeActiveToolBar ();

            adjustCtls();
        }
        #endregion

        #region
        /// <summary>
        /// Stores the shared status-bar flag under the caller's ID path extended with this page's
        /// key; the list is copied so the caller's list is left unchanged.
        /// </summary>
        internal static void SaveState (ArrayList al, ICXPropStorage aPropStore)
        {
            ArrayList ctlIDs = new ArrayList (al);
            ctlIDs.Add (STN_CTL_NAME);

            // base was no CXStruc.
            aPropStore.setPropertyValue(ctlIDs, "StatBarVis", sm_statusbarVisible);
        }

        /// <summary>
        /// Reads the flag back with false as the default. This only affects pages created later,
        /// since open pages read their own status bar.
        /// </summary>
        internal static void RestoreState (ArrayList al, ICXPropStorage aPropStore)
        {
            ArrayList ctlIDs = new ArrayList (al);
            ctlIDs.Add (STN_CTL_NAME);

            // base was no CXStruc.
            sm_statusbarVisible = aPropStore.getPropertyValue(ctlIDs, "StatBarVis", false);
        }

        // r. if the results status bar.
        internal static bool StatBarVisible
        {
            get { return sm_statusbarVisible; }
        }

        /// <summary>
        /// Shows an error message about transformation errors.
        /// </summary>
        /// <param name="e">The exception to be shown.</param>
        /// <returns>True if the error could be explained, false otherwise.    </returns>
        public static bool ShowTransformationErrorMessage (Exception e)
        {
            bool explainedExc = true;
            string displMessage = null;
            ICXHelpTopic displHelp = null;
            bool isInternal = false;    // skip

            // XSLT errors get a fixed resource message with the exception text appended, plus a
            // fixed help topic.
            XsltException xsrx = e as XsltException;
            if (xsrx != null)
            {
                displMessage = CXResMan.RM.GetString ("msgXsltErrProcessing") + "\n\n" + xsrx.Message;
                displHelp = new CXHelpAttribute ("hdlgXsltErrProcessing");
            }
            else
            {
                // A TransformException supplies its own message and help topic, and may mark
                // itself internal.
                TransformException trEx = e as TransformException;  // closely coupled
                if (trEx != null)
                {
                    displMessage = trEx.Message;
                    displHelp = trEx.HelpTopic;
                    isInternal = trEx.IsInternal;
                }
                else
                {
                    explainedExc = false;
                }
            }

            // Internal exceptions show nothing yet still return true, so callers do not rethrow
            // them.
            if (!isInternal)
            {
                if (explainedExc)
                {
                    // Falls back to the generic transformation help topic when the
                    // TransformException gave none.
                    if (displHelp == null) displHelp = new CXHelpAttribute ("hdlgTransformErrProcessing");
                    CXMessageBox.ShowSeriousInputErrorMessage (CXResMan.RM.GetString ("msgXsltTransfNotExecM"), displMessage, displHelp);
                }
                else
                {
                    // Any other exception goes to the base page's handler, whose result decides
                    // whether the caller rethrows.
                    explainedExc = VariableResultPage.ShowVarTextErrorMessage (e, "msgXsltTransfNotExecM");
                }
            }

            return explainedExc;
        }

        #endregion

        /// <summary>
        /// Set all focus.
        /// </summary>
        public override void setInnerFocus()
        {
            // Skipped when focus is already inside the page, so focus the user has placed is not
            // moved.
            if (!ContainsFocus)
            {
                base.setInnerFocus();

                // Without variable controls the text box receives the focus.
                if (!HasVariables)
                {
                    m_txbTransformResult.Focus ();
                }
            }
        }

        #region I_SimpleBrowserNavigation
        public bool BackwardEnabled
        {
            // Reports disabled while the browser is hidden, so text, external or absent results
            // never enable the back and forward buttons.
            get { if (m_wbrMain.Visible) return m_wbrMain.CanGoBack; else return false; }
        }

        public bool ForwardEnabled
        {
            get { if (m_wbrMain.Visible) return m_wbrMain.CanGoForward; else return false; }
        }

        public bool HomeEnabled
        {
            // Home also needs a completed run, because GoHome navigates to the result file.
            get { return FirstProcessingPerformed && m_wbrMain.Visible; }
        }

        public string Url
        {
            get { return m_resultPath; }
            // Only an actual change triggers a status bar refresh.
            private set { if (m_resultPath != value) { m_resultPath = value; RefreshStatusBar (); } }
        }

        public void GoBackward()
        {
            m_wbrMain.GoBack ();
        }

        public void GoForward()
        {
            m_wbrMain.GoForward ();
        }

        public void GoHome()
        {
            // The result path is resolved to a full path because NavigateBrowser builds a Uri, and
            // the Uri constructor rejects relative paths.
            string fullPath = TransformComponent.getProject ().GetFullPathString (TransformProcessor.ResultPath);
            NavigateBrowser(fullPath);
        }

        #endregion

        #region ui stuff
        // r. / sets if the status bar is visible.
        public bool StatusBarVisible
        {
            set
            { 
                // An equal value is ignored. Otherwise the layout is redone, since the bar takes
                // height from the result area, and the text is refreshed only when the bar becomes
                // visible.
                if (m_statusBar.L_Visible != value)
                {
                    m_statusBar.L_Visible = value;
                    adjustCtls ();
                    if (value)
                    {
                        RefreshStatusBar ();
                    }
                    // Becomes the shared default for new pages and the value written by SaveState.
                    sm_statusbarVisible = m_statusBar.L_Visible;
                }
            }
            get { return m_statusBar.L_Visible; }
        }

        public override Type getToolBarType()
        {
           return STAT_L_ToolBarType;
        }

        /// <summary>
        /// Tidy up.
        /// </summary>
        public override void l_close()
        {
            // Browser handlers are removed before the base close runs, and the browser is disposed
            // last.
            m_wbrMain.CanGoBackChanged -= new EventHandler(OnCanGoNavChanged_wbrMain);
            m_wbrMain.CanGoForwardChanged -= new EventHandler(OnCanGoNavChanged_wbrMain);
            m_wbrMain.StatusTextChanged -= new EventHandler (OnStatusTextChanged_wbrMain);
            m_wbrMain.Navigated -= new WebBrowserNavigatedEventHandler(OnNavigated_wbrMain);

            base.l_close();

            m_wbrMain.Dispose ();
        }

        /// <summary>
        /// Adjust ctls.
        /// </summary>
        protected override void adjustCtls()
        {
            this.SuspendLayout();

            // Starts from the area the base assigns to the result.
            Rectangle r = CalcLayoutVarTextControl ();

            if (m_statusBar.L_Visible)
            {
                // The status bar is taken from the bottom of the result area. For example, a
                // 400-pixel area with a 22-pixel bar leaves 378 pixels, and the bar is placed at
                // r.Top + 378.
                r.Height = r.Height - m_statusBar.Height;
                m_statusBar.Location = new Point (r.Left, r.Bottom);
                m_statusBar.Width = r.Width;
            }

            // Both result controls get the same bounds; only visibility decides which one shows.
            m_txbTransformResult.Bounds = r;
            m_wbrMain.Bounds = r;

            // add variable ctls. below result
            SetVarPanelVerticalAlignPos (m_wbrMain.Top);

            this.ResumeLayout();
        }

        protected override void CalcPrefCtlSizes ()
        {
            base.CalcPrefCtlSizes ();

            // Adds half a font height as padding: a 16-pixel font gives 8 extra pixels, and a
            // 15-pixel font gives 7 because the cast truncates.
            int lm = (int)((double)m_statusBar.Font.Height * 0.5);
            m_statusBar.Height = m_statusBar.L_PreferredSize.Height + lm;
        }

        /// <summary>
        /// Reapplies this page's colours after the base has handled the theme change.
        /// </summary>
        protected override void OnThemeColorsChanged ()
        {
            base.OnThemeColorsChanged ();

            SetUIColors ();
        }
        #endregion

        /// <summary>
        /// Does nothing while the bar is hidden; StatusBarVisible calls this again when the bar is
        /// shown, so the text catches up.
        /// </summary>
        private void RefreshStatusBar ()
        {
            if (m_statusBar.L_Visible)
            {
                m_statusBar.Text = Url;
            }
        }

        protected override void InitDescriptions ()
        {
            // The two format strings receive the arguments in opposite orders: ShortDesc gets the
            // result number first, and Text gets the component name first.
            string projName = GetVarTextCompDisplayName ();
            string dsc = CXResMan.RM.GetString("ctlTransfResultPageShDesc");
            ShortDesc = String.Format (dsc, ResultNumber, projName);
            dsc = CXResMan.RM.GetString("ctlParTxtResultPageLbl");
            Text = String.Format (dsc, projName, ResultNumber);
        }

        protected override string GetStartProcessText()
        {
            return CXResMan.RM.GetString("ctlParTextTResultBtnStart");
        }

        protected override string GetMsgResultNotInSync ()
        {
            return CXResMan.RM.GetString("ctlTransfResultMsgResNotSync");
        }

        protected override string GetMsgProcessingPerformed ()
        {
            return CXResMan.RM.GetString("msgTransformPerformed");
        }

        protected override string GetMsgProcessingAborted()
        {
            return CXResMan.RM.GetString("msgTransformAborted");
        }

        protected override string MessageCoordinatorID
        {
            get { return "TransfExec"; }
        }

        protected override bool ResultIsVisible
        {
            // Either result control counts as visible; None and External results, and unmatched
            // extensions, leave both hidden.
            get { return m_txbTransformResult.Visible || m_wbrMain.Visible; }
        }

        /// <summary>
        /// Does the processing.
        /// </summary>
        protected override void PerformProcessing ()
        {
            // Runs the transformation on the project's XML data; the returned path is what is
            // displayed or launched.
            Project proj = TransformComponent.getProject ();
            string resultFilePath = TransformProcessor.DoProcessing (proj.Path, XDataUnit.XMLData);

            switch (m_showResType)
            {
                case TransformDefFile.ShowResultType.None:
                    // do nothing
                    break;

                case TransformDefFile.ShowResultType.Internal:

                    // The extension checks use TransformProcessor.ResultPath, the same value
                    // InitWithVarTextComp used, so the branch matches the control already made
                    // visible.
                    if (HasBrowserCompatibleContent())
                    {
                        NavigateBrowser(resultFilePath);
                    }
                    else if (HasTextCompatibleContent())
                    {
                        StreamReader tr = null;
                        string text = "";

                        try
                        {
                            // A missing file leaves the text empty, and a read error puts the
                            // exception message into the text box instead of propagating.
                            if (File.Exists(resultFilePath))
                            {
                                tr = new StreamReader(resultFilePath, Encoding.UTF8);
                                text = tr.ReadToEnd();
                            }
                        }
                        catch (Exception e)
                        {
                            text = e.Message;
                            CXWAUtil.L_Ignore(e);
                        }
                        finally
                        {
                            // The reader is closed whether or not reading succeeded.
                            if (tr != null)
                            {
                                tr.Close();
                            }
                        }
                        // Text results set Url directly, because no browser navigation raises
                        // Navigated to do it.
                        Url = resultFilePath;
                        m_txbTransformResult.Text = text;
                        SynchronizeActiveToolBar ();
                    }
                    break;

                // The result file is passed to a separately started process, and nothing is shown
                // on the page.
                case TransformDefFile.ShowResultType.External:
                    // process it
                    CXEnvironment.StartProcess(resultFilePath, true, false, false, null);
                    break;
            }

            // restore the show params. status
            FirstProcessingPerformed = true;
            // Reached only when DoProcessing returned without throwing; it runs for every show
            // type, including None and External.
            ShowParametersChanged (false);
            SynchronizeActiveToolBar();
        }

        /// <summary>
        /// Url is cleared first to empty the status bar. The blank page then loads, and its
        /// Navigated event keeps Url empty because GetBrowserUrlInfo maps the blank page to an
        /// empty string.
        /// </summary>
        protected override void ClearResults ()
        {
            Url = null;
            m_txbTransformResult.Clear ();
            NavigateBrowser (STN_BROWSER_EMPTYPAGE);
        }

        /// <summary>
        /// Refreshes the Result Page.
        /// </summary>
        internal override void RefreshResultPage()
        {
            // Exceptions from the base refresh are shown through ShowTransformationErrorMessage
            // and rethrown only when they could not be explained.
            try
            {
                base.RefreshResultPage ();
            }
            catch (Exception e)
            {
                if (!ShowTransformationErrorMessage (e)) throw e;
            }
        }

        private void NavigateBrowser (string aFullTargetPath)
        {
            // Stops a pending load so that it cannot complete after the new target.
            if (m_wbrMain.IsBusy)
            {
                m_wbrMain.Stop ();
            }

            // Expects an absolute path or URL; a relative path makes the Uri constructor throw.
            Uri uri = new Uri(aFullTargetPath);
            // Navigating again to the same URL does a full refresh instead, so a result file
            // rewritten under the same name shows its new content.
            if (m_wbrMain.Url != null && m_wbrMain.Url.Equals (uri))
            {
                m_wbrMain.Refresh (WebBrowserRefreshOption.Completely);
            }
            else
            {
                m_wbrMain.Navigate (uri);
            }
        }

        private bool HasBrowserCompatibleContent ()
        {
            return HasAppCompatibleContent (TransformProcessor.ResultPath, sm_browserContentTypes);
        }

        private bool HasTextCompatibleContent ()
        {
            return HasAppCompatibleContent (TransformProcessor.ResultPath, sm_textContentTypes);
        }

        /// <summary>
        /// Takes the text after the last dot as the extension and compares it case-insensitively
        /// with the list. "page.HTML" matches "html". "C:\\a.b\\file" yields "b\\file" and matches
        /// nothing. Null, empty, or dot-terminated paths return false.
        /// </summary>
        private bool HasAppCompatibleContent (string aFileUri, string[] compExtensions)
        {
            bool hasCompContent = false;

            if (!String.IsNullOrEmpty (aFileUri))
            {
                int dotIdx = aFileUri.LastIndexOf ('.');
                // At least one character must follow the dot.
                if (dotIdx >= 0 && dotIdx < aFileUri.Length - 1)
                {
                    string ext = aFileUri.Substring (dotIdx + 1);
                    // check compatibility
                    foreach (string compExt in compExtensions)
                    {
                        if (String.Compare (ext, compExt, true) == 0)
                        {
                            hasCompContent = true;
                            break;
                        }
                    }
                }
            }

            return hasCompContent;
        }

        /// <summary>
        /// Casts the base's component, which this page's constructor received as a
        /// TransformDefFile.
        /// </summary>
        public TransformDefFile TransformComponent
        {
            get
            {
                return (TransformDefFile)VarTextComponent;
            }
        }

        public TransformProcessor TransformProcessor
        {
            get
            {
                return (TransformProcessor)VarTextProcessor;
            }
        }

        /// <summary>
        /// Expects the marker followed by a decimal ID, so "cx_ref:42" opens component 42. The
        /// marker alone or "cx_ref:x" reports an invalid link, and an unknown ID reports a missing
        /// component.
        /// </summary>
        private void EditComponent (string aRef)
        {
            string errKey = null;

            if (aRef.Length > STN_COMP_REFABB.Length)
            {
                string fragStr = aRef.Substring (STN_COMP_REFABB.Length);

                long compID = 0;
                try
                {
                    compID = Int64.Parse (fragStr);

                }
                catch
                {
                    errKey = "msgErrTransfResLinkInvErr";
                }


                // With no project, nothing happens and no message is shown.
                if (errKey == null && DesPageProject != null)
                {
                    Component comp = DesPageProject.GetComponentByID (compID);
                    if (comp != null)
                    {
                        // Non-structural components, and structural ones flagged to auto-open, go
                        // to the editor; other structural components are selected in the structure
                        // window.
                        if (!comp.IsStructural || comp.AutoOpenEditor)
                        {
                            ProjHandler.Inst.EditObject(comp);
                        }
                        else
                        {
                            MainForm mainForm = CXWinApplication.CurrentApplication.StartWindow as MainForm;
                            if (mainForm != null)
                            {
                                mainForm.TWStructure.SelectComponent (comp, true, true);
                            }
                        }
                    }
                    else
                    {
                        errKey = "msgErrTransfResLinkCompErr";
                    }
                }
            }
            else
            {
                errKey = "msgErrTransfResLinkInvErr";
            }

            if (errKey != null)
            {
                string errMsg = CXResMan.RM.GetString (errKey);
                string errHnt = CXResMan.RM.GetString ("msgErrTransfResLinkErrHnt");
                // The hint is formatted with the whole reference text so the message names the
                // failing link.
                errHnt = String.Format (errHnt, aRef);
                CXMessageBox.ShowMessage (errMsg, errHnt);
            }
        }

        /// <summary>
        /// Used browser url scheme.
        /// </summary>
        private string GetBrowserUrlInfo ()
        {
            // Returns the local path for file URLs and the absolute URI otherwise, or empty when
            // there is no URL or only the blank page; this is what the status bar shows.
            string urlString = String.Empty;

            Uri url = m_wbrMain.Url;
            if (url != null)
            {
                if (url.IsFile)
                {
                    urlString = url.LocalPath;
                }
                else
                {
                    urlString = url.AbsoluteUri;
                    if (urlString == STN_BROWSER_EMPTYPAGE)
                    {
                        urlString = String.Empty;
                    }
                }
            }

            return urlString;
        }

        #region event handlers
        /// <summary>
        /// Runs started with the button get the same error handling as RefreshResultPage.
        /// </summary>
        protected override void OnClick_btnStart(object sender, EventArgs ea)
        {
            try
            {
                base.OnClick_btnStart(sender, ea);
            }
            catch (Exception e)
            {
                if (!ShowTransformationErrorMessage (e)) throw e;
            }
        }

        /// <summary>
        /// Called when the component display name changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="cpcea">The event arguments.</param>
        protected override void OnCmpDisplayNameCha_proj(Object sender, ComponentDisplayElementChangedEventArgs cpcea)
        {
            // Descriptions are rebuilt only when the renamed component is this page's own; the
            // base handler runs either way.
            if (cpcea.Component == VarTextComponent)
            {
                InitDescriptions ();
            }
                        
            base.OnCmpDisplayNameCha_proj(sender, cpcea);
        }

        private void OnCanGoNavChanged_wbrMain (Object sender, EventArgs e)
        {
            SynchronizeActiveToolBar();
        }

        private void OnStatusTextChanged_wbrMain (object sender, EventArgs e)
        {
            // Forwards the browser's status text, such as a hovered link, to the page's status
            // information.
            SetCurrentStatusInfo(null, m_wbrMain.StatusText);
        }

        private void OnNavigated_wbrMain(object sender, WebBrowserNavigatedEventArgs e)
        {
            // After every navigation, including back, forward and followed links, Url and the
            // status bar follow the browser's actual location.
            Url = GetBrowserUrlInfo ();
            SynchronizeActiveToolBar();
        }

        private void OnNavigating_wbrMain(object sender, WebBrowserNavigatingEventArgs e)
        {
            // intercept ref-navigation; cx ref.
            if (e.Url != null)
            {
                string urlString = e.Url.AbsoluteUri;
                if (urlString != STN_BROWSER_EMPTYPAGE)
                {
                    // A file link is treated as a component reference only when the marker appears
                    // after the last '/', meaning in the final path segment. The text from the
                    // marker onward is passed to EditComponent, and the browser stays on the
                    // result.
                    if (e.Url.Scheme == Uri.UriSchemeFile)
                    {
                        // check for intersection with comp. ctl
                        int iFrag = urlString.LastIndexOf ('/');
                        int iStart = urlString.LastIndexOf (STN_COMP_REFABB);
                        if (iStart >= 0 && iStart > iFrag)
                        {
                            EditComponent (urlString.Substring (iStart));
                            e.Cancel = true;
                        }
                    }
                    else
                    {
                        // Any non-file URL other than the blank page is passed to the
                        // application's browser window when one exists, and is always cancelled
                        // here so the page keeps showing the result.
                        MainForm mainForm = CXWinApplication.CurrentApplication.StartWindow as MainForm;
                        if (mainForm != null && mainForm.TWBrowser != null)
                        {
                            mainForm.TWBrowser.ShowLink(urlString);
                        }
                        e.Cancel = true;
                    }
                }
            }
        }
        #endregion
    }
}
