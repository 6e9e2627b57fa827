using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using Valrozo.Cmd.ProjEdit;
using Valrozo.Ctls.DesPage.Edit.XML;
using Valrozo.Exc;
using Valrozo.Main;
using Valrozo.Model.Exc;
using Valrozo.Model.Undo;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Dialog.MessageBox;
using Valrozo.CYREZA.Help;
using Valrozo.CYREZA.Undo;
using Valrozo.TypeLib;
using Valrozo.TypeLib.XML;
using Valrozo.TypeLib.XML.Format;

namespace Valrozo.Model
{
	#region class Component
	public class Component
	{
		#region EventHandlers
		public event ComponentPropertyChangedEventHandler ComponentPropertyChangedEvent;
		public event ComponentDisplayElementChangedEventHandler ComponentDisplayNameChangedEvent;
		public event ComponentDisplayElementChangedEventHandler ComponentTitelChangedEvent;
		public event DirtyStateChangedEventHandler DirtyStateChangedEvent;
		#endregion

		#region Instance Vars
		private Component m_parentComp;
		private ContainerComponents m_components;
		private AdditionalComponentData m_addData;
		private ComponentDescription m_compDesc;
		private string m_xmlNodePath;
		private XmlNode m_oriXmlNode;
		private XMLSchema m_xmlSchema;
		private XMLTypeDict m_typeDict;
		private string m_xmlValue;
		private bool m_dirty;
		private string m_loadErrorMessage;
		#endregion

		#region Constructors
		public Component(XmlNode anXmlNode, XMLSchema aSchema, XMLTypeDict aTypeDict, bool isDeepCopy)
		{
			m_oriXmlNode = anXmlNode;
			m_xmlSchema = aSchema;
			m_typeDict = aTypeDict;
			try
			{
				InitFromXmlNode(isDeepCopy);
			}
			catch (System.Exception theErr)
			{
				CXMessageBox.ShowSysExceptionMessage(theErr.Message + theErr.StackTrace);
				// "throw theErr" resets the stack trace, so only the text shown in the message box
				// keeps the original trace.
				throw theErr;
			}
		}

		// constructer for creating a new stnComponent from scratch
		public Component(XmlSchemaElement anXmlSchemaElement, XMLSchema aSchema, XmlDocument aTargetXmlDocument)
		{
			m_xmlSchema = aSchema;
			m_typeDict = m_xmlSchema.GetXMLElementTypeDict(anXmlSchemaElement);
			try
			{
				InitFromScratch(aTargetXmlDocument);
			}
			catch (NewCompGenException theErr)
			{
				// NewCompGenException is passed on without a message box so the caller decides how
				// to report it.
				throw theErr;
			}
			catch (System.Exception theErr)
			{
				CXMessageBox.ShowSysExceptionMessage(theErr.Message + theErr.StackTrace);
				throw theErr;
			}
		}
		#endregion

		#region Initializers
		private void InitFromXmlNode(bool isDeepCopy)
		{
			InitVars();

			// previously complex types in "unused" schema areas didn't have a typeDict
			// so still provide the message
			if (m_typeDict == null && m_xmlSchema != null)
				m_typeDict = m_xmlSchema.GetXMLElementTypeDict(getNodePath());

			if (m_oriXmlNode != null)
			{
				// connect the additional Data file
				AddDataCont(isDeepCopy);

				// add the subcomponents
				XmlCharacterData aCharDataNodeAsCharDataNode;
				Component aGenComp;

				// set some values (e.g. name of a class) from the current node
				foreach (XmlNode aXmlNode in m_oriXmlNode.ChildNodes)
				{
					// for each XML node create the corresponding Component
					aCharDataNodeAsCharDataNode = aXmlNode as XmlCharacterData;
					if (aCharDataNodeAsCharDataNode != null)
					{
						// With several character nodes the last one wins; a non-text one (e.g.
						// CDATA) resets the value to null.
						InitWithCharData(aCharDataNodeAsCharDataNode);
					}
					else
					{
						// factory generated class create
						aGenComp = CreateComponentFromXmlNode(aXmlNode, m_xmlSchema, m_typeDict, isDeepCopy);

						// check for load errors
						if (!aGenComp.HasLoadErrors)
						{
							AddSubComp(aGenComp);
						}
						else
						{
							// if it is the project
							if (this is Project)
							{
								// throw a load exception
								throw new ProjectLoadException(aGenComp.LoadErrorMessage);
							}
							// else normal comp
							else
							{
								LoadErrorMessage = aGenComp.LoadErrorMessage;
								break;
							}
						}
					}
				}
			}
		}

		private void InitFromScratch(XmlDocument aTargetXmlDocument)
		{
			InitVars();

			string anElementName = m_typeDict.Element.QualifiedName.Name;
			string anElementNsURI = m_typeDict.Element.QualifiedName.Namespace;
			
			// get root node to check for the namespace
			XmlNode aRootNode = aTargetXmlDocument.FirstChild;
			// An empty prefix for the first child usually means it is the XML declaration, so the
			// next sibling (the document element) is tried.
			string anElementNsPrfx = aRootNode.GetPrefixOfNamespace(anElementNsURI);
			
			// check if it is a xml declaration omit
			if(string.IsNullOrEmpty(anElementNsPrfx))
			{
				aRootNode = aRootNode.NextSibling;
				if (aRootNode != null)
				{
					anElementNsPrfx = aRootNode.GetPrefixOfNamespace(anElementNsURI);
				}
			}

			// special handling for repl, because it uses a not existing namespace
			if (aRootNode != null && aRootNode.NamespaceURI == XMLSchema.STN_XML_W3SCHEMANAMESPACE_REPL)
			{
				// either response or request file
				if (anElementName.StartsWith("lp_"))
				{
					anElementNsPrfx = "lapp";
				}
				else
				{
					// rule file
					anElementNsPrfx = "xs";
					anElementNsURI = XMLSchema.STN_XML_W3SCHEMANAMESPACE_REPL;
				}
			}

			m_oriXmlNode = aTargetXmlDocument.CreateElement(anElementNsPrfx, anElementName, anElementNsURI);

			// The new element has no parent yet; the additional data is made in the target
			// document so later inserts can connect it.
			m_addData = AdditionalComponentData.NewCompData(aTargetXmlDocument, null);
			InitCompFromScratch();

			// Defaults are set after the required children exist, so default setters can reach
			// them.
			m_typeDict.SetDefaultValues(this);
		}

		protected virtual void InitCompFromScratch()
		{
			SubCompTypeDict.GenerateRequiredComponents(this);
		}

		internal void VerifySubComponents(ComponentCollection aTestColl)
		{
			SubCompTypeDict.GenerateRequiredComponents(this, aTestColl);
		}

		private void AddDataCont(bool isDeepCopy)
		{
			// Existing additional data for this element is reused; if there is none, an empty data
			// object is created in the same document.
			AdditionalComponentData aAddData = AdditionalComponentData.FindCompData(this);
			if (aAddData == null)
			{
				aAddData = AdditionalComponentData.NewCompData(m_oriXmlNode.OwnerDocument, null);
			}
			m_addData = aAddData;
			m_addData.ConnectTo(this);

			InitCmpID(isDeepCopy);
		}

		private void InitCmpID(bool isDeepCopy)
		{
			// A deep copy must not keep the source's ID, or two components would share one; ID 0
			// means it gets a new one on insert.
			if (isDeepCopy)
			{
				m_addData.CompID = 0;
			}
			else
			{
				if (m_addData.CompID == 0)
				{
					// ID 0 while loading means the project has to run an ID assignment pass later.
					ProjHandler.Inst.SetCmpIDRunRequired();
				}
				else
				{
					// Loaded IDs raise the project's maximum; an ID the project rejects is reset
					// to 0 and marked for reassignment.
					bool aF = ProjHandler.Inst.SetMaxCompID(m_addData.CompID);
					// check for valid component id
					if (!aF)
					{
						m_addData.CompID = 0;
						ProjHandler.Inst.SetCmpIDRunRequired();
					}
				}
			}
		}

