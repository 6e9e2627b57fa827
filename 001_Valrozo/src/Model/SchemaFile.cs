using System;
using System.Collections.Generic;
using System.Xml;
using System.Text;
using System.Xml.Schema;
using System.Windows.Forms;

using Valrozo.CYREZA.Dialog.MessageBox;
using Valrozo.CYREZA.Help;
using Valrozo.CYREZA.Undo;
using Valrozo.TypeLib.XML;
using Valrozo.TypeLib.XML.Exc;
using Valrozo.CYREZA;
using static Valrozo.CYREZA.CXResMan;
using Valrozo.CYREZA.Globalization;
using Valrozo.CYREZA.IO;

using Valrozo.Model.Exc;
using Valrozo.Model.Undo;
using Valrozo.Model.Schema;
using Valrozo.Model.Schema.Info;
using Valrozo.Model.Schema.Undo;
using Valrozo.Basics;
using Valrozo.Main;
using Valrozo.Ctls.TWin;


namespace Valrozo.Model {
    // **************************************************************************************
    /// <summary>
    /// SchemaFile represents the CRoadX data schema. Its root element is a xs:schema element.
    /// It is a child of a Schemas element of a Project. Normally only one SchemaFile
    /// is used by a Project.<br /><br />
    ///
    /// The definitions in a SchemaFile are used to validate a DataFile, which
    /// contains references to those definitions.<br /><br />
    /// 
    /// SchemaFile has an ID attribute with value = STN_CXSCHEMA_ID.
    /// </summary>
    public class SchemaFile : UnitFile, I_SchemaComponent {

        // *************************************************************************** members
        internal const string STN_CXDATANAMESPACE        = "http://www.xmlapp.example/DataSchema.xsd";
        internal const string STN_CXDATANAMESPACE_PREFIX = "ldsc";
        internal const string STN_CXQDATANAMESPACE_PREFIX= "cx";
        internal const string STN_CXTARGETNAMESPACE      = "http://www.xmlapp.example/DataSchema.xsd";

        // used for namespace of the CroadX application element lapp:Application
        // and for the namespace prefix lapp
        internal const string STN_CXAPPNAMESPACE         = "http://www.xmlapp.example/schema";
        internal const string STN_CXAPPNAMESPACE_PREFIX  = "lapp";

        // namespace of internally used data types
        internal const string STN_CXDTYPENAMESPACE        = "http://www.xmlapp.example/DataSchema.xsd";
        internal const string STN_CXDTYPENAMESPACE_PREFIX = "ldsc";

        internal const string STN_CXSCHEMA_ID = "DataSchema";
        internal const string STN_CXAPPINFOELEMENT_PREFIX = "lp_";

        private XMLSchema m_dataSchema;

        private bool m_hasUnAppliedChanges;

        private bool m_sharesDataSchema;

        /// <summary>
        /// HasUnAppliedChangesChangedEvent is fired when the property HasUnAppliedChanges changed.
        /// </summary>
        public event EventHandler HasUnAppliedChangesChangedEvent;

        // ****************************************************** constructors and destructor
        /// <summary>
        /// Constructor for an initialized SchemaFile from an XmlNode. Derived objects
        /// of the Project and DataFile objects are created recursively. 
        /// </summary>
        /// <param name="anXmlNode">
        /// An XmlNode representing an CXMLSchemaContainer.
        /// </param>
        /// <param name="aSchema">                  
        /// The schema the anXmlNode conforms to.
        /// </param>
        /// <param name="aTypeDict">                  
        /// The global data type dictionary describing all globally used data types.
        /// </param>
        /// <param name="isDeepCopy">                  
        /// Specify whether the object is built for a clone operation, true = this
        /// object is is being cloned, false = not being cloned.
        /// </param>
        public SchemaFile(XmlNode anXmlNode, XMLSchema aSchema, XMLTypeDict aTypeDict,
                                                  bool isDeepCopy) : base(anXmlNode, aSchema, aTypeDict, isDeepCopy) {
            InitFromXmlNode(isDeepCopy);
        }

        /// <summary>
        /// Constructor for a new uninitialized SchemaFile. Derived objects
        /// of the Project and DataFile objects are created recursively. 
        /// </summary>
        /// <param name="anXmlSchemaElement">
        /// The XmlSchemaElement describing the XML-Schema of a CRoadX-Schema, i. e.
        /// the element ldsc:element, which is a child of business data alias.
        /// </param>
        /// <param name="aSchema">                  
        /// The CRoadX schema the XML document of this SchemaFile conforms to.
        /// </param>
        /// <param name="aTargetXmlDocument">                  
        /// The XmlDocument the SchemaFile is connected to.
        /// </param>
        public SchemaFile(XmlSchemaElement anXmlSchemaElement, XMLSchema aSchema, XmlDocument aTargetXmlDocument) :
            base(anXmlSchemaElement, aSchema, aTargetXmlDocument) { InitFromScratch(); }

        /// <summary>
        /// The dispose method of this class.
        /// </summary>
        public override void L_Dispose() {
            // The guard makes a second L_Dispose call a no-op, so the handlers are not removed
            // twice and base disposal runs only once.
            if (! L_IsDisposed) {
                L_Components.ComponentAddedEvent     -= this.OnCompAdded_CompColl;
                L_Components.ComponentRemovedEvent -= this.OnCompRemoved_CompColl;
                L_Components.CompCollReplacedEvent -= this.OnCompCollReplaced_CompColl;
                // Dispose also releases the data schema, unless this is a copy made by
                // GetProjectUnitCopy, which shares it with its source.
                if (m_dataSchema != null && ! m_sharesDataSchema) {
                    m_dataSchema.L_Dispose();
                    m_dataSchema = null;
                }
                base.L_Dispose();
            }
        }

