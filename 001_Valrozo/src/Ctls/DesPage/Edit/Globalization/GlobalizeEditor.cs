using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using Valrozo.Basics;
using Valrozo.Cmd;
using Valrozo.Cmd.ProjEdit;
using Valrozo.Ctls.DesPage.Edit.Globalization.Cmd;
using Valrozo.Ctls.Globalization.Editor;
using Valrozo.Ctls.Property;
using Valrozo.Ctls.TWin;
using Valrozo.Main;
using Valrozo.Model;
using Valrozo.Model.Globalization;
using Valrozo.Print;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Ctls.Table.Model;
using Valrozo.CYREZA.Ctls.Table.UI;
using Valrozo.CYREZA.Ctls.Table.UI.Renderer;
using Valrozo.CYREZA.Dialog.MessageBox;
using Valrozo.CYREZA.Globalization;
using Valrozo.CYREZA.Help;
using Valrozo.CYREZA.PropStore;
using Valrozo.CYREZA.Print;
using Valrozo.CYREZA.Theme;

namespace Valrozo.Ctls.DesPage.Edit.Globalization {

    /// <summary>
    /// This class implements the design page to edit a globalize component.
    /// </summary>
    [CXHelp("htDesPgGlobalize")]
    public class GlobalizeEditor : GenCmpEditor, I_PrintablePage, ICXPrintDataProvider, I_AcceptsClipBoardObjects {
        #region "static fields"
        /// <summary>
        /// Top margin in pixels above the table. The table is placed at this offset and adjustCtls
        /// subtracts it from the height, so both places stay in step.
        /// </summary>
        internal static int BORDER_WIDTH_TOP = 10;
        /// <summary>
        /// Format string for the translation column header, loaded once on first L_Init and shared
        /// by all editors. Its placeholder takes the culture full name, or "---" when no
        /// translation dictionary is chosen.
        /// </summary>
        internal static string TRANSLCOL_NAME = null;
        static private Type STAT_L_ToolBarType = typeof(GlobalizeEditorToolBar);
        #endregion

        #region "fields"
        private CXTable m_tblDictEntries;
        private GlobalizeTableModel m_tableModel;
        // the culture which was the last selected as translation culture (as string); may be null
        private string m_lastTranslCulture;
        // commands to choose the created translations
        private CXCommandGroup m_createdTranslLangsCmdGrp;
        #endregion

        #region "code from VisualStudio designer"
        private System.ComponentModel.IContainer components = null;

        public GlobalizeEditor(Design aDesWin, Valrozo.Model.Component anEditComponent) : base(aDesWin, anEditComponent) {
            InitializeComponent();
            try {
                L_Init();
            }
            catch (Exception e) { CXMessageBox.ShowSysExceptionMessage(e.Message + "\n\n" + e.StackTrace); }
        }

        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
        }
        #endregion

        #region "methods"
        private void L_Init() {
            // Loaded lazily because the field is static. Every later editor reuses the first
            // resource lookup.
            if (TRANSLCOL_NAME == null) TRANSLCOL_NAME = CXResMan.RM.GetString("tWinGlobPgColLblTransLang");
            m_tableModel = new GlobalizeTableModel(GlobalizeComponent, true);
            // create the table for the dictionary entries and set the data model
            m_tblDictEntries = new CXTable();
            // The model must be set before the view controller and column model are configured,
            // because both work on the data this model supplies.
            m_tblDictEntries.TableModel = m_tableModel;
            m_tblDictEntries.BasicDataView.CellViewController = new GlobalizeTableViewController();
            // Layout is suspended while columns, location and child control are set.
            // ResumeLayout(false) then avoids an immediate relayout, since sizing is done later in
            // adjustCtls.
            this.SuspendLayout();
            // set column model, location ...
            SetTableLayout();
            m_tblDictEntries.Location = new System.Drawing.Point(1, BORDER_WIDTH_TOP);
            // this editor
            this.Name = "GlobalizeEditor";
            this.Controls.AddRange(new Control[] { m_tblDictEntries });
            this.ResumeLayout(false);

            // initialize the commands for created translations
            InitCreatedTranslLangsCmdGrp();
        }

