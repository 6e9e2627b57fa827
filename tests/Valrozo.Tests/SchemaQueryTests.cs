/*
 * Drives the running desktop program through whole jobs on a fresh copy of the Contacts example:
 * schema editing, verifying and applying, XPath queries, transforms, rich-text editing and search,
 * and translation dictionaries. Every test first calls OpenCopy. It starts the main window once
 * per process through App, copies the example folder to its own temp directory, lets the test
 * rewrite files there and opens the copy as the current project. Work that may raise a message box
 * runs inside Answered, whose WinForms timer reads and dismisses those boxes while a modal loop
 * pumps messages, and returns their texts for assertions. Private fields of pages, dialogs and
 * editors are reached by reflection through Field, so the tests depend on those field names.
 */
namespace Valrozo.Tests
{
    using System;
    using System.IO;
    using System.Reflection;
    using System.Text;
    using System.Windows.Forms;
    using Valrozo.CYREZA;
    using Valrozo.CYREZA.Cmd;
    using Valrozo.Ctls.DesPage.Edit.Globalization;
    using Valrozo.Ctls.DesPage.Edit.Text;
    using Valrozo.Ctls.DesPage.Query;
    using Valrozo.Ctls.DesPage.Transform;
    using Valrozo.Main;
    using Valrozo.Model;
    using Valrozo.Model.Text;
    using Xunit;
    using static Valrozo.CYREZA.CXResMan;

    /// <summary>
    /// Schema and query jobs on a copy of the Contacts example, through the started program (evaluation
    /// start in a fresh HOME). Message boxes the jobs open are read and closed by a timer.
    /// </summary>
    public class SchemaQueryTests
    {
        /// <summary>
        /// Started lazily: the first access checks the version, builds the application object and
        /// main form, shows the form and pumps messages. Later accesses return the same start
        /// window, so all tests in a process share one window and the project handler singleton.
        /// </summary>
        private static MainForm App
        {
            get
            {
                if (CXWinApplication.CurrentApplication == null)
                {
                    // The version check must pass before MainApp is built, so a failure stops here
                    // rather than at some later null reference.
                    Assert.True(SplashScreen.ValVer("CRoadX"));
                    MainApp app = new MainApp("CRoadX");
                    app.StartWindow = new MainForm(false);
                    app.StartWindow.Show();
                    // DoEvents lets the newly shown form handle its pending layout and load
                    // messages before any test touches its panes.
                    Application.DoEvents();
                }
                return (MainForm)CXWinApplication.CurrentApplication.StartWindow;
            }
        }

        /// <summary>
        /// Touching App first makes sure the main window exists. aPrepare gets the copied folder
        /// before the project is opened, so tests can edit the schema, configuration or
        /// dictionaries on disk and the loader reads the edited files.
        /// </summary>
        private static Project OpenCopy(Action<string> aPrepare = null)
        {
            MainForm mf = App;
            // The GUID in "N" format (no hyphens) gives each call its own folder, so files written
            // by one test never reach another.
            string dir = Path.Combine(Path.GetTempPath(), "schemaquery_" + Guid.NewGuid().ToString("N"));
            TestFolders.CopyDir(Path.Combine(Application.StartupPath, "Templates", "Examples", "Contacts"), dir);
            if (aPrepare != null) aPrepare(dir);
            // an unsaved project of an earlier test is closed without saving
            string msg = Answered(delegate { ProjHandler.Inst.OpenProject(Path.Combine(dir, "ProjectConf.cxp"), true); });
            // Trailing slashes are trimmed before comparing because the stored project path may
            // end with '/'. The collected box texts serve as the failure message, so a failed open
            // shows what the program reported.
            Assert.True(dir == ProjHandler.Inst.CurrentProject.Path.TrimEnd('/'), msg);
            return ProjHandler.Inst.CurrentProject;
        }

        /// <summary>Runs anAction; every CXMessageBox it opens is read, then answered No or closed.</summary>
        private static string Answered(Action anAction)
        {
            // Collects "main text / explanation text" for each box, one line per box; an empty
            // result means no box appeared.
            StringBuilder seen = new StringBuilder();
            using (Timer t = new Timer())
            {
                // Each tick handles at most one box because of the break, so a chain of boxes is
                // cleared one per 200 ms tick.
                t.Interval = 200;
                t.Tick += delegate {
                    foreach (Form f in Application.OpenForms)
                    {
                        if (!(f is Valrozo.CYREZA.Dialog.MessageBox.CXMessageBox)) continue;
                        seen.Append(Field(f, "m_mainText")).Append(" / ").Append(Field(f, "m_explText")).Append('\n');
                        // The No button is found by its localized caption among all nested
                        // controls. Setting DialogResult on a modal form closes it with that
                        // answer. A box without a visible No button is simply closed.
                        Control no = Array.Find(AllControls(f), b => b is Button && b.Visible && b.Text == RTM.GetString("dlgMsgBtnNoTxt"));
                        if (no != null) f.DialogResult = DialogResult.No; else f.Close();
                        break;
                    }
                };
                t.Start();
                // anAction runs synchronously on the UI thread. The timer only ticks while a modal
                // loop or DoEvents pumps messages, so it handles boxes shown modally by the
                // action. Disposing the timer at the end of the using block stops it before the
                // text is returned.
                anAction();
            }
            return seen.ToString();
        }

