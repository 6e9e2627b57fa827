/*
 * Serves as the root node of an XML query result, built from a node or a schema element like other
 * components. It is shown under a localized name from the resource key ctlXMLQueryResults, with a
 * fixed icon name.
 */
using System.Windows.Forms;
using System.Xml;

using Valrozo.Main;
using Valrozo.CYREZA;
using Valrozo.TypeLib.XML;

namespace Valrozo.Model.Query
{
    public class QueryResultRoot:
            Component
    {
        public QueryResultRoot(XmlNode anXmlNode, XMLSchema aSchema, XMLTypeDict aTypeDict, bool isDeepCopy):
            base(anXmlNode, aSchema, aTypeDict, isDeepCopy)
        {
        }

        public QueryResultRoot(System.Xml.Schema.XmlSchemaElement anXmlSchemaElement, XMLSchema aSchema, XmlDocument aTargetXmlDocument)
            :base(anXmlSchemaElement, aSchema, aTargetXmlDocument)
        {
        }

        public override string DisplayName
        {   get
            {   return CXResMan.RM.GetString("ctlXMLQueryResults");
            }
        }

        public override string StandardImageName
        {
            get
            {
                // The image name is constant and does not depend on the results held.
                return "imIcoQueryResult#it#";
            }
        }
    }
}
