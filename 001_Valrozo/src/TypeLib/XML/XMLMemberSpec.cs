/*
 * Member spec backed by an XML schema element or attribute. The constructor looks up the schema
 * object info. It then reads appinfo elements inherited from the schema type's parents and those
 * attached to the object itself. These set the read-only flag, the name and category IDs, the
 * default value, the internal and multi-edit flags, and the help IDs. The display name, category,
 * help title and help description are translations of those IDs through the schema's translator.
 * The help texts are cached lazily, and the reload methods clear or redo whichever ones depend on
 * a changed ID. Value conversions delegate to XMLSchemaUtils and the schema object info.
 */
using System;
using System.Collections;  
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Globalization;
using Valrozo.CYREZA.Help;
using Valrozo.Main;
using Valrozo.Exc;
using Valrozo.Model;
using Valrozo.Model.Exc;

//---------------------------------------------
namespace Valrozo.TypeLib.XML{
    // -------------------------------------------------------------
    public class XMLMemberSpec : GenMemberSpec {
        // ----------------------------------------------
        private XMLSchemaObjectInfo m_schemaObjectInfo;
        private bool m_isReadOnly;
        private String m_helpID;
        private String m_helpTitle;
        private String m_helpDescriptionID;
        private String m_helpDescription;
        private String m_helpUrl;
        private String m_defaultValue;
        private bool m_isCXLink;