        /// <summary>
        /// Depth-first, each control before its descendants; the root control itself is not
        /// included.
        /// </summary>
        private static Control[] AllControls(Control aCtl)
        {
            System.Collections.Generic.List<Control> l = new System.Collections.Generic.List<Control>();
            foreach (Control c in aCtl.Controls) { l.Add(c); l.AddRange(AllControls(c)); }
            return l.ToArray();
        }

        /// <summary>
        /// GetField with NonPublic|Instance finds private fields declared on the runtime type, but
        /// not private fields of its base classes. If the name is not found, GetField returns null
        /// and the call throws.
        /// </summary>
        private static object Field(object anObj, string aName)
        {
            return anObj.GetType().GetField(aName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(anObj);
        }

        /// <summary>
        /// Reads the row count of the page's result table model; query result pages and the search
        /// page both keep it under this field name.
        /// </summary>
        private static int ResultRows(object aPage)
        {
            return ((Valrozo.CYREZA.Ctls.Table.Model.CXGenTableModel)Field(aPage, "m_resTableModel")).RowCount;
        }

        /// <summary>
        /// Scans only the project's direct children and returns the first of type T, or null when
        /// there is none.
        /// </summary>
        private static T Unit<T>(Project aProj) where T : Component
        {
            foreach (Component c in aProj.L_Components) if (c is T) return (T)c;
            return null;
        }

        /// <summary>
        /// Looked up by name on every access, so it always refers to the current project opened by
        /// the latest OpenCopy.
        /// </summary>
        private static SchemaFile Schema { get { return (SchemaFile)ProjHandler.Inst.GetSchemaComponent("Schema"); } }

        /// <summary>data/contact: the contact element, and a new element appended to its sequence.</summary>
        private static Component Contact { get { return ContactIn(Schema); } }

        private static Component ContactIn(SchemaFile aSchema)
        {
            // Four first-child steps that follow the layout of the example schema down to the
            // contact element.
            return aSchema.L_Components[0].L_Components[0].L_Components[0].L_Components[0];
        }

        private static Component NewContactChild(string aName, string aType, SchemaFile aSchema = null)
        {
            // Two more first-child steps from the contact element reach the sequence named in the
            // summary, and the new element is appended at its end. A null aSchema falls back to
            // the main schema.
            Component el = ContactIn(aSchema ?? Schema).L_Components[0].L_Components[0].AppendNewComponent("element");
            el.setXmlAttributeValue("name", aName);
            // With a null aType the element has no type at all, which one test uses to provoke a
            // verification error.
            if (aType != null) el.setXmlAttributeValue("type", aType);
            return el;
        }

        private static void StartProcess(Component aUnit)
        {
            // The start-process command works on the current selection, so the selection is first
            // replaced by this one unit.
            ProjHandler.Inst.SelectedComponents.ReplaceCompColl(new Component[] { aUnit });
            ProjHandler.Inst.GetStartCompProcessCmd().perform();
        }

        private static Component NewUnit(Project aProj, string anElement, string aText)
        {
            Component unit = aProj.AppendNewComponent(anElement);
            // The cast requires anElement to create a text-based unit, as the xpath and transform
            // units used here do.
            GenTextFile tf = (GenTextFile)unit;
            // Replaces the whole current text, from offset 0 with TextData as the old text, by
            // aText. A null aText keeps the default text the unit was created with, which tests
            // compare with the template files.
            if (aText != null) tf.ReplaceText(new TextReplacedEventArgs(null, 0, tf.TextData, aText));
            return unit;
        }

        private static Component NewTransform(Project aProj)
        {
            Component tr = NewUnit(aProj, "transform", null);
            // The target path is relative to the project folder, and showResult Internal shows the
            // result inside the program. Each setter must report success.
            Assert.True(tr.setXmlAttributeValue("targetPath", "user/transform/out.html"));
            Assert.True(tr.setXmlAttributeValue("showResult", "Internal"));
            return tr;
        }

        [Fact]
        public void StructuralDataElementsOpenAsTreeNodes()
        {
            OpenCopy(delegate(string aDir) {
                string f = Path.Combine(aDir, "DataSchema.xsd");
                // string.Replace acts on every occurrence, so every unbounded element gets an
                // annotation that marks it as structural and uses its name attribute as the
                // description.
                File.WriteAllText(f, File.ReadAllText(f).Replace("maxOccurs=\"unbounded\">", "maxOccurs=\"unbounded\"><xs:annotation>"
                    + "<xs:appinfo><lapp:lp_elm struct=\"true\" descatt=\"name\"/></xs:appinfo></xs:annotation>"));
            });
            // The tree view is found among all descendants of the structure pane.
            Valrozo.Ctls.Structure.ProjectTreeView tree = Array.Find(AllControls(App.TWStructure), c => c is Valrozo.Ctls.Structure.ProjectTreeView) as Valrozo.Ctls.Structure.ProjectTreeView;
            TreeNode data = Array.Find(AllNodes(tree.Nodes), n => n.Text == "Data.xml");
            // AllNodes covers the whole subtree, so the exact array match also requires that
            // nothing else appears below the data file node.
            Assert.Equal(new[] { "Anna Example", "Ben Sample" }, Array.ConvertAll(AllNodes(data.Nodes), n => n.Text));
        }

