/*
 * These tests drive the running editor application through its command handlers, trees and
 * property window. Every step runs on one STA thread that is fed from a queue; Run blocks until
 * its step is done, answers any message box the step opens and returns the box texts. Each test
 * copies the Contacts example into its own temporary folder, opens it and selects components
 * through the element editor. Private fields are then read by reflection to check selection,
 * commands, undo steps and link files. A shell script placed first on PATH logs the document that
 * the program hands to the desktop opener.
 */
namespace Valrozo.Tests
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading;
    using System.Windows.Forms;
    using System.Reflection;
    using Valrozo.Cmd.ProjEdit;
    using Valrozo.Connector;
    using Valrozo.CYREZA;
    using Valrozo.CYREZA.Cmd;
    using Valrozo.CYREZA.Dialog.MessageBox;
    using Valrozo.Ctls.DesPage;
    using Valrozo.Ctls.DesPage.Edit.XML;
    using Valrozo.Ctls.Property;
    using Valrozo.Ctls.Structure;
    using CxLinkEditor = Valrozo.TypeLib.XML.TypeEditor.CxLinkEditor;
    using CxLinkNewDocCommand = Valrozo.TypeLib.XML.TypeEditor.CxLinkNewDocCommand;
    using CxLinkCmdType = Valrozo.TypeLib.XML.TypeEditor.CxLinkCmdType;
    using Valrozo.Main;
    using Valrozo.Model;
    using Xunit;

    /// <summary>
    /// The application is started only once and is shared by all tests of the class, so any global
    /// setting a test changes has to be put back before the test ends.
    /// </summary>
    public class ComponentEditTests
    {
        /// <summary>
        /// Actions queued by Run are carried out in order on the single UI thread started by the
        /// static constructor, so forms are never touched from two threads at once.
        /// </summary>
        static readonly BlockingCollection<Action> sQueue = new BlockingCollection<Action>();

        /// <summary>Holds a stand-in desktop opener (xdg-open, first on PATH) that logs the document it gets.</summary>
        static readonly string sOpener = Path.Combine(Path.GetTempPath(), "opener_" + Guid.NewGuid().ToString("N"));

        static ComponentEditTests()
        {
            Directory.CreateDirectory(sOpener);
            // The script writes its first argument to a .tmp file and only then renames it to
            // .log, so a test that polls for the log never reads a half-written file.
            File.WriteAllText(Path.Combine(sOpener, "xdg-open"), "#!/bin/sh\nprintf '%s' \"$1\" > \"$0.tmp\" && mv \"$0.tmp\" \"$0.log\"\n");
            // File.WriteAllText creates a file that cannot be run; WaitForExit makes sure the
            // script is executable before any test starts.
            System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(sOpener, "xdg-open")).WaitForExit();
            // Because this folder is put ahead of the inherited PATH, the script is found before
            // any installed xdg-open by this process and by the processes it starts.
            Environment.SetEnvironmentVariable("PATH", sOpener + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            // The consumer loops for the life of the process; being a background thread it does
            // not keep the test host alive, and STA is what WinForms needs for dialogs and the
            // clipboard.
            Thread ui = new Thread(() => { foreach (Action a in sQueue.GetConsumingEnumerable()) a(); });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
        }

        /// <summary>The started application (behind the licence check; one already started is used).</summary>
        static MainForm Form
        {
            // This is only valid after a first Run has started the program; before that
            // CurrentApplication is null.
            get { return (MainForm)CXWinApplication.CurrentApplication.StartWindow; }
        }

        /// <summary>
        /// Runs on the UI thread, starting the program first if needed; each message box the action
        /// opens is answered with anAnswer and its text collected.
        /// </summary>
        static List<string> Run(Action anAction, DialogResult anAnswer = DialogResult.OK)
        {
            // The timer fills this list on the UI thread; the test thread reads it only after done
            // has been set.
            List<string> msgs = new List<string>();
            Exception err = null;
            using (ManualResetEvent done = new ManualResetEvent(false))
            {
                sQueue.Add(() =>
                {
                    // Message boxes opened by anAction run modally and keep pumping messages, so
                    // this timer still ticks while the action waits, and setting DialogResult
                    // closes each box with the given answer.
                    System.Windows.Forms.Timer t = new System.Windows.Forms.Timer();
                    t.Interval = 100;
                    t.Tick += (s, e) =>
                    {
                        // The forms are copied into a list first, because closing a box changes
                        // Application.OpenForms while it is being enumerated.
                        foreach (System.Windows.Forms.Form f in new List<System.Windows.Forms.Form>(EnumForms()))
                        {
                            if (f is CXMessageBox && f.Visible)
                            {
                                msgs.Add(Field(f, "m_mainText") + "\n" + Field(f, "m_explText"));
                                f.DialogResult = anAnswer;
                            }
                        }
                    };
                    t.Start();
                    try
                    {
                        // The first call checks the licence and builds MainApp with its MainForm;
                        // every later call reuses them.
                        if (CXWinApplication.CurrentApplication == null)
                        {
                            Assert.True(SplashScreen.ValVer("CRoadX"));
                            new MainApp("CRoadX").StartWindow = new MainForm(false);
                            Form.Show();
                        }
                        anAction();
                        // Lets the messages posted by the action be handled before done is set, so
                        // the assertions that follow see their effects.
                        Application.DoEvents();
                    }
                    catch (Exception e) { err = e; }
                    t.Dispose();
                    done.Set();
                });
                done.WaitOne();
            }
            if (err != null) throw new Exception(err.Message, err);
            return msgs;
        }

        static IEnumerable<System.Windows.Forms.Form> EnumForms()
        {
            foreach (System.Windows.Forms.Form f in Application.OpenForms) yield return f;
        }

        /// <summary>Copies the Contacts example into a new temp folder and opens it.</summary>
        static Project OpenContacts(bool withLink = false)
        {
            // Uses a unique folder so that each test edits its own copy and the example under
            // StartupPath stays unchanged.
            string dir = Path.Combine(Path.GetTempPath(), "compedit_" + Guid.NewGuid().ToString("N"));
            TestFolders.CopyDir(Path.Combine(Application.StartupPath, "Templates", "Examples", "Contacts"), dir);
            if (withLink)
            {
                // a link attribute "doc" on contact, typed by the schema's own cdt_Link
                string xsd = Path.Combine(dir, "DataSchema.xsd");
                string s = File.ReadAllText(xsd);
                // Both replacements rely on the exact text of the schema; if the birthday
                // attribute is written differently, Replace changes nothing and the "doc"
                // attribute is never added.
                s = s.Replace("<xs:attribute name=\"birthday\" type=\"xs:date\" />", "<xs:attribute name=\"birthday\" type=\"xs:date\" /><xs:attribute name=\"doc\" type=\"ldsc:cdt_Link\" />");
                s = s.Replace("</xs:schema>", "<xs:simpleType name=\"cdt_Link\"><xs:restriction base=\"xs:string\" /></xs:simpleType></xs:schema>");
                File.WriteAllText(xsd, s);
            }
            // Any message box shown while the project opens is answered No.
            Run(() => ProjHandler.Inst.OpenProject(Path.Combine(dir, "ProjectConf.cxp"), true), DialogResult.No);
            return ProjHandler.Inst.CurrentProject;
        }

        static DataFile Data(Project aProj)
        {
            // Returns the first DataFile among the project's top-level components, or null if
            // there is none.
            foreach (Component c in aProj.L_Components) if (c is DataFile) return (DataFile)c;
            return null;
        }

        /// <summary>Opens the data file in its element editor (F8) and selects aComp through that page.</summary>
        static void Select(Component aComp)
        {
            Run(() =>
            {
                // EditObject opens the data file's element page first, so that this page becomes
                // the selection controller that ReplaceCompColl is given.
                ProjHandler.Inst.EditObject(Data(ProjHandler.Inst.CurrentProject));
                ProjHandler.Inst.SelectedComponents.ReplaceCompColl(aComp,
                    (GenDesPageWithSelection)Form.TWDesign.ActiveDesPage);
            });
        }

        static List<string> NewCmpNames(string aGroup)
        {
            List<string> names = new List<string>();
            // Fills the command group named aGroup for the current selection; the names are
            // collected on the UI thread.
            Run(() => Collect(ProjHandler.Inst.GetSubCommands(new CXCommandGroup(aGroup, false, false)), names));
            return names;
        }

        static void Collect(CXCommandGroup aGrp, List<string> aNames)
        {
            foreach (CXCommandElement ce in aGrp)
            {
                // Only enabled NewComponent entries count, which are the elements the schema
                // allows at that place; nested groups are searched as well.
                if (ce is NewComponent && ce.isEnabled()) aNames.Add(ce.Text);
                else if (ce is CXCommandGroup) Collect((CXCommandGroup)ce, aNames);
            }
        }

        static string Names(Component aComp)
        {
            List<string> l = new List<string>();
            // The display names of the direct children, joined by commas, for example
            // "phone,email".
            foreach (Component c in aComp.L_Components) l.Add(c.DisplayName);
            return string.Join(",", l);
        }

        [Fact]
        public void StructureTreeSelectsAndOffersItsCommands()
        {
            Project p = OpenContacts();
            DataFile df = Data(p);
            ProjectTreeView tree = (ProjectTreeView)Find(Form.TWStructure, typeof(ProjectTreeView));
            Run(() =>
            {
                // The fourth child of the tree's first root node is expected to be the data file.
                Assert.Equal("Data.xml", tree.Nodes[0].Nodes[3].Text);
                tree.SelectComponent(df, false, true);
                // Selecting in the tree alone is not enough: this call makes the tree the global
                // selection and its current controller.
                tree.SetGlobalSelectedComponents();
            });
            Assert.Same(df, ProjHandler.Inst.SelectedComponents[0]);
            Assert.Same(tree, ProjHandler.Inst.SelectedComponents.CurrentSelController);
            List<string> cmds = new List<string>();
            Run(() => CollectNames(tree.ContextCmds, cmds));
            // CollectNames gathers every name, nested groups included, so these commands may be at
            // any depth of the context menu.
            foreach (string n in new[] { "cmdEdit", "cmdStartCmpProc", "NewCmp", "cmdCut", "cmdCopy", "cmdPaste", "cmdDelete" })
                Assert.Contains(n, cmds);
            // the Property window follows the selection
            MemberSpecTableModel props = (MemberSpecTableModel)Field(Form, "twnProps", "m_tblModelMemberSpecs");
            Assert.Same(df, props.CurrentComponent);
            Assert.True(props.FindPropertyIndex("dataPath") >= 0);
        }

        /// <summary>
        /// Searches depth first and returns the first match in child order, or null; aCtl itself is
        /// not tested.
        /// </summary>
        static Control Find(Control aCtl, Type aType)
        {
            foreach (Control c in aCtl.Controls)
            {
                if (aType.IsInstanceOfType(c)) return c;
                Control r = Find(c, aType);
                if (r != null) return r;
            }
            return null;
        }

        /// <summary>
        /// Follows a chain of private instance fields: Field(Form, "twnProps",
        /// "m_tblModelMemberSpecs") reads twnProps of the form and then m_tblModelMemberSpecs of
        /// that object.
        /// </summary>
        static object Field(object anObj, params string[] aNames)
        {
            foreach (string n in aNames)
            {
                FieldInfo fi = null;   // private fields of a base class too
                // GetField with NonPublic does not find private fields declared by a base class,
                // so the loop walks up the base types; a name that no type declares ends in a
                // NullReferenceException once BaseType returns null.
                for (Type ty = anObj.GetType(); fi == null; ty = ty.BaseType) fi = ty.GetField(n, BindingFlags.NonPublic | BindingFlags.Instance);
                anObj = fi.GetValue(anObj);
            }
            return anObj;
        }

        /// <summary>
        /// Unlike Collect, this takes every element, enabled or not, and the groups themselves.
        /// </summary>
        static void CollectNames(CXCommandGroup aGrp, List<string> aNames)
        {
            foreach (CXCommandElement ce in aGrp)
            {
                aNames.Add(ce.Name);
                if (ce is CXCommandGroup) CollectNames((CXCommandGroup)ce, aNames);
            }
        }

        [Fact]
        public void NewComponentOffersOnlySchemaAllowedElementsAndInserts()
        {
            Project p = OpenContacts();
            DataFile df = Data(p);
            Component c0 = df.L_Components[0], c1 = df.L_Components[1];
            // The second contact starts with a phone only, so email is the one element that may
            // still go into it.
            Select(c1);   // phone only: email may follow, no second phone
            Assert.Equal(new[] { "email" }, NewCmpNames("NewCmpIn"));
            Assert.Equal(new[] { "contact" }, NewCmpNames("NewCmpBack"));
            // An empty list means that no message box appeared, so the insert went through.
            Assert.Empty(Run(() => ProjHandler.Inst.InsertNewDefaultCmpIn()));   // F5
            Assert.Equal("phone,email", Names(c1));
            Assert.True(p.Dirty);
            Select(c0);   // phone and email: nothing more may go in, F5 is refused
            Assert.Empty(NewCmpNames("NewCmpIn"));
            // The one message collected is the refusal; the children of c0 stay unchanged.
            List<string> msgs = Run(() => ProjHandler.Inst.InsertNewDefaultCmpIn());
            Assert.Single(msgs);
            Assert.Equal("phone,email", Names(c0));
            Assert.Empty(Run(() => ProjHandler.Inst.InsertNewDefaultCmpBackIns()));   // F6
            // F6 puts a new, empty contact behind c0, at index 1.
            Assert.Equal("contact,contact,contact", Names(df));
            Assert.Equal(0, df.L_Components[1].L_Components.Count);
        }

        [Fact]
        public void ClipboardCopyInsertCutAndRefusedPaste()
        {
            Project p = OpenContacts();
            DataFile df = Data(p);
            Component c0 = df.L_Components[0], c1 = df.L_Components[1];
            Select(c1);
            Run(() => ProjHandler.Inst.CopyObjects());
            Select(c0);
            // The copy of c1 goes in front of the selected c0, so it becomes index 0 and is a new
            // object with the same name.
            Assert.Empty(Run(() => ProjHandler.Inst.FrontInsertSelectedObjects()));
            Assert.Equal(3, df.L_Components.Count);
            Assert.Equal("Ben Sample", df.L_Components[0].getXmlAttributeValue("name"));
            Assert.NotSame(c1, df.L_Components[0]);
            // a contact is no child of a contact: the paste is refused with its message
            List<string> msgs = Run(() => ProjHandler.Inst.PasteObjects());
            Assert.Single(msgs);
            Assert.Contains("contact", msgs[0]);
            Assert.Equal("phone,email", Names(c0));
            Assert.Equal(3, df.L_Components.Count);
            // Cut removes the selected c0 and leaves it on the clipboard, which leaves the
            // inserted copy and c1.
            Run(() => ProjHandler.Inst.CutObjects());
            Assert.Equal(2, df.L_Components.Count);
            Assert.DoesNotContain(c0, ToList(df));
            Select(c1);
            // Replaces c1 with the cut contact, so index 1 now carries the name of c0.
            Run(() => ProjHandler.Inst.ReplaceSelectedObjects());
            Assert.Equal("Anna Example", df.L_Components[1].getXmlAttributeValue("name"));
        }

        static List<Component> ToList(Component aComp)
        {
            List<Component> l = new List<Component>();
            foreach (Component c in aComp.L_Components) l.Add(c);
            return l;
        }

        [Fact]
        public void UndoRedoOfInsertDeleteAndMultipleSteps()
        {
            Project p = OpenContacts();
            DataFile df = Data(p);
            Component c0 = df.L_Components[0], c1 = df.L_Components[1];
            Select(c1);
            Run(() => ProjHandler.Inst.InsertNewDefaultCmpIn());
            Select(c0);
            Run(() => ProjHandler.Inst.DeleteSelectedObjects());
            Assert.Equal(1, df.L_Components.Count);
            // The insert and the delete count as two undo steps.
            Assert.Equal(2, p.MementoHolder.BackwardStepCount);
            Run(() => ProjHandler.Inst.Undo());
            // Undo reverses the last step first, so the deleted c0 comes back as the same object
            // at its old place.
            Assert.Same(c0, df.L_Components[0]);
            Assert.Equal("phone,email", Names(c1));
            Run(() => ProjHandler.Inst.Undo());
            Assert.Equal("phone", Names(c1));
            // After both steps are undone the project counts as unchanged again.
            Assert.False(p.Dirty);
            Run(() => ProjHandler.Inst.Redo());
            Run(() => ProjHandler.Inst.Redo());
            Assert.Equal("phone,email", Names(c1));
            Assert.Equal(1, df.L_Components.Count);
            // the Undo drop-down lists both steps; choosing the second undoes both
            Valrozo.Cmd.ProjEdit.Undo undo = (Valrozo.Cmd.ProjEdit.Undo)Field(ProjHandler.Inst, "cmdUndo");
            // m_unredoList is declared on CXGenUndoRedo, so it is read through that type rather
            // than through the Undo class.
            object list = typeof(Valrozo.CYREZA.Ctls.UndoRedo.CXGenUndoRedo).GetField("m_unredoList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(undo);
            Run(() =>
            {
                undo.ToolStripDropDownWindow.Show(Form, new System.Drawing.Point(100, 100));
                // Opening the drop-down fills the list, which then holds both steps.
                using (System.Drawing.Graphics g = Form.CreateGraphics()) undo.DoOpenedDropDownActions(g);
                Assert.Equal(2, ((Valrozo.CYREZA.Ctls.UndoRedo.CXUndoRedoList)list).TotalItemCount);
                // Index 1 marks the first two entries, and firing the selection undoes them
                // together, leaving two steps to redo.
                list.GetType().GetMethod("SetMaxIndex", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list, new object[] { 1 });
                list.GetType().GetMethod("FireActionSelected", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list, null);
            });
            Assert.Equal(2, df.L_Components.Count);
            Assert.Equal("phone", Names(c1));
            Assert.Equal(2, p.MementoHolder.ForwardStepCount);
        }

        [Fact]
        public void EditOpensDefaultEditorWithChildElements()
        {
            Project p = OpenContacts();
            DataFile df = Data(p);
            Select(df);
            Run(() => ProjHandler.Inst.GetEditCompCmd().perform());   // F8
            DefaultEditor ed = Form.TWDesign.ActiveDesPage as DefaultEditor;
            Assert.NotNull(ed);
            Assert.Same(df, ed.EditComponent);
            // Row 0 is Data.xml and rows 1 and 2 are its contacts, so row 2 holds the second
            // contact.
            Assert.Equal(3, ed.TableModel.RowCount);   // Data.xml and its two contacts
            Assert.Same(df.L_Components[1], ed.TableModel.GetComponent(2));
        }

        [Fact]
        public void PropertyWindowEditsAttributeWithUndo()
        {
            Project p = OpenContacts();
            Component c0 = Data(p).L_Components[0];
            Select(c0);
            MemberSpecTableModel props = (MemberSpecTableModel)Field(Form, "twnProps", "m_tblModelMemberSpecs");
            Assert.Same(c0, props.CurrentComponent);
            int row = props.FindPropertyIndex("name");
            Assert.True(row >= 0);
            Assert.Equal("Anna Example", props.l_getValue(row, 1));
            // Column 1 holds the values; a change made there becomes one undo step, and one Undo
            // brings back the old name.
            Run(() => props.l_setValue("Anna Other", row, 1));
            Assert.Equal("Anna Other", c0.getXmlAttributeValue("name"));
            Run(() => ProjHandler.Inst.Undo());
            Assert.Equal("Anna Example", c0.getXmlAttributeValue("name"));
        }

        [Fact]
        public void LinkOnSelectionStartsOnlyAllowedFileTypes()
        {
            Project p = OpenContacts(true);
            Component c0 = Data(p).L_Components[0];
            Select(c0);
            AppConnector con = AppConnector.Inst;
            Assert.Same(c0, con.CurrentComponent);
            Assert.Equal("doc", con.CurrentAttSpec.Name);
            string dir = ProjHandler.Inst.LinkFileDir;
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "tool.exe"), "x");
            Run(() => con.SetLinkEndInCurrComp(Path.Combine(dir, "tool.exe")));
            // The link is stored relative to the project, under its linkfiles folder.
            Assert.Equal("." + Path.DirectorySeparatorChar + "linkfiles" + Path.DirectorySeparatorChar + "tool.exe", c0.getXmlAttributeValue("doc"));
            CmdStartApp start = (CmdStartApp)Field(con, "m_CmdStart");
            Assert.True(start.isEnabled());
            // The command is enabled, but starting it is refused for the .exe with a message that
            // names the file.
            List<string> msgs = Run(() => start.perform());   // F9: refused by the file-type check
            Assert.Single(msgs);
            Assert.Contains("tool.exe", msgs[0]);
            File.WriteAllText(Path.Combine(dir, "note.pdf"), "x");
            Run(() => con.SetLinkEndInCurrComp(Path.Combine(dir, "note.pdf")));
            msgs = Run(() => start.perform());   // passes the check; the system opener may be absent
            // With the PDF, the one failure allowed is the absence of an opener; the process-start
            // error message must not be among the texts.
            Assert.DoesNotContain(msgs, m => m.Contains(Valrozo.CYREZA.CXResMan.RM.GetString("msgErrSecCtlProcStart")));
            Run(() => con.LinkWinsConnected = true);   // F10
            Assert.True(((CmdLinkConnect)Field(con, "m_CmdLinkConnect")).Checked);
            // Connecting is switched off again so that the shared application does not keep it for
            // later tests.
            Run(() => con.LinkWinsConnected = false);
        }

        [Fact]
        public void StartApplicationHandsDocumentToDesktopOpener()
        {
            Project p = OpenContacts(true);
            Component c0 = Data(p).L_Components[0];
            Select(c0);
            string page = Path.Combine(ProjHandler.Inst.LinkFileDir, "page.html");
            Directory.CreateDirectory(ProjHandler.Inst.LinkFileDir);
            File.WriteAllText(page, "<html/>");
            AppConnector con = AppConnector.Inst;
            Run(() => con.SetLinkEndInCurrComp(page));
            string log = Path.Combine(sOpener, "xdg-open.log");
            File.Delete(log);
            Assert.Empty(Run(() => ((CmdStartApp)Field(con, "m_CmdStart")).perform()));   // Extras > Start application
            // Polls for at most 50 × 100 ms, so about 5 seconds, since the opener runs as a
            // separate process.
            for (int i = 0; i < 50 && !File.Exists(log); i++) Thread.Sleep(100);
            // The script logs its first argument, which must be the full path of the linked page.
            Assert.Equal(page, File.ReadAllText(log));
        }

        [Fact]
        public void LinkEditorNewDocumentFromTemplateThenDeleteFile()
        {
            Project p = OpenContacts(true);
            Component c0 = Data(p).L_Components[0];
            Select(c0);
            MemberSpecTableModel props = (MemberSpecTableModel)Field(Form, "twnProps", "m_tblModelMemberSpecs");
            Valrozo.CYREZA.Ctls.Table.UI.CXTableView view = ((Valrozo.CYREZA.Ctls.Table.UI.CXTable)Field(Form, "twnProps", "m_tblCompProperties")).BasicDataView;
            int row = props.FindPropertyIndex("doc");
            CxLinkEditor ed = null;
            // Starting to edit column 1 of the "doc" row opens the link editor, which is read from
            // the view's private currEditor.
            Run(() => { view.StartEditing(row, 1); ed = (CxLinkEditor)Field(view, "currEditor"); });
            FileInfo tmpl = new FileInfo(Path.Combine(Application.StartupPath, "DocTemplates", "Web page.html"));
            List<string> msgs = Run(() => new CxLinkNewDocCommand(ed, tmpl).perform());
            string link = c0.getXmlAttributeValue("doc");
            // The new document is a copy of the template placed under the documents subfolder of
            // linkfiles.
            Assert.StartsWith("." + Path.DirectorySeparatorChar + "linkfiles" + Path.DirectorySeparatorChar + "documents", link);
            string file = p.GetFullPathString(link);
            Assert.Equal(File.ReadAllText(tmpl.FullName), File.ReadAllText(file));
            // A new editor is started for the second command.
            Run(() => { view.StartEditing(row, 1); ed = (CxLinkEditor)Field(view, "currEditor"); });
            // Deleting the file asks for confirmation; answering Yes removes both the file and the
            // link value.
            msgs = Run(() => ed.Perform(CxLinkCmdType.FileDel), DialogResult.Yes);
            Assert.Single(msgs);   // the confirmation, answered Yes
            Assert.False(File.Exists(file));
            Assert.True(string.IsNullOrEmpty(c0.getXmlAttributeValue("doc")));
        }

        [Fact]
        public void LinkAndCopyPutsFileIntoChosenFolderOfNewProject()
        {
            // The example has no linkfiles folder, so the folder dialog must work from an empty
            // start.
            Project p = OpenContacts(true);   // like a project made from a template: no linkfiles folder
            Component c0 = Data(p).L_Components[0];
            Select(c0);
            MemberSpecTableModel props = (MemberSpecTableModel)Field(Form, "twnProps", "m_tblModelMemberSpecs");
            Valrozo.CYREZA.Ctls.Table.UI.CXTableView view = ((Valrozo.CYREZA.Ctls.Table.UI.CXTable)Field(Form, "twnProps", "m_tblCompProperties")).BasicDataView;
            int row = props.FindPropertyIndex("doc");
            string src = Path.Combine(Path.GetTempPath(), "linksrc_" + Guid.NewGuid().ToString("N") + ".html");
            File.WriteAllText(src, "linked");
            string chosen = null;
            List<string> msgs = Run(() =>
            {
                view.StartEditing(row, 1);
                // The dialog opened by LnkCrCp is modal, so this timer, which ticks inside its
                // message loop, is what fills it in and clicks OK.
                System.Windows.Forms.Timer t = new System.Windows.Forms.Timer();
                t.Interval = 200;
                t.Tick += (s, e) =>
                {
                    foreach (System.Windows.Forms.Form f in new List<System.Windows.Forms.Form>(EnumForms()))
                    {
                        if (!(f is Valrozo.Dialog.DlgLinkFileWSou) || !f.Visible) continue;
                        // The timer is stopped first so that the dialog is handled only once, even
                        // if it is still visible on the next tick.
                        t.Stop();
                        ((Valrozo.Dialog.DlgLinkFileWSou)f).SourceFileName = src;
                        Valrozo.CYREZA.IO.CXFolderCtl tree = (Valrozo.CYREZA.IO.CXFolderCtl)Field(f, "m_FolderCtl");
                        tree.SelectedNode = tree.Nodes[0];   // the project's linkfiles folder
                        tree.Perform(Valrozo.CYREZA.IO.CmdType.New);   // a new subfolder, then selected
                        // EndEdit(false) ends the name edit without cancelling it, so the new
                        // folder keeps its name and stays selected.
                        tree.SelectedNode.EndEdit(false);
                        chosen = tree.SelectedFolder;
                        ((Button)Field(f, "m_btnOk")).PerformClick();
                    }
                };
                t.Start();
                ((CxLinkEditor)Field(view, "currEditor")).Perform(CxLinkCmdType.LnkCrCp);
                // The dialog has been closed by the time Perform returns, so the timer can be
                // disposed here.
                t.Dispose();
            });
            Assert.Empty(msgs);
            // The chosen folder is the new subfolder inside the project's linkfiles folder.
            Assert.StartsWith(ProjHandler.Inst.LinkFileDir + Path.DirectorySeparatorChar, chosen);
            string target = Path.Combine(chosen, Path.GetFileName(src));
            Assert.Equal("linked", File.ReadAllText(target));
            // The source file is copied into the chosen folder under its own name, and the link
            // resolves to that copy.
            Assert.Equal(target, p.GetFullPathString(c0.getXmlAttributeValue("doc")));
        }
    }
}
