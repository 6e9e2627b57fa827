/*
 * Exercises backup, restore, the backup log and the Output window through the program's own
 * commands, on a copy of the Contacts template made in a temporary folder. Each test hands its
 * work to OnUi, which queues it to a single STA thread fed by a blocking queue and waits for it.
 * If no live main window exists, OnUi starts the application there first. While the work runs, a
 * timer on that thread checks the open modal forms. A form the shared s_answer callback (set by
 * Answering) accepts is left to the test; any other modal message box is closed and fails the
 * test. MakeProject points all three backup kinds at subfolders of the project, and the assertions
 * read generation folders, the log and the Output table.
 */
namespace Valrozo.Tests
{
    using System;
    using System.Collections.Concurrent;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Windows.Forms;
    using Timer = System.Windows.Forms.Timer;
    using Valrozo.Backup;
    using Valrozo.Cmd.Backup;
    using Valrozo.CYREZA;
    using Valrozo.CYREZA.Backup;
    using Valrozo.Ctls.Output;
    using Valrozo.Ctls.TWin;
    using Valrozo.CYREZA.Ctls.Table.Model;
    using Valrozo.CYREZA.Ctls.Table.UI;
    using Valrozo.CYREZA.Dialog.MessageBox;
    using Valrozo.CYREZA.Dialog.SecMessages;
    using Valrozo.Main;
    using Xunit;

