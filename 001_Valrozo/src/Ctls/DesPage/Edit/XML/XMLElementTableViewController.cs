/*
 * Supplies per-cell renderers and editors for a table of XML elements. Column 0 uses the base
 * class renderers and an element type editor that is created the first time column 0 is edited.
 * Every other column looks up the row's Component from the table's XMLElementTableModel. It then
 * asks one XMLViewElementCache for a renderer, hot renderer or editor keyed by that component's
 * type-dictionary element and its schema's view element provider. ClearViewCache empties that
 * cache, and L_Dispose disposes it.
 */
using Valrozo.CYREZA.Ctls.Table.UI;

using Valrozo.CYREZA.Ctls.Table.UI.Renderer;
using Valrozo.CYREZA.Ctls.Table.UI.Editor;

using Valrozo.Model;
using Valrozo.TypeLib.XML;


namespace Valrozo.Ctls.DesPage.Edit.XML {
  public class XMLElementTableViewController : CXGenTableCellViewController {

    #region Fields
    /// <summary>
    /// Created in the constructor and disposed in L_Dispose; every value-column lookup goes through
    /// it.
    /// </summary>
    private XMLViewElementCache m_viewElCache = null;
    #endregion


    #region Constructors and Destructor
    public XMLElementTableViewController() {
      L_Init();
    }

    public override void L_Dispose() {

      if (!L_IsDisposed) {

        // The L_IsDisposed guard keeps a second dispose call from reaching the cache after it has
        // been set to null.
        m_viewElCache.L_Dispose();
        m_viewElCache = null;

        base.L_Dispose() ;
      }
    }

    #endregion


    #region Methods
    private void L_Init() {
      m_viewElCache = new XMLViewElementCache();
    }
  

  
    /// <summary>
    /// Called from GetCellEditor only while SpecialCellEditor is null.
    /// </summary>
    private void InitTypeEditor() {
      // Auto disposed because this editor is attached to the view controller for
      // the application duration. have to dispose later to prevent memory leak
      SetAutoDisposedEditor(new XMLElementTypeEditor(typeof(Component)));
    }


    public void ClearViewCache() {
      m_viewElCache.Clear();
    }
    #endregion


    #region Virtual Methods

    public override ICXTableCellRenderer GetCellRenderer(int rowIndex, int columnIndex) {
      // Column 0 keeps base class rendering; any other column index is treated as the value
      // column.
      if (columnIndex == 0) {
        return base.GetCellRenderer(rowIndex, columnIndex);
      } else {
        return GetValueRenderer(rowIndex);
      }
    }


    public override ICXTableCellRenderer GetHotCellRenderer(int rowIndex, int columnIndex) {
      if (columnIndex == 0) {
        return base.GetHotCellRenderer(rowIndex, columnIndex);
      } else {
        return GetValueHotRenderer(rowIndex, columnIndex);
      }
    }


    public override ICXCellEditor GetCellEditor(int rowIndex, int columnIndex) {
      if (columnIndex == 0) {
        // The element type editor is built on the first edit request for column 0 rather than in
        // L_Init.
        if (SpecialCellEditor == null) {
          InitTypeEditor();
        }
        return SpecialCellEditor;
      }

      return GetValueEditor(rowIndex);
    }


    private ICXTableCellRenderer GetValueRenderer(int rowIndex) {
      Component  aComponent = GetComponent(rowIndex);
      // A row with no component, or a component with no type dictionary, gets null, so that cell
      // has no value renderer.
      if ((aComponent == null) || (aComponent.TypeDict == null)) {
        return null;
      }

      return m_viewElCache.GetRenderer(aComponent.TypeDict.Element, aComponent.XMLSchema.ViewElementProvider);
    } 


    private ICXTableCellRenderer GetValueHotRenderer(int rowIndex, int columnIndex) {
      Component  aComponent = GetComponent(rowIndex);
      if ((aComponent == null) || (aComponent.TypeDict == null)) {
        return null;
      }

      // Same lookup key as GetValueRenderer, but the hovered cell is drawn with the cache's
      // display renderer.
      return m_viewElCache.GetDisplayRenderer(aComponent.TypeDict.Element, aComponent.XMLSchema.ViewElementProvider);
    }  


    private ICXCellEditor GetValueEditor(int rowIndex) {
      Component  aComponent = GetComponent(rowIndex);
      if ((aComponent == null) || (aComponent.TypeDict == null)) {
        return null;
      }

      return m_viewElCache.GetTypeEditor(aComponent.TypeDict.Element, aComponent.XMLSchema.ViewElementProvider);
    }

    private Component GetComponent(int rowIndex) {
      // The cast throws InvalidCastException if the table uses any other model type, so this
      // controller requires an XMLElementTableModel.
      XMLElementTableModel he = (XMLElementTableModel)TableView.TableModel;
      return he.GetComponent(rowIndex);
    }

    #endregion

  }
}
