/*
 * Renders a table header cell that draws an up or down arrow next to its text when the column is
 * sorted, and toggles the sort when clicked. Preferred size, tooltip and painting all account for
 * the arrow's width plus a spacing that depends on whether the cell text is empty. L_Prepare sets
 * hot-cell colors, and L_PaintContent then narrows the text area, underlines a hot cell and places
 * the arrow right after the text. Clicking reads the sort order from the header's table model and
 * sets it to ascending or descending.
 */
namespace Valrozo.CYREZA.Ctls.Table.UI.Renderer
{
  using System;
  using System.Text;
  using System.Windows.Forms;
  using System.Drawing;
  //..
  using Valrozo.CYREZA.Theme;
  using Valrozo.CYREZA.Ctls.Table.Model;
  using Valrozo.CYREZA.Utils;
  
  /// <summary>
  /// <b>Purpose       :</b> Render a cell of a TableView-HEADER-with a sortorder-indicator.
  /// 
  /// <p><b>Client-View :</b> Contains the renderer-implementation.
  /// </p><p><b>Layer      :</b> Ctls.Table.UI.Renderer.
  /// </p>
	/// </summary>
  //------------------------
  public class CXSortableHdrCellRenderer : CXDefaultCellRenderer
  {
    /// <summary>
    /// warum extra-definiert: erweitert um Platz fuer die Sortierungsanzeige.
    /// </summary>
    private const int STN_IMAGESPACING_EMPTYTEXT = 1;
    /// <summary>
    /// With text, the arrow gets 8 px on its left and 4 px on its right, 12 px in total. With empty
    /// text it gets 1 px on each side, 2 px in total.
    /// </summary>
    private const int STN_IMAGESPACINGLEFT_FILLEDTEXT = 8;
    private const int STN_IMAGESPACINGRIGHT_FILLEDTEXT = 4;
    
    /// <summary>
    /// Konstruktor
    /// </summary>
    public CXSortableHdrCellRenderer (Type aReferredType) : base(aReferredType)
    {
      // Standard double-click handling is turned off, so a quick second click also goes through
      // the click path.
      this.SetStyle(ControlStyles.StandardDoubleClick, false);

      L_Init();
    }
    
    //---------
    /// <summary>
    /// Dispose
    /// </summary>
    protected override void Dispose (bool disposing)
    {
      if (disposing)
      {
      }
      base.Dispose (disposing);
    }
    
    //---------
    /// <summary>
    /// L_Dispose
    /// </summary>
    public override void L_Dispose ()
    {
      if (!L_IsDisposed)
      {
        base.L_Dispose();
      }
    }

    //---------
    /// <summary>
    /// L_Init
    /// </summary>
    private void L_Init ()
    {
    }
    
    //---------
    /// <summary>
    /// Clone
    /// </summary>
    /// <returns>a clone</returns>
    public override object Clone ()
    {
      // The clone is built with the same ReferredType, and any further state is then copied by
      // CloneContent.
      CXSortableHdrCellRenderer clone = new CXSortableHdrCellRenderer(this.ReferredType);
      this.CloneContent(clone);
      return clone;
    }
    
    //---------
    /// <summary>
    /// CloneContent
    /// </summary>
    protected override void CloneContent (CXGenCellRenderer aGenCellRend)
    {
      base.CloneContent(aGenCellRend);
    }
    
    //---------
    /// <summary>
    /// GetSortOrderImageWidth
    /// </summary>
    /// <returns>width</returns>
    public static int GetSortOrderImageWidth ()
    {
      // The width is the down-arrow image width plus 1 px.
      return CXUITheme.Images.SmallDownControlDark.Width + 1;
    }

    //---------
    /// <summary>
    /// L_PreferredSize
    /// </summary>
    /// <returns>size</returns>
    public override Size L_PreferredSize
    {
      get
      {
        // Height grows by 2 px. Width always reserves room for the arrow, whether or not the
        // column is sorted. For example, a base width of 60 with text gives 60 + arrow width + 12.
        Size workingSize = base.L_PreferredSize;
        workingSize.Height = workingSize.Height + 2;
        workingSize.Width  = workingSize.Width  + CXUITheme.Images.SmallDownControlDark.Width + this.TotalImageSpacing;
        return workingSize;
      }
    }
    
    //---------
    private int TotalImageSpacing
    {
      get
      {
        // A null or empty Text yields 2; any other text yields 12, matching the constants above.
        if ((Text == null) || (Text.Length == 0))
          return STN_IMAGESPACING_EMPTYTEXT + STN_IMAGESPACING_EMPTYTEXT; 
        else
          return STN_IMAGESPACINGLEFT_FILLEDTEXT + STN_IMAGESPACINGRIGHT_FILLEDTEXT; 
      }
    }
    
    //---------
    private int ImageSpacingLeft
    {
      get
      {
        // This value is only the gap between the text and the arrow, and it is used for the
        // arrow's x position in L_PaintContent.
        if ((Text == null) || (Text.Length == 0))
          return STN_IMAGESPACING_EMPTYTEXT;
        else
          return STN_IMAGESPACINGLEFT_FILLEDTEXT;
      }
    }
    
