/*
 * An XPath processing instruction of type xp-equals that writes a comparison of an expression with
 * a value, joined by '=', through an XmlWriter.
 */
namespace Valrozo.CYREZA.XML.XPPI {
    using System.Xml;

    /// <summary>
    /// Summary description for CXXPEqualsInstr.
    /// </summary>
    public class CXXPEqualsInstr : CXXPGenCompareInstr {
        public const string STN_INSTR_TYPENAME = "xp-equals";

        public CXXPEqualsInstr() { }

        public override void L_Dispose() {
            if (!IsDisposed) {
                base.L_Dispose();
            }
        }

        /// <summary>
        /// Writes three parts in sequence to the same writer: the function start for the
        /// expression, a literal '=', then the compare value. Both helpers get null as their second
        /// argument and the raw case-sensitivity text.
        /// </summary>
        public static void WriteExpression(XmlWriter anXmlWriter, string isCaseSens, string anExpr, string aCompareVal) {
            CXXPUtil.WriteFuncStartExpression(anXmlWriter, null, isCaseSens, anExpr);
            anXmlWriter.WriteString("=");
            CXXPUtil.WriteCompareValExpression(anXmlWriter, null, isCaseSens, aCompareVal);
        }

        #region Overridden methods
        public override string InstructionTypeName {
            get { return STN_INSTR_TYPENAME; }
        }

        /// <summary>
        /// Forwards to the static writer, so both routes write the same text.
        /// </summary>
        protected override void ObjWriteExpression(XmlWriter anXmlWriter, string aCaseSensAttVal, string anExpr, string aValue) {
            WriteExpression(anXmlWriter, aCaseSensAttVal, anExpr, aValue);
        }
        #endregion Overridden methods
    }
}
