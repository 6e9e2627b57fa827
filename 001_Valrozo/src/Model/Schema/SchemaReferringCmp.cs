/*
 * A schema component that adds no state and only changes how it is displayed. Its display name
 * drops everything up to and including the first colon, so a prefixed reference shows only its
 * local part. Its (XmlNode, ...) constructor has the signature GetDeepCopy needs, so copies keep
 * this type.
 */
using System;
using System.Xml;
using System.Xml.Schema;

using Valrozo.CYREZA.Undo;
using Valrozo.TypeLib;
using Valrozo.TypeLib.XML;
using Valrozo.Main;
using Valrozo.Model.Schema.Info;

namespace Valrozo.Model.Schema
{
    public class SchemaReferringCmp : GenSchemaCmp
    {
        /////////////////
        // Constructors
        /////////////////
        public SchemaReferringCmp(XmlNode anXmlNode, XMLSchema aSchema, XMLTypeDict aTypeDict, Boolean isDeepCopy)
            : base(anXmlNode, aSchema, aTypeDict, isDeepCopy)
        {

        }

        public SchemaReferringCmp(XmlSchemaElement anXmlSchemaElement, XMLSchema aSchema, XmlDocument aTargetXmlDocument)
            : base(anXmlSchemaElement, aSchema, aTargetXmlDocument)
        {

        }

        public override void L_Dispose()
        {
            if (!L_IsDisposed)
            {
                base.L_Dispose();
            }
        }

        public override String DisplayName
        {
            get
            {
                // Example: "p:Addr" shows as "Addr" and "a:b:c" as "b:c"; a name without a colon,
                // or a null name, is returned unchanged.
                String aDisplayName = base.DisplayName;
                if (aDisplayName != null)
                {
                    int aPos = aDisplayName.IndexOf(':');
                    if (aPos >= 0)
                    {
                        aDisplayName = aDisplayName.Substring(aPos + 1);
                    }
                }

                return aDisplayName;
            }
        }

    }
}
