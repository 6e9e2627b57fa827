using System.Collections.Generic;
using System.Text;
using System.Xml;
using Valrozo.Model;
using Valrozo.Model.Schema;
using Valrozo.CYREZA;

namespace Valrozo.TypeLib.XML
{
	/// <summary>
	/// Controller to control and convert XML values (element or attribute).
	/// The value may be typed and defined in an XML Schema.
	/// </summary>
	public class XMLValueController
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public XMLValueController()
		{
		}

		/// <summary>
		/// Method to convert the XML Schema representation of a value to a string that can be displayed in the UI.
		/// </summary>
		/// <param name="aSchemaValue">The schema value's string representation.</param>
		/// <param name="aSComp">The schema comPonent of this value.</param>
		/// <returns>The value's string representation that can be disylaeyd in the UI.</returns>
		public string ConvertSchemaValToUIString(string aSchemaValue, GenSchemaCmp aSComp)
		{
			// Initial x
			string result = aSchemaValue;
			// Convert x
			XmlQualifiedName baseType = GetSchemaBaseType(aSComp);
			// A null base type means the value has no simple type this class can resolve, so the
			// schema text is returned unchanged.
			if(baseType != null)
			{
				// Any failure in lookup or conversion is swallowed, and the raw schema text is
				// shown as it is, so displaying a value never throws.
				try
				{
					// Convert value
					System.Type type = XMLSchemaUtils.GetNetTypeForSchemaSTNType(baseType);
					object netValue = XMLSchemaUtils.ConvertSchemaValueStringToNetValue(aSchemaValue, type);
					result = XMLSchemaUtils.GetUIStringForNetValue(netValue, type, baseType);
				}
				catch
				{
				}
			}
			// Out
			return result;
		}

		/// <summary>
		/// Method to convert the string representation of a value from the UI to an XML Schema representation of the value.
		/// If the UI string representation of the value does not match the XML Schema type of the value the method throws
		/// an exception of type XmlValidationException.
		/// </summary>
		/// <param name="aUIString">The UI string representation of the value.</param>
		/// <param name="aSComp">The schema comPonent of this value.</param>
		/// <returns>The value's XML Schema representation.</returns>
		public string ConvertUIStringToSchemaVal(string aUIString, GenSchemaCmp aSComp)
		{
			// Initial x
			string result = aUIString;
			// Convert x
			XmlQualifiedName baseType = GetSchemaBaseType(aSComp);
			if(baseType != null)
			{
				// Unlike the display direction, failures here are turned into
				// XmlValidationException so the caller can reject the user's input.
				try
				{
					// Convert value
					System.Type type = XMLSchemaUtils.GetNetTypeForSchemaSTNType(baseType);
					object netValue = XMLSchemaUtils.ConvertUserStringToObject(aUIString, type, baseType, true);
					// Prüfe mit XML-Schema
					result = XMLSchemaUtils.ConvertNetValueToSchemaValueString(netValue, baseType);
				}
				catch(Valrozo.Exc.StnException sex)
				{
					string msg = sex.Message;
					// The explanation is preferred over the message when it is set, because it is
					// the text shown to the user.
					if(!string.IsNullOrEmpty(sex.Explanation))
					{
						msg = sex.Explanation;
					}
					throw new Exc.XmlValidationException(msg);
				}
				catch(System.Exception ex)
				{
					throw new Exc.XmlValidationException(ex.Message);
				}
			}
			// Out
			return result;
		}

		/// <summary>
		/// Method to retrieve the value's XML Schema base type from a schema comPonent.
		/// The schema comPonent may be the definition of an element or an attribute.
		/// </summary>
		/// <param name="aSchemaComp">The schema comPonent of a value (element or attribute).</param>
		/// <returns>The simple type of the value or null, if the type is not simple or unknown.</returns>
		private XmlQualifiedName GetSchemaBaseType(GenSchemaCmp aSchemaComp)
		{
			XmlQualifiedName result = null;
			// Check, if type is defined as "type" attribute
			string type = aSchemaComp.getXmlAttributeValue("type");
			if(string.IsNullOrEmpty(type))
			{
				// Get type as Simple type
				result = GetLocalSchemaBaseType(aSchemaComp);
			}
			else
			{
				// Get type reference and get type
				bool checkComplexTypes = aSchemaComp.SchemaComponentType == SchemaCmpType.Element; // Allow complex type with simple content for elements only, not for attributes
				result = GetGlobalSchemaBaseType(type, aSchemaComp, checkComplexTypes);
			}
			// Out
			return result;
		}