        private static TreeNode[] AllNodes(TreeNodeCollection aNodes)
        {
            System.Collections.Generic.List<TreeNode> l = new System.Collections.Generic.List<TreeNode>();
            // Same depth-first, parent-first order as AllControls.
            foreach (TreeNode n in aNodes) { l.Add(n); l.AddRange(AllNodes(n.Nodes)); }
            return l.ToArray();
        }

        /// <summary>Selects aComp in the schema's design page and starts editing its property aName.</summary>
        private static Valrozo.CYREZA.Ctls.Table.UI.CXTableView EditProperty(Component aComp, string aName)
        {
            // Opening the schema in the design pane makes it the active page, which the next line
            // casts to a selection page. The new selection then fills the property pane.
            ProjHandler.Inst.EditObject(Schema);
            ProjHandler.Inst.SelectedComponents.ReplaceCompColl(aComp, (Valrozo.Ctls.DesPage.GenDesPageWithSelection)App.TWDesign.ActiveDesPage);
            // Lets the property pane refresh for the new selection before its table is read.
            Application.DoEvents();
            object props = Field(App, "twnProps");
            Valrozo.CYREZA.Ctls.Table.UI.CXTableView view = ((Valrozo.CYREZA.Ctls.Table.UI.CXTable)Field(props, "m_tblCompProperties")).BasicDataView;
            // Editing starts in column 1 of the row that the member-spec model reports for aName.
            view.StartEditing(((Valrozo.Ctls.Property.MemberSpecTableModel)Field(props, "m_tblModelMemberSpecs")).FindPropertyIndex(aName), 1);
            return view;
        }

        private static Control EditingBox(Valrozo.CYREZA.Ctls.Table.UI.CXTableView aView)
        {
            // EditingControl is a non-public property of the base cell-editor class, read from the
            // view's current editor. Tests type into the returned control.
            return (Control)typeof(Valrozo.CYREZA.Ctls.Table.UI.Editor.CXGenCellEditor).GetProperty("EditingControl", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Field(aView, "currEditor"));
        }

        [Fact]
        public void DuplicateElementNameIsRefusedAndTypeCellOffersDataTypes()
        {
            OpenCopy();
            Component el = NewContactChild("note", "xs:string");
            Valrozo.CYREZA.Ctls.Table.UI.CXTableView view = EditProperty(el, "name");
            // "phone" is already the name of a sibling element in the example schema, so the new
            // name collides.
            EditingBox(view).Text = "phone";
            // StopEditing refuses the value and returns false, and the box it shows starts with
            // the invalid-name text.
            Assert.StartsWith(RM.GetString("msgEdElmNameInvalidNameM"), Answered(delegate { Assert.False(view.StopEditing()); }));
            // Cancelling leaves edit mode so the next edit can start; the element keeps its old
            // name.
            view.CancelEditing();
            Assert.Equal("note", el.getXmlAttributeValue("name"));
            view = EditProperty(el, "type");
            // The type cell's editor keeps a list of data-type commands. Performing the xs:date
            // one must open no box and set the attribute.
            System.Collections.Generic.List<Valrozo.TypeLib.XML.TypeEditor.DataTypeEditorCommand> types =
                (System.Collections.Generic.List<Valrozo.TypeLib.XML.TypeEditor.DataTypeEditorCommand>)Field(Field(view, "currEditor"), "m_dataTypeCmdList");
            Assert.Equal("", Answered(types.Find(t => t.XmlDataTypeName == "xs:date").perform));
            Assert.Equal("xs:date", el.getXmlAttributeValue("type"));
        }

        [Fact]
        public void SchemaEditStaysUnappliedAndVerifies()
        {
            OpenCopy();
            // minOccurs 0 makes the new element optional, so the existing data still fits it.
            NewContactChild("note", "xs:string").setXmlAttributeValue("minOccurs", "0");
            Assert.True(Schema.HasUnAppliedChanges);
            // While the change is unapplied, the contact component offers no command for a new
            // note child.
            Assert.Null(Contact.GetNewCompCmd("note"));
            // Verification reports the schema valid, but it applies nothing and the change stays
            // pending.
            string msg = Answered(ProjHandler.Inst.VerifySchema);
            Assert.StartsWith(RM.GetString("msgSValSchemaValid"), msg);
            Assert.True(Schema.HasUnAppliedChanges);
        }

