/*
 * An XPath processing instruction of type xp-composite: it parses a filter string into an XPath
 * expression and writes that expression as text through an XmlWriter.
 */
namespace Valrozo.CYREZA.XML.XPPI {
    using System;
    using System.Xml;
    using Valrozo.CYREZA.XML.Filter;

    /// <summary>
    /// Summary description for CXXPCompositeInstr.
    /// </summary>
    public class CXXPCompositeInstr : CXXPGenCompareInstr {
        public const string STN_INSTR_TYPENAME = "xp-composite";

        public CXXPCompositeInstr() { }

        public override void L_Dispose() {
            if (!IsDisposed) {
                base.L_Dispose();
            }
        }

        /// <summary>
        /// Case sensitivity is on only when the attribute text equals "true" ignoring case; null or
        /// any other text means case-insensitive. When the parser yields null or an empty string,
        /// true() is written, so the expression restricts nothing.
        /// </summary>
        public static void WriteExpression(XmlWriter anXmlWriter, string isCaseSens, string anExpr, string aFilterString) {
            bool isCS = isCaseSens != null && isCaseSens.ToLower() == "true";
            CXSearchExprParser fp = new CXSearchExprParser(aFilterString);
            string xpExprStr = fp.GetXPExpression(anExpr, isCS);
            if (string.IsNullOrEmpty(xpExprStr)) {
                xpExprStr = "true()";
            }
            // The parser is disposed before writing, since only the produced string is needed
            // afterwards.
            fp.L_Dispose();
            anXmlWriter.WriteString(xpExprStr);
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