		/// <summary>
		/// Method to check and convert a local simple type or a local complex type with simpel content.
		/// </summary>
		/// <param name="aSchemaComp">The type's definiton.</param>
		/// <returns>The qualified name of the schema type.</returns>
		private XmlQualifiedName GetLocalSchemaBaseType(GenSchemaCmp aSchemaComp)
		{
			// Stays null when the component has no child or several children, so an untyped value
			// is passed through without conversion.
			XmlQualifiedName result = null;
			// Get type
			if(aSchemaComp.L_Components.Count == 1)
			{
				// Can only be simple type or complex type with simple content
				GenSchemaCmp comp = aSchemaComp.L_Components[0] as GenSchemaCmp;
				if(comp == null)
				{
					throw new Exc.XmlValidationException("No simple type definition");
				}
				// Get type
				if(comp.SchemaComponentType == SchemaCmpType.SimpleType)
				{
					result = GetSchemaBaseTypeFromRestr(comp);
				}
				else if((aSchemaComp.SchemaComponentType == SchemaCmpType.Element) && (comp.SchemaComponentType == SchemaCmpType.ComplexType))
				{
					result = GetSchemaBaseTypeFromSimpleContent(comp);
				}
				else
				{
					throw new Exc.XmlValidationException("No simple type definition");
				}
			}
			// Out
			return result;
		}

		/// <summary>
		/// Method to check and convert a local simple type as base of a restriction.
		/// </summary>
		/// <param name="aSimpleSTypeComp">The type's definiton.</param>
		/// <returns>The qualified name of the schema type.</returns>
		private XmlQualifiedName GetSchemaBaseTypeFromRestr(GenSchemaCmp aSimpleSTypeComp)
		{
			XmlQualifiedName result = null;
			// Read restriction
			if(aSimpleSTypeComp.L_Components.Count != 1)
			{
				throw new Exc.XmlValidationException("No simple type definition");
			}
			GenSchemaCmp restr = aSimpleSTypeComp.L_Components[0] as GenSchemaCmp;
			if((restr == null) || (restr.SchemaComponentType != SchemaCmpType.Restriction))
			{
				throw new Exc.XmlValidationException("No restriction definition");
			}
			string baseType = restr.getXmlAttributeValue("base");
			if(!string.IsNullOrEmpty(baseType))
			{
				// A restriction base is looked up among simple types only, so a complex base type
				// here resolves to null.
				result = GetGlobalSchemaBaseType(baseType, restr, /* Allow complex types as only possible option for complex types with simple content */ false);
			}
			// Out
			return result;
		}

