/*
 * Chooses the renderer and editor for each cell of a member-spec table. Rows with no member spec
 * are category rows drawn by dedicated category renderers, and column 0 uses the special
 * renderers. The other columns get renderers and editors from a view-element cache, keyed by the
 * spec's schema object and the current component's view-element provider. All value cells share
 * one cell formatter, whose colors are reloaded from the theme whenever the theme raises its
 * color-change event.
 */
using System;
using System.Drawing;
using Valrozo.CYREZA.Ctls.Table.UI;
using Valrozo.TypeLib.XML;
using Valrozo.TypeLib;
using Renderer = Valrozo.CYREZA.Ctls.Table.UI.Renderer;
using Editor = Valrozo.CYREZA.Ctls.Table.UI.Editor;

using Valrozo.CYREZA.Theme;

namespace Valrozo.Ctls.Property {
  public class MemberSpecViewController : CXGenTableCellViewController {

    private CategoryCellRenderer m_catCellRenderer;
    private CategoryCellRenderer m_catHotCellRenderer;

    private XMLViewElementCache m_viewElCache;

    private CXCellFormatter m_cellFormatter;

    public MemberSpecViewController() {
      L_Init();
    }

    /// <summary>
    /// Unsubscribes from the theme first, so no color event reaches a controller whose formatter is
    /// being released; the disposed check makes repeated calls do nothing.
    /// </summary>
    public override void L_Dispose() {
      if( !L_IsDisposed ) {
        CXUITheme.SInst.ColorsChangedEvent -= OnColorsChangedEvent_Theme;

        if( m_catCellRenderer != null ) {
          m_catCellRenderer.L_Dispose();
          m_catCellRenderer = null;
        }

        if( m_catHotCellRenderer != null ) {
          m_catHotCellRenderer.L_Dispose();
          m_catHotCellRenderer = null;
        }

        if( m_cellFormatter != null ) {
          m_cellFormatter.L_Dispose();
          m_cellFormatter = null;
        }

        ContentDispose();
        
        base.L_Dispose();
      }
    }

    internal void ContentDispose() {
      m_viewElCache.Clear();
    }

    private void L_Init() {
      m_catCellRenderer = new CategoryCellRenderer( typeof( string ) );
      m_catHotCellRenderer = new CategoryCellRenderer( typeof( string ) );
      SetAutoDisposedRenderer( new PropertyNameCellRenderer( typeof( string ) ) );
      SetAutoDisposedHotRenderer( new PropertyNameCellRenderer( typeof( string ) ) );

      // The formatter is given explicit supplementary theme colors instead of being left empty, so
      // these cells never use the formatter's window-color fallback.
      m_cellFormatter = new CXCellFormatter();      
      SetUIColors();

      m_viewElCache = new XMLViewElementCache();

      // The formatter keeps the colors it was given rather than reading the theme, so this
      // subscription is what keeps it in step when the theme changes.
      CXUITheme.SInst.ColorsChangedEvent += OnColorsChangedEvent_Theme;
    }

    private void SetUIColors() {
      if( m_cellFormatter != null ) {
        m_cellFormatter.BackColor = CXUITheme.Colors.SuppWindow.Value;
        m_cellFormatter.ForeColor = CXUITheme.Colors.SuppWindowText.Value;
        m_cellFormatter.ForeColorDisabled = CXUITheme.Colors.SuppWinTextDisabled;
      }
    }

    public override Renderer.ICXTableCellRenderer GetCellRenderer( int rowIndex, int columnIndex ) {
      Renderer.ICXTableCellRenderer renerer = null;
      MemberSpecTableModel tableModel = (MemberSpecTableModel)TableView.TableModel;

      GenMemberSpec currentMemberspec = tableModel.GetMemberSpecAt( rowIndex );

      if( currentMemberspec != null ) {
        if( columnIndex == 0 ) {
          renerer = SpecialCellRenderer;
        } else {
          renerer = m_viewElCache.GetRenderer( currentMemberspec.XMLSchemaObject, tableModel.CurrentComponent.XMLSchema.ViewElementProvider );
          // The shared formatter is attached on every lookup, so value cells use the supplementary
          // colors whichever renderer the cache returns.
          renerer.CellFormatter = m_cellFormatter;
        }
      } else {
        renerer = m_catCellRenderer;
      }
      return renerer;
    }

    public override Renderer.ICXTableCellRenderer GetHotCellRenderer( int rowIndex, int columnIndex ) {
      Renderer.ICXTableCellRenderer renerer = null;
      MemberSpecTableModel tableModel = (MemberSpecTableModel)TableView.TableModel;

      GenMemberSpec currentMemberspec = tableModel.GetMemberSpecAt( rowIndex );

      if( currentMemberspec != null ) {
        if( columnIndex == 0 ) {
          renerer = SpecialHotCellRenderer;
        } else {
          // Editable cells get the cache's display renderer when hot. Read-only cells reuse
          // GetCellRenderer, so they look the same hot as when not hot, and that call has already
          // attached the formatter.
          if( tableModel.isCellEditable( rowIndex, columnIndex ) ) {
            renerer = m_viewElCache.GetDisplayRenderer( currentMemberspec.XMLSchemaObject, tableModel.CurrentComponent.XMLSchema.ViewElementProvider );
          } else {
            renerer = GetCellRenderer( rowIndex, columnIndex );
          }
          renerer.CellFormatter = m_cellFormatter;
        }
      } else {
        renerer = m_catHotCellRenderer;
      }
      return renerer;
    }

    public override Editor.ICXCellEditor GetCellEditor( int rowIndex, int columnIndex ) {
      Editor.ICXCellEditor editor = null;
      MemberSpecTableModel tableModel = (MemberSpecTableModel)TableView.TableModel;

      GenMemberSpec currentMemberspec = tableModel.GetMemberSpecAt( rowIndex );

      // Category rows and column 0 get no editor, so callers receive null for them.
      if( currentMemberspec != null && columnIndex != 0 ) {
        editor = m_viewElCache.GetTypeEditor( currentMemberspec.XMLSchemaObject, tableModel.CurrentComponent.XMLSchema.ViewElementProvider );
        editor.CellFormatter = m_cellFormatter;
      }
      return editor;
    }

    /// <summary>
    /// Each font is detached from its renderer before it is disposed, so the renderer never holds a
    /// reference to a disposed font.
    /// </summary>
    internal void RefreshCategoryRendererFont() {
      Font oldFont;
      if( m_catCellRenderer != null && m_catCellRenderer.L_Font != null ) {
        oldFont = m_catCellRenderer.L_Font;
        m_catCellRenderer.L_Font = null;
        oldFont.Dispose();
      }

      if( m_catHotCellRenderer != null && m_catHotCellRenderer.L_Font != null ) {
        oldFont = m_catHotCellRenderer.L_Font;
        m_catHotCellRenderer.L_Font = null;
        oldFont.Dispose();
      }
    }

    /// <summary>
    /// Copies the theme's current supplementary colors into the shared formatter.
    /// </summary>
    private void OnColorsChangedEvent_Theme( object sender, EventArgs e ) {
      SetUIColors();
    }
  }
}
