/*
 * Holds an image name and a message text that are set once in the constructor and only read
 * afterwards through two read-only properties. Neither value is checked, so null or empty strings
 * pass through unchanged to whatever reads them.
 */
namespace Valrozo.CYREZA.Ctls.TWin
{
    using System.Xml.Serialization;


    /// <summary>
    /// Represents an info message to be displayed by the CXStatusWriter class.
    /// </summary>
    public class CXStatusInfo
    {
        #region constructor

        public CXStatusInfo(string anImageName, string aMessage)
        {
            m_imageName = anImageName;
            m_message = aMessage;
        }
        #endregion

        public string ImageName
        {
            get
            {
                return (m_imageName);
            }
        }

        public string Message
        {
            get
            {
                return (m_message);
            }
        }

        #region private members

        private string m_imageName;
        private string m_message;
        #endregion
    }
}