		/// <summary>
		/// Method to check and convert the base type of a complex type with simple content
		/// (restriction or extension).
		/// </summary>
		/// <param name="aComplexSTypeComp">The type's definiton.</param>
		/// <returns>The qualified name of the schema type.</returns>
		private XmlQualifiedName GetSchemaBaseTypeFromSimpleContent(GenSchemaCmp aComplexSTypeComp)
		{
			XmlQualifiedName result = null;
			// Read complex type definition
			if(aComplexSTypeComp.L_Components.Count != 1)
			{
				throw new Exc.XmlValidationException(CXResMan.RM.GetString("msgErrSValDefValueNoSimpleCnt"));
			}
			GenSchemaCmp simpleCont = aComplexSTypeComp.L_Components[0] as GenSchemaCmp;
			if((simpleCont == null) || (simpleCont.SchemaComponentType != SchemaCmpType.SimpleContent))
			{
				throw new Exc.XmlValidationException(CXResMan.RM.GetString("msgErrSValDefValueNoSimpleCnt"));
			}
			// Extension or restriction
			if(simpleCont.L_Components.Count != 1)
			{
				throw new Exc.XmlValidationException("No extension or restriction definition");
			}
			GenSchemaCmp exrsCtd = simpleCont.L_Components[0] as GenSchemaCmp;
			if(exrsCtd == null)
			{
				throw new Exc.XmlValidationException("No extension or restriction definition");
			}
			// Check Extension or Restruction
			if(exrsCtd.SchemaComponentType == SchemaCmpType.Extension)
			{
				// Get type reference to complex type (extension can be done on complex type only)
				string baseType = exrsCtd.getXmlAttributeValue("base");
				if(string.IsNullOrEmpty(baseType))
				{
					throw new Exc.XmlValidationException(CXResMan.RM.GetString("msgErrSValDefValueNoExtTypeDef"));
				}
				// The true flag lets an extension base resolve to a global complex type, which is
				// then followed through its own simple content.
				result = GetGlobalSchemaBaseType(baseType, exrsCtd, /* only complex type allowed for extensions */ true);
			}
			else if(exrsCtd.SchemaComponentType == SchemaCmpType.Restriction)
			{
				// Check the simple type as base of the restriction definition
				result = GetSchemaBaseTypeFromRestr(simpleCont);
			}
			else
			{
				throw new Exc.XmlValidationException("No extension or restriction definition");
			}
			// Out
			return result;
		}

		/// <summary>
		/// Method to check and convert a global referenced simple type or a local complex type with simpel content.
		/// </summary>
		/// <param name="aType">The typename in the format namespacename:typename.</param>
		/// <param name="aSchemaComp">The schema comPonent with the type definition.</param>
		/// <param name="checkComplexTypes">Check for complex types with simple content too. Allowed for elements only. For attributes only simple types are allowed.</param>
		/// <returns>The qualified name of the schema type.</returns>
		private XmlQualifiedName GetGlobalSchemaBaseType(string aType, GenSchemaCmp aSchemaComp, bool checkComplexTypes)
		{
			XmlQualifiedName result = null;
			// Get namespace and typename
			int colPos = aType.IndexOf(':');
			// A position of zero or -1 means the prefix is empty or missing; both are rejected.
			// Example: "xs:int" gives colPos 2, prefix "xs" and name "int".
			if(colPos <= 0)
			{
				throw new Exc.XmlValidationException("No namespace in type definition");
			}
			// Needs at least one character after the colon: "xs:" has length 3 and colPos 2, so 3
			// < 4 and it is rejected.
			if(aType.Length < colPos + 2)
			{
				throw new Exc.XmlValidationException("No typename in type definition");
			}
			string typeNS = aType.Substring(0, colPos);
			string typeName = aType.Substring(colPos + 1);
			// Define namespace and type
			if(typeNS == "xs")
			{
				// Base type
				result = new XmlQualifiedName(typeName, "http://www.w3.org/2001/XMLSchema");
			}
			else if(typeNS == "ldsc")
			{
				// Get namespace and type
				XmlQualifiedName gType = new XmlQualifiedName(typeName, typeNS);
				// Get type from actual schema
				SchemaFile schema = GetSchemaFile(aSchemaComp);
				result = GetSchemaBaseType(gType, schema, checkComplexTypes);
			}
			else
			{
				throw new Exc.XmlValidationException("Unknown namespace in type definition: " + typeNS);
			}
			// Out
			return result;
		}

