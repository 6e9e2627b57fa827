using Valrozo.Exc;
using Valrozo.CYREZA.Help;

namespace Valrozo.Model.Schema
{
    /// <summary>
    /// Defines an exception that is thrown when an error is found in a Schema Component.
    /// </summary>
    public class SchemaCompValException : StnException
    {
        /// <summary>
        /// Default ctor of this class.
        /// </summary>
        /// <param name="aMessage">A message that describes the exception.</param>
        /// <param name="anExplText">An optionsl explanation text.</param>
        /// <param name="aHelpTopic">An optional item that defines a help topic.</param>
        /// <param name="aSchemaComponent">The component that caused this exception.</param>
        public SchemaCompValException(string aMessage, string anExplText, ICXHelpTopic aHelpTopic, GenSchemaCmp aSchemaComponent)
            : base(aMessage, anExplText, aHelpTopic)
        {
            // The component is kept as given and may be null; callers reading SchemaComponent must
            // allow for that.
            m_faultySchemaComp = aSchemaComponent;
        }

        #region Public properties
        /// <summary>
        /// The component that caused this exception.
        /// </summary>
        public GenSchemaCmp SchemaComponent
        {
            get { return m_faultySchemaComp; }
        }
        #endregion Public properties

        #region private fields
        GenSchemaCmp m_faultySchemaComp;
        #endregion private fields
    }
}
