/*
 * Runs preferences, printing and help against the started main application, directly on the test
 * thread. StartApp makes and shows the main window only when no application exists, then pumps
 * messages once. OnDialog starts a Windows Forms timer that keeps ticking while a blocking
 * ShowDialog pumps messages; on each tick it hands the last modal form in OpenForms to a callback.
 * PrefsOk builds on OnDialog: it opens a preferences page, applies changes one step at a time and
 * presses OK or Cancel. Field reads private controls by reflection, and tests that change shared
 * settings reset them in finally blocks.
 */
namespace Valrozo.Tests
{
    using System;
    using System.Collections;
    using System.IO;
    using System.Windows.Forms;
    using Valrozo.Ctls.Browser;
    using Valrozo.Ctls.DesPage.Cmd;
    using Valrozo.Ctls.DesPage.Help;
    using Valrozo.CYREZA;
    using Valrozo.CYREZA.Help;
    using Valrozo.CYREZA.Print;
    using Valrozo.Dialog.Preferences;
    using Valrozo.Main;
    using Xunit;

    // Preferences, printing and help, through the started application.
    public class PrefsPrintHelpTests
    {
        private static MainForm StartApp()
        {
            // The application is created only when none exists; otherwise the running one and its
            // start window are reused.
            if (CXWinApplication.CurrentApplication == null)
            {
                Assert.True(SplashScreen.ValVer("CRoadX"));
                MainApp app = new MainApp("CRoadX");
                app.StartWindow = new MainForm(false);
                app.StartWindow.Show();
                // One pass of DoEvents handles the messages queued by Show before the tests use
                // the window.
                Application.DoEvents();
            }
            return (MainForm)CXWinApplication.CurrentApplication.StartWindow;
        }

        // Answers the topmost modal window (ShowDialog, message boxes) the code opens meanwhile.
        private static Timer OnDialog(Action<Form> anAnswer)
        {
            // Ticks every 700 ms in the message loop of the creating thread, which a modal dialog
            // keeps running. The caller disposes the returned timer, which also stops it.
            Timer t = new Timer();
            t.Interval = 700;
            t.Tick += delegate {
                Form top = null;
                // The last modal form in OpenForms is treated as the topmost one.
                foreach (Form f in Application.OpenForms)
                    if (f.Modal) top = f;
                if (top != null) anAnswer(top);
            };
            t.Start();
            return t;
        }

        private static T Find<T>(Control aParent) where T : Control
        {
            foreach (Control c in aParent.Controls)
            {
                // Depth-first: a control is tested before its descendants, and the first match
                // wins; null means none was found.
                T t = (c as T) ?? Find<T>(c);
                if (t != null) return t;
            }
            return null;
        }

        private static object Field(object anObj, string aName)
        {
            // Only private instance fields declared on the object's runtime type are found;
            // GetField returns null for an unknown name, so the GetValue call then throws
            // NullReferenceException.
            return anObj.GetType().GetField(aName, System.Reflection.BindingFlags.NonPublic
                | System.Reflection.BindingFlags.Instance).GetValue(anObj);
        }

        /// <summary>
        /// Number of modal forms other than the preferences dialog that the latest PrefsOk closed;
        /// reset at each call.
        /// </summary>
        private static int sm_msgs;

        // Opens Extras > Preferences on a page modally, as the program does, and presses OK after each
        // change while the dialog stays open (then Cancel); counts and closes the message boxes meanwhile.
        private static DialogResult PrefsOk(string aPage, params Action<Control>[] aChanges)
        {
            PreferencesDlg dlg = null;
            int step = 0;
            sm_msgs = 0;
            using (OnDialog(f => {
                // The first PreferencesDlg seen is kept; every other modal form counts as a
                // message and is closed.
                dlg = (f as PreferencesDlg) ?? dlg;
                if (f != dlg) { sm_msgs++; f.Close(); return; }
                // OK is chosen while changes remain, otherwise Cancel. The next change is applied
                // to the page control named aPage before the click. Because an accepted OK closes
                // the dialog, a later change is only reached when the dialog stays open after an
                // OK.
                Button btn = (Button)f.Controls.Find(step < aChanges.Length ? "m_btnOk" : "m_btnCancel", true)[0];
                if (step < aChanges.Length) aChanges[step++](f.Controls.Find(aPage, true)[0]);
                btn.BeginInvoke((Action)btn.PerformClick);
            }))
                new PreferencesPageCmd(aPage).perform();
            // OK when an OK closed the dialog, Cancel when all changes were applied and the dialog
            // was still open.
            return dlg.DialogResult;
        }

