/*
 * Tests the program's start: the licence check, which keeps its record in the value Tipd under
 * REG_PATH in the current user's registry, and the main window started from a copy of the Contacts
 * example. CheckLicence runs the check on a new STA thread and closes any message box with Cancel.
 * ReadRecord and WriteRecord let each test set up or restore that value. Start runs MainApp.Main
 * on a background thread and polls until the main window is visible, failing early on the
 * exception dialog. The start test then quits through the quit command and reads the saved
 * preferences.
 */
namespace Valrozo.Tests
{
    using System;
    using System.Collections;
    using System.IO;
    using System.Threading;
    using System.Windows.Forms;
    using Microsoft.Win32;
    using Valrozo.CYREZA;
    using Valrozo.CYREZA.Cmd;
    using Valrozo.CYREZA.Ctls.TWin;
    using Valrozo.CYREZA.Dialog.MessageBox;
    using Valrozo.CYREZA.PropStore;
    using Valrozo.Main;
    using Xunit;

    /// <summary>The start: licence check (evaluation record in the emulated registry) and the main window.</summary>
    public class StartTests
    {
        private const string REG_PATH = @"Software\CRoadX\Reg";

        /// <summary>Runs the licence check on its own UI thread; a message box it opens is closed, its title kept.</summary>
        private static bool CheckLicence(out string aShownMsg)
        {
            // Written on the check thread and read only after Join, which makes those writes
            // visible to this thread.
            bool ok = false;
            string shown = null;
            Thread t = new Thread(() => {
                // A Windows Forms timer ticks only while this thread pumps messages, which a modal
                // message box opened by ValVer does, so the timer can close that box.
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
                timer.Interval = 200;
                timer.Tick += (s, e) => {
                    // Keeps the title of the first box seen; shown stays null when the check opens
                    // none.
                    foreach (Form f in Application.OpenForms)
                        if (f is CXMessageBox && f.Visible && shown == null) shown = f.Text;
                    foreach (Form f in Application.OpenForms)
                        if (f is CXMessageBox && f.Visible) { f.DialogResult = DialogResult.Cancel; break; }
                };
                timer.Start();
                ok = SplashScreen.ValVer("CRoadX");
                timer.Dispose();
            });
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
            // Waits at most 60 s, so a hang fails the test instead of blocking the run.
            Assert.True(t.Join(60000), "licence check hangs");
            aShownMsg = shown;
            return ok;
        }

        private static object ReadRecord()
        {
            // OpenSubKey returns null when the key does not exist, and then no record is reported.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(REG_PATH))
                return key == null ? null : key.GetValue("Tipd");
        }

