/*
 * Turns the text a user typed into a filter text box into a filter expression, written to the
 * output of an "sf-textbox" processing instruction on a variable text page. Execute reads the
 * variable's current value from the VarTextRoot controller and passes it to ParseContent. For a
 * blank value, ParseContent writes "true()". When the composite attribute is "true", it hands the
 * value to the composite writer. Otherwise leading and trailing '*' characters select a contains,
 * starts-with, ends-with or equals expression. The required expr attribute and the case-sens flag
 * are passed on to those expression writers unchanged.
 */
using System;
using Valrozo.CYREZA;
using Valrozo.CYREZA.XML;
using Valrozo.CYREZA.XML.XPPI;
using Valrozo.Ctls.DesPage.VarText.Comp;

namespace Valrozo.Ctls.DesPage.VarText.PI
{
    public class StringFilterTextBoxInstr : GenVarTextInstr
    {
        //--- constants -------------------------------------------
        //
        public const string STN_INSTR_TYPENAME = "sf-textbox";
        /// <summary>
        /// A value that trims to this single character means no filtering; at either end of a
        /// longer value it marks a wildcard.
        /// </summary>
        private const char STN_REPL_CHAR = '*';
        /// <summary>
        /// Only these four characters are stripped when looking for the wildcard, while the
        /// single-star check uses string.Trim.
        /// </summary>
        private static char[] STN_TRIM_CHARS = new char[] { ' ', '\t', '\n', '\r' };
        private const string ATT_VALEXPR_NAME = "expr";
        private const string ATT_CASESENS_NAME = "case-sens";
        private const string ATT_COMPOSITE_NAME = "composite";
        
        //--- construction/distruction ----------------------------
        //

        public StringFilterTextBoxInstr()
        { 
        }//constr

        //--- public section --------------------------------------
        //

        public override string InstructionTypeName
        {
            get { return STN_INSTR_TYPENAME; }
        }

        /// <summary>
        /// Executes the processing instruction in the given
        /// execution environment.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">
        /// anExecEnv is null
        /// </exception>
		/// <exception cref="Valrozo.STN.XML.XPPI.CXPIException">
		/// This processing instruction was not accepted in this
		/// execution context.
		/// </exception>
		/// <param name="anExecEnv">A single execution environment.</param>
		/// <param name="ea">Some event parameter.</param>
		public override void Execute(
            CXExecEnvironment anExecEnv,
            CXNamespaceDetectedEventArgs ea) 
        {
            // Precondition check:
            //
            if (anExecEnv.ExecController == null) 
            {
                // Only the controller is checked here; a null controller raises
                // ArgumentNullException.
                throw new ArgumentNullException("InstrExecController");
            }

            VarTextRoot refVarTextExecContr = anExecEnv.ExecController as VarTextRoot;
            if (refVarTextExecContr == null) {
                // Under any other kind of controller the base class does the execution and this
                // class writes nothing.
                base.Execute(anExecEnv, ea);
                return;
            }
            string strValue = refVarTextExecContr.GetVariableValue(this.ID);
            ParseContent(ea.Writer, strValue);
        }//Execute

        public override void CheckEmptyState(bool anEmptyState) 
        {
            // The instruction must be an empty element; a non-empty one is rejected through
            // ThrowInstrIsNotEmptyExc.
            if (!anEmptyState) {
                ThrowInstrIsNotEmptyExc();
            }
        }

        protected override string[] GetRequiredAttributes() {
            // expr is required in addition to whatever the base class requires.
            return AddAttribute(base.GetRequiredAttributes(), ATT_VALEXPR_NAME);
        }

        protected override string[] GetPossibleAttributes() {
            string[] posAtts = base.GetPossibleAttributes();
            return AddAttributes(posAtts, new string[] { ATT_VALEXPR_NAME, ATT_CASESENS_NAME, ATT_DEFVAL_NAME, ATT_COMPOSITE_NAME });
        }

        protected override void CheckAllAttributeValues() {
            base.CheckAllAttributeValues();

            // case-sens="true|false" expected: 
            String strValue = this.GetAttributeValue(ATT_CASESENS_NAME);
            // Both flags may be absent; if present they must be exactly "true" or "false" in
            // lowercase.
            if (strValue != null && strValue != "true" && strValue != "false" ) {
                String message = CXResMan.RM.GetString("msgProcInstrAttBoolError");
                ThrowAttValExc(ATT_CASESENS_NAME, strValue, message);
            }

            // composite="true|false" expected: 
            strValue = this.GetAttributeValue(ATT_COMPOSITE_NAME);
            if (strValue != null && strValue != "true" && strValue != "false" ) {
                String message = CXResMan.RM.GetString("msgProcInstrAttBoolError");
                ThrowAttValExc(ATT_COMPOSITE_NAME, strValue, message);
            }
        }

