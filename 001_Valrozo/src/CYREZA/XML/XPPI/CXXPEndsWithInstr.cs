using System.Xml;

namespace Valrozo.CYREZA.XML.XPPI {
	/// <summary>
	/// this class represents a xpath expression for the "ends with" function
	/// note that this function is not available in xpath 1.0
	/// </summary>
	public class CXXPEndsWithInstr : CXXPGenCompareInstr {
		public const string STN_INSTR_TYPENAME = "xp-endswith";
		private const string STN_FUNCNAME = "substring";
		
		public CXXPEndsWithInstr() {
		}
		
		public override void L_Dispose() {
			if (!IsDisposed) {
				//---------- always call base --------
				base.L_Dispose();
			}
		}
		
		/// <summary>
		/// write the "ends with" expression to the output stream
		/// </summary>
		/// <param name="anXmlWriter"></param>
		/// <param name="isCaseSens"></param>
		/// <param name="anExpr"></param>
		/// <param name="aSubString"></param>
		public static void WriteExpression(XmlWriter anXmlWriter, string isCaseSens, string anExpr, string aSubString) {
			//---- write in the form: substring(<expr_attr_value>, string-length(<expr_attr_value>)-length)=<value> --------------
			CXXPUtil.WriteFuncStartExpression(anXmlWriter, STN_FUNCNAME, isCaseSens, anExpr);
			anXmlWriter.WriteString(", string-length(");
			anXmlWriter.WriteString(anExpr);
			anXmlWriter.WriteString(")-"); 
			// The start offset is length-1 because positions are 1-based. Example: "abc" gives 3-1
			// = 2.
			int trunRes = aSubString.Length - 1;
			anXmlWriter.WriteString(trunRes.ToString());
			anXmlWriter.WriteString(")=");
			CXXPUtil.WriteCompareValExpression(anXmlWriter, null, isCaseSens, aSubString);
		}
		
		public override string InstructionTypeName {
			get { return STN_INSTR_TYPENAME;}
		}
		
		protected override void ObjWriteExpression(XmlWriter anXmlWriter, string aCaseSensAttVal, string anExpr, string aValue) {
			//---- write in the form: substring(<attr_value>, string-length(<attr_value>)-length)=<value> ---------
			WriteExpression(anXmlWriter, aCaseSensAttVal, anExpr, aValue);
		}
	}
}
