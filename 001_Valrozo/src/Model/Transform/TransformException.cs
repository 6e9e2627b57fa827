/*
 * Signals a failed transformation, carrying either a message, a message with an explanation and
 * help topic, or an internal-error flag read through IsInternal.
 */
using Valrozo.Exc;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Help;

namespace Valrozo.Model.Transform
{
    public class TransformException:
        StnException
    {
        private const string STN_INTERNAL_MSG = "InternalMsg";
        
        private bool m_internal;

        public TransformException(string aMessage):
            base(aMessage)
        {
        }
        public TransformException(string aMessage, string anExplText, ICXHelpTopic aHelpTopic):
            base(aMessage, anExplText, aHelpTopic)
        {
        }
        /// <summary>
        /// Passes the constant "InternalMsg" as its message; the other constructors leave
        /// IsInternal false.
        /// </summary>
        public TransformException(bool isInternal):
            base(STN_INTERNAL_MSG)
        {
            m_internal = isInternal;
        }

        public bool IsInternal
        {   get
            {   return m_internal;
            }
        }

    }
}