        protected override VarTextControl GetNewControl() {
            // The text box gets this instruction's ID and type name and copies the label, default
            // value and width limits.
            VarTextTextBox retVal = new VarTextTextBox(this.ID, this.InstructionTypeName);
            retVal.LabelText    = this.Label;
            retVal.DefaultValue = this.DefaultValue;
            retVal.MinWidth     = this.MinWidth;
            retVal.MaxWidth     = this.MaxWidth;
            return retVal;
        }

        private void ParseContent(System.Xml.XmlWriter anXmlWriter, string aValue) {
            // A null, empty or whitespace-only value writes "true()", so an empty filter box
            // matches every entry.
            if (String.IsNullOrWhiteSpace(aValue)) {
                // Free text filter - so we set it to always true:
                anXmlWriter.WriteString("true()");
            } else {
                // Here we determine, which instruction exactly was instantiated:
                string strCompositeValue = this.GetAttributeValue(ATT_COMPOSITE_NAME);
                // ToLower makes "TRUE" count as composite here as well, while attribute validation
                // accepts only lowercase.
                bool bIsComposite = strCompositeValue != null && strCompositeValue.ToLower() == "true";
                if (bIsComposite) {
                    WriteCompositeTerm(anXmlWriter, aValue);
                } else {
                    WriteSingleTerm(anXmlWriter, aValue);
                }
            }
        }

        private void WriteCompositeTerm(System.Xml.XmlWriter anXmlWriter, string aValue) {
            string strValueExpr = this.GetAttributeValue(ATT_VALEXPR_NAME);
            string strCaseSens = this.GetAttributeValue(ATT_CASESENS_NAME);
            CXXPCompositeInstr.WriteExpression(anXmlWriter, strCaseSens, strValueExpr, aValue);
        }

        private void WriteSingleTerm(System.Xml.XmlWriter anXmlWriter, string aValue) {
            string strValueExpr = this.GetAttributeValue(ATT_VALEXPR_NAME);
            string strCaseSens = this.GetAttributeValue(ATT_CASESENS_NAME);
            string strTrimValue = aValue.Trim();
            if (strTrimValue == STN_REPL_CHAR.ToString()) {
                // Special case: a single star '*' means that we do not
                // filter at all but display all entries, therefore we
                // return always 'true'.
                anXmlWriter.WriteString("true()");
            } else {
                // a star value can be * something, something * or *
                // something *, therefore we check the begin and end
                // of the value by stripping all spaces at both ends:
                //
                string strStripBegin = aValue.TrimStart(STN_TRIM_CHARS);
                // The value is not blank, so after TrimStart at least one character remains and
                // index 0 exists.
                if (strStripBegin[0] == STN_REPL_CHAR) {
                    // * something or * something *
                    string strRestBegin = strStripBegin.Substring(1);
                    string strStripEnd = strRestBegin.TrimEnd(STN_TRIM_CHARS);
                    // Example: "*abc*" becomes "abc*" after the first star and ends with '*', so
                    // contains is written with "abc"; "*abc" gives ends-with "abc". A space after
                    // the leading star stays in the search text: "* abc" searches for " abc".
                    if (strStripEnd[strStripEnd.Length-1] == STN_REPL_CHAR) {
                        // * something *
                        string strRestEnd = strStripEnd.Substring(0, strStripEnd.Length - 1);
                        CXXPContainsInstr.WriteExpression(anXmlWriter, strCaseSens, strValueExpr, strRestEnd);
                    } else {
                        // * something
                        CXXPEndsWithInstr.WriteExpression(anXmlWriter, strCaseSens, strValueExpr, strStripEnd);
                    }
                } else {
                    // something * or something
                    string strStripEnd = aValue.TrimEnd(STN_TRIM_CHARS);
                    // Example: "abc*" writes starts-with with "abc". Plain "abc" writes equals
                    // with aValue itself, so any surrounding whitespace is kept in the compared
                    // text.
                    if (strStripEnd[strStripEnd.Length - 1] == STN_REPL_CHAR) {
                        // something *
                        string strRestEnd = strStripEnd.Substring(0, strStripEnd.Length - 1);
                        CXXPStartsWithInstr.WriteExpression(anXmlWriter, strCaseSens, strValueExpr, strRestEnd);
                    } else {
                        // something
                        CXXPEqualsInstr.WriteExpression(anXmlWriter, strCaseSens, strValueExpr, aValue);
                    }
                }
            }
        }
    }//StringFilterTextBoxInstr
}//ns