		private void InitWithCharData(XmlCharacterData aCharDataNode)
		{
			XmlText aAsText = aCharDataNode as XmlText;
			if (aAsText != null)
			{
				m_xmlValue = aAsText.Value;
			}
			else
			{
				m_xmlValue = null;
			}
		}

		protected virtual void AddSubComp(Component aCmp)
		{
			m_components.Add(aCmp);
		}

		private void InitVars()
		{
			m_loadErrorMessage = null;
			m_parentComp = null;
			m_components = new ContainerComponents(this);
			m_xmlValue = null;
			ResetCompDescription();

			m_dirty = false;
		}
		#endregion

		#region Cleanup
		internal bool L_IsDisposed
		{
			get
			{
				return m_components == null;
			}
		}

		public void L_DisposeIfUnbound()
		{
			// Only components not under a project are disposed; those still in a project tree
			// stay.
			if (getProject() == null)
			{
				L_Dispose();
			}
		}

		public virtual void L_Dispose()
		{
            // Disposal is tied to m_components being null, so a second call does nothing.
            if (!L_IsDisposed)
            {
                if (m_addData != null)
                {
                    m_addData.L_Dipose();
                    m_addData = null;
                }
                ResetCompDescription();

                // the components have to be explicitly disposed
                // because they are only held in ParentComponent.components
                m_components.L_Dispose();
                m_components = null;

                if (m_parentComp != null)
                    // the connection to the parent is an unidirectional one (distributed
                    // composition); therefore we do not have to dispose of the parent
                    m_parentComp = null;

                m_oriXmlNode = null;
                m_xmlSchema = null;
                m_typeDict = null;
                m_xmlValue = null;
                m_loadErrorMessage = null;
            }
		}

		private void ResetCompDescription()
		{
			if (m_compDesc != null)
			{
				m_compDesc.L_Dipose();
				m_compDesc = null;
			}
		}
		#endregion

		#region Factory method pattern
		/// <summary>
		/// factory method for Component
		///    Note: recursive call. It creates children, all above 
		///    are only creating themself.
		/// </summary>
		/// <param name="anXmlNode"></param>
		/// <returns></returns>
		internal static Component CreateComponentFromXmlNode(XmlNode anXmlNode, XMLSchema anXMLSchema, XMLTypeDict aParentTypeDict, bool isDeepCopy)
		{
			// The fast path adds the local name to the parent dict's path, e.g. "/proj/cls" + "/"
			// + "attr" gives "/proj/cls/attr"; without a parent dict the path is built by walking
			// up the XML tree.
			string anXmlNodePath = null;

			// first calculate a node path in the xml schema
			if (aParentTypeDict == null)
			{
				// slower loop to get the node path
				anXmlNodePath = getNodePath(anXmlNode);
			}
			else
			{
				// faster loop to get the node path

				// parent node path ends without /
				// node name starts with /
				anXmlNodePath = aParentTypeDict.XmlElementPath + @"/" + anXmlNode.LocalName;
			}

			// second get the component type for the component from the typeDict
			XMLTypeDict aXMLTypeDict = anXMLSchema.GetXMLElementTypeDict(anXmlNodePath);
			// Throws if the schema has no type dict for the path, since the result is not checked.
			Type aCompType = aXMLTypeDict.ComponentType;

			// if no class is attached to the schema build base class component
			// comments get here also the base class of Component
			if (aCompType == null)
			{
				// STN-Component
				return new Component(anXmlNode, anXMLSchema, aXMLTypeDict, isDeepCopy);
			}
			else
			{
				// this throws MemberAccessException because there exists 
				// no constructor for the type component type.
				try
				{
					// Component subclasses need a public constructor of this shape, or
					// CreateInstance fails with MissingMethodException, which is not caught here.
					return (Component)Activator.CreateInstance(aCompType, anXmlNode, anXMLSchema, aXMLTypeDict, isDeepCopy);
				}
				catch (System.Reflection.TargetInvocationException theExc)
				{
					// Only errors thrown inside the subclass constructor become a
					// ProjectLoadException.
					throw new ProjectLoadException(theExc.Message);
				}
			}
		}

		internal static Component CreateComponent(XmlSchemaElement anXmlSchemaElement, XMLSchema anXMLSchema, Component aTargetComponent)
		{
			XmlDocument aXMLDoc = aTargetComponent.XmlNodeForChildren.OwnerDocument;
			XMLTypeDict aXMLTypeDict = anXMLSchema.GetXMLElementTypeDict(anXmlSchemaElement);
			Type aCompType = aXMLTypeDict.ComponentType;
			// if no class is attached to the schema build base class stnComponent
			if (aCompType == null)
			{
				// comments get here also the base class of Component
				return new Component(anXmlSchemaElement, anXMLSchema, aXMLDoc);
			}
			else
			{
				// this throws MemberAccessException because there exists 
				// no constructor for the type component type.
				try
				{
					return (Component)Activator.CreateInstance(aCompType, anXmlSchemaElement, anXMLSchema, aXMLDoc);
				}
				catch (System.Reflection.TargetInvocationException theExc)
				{
					// Errors inside the subclass constructor turn into NewCompGenException, which
					// the creating constructor passes on without a message box.
					throw new NewCompGenException(theExc.Message);
				}
			}
		}
		#endregion

		#region property accessors
		public virtual XMLTypeDict SubCompTypeDict
		{
			get
			{
				return m_typeDict;
			}
		}
		public virtual bool HasDirtyState
		{
			get
			{
				return m_typeDict.HasDirtyState;
			}
		}
		public virtual bool IsEditable
		{
			get
			{
				return true;
			}
		}
		public virtual String NotEditableErrMsg
		{
			get
			{
				return null;
			}
		}
		public String DescriptionString
		{
			get
			{
				StringBuilder aStrBld = new StringBuilder();
				aStrBld.Append(LocalizedXmlElementName);
				// The custom display name is checked directly because DisplayName always falls
				// back to the element name; only a real custom name adds the part in brackets,
				// e.g. "Class (Customer)".
				string aCustDispName = this.CompDescription.DisplayName;
				if (aCustDispName != null)
				{
					aStrBld.Append(" (");
					aStrBld.Append(DisplayName);
					aStrBld.Append(')');
				}
				return aStrBld.ToString();
			}
		}
		public bool Dirty
		{
			get
			{
				return this.m_dirty;
			}
			set
			{
				this.SetDirtyState(value);
			}
		}
		internal bool HasLoadErrors
		{
			get
			{
				// load error msg is null as long as 
				// it hasn't been tested for errors.
				return m_loadErrorMessage != null && m_loadErrorMessage.Length > 0;
			}
		}
		internal string LoadErrorMessage
		{
			get
			{
				return m_loadErrorMessage;
			}
			set
			{
				m_loadErrorMessage = value;
			}
		}
		public bool IsContainer
		{
			get
			{
				// Without a type dict, any component is treated as a container.
				if (SubCompTypeDict != null)
					return SubCompTypeDict.CanHaveSubElements;
				else
					return true;
			}
		}
		/// <summary>
		/// description for gui lists (always the localized name of the component
		/// without the instance name)
		/// </summary>
		public virtual String DisplayName
		{
			get
			{
				string aDisplayName = CompDescription.DisplayName;
				if (aDisplayName != null)
				{
					return aDisplayName;
				}
				else
				{
					return LocalizedXmlElementName;
				}
			}
		}
		public String ShortenedDisplayName
		{
			get
			{
				string aDispName = CompDescription.ShortenedDisplayName;
				if (String.IsNullOrEmpty(aDispName))
				{
					aDispName = DisplayName;
				}
				return aDispName;
			}
		}
		#region XML-Properties
		/// <summary>
		/// the name of the associated XML ELement including the prefix if element in namespace
		/// </summary>
		public String XmlElementName
		{
			get
			{
				return m_oriXmlNode.Name;
			}
		}
		/// <summary>
		/// the name of the associated XML ELement 
		/// </summary>
		public String XmlElementLocalName
		{
			get
			{
				return m_oriXmlNode.LocalName;
			}
		}
		/// <summary>
		/// the namespace of the associated XML ELement
		/// </summary>
		public String XmlElementNameSpacePrfx
		{
			get
			{
				return m_oriXmlNode.Prefix;
			}
		}
		/// <summary>
		/// the namespace URI of the associated XML ELement
		/// </summary>
		public String XmlElementNameSpaceURI
		{
			get
			{
				return m_oriXmlNode.NamespaceURI;
			}
		}
		/// <summary>
		/// the localized name of the current xml element
		/// </summary>
		public String LocalizedXmlElementName
		{
			get
			{
				return m_typeDict.ElementSpec.DisplayName;
			}
		}
		/// <summary>
		/// get the standard image name for the current node
		/// </summary>
		public virtual String StandardImageName
		{
			get
			{
				if (m_typeDict != null)
					return m_typeDict.ImageName;
				else
					return null;
			}
		}
		/// <summary>
		/// the edit control implementation for a DesPage
		/// </summary>
		public Type DesPageEditorType
		{
			get
			{
				Type res = m_typeDict.DesPageEditorType;
				if (res == null)
				{
					res = typeof(DefaultEditor);
				}
				return res;
			}
		}
		#endregion
		public ContainerComponents L_Components
		{
			get
			{
				return m_components;
			}
		}
		internal AdditionalComponentData AdditionalData
		{
			get
			{
				return m_addData;
			}
		}
		internal ComponentDescription CompDescription
		{
			get
			{
				if (this.m_compDesc == null)
				{
					this.m_compDesc = new ComponentDescription(this);
				}
				return m_compDesc;
			}
		}
		internal virtual CompFormatSet UIFormats
		{
			get
			{
				CompFormatSet aUIFormatSet = null;
				if (this.m_typeDict != null)
				{
					aUIFormatSet = m_typeDict.GetCompUIFormats(this);
				}
				return aUIFormatSet;

			}
		}
		internal virtual CompFormatSpecSet UIFormatSpecs
		{
			get
			{
				CompFormatSpecSet aUIFormatSpecSet = null;
				if (this.m_typeDict != null)
				{
					aUIFormatSpecSet = m_typeDict.CompUIFormatSpecs;
				}
				return aUIFormatSpecSet;

			}
		}
		internal string XmlNodePath
		{
			get
			{
				// The path is cached once built; a later move in the XML tree does not update it.
				if (String.IsNullOrEmpty(m_xmlNodePath))
				{
					m_xmlNodePath = getNodePath();
				}
				return m_xmlNodePath;

			}
		}
		public bool IsStructural
		{
			get
			{
				return m_typeDict.IsStructural;
			}
		}
		public bool AutoOpenEditor
		{
			get
			{
				return m_typeDict.AutoOpenEditor;
			}
		}
		public virtual bool HasDesPage
		{
			get
			{
				return IsStructural;
			}
		}
		#endregion