        [Fact]
        public void ApplySchemaReassignsDataInOneUndoStep()
        {
            Project p = OpenCopy();
            NewContactChild("note", "xs:string").setXmlAttributeValue("minOccurs", "0");
            // The apply message starts with the applied text, and afterwards nothing is pending.
            Assert.StartsWith(RM.GetString("msgSValSchemaApplied"), Answered(ProjHandler.Inst.ApplySchema));
            Assert.False(Schema.HasUnAppliedChanges);
            Component dataContact = Unit<DataFile>(p);
            while (dataContact.XmlElementName != "contact") dataContact = dataContact.L_Components[0];
            Assert.NotNull(dataContact.GetNewCompCmd("note"));
            // A single undo brings back the pending state, so applying the schema was recorded as
            // one undo step.
            ProjHandler.Inst.Undo();
            Assert.True(Schema.HasUnAppliedChanges);
        }

        [Fact]
        public void InvalidSchemaOrDataThatNoLongerFitsIsReported()
        {
            OpenCopy();
            Component el = NewContactChild("note", null);
            // Answered joins the main and explanation texts with " / ", so element 1 of the split
            // is the explanation text that holds the missing-type error.
            Assert.StartsWith(RM.GetString("msgErrSValNoTypeOrDefForEl"), Answered(ProjHandler.Inst.VerifySchema).Split('/')[1].Trim());
            // a required element the data files lack
            el.setXmlAttributeValue("type", "xs:string");
            // The element is now required but missing from the data, so applying fails, the
            // message names 'contact', and the schema stays unapplied.
            string msg = Answered(ProjHandler.Inst.ApplySchema);
            Assert.Contains("'contact'", msg);
            Assert.True(Schema.HasUnAppliedChanges);
            Assert.Null(Contact.GetNewCompCmd("note"));
        }

        [Fact]
        public void ApplyThatLeavesOneOfTwoSchemasUnappliedKeepsVerifyAndApplyEnabled()
        {
            OpenCopy(delegate(string aDir) {
                File.Copy(Path.Combine(aDir, "DataSchema.xsd"), Path.Combine(aDir, "DataSchema2.xsd"));
                string f = Path.Combine(aDir, "ProjectConf.cxp");
                // Registers a second schema component on a copy of the schema file, inserted ahead
                // of the first dataFile entry in the configuration.
                File.WriteAllText(f, File.ReadAllText(f).Replace("<dataFile ", "<schemaFile name=\"Schema2\" dataPath=\"DataSchema2.xsd\" />\n  <dataFile "));
            });
            SchemaFile schema2 = (SchemaFile)ProjHandler.Inst.GetSchemaComponent("Schema2");
            // Required in the second schema, which has no data files registered, so applying it
            // does not conflict with any data.
            NewContactChild("note", "xs:string", schema2);
            // a required element the data files of the first schema lack
            NewContactChild("note", "xs:string");
            CXGenericCommand verify = (CXGenericCommand)Field(ProjHandler.Inst, "m_cmdVerifySchema");
            CXGenericCommand apply = (CXGenericCommand)Field(ProjHandler.Inst, "m_cmdApplySchema");
            // The apply command is performed directly. Its message names 'contact' from the first
            // schema's data, yet the second schema is applied.
            Assert.Contains("'contact'", Answered(apply.perform));
            Assert.False(schema2.HasUnAppliedChanges);
            Assert.True(Schema.HasUnAppliedChanges);
            // With one schema still pending, both the verify and apply commands must stay enabled.
            Assert.True(verify.isEnabled() && apply.isEnabled());
        }

        [Fact]
        public void SchemaFileThatDidNotLoadIsReportedOnSaveVerifyAndApply()
        {
            Project p = OpenCopy(delegate(string aDir) {
                string f = Path.Combine(aDir, "DataSchema.xsd");
                // Points phone at a type that cannot be resolved, so the schema file loads without
                // a usable DataSchema.
                File.WriteAllText(f, File.ReadAllText(f).Replace("name=\"phone\" type=\"xs:string\"", "name=\"phone\" type=\"ldsc:Missing\""));
            });
            Assert.Null(Schema.DataSchema);
            p.setXmlAttributeValue("descID", "contacts");
            // Saving is refused with the text for a missing or faulty schema.
            Assert.Contains(RM.GetString("msgErrNoOrFltSchema"), Answered(delegate { Assert.False(ProjHandler.Inst.CheckedSaveProject()); }));
            // Sets phone back to xs:string in the edited schema. Verify and apply still report the
            // schema as not loaded, and the changes stay unapplied.
            Contact.L_Components[0].L_Components[0].L_Components[0].setXmlAttributeValue("type", "xs:string");
            Assert.Contains(RM.GetString("msgErrNoOrFltSchema"), Answered(ProjHandler.Inst.VerifySchema));
            Assert.Contains(RM.GetString("msgErrNoOrFltSchema"), Answered(ProjHandler.Inst.ApplySchema));
            Assert.True(Schema.HasUnAppliedChanges);
        }