    /// Backup, restore, backup log and Output through ProjHandler, its commands and the
    /// backup controllers, on a project and backup folders made in a temp folder.
    public class BackupTests : IDisposable
    {
        /// <summary>
        /// Work queue of the one UI thread; each OnUi call adds one action and blocks until it has
        /// run, so actions never overlap.
        /// </summary>
        private static readonly BlockingCollection<Action> s_queue = new BlockingCollection<Action>();
        /// Not under /tmp: the program refuses project folders below the top folder of the user's
        /// home (Project.IsAdmittedProjDir), and test runs give HOME a folder in /tmp.
        private readonly string m_root = Path.Combine(Directory.Exists("/var/tmp") ? "/var/tmp" : Path.GetTempPath(),
                                                      "bt_" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Started once for the class: an STA thread, because Windows Forms dialogs need a
        /// single-threaded apartment, and a background thread, so it does not keep the process
        /// alive after the run. GetConsumingEnumerable blocks on the empty queue, so the thread
        /// waits for work for the whole run.
        /// </summary>
        static BackupTests()
        {
            Thread ui = new Thread(() => { foreach (Action a in s_queue.GetConsumingEnumerable()) a(); });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
        }

        /// <summary>
        /// Written by Answering and read by OnUi's timer on the UI thread. A true result marks a
        /// modal form as handled by the test, so the timer leaves it open; null means the test
        /// answers nothing.
        /// </summary>
        private static Func<Form, bool> s_answer;

        /// Runs on one UI thread, behind the program's own licence start (a main window another
        /// test class left open is used). A message box that no answer of the test takes is closed
        /// and fails the test.
        private static void OnUi(Action aAct)
        {
            // Filled on the UI thread and read on the test thread after done is set: err holds
            // what the action threw, unasked holds the title of a message box the timer had to
            // close.
            Exception err = null;
            string unasked = null;
            using (ManualResetEvent done = new ManualResetEvent(false)) {
                s_queue.Add(() => {
                    // A Windows Forms timer ticks in the message loop of the thread that made it.
                    // A modal ShowDialog keeps that loop pumping, so the 100 ms check also fires
                    // while aAct is blocked inside a dialog.
                    Timer t = new Timer();
                    t.Interval = 100;
                    t.Tick += (s, e) => {
                        // A copy is taken because closing a form changes OpenForms during the
                        // loop.
                        foreach (Form f in Application.OpenForms.Cast<Form>().ToArray()) {
                            // Hidden, non-modal and test-answered forms are skipped; of the rest
                            // only CXMessageBox is closed, so other unanswered modal dialogs stay
                            // open.
                            if (!f.Modal || !f.Visible || (s_answer != null && s_answer(f))) continue;
                            if (f is CXMessageBox) { unasked = "message box " + f.Text; f.Close(); }
                        }
                    };
                    t.Start();
                    try {
                        CXWinApplication app = CXWinApplication.CurrentApplication;
                        // The application and its start window are made only when none exists or
                        // the old window is disposed; the window is not shown here.
                        if (app == null || app.StartWindow == null || app.StartWindow.IsDisposed) {
                            Assert.True(SplashScreen.ValVer("CRoadX"));
                            new MainApp("CRoadX").StartWindow = new MainForm(false);
                        }
                        aAct();
                    } catch (Exception e) { err = e; }
                    t.Dispose();
                    done.Set();
                });
                done.WaitOne();
            }
            // Rethrown on the test thread with the same message; the UI-thread exception is kept
            // as the inner exception so its stack stays visible.
            if (err != null) throw new Exception(err.Message, err);
            // Checked after err, so an exception from the action is reported before an unanswered
            // message box.
            Assert.Null(unasked);
        }

        public void Dispose()
        {
            // The project is closed before its folder is deleted; an IOException on delete is
            // ignored, so leftovers do not fail a test that passed.
            OnUi(() => ProjHandler.Inst.CloseProject());
            try { Directory.Delete(m_root, true); } catch (IOException) { }
        }

        /// A project from the Contacts template whose backups go into its own backup folder.
        private string MakeProject(string aName, int aMaxGens)
        {
            // The folder name must be new under m_root, since each test creates it fresh.
            string proj = Path.Combine(m_root, aName);
            TestFolders.CopyDir(Path.Combine(Application.StartupPath, "Templates/Examples/Contacts"), proj);
            string conf = Path.Combine(proj, "ProjectConf.cxp");
            string atts = string.Format("<project buDoAutoBackup=\"true\" buAutoMainTargetDir=\"backup/main\" "
                + "buMaxMainGenerations=\"{0}\" buAutoSubTargetDir=\"backup/sub\" buMaxSubGenerations=\"{0}\" "
                + "buManTargetDir=\"backup/man\" buMaxManualGenerations=\"{0}\" ", aMaxGens);
            // The backup attributes are spliced in right after the text "<project " of the
            // configuration, so the template must contain that text. aMaxGens feeds all three
            // generation limits, e.g. 3 writes buMaxMainGenerations="3", buMaxSubGenerations="3"
            // and buMaxManualGenerations="3".
            File.WriteAllText(conf, File.ReadAllText(conf).Replace("<project ", atts));
            // The targets are made in advance because a missing target makes the program report an
            // error and run no backup (see MissingTargetFolderIsReportedAndNothingRuns).
            foreach (string d in new[] { "main", "sub", "man" })
                Directory.CreateDirectory(Path.Combine(proj, "backup", d));
            return proj;
        }

        /// <summary>
        /// For example, Gen(proj, "man", "BUM_1_Gen") is proj/backup/man/BUM_1_Gen.
        /// </summary>
        private static string Gen(string aProj, string aDir, string aGen)
        {
            return Path.Combine(aProj, "backup", aDir, aGen);
        }

        /// Answers the modal dialogs the program opens, as a user would, while aAct runs.
        private static void Answering(Func<Form, bool> aAnswer, Action aAct)
        {
            s_answer = aAnswer;
            // The finally resets the shared callback, so a failing action cannot leave its answers
            // active for the next test.
            try { aAct(); } finally { s_answer = null; }
        }

        private static System.Collections.Generic.IEnumerable<Control> All(Control aCtl)
        {
            // Lazy pre-order walk: each child comes before its own descendants, at any depth.
            return aCtl.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }

        private static T Find<T>(Control aCtl) where T : Control
        {
            // First throws when no control of type T exists.
            return All(aCtl).OfType<T>().First();
        }

        private static string[] OutputLines()
        {
            ICXTableModel m = Find<CXScrollableTableView>(Output.Inst).BasicDataView.TableModel;
            // Rows come in table order, and each row's Message is the text Output shows.
            return Enumerable.Range(0, m.RowCount).Select(i => ((MessagesTableRow) m.l_getRowObject(i)).Message).ToArray();
        }

        private static string[] Log(string aDir)
        {
            // A leading U+FEFF byte-order mark is stripped so the first field of the first line
            // compares as written. Fields are separated by ';': the first is the entry kind and
            // the third is the message also sent to Output.
            return File.ReadAllLines(Path.Combine(aDir, "BUProtocol.ptc")).Select(l => l.TrimStart('\uFEFF')).ToArray();
        }

        [Fact]
        public void ManualAndAddOnBackupCopyTheProjectLogAndReport()
        {
            string proj = MakeProject("p", 3);
            string[] outMan = null;
            OnUi(() => {
                ProjHandler.Inst.OpenProject(proj, false);
                new ManualBackupCmd(ProjHandler.Inst).perform();
                // Read between the two commands, so it holds only the manual backup's messages.
                outMan = OutputLines();
                new AddOnBackupCmd(ProjHandler.Inst).perform();
            });
            Assert.True(File.Exists(Path.Combine(Gen(proj, "man", "BUM_1_Gen"), "Data.xml")));
            Assert.True(File.Exists(Path.Combine(Gen(proj, "main", "BU_1_Gen"), "DataSchema.xsd")));
            Assert.True(File.Exists(Path.Combine(Gen(proj, "sub", "BUS_1_Gen"), "ProjectConf.cxp")));
            // The manual copy must not contain the backup folder itself, which lies inside the
            // project.
            Assert.False(Directory.Exists(Path.Combine(Gen(proj, "man", "BUM_1_Gen"), "backup")));
            string[] log = Log(proj);
            // Newest first: each run writes two lines, so the add-on backup's pair comes before
            // the manual backup's pair.
            Assert.Equal(new[] { "AddBU", "AddBU", "ManBU", "ManBU" }, log.Select(l => l.Split(';')[0]));
            Assert.Contains(Path.Combine(proj, "backup/man"), log[3]);
            // The single Output line from the manual run equals the message field of that run's
            // newer log line.
            Assert.Equal(log[2].Split(';')[2], Assert.Single(outMan));
        }

        [Fact]
        public void SaveMakesTheAutomaticBackup()
        {
            string proj = MakeProject("p", 3);
            OnUi(() => {
                ProjHandler.Inst.OpenProject(proj, false);
                // Saving returns true and also writes the main and sub generations.
                Assert.True(ProjHandler.Inst.CheckedSaveProject(true));
            });
            Assert.True(File.Exists(Path.Combine(Gen(proj, "main", "BU_1_Gen"), "Data.xml")));
            Assert.True(File.Exists(Path.Combine(Gen(proj, "sub", "BUS_1_Gen"), "Data.xml")));
            Assert.Equal("AutoBU", Log(proj)[0].Split(';')[0]);
        }

        /// File > Backup > Restore: the dialog is answered like a user: generation type Manual,
        /// the newest generation, a target folder, OK and Yes; after a refused target, the next one.
        private static void Restore(params string[] aTargets)
        {
            // sent counts targets entered, and refused counts message boxes closed without a Yes.
            // While sent > refused, the last OK is still being handled, so the dialog is not
            // touched. Trace for Restore(m_root, target): m_root is entered (sent 1); the refusal
            // box has no Yes and is closed (refused 1); then target is entered (sent 2);
            // confirmations get Yes, and refused ends at 1 = 2 - 1.
            int sent = 0, refused = 0;
            Answering(f => {
                if (f is CXMessageBox) {
                    string yes = CXResMan.RTM.GetString("dlgMsgBtnYesTxt");
                    Button btn = All(f).OfType<Button>().FirstOrDefault(b => b.Visible && b.Text == yes);
                    // BeginInvoke lets the click run after the timer tick returns, not inside it.
                    // A box without a visible Yes button counts as a refusal.
                    if (btn != null) btn.BeginInvoke((Action) btn.PerformClick); else { refused++; f.Close(); }
                    return true;
                }
                if (!(f is DlgRestore) || sent > refused) return false;
                if (sent < aTargets.Length) {
                    f.Controls.Find("cbxGenType", true).OfType<ComboBox>().First().SelectedIndex = 2;
                    f.Controls.Find("txbTargDir", true)[0].Text = aTargets[sent++];
                    // Row 0 is selected as the newest generation.
                    Find<CXTable>(f).BasicDataView.RowSelectionModel.SetRange(0, 0);
                    Button ok = f.Controls.Find("m_btnOk", true).OfType<Button>().First();
                    ok.BeginInvoke((Action) ok.PerformClick);
                } else f.Close();
                return true;
            }, () => new RestoreCmd(ProjHandler.Inst).perform());
            // Only the last target may be accepted; every earlier one must have been refused.
            Assert.Equal(aTargets.Length - 1, refused);
        }

        [Fact]
        public void RestoreCopiesTheGenerationBackAndOpensIt()
        {
            string proj = MakeProject("p", 3);
            string target = Path.Combine(m_root, "restored");
            string[] outLines = null;
            string opened = null;
            OnUi(() => {
                ProjHandler.Inst.OpenProject(proj, false);
                new ManualBackupCmd(ProjHandler.Inst).perform();
                // a target that is no project folder is refused; the dialog stays open for the correction
                Restore(m_root, target);
                outLines = OutputLines();
                opened = ProjHandler.Inst.CurrentProject.Path;
            });
            Assert.Equal(File.ReadAllText(Path.Combine(proj, "Data.xml")), File.ReadAllText(Path.Combine(target, "Data.xml")));
            // The generation's marker file is not carried into the restored project.
            Assert.False(File.Exists(Path.Combine(target, "_CXBUGen.ctl")));
            Assert.True(Directory.Exists(Path.Combine(target, "backup")));
            // Both sides go through DirectoryInfo.FullName, so they are compared as absolute
            // paths.
            Assert.Equal(new DirectoryInfo(target).FullName, new DirectoryInfo(opened).FullName);
            // The restore writes two log lines into the restored project's log.
            Assert.Equal(new[] { "Restore", "Restore" }, Log(target).Take(2).Select(l => l.Split(';')[0]));
            Assert.Equal(2, outLines.Length);
        }

        [Fact]
        public void RestoreOffersToSaveTheModifiedProjectFirst()
        {
            string proj = MakeProject("p", 3);
            OnUi(() => {
                ProjHandler.Inst.OpenProject(proj, false);
                new ManualBackupCmd(ProjHandler.Inst).perform();
                Valrozo.Model.Component contact = ProjHandler.Inst.CurrentProject.DataFiles[0];
                while (contact.XmlElementName != "contact") contact = contact.L_Components[0];
                Assert.True(contact.setXmlAttributeValue("name", "Changed"));
                // Restore presses Yes on every message box, which also accepts the offer to save
                // first, so the change reaches Data.xml.
                Restore(Path.Combine(m_root, "restored"));
            });
            Assert.Contains("Changed", File.ReadAllText(Path.Combine(proj, "Data.xml")));
        }

        [Fact]
        public void ShowProtocolListsTheLogNewestFirst()
        {
            string proj = MakeProject("p", 3);
            int rows = -1;
            object first = null;
            OnUi(() => {
                ProjHandler.Inst.OpenProject(proj, false);
                new ManualBackupCmd(ProjHandler.Inst).perform();
                new AddOnBackupCmd(ProjHandler.Inst).perform();
                Answering(f => {
                    if (!(f is DlgBUProtocol)) return false;
                    ICXTableModel m = Find<CXTable>(f).TableModel;
                    rows = m.RowCount;
                    // Column 2 of row 0 is compared with the message field of the newest log line,
                    // which shows that the list is newest first.
                    first = m.l_getValue(0, 2);
                    f.Close();
                    return true;
                }, () => new ShowBackupProtocolCmd(ProjHandler.Inst).perform());
            });
            // Two commands with two lines each give 4 rows.
            Assert.Equal(4, rows);
            Assert.Equal(Log(proj)[0].Split(';')[2], first);
        }

        [Fact]
        public void OutputCategorySwitchedOffShowsNoBackupMessages()
        {
            string proj = MakeProject("p", 3);
            string[] outLines = null;
            OnUi(() => {
                CXSecMessageEntry entry = Output.Inst.GetSecMessageEntries().First(e => e.MessageID == "BackupExec");
                ProjHandler.Inst.OpenProject(proj, false);
                // The category is switched off only around the command, and the finally turns it
                // back on for later tests.
                entry.Active = false;
                try {
                    new ManualBackupCmd(ProjHandler.Inst).perform();
                } finally {
                    entry.Active = true;
                }
                outLines = OutputLines();
            });
            Assert.Empty(outLines);
            // The switch only hides Output messages; the log still gets both lines.
            Assert.Equal(2, Log(proj).Length);
        }

        [Fact]
        public void GenerationLimitDropsTheOldest()
        {
            string proj = MakeProject("p", 2);
            OnUi(() => {
                ProjHandler.Inst.OpenProject(proj, false);
                for (int run = 1; run <= 3; run++) {
                    // run.txt marks which run each generation holds.
                    File.WriteAllText(Path.Combine(proj, "run.txt"), run.ToString());
                    new ManualBackupCmd(ProjHandler.Inst).perform();
                }
            });
            string man = Path.Combine(proj, "backup", "man");
            // With a limit of 2, generation 1 is the newest and older ones move up. Run 1 gives
            // 1=run1; run 2 gives 1=run2, 2=run1; run 3 gives 1=run3, 2=run2, and run 1 is
            // dropped.
            Assert.Equal(new[] { "BUM_1_Gen", "BUM_2_Gen" },
                         Directory.GetDirectories(man).Select(Path.GetFileName).OrderBy(n => n));
            Assert.Equal("3", File.ReadAllText(Path.Combine(man, "BUM_1_Gen", "run.txt")));
            Assert.Equal("2", File.ReadAllText(Path.Combine(man, "BUM_2_Gen", "run.txt")));
        }

        [Fact]
        public void MissingTargetFolderIsReportedAndNothingRuns()
        {
            string proj = MakeProject("p", 2);
            string man = Path.Combine(proj, "backup", "man");
            Directory.Delete(man);
            int shown = 0;
            string msg = null;
            OnUi(() => {
                ProjHandler.Inst.OpenProject(proj, false);
                // The check alone throws CXGenBackupException, and its message names the missing
                // folder.
                msg = Assert.Throws<CXGenBackupException>(() => ProjHandler.Inst.CurrentProject
                          .CheckBackupDirAvailability(ProjectBackupController.BackupMode.Manual)).Message;
                Answering(f => {
                    if (!(f is CXMessageBox)) return false;
                    shown++;
                    f.Close();
                    return true;
                }, () => new ManualBackupCmd(ProjHandler.Inst).perform());
            });
            Assert.Contains(man, msg);
            // The command shows exactly one message box, neither creates the folder nor writes the
            // log.
            Assert.Equal(1, shown);
            Assert.False(Directory.Exists(man));
            Assert.False(File.Exists(Path.Combine(proj, "BUProtocol.ptc")));
        }

        [Fact]
        public void RestoreIntoTheNonEmptyProjectFolderReplacesItsContent()
        {
            string proj = MakeProject("p", 2);
            string data = Path.Combine(proj, "Data.xml");
            string saved = File.ReadAllText(data);
            OnUi(() => {
                ProjHandler.Inst.OpenProject(proj, false);
                new ManualBackupCmd(ProjHandler.Inst).perform();
                ProjHandler.Inst.CloseProject();
                File.WriteAllText(Path.Combine(proj, "stray.txt"), "x");
                // The project is changed on disk while closed: a stray file is added, and the
                // template's text "Anna" is replaced in Data.xml.
                File.WriteAllText(data, saved.Replace("Anna", "Changed"));
                ProjHandler.Inst.OpenProject(proj, false);
                // Restoring into the open project's own folder replaces its content: Data.xml
                // returns to the saved text and the stray file disappears, but the backup folder
                // with its generation is kept.
                Restore(proj);
            });
            Assert.Equal(saved, File.ReadAllText(data));
            Assert.False(File.Exists(Path.Combine(proj, "stray.txt")));
            Assert.True(Directory.Exists(Path.Combine(proj, "backup", "man", "BUM_1_Gen")));
        }

        [Fact]
        public void OutputKeepsTheNewestMessagesPastItsCap()
        {
            // The model is used without any UI.
            MessagesTableModel model = new MessagesTableModel();
            for (int i = 1; i <= 25; i++)
                model.AddMessage("message " + i, MessagesTableModel.MessageType.Info);
            // Of 25 messages, 20 rows remain and row 19 holds message 25, so the 5 oldest are
            // dropped and new messages are appended at the end.
            Assert.Equal(20, model.RowCount);
            Assert.Equal("message 25", ((MessagesTableRow)model.l_getRowObject(19)).Message);
        }
    }
}
