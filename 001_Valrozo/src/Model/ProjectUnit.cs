/*
 * Component that owns its own XmlDocument and turns the root's child elements into sub-components
 * through an inner schema. A unit can be built from an existing XML node, where a deep copy marks
 * it dirty, or from a schema element, which is always dirty. InitCompFromScratch creates a fresh
 * document and lets subclasses fill it. Assigning XMLData always rebuilds the sub-component list
 * and type dictionary from the document. Insertion into a project stamps build date and builder
 * once, and deep copies clear the stamp so that their own insertion restamps them.
 */
using System;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Windows.Forms;

using StnException = Valrozo.Exc.StnException;
using SysException = Valrozo.Exc.SysException;
using SResMngr = Valrozo.CYREZA.CXResMan;
using SInst = Valrozo.Main.ProjHandler;

using Valrozo.TypeLib;
using Valrozo.TypeLib.XML;
using Valrozo.CYREZA.PropStore;
using Valrozo.CYREZA.Cmd;
using Valrozo.Main;

namespace Valrozo.Model {
    public class ProjectUnit : Component {
        /// <summary>
        /// Source of InnerSchema. It is null until a subclass or GetDeepCopy assigns it.
        /// </summary>
        private I_SchemaComponent m_innerSchemaComponent;
        private XmlDocument m_xmlData;
        /// <summary>
        /// Type dictionary for the document root, refreshed by ResetComponents and by schema
        /// reconnection.
        /// </summary>
        private XMLTypeDict m_innerTypeDict;

        public ProjectUnit(XmlNode anXmlNode, XMLSchema aSchema, XMLTypeDict aTypeDict, bool isDeepCopy)
            : base(anXmlNode, aSchema, aTypeDict, isDeepCopy) {
            InitFromXmlNode(isDeepCopy);
        }

        public ProjectUnit(XmlSchemaElement anXmlSchemaElement, XMLSchema aSchema, XmlDocument aTargetXmlDocument)
            : base(anXmlSchemaElement, aSchema, aTargetXmlDocument) {
            InitFromScratch();
        }

        override public void L_Dispose() {
            if (!L_IsDisposed) {
                base.L_Dispose();
                m_innerSchemaComponent = null;
                m_xmlData = null;
                m_innerTypeDict = null;
            }
        }

        private void InitFromXmlNode(bool isDeepCopy) {
            InitInnerSchema();
            // A deep copy has not yet been saved in its new place, so it starts out dirty.
            if (isDeepCopy) Dirty = true;
        }

        private void InitFromScratch() {
            Dirty = true;
        }

        protected override void InitCompFromScratch() {
            InitInnerSchema();

            // A new document gets an XML 1.0 UTF-8 declaration before subclasses add content.
            XmlDocument lXDocument = new XmlDocument();
            XmlDeclaration xmldecl = lXDocument.CreateXmlDeclaration("1.0", "utf-8", null);
            lXDocument.AppendChild(xmldecl);

            FillNewXmlDocument(lXDocument);

            // Assigning through the property builds the sub-components before the base
            // initialisation runs.
            XMLData = lXDocument;

            base.InitCompFromScratch();
        }

        virtual protected void FillNewXmlDocument(XmlDocument anXDoc) {
        }


        protected override string GetNodePathForSchemaConnect() {
            // Schema connection uses the path of this unit's own document root, not of its node in
            // the project.
            return Component.getNodePath(m_xmlData.DocumentElement);
        }

        protected override void SetNewTypeDictForSchemaConnect(XMLTypeDict aTypeDict) {
            m_innerTypeDict = aTypeDict;
        }

        #region Public state properties

        override public XMLTypeDict SubCompTypeDict {
            get { return m_innerTypeDict; }
        }

        override public XmlNode XmlNodeForChildren {
            get { return m_xmlData.DocumentElement; }
        }

        /// <summary>
        /// Always reports that it tracks dirtiness, whatever the subclass.
        /// </summary>
        override public bool HasDirtyState { get { return true; } }

        override public bool IsEditable {
            // Both an inner schema and loaded data are required. NotEditableErrMsg supplies the
            // text to show otherwise.
            get { return (InnerSchema != null && XMLData != null); }
        }

        override public string NotEditableErrMsg {
            get { return SResMngr.RM.GetString("msgErrNoOrFltSchema"); }
        }
        #endregion Public state properties

        #region internal properties

