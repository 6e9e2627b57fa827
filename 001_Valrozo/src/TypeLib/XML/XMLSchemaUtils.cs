/*
 * Static helpers that read compiled XML Schema attributes and elements and convert values between
 * XSD built-in types, .NET types and text typed by a user. An attribute or element is resolved to
 * the XSD built-in type at the root of its derivation, either as a qualified name or as the .NET
 * value type of its compiled datatype. The qualified name is found by walking base types and
 * looking up named user types in an XMLSchema. The local name of that built-in then selects the
 * cases in parallel switches that pick a .NET type, format values for display with the current
 * thread culture, parse user input back, and serialize with XmlConvert. Date and time input may
 * first pass through shorthand expansion that fills missing parts from the current clock before
 * exact parsing. Other helpers collect "lapp"-prefixed appinfo markup along a type's ancestry and
 * test whether a type derives from named types in project namespaces.
 */
using System;
using System.Collections;
using System.Xml;
using System.Xml.Schema;
using System.Globalization;
using System.Threading;
using Valrozo.Exc;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Utils;
using Valrozo.CYREZA.Help;

namespace Valrozo.TypeLib.XML
{
	/// <summary>
	/// Holds only static members; the private constructor below means no instance is ever created.
	/// </summary>
	public sealed class XMLSchemaUtils
	{
		private XMLSchemaUtils()
		{
		}

		#region Utils
		
		#region AppInfo Elements
		
		/// <summary>
		/// Callers get a list back in every case: an object without an annotation yields a new
		/// empty list rather than null.
		/// </summary>
		internal static ArrayList GetLAppInfoElements(XmlSchemaAnnotated anAnnEl)
		{
			if (anAnnEl.Annotation == null) return new ArrayList(0);
			return GetLAppInfoElements(anAnnEl.Annotation);
        }
			
