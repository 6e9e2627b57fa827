/*
 * Exercises the main window's device tool windows: the media recorder, the image device
 * (screenshot, scan, rotate, flip, clipboard) and the browser. Every test goes through the shared
 * Form property, which starts the application once on a background STA thread and then reuses it.
 * Calls into the UI go through Run, which also answers every message box and returns its text, or
 * through Ui, which returns a value. Tests that check links first call OpenLinkProject and then
 * SelectLinkComponent, so a device's new file becomes the selected contact's link, which LinkOf
 * reads back.
 */
namespace Valrozo.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading;
    using System.Windows.Forms;
    using Valrozo.CYREZA;
    using Valrozo.CYREZA.Dialog.MessageBox;
    using Valrozo.Connector;
    using Valrozo.Main;
    using Valrozo.Model;
    using Xunit;

    /// <summary>
    /// All tests share one application instance held in static fields, so whatever a test changes
    /// in it stays for the tests that run after it in the same process.
    /// </summary>
    public class DeviceWindowTests
    {
        /// <summary>
        /// Set either from the start window of an already running CXWinApplication or by the Shown
        /// handler of a form started here; null until one of those happens.
        /// </summary>
        private static MainForm sm_form;
        /// <summary>
        /// Guards the start, so that concurrent callers of Form start at most one application.
        /// </summary>
        private static readonly object sm_lock = new object();
        /// <summary>The application, started once through the licence check (evaluation) on its own UI thread.</summary>
        private static MainForm Form
        {
            get
            {
                // The lock is held through the whole wait of up to 60 seconds, so a second caller
                // blocks until the first start has finished instead of starting another.
                lock (sm_lock) {
                    // If a MainForm already runs as the current application's start window in this
                    // process, that one is reused instead of starting a second.
                    if (sm_form == null && CXWinApplication.CurrentApplication != null) {
                        sm_form = CXWinApplication.CurrentApplication.StartWindow as MainForm;
                    }
                    if (sm_form == null) {
                        // Signalled from the Shown handler, so the caller waits until the form is
                        // on screen rather than just constructed.
                        ManualResetEvent ready = new ManualResetEvent(false);
                        Thread t = new Thread(() => {
                            Assert.True(SplashScreen.ValVer("CRoadX"));
                            MainApp app = new MainApp("CRoadX");
                            MainForm form = new MainForm(false);
                            app.StartWindow = form;
                            // sm_form is only set once the form is shown, so it is never handed
                            // out before its handle exists and Invoke can reach it.
                            form.Shown += (s, e) => { sm_form = form; ready.Set(); };
                            // Run keeps this thread in the message loop for the rest of the
                            // process; all later UI calls are marshalled onto it.
                            app.Run();
                        });
                        // Windows Forms and its dialogs need a single-threaded apartment.
                        t.SetApartmentState(ApartmentState.STA);
                        // A background thread does not keep the process alive after the tests end.
                        t.IsBackground = true;
                        t.Start();
                        // Waits at most 60000 ms for the Shown event.
                        Assert.True(ready.WaitOne(60000));
                    }
                    return sm_form;
                }
            }
        }

        /// <summary>Runs on the UI thread; each message box it opens is answered with anAnswer and its text kept.</summary>
        private static List<string> Run(Action anAction, DialogResult anAnswer = DialogResult.OK)
        {
            List<string> msgs = new List<string>();
            // BeginInvoke queues the action without waiting, so this thread stays free to close
            // message boxes that the action opens modally; with Invoke it would block until a box
            // closed, and nothing would close it.
            IAsyncResult res = Form.BeginInvoke(anAction);
            // Polls every 100 ms until the action has returned.
            while (!res.AsyncWaitHandle.WaitOne(100)) {
                // The check itself runs on the UI thread; it can run there while the action is
                // blocked, because a modal message box runs its own message loop, which dispatches
                // this Invoke.
                Form.Invoke((Action)(() => {
                    // A copy of the open forms is iterated, because closing a box changes
                    // Application.OpenForms while the loop runs.
                    foreach (System.Windows.Forms.Form f in new List<System.Windows.Forms.Form>(OpenForms())) {
                        if (f is CXMessageBox && f.Visible) {
                            // Each entry is the box's main text and explanation text joined by " |
                            // ", both read from private fields.
                            msgs.Add(MsgText(f, "m_mainText") + " | " + MsgText(f, "m_explText"));
                            // Setting DialogResult on a modal box closes it with that result,
                            // which lets the action go on.
                            f.DialogResult = anAnswer;
                        }
                    }
                }));
            }
            // Reached only after the action has finished; the texts are in the order the boxes
            // were seen.
            Form.EndInvoke(res);
            return msgs;
        }

        /// <summary>
        /// Runs f on the UI thread and waits; Invoke returns object, so the result is cast back to
        /// T.
        /// </summary>
        private static T Ui<T>(Func<T> f) { return (T)Form.Invoke(f); }

        /// <summary>
        /// Exposes the non-generic Application.OpenForms as IEnumerable of Form, so that it can be
        /// copied into a List.
        /// </summary>
        private static IEnumerable<System.Windows.Forms.Form> OpenForms()
        {
            foreach (System.Windows.Forms.Form f in Application.OpenForms) yield return f;
        }

        private static string MsgText(System.Windows.Forms.Form aBox, string aField)
        {
            // Reads a private instance field of CXMessageBox by its name; if the name does not
            // exist, GetField returns null and the GetValue call throws.
            return (string)typeof(CXMessageBox).GetField(aField, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(aBox);
        }

        /// <summary>The Contacts example in a new temp folder, its contacts given a link attribute (cdt_Link), opened.</summary>
        private static Project OpenLinkProject()
        {
            // A new folder for each call, named with a GUID in "N" form (32 hex digits), so that
            // no two tests share project files.
            string dir = Path.Combine(Path.GetTempPath(), "devwin_" + Guid.NewGuid().ToString("N"));
            TestFolders.CopyDir(Path.Combine(Application.StartupPath, "Templates", "Examples", "Contacts"), dir);
            string xsd = Path.Combine(dir, "DataSchema.xsd");
            string s = File.ReadAllText(xsd);
            // Adds an attribute "file" of type cdt_Link right after birthday; if the birthday
            // declaration is not found verbatim, Replace changes nothing and the contacts get no
            // link attribute.
            s = s.Replace("<xs:attribute name=\"birthday\" type=\"xs:date\" />",
                          "<xs:attribute name=\"birthday\" type=\"xs:date\" /><xs:attribute name=\"file\" type=\"ldsc:cdt_Link\" />");
            // Declares cdt_Link as a plain string restriction, just before the schema's closing
            // tag.
            s = s.Replace("</xs:schema>", "<xs:simpleType name=\"cdt_Link\"><xs:restriction base=\"xs:string\" /></xs:simpleType></xs:schema>");
            File.WriteAllText(xsd, s);
            // The project opens on the UI thread, and every message box that opening raises is
            // answered No.
            Run(() => ProjHandler.Inst.OpenProject(Path.Combine(dir, "ProjectConf.cxp"), true), DialogResult.No);
            // Read after Run has returned, so the open has finished.
            return ProjHandler.Inst.CurrentProject;
        }

        /// <summary>Selects the first contact (its "file" attribute is the link) and connects the link windows.</summary>
        private static void SelectLinkComponent(Project aProject)
        {
            // Read on the test thread before Run; the indexes need at least one data file with at
            // least one component.
            Component contact = aProject.DataFiles[0].L_Components[0];
            Run(() => {
                ProjHandler.Inst.SelectedComponents.ReplaceCompColl(contact, null);
                // With the link windows connected, a device's new file is stored as the link of
                // the selected component, which the tests read back through LinkOf.
                AppConnector.Inst.LinkWinsConnected = true;
            });
        }

        private static string LinkOf()
        {
            // The tests compare this value either with paths under LinkFileDir or with a web
            // address.
            return Ui(() => AppConnector.Inst.GetLinkEndInCurrComp(true));
        }

        [Fact]
        public void RecordingIsSavedAsWavAndLinkedToComponent()
        {
            Project p = OpenLinkProject();
            SelectLinkComponent(p);
            Ctls.TWin.MediaDevice md = Ui(() => Form.TWMediaDevice);
            // Any message box here counts as a failure, because msgs must stay empty.
            List<string> msgs = Run(() => md.Perform(Ctls.MediaDevice.CmdType.RecordNew));
            // Lets the recording run for about 300 ms before Stop.
            Thread.Sleep(300);
            // The assertions below expect the file to be written and linked once Stop has
            // returned.
            msgs.AddRange(Run(() => md.Perform(Ctls.MediaDevice.CmdType.Stop)));
            Assert.Empty(msgs);
            string link = LinkOf();
            // The recording lies in the audiorecords folder under LinkFileDir, with a name that
            // starts with arc.
            Assert.StartsWith(Path.Combine(ProjHandler.Inst.LinkFileDir, "audiorecords", "arc"), link);
            byte[] wav = File.ReadAllBytes(link);
            // A WAV file is a RIFF container: bytes 0 to 3 read "RIFF" and bytes 8 to 11 read
            // "WAVE"; bytes 4 to 7 hold a size and are not checked.
            Assert.Equal("RIFF", System.Text.Encoding.ASCII.GetString(wav, 0, 4));
            Assert.Equal("WAVE", System.Text.Encoding.ASCII.GetString(wav, 8, 4));
            // The media device shows the same file that the component links to.
            Assert.Equal(link, Ui(() => md.CurrentLinkName));
            // the linked recording plays
            msgs = Run(() => md.Perform(Ctls.MediaDevice.CmdType.Start));
            msgs.AddRange(Run(() => md.Perform(Ctls.MediaDevice.CmdType.Stop)));
            Assert.Empty(msgs);
        }

        [Fact]
        public void ScreenshotIsSavedAndLinkedThenRotateIsUndone()
        {
            Project p = OpenLinkProject();
            SelectLinkComponent(p);
            Ctls.TWin.ImageDevice imd = Ui(() => Form.TWImageDevice);
            List<string> msgs = Run(() => imd.ScreenshotController.Perform(CYREZA.Utils.Screenshot.ScreenshotMode.PrimaryScreen, false));
            Assert.Empty(msgs);
            string link = LinkOf();
            // Screenshots go to the screenshots folder, with names that start with scs.
            Assert.StartsWith(Path.Combine(ProjHandler.Inst.LinkFileDir, "screenshots", "scs"), link);
            Assert.EndsWith(".png", link);
            // The saved image must have the primary screen's pixel size, for example 1920×1080.
            System.Drawing.Size scr = Screen.PrimaryScreen.Bounds.Size;
            // Disposing the image releases the file, which Image.FromFile keeps open while the
            // image lives.
            using (System.Drawing.Image img = System.Drawing.Image.FromFile(link)) {
                Assert.Equal(scr, img.Size);
            }
            Assert.Equal(link, Ui(() => imd.CurrentLinkName));
            Assert.Equal(scr, Ui(() => imd.CurrentImage.Size));

            // RotRight turns the image a quarter turn, so width and height swap: a 1920×1080
            // screenshot becomes 1080×1920.
            Run(() => imd.Perform(Ctls.ImageDevice.Cmd.CmdType.RotRight));
            Assert.Equal(new System.Drawing.Size(scr.Height, scr.Width), Ui(() => imd.CurrentImage.Size));
            // The rotation marks the file as changed but not yet saved.
            Assert.True(Ui(() => imd.FileIsDirty));
            // One undo step in the memento holder restores both the size and the unchanged state.
            Run(() => imd.MementoHolder.goBackward());
            Assert.Equal(scr, Ui(() => imd.CurrentImage.Size));
            Assert.False(Ui(() => imd.FileIsDirty));
        }

        [Fact]
        public void FlipsReachTheSavedFileAndAreUndone()
        {
            Project p = OpenLinkProject();
            SelectLinkComponent(p);
            Ctls.TWin.ImageDevice imd = Ui(() => Form.TWImageDevice);
            Assert.Empty(Run(() => imd.ScreenshotController.Perform(CYREZA.Utils.Screenshot.ScreenshotMode.PrimaryScreen, false)));
            string link = LinkOf();
            // The bytes are read into memory first, so the Bitmap does not keep the file open
            // while the device writes it later.
            System.Drawing.Bitmap Load() => new System.Drawing.Bitmap(new MemoryStream(File.ReadAllBytes(link)));
            // Clones first, because RotateFlip changes a bitmap in place, and shot must stay as it
            // is.
            System.Drawing.Bitmap Turned(System.Drawing.Bitmap b, System.Drawing.RotateFlipType t) { b = (System.Drawing.Bitmap)b.Clone(); b.RotateFlip(t); return b; }
            bool Same(System.Drawing.Bitmap a, System.Drawing.Bitmap b) {
                if (a.Size != b.Size) return false;
                // Compares every 7th pixel in both directions; a 1920×1080 image gives 275×155 =
                // 42,625 sampled pairs.
                for (int x = 0; x < a.Width; x += 7) for (int y = 0; y < a.Height; y += 7) if (a.GetPixel(x, y) != b.GetPixel(x, y)) return false;
                return true;
            }
            // The screenshot as saved, before any flip.
            System.Drawing.Bitmap shot = Load();
            // the screen is no mirror image of itself, so unflipped pixels fail the checks below
            Assert.False(Same(shot, Turned(shot, System.Drawing.RotateFlipType.RotateNoneFlipX)));
            // HorFlip mirrors left and right, VerFlip top and bottom; the second is undone, then redone
            Run(() => imd.Perform(Ctls.ImageDevice.Cmd.CmdType.HorFlip));
            Run(() => imd.Perform(Ctls.ImageDevice.Cmd.CmdType.VerFlip));
            Run(() => imd.MementoHolder.goBackward());
            // After VerFlip is undone only HorFlip remains, so the image must equal the shot
            // mirrored along X; Same runs inside Ui because CurrentImage belongs to the UI thread.
            Assert.True(Ui(() => Same(Turned(shot, System.Drawing.RotateFlipType.RotateNoneFlipX), (System.Drawing.Bitmap)imd.CurrentImage)));
            Run(() => imd.MementoHolder.goForward());
            // both flips are in the saved file (Replace reloads it, which ends the undo history)
            Assert.Empty(Run(() => imd.GeneralSaveController.Perform(Ctls.ImageDevice.Cmd.SaveType.Replace)));
            // HorFlip followed by VerFlip equals a 180° turn, so the file reloaded from disk must
            // match the shot turned by Rotate180FlipNone.
            Assert.True(Same(Turned(shot, System.Drawing.RotateFlipType.Rotate180FlipNone), Load()));
        }

        [Fact]
        public void TypedAddressIsAddedToFavourites()
        {
            const string url = "http://127.0.0.1:8714/index.html";
            Ctls.TWin.Browser br = Ui(() => Form.TWBrowser);
            System.Reflection.BindingFlags bf = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            // The commands are private fields of the browser window, reached by reflection; if a
            // field name does not exist, GetField returns null and GetValue throws.
            Ctls.Browser.UrlCmd urlCmd = (Ctls.Browser.UrlCmd)typeof(Ctls.TWin.Browser).GetField("m_cmdUrl", bf).GetValue(br);
            Ctls.Browser.AddrCmd addrCmd = (Ctls.Browser.AddrCmd)typeof(Ctls.TWin.Browser).GetField("m_cmdAddr", bf).GetValue(br);
            // the address as typed into the address bar
            List<string> msgs = Run(() => {
                urlCmd.ToolStripItem.Text = url;
                br.InsertToFavorites(-1);
            });
            Assert.Empty(msgs);
            // Favourites are read as the fixed addresses of the address command and matched by
            // AbsUrl.
            List<Ctls.Browser.BrowserAddress> favs = Ui(() => addrCmd.GetFixedAddresses());
            Assert.Contains(favs, a => a.AbsUrl == url);
            // an empty address is not added
            Run(() => { urlCmd.ToolStripItem.Text = ""; br.InsertToFavorites(-1); });
            // Compared with the count taken above, so the empty address must not add an entry.
            Assert.Equal(favs.Count, Ui(() => addrCmd.GetFixedAddresses().Count));
        }

        [Fact]
        public void LookupSendsSelectedTextToConfiguredAddressInBrowser()
        {
            // The controller is reached through its static Inst, so the menu entry added below
            // stays in it for later tests.
            CYREZA.Ctls.CtxMenu.CXTextContextMenuController ctl = CYREZA.Ctls.CtxMenu.CXTextContextMenuController.Inst;
            Ctls.TWin.Browser br = Ui(() => Form.TWBrowser);
            List<string> msgs = Run(() => {
                // {0} in the address marks where the text is put.
                ctl.CustomMenuProvider.MenuEntries.Add(new CYREZA.Ctls.CtxMenu.CXCustomCtxMenuItem("Local look-up", "http://127.0.0.1:8714/lookup?q={0}"));
                // Rebuilt after the entry is added, so the new entry is among the items prepared
                // below.
                ctl.RebuildCustomMenu();
                // The awaited address q=red+apple shows that the two spaces of "red  apple" end up
                // as one + in the query.
                foreach (ToolStripItem it in ctl.PrepareCustomMenuForText("red  apple")) {
                    // Only the item with the added entry's caption is clicked.
                    if (it.Text == "Local look-up") it.PerformClick();
                }
            });
            Assert.Empty(msgs);
            List<string> views = null;
            // the page loads asynchronously: between its start and its arrival the view shows no address
            for (int i = 0; i < 100 && (views == null || !views.Contains("http://127.0.0.1:8714/lookup?q=red+apple")); i++, Thread.Sleep(100)) views = Ui(() => {
                List<string> l = new List<string>();
                foreach (object tw in br.WinTileManager.getAllTileWins()) {
                    // Only tile windows that are a BrowserView add their ReadableTargetAddress.
                    if (tw is Ctls.Browser.BrowserView) l.Add(((Ctls.Browser.BrowserView)tw).ReadableTargetAddress);
                }
                return l;
            });
            // The look-up has also made the browser window visible.
            Assert.True(Ui(() => br.Visible));
            Assert.Contains("http://127.0.0.1:8714/lookup?q=red+apple", views);
        }

        [Fact]
        public void ScanWithWiaDialogIsSavedAndLinked()
        {
            Project p = OpenLinkProject();
            SelectLinkComponent(p);
            Ctls.TWin.ImageDevice imd = Ui(() => Form.TWImageDevice);
            // The scan goes through the WIA dialog, and no message box may appear.
            Assert.Empty(Run(() => imd.ScanController.Perform(Ctls.ImageDevice.Cmd.ScannerCallType.WiaDialog)));
            string link = LinkOf();
            // Scans go to the scans folder, with names that start with scn.
            Assert.StartsWith(Path.Combine(ProjHandler.Inst.LinkFileDir, "scans", "scn"), link);
            Assert.True(File.Exists(link));
            Assert.Equal(link, Ui(() => imd.CurrentLinkName));
        }
        [Fact]
        public void CreateLinkStoresBrowserAddressInComponent()
        {
            const string url = "http://127.0.0.1:8714/c.html";
            Project p = OpenLinkProject();
            SelectLinkComponent(p);
            Ctls.TWin.Browser br = Ui(() => Form.TWBrowser);
            Ctls.Browser.UrlCmd urlCmd = (Ctls.Browser.UrlCmd)typeof(Ctls.TWin.Browser).GetField("m_cmdUrl", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(br);
            Assert.Empty(Run(() => br.ShowUrl(url, false)));
            // the address bar shows the address once the page (here an error page) has arrived
            for (int i = 0; i < 100 && Ui(() => urlCmd.ToolStripItem.Text) != url; i++) Thread.Sleep(100);
            // CreateLink runs only after the address bar shows the page's address.
            Assert.Empty(Run(() => br.Perform(Ctls.Browser.CmdType.CreateLink)));
            // a web address is stored as it is, not as a path in the project folder
            Assert.Equal(url, LinkOf());
        }

        [Fact]
        public void BrowserGoesToSecondPageAndBackWithTitlesAndNavigationState()
        {
            string dir = Path.Combine(Path.GetTempPath(), "browser_" + Guid.NewGuid().ToString("N"));
            // Two local pages that link to each other, so the history holds the two pages in the
            // order they are visited.
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "a.html"), "<html><head><title>Page A</title></head><body><a href=\"b.html\">B</a></body></html>");
            File.WriteAllText(Path.Combine(dir, "b.html"), "<html><head><title>Page B</title></head><body><a href=\"a.html\">A</a></body></html>");
            // The pages' file URIs as AbsoluteUri builds them, used both to navigate and to
            // compare with the address shown.
            string urlA = new Uri(Path.Combine(dir, "a.html")).AbsoluteUri, urlB = new Uri(Path.Combine(dir, "b.html")).AbsoluteUri;
            Ctls.TWin.Browser br = Ui(() => Form.TWBrowser);
            Ctls.Browser.UrlCmd urlCmd = (Ctls.Browser.UrlCmd)typeof(Ctls.TWin.Browser).GetField("m_cmdUrl", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(br);
            // the page loads asynchronously: wait for its title on the tab
            Action<string> waitFor = aTitle => {
                // Polls for up to about 10 seconds, then asserts, so a timeout fails with the last
                // title shown.
                for (int i = 0; i < 100 && Ui(() => br.CurrentDocumentTitle) != aTitle; i++) Thread.Sleep(100);
                Assert.Equal(aTitle, Ui(() => br.CurrentDocumentTitle));
            };
            // Makes the browser visible and opens an empty tab before the first navigation.
            Assert.Empty(Run(() => { br.Visible = true; br.Perform(Ctls.Browser.CmdType.EmptyTab); }));
            foreach (string url in new string[] { urlA, urlB }) {
                // Each address is typed into the address bar and navigated to, and its title is
                // awaited before the next, so the history holds A then B.
                Assert.Empty(Run(() => { urlCmd.ToolStripItem.Text = url; br.Perform(Ctls.Browser.CmdType.NavigateTo); }));
                waitFor(url == urlA ? "Page A" : "Page B");
            }
            // After A and then B, only going back is possible.
            Assert.True(Ui(() => br.CanGoBackward));
            Assert.False(Ui(() => br.CanGoForward));
            Assert.Empty(Run(() => br.Perform(Ctls.Browser.CmdType.Backward)));
            waitFor("Page A");
            // After going back, both the address text and the readable URL show page A, and going
            // forward becomes possible.
            Assert.Equal(urlA, Ui(() => br.CurrentAddressText));
            Assert.Equal(urlA, Ui(() => br.ReadableCurrentAbsoluteUrl));
            Assert.True(Ui(() => br.CanGoForward));
        }

        [Fact]
        public void CopiedImagePastedAsNewImageIsSavedAndLinked()
        {
            Project p = OpenLinkProject();
            SelectLinkComponent(p);
            Ctls.TWin.ImageDevice imd = Ui(() => Form.TWImageDevice);
            Assert.Empty(Run(() => imd.ScreenshotController.Perform(CYREZA.Utils.Screenshot.ScreenshotMode.PrimaryScreen, false)));
            // Copies the current screenshot to the clipboard unscaled.
            Assert.Empty(Run(() => imd.Perform(Ctls.ImageDevice.Cmd.CopyType.Unscaled)));
            // the screenshot still linked is kept (No), its link replaced by the pasted image
            Assert.Single(Run(() => imd.ClipboardController.Perform(Ctls.ImageDevice.Cmd.PasteType.NewImage), DialogResult.No));
            string link = LinkOf();
            // Pasted images go to the clipboard folder, with names that start with clp.
            Assert.StartsWith(Path.Combine(ProjHandler.Inst.LinkFileDir, "clipboard", "clp"), link);
            using (System.Drawing.Image img = System.Drawing.Image.FromFile(link)) {
                // The paste is unscaled, so the saved image keeps the screen's size.
                Assert.Equal(Screen.PrimaryScreen.Bounds.Size, img.Size);
            }
        }
    }
}
