using System.Collections.Generic;
using System.Xml;

using Valrozo.Ctls.DesPage.Edit.XML;
using Valrozo.Model;
using Valrozo.Main;

namespace Valrozo.Ctls.DesPage.Query
{
    public class QueryResultTableModel : XMLElementTableModel
    {
        private int m_elementCount;
        
        // hint to shortened list
        private bool m_isShortened;

        /// <summary>
        /// The root row is a QueryResultRootRow, which ForceInsertNode relies on when it casts for
        /// Append.
        /// </summary>
        public QueryResultTableModel(Component aRootComponent) : base (aRootComponent)
        {
            m_isShortened = false;
        }

        protected override XMLElementTableRow InitRootNode()
        {
            return new QueryResultRootRow(this.RootComponent, null, true);
        }

        public override bool isCellEditable(int aRowIndex, int aColumnIndex)
        {
            if (ShowRoot && aRowIndex == 0) return false;
            else return base.isCellEditable(aRowIndex, aColumnIndex);
        }

        /// <summary>
        /// The number of element nodes returned in total in the last call of Fill(), not only the number of the displayed nodes. 
        /// </summary>
        internal int TotalElementCount
        {
            get
            {
                return m_elementCount;
            }
        }

        /// <summary>
        /// true if the last call to Fill() produced a list with more nodes than defined by SearcReplacePage.MaxResultListCount. 
        /// </summary>
        public bool IsShortened { get { return m_isShortened; } }

        /// <summary>
        /// Every call replaces the previous result. The root is expanded so inserted rows go into
        /// the cache right away.
        /// </summary>
        public void Fill(XmlNodeList aNodeList)
        {
            m_isShortened = false;
            m_elementCount = 0;
            if (RootNode.SubRows != null && RootNode.SubRows.Count > 0) DeleteSubRows();
            if (! RootNode.IsExpanded) RootNode.Expand(false);

            if (aNodeList != null)
            {
                // The total counts every node in the list, even those cut off by the limit.
                this.m_elementCount = aNodeList.Count;
                int i = 0;
                foreach (XmlNode node in aNodeList)
                {
                    RecursiveInsert(node);
                    i++;
                    // The check runs after the insert, so MaxResultListCount + 1 nodes are
                    // inserted before the list is marked shortened. Example: with a limit of 100,
                    // 101 rows are inserted.
                    if (i > SearchReplacePage.MaxResultListCount)
                    {
                        m_isShortened = true;
                        break;
                    }
                }
            }

            fireTableStructureChanged();
        }

        /// <summary>
        /// May be used at model changes to check if the result must be refreshed.
        /// </summary>
        public bool ContainsComponent(Component aComp)
        {
            bool rc = false;
            // search in the first subrows
            foreach (XMLElementTableRow row in RootNode.SubRows)
            {
                if (row.Component == aComp || aComp.HasAsAncestor(row.Component))
                {
                    rc = true;
                    break;
                }
            }

            return rc;
            
        }

        private bool InsertComponent(XmlNode aNode, bool aWithEventFlag)
        {
            bool wasinserted = false;
            // Nodes are resolved against the current project, which must not be null.
            Component comp = ProjHandler.Inst.CurrentProject.GetComponent(aNode);

            if (comp != null)
            {
                if (RootNode != null)
                {
                    wasinserted = RootNode.HasChildRowFor(comp);
                }

                if (! wasinserted)
                {
                    // Rows already shown for descendants of comp are deleted before comp is
                    // inserted, so the list never holds both an element and its own descendants.
                    List<XMLElementTableRow> allremove = RootNode.GetAllDescendantsInChildrenFor(comp);
                    foreach (XMLElementTableRow row in allremove)
                    {
                        DeleteNode(row.Component);
                    }
                    allremove.Clear();

                    wasinserted = ForceInsertNode(comp, -1, aWithEventFlag);
                }           
            }

            return wasinserted;
        }

        private bool ForceInsertNode(Component aNode, int anIndex, bool aWithEventFlag)
        {
            bool rc = false;
            int noderowidx = -1; // index of the row in cache for the insertion row
            XMLElementTableInsertResult res = RootNode.InsertRow(aNode);
            if (res == null)
            {
                // InsertRow returns null when it finds no matching place; the root row then
                // appends the component.
                res = ((QueryResultRootRow)RootNode).Append(aNode); // add anywhere but child NodePropRowData parents
            }
            else if (res.FoundIndex >= 0)
            {
                EnsureVisibility(aNode);
            }

            if (res.ParentRow.IsExpanded && res.InsertRow != null)
            {
                // update the cache if the parent row is expanded in the cache.evtl. trigger a parent update event for the TreeTable
                // (the related TreeTable rows will be brought up to date with the InsertChild call, so the TreeTable must not be triggered to do that;
                // the related TablePropCollWin will be brought up to date with the model events triggered explicitly in InsertRowIntoCache().)
                rc = InsertRowInCache(res, aWithEventFlag);
            }
            else
            {
                // don't open a row only to complete an insertion action. that's not user affine.
                noderowidx = RowsCache.IndexOf(res.ParentRow);
            }

            if (aWithEventFlag)
            {
                EnsureVisibility(aNode);
                if (noderowidx >= 0) fireTableCellUpdated(noderowidx, 0);
            }

            return rc;
        }

        // inserts the component of an element node, or of its nearest insertable ancestor; attributes insert their owner element.
        private void RecursiveInsert(XmlNode anXmlNode)
        {
            if (anXmlNode != null)
            {
                switch (anXmlNode.NodeType)
                {
                    case XmlNodeType.Element:
                        // An element whose component cannot be found or inserted falls back to its
                        // parent element. Node types other than elements and attributes are
                        // ignored.
                        if (!InsertComponent(anXmlNode, false))
                        {
                            RecursiveInsert(anXmlNode.ParentNode);
                        }
                        break;
                    case XmlNodeType.Attribute:
                        XmlAttribute attrnode = anXmlNode as XmlAttribute;
                        if (attrnode != null)
                        {
                            RecursiveInsert(attrnode.OwnerElement);
                        }
                        break;
                }
            }
        }
    }
}
