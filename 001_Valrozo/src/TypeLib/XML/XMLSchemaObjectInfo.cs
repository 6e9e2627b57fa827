/*
 * Wraps one XML schema element or attribute and derives its details once at construction: the .NET
 * base type, the schema base type name, whether it is required and whether it is an attribute. It
 * also finds a data type name from the nearest named simple type whose name starts with "cdt_",
 * reached by walking simple-type derivation and, for complex types, their base types.
 * GetUIStringForNetValue uses that name to choose path-style display through the current project,
 * and otherwise uses enumeration facets or XMLSchemaUtils. Facets are created on demand and
 * disposed along with the object.
 */
using System;
using System.Xml.Schema;
using System.Xml;
using Valrozo.CYREZA.Utils;
using Valrozo.Model;
using Valrozo.TypeLib.XML.Facet;
namespace Valrozo.TypeLib.XML
{
    public class XMLSchemaObjectInfo
    {
        private XmlSchemaObject m_schemaObject;
        private XMLSchema m_xmlSchema;
        private Type m_netBaseType;
        private XmlQualifiedName m_schemaBaseTypeName;
        private FacetCollection m_facets;
        private bool m_isAttribute;
        private bool m_isRequiredObject;
        /// <summary>
        /// Stays null when no "cdt_" type is found, which sends GetUIStringForNetValue to its
        /// default case.
        /// </summary>
        private String m_cxDataTypeName;

        public XMLSchemaObjectInfo(XmlSchemaObject aSchemaObject, XMLSchema anXMLSchema)
        {
            m_schemaObject = aSchemaObject;
            m_xmlSchema = anXMLSchema;
            L_Init();
        }

        /// <summary>
        /// The null check on m_schemaObject makes repeated calls harmless. After disposal, the
        /// reference properties return null, while the flag fields and the data type name keep
        /// their values.
        /// </summary>
        internal void L_Dispose()
        {
            if (m_schemaObject != null)
            {
                if (m_facets != null)
                {
                    m_facets.L_Dispose();
                    m_facets = null;
                }
                m_schemaBaseTypeName = null;
                m_netBaseType = null;
                m_xmlSchema = null;
                m_schemaObject = null;
            }
        }

        /// <summary>
        /// Needs m_schemaObject and m_xmlSchema to be set first, which the constructor does. An
        /// object that is neither an attribute nor an element passes null to
        /// GetElementCXDataTypeName, which returns null.
        /// </summary>
        private void L_Init()
        {
            m_netBaseType = XMLSchemaUtils.GetBaseTypeSchemaObj(m_schemaObject);
            m_schemaBaseTypeName = XMLSchemaUtils.GetSchemaBaseType(m_schemaObject,m_xmlSchema);
            m_isRequiredObject = XMLSchemaUtils.isMandatory(m_schemaObject);
            XmlSchemaAttribute xmlAttr = m_schemaObject as XmlSchemaAttribute;
            m_isAttribute = xmlAttr != null;
            if (m_isAttribute)
                m_cxDataTypeName = GetAttributeCXDataTypeName(xmlAttr);
            else
                m_cxDataTypeName = GetElementCXDataTypeName(m_schemaObject as XmlSchemaElement);
        }

        /// <summary>
        /// An attribute typed directly by a built-in type from the W3C XML Schema namespace yields
        /// null. Otherwise the resolved AttributeSchemaType, which schema compilation fills in, is
        /// searched along its derivation chain.
        /// </summary>
        private String GetAttributeCXDataTypeName(XmlSchemaAttribute anXmlSchemaAtt)
        {
            String dataTypeName = null;
            XmlQualifiedName attSchTypeName = anXmlSchemaAtt.SchemaTypeName;
            if (attSchTypeName.IsEmpty || !attSchTypeName.Namespace.Equals("http://www.w3.org/2001/XMLSchema"))
            {
                dataTypeName = GetSimpleTypeCXDataTypeName(anXmlSchemaAtt.AttributeSchemaType);
            }
            return dataTypeName;
        }