		/// <summary>
		/// Scans each appinfo item of the annotation and keeps every element node whose Prefix is
		/// exactly "lapp". The test is on the prefix text, not on the namespace URI. Documentation
		/// items and non-element nodes such as text or comments are skipped, and a null annotation
		/// gives an empty list.
		/// </summary>
		internal static ArrayList GetLAppInfoElements(XmlSchemaAnnotation anAnn)
		{
			ArrayList list = new ArrayList();
			// now search lapp:appinfo elements
			if (anAnn != null)
			{
				foreach (XmlSchemaObject sObj in anAnn.Items)
				{
					XmlSchemaAppInfo sAppInfo = sObj as XmlSchemaAppInfo;
					if (sAppInfo != null)
					{
						foreach (XmlNode node in sAppInfo.Markup)
						{
							XmlElement element = node as XmlElement;
							if (element != null)
							{
								if (element.Prefix == "lapp")
								{
									list.Add(element);
								}
							}
						}
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Appends to aList the lapp elements of the named type and of all its base types,
		/// ancestors first. The recursion on the base type runs before AddRange, so for C derived
		/// from B derived from A the list holds A's elements, then B's, then C's. A null or empty
		/// name adds nothing, and so does a name that GetXmlSchemaTypeEnsured resolves to null. The
		/// walk stops at a type whose BaseXmlSchemaType is null.
		/// </summary>
		internal static void AddAllParentAppInfoElements(XMLSchema anXMLSchema, XmlQualifiedName aSTypeQName, 
			ArrayList aList)
		{
			if (aSTypeQName != null && !aSTypeQName.IsEmpty)
			{
				XmlSchemaType sObj = anXMLSchema.GetXmlSchemaTypeEnsured(aSTypeQName);
				if (sObj != null)
				{
					if (sObj.BaseXmlSchemaType != null) AddAllParentAppInfoElements(anXMLSchema, sObj.BaseXmlSchemaType.QualifiedName, aList);
					aList.AddRange(GetLAppInfoElements(sObj));
				}
			}
		}
		#endregion AppInfo Elements
		
		#region SchemaObject.BaseType
		/// <summary>
		/// Dispatches on the runtime kind of the schema object; anything other than an attribute or
		/// an element yields null.
		/// </summary>
		public static Type GetBaseTypeSchemaObj(XmlSchemaObject anSObject)
		{
			Type netType = null;
			XmlSchemaAttribute sAttr = anSObject as XmlSchemaAttribute;
			if (sAttr != null)
			{
				netType = GetBaseType(sAttr);
			}
			else
			{
				XmlSchemaElement sEl = anSObject as XmlSchemaElement;
				if (sEl != null) netType = GetBaseType(sEl);
			}
			return netType;
		}

		/// <summary>
		/// Reads the post-compilation ElementSchemaType, so the schema must already be compiled. A
		/// simple type gives its datatype's .NET value type directly. A complex type gives a type
		/// only when its text-only content can be traced down to a datatype, and null otherwise.
		/// </summary>
		public static Type GetBaseType(XmlSchemaElement anSEl)
		{
			Type netType = null;
			XmlSchemaType sObj = anSEl.ElementSchemaType;
			XmlSchemaSimpleType sType = sObj as XmlSchemaSimpleType;
			if (sType != null)
			{
				netType = sType.Datatype.ValueType;
			}
			else
			{
				XmlSchemaComplexType sCType = sObj as XmlSchemaComplexType;
				if (sCType != null)
				{
					XmlSchemaDatatype sDType = GetSchemaDataType(sCType);
					if (sDType != null)
					{
						netType = sDType.ValueType;
					}
				}
			}
			return netType;
		}

		public static Type GetBaseType(XmlSchemaAttribute anSAttr)
		{
			Type netType = null;
			// AttributeSchemaType is the compiled type; the inline SchemaType is used only when
			// that is null, and both being null gives null.
			XmlSchemaSimpleType sType = anSAttr.AttributeSchemaType; 
			if (sType != null)
			{
				netType = sType.Datatype.ValueType;
			}
			else if (anSAttr.SchemaType != null)
			{
				netType = anSAttr.SchemaType.Datatype.ValueType;
			}
			return netType;
		}
		
		/// <summary>
		/// Follows text-only complex content down its base types: a named XSD built-in base
		/// supplies its Datatype, a simple base supplies its own Datatype, and a complex base is
		/// searched recursively. Any other content type, such as element-only or mixed, gives null,
		/// so an element with child elements has no .NET base type.
		/// </summary>
		private static XmlSchemaDatatype GetSchemaDataType(XmlSchemaComplexType anSCType)
		{
			XmlSchemaDatatype sDType = null;
			if (anSCType.ContentType == XmlSchemaContentType.TextOnly)
			{
				XmlSchemaType sObj = anSCType.BaseXmlSchemaType;
				if (!sObj.QualifiedName.IsEmpty && sObj.QualifiedName.Namespace.Equals(XmlSchema.Namespace))
				{
					sDType = sObj.Datatype; 
				}
				else 
				{
					XmlSchemaSimpleType sBaseType = sObj as XmlSchemaSimpleType;
					if (sBaseType != null)
					{
						sDType = sBaseType.Datatype;
					}
					else
					{
						XmlSchemaComplexType sBaseCType = sObj as XmlSchemaComplexType;
						if (sBaseCType != null)
						{
							sDType = GetSchemaDataType(sBaseCType);
						}
					}
				}
			}
			return sDType;
		}
		#endregion SchemaObject.BaseType

		#region SchemaObject's BaseTypeName's
		/// <summary>
		/// Resolves an attribute or element to the qualified name of the XSD built-in type it
		/// finally rests on. The direct base name is read from the object first, and
		/// FindSTNBaseSchemaType then climbs through named user types in anXMLSchema. The result is
		/// null when no built-in is reached, for example for a complex type without simple content
		/// or for any other kind of schema object.
		/// </summary>
		public static XmlQualifiedName GetSchemaBaseType(XmlSchemaObject anSObject, XMLSchema anXMLSchema)
		{
			XmlQualifiedName sBType = null;
			XmlSchemaAttribute sAttr = anSObject as XmlSchemaAttribute;
			if (sAttr != null)
			{
				sBType = GetXmlSAttributeBaseType(sAttr);
			}
			else
			{
				XmlSchemaElement sEl = anSObject as XmlSchemaElement;
				if (sEl != null) sBType = GetXmlSElementBaseType(sEl);
			}
			sBType = FindSTNBaseSchemaType(sBType, anXMLSchema);
			return sBType;
		}

		/// <summary>
		/// Loops while the current name is non-null, non-empty and outside the XSD namespace,
		/// replacing it with the base name of the type it names. Each base name reached is
		/// recorded. Meeting one a second time means the derivation loops, and a StnException built
		/// from the msgErrSchUtilCircRef text with namespace and name is thrown rather than looping
		/// forever. A name anXMLSchema cannot resolve ends the walk with null. Example: C names a
		/// complex type whose simple content extends U2, so the loop moves to U2; U2's simple-type
		/// chain yields xs:string, where the loop stops.
		/// </summary>
		private static XmlQualifiedName FindSTNBaseSchemaType(XmlQualifiedName aQName, XMLSchema anXMLSchema)
		{
			XmlQualifiedName sBType = aQName;
			ArrayList circelChecker = new ArrayList(5);
			while (sBType != null && !sBType.IsEmpty && !sBType.Namespace.Equals(XmlSchema.Namespace))
			{
				XmlSchemaType sObj = anXMLSchema.GetXmlSchemaType(sBType);
				if (sObj != null)
				{
					sBType = GetSchemaTypeSBaseType(sObj);
					if (circelChecker.Contains(sBType))
					{
						string msg = CXResMan.RM.GetString("msgErrSchUtilCircRef");
						msg = string.Format(msg, sBType.Namespace, sBType.Name);
						throw new StnException(msg);
					}
					else circelChecker.Add(sBType);
				}
				else
				{
					sBType = null;
				}
			}
			circelChecker.Clear();
			return sBType;
		}

		/// <summary>
		/// A SchemaTypeName already in the XSD namespace is returned as it is. An empty name, as
		/// for an inline type, or a user-defined name is resolved through the compiled
		/// AttributeSchemaType's simple-type chain instead.
		/// </summary>
		private static XmlQualifiedName GetXmlSAttributeBaseType(XmlSchemaAttribute anSAtt)
		{
			XmlQualifiedName sBType =  null;
			// First: Does SchemaTypeName exists?
			sBType = anSAtt.SchemaTypeName;
			if (sBType.IsEmpty || !sBType.Namespace.Equals(XmlSchema.Namespace))
			{
				sBType = GetSimpleTypeSBaseType(anSAtt.AttributeSchemaType);
			}
			return sBType;
		}
		
		/// <summary>
		/// When the compiled element type is itself a named XSD built-in, the declared
		/// SchemaTypeName is returned; otherwise the base name is taken from the compiled type's
		/// derivation.
		/// </summary>
		private static XmlQualifiedName GetXmlSElementBaseType(XmlSchemaElement anSEl)
		{
			XmlQualifiedName sBType = null;
			XmlSchemaType sObj = anSEl.ElementSchemaType;
			XmlQualifiedName eltSQName = sObj.QualifiedName;
			if (!eltSQName.IsEmpty && eltSQName.Namespace.Equals(XmlSchema.Namespace))
			{
				sBType = anSEl.SchemaTypeName;
			}
			else
			{
				sBType = GetSchemaTypeSBaseType(sObj);
			}
			return sBType;
		}
		
		/// <summary>
		/// Simple types are followed to their built-in root, and complex types give only their
		/// simple-content base name; any other type gives null.
		/// </summary>
		private static XmlQualifiedName GetSchemaTypeSBaseType(XmlSchemaType aSType)
		{
			XmlQualifiedName sBType = null;
			XmlSchemaSimpleType sSType = aSType as XmlSchemaSimpleType;
			if (sSType != null) 
			{
				sBType = GetSimpleTypeSBaseType(sSType);
			}
			else
			{
				XmlSchemaComplexType sCType = aSType as XmlSchemaComplexType;
				if (sCType != null) 
				{
					sBType = GetComplexTypeSBaseType(sCType);
				}
			}
			return sBType;
		}
		
		/// <summary>
		/// Climbs BaseXmlSchemaType while the base is a simple type outside the XSD namespace, and
		/// stops at the first named XSD base. When the base is not a simple type, the type's own
		/// qualified name is returned.
		/// </summary>
		private static XmlQualifiedName GetSimpleTypeSBaseType(XmlSchemaSimpleType aSimpleType)
		{
			XmlQualifiedName sBType = null;
			XmlSchemaSimpleType baseSType = aSimpleType.BaseXmlSchemaType as XmlSchemaSimpleType;
			if (baseSType == null) return aSimpleType.QualifiedName;
			if (!baseSType.QualifiedName.IsEmpty && baseSType.QualifiedName.Namespace.Equals(XmlSchema.Namespace))
			{
				sBType = baseSType.QualifiedName;
			}
			else
			{
				sBType = GetSimpleTypeSBaseType(baseSType);
			}
			return sBType;
		}
		
		/// <summary>
		/// Returns the base name written on a simpleContent restriction or extension. Complex
		/// content, or no content model, gives null. The name is the declared one and may itself
		/// name a user type, which is why FindSTNBaseSchemaType keeps walking after it.
		/// </summary>
		public static XmlQualifiedName GetComplexTypeSBaseType(XmlSchemaComplexType aComplexType)
		{
			XmlQualifiedName sBType = null;
			XmlSchemaSimpleContent sContent = aComplexType.ContentModel as XmlSchemaSimpleContent;
			if (sContent !=  null)
			{
				XmlSchemaSimpleContentRestriction sContRestr  = sContent.Content as XmlSchemaSimpleContentRestriction;
				if (sContRestr != null)
				{
					sBType = sContRestr.BaseTypeName;
				}
				else
				{
					XmlSchemaSimpleContentExtension sContExt = sContent.Content as XmlSchemaSimpleContentExtension;
					if (sContExt != null)
					{
						sBType = sContExt.BaseTypeName;
					}
				}
			}
			return sBType;
		}
		#endregion SchemaObject's BaseTypeName

		#region SchemaObject.IsMandatory
		/// <summary>
		/// Dispatches on the object's kind; objects that are neither attribute nor element are
		/// never mandatory.
		/// </summary>
		public static bool isMandatory(XmlSchemaObject anSObject)
		{
			bool mandatory = false;
			XmlSchemaAttribute sAttr = anSObject as XmlSchemaAttribute;
			if (sAttr != null)
			{
				mandatory = isMandatory(sAttr);
			}
			else
			{
				XmlSchemaElement sEl = anSObject as XmlSchemaElement;
				if (sEl != null) mandatory = isMandatory(sEl);
			}
			return mandatory;
		}

		/// <summary>
		/// Only a MinOccurs of exactly 1 counts as mandatory; 0 gives false, and so does any value
		/// above 1.
		/// </summary>
		public static bool isMandatory(XmlSchemaElement anSEl)
		{
			return (anSEl.MinOccurs == 1);
		}

		/// <summary>
		/// Only Use set to Required is mandatory; Optional, Prohibited and None all give false.
		/// </summary>
		public static bool isMandatory(XmlSchemaAttribute anSAttr)
		{
			return (anSAttr.Use == XmlSchemaUse.Required);
		}
		#endregion SchemaObject.IsMandatory

		#region FOR THE USER INTERFACE
		/// <summary>
		/// Maps an XSD built-in local name to the .NET type the UI works with, using the same case
		/// groups as GetUIStringForNetValFromSchemaSTN and ConvertToObjectForSchemaSTN. All
		/// integer-family names map to Decimal, so a value such as 10^20 for xs:integer fits; only
		/// xs:int maps to Int32. Any other XSD name falls back to String, while a name outside the
		/// XSD namespace gives null.
		/// </summary>
		public static Type GetNetTypeForSchemaSTNType(XmlQualifiedName aSchemaSTNType)
		{
			Type netType = null;
			if (aSchemaSTNType.Namespace == XmlSchema.Namespace)
			{
				switch (aSchemaSTNType.Name)
				{
					case "Name":
					case "NCName":
					case "QName":
						netType = typeof(System.String);
						break;
					case "dateTime":
					case "date":
					case "time":
						netType = typeof(System.DateTime);
						break;
					case "duration":
						netType = typeof(System.TimeSpan);
						break;
					case "int":
						netType = typeof(System.Int32);
						break;
					case "decimal":
					case "integer":
					case "positiveInteger":
					case "negativeInteger":
					case "nonPositiveInteger":
					case "nonNegativeInteger":
						netType = typeof(System.Decimal);
						break;
					case "double":
						netType = typeof(System.Double);
						break;
					case "float":
						netType = typeof(System.Single);
						break;
					case "boolean":
						netType = typeof(System.Boolean);
						break;
					default:
						netType = typeof(System.String);
						break;
				}
			}
			return netType;
		}

		/// <summary>
		/// Takes the .NET base type and the XSD base type name from the object info and delegates.
		/// </summary>
		public static string GetUIStringForNetValue(object aValue, XMLSchemaObjectInfo aSchemaObjectInfo)
		{
			return GetUIStringForNetValue(aValue, aSchemaObjectInfo.NetBaseType, aSchemaObjectInfo.SchemaBaseTypeName);
		}

		/// <summary>
		/// A null value gives an empty string. XSD built-ins are formatted per type. For any other
		/// base name only a String .NET base type is shown as text, and every other type gives an
		/// empty string.
		/// </summary>
		public static string GetUIStringForNetValue(object aValue, Type aNetBaseType, XmlQualifiedName aSchemaBaseTypeQName)
		{
			string retValue = "";
			if (aValue != null)
			{
				if (aSchemaBaseTypeQName.Namespace.Equals(XmlSchema.Namespace))
				{
					retValue = GetUIStringForNetValFromSchemaSTN(aValue, aNetBaseType, aSchemaBaseTypeQName);
				}
				else
				{
					if (aNetBaseType == typeof(String)) retValue = aValue.ToString();
				}
			}
			return retValue;
		}
	
		/// <summary>
		/// Unboxes aValue to the type implied by the XSD name, so the boxed value must match
		/// exactly: a boxed int under a decimal name throws InvalidCastException, which this catch
		/// does not handle. Numbers use the current thread culture, so decimal 1234.5 shows as
		/// 1234,5 under a culture with a comma decimal separator. Booleans show the localized yes
		/// or no strings, which ConvertToObjectForSchemaSTN reads back by prefix. A FormatException
		/// is wrapped in a StnException with the msgFmtErrInternToUIM text and its help topic.
		/// </summary>
		private static string GetUIStringForNetValFromSchemaSTN(object aValue, Type aNetBaseType, XmlQualifiedName aSchemaBaseTypeQName)
		{
			string retValue = "";
			IFormatProvider culture = Thread.CurrentThread.CurrentCulture;
			try
			{
				switch (aSchemaBaseTypeQName.Name)
				{
					case "Name":
					case "NCName":
					case "QName":
						retValue = aValue.ToString();
						break;
					case "dateTime":
						DateTime nDtT = (DateTime)aValue;
						retValue = CXDateTime.FormatDateTimeForCurrCulture(nDtT);
						break;
					case "date":
						DateTime nDtD = (DateTime)aValue;
						retValue = CXDateTime.FormatDateForCurrCulture(nDtD);
						break;
					case "time":
						DateTime nDtHS = (DateTime)aValue;
						retValue = CXDateTime.FormatTimeForCurrCulture(nDtHS);
						break;
					case "duration":
						TimeSpan nTs = (TimeSpan)aValue;
						// TimeSpan.ToString gives the [d.]hh:mm:ss form, for example 1.02:03:04
						// for one day, two hours, three minutes and four seconds; the duration
						// case of ConvertToObjectForSchemaSTN parses that form back with
						// TimeSpan.Parse.
						retValue = nTs.ToString();
						break;
					case "int":
						int nInt = (int)aValue;
						retValue = nInt.ToString(culture);
						break;
					case "decimal":
					case "integer":
					case "positiveInteger":
					case "negativeInteger":
					case "nonPositiveInteger":
					case "nonNegativeInteger":
						decimal nDec = (decimal)aValue;
						retValue = nDec.ToString(culture);
						break;
					case "double":
						double nDouble = (double)aValue;
						retValue = nDouble.ToString(culture);
						break;
					case "float":
						float nFloat = (float)aValue;
						retValue = nFloat.ToString(culture);
						break;
					case "boolean":
						bool nBool = (bool)aValue;
						if (nBool) retValue = YESSTRING;
						else retValue = NOSTRING;
						break;
					default:
						if (aNetBaseType == typeof(String)) retValue = aValue.ToString();
						break;

				}
			}
			catch(System.FormatException exc)
			{
				throw new StnException(CXResMan.RM.GetString("msgFmtErrInternToUIM"), exc.Message, new CXHelpAttribute("hdlgErrFmtInternToUI")); 
			}
			return retValue;
		}

		/// <summary>
		/// Serializes a .NET value to XSD lexical text through culture-independent XmlConvert. Null
		/// gives null, and so does a base name outside the XSD namespace or a .NET type not listed.
		/// Strings are returned unchanged and unchecked. A DateTime under dateTime is written in
		/// Local mode with its offset, under date as yyyy-MM-dd and under time as HH:mm:ss; under
		/// any other XSD name it becomes an empty string rather than null.
		/// </summary>
		public static string ConvertNetValueToSchemaValueString(object anObject, XmlQualifiedName aBaseSchemaTypeQName)
		{
			if (aBaseSchemaTypeQName.Namespace.Equals(XmlSchema.Namespace))
			{
				if (anObject == null) return null;
				if (anObject is string) return anObject.ToString();
				if (anObject is DateTime)
				{
					DateTime nDt = (DateTime)anObject; 
					string retStr = "";
					switch(aBaseSchemaTypeQName.Name)
					{
						case "dateTime":
                            retStr = XmlConvert.ToString(nDt, XmlDateTimeSerializationMode.Local);
							break;
						case "date":
							retStr = XmlConvert.ToString(nDt, "yyyy-MM-dd");
							break;
						case "time":
							retStr = XmlConvert.ToString(nDt, "HH:mm:ss");
							break;
					}
					return retStr;
				}
				if (anObject is TimeSpan) return XmlConvert.ToString((TimeSpan)anObject); 
				if (anObject is int) return XmlConvert.ToString((int)anObject);
				if (anObject is decimal) return XmlConvert.ToString((decimal)anObject);
				if (anObject is bool) return XmlConvert.ToString((bool)anObject);
				if (anObject is double) return XmlConvert.ToString((double)anObject);
				if (anObject is float) return XmlConvert.ToString((float)anObject);
			}
			return null;
		}

		/// <summary>
		/// The reverse of ConvertNetValueToSchemaValueString, picking the XmlConvert reader by .NET
		/// type. Malformed text lets XmlConvert's exception reach the caller. A DateTime is read in
		/// Local mode, so an offset in the text is converted to local time. An XmlQualifiedName
		/// base type returns the raw string, and an unlisted type gives null.
		/// </summary>
		public static object ConvertSchemaValueStringToNetValue(string aStringVal, Type aBaseType)
		{
			if (aStringVal == null) return null;
			if (aBaseType == typeof(String)) return aStringVal; 
			if (aBaseType == typeof(DateTime)) return XmlConvert.ToDateTime(aStringVal, XmlDateTimeSerializationMode.Local);
			if (aBaseType == typeof(TimeSpan))  return XmlConvert.ToTimeSpan(aStringVal);
			if (aBaseType == typeof(int)) return XmlConvert.ToInt32(aStringVal);
			if (aBaseType == typeof(decimal)) return XmlConvert.ToDecimal(aStringVal);
			if (aBaseType == typeof(bool)) return XmlConvert.ToBoolean(aStringVal);
			if (aBaseType == typeof(double)) return XmlConvert.ToDouble(aStringVal);
			if (aBaseType == typeof(float)) return XmlConvert.ToSingle(aStringVal);
			if (aBaseType == typeof(XmlQualifiedName))
			{
				return aStringVal;
			}
			return null;
		}

		/// <summary>
		/// Null or empty input means no value and gives null. uiConvert turns on shorthand
		/// expansion for dates and times before parsing. For base names outside the XSD namespace
		/// only a String .NET base type keeps the text, and any other type gives null.
		/// </summary>
		public static object ConvertUserStringToObject(string aValueString, Type aNetBaseType, XmlQualifiedName aBaseSchemaTypeQName, bool uiConvert)
		{
			object retObject = null;
			if (aValueString != null && aValueString.Length > 0)
			{
				if (aBaseSchemaTypeQName.Namespace.Equals(XmlSchema.Namespace))
				{
					retObject = ConvertToObjectForSchemaSTN(aValueString, aNetBaseType, aBaseSchemaTypeQName, uiConvert);
				}
				else
				{
					if (aNetBaseType == typeof(String)) retObject = aValueString;
				}
			}
			return retObject;
		}

		/// <summary>
		/// Each case first records its resource error message and help topic, then validates or
		/// parses. The catch blocks reuse those two values, so a failure reports the message for
		/// the type being parsed. Parsing uses the current thread culture: 12,5 is twelve and a
		/// half where the comma is the decimal separator, but reads as 125 for a decimal where the
		/// comma groups thousands.
		/// </summary>
		private static object ConvertToObjectForSchemaSTN(string aValueString, Type aNetBaseType, XmlQualifiedName aBaseSchemaTypeQName, bool uiConvert)
		{
			object retObject = null;
			CultureInfo culture = Thread.CurrentThread.CurrentCulture;
			string[] formatStrings = null;
			string errMsg = null;
			ICXHelpTopic hlpHelp = null;
			string aValueStr = null;
			try
			{
				switch (aBaseSchemaTypeQName.Name)
				{
					case "Name":
						errMsg = CXResMan.RM.GetString("msgFmtErrXmlName");
						hlpHelp = new CXHelpAttribute("hdlgErrFmtXmlName");
						XmlConvert.VerifyName(aValueString);
						retObject = aValueString;
						break;
					case "NCName":
						errMsg = CXResMan.RM.GetString("msgFmtErrXmlNCName");
						hlpHelp = new CXHelpAttribute("hdlgErrFmtXmlNCName");
						XmlConvert.VerifyNCName(aValueString);
						retObject = aValueString;
						break;
					case "QName":
						errMsg = CXResMan.RM.GetString("msgFmtErrXmlQName");
						hlpHelp = new CXHelpAttribute("hdlgErrFmtXmlQName");
						CheckXmlSchemaQName(aValueString);
						retObject = aValueString;
						break;
					case "dateTime":
						errMsg = CXResMan.RM.GetString("msgFmtErrDateTime");
						hlpHelp = new CXHelpAttribute("hdlgErrFmtDateTime");
						// G, g, f and F are the culture's general and full date-time patterns,
						// with and without seconds; AllowWhiteSpaces tolerates extra spaces around
						// and inside the text.
						formatStrings = new string[] {"G", "g", "f", "F"};
						aValueStr = aValueString;
						if (uiConvert) aValueStr = UIConvertToDateTime(aValueStr, culture);
                        retObject = DateTime.ParseExact(aValueStr, formatStrings, culture, DateTimeStyles.AllowWhiteSpaces);	
						break;
					case "date":
						errMsg = CXResMan.RM.GetString("msgFmtErrDate");
						hlpHelp = new CXHelpAttribute("hdlgErrFmtDate");
						// Only the culture's long and short date patterns are accepted, and
						// DateTimeStyles.None rejects extra whitespace.
						formatStrings = new string[] {"D", "d"};
						aValueStr = aValueString;
						if (uiConvert) aValueStr = UIConvertToDate(aValueString, culture);
						retObject = DateTime.ParseExact(aValueStr, formatStrings, culture, DateTimeStyles.None);
						break;
					case "time":
						errMsg = CXResMan.RM.GetString("msgFmtErrTime");
						hlpHelp = new CXHelpAttribute("hdlgErrFmtTime");
						formatStrings = new string[] {"T", "t"};
						aValueStr = aValueString;
						if (uiConvert) aValueStr = UIConvertToTime(aValueStr, culture);
						DateTime nHS = DateTime.ParseExact(aValueStr, formatStrings, culture, DateTimeStyles.AllowWhiteSpaces);	
						// Keeps only the time of day: hour, minute, second and millisecond are
						// placed on the earliest DateTime day in the culture's calendar, so stored
						// times carry no real date.
						retObject = new DateTime(1, 1, 1, nHS.Hour, nHS.Minute, nHS.Second, nHS.Millisecond, culture.Calendar);
						break;
					case "duration":
						errMsg = CXResMan.RM.GetString("msgFmtErrDuration");
						hlpHelp = new CXHelpAttribute("hdlgErrFmtDuration");
						// Accepts the d.hh:mm:ss style that TimeSpan.ToString produces, not XSD's
						// PnDTnHnMnS lexical form.
						retObject = TimeSpan.Parse(aValueString);
						break;
					case "int":
						errMsg = CXResMan.RM.GetString("msgFmtErrInt");
						hlpHelp = new CXHelpAttribute("hdlgErrFmtInt");
						retObject = Int32.Parse(aValueString, culture);
						break;
					case "decimal":
						errMsg = CXResMan.RM.GetString("msgFmtErrDecimal");
						hlpHelp = new CXHelpAttribute("hdlgErrFmtDecimal");
						// NumberStyles.Number allows a sign, group separators and a decimal point.
						// The integer cases below use NumberStyles.Integer, which allows only
						// whitespace and a leading sign, so 1,000 or 1.5 fails there.
						retObject = Decimal.Parse(aValueString, NumberStyles.Number, culture);
						break;
					case "integer":
						errMsg = CXResMan.RM.GetString("msgFmtErrInteger");
						hlpHelp = new CXHelpAttribute("hdlgErrFmtInteger");
						retObject = Decimal.Parse(aValueString, NumberStyles.Integer, culture);
						break;
					case "positiveInteger":
						errMsg = CXResMan.RM.GetString("msgFmtErrPosInteger");
						hlpHelp = new CXHelpAttribute("hdlgErrFmtPosInteger");
						retObject = Decimal.Parse(aValueString, NumberStyles.Integer, culture);
						// Range checks throw FormatException so an out-of-range integer gets the
						// same type-specific message as malformed text; for example 0 is rejected
						// for positiveInteger but accepted for nonNegativeInteger and
						// nonPositiveInteger.
						if ((decimal)retObject <= 0) throw new System.FormatException();
						break;
					case "negativeInteger":
						errMsg = CXResMan.RM.GetString("msgFmtErrNegInteger");
						hlpHelp = new CXHelpAttribute("hdlgErrFmtNegInteger");
						retObject = Decimal.Parse(aValueString, NumberStyles.Integer, culture);
						if ((decimal)retObject >= 0) throw new System.FormatException();
						break;
					case "nonNegativeInteger":
						errMsg = CXResMan.RM.GetString("msgFmtErrNNegInteger");
						hlpHelp = new CXHelpAttribute("hdlgErrFmtNNegInteger");
						retObject = Decimal.Parse(aValueString, NumberStyles.Integer, culture);
						if ((decimal)retObject < 0) throw new System.FormatException();
						break;
					case "nonPositiveInteger":
						errMsg = CXResMan.RM.GetString("msgFmtErrNPosInteger");
						hlpHelp = new CXHelpAttribute("hdlgErrFmtNPosInteger");
						retObject = Decimal.Parse(aValueString, NumberStyles.Integer, culture);
						if ((decimal)retObject > 0) throw new System.FormatException();
						break;
					case "double":
						errMsg = CXResMan.RM.GetString("msgFmtErrDouble");
						hlpHelp = new CXHelpAttribute("hdlgErrFmtDouble");
						// NumberStyles.Float allows an exponent and a decimal point but no group
						// separators, so 1e3 parses while 1,000 fails.
						retObject = Double.Parse(aValueString, NumberStyles.Float, culture);
						break;
					case "float":
						errMsg = CXResMan.RM.GetString("msgFmtErrFloat");
						hlpHelp = new CXHelpAttribute("hdlgErrFmtFloat");
						retObject = Single.Parse(aValueString, NumberStyles.Float, culture);
						break;
					case "boolean":
						errMsg = CXResMan.RM.GetString("msgFmtErrBoolean");
						hlpHelp = new CXHelpAttribute("hdlgErrFmtBoolean");
						// The input is lower-cased and matched as a prefix of the localized yes
						// string, then of the no string. If the resources hold Yes and No, then y,
						// ye and yes give true and n or no gives false. Because the yes test runs
						// first, a prefix shared by both words resolves to true.
						string yStr = YESSTRING.ToLower(culture);
						if (yStr.StartsWith(aValueString.ToLower(culture)))
						{
							retObject = true;
						}
						else
						{
							string nStr = NOSTRING.ToLower(culture);
							if (nStr.StartsWith(aValueString.ToLower(culture))) retObject = false;
							else throw new System.FormatException(errMsg);
						}
						break;
					default:
						// An XSD name without a case keeps the text only when the .NET base type
						// is String; otherwise the result is null.
						if (aNetBaseType == typeof(String)) retObject = aValueString;
						break;
				}
			}
			catch(System.Xml.XmlException exc)
			{
				// The caught exception goes to CXWAUtil.L_Ignore and is not chained into the
				// StnException; only the message and help topic recorded by the failing case are
				// carried.
				CXWAUtil.L_Ignore(exc);
				throw new StnException(CXResMan.RM.GetString("msgFmtErrString"), errMsg, hlpHelp);
			}
			catch(System.FormatException exc)
			{
				CXWAUtil.L_Ignore(exc);
				throw new StnException(CXResMan.RM.GetString("msgFmtErrString"), errMsg, hlpHelp);
			}
			catch(System.OverflowException exc)
			{
				CXWAUtil.L_Ignore(exc);
				// Overflow, such as 3000000000 for int or a value beyond Decimal's range for an
				// integer type, reports the general overflow text with the type's help topic.
				throw new StnException(CXResMan.RM.GetString("msgFmtErrString"), CXResMan.RM.GetString("msgOvflErrGen"), hlpHelp);
			}
			return retObject;
		}

		/// <summary>
		/// Checks a prefixed name as two NCNames split at the first colon, so a:b checks a and b.
		/// No colon, or a colon at index 0, sends the whole text through VerifyNCName, which
		/// rejects any colon with an XmlException.
		/// </summary>
		private static void CheckXmlSchemaQName(string aValueString)
		{
			int ix = aValueString.IndexOf(':');
			if (ix > 0)
			{
				string pref = aValueString.Substring(0, ix);
				XmlConvert.VerifyNCName(pref);
				// A trailing colon moves ix back one, so the Substring below yields the colon
				// itself rather than empty text; for ab: the local-part check runs on ":" and
				// VerifyNCName throws an XmlException, which the QName case reports.
				if (ix == (aValueString.Length - 1)) ix--; // in case \w\w:
				pref = aValueString.Substring(ix+1);
				XmlConvert.VerifyNCName(pref);
			}
			else
			{
				XmlConvert.VerifyNCName(aValueString);
			}
		}
			
		/// <summary>
		/// Expands shorthand date input into the culture's full date-time text so the exact parse
		/// can read it. A single space means now. Lengths are tested in order: 1–2 characters as a
		/// day of the current month, exactly 6 or 8 as a full date, then day and month in the
		/// current year, and anything longer as a complete date. Any exception inside becomes a
		/// bare FormatException that the caller wraps with the dateTime message.
		/// </summary>
		private static string UIConvertToDateTime(string aValueString, CultureInfo aCultureInfo)
		{
			string retString = aValueString;
			if (aValueString.Equals(" "))
			{
				retString = CXDateTime.FormatDateTimeForCurrCulture(DateTime.Now);
			}
			else
			{
				try
				{
					if (aValueString.Length > 0 && aValueString.Length <= 2)
					{
						retString = CXDateTime.FormatDateTimeForCurrCulture(GetDateTimeFromDay(aValueString, aCultureInfo));
					}
					else if (aValueString.Length == 6 || aValueString.Length == 8)
					{
						retString = CXDateTime.FormatDateTimeForCurrCulture(GetDateTimeFromYearMonthDay(aValueString, aCultureInfo));
					}
					else
					{
						// The day-month range grows with the separator length; with separator '.',
						// lengths 3 to 5 qualify, so 3.4 or 12.05 is read as day and month, and
						// 0312 without a separator as well.
						int dateSepLengt = aCultureInfo.DateTimeFormat.DateSeparator.Length;
						if (aValueString.Length >= (2 + dateSepLengt) && aValueString.Length <= (4 + dateSepLengt))
						{
							retString = CXDateTime.FormatDateTimeForCurrCulture(GetDateTimeFromMonthDay(aValueString, aCultureInfo));
						}
						else if (aValueString.Length > (4 + dateSepLengt))
						{
							// Longer text is tried as a plain long or short date. Success is
							// reformatted with midnight as the time, while a failure leaves the
							// text as it is, so full date-time input reaches the G, g, f, F parse
							// unchanged.
							string[] formatStrings = new string[]{"D", "d"};
							try
							{
								DateTime nDt = DateTime.ParseExact(aValueString, formatStrings, aCultureInfo, DateTimeStyles.None);
								retString = CXDateTime.FormatDateTimeForCurrCulture(nDt);
							}
							catch(System.FormatException exc)
							{
								CXWAUtil.L_Ignore(exc);
								// UI Conversion is not necessary! 
							}
						}
					}
				} 
				catch(Exception nExc)
				{
					CXWAUtil.L_Ignore(nExc);
					throw new System.FormatException();
				}
			}
			return retString;
		}

		/// <summary>
		/// Applies the same shorthand rules as UIConvertToDateTime but produces date-only text.
		/// There is no branch for longer input: anything unmatched is returned unchanged for the
		/// D/d parse.
		/// </summary>
		private static string UIConvertToDate(string aValueString, CultureInfo aCultureInfo)
		{
			string retString = aValueString;
			if (aValueString.Equals(" "))
			{
				retString = CXDateTime.FormatDateForCurrCulture(DateTime.Now);
			}
			else
			{
				try
				{
					if (aValueString.Length > 0 && aValueString.Length <= 2)
					{
						retString = CXDateTime.FormatDateForCurrCulture(GetDateTimeFromDay(aValueString, aCultureInfo));
					}
					else if (aValueString.Length == 6 || aValueString.Length == 8)
					{
						retString = CXDateTime.FormatDateForCurrCulture(GetDateTimeFromYearMonthDay(aValueString, aCultureInfo));
					}
					else
					{
						int dateSepLengt = aCultureInfo.DateTimeFormat.DateSeparator.Length;
						if (aValueString.Length >= (2 + dateSepLengt) && aValueString.Length <= (4 + dateSepLengt))
						{
							retString = CXDateTime.FormatDateForCurrCulture(GetDateTimeFromMonthDay(aValueString, aCultureInfo));
						}
					}
				} 
				catch(Exception nExc)
				{
					CXWAUtil.L_Ignore(nExc);
					throw new System.FormatException();
				}
			}
			return retString;
		}

		/// <summary>
		/// Builds a date from the day number in the current year and month: 5 gives the fifth of
		/// this month, while 31 in a 30-day month makes GetDayFromString throw FormatException.
		/// </summary>
		private static DateTime GetDateTimeFromDay(string aDayValStr, CultureInfo aCultureInfo)
		{
			DateTime sysDT = DateTime.Now;
			int nDay = GetDayFromString(sysDT.Year, sysDT.Month, aDayValStr, aCultureInfo);
			return new DateTime(sysDT.Year, sysDT.Month, nDay, aCultureInfo.Calendar);
		}
		
		/// <summary>
		/// Splits at the culture's date separator, or splits four characters without one into two
		/// halves. It then assigns day and month by whether 'd' comes before 'M' in the short date
		/// pattern. With pattern dd.MM.yyyy, 0312 gives day 03 and month 12; with M/d/yyyy, 12/3
		/// gives month 12 and day 3. The year is the current one. Without a separator after the
		/// first character, only exactly four characters are accepted.
		/// </summary>
		private static DateTime GetDateTimeFromMonthDay(string aMonthDayValStr, CultureInfo aCultureInfo)
		{
			DateTime sysDT = DateTime.Now;
			string dateSep = aCultureInfo.DateTimeFormat.DateSeparator; 
			int ix = aMonthDayValStr.IndexOf(dateSep);
			string part1 = null;
			string part2 = null;
			if (ix > 0) 
			{
				part1 = aMonthDayValStr.Substring(0, ix);
				// part2 starts after the whole separator, which can be longer than one character.
				part2 = aMonthDayValStr.Substring(ix+dateSep.Length);
			}
			else
			{
				if (aMonthDayValStr.Length != 4) throw new System.FormatException();
				part1 = aMonthDayValStr.Substring(0, 2);
				part2 = aMonthDayValStr.Substring(2);
			}
			string shortPattern = aCultureInfo.DateTimeFormat.ShortDatePattern;
			int dPos = shortPattern.IndexOf('d');
			int mPos = shortPattern.IndexOf('M');
			bool dFirst = (dPos < mPos);
			string dayPart = part1;
			string monthPart = part2;
			if (!dFirst)
			{
				dayPart = part2;
				monthPart = part1;
			}
			int nMonth = GetMonthFromString(sysDT.Year, monthPart, aCultureInfo);
			int nDay = GetDayFromString(sysDT.Year, nMonth, dayPart, aCultureInfo);
			return new DateTime(sysDT.Year, nMonth , nDay, aCultureInfo.Calendar); 
		}

		/// <summary>
		/// Cuts day, month and year at fixed offsets in the order in which the short date pattern
		/// places 'd', 'M' and 'y'. Day and month take two characters each. The year takes two, or
		/// four when the input has 8 characters and no separator. A one-character separator found
		/// after the start sets dsLen to 1, shifting each later field by one per separator and
		/// forcing a two-digit year. Example: for a day-month-year pattern, dd.MM.yy cuts day
		/// (0,2), month (3,2), year (6,2), while ddMMyyyy cuts day (0,2), month (2,2), year (4,4).
		/// </summary>
		private static DateTime GetDateTimeFromYearMonthDay(string aYearMonthDayValStr, CultureInfo aCultureInfo)
		{
			int yLen = 0;  // YY
			if (aYearMonthDayValStr.Length == 8) yLen = 2; // YYYY
			string dateSep = aCultureInfo.DateTimeFormat.DateSeparator;
			int dsLen = 0;
			if (dateSep.Length == 1 && aYearMonthDayValStr.IndexOf(dateSep) > 0) // ~//~
			{
				dsLen = 1;
				yLen = 0;
			}
			string shortPattern = aCultureInfo.DateTimeFormat.ShortDatePattern;
			int dPos = shortPattern.IndexOf('d');
			int mPos = shortPattern.IndexOf('M');
			int yPos = shortPattern.IndexOf('y');
			string dayPart = null;
			string yearPart = null;
			string monthPart = null;
			if (yPos < mPos) // Year MM
			{
				if (dPos < yPos) // dd YY-
				{
					dayPart = aYearMonthDayValStr.Substring(0, 2);
					yearPart = aYearMonthDayValStr.Substring((2+dsLen), 2 + yLen);
					monthPart = aYearMonthDayValStr.Substring((4+dsLen+dsLen+yLen), 2);
				}
				else // YY MM dd
				{
					yearPart = aYearMonthDayValStr.Substring(0, 2 + yLen);
					if (mPos < dPos) // -YY MM dd
					{
						// Fields after the year add yLen because a four-digit year is two
						// characters longer than the two-digit default.
						monthPart = aYearMonthDayValStr.Substring((2 + dsLen + yLen), 2);
						dayPart = aYearMonthDayValStr.Substring((4+dsLen+dsLen+yLen), 2);
					}
					else // -YY dd MM
					{
						dayPart = aYearMonthDayValStr.Substring((2+dsLen+yLen), 2);
						monthPart = aYearMonthDayValStr.Substring((4+dsLen+dsLen+yLen), 2);
					}
				}
			}
			else // MM Year
			{
				if (dPos < mPos) // dd MM -YY
				{
					dayPart = aYearMonthDayValStr.Substring(0, 2);
					monthPart = aYearMonthDayValStr.Substring((2+dsLen), 2);
					yearPart = aYearMonthDayValStr.Substring((4+dsLen+dsLen), 2 + yLen);
				}
				else // MM dy -YY
				{
					monthPart = aYearMonthDayValStr.Substring(0, 2);
					if (yPos < dPos) // -YY dd
					{
						yearPart = aYearMonthDayValStr.Substring((2+dsLen), 2 + yLen);
						dayPart = aYearMonthDayValStr.Substring((4+dsLen+dsLen+yLen), 2);
					}
					else // dd -YY
					{
						dayPart = aYearMonthDayValStr.Substring((2+dsLen), 2);
						yearPart = aYearMonthDayValStr.Substring((4+dsLen+dsLen), 2 + yLen);
					}
				}
			}
			// The year is resolved first because the valid month count and day count depend on it.
			// Any failure here, including int.Parse errors, is turned into a FormatException by
			// the calling expansion method.
			int nYear = GetYearFromString(yearPart, aCultureInfo);
			int nMonth = GetMonthFromString(nYear, monthPart, aCultureInfo); 
			int nDay = GetDayFromString(nYear, nMonth, dayPart, aCultureInfo);
			return new DateTime(nYear, nMonth, nDay, aCultureInfo.Calendar);
		}
	
		/// <summary>
		/// Accepts 1 up to the Gregorian length of the month from DateTime.DaysInMonth, so 29 is
		/// valid for month 2 only in a leap year.
		/// </summary>
		private static int GetDayFromString(int aYear, int aMonth, string aDayValString, CultureInfo aCultureInfo)
		{
			int retDay = int.Parse(aDayValString, aCultureInfo);
			if (retDay <= 0) throw new System.FormatException();
			int daysInMonth = DateTime.DaysInMonth(aYear, aMonth);
			if (retDay > daysInMonth) throw new System.FormatException();
			return retDay;
		}

		/// <summary>
		/// Accepts 1 up to the calendar's month count for the year, which is 12 in the Gregorian
		/// calendar.
		/// </summary>
		private static int GetMonthFromString(int aYear, string aMonthValString, CultureInfo aCultureInfo)
		{
			int retMonth = int.Parse(aMonthValString, aCultureInfo);
			if (retMonth <= 0) throw new System.FormatException();
			int monthsInYear = aCultureInfo.Calendar.GetMonthsInYear(aYear);
			if (retMonth > monthsInYear) throw new System.FormatException();
			return retMonth;
		}

		/// <summary>
		/// Two-digit years from 1 to 99 become four-digit through the calendar's TwoDigitYearMax
		/// window; zero or negative values throw.
		/// </summary>
		private static int GetYearFromString(string aYearValString, CultureInfo aCultureInfo)
		{
			int retYear = int.Parse(aYearValString, aCultureInfo);
			if (retYear <= 0) throw new System.FormatException();
			if (retYear < 100) retYear = aCultureInfo.Calendar.ToFourDigitYear(retYear);
			return retYear;
		}

		/// <summary>
		/// Expands shorthand time input by length. A single space means now, and 1–2 characters are
		/// an hour. Three characters are an hour with an am/pm letter in 12-hour mode, or H plus MM
		/// otherwise. Four characters are hour and minute. Five characters are handled only in
		/// 12-hour mode. Other input is returned unchanged for the T/t parse, so in 24-hour mode
		/// 09:30 reaches it untouched.
		/// </summary>
		private static string UIConvertToTime(string aValueString, CultureInfo aCultureInfo)
		{
			// accepted are the following HH:mm:ss where the seperator can be differet. At regions which
			// are using th 24-h-format <hh a> with the valid designators shown in the application.
			string retString = aValueString;
			if (aValueString.Equals(" "))
			{
				retString = CXDateTime.FormatTimeForCurrCulture(System.DateTime.Now);
			}
			else if (aValueString.Length > 0 && aValueString.Length <= 2)
			{
				retString = CXDateTime.FormatTimeForCurrCulture(GetDateTimeFromHour(aValueString, aCultureInfo));
			}
			else if (aValueString.Length == 3)
			{
				retString = CXDateTime.FormatTimeForCurrCulture(GetDateTimeFromHourOrHourMinute(aValueString, aCultureInfo));
			}
			else if (aValueString.Length == 4)
			{
				retString = CXDateTime.FormatTimeForCurrCulture(GetDateTimeFromHourMinute(aValueString, aCultureInfo));
			}
			else if (aValueString.Length == 5)
			{
				if (CXDateTime.IsIn12HourMode)
				{
					if (aValueString.IndexOf(aCultureInfo.DateTimeFormat.TimeSeparator) > 0)
					{
						
						// Removing index 2 turns hh:mm into hhmm, so 09:30 becomes 0930 before it
						// is split.
						string aHourMin = aValueString.Remove(2, 1);
						retString = CXDateTime.FormatTimeForCurrCulture(GetDateTimeFromHourMinute(aHourMin, aCultureInfo));
					}						
					else
					{
						retString = CXDateTime.FormatTimeForCurrCulture(GetDateTimeFromAPHourMinute(aValueString, aCultureInfo));
					}
				}
			}
			return retString;
		}

		/// <summary>
		/// Gives a whole hour on the earliest DateTime day with minutes at zero: 7 gives 07:00, and
		/// in 12-hour mode with designators AM and PM, 7p gives 19:00.
		/// </summary>
		private static DateTime GetDateTimeFromHour(string anHourValStr, CultureInfo aCultureInfo)
		{
			DateTime sysDT = DateTime.Now;
			int nHour = GetHourFromString(anHourValStr, aCultureInfo, true);
			return new DateTime(1, 1, 1, nHour, 0, 0, aCultureInfo.Calendar);
		}

		/// <summary>
		/// In 12-hour mode the three characters are an hour with an am/pm letter, so 11p gives
		/// 23:00; otherwise a zero is prefixed, so 930 becomes 0930 and reads as 09:30.
		/// </summary>
		private static DateTime GetDateTimeFromHourOrHourMinute(string aValStr, CultureInfo aCultureInfo)
		{
			if (CXDateTime.IsIn12HourMode)
			{
				return GetDateTimeFromHour(aValStr, aCultureInfo);
			}
			// so we are in 24 hour mode => 3 digits are interpreted as H, MM
			string aHourMin = '0' + aValStr;
			return GetDateTimeFromHourMinute(aHourMin, aCultureInfo);
		}

		/// <summary>
		/// The hour is one character when the time separator sits at index 1 and two characters
		/// otherwise, but minutes always come from characters 2 and 3. So 0930 gives 9 and 30, and
		/// 9:30 gives 9 and 30. No am/pm test is made, so the hour must be 0–23.
		/// </summary>
		private static DateTime GetDateTimeFromHourMinute(string anHourMinValStr, CultureInfo aCultureInfo)
		{
			int hourLen = 2;
			if (anHourMinValStr.IndexOf(aCultureInfo.DateTimeFormat.TimeSeparator) == 1) hourLen = 1;
			int nHour = GetHourFromString(anHourMinValStr.Substring(0, hourLen), aCultureInfo, false); 
			int nMin = GetMinuteOrSecondFromString(anHourMinValStr.Substring(2, 2), aCultureInfo);
			return new DateTime(1, 1, 1, nHour, nMin, 0, aCultureInfo.Calendar);
		}

		/// <summary>
		/// Reads five characters carrying an am/pm letter, looking only for the first letter of
		/// each lower-cased designator. A letter at index 0 takes the first three characters as the
		/// hour and the rest as minutes. Otherwise the last character is moved in front of the
		/// first two. So 0930p gives hour text p09 and minutes 30, and GetHourFromString turns p09
		/// into 21.
		/// </summary>
		private static DateTime GetDateTimeFromAPHourMinute(string anAPHourMinValStr, CultureInfo aCultureInfo)
		{
			int nHour = -1;
			int nMin = -1;
			string aPt = aCultureInfo.DateTimeFormat.AMDesignator;
			string pPt = aCultureInfo.DateTimeFormat.PMDesignator;
			if (aPt != null && aPt.Length > 0 && pPt != null && pPt.Length > 00)
			{
				int aInd = anAPHourMinValStr.ToLower(aCultureInfo).IndexOf(aPt.ToLower(aCultureInfo)[0]);
				int pInd = anAPHourMinValStr.ToLower(aCultureInfo).IndexOf(pPt.ToLower(aCultureInfo)[0]);
				if (aInd >= 0 || pInd >= 0)
				{
					string hour = null;
					string min = null;
					if (aInd == 0 || pInd == 0)
					{
						hour = anAPHourMinValStr.Substring(0, 3);
						min = anAPHourMinValStr.Substring(3);
					}
					else
					{
						hour = anAPHourMinValStr[anAPHourMinValStr.Length - 1] + anAPHourMinValStr.Substring(0, 2);
						min = anAPHourMinValStr.Substring(2, 2);
					}
					nHour = GetHourFromString(hour, aCultureInfo, true);
					nMin = GetMinuteOrSecondFromString(min, aCultureInfo);
				}
			}
			// When no designator letter is found, hour and minute stay -1 and a FormatException
			// is thrown.
			if (nHour < 0 || nMin < 0) throw new System.FormatException();
			return new DateTime(1, 1, 1, nHour, nMin, 0, aCultureInfo.Calendar);
		}

		/// <summary>
		/// In 12-hour mode with doAmPmTest, a designator letter at the start is stripped, or else
		/// the last character is dropped. The remaining 1–12 number maps to 0–23: 12a gives 0, 5a
		/// gives 5, 12p stays 12 and 5p gives 17. The am letter is checked before the pm letter.
		/// Without a designator, or outside 12-hour mode, the whole text must parse as 0–23.
		/// </summary>
		private static int GetHourFromString(string anHourValString, CultureInfo aCultureInfo, bool doAmPmTest)
		{
			int retHour = -1;
			if (doAmPmTest && CXDateTime.IsIn12HourMode)
			{
				// 12-h-format
				string aPt = aCultureInfo.DateTimeFormat.AMDesignator;
				string pPt = aCultureInfo.DateTimeFormat.PMDesignator;
				if (aPt != null && aPt.Length > 0 && pPt != null && pPt.Length > 00)
				{
					int aInd = anHourValString.ToLower(aCultureInfo).IndexOf(aPt.ToLower(aCultureInfo)[0]);
					int pInd = anHourValString.ToLower(aCultureInfo).IndexOf(pPt.ToLower(aCultureInfo)[0]);
					if (aInd >= 0 || pInd >= 0)
					{
						if (aInd >= 0)
						{
							if (aInd == 00) retHour = int.Parse(anHourValString.Substring(1), aCultureInfo); 
							else retHour = int.Parse(anHourValString.Substring(0, anHourValString.Length - 1), aCultureInfo); 
							if (retHour <= 0 || retHour > 12) throw new System.FormatException();
							if (retHour == 12) retHour = 0; //12 am
						}
						else
						{
							if (pInd == 00) retHour = int.Parse(anHourValString.Substring(1), aCultureInfo); 
							else retHour = int.Parse(anHourValString.Substring(0, anHourValString.Length - 1), aCultureInfo); 
							if (retHour <= 0 || retHour > 12) throw new System.FormatException();
							if (retHour != 12) retHour += 12; //! 12 pm
						}
					}
				}
			}
			if (retHour < 0)
			{
				// Either 24 pattern or AM/PM
				retHour = int.Parse(anHourValString, aCultureInfo);
				if (retHour < 0 || retHour > 23) throw new System.FormatException();
			}
			return retHour;
		}

		/// <summary>
		/// Minutes and seconds must lie in 0–59; 60 or a negative value throws FormatException.
		/// </summary>
		private static int GetMinuteOrSecondFromString(string aMinSecValString, CultureInfo aCultureInfo)
		{
			int retMinSec = int.Parse(aMinSecValString, aCultureInfo);
			if (retMinSec < 0 || retMinSec >= 60) throw new System.FormatException();
			return retMinSec;
		}
		#endregion FOR THE USER INTERFACE

		#region SchemaObject Tests
		/// <summary>
		/// True when the compiled datatype's value type is one of the nine .NET types that
		/// ConvertSchemaValueStringToNetValue reads; other value types, such as byte arrays for
		/// binary XSD types, give false.
		/// </summary>
		public static bool IsSimpleType(XmlSchemaDatatype anSDataType)
		{
			Type aType = anSDataType.ValueType;
			return (aType == typeof(String) || aType == typeof(DateTime) || aType == typeof(TimeSpan) 
				|| aType == typeof(int) || aType == typeof(decimal) || aType == typeof(bool) 
				|| aType == typeof(double) || aType == typeof(Single) || aType == typeof(XmlQualifiedName));
		}
		#endregion SchemaObject Tests

		#region Containment test operations
		/// <summary>
		/// Tests whether an attribute's or element's type is, or derives from, the simple type
		/// named aCxDataTypeName in STN_CXDTYPENAMESPACE by walking base types through the private
		/// overloads. Other schema objects, and element types that are neither simple nor complex,
		/// give false.
		/// </summary>
		public static bool HasCxDataType(XmlSchemaObject anSObject, string aCxDataTypeName)
		{
			XmlSchemaAttribute sAttr = anSObject as XmlSchemaAttribute;
			if (sAttr != null) 
			{
				return HasCxDataType(sAttr.AttributeSchemaType, aCxDataTypeName);
			}
			XmlSchemaElement sEl = anSObject as XmlSchemaElement;
			if (sEl != null) 
			{
				XmlSchemaType sObj = sEl.ElementSchemaType;
				XmlSchemaSimpleType sType = sObj as XmlSchemaSimpleType;
				if (sType != null) 
				{
					return HasCxDataType(sType, aCxDataTypeName);
				}
				XmlSchemaComplexType sCType = sObj as XmlSchemaComplexType;
				if (sCType != null) return HasCxDataType(sCType, aCxDataTypeName);
			}
			return false;
		}

		/// <summary>
		/// A complex type is followed through its compiled base, whether simple or complex. Only
		/// when the base is neither is the declared simple-content base name compared directly.
		/// </summary>
		private static bool HasCxDataType(XmlSchemaComplexType aComplexType, string aCxDataTypeName)
		{
			XmlSchemaType sObj = aComplexType.BaseXmlSchemaType;
			XmlSchemaSimpleType sSType = sObj as XmlSchemaSimpleType;
			if (sSType != null) 
			{
				return HasCxDataType(sSType, aCxDataTypeName);
			}
			XmlSchemaComplexType sCType = sObj as XmlSchemaComplexType;
			if (sCType != null) 
			{
				return HasCxDataType(sCType, aCxDataTypeName);
			}
			XmlQualifiedName sCTName = GetComplexTypeSBaseType(aComplexType);
			if (sCTName != null)
			{
				if (sCTName.Namespace.Equals(Valrozo.Model.SchemaFile.STN_CXDTYPENAMESPACE) && sCTName.Name.Equals(aCxDataTypeName)) 
				{
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Walks up the simple-type chain. Reaching a named XSD built-in stops with false, while a
		/// named type in the target namespace with the wanted name gives true; unnamed inline types
		/// skip the name test. When the compiled base is not a simple type, the declared
		/// restriction base name is compared as a last check. A null type gives false.
		/// </summary>
		private static bool HasCxDataType(XmlSchemaSimpleType aSimpleType, string aCxDataTypeName)
		{
			if (aSimpleType != null)
			{
				XmlQualifiedName qName = aSimpleType.QualifiedName;
				if (!qName.IsEmpty)
				{
					if (qName.Namespace.Equals(System.Xml.Schema.XmlSchema.Namespace))
					{
						return false; // System data type
					}
					if (aSimpleType.Name != null && aSimpleType.QualifiedName.Namespace.Equals(Valrozo.Model.SchemaFile.STN_CXDTYPENAMESPACE) 
						&& aSimpleType.Name.Equals(aCxDataTypeName)) 
					{
						return true;
					}
				}
				XmlSchemaType sObj = aSimpleType.BaseXmlSchemaType;
				XmlSchemaSimpleType sType = sObj as XmlSchemaSimpleType;
				if (sType != null)
				{
					return HasCxDataType(sType, aCxDataTypeName);
				}
				XmlSchemaSimpleTypeContent sContent = aSimpleType.Content;
				XmlSchemaSimpleTypeRestriction sRestr = sContent as XmlSchemaSimpleTypeRestriction;
				if (sRestr != null)
				{
					if (sRestr.BaseTypeName.Namespace.Equals(Valrozo.Model.SchemaFile.STN_CXDTYPENAMESPACE) && 
						sRestr.BaseTypeName.Name.Equals(aCxDataTypeName))
					{ 
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Uses the same walk as HasCxDataType but asks whether the type derives from one of the
		/// path or link types named in the qualified-name overload.
		/// </summary>
		public static bool ContainsPathValue(XmlSchemaObject anSObject)
		{
			XmlSchemaAttribute sAttr = anSObject as XmlSchemaAttribute;
			if (sAttr != null) 
			{
				return ContainsPathValue(sAttr.AttributeSchemaType);
			}
			XmlSchemaElement sEl = anSObject as XmlSchemaElement;
			if (sEl != null) 
			{
				XmlSchemaType sObj = sEl.ElementSchemaType;
				XmlSchemaSimpleType sType = sObj as XmlSchemaSimpleType;
				if (sType != null) 
				{
					return ContainsPathValue(sType);
				}
				XmlSchemaComplexType sCType = sObj as XmlSchemaComplexType;
				if (sCType != null) return ContainsPathValue(sCType);
			}
			return false;
		}

		private static bool ContainsPathValue(XmlSchemaComplexType aComplexType)
		{
			XmlSchemaType sObj = aComplexType.BaseXmlSchemaType;
			XmlSchemaSimpleType sSType = sObj as XmlSchemaSimpleType;
			if (sSType != null) 
			{
				return ContainsPathValue(sSType);
			}
			XmlSchemaComplexType sCType = sObj as XmlSchemaComplexType;
			if (sCType != null) 
			{
				return ContainsPathValue(sCType);
			}
			XmlQualifiedName sCTName = GetComplexTypeSBaseType(aComplexType);
			if (sCTName != null)
			{
				if (ContainsPathValue(sCTName)) return true;
			}
			return false;
		}
		
		private static bool ContainsPathValue(XmlSchemaSimpleType aSimpleType)
		{
			if (aSimpleType != null)
			{
				XmlQualifiedName qName = aSimpleType.QualifiedName;
				if (!qName.IsEmpty)
				{
					if (qName.Namespace.Equals(System.Xml.Schema.XmlSchema.Namespace))
					{
						return false; // System data type
					}
					if (aSimpleType.Name != null && ContainsPathValue(aSimpleType.QualifiedName))
					{
						return true;
					}
				}
				XmlSchemaType sObj = aSimpleType.BaseXmlSchemaType;
				XmlSchemaSimpleType sType = sObj as XmlSchemaSimpleType;
				if (sType != null)
				{
					return ContainsPathValue(sType);
				}
				XmlSchemaSimpleTypeContent sContent = aSimpleType.Content;
				XmlSchemaSimpleTypeRestriction sRestr = sContent as XmlSchemaSimpleTypeRestriction;
				if (sRestr != null)
				{
					if (ContainsPathValue(sRestr.BaseTypeName))
					{ 
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Matches five fixed local names in any of three project namespaces; the same local name
		/// in any other namespace gives false.
		/// </summary>
		private static bool ContainsPathValue(XmlQualifiedName aQName)
		{
			if (aQName.Namespace.Equals(Valrozo.Model.SchemaFile.STN_CXDATANAMESPACE) || aQName.Namespace.Equals(Valrozo.Model.SchemaFile.STN_CXAPPNAMESPACE)
				|| aQName.Namespace.Equals(Valrozo.Model.Project.STN_PRJ_NAMESPACE))
			{
				return (aQName.Name.Equals("cdt_IconPath") || aQName.Name.Equals("cdt_FilePath")
					|| aQName.Name.Equals("cdt_DirPath") || aQName.Name.Equals("cdt_Link") 
					|| aQName.Name.Equals("cdt_HelpPath"));
			}
			return false;
		}
		#endregion Containment test operations

		#region Target name test operations
		/// <summary>
		/// Matches the local name annotation in STN_CXAPPNAMESPACE; an empty name is rejected
		/// before the namespace is compared.
		/// </summary>
		internal static bool IsSchemaAnnotationName(XmlQualifiedName aQName)
		{
			return ((!aQName.IsEmpty) && aQName.Namespace.Equals(Valrozo.Model.SchemaFile.STN_CXAPPNAMESPACE) 
				&& aQName.Name.Equals("annotation"));
		}

		/// <summary>
		/// Uses the same test as IsSchemaAnnotationName for the local name appinfo.
		/// </summary>
		internal static bool IsSchemaAppInfoName(XmlQualifiedName aQName)
		{
			return ((!aQName.IsEmpty) && aQName.Namespace.Equals(Valrozo.Model.SchemaFile.STN_CXAPPNAMESPACE) 
				&& aQName.Name.Equals("appinfo"));
		}
		#endregion Target name test operations 
		
		#endregion Utils

		#region Attributes
		/// <summary>
		/// Localized yes and no words read from resources when the class is initialized. They are
		/// used both to display booleans and to recognize typed boolean input by prefix.
		/// </summary>
		internal static string YESSTRING = CXResMan.RM.GetString("genYesString");
		internal static string NOSTRING = CXResMan.RM.GetString("genNoString");
		#endregion Attributes
	}
}