        [Fact]
        public void NewsAddressFromPreferencesReachesStartPage()
        {
            MainForm form = StartApp();
            Valrozo.Ctls.DesPage.Start.StartPageController spc = form.TWDesign.StartPageCtl;
            string url = "http://127.0.0.1:9/news.rss";
            string kept = null, taken = null;
            // only http is taken: the check refuses ftp with a message and the dialog stays open with the entry
            Assert.Equal(DialogResult.OK, PrefsOk("PgStartPg",
                p => ((TextBox)Field(p, "m_txbNewsURL")).Text = "ftp://127.0.0.1/n.rss",
                p => { kept = ((TextBox)Field(p, "m_txbNewsURL")).Text; taken = spc.NewsUrl; ((TextBox)Field(p, "m_txbNewsURL")).Text = url; }));
            // Trace: tick 1 sets the ftp address and presses OK; tick 2 closes the refusal box (1
            // message); tick 3 reads the kept text and the controller's address, sets the http
            // address and presses OK, which closes the dialog.
            Assert.Equal(1, sm_msgs);
            Assert.Equal("ftp://127.0.0.1/n.rss", kept);
            Assert.NotEqual(kept, taken);
            Assert.Equal(url, spc.NewsUrl);
            string shown = null;
            // Reopening the page shows the stored address; the single step reads it and presses
            // OK.
            PrefsOk("PgStartPg", p => shown = ((TextBox)Field(p, "m_txbNewsURL")).Text);
            Assert.Equal(url, shown);
            // stored with the preferences and read back by the start page
            ArrayList path = new ArrayList(new object[] { "news" });
            // The state is saved under the path "news", the address is changed, and RestoreState
            // brings the saved one back.
            spc.SaveState(path, CXWinApplication.CurrentApplication.AppPreferences);
            spc.NewsUrl = "http://127.0.0.1:9/other.rss";
            spc.RestoreState(path, CXWinApplication.CurrentApplication.AppPreferences);
            Assert.Equal(url, spc.NewsUrl);

            // a window toolbar opens the preferences on its own page
            string page = null;
            // Converting Visible with + "" gives "True" when the requested page is the one shown.
            using (OnDialog(f => { PreferencesDlg d = f as PreferencesDlg; if (d != null) { page = d.Controls.Find("PgBrowserWin", true)[0].Visible + ""; d.Close(); } }))
                new PreferencesPageCmd("PgBrowserWin").perform();
            Assert.Equal("True", page);
        }

        [Fact]
        public void ScanFolderTypedAfterBackspacingToEmptyIsStored()
        {
            MainForm form = StartApp();
            Valrozo.Ctls.Tools.ImageSaveCtlr ctlr = form.TWImageDevice.ScanController.ImageSaveController;
            string shown = null;
            try
            {
                // the user backspaces "pics" away, then types a new folder name
                Assert.Equal(DialogResult.OK, PrefsOk("PgImViewScan", p => {
                    TextBox txb = (TextBox)Field(p, "m_txbStnFolder");
                    txb.Focus();
                    txb.Text = "pics";
                    // The caret goes after the fourth character, with nothing selected.
                    txb.Select(4, 0);
                    // each Backspace takes the character before the caret; a typed character replaces
                    // the selection or goes in at the caret
                    for (int i = 0; i < 4; i++) { txb.Select(txb.SelectionStart - 1, 1); txb.SelectedText = ""; }
                    foreach (char c in "new") txb.SelectedText = c.ToString();
                    shown = txb.Text;
                }));
                Assert.Equal("new", shown);
                Assert.Equal("new", ctlr.StnFolder);
            }
            finally
            {
                // The controller belongs to the shared application, so the folder is cleared for
                // later tests.
                ctlr.StnFolder = "";
            }
        }

        [Fact]
        public void HelpTopicFoundInIndexShowsInDesignAndHelpWindow()
        {
            MainForm form = StartApp();
            CXHelpManager hm = CXWinApplication.CurrentApplication.HelpManager;
            string idx = hm.ConvertToFullAppHelpUrl(new CXHelpAttribute("htHelpindex"));
            Assert.True(File.Exists(idx));
            // The index topic resolves to an existing file ending in index.html.
            Assert.EndsWith("index.html", idx);

            hm.Topic = new CXHelpAttribute("htGetStarted");
            Valrozo.Ctls.TWin.Help hw = Find<Valrozo.Ctls.TWin.Help>(form);
            // Setting the topic updates the help window's label to the topic's resource text.
            Assert.Equal(CXResMan.RM.GetString("htGetStarted"), hw.Controls.Find("lblTopic", true)[0].Text);
            Assert.DoesNotContain("noRes", hw.Controls.Find("lblShortDesc", true)[0].Text);

            // Help > Index shows the page in the Design window
            new Valrozo.CYREZA.Help.Cmd.CXShowHelpTopic(new CXHelpAttribute("htHelpindex"), "ShowHlpIdxPg").perform();
            IEHelpCtl page = Find<IEHelpCtl>(form.TWDesign);
            Assert.False(page.DisplaysError);

            // permanent display follows the topic; a topic missing from the index is named
            hm.ContinuousHelpDisplay = true;
            hm.Topic = new CXHelpAttribute("htNoSuchTopic");
            // Continuous display is on only while the unknown topic is set, so later topic changes
            // do not follow.
            hm.ContinuousHelpDisplay = false;
            Assert.True(page.DisplaysError);
            Assert.Contains("htNoSuchTopic", page.Controls.Find("rtbError", true)[0].Text);
        }