        private String GetElementCXDataTypeName(XmlSchemaElement anXmlSchemaEl)
        {
            String dataTypeName = null;
            if (anXmlSchemaEl != null)
            {
                dataTypeName = GetCustomCXDataTypeName(anXmlSchemaEl);
                if (string.IsNullOrEmpty(dataTypeName))
                {
                    // ElementSchemaType is the type resolved by schema compilation. An anonymous
                    // type has an empty QualifiedName, so it passes the namespace test and is
                    // searched too.
                    XmlSchemaType type = anXmlSchemaEl.ElementSchemaType;
                    XmlQualifiedName typeSchTypeName = type.QualifiedName;
                    if (typeSchTypeName.IsEmpty || !typeSchTypeName.Namespace.Equals("http://www.w3.org/2001/XMLSchema"))
                    {
                        XmlSchemaSimpleType sEl = type as XmlSchemaSimpleType;
                        if (sEl != null)
                        {
                            dataTypeName = GetSimpleTypeCXDataTypeName(sEl);
                        }
                        else
                        {
                            XmlSchemaComplexType cEl = type as XmlSchemaComplexType;
                            if (cEl != null)
                                dataTypeName = GetComplexTypeCXDataTypeName(cEl);
                        }
                    }
                }
            }
            return dataTypeName;
        }

        /// <summary>
        /// Follows BaseXmlSchemaType until a simple type is reached and then searches that type's
        /// chain. For example, a complex type with simple content that extends a "cdt_" simple type
        /// yields that type's name. The recursion ends when the base is neither a simple nor a
        /// complex type.
        /// </summary>
        private String GetComplexTypeCXDataTypeName(XmlSchemaComplexType aComplexType)
        {
            String dataTypeName = null;
            XmlSchemaType cType = aComplexType.BaseXmlSchemaType;
            XmlSchemaSimpleType sEl = cType as XmlSchemaSimpleType;
            if (sEl != null)
            {
                dataTypeName = GetSimpleTypeCXDataTypeName(sEl);
            }
            else
            {
                XmlSchemaComplexType cEl = cType as XmlSchemaComplexType;
                if (cEl != null)
                    dataTypeName = GetComplexTypeCXDataTypeName(cEl);
            }
            return dataTypeName;
        }
        
        /// <summary>
        /// Checks wether or not the specified SimpleType represents a CX specific
        /// data type handles. The CX data type must be be defned  when found the XML schema
        /// as another SimpleType derived  base type (etwa: &lt;xs:restriction base="cdt_link"/&gt;)
        /// in order for this algorithm to work.
        /// In the case that the XML schema uses a restriction of the W3C default types, the 
        /// algorithm will not find a matching CX data type name and return null instead.
        /// Therebye, the restriction will be converted to the CX data type that corresponds to
        /// the .NET-type that is found and stored in the <see cref="P:NetBaseType"/>-Property
        /// </summary>
        private String GetSimpleTypeCXDataTypeName(XmlSchemaSimpleType aSimpleType)
        {
            // Returns the first match, so the nearest "cdt_" ancestor wins. For example, the chain
            // myType, then cdt_Link, then xs:string returns "cdt_Link", while myType, then
            // xs:string returns null because no name in it starts with "cdt_".
            String dataTypeName = GetCustomCXDataTypeName(aSimpleType);
            if (string.IsNullOrEmpty(dataTypeName))
            {
                XmlSchemaType cType = aSimpleType.BaseXmlSchemaType;
                XmlSchemaSimpleType sEl = cType as XmlSchemaSimpleType;
                if (sEl != null)
                    dataTypeName = GetSimpleTypeCXDataTypeName(sEl);
            }
            return dataTypeName;
        }

        private String GetCustomCXDataTypeName(XmlSchemaAnnotated anSAnnObject)
        {
            return GetCustomSimpleTypeCXDataTypeName(anSAnnObject as XmlSchemaSimpleType);
        }

