/*
 * Edits one color with a WinForms control that stacks three 8-column color tables (48 fixed
 * standard colors, 16 custom slots, 8 recent slots) and a button that opens the system color
 * dialog. All three tables share the handlers set in InitColView. Finishing an edit in a table, or
 * confirming the dialog, stores the color in m_currentColor and raises ColorManSelectedEvent.
 * Moving the selection with the keyboard, or setting CurrentColor, updates m_currentColor without
 * raising the event and then moves the other tables' selections to match. L_Dispose must be called
 * explicitly: it unsubscribes the theme event and releases the tables, labels, models and the
 * custom table's context menu.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.ComponentModel;
using Microsoft.Win32;
using Valrozo.CYREZA.Ctls.Table.Model;
using Valrozo.CYREZA.Ctls.Table.UI;
using Valrozo.CYREZA.Ctls.Label;
using Valrozo.CYREZA.Ctls.ToolStrip;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Utils;

namespace Valrozo.CYREZA.Ctls.ColorEditor {
/// <summary>
/// <p>Userkontroll för att editera en färg.</p>
/// <p>Kontrollen är utformad för att fungera bra i en dialogruta med
/// FormManager FmMan.Dialog.</p>
/// </summary>
public class CXUserColorCtl : Control {
    // Egenskaper och variabler
    public const int CYREZA_COLVIEWEXT = 14; // Förstoring av uicolor-ytan i tabellerna.
    /// <summary>
    /// Layout sizes in pixels, and the slot counts of the three tables; the height properties
    /// assume 48, 16 and 8 slots fill 6, 2 and 1 rows of 8.
    /// </summary>
    private static int CYREZA_BORDERWIDTH = 2;
    private static int CYREZA_CELLSPACING = 2;
    private static int CYREZA_TABLESPACING = 12;
    private static int CYREZA_STNCOLSLISTSIZE = 48;
    private static int CYREZA_CUSTOMCOLSLISTSIZE = 16;
    private static int CYREZA_LASTCOLSLISTSIZE = 8;

    /// <summary>
    /// Set by L_Dispose so that later calls to it do nothing.
    /// </summary>
    private bool m_disposed = false;

    /// <summary>
    /// Backing delegate for ColorManSelectedEvent, invoked only through OnColorManSelected.
    /// </summary>
    private EventHandler m_colorManSelectedHandler;
    public event EventHandler ColorManSelectedEvent {
        add { m_colorManSelectedHandler += value;}
        remove { m_colorManSelectedHandler -= value;}
    }



    // Privata kontrollera för instansen
    private CXLabelWithHint m_lbhCyrezaCols;
    private CXLabelWithHint m_lbhCustomCols;
    private CXLabelWithHint m_lbhLastCols;
    private CXTableView m_tbvCyrezaCols;
    private CXColorTableTblModel m_tblModelCyrezaCols;
    private CXTableView m_tbvCustomCols;
    private CXColorTableTblModel m_tblModelCustomCols;
    private CXTableView m_tbvLastCols;
    private CXColorTableTblModel m_tblModelLastCols;
    private Button m_btnMoreCols;

    // Den nuvarande färgen.
    private Color m_currentColor;

    // Kommandon och andra element i "custom color table"s kontextmeny.
    private CXCustomColAddCmd m_cmdCustomColAdd;
  /// <summary>
  /// Receives AddCurrentColorToCustomColors requests; starts null and stays so until
  /// CustomColorHolder is set, and while it is null that method does nothing.
  /// </summary>
  private ICXCustomColorHolder m_custColHolder;

  /// <summary>
  /// Builds the custom table's context menu from a command group and is disposed in L_Dispose.
  /// </summary>
  private CXTSStripItemGroup m_lCtxMnuStrip;

  //
  // Kontrollverksamhet
  //

  public CXUserColorCtl() {
    // The styles are set before L_Init, so the child controls are created in an already
    // double-buffered, non-selectable parent.
    InitializeComponent();

    SetStyle(ControlStyles.OptimizedDoubleBuffer,true);
    SetStyle(ControlStyles.UserPaint,true);
    SetStyle(ControlStyles.AllPaintingInWmPaint,true);
    // Tabellernas tillstånd förvaltas av Kontrollen....
    SetStyle(ControlStyles.Selectable,false);

    L_Init();
  }

  /// <summary>
  /// Only the components container is released here; the child tables, models, menu and theme
  /// subscription are released by L_Dispose.
  /// </summary>
  protected override void Dispose(Boolean disposing) {
    if(disposing) {
      if(components != null)
        components.Dispose();
    }
    base.Dispose(disposing);
  }

  protected Boolean L_Disposed {
    get {return m_disposed;}
  }
  /// <summary>
  /// Releases in a fixed order: theme event, context menu, command, labels, then each table's
  /// column model, the view and its table model. A second call is a no-op because of L_Disposed.
  /// </summary>
  public virtual void L_Dispose() {
    if(!L_Disposed) {
      CXUITheme.SInst.GenControlStyleChangedEvent -= OnGenControlStyleChanged_Theme;
        // Kontextmenyerna för listorna!
        m_lCtxMnuStrip.L_Dispose();
        m_custColHolder = null;
        m_cmdCustomColAdd.L_Dispose();
        m_cmdCustomColAdd = null;

        m_lbhCyrezaCols.L_Dispose();
        m_lbhCustomCols.L_Dispose();
        m_lbhLastCols.L_Dispose();

        m_tbvCyrezaCols.ColsModel.L_Dispose();
        m_tbvCyrezaCols.ColsModel = null;
        m_tbvCyrezaCols.L_Dispose();
        m_tblModelCyrezaCols.L_Dispose();
        m_tblModelCyrezaCols = null;

        // The Opening handler is removed before the custom table is disposed, so the menu no
        // longer calls into a released control.
        if (m_tbvCustomCols.ContextMenuStrip != null) {
            // Kopplingen mellan ContextMenuStrip och kontrollen ska brytas. 
            m_tbvCustomCols.ContextMenuStrip.Opening -= OnOpening_CtxMnuStrip;
        }

        m_tbvCustomCols.ColsModel.L_Dispose();
        m_tbvCustomCols.ColsModel = null;
        m_tbvCustomCols.L_Dispose();
        m_tblModelCustomCols.L_Dispose();
        m_tblModelCustomCols = null;

        m_tbvLastCols.ColsModel.L_Dispose();
        m_tbvLastCols.ColsModel = null;
        m_tbvLastCols.L_Dispose();
        m_tblModelLastCols.L_Dispose();
        m_tblModelLastCols = null;

      // Set only at the end, so the guard flips after every release above has run.
      m_disposed = true;
    }
  }

  private void InitializeComponent()
  {
    this.components = new System.ComponentModel.Container();
  }

  private System.ComponentModel.Container components = null;

  /// <summary>
  /// Builds all child controls, adds them in tab order 0 to 6, lays them out once and then
  /// subscribes to theme changes, which L_Dispose later removes.
  /// </summary>
  private void L_Init() {
    m_lbhCyrezaCols = new CXLabelWithHint();
    m_lbhCustomCols = new CXLabelWithHint();
    m_lbhLastCols = new CXLabelWithHint();

    m_tbvCyrezaCols = new CXTableView();
    m_tblModelCyrezaCols = GetCyrezaColsModel();
    InitColView(m_tbvCyrezaCols,m_tblModelCyrezaCols);

    // The custom table must exist before AddCtxMenuCustomCols runs, because that method assigns
    // its ContextMenuStrip.
    m_tbvCustomCols = new CXTableView();
    m_tblModelCustomCols = GetCustomColsModel();
    InitColView(m_tbvCustomCols,m_tblModelCustomCols);

    m_tbvLastCols = new CXTableView();
    m_tblModelLastCols = GetLastColsModel();
    InitColView(m_tbvLastCols,m_tblModelLastCols);

    m_btnMoreCols = new Button();
    // Build the labels and buttons of the control.
    m_lbhCyrezaCols.L_Text = CXResMan.RTM.GetString("ctlColEdLblCyrezaCols");
    m_lbhCyrezaCols.Location = new Point(CYREZA_BORDERWIDTH, CYREZA_BORDERWIDTH);
    m_lbhCyrezaCols.HorAlignment = StringAlignment.Center;
    m_lbhCyrezaCols.TabIndex = 0;
    m_tbvCyrezaCols.Left = CYREZA_BORDERWIDTH;
    // Each table is sized to its DataTableSize here; CalcLayout later only moves the tables and
    // never resizes them.
    m_tbvCyrezaCols.Size = m_tbvCyrezaCols.DataTableSize;
    m_tbvCyrezaCols.GotFocus += OnGotFocus_tbvCyrezaCols;
    m_tbvCyrezaCols.TabIndex = 1;
    m_lbhCustomCols.L_Text = "custCols";
    m_lbhCustomCols.Left = CYREZA_BORDERWIDTH;
    m_lbhCustomCols.HorAlignment = StringAlignment.Center;
    m_lbhCustomCols.TabIndex = 2;
    m_tbvCustomCols.Left = CYREZA_BORDERWIDTH;
    m_tbvCustomCols.Size = m_tbvCustomCols.DataTableSize;
    m_tbvCustomCols.GotFocus += OnGotFocus_tbvCustomCols;
    m_tbvCustomCols.TabIndex = 3;
    // Add context menu items to this table.
    AddCtxMenuCustomCols();
    m_lbhLastCols.L_Text = CXResMan.RTM.GetString("ctlColEdLblLastCols");
    m_lbhLastCols.Left = CYREZA_BORDERWIDTH;
    m_lbhLastCols.HorAlignment = StringAlignment.Center;
    m_lbhLastCols.TabIndex = 4;
    m_tbvLastCols.Left = CYREZA_BORDERWIDTH;
    m_tbvLastCols.Size = m_tbvLastCols.DataTableSize;
    m_tbvLastCols.GotFocus += OnGotFocus_tbvLastCols;
    m_tbvLastCols.TabIndex = 5;
    m_btnMoreCols.Text = CXResMan.RTM.GetString("ctlColEdLblMoreCols");
    m_btnMoreCols.Left = CYREZA_BORDERWIDTH;
    m_btnMoreCols.TextAlign = ContentAlignment.MiddleCenter;
    m_btnMoreCols.Click += OnClick_btnMoreCols;
    CXUITheme.StyledElements.SetWinStyle(m_btnMoreCols);
    m_btnMoreCols.Size = CXSystemDesign.StdDialogButtonSize;
    m_btnMoreCols.GotFocus += OnGotFocus_btnMoreCols;
    m_btnMoreCols.TabIndex = 6;

    Controls.AddRange(new Control[] {
                                      m_lbhCyrezaCols,
                                      m_tbvCyrezaCols,
                                      m_lbhCustomCols,
                                      m_tbvCustomCols,
                                      m_lbhLastCols,
                                      m_tbvLastCols,
                                      m_btnMoreCols
                                    }
                      );

    // Runs at construction with the initial client size; OnResize repeats it whenever the control
    // is resized.
    CalcLayout();
    m_custColHolder = null;
    CXUITheme.SInst.GenControlStyleChangedEvent += OnGenControlStyleChanged_Theme;
  }

  /// <summary>
  /// Applies the same settings to all three tables and wires all three to OnEditingEnded_colTable
  /// and OnCellSelChangedEvent_colTable, so those handlers tell the tables apart only by sender.
  /// </summary>
  private void InitColView(CXTableView aTableView, ICXTableModel aTableModel) {
    aTableView.InitAsQuickEditTable();
    aTableView.GridLineWidth = 0;
    aTableView.HCellSpacing = CYREZA_CELLSPACING;
    aTableView.VCellSpacing = CYREZA_CELLSPACING;
    aTableView.EnsureBottomMarginGridLine = false;
    aTableView.EnsureRightMarginGridLine = false;
    aTableView.ShowColHeaderGridLine = false;
    aTableView.HotCellBorderEnabled = true;
    aTableView.HasAutoSyncColModel = false; // Fixed number of columns.
    aTableView.ColsModel = CreateColTableColsModel();
    aTableView.CellViewController = new CXColorTableTblViewController();
    aTableView.TableModel = aTableModel;
    aTableView.SelectFirstCellOnFocus = false;
    aTableView.IndependentFixedWidthCalc = true;
    aTableView.CellSelectionEnabled = true;
    aTableView.ResizeMode = ColResizeMode.ResizeOthersOff;
    // Copies the back color once; later changes reach the tables through OnBackColorChanged.
    aTableView.BackColor = BackColor;
    aTableView.EditingEndedEvent += OnEditingEnded_colTable;
    aTableView.L_CellSelChangedEvent += OnCellSelChangedEvent_colTable;
  }

  /// <summary>
  /// Gives each of the 8 columns a fixed width of 14 + 2*2 = 18 pixels, which ColTableWidth repeats
  /// as 8*18 = 144.
  /// </summary>
  private CXSimpleTableColsModel CreateColTableColsModel() {
    CXSimpleTableColsModel lColsModel = new CXSimpleTableColsModel();

    for (int i=0; i<8; i++) {
      CXTableColumn lCol = new CXTableColumn(i);
      lCol.FixedWidth = CYREZA_COLVIEWEXT + 2*CYREZA_CELLSPACING;
      lCol.HasCellDependentFixedWidth = true;
      lColsModel.addColumn(lCol);
    }

    return lColsModel;
  }

  private CXColorTableTblModel GetCyrezaColsModel() {
    // 48 standard colors, listed row by row for the 8-column table. Adding or removing colors
    // changes the row count, which CyrezaColsTableHeight assumes to be 6.
    ArrayList lList = new ArrayList(CYREZA_STNCOLSLISTSIZE);
    lList.Add(Color.FromArgb(0, 0, 0));
    lList.Add(Color.FromArgb(64, 0, 0));
    lList.Add(Color.FromArgb(128, 0, 0));
    lList.Add(Color.FromArgb(192, 0, 0));
    lList.Add(Color.FromArgb(255, 0, 0));
    lList.Add(Color.FromArgb(255, 64, 64));
    lList.Add(Color.FromArgb(255, 128, 128));
    lList.Add(Color.FromArgb(255, 192, 192));
    lList.Add(Color.FromArgb(64, 64, 64));
    lList.Add(Color.FromArgb(64, 64, 0));
    lList.Add(Color.FromArgb(128, 128, 0));
    lList.Add(Color.FromArgb(192, 192, 0));
    lList.Add(Color.FromArgb(255, 255, 0));
    lList.Add(Color.FromArgb(255, 255, 64));
    lList.Add(Color.FromArgb(255, 255, 128));
    lList.Add(Color.FromArgb(255, 255, 192));
    lList.Add(Color.FromArgb(128, 128, 128));
    lList.Add(Color.FromArgb(0, 64, 0));
    lList.Add(Color.FromArgb(0, 128, 0));
    lList.Add(Color.FromArgb(0, 192, 0));
    lList.Add(Color.FromArgb(0, 255, 0));
    lList.Add(Color.FromArgb(64, 255, 64));
    lList.Add(Color.FromArgb(128, 255, 128));
    lList.Add(Color.FromArgb(192, 255, 192));
    lList.Add(Color.FromArgb(192, 192, 192));
    lList.Add(Color.FromArgb(0, 64, 64));
    lList.Add(Color.FromArgb(0, 128, 128));
    lList.Add(Color.FromArgb(0, 192, 192));
    lList.Add(Color.FromArgb(0, 255, 255));
    lList.Add(Color.FromArgb(64, 255, 255));
    lList.Add(Color.FromArgb(128, 255, 255));
    lList.Add(Color.FromArgb(192, 255, 255));
    lList.Add(Color.FromArgb(224, 224, 224));
    lList.Add(Color.FromArgb(0, 0, 64));
    lList.Add(Color.FromArgb(0, 0, 128));
    lList.Add(Color.FromArgb(0, 0, 192));
    lList.Add(Color.FromArgb(0, 0, 255));
    lList.Add(Color.FromArgb(64, 64, 255));
    lList.Add(Color.FromArgb(128, 128, 255));
    lList.Add(Color.FromArgb(192, 192, 255));
    lList.Add(Color.FromArgb(255, 255, 255));
    lList.Add(Color.FromArgb(64, 0, 64));
    lList.Add(Color.FromArgb(128, 0, 128));
    lList.Add(Color.FromArgb(192, 0, 192));
    lList.Add(Color.FromArgb(255, 0, 255));
    lList.Add(Color.FromArgb(255, 64, 255));
    lList.Add(Color.FromArgb(255, 128, 255));
    lList.Add(Color.FromArgb(255, 192, 255));

    return new CXColorTableTblModel(lList);
  }

  /// <summary>
  /// 16 empty slots fill 2 rows of 8; CustomColors later replaces the whole list.
  /// </summary>
  private CXColorTableTblModel GetCustomColsModel() {
    ArrayList lList = new ArrayList(CYREZA_CUSTOMCOLSLISTSIZE);
    for (int i=0; i<CYREZA_CUSTOMCOLSLISTSIZE; i++)
      lList.Add(Color.Empty);

    return new CXColorTableTblModel(lList);
  }

  /// <summary>
  /// 8 empty slots fill one row; LastUsedColors and InsertAsLastColor fill it later.
  /// </summary>
  private CXColorTableTblModel GetLastColsModel() {
    ArrayList lList = new ArrayList(CYREZA_LASTCOLSLISTSIZE);
    for (int i=0; i<CYREZA_LASTCOLSLISTSIZE; i++)
      lList.Add(Color.Empty);

    return new CXColorTableTblModel(lList);
  }

  /// <summary>
  /// The command group holds the single add command; the menu is built once and reused for every
  /// right click on the custom table.
  /// </summary>
  private void AddCtxMenuCustomCols() {
        // Kontextmenyen
        CXCommandGroup lCmdGrp = new CXCommandGroup("CustomColCmds",false,false);
        m_cmdCustomColAdd = new CXCustomColAddCmd(this);
        lCmdGrp.add(m_cmdCustomColAdd);

        ContextMenuStrip lCxtMnu = new ContextMenuStrip();
        lCxtMnu.Font = Font;
      m_lCtxMnuStrip = new CXTSStripItemGroup(lCxtMnu,null,lCmdGrp, CXToolStripWinType.None);
      m_lCtxMnuStrip.BuildToolStrip(null);
        m_tbvCustomCols.ContextMenuStrip = lCxtMnu;
        // OnOpening_CtxMnuStrip recomputes the add command's enabled state each time the menu
        // opens.
        lCxtMnu.Opening += OnOpening_CtxMnuStrip;
  }
  
  //
  // Egenskaper
  //

  public Color CurrentColor {
    // Unlike InnerSetCurrentColor, this setter raises no event; it only updates the selection in
    // every table, since null excludes none.
    set {
      m_currentColor = value;
      SyncColorAndAllTablesExcept(null);
    }
    get { return m_currentColor; }
  }

  public String CustomColorListLabelText {
    set { m_lbhCustomCols.L_Text = value; }
    get { return m_lbhCustomCols.L_Text;  }
  }

  public ICXCustomColorHolder CustomColorHolder {
    set { m_custColHolder = value; }
    get { return m_custColHolder; }
  }

  /// <summary>
  /// Width is the widest of the table width (144) and two label widths. Height is 108 + 12 + 36 +
  /// 12 + 18 + 12 = 198 plus the three label heights and the button height; a 2-pixel border is
  /// then added on each side.
  /// </summary>
  public Size L_PreferredSize {
    get {
      Int32 lWidth  = ColTableWidth;
      lWidth  = Math.Max(lWidth,m_lbhCustomCols.L_PreferredSize.Width);
      lWidth  = Math.Max(lWidth,m_lbhLastCols.L_PreferredSize.Width);
      Int32 lHeight = CyrezaColsTableHeight + CYREZA_TABLESPACING
        + CustomColsTableHeight + CYREZA_TABLESPACING
        + LastColsTableHeight + CYREZA_TABLESPACING
        + m_lbhCyrezaCols.L_PreferredSize.Height
        + m_lbhCustomCols.L_PreferredSize.Height
        + m_lbhLastCols.L_PreferredSize.Height
        + m_btnMoreCols.Height;

      return new Size(lWidth + 2*CYREZA_BORDERWIDTH, lHeight + 2*CYREZA_BORDERWIDTH);
    }
  }


  public String[] CustomColors {
    set {
      // This means that if method is called with an array of to long
      // String's, the overflow is ignored!
      ArrayList lList = new ArrayList(16);
      // 16 here is the same count as CYREZA_CUSTOMCOLSLISTSIZE. A shorter array is padded with
      // Color.Empty, and entries past 16 are dropped. value must not be null.
      for (Int32 i=0;i<16;i++) {
        if (i<value.Length) {
          Color lCol = CXColorUtil.GetCxColor(value[i]);
          lList.Add(lCol);
        }
        else lList.Add(Color.Empty);
      }

      m_tblModelCustomCols.ColorList = lList;
    }
    get {
      // The array has one entry per model slot, so with the usual list it has 16 entries,
      // converted from whatever the model holds, empty slots included.
      String[] lSArray = new String[m_tblModelCustomCols.ColorList.Count];
      for (Int32 i=0; i<m_tblModelCustomCols.ColorList.Count; i++) {
        // Null entries become null strings instead of going through GetColorString.
        if (m_tblModelCustomCols.ColorList[i] != null) {
          Color lColor = (Color)m_tblModelCustomCols.ColorList[i];
          lSArray[i] = CXColorUtil.GetColorString(lColor);
        }
        else
          lSArray[i] = null;
      }
      return lSArray;
    }
  }

  internal string[] LastUsedColors {
    set {
      // This means that if method is called with an array of to long
      // String's, the overflow is ignored!
      ArrayList lList = new ArrayList(CYREZA_LASTCOLSLISTSIZE);
      // A shorter array is padded with Color.Empty up to CYREZA_LASTCOLSLISTSIZE. Extra entries
      // are dropped. value must not be null, because value.Length is read.
      for (Int32 i=0; i<CYREZA_LASTCOLSLISTSIZE; i++) {
        if (i<value.Length)
          lList.Add(CXColorUtil.GetCxColor(value[i]));
        else
          lList.Add(Color.Empty);
      }

      m_tblModelLastCols.ColorList = lList;
    }
    // Reading stops at the first empty slot, so only the leading filled colors come back; for
    // example red, blue, Empty, red returns two strings.
    get {
      ArrayList lList = new ArrayList(CYREZA_LASTCOLSLISTSIZE);
      foreach (Color lColor in m_tblModelLastCols.ColorList) {
        if (lColor.IsEmpty) break;
        lList.Add(CXColorUtil.GetColorString(lColor));
      }

      // Copies the collected strings into an array of exactly that count, which is empty when the
      // first slot is empty.
      String[] lRetArr = new String[lList.Count];
      for (Int32 i=0; i<lList.Count; i++)
        lRetArr[i] = (String)lList[i];

      return lRetArr;
    }
  }

  //
  // Layout
  //

  private void CalcLayout() {
    // Labels and the button span the client width minus both borders. Every table shares the left
    // edge of the standard table, centered with integer division: a client width 150 and table
    // width 144 give a left edge of (150-144)/2 = 3.
    Int32 lWidth = ClientRectangle.Width-2*CYREZA_BORDERWIDTH;

    // Standardfärgerna ligger alltid centrerade horisontellt.
    Int32 lLeft = (Int32)Math.Ceiling((double)((ClientRectangle.Width-m_tbvCyrezaCols.Width)/2));
    m_lbhCyrezaCols.Size = new Size(lWidth, m_lbhCyrezaCols.L_PreferredSize.Height);
    // Each section stacks downward from lTop: label, table, then 12 pixels of spacing before the
    // next label.
    Int32 lTop = CYREZA_BORDERWIDTH + m_lbhCyrezaCols.Height;
    m_tbvCyrezaCols.Location = new Point(lLeft, lTop);
    lTop += m_tbvCyrezaCols.Height + CYREZA_TABLESPACING;

    m_lbhCustomCols.Top = lTop;
    m_lbhCustomCols.Size = new Size(lWidth, m_lbhCustomCols.L_PreferredSize.Height);
    lTop += m_lbhCustomCols.Height;
    m_tbvCustomCols.Location = new Point(lLeft, lTop);
    lTop += m_tbvCustomCols.Height + CYREZA_TABLESPACING;

    m_lbhLastCols.Top = lTop;
    m_lbhLastCols.Size = new Size(lWidth, m_lbhLastCols.L_PreferredSize.Height);
    lTop += m_lbhLastCols.Height;
    m_tbvLastCols.Location = new Point(lLeft, lTop);
    lTop += m_tbvLastCols.Height + CYREZA_TABLESPACING;

    // The button sits below the recent-colors table, after its trailing spacing, and takes the
    // label width; its height stays as set in L_Init.
    m_btnMoreCols.Top = lTop;
    m_btnMoreCols.Width = lWidth;
  }

  /// <summary>
  /// Each of the 8 columns is CYREZA_COLVIEWEXT plus cell spacing on both sides: 8*(14+2*2) = 144
  /// pixels. This must match the FixedWidth set in CreateColTableColsModel.
  /// </summary>
  private Int32 ColTableWidth    {get {return 8*CYREZA_COLVIEWEXT + 8*2*CYREZA_CELLSPACING;}}
  /// <summary>
  /// Heights follow the same 18-pixel row pitch: 6 rows give 108, 2 rows give 36, 1 row gives 18.
  /// </summary>
  private Int32 CyrezaColsTableHeight  {get {return 6*CYREZA_COLVIEWEXT + 6*2*CYREZA_CELLSPACING;}}
  private Int32 CustomColsTableHeight  {get {return 2*CYREZA_COLVIEWEXT + 2*2*CYREZA_CELLSPACING;}}
  private Int32 LastColsTableHeight {get {return 1*CYREZA_COLVIEWEXT + 1*2*CYREZA_CELLSPACING;}}

  // Add a color as a "last color"
  internal void InsertAsLastColor(Color aCol) {
    // Empty colors are ignored, so the recent-colors table only receives real colors from this
    // call.
    if (!aCol.IsEmpty)
      m_tblModelLastCols.InsertHistorically(aCol);
  }

  // Add current color to the custom color table.
    internal void AddCurrentColorToCustomColors() {
    // Nothing happens without a holder or with an empty current color; otherwise the color is
    // passed to the holder as a string from CXColorUtil.GetColorString.
    if ((m_custColHolder != null) && !m_currentColor.IsEmpty) {
      Boolean lSucc = m_custColHolder
        .AddCustomColor(CXColorUtil.GetColorString(m_currentColor));
    }
  }

  //
  // Privata metoder
  //

  // Invärtes rutin för att ställa in aktuell färg och meddela lyssnarna
  // att en färg har valts.
  private void InnerSetCurrentColor(Color aCol) {
    // The tables are not resynced here; the table the color came from already shows it, and a
    // dialog color leaves the selections as they were.
    m_currentColor = aCol;

      OnColorManSelected(EventArgs.Empty);
  }

  // Synkar tabellernas selektion med aktuell färg. Rutinen används från set-metoden
  // för egenskapen CurrentColor och då användaren ändrar selektionen i en tabell
  // med tangentbordet; den tabellen lämnas då orörd.
  private void SyncColorAndAllTablesExcept(CXTableView anExcTable) {
    // Leta upp och försök synka selektionerna i de olika tabellerna efter aktuell färg.
    // Tabeller som inte innehåller färgen får sin selektion rensad.
    Boolean lClrCyreza = true;
    Boolean lClrCustom = true;
    Boolean lClrLast = true;

    // With an empty current color nothing is looked up, so every non-excluded table keeps its
    // clear flag and is cleared below.
    if (!m_currentColor.IsEmpty) {
      Point lPos = Point.Empty;

      // The excluded table is skipped both here and in the clearing step, so its own selection is
      // left as the user set it.
      if (anExcTable != m_tbvCyrezaCols) {
        lPos = m_tblModelCyrezaCols.GetPosition(m_currentColor);
        // A negative X from GetPosition means the color is not in this table; for example a color
        // at X=2, Y=1 selects row 1, column 2.
        if (lPos.X >= 0) {
          lClrCyreza = false;
          // The selection is moved only when the anchor differs, which avoids redundant selection
          // changes and hot-cell updates.
          if (lPos.X != m_tbvCyrezaCols.ColSelectionModel.AnchIndex ||
                      lPos.Y != m_tbvCyrezaCols.RowSelectionModel.AnchIndex) {
            // Passing Other instead of Keyboard means that, if this raises L_CellSelChangedEvent,
            // OnCellSelChangedEvent_colTable ignores it and does not sync again.
            m_tbvCyrezaCols.ChangeSelectionWithHotCellSync(lPos.Y,lPos.X,false,false,CXSelectionActor.Other);
          }
        }
      }

      if (anExcTable != m_tbvCustomCols) {
        lPos = m_tblModelCustomCols.GetPosition(m_currentColor);
        if (lPos.X >= 0) {
          lClrCustom = false;
          if (lPos.X != m_tbvCustomCols.ColSelectionModel.AnchIndex ||
                      lPos.Y != m_tbvCustomCols.RowSelectionModel.AnchIndex) {
            m_tbvCustomCols.ChangeSelectionWithHotCellSync(lPos.Y,lPos.X,false,false,CXSelectionActor.Other);
          }
        }
      }

      if (anExcTable != m_tbvLastCols) {
        lPos = m_tblModelLastCols.GetPosition(m_currentColor);
        if (lPos.X >= 0) {
          lClrLast = false;
          if (lPos.X != m_tbvLastCols.ColSelectionModel.AnchIndex ||
                      lPos.Y != m_tbvLastCols.RowSelectionModel.AnchIndex) {
            m_tbvLastCols.ChangeSelectionWithHotCellSync(lPos.Y,lPos.X,false,false,CXSelectionActor.Other);
          }
        }
      }
    }

    // A color found in one table still clears the tables that do not contain it, so at most the
    // matching tables show a selection.
    if (lClrCyreza && anExcTable != m_tbvCyrezaCols) {
      m_tbvCyrezaCols.ClearSelection();
      m_tbvCyrezaCols.UnsetHotCell();
    }

    if (lClrCustom && anExcTable != m_tbvCustomCols) {
      m_tbvCustomCols.ClearSelection();
      m_tbvCustomCols.UnsetHotCell();
    }

    if (lClrLast && anExcTable != m_tbvLastCols) {
      m_tbvLastCols.ClearSelection();
      m_tbvLastCols.UnsetHotCell();
    }
  }

  //
  // Event Handlers
  //

  protected override void OnResize(EventArgs e) {
    // Base handling runs first so ClientRectangle already has the new size when CalcLayout reads
    // it.
    base.OnResize(e);
    CalcLayout();
  }

  protected override void OnBackColorChanged(EventArgs e) {
    base.OnBackColorChanged(e);
    // It is possible that this event is called while the
    // Controls are being intialized,so...
    if (m_tbvCyrezaCols != null) {
      m_tbvCyrezaCols.BackColor = BackColor;
    }
    if (m_tbvCustomCols != null) {
      m_tbvCustomCols.BackColor = BackColor;
    }
    if (m_tbvLastCols != null) {
      m_tbvLastCols.BackColor = BackColor;
    }
  }

  protected override void OnFontChanged(EventArgs e) {
    base.OnFontChanged(e);
    // It is possible that this event is called while the
    // Controls are being intialized,so...
    // Transfer changes to the custom table's context menu.
    if (m_tbvCustomCols != null && m_tbvCustomCols.ContextMenuStrip != null) {
      // Keeps the custom table's menu font matched to the control font, as set once in
      // AddCtxMenuCustomCols.
      m_tbvCustomCols.ContextMenuStrip.Font = Font;
    }
  }

  /**
   * Aktiveras då knappen för fler färger klickas. Visar systemets dialogruta
   * för färgval och väljer den färg användaren anger där.
   */
  private void OnClick_btnMoreCols(Object sender, EventArgs e) {
    // A new dialog is created per click and disposed at the end whether or not the user confirms.
    System.Windows.Forms.ColorDialog lcd = new System.Windows.Forms.ColorDialog();
    if (!m_currentColor.IsEmpty)
      lcd.Color = m_currentColor;
    lcd.FullOpen = true;
    // Custom colors come from CXSystemDesign and are written back there on OK, so every dialog
    // opened this way starts with the colors last saved.
    lcd.CustomColors = CXSystemDesign.CustomColorDialogColors;

    // The dialog is owned by the application's start window, not by this control.
    DialogResult lDRes = lcd.ShowDialog(CXWinApplication.CurrentApplication.StartWindow);
    if (lDRes == DialogResult.OK) {
      // Raises ColorManSelectedEvent with the chosen color; the tables are not synced, so a chosen
      // color that also sits in a table is not selected there.
      InnerSetCurrentColor(lcd.Color);
      // Remember the custom colors in every dialog instance.
      CXSystemDesign.CustomColorDialogColors = lcd.CustomColors;
    }
    lcd.Dispose();
  }

  private void OnEditingEnded_colTable(object sender, EventArgs e) {
    // Stays Color.Empty when the sender is not a CXTableView or the anchor cell holds null, and
    // the event is then raised with an empty color.
    Color lNewCol = Color.Empty;

    CXTableView lColTable = sender as CXTableView;
    if (lColTable != null) {
      // The finished cell is taken as the anchor of the row and column selection models.
      Object lObj = lColTable.TableModel.l_getValue(lColTable.RowSelectionModel.AnchIndex,lColTable.ColSelectionModel.AnchIndex);
      if (lObj != null)
        lNewCol = (Color)lObj;
    }

    // Publicera den nyvalda färgen på sedvanligt sätt.
    InnerSetCurrentColor(lNewCol);
  }

  /**
   * Fångar upp tangentbordsinitierade ändringar av selektionen i tabellerna.
   * Aktuell färg sätts utan att eventet för vald färg skickas, och övriga
   * tabeller synkas med den nya färgen.
   */
  private void OnCellSelChangedEvent_colTable(object sender, CXCellSelectionEventArgs aCSea) {
    // Only keyboard moves are handled; selections made by SyncColorAndAllTablesExcept use Other
    // and are ignored here.
    if (aCSea.SelectionActor == CXSelectionActor.Keyboard) {
       Color lNewCol = Color.Empty;

      CXTableView lColTable = sender as CXTableView;
      if (lColTable != null) {
          Object lObj = lColTable.TableModel.l_getValue(lColTable.RowSelectionModel.AnchIndex,lColTable.ColSelectionModel.AnchIndex);
          if (lObj != null)
            lNewCol = (Color)lObj;
      }

      // Set directly rather than through CurrentColor, so no event is raised and the source table
      // can be excluded from the sync.
      m_currentColor = lNewCol;
      SyncColorAndAllTablesExcept(lColTable);
    }
  }

  private void OnOpening_CtxMnuStrip(object sender,CancelEventArgs e) {
    // Clears the hot cell of the custom table when its menu opens.
    m_tbvCustomCols.UnsetHotCell();

    // Sätta tillstånd (aktiv/grå) för kommandot att lägga till färg.
    m_cmdCustomColAdd.setEnabled(!m_currentColor.IsEmpty && m_tblModelCustomCols.HasEmptySlots);
  }

  /// <summary>
  /// Exactly one label draws a focus rectangle, the one above the focused table.
  /// </summary>
  private void OnGotFocus_tbvCyrezaCols(object obj, EventArgs ev) {
    m_lbhCyrezaCols.DrawFocusRect = true;
    m_lbhCustomCols.DrawFocusRect = false;
    m_lbhLastCols.DrawFocusRect = false;
  }

  private void OnGotFocus_tbvCustomCols(object obj, EventArgs ev) {
    m_lbhCyrezaCols.DrawFocusRect = false;
    m_lbhCustomCols.DrawFocusRect = true;
    m_lbhLastCols.DrawFocusRect = false;
  }

  private void OnGotFocus_tbvLastCols(object obj, EventArgs ev) {
    m_lbhCyrezaCols.DrawFocusRect = false;
    m_lbhCustomCols.DrawFocusRect = false;
    m_lbhLastCols.DrawFocusRect = true;
  }

  /// <summary>
  /// The button has no label, so focusing it clears all three focus rectangles.
  /// </summary>
  private void OnGotFocus_btnMoreCols(Object sender, EventArgs e) {
     m_lbhCyrezaCols.DrawFocusRect = false;
    m_lbhCustomCols.DrawFocusRect = false;
    m_lbhLastCols.DrawFocusRect = false;
  }

  private void OnGenControlStyleChanged_Theme(object sender,EventArgs e) {
    // Reapplies the window style so the button follows a theme change made while the control is
    // open.
    CXUITheme.StyledElements.SetWinStyle(m_btnMoreCols);
  }
  
  private void OnColorManSelected(EventArgs e) {
      // The null check skips the call when no listener is subscribed.
      if (m_colorManSelectedHandler != null) {
        m_colorManSelectedHandler(this,e);
      }
  }
}
}
