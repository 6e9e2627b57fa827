/*
 * Row tree mirroring a Component hierarchy for display in a table, where each row can be expanded
 * to show rows for its non-structural child components. Child rows are built on demand, at
 * construction of an expanded row or when expanding or inserting, and a collapsed row keeps them
 * for reuse. A flat ArrayList row cache lists the visible rows in display order: FillRowCache
 * builds or patches it depth-first, and DeleteFromRowCache removes a row's visible descendants.
 * DeleteRow and InsertRow update the tree after a component is removed or added and return the
 * affected node or an insert result with the position.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Valrozo.Model;

namespace Valrozo.Ctls.DesPage.Edit.XML
{
	public class XMLElementTableRow
	{
        /// <summary>
        /// An expanded row builds its children right away, one level deep; the children start
        /// collapsed.
        /// </summary>
        public XMLElementTableRow(Component aComp, XMLElementTableRow aParentRow, bool isExpanded)
        {
            m_component = aComp;
            m_parentRow = aParentRow;
            m_isExpanded = isExpanded;
            L_Init();
        }
        /// <summary>
        /// Disposes the whole subtree depth-first and drops the component and parent references, so
        /// the row can't be used afterwards.
        /// </summary>
        internal void L_Dispose()
        {
            if (m_subrows != null)
            {
                foreach (XMLElementTableRow tableRow in m_subrows)
                    tableRow.L_Dispose();
                m_subrows.Clear();
                m_subrows = null;
            }
            m_parentRow = null;
            m_component = null;
        }
        private void L_Init()
        {
            // Structural components never get rows; a collapsed row leaves m_subrows null until it
            // is expanded.
            if (IsExpanded)
            {
                m_subrows = new List<XMLElementTableRow>();
                XMLElementTableRow subrow;
                foreach (Component subComp in m_component.L_Components)
                {
                    if (!subComp.IsStructural)
                    {
                        subrow = new XMLElementTableRow(subComp, this, false);
                        m_subrows.Add(subrow);
                    }
                }
            }
            else
            {
                m_subrows = null;
            }
        }
        public Component Component
        {
            get { return m_component; }
        }
        public XMLElementTableRow ParentRow
        {
            get { return m_parentRow; }
        }
        public bool IsExpanded
        {
            get { return m_isExpanded; }
            set { m_isExpanded = value; }
        }
        public bool CanExpand
        {
            get
            {
                // Before subrows exist it counts every child component, structural ones included;
                // once built it counts only the rows, which exclude structural children.
                if (m_subrows == null)
                    return m_component.L_Components.Count > 0;
                else
                    return m_subrows.Count > 0;
            }
        }
        internal List<XMLElementTableRow> SubRows { get { return m_subrows; } }
        /// <summary>
        /// InnerExpand builds missing children; a full expand recurses so the whole subtree is
        /// built and marked expanded, deepest rows first.
        /// </summary>
        public void Expand(bool isFullExpand)
        {
            this.InnerExpand();
            if (isFullExpand)
            {
                foreach (XMLElementTableRow row in m_subrows)
                {
                    row.Expand(isFullExpand);
                }
            }
            m_isExpanded = true;
        }
        /// <summary>
        /// Subrows are kept, so re-expanding shows the same rows; only a full collapse also
        /// collapses every descendant.
        /// </summary>
        public void Collapse(bool isFullCollapse)
        {
            if (isFullCollapse && m_subrows != null)
            {
                foreach (XMLElementTableRow row in m_subrows)
                {
                    row.Collapse(isFullCollapse);
                }
            }
            m_isExpanded = false;
        }
        /// <summary>
        /// Collapses all descendants but leaves this row's own expansion state unchanged.
        /// </summary>
        public void FullCollapseForSubRows()
        {
            if (m_subrows != null)
            {
                foreach (XMLElementTableRow row in m_subrows)
                {
                    row.Collapse(true);
                }
            }
        }

        private void InnerExpand()
        {
            // Does nothing once subrows exist, so components added later are picked up through
            // InsertRow, not here.
            if (m_subrows == null)
            {
                m_subrows = new List<XMLElementTableRow>();
                XMLElementTableRow subrow;
                foreach (Component subComp in m_component.L_Components)
                {
                    if (!subComp.IsStructural)
                    {
                        subrow = new XMLElementTableRow(subComp, this, false);
                        m_subrows.Add(subrow);
                    }
                }
            }
        }
        /// <summary>
        /// Appends visible rows depth-first; with withRootFlag false this row is left out and only
        /// its visible descendants are added. An expanded row must have its subrows built, since
        /// the loop does not check for null.
        /// </summary>
        internal void FillRowCache(ArrayList aRowCache, bool withRootFlag)
        {
            if (withRootFlag)
                aRowCache.Add(this);
            if (IsExpanded)
            {
                foreach (XMLElementTableRow row in m_subrows)
                {
                    row.FillRowCache(aRowCache, true);
                }
            }
        }
        /// <summary>
        /// Walks the subrows whatever this row's own state, inserting each row not already at the
        /// expected index, and returns the index after the last visible descendant. Example: cache
        /// [R, A, C], subrows A, B, C collapsed, start 1: A matches, B is inserted at 2, C matches
        /// at 3, result 4.
        /// </summary>
        internal int FillRowCache(ArrayList aRowCache, int aStartIndex)
        {
            int ind = aStartIndex;
            if (m_subrows != null)
            {
                foreach (XMLElementTableRow row in m_subrows)
                {
                    if (ind >= aRowCache.Count || aRowCache[ind] != row)
                        aRowCache.Insert(ind, row);
                    ind++;
                    if (row.IsExpanded)
                        ind = row.FillRowCache(aRowCache, ind);
                }
            }
            return ind;
        }
        /// <summary>
        /// Removes this row's visible descendants starting at aStartIndex; nothing is removed when
        /// the row is collapsed. Example: two children, the first expanded with three rows of its
        /// own, removes 5 entries and returns aStartIndex + 5.
        /// </summary>
        internal int DeleteFromRowCache(ArrayList aRowCache, int aStartIndex)
        {
            int noOfRows= 0;
            if (m_subrows != null && this.IsExpanded)
            {
                // get subtree rows size
                noOfRows = GetNoOfExpandedRows();
                if (noOfRows > 0)
                    aRowCache.RemoveRange(aStartIndex, noOfRows);
            }
            return aStartIndex+noOfRows;
        }
        internal bool HasChildRowFor(Component aComp)
        {
            int rowNo = GetSubRowNo(aComp);
            return rowNo >= 0;
        }
        /// <summary>
        /// Only direct subrows are checked, not deeper rows.
        /// </summary>
        internal List<XMLElementTableRow> GetAllDescendantsInChildrenFor(Component aComp)
        {
            List<XMLElementTableRow> result = new List<XMLElementTableRow>();
            if (m_subrows != null)
            {
                foreach (XMLElementTableRow row in m_subrows)
                {
                    if (row.Component.HasAsAncestor(aComp))
                    {
                        result.Add(row);
                    }
                }
            }
            return result;
        }

        #region Delete and Insert (ir the structure of node rows)
        internal int GetNodeDepth()
        {
            // A root row has depth 0; each parent link adds 1.
            return InnerGetNodeDepth(0);
        }
        private int InnerGetNodeDepth(int aCurrDepth)
        {
            if (m_parentRow == null)
            {
                return aCurrDepth;
            }
            else
            {
                return m_parentRow.InnerGetNodeDepth(aCurrDepth + 1);
            }
        }
        /// <summary>
        /// A row with a parent goes back to unbuilt and collapsed; a root keeps an empty list and
        /// its expansion flag, so FillRowCache can still loop over it.
        /// </summary>
        internal void DeleteSubRows()
        {
            if (m_subrows != null)
            {
                foreach (XMLElementTableRow tableRow in m_subrows)
                    tableRow.L_Dispose();
                m_subrows.Clear();
                if (m_parentRow != null)
                {
                    m_subrows = null;
                    m_isExpanded = false;
                }
            }
        }
        /// <summary>
        /// Depth-first search; returns the direct parent row of the removed row, or null if no row
        /// holds aComp. The removed row is not disposed here.
        /// </summary>
        internal XMLElementTableRow DeleteRow(Component aComp)
        {
            XMLElementTableRow theNode = null;
            if (m_subrows != null)
            {
                XMLElementTableRow deleteRow = null;
                foreach (XMLElementTableRow tRow in m_subrows)
                {
                    if (tRow.Component == aComp)
                    {
                        deleteRow = tRow;
                        break;
                    }
                    theNode = tRow.DeleteRow(aComp);
                    if (theNode != null)
                    {
                        break;
                    }
                }
                // Removal happens after the loop because changing the list inside foreach would
                // throw.
                if (deleteRow != null)
                {
                    m_subrows.Remove(deleteRow);
                    // A non-root row left without children is collapsed; a root keeps its state.
                    if (m_subrows.Count == 0 && m_parentRow != null)
                        m_isExpanded = false;
                    theNode = this;
                }
            }
            return theNode;
        }
        internal XMLElementTableInsertResult InsertRow(Component aComp)
        {
            return ModelInsertRow(aComp);
        }
        /// <summary>
        /// For a direct child of this component: if a row already exists, the result carries its
        /// index and no new row; otherwise a row is inserted at the component's position among
        /// non-structural siblings. For a deeper descendant the search goes down through the
        /// subrows; null means aComp is not below this component. Example: children [S structural,
        /// X, Y, Z], rows [X, Z], inserting Y gives index 1, rows [X, Y, Z], previous row X.
        /// </summary>
        protected virtual XMLElementTableInsertResult ModelInsertRow(Component aComp)
        {
            XMLElementTableInsertResult insertResult = null;
            Component parComp = aComp.Parent;
            if (parComp == Component)
            {
                this.InnerExpand();
                int elRowIndex = this.GetSubRowNo(aComp);
                if (elRowIndex >= 0)
                {
                    insertResult = new XMLElementTableInsertResult(null, this, null, -1, elRowIndex);
                }
                else
                {
                    int tableInd = this.GetTableIndex(aComp);
                    if (tableInd >= 0)
                    {
                        XMLElementTableRow newrow = new XMLElementTableRow(aComp, this, false);
                        m_subrows.Insert(tableInd, newrow);
                        XMLElementTableRow prevRow = null;
                        if (tableInd > 0)
                        {
                            prevRow = m_subrows[tableInd - 1];
                        }
                        insertResult = new XMLElementTableInsertResult(newrow, this, prevRow, tableInd, -1);
                    }
                }
            }
            else
            {
                // InnerExpand only builds children here; IsExpanded is not changed.
                if (aComp.HasAsAncestor(this.Component))
                {
                    this.InnerExpand();
                    foreach (XMLElementTableRow subrow in m_subrows)
                    {
                        insertResult = subrow.InsertRow(aComp);
                        if (insertResult != null)
                        {
                            break;
                        }
                    }
                }
            }
            return insertResult;
        }
        private int GetSubRowNo(Component aComp)
        {
            int rowNo = -1;
            if (m_subrows != null)
            {
                for (int i = 0; i < m_subrows.Count; i++)
                {
                    if (m_subrows[i].Component == aComp)
                    {
                        rowNo = i;
                        break;
                    }
                }
            }
            return rowNo;
        }
        /// <summary>
        /// Position among the parent's non-structural children, or -1 when there is no parent or
        /// aComp is not among them.
        /// </summary>
        private int GetTableIndex(Component aComp)
        {
            int tsXMLind = -1;      // -1 == not in the component children list
            Component pComp = aComp.Parent;
            if (pComp != null)
            {
                ArrayList compList = new ArrayList();
                foreach (Component chComp in pComp.L_Components)
                {
                    if (!chComp.IsStructural)
                        compList.Add(chComp);
                }
                int indForcComp = compList.IndexOf(aComp);
                if (indForcComp >= 0)
                    tsXMLind = indForcComp;
            }
            return tsXMLind;
        }
        /// <summary>
        /// Counts every subrow plus the visible rows of each expanded subrow; this row's own
        /// expansion state is not checked.
        /// </summary>
        private int GetNoOfExpandedRows()
        {
            int noOfRows = 0;
            if (m_subrows != null)
            {
                foreach (XMLElementTableRow row in m_subrows)
                {
                    noOfRows++;
                    if (row.IsExpanded)
                        noOfRows += row.GetNoOfExpandedRows();
                }
            }
            return noOfRows;
        }
        #endregion

        private Component m_component;
        private XMLElementTableRow m_parentRow;
        private bool m_isExpanded;
        /// <summary>
        /// null means children not built yet, which differs from an empty list.
        /// </summary>
        private List<XMLElementTableRow> m_subrows;
    }
}