        /// <summary>
        /// Both a non-null Name and a non-empty qualified name are required, so an anonymous simple
        /// type never matches, and the search goes on to its base type.
        /// </summary>
        private String GetCustomSimpleTypeCXDataTypeName(XmlSchemaSimpleType aSimpleType)
        {
            String dataTypeName = null;
            if (aSimpleType != null && aSimpleType.Name != null)
            {
                if (!aSimpleType.QualifiedName.IsEmpty)
                {
                    if (aSimpleType.QualifiedName.Name.StartsWith("cdt_"))
                    {
                        dataTypeName = aSimpleType.Name;
                    }
                }
            }
            return dataTypeName;
        }

        public XmlSchemaObject SchemaObject
        {
            get { return m_schemaObject; }
        }

        public XMLSchema XMLSchema
        {
            get { return m_xmlSchema; }
        }

        /// <summary>
        /// Indicates wether the XML schema (and its enclosed XmlSchemaObject)
        /// is a <see cref="XmlSchemaElement"/> or an <see cref="XmlSchemaAttribute"/>.
        /// </summary>
        public bool IsAttribute
        {
            get { return m_isAttribute; }
        }

        public bool IsRequiredObject
        {
            get { return m_isRequiredObject; }
        }

        /// <summary>
        /// The matching .NET type for the XML schema base type.
        /// </summary>
        public Type NetBaseType
        {
            get { return m_netBaseType; }
        }

        public XmlQualifiedName SchemaBaseTypeName
        {
            get { return m_schemaBaseTypeName; }
        }

        /// <summary>
        /// Created on first access with this object as its owner; L_Dispose disposes it and clears
        /// it.
        /// </summary>
        public FacetCollection Facets
        {
            get
            {
                if (m_facets == null)
                    m_facets = new FacetCollection(this);
                return m_facets;
            }
        }
        /// <summary>
        /// For the path data types, the value is shown through the current project's path
        /// translation, and holding Shift and Control asks for the absolute form. Without a current
        /// project the result is "", and a non-string value is passed on as null. Any other name,
        /// including null, uses the default formatting.
        /// </summary>
        public String GetUIStringForNetValue(object aValue)
        {
            String uiVal = "";
            switch (m_cxDataTypeName)
            {
                case "cdt_Link":
                case "cdt_FilePath":
                case "cdt_DirPath":
                case "cdt_IconPath":
                case "cdt_HelpPath":
                    {
                        Project proj = Main.ProjHandler.Inst.CurrentProject;
                        if (proj != null)
                        {
                            String pathVal = null;
                            if(aValue != null)
                                pathVal = aValue as string;
                            // Comparing for equality with the combined flags requires exactly
                            // Shift and Control; adding Alt, for example, does not match.
                            bool bShowAbs = System.Windows.Forms.Control.ModifierKeys == (System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Control);
                            uiVal = proj.GetTranslatedPathDisplayString(pathVal, bShowAbs);
                        }
                        break;
                    }
                default:
                    {
                        uiVal = GetDefaultUIStringForNetValue(aValue);
                        break;
                    }
            }
            return uiVal;
        }

        /// <summary>
        /// When an enumeration group exists, the value's matching facet supplies the UI string, or
        /// the result is null if no facet matches. Otherwise XMLSchemaUtils formats the value, but
        /// only when a .NET base type is known; if not, the result is null.
        /// </summary>
        private String GetDefaultUIStringForNetValue(object aValue)
        {
            String uiVal = null;
            if (this.Facets != null && this.Facets.hasEnumerationGroup())
            {
                GenFacet gf = this.Facets.EnumerationGroup.getFacetByObject(aValue);
                if (gf != null)
                    uiVal = gf.UIValueString;
            }
            else
            {
                //in the standard .NET types case use the XMLSchemaUtils class
                if (m_netBaseType != null)
                {
                    uiVal = XMLSchemaUtils.GetUIStringForNetValue(aValue, this);
                }
            }
            return uiVal;
        }
    }
}