        // ************************************************************************** privates
        /// <summary>
        /// Initialises this object from the assigned XmlNode, i.e.
        /// the relevant keys are determined and the child object model is created.
        /// </summary>
        private void InitFromXmlNode(bool isDeepCopy) {
            // A deep copy only wires up the events. The caller, GetProjectUnitCopy, then supplies
            // the data schema and the flag, and no schema file is loaded from disk.
            if (isDeepCopy) {
                BaseInit();
            } else {
                // Without a backing XML node there is nothing to read the name and dataPath from.
                if (XMLData == null) throw new Exception("");
                BaseInit();
                m_dataSchema = null;
                string name     = this.getXmlAttributeValue("name");
                string filename = this.getXmlAttributeValue("dataPath");
                // The schema file is loaded, and the component registered with ProjHandler, only
                // when both name and dataPath are non-empty. Otherwise m_dataSchema stays null.
                if (name != null && name.Length > 0 && filename != null && filename.Length > 0) {
                    try {
                        m_dataSchema = new XMLSchema(filename, (ICXTranslator)null);// load the only given schema-file
                    } catch (Exception x) {
                        XmlLoadException x2 = x as XmlLoadException;
                        // A load error in the schema file is shown to the user and construction
                        // goes on with a null data schema. Any other exception is shown and
                        // rethrown.
                        if (x2 != null) {// item independent load errors
                            StringBuilder st = new StringBuilder();
                            st.Append(RM.GetString("msgXmLoadErrFile")); st.Append(' '); st.Append(filename);st.Append("\n\n");
                            st.Append(RM.GetString("msgXmLoadErrCnt"));  st.Append(' '); st.Append(x2.ErrorCount.ToString());st.Append("\n\n");
                            st.Append(x2.Explanation);
                            CXMessageBox.ShowMessage(CXIconType.Error, x2.Message, st.ToString(), CXMessageType.Close, new CXHelpAttribute("hdlgErrXmlSchemaLoad"));
                            m_dataSchema = null;
                        } else {// severe exception
                            CXMessageBox.ShowSysExceptionMessage(x.Message + "\n\n" +x.StackTrace);	
                            // Throwing the caught variable resets its stack trace. The message
                            // shown above uses the original trace.
                            throw x;
                        }
                    }
                    // Registration runs even when loading failed with an XmlLoadException, so the
                    // component is known under its name while DataSchema is null.
                    ProjHandler.Inst.AddSchemaComponent(name, this);
                }
            }
        }

        /// <summary>
        /// Builds an initial object model.
        /// </summary>
        private void InitFromScratch() {
            BaseInit();
        }

        /// <summary>
        /// Both constructors and the deep copy path end here. L_Dispose unsubscribes exactly these
        /// three handlers, so the two lists must be kept in step.
        /// </summary>
        private void BaseInit() {
            m_hasUnAppliedChanges = false;
			L_Components.ComponentAddedEvent += this.OnCompAdded_CompColl;
			L_Components.ComponentRemovedEvent += this.OnCompRemoved_CompColl;
			L_Components.CompCollReplacedEvent += this.OnCompCollReplaced_CompColl;
        }

        // ************************************************************************ overrides
        /// <summary>
        /// This method is not used for SchemaFile.
        /// </summary>
        protected override void InitInnerSchema() { }

        /// <summary>
        /// After construction of a SchemaFile this method is called to initialize it from scratch.
        /// This method overrides the virtual method Component.InitCompFromScratch().
        /// </summary>
        protected override void InitCompFromScratch() {
            XmlElement el =OriXmlNode as XmlElement;

			// A new schema component always starts with the name "Schema". The base initialisation
			// runs after the attribute is set.
			el.SetAttribute("name", "Schema");
            base.InitCompFromScratch();
        }

        /// <summary>
        /// Fills aXmlDocument with the appropriate children to make
        /// it a valid SchemaFile.
        /// </summary>
        /// <param name="anXDoc">The XmlDocument that has to be filled.</param>
        protected override void FillNewXmlDocument(XmlDocument anXDoc) {
            XmlElement schemaroot = CreateRootElement(anXDoc);
            anXDoc.AppendChild(schemaroot);

            XmlElement el = OriXmlNode as XmlElement;
            string fileName = el.GetAttribute("dataPath");

            // The dataPath attribute is read from this component's own node, not from the new
            // document, and is passed as the file name of the schema built from anXDoc.
            m_dataSchema = new XMLSchema(anXDoc, (ICXTranslator)null, fileName);
        }

        /// <summary>
        /// Creates a xs:schema element
        /// </summary>
        /// <param name="anXDoc">
        /// Owner of the new xs:schema element.
        /// </param>
        /// <returns>the created element</returns>
        private XmlElement CreateRootElement(XmlDocument anXDoc) {
            // The root element uses the "xs" prefix and is created in the W3C namespace. The xs
            // prefix itself is declared further down with the W3C namespace.
            XmlElement schemaElement = anXDoc.CreateElement("xs", "schema", "http://www.w3.org/2001/XMLSchema");

            XmlAttribute schemaAttrib = anXDoc.CreateAttribute("id");
            schemaAttrib.Value = SchemaFile.STN_CXSCHEMA_ID;
            schemaElement.Attributes.Append(schemaAttrib);

            schemaAttrib = anXDoc.CreateAttribute("targetNamespace");
            schemaAttrib.Value = STN_CXDATANAMESPACE;
            schemaElement.Attributes.Append(schemaAttrib);
            
            schemaAttrib = anXDoc.CreateAttribute("elementFormDefault");
            schemaAttrib.Value = "qualified";
            schemaElement.Attributes.Append(schemaAttrib);

            schemaAttrib = anXDoc.CreateAttribute("attributeFormDefault");
            schemaAttrib.Value = "unqualified";
            schemaElement.Attributes.Append(schemaAttrib);

            // Each declaration is written as an ordinary attribute named xmlns:prefix. Taken
            // together they declare the app, data and xs prefixes on the root.
            string sPrefix = "xmlns" + ":" + SchemaFile.STN_CXAPPNAMESPACE_PREFIX;
            schemaAttrib = anXDoc.CreateAttribute(sPrefix);
            schemaAttrib.Value = SchemaFile.STN_CXAPPNAMESPACE;
            schemaElement.Attributes.Append(schemaAttrib);

            sPrefix = "xmlns" + ":" + STN_CXDATANAMESPACE_PREFIX;
            schemaAttrib = anXDoc.CreateAttribute(sPrefix);
            schemaAttrib.Value = STN_CXDATANAMESPACE;
            schemaElement.Attributes.Append(schemaAttrib);

            sPrefix = "xmlns" + ":" + "xs";
            schemaAttrib = anXDoc.CreateAttribute(sPrefix);
            schemaAttrib.Value = "http://www.w3.org/2001/XMLSchema";
            schemaElement.Attributes.Append(schemaAttrib);

            // Every new schema starts with one global element named "data" in the W3C namespace.
            XmlElement dataAnno = anXDoc.CreateElement("xs", "element", "http://www.w3.org/2001/XMLSchema");
            schemaAttrib = anXDoc.CreateAttribute("name");
            schemaAttrib.Value = "data";
            dataAnno.Attributes.Append(schemaAttrib);
            schemaElement.AppendChild(dataAnno);

            return schemaElement;
        }
 
