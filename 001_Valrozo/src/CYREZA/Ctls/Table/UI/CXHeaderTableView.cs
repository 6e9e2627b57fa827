/*
 * Shows a table's column header as a one-row table view that is not selectable, has no hot-cell
 * border, no row or column selection and no editors. Each header cell's renderer comes from its
 * column: the column's own header renderer first, then a lazily created shared sortable renderer
 * if the column is sortable, then the type default. When the view sits inside a CXHeader, focus
 * requests go to that header's table. Column width changes are pushed to the data table before the
 * header repaints. Each paint finishes by drawing the two top corner pixels in the parent's back
 * color.
 */
using Valrozo.CYREZA;
using Valrozo.CYREZA.Ctls.Table.UI.Renderer;
using Valrozo.CYREZA.Ctls.Table.UI.Editor;
using Valrozo.CYREZA.Ctls.Table.Model;

using System;
using System.Windows.Forms;
using System.Drawing;

namespace Valrozo.CYREZA.Ctls.Table.UI
{
  ///<summary>
  ///Repräsentiert den Tabellenspaltenkopf mit einer einzigen Tabellenzeile.
  ///</summary>
  public class CXHeaderTableView : CXTableView
  {
    ///<summary>
    ///Zeigt, ob ein Focusrechteck gezeichnet werden soll
    ///</summary>
    private bool m_drawFocusRectFlag;
    ///<summary>
    ///Wird ins Spaltenkopf-Rendererarray eingesetzt
    ///</summary>
    private CXSortableHdrCellRenderer m_sortCellRend;
    
    ///<summary>
    ///Wird ins Spaltenkopf-Hot-Rendererarray eingesetzt
    ///</summary>
    private CXSortableHdrCellRenderer m_sortHotCellRend;    

    /// <summary>
    /// Standardkonstruktor
    /// </summary>
    public CXHeaderTableView() : this(null, null, null, null)
    {
    }

    #region IContainer
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    #endregion

    /// <summary>
    /// All four models go unchanged to the base table view, and the parameterless constructor
    /// passes null for each.
    /// </summary>
    public CXHeaderTableView(ICXTableModel aTableModel, ICXTableColsModel aColsModel, ICXListSelectionModel aRowSelModel, ICXListSelectionModel aColSelModel)
      : base(aTableModel, aColsModel, aRowSelModel, aColSelModel)
    {
      // Turning off Selectable keeps the header from taking focus by itself, so focus stays with
      // the data table.
      SetStyle(ControlStyles.Selectable, false);

      // The components container is created before L_Init, which then overrides the base view's
      // behaviour flags.
      InitializeComponent();
      L_Init();
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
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
    /// The base view is released first, then the two sortable renderers, which exist only if a
    /// sortable column was drawn.
    /// </summary>
    public override void L_Dispose()
    {
      base.L_Dispose();

      if (m_sortCellRend != null)
      {
        m_sortCellRend.L_Dispose();
        // Nulling the field lets the lazy getter build a fresh renderer if a cell is painted after
        // this call.
        m_sortCellRend = null;
      }

      if (m_sortHotCellRend != null)
      {
        m_sortHotCellRend.L_Dispose();
        m_sortHotCellRend = null;
      }
    }

    #region Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
    }
    #endregion

    private void L_Init()
    {
      HotCellBorderEnabled = false;
   
      RowSelectionEnabled = false;
      ColumnSelectionEnabled = false;
      m_drawFocusRectFlag = false;
      m_sortCellRend = null;
      m_sortHotCellRend = null;
    }


    /// <summary>
    /// A single object-typed default renderer covers every column type, since any column type falls
    /// back to it.
    /// </summary>
    protected override object[] getNewDefaultRenderers()
    {      
      object[] vDefaultTableRenderer = {new CXDefaultCellRenderer(typeof(object))};
      return vDefaultTableRenderer;
    }

    /// <summary>
    /// No default editors, which matches GetCellEditor always returning null.
    /// </summary>
    protected override object[] getNewDefaultEditors()
    {
      object[] vDefaultTableEditor = {};
      return vDefaultTableEditor;
    }  

    #region Wizard-Generated Methods and Properties
    internal bool DrawFocusRect
    {
      get
      {
        return m_drawFocusRectFlag;
      }
      set
      {
        m_drawFocusRectFlag = value;
        // Only column 0 is repainted, so the focus rectangle is expected only in the first header
        // cell.
        invalidateColumn(0);
      }
    }

    
    /// <summary>
    /// All sortable columns without their own header renderer share this one instance, created on
    /// first use.
    /// </summary>
    private CXSortableHdrCellRenderer SortCellRenderer
    {
      get
      {
        if (m_sortCellRend == null)
          m_sortCellRend = new CXSortableHdrCellRenderer(typeof(string));

        return m_sortCellRend;
      }
    }

