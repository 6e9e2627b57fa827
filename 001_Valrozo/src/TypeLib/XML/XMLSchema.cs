using System;

using System.Xml;
using System.Xml.XPath;
using System.Xml.Schema;

using Valrozo.TypeLib.XML.Exc;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Globalization;
using Valrozo.CYREZA.Help;

using Valrozo.Main;

using Valrozo.Model;
using Valrozo.Model.Schema;
using Valrozo.Model.Schema.Undo;

namespace Valrozo.TypeLib.XML
{
	//-
	///<summary>The xml schema of a project. Holds all information from the xml document and helps finding needed informations.</summary>
	//-
	public class XMLSchema
	{
		//- Constants
		
		//schema namespaces
		internal const string	STN_XML_W3SCHEMANAMESPACE			=	"http://www.w3.org/2001/XMLSchema";
		internal const string	STN_XML_VER							=	"1.0";
		internal const string	STN_XML_ENC							=	"utf-8";
		internal const string	STN_XML_SCHEMAPREFIX				=	"xs";
		internal const string	STN_XML_CXSCHEMANAMESPACE			=	Valrozo.Model.SchemaFile.STN_CXAPPNAMESPACE;
		internal const string	STN_XML_W3SCHEMANAMESPACE_REPL		=	"http://www.welneria.com/schema_repl";

		//STN project schema namespace
		internal const string	STN_CXPROJ_SCHEMANAMESPACE			=	Valrozo.Model.Project.STN_PRJ_NAMESPACE;
		
		//Base name of all schema types of STN
		internal const string	STN_SCHEMATYPENAME_PREFIX			=	"cdt_";
	
		//name of the STN data types
		internal const string	DTYPESIMPLE_SCHEMATYPENAME			=	"cdt_DataTypeSimple";
		internal const string	DTYPECOMPLEXSCONT_SCHEMATYPENAME	=	"cdt_DataTypeComplexSCont";
		internal const string	DTYPECOMPLEX_SCHEMATYPENAME			=	"cdt_DataTypeComplex";
		internal const string	ELEMENTNAME_SCHEMATYPENAME			=	"cdt_ElementName";
		internal const string	ATTRIBUTENAME_SCHEMATYPENAME		=	"cdt_AttributeName";
		internal const string	ELMGROUPNAME_SCHEMATYPENAME			=	"cdt_ElementGroupName";
		internal const string	ATTGROUPNAME_SCHEMATYPENAME			=	"cdt_AttributeGroupName";
		internal const string	SIMTYPENAME_SCHEMATYPENAME			=	"cdt_SimpleTypeName";
		internal const string	COMPLTYPENAME_SCHEMATYPENAME		=	"cdt_ComplexTypeName";
		
		//Name of the STN basic attributes
		internal const string	ELMGROUPREF_SCHEMATYPENAME			=	"cdt_ElmGroupRef";
		internal const string	ATTGROUPREF_SCHEMATYPENAME			=	"cdt_AttGroupRef";
		internal const string	DISPLAYELMREF_SCHEMATYPENAME		=	"cdt_DisplayElmRef";
		internal const string	DISPLAYATTREF_SCHEMATYPENAME		=	"cdt_DisplayAttRef";
		internal const string	OCCMINCOUNT_SCHEMATYPENAME			=	"cdt_OccMinCount";
		internal const string	OCCMAXCOUNT_SCHEMATYPENAME			=	"cdt_OccMaxCount";
		internal const string	ICONREF_SCHEMATYPENAME				=	"cdt_IconPath";

		internal const string	LINK_SCHEMATYPENAME					=	"cdt_Link";
		internal const string	FILEPATH_SCHEMATYPENAME				=	"cdt_FilePath";
		internal const string	DIRPATH_SCHEMATYPENAME				=	"cdt_DirPath";
		internal const string	HELPPATH_SCHEMATYPENAME				=	"cdt_HelpPath";
		internal const string	FONTNAME_SCHEMATYPENAME				=	"cdt_FontName";
		internal const string	FONTSIZE_SCHEMATYPENAME				=	"cdt_FontSize";
		internal const string	COLOR_SCHEMATYPENAME				=	"cdt_Color";
		internal const string	GLOBID_SCHEMATYPENAME				=	"cdt_GlobalizeID";
		internal const string	NCGLOBID_SCHEMATYPENAME				=	"cdt_NCGlobalizeID";
		internal const string	DEFAULTVAL_SCHEMATYPENAME			=	"cdt_DefaultValue";
		internal const string	ELFORMAT_SCHEMATYPENAME				=	"cdt_ElementFormat";

		//
		internal const string	SCHEMANAME_MAXOCC_UNB				=	"unbounded";
		
		//supported schema types
		internal static string[]  SUPPORTED_STNSCHEMASIMPLETYPENAMES = new string[] {
																						"xs:string", "xs:boolean", "",
																						"xs:int", "xs:float", "xs:decimal", "",
																						"xs:dateTime", "xs:date", "xs:time"};

		//supported ext. schema types
		internal static string[]  SUPPORTED_EXTSCHEMASIMPLETYPENAMES = new string[] {
																						"xs:integer", "xs:positiveInteger", "xs:negativeInteger", "xs:nonNegativeInteger", "xs:nonPositiveInteger", "xs:double", "",
																						"ldsc:cdt_Link", "ldsc:cdt_FilePath", "ldsc:cdt_DirPath"};

		//max schema read errors
		private static int MAX_SCHEMA_READ_ERROR_CNT = 5;

		//translated unbounded text
		private static string	sm_maxOccUnboundedTransl	=	null;


		
		//---- Fields -----

		//the schema itself
		private	XmlSchema		m_xmlSchema;
		//schema read error messages
		private int				m_schemaReadErrorCnt;
		private System.Text.StringBuilder	m_schemaReadErrors;
		//file path
		private string			m_fileUri;

		//hashtable with xml elements and xml type specifications
		private System.Collections.Hashtable	m_xmlElementTypes;

		//schema types as hashtables
		private System.Collections.Hashtable	m_xmlSchemaTypes;

		//attributes in a hashtable for fast access
		private System.Collections.Hashtable 	m_xmlAttributes;
		private System.Collections.Hashtable	m_xmlAttributeGroups;

		//backing member for stn schema object informations
		private System.Collections.Generic.Dictionary<System.Xml.Schema.XmlSchemaObject, XMLSchemaObjectInfo>		m_xmlSchemaObjectInfos;

		//the view element provider
		private XMLViewElementProvider		m_viewElementProvider;

		//Translator
		private	ICXTranslator					m_translator;

		private	string					m_baseHelpAddress;
		//-
		///<summary>Default constructor.</summary>
		//-
		private XMLSchema()
		{
			L_Init();
		}

		//-
		///<summary>Initializing constructor with an xml schema file path.</summary>
		///<param name="aSchemaFileUri">the path e.g. "C:\SchemaDirecory\projectSchema.xsd"</param>
		///<param name="aTrans">the translator to use </param>
		//-
		public XMLSchema(string aSchemaFileUri, ICXTranslator aTrans) : this()
		{
			InitTranslator(aTrans);
			SetSchemaFromFile(aSchemaFileUri);
		}