        // ************************************************************************ properties
        /// <summary>
        /// Gets the internally used XMLSchema object.
        /// </summary>
        public XMLSchema DataSchema { get { return m_dataSchema; } }

        /// <summary>
        /// Sets the state to "there are unapplied changes" and
        /// creates a memento for undo.
        /// </summary>
        public void SetUnAppliedChangesState() {
            SetUnAppliedChangesState(true, true);
        }

        /// <summary>
        /// Validates this SchemaFile, i. e. validate that children Schema objects conform
        /// with the XSchema rules.
        /// </summary>
        /// <returns>true if the SchemaFile is valid, false otherwise</returns>
        public bool ValidateSchema() {
                XMLSchema newSchemaHolder = ValidateSchemaAll();
                // The validated schema is only needed to decide the result. On success it is
                // disposed at once and the active schema is left unchanged.
                bool retvalue = (newSchemaHolder != null);
                if (retvalue) newSchemaHolder.L_Dispose();
            return retvalue;
        }

        /// <summary>
        /// AlterSchema Validates and alters a SchemaFile,
        /// i. e. validate that children Schema objects conform
        /// with the XSchema rules.
        /// </summary>
        /// <returns>true if the SchemaFile is valid and the data models
        /// are aligned to the schema content, false otherwise</returns>
        public bool AlterSchema() {
            return AlterSchemaAll();
        }

        // **********************************************************************
        // **********************************************************************
        // **********************************************************************
        protected override string StnFullFileName { get { return STN_CXSCHEMA_ID + ".xsd"; } }

        internal override XMLSchema InnerSchema { get { return ProjHandler.Inst.SchemaForSchema; } }

        protected override ProjectUnit GetProjectUnitCopy(XmlNode anXmlNode) {
            SchemaFile sFileCopy = new SchemaFile(anXmlNode, XMLSchema, TypeDict, true);
            // The copy shares the same XMLSchema instance rather than a clone, so only the
            // source disposes the shared schema.
            sFileCopy.m_dataSchema = this.m_dataSchema;
            sFileCopy.m_sharesDataSchema = true;
            sFileCopy.m_hasUnAppliedChanges = this.m_hasUnAppliedChanges;
            return sFileCopy;
        }

        // ********************************************************************** properties
        /// <summary>
        /// Gets a value indicating whether this SchemaFile has unapplied changes or not.
        /// </summary>
        public bool HasUnAppliedChanges { get { return m_hasUnAppliedChanges; } }

        // ********************************************************************** methods
        /// <summary>
        /// Gets the global root element of the schema. Returns null if none found.
        /// </summary>
        /// <returns>The global root element of the schema if found, null otherwise</returns>
        public GenSchemaCmp GetRootElement() {
            GenSchemaCmp retValue = null;
            GenSchemaCmp gsc;
            // The first global xs:element in document order is taken as the root. Any later global
            // elements are ignored.
            foreach(Component c in L_Components) {
                gsc = c as GenSchemaCmp;
                if (gsc != null && gsc.SchemaComponentType == SchemaCmpType.Element) {
                    retValue = gsc;
                    break;
                }
            }
            return retValue;
        }

        /// <summary>
        /// Enables a schema component that supports global names (currently these are attribute groups
        /// element groups and  types) to be aware of a later component replacement.
        /// </summary>
        /// <param name="aCompToBeReplaced">The component to be replaced.</param>
        /// <param name="anInsertCollection"> The collection of components used for replacing.</param>
        protected override void PrepareForReplace(Component aCompToBeReplaced, ComponentCollection anInsertCollection) {
            GenSchemaCmp schemaCmp = aCompToBeReplaced as GenSchemaCmp;
            if (schemaCmp != null)
                QueryUtil.SynchSchemaGlobalNameAttForReplace(this, schemaCmp, anInsertCollection);
        }

        /// <summary>
        /// Enables a schema component that supports global names (currently these are attribute groups
        /// element groups and  types) to be aware of a later component insert.
        /// </summary>
        /// <param name="anInsertCollection"> The collection of components used for inserting.</param>
        protected override void PrepareForInsert(ComponentCollection anInsertCollection) {
            QueryUtil.SynchSchemaGlobalNameAttForInsert(this, anInsertCollection);
        }

        /// <summary>
        /// Gets the global xs:group element with a given name.
        /// (note its not the xs:elementgroup, but the xs:group with attribute 'name')
        /// </summary>
        /// <param name="aGroupName">
        /// The name of the group to be found.
        /// </param>
        /// <returns>
        /// the GenSchemaCmp of type GroupDef representing the
        /// the xs:group element or null
        /// </returns>
        public GenSchemaCmp GetElementGroup(string aGroupName) {
			return GetNamedGlobalSchemaComponent(aGroupName, SchemaCmpType.ElementGroup);
        }

        /// <summary>
        /// Gets the global xs:attributeGroup element with a given name.
        /// </summary>
        /// <param name="aGroupName">
        /// The name of the attribute group to be found.
        /// </param>
        /// <returns>
        /// the GenSchemaCmp of type AttributeGroup representing the
        /// the xs:attributeGroup element or null
        /// </returns>
        public GenSchemaCmp GetAttributeGroup(string aGroupName) {
			return GetNamedGlobalSchemaComponent(aGroupName, SchemaCmpType.AttributeGroup);
        }

        /// <summary>
        /// Gets the global xs:complexType element with a given name.
        /// </summary>
        /// <param name="aTypeName">
        /// The name of the type to be found.
        /// </param>
        /// <returns>
        /// the GenSchemaCmp of type ComplexType representing the
        /// xs:complexType element or null
        /// </returns>
		public GenSchemaCmp GetComplexType(string aTypeName) {
			return GetNamedGlobalSchemaComponent(aTypeName, SchemaCmpType.ComplexType);
        }

