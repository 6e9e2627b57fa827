/*
 * Wraps one XML schema node as a component and classifies it once, from its XML name, into
 * SchemaComponentType. That classification decides which validation rule applies and whether a
 * rename is passed on to referring components. ValidateSchemaSettings walks the tree depth first
 * and throws on the first failed rule. The struct-flag check climbs through parents and jumps
 * across global complex types and groups to the components that reference them. Property changes
 * run inside a memento recording. Any property or child-collection change marks the owning schema
 * component as having unapplied changes, but only while the project's memento holder is enabled.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.ComponentModel;

using Valrozo;
using Valrozo.CYREZA.Undo;
using static Valrozo.CYREZA.CXResMan;
using Valrozo.CYREZA.Help;
using Valrozo.TypeLib;
using Valrozo.TypeLib.XML;
using Valrozo.Main;
using Valrozo.Model.Schema.Info;

namespace Valrozo.Model.Schema
{
    /// <summary>
    /// Represents any of the schema components element, attribute, simpleType, complexType, group, attributeGroup within an XML schema
    /// </summary>
    public class GenSchemaCmp : Component
    {
        /// <summary>
        /// Set once by InitSchemaCmpType in either constructor and not changed afterwards; None
        /// means the node kind has no rule in this class.
        /// </summary>
        private SchemaCmpType m_schemaCmpType;

        /// <summary>
        /// Builds from an existing DOM node; the kind comes from the node's LocalName, so a
        /// prefixed "xs:element" still maps to Element. GetDeepCopy creates copies through this
        /// constructor.
        /// </summary>
        public GenSchemaCmp(XmlNode anXmlNode, XMLSchema aSchema, XMLTypeDict aTypeDict, Boolean isDeepCopy)
            : base(anXmlNode, aSchema, aTypeDict, isDeepCopy)
        {
            BaseInit();

            InitSchemaCmpType(anXmlNode.LocalName); 
        }

        /// <summary>
        /// Builds from a compiled XmlSchemaElement; the Name part of its QualifiedName, without
        /// namespace, is the string InitSchemaCmpType matches.
        /// </summary>
        public GenSchemaCmp(XmlSchemaElement anXmlSchemaElement, XMLSchema aSchema, XmlDocument aTargetXmlDocument)
            : base(anXmlSchemaElement, aSchema, aTargetXmlDocument)
        {
            BaseInit();

            InitSchemaCmpType(anXmlSchemaElement.QualifiedName.Name);
        }

        /// <summary>
        /// The L_IsDisposed guard makes a second call a no-op, so the three handlers added in
        /// BaseInit are removed once before the base releases the component.
        /// </summary>
        public override void L_Dispose()
        {
            if (!L_IsDisposed)
            {
                this.L_Components.ComponentAddedEvent -= new ComponentAddedEventHandler(OnCompAdded_CompColl);
                this.L_Components.ComponentRemovedEvent -= new ComponentRemovedEventHandler(OnCompRemoved_CompColl);
                this.L_Components.CompCollReplacedEvent -= new CompCollReplacedEventHandler(OnCompCollReplaced_CompColl);
                base.L_Dispose();
            }
        }

        private void BaseInit()
        {
            this.L_Components.ComponentAddedEvent += new ComponentAddedEventHandler(OnCompAdded_CompColl);
            this.L_Components.ComponentRemovedEvent += new ComponentRemovedEventHandler(OnCompRemoved_CompColl);
            this.L_Components.CompCollReplacedEvent += new CompCollReplacedEventHandler(OnCompCollReplaced_CompColl);
        }

        /// <summary>
        /// The match is case-sensitive on the exact name: "attributeGroup" gives AttributeGroup,
        /// while "attributegroup" or "all" fall to None. A None component gets no validation rule
        /// and never triggers rename propagation.
        /// </summary>
        private void InitSchemaCmpType(String aName) 
        {
            switch (aName) 
            {
                case "element":
                    m_schemaCmpType = SchemaCmpType.Element;
                    break;
                case "group":
                    m_schemaCmpType = SchemaCmpType.ElementGroup;
                    break;
                case "attribute":
                    m_schemaCmpType = SchemaCmpType.Attribute;
                    break;
                case "attributeGroup":
                    m_schemaCmpType = SchemaCmpType.AttributeGroup;
                    break;
                case "simpleType":
                    m_schemaCmpType = SchemaCmpType.SimpleType;
                    break;
                case "complexType":
                    m_schemaCmpType = SchemaCmpType.ComplexType;
                    break;
                case "simpleContent":
                    m_schemaCmpType = SchemaCmpType.SimpleContent;
                    break;
                case "sequence":
                    m_schemaCmpType = SchemaCmpType.Sequence;
                    break;
                case "choice":
                    m_schemaCmpType = SchemaCmpType.Choice;
                    break;
                case "restriction":
                    m_schemaCmpType = SchemaCmpType.Restriction;
                    break;
                case "extension":
                    m_schemaCmpType = SchemaCmpType.Extension;
                    break;
                case "enumeration":
                    m_schemaCmpType = SchemaCmpType.Enumeration;
                    break;
                default:
                    m_schemaCmpType = SchemaCmpType.None;
                    break;
            };
        }

        /// <summary>
        /// Clones the original node with all its descendants, then builds the copy through the
        /// runtime type's (XmlNode, XMLSchema, XMLTypeDict, Boolean) constructor with isDeepCopy
        /// true. Every subclass therefore needs a public constructor with exactly that signature,
        /// or Activator.CreateInstance throws MissingMethodException.
        /// </summary>
        internal override Component GetDeepCopy()
        {
            XmlNode aXmlNode = this.OriXmlNode.CloneNode(true);
            Component aDeepCopy = (Component)Activator.CreateInstance(GetType(), new object[] { aXmlNode, base.XMLSchema, base.TypeDict, true });
            return aDeepCopy;
        }

        //////////////
        // Accessor
        //////////////

        /// <summary>
        /// Is one of the enumeration SchemaCmpType defined
        /// </summary>
        public SchemaCmpType SchemaComponentType
        {
            get { return m_schemaCmpType; }
        }

        /// <summary>
        /// This component is checked before its children, then the walk recurses into each child
        /// that is a GenSchemaCmp. Other child components and their subtrees are skipped. The first
        /// failure throws, so later siblings are not checked.
        /// </summary>
        public virtual void ValidateSchemaSettings() 
        {
            InnerValidateSchemaSettings();

            foreach (Component aComp in L_Components)
            {
                //Recursive call, if aComp is a GenSchemaCmp
                GenSchemaCmp aSComp = aComp as GenSchemaCmp;
                if (aSComp != null) aSComp.ValidateSchemaSettings();
            }
        }

        /// <summary>
        /// Whether the parent is the SchemaFile (global) picks the rule. A global group needs
        /// "name" and a nested one needs "ref". Nested elements get the struct check, but among
        /// complex types only global ones do. Kinds without a case, such as Attribute or None,
        /// always pass. A found message is thrown with this component and a help topic.
        /// </summary>
        private void InnerValidateSchemaSettings() 
        {
            String aMessageID = null;
            
            switch (SchemaComponentType)
            {
                case SchemaCmpType.Element:
                    if (!(this.Parent is SchemaFile))
                    {
                        aMessageID = TestForElementStructConsist();
                    }
                    break;
                case SchemaCmpType.Restriction:
                    aMessageID = TestForEmptyAtt("base", "msgErrSValRestrNoBaseType");
                    break;
                case SchemaCmpType.Extension:
                    aMessageID = TestForEmptyAtt("base", "msgErrSValExtenNoBaseType");
                    break;
                case SchemaCmpType.ElementGroup:
                    if (this.Parent is SchemaFile)
                    {
                        aMessageID = TestForEmptyAtt("name", "msgErrSValNoNameForElGrp");
                    }
                    else
                    {
                        aMessageID = TestForEmptyAtt("ref", "msgErrSValElGrpNoRefVal");
                    }
                    break;
                case SchemaCmpType.AttributeGroup:
                    if (this.Parent is SchemaFile)
                    {
                        aMessageID = TestForEmptyAtt("name", "msgErrSValNoNameForAttGrp");
                    }
                    else
                    {
                        aMessageID = TestForEmptyAtt("ref", "msgErrSValAttGrpNoRefVal");
                    }
                    break;
                case SchemaCmpType.Enumeration:
                    aMessageID = TestForEmptyAtt("value", "msgErrSValEnumNoValue");
                    break; 
                case SchemaCmpType.ComplexType:
                    if (this.Parent is SchemaFile)
                    {
                        aMessageID = TestForElementStructConsist();
                    }
                    break; 
            }

            if (aMessageID != null)
            {
                throw new SchemaCompValException
                ( 
                  RM.GetString("msgErrSValM"), 
                  aMessageID, 
                  new CXHelpAttribute("hdlgErrSVal"),
                  this
                );
            }
        }

        /// <summary>
        /// Returns the localized text for aRessourceID when the attribute is missing or empty, and
        /// null otherwise; the result is message text, not an ID. Example: a restriction with
        /// base="" yields the resource text for "msgErrSValRestrNoBaseType".
        /// </summary>
        protected String TestForEmptyAtt(String anAttName, String aRessourceID)
        {
            String aMessageID = null;
            String aString = this.getXmlAttributeValue(anAttName);
            if (String.IsNullOrEmpty(aString)) aMessageID = RM.GetString(aRessourceID);

            return aMessageID;
        }

        /// <summary>
        /// Checks only a component whose own struct flag is set. It fails when an enclosing element
        /// lacks the flag, including an element reached through a global complex type or group. The
        /// message is formatted with this component's description first and the offending one
        /// second.
        /// </summary>
        private String TestForElementStructConsist()
        {
            String aMessageID = null;

            if (this.IsDesPageSet(this))
            {
                List<GenSchemaCmp> aChkdCompList = new List<GenSchemaCmp>(5);

                GenSchemaCmp aGenSComp = CheckStructSetInParentElement(this, aChkdCompList);
                if (aGenSComp != null)
                {
                    aMessageID = RM.GetString("msgErrSValStructInParent");
                    aMessageID = String.Format(aMessageID, this.DescriptionString, aGenSComp.DescriptionString);
                }
                aChkdCompList.Clear();
            }

            return aMessageID;
        }

        /// <summary>
        /// Climbs from aGenSComp toward the root, passing through sequence, choice and similar
        /// nodes. The first enclosing Element ends the climb and is returned only if its flag is
        /// unset. At the top, a global complexType returns itself when unset; otherwise it searches
        /// every element typed by it, and a global group searches its references. Example: element
        /// E sits in a sequence in global complexType CT (flagged), and CT is the type of R inside
        /// element P, which has no flag; the path E, sequence, CT, R, P returns P.
        /// </summary>
        private GenSchemaCmp CheckStructSetInParentElement(GenSchemaCmp aGenSComp, List<GenSchemaCmp> aChkdCompList)
        {
            GenSchemaCmp aFoundStructSetComp = null;

            GenSchemaCmp aParentGenSComp = aGenSComp.Parent as GenSchemaCmp;
            if (aParentGenSComp != null)
            {
                if (aParentGenSComp.SchemaComponentType == SchemaCmpType.Element)
                {
                    if (!IsDesPageSet(aParentGenSComp)) 
                    {
                        aFoundStructSetComp = aParentGenSComp;
                    }
                    aChkdCompList.Add(aParentGenSComp);
                }
                else
                {
                    if (!aChkdCompList.Contains(aParentGenSComp)) //Avoid endless recursion
                    {
                        aFoundStructSetComp = CheckStructSetInParentElement(aParentGenSComp, aChkdCompList);
                    }
                }
            }
            else
            {
                //Complex type elements can be "childcomponents" of SchemaFile
                SchemaFile aSchemaParent = aGenSComp.Parent as SchemaFile;
                if (aSchemaParent != null)
                {
                    if (aGenSComp.SchemaComponentType == SchemaCmpType.ComplexType)
                    {
                        if (!this.IsDesPageSet(aGenSComp))
                        {
                            aFoundStructSetComp = aGenSComp;
                        }
                        else
                        {
                            // Recording CT first means an element referring to CT from inside CT's
                            // own content stops when its climb reaches CT again.
                            aChkdCompList.Add(aGenSComp);
                            //Since the complexTypes are global and can be referenced by any element, we have to check
                            //all elements referencing this complexType
                            aFoundStructSetComp = CheckStructInAllDependendComps(aSchemaParent, aGenSComp, SchemaCmpType.Element, aChkdCompList);
                        }
                    }
                    else if (aGenSComp.SchemaComponentType == SchemaCmpType.ElementGroup)
                    {
                        // As above, the result is assigned to aFoundStructSetComp.
                        aFoundStructSetComp = CheckStructInAllDependendComps(aSchemaParent, aGenSComp, SchemaCmpType.ElementGroup, aChkdCompList);
                    }
                }
            }

            return aFoundStructSetComp;
        }

        /// <summary>
        /// Asks the schema file for every component of aCmpType that depends on the global
        /// aGenSComp and climbs from each one not yet checked. The first non-null result ends the
        /// loop; null means every referrer is consistent or there are none.
        /// </summary>
        private GenSchemaCmp CheckStructInAllDependendComps(SchemaFile aSchemaFile, GenSchemaCmp aGenSComp, SchemaCmpType aCmpType, List<GenSchemaCmp> aChkdCompList)
        {
            GenSchemaCmp aFoundStructSetComp = null;
            List<GenSchemaCmp> aDependentList = aSchemaFile.GetAllDependentsOfGlobalCmp(aGenSComp, aCmpType);
            foreach (GenSchemaCmp aMappedSComp in aDependentList)
            {
                if (!aChkdCompList.Contains(aMappedSComp)) //Avoid endless recursion
                {
                    aFoundStructSetComp = CheckStructSetInParentElement(aMappedSComp, aChkdCompList);
                    if (aFoundStructSetComp != null) break;
                }
            }
            return aFoundStructSetComp;
        }

        /// <summary>
        /// Returns true when the type dictionary defines no "struct" attribute. Otherwise only the
        /// exact value "true" counts, so "True", "1" or an absent value count as unset. The
        /// argument's own TypeDict is read, not this component's.
        /// </summary>
        private bool IsDesPageSet(GenSchemaCmp aGenSComp)
        {
            Boolean bRetVal = true; //No description page is required for built in types

            XMLAttributeSpec anAttrSpec = aGenSComp.TypeDict.PublicProperties.GetMember("struct") as XMLAttributeSpec;
            if (anAttrSpec != null)
            {
                String aString = aGenSComp.getXmlAttributeValue(anAttrSpec);
                bRetVal = aString == "true";
            }

            return bRetVal;
        }

        /// <summary>
        /// Walks up through GenSchemaCmp parents to the first ancestor implementing
        /// I_SchemaComponent; the result is null for a detached component or a parent of any other
        /// type.
        /// </summary>
        internal I_SchemaComponent GetSchemaComponent()
        {
            if (this.Parent == null) return null;

            I_SchemaComponent aISchemaComp = this.Parent as I_SchemaComponent;
            if (aISchemaComp != null) return aISchemaComp;

            GenSchemaCmp aGenSComp = this.Parent as GenSchemaCmp;
            if (aGenSComp != null) return aGenSComp.GetSchemaComponent();

            return null;
        }

        private void SetUnAppliedChangesStateSComp()
        {
            I_SchemaComponent aISchemaComp = GetSchemaComponent();
            if (aISchemaComp != null) aISchemaComp.SetUnAppliedChangesState();
        }

        /// <summary>
        /// Shared by the add, remove and replace handlers. Without a project, or while the memento
        /// holder is disabled, nothing is marked.
        /// </summary>
        private void CompCollModified()
        {
            Project aProject = getProject();

            if (aProject != null && aProject.MementoHolder.Enabled)
            {
                this.SetUnAppliedChangesStateSComp();
            }
        }

        /// <summary>
        /// Only a "name" change is propagated. Groups update "ref" on components of the same group
        /// kind, simple types update "type" on attributes and elements, and complex types update
        /// "type" on elements. Other kinds are ignored. The search starts at each top-level
        /// component of the owning SchemaFile and does nothing if the owner is not a SchemaFile.
        /// Non-string values become null through the "as" casts.
        /// </summary>
        private void SyncDependantSchemaComps(GenMemberSpec aMemberSpec, Object oldValue, Object newValue)
        {
            if (aMemberSpec.Name.Equals("name"))
            {
                SchemaCmpType[] aTypes = null;
                String aReferringAttName = null;

                switch (this.SchemaComponentType)
                {
                    case SchemaCmpType.ElementGroup:
                    case SchemaCmpType.AttributeGroup:
                        aTypes = new SchemaCmpType[] { this.SchemaComponentType };
                        aReferringAttName = "ref";
                        break;

                    case SchemaCmpType.SimpleType:
                        aTypes = new SchemaCmpType[] { SchemaCmpType.Attribute, SchemaCmpType.Element };
                        aReferringAttName = "type";
                        break;

                    case SchemaCmpType.ComplexType:
                        aTypes = new SchemaCmpType[] { SchemaCmpType.Element };
                        aReferringAttName = "type";
                        break;
                }

                if (aReferringAttName != null)
                {
                    SchemaFile aSchemaFile = GetSchemaComponent() as SchemaFile;
                    if (aSchemaFile != null)
                    {
                        foreach (Component aComp in aSchemaFile.L_Components)
                        {
                            this.SyncAllReferringAttsOfDependantComps(aTypes, aReferringAttName, aComp, oldValue as String, newValue as String);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Skips this component and its subtree. A listed type with a non-empty referring attribute
        /// is handled here and its children are not visited; anything else, including a listed type
        /// with an empty attribute, is searched through its children. Example: the value
        /// "p123:Addr" with old name "Addr" and new name "Place" loses its first five characters,
        /// giving "Addr"; that matches, so the value becomes the fixed prefix plus ":Place". An
        /// empty new name passes null to setXmlAttributeValue.
        /// </summary>
        private void SyncAllReferringAttsOfDependantComps(SchemaCmpType[] aSchCmpTypeList, String aReferringName, Component aComp, String oldValue, String newValue)
        {
            GenSchemaCmp aSchComp = aComp as GenSchemaCmp;
            if (aSchComp != null && aSchComp != this)
            {
                bool wasProcessed = true;

                foreach (SchemaCmpType aCompType in aSchCmpTypeList)
                {
                    if (aSchComp.SchemaComponentType == aCompType)
                    {
                        String aReferringValue = aSchComp.getXmlAttributeValue(aReferringName);
                        if (!String.IsNullOrEmpty(aReferringValue))
                        {
                            aReferringValue = aReferringValue.Substring("ldsc".Length + 1);

                            if (aReferringValue.Equals(oldValue))
                            {
                                String aSynchValue = null;
                                if (!String.IsNullOrEmpty(newValue))
                                {
                                    aSynchValue = "ldsc" + ":" + newValue;
                                }
                                aSchComp.setXmlAttributeValue(aReferringName, aSynchValue);
                            }

                            wasProcessed = false; //OK, we handled this element
                        }
                        break;
                    }
                }

                if (wasProcessed)
                {
                    foreach (Component aChild in aSchComp.L_Components)
                    {
                        this.SyncAllReferringAttsOfDependantComps(aSchCmpTypeList, aReferringName,  aChild, oldValue, newValue);
                    }
                }
            }
        }

        /// <summary>
        /// Calls QueryUtil only when the replaced component is also a GenSchemaCmp; for any other
        /// component nothing is prepared before the replace.
        /// </summary>
        protected override void PrepareForReplace(Component aCompToBeReplaced, ComponentCollection anInsertCollection)
        {
            GenSchemaCmp aGenSComp = aCompToBeReplaced as GenSchemaCmp;
            if (aGenSComp != null) QueryUtil.SynchSchemaNameAttForReplace(this, aGenSComp, anInsertCollection);
        }

        protected override void PrepareForInsert(ComponentCollection anInsertCollection)
        {
            QueryUtil.SynchSchemaNameAttForInsert(this, anInsertCollection);
        }

        //////////////
        // Event handling
        //////////////

        protected virtual void OnCompAdded_CompColl(object sender, CompCollChangedEventArgs e)
        {
            // This is virtual, so an override must still call the base method, or additions stop
            // marking the owning schema component.
            this.CompCollModified();
        }

        private void OnCompRemoved_CompColl(object sender, CompCollChangedEventArgs e)
        {
            this.CompCollModified();
        }

        private void OnCompCollReplaced_CompColl(object sender, CompCollReplacedEventArgs e)
        {
            this.CompCollModified();
        }

        /// <summary>
        /// Recording starts before the base change, so the change and any rename edits on referring
        /// components happen between StartRecording and StopRecording. The finally block stops the
        /// recording even if either step throws. Propagation and marking run only when the base
        /// reports a real change and the holder is enabled, and the base result is returned
        /// unchanged.
        /// </summary>
        protected override Boolean PropertyChanged(GenMemberSpec aMemberSpec, Object oldValue, Object newValue, ICXMemento aMemento)
        {
            Project aProject = getProject();

            // Pairs StopRecording with a StartRecording that actually ran, even if Enabled changes
            // during the change.
            bool isRecording = false;
            if (aProject != null && aProject.MementoHolder.Enabled)
            {
                aProject.MementoHolder.StartRecording(this);
                isRecording = true;
            }

            bool wasChanged = false;
            try
            {
                wasChanged = base.PropertyChanged(aMemberSpec, oldValue, newValue, aMemento);

                if ((aProject != null && aProject.MementoHolder.Enabled) && wasChanged)
                {
                    SyncDependantSchemaComps(aMemberSpec, oldValue, newValue);
                    this.SetUnAppliedChangesStateSComp();
                }
            }
            finally
            {
                if (isRecording) aProject.MementoHolder.StopRecording(this);
            }

            return wasChanged;
        }

    }
}