		//-
		///<summary>Initializing constructor with an xml doc.</summary>
		///<param name="anXMLDoc">the schema xml doc</param>
		///<param name="aTrans">the translator to use </param>
		///<param name="aSchemaFileUri">the path of the document</param>
		//-
		public XMLSchema(XmlDocument anXMLDoc, ICXTranslator aTrans, string aSchemaFileUri) : this()
		{
			InitTranslator(aTrans);
			SetSchemaFromDocument(anXMLDoc, aSchemaFileUri);
		}
		
		//-
		///<summary>Dispose helper.</summary>
		//-
		internal void L_Dispose()
		{
			m_xmlSchema = null;
			m_schemaReadErrors = null;
			m_fileUri = null;


			// Disposes the entries before clearing; one element spec stored under both a path key
			// and an object key is disposed once for each key.
			TableContentDispose(m_xmlElementTypes, m_xmlSchemaTypes, m_xmlAttributes, m_xmlAttributeGroups, m_xmlSchemaObjectInfos);

			m_xmlElementTypes = null;
			m_xmlSchemaTypes = null;
			m_xmlAttributes = null;
			m_xmlAttributeGroups = null;
			m_xmlSchemaObjectInfos = null;
			
			if(m_viewElementProvider != null)
			{
				m_viewElementProvider.L_Dispose();
				m_viewElementProvider = null;
			}
			if(m_translator != null)
			{
				m_translator.L_SafeDispose();
				m_translator = null;
			}
			m_baseHelpAddress = null;
		}

		//-
		///<summary>Disposes the given table contents.</summary>
		///<param name="anElementTable">the element table</param>
		///<param name="aTypeTable">the type table</param>
		///<param name="anAttributeTable">the attribute table</param>
		///<param name="anAttGrpTable">the attribute grp table</param>
		//-
		internal static void TableContentDispose(System.Collections.Hashtable anElementTable, System.Collections.Hashtable aTypeTable, System.Collections.Hashtable anAttributeTable, System.Collections.Hashtable anAttGrpTable, System.Collections.Generic.Dictionary<System.Xml.Schema.XmlSchemaObject, XMLSchemaObjectInfo> aSchemaObjectInfoDict)
		{
			if(anElementTable != null)
			{
				foreach(XMLTypeDict xtDict in anElementTable.Values)
				{
					xtDict.L_Dispose();
				}
				anElementTable.Clear();
			}
			if(aTypeTable != null)
			{
				foreach(XMLSchemaType xST in aTypeTable.Values)
				{
					xST.L_Dispose();
				}
				aTypeTable.Clear();
			}
			if(anAttributeTable != null)
			{
				foreach(object obj in anAttributeTable.Values)
				{
					XMLAttributeSpec xAtSpec = (XMLAttributeSpec) obj;
					xAtSpec.L_Dispose();
				}
				anAttributeTable.Clear();
			}
			if(anAttGrpTable != null)
			{
				foreach(System.Collections.ArrayList arr in anAttGrpTable.Values)
				{
					foreach(object obj in arr)
					{
						XMLAttributeSpec xAtSpec = obj as XMLAttributeSpec;
						if(xAtSpec != null)
							xAtSpec.L_Dispose();
					}
					arr.Clear();
				}
				anAttGrpTable.Clear();
			}
			if(aSchemaObjectInfoDict != null)
			{
				foreach(XMLSchemaObjectInfo info in aSchemaObjectInfoDict.Values)
				{
					info.L_Dispose();
				}
				aSchemaObjectInfoDict.Clear();
			}
		}

		//-
		///<summary>Initializer.</summary>
		//-
		private void L_Init()
		{
			m_xmlSchema = null;
			m_schemaReadErrorCnt = 0;
			m_schemaReadErrors = new System.Text.StringBuilder();
			m_fileUri = null;

			m_xmlElementTypes = new System.Collections.Hashtable();
			m_xmlSchemaTypes = new System.Collections.Hashtable();
			m_xmlAttributes = new System.Collections.Hashtable();
			m_xmlAttributeGroups = new System.Collections.Hashtable();
			m_xmlSchemaObjectInfos = new System.Collections.Generic.Dictionary<System.Xml.Schema.XmlSchemaObject, XMLSchemaObjectInfo>();
			m_viewElementProvider = new XMLViewElementProvider(this);
			m_baseHelpAddress = null;
		}

		//-
		///<summary>Sets the translator, if null the project translator is taken.</summary>
		///<param name="aTrans">the translator to use</param>
		//-
		private void InitTranslator(ICXTranslator aTrans)
		{
			m_translator = aTrans;
			// A null translator falls back to the project-wide globalizer.
			if(m_translator == null)
			{
				m_translator = ProjHandler.Inst.ProjectGlobalizer;
			}
		}

		//-
		///<summary>Gets the unbounded schema weitem</summary>
		//-
		internal static string MaxOccUnboundedTransl
		{
			get
			{
				// Loaded once from resources and cached for the whole process.
				if(sm_maxOccUnboundedTransl == null)
					sm_maxOccUnboundedTransl = CXResMan.RM.GetString("cmdSchemaMaxOccUnb");

				return sm_maxOccUnboundedTransl;
			}
		}


		//-
		///<summary>Checks is a passed schema type is one of the supported simple schema types.</summary>
		///<param name="schemaTypeName">the schema type name</param>
		///<returns></returns>
		//-
		internal static bool IsSupportedSimpleSchemaType(string schemaTypeName)
		{
			bool rv = false;
			int i = 0;
			// Empty entries in the lists never match a real qualified type name, since an empty
			// name is not passed here.
			for (; i < SUPPORTED_STNSCHEMASIMPLETYPENAMES.Length; i++)
			{
				if (SUPPORTED_STNSCHEMASIMPLETYPENAMES[i] == schemaTypeName)
				{ 
					rv = true;
					break;
				}
			}
			if (!rv)
			{
				i = 0;
				for (; i < SUPPORTED_EXTSCHEMASIMPLETYPENAMES.Length; i++)
				{
					if (SUPPORTED_EXTSCHEMASIMPLETYPENAMES[i] == schemaTypeName)
					{ 
						rv = true;
						break;
					}
				}
			}
			return rv;
		}

		//-
		///<summary>Gets the schema file uri </summary>
		//-
		public string FileUri
		{
			get{return m_fileUri;}
		}
		
		//-
		///<summary>Gets the schema.</summary>
		//-
		internal XmlSchema XmlSchema
		{
			get
			{
				return m_xmlSchema;
			}
		}
		
		//-
		///<summary>Gets the translator.</summary>
		//-
		internal ICXTranslator Translator
		{
			get{return m_translator;}
		}

		//-
		///<summary>The help url of the project which implies an extra help chm with table data.</summary>
		//-
		internal string BaseHelpAddress
		{
			get{return m_baseHelpAddress;}
		}


		//-
		///<summary>Gets the associated view element provider.</summary>
		//-
		internal XMLViewElementProvider	ViewElementProvider
		{
			get{return m_viewElementProvider;}
		}
		