        /// <summary>
        /// Gets the global xs:simpleType element with a given name.
        /// </summary>
        /// <param name="aTypeName">
        /// The name of the type to be found.
        /// </param>
        /// <returns>
        /// the GenSchemaCmp of type SimpleType representing the
        /// xs:simpleType element or null
        /// </returns>
        public GenSchemaCmp GetSimpleType(string aTypeName) {
			return GetNamedGlobalSchemaComponent(aTypeName, SchemaCmpType.SimpleType);
        }

        /// <summary>
        /// Gets the GenSchemaCmp with a given type name, or null if none is found.
        /// </summary>
        /// <param name="aTypeName">
        /// The type name to be found.
        /// </param>
        /// <param name="aSchemaCmpType">
        /// The SchemaCmpType of the searched component.
        /// </param>
        /// <returns>
        /// the searched GenSchemaCmp
        /// </returns>
        private GenSchemaCmp GetReferredGlobalSchemaComponent(string aTypeName, SchemaCmpType aSchemaCmpType) {
            GenSchemaCmp retValue = null;
            if (! string.IsNullOrEmpty(aTypeName)) {
                string nsConstr = STN_CXDATANAMESPACE_PREFIX + ":";
                // Only names qualified with the data prefix are resolved. For example "ldsc:Addr"
                // looks up "Addr", while "xs:string" or a bare "Addr" returns null. A reference
                // that is only "ldsc:" is passed on unchanged.
                if (aTypeName.StartsWith(nsConstr)) {
                    int idx = aTypeName.IndexOf(':');
                    if (idx >= 0 && idx < aTypeName.Length -1) aTypeName = aTypeName.Substring(idx+1);
                    retValue = GetNamedGlobalSchemaComponent(aTypeName, aSchemaCmpType);
                }
            }
            return retValue;
        }

        /// <summary>
        /// Gets the GenSchemaCmp with a given name and SchemaCmpType, or null if none is found.
        /// </summary>
        /// <param name="aName">
        /// The name to be found.
        /// </param>
        /// <param name="aSchemaCompType">
        /// The searched SchemaCmpType used for searching.
        /// </param>
        /// <returns>
        /// the searched GenSchemaCmp
        /// </returns>
        internal GenSchemaCmp GetNamedGlobalSchemaComponent(string aName, SchemaCmpType aSchemaCompType) {
            GenSchemaCmp retValue = null;
            GenSchemaCmp gsc;
            foreach(Component c in L_Components) {
                gsc = c as GenSchemaCmp;
                if (gsc != null && gsc.SchemaComponentType == aSchemaCompType &&
                    gsc.getXmlAttributeValue("name") == aName) {
                    retValue = gsc;
                    break;
                }
            }
            return retValue;
        }

        /// <summary>
        /// Gets the GenSchemaCmp with a given name, or null if none is found.
        /// </summary>
        /// <param name="aName">
        /// The type name to be found.
        /// </param>
        /// <returns>
        /// the searched GenSchemaCmp
        /// </returns>
        internal GenSchemaCmp GetNamedGlobalSchemaComponent(string aName) {
            GenSchemaCmp retValue = null;
            GenSchemaCmp gsc;
            foreach(Component c in L_Components) {
                gsc = c as GenSchemaCmp;
                // Here the type is not checked, so a type, a group or an element with the same
                // name can all match. The first one found is returned.
                if (gsc != null && gsc.getXmlAttributeValue("name") == aName) {
                    retValue = gsc;
                    break;
                }
            }
            return retValue;
        }

        /// <summary>
        /// Gets a list of named global schema components that have the requested SchemaCmpType.
        /// </summary>
        /// <param name="aSchemaCompType">
        /// The SchemaCmpType used for selecting.
        /// </param>
        /// <returns>
        /// A list of named global schema components that had the requested SchemaCmpType,
        /// that maybe empty of no components were found.
        /// </returns>
        public List<GenSchemaCmp> GetAllNamedGlobalSchemaComponents(SchemaCmpType aSchemaCompType) {
            List<GenSchemaCmp> retValue = new List<GenSchemaCmp>();
            GenSchemaCmp gsc;
            foreach (Component c in L_Components) {
                gsc = c as GenSchemaCmp;
                if (gsc != null && gsc.SchemaComponentType == aSchemaCompType) {
                    retValue.Add(gsc);
                }
            }
            return retValue;
        }

        /// <summary>
        /// Gets a list of GenSchemaCmps that are the attributes of a given held by a given GenSchemaCmp.
        /// The aGenSchemaCmp currently supports element and xs:complexType. If aGenSchemaCmp is NOT a
        /// global xs:complexType and NOT an element, an empty List is returned.
        /// Currently an available xs:extension with a given xs:attributes is handled transparently, i.e.
        /// treated as if attributes would belong not to an extension, but to the complType itself.
        /// This method is mainly used for data attribute assigning purposes.
        /// </summary>
        /// <param name="aGenSchemaCmp">
        /// The GenSchemaCmp used for holding the attributes requested to give back.
        /// </param>
        /// <returns>
        /// A list of GenSchemaCmps having a schema component type of attribute, that maybe empty of no components
        /// were found. Maybe (of course) search criteria were not met.
        /// </returns>
        public List<GenSchemaCmp> GetAllAttributeSchemaComponents(GenSchemaCmp aGenSchemaCmp) {
            List<GenSchemaCmp> retValue = new List<GenSchemaCmp>();
            // An element takes its attributes either from the global complexType named in its type
            // attribute or from its first inline complexType. A complexType counts only when it is
            // global.
            if (aGenSchemaCmp.SchemaComponentType == SchemaCmpType.Element) {
                string typeAtt = aGenSchemaCmp.getXmlAttributeValue("type");
                if (! string.IsNullOrEmpty(typeAtt)) {
                    GenSchemaCmp tmpGenCmp = GetReferredGlobalSchemaComponent(typeAtt, SchemaCmpType.ComplexType);
                    if (tmpGenCmp != null) AddAllAttributeSCompsFromComplType(retValue, tmpGenCmp);
                } else {
                    GenSchemaCmp gc;
                    foreach (Component c in aGenSchemaCmp.L_Components) {
                        gc = c as GenSchemaCmp;
                        if (gc != null && gc.SchemaComponentType == SchemaCmpType.ComplexType) {
                            AddAllAttributeSCompsFromComplType(retValue, gc);
                            break;
                        }
                    }
                }
            } else if (aGenSchemaCmp.SchemaComponentType == SchemaCmpType.ComplexType) {
                if (aGenSchemaCmp.Parent == this) AddAllAttributeSCompsFromComplType(retValue, aGenSchemaCmp);
            }
            return retValue;
        }

