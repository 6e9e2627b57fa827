/*
 * Prints the globalization editor's translation table by specializing a base table printer. The
 * constructors store an optional header value for the translation column, then call L_Init. The
 * overridden hooks install a globalization cell view controller, build the four translation
 * columns after the base columns, and set spacing and width rules. When no header value was given,
 * the translation column gets a header formatted from the editor's column-name template. Disposal
 * clears the stored header reference before the base printer is disposed.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Ctls.Table.Model;
using Valrozo.CYREZA.Theme;

using Valrozo.Print.DataObject;

using Valrozo.Ctls.Globalization.Editor;

namespace Valrozo.Ctls.DesPage.Edit.Globalization
{
  /// <summary>
  /// 打印全球化编辑器中的翻译表格
  /// </summary>
  public class GlobalizeEditorTablePrinter : CyrezaTablePrinter
  {
    #region Attributes

    /// <summary>
    /// 翻译列的表头值，为null时使用默认的列名
    /// </summary>
    private object m_colCultTranslHdrVal = null;

    #endregion
    #region Public interface

    public GlobalizeEditorTablePrinter( ICXTableModel aTableModel, Font aFont )
      : base( aTableModel, aFont )
    {
      // A null header value makes FillColsModel fall back to the formatted default translation
      // column header.
      m_colCultTranslHdrVal = null;
      L_Init();
    }
    public GlobalizeEditorTablePrinter( ICXTableModel aTableModel, 
      Font aFont, object aColCultTranslHdrVal )
      : base( aTableModel, aFont )
    {
      // A non-null value is used verbatim as the translation column header, whatever its type.
      m_colCultTranslHdrVal = aColCultTranslHdrVal;
      L_Init();
    }
    #endregion
    #region Utilities

    protected override void L_Init()
    {
      base.L_Init();
    }
    protected override void SetTableViewController()
    {
      PrintTable.BasicDataView.CellViewController 
        = new GlobalizeTableViewController();
    }
    /// <summary>
    /// Base columns are added first, then Id, TranslID, DefLangText and TranslText in that order,
    /// each keyed by its GLOBTableCols value.
    /// </summary>
    protected override void FillColsModel( CXSimpleTableColsModel aColsModel )
    {
      base.FillColsModel( aColsModel );
      CXTableColumn col;
      // 固定列
      col = new CXTableColumn( (int)GLOBTableCols.Id );
      col.FixedWidth = 1;
      col.BackColor = CXUITheme.Colors.GetWinLittleControl( true );
      aColsModel.addColumn( col );
      // 翻译ID
      col = new CXTableColumn( (int)GLOBTableCols.TranslID );
      col.MinWidth = 50;
      col.HeaderValue = CXResMan.RM.GetString( "tWinGlobPgColLblTranslID" );
      col.BackColor = CXUITheme.Colors.GetWinLittleControl( true );
      col.ForeColor = CXUITheme.Colors.GetControlTextNormal( true );
      aColsModel.addColumn( col );
      // 基本语言码
      col = new CXTableColumn( (int)GLOBTableCols.DefLangText );
      col.HeaderValue = CXResMan.RM.GetString( "tWinGlobPgColLblBaseLang" );
      col.BackColor = CXUITheme.Colors.GetWindow( true );
      col.ForeColor = CXUITheme.Colors.GetWindowText( true );
      aColsModel.addColumn( col );
      // 翻译语言码
      col = new CXTableColumn( (int)GLOBTableCols.TranslText );
      // With no header value, the editor's column name template is formatted with "---" as its
      // argument.
      if ( m_colCultTranslHdrVal == null )
        col.HeaderValue = String.Format( GlobalizeEditor.TRANSLCOL_NAME, "---" );
      else
        col.HeaderValue = m_colCultTranslHdrVal;
      col.BackColor = CXUITheme.Colors.GetWindow( true );
      col.ForeColor = CXUITheme.Colors.GetWindowText( true );

      aColsModel.addColumn( col );
    }
    protected override void SetTableParameters()
    {
      base.SetTableParameters();

      PrintTable.BasicDataView.ShowColHeaderGridLine = true;
      // HeaderWidth-Calc anpassen:
      PrintTable.HCellSpacing = 4;
      // TranslID gets a minimum width of 50 in FillColsModel; here its width is also locked to its
      // preferred width.
      PrintTable.SetColumnWidthFixToPrefWidth( (int)GLOBTableCols.TranslID );
      PrintTable.IndependentFixedWidthCalc = true; 
    }
    public override void L_Dispose()
    {
      // The header reference is dropped before the base printer releases its own resources.
      m_colCultTranslHdrVal = null;
      base.L_Dispose();
    }
    #endregion
  }
}