        // -------------------------------------------------------------
        public XMLMemberSpec(XmlSchemaObject aSchemaObject, XMLSchema anXMLSchema) {
            // The schema object info must be set before L_Init, because L_Init reads
            // XMLSchemaObject and XMLSchema through it.
            m_schemaObjectInfo = anXMLSchema.GetSchemaObjectInfo(aSchemaObject);
            L_Init();
        }
        // -------------------------------------------------------------
        internal override void L_Dispose() {
            // Clears the base strings first, then the schema info and help strings; a second call
            // does nothing.
            if (!L_IsDisposed) {
                base.L_Dispose();
                m_schemaObjectInfo = null;
                m_helpID = null;
                m_helpTitle = null;
                m_helpDescriptionID = null;
                m_helpDescription = null;
                m_helpUrl = null;
            }
        }
        // -------------------------------------------------------------
        private void L_Init() {
            m_isReadOnly = false;
            m_helpID = null;
            m_helpTitle = null;
            m_helpDescriptionID = null;
            m_helpDescription = null;
            m_helpUrl = null;
            m_defaultValue = null;
            m_isCXLink = false;

            // At most one cast succeeds. For any other schema object no parent appinfo is added
            // and isElement is false, so only "lp_att", "lp_sit" and "lp_hlp" entries apply.
            XmlSchemaElement tmpElem = this.XMLSchemaObject as XmlSchemaElement;
            bool isElement = (tmpElem != null);
            XmlSchemaAttribute tmpAtt = this.XMLSchemaObject as XmlSchemaAttribute;
            bool isAttribute = (tmpAtt != null);

            // Inherited appinfo is read before the object's own, so for IDs and the default value
            // the object's own setting is applied last and wins. Flags such as readonly can only
            // be switched on, never back off.
            ArrayList elList = new ArrayList();
            if (isElement) {
                XMLSchemaUtils.AddAllParentAppInfoElements(this.m_schemaObjectInfo.XMLSchema, tmpElem.SchemaTypeName, elList); // Add LPElm
            }
            if (isAttribute) {
                XMLSchemaUtils.AddAllParentAppInfoElements(this.m_schemaObjectInfo.XMLSchema, tmpAtt.SchemaTypeName, elList); // Add LPAtt
            }
            
            XmlSchemaAnnotated xmlAnnotated = this.XMLSchemaObject as XmlSchemaAnnotated;
            if (xmlAnnotated != null) {
                elList.AddRange(XMLSchemaUtils.GetLAppInfoElements(xmlAnnotated)); // Add LPElm, LPAtt, LPHlp, LPSit
            }

            foreach (XmlElement el in elList)
                AnalyzeAppInfoElement(el, isElement);

            // The link flag comes from the schema object's data type, independent of any appinfo.
            m_isCXLink = XMLSchemaUtils.HasCxDataType(this.XMLSchemaObject, "cdt_Link");
        }
        // -------------------------------------------------------------
        private void AnalyzeAppInfoElement(XmlElement anEl, bool isElement) {
            // Change sync with XmlSchema in EDE, PropertyMapping, XMLValueDialog
            // I.e. any file that has MemberSpec in its name!
            if ((isElement && anEl.LocalName == "lp_elm") || 
                (!isElement && anEl.LocalName == "lp_att") ||
                 anEl.LocalName == "lp_sit") {
                
                String tmpStr;
                tmpStr = null;
                // XmlElement.GetAttribute returns an empty string for a missing attribute, so the
                // Length checks mean "present"; readonly turns on only for the exact text "true".
                tmpStr = anEl.GetAttribute("readonly");
                if (tmpStr.Length > 0 && tmpStr == "true") {
                    m_isReadOnly = true;
                }
                tmpStr = anEl.GetAttribute("nameID");
                if (tmpStr.Length > 0) {
                    // A nameID is translated at once into DisplayName; without a translator
                    // DisplayName keeps its earlier value.
                    setNameID(tmpStr);
                    TranslateNameID();
                }
                tmpStr = anEl.GetAttribute("categoryID");
                if (tmpStr.Length > 0) {
                    setCategoryID(tmpStr);
                    // The category shows the raw ID when no translation is found.
                    TranslateCategoryID(); 
                }
                tmpStr = anEl.GetAttribute("defaultValue");
                if (tmpStr.Length > 0) {
                    m_defaultValue = tmpStr;
                }
                tmpStr = anEl.GetAttribute("internal");
                if (tmpStr.Length > 0 && tmpStr == "true") {
                    setL_Internal(true);
                }
                tmpStr = anEl.GetAttribute("multiEdit");
                if (tmpStr.Length > 0 && tmpStr == "false") {
                    setMultiEdit(false);
                }
            } else if (anEl.LocalName == "lp_hlp") {
                String tmpStr;
                tmpStr = null;
                // Help IDs are only stored here; their texts are translated lazily by HelpTitle
                // and HelpDescription.
                tmpStr = anEl.GetAttribute("helpID");
                if (tmpStr.Length > 0) {
                    m_helpID = tmpStr;
                }
                tmpStr = anEl.GetAttribute("helpDescID");
                if (tmpStr.Length > 0) {
                    m_helpDescriptionID = tmpStr;
                }
                tmpStr = anEl.GetAttribute("helpUrl");
                if (tmpStr.Length > 0) {
                    m_helpUrl = tmpStr;
                }
            }
        }
        // -------------------------------------------------------------
        internal void ReloadTranslation(ICXDictEntry aDictEntry) {
            // Re-applies translations that depend on the entry's current ID.
            ChangeTranslation(aDictEntry.ID);
        }
        // -------------------------------------------------------------
        internal void ReloadTranslationID(ICXDictEntry aDictEntry, String anOldID) {
            // For a renamed entry, values tied to the old ID are handled first and then those tied
            // to the new ID; a null entry handles only the old ID.
            ChangeTranslation(anOldID);
            String tmpNewID = null;
            if (aDictEntry != null)
                tmpNewID = aDictEntry.ID;
            ChangeTranslation(tmpNewID);
        }
        // -------------------------------------------------------------
        private void ChangeTranslation(String aDictID) {
            // Null or empty IDs change nothing. Clearing m_helpTitle or m_helpDescription makes
            // their getters translate again on the next read.
            if (aDictID != null && aDictID.Length > 0) {
                if (aDictID.Equals(m_helpID))
                    m_helpTitle = null;
                if (aDictID.Equals(m_helpDescriptionID))
                    m_helpDescription = null;

                if (aDictID.Equals(NameID)) {
                    // DisplayName is reset first so that, without a translator, it falls back to
                    // Name instead of keeping a stale translation.
                    DisplayName = null;
                    TranslateNameID();
                }
                if (aDictID.Equals(CategoryID))
                    TranslateCategoryID();
            }
        }
        // -------------------------------------------------------------
        public XMLSchema XMLSchema { 
            get { return m_schemaObjectInfo.XMLSchema; } 
        }
        // -------------------------------------------------------------
        public override XmlSchemaObject XMLSchemaObject {
            get { return m_schemaObjectInfo.SchemaObject; }
        }

        // -------------------------------------------------------------
        public override Type BaseType {
            get{
                return this.m_schemaObjectInfo.NetBaseType;
            }
        }

        // -------------------------------------------------------------
        public override bool IsReadOnly { get { return m_isReadOnly ; } }

        // -------------------------------------------------------------
        public String HelpID { get { return m_helpID; } }

        // -------------------------------------------------------------
        public String HelpTitle { 
            get { 
                // The help title is cached. Without a help ID it is the display name, otherwise
                // the translated help ID, and in both cases a sort prefix is removed; for example,
                // the display name "02;Width" gives "Width".
                if (m_helpTitle == null) {
                    String tmpTitle = null;
                    if (this.m_helpID == null)
                        tmpTitle = this.DisplayName; 
                    else 
                        tmpTitle = Translate(m_helpID);
                    tmpTitle = GenMemberSpec.RemoveSortPrefix(tmpTitle);
                    m_helpTitle = tmpTitle;
                }
                return m_helpTitle; 
            } 
        }
        // -------------------------------------------------------------
        public String HelpDescriptionID { get { return m_helpDescriptionID; } }

