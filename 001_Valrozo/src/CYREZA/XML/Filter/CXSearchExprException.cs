using System;


namespace Valrozo.CYREZA.XML.Filter
{
    /// <summary>
    /// Exception for syntax errors which will be thrown while converting a string
    /// with the syntax as described in CXRelSearchExpr.
    /// </summary>
    internal class CXSearchExprException : CXStnException
    {
        #region Constructors.
        /// <summary>
        /// Standard Constructor.
        /// </summary>
        /// <param name="aMessage">The message which will be shown in the header
        ///                        of the message box.</param>
        public CXSearchExprException(string aMessage)
            : base(aMessage)
        {
        }


        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="aMessage">The message which will be shown in the header
        ///                        of the message box.</param>
        /// <param name="anInnerException">the original exception.</param>
        public CXSearchExprException(string aMessage, Exception anInnerException)
            : base(aMessage, anInnerException)
        {
        }


        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="aMessage">The message which will be shown in the header
        ///                        of the message box.</param>
        /// <param name="anExplText">The message shown just below the message,
        ///                          so that it can be used as an explanation
        ///                          for the original messsage.</param>
        /// <param name="aHelpTopic">a help topic or null if not defined.</param>
        public CXSearchExprException(string aMessage, string anExplText, Valrozo.CYREZA.Help.ICXHelpTopic aHelpTopic)
            : base(aMessage, anExplText, aHelpTopic)
        {
        }
        #endregion // Constructors.
    }
}