		/// <summary>
		/// Method to retrieve the base type of a simple type defined by restriction or a complex type defined by simple content and extension.
		/// </summary>
		/// <param name="aGlobalType">The typename in the schema file.</param>
		/// <param name="aSchemaFile">The schema files to retrieve the type for.</param>
		/// <param name="checkComplexTypes">Check for complex types with simple content too. Allowed for elements only. For attributes only simple types are allowed.</param>
		/// <returns>The qualified name of the new schema type.</returns>
		private XmlQualifiedName GetSchemaBaseType(XmlQualifiedName aGlobalType, SchemaFile aSchemaFile, bool checkComplexTypes)
		{
			XmlQualifiedName result = null;
			// Check all simple types
			List<GenSchemaCmp> stypes = aSchemaFile.GetAllNamedGlobalSchemaComponents(SchemaCmpType.SimpleType);
			bool found = false;
			// Types are matched by display name only; the first simple type with that name wins,
			// and complex types are searched only when no simple type matched.
			foreach(GenSchemaCmp simpleType in stypes)
			{
				if(aGlobalType.Name == simpleType.DisplayName)
				{
					result = GetSchemaBaseTypeFromRestr(simpleType);
					found = true;
					break;
				}
			}
			// Check all complex types
			if(!found && checkComplexTypes)
			{
				List<GenSchemaCmp> ctypes = aSchemaFile.GetAllNamedGlobalSchemaComponents(SchemaCmpType.ComplexType);
				foreach(GenSchemaCmp complexType in ctypes)
				{
					if(aGlobalType.Name == complexType.DisplayName)
					{
						result = GetSchemaBaseTypeFromSimpleContent(complexType);
						break;
					}
				}
			}
			// Out
			return result;
		}


		#region ValidationLogic

		/// <summary>
		/// Method to validate a schema's decalration of a default value.
		/// </summary>
		/// <param name="aDefVal">The default value to check.</param>
		/// <param name="aType">The name of the type or null, if local type is to be used.</param>
		/// <param name="aSchemaComp">The schema component of the type definition.</param>
		public void ValidateDefaultValueDef(string aDefVal, string aType, GenSchemaCmp aSchemaComp)
		{
			// An empty or null default means no default is declared, so there is nothing to
			// validate.
			if(string.IsNullOrEmpty(aDefVal)) return;
			InnerValidateDefaultValueDef(aDefVal, aType, aSchemaComp);
		}

		/// <summary>
		/// Method to validate a schema's decalration of a default value.
		/// </summary>
		/// <param name="aDefVal">The default value to check.</param>
		/// <param name="aType">The name of the type or null, if local type is to be used.</param>
		/// <param name="aSchemaComp">The schema component of the type definition.</param>
		private void InnerValidateDefaultValueDef(string aDefVal, string aType, GenSchemaCmp aSchemaComp)
		{
			// A missing type name means the type is defined locally as a child of the component.
			if(string.IsNullOrEmpty(aType))
			{
				// Local definition
				CheckLocalDefSimpleType(aDefVal, aSchemaComp);
			}
			else
			{
				// Get type reference
				bool checkComplexTypes = aSchemaComp.SchemaComponentType == SchemaCmpType.Element; // Allow complex type with simple content for elements only, not for attributes
				CheckGlobalSchemaBaseType(aDefVal, aType, aSchemaComp, checkComplexTypes);
			}
		}


		/// <summary>
		/// Method to check and convert a local simple type or a local complex type with simpel content.
		/// </summary>
		/// <param name="aDefVal">The default value to check.</param>
		/// <param name="aSchemaComp">The schema component of the type definition.</param>
		private void CheckLocalDefSimpleType(string aDefVal, GenSchemaCmp aSchemaComp)
		{
			// Get type
			if(aSchemaComp.L_Components.Count != 1)
			{
				throw new Exc.XmlValidationException(CXResMan.RM.GetString("msgErrSValDefValueNoTypeDef"));
			}
			// Can only be simple type or complex type with simple content
			GenSchemaCmp comp = aSchemaComp.L_Components[0] as GenSchemaCmp;
			if(comp == null)
			{
				throw new Exc.XmlValidationException("No generic schema component");
			}
			// Get type
			if(comp.SchemaComponentType == SchemaCmpType.SimpleType)
			{
				CheckSimpleTypeForRestriction(aDefVal, comp);
			}
			else if((aSchemaComp.SchemaComponentType == SchemaCmpType.Element) && (comp.SchemaComponentType == SchemaCmpType.ComplexType))
			{
				CheckComplexTypeForSimpleContent(aDefVal, comp);
			}
			else
			{
				throw new Exc.XmlValidationException("No simple or complex type definition");
			}
		}