        private void AddAllAttributeSCompsFromComplType(List<GenSchemaCmp> aResultList, GenSchemaCmp aGenSchemaCmp) {
            if (aGenSchemaCmp.SchemaComponentType == SchemaCmpType.ComplexType) {
                int cnt = AddAllAttributeSCompsFromContComps(aResultList, aGenSchemaCmp.L_Components);
                // Simple content is followed only when the complexType has no direct attributes or
                // attribute group references. In that case the base type's attributes come before
                // those declared in the extension.
                if (cnt == 0) {
                    GenSchemaCmp gscSimpleContent, gscExtension;
                    foreach (Component c in aGenSchemaCmp.L_Components) {
                        gscSimpleContent = c as GenSchemaCmp;
                        if (gscSimpleContent != null && gscSimpleContent.SchemaComponentType == SchemaCmpType.SimpleContent) {
                            foreach (Component c2 in gscSimpleContent.L_Components) {
                                gscExtension = c2 as GenSchemaCmp;
                                if (gscExtension != null && gscExtension.SchemaComponentType == SchemaCmpType.Extension) {
                                    string typeAtt = gscExtension.getXmlAttributeValue("base");
                                    if (! string.IsNullOrEmpty(typeAtt)) {
                                        GenSchemaCmp tmpGenCmp = GetReferredGlobalSchemaComponent(typeAtt, SchemaCmpType.ComplexType);
                                        if (tmpGenCmp != null) AddAllAttributeSCompsFromComplType(aResultList, tmpGenCmp);
                                    }
                                    AddAllAttributeSCompsFromContComps(aResultList, gscExtension.L_Components);
                                    // Only the first extension of the first simpleContent is read.
                                    break;
                                }
                            }
                            break;
                        }
                    }
                }
            }
        }

        private int AddAllAttributeSCompsFromContComps(List<GenSchemaCmp> aResultList, ContainerComponents aCompList) {
            int localCount = 0;
            int origCount = aResultList.Count;
            GenSchemaCmp gsc;
            foreach (Component c in aCompList) {
                gsc = c as GenSchemaCmp;
                if (gsc != null) {
                    switch (gsc.SchemaComponentType) {
                        case SchemaCmpType.Attribute:
                            aResultList.Add(gsc);
                            break;
                        case SchemaCmpType.AttributeGroup:
                            AddAllAttributeSCompsFromAttGroupRef(aResultList, gsc);
                            break;
                        default: break;
                    }
                }
            }
            // The count includes attributes added through nested attribute groups. Zero therefore
            // means that nothing was contributed.
            localCount = aResultList.Count - origCount;
            return localCount;
        }

        private int AddAllAttributeSCompsFromAttGroupRef(List<GenSchemaCmp> aResultList, GenSchemaCmp aGenSchemaCmp) {
            int localCount = 0;
            int origCount = aResultList.Count;
            if (aGenSchemaCmp.SchemaComponentType == SchemaCmpType.AttributeGroup) {
                string typeAtt = aGenSchemaCmp.getXmlAttributeValue("ref");
                // A ref that is missing or lacks the data prefix resolves to null and adds
                // nothing. Groups that refer to each other in a cycle are not detected here.
                GenSchemaCmp tmpGenCmp = GetReferredGlobalSchemaComponent(typeAtt, SchemaCmpType.AttributeGroup);
                if (tmpGenCmp != null) AddAllAttributeSCompsFromGlobalAttGroup(aResultList, tmpGenCmp);
            }
            localCount = aResultList.Count - origCount;
            return localCount;
        }

        private int AddAllAttributeSCompsFromGlobalAttGroup(List<GenSchemaCmp> aResultList, GenSchemaCmp aGenSchemaCmp) {
            int localCount = 0;
            int origCount = aResultList.Count;
            if (aGenSchemaCmp.SchemaComponentType == SchemaCmpType.AttributeGroup) {
                GenSchemaCmp gsc;
                foreach (Component c in aGenSchemaCmp.L_Components) {
                    gsc = c as GenSchemaCmp;
                    if (gsc != null) {
                        switch (gsc.SchemaComponentType) {
                            case SchemaCmpType.Attribute:
                                aResultList.Add(gsc);
                                break;
                            case SchemaCmpType.AttributeGroup:
                                AddAllAttributeSCompsFromAttGroupRef(aResultList, gsc);
                                break;
                            default: break;
                        }
                    }
                }
            }
            localCount = aResultList.Count - origCount;
            return localCount;
        }

