/*
 * Tests creating, saving, closing and opening projects and the start page, against the real
 * program started through MainApp.Main on its own STA thread by the App fixture, which all tests
 * of the class share. Test code stays on the runner thread. It marshals work onto the main
 * window's thread with Invoke (Ui) or BeginInvoke (Answering). While the work runs, Answering
 * repeatedly queues a check that answers each newly shown modal dialog once. Each test gets a new
 * folder under the project folder preference and copies the Contacts template into it. Dispose
 * discards unsaved changes, closes the project and deletes the folder.
 */
namespace Valrozo.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading;
    using System.Windows.Forms;
    using Valrozo.CYREZA;
    using Valrozo.Main;
    using Valrozo.Model;
    using Xunit;

    /// <summary>
    /// IClassFixture gives every test of the class the same App instance, while xUnit builds a new
    /// ProjectTests for each test.
    /// </summary>
    public class ProjectTests : IDisposable, IClassFixture<ProjectTests.App>
    {
        /// <summary>The program, started as from the command line (licence check with its evaluation, main window), and quit at the end.</summary>
        public class App : IDisposable
        {
            /// <summary>
            /// The program's main window, either reused or taken from the application once it runs.
            /// </summary>
            internal Form Main;
            /// <summary>
            /// Null when an existing window was reused; Dispose then leaves that program running.
            /// </summary>
            private readonly Thread m_thread;

            public App()
            {
                // A main window that another test class left running is used as it is.
                CXWinApplication app = CXWinApplication.CurrentApplication;
                if (app != null && app.StartWindow != null && !app.StartWindow.IsDisposed && app.StartWindow.Visible) {
                    Main = app.StartWindow;
                    return;
                }
                // MainApp.Main runs the program as from the command line, with no arguments, and
                // does not return until the program quits.
                m_thread = new Thread(() => MainApp.Main(new string[0]));
                m_thread.SetApartmentState(ApartmentState.STA);
                m_thread.IsBackground = true;
                m_thread.Start();
                // Polls for up to 60 s (600 x 100 ms) until the window exists, has a handle and is
                // visible.
                for (int i = 0; i < 600 && (Main == null || !Main.IsHandleCreated || !Main.Visible); i++) {
                    Thread.Sleep(100);
                    if (CXWinApplication.CurrentApplication != null) Main = CXWinApplication.CurrentApplication.StartWindow;
                }
                // Returns once the window's load (preferences restored) is through.
                if (Main != null) Main.Invoke(new Action(() => { }));
            }

            public void Dispose()
            {
                if (m_thread == null) return;
                // Quit is queued onto the program's own thread. The join waits at most 30 s, and
                // because the thread is a background thread, the process can still exit if it does
                // not end.
                if (Main != null) Main.BeginInvoke(new Action(() => CXWinApplication.CurrentApplication.Quit()));
                m_thread.Join(30000);
            }
        }

        /// <summary>
        /// Static so that the static helpers Ui and Answering can reach the window; every test's
        /// constructor sets it.
        /// </summary>
        private static Form sm_main;
        private readonly string m_dir;

        public ProjectTests(App anApp)
        {
            sm_main = anApp.Main;
            Assert.True(sm_main != null && sm_main.Visible, "main window not shown");
            // New projects are admitted only below the project folder preference (default: in the test's HOME);
            // it is set as the preferences page does, since the window's restore stops early under the runner.
            Ui(() => ProjHandler.Inst.StnProjectDirectory = ProjHandler.Inst.StnAppProjectDirectory);
            // A GUID in the name keeps each test's folder separate.
            m_dir = Path.Combine(ProjHandler.Inst.StnProjectDirectory, "prjt_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_dir);
        }

        public void Dispose()
        {
            // Dirty is cleared first, so CloseProject does not ask to save; such a question would
            // block Invoke with a dialog nobody answers.
            Ui(() => { if (ProjHandler.Inst.CurrentProject != null) { ProjHandler.Inst.CurrentProject.Dirty = false; ProjHandler.Inst.CloseProject(); } });
            Environment.CurrentDirectory = Application.StartupPath;
            try { Directory.Delete(m_dir, true); } catch (IOException) { }
        }

        private static T Ui<T>(Func<T> f)
        {
            // Invoke runs f on the window's thread, waits for it, and returns the result as
            // object.
            return (T)sm_main.Invoke(f);
        }

        private static void Ui(Action a)
        {
            sm_main.Invoke(a);
        }

        /// <summary>Runs f on the UI thread; each dialog it opens is answered (once) by the given action.</summary>
        private static T Answering<T>(Func<T> f, Action<Form> answer)
        {
            // BeginInvoke leaves the test thread free. Most calls open modal dialogs, whose
            // message loops run the checks queued below.
            IAsyncResult ar = sm_main.BeginInvoke(f);
            Exception failed = null;
            List<Form> answered = new List<Form>();
            // Every 300 ms until f has finished, a check is queued onto the UI thread. It takes
            // the last visible modal form that is not the main window and has not been answered
            // yet, and answers it exactly once. The answered list is only touched on that thread.
            while (!ar.AsyncWaitHandle.WaitOne(300)) {
                sm_main.BeginInvoke(new Action(() => {
                    Form top = null;
                    foreach (Form dlg in Application.OpenForms)
                        if (dlg != sm_main && dlg.Modal && dlg.Visible && !answered.Contains(dlg)) top = dlg;
                    if (top == null) return;
                    answered.Add(top);
                    // After an answer throws, that dialog and every later one are cancelled, so f
                    // can return and the failure can be reported.
                    try { if (failed == null) answer(top); else top.DialogResult = DialogResult.Cancel; }
                    catch (Exception ex) { failed = ex; top.DialogResult = DialogResult.Cancel; }
                }));
            }
            // EndInvoke returns f's result and rethrows an exception thrown by f; a stored answer
            // failure is thrown after that.
            T res = (T)sm_main.EndInvoke(ar);
            if (failed != null) throw failed;
            return res;
        }

        private static void Click(Form aDlg, string aText)
        {
            // The button is found by its shown text, and the assert fails when no such button
            // exists.
            Button b = FindButton(aDlg, aText);
            Assert.NotNull(b);
            b.PerformClick();
        }

        private static Button FindButton(Control aParent, string aText)
        {
            foreach (Control c in aParent.Controls) {
                if (c is Button && c.Text == aText) return (Button)c;
                Button b = FindButton(c, aText);
                if (b != null) return b;
            }
            return null;
        }

        private static string Btn(string aKey)
        {
            return CXResMan.RTM.GetString(aKey);
        }

        private string CopyTemplate(string aName)
        {
            string target = Path.Combine(m_dir, aName);
            Copy(new DirectoryInfo(Path.Combine(Application.StartupPath, "Templates/Examples/Contacts")), target);
            return target;
        }

        private static void Copy(DirectoryInfo aSrc, string aTarget)
        {
            Directory.CreateDirectory(aTarget);
            // CopyTo without overwrite throws when the target file already exists, so aTarget must
            // not hold these files.
            foreach (FileInfo f in aSrc.GetFiles()) f.CopyTo(Path.Combine(aTarget, f.Name));
            foreach (DirectoryInfo d in aSrc.GetDirectories()) Copy(d, Path.Combine(aTarget, d.Name));
        }

        private static Component Find(Component aComp, string aLocalName)
        {
            // Depth-first by local element name; the first match wins, and null means none.
            if (aComp.XmlElementLocalName == aLocalName) return aComp;
            foreach (Component c in aComp.L_Components) {
                Component r = Find(c, aLocalName);
                if (r != null) return r;
            }
            return null;
        }

        private static Component Contact()
        {
            return Find(ProjHandler.Inst.CurrentProject, "contact");
        }

        private static void AnswerNone(Form aDlg)
        {
            // When passed as the answer to Answering, this turns any dialog into a test failure
            // through Answering's failed path.
            throw new Xunit.Sdk.XunitException("unexpected dialog: " + aDlg.GetType().Name);
        }

        [Fact]
        public void NewFromTemplateIsStampedSavedAndKeepsChangesOverReopen()
        {
            string path = Path.Combine(m_dir, "N1");
            // An existing N0 folder makes N0 an already taken project name.
            Directory.CreateDirectory(Path.Combine(m_dir, "N0"));
            int refused = 0;
            string closedAt = null;
            Answering(() => { ProjHandler.Inst.NewProject(null); return 0; }, dlg => {
                // Any dialog other than the new-project dialog is the refusal message, which is
                // counted and closed.
                if (!(dlg is Valrozo.Dialog.NewProject)) { refused++; Click(dlg, Btn("dlgMsgBtnCloseTxt")); return; }
                Valrozo.Dialog.NewProject np = (Valrozo.Dialog.NewProject)dlg;
                // Only the first closing is recorded, which gives the name the dialog closed with.
                np.FormClosing += delegate { closedAt = closedAt ?? np.Controls.Find("txbName", true)[0].Text; };
                np.Controls.Find("txbPath", true)[0].Text = m_dir;
                TreeView tv = (TreeView)np.Controls.Find("trvTemplates", true)[0];
                foreach (TreeNode cat in tv.Nodes)
                    foreach (TreeNode n in cat.Nodes)
                        if (n.Text == "Contacts") tv.SelectedNode = n;
                // an existing project's name is refused with a message, and the dialog stays open for the correction
                foreach (string name in new[] { "N0", "N1" }) {
                    np.Controls.Find("txbName", true)[0].Text = name;
                    np.Controls.Find("m_btnOk", true)[0].Select();
                    ((Button)np.Controls.Find("m_btnOk", true)[0]).PerformClick();
                }
            });
            Assert.Equal(1, refused);
            Assert.Equal("N1", closedAt);
            Project prj = Ui(() => ProjHandler.Inst.CurrentProject);
            Assert.Equal(path, prj.Path);
            Assert.False(prj.Dirty);
            // The new project's configuration carries a buildDate attribute.
            Assert.Contains("buildDate=", File.ReadAllText(Path.Combine(path, "ProjectConf.cxp")));

            Ui(() => Contact().setXmlAttributeValue("name", "Anna Changed"));
            Assert.True(prj.Dirty);
            Assert.True(Ui(() => ProjHandler.Inst.CheckedSaveProject(true)));
            // No save marker file is left in the project after a successful save.
            Assert.False(File.Exists(Path.Combine(path, "_CXSvRun.ctl")));
            Assert.True(Ui(() => ProjHandler.Inst.CloseProject()));
            Assert.Null(Ui(() => ProjHandler.Inst.CurrentProject));

            Ui(() => ProjHandler.Inst.OpenProject(path, false));
            Assert.Equal("Anna Changed", Ui(() => Contact().getXmlAttributeValue("name")));
        }

        [Fact]
        public void SaveIsRefusedWhileDataIsInvalid()
        {
            string p = CopyTemplate("S1");
            Ui(() => ProjHandler.Inst.OpenProject(p, false));
            string before = File.ReadAllText(Path.Combine(p, "Data.xml"));
            // Data made invalid outside the typed editors (which refuse such a value).
            Ui(() => ((System.Xml.XmlElement)Contact().OriXmlNode).SetAttribute("birthday", "no date"));
            string shown = null;
            Assert.False(Answering(() => ProjHandler.Inst.CheckedSaveProject(true), dlg => {
                shown = dlg.GetType().Name;
                Click(dlg, Btn("dlgMsgBtnCloseTxt"));
            }));
            // The save returns false, shows a CXMessageBox and leaves Data.xml untouched.
            Assert.Equal("CXMessageBox", shown);
            Assert.Equal(before, File.ReadAllText(Path.Combine(p, "Data.xml")));
        }

        [Fact]
        public void CloseWithUnsavedChangesAsksYesNoCancel()
        {
            string p = CopyTemplate("K1");
            string data = Path.Combine(p, "Data.xml");
            string before = File.ReadAllText(data);
            Ui(() => ProjHandler.Inst.OpenProject(p, false));
            Ui(() => Contact().setXmlAttributeValue("name", "Carl"));

            // Cancel keeps the project open, and CloseProject returns false.
            Assert.False(Answering(() => ProjHandler.Inst.CloseProject(), dlg => Click(dlg, Btn("dlgMsgBtnCancelTxt"))));
            Assert.NotNull(Ui(() => ProjHandler.Inst.CurrentProject));

            // No closes the project without writing, so Data.xml keeps its old text.
            Assert.True(Answering(() => ProjHandler.Inst.CloseProject(), dlg => Click(dlg, Btn("dlgMsgBtnNoTxt"))));
            Assert.Null(Ui(() => ProjHandler.Inst.CurrentProject));
            Assert.Equal(before, File.ReadAllText(data));

            Ui(() => ProjHandler.Inst.OpenProject(p, false));
            Ui(() => Contact().setXmlAttributeValue("name", "Dora"));
            // Yes saves before closing.
            Assert.True(Answering(() => ProjHandler.Inst.CloseProject(), dlg => Click(dlg, Btn("dlgMsgBtnYesTxt"))));
            Assert.Contains("Dora", File.ReadAllText(data));
        }

        [Fact]
        public void OpenReportsInterruptedSaveAndProjectOpenElsewhere()
        {
            string p = CopyTemplate("O1");
            string cxp = Path.Combine(p, "ProjectConf.cxp");
            // A leftover marker file makes opening ask a question, and No leaves no project open.
            File.WriteAllText(Path.Combine(p, "_CXSvRun.ctl"), "");
            int asked = 0;
            Answering(() => { ProjHandler.Inst.OpenProject(cxp, false); return 0; }, dlg => { asked++; Click(dlg, Btn("dlgMsgBtnNoTxt")); });
            Assert.Equal(1, asked);
            Assert.Null(Ui(() => ProjHandler.Inst.CurrentProject));

            // FileShare.None holds this marker file exclusively while the project is opened again.
            using (new FileStream(Path.Combine(p, "_CXPConc.ctl"), FileMode.Create, FileAccess.ReadWrite, FileShare.None)) {
                // Two more dialogs come up: Yes for the first (asked 2) and Close for the second,
                // after which the project opens read-only.
                Answering(() => { ProjHandler.Inst.OpenProject(cxp, false); return 0; }, dlg => { asked++; Click(dlg, asked == 2 ? Btn("dlgMsgBtnYesTxt") : Btn("dlgMsgBtnCloseTxt")); });
            }
            Assert.Equal(3, asked);
            Assert.True(Ui(() => ProjHandler.Inst.CurrentProject.IsReadOnly));
        }

        [Fact]
        public void DataPathThatIsNoPathIsRefused()
        {
            string p = CopyTemplate("D1");
            Ui(() => ProjHandler.Inst.OpenProject(p, false));
            Component unit = Ui(() => Find(ProjHandler.Inst.CurrentProject, "simpleText"));
            // A NUL character is the one that paths on Linux refuse.
            Assert.False(Ui(() => unit.setXmlAttributeValue("dataPath", "Simple\0Text.rtx")));
            // The refused value leaves the attribute as it was.
            Assert.Equal("SimpleText.rtx", Ui(() => unit.getXmlAttributeValue("dataPath")));
        }

        private static string NewsTexts(Valrozo.Ctls.DesPage.Start.NewsTableModel aModel)
        {
            string all = "";
            // Each row's text is followed by '|', e.g. rows "a" and "b" give "a|b|".
            for (int i = 0; i < aModel.RowCount; i++) all += ((Valrozo.CYREZA.Cmd.CXCommandElement)aModel.l_getRowObject(i)).Text + "|";
            return all;
        }

        private static Valrozo.CYREZA.Ctls.Table.UI.CXTableView ViewOf(Control aParent, object aModel)
        {
            foreach (Control c in aParent.Controls) {
                Valrozo.CYREZA.Ctls.Table.UI.CXTableView v = c as Valrozo.CYREZA.Ctls.Table.UI.CXTableView;
                // Finds the view bound to this exact model instance, searching depth-first.
                if (v != null && v.TableModel == aModel) return v;
                v = ViewOf(c, aModel);
                if (v != null) return v;
            }
            return null;
        }

        [Fact]
        public void StartPageRecentProjectOpensWhenItsCellIsEdited()
        {
            string p = CopyTemplate("R2");
            // Opening and closing the project puts it at the top of the recent list.
            Ui(() => { ProjHandler.Inst.OpenProject(p, false); ProjHandler.Inst.CloseProject(); });
            // A click on the entry edits its cell: the command editor runs OpenProj and removes itself.
            Ui(() => ViewOf(sm_main, ((MainForm)sm_main).TWDesign.StartPageCtl.ProjTableModel).StartEditing(0, 0));
            // The trailing slash is trimmed before the paths are compared.
            Assert.Equal(p, Ui(() => ProjHandler.Inst.CurrentProject.Path.TrimEnd('/')));
        }

        [Fact]
        public void StartPageListsOpenedProjectAndShowsNewsOfTheNewsUrl()
        {
            string p = CopyTemplate("R1");
            Ui(() => ProjHandler.Inst.OpenProject(p, false));
            Valrozo.Ctls.DesPage.Start.StartPageController ctl = Ui(() => ((MainForm)sm_main).TWDesign.StartPageCtl);
            // Row 0, column 0 of the recent list is an OpenProj command that holds the project's
            // path.
            Assert.Equal(p, Ui(() => ((Valrozo.Cmd.FileCmp.OpenProj)ctl.ProjTableModel.l_getValue(0, 0)).ProjectPath));

            // The news feed is served on this machine only.
            System.Net.Sockets.TcpListener free = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            free.Start();
            int port = ((System.Net.IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            // HttpListener prefixes must end with '/'; the news address below lies under this
            // prefix.
            string url = "http://127.0.0.1:" + port + "/rss/";
            using (System.Net.HttpListener srv = new System.Net.HttpListener()) {
                srv.Prefixes.Add(url);
                srv.Start();
                // Only one request is served, with a fixed RSS document holding one item.
                srv.BeginGetContext(ar => {
                    System.Net.HttpListenerContext c = srv.EndGetContext(ar);
                    byte[] b = System.Text.Encoding.UTF8.GetBytes("<rss version=\"2.0\"><channel><title>Local</title><item><title>Local news item</title>"
                        + "<link>http://127.0.0.1/</link><guid>g1</guid><pubDate>Sun, 13 Dec 2026 10:00:00 GMT</pubDate></item></channel></rss>");
                    c.Response.OutputStream.Write(b, 0, b.Length);
                    c.Response.Close();
                }, null);
                Ui(() => { ctl.NewsUrl = url + "main.rss"; ctl.ForceNewsTableRefresh(); });
                // Polls up to 10 s while the download is running.
                for (int i = 0; i < 100 && Ui(() => ctl.NewsDownloadActive); i++) Thread.Sleep(100);
            }
            Assert.Contains("Local news item", Ui(() => NewsTexts(ctl.NewsTableModel)));

            // No answer: the table shows its error state instead of the news.
            Ui(() => ctl.ForceNewsTableRefresh());
            // Polls for up to 30 s; row 0 must then be an error entry instead of news.
            for (int i = 0; i < 300 && Ui(() => ctl.NewsDownloadActive); i++) Thread.Sleep(100);
            Assert.Equal(Valrozo.Ctls.DesPage.Start.Cmd.OpenNewsItemLink.NewsType.ErrorMessage,
                Ui(() => ((Valrozo.Ctls.DesPage.Start.Cmd.OpenNewsItemLink)ctl.NewsTableModel.l_getRowObject(0)).ItemType));
        }
    }
}