        [Fact]
        public void AnnotationKeepsTheElementTypeAndAnInlineTypeClearsIt()
        {
            OpenCopy();
            Component phone = Contact.L_Components[0].L_Components[0].L_Components[0];
            // Adding an annotation to phone opens no box and keeps its type attribute.
            Assert.Equal("", Answered(delegate { Assert.NotNull(phone.AppendNewComponent("annotation")); }));
            Assert.Equal("xs:string", phone.getXmlAttributeValue("type"));
            // Adding an inline simpleType opens a box, answered by Answered, and the element loses
            // its type attribute.
            Assert.NotEqual("", Answered(delegate { Assert.NotNull(phone.AppendNewComponent("simpleType")); }));
            Assert.Null(phone.getXmlAttributeValue("type"));
        }

        [Fact]
        public void XPathQueryShowsResultsOrNoMatch()
        {
            Project p = OpenCopy();
            Component xp = NewUnit(p, "xpath", null);
            // A new xpath unit starts with the text of the template file shipped next to the
            // program.
            Assert.Equal(File.ReadAllText(Path.Combine(Application.StartupPath, "STN_XPATH.xpath")).Trim(), ((GenTextFile)xp).TextData.Trim());
            ProjHandler.Inst.EditObject(xp);
            Assert.IsType<XPathEditPage>(App.TWDesign.ActiveDesPage);
            StartProcess(xp);
            QueryResultPage page = Assert.IsType<QueryResultPage>(App.TWDesign.ActiveDesPage);
            // Running the default query shows the result page with two rows.
            Assert.Equal(2, ResultRows(page));
            Component none = NewUnit(p, "xpath", "/cx:data/cx:contact[@name='Nobody']");
            StartProcess(none);
            page = Assert.IsType<QueryResultPage>(App.TWDesign.ActiveDesPage);
            Assert.Equal(0, ResultRows(page));
            // A query that matches nothing gives zero rows and shows the no-results label.
            Assert.True(((Control)Field(page, "m_lblNoResults")).Visible);
        }

        [Fact]
        public void ParametrisedQueryAsksItsInputFirst()
        {
            Project p = OpenCopy();
            // The query embeds a text input with id "who" and default "Ben" inside the contains()
            // test.
            Component xp = NewUnit(p, "xpath", "<?xml version=\"1.0\" encoding=\"utf-8\"?><xpath xmlns=\"http://www.croadx.com/XP/XPQuery.xsd\" xmlns:ip=\"http://www.croadx.com/PI/IactProc\">"
                + "/cx:data/cx:contact[contains(@name, '<ip:textbox id=\"who\" label=\"Name\" default-value=\"Ben\"/>')]</xpath>");
            // Starting a query with inputs opens no box. It shows the result page with the input
            // fields and no rows yet.
            Assert.Equal("", Answered(delegate { StartProcess(xp); }));
            QueryResultPage page = Assert.IsType<QueryResultPage>(App.TWDesign.ActiveDesPage);
            Assert.Equal(0, ResultRows(page));
            Assert.True(((VariableTextFile)xp).HasVariables);
            // The input box is shown already filled with the default value.
            Assert.Contains(AllControls(page), c => c is TextBoxBase && c.Text == "Ben");
            // m_btnStartProcess is declared on the VariableResultPage base class, so it is read
            // through that type, because Field only finds private fields declared on the runtime
            // type.
            Button start = (Button)typeof(Valrozo.Ctls.DesPage.VarText.VariableResultPage)
                .GetField("m_btnStartProcess", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page);
            // Clicking start runs the query with the input's current value, and one contact
            // matches.
            Assert.Equal("", Answered(start.PerformClick));
            Assert.Equal(1, ResultRows(page));
        }

        [Fact]
        public void TransformWritesTargetAndShowsIt()
        {
            Project p = OpenCopy();
            Component tr = NewTransform(p);
            ProjHandler.Inst.EditObject(tr);
            Assert.IsType<XsltEditPage>(App.TWDesign.ActiveDesPage);
            // The new transform starts with the template stylesheet text.
            Assert.Equal(File.ReadAllText(Path.Combine(Application.StartupPath, "STN_XSLT.xslt")).Trim(), ((GenTextFile)tr).TextData.Trim());
            Assert.Equal("", Answered(delegate { StartProcess(tr); }));
            Assert.IsType<TransformResultPage>(App.TWDesign.ActiveDesPage);
            // The run writes the target file under the project, and the output contains a
            // contact's name.
            Assert.Contains("Ben Sample", File.ReadAllText(Path.Combine(p.Path, "user", "transform", "out.html")));
        }

        [Fact]
        public void TransformRunUsesTargetPathSetAfterARunWithoutOne()
        {
            Project p = OpenCopy();
            Component tr = NewUnit(p, "transform", null);
            ProjHandler.Inst.EditObject(tr);
            // No result shown (the default): the transform runs on the processor it keeps.
            Assert.Contains(RM.GetString("msgXsltNoTargetPathError"), Answered(delegate { StartProcess(tr); }));
            Assert.True(tr.setXmlAttributeValue("targetPath", "user/transform/out.html"));
            // The second run on the same unit uses the target path set after the failed run and
            // writes the output.
            Assert.Equal("", Answered(delegate { StartProcess(tr); }));
            Assert.Contains("Ben Sample", File.ReadAllText(Path.Combine(p.Path, "user", "transform", "out.html")));
        }