        /// <summary>
        /// Gets a list of GenSchemaCmps that are the elements of a given element. The aGenSchemaCmp element
        /// has to have either an attribute 'type' referring to a global complexType description or owning
        /// a child complexType that describes its structure either itself or with help of a xs:group element.
        /// If there is no directly owned complexType or a referred one then an empty List is returned.
        /// This method is mainly used for query purposes.<br/>
        /// If onlySimpleTypeBased is true, the elements that are retuned are simpleType based or 'xs:any',
        /// provided that they do not hold attributes as well as subelements. If onlySimpleTypeBased is false,
        /// the elements may or may not be simpleType based and hold attributes and/or subelements. The behaviour
        /// of 'xs:any' is independent on this parameter and it is added if it directly occurs in aGenSchemaCmp,
        /// otherwise not.
        /// </summary>
        /// <param name="aGenSchemaCmp">
        /// The GenSchemaCmp used for holding the elements requested to give back.
        /// </param>
        /// <param name="onlySimpleTypeBased">
        /// This flag controls wether all or only only simpleType based elements are returned, see above.
        /// </param>
        /// <returns>
        /// A list of GenSchemaCmps that are the elements of a given element, that maybe empty of no components
        /// were found. Also possible is a list that contains only a GenSchemaCmp for an 'xs:any'.
        /// </returns>
        public List<GenSchemaCmp> GetAllSubElementsSchemaComponents(GenSchemaCmp aGenSchemaCmp,
                                                               bool onlySimpleTypeBased) {
            List<GenSchemaCmp> retValue = new List<GenSchemaCmp>();
            if (aGenSchemaCmp.SchemaComponentType == SchemaCmpType.Element) {
                string typeAtt = aGenSchemaCmp.getXmlAttributeValue("type");
                if (! string.IsNullOrEmpty(typeAtt)) { //***********************complex-----------------
                    GenSchemaCmp tmpGenCmp = GetReferredGlobalSchemaComponent(typeAtt, SchemaCmpType.ComplexType);
                    if (tmpGenCmp != null) {
                        AddAllElementSCompsFromContComps(retValue, tmpGenCmp.L_Components, onlySimpleTypeBased);
                    }
                } else {
                    GenSchemaCmp gc;
                    foreach (Component c in aGenSchemaCmp.L_Components) {//***complex-------------------
                        gc = c as GenSchemaCmp;
                        if (gc != null && gc.SchemaComponentType == SchemaCmpType.ComplexType) {
                            AddAllElementSCompsFromContComps(retValue, gc.L_Components, onlySimpleTypeBased);
                            break;
                        }
                    }
                }
            } else if (aGenSchemaCmp.SchemaComponentType == SchemaCmpType.ComplexType) {
                if (aGenSchemaCmp.Parent == this) {
                    AddAllElementSCompsFromContComps(retValue, aGenSchemaCmp.L_Components, onlySimpleTypeBased);
                }
            }
            return retValue;
        }

        private void AddAllElementSCompsFromContComps(List<GenSchemaCmp> aResultList,
                                                      ContainerComponents aCompList, bool onlySimpleTypeBased) {
            GenSchemaCmp gsc;
            foreach (Component c in aCompList) {
                gsc = c as GenSchemaCmp;
                if (gsc != null) {
                    switch (gsc.SchemaComponentType) {
                        case SchemaCmpType.Element:
                            // Elements reached through sequence, choice and group references are
                            // flattened into a single list. The simple-type filter applies only to
                            // element entries.
                            if (! onlySimpleTypeBased || QueryUtil.HasSimpleBaseType(gsc, this)) {
                                aResultList.Add(gsc);
                            }
                            break;
                        case SchemaCmpType.ElementGroup:
                            AddAllElementSCompsFromElGroupRef(aResultList, gsc, onlySimpleTypeBased);
                            break;
                        case SchemaCmpType.Sequence:
                        case SchemaCmpType.Choice:
                            AddAllElementSCompsFromContComps(aResultList, gsc.L_Components, onlySimpleTypeBased);
                            break;
                        default: break;
                    }
                }
            }
        }

        private void AddAllElementSCompsFromElGroupRef(List<GenSchemaCmp> aResultList,
                                                       GenSchemaCmp aGenSchemaCmp, bool onlySimpleTypeBased) {
            if (aGenSchemaCmp.SchemaComponentType == SchemaCmpType.ElementGroup) {
                string typeAtt = aGenSchemaCmp.getXmlAttributeValue("ref");
                GenSchemaCmp tmpGenCmp = GetReferredGlobalSchemaComponent(typeAtt, SchemaCmpType.ElementGroup);
                if (tmpGenCmp != null) {
                    AddAllElementSCompsFromContComps(aResultList, tmpGenCmp.L_Components, onlySimpleTypeBased);
                }
            }
        }


        /// <summary>
        /// Gets a list of GenSchemaCmps having a given schema component type thats type attribute
        /// value is equal to the given ones. For example type = aGlobalCmp, (schemaCompType = element) gets
        /// all element definitions in the schema having a type attribute with value = "ldsc:aGlobalCmp".
        /// This method is mainly used for maintenance purposes.
        /// </summary>
        /// <param name="aGlobalCmp">
        /// The GenSchemaCmp that is searched in various 'type' attributes.
        /// </param>
        /// <param name="aSchemaCompType">
        /// The component type of the requested components.
        /// </param>
        /// <returns>
        /// A list of requested GenSchemaCmps.
        /// </returns>
        public List<GenSchemaCmp> GetAllDependentsOfGlobalCmp(GenSchemaCmp aGlobalCmp,
                                                              SchemaCmpType aSchemaCompType) {
            List<GenSchemaCmp> retValue = new List<GenSchemaCmp>(5);
            if (aGlobalCmp.Parent == this) {
                string typeVal = aGlobalCmp.getXmlAttributeValue("name");
                // Dependents are matched by the qualified text "ldsc:Name". Unprefixed references
                // to the same component are not found.
                typeVal = STN_CXDATANAMESPACE_PREFIX + ":" + typeVal;
                GenSchemaCmp gsc;
                foreach (Component c in L_Components) {
                    gsc = c as GenSchemaCmp;
                    // The search covers every global component except the target itself, at any
                    // nesting depth.
                    if (gsc != null && gsc != aGlobalCmp) {
                        InnerGetAllDepsOfGlobalCmp(typeVal, aSchemaCompType, gsc, retValue);
                    }
                }
            }
            return retValue;
        }

        private void InnerGetAllDepsOfGlobalCmp(String aGlobalCmpName, SchemaCmpType aSchemaCompType,
                                                GenSchemaCmp aGenSComp, List<GenSchemaCmp> aList) {
            bool spareLoop = false;
            if (aGenSComp.SchemaComponentType == aSchemaCompType) {
                string typeVal = null;
                switch (aSchemaCompType) {
                    case SchemaCmpType.Element :
                    case SchemaCmpType.Attribute:
                        typeVal = aGenSComp.getXmlAttributeValue("type");
                        break;
                    case SchemaCmpType.ElementGroup:
                    case SchemaCmpType.AttributeGroup:
                        typeVal = aGenSComp.getXmlAttributeValue("ref");
                        break;
                }
                if (! string.IsNullOrEmpty(typeVal)) {
                    // Once a component of the requested kind has a type or ref value, its children
                    // are not searched. A reference has no relevant children, and an element with
                    // a named type has no inline type.
                    spareLoop = true;
                    if (typeVal == aGlobalCmpName) {
                        aList.Add(aGenSComp);
                    }
                }
            }
            if (! spareLoop) {
                GenSchemaCmp gsc;
                foreach (Component c in aGenSComp.L_Components) {
                    gsc = c as GenSchemaCmp;
                    if (gsc != null) {
                        InnerGetAllDepsOfGlobalCmp(aGlobalCmpName, aSchemaCompType, gsc, aList);
                    }
                }
            }
        }

