/*
 * Shows an XMLElementTableModel as a two-column tree table, with each row's component type in a
 * themed first column and its content in the second, and lets rows be expanded and collapsed
 * without losing the selection. Requests from the public methods or from Shift or Control with
 * Left or Right all go through ExpandOrCollapse, which saves the selected rows as row objects,
 * changes the model, then looks up their new indices. Row selection changes and focus gains are
 * mapped to components and handed to the owning design page, together with a help topic and a
 * toolbar update. Handlers subscribed in L_Init are removed in L_Dispose.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using Valrozo.Ctls.Property;
using Valrozo.Model;
using Valrozo.CYREZA;
using static Valrozo.CYREZA.CXResMan;
using Valrozo.CYREZA.Ctls.Table.Model;
using Valrozo.CYREZA.Ctls.Table.UI;
using Valrozo.CYREZA.Help;
using Valrozo.CYREZA.Theme;

namespace Valrozo.Ctls.DesPage.Edit.XML
{
    /// <summary>
    /// XML Element Table
    /// </summary>
    public class XMLElementTable : CXTable
    {
        /// <summary>
        /// Owning design page; it receives the selected components, and whether it contains focus
        /// decides if a selection is passed on at all.
        /// </summary>
        private GenDesPageWithSelection m_genDesPageWSel;

        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Constructor for XMLElementTable
        /// </summary>
        /// <param name="aGenDesPageWSel">The design page containing the element
        /// table</param>
        /// <param name="anXmlTableModel">The table model to display</param>
        /// <param name="aFirstColHdrLabel">The header text of the first column
        /// </param>
        public XMLElementTable(GenDesPageWithSelection aGenDesPageWSel,
            XMLElementTableModel anXmlTableModel, string aFirstColHdrLabel)
        {
            InitializeComponent();
            // Set before L_Init wires the selection and focus handlers, which dereference this
            // field.
            m_genDesPageWSel = aGenDesPageWSel;
            L_Init(anXmlTableModel, aFirstColHdrLabel);
        }

        /// <summary>
        /// Clean up class instance.
        /// </summary>
        /// <param name="disposing">Indicating, whether components are already 
        /// disposed</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Necessary for designer.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        /// <summary>
        /// Disposes the instance.
        /// </summary>
        public override void L_Dispose()
        {
            // The guard makes a repeated call do nothing. Each removal uses a new delegate to the
            // same method on this instance, which C# matches against the one added in L_Init;
            // dropping the theme subscription matters because the theme instance's event would
            // otherwise keep this table reachable.
            if (!L_IsDisposed)
            {
                CXUITheme.SInst.ColorsChangedEvent -= 
                    new EventHandler(OnColorsChangedEvent_Theme);

                BasicDataView.L_KeyDownEvent -= 
                    new CXKeyDownEventHandler(OnL_KeyDown_tbvData);
                BasicDataView.GotFocus -= 
                    new EventHandler(GotFocus_tbvData);
                BasicDataView.RowSelectionModel.ListSelectionChangedEvent -= 
                    new CXListSelectionChangedEventHandler(SelChanged_tbvData);

                ColumnsModel.L_Dispose();
                base.L_Dispose();
            }
        }

        /// <summary>
        /// Self defined initialization.
        /// </summary>
        /// <param name="anXmlTableModel">table model to display</param>
        /// <param name="aFirstColHdrLabel">first column labels</param>
        private void L_Init
            (XMLElementTableModel anXmlTableModel, string aFirstColHdrLabel)
        {
            BasicDataView.TableSelectionCtlBySysDesign = true;

            CXSimpleTableColsModel cols = new CXSimpleTableColsModel();
            CXTableColumn col0 = new CXTableColumn(0);
            col0.MinWidth = 50;
            // A null or empty label falls back to the resource string for the component column
            // header.
            if (aFirstColHdrLabel == null || aFirstColHdrLabel.Length == 0)
                col0.HeaderValue = RM.GetString("ctlXMLEditComponent"); 
            else col0.HeaderValue = aFirstColHdrLabel;
            col0.BackColor = CXUITheme.Colors.XmlElementType.Value;
            // The first column is drawn by an element-type renderer bound to this table and does
            // not accept auto input.
            col0.CellRenderer = new XMLElementTypeRenderer(typeof(Component), 
                this);
            col0.AcceptsAutoInput = false; 
            CXTableColumn col1 = new CXTableColumn(1);
            col1.HeaderValue = RM.GetString("ctlXMLEditContent");
            col1.MinWidth = 50;
            cols.addColumn(col0);
            cols.addColumn(col1);
            // TableModel and ColumnsModel are set before SetUIColors, whose column-0 colouring is
            // skipped while ColumnsModel is null or has no columns.
            TableModel = anXmlTableModel;
            ColumnsModel = cols;
            GridLineWidth = 0;

            SetUIColors();

            BasicDataView.ShowColHeaderGridLine = false;
            BasicDataView.EnsureBottomMarginGridLine = false;

            SetColumnWidthFixToPrefWidth(0);
            IndependentFixedWidthCalc = true;
            HCellSpacing = 2;

            BasicDataView.InitAsQuickEditTable();
            EditingObserver = Valrozo.Main.ProjHandler.Inst;

            // Multi-range row selection lets ExpandOrCollapse and CanFullExpandOrCollapse act on
            // several selected rows at once.
            BasicDataView.SetSelectionMode(CXListSelectionMode.MultiRange);
            BasicDataView.RowSelectionModel.ListSelectionChangedEvent += 
                new CXListSelectionChangedEventHandler(SelChanged_tbvData);
            BasicDataView.GotFocus += new EventHandler(GotFocus_tbvData);
            BasicDataView.L_KeyDownEvent += 
                new CXKeyDownEventHandler(OnL_KeyDown_tbvData);

            CXUITheme.SInst.ColorsChangedEvent += 
                new EventHandler(OnColorsChangedEvent_Theme);
        }

        /// <summary>
        /// Sets the UI colors by the actual theme values.
        /// </summary>
        private void SetUIColors()
        {
            // Runs from L_Init and on each theme colour change; every part is guarded so it also
            // works on a partly built table. Setting the header grid colour to the header back
            // colour makes header grid lines blend into the header.
            CXUIColors colors = CXUITheme.Colors;
            // nebenbedingung: 1. col = komp. type col
            if (ColumnsModel != null && ColumnsModel.ColumnCount > 0)
            {
                ColumnsModel[0].BackColor = colors.XmlElementType.Value;
            }
            if (BasicDataView != null)
            {
                TableGridColor = colors.ControlDark.Value; 
                BasicDataView.BackColor = colors.Window.Value;
                BasicDataView.ForeColor = colors.WindowText.Value;
            }
            if (ColHeaderDataView != null)
            {
                HeaderCellBackColor = colors.Control.Value;
                HeaderForeColor = colors.ControlText.Value;
                HeaderGridColor = HeaderCellBackColor;
            }
        }

        /// <summary>
        /// Sets the name of the first column header by the given label.
        /// </summary>
        /// <param name="aName">The desired new name.</param>
        public void SetFirstColHeader(string aName)
        {
            // Does nothing when no columns exist yet.
            if (ColumnsModel != null && ColumnsModel.ColumnCount > 0)
            {
                CXTableColumn col = ColumnsModel[0];
                col.HeaderValue = aName;
            }
        }

        /// <summary>
        /// Fully expands all elements.
        /// </summary>
        public void FullExpand()
        {
            // Passing no row makes ExpandOrCollapse act on the selected rows, or on the root when
            // nothing is selected.
            ExpandOrCollapse(null, true, true);
        }

        /// <summary>
        /// Fully collapses all elements.
        /// </summary>
        public void FullCollapse()
        {
            ExpandOrCollapse(null, false, true);
        }

        /// <summary>
        /// Toggles the expand state of the pointed element.
        /// </summary>
        /// <param name="aRowIndex">Index of the element</param>
        /// <param name="isFullExpOrColl">indicates full expanding and\ 
        /// collapsing</param>
        public void ToggleExpandState(int aRowIndex, bool isFullExpOrColl)
        {
            XMLElementTableRow tableRow = XmlTableModel.GetRow(aRowIndex);
            // Missing rows and rows that cannot expand are ignored; otherwise the state flips,
            // e.g. an expanded row is collapsed, and fully so when isFullExpOrColl is true.
            if (tableRow != null && tableRow.CanExpand)
                ExpandOrCollapse(tableRow, !tableRow.IsExpanded, 
                    isFullExpOrColl);
        }

        /// <summary>
        /// Checks whether or not the tree could be fully expanded or collapsed.
        /// </summary>
        /// <returns>indicating, whether it is possible.</returns>
        public bool CanFullExpandOrCollapse()
        {
            // Without a selection the result is whether the table has any row; with a selection it
            // is true only if some selected row can expand, e.g. rows 2 and 5 selected with only 5
            // expandable gives true. The same CanExpand test is used for collapsing.
            bool retval = TableModel.RowCount > 0;
            ICXListSelectionModel selModel = BasicDataView.RowSelectionModel;
            if (selModel != null && !selModel.IsEmpty())
            {
                retval = false;
                int[] iarr = selModel.GetSelectedIndices();
                foreach (int i in iarr)
                {
                    if (XmlTableModel.CanExpand(i))
                    {
                        retval = true;
                        break;
                    }
                }
            }
            return retval;
        }

        // execute command
        private void ExpandOrCollapse
            (XMLElementTableRow aRow, bool isExpand, bool isFullMode)
        {
            // Pending cell edits must end first; if StopEditing reports failure, nothing is
            // expanded or collapsed.
            if (BasicDataView.StopEditing())
            {
                // Selection and anchor are saved as row objects because expanding or collapsing
                // shifts model indices; e.g. with rows 1 and 4 selected, expanding row 1 by three
                // children moves the old row 4 to index 7, where SetSelectedTableRows finds it
                // again through GetRowIndex.
                ArrayList list = GetSelectedTableRows();
                XMLElementTableRow anchRow = GetAnchorRow();
                int anchColIndex = GetAnchorColIndex();

                // An explicit row is changed on its own, whatever else is selected.
                if (aRow != null)
                {
                    BaseExpandOrCollapse(aRow, isExpand, isFullMode);
                    SetSelectedTableRows(list, anchRow, anchColIndex);
                    return;
                }

                if (list.Count > 0)
                {
                    // Single-level changes clear the selection before looping; full mode keeps it,
                    // and SetSelectedTableRows then adds the saved rows back on top.
                    if (!isFullMode) BasicDataView.ClearSelection();
                    foreach (XMLElementTableRow r in list)
                    {
                        BaseExpandOrCollapse(r, isExpand, isFullMode);
                    }
                    SetSelectedTableRows(list, anchRow, anchColIndex);
                    return;
                }
                // With no row and no selection only full mode acts, on the root; a single-level
                // request then does nothing.
                if (isFullMode)
                {
                    if (isExpand) XmlTableModel.FullExpandRoot();
                    else          XmlTableModel.FullCollapseRoot();
                }
            }
        }

        private void BaseExpandOrCollapse
            (XMLElementTableRow aRow, bool isExpand, bool isFullMode)
        {
            if (isExpand)
            {
                if (isFullMode) XmlTableModel.FullExpand(aRow);
                else XmlTableModel.Expand(aRow);
            }
            else
            {
                if (isFullMode) XmlTableModel.FullCollapse(aRow);
                else XmlTableModel.Collapse(aRow);
            }
        }

        /// <summary>
        /// The cast throws InvalidCastException if TableModel holds any type other than
        /// XMLElementTableModel.
        /// </summary>
        private XMLElementTableModel XmlTableModel
        {
            get { return (XMLElementTableModel)TableModel; }
        }

        // some stuff for save selection handling in expanding or collapsing
        // node items

        // gets all selected rows in a list
        private ArrayList GetSelectedTableRows()
        {
            // Returns an empty list when nothing is selected; row order follows
            // GetSelectedIndices.
            ArrayList retVal = new ArrayList();
            ICXListSelectionModel selModel = BasicDataView.RowSelectionModel;
            if (selModel != null && !selModel.IsEmpty())
            {
                int ind;
                int[] iarr = selModel.GetSelectedIndices();
                foreach (int i in iarr)
                {
                    ind = i;
                    retVal.Add(XmlTableModel.GetRow(ind));
                }
            }
            return retVal;
        }

        // hidden anchor handling
        //  (couse if node open state is changed intermediately the model index
        //   of the node are changed, so it is important to recalculate
        //   the anchor node position after expanding of collapsing)
        private XMLElementTableRow GetAnchorRow()
        {
            XMLElementTableRow retRow = null;
            ICXListSelectionModel selModel = BasicDataView.RowSelectionModel;
            if (selModel != null && !selModel.IsEmpty())
            {
                // Stays null when the selection is empty or the anchor index is negative.
                int i = selModel.AnchIndex;
                if (i >= 0) retRow = XmlTableModel.GetRow(i);
            }
            return retRow;
        }

        private int GetAnchorColIndex()
        {
            // -1 means no column anchor, in which case SetSelectedTableRows leaves the column
            // selection alone.
            int retInd = -1;
            ICXListSelectionModel selModel = BasicDataView.ColSelectionModel;
            if (selModel != null && !selModel.IsEmpty())
            {
                if (selModel.AnchIndex >= 0)
                {
                    retInd = selModel.AnchIndex;
                }
            }
            return retInd;
        }

        // restoring previous selection
        private void SetSelectedTableRows
            (ArrayList tRowList, XMLElementTableRow anAnchRow, 
            int aSelColIndex)
        {
            int anchInd = -1;
            if (anAnchRow != null)
            {
                // A negative index means the anchor row is no longer shown, e.g. hidden by
                // collapsing its parent; the first saved row still present then serves as anchor.
                anchInd = XmlTableModel.GetRowIndex(anAnchRow);
                if (anchInd < 0) // not in list
                    anchInd = GetFirstExistingTableRow(tRowList);
                // Column selection is restored only when both an anchor row and a column anchor
                // were found.
                if (anchInd >= 0 && aSelColIndex >= 0)
                    BasicDataView.ColSelectionModel.SetRange
                        (aSelColIndex, aSelColIndex);
            }
            int ind;
            // Each saved row still in the model is added back one index at a time, and hidden rows
            // are skipped; the current selection is not cleared here.
            foreach (XMLElementTableRow tRow in tRowList)
            {
                ind = XmlTableModel.GetRowIndex(tRow);
                if (ind >= 0)
                    BasicDataView.RowSelectionModel.AddRange(ind, ind);
            }
            // The anchor is set only after all rows are added, and only when it differs from the
            // current one.
            int curAnchInd = BasicDataView.RowSelectionModel.AnchIndex;
            if (anchInd >= 0 && curAnchInd != anchInd)
                BasicDataView.RowSelectionModel.AnchIndex = anchInd;
        }

        // returns index of first row
        // (which could be identified if row is still a part of the list)
        private int GetFirstExistingTableRow(ArrayList tRowList)
        {
            // Picks the first row in list order that is still in the model, not the lowest index;
            // returns -1 when none remains.
            int retVal = -1;
            int ind;
            foreach (XMLElementTableRow tRow in tRowList)
            {
                ind = XmlTableModel.GetRowIndex(tRow);
                if (ind >= 0)
                {
                    retVal = ind;
                    break;
                }
            }
            return retVal;
        }

        // propagate selection back to source
        private void SetSelectedCompsFromSelection(ICXListSelectionModel aSelModel)
        {
            // Selection reaches the page only while the page contains focus, so changes made while
            // focus is elsewhere are not passed on.
            if (aSelModel != null && m_genDesPageWSel.ContainsFocus)
            {
                int[] iarr = aSelModel.GetSelectedIndices();
                Component[] compArr = new Component[iarr.Length];
                for (int i = 0; i < iarr.Length; i++)
                {
                    // Components line up one to one with the selected indices.
                    compArr[i] = XmlTableModel.GetComponent(iarr[i]);
                }
                m_genDesPageWSel.SetSelectedComponents(compArr);

                if (iarr.Length > 0)
                {
                    // Help follows the anchor row, or the first selected row when there is no
                    // anchor; the topic changes only when the component has a type dictionary with
                    // an element spec.
                    int ind = aSelModel.AnchIndex;
                    if (ind < 0) ind = iarr[0];
                    Component comp = XmlTableModel.GetComponent(ind);
                    if (comp != null) 
                        if (comp.TypeDict != null)
                            if (comp.TypeDict.ElementSpec != null)
                            {
                                XMLMemberHelp help = new XMLMemberHelp(
                                    comp.TypeDict.ElementSpec);
                                CXWinApplication.CurrentApplication.
                                    HelpManager.Topic = help;
                            }
                }
                // The toolbar is synchronised even when the selection is empty.
                m_genDesPageWSel.SynchronizeActiveToolBar();
            }
        }

        // key handling
        private bool HandleKeyDown(int aKeyValue, bool shiftPressed, 
            bool controlPressed, bool altPressed)
        {
            bool retVal = false;
            // Exactly one of Shift and Control must be held, and Alt is not checked. Control means
            // full mode, Shift one level: Ctrl+Right fully expands the selected rows (or the root
            // when nothing is selected), Shift+Left collapses selected rows one level, and
            // Shift+Ctrl does nothing and returns false.
            bool isExclusiveMod = shiftPressed ^ controlPressed;
            if (isExclusiveMod)
            {
                bool isFullMode = controlPressed;
                switch(aKeyValue)
                {
                    case (int)Keys.Right:
                        ExpandOrCollapse(null, true, isFullMode);
                        retVal = true;
                        break;
                    case (int)Keys.Left:
                        ExpandOrCollapse(null, false, isFullMode);
                        retVal = true;
                        break;
                }
            }
            return retVal;
        }

        /********* event listeners *********/
        private void SelChanged_tbvData(object sender, 
            CXListSelectionChangedEventArgs e)
        {
            SetSelectedCompsFromSelection(
                sender as ICXListSelectionModel);
        }

        private void GotFocus_tbvData(object sender, EventArgs e)
        {
            // On focus the table re-sends its current row selection, so the page's selected
            // components match the table again.
            CXTableView tableView = (sender as CXTableView);
            if (tableView != null) 
                SetSelectedCompsFromSelection(
                    tableView.RowSelectionModel);
        }

        private void OnL_KeyDown_tbvData(object sender, CXKeyEventArgs ke)
        {
            // A true result from HandleKeyDown marks the key as handled.
            ke.Handled = HandleKeyDown(ke.KeyValue, ke.ShiftPressed, 
                ke.ControlPressed, ke.AltPressed);
        }

        private void OnColorsChangedEvent_Theme(object sender, EventArgs e)
        {
            SetUIColors();
        }
    }
}
