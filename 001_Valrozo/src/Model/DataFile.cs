/*
 * Models the project's data file, a unit file whose XML root is a "data" element. Its inner schema
 * is chosen by the root's schemaName attribute, which a newly created file takes from the current
 * project. A new document's root is created in that schema's target namespace. Display formats and
 * format specs are looked up in the type dictionary of the /data element and fall back to the base
 * class when none is found.
 */
using System.Xml;

using Valrozo.Main;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Cmd;
using Valrozo.TypeLib.XML;
using Valrozo.TypeLib.XML.Format;

namespace Valrozo.Model
{
    public class DataFile:
            UnitFile
    {
        /// <summary>
        /// Root element name, used both when a new document is built and for the "/data" path of
        /// the type dictionary lookup.
        /// </summary>
        internal const string STN_DATAEL_NAME = "data";

        public DataFile(XmlNode anXmlNode, XMLSchema aSchema, XMLTypeDict aTypeDict, bool isDeepCopy):
            base(anXmlNode, aSchema, aTypeDict, isDeepCopy)
        {
        }
        public DataFile(System.Xml.Schema.XmlSchemaElement anXmlSchemaElement, XMLSchema aSchema, XmlDocument aTargetXmlDocument):
            base(anXmlSchemaElement, aSchema, aTargetXmlDocument)
        {
        }
        //----------------------------------------------------------------------
        public override void L_Dispose()
        {   if (!L_IsDisposed)
            {
                // Base disposal runs only when this file is not yet disposed; a repeated call does
                // nothing here.
                base.L_Dispose();
            }
        }
        //----------------------------------------------------------------------
        protected override void InitInnerSchema()
        {
            XmlElement aDataElement = OriXmlNode as XmlElement;
            // When the original node is not an element, the inner schema is left untouched; the
            // attribute value is passed on without checks.
            if (aDataElement != null)
            {
                string aSchemaName = aDataElement.GetAttribute("schemaName");
                SetSchemaFromName(aSchemaName);
            }
        }
        //----------------------------------------------------------------------
        protected override void InitCompFromScratch()
        {   XmlElement aDataElement = OriXmlNode as XmlElement;
            string aSchemaName = ProjHandler.Inst.CurrentProject.STNSchemaName;
            // The attribute is written before the base initialization runs, so that step already
            // sees the schema name.
            aDataElement.SetAttribute("schemaName", aSchemaName);

            base.InitCompFromScratch();
        }
        //----------------------------------------------------------------------
        protected override void FillNewXmlDocument(XmlDocument anXDoc)
        {   XmlElement aDataNode = anXDoc.CreateElement(null, STN_DATAEL_NAME, InnerSchemaComponent.DataSchema.XmlSchema.TargetNamespace);
            anXDoc.AppendChild(aDataNode);
        }
        //----------------------------------------------------------------------
        protected override string StnFullFileName
        {   get
            {   return "Data" + ".xml";
            }
        }
        //----------------------------------------------------------------------
        protected override ProjectUnit GetProjectUnitCopy(XmlNode anXmlNode)
        {   DataFile aCopy = new DataFile(anXmlNode, XMLSchema, TypeDict, true);
            return aCopy;
        }
        //----------------------------------------------------------------------
        internal override CompFormatSet UIFormats
        {   get
            {   CompFormatSet aFormatSet=null;
                // Formats come from the /data element's type dictionary when it has them for this
                // file; a missing dictionary or a null result falls back to the base formats.
                XMLTypeDict aElTypeDict = GetDataElementTypeDict();
                if (aElTypeDict != null)
                {   aFormatSet = aElTypeDict.GetCompUIFormats(this);
                }
                if (aFormatSet == null)
                {   aFormatSet = base.UIFormats;
                }
                return aFormatSet;
            }
        }
        //----------------------------------------------------------------------
        internal override CompFormatSpecSet UIFormatSpecs
        {   get
            {   CompFormatSpecSet aFormatSpecSet=null;
                // Uses the same fallback as UIFormats, but the specs are read from the dictionary
                // as a whole rather than for this file.
                XMLTypeDict aElTypeDict = GetDataElementTypeDict();
                if (aElTypeDict != null)
                {   aFormatSpecSet = aElTypeDict.CompUIFormatSpecs;
                }
                if (aFormatSpecSet == null)
                {   aFormatSpecSet = base.UIFormatSpecs;
                }
                return aFormatSpecSet;
            }
        }
        //----------------------------------------------------------------------
        private XMLTypeDict GetDataElementTypeDict()
        {   string aRelPath = "/" + STN_DATAEL_NAME;
            return InnerSchema.GetXMLElementTypeDict(aRelPath);
        }
        //----------------------------------------------------------------------
        private void SetSchemaFromName(string aSchemaName)
        {   InnerSchemaComponent = ProjHandler.Inst.GetSchemaComponent(aSchemaName);
        }
    }
}