		/// <summary>
		/// Method to check and convert a local simple type as base of a restriction.
		/// </summary>
		/// <param name="aDefVal">The default value to check.</param>
		/// <param name="aSimpleSTypeComp">The comPonent of the simple type.</param>
		private string CheckSimpleTypeForRestriction(string aDefVal, GenSchemaCmp aSimpleSTypeComp)
		{
			string result = null;
			// Read restriction
			if(aSimpleSTypeComp.L_Components.Count != 1)
			{
				throw new Exc.XmlValidationException("No simple type definition");
			}
			GenSchemaCmp restr = aSimpleSTypeComp.L_Components[0] as GenSchemaCmp;
			if((restr == null) || (restr.SchemaComponentType != SchemaCmpType.Restriction))
			{
				throw new Exc.XmlValidationException("No restriction definition");
			}
			string baseType = restr.getXmlAttributeValue("base");
			if(string.IsNullOrEmpty(baseType))
			{
				throw new Exc.XmlValidationException(CXResMan.RM.GetString("msgErrSValDefValueNoRestrTypeDef"));
			}
			// The base type is checked first, so a default that does not fit the base type fails
			// before the enumeration test.
			result = CheckGlobalSchemaBaseType(aDefVal, baseType, restr, /* Allow complex types as only possible option for complex types with simple content */ false);

			// Check enumeration
			bool isEnum = false;
			bool isValid = false;
			// The default must match one enumeration value exactly, as an ordinal string compare.
			// A restriction with no enumerations accepts any value that fits the base type.
			foreach(Component comp in restr.L_Components)
			{
				GenSchemaCmp gsc = comp as GenSchemaCmp;
				if((gsc != null) && (gsc.SchemaComponentType == SchemaCmpType.Enumeration))
				{
					isEnum = true;
					string val = gsc.getXmlAttributeValue("value");
					if(val == aDefVal)
					{
						isValid = true;
						break;
					}
				}
			}
			// Throws only when enumerations exist and none matched.
			if(isEnum && !isValid)
			{
				string msg = CXResMan.RM.GetString("msgErrSValDefValueEnumVal");
				msg = string.Format(msg, aDefVal);
				throw new Exc.XmlValidationException(msg);
			}

			// Out
			return result;
		}

		/// <summary>
		/// Method to check and convert the base type of a complex type with simple content
		/// (restriction or extension).
		/// </summary>
		/// <param name="aDefVal">The default value to check.</param>
		/// <param name="aComplexSTypeComp">The comPonent of the complex type.</param>
		private string CheckComplexTypeForSimpleContent(string aDefVal, GenSchemaCmp aComplexSTypeComp)
		{
			string result = null;
			// Read complex type definition
			if(aComplexSTypeComp.L_Components.Count != 1)
			{
				throw new Exc.XmlValidationException(CXResMan.RM.GetString("msgErrSValDefValueNoSimpleCnt"));
			}
			GenSchemaCmp simpleCont = aComplexSTypeComp.L_Components[0] as GenSchemaCmp;
			if((simpleCont == null) || (simpleCont.SchemaComponentType != SchemaCmpType.SimpleContent))
			{
				throw new Exc.XmlValidationException(CXResMan.RM.GetString("msgErrSValDefValueNoSimpleCnt"));
			}
			// Extension or restriction
			if(simpleCont.L_Components.Count != 1)
			{
				throw new Exc.XmlValidationException("No extension or restriction definition");
			}
			GenSchemaCmp exrsCtd = simpleCont.L_Components[0] as GenSchemaCmp;
			if(exrsCtd == null)
			{
				throw new Exc.XmlValidationException("No extension or restriction definition");
			}
			// Check Extension or Restruction
			if(exrsCtd.SchemaComponentType == SchemaCmpType.Extension)
			{
				// Get type reference to complex type (extension can be done on complex type only)
				string baseType = exrsCtd.getXmlAttributeValue("base");
				if(string.IsNullOrEmpty(baseType))
				{
					throw new Exc.XmlValidationException(CXResMan.RM.GetString("msgErrSValDefValueNoExtTypeDef"));
				}
				result = CheckGlobalSchemaBaseType(aDefVal, baseType, exrsCtd, /* only complex type allowed for extensions */ true);
			}
			else if(exrsCtd.SchemaComponentType == SchemaCmpType.Restriction)
			{
				// Check the simple type as base of the restriction definition
				CheckSimpleTypeForRestriction(aDefVal, simpleCont);
			}
			else
			{
				throw new Exc.XmlValidationException("No extension or restriction definition");
			}
			return result;
		}