    private CXSortableHdrCellRenderer SortHotCellRenderer
    {
      get
      {
        if (m_sortHotCellRend == null)
          m_sortHotCellRend = new CXSortableHdrCellRenderer(typeof(string));

        return m_sortHotCellRend;
      }
    }

    #endregion

    /// <summary>
    /// Without a CXHeader parent, focus is handled by the base view as for any table view.
    /// </summary>
    protected override void L_Focus()
    {
      CXHeader vLocatedHeader = Parent as CXHeader;
      if (vLocatedHeader != null)
      {
        vLocatedHeader.Table.L_Focus();
      }
      else
      {
        base.L_Focus();
      }
    }
    

    /// <summary>
    /// Order of choice: the column's HeaderCellRenderer, then the shared sort renderer if
    /// IsSortable, then the renderer registered for the column type. With no column model, the type
    /// default is used at once.
    /// </summary>
    protected override ICXTableCellRenderer GetCellRenderer(int aRowIndex, int aColumnIndex)
    {
      ICXTableCellRenderer vCellRend = null;     
      if (ColsModel != null)
      {
        vCellRend = ColsModel[aColumnIndex].HeaderCellRenderer;
        if (vCellRend == null && ColsModel[aColumnIndex].IsSortable)
          vCellRend = SortCellRenderer;
      }

      if (vCellRend == null)
        vCellRend = getDefaultRenderer(getColumnType(aColumnIndex), DefaultRenderersByType);
      return vCellRend;
    }

    /// <summary>
    /// Same order as GetCellRenderer, but it reads DisplayHeaderCellRenderer and falls back to the
    /// hot-cell defaults by type.
    /// </summary>
    protected override ICXTableCellRenderer GetHotCellCellRenderer(int aRowIndex, int aColumnIndex)
    {
      ICXTableCellRenderer vHotCellRend = null;      
      if (ColsModel != null)
      {
        vHotCellRend = ColsModel[aColumnIndex].DisplayHeaderCellRenderer;        
        if (vHotCellRend == null && ColsModel[aColumnIndex].IsSortable)
          vHotCellRend = SortHotCellRenderer;
      }

      if (vHotCellRend == null)
        vHotCellRend = getDefaultRenderer(getColumnType(aColumnIndex), DefaultHotCellRenderersByType);
      return vHotCellRend;
    }

    //Der Spaltenkopf unterstützt keine Editors
    protected override ICXCellEditor GetCellEditor(int aRowIndex, int aColumnIndex)
    {
      ICXCellEditor vCellEditor = null;     

      return vCellEditor;
    }     


    #region accessing relevant colors from source table view

    /// <summary>
    /// Background color of cell at given table location. Returns control background color if not set.
    /// </summary>
    /// <param name="aRow"></param>
    /// <param name="aCol"></param>
    /// <returns></returns>
    public override Color GetCellBackColor(int aRow, int aCol)
    {
      // Row and column are ignored, so every header cell gets the same color: CellBackColor if
      // set, else the control's BackColor.
      Color vColor = CellBackColor;
      if (vColor.IsEmpty) vColor = BackColor;
      return vColor;
    }

    /// <summary>
    /// Foreground Color of cell at given table location. Returns control forecolor.
    /// </summary>
    /// <param name="aRow"></param>
    /// <param name="aCol"></param>
    /// <returns></returns>
    public override Color GetCellForeColor(int aRow, int aCol)
    {
      return ForeColor;
    }
    #endregion

    protected override void OnColPropertyChanged(Object sender, CXColPropertyChangedEventArgs ea)
    {
      // Changes raised by this view itself are skipped.
      if (!(sender == this))
      {
        CXTableColumn vTblColumn = sender as CXTableColumn;        
        if (vTblColumn != null)
        {
          int columnIndex = ColsModel.IndexOf(vTblColumn);
          // StartsWith also catches any property name that only begins with "Width". The data
          // table is resynced before the repaint so that body and header columns line up.
          if (ea.PropertyName.StartsWith("Width"))
          {            //synchronize the data table width with the header columns
            SynchDataTableWidth();            
            InvalidateAllColumns(columnIndex);
          }
          else
          {
            invalidateColumn(columnIndex);
          }                    
        }
      }
    }

    #region Line drawing for parent table
    protected override void OnPaint(PaintEventArgs pe)
    {
      base.OnPaint(pe);

      // With no parent there is no background color to blend with, so the corners are left as
      // drawn.
      if (Parent != null)
      {        
        using (Pen vPen = new Pen(Parent.BackColor))
        {
          // Each line is one pixel long and ends on a top corner pixel, (0,0) and (Width-1,0),
          // painting it in the parent's color. This makes the header's top corners blend into the
          // parent's background.
          pe.Graphics.DrawLine(vPen, new Point(-1, -1), new Point(0, 0));
          pe.Graphics.DrawLine(vPen, new Point(ClientRectangle.Width, -1), new Point(ClientRectangle.Width - 1, 0));
        }
      }
    }
    #endregion
  }
}