        [Fact]
        public void UntrustedXsltDocumentFunctionIsRefused()
        {
            Project p = OpenCopy();
            Component tr = NewTransform(p);
            GenTextFile tf = (GenTextFile)tr;
            string at = "<xsl:for-each select=\"*\">";
            // Inserts, before the first for-each, an element that outputs the count of all
            // elements in Data.xml read through document().
            tf.ReplaceText(new TextReplacedEventArgs(null, tf.TextData.IndexOf(at), at, "<i><xsl:value-of select=\"count(document('Data.xml')//*)\"/></i>" + at));
            string target = Path.Combine(p.Path, "user", "transform", "out.html");
            // The finally block puts the flag back to true, so later tests in this shared process
            // run with it set.
            MainApp.SecurityController.TrustedXSLT = false;
            try
            {
                // With the flag off, the run reports that the transform was not executed, and the
                // target holds no count.
                Assert.StartsWith(RM.GetString("msgXsltTransfNotExecM"), Answered(delegate { StartProcess(tr); }));
                Assert.DoesNotContain("<i>6</i>", File.ReadAllText(target));
            }
            finally { MainApp.SecurityController.TrustedXSLT = true; }
            // With the flag on again, the same stylesheet runs and the count appears in the
            // output.
            Assert.Equal("", Answered(delegate { StartProcess(tr); }));
            Assert.Contains("<i>6</i>", File.ReadAllText(target));
        }

        [Fact]
        public void RichTextReplaceAllCountsReplacements()
        {
            Project p = OpenCopy();
            SimpleTextFile rtx = Unit<SimpleTextFile>(p);
            ProjHandler.Inst.EditObject(rtx);
            SimpleTextEditPage page = Assert.IsType<SimpleTextEditPage>(App.TWDesign.ActiveDesPage);
            // Search direction index 0; the message shown after Replace All reports two
            // replacements.
            string msg = ReplaceAll((Valrozo.TextEdit.Base.CustomRichTextCtl)page.TextEditingControl, 0, "contact", "person");
            Assert.Contains(string.Format(RM.GetString("msgTxtSearchReplCnt"), 2), msg);
            Assert.Contains("persons", rtx.TextData);
            Assert.Contains("the person list", rtx.TextData);
            // ToLower makes the check catch a remaining "contact" in any letter case.
            Assert.DoesNotContain("contact", rtx.TextData.ToLower());
        }

        [Fact]
        public void RichTextReplaceAllUpwardWithTheTermInTheReplacementEnds()
        {
            Project p = OpenCopy();
            SimpleTextFile rtx = Unit<SimpleTextFile>(p);
            ProjHandler.Inst.EditObject(rtx);
            SimpleTextEditPage page = Assert.IsType<SimpleTextEditPage>(App.TWDesign.ActiveDesPage);
            Valrozo.TextEdit.Base.CustomRichTextCtl ctl = (Valrozo.TextEdit.Base.CustomRichTextCtl)page.TextEditingControl;
            // Puts the caret at the end of the text before searching upward.
            ctl.Select(ctl.TextLength, 0);
            // The replacement contains the search term, so Replace All must not match its own
            // inserted text. Two replacements and an end to the loop show that it doesn't.
            string msg = ReplaceAll(ctl, 2, "contact", "contacts");
            Assert.Contains(string.Format(RM.GetString("msgTxtSearchReplCnt"), 2), msg);
            Assert.Contains("the contacts list", rtx.TextData);
        }

        // Replace All in the modal search dialog, search direction given by its list index; returns the message shown.
        private static string ReplaceAll(Valrozo.TextEdit.Base.CustomRichTextCtl aCtl, int aSearchDir, string aFind, string aReplace)
        {
            Valrozo.Dialog.SearchAndReplaceDlg dlg = new Valrozo.Dialog.SearchAndReplaceDlg(aCtl, Valrozo.Dialog.SearchAndReplaceDlg.Mode.Replace);
            string msg = null;
            using (Timer t = new Timer())
            {
                // The tick fires once the dialog's modal loop runs, so the fields are filled while
                // the dialog is shown.
                t.Interval = 300;
                t.Tick += delegate {
                    // Stopped first because Answered and any box it meets pump messages, which
                    // would otherwise tick this timer again inside its own handler.
                    t.Stop();
                    ((ComboBox)Field(dlg, "m_cbxSearchDir")).SelectedIndex = aSearchDir;
                    ((Control)Field(dlg, "m_cbxSearchFor")).Text = aFind;
                    ((Control)Field(dlg, "m_cbxReplaceWith")).Text = aReplace;
                    // The message raised by Replace All is captured and dismissed by Answered.
                    msg = Answered(((Button)Field(dlg, "m_btnReplaceAll")).PerformClick);
                    dlg.Close();
                };
                t.Start();
                dlg.ShowDialog(App);
            }
            dlg.L_Dispose();
            // A form shown with ShowDialog is not disposed when it closes, so it is disposed here
            // after L_Dispose.
            dlg.Dispose();
            return msg;
        }