		#region child component methods
		/// <summary>
		/// checks if node in param is own parent node
		/// exists due to project file components
		/// </summary>
		/// <param name="aComp"></param>
		/// <returns></returns>
		public bool HasAsAncestor(Component aComp)
		{
			if (Parent == null)
			{
				return false;
			}
			else if (Parent == aComp)
			{
				return true;
			}
			else
				return this.Parent.HasAsAncestor(aComp);
		}

		public Component GetNextEditableComponentIncl()
		{
			Component aComp = null;
			// Goes up to the closest ancestor, including this one, that has a design page; returns
			// null if none does.
			if (HasDesPage)
			{
				aComp = this;
			}
			else if (m_parentComp != null)
			{
				aComp = m_parentComp.GetNextEditableComponentIncl();
			}
			return aComp;
		}

		public Component GetNextCmpWithFilledAttrIncl(string anAttrName)
		{
			// Throws if there is no type dict, because getPublicProperties then returns null.
			if (getPublicProperties().Contains(anAttrName))
			{
				// test if there is a value
				string aVal = getXmlAttributeValue(anAttrName);
				if (aVal != null && aVal.Length > 0) return this;
			}
			if (Parent == null)
				return null;
			else
				return Parent.GetNextCmpWithFilledAttrIncl(anAttrName);
		}

		public bool HasNonStructuralChildren()
		{
			bool hasNonStructuralChild = false;

			foreach (Component subComp in m_components)
			{
				if (!subComp.IsStructural)
				{
					hasNonStructuralChild = true;
					break;
				}
			}
			return hasNonStructuralChild;
		}

		public bool CanSetUserDataValue(Type aType, object aValue)
		{
			bool res = false;
			// user data component has to
			// 1. component is in user data context
			// 2. is not a cxlink
			// 3. node must be editable
			// 4. member spec must not be read only
			// 5. test for correct valuetype
			if (IsUserDataComponent(Parent) == true)
				if (m_typeDict.IsCXLink == false)
					if (IsEditable == true)
						if (m_typeDict.ElementSpec.IsReadOnly == false)
							if (m_typeDict.ElementSpec.BaseType == aType)
								return true;
			return res;
		}
		#endregion

		#region xml related stuff
		/// <summary>
		/// the associated XML-Element (do not use it to modify the element tree!)
		/// </summary>
		internal XmlNode OriXmlNode
		{
			get
			{
				return this.m_oriXmlNode;
			}
		}
		public virtual XmlNode XmlNodeForChildren
		{
			get
			{
				return m_oriXmlNode;
			}
		}
		internal XMLSchema XMLSchema
		{
			get
			{
				return m_xmlSchema;
			}
		}
		internal XMLTypeDict TypeDict
		{
			get
			{
				return this.m_typeDict;

			}
		}
		internal void SetTypeDict(XMLTypeDict aTypeDict)
		{
			// Assigns only; the description is kept and not reset, unlike a schema connect.
			if (m_typeDict != aTypeDict)
				m_typeDict = aTypeDict;
		}
		internal XmlSchemaElement SchemaElement
		{
			get
			{
				if (m_typeDict != null)
					return m_typeDict.Element;
				else
					return null;
			}
		}
		#region Xml value
		#endregion

		#region Xml attributes
		#endregion
		#endregion

		#region ComponentModel Tree-methods
		/// <summary>
		/// retrieve the parent component containing this component
		/// </summary>
		internal Component Parent
		{
			get
			{
				return this.m_parentComp;
			}
			set
			{
				// floating components may exist temporary (for deletions or inserts)
				// under another parent
				if (this.m_parentComp != value)
				{
					m_parentComp = value;
				}

			}
		}
		#endregion

		#region Component interface to see the public interface of the connected component
		public Project getProject()
		{
			Project aP = this as Project;
			if (aP != null)
			{
				return aP;
			}
			else
			{
				if (Parent == null)
					return null;
				else
					return Parent.getProject();
			}
		}
		/// <summary>
		/// Returns all associated member specs with their attached ui control spec set 
		/// plus assigned Xml-Attribute-Specs
		/// </summary>
		/// <returns></returns>
		internal MemberSpecCollection getPublicProperties()
		{
			if (m_typeDict != null)
				return m_typeDict.PublicProperties;
			else
				return null;
		}
		#endregion

		#region Model tree search methods
		internal Component GetComponent(XmlNode anXMLNode)
		{
			Component aQueryForME = null;
			if (m_oriXmlNode == anXMLNode)// if i am looked for (recursiv)
			{
				aQueryForME = this;
			}
			else
			{
				// I am not the component so ask my children recursivly
				Component aResultMember = null;
				foreach (Component aComp in m_components)
				{
					aResultMember = aComp.GetComponent(anXMLNode);
					if (aResultMember != null) // test for found component
					{
						aQueryForME = aResultMember; // if found we are None
						break; // break down the recursiv search
					}
				}
			}
			return aQueryForME;
		}

		internal Component GetComponentByID(long anID)
		{
			Component aQueryForME = null;

			// 0 == no component identifiable
			if (anID > 0)
			{
				if (m_addData != null && m_addData.CompID == anID)
				{
					aQueryForME = this;
				}
				else
				{
					// I am not the component so ask my children recursivly
					Component aResultMember = null;
					foreach(Component aComp in m_components)
					{
						aResultMember = aComp.GetComponentByID(anID);
						if (aResultMember != null) // test for found component
						{
							aQueryForME = aResultMember; // if found we are None
							break; // break down the recursiv search
						}
					}
				}
			}
			return aQueryForME;
		}
		#endregion

