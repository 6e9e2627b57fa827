/*
 * Static helpers that write XPath fragments as text into an XmlWriter: a function-call opening
 * around an expression, and a quoted comparison value. Each part is wrapped in to-lower case
 * conversion when the comparison is case-insensitive, which means isCaseSens is null, empty or
 * exactly "false"; any other text, "False" included, counts as case-sensitive.
 */
using System.Xml;

namespace Valrozo.CYREZA.XML.XPPI {
	/// <summary>
	/// summary description for CXXPUtil
	/// </summary>
	public class CXXPUtil {
		public const string STN_STRING_DELIMITER = @""""; 
		public const string STN_ALT_STR_DELIMITER = "'"; 
			
		private CXXPUtil() {
			//---- no instanciation allowed ----
		}

		/// <summary>
		/// Quotes a literal: null or empty gives two double quotes, abc gives "abc", 'abc gives
		/// 'abc', and a lone " is closed to "".
		/// </summary>
		internal static string EnsureStringDelimiters(string aString) {
			string res = aString;
			if (string.IsNullOrEmpty(res)) {
				res = STN_STRING_DELIMITER + STN_STRING_DELIMITER;
			}
			else {
				//----- either " or ' valid -------
				if (res[0] != STN_STRING_DELIMITER[0] && res[0] != STN_ALT_STR_DELIMITER[0]) {
					res = STN_STRING_DELIMITER + res;
				}
				char beginChar = res[0];
				if (res.Length == 1 || res[res.Length-1] != beginChar) {
					res = res + beginChar.ToString();
				}
			}
			return res;
		}
		
		/// <summary>
		/// Leaves the function parenthesis open; WriteCompareValExpression closes it only when it
		/// is given the same function name, otherwise the caller must write the closing
		/// parenthesis.
		/// </summary>
		public static void WriteFuncStartExpression(XmlWriter anXmlWriter, string aFunctionName, 
			string isCaseSens, string anExpr) {
			//---- start with function opening ---------
			if(!string.IsNullOrEmpty(aFunctionName)) {
				anXmlWriter.WriteString(aFunctionName);
				anXmlWriter.WriteString("(");
			}
			//---------------- case sensitive expression ----------------
			if (string.IsNullOrEmpty(isCaseSens) || isCaseSens == "false") {
				CXXPCaseConvInstr.WriteStartExpression(anXmlWriter);
			}
			anXmlWriter.WriteString(anExpr);
			if (string.IsNullOrEmpty(isCaseSens) || isCaseSens == "false") {
				CXXPCaseConvInstr.WriteEndExpression(anXmlWriter, "to-lower");
			}
		}
		
		public static void WriteCompareValExpression(XmlWriter anXmlWriter, string aFunctionName, string isCaseSens, 
				string aValue) {
			//---------------- case sensitive expression ----------------
			if (string.IsNullOrEmpty(isCaseSens) || isCaseSens == "false") {
				CXXPCaseConvInstr.WriteStartExpression(anXmlWriter);
			}
			string expVal = EnsureStringDelimiters(aValue);
			anXmlWriter.WriteString(expVal);
			if (string.IsNullOrEmpty(isCaseSens) || isCaseSens == "false") {
				CXXPCaseConvInstr.WriteEndExpression(anXmlWriter, "to-lower");
			}
			//---------------- close function call ---------------
			if (!string.IsNullOrEmpty(aFunctionName)) {
				anXmlWriter.WriteString(")");
			}
		}
	}
}
