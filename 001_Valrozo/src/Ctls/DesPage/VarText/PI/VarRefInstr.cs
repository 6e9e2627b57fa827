using System;
using System.Collections.Generic;
using Valrozo.CYREZA;
using Valrozo.CYREZA.XML;
using Valrozo.CYREZA.XML.XPPI;
using Valrozo.Ctls.DesPage.VarText.Comp;

namespace Valrozo.Ctls.DesPage.VarText.PI
{
    /// <summary>
    /// Variable Reference Processing Instruction.
    /// </summary>
    public class VarRefInstr : GenVarTextInstr
    {
        //--- constants -------------------------------------------
        //
        public const string STN_INSTR_TYPENAME = "var-ref";

        //--- construction/distruction ----------------------------
        //
        /// <summary>
        /// Default constructor.
        /// </summary>
        public VarRefInstr() 
        { 
        }//constr

        //--- public section --------------------------------------
        //

        public override string InstructionTypeName
        {
            get { return STN_INSTR_TYPENAME; }
        }

        /// <summary>
        /// Validates the processing instruction against errors
        /// during execution.
        /// </summary>
        /// <param name="anExecEnv">
        /// An execution environment.
        /// </param>
        /// <param name="isOnOriNode">
        /// True, if the execution is on an XML node from the
        /// original XML tree; otherwise false.
        /// </param>
        /// <param name="anXmlReader">The XML Reader's start node.</param>
        /// <exception cref="System.ArgumentNullException">
        /// anExecEnv is null.
        /// </exception>
        /// <exception cref="System.Xml.XmlException">
        /// This processing instruction was not accepted in this
        /// execution context.
        /// </exception>
        /// <returns>Returns true, if anXmlReader points to the 
        /// to the next siblings start node, when skipping this 
        /// instruction.
        /// </returns>
        public override bool Validate(
            CXExecEnvironment anExecEnv,
            bool isOnOriNode,
            System.Xml.XmlReader anXmlReader) 
        {
            // Precondition check:
            //
            if (anExecEnv.ExecController == null) 
            {
                throw new ArgumentNullException("InstrExecController");
            }

            // Interpretation of controller argument:
            //
            VarTextRoot refVarTextExecContr = anExecEnv.ExecController as VarTextRoot;
            // Checks only run under a VarTextRoot controller. Any other controller goes straight
            // to the base validation.
            if (refVarTextExecContr != null) 
            {
                // Postcondition check:
                if (refVarTextExecContr.ContainsID(this.ID) == false) {
                    // A reference to an unknown ID was found!
                    //
                    String strMessage = CXResMan.RM.GetString("msgProcInstrVarRefIDErr");
                    // The error message lists every known ID, separated by commas. For example,
                    // the IDs a and b give "a, b".
                    Dictionary<string, string> aValueDict = refVarTextExecContr.GetValueDictionary();
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    int i = 0;
                    foreach (string strKeyCurr in aValueDict.Keys) {
                        if (i>0) {
                            sb.Append(", ");
                        }
                        sb.Append(strKeyCurr);
                        i++;
                    }
                    strMessage = String.Format(strMessage, sb.ToString());
                    this.ThrowAttValExc(ATT_ID_NAME, this.ID, strMessage);
                }
                // An empty element writes out the variable's value. A non-empty element encloses
                // content that is shown or skipped, which only a checkbox variable can drive.
                if (!anXmlReader.IsEmptyElement) {
                    // <var-ref> is only supported for "checkbox" contents 
                    // at this time (includes comments). If found another content,
                    // we signal this encountered error:
                    VarTextControl refVarTextCtrl = refVarTextExecContr.GetVarTextControl(this.ID);
                    if (refVarTextCtrl as VarTextCheckBox == null) {
                        String strMessage = CXResMan.RM.GetString("msgProcInstrVarRefIDChkErr");
                        // If the ID has no control, refVarTextCtrl is null and this line is
                        // reached with it.
                        strMessage = String.Format(strMessage, STN_INSTR_TYPENAME, "checkbox", refVarTextCtrl != null ? (object)refVarTextCtrl.BuildByInstrType : null );                        
                        this.ThrowAttValExc(ATT_ID_NAME, this.ID, strMessage);
                    }
                }
            }
            return base.Validate(
                anExecEnv,
                isOnOriNode,
                anXmlReader);
        }//Validate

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
                throw new ArgumentNullException("InstrExecController");
            }

            // Under any controller other than VarTextRoot, the instruction produces no output and
            // skips nothing.
            VarTextRoot refVarTextExecContr = anExecEnv.ExecController as VarTextRoot;
            if (refVarTextExecContr == null) {
                return;
            }
            string strValue = refVarTextExecContr.GetVariableValue(this.ID);
            // An empty element is replaced by the variable's text. A null value writes nothing.
            if (ea.Reader.IsEmptyElement) {
                // Variante: create new content in new tree:
                //
                if (strValue != null) {
                    ea.Writer.WriteString(strValue);
                }
            } else {
                // Variante: skip tag and children:
                //
                if (strValue != "true") { 
                    ea.Reader.Skip();
                    // The reader has already moved past the skipped subtree, so processing is
                    // marked as no longer on the original node.
                    ea.IsOnOriNode = false;
                }                
            }
        }//Execute

        public override void EndExecute(
            CXExecEnvironment anExecEnv, 
            CXNamespaceDetectedEventArgs ea)
        {
        }//EndExecute

        public override void CheckEmptyState(bool anEmptyState) {
        }

        protected override string[] GetPossibleAttributes() {
            // Only the id attribute is allowed on var-ref.
            string[] aPosAtts = new string[1];
            aPosAtts[0] = ATT_ID_NAME;
            return aPosAtts; 
        }

        protected override VarTextControl GetNewControl() {
            // ControlBuilding is handled through the VarTextControl,
            // not through the instruction, since for example <var-ref>
            // does not need to create a new control and also the BuilderName
            // should only be filled in later at design-time. 
            return null; 
        }
    }//VarRefInstr


}//ns