		#region IInspectable implementation
		public virtual bool HasPropertyFor(Component aCmp, GenMemberSpec aMemSpec)
		{
			return this == aCmp;
		}
		internal bool IsUserDataComponent(Component aComp)
		{
            // for speed optimization in connection with not editable components
            // do not use event based approach
            bool res = false;
            if (aComp != null)
            {
                if (aComp is DataFile)
                {
                    res = true;
                }
                else
                {
                    res = IsUserDataComponent(aComp.Parent);
                }
            }
			return res;
		}
		#endregion
		#region IDeepCopy implementation
		internal virtual Component GetDeepCopy()
		{
			// A shallow clone copies the element and its attributes but no children; only text
			// children are copied directly, and child elements come from the recursive copies of
			// the sub-components.
			XmlNode aNewXml = OriXmlNode.CloneNode(false);
			XmlText aAct;
			foreach (XmlNode aNode in OriXmlNode.ChildNodes)
			{
				aAct = aNode as XmlText;
				if (aAct != null)
				{
					aNewXml.AppendChild(aAct.CloneNode(true));
				}
			}

			// The copy is built with isDeepCopy true so its ID starts at 0, and with no child
			// elements yet, so its constructor loads no sub-components.
			Component aCopy = (Component)Activator.CreateInstance(GetType(), aNewXml, m_xmlSchema, m_typeDict, true);

			foreach (Component aCmp in m_components)
			{
				Component aNewCmp = aCmp.GetDeepCopy();
				aNewXml.AppendChild(aNewCmp.OriXmlNode);
				aCopy.m_components.Add(aNewCmp);
				// Additional data is reconnected after the child's element is attached to the new
				// parent node.
				aNewCmp.m_addData.ConnectTo(aNewCmp);
			}

			// The description is cleared so it is built again from the copied data.
			aCopy.ResetCompDescription();

			return aCopy;
		}
		internal virtual bool AssignNewCmpID(Project aProj)
		{
			bool aF = false;
			if (m_addData != null)
			{
				// Only components with ID 0 get a new ID; the return value is true if any ID in
				// the subtree was assigned, and that marks this component dirty.
				if (m_addData.CompID == 0)
				{
					m_addData.CompID = aProj.GetNextComponentID();
					aF = true;
				}
			}
			bool aF2;
			foreach (Component aComp in m_components)
			{
				// Every child is visited even after a change was found, so the whole subtree gets
				// IDs.
				aF2 = aComp.AssignNewCmpID(aProj);
				if (aF == false)
				{
					aF = aF2;
				}
			}
			if (aF)
			{
				Dirty = true;
			}
			return aF;
		}

		internal void InitCompIDs()
		{
			// Sets every ID in the subtree to 0, so the next AssignNewCmpID run gives all of them
			// new IDs.
			if (m_addData != null)
			{
				m_addData.CompID = 0;
			}
			foreach(Component aCmp in m_components)
			{
				aCmp.InitCompIDs();
			}
		}
		#endregion

		#region RestructRelated methods
		internal void BeforeInsert(Component aParentComponent)
		{
			// modify properties if the stnComponent needs some preparation
			// modify member variables if the stnComponent should length changed
			// eg. component remove
			InternalBeforeInsert();
		}
		protected virtual void InternalBeforeInsert()
		{
		}
		internal void AfterInsert()
		{
			InternalAfterInsert();
		}
		protected virtual void InternalAfterInsert()
		{
			// check if it was not removed
			if (m_oriXmlNode.ParentNode == null)
			{
				// switch owner document if node is from another document
				Component aParentComp = this.Parent;
				if (aParentComp != null)
				{
					// A node from another document cannot be attached; ImportNode makes a deep
					// copy in the target document and this component then points at the copy.
					if (aParentComp.XmlNodeForChildren.OwnerDocument != m_oriXmlNode.OwnerDocument)
					{
						m_oriXmlNode = aParentComp.XmlNodeForChildren.OwnerDocument.ImportNode(m_oriXmlNode, true);
					}
					// find the correct index in the docs first child colleciton (the document element)
					int anIndex = aParentComp.L_Components.IndexOf(this);
					
					// is it appended at the end?
					if (anIndex == aParentComp.L_Components.Count - 1)
					{
						aParentComp.XmlNodeForChildren.AppendChild(m_oriXmlNode);
					}
					else
					{
						anIndex++;
						// find component of next node in component tree
						Component nextComp = aParentComp.L_Components[anIndex];
						// check if it needs the additional data
						XmlNode aNNode = nextComp.OriXmlNode;
						// If the next sibling component has its additional-data comment right
						// before its element, the new node goes before that comment so the comment
						// stays with its element.
						if (aNNode.PreviousSibling != null && aNNode.PreviousSibling == nextComp.AdditionalData.CommentNode)
						{
							aNNode = nextComp.AdditionalData.CommentNode;
						}
						// insert backwards
						aParentComp.XmlNodeForChildren.InsertBefore(m_oriXmlNode, aNNode);
					}
				
					// Reconnecting the additional data after the node has moved lets it follow the
					// component's new place.
					m_addData.ConnectTo(this);
					
                    Project aProj = getProject();
                    if (aProj != null)
                    {
                        // IDs are only assigned when the tree is reachable from a project;
                        // components still floating keep ID 0.
                        AssignNewCmpID(aProj);
                    }
				}
			}
		}
		internal void BeforeRemove()
		{
			InternalBeforeRemove();
		}
		protected virtual void InternalBeforeRemove()
		{
		}
		internal void AfterRemove()
		{
			InternalAfterRemove();
		}
		protected virtual void InternalAfterRemove()
		{
			XmlNode aRMNode = null;
			if (m_oriXmlNode.ParentNode != null)
			{
				// The component's comment node is only removed when it sits under the same XML
				// parent, so a comment that was moved elsewhere is left alone.
				if (this.AdditionalData.CommentNode != null &&
					this.AdditionalData.CommentNode.ParentNode == m_oriXmlNode.ParentNode)
				{
					m_oriXmlNode.ParentNode.RemoveChild(this.AdditionalData.CommentNode);
				}
				aRMNode = m_oriXmlNode.ParentNode.RemoveChild(m_oriXmlNode);
			}
		}
		internal void TestDelete(System.Collections.ArrayList subComps)
		{
			// create a copy of the children
			ComponentCollection aTestCollection = new ComponentCollection();
			Component aComp;
			foreach (object tc in L_Components)
			{
				aComp = (Component)tc;
				aTestCollection.Add(aComp);
			}

			// remove the subcomponents from the copy for figuring out if this is presented as allowed
			foreach (object sc in subComps)
			{
				aComp = (Component)sc;
				aTestCollection.Remove(aComp);
			}
			ValidateSubComps(aTestCollection, false);
		}
		internal Component AppendNewComponent()
		{
			return AppendNewComponent(null);
		}
		internal Component AppendNewComponent(string aSchemaElementName)
		{
			NewComponent aNewCompCmd = GetNewCompCmd(aSchemaElementName);
			if (aNewCompCmd != null)
			{
				aNewCompCmd.perform();
				return aNewCompCmd.NewGenComponent;
			}
			return null;
		}
		internal NewComponent GetNewCompCmd()
		{
			return GetNewCompCmd(null);
		}
		internal NewComponent GetNewCompCmd(string aSchemaElementName)
		{
			NewComponent aNC = null;
			// The command group is only a holder for collecting the "new component" commands; it
			// is not shown anywhere.
			CXCommandGroup aCmdGrp = new CXCommandGroup("Dummy", false, false);
			AddNewCompsInCmds(aCmdGrp, false);
			if (aSchemaElementName == null || aSchemaElementName.Length == 0)
			{
				// With no element name, the first new-component command in the group is used.
				aNC = aCmdGrp.GetFirstCmdElement(typeof(NewComponent)) as NewComponent;
			}
			else
			{
				ArrayList aNewCmdElems = aCmdGrp.GetAllCmdElements(typeof (NewComponent));
				foreach (NewComponent cmd in aNewCmdElems)
				{
					// Names are compared with Equals, so case matters.
					if (cmd.SchemaElement.Name.Equals(aSchemaElementName))
					{
						aNC = cmd;
						break;
					}
				}
			}
			return aNC;
		}
		internal void ValidatingReplace(Component aComp, ComponentCollection subComps)
		{
			// allow an deep inspection of what is to be inserted
			PrepareForReplace(aComp, subComps);

			// add new comps first to check migth whether it's allowed
			ComponentCollection aTestCollection = new ComponentCollection();
			Component aChildComp;
			foreach (object tc in L_Components)
			{
				aChildComp = (Component)tc;
				aTestCollection.Add(aChildComp);
			}

			// If aComp is not a child, nothing is checked or replaced and no error is raised.
			int anIndex = aTestCollection.IndexOf(aComp);
			if (anIndex >= 0)
			{
				// replace the component to see the complete structure
				aTestCollection.Remove(aComp);
				int anInsertPos = anIndex;
				foreach (object sC in subComps)
				{
					aChildComp = (Component)sC;
					aTestCollection.Insert(anInsertPos, aChildComp);
					anInsertPos++;
				}

				// now the replace is out of testing
				ValidateSubComps(aTestCollection, true);

				// do the functional replace
				L_Components.Remove(aComp);
				anInsertPos = anIndex;
				foreach (object sC in subComps)
				{
					aChildComp = (Component)sC;
					// Replacements go in one after another from the old index, keeping their
					// order: replacing the child at index 2 with [a, b] puts a at 2 and b at 3.
					L_Components.Insert(anInsertPos, aChildComp);
					anInsertPos++;
				}
			}
		}
		protected virtual void PrepareForReplace(Component aCompToBeReplaced, ComponentCollection anInsertCollection)
		{
		}
		private void ValidateSubComps(ComponentCollection aCompColl, bool checkForSchemaTypeIdentity)
		{
			if (SubCompTypeDict != null)
				SubCompTypeDict.L_Validate(aCompColl, checkForSchemaTypeIdentity);
		}