        // -------------------------------------------------------------
        public String HelpDescription {
            get { 
                // Translated only when a description ID exists; without one the getter returns
                // null.
                if ((m_helpDescription == null) && (m_helpDescriptionID != null)) {
                    m_helpDescription = Translate(m_helpDescriptionID);
                }
                return m_helpDescription; 
            } 
        }
        // -------------------------------------------------------------
        public String HelpUrl { get { return m_helpUrl; } }

        // -------------------------------------------------------------
        public String DefaultValue { get { return m_defaultValue; } }

        // -------------------------------------------------------------
        public bool IsCXLink { get { return m_isCXLink; } }

        // -------------------------------------------------------------
        private XmlQualifiedName SchemaBaseTypeName { get { return this.m_schemaObjectInfo.SchemaBaseTypeName; } }

        // -------------------------------------------------------------
        private String Translate(String anID) {
            String tmpText = null;
            // ------------------------------------------
            // Translate if possible.
            ICXTranslator tmpTranslator = this.XMLSchema.Translator;
            // Falls back to the ID itself when there is no translator, the ID is empty, or no
            // translation is returned.
            if (tmpTranslator != null && anID != null && anID.Length > 0) {
                tmpText = tmpTranslator.GetTranslation(anID);
            }
            // ------------------------------------------
            if (tmpText == null) {
                tmpText = anID;
            }
            return tmpText;
        }
        // -------------------------------------------------------------
        public override Object ConvertSchemaValueStringToNetValue(String aStringVal) {
            return XMLSchemaUtils.ConvertSchemaValueStringToNetValue(aStringVal, this.BaseType);        
        }
        // -------------------------------------------------------------
        public override String ConvertNetValueToSchemaValueString(object anObject) {
            return XMLSchemaUtils.ConvertNetValueToSchemaValueString(anObject, this.SchemaBaseTypeName);
        }
        // -------------------------------------------------------------
        public override String ConvertSchemaValueStringToUIString(String aSchemaStringVal) {
            // Converts in two steps: parse with BaseType into a .NET value, then format it through
            // the schema object info.
            Object tmpValue = this.ConvertSchemaValueStringToNetValue(aSchemaStringVal);
            return this.ConvertNetValueToUIString(tmpValue);
        }
        // -------------------------------------------------------------
        public override String ConvertNetValueToUIString(object anObject) {
            return this.m_schemaObjectInfo.GetUIStringForNetValue(anObject);
        }

        // -------------------------------------------------------------
        protected void TranslateNameID() {
            // Without a translator or a non-empty NameID, DisplayName is left unchanged.
            ICXTranslator tmpTranslator = this.XMLSchema.Translator;
            if (tmpTranslator != null && NameID != null && NameID.Length > 0)
                this.DisplayName = tmpTranslator.GetTranslation(NameID);
        }
        // -------------------------------------------------------------
        protected void TranslateCategoryID() {
            ICXTranslator tmpTranslator = this.XMLSchema.Translator;
            String tmpStr = null;
            if (tmpTranslator != null && CategoryID != null && CategoryID.Length > 0)
                tmpStr = tmpTranslator.GetTranslation(CategoryID);
            if (tmpStr == null || tmpStr.Length == 0)
                tmpStr = this.CategoryID;
            this.DisplayCategory = tmpStr;
        }
        // -------------------------------------------------------------
        internal override bool IsSimilarMemberSpec(GenMemberSpec aGenMemSpec) {
            // Besides an equal non-empty name, both specs must refer to the same schema object
            // instance.
            if (base.IsSimilarMemberSpec(aGenMemSpec)) {
                return this.XMLSchemaObject == aGenMemSpec.XMLSchemaObject;
            }
            return false;
        }
    //===========================================;
    // Mapping ---
    // -------------------------------------------------------------
    internal virtual bool SetDefaultValue(Component aTargetComp) {
        // Is done in GenSitMemberSpec
        return false;
    }
    // -------------------------------------------------------------
    protected String GetDefaultValue() {
        // Resolves the stored default-value text through XMLValueController using this member's
        // schema info; a schema validation failure is rethrown as NewCompGenException with the
        // same message.
        try {
            XMLValueController valCtrl = new XMLValueController();
            return valCtrl.GetDefaultValue(m_defaultValue, m_schemaObjectInfo);
        } catch (TypeLib.XML.Exc.XmlValidationException anXmlValExc) { 
            throw new NewCompGenException(anXmlValExc.Message);
        }
    }
}// -----------------------------------------------------------
}
