/*
 * Collects the settings of a "str-filter" instruction and, when the instruction ends, writes the
 * matching string filter expression to the event's XML writer. Child instructions pass their
 * content in through the internal setters, naming themselves as the calling instruction. Type and
 * case sensitivity are checked against fixed value lists, while expression and value are stored as
 * given. Execute does nothing, so all output happens in EndExecute after the children have been
 * processed. Without a type child the filter is "contains", and without a case child the case flag
 * stays "false".
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

using Valrozo.CYREZA.XML.PI;

namespace Valrozo.CYREZA.XML.XPPI
{
    public class CXXPUniversalStrFilterInstr : CXGenInstruction
    {
        /// <summary>
        /// Allowed filter types; the first entry is the default set in L_Init, and
        /// BuildXPExpression dispatches on each of them.
        /// </summary>
        private static string[] sm_fltTypes = { "contains", "equals", "startswith", "endswith", "composite" };
        public const string STN_INSTR_TYPENAME = "str-filter";
        /// <summary>
        /// Shared by every instance and built once, on first access in PossibleChildren.
        /// </summary>
        private static Dictionary<string, CXInstrOccurence> sm_possChildren;
        private string m_fltType;
        private string m_fltExpr;
        private string m_fltValue;
        private string m_fltCaseSense;
       

        public CXXPUniversalStrFilterInstr()
        {
            L_Init();
        }
        public override void L_Dispose()
        {
            if (!this.IsDisposed)
            {
                base.L_Dispose();
            }
        }
        private void L_Init() 
        {
            m_fltType = sm_fltTypes[0];
            m_fltCaseSense = "false";
        }
        public override String InstructionTypeName { get { return STN_INSTR_TYPENAME; } }
        /*
         * validate
         */
        public override Boolean Validate(CXExecEnvironment anExecEnv, Boolean isOnOriNode, XmlReader anXmlReader)
        {
            return base.Validate(anExecEnv, isOnOriNode, anXmlReader);
        }
        public override Boolean EndValidate(Boolean isOnOriNode, XmlReader anXmlReader)
        {
            return base.EndValidate(isOnOriNode, anXmlReader);
        }
        /* 
         * Run-Time specific methods
         */
        public override void Execute(CXExecEnvironment anExecEnv, CXNamespaceDetectedEventArgs ea)
        {
            // no-op
        }
        public override void EndExecute(CXExecEnvironment anExecEnv, CXNamespaceDetectedEventArgs ea)
        {
            BuildXPExpression(ea.Writer);
        }
        /// <summary>
        /// A str-filter without content is rejected, since its expression and value children are
        /// required.
        /// </summary>
        public override void CheckEmptyState(Boolean anEmptyState)
        {
            if (anEmptyState)
            {
                ThrowInstrIsEmptyExc();
            }
        }
        /* 
         * section-o:main-overrides
         */
        protected override Dictionary<string, CXInstrOccurence> PossibleChildren
        {
            get
            {           
                if (sm_possChildren == null)
                {
                    sm_possChildren = new Dictionary<string, CXInstrOccurence>();
                    // Type and case children are registered with 0 and 1, expression and value
                    // children with 1 and 1.
                    AddPossibleChildren(sm_possChildren, "str-filter-type", 0, 1);
                    AddPossibleChildren(sm_possChildren, "str-filter-case", 0, 1);
                    AddPossibleChildren(sm_possChildren, "str-filter-expr", 1, 1);
                    AddPossibleChildren(sm_possChildren, "str-filter-value", 1, 1);
                }
                                
                return sm_possChildren;
            }
        }
        protected override String[] GetRequiredAttributes()
        {
            // The instruction takes no attributes, so both lists are empty and the attribute value
            // check has nothing to do.
            return new String[] { };
        }
        protected override String[] GetPossibleAttributes()
        {
            return new String[] { };
        }
        protected override void CheckAllAttributeValues()
        {
            return;
        }
        /* 
         * section-o:public-functionality
         */
        internal void SetFilterType(string aCallingInstrName, string aValue)
        {
            // The value is checked against sm_fltTypes only when it differs from the stored one,
            // so repeating the current type skips the check.
            if (m_fltType != aValue)
            {
                CheckContentRestrictedVals(aCallingInstrName, aValue, sm_fltTypes);
                m_fltType = aValue;
            }
        }
        internal void SetFilterCaseSense(string aCallingInstrName, string aValue) 
        {
            if (m_fltCaseSense != aValue)
            {
                // Case sensitivity is kept as the literal string "true" or "false" and handed
                // unchanged to the expression writers.
                CheckContentRestrictedVals(aCallingInstrName, aValue, new string[] {"true", "false"});
                m_fltCaseSense = aValue;
            }
        }
        internal void SetFilterExpr(string aCallingInstrName, string aValue)
        {
            if (m_fltExpr != aValue)
            {
                m_fltExpr = aValue;
            }
        }
        internal void SetFilterValue(string aCallingInstrName, string aValue)
        {
            if (m_fltValue != aValue)
            {
                m_fltValue = aValue;
            }
        }
        /* 
         * section-o:internal-functionality
         */
        private void BuildXPExpression(XmlWriter anXmlWriter)
        {
            // Each type delegates to the static WriteExpression of its own instruction class,
            // passing case flag, expression and value in the same order; a type not listed writes
            // nothing.
            switch (m_fltType)
            {
                case "contains":
                    CXXPContainsInstr.WriteExpression(anXmlWriter, m_fltCaseSense, m_fltExpr, m_fltValue);
                    break;
                case "equals":
                    CXXPEqualsInstr.WriteExpression(anXmlWriter, m_fltCaseSense, m_fltExpr, m_fltValue);
                    break;
                case "startswith":
                    CXXPStartsWithInstr.WriteExpression(anXmlWriter, m_fltCaseSense, m_fltExpr, m_fltValue);
                    break;
                case "endswith":
                    CXXPEndsWithInstr.WriteExpression(anXmlWriter, m_fltCaseSense, m_fltExpr, m_fltValue);
                    break;
                case "composite":
                    CXXPCompositeInstr.WriteExpression(anXmlWriter, m_fltCaseSense, m_fltExpr, m_fltValue);
                    break;
                default:
                    // Nothing.
                    break;
            }
        }
    }
}
