/*
 * Writes an XPath starts-with(...) call that tests whether an expression begins with a given
 * substring, and reports xp-startswith as its instruction type name. The static WriteExpression
 * does the writing, so callers without an instance can use it. The ObjWriteExpression override
 * sends instance writes through that same method, which delegates the function opening and the
 * compare value to CXXPUtil.
 */
namespace Valrozo.CYREZA.XML.XPPI
{
    using System;

    public class CXXPStartsWithInstr : CXXPGenCompareInstr
    {
        public const string         STN_INSTR_TYPENAME = "xp-startswith";

        private const string        STN_FUNCNAME = "starts-with";

        public CXXPStartsWithInstr()
        {
        }
        #region Destructor;
        public override void L_Dispose()
        {    // Dispose of all that is managed
            if (!IsDisposed)
            {
                base.L_Dispose();
            }
        }
        #endregion

        #region Method Utilities
        /// <summary>
        /// The case-sensitivity flag arrives as a string attribute value and is passed unchanged to
        /// both CXXPUtil calls, together with the function name.
        /// </summary>
        public static void WriteExpression(System.Xml.XmlWriter anXmlWriter, string isCaseSens, string anExpr, string aSubString)
        {
            CXXPUtil.WriteFuncStartExpression(anXmlWriter, STN_FUNCNAME, isCaseSens, anExpr);
            // The comma separates the expression argument from the compare-value argument inside
            // the function call.
            anXmlWriter.WriteString(", ");
            CXXPUtil.WriteCompareValExpression(anXmlWriter, STN_FUNCNAME, isCaseSens, aSubString);
        }
        #endregion

        #region Class Properties
        public override string InstructionTypeName { get { return STN_INSTR_TYPENAME; } }
        #endregion

        #region Object Methods

        protected override void ObjWriteExpression(System.Xml.XmlWriter anXmlWriter, string aCaseSensAttVal, string anExpr, string aValue)
        {
            WriteExpression(anXmlWriter, aCaseSensAttVal, anExpr, aValue);
        }
        #endregion
    }
}