		//-
		///<summary>Changes the schema with a new one, returns the shc change holder for undo info.</summary>
		//-
		internal SchemaChangeHolder ChangeSchema(XmlSchema aSchema)
		{
			//save old state
			SchemaStateHolder schStatHldOld = new SchemaStateHolder(m_xmlSchema, m_xmlElementTypes, m_xmlSchemaTypes, m_xmlAttributes, m_xmlAttributeGroups, m_xmlSchemaObjectInfos);
			setXmlSchema(aSchema);
			SchemaStateHolder schStatHldNew = new SchemaStateHolder(m_xmlSchema, m_xmlElementTypes, m_xmlSchemaTypes, m_xmlAttributes, m_xmlAttributeGroups, m_xmlSchemaObjectInfos);

			return new SchemaChangeHolder(schStatHldOld, schStatHldNew);
		}

		//-
		///<summary>Undos the last schema change.</summary>
		//-
		internal void UndoSchemaChange(SchemaChangeHolder aChaHld)
		{
			RestoreSchemaState(aChaHld.OldState);
		}

		//-
		///<summary>Redos the last schema change.</summary>
		//-
		internal void RedoSchemaChange(SchemaChangeHolder aChaHld)
		{
			RestoreSchemaState(aChaHld.NewState);
		}

		//-
		///<summary>Restores the given schema state.</summary>
		///<param name="aStatHld">the state holder</param>
		//-
		private void RestoreSchemaState(SchemaStateHolder aStatHld)
		{
			// The tables are cleared before being replaced, which also empties the live tables if
			// the holder refers to the same instances.
			m_xmlSchema = aStatHld.XSchema;

			m_xmlElementTypes.Clear();
			m_xmlSchemaTypes.Clear();
			m_xmlAttributes.Clear();
			m_xmlAttributeGroups.Clear();
			m_xmlSchemaObjectInfos.Clear();

			m_xmlElementTypes = aStatHld.ElementTypes;
			m_xmlSchemaTypes = aStatHld.SchemaTypes;
			m_xmlAttributes = aStatHld.Attributes;
			m_xmlAttributeGroups = aStatHld.AttributeGroups;
			m_xmlSchemaObjectInfos = aStatHld.SchemaObjectInfos;
		}

		//-
		///<summary>Reload the translation.</summary>
		///<param name="aDictEntry">the dict entry to use</param>
		//-
		internal void ReloadTranslation(ICXDictEntry aDictEntry)
		{
			foreach(XMLTypeDict xmlDict in m_xmlElementTypes.Values)
				xmlDict.ReloadTranslation(aDictEntry);
		}

		//-
		///<summary>Reload the translation.</summary>
		///<param name="aDictEntry">the dict entry to use</param>
		//-
		internal void ReloadTranslationID(ICXDictEntry aDictEntry, string anOldID)
		{
			foreach(XMLTypeDict xmlDict in m_xmlElementTypes.Values)
				xmlDict.ReloadTranslationID(aDictEntry, anOldID);
		}


		//-
		///<summary>Is called when pathes are changed to reset path infos in the schemas.</summary>
		//-
		internal void OnPathAliasChanges(string anID, string anOldVal, string aNewVal)
		{
			if(m_xmlElementTypes != null)
			{
				XMLTypeDict xmlDict;
				foreach(object obj in m_xmlElementTypes.Values)
				{
					xmlDict = obj as XMLTypeDict;
					if(xmlDict != null)
						xmlDict.OnPathAliasChanges(anID, anOldVal, aNewVal);
				}
			}
		}

		//-
		///<summary>Resets the computer formats.</summary>
		//-
		internal void ResetCompFormats()
		{
			if(m_xmlElementTypes != null)
			{
				XMLTypeDict xmlDict;
				foreach(object obj in m_xmlElementTypes.Values)
				{
					xmlDict = obj as XMLTypeDict;
					if(xmlDict != null)
					{
						xmlDict.ResetCompFormats();
					}
				}
			}
		}
		
		//-
		///<summary>Sets the schema field, clears the dictionaries before if needed.</summary>
		///<param name="aSchema">the new schema</param>
		//-
		private void setXmlSchema(XmlSchema aSchema)
		{
			// Existing tables are cleared only when a schema was set before; ChangeSchema has
			// already captured them for undo, and a new schema refills them in place.
			if(m_xmlSchema != null)
			{
				m_xmlElementTypes.Clear();
				m_xmlSchemaTypes.Clear();
				m_xmlAttributes.Clear();
				m_xmlAttributeGroups.Clear();
				m_xmlSchemaObjectInfos.Clear();
			}

			m_xmlSchema = aSchema;
			
			if(m_xmlSchema != null)
			{
				//Gen. dicts
				fillAttributeDict();
				fillAttributeGrpDict();
				FillSchemaTypesDict();
				FillElementDict();

				//Init. Subelements
				foreach(XMLTypeDict xTypeDict in m_xmlElementTypes.Values)
					xTypeDict.InitSubElements();
			}
			// Always called, so clearing the schema also clears the help address.
			SetBaseHelpAddress();
		}

		//-
		///<summary>Iterate over the schema and look for the help address.</summary>
		//-
		private void SetBaseHelpAddress()
		{
			if(m_xmlSchema == null)
			{
				m_baseHelpAddress = null;
				return;
			}
			XmlSchemaAnnotation sAnno;
			// Only top-level annotations are searched, and the first non-empty baseHelpAddress on
			// an "lp_sch" appinfo element wins.
			foreach(XmlSchemaObject sObject in m_xmlSchema.Items)
			{
				sAnno = sObject as XmlSchemaAnnotation;
				if(sAnno != null)
				{
					foreach(XmlElement anEl in XMLSchemaUtils.GetLAppInfoElements(sAnno))
					{
						AnalyzeAppInfoElement(anEl);
						if(m_baseHelpAddress != null)
							break;
					}
					if(m_baseHelpAddress != null)
						break;
				}
			}
		}

		//-
		///<summary>Looks for base help address.</summary>
		///<param name="anEl"></param>
		//-
		private void AnalyzeAppInfoElement(XmlElement anEl)
		{
			if(anEl.LocalName == "lp_sch")
			{
				string address = null;
				address = anEl.GetAttribute("baseHelpAddress");
				// GetAttribute returns an empty string for a missing attribute, so an absent or
				// empty value leaves the address unchanged.
				if(address.Length > 0)
				{
					m_baseHelpAddress = address;
				}
			}
		}

		//-
		///<summary>Gets the member spec of a attribute.</summary>
		///<param name="aQName">the qualified name</param>
		///<returns></returns>
		//-
		internal XMLMemberSpec getAttributeMemberSpec(XmlQualifiedName aQName) 
		{ 
			return (XMLMemberSpec) m_xmlAttributes[aQName];
		}

		//-
		///<summary>Gets a list of GenXMLMemberSpecs of an Attribute Group.</summary>
		///<param name="aQName">the qualified name</param>
		///<returns></returns>
		//-
		internal System.Collections.ArrayList getAttributeGroupMemberSpecs(System.Xml.XmlQualifiedName aQName)
		{
			System.Collections.ArrayList retArray = new System.Collections.ArrayList();
			innerGetAttributeGrpMemSpecs(aQName, retArray);
			return retArray;
		}