		/// <summary>
		/// Method to check and convert a global referenced simple type or a local complex type with simpel content.
		/// </summary>
		/// <param name="aDefVal">The default value to check.</param>
		/// <param name="aType">The name of the type in the format namespacename:typename.</param>
		/// <param name="aSchemaComp">The schema component with the type definition.</param>
		/// <param name="checkComplexTypes">Check for complex types with simple content too. Allowed for elements only. For attributes only simple types are allowed.</param>
		private string CheckGlobalSchemaBaseType(string aDefVal, string aType, GenSchemaCmp aSchemaComp, bool checkComplexTypes)
		{
			string result = null;
			// Get namespace and typename
			int colPos = aType.IndexOf(':');
			if(colPos <= 0)
			{
				throw new Exc.XmlValidationException("No namespace in type definition");
			}
			if(aType.Length < colPos + 2)
			{
				throw new Exc.XmlValidationException("No typename in type definition");
			}
			string typeNS = aType.Substring(0, colPos);
			string typeName = aType.Substring(colPos + 1);
			if(typeNS == "xs")
			{
				XmlQualifiedName bType = new XmlQualifiedName(typeName, "http://www.w3.org/2001/XMLSchema");
				CheckBaseTypeDefaultValueDef(aDefVal, bType);
				// Only built-in base types return the type name; "ldsc" types return null from
				// this method.
				result = aType;
			}
			else if(typeNS == "ldsc")
			{
				XmlQualifiedName gType = new XmlQualifiedName(typeName, typeNS);
				SchemaFile schema = GetSchemaFile(aSchemaComp);
				// An unknown "ldsc" type name is not an error here: no type matches, so the
				// default passes without being checked.
				CheckGlobalTypeDefaultValueDef(aDefVal, gType, schema, checkComplexTypes);
			}
			else
			{
				throw new Exc.XmlValidationException("Unknown namespace in type definition: " + typeNS);
			}
			// Out
			return result;
		}

		/// <summary>
		/// Method to check a schema's decalration of a default value based on an XML Schema base type.
		/// </summary>
		/// <param name="aDefVal">The default to check.</param>
		/// <param name="aBaseType">The XML Schema base type to check against.</param>
		private void CheckBaseTypeDefaultValueDef(string aDefVal, XmlQualifiedName aBaseType)
		{
			// Check for formular (user name, system name etc.)
			if(!CheckForSpecialDefinition(aDefVal, aBaseType))
			{
				// Simple default value (default value can be defined as formular)
				CheckBaseTypeDefaultValue(aDefVal, aBaseType);
			}
		}

