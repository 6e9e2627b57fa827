/*
 * Draws a scrollable grid of cells from a table model, a column model and two list selection
 * models, one for rows and one for columns, and overlays at most one child control for the hot
 * cell and one for the active cell editor. Cell positions are not stored: they are summed on
 * demand from column widths, row heights, cell spacing and grid line widths, then offset by the
 * scroll position in viewLocation. Model events flow into tableModelChanged, which cancels
 * editing, re-measures fixed sizes, adjusts the selection and invalidates the affected area.
 * OnPaint maps the clip rectangle to row and column ranges and lets each cell's renderer paint it.
 * Mouse moves pick the hot cell, clicks and keys change the selection or open an editor, and
 * L_Dispose must be called to unhook all model subscriptions.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

using Valrozo.CYREZA.Ctls.Table.Model;
using Valrozo.CYREZA.Ctls.Table.UI.Renderer;
using Valrozo.CYREZA.Ctls.Table.UI.Editor;
using Valrozo.CYREZA.Ctls.TextEdit;
using Valrozo.CYREZA.Print;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Utils;
using Valrozo.CYREZA.WinAPI;
using Valrozo.CYREZA.Ctls;
using Valrozo.CYREZA.Form;

namespace Valrozo.CYREZA.Ctls.Table.UI
{
	/// <summary>
	/// Holds every piece of view state itself: the hot cell and editor positions, the scroll
	/// offset, cached data-table size and column-resize drag state. Renderers, editors and colours
	/// are chosen per cell through a fixed cascade: the cell view controller first, then the
	/// column, then the per-type defaults.
	/// </summary>
	public class CXTableView : System.Windows.Forms.Control
	{
        public event CXDataTableSizeChangedEventHandler DataTableSizeChangedEvent;
        public event CXEditingEndedEventHandler EditingEndedEvent;
        public event CXCellMouseDownEventHandler CellMouseDownEvent;
        public event CXBeforeFixedColWidthChangeEventHandler BeforeFixedColWidthChangeEvent;
        public event CXKeyDownEventHandler L_KeyDownEvent;
        public event CXCellSelectionChangedEventHandler L_CellSelChangedEvent;

        /// <summary>
        /// Supplies the values, row count, column types and editability; its TableChangedEvent and
        /// ColumnSortChangedEvent are hooked in setTableModel and unhooked in setTableModel and
        /// L_Dispose.
        /// </summary>
        private ICXTableModel l_TableModel;
        private ICXTableColsModel l_ColsModel;
        /// <summary>
        /// A cell counts as selected by combining this row model with the column model below, and
        /// the anchor cell is the pair of both models' AnchIndex values.
        /// </summary>
        private ICXListSelectionModel m_rowSelectionModel;
        private ICXListSelectionModel m_colSelectionModel;
        /// <summary>
        /// When true, the column model is rebuilt from the table model's columns whenever a new
        /// table model is set; the constructor turns it on when no column model is passed.
        /// </summary>
        private bool hasAutoSyncColModel;
        /// <summary>
        /// Per-row heights; stays null until getRowModel creates it on the first setRowHeight, and
        /// while null every row is rowHeight high.
        /// </summary>
        private CXExtensionList rowModel;
        /// <summary>
        /// Optional per-cell overrides for renderer, hot renderer, editor, colours and multi-line
        /// state; consulted before the column model and the type defaults.
        /// </summary>
        private CXGenTableCellViewController m_cellViewController;
        /// <summary>
        /// Painting renderers keyed by System.Type; lookups walk the BaseType chain, so the Object
        /// entry answers for any type without a closer entry.
        /// </summary>
        private Hashtable defaultRenderersByType;
        /// <summary>
        /// Separate renderer instances, same types, used only for the hot cell, so preparing the
        /// hot cell never changes the renderer that paints the other cells.
        /// </summary>
        private Hashtable m_defaultHotCellRenderersByType;
        private Hashtable defaultEditorsByType;
        /// <summary>
        /// The renderer control currently attached for the hot cell; it stays attached while hidden
        /// and is only swapped when another cell needs a different instance.
        /// </summary>
        private ICXTableCellRenderer m_hotCellRenderer;
        /// <summary>
        /// Row and column of the visible hot cell; both are -1 when there is none, and several
        /// methods treat -1/-1 as "no hot cell".
        /// </summary>
        private int m_hotCellRow;
        private int m_hotCellCol;
        /// <summary>
        /// The editor currently shown, or null; currEditorRow and currEditorCol hold its cell and
        /// are -1 while no editor is active.
        /// </summary>
        private ICXCellEditor currEditor;
        private int currEditorRow;
        private int currEditorCol;
        private Color cellBackColor;
        private Color gridColor;
        private int gridLineWidthHor;
        private int gridLineWidthVer;
        private bool showRowHeaderGridLine;
        private bool showColHeaderGridLine;
        private bool m_ensureBottomMarginGridLine;
        private bool m_ensureRightMarginGridLine;
        /// <summary>
        /// Padding in pixels on both sides of every cell's content, so a column occupies width + 2
        /// * hCellSpacing plus its grid line.
        /// </summary>
        private int hCellSpacing;
        private int vCellSpacing;
        /// <summary>
        /// Default content height of a row, taken from the font height when the view is built.
        /// </summary>
        private int rowHeight;
        /// <summary>
        /// Enables re-measuring columns whose width depends on their cell contents
        /// (HasCellDependentFixedWidth) in every size check.
        /// </summary>
        private bool independentFixedWidthCalc;
        private bool hasAlternatingRowColor;
        private Color alternatingRowColor;
        /// <summary>
        /// Holds the derived alternating colour once computed; emptied whenever CellBackColor or
        /// AlternatingRowColor changes so it is derived again.
        /// </summary>
        private Color alternatingRowColorCache;
        /// <summary>
        /// Together with m_actionOnHotCell and m_kbNaviOnHotCell, selects the interaction style set
        /// by InitAsQuickEditTable and InitAsMenuTable.
        /// </summary>
        private bool m_immediateAction;
        private bool m_actionOnHotCell;
        private bool m_kbNaviOnHotCell;
        private bool m_hotCellBorderEnabled;
        /// <summary>
        /// Set while the view moves the hot cell or editor by code and pumps messages; mouse-move
        /// and mouse-leave handling is skipped meanwhile so the generated events do not hide or
        /// move the hot cell.
        /// </summary>
        private bool m_preventMouseMoveLeaveProc;
        private bool m_preventMouseLeaveProc;
        private bool m_hasDoubleClicked;
        /// <summary>
        /// Records a left press on the hot cell renderer so OnClick_Cell opens an editor only for
        /// left-button clicks.
        /// </summary>
        private bool m_leftMouseButtonClicked;
        private bool m_rowSelectionEnabled;
        private bool m_colSelectionEnabled;
        /// <summary>
        /// When true, keyboard navigation wraps from the last selectable row or column to the first
        /// and back.
        /// </summary>
        private bool m_selectionLoopAllowed;
        private bool m_selectionIterAllowed;
        private bool m_showSelectionIfNotFocused;
        private Color m_cellSelectedBackground;
        private Color m_cellSelectedForeground;
        private bool m_selectFirstCellOnFocus;
        /// <summary>
        /// When true, ImmediateAction and KeyboardNavigationOnHotCell follow the global
        /// fast-selection setting of CXSystemDesign instead of the local flags.
        /// </summary>
        private bool m_tblSelectionCtlBySysDesign;
        /// <summary>
        /// Scroll offset of the client area within the data table, in pixels; moveViewToX and
        /// moveViewToY keep each coordinate between 0 and the overflow of the data table.
        /// </summary>
        private Point viewLocation;
        /// <summary>
        /// Cached full pixel size of the table including grid lines; recomputed by
        /// calcDataTableSize, which raises DataTableSizeChangedEvent when it changes.
        /// </summary>
        private int dataTableHeight;
        private int dataTableWidth;
        /// <summary>
        /// Column-drag state: colIndexToResize is the column whose right grid line is under the
        /// pointer, inResizingMode is set while the left button drags it, oldMousePosition is the
        /// reference point of the drag.
        /// </summary>
        private ColResizeMode resizeMode;
        private int colIndexToResize;
        private Point oldMousePosition;
        private bool inResizingMode;
        /// <summary>
        /// Distributes width changes among the columns for column dragging and for fitting the
        /// columns to the control width.
        /// </summary>
        private CXCellSizer cellSizer;
        private ICXEditingObserver m_editObserver;
        private Point m_lastMousePosition;
        /// <summary>
        /// Non-null only while printing; IsPrintTableView reports it and the colour lookups pass
        /// that state to the cell view controller.
        /// </summary>
        private Graphics m_printGraphics;

        /// <summary>
        /// Width in pixels of the zone left of a vertical grid line in which the pointer turns into
        /// the split cursor and may start a column resize.
        /// </summary>
        private static int L_RESIZING_DELTA = 6;
        private static int L_STNMINVSPACING = 2;
        private static int L_STNMINHSPACING = 2;
        /// <summary>
        /// Results of getRowIndexAt and getColumnIndexAt for a coordinate before the first row or
        /// column (-1) and past the last one (-2); paintCells maps them to the first and last
        /// index.
        /// </summary>
        private static int L_CELLLOC_LEFTORTOP = -1;
        private static int L_CELLLOC_RIGHTORBOTTOM = -2;
        /// <summary>
        /// Added to the font height to get the default row height, e.g. a font 16 pixels high gives
        /// rows of 17 pixels.
        /// </summary>
        private static int L_FONTHEIGHT_CORR = 1;

        /// <summary>
        /// Passing all nulls makes the other constructor create a default table model, column model
        /// and both selection models.
        /// </summary>
        public CXTableView() : this(null, null, null, null)
        {
        }

        private System.ComponentModel.Container components = null;
        /// <summary>
        /// The order matters: L_Init must run first because setColumnsModel uses cellSizer, and the
        /// table model is set last because its full-change handling clears and resizes both
        /// selection models and measures through the columns.
        /// </summary>
        public CXTableView(ICXTableModel aTableModel, ICXTableColsModel aColsModel,
            ICXListSelectionModel aRowSelModel, ICXListSelectionModel aColSelModel)
		{
			// Dieser Aufruf ist für den Windows Form-Designer erforderlich.
            InitializeComponent();

			// Double buffering plus user painting in WM_PAINT only avoids flicker when the whole
			// grid area is filled and repainted in OnPaint.
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            L_Init();
            // Without a column model, columns are generated from the table model, so auto sync is
            // switched on before the table model arrives.
            if (aColsModel == null) {
                hasAutoSyncColModel = true;
                this.setColumnsModel(createDefaultTableColsModel());
            }
            else {
                this.setColumnsModel(aColsModel);
            }
            if (aRowSelModel == null) {
                SetRowSelectionModel(this.CreateDefaultSelectionModel());
            }
            else {
                SetRowSelectionModel(aRowSelModel);
            }
            if (aColSelModel == null) {
                SetColSelectionModel(this.CreateDefaultSelectionModel());
            }
            else {
                SetColSelectionModel(aColSelModel);
            }
            if (aTableModel == null) {
                this.setTableModel(this.createDefaultTableModel());
            }
            else {
                this.setTableModel(aTableModel);
            }
            
		}

		/// 
		/// Die verwendeten Ressourcen bereinigen.
		/// 
		protected override void Dispose(bool disposing)
		{
			// Only the designer container is released here; the model subscriptions and default
			// renderers are released by L_Dispose, which owners call separately.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        /// <summary>
        /// Uses defaultRenderersByType as the "not yet disposed" marker: it is set to null below,
        /// so a second call does nothing and OnMouseMove ignores events after disposal.
        /// </summary>
        public virtual void L_Dispose() 
        {
			if (defaultRenderersByType != null) 
			{
                if (l_TableModel != null) {
                    l_TableModel.TableChangedEvent -= new CXTableChangedEventHandler(this.OnTableChanged_Model);
                    l_TableModel.ColumnSortChangedEvent -= new EventHandler(this.OnColumnSortChanged_tableModel);
                }
                if (l_ColsModel != null) {
                    l_ColsModel.ColModelChangedEvent -= new CXColModelChangedEventHandler(this.OnColModelChanged);
                    l_ColsModel.ColPropertyChangedEvent -= new CXColPropertyChangedEventHandler(this.OnColPropertyChanged);
                }
                if (m_rowSelectionModel != null) {
                    m_rowSelectionModel.ListSelectionChangedEvent -= new CXListSelectionChangedEventHandler(this.OnRowSelModelChanged);
                }
                if (m_colSelectionModel != null) {
                    m_colSelectionModel.ListSelectionChangedEvent -= new CXListSelectionChangedEventHandler(this.OnColSelModelChanged);
                }
                // The system-design subscription is global, so it has to be removed here or the
                // singleton would keep reaching this view.
                if (m_tblSelectionCtlBySysDesign)
                    CXSystemDesign.Inst.TblModeFastSelectionChangedEvent -= new EventHandler(this.OnTblModeFastSelCha_SysDes);
                if (m_hotCellRenderer != null) {
                    Control hr = m_hotCellRenderer as Control;
                    if (hr != null) {
                        hr.MouseLeave -= new EventHandler(this.OnMouseLeave_Cell);
                        hr.MouseDown -= new MouseEventHandler(this.OnMouseDown_Cell);
                        hr.MouseMove -= new MouseEventHandler(this.OnMouseMove_Cell);
                        hr.MouseUp -= new MouseEventHandler(this.OnMouseUp_Cell);
                        hr.Click -= new EventHandler(this.OnClick_Cell);
                    }
                }
                if (currEditor != null) {
                    this.currEditor.EditingStoppedEvent -= new EventHandler(this.OnEditingStopped_CellEditor);
                    this.currEditor.EditingCanceledEvent -= new EventHandler(this.OnEditingCanceled_CellEditor);
                    this.currEditor.EditingAcceptedEvent -= new EventHandler(this.OnEditingAccepted_CellEditor);
                    this.currEditor.PreferredSizeChangedEvent -= new EventHandler(this.OnPreferredSizeChanged_CellEditor);
                }
                // The hot renderer and editor may be instances from the default tables that are
                // disposed next, so the references are dropped first.
                this.ContentDispose();
                foreach (Object o in defaultRenderersByType.Values) {
					ICXTableCellRenderer r = (ICXTableCellRenderer) o;
					r.L_Dispose();
				}
				this.defaultRenderersByType.Clear();
				this.defaultRenderersByType = null;
                foreach (Object o in this.m_defaultHotCellRenderersByType.Values) {
                    ICXTableCellRenderer r = (ICXTableCellRenderer) o;
                    r.L_Dispose();
                }
                this.m_defaultHotCellRenderersByType.Clear();
                this.m_defaultHotCellRenderersByType = null;
				// Default editors are disposed like the renderers; afterwards the view can no
				// longer look up defaults, so it must not be used again.
				foreach (ICXCellEditor e in defaultEditorsByType.Values) e.L_Dispose();
				defaultEditorsByType.Clear();
				defaultEditorsByType = null;

                if (m_cellViewController != null) {
                    m_cellViewController.L_Dispose();
                    m_cellViewController = null;
                }
                if (rowModel != null)
                    this.rowModel.clear();
                // Clears any width distribution the sizer has gathered for the current columns.
                cellSizer.l_Reset();
                m_editObserver = null;
            }
        }  

        /// <summary>
        /// Drops the references only; the controls stay in the Controls collection and their event
        /// handlers stay attached.
        /// </summary>
        internal void ContentDispose()
        {
            this.m_hotCellRenderer = null;
            this.currEditor = null;
        }

		#region Vom Komponenten-Designer generierter Code
		/// 
		/// Erforderliche Methode für die Designerunterstützung - nicht mit einem Codeeditor ändern
		/// 
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion

        /// <summary>
        /// Sets every field to its default before any model is attached; createDefaultRenderers and
        /// createDefaultEditors run first because later property setters may look renderers up.
        /// </summary>
        private void L_Init() 
        {
            this.createDefaultRenderers();
            m_hotCellRenderer = null;
            m_hotCellRow = -1;
            m_hotCellCol = -1;
            this.createDefaultEditors();
            this.currEditorRow = -1;
            this.currEditorCol = -1;
            base.BackColor = CXUITheme.Colors.Window.Value;
            base.ForeColor = CXUITheme.Colors.WindowText.Value;
            this.cellBackColor = Color.Empty;
            this.gridColor = CXUITheme.Colors.Control.Value;
            this.gridLineWidthHor = 1;
            this.gridLineWidthVer = 1;
            this.m_ensureBottomMarginGridLine = true;
            this.m_ensureRightMarginGridLine = true;
            this.showColHeaderGridLine = true;
            this.showRowHeaderGridLine = true;
            this.hCellSpacing = L_STNMINHSPACING;
            this.vCellSpacing = L_STNMINVSPACING;
            this.independentFixedWidthCalc = true;
            this.hasAlternatingRowColor = false;
            this.alternatingRowColor = Color.Empty;
            this.alternatingRowColorCache = Color.Empty;
            this.m_immediateAction = false;
            this.m_actionOnHotCell = false;
            this.m_kbNaviOnHotCell = true;
            this.m_hotCellBorderEnabled = true;
            this.m_rowSelectionEnabled = true;
            this.m_colSelectionEnabled = false;
            this.m_selectionLoopAllowed = false;
            this.m_selectionIterAllowed = false;
            this.m_showSelectionIfNotFocused = true;
            this.m_selectFirstCellOnFocus = true;
            this.m_tblSelectionCtlBySysDesign = false;
            this.m_cellSelectedBackground = Color.Empty;
            this.m_cellSelectedForeground = Color.Empty;
            this.m_preventMouseMoveLeaveProc = false;
            this.m_preventMouseLeaveProc = false;
            this.m_hasDoubleClicked = false;
            this.m_leftMouseButtonClicked = false;
            this.m_lastMousePosition = Point.Empty;
            this.rowModel = null;
            // rowHeight is taken only here, from the font at construction; later font changes
            // reach the rows through CheckFixedSizes, which stores measured heights in rowModel
            // instead.
            this.rowHeight = base.Font.Height + L_FONTHEIGHT_CORR;
            this.viewLocation = new Point(0,0);
            hasAutoSyncColModel = false;
            resizeMode = ColResizeMode.ResizeNext;
            colIndexToResize = -1;
            oldMousePosition = new Point(-1, -1);
            inResizingMode = false;
            // Created last because the sizer receives this view and works on its column model.
            cellSizer = new CXCellSizer(this);
        }

        protected ICXTableModel createDefaultTableModel() 
        {
            return new CXSimpleTableModel();
        }

        protected ICXTableColsModel createDefaultTableColsModel() 
        {
            return new CXSimpleTableColsModel();
        }

        protected ICXListSelectionModel CreateDefaultSelectionModel() 
        {
            return new CXDefaultListSelectionModel();
        }

        /// <summary>
        /// getNewDefaultRenderers is called twice so the painting table and the hot-cell table get
        /// separate instances; Hashtable.Add throws if two renderers report the same ReferredType.
        /// </summary>
        private void createDefaultRenderers() 
        {
			defaultRenderersByType = new Hashtable();
			ICXTableCellRenderer r;
            Object[] defaultRenderers = this.getNewDefaultRenderers();
            for (int i = 0; i < defaultRenderers.Length; i++) {
                r = (ICXTableCellRenderer) defaultRenderers[i];
                defaultRenderersByType.Add(r.ReferredType, r);
            }
            this.m_defaultHotCellRenderersByType = new Hashtable();
            defaultRenderers = this.getNewDefaultRenderers();
            for (int i = 0; i < defaultRenderers.Length; i++) {
                r = (ICXTableCellRenderer) defaultRenderers[i];
                this.m_defaultHotCellRenderersByType.Add(r.ReferredType, r);
            }
		}
		
		/// <summary>
		/// Overridable source of default renderers; it runs from the base constructor, so an
		/// override must not depend on fields a subclass constructor sets. The Object renderer is
		/// the fallback reached through the BaseType walk in getDefaultRenderer.
		/// </summary>
		protected virtual Object[] getNewDefaultRenderers() 
		{
			ICXTableCellRenderer def = new CXDefaultCellRenderer(typeof(Object));
			ICXTableCellRenderer boolR = new CXBoolRenderer(typeof(bool));
            return new Object[] { def, boolR };
		}

        private void createDefaultEditors() 
        {
            defaultEditorsByType = new Hashtable();
            ICXCellEditor e;
            Object[] defaultEditors = this.getNewDefaultEditors();
            for (int i = 0; i < defaultEditors.Length; i++) {
                e = (ICXCellEditor) defaultEditors[i];
                defaultEditorsByType.Add(e.ReferredType, e); 
            }
        }

        /// <summary>
        /// Overridable source of default editors; with only the Object-typed text editor, every
        /// column type without its own editor ends up editing as text.
        /// </summary>
        protected  virtual Object[] getNewDefaultEditors() 
        {
            ICXCellEditor def = new CXTextEditor(typeof(Object));
            return new Object[] { def };
        }

        /// <summary>
        /// Refresh repaints at once, because the grid colour fills every gap between the cells.
        /// </summary>
        public Color GridColor
        {
            get { return this.gridColor; }
            set
            {
                if (this.gridColor != value)
                {
                    this.gridColor = value;
                    Refresh();
                }
            }
        }

        /// <summary>
        /// The getter reports the wider of the two directions; the setter assigns both without
        /// comparing, so it always recomputes the size and repaints.
        /// </summary>
        public int GridLineWidth
        {
            get 
            { 
                return Math.Max(this.gridLineWidthHor, this.gridLineWidthVer); 
            }
            set 
            { 
                this.gridLineWidthHor = value;
                this.gridLineWidthVer = value;
                calcDataTableSize();
                Refresh();
            }
        }

        public int GridLineWidthHor
        {
            get { return this.gridLineWidthHor; }
            set
            {
                if (this.gridLineWidthHor != value)
                {
                    this.gridLineWidthHor = value;
                    calcDataTableSize();
                    Refresh();
                }
            }
        }

        public int GridLineWidthVer
        {
            get { return this.gridLineWidthVer; }
            set
            {
                if (this.gridLineWidthVer != value)
                {
                    this.gridLineWidthVer = value;
                    calcDataTableSize();
                    Refresh();
                }
            }
        }
        /// <summary>
        /// Adds one pixel to the data table height only when the horizontal grid width is 0, so the
        /// bottom edge still gets a line; see getDataTableHeightFromColModel.
        /// </summary>
        public bool EnsureBottomMarginGridLine
        {
            get { return this.m_ensureBottomMarginGridLine; }
            set
            {
                if (this.m_ensureBottomMarginGridLine != value)
                {
                    this.m_ensureBottomMarginGridLine = value;
                    calcDataTableSize();
                    Refresh();
                }
            }
        }
        /// <summary>
        /// Adds one pixel to the width only when the vertical grid width is 0 and ResizeMode is
        /// ResizeOthersOff; see getDataTableWidthFromColModel.
        /// </summary>
        public bool EnsureRightMarginGridLine
        {
            get { return this.m_ensureRightMarginGridLine; }
            set
            {
                if (this.m_ensureRightMarginGridLine != value)
                {
                    this.m_ensureRightMarginGridLine = value;
                    calcDataTableSize();
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Controls the vertical grid line left of the first column; it adds gridLineWidthVer to
        /// the table width and shifts every column right by that much.
        /// </summary>
        internal bool ShowRowHeaderGridLine
        {
            get { return this.showRowHeaderGridLine; }
            set
            {
                if (this.showRowHeaderGridLine != value)
                {
                    this.showRowHeaderGridLine = value;
                    calcDataTableSize();
                    Refresh();
                }
            }
        }
        
        /// <summary>
        /// Controls the horizontal grid line above the first row; it is at least one pixel high
        /// even with a grid width of 0.
        /// </summary>
        internal bool ShowColHeaderGridLine
        {
            get { return this.showColHeaderGridLine; }
            set
            {
                if (this.showColHeaderGridLine != value)
                {
                    this.showColHeaderGridLine = value;
                    calcDataTableSize();
                    Refresh();
                }
            }
        }

        public Size L_Size
        {
            get { return Size; }
            set
            {
                Size oldSize = this.Size;
                this.Size = value;
                Size sz = this.Size;
            }
        }

        /// <summary>
        /// Turning sync on rebuilds the columns at once from the current table model; turning it
        /// off keeps the columns as they are.
        /// </summary>
        public bool HasAutoSyncColModel
        { 
            get { return hasAutoSyncColModel; }
            set
            {
                if (hasAutoSyncColModel != value)
                {
                    hasAutoSyncColModel = value;
                    if (hasAutoSyncColModel)
                        this.createColsFromTableModel();
                }
            } 
        }

        /// <summary>
        /// The cache is cleared because the derived alternating colour is mixed from the cell
        /// background.
        /// </summary>
        public Color CellBackColor
        {
            get { return this.cellBackColor; }
            set
            {
                if (this.cellBackColor != value)
                {
                    this.cellBackColor = value;
                    this.alternatingRowColorCache = Color.Empty;
                    Refresh();
                }
            }
        }
        public bool HasAlternatingRowColor
        {
            get { return this.hasAlternatingRowColor; }
            set
            {
                if (hasAlternatingRowColor != value)
                {
                    this.hasAlternatingRowColor = value;
                    Refresh();
                }
            }
        }
        /// <summary>
        /// An explicit colour wins; otherwise the colour is mixed once from the cell background and
        /// the fore colour and kept in alternatingRowColorCache until CellBackColor or
        /// AlternatingRowColor is set.
        /// </summary>
        public Color AlternatingRowColor
        {
            get
            {
                if (this.alternatingRowColor.IsEmpty) {
                    if (this.alternatingRowColorCache.IsEmpty) {
                        this.alternatingRowColorCache = CXColorUtil.MixColor(this.cellBackColor, this.ForeColor, 220);
                    }
                    return this.alternatingRowColorCache;
                }
                else 
                    return this.alternatingRowColor;
            }
            set
            {
                if (this.alternatingRowColor != value)
                {
                    this.alternatingRowColor = value;
                    this.alternatingRowColorCache = Color.Empty;
                    Refresh();
                }
            }
        }
        /// <summary>
        /// Values outside 0 to 99 are ignored without error and the old spacing stays; an accepted
        /// value changes every column's full width, so the table size is recomputed.
        /// </summary>
        public int HCellSpacing
        {
            get { return this.hCellSpacing; }
            set
            {
                if (value >= 0 && value < 100)
                {
                    this.hCellSpacing = value;
                    calcDataTableSize();
                    Refresh();
                }
            }
        }
        public int VCellSpacing
        {
            get { return this.vCellSpacing; }
            set
            {
                if (value >= 0 && value < 100)
                {
                    this.vCellSpacing = value;
                    calcDataTableSize();
                    Refresh();
                }
            }
        }
        /// <summary>
        /// Only stored here; no shown member of this class reads it.
        /// </summary>
        public bool HotCellBorderEnabled
        {
            get { return this.m_hotCellBorderEnabled; }
            set 
            {
                this.m_hotCellBorderEnabled = value;
            }
        }

        /// <summary>
        /// Changing the mode resets the sizer, redistributes the column widths to the control width
        /// and recomputes the table size.
        /// </summary>
        internal ColResizeMode ResizeMode 
        {
            get { return this.resizeMode; }
            set 
            { 
                this.resizeMode = value;
                this.cellSizer.l_Reset();
                resizeColumns();
                calcDataTableSize();
            }
        }

        public int DataTableHeight
        {
            get { return dataTableHeight; }
        }

        public int DataTableWidth
        {
            get { return dataTableWidth; }
        }
        public Size DataTableSize
        {
            get { return new Size(dataTableWidth, dataTableHeight); }
        }

        public int RowHeight 
        {
            get { return this.rowHeight; }
        }

        public Point ViewLocation
        {
            get { return viewLocation; }
        }

        /// <summary>
        /// Returns 0 without a table model so layout loops run zero times.
        /// </summary>
        public int RowCount
        {
            get 
            {
                if (this.TableModel == null) return 0;
                else return this.TableModel.RowCount; 
            }
        }
        /// <summary>
        /// Prefers the column model, so the count is that of the displayed columns, which can
        /// differ from the model's count when columns were added by hand.
        /// </summary>
        public int ColumnCount
        {
            get 
            { 
                if (ColsModel == null) {
                    if (this.TableModel == null) return 0;
                    else return this.TableModel.ColumnCount;
                }
                else
                    return ColsModel.ColumnCount; }
        }

        public ICXEditingObserver EditingObserver
        {
            get { return m_editObserver; }
            set { m_editObserver = value; }
        }

        protected Hashtable DefaultRenderersByType 
        {
			get { return defaultRenderersByType; }
		}

        protected Hashtable DefaultHotCellRenderersByType
        {
            get { return this.m_defaultHotCellRenderersByType; }
        }

        internal bool IndependentFixedWidthCalc
        {
            set { this.independentFixedWidthCalc = value; }
            get { return this.independentFixedWidthCalc; }
        }

        internal bool PreventMouseLeaveProc
        {
            get { return this.m_preventMouseLeaveProc; }
            set { m_preventMouseLeaveProc = value; }
        }

        /// <summary>
        /// The data table's origin in client coordinates, i.e. the negated scroll offset; for a
        /// view location of (30, 100) it returns (-30, -100).
        /// </summary>
        internal Point L_Origin 
        {
			get 
			{ 
				int x = ViewLocation.X;
				if (x > 0) x *= -1;
				int y = ViewLocation.Y;
				if (y > 0) y *= -1;
				return new Point(x, y);
			}
		}

        /// <summary>
        /// Binds the controller to this view and re-measures all fixed sizes, since the controller
        /// may return other renderers with other preferred sizes.
        /// </summary>
        internal CXGenTableCellViewController CellViewController
        {
            get { return m_cellViewController; }
            set
            {
                if (this.m_cellViewController != value) 
                {
                    value.SetTableView(this);
                    this.m_cellViewController = value;
                    this.CheckFixedSizes();
                }
            }
        }
		/// <summary>
		/// Quick-edit style: Enter or Space opens the selected cell's editor and the arrow keys
		/// move the selection rather than the hot cell.
		/// </summary>
		public void InitAsQuickEditTable()
		{
			m_immediateAction = true;
			m_actionOnHotCell = false;
			m_kbNaviOnHotCell = false;
		}

		/// <summary>
		/// Menu style: immediate action on the hot cell, and the arrow keys move the hot cell.
		/// </summary>
		public void InitAsMenuTable()
		{
			m_immediateAction = true;
			m_actionOnHotCell = true;
			m_kbNaviOnHotCell = true;
        }

        /// <summary>
        /// Returns the content rectangle relative to the cell's own corner, e.g. spacing 2, width
        /// 80 and row height 17 give (2, 2, 80, 17); without a column model it is empty.
        /// </summary>
        public Rectangle GetClientCellRect(int aRowIndex, int aColumnIndex)
        {
            Rectangle r = new Rectangle(0,0,0,0);
            if (this.l_ColsModel != null) {
                r.X = hCellSpacing;
                r.Y = vCellSpacing;
                r.Width = l_ColsModel[aColumnIndex].Width ;
                r.Height = getRowHeight(aRowIndex);
            }
            return r;
        }

        /// <summary>
        /// Client-coordinate rectangle of a cell including its spacing but not its grid line, e.g.
        /// column 1 after a leading line of 1 and a column of full width 85 starts at x 86 minus
        /// the scroll offset.
        /// </summary>
        public Rectangle GetFullCellRect(int aRowIndex, int aColumnIndex)
        {
            Rectangle r =new Rectangle(0,0,0,0);
            if (this.l_ColsModel != null)
            {
                r.X = getXLocationOf(aColumnIndex) - viewLocation.X;
                r.Y = getYLocationOf(aRowIndex) - viewLocation.Y;
                r.Width = getFullColWidth(aColumnIndex, false);
                r.Height = getFullRowHeight(aRowIndex, false);
            }
            return r;
        }

        /// <summary>
        /// Same rectangle as GetFullCellRect but in data-table coordinates, ignoring the scroll
        /// offset.
        /// </summary>
        public Rectangle GetAbsFullCellRect(int aRowIndex, int aColumnIndex)
        {
            Rectangle r = new Rectangle(0, 0, 0, 0);
            if (this.l_ColsModel != null)
            {
                r.X = getXLocationOf(aColumnIndex);
                r.Y = getYLocationOf(aRowIndex);
                r.Width = getFullColWidth(aColumnIndex, false);
                r.Height = getFullRowHeight(aRowIndex, false);
            }
            return r;
        }

        /// <summary>
        /// Content height plus spacing above and below, plus the grid line when asked; e.g. 17 + 2
        /// * 2 + 1 = 22.
        /// </summary>
        public int getFullRowHeight(int aRowIndex, bool gridIncluded) 
        {
			int fullHeight = getRowHeight(aRowIndex) 
				+ this.vCellSpacing * 2;
			if (gridIncluded)
				fullHeight += this.gridLineWidthHor;
			return fullHeight;
		}

        /// <summary>
        /// The editor's own focus counts while the cell is being edited; otherwise the cell has
        /// focus when the view is focused and the cell is the anchor cell.
        /// </summary>
        public bool HasCellFocus(int aRowIndex, int aColumnIndex)
        {
			if (aRowIndex == this.currEditorRow && aColumnIndex == this.currEditorCol && this.currEditor != null) {
				return currEditor.Focused;
			}
			else {
				return this.Focused && this.IsAnchorCell(aRowIndex, aColumnIndex);
			}
		}

		public bool HasAnchorCell()
		{
			// Both models need a selection and a non-negative anchor, otherwise extending the
			// selection has no starting point.
			return !m_rowSelectionModel.IsEmpty() && m_rowSelectionModel.AnchIndex >= 0
				&& !m_colSelectionModel.IsEmpty() && m_colSelectionModel.AnchIndex >= 0;
		}

		public bool IsAnchorCell(int aRowIndex, int aColumnIndex)
		{
			if (m_rowSelectionModel.IsEmpty() || m_colSelectionModel.IsEmpty())
				return false;
			bool rowOk = (m_rowSelectionModel.AnchIndex == aRowIndex);
			bool colOk = (m_colSelectionModel.AnchIndex == aColumnIndex);
			return (rowOk && colOk);
		}

		/// <summary>
		/// Asks the table model with the view column index; convertColumnIndexToModel is not
		/// applied here.
		/// </summary>
		public bool IsCellEditable(int aRowIndex, int aColumnIndex)
		{
			return this.TableModel.isCellEditable(aRowIndex, aColumnIndex);
		}

        /// <summary>
        /// Without a cell view controller this returns false regardless of the column's setting;
        /// with one, inherit defers to the column's IsMultiLine.
        /// </summary>
        public bool IsCellMultiLine(int rowIndex, int columnIndex)
        {
            bool isMulLin = false;
            if (this.m_cellViewController != null) {
                CellIsMultiLine cml = this.m_cellViewController.GetCellMultiLineState(rowIndex, columnIndex);
                if (cml == CellIsMultiLine.inherit)
                    isMulLin = l_ColsModel[columnIndex].IsMultiLine;
                else
                    isMulLin = cml == CellIsMultiLine.yes;
            }
            return isMulLin;
        }

        /// <summary>
        /// Cascade: controller colour, then the column's BackColor, then CellBackColor, then the
        /// control's BackColor, taking the first non-empty one; odd rows then take the alternating
        /// colour when enabled, even over a controller colour, so row 3 uses AlternatingRowColor
        /// while row 2 keeps the cascade result.
        /// </summary>
        public virtual Color GetCellBackColor(int aRow, int aCol)
        {
            Color c = Color.Empty;
            if (m_cellViewController != null) 
                c = this.m_cellViewController.GetCellBackColor(aRow, aCol, this.IsPrintTableView);
            if (c.IsEmpty) {
                // CASE 1
                c = this.ColsModel[aCol].BackColor;
                if (c.IsEmpty) {
                    // CASE 2
                    c = this.CellBackColor;
                    if (c.IsEmpty) {
                        // CASE 3
                        c = this.BackColor;
                    }
                }
            }
            if (this.hasAlternatingRowColor && aRow % 2 != 0)
                c = this.AlternatingRowColor;
            return c;
        }

        /// <summary>
        /// Cascade: controller colour, then the column's ForeColor, then the control's ForeColor;
        /// unlike the background there is no alternating override.
        /// </summary>
        public virtual Color GetCellForeColor(int aRow, int aCol)
        {
            Color c = Color.Empty;
            if (m_cellViewController != null)
                c = this.m_cellViewController.GetCellForeColor(aRow, aCol, this.IsPrintTableView);
            if (c.IsEmpty) {
                c = this.ColsModel[aCol].ForeColor;
                // CASE 1
                if (c.IsEmpty) {
                    // CASE 2
                    c = this.ForeColor;
                }
            }
            return c;
        }

		/// <summary>
		/// The view index is passed through convertColumnIndexToModel, which returns it unchanged,
		/// so view and model columns line up one to one.
		/// </summary>
		public Object L_GetValue(int aRowIndex, int aColumnIndex)
		{
			return this.TableModel.l_getValue(aRowIndex, convertColumnIndexToModel(aColumnIndex));
		}

        public void L_SetValue(Object aValue, int aRowIndex, int aColumnIndex)
        {
            this.TableModel.l_setValue(aValue, aRowIndex, convertColumnIndexToModel(aColumnIndex));
        }

        public Object L_GetRowObject(int aRowIndex)
        {
            return this.TableModel.l_getRowObject(aRowIndex);
        }

        /// <summary>
        /// A column without header text gets the table model's name for its ModelIndex; this needs
        /// a table model whenever HeaderValue is null.
        /// </summary>
        public void addColumn(CXTableColumn aColumn) 
        {
            if (aColumn.HeaderValue == null)
            {
                int colInd = aColumn.ModelIndex;
                aColumn.HeaderValue = this.l_TableModel.getColumnName(colInd);
            }
            if (this.l_ColsModel != null)
                this.l_ColsModel.addColumn(aColumn);
        }

        public ICXTableModel TableModel {
            get { return l_TableModel; }
            set { this.setTableModel(value); }
        }

        public ICXTableColsModel ColsModel 
        {
			get { return l_ColsModel;	}
            set { this.setColumnsModel(value); }
		}

        public ICXListSelectionModel RowSelectionModel
        {
            get { return m_rowSelectionModel; }
            set { SetRowSelectionModel(value); }
        }

        public ICXListSelectionModel ColSelectionModel
        {
            get { return m_colSelectionModel; }
            set { SetColSelectionModel(value); }
        }
		
		/// <summary>
		/// Order: unhook the old model, store the new one, rebuild the columns if synced, run the
		/// full-change handling, hook the new model, recompute the size. The full change is passed
		/// with StartRow -1, so the previously selected row is not restored for a new model.
		/// </summary>
		public void setTableModel(ICXTableModel aTableModel) 
		{
			if (!Object.ReferenceEquals(l_TableModel, aTableModel)) 
			{
				if (l_TableModel != null) {
					l_TableModel.TableChangedEvent -= new CXTableChangedEventHandler(this.OnTableChanged_Model);
					l_TableModel.ColumnSortChangedEvent -= new EventHandler(this.OnColumnSortChanged_tableModel);
                }
				l_TableModel = aTableModel;
				if (aTableModel != null && this.l_ColsModel != null && hasAutoSyncColModel)
					this.createColsFromTableModel();
				CXTableChangedEventArgs tabCha = new CXTableChangedEventArgs(CXChangeType.Full, -1, -1, -1, -1);
				this.tableModelChanged(tabCha);
				if (l_TableModel != null) {
					l_TableModel.TableChangedEvent += new CXTableChangedEventHandler(this.OnTableChanged_Model);
					l_TableModel.ColumnSortChangedEvent += new EventHandler(this.OnColumnSortChanged_tableModel);
				}
                this.calcDataTableSize();
			}
		}

		/// <summary>
		/// Swapping the column model resets the sizer and clears the column selection, resizing it
		/// to the new column count, because old column indices mean nothing for the new columns.
		/// </summary>
		public void setColumnsModel(ICXTableColsModel aColsModel) 
		{
			if (!Object.ReferenceEquals(l_ColsModel, aColsModel)) 
			{
				if (this.l_ColsModel != null) {
					this.l_ColsModel.ColModelChangedEvent -= new CXColModelChangedEventHandler(this.OnColModelChanged);
					this.l_ColsModel.ColPropertyChangedEvent -= new CXColPropertyChangedEventHandler(this.OnColPropertyChanged);
				}
				this.l_ColsModel = aColsModel;
				if (this.l_ColsModel != null) 
				{
					this.l_ColsModel.ColModelChangedEvent += new CXColModelChangedEventHandler(this.OnColModelChanged);
					this.l_ColsModel.ColPropertyChangedEvent += new CXColPropertyChangedEventHandler(this.OnColPropertyChanged);
				}

                this.cellSizer.l_Reset();
                if (this.m_colSelectionModel != null)
                {
                    this.m_colSelectionModel.Clear();
                    this.m_colSelectionModel.Length = aColsModel.ColumnCount;
                }
                this.calcDataTableSize();
			}
		}
		
		/// <summary>
		/// A null model is ignored, so once a row selection model is set the view always keeps one;
		/// replacing it moves the change subscription to the new model.
		/// </summary>
		public void SetRowSelectionModel(ICXListSelectionModel aSelModel) 
		{
			if (aSelModel != null && !Object.ReferenceEquals(this.m_rowSelectionModel,aSelModel))
			{
				if (this.m_rowSelectionModel != null) {
					this.m_rowSelectionModel.ListSelectionChangedEvent -= new CXListSelectionChangedEventHandler(this.OnRowSelModelChanged);
				}
				this.m_rowSelectionModel = aSelModel;
				if (this.m_rowSelectionModel != null) {
					this.m_rowSelectionModel.ListSelectionChangedEvent += new CXListSelectionChangedEventHandler(this.OnRowSelModelChanged);
				}
				this.Invalidate();
			}
		}
		
		/// <summary>
		/// Same rules as SetRowSelectionModel for the column selection model.
		/// </summary>
		public void SetColSelectionModel(ICXListSelectionModel aSelModel) 
		{
			if (aSelModel != null && !Object.ReferenceEquals(this.m_colSelectionModel,aSelModel))
			{
				if (this.m_colSelectionModel != null) {
					this.m_colSelectionModel.ListSelectionChangedEvent -= new CXListSelectionChangedEventHandler(this.OnColSelModelChanged);
				}
				this.m_colSelectionModel = aSelModel;
				if (this.m_colSelectionModel != null) {
					this.m_colSelectionModel.ListSelectionChangedEvent += new CXListSelectionChangedEventHandler(this.OnColSelModelChanged);
				}
				this.Invalidate();
			}
		}

        /// <summary>
        /// Central reaction to table-model changes; a null argument only resynchronises the columns
        /// and the selection lengths, an Update re-measures and refreshes in place, and Full,
        /// Insert and Delete end editing and rebuild the affected layout.
        /// </summary>
        private void tableModelChanged(CXTableChangedEventArgs tce)
        {
            if (tce == null)
            {
                if (this.l_ColsModel != null && hasAutoSyncColModel) 
                    this.createColsFromTableModel();
                this.m_colSelectionModel.Length = this.ColumnCount;
                this.m_rowSelectionModel.Length = this.RowCount;
            }
            else
            {
                // For an Update, negative bounds mean "unbounded" and are replaced by the editor's
                // own row or column so the range check passes on that axis; e.g. rows 5 to 7 with
                // columns -1/-1 and an editor at (6, 2) give columns 2 to 2, so the editor is
                // cancelled.
                if (tce.ChangeType == CXChangeType.Update)
                {
                    int startRow, endRow, startCol, endCol;
                    if (this.currEditor != null) {
                        startRow = tce.StartRow < 0 ? this.currEditorRow : tce.StartRow;
                        endRow = tce.EndRow < 0 ? this.currEditorRow : tce.EndRow;
                        startCol = tce.StartColumn < 0 ? this.currEditorCol : tce.StartColumn;
                        endCol = tce.EndColumn < 0 ? this.currEditorCol : tce.EndColumn;
                        if (this.currEditorRow >= startRow && this.currEditorRow <= endRow 
                            && this.currEditorCol >= startCol && this.currEditorCol <= endCol) 
                        {
                            this.currEditor.CancelEditing();
                            HideHotCellRenderer();
                        }
                    }
                    // Measuring happens before the hot cell is refreshed, so the hot renderer is
                    // placed on the re-measured cell.
                    CheckSizesForCellUpdate(tce.StartRow, tce.EndRow, tce.StartColumn, tce.EndColumn);
                    if (m_hotCellRenderer != null) {
                        // The same unbounded-range rule decides whether the visible hot cell shows
                        // changed data; it is then prepared again and moved instead of hidden.
                        startRow = tce.StartRow < 0 ? this.m_hotCellRow : tce.StartRow;
                        endRow = tce.EndRow < 0 ? this.m_hotCellRow : tce.EndRow;
                        startCol = tce.StartColumn < 0 ? this.m_hotCellCol : tce.StartColumn;
                        endCol = tce.EndColumn < 0 ? this.m_hotCellCol : tce.EndColumn;
                        if (this.m_hotCellRow >= startRow && this.m_hotCellRow <= endRow 
                            && this.m_hotCellCol >= startCol && this.m_hotCellCol <= endCol) 
                        {
                            m_hotCellRenderer.L_Prepare(this, this.m_hotCellRow, this.m_hotCellCol, true);
                            this.AdjustHotCellBounds();
                            m_hotCellRenderer.Invalidate();
                        }
                    }
                }
                else
                {
                    // Structural changes end editing and hide the hot cell, remembering where it
                    // was so it can be shown again after the layout is rebuilt.
                    if (this.currEditor != null) this.currEditor.CancelEditing();
                    int hotCellCol = this.m_hotCellCol;
                    int hotCellRow = this.m_hotCellRow;
                    this.HideHotCellRenderer();
                    if (tce.ChangeType == CXChangeType.Full)
                    {
						// After a full change the old hot cell position is dropped; a non-negative
						// StartRow marks a normal update in which the lead row is re-selected if
						// it still exists.
						hotCellCol =  hotCellRow = -1;
						bool isNormUpdate = tce.StartRow >= 0;
						int lastSelRow = m_rowSelectionModel.LeadIndex;
                        this.ClearSelection();
                        // Resets every row to the default height before CheckFixedSizes measures
                        // the rows again.
                        if (this.rowModel != null)
                            this.rowModel.Init(this.RowCount, this.RowHeight);
                        this.m_colSelectionModel.Length = this.ColumnCount;
                        this.m_rowSelectionModel.Length = this.RowCount;
                        CheckFixedSizes();
                        calcDataTableSize();
                        if (isNormUpdate && lastSelRow >= 0 && lastSelRow < RowCount) {
							m_rowSelectionModel.AddRange(lastSelRow, lastSelRow);
						}
                        this.Invalidate();
                        EnsureCorrectTableBottom();
                    }
                    else
                    {
                        // Number of rows involved, e.g. StartRow 4 and EndRow 6 give 3.
                        int range = tce.EndRow - tce.StartRow + 1;
                        bool hasSizeChanged = false;
                        if (tce.ChangeType == CXChangeType.Insert)
                        {
                            if (this.rowModel != null)
                                this.rowModel.insertExtensionRange(tce.StartRow, range, RowHeight);
                            // Shifts the selected indices behind the inserted rows; an insert can
                            // only widen content-dependent columns, so only growth is applied.
                            m_rowSelectionModel.InsertIndexRange(tce.StartRow, range);
                            hasSizeChanged = CheckFixedSizesForRowChange(tce.StartRow, tce.EndRow, false);
                        }
                        else if (tce.ChangeType == CXChangeType.Delete)
                        {
                            // For a delete, columns can only get narrower, and the new maximum
                            // depends on all remaining rows, so every remaining row is measured.
                            int removedlMaxExtension = -1;
                            if (this.rowModel != null)
                            {
                                removedlMaxExtension = this.rowModel.getMaxExtension(tce.StartRow, tce.EndRow);
                                this.rowModel.removeExtensionRange(tce.StartRow, range);
                            }
                            int oldLastSelRow = m_rowSelectionModel.AnchIndex;
                            m_rowSelectionModel.RemoveIndexRange(tce.StartRow, tce.EndRow);
                            hasSizeChanged = CheckFixedSizesForRowChange(0, this.RowCount - 1, true);
                            this.EnsureCorrectTableBottom();
                            int selCount = this.m_rowSelectionModel.GetSelectedCount();
                            // If the delete removed the whole selection, the nearest selectable
                            // row at or before the old anchor is selected; e.g. with 10 rows,
                            // anchor 9 and rows 8 to 9 deleted, the search starts backward from
                            // row 7.
                            if (oldLastSelRow >= 0 && selCount == 0) {
                                int iNext = Math.Min(oldLastSelRow, this.m_rowSelectionModel.Length - 1);
                                int nextSelRow = this.GetPreviousSelectableRowIndexFrom(iNext, 0, false);
                                if (nextSelRow >= 0) {
                                    this.SelectRow(nextSelRow);
                                }
                            }
                        }
                        // A width change moves other columns, so everything is repainted;
                        // otherwise only the cells from StartRow down are repainted, as the rows
                        // below shifted.
                        if (hasSizeChanged)
                            Invalidate();
                        else
                            this.invalidateCells(tce.StartRow, -1, tce.StartColumn, tce.EndColumn);
                    }
                    // The remembered hot cell is shown again only if it still lies inside the
                    // table; after a Full change it was set to -1 and stays hidden.
                    if (hotCellRow >= 0 && hotCellRow < this.RowCount && hotCellCol >= 0 && hotCellCol < this.ColumnCount) {
                        this.SetHotCell(hotCellRow, hotCellCol);
                    }
                }
            }
        }

		/// <summary>
		/// Removes columns from the last to the first so each index stays valid during removal,
		/// then adds one column per model column, whose header text comes from getColumnName.
		/// </summary>
		private void createColsFromTableModel() 
        {
            int startIndex;
            if (l_ColsModel != null)
            {
                startIndex = this.ColsModel.ColumnCount - 1;
                for ( ; startIndex >= 0; startIndex--)
                    l_ColsModel.removeColumn(l_ColsModel[startIndex]);
            }
            if (this.l_TableModel != null)
            {
                for (startIndex = 0; startIndex < l_TableModel.ColumnCount; startIndex++)
                    this.addColumn(new CXTableColumn(startIndex));
            }
        }

        /// <summary>
        /// Clamps the new x to 0 through dataTableWidth minus the client width, e.g. a 500-pixel
        /// table in a 300-pixel client accepts 0 to 200, so 250 becomes 200; a table narrower than
        /// the client always scrolls to 0.
        /// </summary>
        public void moveViewToX(int newX) 
        {
            int val = newX;
            int range = dataTableWidth - ClientRectangle.Width;
            if (val < 0 || range < 0) val = 0;
            else if (val > range) val = range;
            // deltaX is the old offset minus the new one; a positive value moves content right. A
            // delta smaller than the client width is scrolled by copying pixels, otherwise
            // everything is invalidated and the child controls are placed again.
            int deltaX = viewLocation.X;
            viewLocation.X = val;
            deltaX = deltaX - val;
            if (deltaX < ClientRectangle.Width)
            {
                ScrollView(deltaX, 0, ClientRectangle, ClientRectangle);
            }
            else
            {
                InvalidateAllColumns(0);
                AdjustEditorAndHotCell();
            }
        }
	
		/// <summary>
		/// Same clamping and scrolling as moveViewToX for the vertical offset; e.g. a 400-pixel
		/// table in a 300-pixel client accepts offsets 0 to 100.
		/// </summary>
		public void moveViewToY(int newY)
		{
			int val = newY;
			int range = dataTableHeight - ClientRectangle.Height;
			if (val < 0 || range < 0) val = 0;
            else if (val > range) val = range;
			int deltaY = viewLocation.Y;
			viewLocation.Y = val;
			deltaY = deltaY - val;
			if (deltaY < ClientRectangle.Height) 
			{
                ScrollView(0, deltaY, ClientRectangle, ClientRectangle);
			} 
			else 
			{
				InvalidateAllColumns(0);
				AdjustEditorAndHotCell();
			}
		}

		/// <summary>
		/// Child controls whose bounds are not inside the scroll area are parked just outside its
		/// bottom-right corner before the pixels are shifted, and AdjustEditorAndHotCell puts the
		/// editor and hot renderer back on their cells afterwards.
		/// </summary>
		private void ScrollView(int anXVal, int anYVal, Rectangle aRect, Rectangle aClipRect)
		{
			if (IsHandleCreated && (anXVal != 0 || anYVal != 0)) 
			{
				if (currEditor != null && !aRect.Contains(currEditor.Bounds))
				{
					((Control) currEditor).Location = new Point(aRect.Right + 1, aRect.Bottom + 1);
				}
				if (m_hotCellRenderer != null && !aRect.Contains(m_hotCellRenderer.Bounds))
				{
					((Control) m_hotCellRenderer).Location = new Point(aRect.Right + 1, aRect.Bottom + 1);
				}
                // The native call takes RECT structures, so both rectangles are converted field by
                // field; the third rectangle receives the region the call reports as updated.
                WinAPI.RECT r1, r2, cr;
                r1.left = aRect.X;
                r1.top = aRect.Y;
                r1.right = aRect.Right;
                r1.bottom = aRect.Bottom;
                r2.left = aClipRect.X;
                r2.top = aClipRect.Y; 
                r2.right = aClipRect.Right;
                r2.bottom = aClipRect.Bottom;
                cr.left = aRect.X;
                cr.top = aRect.Y; 
                cr.right = aRect.Right;
                cr.bottom = aRect.Bottom;
                NativeMethods.ScrollWindowEx(this.Handle, anXVal, anYVal, ref r1, ref r2, IntPtr.Zero, ref cr, 7);
                AdjustEditorAndHotCell();
			}
		}

        /// <summary>
        /// When scrolled down and rows were removed, the view could show empty space below the last
        /// row; e.g. offset 200, client 300 and table 450 give a delta of 50, so the view moves up
        /// to 150.
        /// </summary>
        private void EnsureCorrectTableBottom() 
        {
            if (this.viewLocation.Y > 0) {
                int delta = this.viewLocation.Y + this.ClientRectangle.Height - this.dataTableHeight;
                if (delta > 0) {
                    this.moveViewToY(this.viewLocation.Y - delta);
                }
            }
        }

        /// <summary>
        /// Measures the widest cell, lets BeforeFixedColWidthChange listeners change the width,
        /// marks the column as content-dependent so later size checks re-measure it, then sets
        /// FixedWidth, which raises the column's property events.
        /// </summary>
        public void SetColumnWidthFixToPrefWidth(int aColumnIndex)
        {
			int newWidth = GetPrefColumnWidth(aColumnIndex);
            newWidth = this.FireBeforeFixedColWidthChange(aColumnIndex, newWidth);
            this.ColsModel[aColumnIndex].HasCellDependentFixedWidth = true;
            this.ColsModel[aColumnIndex].FixedWidth = newWidth;
        }

        /// <summary>
        /// Measures across all rows; with no rows the loop does not run and the result is 0.
        /// </summary>
        internal int GetPrefColumnWidth(int aColumnIndex)
        {
            return this.GetPrefColumnWidth(aColumnIndex, 0, this.RowCount - 1);
        }

        /// <summary>
        /// Takes the largest preferred width over the given rows; the cell being edited uses the
        /// editor's preferred size, so the column can grow while typing.
        /// </summary>
        private int GetPrefColumnWidth(int aColumnIndex, int aStartRowIndex, int anEndRowIndex)
        {
			int newWidth = 0;
            Color bg = this.BackColor;
            Rectangle rect = Rectangle.Empty;
            // One renderer fetched for row 0 serves all rows unless the column holds cell-specific
            // value types, in which case the renderer is fetched for each row.
            bool resetRendForEach = this.ColsModel[aColumnIndex].HasCellSpecificValueType;
            ICXTableCellRenderer rend = null;
            if (!resetRendForEach) rend = this.GetCellRenderer(0, aColumnIndex);
            for (int r = aStartRowIndex; r <= anEndRowIndex; r++)
            {
                if (currEditor != null && aColumnIndex == currEditorCol && r == currEditorRow) {
                    newWidth = Math.Max(currEditor.L_PreferredSize.Width, newWidth);
                }
                else {
                    if (resetRendForEach) rend = this.GetCellRenderer(r, aColumnIndex);
                    rend.L_Prepare(this, r, aColumnIndex, false);
                    newWidth = Math.Max(rend.L_PreferredSize.Width, newWidth);
                }
            }
            return newWidth;
        }

		/// <summary>
		/// Same measuring as SetColumnWidthFixToPrefWidth, but the width goes through
		/// SetFixedWidthWithoutEvent and the column's content-dependent flag is not touched.
		/// </summary>
		private void SetColumnWidthFixToPrefWidthNE(int aColumnIndex)
		{
			int newWidth = GetPrefColumnWidth(aColumnIndex);
            this.SetColumnWidthFixToPrefWidthNE(aColumnIndex, newWidth);
		}

        private void SetColumnWidthFixToPrefWidthNE(int aColumnIndex, int aNewWidth)
        {
			// Listeners still get the chance to change the width through BeforeFixedColWidthChange
			// even on this event-free path.
			int fixedWidth = this.FireBeforeFixedColWidthChange(aColumnIndex, aNewWidth);
            this.ColsModel[aColumnIndex].SetFixedWidthWithoutEvent(fixedWidth);
        }

        /// <summary>
        /// Re-measures every row and returns whether any row's height differed from its stored
        /// height.
        /// </summary>
        public bool SetRowHeightFixToPrefHeight()
        {
            return this.SetRowHeightFixToPrefHeight(0, this.RowCount-1);
        }

        /// <summary>
        /// Each row gets the largest preferred height among its cells, with the editor's preferred
        /// size for the edited cell; the first call creates rowModel, after which rows can differ
        /// in height.
        /// </summary>
        private bool SetRowHeightFixToPrefHeight(int aStartRowIndex, int anEndRowIndex)
        {
			bool resizeNeeded = false;
            Color bg = this.BackColor;
			for (int r = aStartRowIndex; r <= anEndRowIndex; r++)
			{
				int prefHeight = 0;
                for (int c = 0; c < this.ColumnCount; c++)
                {
                    if (currEditor != null && c == currEditorCol && r == currEditorRow) {
                        prefHeight = Math.Max(currEditor.L_PreferredSize.Height, prefHeight);
                    }
                    else {
                        ICXTableCellRenderer rend = this.GetCellRenderer(r, c);
                        rend.L_Prepare(this, r, c, false);
                        prefHeight = Math.Max(rend.L_PreferredSize.Height, prefHeight);
                    }
                }
                // Once a difference is found the flag stays true, but the remaining rows are still
                // measured and stored.
                if (!resizeNeeded)
                    resizeNeeded = (prefHeight != getRowHeight(r));
				setRowHeight(r, prefHeight);
			}
            this.calcDataTableSize();
            return resizeNeeded;
        }

        /// <summary>
        /// Unless ResizeMode is ResizeOthersOff, the difference between the control width and the
        /// cached table width is spread over the columns, e.g. a 600-pixel control and a 560-pixel
        /// table give 40 pixels to distribute.
        /// </summary>
        private void resizeColumns()
        {
            if (this.ResizeMode != ColResizeMode.ResizeOthersOff) {
                int delta = this.Width - this.DataTableWidth;
                if (delta != 0 && this.ColsModel.ColumnCount > 0) {
                    // The cached width may be stale; if the width computed from the columns
                    // already matches the control, nothing is distributed, only the cache is
                    // refreshed.
                    int currDtw = this.getDataTableWidthFromColModel();
                    if (currDtw != this.Width) {
                        this.cellSizer.distributeDelta(0, delta);
                    }
                    this.calcDataTableSize();
                }
            }
        }

		/// <summary>
		/// Returns how far the column really changed, which can be less than asked when a column
		/// reaches a limit; the drag handlers use the difference to keep the pointer and the grid
		/// line together.
		/// </summary>
		private int resizeColBy(int aDelta) 
		{
			return cellSizer.resizeColBy(colIndexToResize, aDelta);
		}

        /// <summary>
        /// Full re-measure in this order: content-dependent column widths, then all row heights,
        /// then fitting the columns to the control width.
        /// </summary>
        private void CheckFixedSizes()
        {
            if (independentFixedWidthCalc)
            {
                for (int c = 0; c < ColumnCount; c++)
                    if (this.ColsModel[c].HasCellDependentFixedWidth)
                        SetColumnWidthFixToPrefWidthNE(c);
            }
            SetRowHeightFixToPrefHeight();
            resizeColumns();
        }

        /// <summary>
        /// Insert passes only the new rows and applies a width only when it grows; delete passes
        /// all remaining rows and applies it only when it shrinks. Returns whether any width
        /// changed.
        /// </summary>
        private bool CheckFixedSizesForRowChange(int aStartRowIndex, int anEndRowIndex, bool isDeleteAction)
        {
            bool hasChanged = false;
            if (independentFixedWidthCalc)
            {
                for (int c = 0; c < ColumnCount; c++)
                    if (this.ColsModel[c].HasCellDependentFixedWidth)
                    {
                        int currWidth = this.ColsModel[c].Width;
                        int prefWidth = GetPrefColumnWidth(c, aStartRowIndex, anEndRowIndex);
                        if (isDeleteAction) {
                            if (prefWidth < currWidth) {
                                SetColumnWidthFixToPrefWidthNE(c, prefWidth);
                                hasChanged = true;
                            }
                        }
                        else {
                            if (prefWidth > currWidth) {
                                SetColumnWidthFixToPrefWidthNE(c, prefWidth);
                                hasChanged = true;
                            }
                        }
                    }
            }
            // A changed width moves other cells, so the table size, column fitting and all row
            // heights are redone; otherwise only the given rows are re-measured.
            if (hasChanged) {
                this.calcDataTableSize();
                this.resizeColumns();
                this.SetRowHeightFixToPrefHeight();
            }
            else {
                this.SetRowHeightFixToPrefHeight(aStartRowIndex, anEndRowIndex);
            }
            return hasChanged;
        }

        /// <summary>
        /// Negative bounds stand for "to the table edge": a start becomes 0 and an end becomes the
        /// last index, e.g. rows -1/-1 cover every row. Content-dependent columns are re-measured
        /// in both directions here.
        /// </summary>
        private void CheckSizesForCellUpdate(int aStartRowIndex, int anEndRowIndex, int aStartColIndex, int anEndColIndex)
        {
            bool colSizeChanged = false;
            bool rowSizeChanged = false;
            int rowStart = Math.Max(0, aStartRowIndex);
            int rowEnd = anEndRowIndex;
            if (rowEnd < 0) rowEnd = this.RowCount - 1;
            int colStart = Math.Max(0, aStartColIndex);
            int colEnd = anEndColIndex;
            if (colEnd < 0) colEnd = this.ColumnCount - 1;
            if (independentFixedWidthCalc)
            {
                for (int c = colStart; c <= colEnd; c++)
                    if (this.ColsModel[c].HasCellDependentFixedWidth)
                    {
                        int currWidth = this.ColsModel[c].Width;
                        int prefWidth = GetPrefColumnWidth(c, rowStart, rowEnd);
                        if (prefWidth != currWidth) {
                            SetColumnWidthFixToPrefWidthNE(c);
                            colSizeChanged = true;
                        }
                    }
            }
            // A column width change affects all rows, so every row is re-measured; otherwise only
            // the updated rows.
            if (colSizeChanged) {
                this.calcDataTableSize();
                this.resizeColumns();
                rowSizeChanged = this.SetRowHeightFixToPrefHeight();
            }
            else {
                rowSizeChanged = this.SetRowHeightFixToPrefHeight(rowStart, rowEnd);
            }
            // Repaint scope follows what changed: everything for a width change, everything from
            // rowStart down for a height change, otherwise only the updated cells.
            if (colSizeChanged) {
                this.Invalidate();
            }
            else {
                if (rowSizeChanged) {
                    this.invalidateCells(rowStart, -1, -1, -1);
                }
                else {
                    this.invalidateCells(rowStart, rowEnd, colStart, colEnd);
                }
            }
        }

        /// <summary>
        /// The subscription to the global fast-selection setting exists only while this is true;
        /// L_Dispose removes it as well.
        /// </summary>
        public bool TableSelectionCtlBySysDesign
        {
            get { return this.m_tblSelectionCtlBySysDesign; }
            set
            {
                if (this.m_tblSelectionCtlBySysDesign != value)
                {
                    m_tblSelectionCtlBySysDesign = value;
                    if (m_tblSelectionCtlBySysDesign)
                        CXSystemDesign.Inst.TblModeFastSelectionChangedEvent += new EventHandler(this.OnTblModeFastSelCha_SysDes);
                    else
                        CXSystemDesign.Inst.TblModeFastSelectionChangedEvent -= new EventHandler(this.OnTblModeFastSelCha_SysDes);
                }
            }
        }

        /// <summary>
        /// With system-design control the global fast-selection flag replaces the local value, and
        /// the setter's value is only used once that control is off.
        /// </summary>
        public bool ImmediateAction {
	        get { 
                if (m_tblSelectionCtlBySysDesign)
                    return CXSystemDesign.TblModeFastSelection;
                else
                    return m_immediateAction; 
            }
	        set { m_immediateAction = value; }
        }
	
        public bool ActionOnHotCell {
	        get { return true; }
	        set { m_actionOnHotCell = value; }
        }
	
        /// <summary>
        /// Under system-design control this is the inverse of the global fast-selection flag, so
        /// fast selection means keys move the selection rather than the hot cell.
        /// </summary>
        public bool KeyboardNavigationOnHotCell {
	        get { 
                if (m_tblSelectionCtlBySysDesign)
                    return !CXSystemDesign.TblModeFastSelection;
                else 
                    return m_kbNaviOnHotCell; }
	        set { m_kbNaviOnHotCell = value; }
        }

        /// <summary>
        /// Only stored and returned here; no shown member of this class reads it.
        /// </summary>
        public bool ShowSelectionIfNotFocused
        {
            get { return m_showSelectionIfNotFocused; }
            set { m_showSelectionIfNotFocused = value; }
        }
		
        public bool SelectFirstCellOnFocus
        {
            get { return m_selectFirstCellOnFocus; }
            set { m_selectFirstCellOnFocus = value; }
        }

		/// <summary>
		/// An empty colour means "use the theme highlight"; setting a colour repaints every column.
		/// </summary>
		public Color CellSelectedBackground
		{
			get 
			{
				if (m_cellSelectedBackground.IsEmpty) {
					return CXUITheme.Colors.WinMinControlMinHighlight;
				}
				else {
					return m_cellSelectedBackground;
				}
			}
			set 
			{ 
				if (m_cellSelectedBackground != value) {
					m_cellSelectedBackground = value;
					this.InvalidateAllColumns(0);
				}
			}
		}

        /// <summary>
        /// An empty colour means the theme window-text colour.
        /// </summary>
        public Color CellSelectedForeground
		{
			get
			{
				if (m_cellSelectedForeground.IsEmpty)
				{
                    return CXUITheme.Colors.WindowText.Value;
				}
				else
				{
					return m_cellSelectedForeground;
				}
			}
			set
			{ 
				if (m_cellSelectedForeground != value) 
				{
					m_cellSelectedForeground = value;
                    this.InvalidateAllColumns(0);
				}
			}
		}

		/// <summary>
		/// Turning row selection on or off changes which cells IsCellSelected reports, so the whole
		/// view is repainted.
		/// </summary>
		public bool RowSelectionEnabled {
	        get { return m_rowSelectionEnabled; }
	        set 
			{ 
				if (m_rowSelectionEnabled != value) 
				{
					m_rowSelectionEnabled = value; 
					this.Invalidate();
				}
			}
        }
	
        public bool ColumnSelectionEnabled {
	        get { return m_colSelectionEnabled; }
	        set 
			{ 
				if (m_colSelectionEnabled != value) 
				{
					m_colSelectionEnabled = value; 
					this.Invalidate();
				}
	        }
        }
	
		/// <summary>
		/// True only when both row and column selection are enabled; the setter sets both.
		/// </summary>
		public bool CellSelectionEnabled
		{
			get { return m_rowSelectionEnabled && m_colSelectionEnabled; }
			set 
			{
				RowSelectionEnabled = value; 
				ColumnSelectionEnabled = value;
			}
		}
	
        public bool SelectionLoopAllowed {
	        get { return m_selectionLoopAllowed; }
	        set { m_selectionLoopAllowed = value; }
        }
	
        public bool SelectionIterationAllowed {
	        get { return m_selectionIterAllowed; }
	        set { m_selectionIterAllowed = value; }
        }
	
        /// <summary>
        /// The selection is cleared before the mode changes so no existing selection conflicts with
        /// the new mode.
        /// </summary>
        public void SetSelectionMode(CXListSelectionMode aSelMode) 
		{
            this.ClearSelection();
            this.m_rowSelectionModel.SelectionMode = aSelMode;
            this.m_colSelectionModel.SelectionMode = aSelMode;
        }
	
        /// <summary>
        /// Clears both models and reports the change with the actor Other.
        /// </summary>
        public void ClearSelection() 
		{
            m_colSelectionModel.Clear();
            m_rowSelectionModel.Clear();
            Invalidate();
            FireL_CellSelChanged();
        }
	
        /// <summary>
        /// Returns false and leaves the selection alone if the editor refuses to stop; an empty
        /// table returns true without selecting anything.
        /// </summary>
        public bool SelectAll() 
		{
            if (currEditor != null)
            {
                bool allOk = currEditor.StopEditing();
                if (!allOk) 
                {
                    return false;
                }
            }
            if (RowCount > 0 && ColumnCount > 0) 
			{
				SetRowSelectionRange(0, RowCount - 1);
                SetColumnSelectionRange(0, ColumnCount - 1);
                FireL_CellSelChanged();
            }
            return true;
        }

		private void SetRowSelectionRange(int startIndex, int endIndex)
		{
			m_rowSelectionModel.SetRange(startIndex, endIndex);
		}

		private void SetColumnSelectionRange(int startIndex, int endIndex)
		{
			m_colSelectionModel.SetRange(startIndex, endIndex);
		}

	    /// <summary>
	    /// Returns the lowest selected row index, not the anchor.
	    /// </summary>
	    public int GetSelectedRowIndex() 
	    {
		    return m_rowSelectionModel.MinIndex;
	    }
        
	    public int GetSelectedColumnIndex() 
	    {
            return m_colSelectionModel.MinIndex;
	    }

        public int[] GetSelectedRowsIndices()
        {
            return m_rowSelectionModel.GetSelectedIndices();
        }

        public int[] GetSelectedColumnsIndices()
        {
            return m_colSelectionModel.GetSelectedIndices();
        }

        public int GetSelectedRowCount()
        {
            return m_rowSelectionModel.GetSelectedCount();
        }

        public int GetSelectedColumnCount()
        {
            return m_colSelectionModel.GetSelectedCount();
        }

        public bool IsRowSelected(int anIndex)
        {
            return m_rowSelectionModel.IsSelected(anIndex);
        }

        public bool IsColumnSelected(int anIndex)
        {
            return m_colSelectionModel.IsSelected(anIndex);
        }

		/// <summary>
		/// Combines the enabled axes: with only row selection enabled a selected row is enough,
		/// with both enabled the row and the column must both be selected, with neither enabled
		/// nothing is selected.
		/// </summary>
		public bool IsCellSelected(int row, int column) 
		{
			if (!m_rowSelectionEnabled && !m_colSelectionEnabled) {
				return false;
			}
			return (!m_rowSelectionEnabled || IsRowSelected(row)) && (!m_colSelectionEnabled || IsColumnSelected(column));
		}

		/// <summary>
		/// After the change, the hot cell follows the anchor when the arrow keys move the selection
		/// rather than the hot cell and a hot cell is set.
		/// </summary>
		public bool ChangeSelectionWithHotCellSync(int row, int column, bool toggle, bool extend, CXSelectionActor anActor) 
		{
			bool isOk = ChangeSelection(row, column, toggle, extend, anActor);
			if (!this.KeyboardNavigationOnHotCell 
				&& this.m_hotCellRow >= 0 && this.m_hotCellCol >= 0) 
                SyncHotCellWithSelection();
			return isOk;
		}

		/// <summary>
		/// An active editor must stop first; extending without an anchor returns early. The cell's
		/// previous selected state is read before the models change because toggling depends on it.
		/// The change event fires even when the editor refused.
		/// </summary>
		public bool ChangeSelection(int row, int column, bool toggle, bool extend, CXSelectionActor anActor) 
		{
            bool isOk = true;
            if (this.currEditor != null) isOk = currEditor.StopEditing();
			if (extend && !HasAnchorCell()) return isOk;
			if (isOk && (m_rowSelectionEnabled || m_colSelectionEnabled))
			{
				bool selected = IsCellSelected(row, column);
				UpdateSelectionModel(m_colSelectionModel, column, toggle, extend, selected, anActor);
				UpdateSelectionModel(m_rowSelectionModel, row, toggle, extend, selected, anActor);
			}
			this.FireL_CellSelChanged(anActor);
			return isOk;
		}

		/// <summary>
		/// extend with toggle moves the anchor, extend alone moves the lead, toggle alone adds or
		/// removes this single index, and neither replaces the selection with this index.
		/// </summary>
		private void UpdateSelectionModel(ICXListSelectionModel selModel, int anIndex, bool toggle, bool extend, bool selected, CXSelectionActor anActor)
		{
			selModel.SelectionActor = anActor;
            if (extend)
			{
				if (toggle) {
					selModel.AnchIndex = anIndex;
				}
				else {
					selModel.LeadIndex = anIndex;
				}
			}
			else
			{
				if (toggle)
				{
					if (selected) {
						selModel.RemoveRange(anIndex, anIndex);
					}
					else {
						selModel.AddRange(anIndex, anIndex);
					}
				}
				else {
					selModel.SetRange(anIndex, anIndex);
				}
			}
		}

		/// <summary>
		/// Marks both models as being in a mouse-driven change; it is set on a cell press and
		/// cleared on mouse up or when the press does not change the selection.
		/// </summary>
		private void SetIsInProgress(bool aVal) 
		{
			m_rowSelectionModel.IsInProgress = aVal;
			m_colSelectionModel.IsInProgress = aVal;
		}

		/// <summary>
		/// Starts after the lowest selected row in the lowest selected column; when nothing is
		/// selectable the row is -1 and SelectRow ignores it.
		/// </summary>
		private bool SelectNextRow(CXSelectionActor anActor) 
		{
            int next = GetNextSelectableCellDown(m_rowSelectionModel.MinIndex, m_colSelectionModel.MinIndex).Y;
			return SelectRow(next, anActor);
		}

		private bool SelectPreviousRow(CXSelectionActor anActor) 
		{
            int next = GetNextSelectableCellUp(m_rowSelectionModel.MinIndex, m_colSelectionModel.MinIndex).Y;
            return SelectRow(next, anActor);
		}

        private bool SelectNextColumn(CXSelectionActor anActor)
        {
            int next = GetNextSelectableCellRight(m_rowSelectionModel.MinIndex, m_colSelectionModel.MinIndex).X;
            return SelectColumn(next, anActor);
		}

		private bool SelectPreviousColumn(CXSelectionActor anActor) 
		{
            int next = this.GetNextSelectableCellLeft(this.m_rowSelectionModel.MinIndex, this.m_colSelectionModel.MinIndex).X;
            return SelectColumn(next, anActor);
		}

		/// <summary>
		/// Paging starts from the anchor cell, not from the lowest selected index.
		/// </summary>
		private void ScrollDownSelected(CXSelectionActor anActor)
		{
			int nextCell = GetNextSelectableCellScrollDown(m_rowSelectionModel.AnchIndex, m_colSelectionModel.AnchIndex).Y;
            this.SelectRow(nextCell, anActor);
		}

		private void ScrollUpSelected(CXSelectionActor anActor)
		{
			int nextCell = GetNextSelectableCellScrollUp(m_rowSelectionModel.AnchIndex, m_colSelectionModel.AnchIndex).Y;
            this.SelectRow(nextCell, anActor);
        }

		/// <summary>
		/// Selects the first selectable row and then scrolls to cell (0, 0), so the view returns to
		/// its top-left corner.
		/// </summary>
		private void MoveSelectedToStart(CXSelectionActor anActor)
		{
			int nextCell = GetNextSelectableCellFromStart().Y;
            this.SelectRow(nextCell, anActor);
			if (this.RowCount > 0)
				this.EnsureCellVisibility(0, 0);
        }

		private void MoveSelectedToEnd(CXSelectionActor anActor)
		{
			int nextCell = GetNextSelectableCellFromEnd().Y;
            this.SelectRow(nextCell, anActor);
			if (this.RowCount > 0)
				this.EnsureCellVisibility(this.RowCount - 1,0);
		}
		
		/// <summary>
		/// Public entry with the actor Other, used for example by OnGotFocus.
		/// </summary>
		public bool SelectRow(int aRowIndex) 
		{
			return this.SelectRow(aRowIndex, CXSelectionActor.Other);
		}
		
		/// <summary>
		/// Replaces the row selection with one row, makes sure some column is selected so a cell is
		/// selected, scrolls to that cell and fires the change event. Returns false when selection
		/// is disabled, the index is out of range, the editor refuses to stop or no column can be
		/// selected.
		/// </summary>
		private bool SelectRow(int aRowIndex, CXSelectionActor anActor) 
		{
			bool ret = false;
			if (m_rowSelectionEnabled || m_colSelectionEnabled)
			{
				if (aRowIndex >= 0 && aRowIndex < this.RowCount)
				{
					if (currEditor == null || currEditor.StopEditing())
					{			
						m_rowSelectionModel.SelectionActor = anActor;
						m_rowSelectionModel.SetRange(aRowIndex, aRowIndex);
						ret = EnsureColOrRowSelection(m_colSelectionModel);
						if (ret)
						{
							int colIndex = m_colSelectionModel.MinIndex;
							this.EnsureCellVisibility(aRowIndex, colIndex);
						}
						this.FireL_CellSelChanged(anActor);
					}
				}
			}
			return ret;
		}

		private bool SelectColumn(int aColumnIndex, CXSelectionActor anActor) 
		{
			bool ret = false;
			if (m_rowSelectionEnabled || m_colSelectionEnabled)
			{
				if (aColumnIndex >= 0 && aColumnIndex < this.ColumnCount)
				{
					if (currEditor == null || currEditor.StopEditing())
					{
						m_colSelectionModel.SelectionActor = anActor;
						m_colSelectionModel.SetRange(aColumnIndex, aColumnIndex);
						ret = EnsureColOrRowSelection(m_rowSelectionModel);
						if (ret) 
						{
							int rowIndex = m_rowSelectionModel.MinIndex;
							this.EnsureCellVisibility(rowIndex, aColumnIndex);
						}
						this.FireL_CellSelChanged(anActor);
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// An empty model gets its next selectable index; an already selected index is left as it
		/// is.
		/// </summary>
		private bool EnsureColOrRowSelection(ICXListSelectionModel aSelModel) 
		{
			bool ret = true;
			if (aSelModel.IsEmpty())
			{
                ret = aSelModel.SelectNext();
			}
			return ret;
		}

		/// <summary>
		/// Edits the anchor cell. Mouse processing is suppressed while the editor appears and
		/// pending messages are handled, and if no editor remains (not editable, or an editor that
		/// acts at once) the hot cell is shown again at the selection.
		/// </summary>
		private void EditSelectedCell(string anInitString, CXStartActor aStartActor) 
		{
			int rowIndex = m_rowSelectionModel.AnchIndex;
			int colIndex = m_colSelectionModel.AnchIndex;
			if (rowIndex >= 0 && rowIndex < RowCount && colIndex >= 0 && colIndex < ColumnCount) 
			{
				CXEditingStartArgument startArg = new CXEditingStartArgument(anInitString, aStartActor);
				HideHotCellRenderer();
                m_preventMouseMoveLeaveProc = true;
                this.EditCellAt(rowIndex, colIndex, startArg);
                Application.DoEvents();
                m_preventMouseMoveLeaveProc = false;
                if (this.currEditor == null) 
                {
                    SetInvisibleHotCellToSelection();
                }
			}
		}

		/// <summary>
		/// Without a current row the search starts at row 0 inclusive; otherwise it starts one row
		/// below, going forward.
		/// </summary>
		private Point GetNextSelectableCellDown(int aRowIndex, int aColumnIndex)
		{
			int col = aColumnIndex < 0 ? 0 : aColumnIndex;
			int row = aRowIndex < 0 ? 0 : aRowIndex + 1;
			return GetNextSelectableCell(row, col, true, true);
		}

        /// <summary>
        /// Without a current row the search starts at the last row; otherwise one row above, going
        /// backward.
        /// </summary>
        private Point GetNextSelectableCellUp(int aRowIndex, int aColumnIndex)
		{
			int col = aColumnIndex < 0 ? 0 : aColumnIndex;
			int row = aRowIndex < 0 ? RowCount - 1 : aRowIndex - 1;
			return GetNextSelectableCell(row, col, false, false);
		}

		private Point GetNextSelectableCellRight(int aRowIndex, int aColumnIndex)
		{
			int row = aRowIndex < 0 ? 0 : aRowIndex;
			int col = aColumnIndex < 0 ? 0 : aColumnIndex + 1;
			return GetNextSelectableCell(row, col, true, true);
		}

		private Point GetNextSelectableCellLeft(int aRowIndex, int aColumnIndex)
		{
			int row = aRowIndex < 0 ? 0 : aRowIndex;
			int col = aColumnIndex < 0 ? ColumnCount - 1 : aColumnIndex - 1;
			return GetNextSelectableCell(row, col, false, false);
		}

		/// <summary>
		/// One page down: the row one control height below the current row's top, e.g. rows 22
		/// pixels high after a 1-pixel header line and a 220-pixel control take row 3 (y 67) to y
		/// 287, which is row 13. Past the last row the search runs backward from the last row.
		/// </summary>
		private Point GetNextSelectableCellScrollDown(int aRowIndex, int aColumnIndex)
		{
			Point p = new Point(-1, -1);
			if (aRowIndex >= 0 && aRowIndex < RowCount && aColumnIndex >= 0 && aColumnIndex < ColumnCount) 
			{
				int xLoc = getYLocationOf(aRowIndex);
				int idx = getRowIndexAt(xLoc + Height - viewLocation.Y);
				if (idx >= 0)
					p = GetNextSelectableCell(idx, aColumnIndex, true, true);
				else
					p = GetNextSelectableCell(RowCount - 1, aColumnIndex, false, false);
			}
			return p;
		}

		/// <summary>
		/// One page up from the current row's bottom edge; before the first row the search runs
		/// forward from row 0.
		/// </summary>
		private Point GetNextSelectableCellScrollUp(int aRowIndex, int aColumnIndex)
		{
			Point p = new Point(-1, -1);
			if (aRowIndex >= 0 && aRowIndex < RowCount && aColumnIndex >= 0 && aColumnIndex < ColumnCount) 
			{
				int xLoc = getYLocationOf(aRowIndex) + getRowHeight(aRowIndex);
				int idx = getRowIndexAt(xLoc - Height - viewLocation.Y);
				if (idx >= 0)
					p = GetNextSelectableCell(idx, aColumnIndex, false, false);
				else
					p = GetNextSelectableCell(0, aColumnIndex, true, true);
			}
			return p;
		}
		
		/// <summary>
		/// Starts at row 0 but keeps the lowest selected column, or column 0 when none is selected.
		/// </summary>
		private Point GetNextSelectableCellFromStart() 
		{
			int lastSelColIdx = 0;
			if (m_colSelectionModel.MinIndex > 0)
				lastSelColIdx = m_colSelectionModel.MinIndex;
			return GetNextSelectableCell(0, lastSelColIdx, true, true);
		}

		private Point GetNextSelectableCellFromEnd() 
		{
			int lastSelColIdx = 0;
			if (m_colSelectionModel.MinIndex > 0)
				lastSelColIdx = m_colSelectionModel.MinIndex;
			return GetNextSelectableCell(RowCount - 1, lastSelColIdx, false, false);
		}
		
		/// <summary>
		/// The direction is forward unless the start is already the last index, so a start on the
		/// last row searches backward and still finds a cell.
		/// </summary>
		private Point GetNextSelectableCell(int aRowIndex, int aColumnIndex) 
		{
			bool rowForwardDir = (aRowIndex < RowCount - 1);
			bool colForwardDir = (aColumnIndex < ColumnCount - 1);
			return GetNextSelectableCell(aRowIndex, aColumnIndex, rowForwardDir, colForwardDir);
		}

        /// <summary>
        /// Finds the row first, then a selectable column within that row; the result is (column,
        /// row) as X and Y, and (-1, -1) when no row qualifies.
        /// </summary>
        private Point GetNextSelectableCell(int aRowIndex, int aColumnIndex, bool rowForwardDir, bool colForwardDir)
        {
			int rIdx = -1;
			int cIdx = -1;
			if (rowForwardDir)
				rIdx = GetNextSelectableRowIndexFrom(aRowIndex, aColumnIndex, m_selectionLoopAllowed);
			else
				rIdx = GetPreviousSelectableRowIndexFrom(aRowIndex, aColumnIndex, m_selectionLoopAllowed);
			if (rIdx >= 0) {
				if (colForwardDir)
					cIdx = GetNextSelectableColIndexFrom(rIdx, aColumnIndex, m_selectionLoopAllowed);
				else
					cIdx = GetPreviousSelectableColIndexFrom(rIdx, aColumnIndex, m_selectionLoopAllowed);
			}
			return new Point(cIdx, rIdx);
        }

		/// <summary>
		/// The selection model proposes the next selectable row at or after the start; if the table
		/// model refuses that cell, the search continues from the following row without wrapping,
		/// and wraps to row 0 once if looping is allowed. Each refused row adds one nested call.
		/// </summary>
		private int GetNextSelectableRowIndexFrom(int aStartIndex, int aColumnIndex, bool isLoopAllowed) 
		{
			int rowIdx = aStartIndex;
            int resultIdx = m_rowSelectionModel.GetNextSelectableIndexIncl(rowIdx, false);
            if (resultIdx < 0) 
            {
				if (isLoopAllowed) resultIdx = GetNextSelectableRowIndexFrom(0, aColumnIndex, false);
			}
			else if (l_TableModel != null)
			{
				rowIdx = resultIdx;
				bool ok = l_TableModel.isCellSelectable(rowIdx, aColumnIndex);
                if (!ok) 
				{
					++rowIdx;
					resultIdx = GetNextSelectableRowIndexFrom(rowIdx, aColumnIndex, false);
					if (resultIdx < 0 && isLoopAllowed) 
						resultIdx = GetNextSelectableRowIndexFrom(0, aColumnIndex, false);
				}
			}
			return resultIdx;
		}
		
		/// <summary>
		/// Mirror of GetNextSelectableRowIndexFrom going toward row 0, wrapping to the last row
		/// once when looping is allowed.
		/// </summary>
		private int GetPreviousSelectableRowIndexFrom(int aStartIndex, int aColumnIndex, bool isLoopAllowed) 
		{
			int rowIdx = aStartIndex;
            int resultIdx = m_rowSelectionModel.GetPreviousSelectableIndexIncl(rowIdx, false);
            if (resultIdx < 0) 
            {
				if (isLoopAllowed) resultIdx = GetPreviousSelectableRowIndexFrom(RowCount - 1, aColumnIndex, false);
			}
			else if (l_TableModel != null)
			{
				rowIdx = resultIdx;
                bool ok = l_TableModel.isCellSelectable(rowIdx, aColumnIndex);
                if (!ok)
				{
					--rowIdx;
					resultIdx = GetPreviousSelectableRowIndexFrom(rowIdx, aColumnIndex, false);
					if (resultIdx < 0 && isLoopAllowed) 
						resultIdx = GetPreviousSelectableRowIndexFrom(RowCount - 1, aColumnIndex, false);
				}
			}
			return resultIdx;
		}

		/// <summary>
		/// Same search along the columns of one row, wrapping to column 0 once when looping is
		/// allowed.
		/// </summary>
		private int GetNextSelectableColIndexFrom(int aRowIndex, int aStartIndex, bool isLoopAllowed) 
		{
			int colIdx = aStartIndex;
            int resultIdx = m_colSelectionModel.GetNextSelectableIndexIncl(colIdx, false);
            if (resultIdx < 0) 
			{
                if (isLoopAllowed) resultIdx = GetNextSelectableColIndexFrom(aRowIndex, 0, false);
			}
			else if (l_TableModel != null)
			{
				colIdx = resultIdx;
                bool ok = l_TableModel.isCellSelectable(aRowIndex, colIdx);
                if (!ok)
				{
					++colIdx;
					resultIdx = GetNextSelectableColIndexFrom(aRowIndex, colIdx, false);
					if (resultIdx < 0 && isLoopAllowed) 
						resultIdx = GetNextSelectableColIndexFrom(aRowIndex, 0, false);
				}
			}
			return resultIdx;
		}
		
		/// <summary>
		/// Backward column search, wrapping to the last column once when looping is allowed.
		/// </summary>
		private int GetPreviousSelectableColIndexFrom(int aRowIndex, int aStartIndex, bool isLoopAllowed) 
		{
			int colIdx = aStartIndex;
            int resultIdx = m_colSelectionModel.GetPreviousSelectableIndexIncl(colIdx, false);
            if (resultIdx < 0) 
            {
				if (isLoopAllowed) resultIdx = GetPreviousSelectableColIndexFrom(aRowIndex, ColumnCount - 1, false);
			}
			else if (l_TableModel != null)
			{
				colIdx = resultIdx;
                bool ok = l_TableModel.isCellSelectable(aRowIndex, colIdx);
                if (!ok)
				{
					--colIdx;
					resultIdx = GetPreviousSelectableColIndexFrom(aRowIndex, colIdx, false);
					if (resultIdx < 0 && isLoopAllowed) 
						resultIdx = GetPreviousSelectableColIndexFrom(aRowIndex, ColumnCount - 1, false);
				}
			}
			return resultIdx;
		}

        public int CurrentHotCellRow
        {
            get { return this.m_hotCellRow; }
        }

        public int CurrentHotCellColumn
        {
            get { return this.m_hotCellCol; }
        }

        /// <summary>
        /// Before a keyboard move of the hot cell, a missing hot cell is placed on the anchor so
        /// the move starts from the selection.
        /// </summary>
        private void EnsureValidHotCell()
        {
            SetInvisibleHotCellToSelection();
        }

        /// <summary>
        /// Acts only while keys move the hot cell and no hot cell is set; an anchor outside the
        /// table leaves it hidden.
        /// </summary>
        private void SetInvisibleHotCellToSelection() 
        {
            if (KeyboardNavigationOnHotCell)
            {
                if (m_hotCellRow == -1 && m_hotCellCol == -1)
                {
                    int rowIndex = m_rowSelectionModel.AnchIndex;
                    int colIndex = m_colSelectionModel.AnchIndex;
                    if (rowIndex >= 0 && rowIndex < RowCount && colIndex >= 0 && colIndex < ColumnCount)
                    {
                        DisplayHotCellRenderer(rowIndex, colIndex);
                    }
                }
            }
        }

        /// <summary>
        /// When focus arrives with the pointer over a selected cell, that cell becomes the hot
        /// cell; unselected cells under the pointer are left alone.
        /// </summary>
        private void SetInvisibleHotCellToMouseHoverSelectedCell()
        {
            if (m_hotCellRow == -1 && m_hotCellCol == -1)
            {
                Point curPos = this.PointToClient(System.Windows.Forms.Control.MousePosition);
                int rowIndex = this.getRowIndexAt(curPos.Y);
                int colIndex = this.getColumnIndexAt(curPos.X);
                if (rowIndex >= 0 && colIndex >= 0 && this.IsCellSelected(rowIndex, colIndex)) 
                {
                    DisplayHotCellRenderer(rowIndex, colIndex);
                }
            }
        }

        /// <summary>
        /// Goes through SetHotCell, so an anchor on an unselectable cell moves the hot cell to the
        /// nearest selectable one.
        /// </summary>
        private void SyncHotCellWithSelection()
        {
            int rowIndex = m_rowSelectionModel.AnchIndex;
            int colIndex = m_colSelectionModel.AnchIndex;
            if (rowIndex >= 0 && rowIndex < RowCount && colIndex >= 0 && colIndex < ColumnCount)
            {
                SetHotCell(rowIndex, colIndex);
            }
        }

		/// <summary>
		/// Makes the hot cell the edited cell: an unselected hot cell replaces the selection, a
		/// selected one that is not the anchor is added to both models, and EditSelectedCell then
		/// opens the editor at the anchor. The selection actor is mapped to the matching start
		/// actor.
		/// </summary>
		private void EditHotCell(string anInitString, CXSelectionActor anActor) 
		{
			if (m_hotCellRow >= 0 && m_hotCellRow < RowCount && m_hotCellCol >= 0 && m_hotCellCol < ColumnCount)
			{
				if (!IsCellSelected(m_hotCellRow, m_hotCellCol)) 
				{
					ChangeSelection(m_hotCellRow, m_hotCellCol, false, false, anActor);
				}
				else
				{
					if (m_hotCellRow != m_rowSelectionModel.AnchIndex || m_hotCellCol != m_colSelectionModel.AnchIndex)
					{
						m_rowSelectionModel.AddRange(m_hotCellRow, m_hotCellRow);
						m_colSelectionModel.AddRange(m_hotCellCol, m_hotCellCol);
						this.FireL_CellSelChanged(anActor);
					}
				}
				CXStartActor startA = CXStartActor.NotSpecified;
				if (anActor == CXSelectionActor.Mouse) startA = CXStartActor.Mouse;
				else if (anActor == CXSelectionActor.Keyboard) startA = CXStartActor.KeyBoard;
				EditSelectedCell(anInitString, startA);
			}
		}
		
		/// <summary>
		/// The hot cell is first placed on the selection if missing, then moved to the next
		/// selectable cell below; without one nothing moves.
		/// </summary>
		internal void MoveHotCellDown()
		{
			EnsureValidHotCell();
            InnerSetHotCell(GetNextSelectableCellDown(m_hotCellRow, m_hotCellCol));
        }

		internal void MoveHotCellUp()
		{
			EnsureValidHotCell();
            InnerSetHotCell(GetNextSelectableCellUp(m_hotCellRow, m_hotCellCol));
		}

		internal void MoveHotCellRight()
		{
			EnsureValidHotCell();
			InnerSetHotCell(GetNextSelectableCellRight(m_hotCellRow, m_hotCellCol));
		}
		
		internal void MoveHotCellLeft()
		{
			EnsureValidHotCell();
			InnerSetHotCell(GetNextSelectableCellLeft(m_hotCellRow, m_hotCellCol));
		}

		internal void ScrollDownHotCell() 
		{
			EnsureValidHotCell();
            InnerSetHotCell(GetNextSelectableCellScrollDown(m_hotCellRow, m_hotCellCol));
		}

		internal void ScrollUpHotCell() 
		{
			EnsureValidHotCell();
            InnerSetHotCell(GetNextSelectableCellScrollUp(m_hotCellRow, m_hotCellCol));
		}
		
		/// <summary>
		/// Unlike the other moves this does not place a missing hot cell on the selection first; it
		/// also scrolls to cell (0, 0) to show the table's top-left corner.
		/// </summary>
		internal void MoveHotCellToStart() 
		{
			InnerSetHotCell(GetNextSelectableCellFromStart());
			if (this.RowCount > 0)
                this.EnsureCellVisibility(0, 0);
        }

		/// <summary>
		/// Scrolling comes from InnerSetHotCell, which makes the target cell visible.
		/// </summary>
		internal void MoveHotCellToEnd() 
		{
			InnerSetHotCell(GetNextSelectableCellFromEnd());
		}
        
        public void UnsetHotCell()
        {
            UnsetHotCellRenderer();
        }

        /// <summary>
        /// Hides only a visible renderer; the renderer control stays attached for reuse.
        /// </summary>
        private void HideHotCellRenderer()
        {
            if (this.m_hotCellRenderer != null && m_hotCellRenderer.L_Visible)
                UnsetHotCellRenderer();
        }

        /// <summary>
        /// Forgets the hot cell position and hides the renderer; with no renderer attached the
        /// coordinates are left as they are.
        /// </summary>
        private void UnsetHotCellRenderer()
        {
            if (this.m_hotCellRenderer != null)
            {
                m_hotCellCol = -1;
                m_hotCellRow = -1;
                m_hotCellRenderer.L_Visible = false;
            }
        }

        /// <summary>
        /// The requested cell is adjusted to the nearest selectable cell, forward unless it is on
        /// the last index.
        /// </summary>
        public void SetHotCell(int aRowIndex, int aColumnIndex)
        {
            InnerSetHotCell(GetNextSelectableCell(aRowIndex, aColumnIndex));
        }

        private void InnerSetHotCell(Point aPoint)
        {
            InnerSetHotCell(aPoint.Y, aPoint.X);
        }

        /// <summary>
        /// Scrolling happens before the renderer is placed so its bounds are computed at the new
        /// offset; pending messages are handled while mouse reactions are suppressed, so the moved
        /// control does not trigger a mouse leave that hides it. Negative coordinates do nothing.
        /// </summary>
        private void InnerSetHotCell(int aRowIndex, int aColumnIndex)
        {
            if (aRowIndex >= 0 && aColumnIndex >= 0) 
            {
                m_preventMouseMoveLeaveProc = true;
                EnsureCellVisibility(aRowIndex, aColumnIndex);
                DisplayHotCellRenderer(aRowIndex, aColumnIndex);
                Application.DoEvents();
                m_preventMouseMoveLeaveProc = false;
            }
        }

        /// <summary>
        /// Key handling chain, stopping at the first handler that claims the key: L_KeyDown
        /// listeners, the hot cell renderer, starting an edit, then navigation. Alt combinations
        /// are never handled.
        /// </summary>
        private bool HandleKeyDown(int aKeyValue, bool shiftPressed, bool controlPressed, bool altPressed)
        {
            bool handled = false;
            if (!altPressed)
            {
                handled = FireL_KeyDown(aKeyValue, shiftPressed, controlPressed, altPressed);
                if (!handled && m_hotCellRow >= 0 && m_hotCellCol >= 0)
                    handled = m_hotCellRenderer.HandleCellKeyDown(aKeyValue, shiftPressed, controlPressed, altPressed);
                if (!handled) handled = HandleKeyBoardStartEdit(aKeyValue, shiftPressed, controlPressed, altPressed);
                if (!handled) handled = HandleKeyBoardNavigation(aKeyValue, shiftPressed, controlPressed, altPressed);
            }
            return handled;
        }

        /// <summary>
        /// Enter, or Space when ImmediateAction is on, without modifiers, starts editing: at the
        /// hot cell when one is inside the table, otherwise at the anchor cell. The key counts as
        /// handled even when no editor opens.
        /// </summary>
        private bool HandleKeyBoardStartEdit(int keyCode, bool shiftPressed, bool controlPressed, bool altPressed)
        {
            // Start edit
            bool handled = false;
            if (!shiftPressed && !controlPressed && !altPressed)
            {
                if (keyCode == CXWAUtil.VK_RETURN || this.ImmediateAction && keyCode == CXWAUtil.VK_SPACE)
                {
                    if (this.ActionOnHotCell && m_hotCellRow >= 0 && m_hotCellRow < RowCount && m_hotCellCol >= 0 && m_hotCellCol < ColumnCount)
                    {
                        EditHotCell(null, CXSelectionActor.Keyboard);
                    }
                    else
                    {
                        EditSelectedCell(null, CXStartActor.KeyBoard);
                    }
                    handled = true;
                }
            }
            return handled;
        }

        /// <summary>
        /// Arrow, page and Home/End keys move the hot cell or the selection depending on
        /// KeyboardNavigationOnHotCell; any modifier leaves the key unhandled.
        /// </summary>
        private bool HandleKeyBoardNavigation(int keyCode, bool shiftPressed, bool controlPressed, bool altPressed)
        {
            // Navigation
            bool handled = false;
            if (!shiftPressed && !controlPressed && !altPressed)
            {
                switch (keyCode)
                {
                    case CXWAUtil.VK_LEFT:
                        // Left and right are handled only with more than one column, so in a
                        // one-column table they reach other handlers.
                        if (ColumnCount > 1)
                        {
                            if (KeyboardNavigationOnHotCell)
                            {
                                MoveHotCellLeft();
                            }
                            else
                            {
                                SelectPreviousColumn(CXSelectionActor.Keyboard);
                            }
                            handled = true;
                        }
                        break;

                    case CXWAUtil.VK_RIGHT:
                        if (ColumnCount > 1)
                        {
                            if (KeyboardNavigationOnHotCell)
                            {
                                MoveHotCellRight();
                            }
                            else
                            {
                                SelectNextColumn(CXSelectionActor.Keyboard);
                            }
                            handled = true;
                        }
                        break;

                    case CXWAUtil.VK_UP:
                        if (KeyboardNavigationOnHotCell)
                        {
                            MoveHotCellUp();
                        }
                        else
                        {
                            SelectPreviousRow(CXSelectionActor.Keyboard);
                        }
                        handled = true;
                        break;

                    case CXWAUtil.VK_DOWN:
                        if (KeyboardNavigationOnHotCell)
                        {
                            MoveHotCellDown();
                        }
                        else
                        {
                            SelectNextRow(CXSelectionActor.Keyboard);
                        }
                        handled = true;
                        break;

                    case CXWAUtil.VK_NEXT:
                        if (KeyboardNavigationOnHotCell)
                        {
                            ScrollDownHotCell();
                        }
                        else
                        {
                            ScrollDownSelected(CXSelectionActor.Keyboard);
                        }
                        handled = true;
                        break;

                    case CXWAUtil.VK_PRIOR:
                        if (KeyboardNavigationOnHotCell)
                        {
                            ScrollUpHotCell();
                        }
                        else
                        {
                            ScrollUpSelected(CXSelectionActor.Keyboard);
                        }
                        handled = true;
                        break;

                    case CXWAUtil.VK_HOME:
                        if (KeyboardNavigationOnHotCell)
                        {
                            MoveHotCellToStart();
                        }
                        else
                        {
                            MoveSelectedToStart(CXSelectionActor.Keyboard);
                        }
                        handled = true;
                        break;

                    case CXWAUtil.VK_END:
                        if (KeyboardNavigationOnHotCell)
                        {
                            MoveHotCellToEnd();
                        }
                        else
                        {
                            MoveSelectedToEnd(CXSelectionActor.Keyboard);
                        }
                        handled = true;
                        break;
                    // Tab is listed but not handled, so handled stays false for it.
                    case CXWAUtil.VK_TAB:
                        break;
                }

                // When keys moved the selection, the hot cell follows it to the new anchor.
                if (handled && !KeyboardNavigationOnHotCell) SyncHotCellWithSelection();
            }
            return handled;
        }
	
        /// <summary>
        /// Overridable focus step used when a hot cell is pressed while the view lacks focus.
        /// </summary>
        protected virtual void L_Focus() 
         {
            this.Focus();
        }

		/// <summary>
		/// Created on first use with the current row count and the default height for every row.
		/// </summary>
		private CXExtensionList getRowModel() 
		{
			if (rowModel == null)
				rowModel = new CXExtensionList(TableModel.RowCount, rowHeight);
			return rowModel;
		}

		private void setRowHeight(int aRowIndex, int aHeight) 
		{
			CXExtensionList l = getRowModel();
			l.setExtension(aRowIndex, aHeight);
		}
				
		/// <summary>
		/// Re-applies the clamping of both offsets, e.g. after a resize made the table fit, which
		/// pulls the offset back to 0.
		/// </summary>
		private void checkTablePosition() 
		{
            moveViewToX(viewLocation.X);
			moveViewToY(viewLocation.Y);
		}

		/// <summary>
		/// Throttles mouse moves: a screen position within 2 pixels of the last accepted one is
		/// ignored, e.g. after (100, 100) a move to (102, 99) is skipped and (103, 100) is accepted
		/// and becomes the new reference. While suppressed, the position is recorded and the move
		/// is refused.
		/// </summary>
		private bool CanExecuteMouseMoveReaction()
		{
			bool canExec = true;
			Point p = System.Windows.Forms.Control.MousePosition;
			if (this.m_preventMouseMoveLeaveProc)
			{
				m_lastMousePosition = p;
				canExec = false;
			}
			else
			{
				if (m_lastMousePosition.IsEmpty)
				{
					m_lastMousePosition = p;
					canExec = true;
				}
				else
				{
					if (p.X >= m_lastMousePosition.X - 2 && p.X <= m_lastMousePosition.X + 2 &&
						p.Y >= m_lastMousePosition.Y - 2 && p.Y <= m_lastMousePosition.Y + 2)
					{
						canExec = false;
					}
					else
					{
						m_lastMousePosition = p;
						canExec = true;
					}
				}
			}
			return canExec;
		}

		/// <summary>
		/// Recomputes both dimensions from the columns and rows and stores them, raising the size
		/// event only if something changed.
		/// </summary>
		private void calcDataTableSize() 
		{
			int newWidth = getDataTableWidthFromColModel();
			int newHeight = getDataTableHeightFromColModel();
			setDataTableSize(newWidth, newHeight);
		}
		
		/// <summary>
		/// Sums the column widths plus, per column, one vertical grid line and the spacing on both
		/// sides, plus the leading line; e.g. three columns totalling 240 with grid 1 and spacing 2
		/// give 240 + 3 * 5 + 1 = 256.
		/// </summary>
		private int getDataTableWidthFromColModel() 
		{
			int newWidth = 0;
			if (ColumnCount > 0 && this.l_ColsModel != null) 
				newWidth = ColsModel.TotalColsWidth + ColumnCount * (gridLineWidthVer + hCellSpacing * 2);
			if (newWidth > 0 && this.showRowHeaderGridLine) 
				newWidth += gridLineWidthVer;
			// Adds one pixel for the right margin line only when vertical lines have width 0, the
			// margin line is wanted and columns are not fitted to the control.
			if (newWidth > 0 && gridLineWidthVer == 0 && m_ensureRightMarginGridLine && resizeMode == ColResizeMode.ResizeOthersOff)
				newWidth += 1;
			return newWidth;
		}

		/// <summary>
		/// Sums the rows' full heights plus the top header line, which is at least one pixel; e.g.
		/// 10 rows of 17 with grid 1 and spacing 2 give 10 * 22 + 1 = 221.
		/// </summary>
		private int getDataTableHeightFromColModel() 
		{
            int newHeight = 0;
            if (this.rowModel != null)
            {
                // With stored heights the row model computes the total, given the same per-row
                // grid and spacing amount that the uniform branch adds to each row.
                newHeight = this.rowModel.getTotalExtension(this.gridLineWidthHor + vCellSpacing * 2);
            }
            else
            {
                newHeight = this.RowCount * (rowHeight + gridLineWidthHor + vCellSpacing * 2);
            }
            if (newHeight > 0 && this.showColHeaderGridLine)
            {
                int minGrid = Math.Max(1, this.gridLineWidthHor);
                newHeight += minGrid;
            }
            // Adds one pixel for the bottom margin line only when horizontal lines have width 0
            // and the margin line is wanted.
            if (newHeight > 0 && gridLineWidthHor == 0 && m_ensureBottomMarginGridLine)
                ++newHeight;
            return newHeight;
		}

		/// <summary>
		/// The size event fires only on a real change, so repeated recalculations with the same
		/// result raise nothing.
		/// </summary>
		private void setDataTableSize(int aWidth, int aHeight) 
		{
			if (this.dataTableWidth != aWidth || this.dataTableHeight != aHeight) {
				this.dataTableWidth = aWidth;
				this.dataTableHeight = aHeight;
				OnDataTableSizeChangedEvent(new EventArgs());
			}
		}

        /// <summary>
        /// Refreshes the cached width from the columns without raising DataTableSizeChangedEvent.
        /// </summary>
        protected void SynchDataTableWidth()
        {
			dataTableWidth = getDataTableWidthFromColModel();
        }

		/// <summary>
		/// The renderer is added hidden and brought in front of the painted cells; because it sits
		/// on top, it receives the mouse input for its cell, so its mouse events are routed to the
		/// view's cell handlers.
		/// </summary>
		private void AddHotCellRenderer(ICXTableCellRenderer aRend) 
		{
			Control ctl = aRend as Control;
			if (ctl != null)
			{
				ctl.Visible = false;
				Controls.Add(ctl);
				ctl.BringToFront();
				ctl.MouseLeave += new EventHandler(this.OnMouseLeave_Cell);
				ctl.MouseDown += new MouseEventHandler(this.OnMouseDown_Cell);
				ctl.MouseMove += new MouseEventHandler(this.OnMouseMove_Cell);
				ctl.MouseUp += new MouseEventHandler(this.OnMouseUp_Cell);
				ctl.Click += new EventHandler(this.OnClick_Cell);
			}
		}

		/// <summary>
		/// Focus inside the renderer is moved to the view first, so hiding and removing the control
		/// does not leave focus on an invisible control.
		/// </summary>
		private void RemoveHotCellRenderer(ICXTableCellRenderer aRend)
		{
			Control ctl = aRend as Control;
			if (ctl != null)
			{
                if (ctl.ContainsFocus) this.Select();
				ctl.Visible = false;
                CXWAUtil.WARemoveCtl(this, ctl);
				ctl.MouseLeave -= new EventHandler(this.OnMouseLeave_Cell);
				ctl.MouseDown -= new MouseEventHandler(this.OnMouseDown_Cell);
				ctl.MouseMove -= new MouseEventHandler(this.OnMouseMove_Cell);
				ctl.MouseUp -= new MouseEventHandler(this.OnMouseUp_Cell);
				ctl.Click -= new EventHandler(this.OnClick_Cell);
			}
		}
		
		/// <summary>
		/// The Contains check lets an editor instance that is already a child, such as a shared
		/// default editor, be attached again without being added twice.
		/// </summary>
		private void addCellEditor(ICXCellEditor anEditor) 
		{
			Control ctl = anEditor as Control;
			if (ctl != null)
			{
				ctl.Visible = false;
                if (!Controls.Contains(ctl))
				    Controls.Add(ctl);
				ctl.BringToFront();
				anEditor.EditingStoppedEvent += new EventHandler(this.OnEditingStopped_CellEditor);
				anEditor.EditingCanceledEvent += new EventHandler(this.OnEditingCanceled_CellEditor);
				anEditor.EditingAcceptedEvent += new EventHandler(this.OnEditingAccepted_CellEditor);
				anEditor.PreferredSizeChangedEvent += new EventHandler(this.OnPreferredSizeChanged_CellEditor);
			}
		}

        /// <summary>
        /// Captures the editor's screen rectangle before removal; when asked, and no hot cell is
        /// set and the pointer is outside that rectangle, the hot cell is shown at the former
        /// editor cell, provided it still lies within the current row and column counts.
        /// </summary>
        private void RemoveCurrentCellEditor(bool aHotCellDisplay) 
		{
			if (this.currEditor != null) {
                if (m_editObserver != null && this.currEditor.PerformsRealEditing)
                    m_editObserver.ResetActiveTextEditor(this.currEditor);
                int currEditorRowOld = currEditorRow;
                int currEditorColOld = currEditorCol;
                Rectangle r = Rectangle.Empty;
                Control edCtl = this.currEditor as Control;
                if (edCtl != null) r = edCtl.RectangleToScreen(edCtl.ClientRectangle);
                m_preventMouseMoveLeaveProc = true;
                this.RemoveCellEditor(this.currEditor);
                if (aHotCellDisplay && m_hotCellRow == -1 && m_hotCellCol == -1 && currEditorRowOld < RowCount && currEditorColOld < ColumnCount) {
                    if (!r.IsEmpty && !r.Contains(System.Windows.Forms.Control.MousePosition))
                        DisplayHotCellRenderer(currEditorRowOld, currEditorColOld);
                }
                m_preventMouseMoveLeaveProc = false;
            }
		}

        /// <summary>
        /// The editor fields are cleared before the control is hidden, so handlers triggered by
        /// hiding or by focus changes already see no active editor. Focus goes back to the view
        /// when the editor had it or the form is not active.
        /// </summary>
        private void RemoveCellEditor(ICXCellEditor anEditor) 
		{
			Control ctl = anEditor as Control;
			if (ctl != null) {
                System.Windows.Forms.Form pf = this.FindForm();
                bool hasFocusOld = ctl.ContainsFocus || this.FindForm() != System.Windows.Forms.Form.ActiveForm;
                this.currEditorRow = -1;
                this.currEditorCol = -1;
                this.currEditor = null;
                if (hasFocusOld) 
                {
                    this.Select();
                    this.Focus();
                }
				ctl.Visible = false;
				anEditor.EditingStoppedEvent -= new EventHandler(this.OnEditingStopped_CellEditor);
				anEditor.EditingCanceledEvent -= new EventHandler(this.OnEditingCanceled_CellEditor);
				anEditor.EditingAcceptedEvent -= new EventHandler(this.OnEditingAccepted_CellEditor);
				anEditor.PreferredSizeChangedEvent -= new EventHandler(this.OnPreferredSizeChanged_CellEditor);
                if (hasFocusOld)
                {
                    this.Select();
                    this.Focus();
                }
            }
        }

        /// <summary>
        /// True while an editor is shown, including between preparing it and its removal.
        /// </summary>
        public bool IsEditing
        {
            get { return !(this.currEditor == null); }
        }

        /// <summary>
        /// Without an editor this returns true; otherwise the editor decides whether it can stop,
        /// and false means it stays open.
        /// </summary>
        public bool StopEditing()
        {
            bool isOk = true;
            if (this.currEditor != null) isOk = currEditor.StopEditing();
            return isOk;
        }
		
        public void CancelEditing()
        {
            if (this.currEditor != null) this.currEditor.CancelEditing();
        }

        /// <summary>
        /// Non-editable cells are ignored; editable ones are scrolled into view and opened through
        /// the hot cell path with the actor Other.
        /// </summary>
        public void StartEditing(int aRow, int aCol)
        {
            if (this.IsCellEditable(aRow, aCol)) {
                this.EnsureCellVisibility(aRow, aCol);
                this.SetHotCell(aRow, aCol);
                EditHotCell(null, CXSelectionActor.Other);
            }
        }

		/// <summary>
		/// Cascade: the controller's editor, then the column's CellEditor, then the default editor
		/// for the column type; null when none applies.
		/// </summary>
		protected virtual ICXCellEditor GetCellEditor(int aRowIndex, int aColumnIndex) 
		{
            ICXCellEditor ed = null;
            if (this.m_cellViewController != null) {
                ed = this.m_cellViewController.GetCellEditor(aRowIndex, aColumnIndex);
            }
            if (ed == null) {
                if (this.ColsModel != null) ed = this.ColsModel[aColumnIndex].CellEditor;
                if (ed == null) {
                    ed = this.GetDefaultEditor(this.getColumnType(aColumnIndex));
                }
            }
			return ed;
		}

        /// <summary>
        /// Walks up the type hierarchy, e.g. Int32 has no entry, ValueType has none, Object gives
        /// the text editor; a null type, or reaching past Object without a match, returns null.
        /// </summary>
        protected ICXCellEditor GetDefaultEditor(Type aType)
        {
            if (aType == null) return null;
            else {
                Object edO = defaultEditorsByType[aType];
                if (edO == null) return GetDefaultEditor(aType.BaseType);
                else return (ICXCellEditor) edO;
            }
        }
	
		/// <summary>
		/// A running editor must stop first; pending messages are then handled so its removal
		/// completes before the new editor is chosen. Returns true for an editable cell even if no
		/// editor could be found for it.
		/// </summary>
		private bool EditCellAt(int aRow, int aCol, CXEditingStartArgument startArg) 
		{
			if (this.currEditor != null && !currEditor.StopEditing()) {
				return false;
			}
			Application.DoEvents();
			if (this.TableModel.isCellEditable(aRow, aCol)) {
                this.DisplayCellEditor(aRow, aCol, startArg);
                return true;
            }
			else return false;
        }

        /// <summary>
        /// Out-of-range coordinates, such as an anchor of -1, return false, so key presses start no
        /// edit without a valid cell.
        /// </summary>
        private bool CellAcceptsAutoInput(int aRow, int aCol)
        {
            bool acceptsAutoInput = false;
            if (aRow >= 0 && aRow < RowCount && aCol >= 0 && aCol < ColumnCount)
                acceptsAutoInput = this.ColsModel[aCol].AcceptsAutoInput;
            return acceptsAutoInput;
        }

        /// <summary>
        /// Cascade for painting: controller, then the column's CellRenderer, then the default
        /// painting renderer for the column type.
        /// </summary>
        protected virtual ICXTableCellRenderer GetCellRenderer(int aRowIndex, int aColumnIndex) 
		{
            ICXTableCellRenderer rend = null;
            if (this.m_cellViewController != null) {
                rend = this.m_cellViewController.GetCellRenderer(aRowIndex, aColumnIndex);
            }
            if (rend == null) {
                if (this.ColsModel != null) {
                    rend = this.ColsModel[aColumnIndex].CellRenderer;
                }
                if (rend == null) {
                    rend = this.getDefaultRenderer(this.getColumnType(aColumnIndex), defaultRenderersByType);
                }
            }
			return rend;
		}

		/// <summary>
		/// Same cascade as GetCellRenderer but with the column's DisplayCellRenderer and the
		/// separate hot-cell default table, so the hot cell gets its own instances.
		/// </summary>
		protected virtual ICXTableCellRenderer GetHotCellCellRenderer(int aRowIndex, int aColumnIndex)
		{
			ICXTableCellRenderer rend = null;
			if (this.m_cellViewController != null) {
				rend = this.m_cellViewController.GetHotCellRenderer(aRowIndex, aColumnIndex);
			}
            if (rend == null) {
				if (this.ColsModel != null) {
					rend = this.ColsModel[aColumnIndex].DisplayCellRenderer;
				}
				if (rend == null) {
                    rend = this.getDefaultRenderer(this.getColumnType(aColumnIndex), this.m_defaultHotCellRenderersByType);
                }
			}
			return rend;
		}

        /// <summary>
        /// Walks up BaseType until an entry is found; a null type returns null.
        /// </summary>
        protected ICXTableCellRenderer getDefaultRenderer(Type aType, Hashtable aRendList) 
		{
			if (aType == null) return null;
            else {
				Object rO = aRendList[aType];
				if (rO == null) return getDefaultRenderer(aType.BaseType, aRendList);
				else return (ICXTableCellRenderer) rO;
			}
		}

		/// <summary>
		/// Column width plus spacing on both sides, plus the vertical grid line when asked; e.g. 80
		/// + 2 * 2 + 1 = 85.
		/// </summary>
		private int getFullColWidth(int aColumnIndex, bool gridIncluded) 
		{
			int fixedWidth = l_ColsModel[aColumnIndex].Width 
				+ hCellSpacing * 2;
			if (gridIncluded)
				fixedWidth += gridLineWidthVer;
			return fixedWidth;
		}

		/// <summary>
		/// Returns the column whose right grid line lies just right of the x coordinate: with a
		/// 1-pixel leading line and column 0 of full width 85 the line ends at 86, so a minimum
		/// delta of 6 matches x 80 to 85. The last column is skipped when the table is at least as
		/// wide as the control.
		/// </summary>
		private int getGridXLocationOf(int anXCoordinate, int aMinDelta, int aMaxDelta) 
		{
			int relX = anXCoordinate + ViewLocation.X;
			int currentMinDelta = aMinDelta;
			// The zone is never narrower than the grid line itself, so a drag can always start on
			// a wide line.
			if (currentMinDelta < gridLineWidthVer) currentMinDelta = gridLineWidthVer;
			if (relX < 0) return -1;
			int mark = 0;
			if (showRowHeaderGridLine) mark += gridLineWidthVer;
			int endI = ColumnCount;
			if (DataTableWidth >= Width) endI -= 1;
			for (int i = 0; i < endI; i++)
			{
				mark += getFullColWidth(i, true);
				if (relX >= (mark - currentMinDelta) && relX < mark)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Left edge of a column in data-table coordinates; e.g. widths 80 and 100 with spacing 2
		/// and grid 1 put column 2 at 1 + 85 + 105 = 191. Out-of-range indices return 0.
		/// </summary>
		private int getXLocationOf(int aColumnIndex) 
		{
			if (aColumnIndex < 0 || aColumnIndex >= ColumnCount) return 0;
			int ret = 0;
			if (showRowHeaderGridLine) ret += gridLineWidthVer;
			for (int t = 0; t < aColumnIndex; t++)
			{
				ret += getFullColWidth(t, true);
			}
			return ret;
		}

		/// <summary>
		/// Top edge of a row in data-table coordinates, after the header line of at least one
		/// pixel; out-of-range indices return 0.
		/// </summary>
		private int getYLocationOf(int aRowIndex) 
		{
            if (aRowIndex < 0 || aRowIndex >= RowCount) return 0;
			int ret = 0;
            if (showColHeaderGridLine)
            {
                int minGrid = Math.Max(1, this.gridLineWidthHor);
                ret += minGrid;
            }
			for (int t = 0; t < aRowIndex; t++)
			{
				ret += getFullRowHeight(t, true);
			}
			return ret;
		}
		
		/// <summary>
		/// Converts a client y to a row by adding the scroll offset and summing full row heights;
		/// e.g. 22-pixel rows after a 1-pixel header put y 50 at scroll 0 in row 2 (45 to 66).
		/// Returns -1 above the first row and -2 below the last.
		/// </summary>
		private int getRowIndexAt(int aYCoordinate) 
		{
			int relY = aYCoordinate + viewLocation.Y;
            int mark = 0;
            if (showColHeaderGridLine)
            {
                int minGrid = Math.Max(1, this.gridLineWidthHor);
                mark = minGrid;
            }
			if (relY >= mark)
			{
				for (int r = 0; r < RowCount; r++)
				{
					mark += getFullRowHeight(r, true);
					if (relY < mark) 
					{
						return r;
					}
				}
				return L_CELLLOC_RIGHTORBOTTOM;
			}
			else return L_CELLLOC_LEFTORTOP;
		}

		/// <summary>
		/// Column lookup like getRowIndexAt; also returns -1 when there is no column model or the
		/// offset position is negative.
		/// </summary>
		private int getColumnIndexAt(int anXCoordinate) 
		{
			int relX = anXCoordinate  + viewLocation.X;
			if (l_ColsModel != null && relX >= 0) 
			{
				int mark = 0;
				if (showRowHeaderGridLine) mark = gridLineWidthVer;
				if (relX >= mark)
				{
					for (int c = 0; c < ColumnCount; c++)
					{
						mark += getFullColWidth(c, true);
						if (relX < mark) 
						{
							return c;
						}
					}
					return L_CELLLOC_RIGHTORBOTTOM;
				}
			}
			return L_CELLLOC_LEFTORTOP;
		}

		/// <summary>
		/// The stored height for the row once rowModel exists, otherwise the default height.
		/// </summary>
		private int getRowHeight(int aRowIndex) 
		{
			if (rowModel != null)
				return rowModel.getExtension(aRowIndex);
			return rowHeight;
		}
		
		/// <summary>
		/// Identity mapping: view column indices are model column indices.
		/// </summary>
		private int convertColumnIndexToModel(int aColumnIndex) 
		{
			return aColumnIndex;
		}
		
		protected Type getColumnType(int aColumnIndex) 
		{
			Type t = null;
			if (this.TableModel != null)
				t = TableModel.getColumnType(convertColumnIndexToModel(aColumnIndex));
			return t;
		}

        /// <summary>
        /// Negative bounds mean "to the edge": starts become 0 and ends become the last index; a
        /// start past the end is pulled back to the last row.
        /// </summary>
        private void invalidateCells(int aStartRowIndex, int anEndRowIndex, int aStartColIndex, int anEndColIndex)
        {
            if (aStartRowIndex < 0) aStartRowIndex = 0;
            if (aStartRowIndex >= RowCount) aStartRowIndex = RowCount - 1;
            if (anEndRowIndex < 0) anEndRowIndex = RowCount - 1;
            if (aStartColIndex < 0) aStartColIndex = 0;
            if (anEndColIndex < 0) anEndColIndex = l_ColsModel.ColumnCount - 1;

            if (l_ColsModel != null && aStartColIndex < l_ColsModel.ColumnCount && anEndColIndex < l_ColsModel.ColumnCount 
                && aStartRowIndex < RowCount && anEndRowIndex < RowCount)
            {
                Rectangle r = getCellsRectangle(aStartRowIndex, anEndRowIndex, aStartColIndex, anEndColIndex);
                InvalidateTableArea(r);
            }
        }

        /// <summary>
        /// A range reaching the last column or row is stretched to the control's edge, so the area
        /// beyond the table is repainted too. The third and fourth Rectangle arguments are width
        /// and height, which is what right and bottom hold.
        /// </summary>
        private Rectangle getCellsRectangle(int aStartRowIndex, int anEndRowIndex, int aStartColIndex, int anEndColIndex)
        {
            int right; int bottom;
            int left = getXLocationOf(aStartColIndex) - viewLocation.X;
            if (anEndColIndex == l_ColsModel.ColumnCount - 1) right = Width - left;
            else right = getXLocationOf(anEndColIndex) + getFullColWidth(anEndColIndex, true) - viewLocation.X - left;
            int top = getYLocationOf(aStartRowIndex) - viewLocation.Y;
            if (anEndRowIndex == this.RowCount - 1) bottom = Height - top;
            else bottom = getYLocationOf(anEndRowIndex) + getFullRowHeight(anEndRowIndex, true) - viewLocation.Y - top;
            Rectangle r = new Rectangle(left,top,right,bottom);
            return r;
        }

		/// <summary>
		/// Repaints one column over the full control height; the last column is stretched to the
		/// right edge.
		/// </summary>
		protected void invalidateColumn(int aColIndex)
		{
			if (l_ColsModel != null && aColIndex >= 0 && aColIndex < l_ColsModel.ColumnCount) 
			{
				int left = getXLocationOf(aColIndex) - viewLocation.X;
				int right;
				if (aColIndex == l_ColsModel.ColumnCount - 1) right = Width - left;
				else right = getFullColWidth(aColIndex, true);
				Rectangle r = new Rectangle(left, 0, right, Height);
				InvalidateTableArea(r);
			}
		}

		internal void invalidateRows(int aStartRow, int anEndRow) 
		{
            invalidateCells(aStartRow, anEndRow, -1, -1);

		}

		internal void invalidateColumns(int aStartCol, int anEndCol) 
		{
            invalidateCells(-1, -1, aStartCol, anEndCol);

		}
	
		/// <summary>
		/// Repaints from the given column to the right edge, used when widths changed or the scroll
		/// offset jumped.
		/// </summary>
		internal void InvalidateAllColumns(int aFromColIndex) 
		{
			if (l_ColsModel != null && aFromColIndex >= 0 && aFromColIndex < l_ColsModel.ColumnCount) 
			{
				int left = getXLocationOf(aFromColIndex) - viewLocation.X;
				int right = Width - left;
				Rectangle r = new Rectangle(left, 0, right, Height);
				InvalidateTableArea(r);
			}
		}
	
		/// <summary>
		/// Paints the invalidated area at once through Update, then brings the hot renderer and the
		/// editor back in line if they overlap it, so their content and bounds match the repainted
		/// cells.
		/// </summary>
		private void InvalidateTableArea(Rectangle aRect) 
		{
			aRect.Intersect(ClientRectangle);
			if (!aRect.IsEmpty) 
			{
                this.Invalidate(aRect, true);
                Update();
                Rectangle r;
                if (this.m_hotCellRenderer != null && this.m_hotCellRow != -1 && this.m_hotCellCol != -1) {
                    r = GetFullCellRect(this.m_hotCellRow, this.m_hotCellCol);
                    if (aRect.IntersectsWith(r)) {
                        DisplayHotCellRenderer(this.m_hotCellRow, this.m_hotCellCol);
                    }
                }
                if (this.currEditor != null && this.currEditor.L_Visible) {
                    r = GetFullCellRect(this.currEditorRow, this.currEditorCol);
                    if (aRect.IntersectsWith(r)) {
                        this.AdjustEditorBounds();
                    }
                }
            }
		}

		private void moveAllColumns(int aFromColIndex, int aDelta) 
		{
			if (l_ColsModel != null && aFromColIndex >= 0 && aFromColIndex < l_ColsModel.ColumnCount) 
			{
				int left = getXLocationOf(aFromColIndex) + ColsModel[aFromColIndex].Width - viewLocation.X;
				if (left < 0) left = 0;
				Rectangle r = new Rectangle(left, 0, Width, Height);
				ScrollView(aDelta, 0, ClientRectangle, r);
			}
		}

		/// <summary>
		/// Out-of-range indices fall back to 0, so the call scrolls to the first row or column
		/// instead of failing.
		/// </summary>
		internal void EnsureCellVisibility(int aRowIndex, int aColumnIndex) 
		{
			int r = aRowIndex;
			if (aRowIndex < 0 || aRowIndex >= RowCount) r = 0;
			int c = aColumnIndex;
			if (aColumnIndex < 0 || aColumnIndex >= ColumnCount) c = 0;
            Rectangle cr = GetFullCellRect(r, c);
            this.EnsureCellVisibility(ref cr);
        }

        /// <summary>
        /// aRect is relative to the cell's own corner; it is moved into client coordinates so only
        /// that part of the cell has to become visible.
        /// </summary>
        internal void EnsureContentVisibility(int aRowIndex, int aColumnIndex, Rectangle aRect)
        {
            int r = aRowIndex;
            if (aRowIndex < 0 || aRowIndex >= RowCount) r = 0;
            int c = aColumnIndex;
            if (aColumnIndex < 0 || aColumnIndex >= ColumnCount) c = 0;
            Rectangle cr = GetFullCellRect(r, c);
            Point loc = new Point(cr.X + aRect.X, cr.Y + aRect.Y);
            Rectangle cand = new Rectangle(loc, aRect.Size);
            this.EnsureCellVisibility(ref cand);
        }

        /// <summary>
        /// Only scrolls when the parent is a CXScrollableTableView, and compares with this.Bottom
        /// and this.Right, the control's edges in the parent's coordinates. The passed rectangle is
        /// shifted by the same amount, so callers can place a control on it after the scroll.
        /// </summary>
        private void EnsureCellVisibility(ref Rectangle aCellRect)
        {
            CXScrollableTableView stv = this.Parent as CXScrollableTableView;
            if (stv != null)
            {
                if (aCellRect.Top < 0)
                {
                    stv.extMoveDataViewToY(viewLocation.Y + aCellRect.Top);
                    aCellRect.Y = 0;
                }
                else if (aCellRect.Bottom > this.Bottom)
                {
                    int d = aCellRect.Bottom - this.Bottom;
                    // A cell taller than the view is scrolled only until its top reaches the top,
                    // e.g. top 180, bottom 240 and Bottom 200 give d 40, which stays 40 because
                    // 180 - 40 is not negative.
                    if (aCellRect.Top - d < 0) d = aCellRect.Top;
                    stv.extMoveDataViewToY(viewLocation.Y + d);
                    aCellRect.Y = aCellRect.Y - d;
                }
                if (aCellRect.Left < 0)
                {
                    stv.extMoveDataViewToX(viewLocation.X + aCellRect.Left);
                    aCellRect.X = 0;
                }
                else if (aCellRect.Right > this.Right)
                {
                    int d = aCellRect.Right - this.Right;
                    if (aCellRect.Left - d < 0) d = aCellRect.Left;
                    stv.extMoveDataViewToX(viewLocation.X + d);
                    aCellRect.X = aCellRect.X - d;
                }
            }
        }

        /// <summary>
        /// Places the editor and the hot renderer on their cells at the current scroll offset; each
        /// is skipped when not in use.
        /// </summary>
        private void AdjustEditorAndHotCell() 
		{	
			AdjustEditorBounds();
			AdjustHotCellBounds();
		}

		private void AdjustEditorBounds() 
		{
			if (currEditor != null && currEditorRow != -1 && currEditorCol != -1) 
			{
				currEditor.Bounds = GetFullCellRect(currEditorRow, currEditorCol);
			}
		}

		private void AdjustHotCellBounds() 
		{
			if (m_hotCellRenderer != null && this.m_hotCellRow != -1 && this.m_hotCellCol != -1) 
			{
				m_hotCellRenderer.Bounds = GetFullCellRect(this.m_hotCellRow, this.m_hotCellCol);
			}
		}

		/// <summary>
		/// The cell rectangle is made visible first so the editor is placed at the scrolled
		/// position; an editor switch removes the old one and attaches the new one, and preparing
		/// must come before SetCtlBounds and showing.
		/// </summary>
		private void DisplayCellEditor(int aRowIndex, int aColumnIndex, CXEditingStartArgument startArg)
		{
			if (aRowIndex >= 0 && aColumnIndex >= 0) 
			{
				Rectangle r = GetFullCellRect(aRowIndex, aColumnIndex);
                this.EnsureCellVisibility(ref r);
                ICXCellEditor candEd = GetCellEditor(aRowIndex, aColumnIndex);
				if (candEd == null)
				{
					RemoveCurrentCellEditor(false);
				}
				else
				{
					if (!Object.ReferenceEquals(currEditor, candEd))
					{
						RemoveCurrentCellEditor(false);
						addCellEditor(candEd);
						currEditor = candEd;
					}
					this.currEditorRow = aRowIndex;
					this.currEditorCol = aColumnIndex;
					candEd.L_Prepare(this, aRowIndex, aColumnIndex, startArg);
					candEd.SetCtlBounds(r);
                    if (this.m_editObserver != null && candEd.PerformsRealEditing)
                        m_editObserver.SetActiveTextEditor(candEd);
                    // Immediate-execution editors act on preparation and are never shown (their
                    // StopEditing in L_Prepare already removed them: currEditor is null then). Only
                    // the hot cell is refreshed when it is visible.
                    if (candEd.ImmediateExec) 
                    {
                        if (this.m_hotCellRenderer != null && this.m_hotCellRenderer.L_Visible) {
                            this.DisplayHotCellRenderer(aRowIndex, aColumnIndex);
                        }
                    }
                    else
                    {
                        // Visibility is checked after it was set because the editor may not become
                        // visible, and focus is only given to a visible editor.
                        candEd.L_Visible = true;
                        if (candEd.L_Visible) candEd.L_Focus();
                    }
				}
			}
		}

        /// <summary>
        /// Hot cell tracking is skipped while the form shows a sub form. A pointer over a grid line
        /// or outside the cells hides the hot cell and returns false, which lets OnMouseMove check
        /// for a column-resize zone instead.
        /// </summary>
        private bool DisplayHotCellRendererAt(int anXCoord, int aYCoord) 
		{
            bool hadSucces = false;
            bool isAllowed = true;
            CXForm trg = this.FindForm() as CXForm;
            if (trg != null) isAllowed = !trg.HasCurrentSubForm;
            if (isAllowed) {
			    int rowIndex = getRowIndexAt(aYCoord);
			    int colIndex = getColumnIndexAt(anXCoord);
			    if (rowIndex >= 0 && colIndex >= 0) {
				    if (GetFullCellRect(rowIndex, colIndex).Contains(anXCoord, aYCoord)) {
					    DisplayHotCellRenderer(rowIndex, colIndex);
                        hadSucces = true;
				    }
                }
            }
			if (!hadSucces) {
				HideHotCellRenderer();
			}
            return hadSucces;
		}

		/// <summary>
		/// For the same cell the current renderer is only re-prepared; for another cell a new
		/// renderer is looked up and the control is swapped only if the instance differs. Bounds
		/// are set before preparing, then the renderer is shown and repainted. Out-of-range indices
		/// remove the current renderer control from the view.
		/// </summary>
		private void DisplayHotCellRenderer(int aRowIndex, int aColumnIndex) 
		{
			if (aRowIndex >= 0 && aRowIndex < RowCount && aColumnIndex >= 0 && aColumnIndex < ColumnCount) 
			{
				Rectangle cellRect = GetFullCellRect(aRowIndex, aColumnIndex);
				ICXTableCellRenderer candR = m_hotCellRenderer;
				if (aRowIndex != m_hotCellRow || aColumnIndex != m_hotCellCol || m_hotCellRenderer == null)
				{
					HideHotCellRenderer();
					candR = GetHotCellCellRenderer(aRowIndex, aColumnIndex);
					if (!Object.ReferenceEquals(m_hotCellRenderer, candR)) 
					{
						if (m_hotCellRenderer != null) 
						{
							RemoveHotCellRenderer(m_hotCellRenderer);
						}
						AddHotCellRenderer(candR);
						m_hotCellRenderer = candR;
					}
				}
				candR.Bounds = cellRect;
				candR.L_Prepare(this, aRowIndex, aColumnIndex, true);
				m_hotCellRow = aRowIndex;
                m_hotCellCol = aColumnIndex;
                candR.L_Visible = true;
                candR.Invalidate();
			}
            else
            {
                if (this.m_hotCellRenderer != null) RemoveHotCellRenderer(this.m_hotCellRenderer);
            }
		}

		/// <summary>
		/// Paints with the normal renderer, prepared as not hot, into the cell's client rectangle
		/// including spacing.
		/// </summary>
		private void paintCell(Graphics aGrfx, int aRowIndex, int aColumnIndex)
		{
			ICXTableCellRenderer rend = GetCellRenderer(aRowIndex, aColumnIndex);
			rend.L_Prepare(this, aRowIndex, aColumnIndex, false);
			PaintEventArgs pea = new PaintEventArgs(aGrfx, GetFullCellRect(aRowIndex, aColumnIndex));
			rend.L_Paint(true, pea);
        }

        /// <summary>
        /// Maps the edge markers to real indices, e.g. a clip reaching below the last row gives -2
        /// as end and becomes RowCount - 1, and a clip starting above row 0 gives -1 as start and
        /// becomes 0. A range entirely outside the table paints nothing.
        /// </summary>
        private void paintCells(Graphics aGrfx, int aStartRowIndex, int aStartColumnIndex, int anEndRowIndex, int anEndColumnIndex)
        {
			if (anEndRowIndex == L_CELLLOC_RIGHTORBOTTOM && (aStartRowIndex >= 0 || aStartRowIndex == L_CELLLOC_LEFTORTOP)) anEndRowIndex = RowCount - 1;
			if (aStartRowIndex == L_CELLLOC_LEFTORTOP && anEndRowIndex >= 0) aStartRowIndex = 0;
			if (anEndColumnIndex == L_CELLLOC_RIGHTORBOTTOM && (aStartColumnIndex >= 0 || aStartColumnIndex == L_CELLLOC_LEFTORTOP)) anEndColumnIndex = ColumnCount - 1; 
			if (aStartColumnIndex == L_CELLLOC_LEFTORTOP && anEndColumnIndex >= 0) aStartColumnIndex = 0;

			if (aStartRowIndex >= 0 && anEndRowIndex >= 0 && aStartColumnIndex >= 0 && anEndColumnIndex >= 0)
			{
                for (int r = aStartRowIndex; r <= anEndRowIndex; r++)
                {
                    for (int c = aStartColumnIndex; c <= anEndColumnIndex; c++)
                        paintCell(aGrfx, r, c);
                }
            }
        }

		// Control overrides ///////////////////////////////////////////////////
		
		protected override void OnPaint(PaintEventArgs pea) 
		{
			// The table area is first filled with the grid colour, clipped to the update region;
			// cells are painted on top, and what remains between them shows as grid lines.
			Graphics g = pea.Graphics;
            int width = dataTableWidth - viewLocation.X;
            int heigth = dataTableHeight - viewLocation.Y;
            Rectangle helpR = new Rectangle(0, 0, width, heigth);
            helpR.Intersect(pea.ClipRectangle);
            SolidBrush sb = new SolidBrush(this.gridColor);
            g.FillRectangle(sb, helpR);
            sb.Dispose();

			if (RowCount > 0 && ColumnCount > 0)
			{
				// The clip rectangle's corners are mapped to row and column ranges so only the
				// intersecting cells are painted.
				int iL = getRowIndexAt(pea.ClipRectangle.Y);
				int iH = getRowIndexAt(pea.ClipRectangle.Bottom - 1);
				int jL = getColumnIndexAt(pea.ClipRectangle.X);
				int jH = getColumnIndexAt(pea.ClipRectangle.Right - 1);
                paintCells(g, iL, jL, iH, jH);
            }
		}

        /// <summary>
        /// True while SetPrintGraphics has supplied a Graphics; the colour lookups pass this state
        /// to the cell view controller.
        /// </summary>
        public bool IsPrintTableView 
		{
			get { return (m_printGraphics != null); }
		}

		internal Graphics PrintGraphics 
		{
			get { return m_printGraphics; }
		}

		/// <summary>
		/// Setting print graphics re-measures all sizes and repaints; setting null only clears the
		/// field.
		/// </summary>
		internal void SetPrintGraphics(Graphics aGraphics)
		{
			m_printGraphics = aGraphics;
			if (m_printGraphics != null) {
				this.CheckFixedSizes();
				Refresh();
			}
		}

        /// <summary>
        /// The minimum height to start a page is the full height of the first row to print, grid
        /// line included.
        /// </summary>
        public float GetRequiredMinHeight(Graphics pgrfx, int aWidth, CXPrintController aPrtCtl, int aStartRowIndex)
        {
            float height = this.getFullRowHeight(aStartRowIndex, true);
            return height;
        }

        /// <summary>
        /// Prints rows from aStartRowIndex while their cumulative full height fits aTargetRect,
        /// e.g. a 100-pixel target and 22-pixel rows take four rows (88) and stop before the fifth
        /// (110). The view offset is moved so the start row lands one grid line below the target's
        /// top.
        /// </summary>
        public CXPrintTableResult Print(PrintPageEventArgs pea, RectangleF aTargetRect, int aStartRowIndex, bool isLoopPage)
        {
            pea.Graphics.TranslateTransform(aTargetRect.X, aTargetRect.Y);
            if (aStartRowIndex > 0)
                this.viewLocation.Y = this.getYLocationOf(aStartRowIndex) - GridLineWidthHor;
            int currHeigth = 0;
            int idx = aStartRowIndex - 1;
			for (int r = aStartRowIndex; r < this.RowCount; r++)
			{
				int newHeight = this.getFullRowHeight(r, true);
				currHeigth += newHeight;
				if (currHeigth > (int)aTargetRect.Height) {
					currHeigth -= newHeight;
					break;
				}
                // A loop page only measures; otherwise the whole row band, widened from the last
                // column's rectangle to x 0 and one grid line above and below, is filled with the
                // grid colour before the cells are painted on it.
                if (!isLoopPage) {
                    Rectangle r2 = this.GetFullCellRect(r, this.ColumnCount - 1);
                    int last = r2.Left;
                    r2.Width = r2.Width + last + this.GridLineWidthVer;
                    r2.Height = r2.Height + this.GridLineWidthHor * 2;
                    r2.Location = new Point(0, r2.Top - this.GridLineWidthHor);
                    SolidBrush sb = new SolidBrush(this.gridColor);
                    pea.Graphics.FillRectangle(sb, r2);
                    sb.Dispose();
                    for (int c = 0; c < this.ColumnCount; c++)
                        this.paintCell(pea.Graphics, r, c);
                }
                idx = r;
			}
            pea.Graphics.TranslateTransform(-aTargetRect.X, -aTargetRect.Y);
            // The result reports whether the last row was reached, the last row that fit
            // (aStartRowIndex - 1 if none) and the new bottom in target coordinates.
            bool isFinished = idx == this.RowCount - 1;
            float newBottom = aTargetRect.Y + currHeigth;
            CXPrintTableResult res = new CXPrintTableResult(isFinished, idx, newBottom);
            return res;
        }

        /// <summary>
        /// Discards the current hot renderer instance and shows the hot cell again at the same
        /// place, so its renderer is looked up anew after the global mode changed; the position is
        /// saved first because hiding resets it to -1.
        /// </summary>
        private void OnTblModeFastSelCha_SysDes(object sender, EventArgs e)
        {
            if (this.m_hotCellRenderer != null) {
                int hotRow = this.m_hotCellRow;
                int hotCol = this.m_hotCellCol;
                this.HideHotCellRenderer();
                this.RemoveHotCellRenderer(this.m_hotCellRenderer);
                this.m_hotCellRenderer = null;
                this.DisplayHotCellRenderer(hotRow, hotCol);
            }
        }

		// Control Initialization //////////////////////////////////////
		protected override void OnResize(EventArgs e) 
		{
			// Order: clamp the scroll offset, fit the columns to the new width, re-measure the
			// rows with the new widths, then move the child controls and repaint.
			checkTablePosition();
			resizeColumns();
			SetRowHeightFixToPrefHeight();
			AdjustEditorAndHotCell();
			Invalidate();
			base.OnResize(e);
		}


		protected override void OnFontChanged(EventArgs e) 
		{
            // Re-measures all fixed sizes with the new font and places the child controls again;
            // the default row height set at construction is not changed.
            base.OnFontChanged(e);
			CheckFixedSizes();
            AdjustEditorAndHotCell();
            Refresh();
		}
		
		protected override void OnGotFocus(EventArgs e) 
		{
			base.OnGotFocus(e);
            // The anchor cell is repainted so it can show its focused state; focus is then passed
            // on to an active editor, or a hot cell is shown under the pointer and row 0 is
            // selected when nothing is selected and SelectFirstCellOnFocus is set.
            int rowIndex = m_rowSelectionModel.AnchIndex;
            int colIndex = m_colSelectionModel.AnchIndex;
            this.invalidateCells(rowIndex, rowIndex, colIndex, colIndex);
			if (currEditor != null)
			{
				currEditor.L_Focus();
			}
            else
            {
				SetInvisibleHotCellToMouseHoverSelectedCell();
                if (m_selectFirstCellOnFocus && this.ColSelectionModel.IsEmpty() && this.RowSelectionModel.IsEmpty())
                    SelectRow(0);
            }
        }

		protected override void OnLostFocus(EventArgs e) 
		{
			base.OnLostFocus(e);
			// Repaints the anchor cell so it drops its focused look; when only one anchor index
			// exists the other is widened to the full range by invalidateCells.
			int rowIndex = this.m_rowSelectionModel.AnchIndex;
			int colIndex = this.m_colSelectionModel.AnchIndex;
			if (rowIndex >= 0 || colIndex >= 0) 
                invalidateCells(rowIndex, rowIndex, colIndex, colIndex);
		}

        /// <summary>
        /// The listed keys, alone or with Shift, are reported as input keys so they reach OnKeyDown
        /// instead of being used by the form for dialog navigation.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
			bool isInput = false;
			Keys k = keyData;
            switch (k) 
			{
				case Keys.Escape:
				case Keys.Enter:
				case Keys.Up: 
				case Keys.Down: 
				case Keys.Left: 
				case Keys.Right:
				case Keys.Escape | Keys.Shift:
                case Keys.Enter | Keys.Shift:
				case Keys.Left | Keys.Shift:
				case Keys.Up | Keys.Shift: 
				case Keys.Down | Keys.Shift: 
				case Keys.Right | Keys.Shift:
					isInput = true;
					break;
                default:
					isInput = base.IsInputKey(keyData);
					break;
			}
            return isInput;
        }

		protected override void OnKeyDown(KeyEventArgs ke) 
		{
            // Handled is set before the base call so KeyDown subscribers see whether the view used
            // the key.
            ke.Handled = HandleKeyDown(ke.KeyValue, ke.Shift, ke.Control, ke.Alt);
			base.OnKeyDown(ke);
		}
		
		/// <summary>
		/// A letter, digit, punctuation or symbol starts editing with that character as initial
		/// text, at the hot cell or else at the anchor, but only where the column accepts auto
		/// input; the character is marked handled either way.
		/// </summary>
		protected override void OnKeyPress(KeyPressEventArgs e) 
		{				
			base.OnKeyPress(e);
			char cC = e.KeyChar;
			if (Char.IsLetterOrDigit(cC) || Char.IsPunctuation(cC) || Char.IsSymbol(cC))
            {
                if (ActionOnHotCell && m_hotCellRow >= 0 && m_hotCellRow < RowCount && m_hotCellCol >= 0 && m_hotCellCol < ColumnCount)
                {
                    if (this.CellAcceptsAutoInput(this.m_hotCellRow, this.m_hotCellCol))
                        EditHotCell(cC.ToString(), CXSelectionActor.Keyboard);
                }
                else
                {
                    if (this.CellAcceptsAutoInput(m_rowSelectionModel.AnchIndex, m_colSelectionModel.AnchIndex))
                        EditSelectedCell(cC.ToString(), CXStartActor.KeyBoard);
                }
				e.Handled = true;
			}
            else if (cC == ' ' && !this.ImmediateAction && m_hotCellRow != -1 && m_hotCellCol != -1)
            {
                // Space without ImmediateAction changes the selection at the hot cell; Ctrl alone
                // toggles and Shift alone extends, since ModifierKeys is compared for equality, so
                // Ctrl+Shift does neither.
                bool toggle = (System.Windows.Forms.Control.ModifierKeys == Keys.Control);
                bool extend = (System.Windows.Forms.Control.ModifierKeys == Keys.Shift);
                ChangeSelection(m_hotCellRow, m_hotCellCol, toggle, extend, CXSelectionActor.Keyboard);
            }
		}



		// Event handling //////////////////////////////////////////////
		private void OnColModelChanged(object sender, CXColModelChangedEventArgs ea)
		{
		}
		
		/// <summary>
		/// "WidthNE" changes are ignored. A width change with ResizeOthersOff changes the table
		/// width, so the size is recomputed and everything right of the column repainted; otherwise
		/// only the column is repainted. Sort-order changes repaint nothing here, other properties
		/// repaint the column.
		/// </summary>
		protected virtual void OnColPropertyChanged(object sender, CXColPropertyChangedEventArgs ea)
		{
			if (!ea.PropertyName.Equals("WidthNE")) {
				CXTableColumn col = sender as CXTableColumn;
				if (col != null) {
					int colIndex = l_ColsModel.IndexOf(col);
					if (ea.PropertyName.Equals("Width")) {
                        if (this.resizeMode == ColResizeMode.ResizeOthersOff) {
                            this.calcDataTableSize();
                            this.InvalidateAllColumns(colIndex);
                        }
                        else {
						    this.invalidateColumn(colIndex);
                        }
					}
					else if (!ea.PropertyName.Equals("CurrentSortOrder"))
					{
						this.invalidateColumn(colIndex);
					}
				}
			}
		}
		
		private void OnTableChanged_Model(object sender, CXTableChangedEventArgs tce) 
		{
			tableModelChanged(tce);
		}

		/// <summary>
		/// Mirrors the table model's current sort column and order into the column model.
		/// </summary>
		private void OnColumnSortChanged_tableModel(object sender, EventArgs e)
		{
			if (l_ColsModel != null)
				l_ColsModel.SetColumnSortOrder(l_TableModel.CurrentSortColumnIndex, l_TableModel.CurrentSortOrder);
		}
		
		/// <summary>
		/// Only the rows whose selection changed are repainted.
		/// </summary>
		private void OnRowSelModelChanged(object sender, CXListSelectionChangedEventArgs lsce) 
		{
			this.invalidateRows(lsce.StartIndex, lsce.EndIndex);
		}
		
		private void OnColSelModelChanged(object sender, CXListSelectionChangedEventArgs lsce) 
		{
			this.invalidateColumns(lsce.StartIndex, lsce.EndIndex);
		}
	
		/// <summary>
		/// A resize drag starts only if the last mouse move found a resizable grid line under the
		/// pointer.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs mea)
		{
			if (mea.Button == MouseButtons.Left && colIndexToResize >= 0) {
				oldMousePosition = new Point(mea.X, mea.Y);
				inResizingMode = true;
			}
			base.OnMouseDown (mea);
		}
	
		protected override void OnMouseMove(MouseEventArgs mea)
		{
			// A move still queued for a view released by L_Dispose (its page closed) is not acted on.
			if (defaultRenderersByType != null && this.CanExecuteMouseMoveReaction()) {
				if (inResizingMode) {
					// The pointer is clamped before the right edge, and the reference point moves
					// only by what the sizer applied: e.g. reference 200, pointer 230 and only 10
					// pixels applied give a new reference of 210.
					Point newMousePosition = new Point(mea.X, mea.Y);
					int maxX = Width - gridLineWidthVer;
					if (newMousePosition.X > maxX)
						newMousePosition.X = maxX;
                    int deltaMouse = newMousePosition.X - oldMousePosition.X;
					int deltaCol = resizeColBy(deltaMouse);
					newMousePosition.X =  newMousePosition.X - (deltaMouse - deltaCol);
					oldMousePosition = newMousePosition;
				} 
				else {
                    // Only when no hot cell is shown (pointer over a grid line or outside the
                    // cells) is the resize zone checked; resizing is offered only for resizable
                    // columns and while the view's form is the active form.
                    if (!DisplayHotCellRendererAt(mea.X, mea.Y)) {
						int colIndex = getGridXLocationOf(mea.X, L_RESIZING_DELTA, gridLineWidthVer);
						if (colIndex >= 0 && ColsModel[colIndex].Resizable && this.FindForm() == System.Windows.Forms.Form.ActiveForm) {
							colIndexToResize = colIndex;
							this.Cursor = Cursors.VSplit;
						}
						else {
							colIndexToResize = -1;
							this.Cursor = Cursors.Default;
						}
					}
				}
			}
			base.OnMouseMove (mea);
		}

		protected override void OnMouseUp(MouseEventArgs mea)
		{
			// Any left-button release ends a drag and clears the reference point.
			if (mea.Button == MouseButtons.Left) {
				this.oldMousePosition = new Point(-1,-1);
				this.inResizingMode = false;
			}
			base.OnMouseUp (mea);
		}

		private void OnMouseLeave_Cell(Object sender, EventArgs ea)
		{
			// Ignored while the view moves controls by code or while PreventMouseLeaveProc is set;
			// otherwise leaving the hot renderer resets the cursor and drag state and hides the
			// hot cell.
			if (!this.m_preventMouseMoveLeaveProc && !this.m_preventMouseLeaveProc) {
                this.Cursor = Cursors.Default;
				this.colIndexToResize = -1;
				this.inResizingMode = false;
				this.HideHotCellRenderer();
            }
		}

		/// <summary>
		/// A left press on the hot renderer focuses the view if needed and changes the selection at
		/// the hot cell; Ctrl toggles, Shift extends, and both together count as a plain click.
		/// </summary>
		private void OnMouseDown_Cell(Object sender, MouseEventArgs mea)
		{
			if (mea.Button == MouseButtons.Left) {
				this.m_leftMouseButtonClicked = true;
                if (!this.ContainsFocus) {
                    this.L_Focus();
                }
				bool toggle = false;
                if ((System.Windows.Forms.Control.ModifierKeys & Keys.Control) == Keys.Control) toggle = true;
				bool extend = false;
                if ((System.Windows.Forms.Control.ModifierKeys & Keys.Shift) == Keys.Shift) extend = true;
				if (toggle && extend) {
					toggle = false;
					extend = false;
				}
				this.SetIsInProgress(true);
				bool selEnabled = true;
                // An action renderer can forbid selecting its cell; then the in-progress mark is
                // cleared at once and no drag starts.
                ICXTableActionRenderer ar = sender as ICXTableActionRenderer;
				if (ar != null && !ar.SelectionEnabled) selEnabled = false;
				if (selEnabled) {
					bool isOk = this.ChangeSelection(m_hotCellRow, m_hotCellCol, toggle, extend, CXSelectionActor.Mouse);
					if (isOk) {
						// The press position is converted from renderer coordinates to view
						// coordinates so the drag reference matches what OnMouseMove_Cell
						// computes.
						if (colIndexToResize >= 0) {
							Control ctl = sender as Control;
							int xOut = ctl.Location.X + mea.X;
							oldMousePosition = new Point(xOut, mea.Y);
							inResizingMode = true;
						}
					}
					else {
						this.SetIsInProgress(false);
					}
				}
				else {
					this.SetIsInProgress(false);
				}
				this.FireCellMouseDown();
			}
            else {
                this.m_leftMouseButtonClicked = false;
            }
        }

		
		/// <summary>
		/// Moves over the hot renderer drive resizing as in OnMouseMove, converted to view
		/// coordinates by the renderer's location; these moves are not throttled by
		/// CanExecuteMouseMoveReaction.
		/// </summary>
		private void OnMouseMove_Cell(Object sender, MouseEventArgs mea)
		{
            Control ctl = sender as Control;
			int xOut = ctl.Location.X + mea.X;
			int colIndex = getGridXLocationOf(xOut, L_RESIZING_DELTA, 0);
			if (inResizingMode) {
				Point newMousePosition = new Point(xOut, mea.Y);
				int maxX = Width - gridLineWidthVer;
				if (newMousePosition.X > maxX)
					newMousePosition.X = maxX;
                int deltaMouse = newMousePosition.X - oldMousePosition.X;
				int deltaCol = resizeColBy(deltaMouse);
				newMousePosition.X =  newMousePosition.X - (deltaMouse - deltaCol);
				oldMousePosition = newMousePosition;
			} else {
                if (colIndex >= 0 && ColsModel[colIndex].Resizable && this.FindForm() == System.Windows.Forms.Form.ActiveForm) {
					colIndexToResize = colIndex;
					this.Cursor = Cursors.VSplit;
				}
				else {
					colIndexToResize = -1;
					this.Cursor = Cursors.Default;
				}
			}
		}

        /// <summary>
        /// A left release ends the drag and the in-progress mark; the double-click flag is then
        /// reset.
        /// </summary>
        private void OnMouseUp_Cell(Object sender, MouseEventArgs mea)
        {
            if (!this.m_hasDoubleClicked && mea.Button == MouseButtons.Left)
            {
                oldMousePosition = new Point(-1, -1);
                if (inResizingMode) inResizingMode = false;
                SetIsInProgress(false);
            }
            m_hasDoubleClicked = false;
        }
	
		/// <summary>
		/// Runs only after a left press on the renderer; opens the editor unless a column is being
		/// dragged, when ImmediateAction is on or the renderer allows editing.
		/// </summary>
		private void OnClick_Cell(Object sender, EventArgs e)
		{
			if (this.m_leftMouseButtonClicked) {
				bool editEnabled = true;
				ICXTableActionRenderer ar = sender as ICXTableActionRenderer;
				if (ar != null) editEnabled = ar.EditEnabled;	
				if (!inResizingMode && (this.ImmediateAction || editEnabled))				
					EditCellForHotCell(sender);
			}
		}

		/// <summary>
		/// Ctrl or Shift block editing unless the sender is an action renderer, whose EditEnabled
		/// then decides; a renderer that provides start arguments passes them to the editor.
		/// </summary>
		private void EditCellForHotCell(Object sender)
		{
			bool toggle = false;
            if ((System.Windows.Forms.Control.ModifierKeys & Keys.Control) == Keys.Control) toggle = true;
			bool extend = false;
            if ((System.Windows.Forms.Control.ModifierKeys & Keys.Shift) == Keys.Shift) extend = true;
			bool isOk = !toggle && !extend;
			ICXTableActionRenderer ar =  sender as ICXTableActionRenderer;
			if (ar != null) isOk = ar.EditEnabled;
			if (isOk) {
                CXEditingStartArgument startArg = null;
                ICXEditStartArgProvider sap = sender as ICXEditStartArgProvider;
                if (sap != null) startArg = sap.GetEditingStartArgument();
                EditCellAt(this.m_hotCellRow, this.m_hotCellCol, startArg);
			}
		}

		private void OnEditingStopped_CellEditor(object sender, EventArgs e)
		{
            // The value is read before removal because removal clears currEditor, and row and
            // column are saved because removal resets them to -1.
            bool canSync = !(this.currEditor == null);
            Object val = null;
            if (canSync) {
                val = this.currEditor.GetCellValue();
            }
			int row = this.currEditorRow;
            int col = this.currEditorCol;
			this.RemoveCurrentCellEditor(true); // vor SetValue(), da dort Model.Changed fliegt
			if (canSync) {
				L_SetValue(val, row, col);
			}
            invalidateCells(row, row, col, col);
			OnEditingEndedEvent(new EventArgs());
		}

		private void OnEditingCanceled_CellEditor(object sender, EventArgs e)
		{
			// Cancelling writes nothing back; the editor is removed, the cell repainted and
			// EditingEndedEvent raised.
			int row = this.currEditorRow;
            int col = this.currEditorCol;
			this.RemoveCurrentCellEditor(true);
            invalidateCells(row, row, col, col);
			OnEditingEndedEvent(new EventArgs());
		}

		private void OnEditingAccepted_CellEditor(object sender, EventArgs e)
		{
			// Nur Werte durchreichen, ohne dass der Editor beendet wird.
			L_SetValue(currEditor.GetCellValue(), currEditorRow, currEditorCol);
		}

		private void OnPreferredSizeChanged_CellEditor(object sender, EventArgs e)
		{
			// Only size changes from the active editor count; its cell is re-measured, since the
			// preferred width and height of that cell come from the editor.
			if (currEditor != null && currEditor.Equals(sender))
				CheckSizesForCellUpdate(currEditorRow, currEditorRow, currEditorCol, currEditorCol);
		}

		private void FireCellMouseDown()
		{
			// Reports the hot cell, which is the cell that was just pressed.
			CXCellMouseDownEventArgs a =
				new CXCellMouseDownEventArgs(m_hotCellRow, m_hotCellCol);
			OnCellMouseDownEvent(a);
		}

        // event returns wished width
		private int FireBeforeFixedColWidthChange(int aColumnIndex, int aNewWidth) 
		{
			CXBeforeFixedColWidthChangeEventArgs a =
				new CXBeforeFixedColWidthChangeEventArgs(aColumnIndex, aNewWidth);
			OnBeforeFixedColWidthChangeEvent(a);
			return a.NewFixedWidth;
		}

		// event returns handled result
		private bool FireL_KeyDown(int aKeyValue, bool shiftPressed, bool ctlPressed, bool altPressed) 
		{
			CXKeyEventArgs a = new CXKeyEventArgs(aKeyValue, shiftPressed, ctlPressed, altPressed);
			OnL_KeyDownEvent(a);
			return a.Handled;
		}

		private void FireL_CellSelChanged() 
		{
			FireL_CellSelChanged(CXSelectionActor.Other);
		}
		
		private void FireL_CellSelChanged(CXSelectionActor aSelActor) 
		{
			// Every selection change notification carries the actor that caused it, so listeners
			// can tell keyboard, mouse and other changes apart.
			CXCellSelectionEventArgs a = new CXCellSelectionEventArgs(aSelActor);
			OnL_CellSelChangedEvent(a);
		}

		private void OnDataTableSizeChangedEvent(EventArgs e) 
		{
			// Each raiser checks for subscribers first, so raising with no listeners does nothing.
			if (DataTableSizeChangedEvent != null) DataTableSizeChangedEvent(this, e);
		}

		private void OnEditingEndedEvent(EventArgs e) 
		{
			if (EditingEndedEvent != null) EditingEndedEvent(this, e);
		}

		private void OnCellMouseDownEvent(CXCellMouseDownEventArgs e)
		{
			if (CellMouseDownEvent != null) CellMouseDownEvent(this, e);
		}
		private void OnBeforeFixedColWidthChangeEvent (CXBeforeFixedColWidthChangeEventArgs e) 
		{
			if (BeforeFixedColWidthChangeEvent != null) BeforeFixedColWidthChangeEvent(this, e);
		}
		private void OnL_KeyDownEvent(CXKeyEventArgs e)
		{
			if (L_KeyDownEvent != null) L_KeyDownEvent(this, e);
		}
		private void OnL_CellSelChangedEvent(CXCellSelectionEventArgs e)
		{
			if (L_CellSelChangedEvent != null) L_CellSelChangedEvent(this, e);
		}		

	}

}
