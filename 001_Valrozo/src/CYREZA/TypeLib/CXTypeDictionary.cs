/*
 * Caches CXHelpAttribute values read by reflection from one type: the type's own attribute on
 * first access, and field attributes per field name. Each lookup tries the cache first and falls
 * back to reflection, which stores a result only when an attribute is found.
 */
using System;
using System.Reflection;
using Valrozo.CYREZA.Help;
using Valrozo.TypeLib.XML;

namespace Valrozo.CYREZA.TypeLib {
	/// <summary>Cachen der Hilfetexte.</summary>
	public class CXTypeDictionary {
		private Type type;
		private CXHelpAttribute typeHelp;
		private System.Collections.Hashtable fieldHelp;
		public CXTypeDictionary(Type aType) {
			type = aType;
			typeHelp = null;
			fieldHelp = new System.Collections.Hashtable();
		}
		public Type L_Type {
			get { return type; }
		}
		public CXHelpAttribute TypeHelp {
			get {
				// A type without the attribute leaves typeHelp null, so every later access repeats
				// the reflection lookup.
				if (typeHelp == null) LoadTypeHelp();
				return typeHelp;
			}
		}
		public CXHelpAttribute GetFieldHelp(string aFieldName) {
			CXHelpAttribute fieldHelpString
				= (CXHelpAttribute)fieldHelp[aFieldName];
			if (fieldHelpString == null)
				fieldHelpString = LoadFieldHelp(aFieldName);
			return fieldHelpString;
		}
 		private void LoadTypeHelp() {
			// With inherit false only attributes declared on the type itself count, and the first
			// one returned is used.
			object[] attribs
				= type.GetCustomAttributes(typeof(CXHelpAttribute), false);
			if (attribs.Length > 0)
				typeHelp = (CXHelpAttribute)attribs[0];
		}

		private CXHelpAttribute LoadFieldHelp(string fieldName) {
			CXHelpAttribute retVal = null;
			object[] attribs = null;
			// Public and non-public instance fields are searched; static fields are not.
			System.Reflection.FieldInfo fieldInfo
				= type.GetField(fieldName,
					BindingFlags.NonPublic
					| BindingFlags.Instance
					| BindingFlags.Public);
			if (fieldInfo != null)
				attribs
					= fieldInfo.GetCustomAttributes(typeof(CXHelpAttribute), false);
			if ((attribs != null) && (attribs.Length > 0)) {
				retVal = (CXHelpAttribute)attribs[0];
				// Only hits are cached; a missing field or one without the attribute returns null
				// and is looked up again on the next call.
				fieldHelp.Add(fieldName, retVal);
			}
			return retVal;
		}
	}
}