        private void SetTableLayout() {
            // set the column model
            CXSimpleTableColsModel colModel = new CXSimpleTableColsModel();
            CXTableColumn col;
            // column for unsorted
            col = new CXTableColumn(0);
            col.IsSortable = true;
            col.CurrentSortOrder = CXTableColumn.SortOrder.Asc;
            col.FixedWidth = /*width of arrows */CXSortableHdrCellRenderer.GetSortOrderImageWidth();
            colModel.addColumn(col);
            // column for ID 
            col = new CXTableColumn(1, 70);
            col.HeaderValue = CXResMan.RM.GetString("tWinGlobPgColLblTranslID");
            col.IsSortable = true;
            colModel.addColumn(col);
            // column for BaseEntry
            col = new CXTableColumn(2, 100);
            col.HeaderValue = CXResMan.RM.GetString("tWinGlobPgColLblBaseLang");
            col.IsSortable = true;
            colModel.addColumn(col);
            // column for TranslationEntry
            col = new CXTableColumn(3, 100);
            // The header text is filled in by the TranslColumnDict setter, which runs from
            // L_OnLoad once the default culture is chosen.
            col.HeaderValue = "";       // value is set by TranslColumnDict
            col.IsSortable = true;
            colModel.addColumn(col);
            m_tblDictEntries.ColumnsModel = colModel;
            m_tblDictEntries.ShowRowHeader = false;
            m_tblDictEntries.ShowColumnHeader = true;
            m_tblDictEntries.GridLineWidth = 1;
            m_tblDictEntries.HCellSpacing = 4;
            m_tblDictEntries.VCellSpacing = 2;
            SetTableColors();

            m_tblDictEntries.BasicDataView.ShowColHeaderGridLine = false;
            m_tblDictEntries.BasicDataView.EnsureBottomMarginGridLine = false;
            // Column index 1 (the ID column) is fixed to its preferred width, so only the text
            // columns share the remaining space.
            m_tblDictEntries.SetColumnWidthFixToPrefWidth(1);               // the second column gets as pref width
            m_tblDictEntries.IndependentFixedWidthCalc = true;              // each column is calculated for his own

            // basic view
            m_tblDictEntries.BasicDataView.InitAsQuickEditTable();
            m_tblDictEntries.BasicDataView.TableSelectionCtlBySysDesign = true;
            // Cell edits are reported to the project handler, which links quick edits in the table
            // to project-wide editing.
            m_tblDictEntries.EditingObserver = ProjHandler.Inst;
            // selection
            m_tblDictEntries.BasicDataView.SetSelectionMode(CXListSelectionMode.MultiRange);
            m_tblDictEntries.BasicDataView.RowSelectionModel.ListSelectionChangedEvent += 
                new CXListSelectionChangedEventHandler(OnSelChanged_tbvEntries);
            m_tblDictEntries.BasicDataView.GotFocus += new EventHandler(OnGotFocus_tbvEntries);
        }

        private void SetTableColors() {
            if (m_tblDictEntries != null) {
                // This is guarded because SetTableColors also runs on theme changes. Column 0 only
                // exists once SetTableLayout has assigned the column model.
                if (m_tblDictEntries.ColumnsModel != null && m_tblDictEntries.ColumnsModel.ColumnCount > 0)
                    m_tblDictEntries.ColumnsModel[0].BackColor = CXUITheme.Colors.ControlLittleWin;
                m_tblDictEntries.TableGridColor = CXUITheme.Colors.Control.Value;
                m_tblDictEntries.TableBackColor = CXUITheme.Colors.Window.Value;
                m_tblDictEntries.TableForeColor = CXUITheme.Colors.WindowText.Value;
                // Header background and header grid reuse the grid color, so the header blends
                // with the grid lines under every theme.
                m_tblDictEntries.HeaderCellBackColor = m_tblDictEntries.TableGridColor;
                m_tblDictEntries.HeaderForeColor = CXUITheme.Colors.ControlText.Value;
                m_tblDictEntries.HeaderGridColor = m_tblDictEntries.TableGridColor;
            }
        }