		internal void ValidatingInsert(ComponentCollection subComps, int anInsertPos)
		{
			// allow an deep inspection of what is to be inserted
			PrepareForInsert(subComps);

			// add new comps first to check migth whether it's allowed
			ComponentCollection aTestCollection = new ComponentCollection();
			foreach (Component aComp in L_Components)
				aTestCollection.Add(aComp);

			// The type dict inserts into the test copy and validates it; the live list is then
			// brought in line with the copy.
			ValidatingInsertComps(aTestCollection, subComps, anInsertPos);

			// now the insert is out of testing

			// do the functional insert
			SynchSubComponents(aTestCollection);
		}

		internal void SynchSubComponents(ComponentCollection aCColl)
		{
			// This only adds: items missing at position i are inserted or appended, and nothing in
			// the live list is ever removed. Live [A, C] and copy [A, B, C] give B inserted at 1.
			for (int i = 0; i < aCColl.Count; i++)
			{
				if (L_Components.Count <= i)
				{
					L_Components.Add(aCColl[i]);
				}
				else
				{
					if (L_Components[i] != aCColl[i])
					{
						L_Components.Insert(i, aCColl[i]);
					}
				}
			}
		}

		protected virtual void PrepareForInsert(ComponentCollection anInsertCollection)
		{
		}
		private void ValidatingInsertComps(ComponentCollection aTargetColl, ComponentCollection anInsertColl, int anInsertPos)
		{
			if (this.SubCompTypeDict != null)
			{
				String aElementDescr = DescriptionString;
				if (String.IsNullOrEmpty(aElementDescr))
					aElementDescr = LocalizedXmlElementName;
				this.SubCompTypeDict.ValidatingInsertComps(aTargetColl, anInsertColl, anInsertPos, aElementDescr);
			}
		}

		internal void AddNewCompsInCmds(CXCommandGroup aTargetCmdGrp, bool aTestForAllowInMnuState)
		{
			AddNewCompsCmds(this.L_Components, aTargetCmdGrp, -1, false, aTestForAllowInMnuState);
		}
		internal void AddNewCompsPosCmds(CXCommandGroup aTargetCmdGrp, int anInsertPos)
		{
			AddNewCompsCmds(this.L_Components, aTargetCmdGrp, anInsertPos, false, true);
		}
		internal void AddNewCompsReplCmds(CXCommandGroup aTargetCmdGrp, Component aComp)
		{
			// add new comps first to check migth whether it's allowed
			ComponentCollection aTestCollection = new ComponentCollection();
			foreach (Component aChildCmp in L_Components)
				aTestCollection.Add(aChildCmp);
			
			int anIndex = aTestCollection.IndexOf(aComp);
			if (anIndex >= 0)
			{
				// replace the component to see the complete structure
				aTestCollection.Remove(aComp);
				AddNewCompsCmds(aTestCollection, aTargetCmdGrp, anIndex, true, true);
			}
		}
		private void AddNewCompsCmds(ComponentCollection aTargetColl, CXCommandGroup aTargetCmdGrp, int anInsertPos, bool aReplState, bool aTestForAllowInMnuState)
		{
			if (this.SubCompTypeDict != null)
				this.SubCompTypeDict.AddNewCompsCmds(aTargetColl, this, aTargetCmdGrp, anInsertPos, aReplState, aTestForAllowInMnuState);
		}
		#endregion

		#region Component undo/redo support methods
		protected virtual bool BeforePropertyChanged(GenMemberSpec aMemberSpec, object oldValue, object newValue)
		{
			Project aProj = ProjHandler.Inst.CurrentProject;
			if (aProj != null && aProj.IsReadOnly)
			{
				string msgErrProjNoSathis, showStr2, hlpAssHandle;
				msgErrProjNoSathis = @"msgErrProjNoChasReadOnlyM";
				hlpAssHandle = @"hdlgErrProjChaReadOnly";
				if (aProj.IsBackup)
					showStr2 = @"msgErrProjNoSaveIsBUH";
				else
					showStr2 = @"msgErrProjNoSaveReadOnlyH";
					
				throw new StnException(CXResMan.RM.GetString(msgErrProjNoSathis),
					CXResMan.RM.GetString(showStr2), new CXHelpAttribute(hlpAssHandle));
			}
			return true;
		}
		protected virtual bool PropertyChanged(GenMemberSpec aMemberSpec, object oldValue, object newValue, ICXMemento aMemento)
		{
			bool aDirty = false;
			if ((oldValue == null && newValue != null) ||
				(oldValue != null && !oldValue.Equals(newValue)))
			{
				// prepare event args
				ComponentPropertyChangedEventArgs aCPcEvtA = new ComponentPropertyChangedEventArgs(this, aMemberSpec, oldValue, newValue);
				// invocate event, affected controlers may hook this event.
				Project aSpProj = this.getProject();
				// When this component is the project itself, the event fires only once through the
				// project call below, not twice.
				if (aSpProj == null || aSpProj != this)
					FireComponentPropertyChanged(aCPcEvtA);

				if (aSpProj != null)
				{
					// invocate event, affected controlers may hook this event.
					aSpProj.FireComponentPropertyChanged(aCPcEvtA);
					// With the dirty marker inactive (e.g. during load or undo replay) events
					// still fire, but nothing is marked dirty and no memento is stored.
					if (aSpProj.DirtyMarkerActiv)
					{
						setHierarchyDirty(this);
						// A memento given by the caller replaces the default PropertyMemento, so
						// compound edits can undo as one step.
						if (aMemento == null)
							aSpProj.MementoHolder.Add(new PropertyMemento(this, aMemberSpec, oldValue, newValue));
						else
							aSpProj.MementoHolder.Add(aMemento);
						aDirty = true;
					}
				}
				
				// for controlling e.g. menu properties
				bool bX = CompDescription.CheckComponentPropertyChanged(aMemberSpec, newValue);
					// if set true before do not reset
				if (aDirty == false)
					aDirty = bX;
			}
			return aDirty;
		}