        [Fact]
        public void ExternalBrowserFromPreferencesShowsHelp()
        {
            MainForm form = StartApp();
            string dir = Path.Combine(Path.GetTempPath(), "prefs_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string browser = Path.Combine(dir, "browser.sh"), got = Path.Combine(dir, "url.txt");
            // A shell script that writes its first argument, the address it is given, to url.txt.
            File.WriteAllText(browser, "#!/bin/sh\necho \"$1\" > " + got + "\n");
            // chmod makes the script executable so the program can start it.
            System.Diagnostics.Process.Start("chmod", "+x " + browser).WaitForExit();
            try
            {
                Assert.Equal(DialogResult.OK, PrefsOk("PgEnvGen", p => {
                    ((CheckBox)Field(p, "m_ckbxUseExtBrowser")).Checked = true;
                    ((TextBox)Field(p, "m_txbExtBrowserPath")).Text = browser;
                }));
                Assert.True(form.UseExternalBrowser);
                // With an external browser, continuous help display is reported as not enabled.
                Assert.False(CXWinApplication.CurrentApplication.HelpManager.ContinuousHelpDisplayEnabled);
                CXWinApplication.CurrentApplication.HelpManager.DisplayTopicHelp(new CXHelpAttribute("htGetStarted"), true);
                // Waits up to 5 s (50 x 100 ms) for the script's file, then 200 ms more so its
                // write can end.
                for (int i = 0; i < 50 && !File.Exists(got); i++) System.Threading.Thread.Sleep(100);
                System.Threading.Thread.Sleep(200);
                Assert.Equal("file://" + Application.StartupPath + "/help/default/html/index.html", File.ReadAllText(got).Trim());
            }
            finally
            {
                // Browser settings live in the shared main window, so they are reset.
                form.UseExternalBrowser = false;
                form.ExternalBrowserPath = "";
            }
        }

        [Fact]
        public void PreviewOfXmlEditorPageCountsPages()
        {
            MainForm form = StartApp();
            string dir = Path.Combine(Path.GetTempPath(), "prefs_" + Guid.NewGuid().ToString("N"));
            TestFolders.CopyDir(Path.Combine(Application.StartupPath, "Templates", "Examples", "Contacts"), dir);
            ProjHandler.Inst.OpenProject(Path.Combine(dir, "ProjectConf.cxp"), true);
            form.TWDesign.ShowCmpDefaultEditorPage(ProjHandler.Inst.CurrentProject.GetDefaultDataFile());
            // DoEvents lets the editor page be built before printing.
            Application.DoEvents();
            int pages = -1;
            using (OnDialog(f => {
                PrintPreviewDialog d = f as PrintPreviewDialog;
                // Only the first preview is measured (pages < 0): the document is printed again
                // through a fresh PreviewPrintController, and its page list is counted. Any
                // exception gives 0 pages. Every modal form the timer sees is then closed.
                if (d != null && pages < 0)
                {
                    System.Drawing.Printing.PreviewPrintController ppc = new System.Drawing.Printing.PreviewPrintController();
                    d.Document.PrintController = ppc;
                    try { d.Document.Print(); pages = ppc.GetPreviewPageInfo().Length; } catch (Exception) { pages = 0; }
                }
                f.Close();
            }))
                new PrintCmd(form.TWDesign, Option.Preview).perform();
            Assert.Equal(1, pages);

            // File > Page settings: OK without a change keeps the margins
            string before = CXPrintManager.Inst.CurrentPageSettings.Margins.ToString();
            // Setting DialogResult on a modal form closes it with OK, without any change.
            using (OnDialog(f => f.DialogResult = DialogResult.OK))
                new Valrozo.CYREZA.Print.Cmd.CXPageSettingsCmd().perform();
            Assert.Equal(before, CXPrintManager.Inst.CurrentPageSettings.Margins.ToString());
        }

        [Fact]
        public void HelpOnlineOpensItsAddressInBrowserWindow()
        {
            MainForm form = StartApp();
            form.ApplicationOnlineCommand.perform();
            Application.DoEvents();
            Assert.True(form.TWBrowser.Visible);
            // Uri.AbsoluteUri normalizes the resource address into the form the browser view
            // reports, so the two can be compared.
            string url = new Uri(CXResMan.RTM.GetString("wliApplicUrl")).AbsoluteUri;
            // the page loads asynchronously: the view shows its address once it has arrived
            for (int i = 0; i < 100 && Find<BrowserView>(form.TWBrowser).ReadableTargetAddress != url; i++) { System.Threading.Thread.Sleep(100); Application.DoEvents(); }
            Assert.Equal(url, Find<BrowserView>(form.TWBrowser).ReadableTargetAddress);
        }
    }
}