		//-
		///<summary>Inner method.</summary>
		///<param name="aQName">the name</param>
		///<param name="aList">the cumulated list</param>
		//-
		private void innerGetAttributeGrpMemSpecs(System.Xml.XmlQualifiedName aQName, System.Collections.ArrayList aList)
		{
			System.Collections.ArrayList tmpArray = null;
			// Groups of the schema's own target namespace, or with no namespace, are stored under
			// their plain name by fillAttributeGroupDict, so the local name must be used as the
			// key; other namespaces are looked up by qualified name.
			if(aQName.Namespace == null || aQName.Namespace.Length == 0 || aQName.Namespace.Equals(m_xmlSchema.TargetNamespace))
				tmpArray = m_xmlAttributeGroups[aQName.Name] as System.Collections.ArrayList;
			else
				tmpArray = m_xmlAttributeGroups[aQName] as System.Collections.ArrayList;
			
			if(tmpArray != null) 
			{
				XMLMemberSpec xmlMemSpec;
				System.Xml.XmlQualifiedName xmlQName;
				foreach(object obj in tmpArray) 
				{
					xmlMemSpec = obj as XMLMemberSpec;
					if(xmlMemSpec != null)
						aList.Add(xmlMemSpec);
					else
					{ 
						xmlQName = obj as System.Xml.XmlQualifiedName;
						if(xmlQName != null)
							innerGetAttributeGrpMemSpecs(xmlQName, aList);
					}
				}
			}
		}

		//-
		///<summary>Checks if the global attribute group contain the spezific attribute.</summary>
		///<param name="aQName">the group name</param>
		///<returns></returns>
		//-
		private bool HasAttributeInGlobalGroup(System.Xml.XmlQualifiedName aQName, System.Xml.Schema.XmlSchemaAttribute aSAtt)
		{
			bool hasAtt = false;
			System.Collections.ArrayList tmpArray = null;
			if(aQName.Namespace == null || aQName.Namespace.Length == 0 || aQName.Namespace.Equals(m_xmlSchema.TargetNamespace))
				tmpArray = m_xmlAttributeGroups[aQName.Name] as System.Collections.ArrayList;
			else
				tmpArray = m_xmlAttributeGroups[aQName] as System.Collections.ArrayList;
			
			if(tmpArray != null) 
			{
				XMLMemberSpec xmlMemSpec;
				System.Xml.XmlQualifiedName xmlQName;
				foreach(object obj in tmpArray) 
				{
					xmlMemSpec = obj as XMLMemberSpec;
					if(xmlMemSpec != null)
					{
						if(xmlMemSpec.XMLSchemaObject == aSAtt)
						{
							hasAtt = true;
							break;
						}
					}
					else
					{ 
						xmlQName = obj as System.Xml.XmlQualifiedName;
						if(xmlQName != null)
						{
							hasAtt = HasAttributeInGlobalGroup(xmlQName, aSAtt);
							if(hasAtt)
								break;
						}
					}
				}
			}
			return hasAtt;
		}

		//-
		///<summary>Gets the schema type of a qualified name.</summary>
		///<param name="aQName">the qualified name</param>
		///<returns></returns>
		//-
		internal XmlSchemaType GetXmlSchemaType(XmlQualifiedName aQName)
		{
			XmlSchemaType retST = null;
			XMLSchemaType xST = m_xmlSchemaTypes[aQName] as XMLSchemaType;
			if(xST != null)
				retST = xST.XmlSchemaType;

			return retST;
		}

		//-
		///<summary>Gets the schema type of a qualified name. If the type is not in the given schema it is searched via includes or imports. 
		///If the type is found it is ensured to put in the type dict.</summary>
		///<param name="aQName">the qualified name</param>
		///<returns></returns>
		//-
		internal XmlSchemaType GetXmlSchemaTypeEnsured(System.Xml.XmlQualifiedName aQName)
		{
			XmlSchemaType retST = null;
			// Built-in W3C types are never indexed and always return null here.
			if(aQName != null && !aQName.Namespace.Equals(STN_XML_W3SCHEMANAMESPACE))
			{
				XMLSchemaType xST = m_xmlSchemaTypes[aQName] as XMLSchemaType;
				if(xST == null)
				{
					// Types missing from the index are searched in this schema and its imports,
					// then cached so later calls hit the table.
					retST = GetXmlSchemaTypeFromSource(aQName, m_xmlSchema, new System.Collections.ArrayList());
					if(retST != null)
					{
						AddNewSchemaType(retST);
					}
				}
				else
				{
					retST = xST.XmlSchemaType;
				}
			}

			return retST;
		}

		//-
		///<summary>Gets the member spec collection of an element which covers all inherit attribues and attributes of the underlying type.</summary>
		///<param name="anXmlSchemaElement">the element</param>
		///<returns></returns>
		//-
		internal MemberSpecCollection getElementTypeAttributeMemSpecs(XmlSchemaElement anXmlSchemaElement)
		{
			if(anXmlSchemaElement.SchemaType != null)
				return getSchemaTypeAttributeMemSpecs(anXmlSchemaElement.SchemaType);
			else if(!anXmlSchemaElement.SchemaTypeName.IsEmpty)
				return getSchemaTypeAttributeMemSpecs(anXmlSchemaElement.SchemaTypeName);
			else
				return new MemberSpecCollection();
		}

		//-
		///<summary>Gets the member spec collection of a type which covers all inherit attribues and attributes of the underlying type.</summary>
		///<param name="aQName">the type qualified name</param>
		///<returns></returns>
		//-
		internal MemberSpecCollection getSchemaTypeAttributeMemSpecs(XmlQualifiedName aQName)
		{
			MemberSpecCollection retColl = null;
			XMLSchemaType xST = m_xmlSchemaTypes[aQName] as XMLSchemaType;

			if(xST != null)
				retColl = xST.AttributeMemSpecs;
			else
				retColl = new MemberSpecCollection();
			
			return retColl;
		}
		
		//-
		///<summary>Gets the member spec collection of a schema type which covers all inherit attribues and attributes of the underlying type.</summary>
		///<param name="aSchemaType">the schema type which may be anonymus</param>
		///<returns></returns>
		//-
		internal MemberSpecCollection getSchemaTypeAttributeMemSpecs(XmlSchemaType aSchemaType)
		{
			MemberSpecCollection retColl = null;
			XmlSchemaComplexType aSCType = aSchemaType as XmlSchemaComplexType;
			if(aSCType != null)
			{
				if(aSCType.ContentModel != null)
				{
					// Derived complex types combine their own attribute declarations with those of
					// the base complex type, applied recursively up the hierarchy.
					retColl = getContentModelAttributeMemSpecs(aSCType.ContentModel);
					XmlSchemaType baseSType = aSCType.BaseXmlSchemaType;
					
					XmlSchemaComplexType parentCType = baseSType as XmlSchemaComplexType;
					if(parentCType != null)
						retColl.Add(getSchemaTypeAttributeMemSpecs(parentCType));
				}
				else
				{
					retColl = getAttributeMemSpecs(aSCType.Attributes);
				}
			}
			if(retColl == null)
				retColl = new MemberSpecCollection();
			
			return retColl;
		}