		protected virtual bool CanSetDirty
		{
			get
			{
				return true;
			}
		}
		internal virtual void SetComponentDirty()
		{
		}
		private void SetDirtyState(bool aValue)
		{
			// Components whose type dict has no dirty state ignore Dirty entirely, and setting the
			// current value again does nothing.
			if (this.HasDirtyState && m_dirty != aValue)
			{
				Project aProj = getProject(); // proj == null during inner document compile
				// Without a project, the flag is always set; inside a project it is only set while
				// the project's dirty marker is active.
				if ((aProj == null || aProj.DirtyMarkerActiv) && this.CanSetDirty)
				{
					m_dirty = aValue;
					fireDirtyStateChanged();
				}
			}
		}
		internal void setHierarchyDirty(Component aComp)
		{
			setDirty(aComp);
			if (this.Parent != null)
				Parent.setHierarchyDirty(aComp);
		}
		// to guaranty that only one value change of a single attribute is executed per stack.
		// the component knows that he has done a kind of action toward last request. And if the
		// last request has taken place or not (IsRedoMaybe, IsUndoMaybe). The last request information 
		// is stored within the Step to be clearable if the associated value menu history is clear.
		protected virtual void setDirty(Component aComp)
		{
			if (HasDirtyState && m_dirty == false)
			{
				Dirty = true;
				if (m_dirty)
				{
					// find out correct marker support list
					DirtyStepRequest aDSReq = new DirtyStepRequest(this);
					I_MementoHolderComp aMementoComp = aComp as I_MementoHolderComp;
					// A memento holder that edits external data keeps its own marker list;
					// otherwise the marker goes to the project's holder.
					if (aMementoComp != null && aMementoComp.IsExternalDataModification)
					{
						// The marker is only set when no equal one exists, so there is one marker
						// per component and stack.
						if (!aMementoComp.MementoHolder.HasEqualStepMarker(aDSReq))
							aMementoComp.MementoHolder.SetSingleStepMarkerEqual(aDSReq);
					}
					else
					{
						Project aProj = getProject();
						if (aProj != null && !aProj.MementoHolder.HasEqualStepMarker(aDSReq))
							aProj.MementoHolder.SetSingleStepMarkerEqual(aDSReq);
					}
				}
			}
		}
		public virtual void GotDirtyStepPosition_memHolder(CXMementoHolder aMemHolder, DirtyStepRequest aDirtyStepRequest)
		{
			if (!L_IsDisposed && HasDirtyState)
			{
				Dirty = false;
				if (m_dirty == false)
				{
					aMemHolder.RemoveStepMarkerExact(aDirtyStepRequest);
					Project aProj = getProject();
					if (aProj != null)
						aProj.VerifyDirtyState();
				}
			}
		}
		public virtual void StepRequestCleared_memStep(CXMementoStep aMemStep)
		{
		}
		#endregion

		#region name methods
		private bool isValidName(string aName)
		{
			// Throws for a null name.
			return aName.Length > 0;
		}
		#endregion

		#region Xml-Attribute of this component
		#region xml value
		/// <summary>
		/// access for the xml value which contains characterdata (e.g. the value of <Open>String</Open>)
		/// </summary>
		/// <returns></returns>
		internal string getXmlValue()
		{
			return m_xmlValue;
		}
		internal bool setXmlValue(string aVal)
		{
			return SetXmlValue(aVal, null);
		}
		internal bool RawSetXmlValue(string aVal)
		{
			return BaseInnerSetXmlValue(aVal, null, true);
		}
		internal bool SetXmlValue(string aVal, ICXMemento aMemento)
		{
			return BaseInnerSetXmlValue(aVal, aMemento, false);
		}
		private bool BaseInnerSetXmlValue(string aVal, ICXMemento aMemento, bool rawset)
		{
			bool aF = false;
			XMLElementSpec aXEmSpec = m_typeDict.ElementSpec;
			object aOldVal = aXEmSpec.ConvertSchemaValueStringToNetValue(m_xmlValue);
			// Both values go through the element spec's converter so the change check and the undo
			// memento compare typed values, not raw strings.
			object aNewVal = aXEmSpec.ConvertSchemaValueStringToNetValue(aVal);
			if (rawset || BeforePropertyChanged(aXEmSpec, aOldVal, aNewVal))
			{
				bool aF2 = false;
				ArrayList aDelNds = new ArrayList(5);
				XmlCharacterData aD1;
				// Only the first XmlText child takes the new value; every other character-data
				// child (a second text node, CDATA, comments) is queued for removal, so afterwards
				// the element holds at most one text node.
				foreach (XmlNode aNode in m_oriXmlNode.ChildNodes)
				{
					// handles old xml char data
					aD1 = aNode as XmlCharacterData;
					if (aD1 != null)
					{
						XmlText aCharDataNodeAsText = aNode as XmlText;
						if (aCharDataNodeAsText != null && !aF2)
						{
							if (aVal == null)
								aDelNds.Add(aCharDataNodeAsText);
							else
								aCharDataNodeAsText.Value = aVal;

							aF2 = true;
						}
						else
						{
							aDelNds.Add(aD1);
						}
					}
				}
				// Removal happens after the loop because removing children while enumerating
				// ChildNodes would disturb the enumeration.
				foreach (XmlNode aNode in aDelNds)
				{
					m_oriXmlNode.RemoveChild(aNode);
				}

				// No text node was found, so one is created here; an empty or null value creates
				// nothing, leaving the element without character data.
				if (aF2 == false)
				{
					// if new value not empty
					if (!String.IsNullOrEmpty(aVal))
					{
						// create new text element and append it
						XmlText xmlCharDataNode = m_oriXmlNode.OwnerDocument.CreateTextNode(aVal);
						m_oriXmlNode.AppendChild(xmlCharDataNode);
					}
				}
				m_xmlValue = aVal;

				// A raw set skips both the read-only check and PropertyChanged, so it raises no
				// events, records no memento and does not mark anything dirty.
				if (!rawset)
				{
					PropertyChanged(aXEmSpec, aOldVal, aNewVal, aMemento);
				}
				aF = true;
			}

			return aF;
		}
		#endregion
		#region xml attribute
		#region query attributes
		/// <summary>
		/// return value of an associated XML-Attribute. If an attribute
		/// doesn't exist yet but has a default attribute value the default
		/// attribute value is returned.
		/// </summary>
		/// <returns></returns>
		internal string getXmlAttributeValue(string anAttrName)
		{
			string aXmlValue = null;
			XmlAttribute anAttr = getXmlAttribute(anAttrName);
			if (anAttr != null)
			{
				aXmlValue = anAttr.Value;
			}
			else
			{
				// try to retrieve a default attribute
				XMLAttributeSpec anXmlAttrSpec = m_typeDict.PublicProperties.GetMember(anAttrName) as XMLAttributeSpec;
				if (anXmlAttrSpec == null)
					anXmlAttrSpec = m_typeDict.InternalProperties.GetMember(anAttrName) as XMLAttributeSpec;
				if (anXmlAttrSpec != null &&
					anXmlAttrSpec.HasDefaultValue == true)
					aXmlValue = anXmlAttrSpec.GetDefaultSchemaValueString();
			}
			return aXmlValue;

		}
		internal string getXmlAttributeValue(XMLAttributeSpec anAttSpec)
		{
			string aXmlValue = null;
			XmlAttribute anAttr = getXmlAttribute(anAttSpec);
			if (anAttr != null)
				aXmlValue = anAttr.Value;
			else if (anAttSpec.HasDefaultValue == true)
				aXmlValue = anAttSpec.GetDefaultSchemaValueString();
			return aXmlValue;
		}
		internal bool currSpecValueIsDefault(GenMemberSpec aMemSpec)
		{
			if (aMemSpec.HasDefaultValue == false)
				return false;
			else
			{
				XMLAttributeSpec anAttSpec = aMemSpec as XMLAttributeSpec;
				if (anAttSpec != null)
				{
					XmlAttribute anAtt = getXmlAttribute(anAttSpec);
					if (anAtt == null) // No XML-Attribute? which means undefined eg default value
						return true;
					else if (anAtt.GetType() == typeof(XmlAttribute))
						return false;
					else
						return anAtt.Value == aMemSpec.GetDefaultSchemaValueString();
				}
				else
					return false; // this is a logical work to find out default value on an spec not found it is not default
			}
		}
		#endregion

