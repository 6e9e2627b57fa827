/*
 * An exception for query errors that, besides the message constructors, can carry an internal flag
 * set only through the bool constructor.
 */
using System.Resources;

using Valrozo.CYREZA.Help;


namespace Valrozo.Model.Query
{
    public class QueryException : Valrozo.Exc.StnException
    {
        private const string STN_INTERNAL_MSG = "InternalMsg";

        private bool m_internal = false;

        public QueryException(string aMessage)
            : base(aMessage)
        {
        }

        public QueryException(string aMessage, string anExplText, ICXHelpTopic aHelpTopic)
            : base(aMessage, anExplText, aHelpTopic)
        {
        }

        public QueryException(bool isInternal)
            : base(STN_INTERNAL_MSG)
        {
            // The other constructors leave this false, so IsInternal is true only when this
            // constructor receives true.
            m_internal = isInternal;
        }

        public bool IsInternal
        {
            get { return m_internal; }
        }
    }
}