		//-
		///<summary>Gets the member spec collection of a content model which covers all inherit attribues and attributes of the underlying type.</summary>
		///<param name="aCntModel">the content model to examine</param>
		///<returns></returns>
		//-
		private MemberSpecCollection getContentModelAttributeMemSpecs(XmlSchemaContentModel aCntModel)
		{
			MemberSpecCollection retColl = null;
			XmlSchemaSimpleContent simpleCnt = aCntModel as XmlSchemaSimpleContent;
			if(simpleCnt != null)
			{
				XmlSchemaSimpleContentExtension anExt = simpleCnt.Content as XmlSchemaSimpleContentExtension;
				if(anExt != null) 
					retColl = getAttributeMemSpecs(anExt.Attributes);
				else
				{
					XmlSchemaSimpleContentRestriction aRes = simpleCnt.Content as XmlSchemaSimpleContentRestriction;
					if(aRes != null) 
						retColl = getAttributeMemSpecs(aRes.Attributes);
				}
			}
			else
			{
				XmlSchemaComplexContent complexCnt = aCntModel as XmlSchemaComplexContent;
				if(complexCnt != null)
				{
					XmlSchemaComplexContentExtension anExt = complexCnt.Content as XmlSchemaComplexContentExtension;
					if(anExt != null) 
						retColl = getAttributeMemSpecs(anExt.Attributes);
					else
					{
						XmlSchemaComplexContentRestriction aRes = complexCnt.Content as XmlSchemaComplexContentRestriction;
						if(aRes != null) 
							retColl = getAttributeMemSpecs(aRes.Attributes);
					}
				}
			}
			if(retColl == null)
				retColl = new MemberSpecCollection();

			return retColl;
		}
		
		//-
		///<summary>Gets the member spec collection of a specific schema object collection (attribute holder of schemas).</summary>
		///<param name="aSchemaObjectColl">the object itself</param>
		///<returns></returns>
		//-
		private MemberSpecCollection getAttributeMemSpecs(XmlSchemaObjectCollection aSchemaObjectColl)
		{
			MemberSpecCollection retColl = new MemberSpecCollection();
			XmlSchemaAttribute xSchemaAtt;
			XMLMemberSpec	xMemSpec;
			XmlSchemaAttributeGroupRef xAttGrpRef;
			System.Collections.ArrayList specList;

			foreach(XmlSchemaObject xSchemaObject in aSchemaObjectColl)
			{
				xSchemaAtt = xSchemaObject as XmlSchemaAttribute;
				if(xSchemaAtt != null)
				{
					// Local declarations get a fresh spec, while references reuse the shared
					// global spec; references to unknown or prohibited global attributes are left
					// out.
					if(xSchemaAtt.RefName.IsEmpty)
					{
						//only non prohibited
						if(xSchemaAtt.Use != XmlSchemaUse.Prohibited)
							retColl.Add(new XMLAttributeSpec(xSchemaAtt, this));
					}
					else
					{
						//only if not prohibited!!!!
						if(xSchemaAtt.Use != XmlSchemaUse.Prohibited)
						{
							xMemSpec = getAttributeMemberSpec(xSchemaAtt.RefName);
							if(xMemSpec != null)
								retColl.Add(xMemSpec);
						}
					}
				}
				else
				{
					xAttGrpRef = xSchemaObject as XmlSchemaAttributeGroupRef;
					if(xAttGrpRef != null)
					{
						specList = getAttributeGroupMemberSpecs(xAttGrpRef.RefName);
						foreach(object objGen in specList)
						{
							xMemSpec = (XMLMemberSpec) objGen;
							retColl.Add(xMemSpec);
						}
					}
				}
			}
			return retColl;
		}

		//-
		///<summary>Gets a schema type from a schema by its qualified name - search recursive trough schema imports.</summary>
		///<param name="aQName">the name</param>
		///<param name="aSchema">the schema to examine</param>
		///<returns></returns>
		//-
		private XmlSchemaType GetXmlSchemaTypeFromSource(XmlQualifiedName aQName, XmlSchema aSchema, System.Collections.ArrayList aVisited)
		{
			XmlSchemaType retST = null;
			if(aSchema == null || aVisited.Contains(aSchema))
				return null;
			aVisited.Add(aSchema);
			foreach(XmlSchemaType xST in aSchema.SchemaTypes.Values)
			{
				if(xST.QualifiedName.Equals(aQName))
				{
					retST = xST;
					break;
				}
			}
			if(retST == null)
			{
				// Only imports are followed; includes and redefines are skipped, and the first
				// match in include order wins.
				foreach(XmlSchemaObject xObj in aSchema.Includes)
				{
					XmlSchemaExternal xExt = (XmlSchemaExternal) xObj;
					if(xExt is XmlSchemaImport)
					{
						retST = GetXmlSchemaTypeFromSource(aQName, xExt.Schema, aVisited);
						if(retST != null)
						{
							break;
						}
					}
				}
			}
			return retST;
		}

		//-
		///<summary>Gets the xml element type dictionary at a specific path.</summary>
		///<param name="aPath">the path</param>
		///<returns></returns>
		//-
		internal XMLTypeDict GetXMLElementTypeDict(string aPath)
		{
			XMLTypeDict xmlTypeDict = (XMLTypeDict) m_xmlElementTypes[aPath];
			if(xmlTypeDict == null)
				xmlTypeDict = findXMLElementTypeDict(aPath);
			return xmlTypeDict;
		}

		//-
		///<summary>Gets the xml element type dictionary of a specific schema object.</summary>
		///<param name="aSchemaObject">the object</param>
		///<returns></returns>
		//-
		internal XMLTypeDict GetXMLElementTypeDict(System.Xml.Schema.XmlSchemaObject aSchemaObject)
		{
			XMLTypeDict xmlTypeDict = (XMLTypeDict) m_xmlElementTypes[aSchemaObject];
			return xmlTypeDict;
		}

		//-
		///<summary>Gets the associated stn schema object info for the passed schema object.</summary>
		///<param name="anSObject">the schema object</param>
		///<returns></returns>
		//-
		internal XMLSchemaObjectInfo GetSchemaObjectInfo(System.Xml.Schema.XmlSchemaObject anSObject)
		{
			return InnerGetSchemaObjectInfo(anSObject);
		}


		//--------------
		//	Object Dict
		//--------------

		//-
		///<summary>Fill the attribute dict.</summary>
		//-
		private void fillAttributeDict()
		{
			XmlSchemaAttribute	xsAtt;
			foreach(object obj in m_xmlSchema.Attributes.Values)
			{
				xsAtt = (XmlSchemaAttribute) obj;
				//only non prohibited
				if(xsAtt.Use != XmlSchemaUse.Prohibited)
					m_xmlAttributes.Add(xsAtt.QualifiedName, new XMLAttributeSpec(xsAtt, this));
			}
		}