		#region set attributes
		/// <summary>
		/// overload with string input instead of object input
		/// </summary>
		/// <param name="aMemberSpecName"></param>
		/// <param name="aValue"></param>
		/// <returns></returns>
		internal bool setXmlAttributeValue(string aMemberSpecName, string aValue)
		{
			bool aF = false;
			GenMemberSpec aMSpec = m_typeDict.PublicProperties.GetMember(aMemberSpecName);
			if (aMSpec != null)
				aF = innerSetXmlAttributeValue(aMSpec, aValue, false);
			return aF;
		}

		internal bool setInternalXmlAttributeValue(string aMemberSpecName, string aValue)
		{
			bool aF = false;
			GenMemberSpec aMSpec = m_typeDict.InternalProperties.GetMember(aMemberSpecName);
			if (aMSpec != null)
				aF = innerSetXmlAttributeValue(aMSpec, aValue, false);
			return aF;
		}

		internal bool rawSetXmlAttributeValue(string aMemberSpecName, string aValue)
		{
			bool aF = false;
			GenMemberSpec aMSpec = m_typeDict.PublicProperties.GetMember(aMemberSpecName);
			if (aMSpec == null)
				aMSpec = m_typeDict.InternalProperties.GetMember(aMemberSpecName);
			if (aMSpec != null)
				aF = innerSetXmlAttributeValue(aMSpec, aValue, true);
			return aF;
		}
		/// <summary>
		/// overload with string input instead of object input
		/// </summary>
		/// <param name="aMemberSpec"></param>
		/// <param name="aValue"></param>
		/// <returns></returns>
		internal bool setXmlAttributeValue(GenMemberSpec aMemberSpec, string aValue)
		{
			return innerSetXmlAttributeValue(aMemberSpec, aValue, false);
		}

		protected bool rawSetXmlAttributeValue(GenMemberSpec aMemberSpec, string aValue)
		{
			return innerSetXmlAttributeValue(aMemberSpec, aValue, true);
		}
		protected virtual bool innerSetXmlAttributeValue(GenMemberSpec aMemberSpec, string aValue, bool rawset)
		{
			return baseInnerSetXmlAttributeValue(aMemberSpec, aValue, rawset);
		}
		internal bool baseInnerSetXmlAttributeValue(GenMemberSpec aMemberSpec, string aValue, bool rawset)
		{
			return baseInnerSetXmlAttributeValue(aMemberSpec, aValue, rawset, this);
		}
		internal bool baseInnerSetXmlAttributeValue(GenMemberSpec aMemberSpec, string aValue, bool rawset, Component anEventCmp)
		{
			bool aF = false;
			// new value to set
			string aStringVal = aValue;
			
			// standard event args
			object aOVal = aMemberSpec.ConvertSchemaValueStringToNetValue(aStringVal);

			// standardize empty strings to null
			// this can cause issues concerning renderings for some types of GenMemSpec (e.g. number)
			if (aStringVal != null && aStringVal.Length == 0)
				aStringVal = null;

			// get schema string of the attribute
			string anXmlValue = null;
			XmlAttribute anAttr = getXmlAttribute(aMemberSpec.Name);
			// Only a node whose exact type is XmlAttribute counts as an existing value; a derived
			// attribute type (such as one filled in as a schema default) is treated as no old
			// value.
			if (anAttr != null && anAttr.GetType() == typeof(XmlAttribute))
			{
				anXmlValue = anAttr.Value;
			}
			// standard event args
			object aOldVal = aMemberSpec.ConvertSchemaValueStringToNetValue(anXmlValue);
			if (rawset || anEventCmp.BeforePropertyChanged(aMemberSpec, aOldVal, aOVal))
			{
				// A derived-type attribute on a spec with a default is dropped before a real value
				// is written, so the value goes into a freshly appended plain attribute.
				if (aMemberSpec.HasDefaultValue && anAttr != null && anAttr.GetType() != typeof(XmlAttribute) &&
					aStringVal != null)
				{
					m_oriXmlNode.Attributes.Remove(anAttr);
					anAttr = null;
				}

				// new value equal to empty then remove the attribute
				if (aStringVal == null)
				{
					if (anAttr != null)
						m_oriXmlNode.Attributes.Remove(anAttr);
				}
				// there is a new value
				else
				{
					// old value not equal to empty then create a new attribute
					if (anAttr == null)
					{
						// CreateAttribute with only the name makes an attribute outside any
						// namespace, whatever the element's prefix is.
						anAttr = m_oriXmlNode.OwnerDocument.CreateAttribute(aMemberSpec.Name);
						m_oriXmlNode.Attributes.Append(anAttr);
					}

					// set the new xml value
					anAttr.Value = aStringVal;
				}
				if (!rawset)
					anEventCmp.PropertyChanged(aMemberSpec, aOldVal, aOVal, null);
				aF = true;
			}

			return aF;
		}
		#endregion

		#region a.attributes
		protected virtual XmlAttribute getXmlAttribute(XMLAttributeSpec anAttSpec)
		{
			return getXmlAttribute(anAttSpec.Name);
		}
		internal XmlAttribute getXmlAttribute(string anAttrName)
		{
			XmlAttribute anXmlAttr = m_oriXmlNode.Attributes[anAttrName];
			return anXmlAttr;
		}
		#endregion
		#endregion
		#endregion
		#region component csharp 2 xmlSchema down|upmapping
		public void ValidateAgainstSchema(XMLSchema anXMLSchema)
		{
			ConnectToSchema(anXMLSchema, false, null);
		}
		public void ConnectToSchema(XMLSchema anXMLSchema)
		{
			ConnectToSchema(anXMLSchema, true, null);
		}
		internal string GetNodePathForSchema()
		{
			return GetNodePathForSchemaConnect();
		}
		/// <summary>
		/// this function seperated out to be overridden
		/// </summary>
		/// <returns></returns>
		protected virtual string GetNodePathForSchemaConnect()
		{
			return getNodePath();
		}
		/// <summary>
		/// this function seperated out to be overridden
		/// </summary>
		/// <param name="aTypeDict"></param>
		protected virtual void SetNewTypeDictForSchemaConnect(XMLTypeDict aTypeDict)
		{
			m_typeDict = aTypeDict;
		}
		internal void ConnectToSchema(XMLSchema anXMLSchema, bool isRealConnect, string aNodePath)
		{
			string aNPath = aNodePath;
			// Only the first call works out the path itself; calls with a path given do not go
			// into the children.
			if (String.IsNullOrEmpty(aNPath))
				aNPath = GetNodePathForSchemaConnect();
			XMLTypeDict aTypeDict = anXMLSchema.GetXMLElementTypeDict(aNPath);
			if (aTypeDict != null)
			{
				// non recursive call
				if (String.IsNullOrEmpty(aNodePath))
				{
					foreach (Component aCmp in m_components)
						aCmp.ConnectToSchema(anXMLSchema, isRealConnect, null);
				}
				// Validation only checks that every node path matches the schema; only a real
				// connect swaps type dicts and clears the cached descriptions.
				if (isRealConnect)
				{
					SetNewTypeDictForSchemaConnect(aTypeDict);
					ResetCompDescription();
				}
			}
			else // throw an interspec exception
			{
				StringBuilder aStrBld = new StringBuilder();
				aStrBld.Append(DisplayName);
				aStrBld.Append(" (");
				aStrBld.Append(aNPath);
				aStrBld.Append(')');
				throw new SchemaAssignException(CXResMan.RM.GetString("msgErrSValCmpNodePathM"), aStrBld.ToString(), null, this);
			}
		}
		#endregion