        /// <summary>
        /// Used internally in aspects concerning xml files when a schema changed occured
        /// DataFiles related to the schema are validated against the new schema.
        /// </summary>
        internal void ValidateRelatedDataFiles() {
            Project p = getProject();
            DataFile[] dfArr = p.GetDataFilesFor(this);
            DataFile df;
            foreach (DataFile df2 in dfArr) {
                df = ( df2);
                // Each data file is validated against the currently installed schema, not against
                // a pending edit. Without a data schema (the schema file did not load), an
                // XmlLoadException reports that the project has no valid schema.
                if (m_dataSchema == null) throw new XmlLoadException(RM.GetString("msgXmlSchemaLoadErrorsM"), RM.GetString("msgErrNoOrFltSchema"), null, -1);
                Valrozo.TypeLib.XML.XMLData.Validate(df.XMLData, m_dataSchema.XmlSchema);
            }
        }

        private XMLSchema ValidateSchemaAll() {
            XMLSchema newSchemaHolder = null;
            bool doSetFocus = true;
            try {
                // The stages run from cheapest and most local to widest: component settings, the
                // whole document as a schema, data XML against it, data model assignment, then the
                // clipboard. The first failure is reported and the later stages are skipped.
                ValidateSchemaComponents();
                Output.Inst.AddMessageID("SFileValidate", "msgSFileCompsValidated");
                try {
                    newSchemaHolder = ValidateDocAsSchema();
                    Output.Inst.AddMessageID("SFileValidate", "msgSFileSchemaRead");
                    try {
                        DataFile[] dataFiles = getProject().GetDataFilesFor(this);
                        DataFile df = null;
                        foreach (DataFile df2 in dataFiles) {
                            df = df2 as DataFile;
                            // Raw XML validation of every data file has to pass before any data
                            // model is reassigned to the new schema.
                            Valrozo.TypeLib.XML.XMLData.Validate(df.XMLData, newSchemaHolder.XmlSchema);
                        }
                        Output.Inst.AddMessageID("SFileValidate", "msgSFileDataRead");
                        try {
                            foreach (DataFile df2 in dataFiles) {
                                df = df2 as DataFile;
                                df.ValidateAgainstSchema(newSchemaHolder);
                            }
                            Output.Inst.AddMessageID("SFileValidate", "msgSFileCompAssigned");
                            // This is the last gate. Only when the clipboard content also
                            // validates does the new schema survive past this method.
                            if (CmpClipBoard.Inst.ValidateClpBAgainstSchema(m_dataSchema, newSchemaHolder)) {
                                doSetFocus = false;
                                Output.Inst.AddMessageID("SFileValidate", "msgSFileClpBdValidated");
                            }
                        } catch (SchemaAssignException saex) {
                            CXMessageBox.ShowAppExceptionError(saex);
                        } // end  try - catch SchemaAssignException
                    } catch (XmlLoadException lx) {// node independent load error
                        lx.ShowErrorMessage();
                    } // end try-catch XmlSchemaAssignException
                } catch (XmlLoadException lx) {// node independent load error
                    lx.ShowErrorMessage();
                }// end try-catch XmlLoadExceptions ----------------------------------------------
            }catch (SchemaCompValException scex) {
                ProjHandler.Inst.EditObject(scex.SchemaComponent);
                CXMessageBox.ShowMessage(scex.Message, scex.Explanation, scex.HelpTopic);
            }
            // When the clipboard check fails or is skipped, doSetFocus stays true and the freshly
            // built schema is disposed here, so the caller gets null. A non-null result therefore
            // means that every stage passed, including the clipboard check, and the caller then
            // owns the object and must dispose it.
            if (newSchemaHolder != null && doSetFocus) {
                newSchemaHolder.L_Dispose();
                newSchemaHolder = null;
            }
            return newSchemaHolder;
        }

        private void ValidateSchemaComponents() {
            GenSchemaCmp gc;
            foreach (Component c in L_Components) {
                gc = c as GenSchemaCmp;
                if (gc != null) gc.ValidateSchemaSettings();
            }
        }

        private XMLSchema ValidateDocAsSchema() {
            string myContent = XMLData.OuterXml;
            // Before loading, the text is rewritten so that this namespace reads as the W3C XML
            // Schema namespace. The copy is then parsed by the standard schema reader, while the
            // document in the model stays unchanged.
            myContent = myContent.Replace(XMLSchema.STN_XML_W3SCHEMANAMESPACE_REPL, "http://www.w3.org/2001/XMLSchema");
            XmlDocument db = new XmlDocument();
            db.LoadXml(myContent);
            // The new XMLSchema gets a cloned translator and the file URI of the current data
            // schema. Without a data schema (the schema file did not load), an XmlLoadException
            // reports that the project has no valid schema.
            if (m_dataSchema == null) throw new XmlLoadException(RM.GetString("msgXmlSchemaLoadErrorsM"), RM.GetString("msgErrNoOrFltSchema"), null, -1);
            return new XMLSchema(db, m_dataSchema.Translator.CloneTranslator(), m_dataSchema.FileUri);
        }


        private bool AlterSchemaAll() {
            bool retValue = false;
            XMLSchema newSchemaHolder = ValidateSchemaAll();
            if (newSchemaHolder != null) {
                // From this point the old compiled schema inside m_dataSchema has been replaced.
                // The returned change holder is the only way back, and it is kept in a
                // SchemaChangeMemento so that Undo and Redo can swap the schemas again.
                SchemaChangeHolder sch = m_dataSchema.ChangeSchema(newSchemaHolder.XmlSchema);// old one is destroyed
                Output.Inst.AddMessageID("SFileAlter","msgSFileSchemaChanged");
                // Data files and the clipboard are reconnected only after ChangeSchema, so that
                // they bind to the newly installed schema and not to the disposed one.
                ConnectDataFilesAndClipBoard();
                Output.Inst.AddMessageID("SFileAlter","msgSFileDataAnClpBdAssigned");
                // Disposing is allowed here because ChangeSchema took the compiled XmlSchema over
                // into m_dataSchema. The holder object itself is no longer needed.
                newSchemaHolder.L_Dispose();

                Project p = getProject();
                // The memento is added before the flag is reset, and
                // SetUnAppliedChangesState(false, false) adds no memento of its own. So undoing
                // this step first restores the old schema and then marks the edits as unapplied
                // again.
                p.MementoHolder.Add(new SchemaChangeMemento(this, sch));
                // A successful apply clears the flag without a memento. The schema-change memento
                // above already carries the undo information.
                SetUnAppliedChangesState(false, false);
                retValue = true;

                CXWinApplication.CurrentApplication.HelpManager.ClearProjectHelp();
            }
            return retValue;
        }