		private void fillAttributeGrpDict()
		{
			System.Collections.ArrayList attArray;
			XmlSchemaAttribute	xSchemaAtt;
			XmlSchemaAttributeGroupRef	xAttGrpRef;

			foreach(XmlSchemaAttributeGroup xSchemaAttGrp in m_xmlSchema.AttributeGroups.Values)
			{
				attArray = new System.Collections.ArrayList();
				foreach(XmlSchemaObject xObj in xSchemaAttGrp.Attributes)
				{
					xSchemaAtt = xObj as XmlSchemaAttribute;
					if(xSchemaAtt != null)
					{
						//only non prohibited
						if(xSchemaAtt.Use != XmlSchemaUse.Prohibited)
							attArray.Add(new XMLAttributeSpec(xSchemaAtt, this));
					}
					else
					{
						xAttGrpRef = xObj as XmlSchemaAttributeGroupRef;
						if(xAttGrpRef != null)
							attArray.Add(xAttGrpRef.RefName);
					}
				}
				// Keyed by the local group name for the target or no namespace, otherwise by the
				// qualified name; nested group references are kept as their
				// qualified names and expanded only when the group is read.
				string grpNs = xSchemaAttGrp.QualifiedName.Namespace;
				if(grpNs == null || grpNs.Length == 0 || grpNs.Equals(m_xmlSchema.TargetNamespace))
					m_xmlAttributeGroups.Add(xSchemaAttGrp.Name, attArray);
				else
					m_xmlAttributeGroups.Add(xSchemaAttGrp.QualifiedName, attArray);
			}
		}
		
		//-
		///<summary>Fills the element dict with the values from the schema.</summary>
		//-
		private void FillSchemaTypesDict()
		{
			FillSchemaTypesDict(m_xmlSchema, new System.Collections.ArrayList());
		}

		//-
		///<summary>Fills the element dict with the values from the schema.</summary>
		//-
		private void FillSchemaTypesDict(XmlSchema aSchema, System.Collections.ArrayList aVisited)
		{
			string xPath = null;
			if(aSchema == null || aVisited.Contains(aSchema))
				return;
			aVisited.Add(aSchema);
			//special: must not used double, XmlQualifiedName overrides the Equals method
			foreach(XmlSchemaType xsTy in aSchema.SchemaTypes.Values)
			{
				if(!m_xmlSchemaTypes.ContainsKey(xsTy.QualifiedName))
				{
			
					AddNewSchemaType(xsTy);
				}
			}
			
			// Runs after all types of this schema are registered, so type lookups while indexing
			// paths already find every sibling type.
			foreach(XmlSchemaType xsTy in aSchema.SchemaTypes.Values)
			{
				XmlSchemaComplexType cType = xsTy as XmlSchemaComplexType;
				if(cType!=null)
				{
					
					// Paths below a named type start with "//" plus the type name, which is the
					// form findXMLElementTypeDict rebuilds when it redirects a lookup through an
					// element's declared type.
					xPath = "//" + cType.Name;
					if(cType.Particle != null) //complex type
					{
						fillElDictWithParticle(cType.Particle, xPath);
					}
					else
					{	
						//search in soncent components
						fillSDictWithContentModel(cType.ContentModel, xPath);
					}
				}
			}

			XmlSchemaExternal xExt;
			foreach(XmlSchemaObject xObj in aSchema.Includes)
			{
				xExt = (XmlSchemaExternal) xObj;
				if(xExt is XmlSchemaImport)
				{
					FillSchemaTypesDict(xExt.Schema, aVisited);
				}
			}
		}
		
		//-
		///<summary>Fills the element dictionary with the contents of a content model.</summary>
		///<param name="aCntModel">the content model</param>
		///<param name="aPath">the element path</param>
		//-
		private void  fillSDictWithContentModel(XmlSchemaContentModel aCntModel, string aPath)
		{
			XmlSchemaSimpleContent simpleCnt = aCntModel as XmlSchemaSimpleContent;
			if(simpleCnt != null)
			{
				XmlSchemaSimpleContentExtension anExt = simpleCnt.Content as XmlSchemaSimpleContentExtension;
				if(anExt != null) 
				{
				}
				else
				{
					XmlSchemaSimpleContentRestriction aRes = simpleCnt.Content as XmlSchemaSimpleContentRestriction;
					if(aRes != null) 
					{
					}
				}
			}
			else
			{
				XmlSchemaComplexContent complexCnt = aCntModel as XmlSchemaComplexContent;
				if(complexCnt != null)
				{
					XmlSchemaComplexContentExtension anExt = complexCnt.Content as XmlSchemaComplexContentExtension;
					if(anExt != null) 
					{
					}
					else
					{
						XmlSchemaComplexContentRestriction aRes = complexCnt.Content as XmlSchemaComplexContentRestriction;
						if(aRes != null) 
						{
						}
					}
				}
			}
		}
		
		//-
		///<summary>Adds a new schema type to the type dictionary.</summary>
		///<param name="aST">the new schema type</param>
		//-
		private void AddNewSchemaType(XmlSchemaType aST)
		{
			XMLSchemaType xST = new XMLSchemaType(aST, this);
			m_xmlSchemaTypes.Add(aST.QualifiedName, xST);
		}
		
		//-
		///<summary>Fills the element dict with the values from the schema.</summary>
		//-
		private void FillElementDict()
		{
			FillElementDict(m_xmlSchema, new System.Collections.ArrayList());
		}

		//-
		///<summary>Fills the element dict with the values from the schema.</summary>
		//-
		private void FillElementDict(XmlSchema aSchema, System.Collections.ArrayList aVisited)
		{
			string xPath = "";
			if(aSchema == null || aVisited.Contains(aSchema))
				return;
			aVisited.Add(aSchema);
			
			foreach(XmlSchemaElement xsE in aSchema.Elements.Values)
			{
				fillElDictWithElement(xsE, xPath);
			}
			XmlSchemaExternal xExt;
			foreach(XmlSchemaObject xObj in aSchema.Includes)
			{
				xExt = (XmlSchemaExternal) xObj;
				if(xExt is XmlSchemaImport)
				{
					FillElementDict(xExt.Schema, aVisited);
				}
			}
		}

		//-
		///<summary>Fill the element dict with data from the schema element.</summary>
		///<param name="anEl">the schema element</param>
		///<param name="aPath">its path</param>
		//-
		private void fillElDictWithElement(XmlSchemaElement anEl, string aPath)
		{
			// Anonymous and reference-only elements have no name and are not indexed; a path that
			// is already present stops the descent, which also prevents endless recursion on
			// self-nesting element definitions.
			if(anEl != null && anEl.Name!=null && anEl.Name.Length > 0)
			{
				// Global elements start from an empty path and become "/name", while elements
				// inside a named complex type are rooted at "//TypeName", for example
				// "//cdt_Link/target".
				string xPath = aPath + '/' + anEl.Name;
				XMLTypeDict xTyDict = internalGetXMLElementTypeDict(xPath);
				if(xTyDict == null)
				{
					addNewXMLElementTypeSpec(xPath, anEl);
		
					XmlSchemaComplexType cType = anEl.SchemaType as XmlSchemaComplexType;
					if(cType!=null)
					{
						if(cType.Particle != null) //complex type
						{
							fillElDictWithParticle(cType.Particle, xPath);
						}
						else
						{	
							//search in soncent components
							fillElDictWithContentModel(cType.ContentModel, xPath);
						}
					}
				}
			}
		}
		