		#region XmlNode methods for additional Properties
		internal static string getNodePath(XmlNode anXmlNode)
		{
			StringBuilder aStrBld = new StringBuilder();
			innergetNodePath(anXmlNode, aStrBld);
			return aStrBld.ToString();
		}
		private static void innergetNodePath(XmlNode anXmlNode, StringBuilder aStrBld)
		{
			// Names are added at the front while going up, e.g. proj > cls > attr gives
			// "/proj/cls/attr"; the document node is not included.
			aStrBld.Insert(0, anXmlNode.LocalName);
			aStrBld.Insert(0, '/');
			XmlNode aUpXmlNode = anXmlNode.ParentNode;
			if (aUpXmlNode != null && aUpXmlNode.NodeType != XmlNodeType.Document)
				innergetNodePath(aUpXmlNode, aStrBld);
		}
		#endregion
		#region Component methods for additional Properties
		private static string getDisplayNamePath(Component aComponent)
		{
			StringBuilder aStrBld = new StringBuilder();
			innergetDisplayNamePath(aComponent, aStrBld);
			return aStrBld.ToString();
		}
		private static void innergetDisplayNamePath(Component aComponent, StringBuilder aStrBld)
		{
			if (aStrBld.Length > 0)
				aStrBld.Insert(0, " -> ");
			aStrBld.Insert(0, aComponent.DisplayName);
			Component aParCmp = aComponent.Parent;
			// The project and the document level are left out of the display path.
			if (aParCmp != null && !(aParCmp is Project)
				&& aParCmp.OriXmlNode.NodeType != XmlNodeType.Document)
				innergetDisplayNamePath(aParCmp, aStrBld);
		}
		public String getNodePath()
		{
			return getNodePath(m_oriXmlNode);
		}
		public String getDisplayNamePath()
		{
			return getDisplayNamePath(this);
		}
		public String getParentDisplayNamePath()
		{
			Component aParCmp = Parent;
			if (Parent != null)
				return getDisplayNamePath(aParCmp);
			else
				return "";
		}
		/// <summary>
		/// gets the depth of this node based on a parent node
		/// </summary>
		/// <param name="aParentComp">the parent node</param>
		/// <returns>the depth as int</returns>
		public int GetNodeDepth(Component aParentComp)
		{
			return InnerGetNodeDepth(aParentComp, this, 0);
		}
		/// <summary>
		/// recurses the node tree based on a child node
		/// </summary>
		/// <param name="aParentNode"></param>
		/// <param name="aDescNode"></param>
		/// <param name="aCurrDepth"></param>
		/// <returns></returns>
		private int InnerGetNodeDepth(Component aParentNode, Component aDescNode, int aCurrDepth)
		{
			if (aParentNode == aDescNode)
			{
				return aCurrDepth;
			}
			else
			{
				Component anAscComp = aDescNode.Parent;
				if (anAscComp != null)
				{
					return InnerGetNodeDepth(aParentNode, anAscComp, aCurrDepth + 1);
				}
				else
				{
					// If aParentNode is not an ancestor, the count goes up to the root and returns
					// the distance to it.
					return aCurrDepth;
				}
			}
		}
		#endregion

		#region Undo-Redo support methods

		protected void PersistData()
		{
			// for all child components
			foreach(Component aCmp in m_components)
				aCmp.PersistData();

            // if component has dirty state
            if (HasDirtyState && m_dirty)
            {
                // persist Xml node data
                SaveData();
                Dirty = false;
                I_MementoHolderComp aMementoHolderComp = this as I_MementoHolderComp;
                if (aMementoHolderComp != null)
                    aMementoHolderComp.MementoHolder.RemoveAllStepMarkers(typeof(DirtyStepRequest));
            }
		}

		/// <summary>
		/// overload to implement the persistence of the data in the case of data providing 
		/// components e.g. adjusted java script code in a DojoDataSource
		/// </summary>
		protected virtual void SaveData()
		{
		}

        public virtual void Undo(ComponentMemento aMemento)
        {
            PropertyMemento aPropMem = aMemento as PropertyMemento;
            if (aPropMem != null)
            {
                aPropMem.MemberSpec.SetValue(this, aPropMem.OldValue);
            }
            else
            {
                // The direct cast throws for any memento that is neither a PropertyMemento nor a
                // CollectionMemento, so the null check only catches a null memento.
                CollectionMemento aCollMem = (CollectionMemento)aMemento;
                if (aCollMem != null)
                {
                    // Undo of an add removes the child; undo of a remove puts it back at the index
                    // it had.
                    if (aCollMem.IsAdding)
                        m_components.Remove(aCollMem.SubComponent);
                    else
                        m_components.Insert(aCollMem.Index, aCollMem.SubComponent);
                }
            }
        }

        public virtual void Redo(ComponentMemento aMemento)
        {
            PropertyMemento aPropMem = aMemento as PropertyMemento;
            if (aPropMem != null)
            {
                aPropMem.MemberSpec.SetValue(this, aPropMem.NewValue);
            }
            else
            {
                CollectionMemento aCollMem = (CollectionMemento)aMemento;
                if (aCollMem != null)
                {
                    // Redo mirrors Undo: an add is inserted again at the recorded index, a remove
                    // is repeated.
                    if (aCollMem.IsAdding)
                        m_components.Insert(aCollMem.Index, aCollMem.SubComponent);
                    else
                        m_components.Remove(aCollMem.SubComponent);
                }
            }
        }
		#endregion

		#region EventHandling for Notification-Pattern
		protected virtual void FireComponentPropertyChanged(ComponentPropertyChangedEventArgs aCompPChaArgs)
		{
			OnComponentPropertyChangedEvent(aCompPChaArgs);
		}
		internal void FireDisplayNameChanged(string oldVal)
		{
			ComponentDisplayElementChangedEventArgs aCDNEvtA = new ComponentDisplayElementChangedEventArgs(this, oldVal);
			Project aProj = getProject();
			if (aProj == null || aProj != this)
				OnComponentDisplayNameChangedEvent(aCDNEvtA);
			if (aProj != null)
				aProj.OnComponentDisplayNameChangedEvent(aCDNEvtA);
		}
		internal void FireDisplayTitelChanged(string anOldVal)
		{
			ComponentDisplayElementChangedEventArgs aCDTEvtA = new ComponentDisplayElementChangedEventArgs(this, anOldVal);
			Project aProj = getProject();
			if (aProj == null || aProj != this)
			{
				OnComponentTitelChangedEvent(aCDTEvtA);
			}
			if (aProj != null)
			{
				aProj.OnComponentTitelChangedEvent(aCDTEvtA);
			}
		}
		private void fireDirtyStateChanged()
		{
			ComponentDirtyStateChangedEventArgs aCDSCEvtArgs = new ComponentDirtyStateChangedEventArgs(this);
			Project aP = getProject();
			// in case of container is a project then it'll invocate twice otherwise
			if (aP == null || aP != this)
				OnDirtyStateChangedEvent(aCDSCEvtArgs);
			if (aP != null)
				aP.OnDirtyStateChangedEvent(aCDSCEvtArgs);
		}
		private void OnComponentDisplayNameChangedEvent(ComponentDisplayElementChangedEventArgs e)
		{
			if (this.ComponentDisplayNameChangedEvent != null)
				this.ComponentDisplayNameChangedEvent(this, e);
		}
		private void OnComponentTitelChangedEvent(ComponentDisplayElementChangedEventArgs e)
		{
			if (this.ComponentTitelChangedEvent != null)
				this.ComponentTitelChangedEvent(this, e);
		}
		private void OnComponentPropertyChangedEvent(ComponentPropertyChangedEventArgs e)
		{
			if (this.ComponentPropertyChangedEvent != null)
				this.ComponentPropertyChangedEvent(this, e);
		}
		private void OnDirtyStateChangedEvent(ComponentDirtyStateChangedEventArgs e)
		{
			if (this.DirtyStateChangedEvent != null)
				this.DirtyStateChangedEvent(this, e);
		}
		#endregion
	}
	#endregion
}