        private void ConnectDataFilesAndClipBoard() {
            Project p = getProject();
            DataFile[] dataFiles = p.GetDataFilesFor(this);
            foreach(DataFile df in dataFiles) {
                df.ConnectToSchema(m_dataSchema);// may destroy model or restatus models recursively
            }

            CmpClipBoard.Inst.ConnectClpBToSchema(m_dataSchema);
        }

        public override void Undo(ComponentMemento aMemento) {
            UnAppliedChangesMemento umem = aMemento as UnAppliedChangesMemento;
            if (umem != null) {
                // Undoing the "changes pending" marker returns to the clean state. Redo below sets
                // it again. Neither direction creates a memento, so the undo history does not grow
                // while it is being replayed.
                SetUnAppliedChangesState(false, false);
            } else {
                SchemaChangeMemento smem = aMemento as SchemaChangeMemento;
                if (smem != null) {
                    // Undoing a schema change restores the previous compiled schema. The component
                    // edits that were applied are then pending again, which is why the flag is set
                    // to true without creating a new memento.
                    m_dataSchema.UndoSchemaChange(smem.ChangeHolder);
                    PerformAfterSchemaSettingAfterUndoRedo();
                    SetUnAppliedChangesState(true, false);
                } else {
                    base.Undo(aMemento);
                }
            }
        }

        public override void Redo(ComponentMemento aMemento) {
            UnAppliedChangesMemento umem = aMemento as UnAppliedChangesMemento;
            if (umem != null) {
                SetUnAppliedChangesState(true, false);
            } else {
                SchemaChangeMemento smem = aMemento as SchemaChangeMemento;
                if (smem != null) {
                    // Redo reinstalls the applied schema, so nothing is pending any more and the
                    // flag goes back to false.
                    m_dataSchema.RedoSchemaChange(smem.ChangeHolder);
                    PerformAfterSchemaSettingAfterUndoRedo();
                    SetUnAppliedChangesState(false, false);
                } else {
                    base.Redo(aMemento);
                }
            }
        }

        private void PerformAfterSchemaSettingAfterUndoRedo() {
            // Reconnecting comes before the schema-changed event, so listeners see data files and
            // the clipboard already bound to the restored schema.
            ConnectDataFilesAndClipBoard();
            ProjHandler.Inst.FireSchemaChangedEvent(this);
            Project p = getProject();
            if (p != null && p.DirtyMarkerActiv) setHierarchyDirty(null);
        }

        private void SetUnAppliedChangesState(bool aValue, bool withMemento) {
            // The flag changes, the optional memento is created and the event fires only on a real
            // transition. Repeated edits while changes are already pending add no further
            // UnAppliedChangesMemento.
            if (m_hasUnAppliedChanges != aValue) {
                m_hasUnAppliedChanges = aValue;
                if (withMemento) CreateUnAppliedChangesMemento();
                FireHasUnAppliedChangesChanged();
            }
        }
        private void CreateUnAppliedChangesMemento() {
            Project p = getProject();
            // No memento is added when there is no owning project or recording is disabled. The
            // flag itself is still updated by the caller.
            if (p != null && p.MementoHolder.Enabled) {
                p.MementoHolder.Add(new UnAppliedChangesMemento(this));
            }
        }

        private void CompCollModified() {
            Project p = getProject();
            // Collection changes mark the schema as modified only while recording is enabled. This
            // keeps structural changes made during undo or redo from re-flagging the schema or
            // adding mementos.
            if (p != null && p.MementoHolder.Enabled) SetUnAppliedChangesState();
        }
        // ********************************************************need for undo functionality
        /// <summary>
        /// Called if a Component was added to this ComponentContainer.
        /// </summary>
        /// <param name="sender">The ComponentContainer that fired the event.</param>
        /// <param name="e">A CompCollChangedEventArgs object.</param>
        protected virtual void OnCompAdded_CompColl(object sender, CompCollChangedEventArgs e) {
            CompCollModified();
        }

        /// <summary>
        /// Called if a Component was removed from this ComponentContainer.
        /// </summary>
        /// <param name="sender">The ComponentContainer that fired the event.</param>
        /// <param name="e">A CompCollChangedEventArgs object.</param>
        private void OnCompRemoved_CompColl(object sender, CompCollChangedEventArgs e) {
            CompCollModified();
        }

        /// <summary>
        /// Called if a embedded ContainerComponents property of this Container was replaced.
        /// </summary>
        /// <param name="sender">The ComponentContainer that fired the event.</param>
        /// <param name="e">A CompCollReplacedEventArgs object.</param>
        private void OnCompCollReplaced_CompColl(object sender, CompCollReplacedEventArgs e) {
            CompCollModified();
        }

        // ********************************************************fire events on modifications
        /// <summary>
        /// FireHasUnappliedChangedChanged invokes OnHasUnAppliedChangesChangedEvent, which actually
        /// fires an event.
        /// </summary>
        private void FireHasUnAppliedChangesChanged() {
            OnHasUnAppliedChangesChangedEvent(EventArgs.Empty);
        }

        /// <summary>
        /// Called if HasUnAppliedChanges changed.
        /// </summary>
        /// <param name="e">An EventArgs object</param>
        private void OnHasUnAppliedChangesChangedEvent(EventArgs e) {
            if(HasUnAppliedChangesChangedEvent!=null) {
                HasUnAppliedChangesChangedEvent(this, e);
            }
        }

    } // eoc ***********************************************************************************
} // eons