        private static void WriteRecord(object aValue)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(REG_PATH)) {
                // Null removes the value; false means that no exception is thrown if it is already
                // absent.
                if (aValue == null) key.DeleteValue("Tipd", false);
                else key.SetValue("Tipd", aValue);
            }
        }

        [Fact]
        public void NoLicenceStartsEvaluationOnce()
        {
            // Removes any record, so the check runs as it does with no licence.
            WriteRecord(null);
            string msg;
            Assert.True(CheckLicence(out msg));
            // Starting the evaluation opens no message box.
            Assert.Null(msg);
            object record = ReadRecord();
            Assert.NotNull(record);
            Assert.Equal("eval", SplashScreen.LicAbbr);
            // The next start reads the stored evaluation and does not begin a new one.
            Assert.True(CheckLicence(out msg));
            Assert.Equal(record, ReadRecord());
        }

        [Fact]
        public void RecordThatDoesNotCheckOutIsRefused()
        {
            // The current record is put back in finally; if there was none, WriteRecord(null)
            // removes the bad one.
            object saved = ReadRecord();
            const string bad = "2222222-222222-222222-2222222";
            try {
                WriteRecord(bad);
                string msg;
                // The check fails and shows a message box.
                Assert.False(CheckLicence(out msg));
                Assert.NotNull(msg);
                // No new evaluation takes the place of the refused record.
                Assert.Equal(bad, ReadRecord());
            }
            finally {
                WriteRecord(saved);
            }
        }

        /// <summary>Runs MainApp.Main as the command line does and waits for its main window.</summary>
        private static MainForm Start(string[] args, out Thread aThread)
        {
            // Main runs the whole program on this thread; IsBackground lets the process end even
            // if the program keeps running.
            Thread t = aThread = new Thread(() => MainApp.Main(args));
            t.SetApartmentState(ApartmentState.STA);
            t.IsBackground = true;
            t.Start();
            // Polls every 100 ms, up to 600 times (about 60 s).
            for (int i = 0; i < 600; i++) {
                Thread.Sleep(100);
                // Each poll first fails at once if the exception dialog has appeared.
                NoExceptionDialog();
                MainForm form = CXWinApplication.CurrentApplication == null ? null
                    : CXWinApplication.CurrentApplication.StartWindow as MainForm;
                // A created handle together with visibility means Invoke can now reach the form.
                if (form != null && form.IsHandleCreated && form.Visible) {
                    Thread.Sleep(1000);
                    return form;
                }
            }
            throw new TimeoutException("main window not shown");
        }

        private static void NoExceptionDialog()
        {
            foreach (Form f in Application.OpenForms)
                if (f is Valrozo.Dialog.GlobalExceptionDialog)
                    throw new Exception("exception dialog: " + f.Controls.Find("rtbErrMsg", true)[0].Text);
        }

        private static T Ui<T>(Form aForm, Func<T> f)
        {
            return (T)aForm.Invoke(f);
        }

        [Fact]
        public void StartShowsMainWindowOpensProjectAndSavesLayoutOnExit()
        {
            string dir = Path.Combine(Path.GetTempPath(), "start_" + Guid.NewGuid().ToString("N"));
            TestFolders.CopyDir(Path.Combine(Application.StartupPath, "Templates", "Examples", "Contacts"), dir);
            Thread t;
            MainForm form = Start(new string[] { Path.Combine(dir, "ProjectConf.cxp") }, out t);
            // The project named on the command line is opened in OnLoad.
            for (int i = 0; i < 100 && ProjHandler.Inst.CurrentProject == null; i++) Thread.Sleep(100);
            Assert.NotNull(ProjHandler.Inst.CurrentProject);
            // The main menu must have 6 top-level items.
            Assert.Equal(6, Ui(form, () => form.MainMenuStrip.Items.Count));
            ArrayList tileWins = Ui(form, () => {
                ArrayList names = new ArrayList();
                foreach (ICXTileWin w in form.WinTileManager.getAllTileWins()) names.Add(w.Name);
                // Sorted, so the comparison does not depend on the order the tile manager returns.
                names.Sort();
                return names;
            });
            Assert.Equal(new[] { "twBrowser", "twDesign", "twHelp", "twImageDevice", "twMDevice", "twOutput",
                                 "twProperty", "twStructure" }, tileWins.ToArray());
            Assert.True(Ui(form, () => form.TWDesign.Visible && form.TWStructure.Visible));
            int searchWidth = Ui(form, () => {
                // The search box is the main toolbar's ToolStripTextBox; a width of 0 means none
                // was found.
                foreach (ToolStripItem it in form.CTSItemGrpMainToolBar.TSControl.Items)
                    if (it is ToolStripTextBox) return it.Width;
                return 0;
            });
            Assert.True(searchWidth > 0, "no search box");

            // Layout to keep: the other state of the main menu, the status bar shown; File > Exit.
            bool menuVis = Ui(form, () => {
                // The menu state to save is the opposite of the current one, so the check below
                // sees a change and not a value left from before.
                form.ToggleMainMenuVisible(!form.MainMenuStrip.Visible);
                form.StatusBarVisible = true;
                return form.MainMenuStrip.Visible;
            });
            Thread.Sleep(1000);
            NoExceptionDialog();
            // Quit is started with BeginInvoke, so the test thread is not blocked while the
            // program closes and Main returns.
            form.BeginInvoke(new Action(() => new CXQuitAppCommand().perform()));
            // Main has returned once the thread ends; the wait lasts at most 30 s.
            Assert.True(t.Join(30000), "program does not end on quit");
            // Quitting closes the project.
            Assert.Null(ProjHandler.Inst.CurrentProject);
            // Deleted only after the program has ended.
            Directory.Delete(dir, true);

            // What the next start reads (one main window per process: the next start is not run here).
            CXPersistProps prefs = new CXPersistProps("CRoadX");
            ArrayList path = new ArrayList { "MainForm", "TSPref" };
            // The default !menuVis can come back only if nothing was saved, so equality shows the
            // menu state was stored.
            Assert.Equal(menuVis, prefs.getPropertyValue(path, "TSMainMnuVis", !menuVis));
            Assert.True(prefs.getPropertyValue(path, "TSMainStBarVis", false));
            // Writes back the menu state from before the test and saves it, so the next start
            // shows the menu as it was.
            prefs.setPropertyValue(path, "TSMainMnuVis", !menuVis);
            prefs.save("CRoadX");
        }
    }
}