        internal virtual XMLSchema InnerSchema {
            // Null if no inner schema component is assigned; IsEditable reads this.
            get { return m_innerSchemaComponent == null ? null : m_innerSchemaComponent.DataSchema; }
        }

        internal I_SchemaComponent InnerSchemaComponent {
            get { return m_innerSchemaComponent; }
            set {
                m_innerSchemaComponent = value;
            }
        }

        internal XmlDocument XMLData {
            get { return m_xmlData; }
            // Every assignment, including null, clears and rebuilds the sub-components.
            set { m_xmlData = value; ResetComponents(); }
        }

        #endregion internal properties

        virtual protected void InitInnerSchema() {
        }

        override protected void InternalAfterInsert() {
            base.InternalAfterInsert();
            AfterInsertUnit();
        }

        override protected void InternalAfterRemove() {
            base.InternalAfterRemove();
            AfterRemoveUnit();
        }

        virtual internal void AfterInsertUnit() {
            Project lProj = getProject();
            if (lProj != null) {
                if (SInst.Inst.CurrentProject != null) {  // In the case of updating a project.
                    string lDDate = getXmlAttributeValue("buildDate");

                    // The stamp is written only when buildDate is empty, so reinserting an
                    // existing unit keeps its original builder and date.
                    if (string.IsNullOrEmpty(lDDate)) {
                        // The local time is written in XML date format, together with the login
                        // name of the current Windows user.
                        rawSetXmlAttributeValue("buildDate", XmlConvert.ToString(DateTime.Now, XmlDateTimeSerializationMode.Local));
                        rawSetXmlAttributeValue("builder", SystemInformation.UserName);

                        // Modification fields are cleared so that a freshly stamped unit shows no
                        // earlier modifier.
                        rawSetXmlAttributeValue("lastmodificationdate", null);
                        rawSetXmlAttributeValue("lastmodifier", null);
                    }
                }
            }
        }

        virtual internal void AfterRemoveUnit() {
        }

        override internal Component GetDeepCopy() {
            // Both the unit's node and its inner document are cloned, so the copy shares no XML
            // with the original. The inner schema component is shared by reference.
            XmlNode lNewXmlNode = OriXmlNode.CloneNode(true);
            // Subclasses build the copy of their own type from the cloned node.
            ProjectUnit lCopyComp = GetProjectUnitCopy(lNewXmlNode);

            lCopyComp.InnerSchemaComponent = InnerSchemaComponent;
            XmlDocument lNewXmlData = (XmlDocument)this.XMLData.CloneNode(true);

            // Clearing buildDate makes AfterInsertUnit stamp the copy when it is inserted.
            lCopyComp.rawSetXmlAttributeValue("buildDate", null);

            lCopyComp.XMLData = lNewXmlData;
            // New component IDs keep the copy distinct from the original.
            lCopyComp.InitCompIDs();
            return lCopyComp;
        }

        virtual protected ProjectUnit GetProjectUnitCopy(XmlNode anXmlNode) {
            return null;
        }

        private void ResetComponents() {
            // Old children are dropped first, so without data or schema the unit ends up with no
            // sub-components.
            L_Components.Clear();
            if (m_xmlData != null && InnerSchema != null) {
                m_innerTypeDict = InnerSchema.GetXMLElementTypeDict(Component.getNodePath(m_xmlData.DocumentElement));
                foreach (XmlNode lCompNode in XMLData.DocumentElement.ChildNodes) {
                    string lNodePath = getNodePath(lCompNode);
                    XMLTypeDict lCompTypeDict = InnerSchema.GetXMLElementTypeDict(lNodePath);
                    // Child elements whose path has no type dictionary in the inner schema are
                    // skipped silently.
                    if (lCompTypeDict != null) {
                        Component lNewComp = CreateComponentFromXmlNode(lCompNode, InnerSchema, null, false);
                        if (! lNewComp.HasLoadErrors) {
                            L_Components.Add(lNewComp);
                        } else {
                            // Loading stops at the first failing child and records its message.
                            // Children loaded before it stay in the list.
                            LoadErrorMessage = lNewComp.LoadErrorMessage;
                            break;
                        }
                    }
                }
            }
        }

        override protected void setDirty(Component aComp) {
            // Dirty reports about the unit itself are swallowed here. Only reports about other
            // components are forwarded to the base.
            if (!Object.ReferenceEquals(aComp, this)) base.setDirty(aComp);
        }

        internal override void SetComponentDirty() {
            Dirty = true;
        }
    }
}
