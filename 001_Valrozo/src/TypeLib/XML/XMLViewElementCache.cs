/*
 * A lazy cache of table cell renderers, display renderers and cell editors, each keyed by an XML
 * schema object in its own Hashtable. On a miss, the given provider is asked, and a non-null
 * result is stored for later calls. Clear disposes every cached item and empties the tables.
 * L_Dispose does the same and then drops the tables, so the Get methods must not be called after
 * it.
 */
namespace Valrozo.TypeLib.XML
{
    using System.Collections;
    using System.Xml.Schema;
    //
    using Valrozo.CYREZA.Ctls.Table.UI.Editor;
    using Valrozo.CYREZA.Ctls.Table.UI.Renderer;

    /// <summary>
	/// Summary description for XMLViewElementCache.
	/// </summary>
	public class XMLViewElementCache
	{
        private Hashtable m_renderers;
        private Hashtable m_displayRenderers;
        private Hashtable m_typeEditors;
        public XMLViewElementCache()
        {
            m_renderers = new Hashtable();
            m_displayRenderers = new Hashtable();
            m_typeEditors = new Hashtable();
        }

        /// <summary>
        /// The m_renderers null check makes a second call do nothing.
        /// </summary>
        internal void L_Dispose()
        {
            if (m_renderers != null)
            {
                ContentDispose();
                m_renderers = null;
                m_displayRenderers = null;
                m_typeEditors = null;
            }
        }

        /// <summary>
        /// The cache owns what it stores, so each value is cast to its interface and disposed
        /// before its table is cleared.
        /// </summary>
        private void ContentDispose()
        {
            ICXTableCellRenderer tRenderer;
            foreach(object r in  m_renderers.Values)
            {
                tRenderer = (ICXTableCellRenderer) r;
                tRenderer.L_Dispose();
            }
            m_renderers.Clear();
            foreach(object g in  m_displayRenderers.Values)
            {
                tRenderer = (ICXTableCellRenderer) g;
                tRenderer.L_Dispose();
            }
            m_displayRenderers.Clear();
            ICXCellEditor tEditor;
            foreach(object e in  m_typeEditors.Values)
            {
                tEditor = (ICXCellEditor) e;
                tEditor.L_Dispose();
            }
            m_typeEditors.Clear();
        }
        public void Clear ()
        {
            ContentDispose();
        }


        #region public interface
        /// <summary>
        /// The Hashtable indexer returns null for a missing key. With a null provider, only an
        /// already cached renderer can come back. A null result from the provider is not stored, so
        /// the provider is asked again on the next call.
        /// </summary>
        public ICXTableCellRenderer GetRenderer (XmlSchemaObject anSObject, XMLViewElementProvider aViewElementProvider)
        {
            ICXTableCellRenderer anICXTableCellRenderer = null;
            object renderer = m_renderers[anSObject];
            if (renderer == null && aViewElementProvider != null)
            {
                renderer = aViewElementProvider.getRenderer(anSObject);
                if (renderer != null)
                    m_renderers.Add (anSObject, renderer);
            }
            // A cached value that is not an ICXTableCellRenderer stays in the table but is
            // returned as null.
            anICXTableCellRenderer = renderer as ICXTableCellRenderer;
            return anICXTableCellRenderer;
        }

        /// <summary>
        /// Same lookup as GetRenderer, but over the separate display-renderer table and the
        /// provider's getDisplayRenderer.
        /// </summary>
        public ICXTableCellRenderer GetDisplayRenderer (XmlSchemaObject anSObject, XMLViewElementProvider aViewElementProvider)
        {
            ICXTableCellRenderer anICXTableCellRenderer = null;
            object renderer = m_displayRenderers[anSObject];
            if (renderer == null && aViewElementProvider != null)
            {
                renderer = aViewElementProvider.getDisplayRenderer(anSObject);    
                if (renderer != null)
                    m_displayRenderers.Add (anSObject, renderer);
            }
            anICXTableCellRenderer = renderer as ICXTableCellRenderer;
            return anICXTableCellRenderer;
        }

        /// <summary>
        /// Same lazy lookup for cell editors. A non-null editor is cached, and the result is cast
        /// to ICXCellEditor.
        /// </summary>
        public ICXCellEditor  GetTypeEditor (XmlSchemaObject anSObject, XMLViewElementProvider aViewElementProvider)
        {
           ICXCellEditor anICXCellEditor = null;
            object xmleditor = m_typeEditors[anSObject];
            if (xmleditor == null && aViewElementProvider != null)
            {
                xmleditor = aViewElementProvider.getTypeEditor(anSObject);
                if (xmleditor != null)
                    m_typeEditors.Add (anSObject, xmleditor);
            }
            anICXCellEditor = xmleditor as ICXCellEditor;
            return anICXCellEditor;
        }
        #endregion //public interface
    }
}