		/// <summary>
		/// Method to check a schema's decalration of a default value based on an XML Schema base type.
		/// </summary>
		/// <param name="aDefVal">The default to check.</param>
		/// <param name="aBaseType">The XML Schema base type to check against.</param>
		/// <returns>True, is the value is a formular special definition.
		/// False otherwise.</returns>
		private bool CheckForSpecialDefinition(string aDefVal, XmlQualifiedName aBaseType)
		{
			// Base types other than string, dateTime, date and time never count as formulas, so a
			// leading '=' for them is checked as a literal value later.
			bool result = false;
			// Check for formular

			switch(aBaseType.Name)
			{
			case "string":
				// aDefVal is never empty here, because ValidateDefaultValueDef and GetDefaultValue
				// both return early on an empty value, so index 0 is always present.
				if(aDefVal[0] == '=')
				{
					// A string default that starts with '=' is always a formula; only the three
					// listed names are accepted, and any other '=' value is rejected instead of
					// being treated as a literal string.
					switch(aDefVal)
					{
					case "=username":
					case "=sysname":
					case "=culturename":
						result = true;
						break;
					default:
						string msg0 = CXResMan.RM.GetString("msgErrSValDefValueFormularFmt");
						msg0 = string.Format(msg0, aDefVal);
						throw new Exc.XmlValidationException(msg0);
					}
				}
				break;
			case "dateTime":
			case "date":
			case "time":
				if(aDefVal[0] == '=')
				{
					// For date and time types, "=now" is the only accepted formula; any other
					// value that starts with '=' throws.
					switch(aDefVal)
					{
					case "=now":
						result = true;
						break;
					default:
						string msg0 = CXResMan.RM.GetString("msgErrSValDefValueFormularFmt");
						msg0 = string.Format(msg0, aDefVal);
						throw new Exc.XmlValidationException(msg0);
					}
				}
				break;
			}
			// Out
			return result;
		}

		/// <summary>
		/// Method to check a simple schema's decalration of a default value based on an XML Schema base type.
		/// </summary>
		/// <param name="aDefVal">The default to check.</param>
		/// <param name="aBaseType">The XML Schema base type to check against.</param>
		private void CheckBaseTypeDefaultValue(string aDefVal, XmlQualifiedName aBaseType)
		{
			// Get System type name to check default value definition
			System.Type type = XMLSchemaUtils.GetNetTypeForSchemaSTNType(aBaseType);
			// The converted value is discarded; the call only tests whether the text fits the .NET
			// type for the schema type.
			try
			{
				XMLSchemaUtils.ConvertSchemaValueStringToNetValue(aDefVal, type);
			}
			catch(System.Exception ex)
			{
				string msg = CXResMan.RM.GetString("msgErrSValDefValueConvert");
				msg = string.Format(msg, aDefVal, aBaseType.Name);
				// The converter's own message is added on separate lines after the user-facing
				// text to help find the cause.
				msg = msg + "\n\n" + "(" + ex.Message + ")";
				throw new Exc.XmlValidationException(msg);
			}
		}

		/// <summary>
		/// Method to get the value's XML Schema base type from the schema file.
		/// </summary>
		/// <param name="aDefVal">The default to check.</param>
		/// <param name="aGlobalType">The XML Schema base type to check against.</param>
		/// <param name="aSchemaFile">The scheme file to look-up the global schema comPonents for.</param>
		/// <param name="checkComplexTypes">Check for complex types with simple content too. Allowed for elements only. For attributes only simple types are allowed.</param>
		private string CheckGlobalTypeDefaultValueDef(string aDefVal, XmlQualifiedName aGlobalType, SchemaFile aSchemaFile, bool checkComplexTypes)
		{
			string result = null;
			// Check all simple types
			List<GenSchemaCmp> stypes = aSchemaFile.GetAllNamedGlobalSchemaComponents(SchemaCmpType.SimpleType);
			bool found = false;
			foreach(GenSchemaCmp simpleType in stypes)
			{
				if(aGlobalType.Name == simpleType.DisplayName)
				{
					result = CheckSimpleTypeForRestriction(aDefVal, simpleType);
					found = true;
					break;
				}
			}
			// Check all complex types
			if(!found && checkComplexTypes)
			{
				List<GenSchemaCmp> ctypes = aSchemaFile.GetAllNamedGlobalSchemaComponents(SchemaCmpType.ComplexType);
				foreach(GenSchemaCmp complexType in ctypes)
				{
					if(aGlobalType.Name == complexType.DisplayName)
					{
						result = CheckComplexTypeForSimpleContent(aDefVal, complexType);
						break;
					}
				}
			}
			// Out
			return result;
		}