    //---------
    /// <summary>
    /// GetToolTipText
    /// </summary>
    /// <returns>tooltip text</returns>
    protected override string GetToolTipText()
    {
			// Column 0 gets a fixed resource tooltip instead of the text-overflow check.
			if (CurrColumn == 0) // Sort-Removal-Col
			{
        return CXResMan.RTM.GetString("ctlTblHistorySortToolTip");
			}
			else
			{
        // The full text is returned as a tooltip only when it does not fit. The available width is
        // the client width, minus the arrow area if the column is sorted; null (no tooltip) is
        // returned when the preferred text width fits.
        int availableWidth = this.GetClientRectangle().Width;
        if (TableView.ColsModel [CurrColumn].CurrentSortOrder != CXTableColumn.SortOrder.None)
        {
          availableWidth = availableWidth - CXUITheme.Images.SmallDownControlDark.Width - this.TotalImageSpacing;
        }
        if (availableWidth < L_PreferredTextSize.Width)
          return Text;
        else
          return null;
			}
    }

    //---------
    /// <summary>
    /// Put the colors from the model in the renderer-content-
    /// variables.
    /// </summary>
    /// <param name="aRowIndex">may be 0 for column headers.</param>
    public override void L_Prepare(CXTableView aTableView,
        int aRowIndex,
        int aColumnIndex,
        bool isHotCell)
    {
      // The base class fills in the normal colors first, and a hot cell then overrides both back
      // and fore color.
      base.L_Prepare(aTableView, aRowIndex, aColumnIndex, isHotCell);
      if (this.IsHotCell)
      {
        BackColor = CXUITheme.Colors.ControlLittleWin;
        ForeColor = CXUITheme.Colors.ControlText.Value;
      }
    }
    
    //---------
    /// <summary>
    /// L_PaintContent
    /// </summary>
    protected override void L_PaintContent(Graphics aGrfx, Rectangle aRect)
    {
      // A copy is made so the text area can be narrowed while aRect keeps the full cell bounds for
      // the underline and arrow position.
      Rectangle luRect = new Rectangle(aRect.Location, aRect.Size);
      if (TableView.ColsModel [CurrColumn].CurrentSortOrder != CXTableColumn.SortOrder.None)
      {
        luRect.Width = luRect.Width - CXUITheme.Images.SmallDownControlDark.Width - this.TotalImageSpacing;
      }
      base.L_PaintContent(aGrfx, luRect);
      if (this.IsHotCell)
      {
        int cellSpacing = this.TableView.HCellSpacing;
        // A hot cell is underlined with two lines, at Bottom and Bottom-1. Both are widened by
        // HCellSpacing on each side to also cover the gaps between cells.
        aGrfx.DrawLine(CXUITheme.Pens.Highlight, aRect.X - cellSpacing, aRect.Bottom,    aRect.Right + cellSpacing, aRect.Bottom);
        aGrfx.DrawLine(CXUITheme.Pens.HighlightMinWin,
                                                 aRect.X - cellSpacing,
                                                 aRect.Bottom - 1,
                                                 aRect.Right + cellSpacing,
                                                 aRect.Bottom - 1);
      }
      if (TableView.ColsModel[CurrColumn].CurrentSortOrder != CXTableColumn.SortOrder.None)
      {
        Image imgSortOrder = null;
        // Asc shows the up arrow; every other non-None order shows the down arrow.
        if (TableView.ColsModel[CurrColumn].CurrentSortOrder == CXTableColumn.SortOrder.Asc)
        {
          imgSortOrder = CXUITheme.Images.SmallUpControlDark;
        }
        else
        {
          imgSortOrder = CXUITheme.Images.SmallDownControlDark;
        }
        // The arrow follows the drawn text, capped at the text area width. For example, X 10, text
        // 50, area 80 and non-empty text give x = 10 + 50 + 8 = 68.
        int width = Math.Min(L_PreferredTextSize.Width, luRect.Width);
        int x = aRect.X + width + ImageSpacingLeft;
        // Both halves use integer division before the 2 px upward shift. For example, a cell
        // height of 20 and an image height of 8 give 10 - 4 - 2 = 4, so y = Y + 4.
        int y = aRect.Y + (int) Math.Ceiling((double) (aRect.Height /2 - imgSortOrder.Height / 2)) - 2;
        CXImageUtil.DrawUnscaledImage(aGrfx, imgSortOrder, x, y);
      }
    }
    
    //---------
    /// <summary>Provide the requested history-order etc.</summary>
    /// <param name="e">the click-argument.</param>
    /// 
    protected override void OnClick(EventArgs e)
    {
      base.OnClick (e);
      // These casts require the cell to live in a CXHeaderTableView whose Parent is a CXHeader;
      // otherwise an InvalidCastException is thrown.
      CXHeaderTableView hdrTableView = (CXHeaderTableView) TableView;
      CXHeader header = (CXHeader) hdrTableView.Parent;
      ICXTableModel tableModel = header.Table.TableModel;
      ICXTableColsModel colsModel = TableView.ColsModel;
      // The current order comes from the table model. None and Desc become Asc, and Asc becomes
      // Desc, so clicking cycles between the two sorted states and never returns to None.
      switch (tableModel.GetSortOrder (CurrColumn))
      {
        case CXTableColumn.SortOrder.None:
        case CXTableColumn.SortOrder.Desc:
          tableModel.SortColumn (CurrColumn, CXTableColumn.SortOrder.Asc);
          break;
        case CXTableColumn.SortOrder.Asc:
          tableModel.SortColumn (CurrColumn, CXTableColumn.SortOrder.Desc);
          break;
      }
    }
  }
}
