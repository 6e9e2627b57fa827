/*
 * Carries two rows, a previous sibling row and two indices describing an insert position in an XML
 * element table. All five values are set once in the constructor and exposed only through
 * read-only properties, so an instance does not change after creation.
 */
using Valrozo.TypeLib.XML;

namespace Valrozo.Ctls.DesPage.Edit.XML
{
    public class XMLElementTableInsertResult
    {

	    private XMLElementTableRow m_insertRow;
	    private XMLElementTableRow m_parentRow;
	    private XMLElementTableRow m_prevSibling;
	    private int m_insertIndex;
	    private int m_foundIndex;

        /// <summary>
        /// No argument is checked; nulls and any index values are stored as given.
        /// </summary>
        public XMLElementTableInsertResult(XMLElementTableRow anInsertRow, XMLElementTableRow aParentRow,
            XMLElementTableRow aPrevSibling, int anInsertIndex, int aFoundIndex)
        {
            m_insertRow = anInsertRow;
            m_parentRow = aParentRow;
            m_prevSibling = aPrevSibling;
            m_insertIndex = anInsertIndex;
            m_foundIndex = aFoundIndex;
        }

        public XMLElementTableRow InsertRow
        {
            get { return m_insertRow; }
        }

        public XMLElementTableRow ParentRow
        {
            get { return m_parentRow; }
        }

        public XMLElementTableRow PrevSibling
        {
            get { return m_prevSibling; }
        }

        public int InsertIndex
        {
            get { return m_insertIndex; }
        }

        public int FoundIndex
        {
            get { return m_foundIndex; }
        }

    }
}
