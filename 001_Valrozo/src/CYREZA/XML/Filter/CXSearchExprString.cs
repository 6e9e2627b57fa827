/*
 * Represents a plain string search term and turns it into an XPath contains() call that tests a
 * given expression against the stored search string, passing case sensitivity on to the parser's
 * helper methods.
 */
namespace Valrozo.CYREZA.XML.Filter {
    using System;
    using System.Text;

    /// <summary>
    /// Summary description for CXSearchExprString.
    /// </summary>
    public class CXSearchExprString : CXSearchExprGenString {
        internal const string STN_EXPRTYPE_NAME = "String";

        public CXSearchExprString(string aValue) : base(aValue) { }

        public override string ExprType {
            get { return STN_EXPRTYPE_NAME; }
        }

        /// <summary>
        /// GetExprStartFunc receives the function name contains and the expression, and
        /// GetValueEndFunc receives the search string; the comma between them and the closing ')'
        /// are appended here.
        /// </summary>
        public override string BuildXPExpr(string anXPExpr, bool caseSens) {
            StringBuilder builder = new StringBuilder();
            CXSearchExprParser.GetExprStartFunc("contains", anXPExpr, builder, caseSens);
            builder.Append(", ");
            CXSearchExprParser.GetValueEndFunc(SearchString, builder, caseSens);
            builder.Append(')');
            return builder.ToString();
        }
    }
}