        /// <summary>
        /// Init the group for translation creation commands and tool bar.
        /// <b>Note:</b>
        /// An instance of a GlobalizeEditor is created and a GlobalizeEditorToolBar is get (etc) in finally
        /// if a new project is created or opened or an new created designpage is stapled.
        /// So all which is called here, is called more than one time for one
        /// and the same instance and because of the referenzing comm-/buttons it must be done very carefully. 
        /// </summary>
        private void InitCreatedTranslLangsCmdGrp() {
            // This can run again for the same instance (see the note above) and from
            // ResetCreatedTranslLangsCmdGrp. The old group is disposed first so its commands do
            // not stay attached to toolbar buttons.
            if (m_createdTranslLangsCmdGrp != null) m_createdTranslLangsCmdGrp.L_Dispose();
            m_createdTranslLangsCmdGrp = new CXCommandGroup("CreatedTrLCmdGrp", false, false);

            // sort the components by the culture and fill the group with sorted commands
            GlobDictFile[] globDicts = GlobalizeComponent.TranslDictionaries;
            CultureInfo[] coll = new CultureInfo[globDicts.Length];
            // Only the cultures are sorted. The nested loop then maps each sorted culture back to
            // its dictionary. If two dictionaries share a culture, only the first gets a command,
            // because of the break.
            for (int i = 0; i<globDicts.Length; i++) coll[i] = globDicts[i].Culture;
            CultureInfo[] sortedCultures = CXGlobalizeUtils.SortCultures(coll);
            foreach (CultureInfo ci in sortedCultures) {
                foreach (GlobDictFile globDict in globDicts) {
                    if (globDict.Culture.Equals(ci)) {
                        m_createdTranslLangsCmdGrp.add(new ShowTranslLangCmd(DesignWin, globDict));
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Recreate the group for translation creation commands and make an update for the toolbars controls.
        /// </summary>
        private void ResetCreatedTranslLangsCmdGrp() {
            InitCreatedTranslLangsCmdGrp();
            // The toolbar is synchronized after rebuilding, so its controls point at the new group
            // and not the disposed one.
            SynchronizeActiveToolBar();
        }

        public override void setInnerFocus() {
            if (!ContainsFocus) {
                m_tblDictEntries.L_Focus();
            }
        }

        public override void saveState(ArrayList al, ICXPropStorage propStore) {
            base.saveState(al, propStore);
            // Copying the path list keeps the caller's list from being changed when this editor's
            // name is appended as the key for its own properties.
            ArrayList lst = new ArrayList(al);
            lst.Add(this.Name);
            // An empty string is stored when no translation column is set. InitTranslColumn treats
            // the empty value as "no last culture".
            string lastTranslCult = "";
            if (TranslColumnDict != null && TranslColumnDict.CultureName != null) lastTranslCult = TranslColumnDict.CultureName;
            propStore.setPropertyValue(lst, "LastTranslCulture", lastTranslCult);
        }

        public override void restoreState(ArrayList al, ICXPropStorage propStore) {
            base.restoreState(al, propStore);
            ArrayList lst = new ArrayList(al);
            lst.Add(this.Name);
            // This runs before L_OnLoad, so InitTranslColumn can prefer the culture that was last
            // shown.
            m_lastTranslCulture = propStore.getPropertyValue(lst, "LastTranslCulture", "");
        }

        /// <summary>
        /// Printing uses a single printable object. The first call returns the table printer; the
        /// next call disposes it and returns null to end the sequence.
        /// </summary>
        public ICXPrintableObject GetNextPrintObject(ICXPrintableObject aLastPrtObject) {
            if (aLastPrtObject == null) {
                // The current header text of column 3 is passed, so the printout names the shown
                // translation language.
                return new GlobalizeEditorTablePrinter(m_tableModel, this.Font, m_tblDictEntries.ColumnsModel[3].HeaderValue);
            }
            else {
                aLastPrtObject.L_Dispose();
                return null;
            }
        }

        public void Print(Option aPrnOption) {
            StnCompDocHeader docHeader = new StnCompDocHeader(EditComponent, false);
            StnCompPageHeader pageHeader = new StnCompPageHeader(EditComponent, false);
            CyrezaFooter footer = new CyrezaFooter(EditComponent.getProject().DisplayName, false);
            CXPrintController printCtl = null;
            try {
	            printCtl = new CXPrintController(EditComponent.DisplayName, Font, this, docHeader, pageHeader,	footer);
	            printCtl.Print(aPrnOption);
            }
            catch (InvalidPrinterException ipe) { CXMessageBox.ShowSysExceptionError(ipe); }
            finally {
            	// Every header and footer is disposed even when the controller could not be
            	// created or printing threw an InvalidPrinterException.
            	if (printCtl != null) printCtl.L_Dispose();
            	docHeader.L_Dispose();
            	pageHeader.L_Dispose();
            	footer.L_Dispose();
            }
        }

        public bool CanPasteClipBoardObjects { 
            get { 
                bool canPaste = false;
                // Pasting only works into a single row or an empty selection, which matches
                // PasteComponents returning early for multi-row selections.
                if (m_tblDictEntries.BasicDataView.RowSelectionModel.GetSelectedCount() <= 1) {
                    ComponentCollection comps = CmpClipBoard.Inst.GetLastCompColl();
                    // Only the first clipboard object is checked. Non-DictEntry objects later in
                    // the collection are skipped silently during paste.
                    canPaste = comps.Count > 0 && comps[0] is DictEntry;
                }
                return canPaste;
            }
        }

        /// <summary>
        /// Paste (insert) the components if the clipboard contains real translated dictionary entries.
        /// If exactly one item is selected, the objects are inserted at the next position after selected line, 
        /// if nothing is selected simply appended.
        /// <b>Note:</b>
        /// The HistoryViewSTN is handled in performPasteObjects() of ProjHandler.
        /// </summary>
        /// <param name="aCompColl">The collection of components to insert/paste.
        /// </param>
        public void PasteComponents(ComponentCollection aCompColl) {
            Project proj = EditComponent.getProject();
            // The whole paste is recorded as one history step. The finally block always stops
            // recording, even on the early return for a multi-selection.
            if (proj != null) proj.MementoHolder.StartRecording(this);
            try {
                // -1 means append at the end of each dictionary. Otherwise base entries go in one
                // after another starting at the selected row index.
                int aInsertIndex = -1;      // the index where to insert in list of translations
                if (!m_tblDictEntries.BasicDataView.RowSelectionModel.IsEmpty()) {     // are there some rows selected ?
                    int[] selIdx = m_tblDictEntries.BasicDataView.RowSelectionModel.GetSelectedIndices();
                    if (selIdx.Length == 1)
                        aInsertIndex = selIdx[0];
                    else
                        return;
                }
                string baseEntId = null;
                string lastTranslId = null;
                // loop because a entry can consist of 2 entities (base and translation, latter always get after former)
                foreach (Valrozo.Model.Component comp in aCompColl) {
                    DictEntry dictEntrie = comp as DictEntry;
                    GlobDictFile gDict = null;
                    int insertAtIndex = -1;     // the position where to insert in the dictionary
                    if (dictEntrie != null) {
                        if (string.IsNullOrEmpty(dictEntrie.AssignedCultureName)) {
                        // the base entry must insert in the base dictionary
                            gDict = m_tableModel.GlobalizeComp.BaseDictionary;
                            if (aInsertIndex >= 0) {
                                insertAtIndex = aInsertIndex;
                                // The index is raised after each base entry, so base entries
                                // pasted in sequence keep their clipboard order. For example,
                                // selected row 3 gives positions 3, 4, 5.
                                aInsertIndex++;         // ensure to insert all subsequent at right positions (after former)
                            }
                            baseEntId = dictEntrie.ID;
                        }
                        else {
                            gDict = m_tableModel.GlobalizeComp.GetDictionary(dictEntrie.AssignedCultureName);
                            // This needs a base entry seen earlier in the same paste, since
                            // baseEntId is dereferenced. It relies on GetComponentsForClipBoard
                            // putting each base entry before its translations.
                            if (lastTranslId != null && baseEntId.Equals(dictEntrie.ID))      // the base and translation entries must have the same id
                                dictEntrie.ID = lastTranslId;
                        }
                        if (gDict != null) {
                            // Translations, and base entries pasted with nothing selected, are
                            // appended at the end of their dictionary.
                            if (insertAtIndex < 0) insertAtIndex = gDict.L_Components.Count;
                            gDict.L_Components.InsertNewComponent(dictEntrie, gDict, insertAtIndex);
                            // After inserting, the base entry's ID is compared with its clipboard
                            // ID. An unchanged ID clears lastTranslId. A changed ID is kept, so
                            // the following translations are renamed to match.
                            if (gDict == m_tableModel.GlobalizeComp.BaseDictionary)
                                if (baseEntId.Equals(dictEntrie.ID)) lastTranslId = null;       // it was part of new translation
                                else lastTranslId = dictEntrie.ID;       // store the id if it was base entry;
                        }
                    }
                }
            }
            finally {       // recording/history must be stopped in still case of program errors
                if (proj != null) proj.MementoHolder.StopRecording(this);
            }
        }

        /// <summary>
        /// Get the elements. All selected entries and the coresponding translations.
        /// </summary>
        /// <returns>The selected entries and all translations.</returns>
        public ComponentCollection GetComponentsForClipBoard(){ 
            ComponentCollection compColl = new ComponentCollection();
            Globalizer globalizer = GlobalizeComponent;

            // Each selected base entry is followed directly by all its translations.
            // PasteComponents depends on this order.
            foreach (Valrozo.Model.Component comp in SelectedComponents) {
                compColl.Add(comp);
                DictEntry entry = comp as DictEntry;
                if (entry != null) {
                    foreach (DictEntry trEntry in globalizer.GetAllTranslations(entry.ID))
                        compColl.Add(trEntry);
                }
            }
            return compColl;
        }

        public override Type getToolBarType() {
            return STAT_L_ToolBarType;
        }

        public override void L_OnLoad() {						// override for init
            // The translation column is chosen at load time, not in the constructor, so the state
            // restored in restoreState (m_lastTranslCulture) is already there.
            InitTranslColumn();
        }

        public override void l_close() {
            // remove event listener
            m_tblDictEntries.BasicDataView.RowSelectionModel.ListSelectionChangedEvent -= 
                new CXListSelectionChangedEventHandler(OnSelChanged_tbvEntries);
            m_tblDictEntries.BasicDataView.GotFocus -= new EventHandler(OnGotFocus_tbvEntries); 
            // close all sub models
            m_tblDictEntries.TableModel = null; // remove model before disposed (else an error by Event removing occours)
            m_tblDictEntries.L_Dispose();
            m_tableModel.L_Dispose();
            m_tableModel = null;
            // The command group is disposed here because toolbar controls reference its commands.
            m_createdTranslLangsCmdGrp.L_Dispose(); m_createdTranslLangsCmdGrp = null;
            // close command and other references
            base.l_close();
        }

        protected override void adjustCtls() {
            // The table starts at x=1 and y=BORDER_WIDTH_TOP, so the size keeps a one-pixel margin
            // on each side horizontally and one pixel at the bottom. For example, a 400x300 page
            // gives a 398x289 table.
            Size adjustedSize = new Size(Width - 2, Height - BORDER_WIDTH_TOP - 1);
            m_tblDictEntries.Size = adjustedSize;
        }

        protected override void InnerInvalidateOnTranslationChanges() {
            // All columns from index 0 are repainted, because translated texts can change in any
            // column.
            m_tblDictEntries.BasicDataView.InvalidateAllColumns(0);
        }

        protected override void OnThemeColorsChanged() {
            base.OnThemeColorsChanged();
            SetTableColors();
        }
        #endregion

        #region "properties"
        /// <summary>
        /// Hold the translation dictionary of which the translations are shown in first BaseDictionary, translation
        /// columns. If a changed value differs from the current one a view update is done.
        /// </summary>
        public GlobDictFile TranslColumnDict {
            get { return m_tableModel.TranslDictionary; }
            // The model is updated first, so the header and toolbar sync below already see the new
            // dictionary. A null value shows "---" in the header.
            set { m_tableModel.TranslDictionary = value;
                  string lang = "---"; 
                  if (value != null) {
                      lang = value.CultureFullName; 
                  }
                  m_tblDictEntries.ColumnsModel[3].HeaderValue = 
                      String.Format(TRANSLCOL_NAME, lang);
                  SynchronizeActiveToolBar();					// update the ctls for the translations (enabled etc)
            }
        }

        /// <summary>
        /// Get the edited component as globalizer.
        /// </summary>
        public Globalizer GlobalizeComponent {
            // This cast assumes the edited component is always a Globalizer; any other type throws
            // InvalidCastException.
            get { return (Globalizer) EditComponent; }
        }

        internal CXCommandGroup CreatedTransLangsCmdGrp { 
            get { return m_createdTranslLangsCmdGrp; }
        }
        #endregion

        #region "methods"
        /// <summary>
        /// Create a new dictionary entry (identity and translation), but only if definition of the base language
        /// is done. Place the new entry in the table it gets the moved selected too and placed in editing mode
        /// so the ID can be edited immediately.
        /// </summary>
        /// <returns>The new created dictionary ereted. Null if the entry couldn't be created.</returns>
        public DictEntry CreateNewTranslation() {
            DictEntry entry = GlobalizeComponent.CreateNewTranslation();
            // The new entry is expected in the last row. Editing starts in column 1 (the ID) so
            // the ID can be typed at once.
            if (entry != null) m_tblDictEntries.BasicDataView.StartEditing(m_tableModel.RowCount - 1, 1);
            return entry;
        }

        /// <summary>
        /// the selected translation dictionary ia deleted. 
        /// </summary>
        public void DeleteTranslColumnDict() {
            if (TranslColumnDict != null) {
                ComponentCollection comps = new ComponentCollection();
                comps.Add(TranslColumnDict);
                // Deletion goes through the project handler. The removal event then clears
                // TranslColumnDict and rebuilds the command group (OnCmpRemoved_modelComps).
                ProjHandler.Inst.DeleteSelectedObjects(comps);
            }
        }

        /// <summary>
        /// Create a new translation dictionary. No strings are created here. The dictionary element is inserted
        /// in order at the right position in the list of dictionaries. A history item is made if the creation is
        /// done.
        /// </summary>
        /// <param name="aCInfo">the culture of the new translation dictionary</param>
        public void CreateTranslDict(CultureInfo aCInfo) {
            GlobDictFile newDict = null;
            // test if dictionary exixts already 
            foreach (GlobDictFile existent in GlobalizeComponent.TranslDictionaries) {
                if (existent.Culture.Equals(aCInfo)) {
                    newDict = existent;
                    break;
                }
            }
            // An existing culture is not created again. Its dictionary is still selected as the
            // translation column at the end.
            if (newDict != null) {
                string msg = CXResMan.RM.GetString("msgDPGlobEditTrLangExists");
                msg = String.Format(msg, aCInfo.Name);
                CXMessageBox.ShowMessage(msg);
            }
            else {
                string message = CXResMan.RM.GetString("msgDPGlobEditTrLangCreated");
                message = String.Format(message, aCInfo.Name);
                // Create and insert are recorded as one history step with the "language created"
                // message.
                GlobalizeComponent.getProject().MementoHolder.StartRecording(this, message);
                NewComponent ncCmd = GlobalizeComponent.GetNewCompCmd();
                if (ncCmd != null) {
                    ncCmd.performCreate();
                    newDict = ncCmd.NewGenComponent as GlobDictFile;
                    if (newDict != null) {
                        // prepare for insert: set the dictionary path for translation file           // [dictFile relPath]
                        StringBuilder path = new StringBuilder();
                        path.Append("lang");
                        path.Append(System.IO.Path.DirectorySeparatorChar);
                        path.Append(aCInfo.Name);
                        path.Append(System.IO.Path.DirectorySeparatorChar);
                        path.Append(CXTranslator.DICT_NAME);
                        // The relative data path (lang, culture name, dictionary name) has to be
                        // set before performInsert, so the insert already sees the translation
                        // file location.
                        newDict.setXmlAttributeValue("dataPath", path.ToString());
                        ncCmd.performInsert();
                        // The component is read again after insert, because the command's new
                        // component may be replaced during insertion.
                        newDict = ncCmd.NewGenComponent as GlobDictFile;
                    }
                }
                GlobalizeComponent.getProject().MementoHolder.StopRecording(this);
            }
            if (newDict != null) TranslColumnDict = newDict;
        }
        
        /// <summary>
        /// Init the column for translations (column index 3). First test if set from variable, then if culture of
        /// thread exist, a base culture if chinese/british/... or if exactly one. Else nothing is choosen
        /// (first index).
        /// </summary>
        private void InitTranslColumn() {
            GlobDictFile gDict = null;
            GlobDictFile[] gDicts = GlobalizeComponent.TranslDictionaries;
            // Order of preference: a single dictionary; then the last shown culture; then the UI
            // culture; then the UI culture's parent, for specific cultures only. Otherwise null.
            if (gDicts.Length == 1) {
                gDict = gDicts[0];      // automatic exactly one
            }
            else if (gDicts.Length > 1) {               // default is the first one, but
                if (m_lastTranslCulture != null && m_lastTranslCulture.Length > 0) gDict = GetGlobDict(gDicts, m_lastTranslCulture);
                if (gDict == null) {                    // if not this .. if exist, the current culture of the UI (it's the framework lang !)
                	CultureInfo uiCi = Thread.CurrentThread.CurrentUICulture;
                	// The invariant culture has an empty name and matches no dictionary, so it is
                	// skipped.
                	if (uiCi.Name.Length > 0) {
                        gDict = GetGlobDict(gDicts, uiCi.Name);
                        if (gDict == null && ! uiCi.IsNeutralCulture) {         // if not this, one base culture of the UI culture (chinese, british .. )
                            CultureInfo parentCi = uiCi.Parent;
                            if (parentCi != null && parentCi.Name.Length > 0) gDict = GetGlobDict(gDicts, parentCi.Name);
                        }
                    }
                }
            }
            TranslColumnDict = gDict;       // no item is selected ( == null) if there is no default
        }

        /// <summary>
        /// Serarch the dictionary which contains the given culture or return null.
        /// </summary>
        /// <param name="aDictList">List of dictionaries to search</param>
        /// <param name="aCiName">Culture name of the searched culture, may ne null;</param>
        /// <returns></returns>
        private GlobDictFile GetGlobDict(GlobDictFile[] aDictList, String aCiName) {
            GlobDictFile result = null;
            foreach (GlobDictFile dict in aDictList) {
                // A dictionary with a null CultureName would throw here. The callers only pass
                // non-empty names.
                if (dict.CultureName.Equals(aCiName)) {
                    result = dict;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Hold the components of the selection as edites selected comps and updates the toolbar (obviously for STN components).
        /// Don't do the update if the whole editor doesn't have focus. <br>
        /// Why not? <br>
        /// The selection model is shared to all other controls/mainlines. Changing of the selection in that label,
        /// would (and in the past did) change the selected members of the editor and do a toolbar update.
        /// </summary>
        /// <param name="aSelModel">The selection model of which behalve the selected comps are put ino selector.</param>
        private void SetSelectedCompsFromSelection(ICXListSelectionModel aSelModel) {
            // The selection model is shared, so changes while this editor has no focus must not
            // change its selected components or the toolbar.
            if (aSelModel != null && ContainsFocus) {
                int[] selected = aSelModel.GetSelectedIndices();
                Valrozo.Model.Component[] comps = new Valrozo.Model.Component[selected.Length];
                for (int i = 0; i < selected.Length; i++) {
                    // Only base entries are selected, never the shown translations. Copy then adds
                    // the translations through GetComponentsForClipBoard.
                    comps[i] = m_tableModel.GetRow(selected[i]).BaseEntry;
                }
                SetSelectedComponents(comps);
                if (selected.Length > 0) {
                    int anchIdx = aSelModel.AnchIndex;      // ...  sometimes the anchor index is a little wrong !!
                    // When there is no anchor, the first selected row becomes the active one for
                    // the help topic.
                    if (anchIdx < 0) anchIdx = selected[0];
                    Valrozo.Model.Component active = m_tableModel.GetRow(anchIdx).BaseEntry;
                    if (active != null && active.TypeDict != null && active.TypeDict.ElementSpec != null) {
                        XMLMemberHelp memHelp = new XMLMemberHelp(active.TypeDict.ElementSpec);
                        CXWinApplication.CurrentApplication.HelpManager.Topic = memHelp;
                    }
                }
                SynchronizeActiveToolBar();
            }
        }
        #endregion

        #region "event handler methods"
        /// <summary>
        /// if dictionary is created in table, update the table, commands ueberwachen
        /// </summary>
        protected override void OnCmpAdded_modelComps(CompCollChangedEventArgs e) {
            base.OnCmpAdded_modelComps(e);
            GlobDictFile globDict = e.Component as GlobDictFile;
            // Only dictionaries with a culture count as translation languages, so only these
            // rebuild the command group.
            if (globDict != null && globDict.Culture != null) ResetCreatedTranslLangsCmdGrp();
        }

        /// <summary>
        /// update the table, commands ueberwachen
        /// </summary>
        protected override void OnCmpRemoved_modelComps(CompCollChangedEventArgs e) {
            base.OnCmpRemoved_modelComps(e);
            GlobDictFile globDict = e.Component as GlobDictFile;
            if (globDict != null) {
                ResetCreatedTranslLangsCmdGrp();
                // When the shown translation dictionary is removed, the column resets to "---".
                if (globDict == TranslColumnDict) TranslColumnDict = null;
            }
        }

        /// <summary>
        /// changed path to translation -> update the commands
        /// </summary>
        protected override void OnCmpPropCha_proj(ComponentPropertyChangedEventArgs cpcea) {
            base.OnCmpPropCha_proj(cpcea);
            GlobDictFile globDict = cpcea.Component as GlobDictFile;
            // The dataPath attribute is the one set in CreateTranslDict, so a change to it
            // rebuilds the language commands.
            if (globDict != null && cpcea.MemberSpec.Name.Equals("dataPath")) ResetCreatedTranslLangsCmdGrp();
        }

        /// <summary>
        /// Hold the rows of the changed selection and update the toolbar.
        /// </summary>
        /// <param name="sender">The sender the selection ICXListSelectionModel.</param>
        /// <param name="e">The event args.</param>
        private void OnSelChanged_tbvEntries(object sender, CXListSelectionChangedEventArgs e) {
            SetSelectedCompsFromSelection(sender as ICXListSelectionModel);
        }

        /// <summary>
        /// Hold the rows of the changed selection and update the toolbar. Togethe to RowChanged theer is
        /// sometimes a bug in showing selected components, which previously selected are  an index to short.
        /// Update needed to reflect changes in the components properties in property form.
        /// </summary>
        /// <param name="sender">The sender the table view.</param>
        /// <param name="e">The event args.</param>
        private void OnGotFocus_tbvEntries(object sender, EventArgs e) {
            CXTableView tblView = sender as CXTableView;
            // On focus the selection is read again. Selection changes made while the editor had no
            // focus were ignored by SetSelectedCompsFromSelection.
            if (tblView != null) SetSelectedCompsFromSelection(tblView.RowSelectionModel);
        }
        #endregion
    }

    namespace Cmd {
        public class CreateTranslLangCmd : Valrozo.Ctls.DesPage.Cmd.GenCmd {
            #region "fields"
            private CultureInfo m_cInfo;
            #endregion

            #region "methods"
            public CreateTranslLangCmd(Design aDesWin, CultureInfo aCultureInfo) : base(aDesWin) {
                m_cInfo = aCultureInfo;
                L_Init();
            }

            public override void L_Dispose() {
                if (!L_IsDisposed) {
                    // The disposed check makes repeated disposal harmless. Clearing the culture
                    // drops the reference before base disposal.
                    m_cInfo = null;
                    base.L_Dispose();
                }
            }

            private void L_Init() {
                Name = "cmdDPGlobCreateCult";
                // name is the text, the culture information is the value itself, no tooltip needed
                Text = m_cInfo.DisplayName + " (" + m_cInfo.Name + ")";
            }

            /// <summary>
            /// Get the created translation language (on construction).
            /// </summary>
            public CultureInfo L_CultureInfo {
                get { return m_cInfo; }
            }

            public override void perform() {
                GlobalizeEditor editor = DesignWindow.ActiveDesPage as GlobalizeEditor;
                // Nothing happens unless the active page is a GlobalizeEditor.
                if (editor != null) editor.CreateTranslDict(m_cInfo);
            }
            #endregion
        }

        /// <summary>
        /// Command ussed as anker to associate the original text name and tooltip to toolbar controls.
        /// This anchor must be created in a group and a toolbar must be defined for eacheditor etc.
        /// In constructor perform is disabled, the other props are all set.
        /// </summary>
        public class ChooseTranslCmd : CXCompositeCommand {
            Design m_desWin;
            
            public ChooseTranslCmd(Design aDesWin) {
                m_desWin = aDesWin;
                L_Init();
            }

            private void L_Init() {
                Name = "cmdDPGlobTranslChoice";
                Text = CXResMan.RM.GetString("cmdDPGlobTranslChoiceTxt");
                ImageName = "imIcoLangDictCultChoice#it#";
                ToolbarGroupName = "cmdGrpDesWinGlobEdit";
                // This command is only an anchor for the toolbar text and image. It never
                // performs, so perform is left empty.
                CanDoPerform = false;
            }

            public override void perform() { }
        }
    }
}