		/// <summary>
		/// Method to get the default value.
		/// </summary>
		/// <param name="aDefaultValue">The default value definition in the schema.</param>
		/// <param name="aSchemaObjectInfo">Schema object information object.</param>
		/// <returns>The default value, if the.
		/// In errorcase a XmlValidationException is thrown.</returns>
		public string GetDefaultValue(string aDefaultValue, XMLSchemaObjectInfo aSchemaObjectInfo)
		{
			string result;
			// Null and empty both mean no default, and null is returned.
			if(string.IsNullOrEmpty(aDefaultValue))
			{
				result = null;
			}
			else
			{
				// Check for formular
				result = GetDefaultValueFromSpecialDefinition(aDefaultValue, aSchemaObjectInfo.SchemaBaseTypeName);
				// Simple default value (default value can be defined as formular)
				if(result == null)
				{
					// A literal default is checked and returned only for built-in XML Schema
					// types; for any other namespace the result stays null.
					if(aSchemaObjectInfo.SchemaBaseTypeName.Namespace == "http://www.w3.org/2001/XMLSchema")
					{
						CheckBaseTypeDefaultValue(aDefaultValue, aSchemaObjectInfo.SchemaBaseTypeName);
						result = aDefaultValue;
					}
				}
			}
			// Out
			return result;
		}

		/// <summary>
		/// Method to get the default value from a special definition within the schema.
		/// </summary>
		/// <param name="aDefVal">The default to check.</param>
		/// <param name="aBaseType">The XML Schema base type to check against.</param>
		/// <returns>The default value, if the.
		/// In errorcase a XmlValidationException is thrown.</returns>
		private string GetDefaultValueFromSpecialDefinition(string aDefVal, XmlQualifiedName aBaseType)
		{
			object value = null;
			// Check for formular
			switch(aBaseType.Name)
			{
			case "string":
				// Index 0 is safe only because GetDefaultValue returns early on an empty value; a
				// new caller must keep that guard.
				if(aDefVal[0] == '=')
				{
					switch(aDefVal)
					{
					case "=username":
						// These values come from the running session, so the same schema gives
						// different defaults for each user, machine and UI culture.
						value = System.Windows.Forms.SystemInformation.UserName;
						break;
					case "=sysname":
						value = System.Windows.Forms.SystemInformation.ComputerName;
						break;
					case "=culturename":
						value = System.Globalization.CultureInfo.CurrentUICulture.Name;
						break;
					default:
						string msg0 = CXResMan.RM.GetString("msgErrSValDefValueFormularFmt");
						msg0 = string.Format(msg0, aDefVal);
						throw new Exc.XmlValidationException(msg0);
					}
				}
				break;
			case "dateTime":
			case "date":
			case "time":
				if(aDefVal[0] == '=')
				{
					switch(aDefVal)
					{
					case "=now":
						// Local time is formatted by the base type converter, so "date" and "time"
						// each keep only their own part.
						value = System.DateTime.Now;
						break;
					default:
						string msg0 = CXResMan.RM.GetString("msgErrSValDefValueFormularFmt");
						msg0 = string.Format(msg0, aDefVal);
						throw new Exc.XmlValidationException(msg0);
					}
				}
				break;
			}
			// Out
			if(value != null)
			{
				try
				{
					return XMLSchemaUtils.ConvertNetValueToSchemaValueString(value, aBaseType);
				}
				catch(System.Exception ex)
				{
					// Conversion failures are rethrown as XmlValidationException so callers need
					// to handle only one exception type.
					throw new Exc.XmlValidationException(ex.Message);
				}
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Method to retrieve the schema file as parent of a component.
		/// </summary>
		/// <param name="aComp">The Component which ist the part of the schema file.</param>
		/// <returns>The schema file.</returns>
		private SchemaFile GetSchemaFile(Component aComp)
		{
			SchemaFile result = null;
			// Walks up the parent chain until a SchemaFile is found; returns null if the chain
			// ends without one.
			Component parent = aComp.Parent;
			if(parent != null)
			{
				result = parent as SchemaFile;
				if(result == null)
				{
					result = GetSchemaFile(parent);
				}
			}
			return result;
		}

		#endregion	
	}
}