        [Fact]
        public void RichTextBoldOnAWordIsSaved()
        {
            Project p = OpenCopy();
            SimpleTextFile rtx = Unit<SimpleTextFile>(p);
            ProjHandler.Inst.EditObject(rtx);
            SimpleTextEditPage page = Assert.IsType<SimpleTextEditPage>(App.TWDesign.ActiveDesPage);
            RichTextBox box = (RichTextBox)page.TextEditingControl;
            // Selects the first occurrence of the word in the editor.
            box.Select(box.Find("belongs"), "belongs".Length);
            // Runs the bold format command against the design pane, which applies it to the
            // current selection.
            new Valrozo.Ctls.DesPage.Edit.Text.Cmd.SimpleTextFormatCmd(App.TWDesign, Valrozo.Ctls.DesPage.Edit.Text.Cmd.SimpleTextFormatType.Bold).perform();
            Answered(delegate { Assert.True(ProjHandler.Inst.CheckedSaveProject()); });
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.Load(Path.Combine(p.Path, "SimpleText.rtx"));
            using (RichTextBox saved = new RichTextBox())
            {
                // The saved .rtx file is XML whose root element's inner text is the RTF, loaded
                // into a scratch box to check the formatting.
                saved.Rtf = doc.DocumentElement.InnerText;
                saved.Select(saved.Find("belongs"), "belongs".Length);
                Assert.True(saved.SelectionFont.Bold);
                saved.Select(saved.Find("note"), "note".Length);
                // Only the selected word became bold; other text keeps its font.
                Assert.False(saved.SelectionFont.Bold);
            }
        }

        [Fact]
        public void SearchListsMatchingElements()
        {
            OpenCopy();
            ProjHandler.Inst.GetSearchReplaceCmd().perform();
            SearchReplacePage page = Assert.IsType<SearchReplacePage>(App.TWDesign.ActiveDesPage);
            // Each search replaces the previous results: 2, then 1, then 0 matching rows.
            page.RunSearch("555");
            Assert.Equal(2, ResultRows(page));
            page.RunSearch("0101");
            Assert.Equal(1, ResultRows(page));
            page.RunSearch("Nobody");
            Assert.Equal(0, ResultRows(page));
        }

        [Fact]
        public void SearchButtonShowsItsTextAndRunsTheSearch()
        {
            OpenCopy();
            ProjHandler.Inst.GetSearchReplaceCmd().perform();
            SearchReplacePage page = Assert.IsType<SearchReplacePage>(App.TWDesign.ActiveDesPage);
            Button search = (Button)Field(page, "m_btnSearch");
            foreach (ButtonBase b in new ButtonBase[] { search, (ButtonBase)Field(page, "m_rbtSchema") })
                Assert.True(b.Visible && b.Width > TextRenderer.MeasureText(b.Text, b.Font).Width && b.Height > b.Font.Height, b.Text + " " + b.Size);
            ((Control)Field(page, "m_cbxSearchFor")).Text = "555";
            // Clicking the button runs the search with no box and fills the results.
            Assert.Equal("", Answered(search.PerformClick));
            Assert.Equal(2, ResultRows(page));
        }

        [Fact]
        public void TranslationLanguageAndEntryAreWritten()
        {
            Project p = OpenCopy();
            ProjHandler.Inst.EditObject(Unit<Valrozo.Model.Globalization.Globalizer>(p));
            GlobalizeEditor ge = Assert.IsType<GlobalizeEditor>(App.TWDesign.ActiveDesPage);
            // Creates a de-DE translation language, and the editor's translation column then uses
            // that culture.
            Answered(new Valrozo.Ctls.DesPage.Edit.Globalization.Cmd.CreateTranslLangCmd(App.TWDesign, new System.Globalization.CultureInfo("de-DE")).perform);
            Assert.Equal("de-DE", ge.TranslColumnDict.Culture.Name);
            // Adds a new translation entry before saving.
            Answered(delegate { Assert.NotNull(ge.CreateNewTranslation()); });
            Answered(delegate { Assert.True(ProjHandler.Inst.CheckedSaveProject()); });
            Assert.True(File.Exists(Path.Combine(p.Path, "lang", "de-DE", "dict.xml")));
            // Saving writes the language's own dictionary file and records the language in the
            // project configuration.
            Assert.Contains("de-DE", File.ReadAllText(Path.Combine(p.Path, "ProjectConf.cxp")));
            System.Xml.XmlDocument baseDict = new System.Xml.XmlDocument();
            baseDict.Load(Path.Combine(p.Path, "lang", "dict.xml"));
            // After saving, the base dictionary holds exactly two entry elements.
            Assert.Equal(2, baseDict.DocumentElement.GetElementsByTagName("entry").Count);
        }

