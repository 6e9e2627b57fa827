/*
 * Root row for query results whose children are appended one by one in result order instead of
 * being taken from the root component's children. Inserting looks only among the existing subrows
 * for one whose component is an ancestor of the new component and hands the insert to it. Append
 * adds a collapsed row at the end and reports its index and predecessor.
 */
using Valrozo.Model;
using Valrozo.Main;


using Valrozo.Ctls;
using Valrozo.Ctls.DesPage;
using Valrozo.Ctls.DesPage.Edit.XML;

namespace Valrozo.Ctls.DesPage.Query
{
	public class QueryResultRootRow : XMLElementTableRow
	{
        public QueryResultRootRow(Component aComp, XMLElementTableRow aParentRow, bool isExpanded)
            :base(aComp, aParentRow, isExpanded) 
        {
        }

        #region Delete and Insert (ir the structure of node rows)
        /// <summary>
        /// SubRows must already exist here, since the loop does not check for null; a component not
        /// below any subrow's component yields null.
        /// </summary>
        protected override XMLElementTableInsertResult ModelInsertRow(Component aComp)
        {
            XMLElementTableInsertResult insertResult = null;
            foreach (XMLElementTableRow subrow in this.SubRows)
            {
                if (aComp.HasAsAncestor(subrow.Component))
                {
                    insertResult = subrow.InsertRow(aComp);
                }
                if (insertResult != null)
                {
                    break;
                }
            }
            return insertResult;
        }
		/// <summary>
		/// Example: with 3 subrows the new row gets index 3 and its previous row is the one at
		/// index 2; with no subrows the previous row is null.
		/// </summary>
		internal XMLElementTableInsertResult Append(Component aComp)
		{
			XMLElementTableRow row = new XMLElementTableRow(aComp, this, false);
            SubRows.Add(row);
            XMLElementTableRow prevRow = null;
			if (SubRows.Count > 1)
            {
                prevRow = SubRows[SubRows.Count-2];
            }
            return new XMLElementTableInsertResult(row, this, prevRow, SubRows.Count-1, -1);
        }
        #endregion
    }
}