		//-
		///<summary>Fill the element dict with data from the schema content model.</summary>
		///<param name="aCntModel">the schema content model</param>
		///<param name="aPath">its path</param>
		//-
		private void fillElDictWithContentModel(XmlSchemaContentModel aCntModel, string aPath)
		{
			XmlSchemaSimpleContent simpleCnt = aCntModel as XmlSchemaSimpleContent;
			if(simpleCnt != null)
			{
				XmlSchemaSimpleContentExtension anExt = simpleCnt.Content as XmlSchemaSimpleContentExtension;
				if(anExt != null) 
				{
				}
				else
				{
					XmlSchemaSimpleContentRestriction aRes = simpleCnt.Content as XmlSchemaSimpleContentRestriction;
					if(aRes != null) 
					{
					}
				}
			}
			else
			{
				XmlSchemaComplexContent complexCnt = aCntModel as XmlSchemaComplexContent;
				if(complexCnt != null)
				{
					XmlSchemaComplexContentExtension anExt = complexCnt.Content as XmlSchemaComplexContentExtension;
					if(anExt != null) 
					{
					}
					else
					{
						XmlSchemaComplexContentRestriction aRes = complexCnt.Content as XmlSchemaComplexContentRestriction;
						if(aRes != null) 
						{
						}
					}
				}
			}
		}


		//-
		///<summary>Fill the element dict with data from the schema particle.</summary>
		///<param name="aParticle">the schema particle</param>
		///<param name="aPath">its path</param>
		//-
		private void fillElDictWithParticle(XmlSchemaParticle aParticle, string aPath)
		{
			XmlSchemaSequence xSeq = aParticle as XmlSchemaSequence;
			if(xSeq != null)
				fillElDictWithObjectColl(xSeq.Items, aPath);
			else
			{
				XmlSchemaChoice xChoice = aParticle as XmlSchemaChoice;
				if(xChoice != null)
					fillElDictWithObjectColl(xChoice.Items, aPath);
			}
		}
		
		//-
		///<summary>Fills the element dict with the contents of the object collection.</summary>
		///<param name="anOColl">the object collection</param>
		///<param name="aPath">the corresponding path</param>
		//-
		private void fillElDictWithObjectColl(XmlSchemaObjectCollection anOColl, string aPath)
		{
			XmlSchemaElement xSElem;
			XmlSchemaSequence xSSeq;
			XmlSchemaChoice xSChoice;
			XmlSchemaGroupRef	xSchemaGroupRef;
			foreach(XmlSchemaObject xSObj in anOColl)
			{
				xSElem =  xSObj as XmlSchemaElement;
				if (xSElem!=null)
					fillElDictWithElement(xSElem, aPath);
				else
				{
					xSSeq = xSObj as XmlSchemaSequence;
					if(xSSeq != null)
						fillElDictWithObjectColl(xSSeq.Items, aPath);
					else
					{
						xSChoice = xSObj as XmlSchemaChoice;
						if(xSChoice != null)
							fillElDictWithObjectColl(xSChoice.Items, aPath);
						else
						{
							xSchemaGroupRef = xSObj as XmlSchemaGroupRef;
							if(xSchemaGroupRef != null)
								fillElDictWithParticle(xSchemaGroupRef.Particle, aPath);
						}
					}
				}
			}
		}
		

		//-
		///<summary>Inner find method.</summary>
		///<param name="aPath">path</param>
		///<returns></returns>
		//-
		private XMLTypeDict findXMLElementTypeDict(string aPath)
		{
			XMLTypeDict xmlTypeDict = null;
			
			// Strips the last segment repeatedly until an indexed ancestor is found, then looks up
			// the rest below that ancestor's named type or, for an anonymous type, as a top-level
			// path. For example, "/a/b/c" with "/a" typed "T" becomes "//T/b/c".
			string reducedPath = aPath;
			int posOfLastSep = 2;
			while(posOfLastSep > 1)
			{
				posOfLastSep = reducedPath.LastIndexOf('/');
				// A separator at index 0 or 1 is the leading "/" or "//", so the loop ends before
				// an empty prefix would be tried.
				if(posOfLastSep > 1)
				{
					// Cuts from the full path, not from the shorter path; LastIndexOf on the
					// shorter path makes each pass drop one more segment.
					reducedPath = aPath.Substring(0, posOfLastSep);
					xmlTypeDict = internalGetXMLElementTypeDict(reducedPath);
					if(xmlTypeDict != null) 
					{
						// With a named type the remainder is resolved under "//TypeName" as
						// indexed by FillSchemaTypesDict; without one it is retried as a top-level
						// path.
						if(xmlTypeDict.Element.SchemaTypeName.Name != null && xmlTypeDict.Element.SchemaTypeName.Name.Length > 0)
							reducedPath = "//" + xmlTypeDict.Element.SchemaTypeName.Name + aPath.Substring(posOfLastSep); 
						else
							reducedPath = aPath.Substring(posOfLastSep);

						return GetXMLElementTypeDict(reducedPath);
					}
				}
			}
			return xmlTypeDict;
		}

		//-
		///<summary>Gets the xml element type dictionary at a specific path.</summary>
		///<param name="aPath">the path</param>
		///<returns></returns>
		//-
		private XMLTypeDict internalGetXMLElementTypeDict(string aPath)
		{
			return (XMLTypeDict) m_xmlElementTypes[aPath];
		}

		//-
		///<summary>Adds a new xml schema element type to the dictionary.</summary>
		///<param name="aPath">the path of the element</param>
		///<param name="anEl">the element</param>
		///<returns></returns>
		//-
		private XMLTypeDict addNewXMLElementTypeSpec(string aPath, XmlSchemaElement anEl)
		{
			XMLTypeDict xmlTypeDict = new XMLTypeDict(anEl, this, aPath);
			// Paths and schema objects share this table as keys, so lookups by string and by
			// schema object both go through it.
			m_xmlElementTypes.Add(aPath, xmlTypeDict);
			
			// An element reached by several paths keeps the type dictionary of the first path
			// under its object key, while each path still gets its own entry.
			if(!m_xmlElementTypes.Contains(anEl))
			{
				m_xmlElementTypes.Add(anEl, xmlTypeDict);
			}
			return xmlTypeDict;
		}

		//-
		///<summary>Inner stn schema object info retrieval method.</summary>
		///<param name="anSObject">the schema object</param>
		///<returns></returns>
		//-
		private XMLSchemaObjectInfo InnerGetSchemaObjectInfo(System.Xml.Schema.XmlSchemaObject anSObject)
		{
			XMLSchemaObjectInfo retInfo = null;

			if(!m_xmlSchemaObjectInfos.TryGetValue(anSObject, out retInfo))
			{
				retInfo = new XMLSchemaObjectInfo(anSObject, this);
				m_xmlSchemaObjectInfos.Add(anSObject, retInfo);
			}

			return retInfo;
		}