        [Fact]
        public void DictionaryTableWithoutBaseDictionarySortsByHistory()
        {
            Project p = OpenCopy(delegate(string aDir) {
                string conf = Path.Combine(aDir, "ProjectConf.cxp");
                // Removes the base dictionary entry from the configuration, so the editor opens
                // without one.
                File.WriteAllText(conf, File.ReadAllText(conf).Replace("<dictFile dataPath=\"lang/dict.xml\" />", ""));
            });
            ProjHandler.Inst.EditObject(Unit<Valrozo.Model.Globalization.Globalizer>(p));
            GlobalizeEditor ge = Assert.IsType<GlobalizeEditor>(App.TWDesign.ActiveDesPage);
            Valrozo.CYREZA.Ctls.Table.Model.CXGenTableModel model = (Valrozo.CYREZA.Ctls.Table.Model.CXGenTableModel)Field(ge, "m_tableModel");
            // Sorting descending on column 0 must work without a base dictionary and leaves the
            // table empty.
            model.SortColumn(0, Valrozo.CYREZA.Ctls.Table.Model.CXTableColumn.SortOrder.Desc);
            Assert.Equal(0, model.RowCount);
        }

        [Fact]
        public void DuplicateTranslationIdIsRefusedAndRenameKeepsTranslations()
        {
            Project p = OpenCopy(delegate(string aDir) {
                string lang = Path.Combine(aDir, "lang"), conf = Path.Combine(aDir, "ProjectConf.cxp");
                // Adds a greeting entry to the base dictionary.
                File.WriteAllText(Path.Combine(lang, "dict.xml"), File.ReadAllText(Path.Combine(lang, "dict.xml")).Replace("</dict>", "<entry id=\"greeting\">Hello</entry></dict>"));
                Directory.CreateDirectory(Path.Combine(lang, "de-DE"));
                File.WriteAllText(Path.Combine(lang, "de-DE", "dict.xml"), "<?xml version=\"1.0\" encoding=\"utf-8\"?>"
                    + "<dict xmlns=\"http://schemas.globdict.example/L_GlobDict.xsd\"><entry id=\"greeting\">Hallo</entry></dict>");
                // Adds a de-DE dictionary with a translation for greeting and registers it after
                // the base dictionary.
                File.WriteAllText(conf, File.ReadAllText(conf).Replace("<dictFile dataPath=\"lang/dict.xml\" />", "<dictFile dataPath=\"lang/dict.xml\" /><dictFile dataPath=\"lang/de-DE/dict.xml\" />"));
            });
            ProjHandler.Inst.EditObject(Unit<Valrozo.Model.Globalization.Globalizer>(p));
            GlobalizeEditor ge = Assert.IsType<GlobalizeEditor>(App.TWDesign.ActiveDesPage);
            Valrozo.CYREZA.Ctls.Table.UI.CXTableView view = ((Valrozo.CYREZA.Ctls.Table.UI.CXTable)Field(ge, "m_tblDictEntries")).BasicDataView;
            // Creates a new row whose id cell is then edited through the editing box.
            Answered(delegate { Assert.NotNull(ge.CreateNewTranslation()); });
            EditingBox(view).Text = "greeting";
            // An id that already exists is refused, and StopEditing returns false.
            Assert.StartsWith(RM.GetString("msgErrGlobEditIDExists"), Answered(delegate { Assert.False(view.StopEditing()); }));
            EditingBox(view).Text = "hello";
            // A new unique id is accepted without a box.
            Assert.Equal("", Answered(delegate { Assert.True(view.StopEditing()); }));
            Answered(delegate { Assert.True(ProjHandler.Inst.CheckedSaveProject()); });
            string de = File.ReadAllText(Path.Combine(p.Path, "lang", "de-DE", "dict.xml"));
            Assert.Contains("id=\"greeting\">Hallo<", de);
            // After saving, the de-DE translation of greeting is still there and no entry for the
            // new id was written.
            Assert.DoesNotContain("hello", de);
        }

        [Fact]
        public void NewElementGetsEveryRequiredRepeatOfItsSequence()
        {
            Project p = OpenCopy(delegate(string aDir) {
                string f = Path.Combine(aDir, "DataSchema.xsd");
                // Adds an optional address element whose inner sequence of line elements must
                // occur exactly twice.
                File.WriteAllText(f, File.ReadAllText(f).Replace("<xs:element name=\"email\" type=\"xs:string\" minOccurs=\"0\" />",
                    "<xs:element name=\"email\" type=\"xs:string\" minOccurs=\"0\" /><xs:element name=\"address\" minOccurs=\"0\"><xs:complexType>"
                    + "<xs:sequence minOccurs=\"2\" maxOccurs=\"2\"><xs:element name=\"line\" type=\"xs:string\" /></xs:sequence></xs:complexType></xs:element>"));
            });
            Component dataContact = Unit<DataFile>(p);
            while (dataContact.XmlElementName != "contact") dataContact = dataContact.L_Components[0];
            Component address = dataContact.AppendNewComponent("address");
            // Adding an address to the data creates both required repeats of its sequence, so it
            // has two children.
            Assert.Equal(2, address.L_Components.Count);
        }
    }
}