		//-
		///<summary>Sets the xml schema from a file holding xml stn schema data.</summary>
		///<param name="aFileUri">the xml schema file</param>
		//-
		private void SetSchemaFromFile(string aFileUri)
		{
			System.Xml.Schema.XmlSchema xSchema = null;

			XmlTextReader rd = null;
			m_schemaReadErrorCnt = 0;
			m_schemaReadErrors.Length = 0;

			try
			{
				// A null or empty path reads nothing, so no error is recorded and the finally
				// leaves the instance with no schema and no file path.
				if(aFileUri != null && aFileUri.Length > 0)
				{
					rd = new XmlTextReader(aFileUri);

					xSchema = System.Xml.Schema.XmlSchema.Read(rd, new System.Xml.Schema.ValidationEventHandler(OnValEvent_schemaRead));
		
					// Compiling is skipped when reading already reported problems, because a
					// schema that failed to read would only add follow-on errors to the message.
					if(m_schemaReadErrors.Length == 0)
					{
						System.Xml.Schema.XmlSchemaSet schemaSet = new System.Xml.Schema.XmlSchemaSet();
						schemaSet.ValidationEventHandler += new System.Xml.Schema.ValidationEventHandler( OnValEvent_schemaRead );
						schemaSet.Add(xSchema);
						schemaSet.Compile();
						// After compiling, the set may hold a different instance with the same
						// target namespace; that compiled instance is taken so the post-compile
						// information is available to the indexes.
						foreach (System.Xml.Schema.XmlSchema sch in schemaSet.Schemas())
						{
							if(sch == xSchema)
							{
								break;
							}
							else if(sch.TargetNamespace == xSchema.TargetNamespace)
							{
								xSchema = sch;
								break;
							}
						}
					}
					
					m_fileUri = aFileUri;
				}
			}
			catch(Exception ex)
			{
				m_schemaReadErrors.Append(ex.Message);
				m_schemaReadErrors.Append('\n');
				throw new XmlLoadException(CXResMan.RM.GetString("msgXmlSchemaLoadErrorsM"), m_schemaReadErrors.ToString(), null, m_schemaReadErrorCnt);
			}
			finally
			{
				// Runs on every exit, including the rethrow from the catch, so the indexes are
				// rebuilt for the new schema or cleared to an empty state whenever any read error
				// text was collected, even a warning.
				if(m_schemaReadErrors.Length == 0)
					setXmlSchema(xSchema);
				else
					setXmlSchema(null);

				if(rd != null)
					rd.Close();
			}

			// Validation events do not throw, so errors reported only through the handler are
			// raised here, after the finally has already cleared the schema.
			if(m_schemaReadErrors.Length > 0)
			{
				throw new XmlLoadException(CXResMan.RM.GetString("msgXmlSchemaLoadErrorsM"), m_schemaReadErrors.ToString(), null, m_schemaReadErrorCnt);
			}

		}

		//-
		///<summary>Sets the schema from a doc, helper.</summary>
		///<param name="anXDoc">the xml doc</param>
		///<param name="aFileUri">the path of the holded document</param>
		//-
		private void SetSchemaFromDocument(XmlDocument anXDoc, string aFileUri)
		{
			System.Xml.Schema.XmlSchema xSchema = null;

			System.IO.MemoryStream backingStore = null;
			XmlTextWriter docWriter = null;
			m_schemaReadErrorCnt = 0;
			m_schemaReadErrors.Length = 0;

			try
			{
				if(anXDoc != null)
				{
					backingStore = new System.IO.MemoryStream();
					docWriter = new XmlTextWriter(backingStore, System.Text.Encoding.UTF8);
					docWriter.Formatting = Formatting.Indented;
					anXDoc.WriteTo(docWriter);
					docWriter.Flush();
					// The writer is flushed and the stream rewound, because XmlSchema.Read starts
					// reading from the current position.
					backingStore.Position = 0;

					xSchema = System.Xml.Schema.XmlSchema.Read(backingStore, new System.Xml.Schema.ValidationEventHandler(OnValEvent_schemaRead));
		
					if(m_schemaReadErrors.Length == 0)
					{
						System.Xml.Schema.XmlSchemaSet schemaSet = new System.Xml.Schema.XmlSchemaSet();
						schemaSet.ValidationEventHandler += new System.Xml.Schema.ValidationEventHandler( OnValEvent_schemaRead );
						schemaSet.Add(xSchema);
						schemaSet.Compile();
						foreach (System.Xml.Schema.XmlSchema sch in schemaSet.Schemas())
						{
							if(sch == xSchema)
							{
								break;
							}
							else if(sch.TargetNamespace == xSchema.TargetNamespace)
							{
								xSchema = sch;
								break;
							}
						}
						// Only the compile path detaches the handler; the file loader leaves it on
						// the set, which is then discarded.
						schemaSet.ValidationEventHandler -= new System.Xml.Schema.ValidationEventHandler( OnValEvent_schemaRead );
					}

					m_fileUri = aFileUri;
				}
			}
			catch(Exception ex)
			{
				m_schemaReadErrors.Append(ex.Message);
				m_schemaReadErrors.Append('\n');
				throw new XmlLoadException(CXResMan.RM.GetString("msgXmlSchemaLoadErrorsM"), m_schemaReadErrors.ToString(), null, m_schemaReadErrorCnt);
			}
			finally
			{
				if(m_schemaReadErrors.Length == 0)
					setXmlSchema(xSchema);
				else
					setXmlSchema(null);

				if(docWriter != null)
				{
					docWriter.Close();
				}
				if(backingStore != null && backingStore.CanSeek)
				{
					backingStore.Close();
				}
			}

			if(m_schemaReadErrors.Length > 0)
			{
				throw new XmlLoadException(CXResMan.RM.GetString("msgXmlSchemaLoadErrorsM"), m_schemaReadErrors.ToString(), null, m_schemaReadErrorCnt);
			}

		}

        //-
		///<summary>Handles the schema reading errors.</summary>
		//-
		private void OnValEvent_schemaRead(object sender, System.Xml.Schema.ValidationEventArgs e)
		{
			// Only the first five messages are kept, numbered from 1; the sixth adds a single
			// "..." and later ones only raise the count, so the exception still reports the full
			// number. For example, eight errors give entries 1 to 5, then "...", with a count of
			// 8.
			if(m_schemaReadErrorCnt < MAX_SCHEMA_READ_ERROR_CNT)
			{
				m_schemaReadErrors.Append(m_schemaReadErrorCnt + 1);
				m_schemaReadErrors.Append(" - ");
				m_schemaReadErrors.Append(e.Message);
				m_schemaReadErrors.Append('\n');
			}
			else if(m_schemaReadErrorCnt == MAX_SCHEMA_READ_ERROR_CNT)
				m_schemaReadErrors.Append("...");
										
			m_schemaReadErrorCnt++;
		}
	}
}
