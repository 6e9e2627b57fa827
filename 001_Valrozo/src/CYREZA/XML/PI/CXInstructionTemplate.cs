/*
 * Defines a meta instruction whose hooks add nothing to the base class. Validation defers to
 * CXGenInstruction, while execution, the empty-state check and the attribute checks are empty, so
 * running it leaves the writer and the reader position untouched.
 */
using System.Xml;

namespace Valrozo.CYREZA.XML.PI {
    /// <summary>
    ///	An instance of this class processes a single meta instruction in a instruction masked XML source
    /// </summary>
    public class CXInstructionTemplate : CXGenInstruction {

        #region props

        /// <summary>
        /// Namespace for the identifiable set of meta instructions
        /// </summary>
        public const string STN_INSTR_TYPENAME = "instr-type";

        #endregion

        #region construction and destruction

        public CXInstructionTemplate () {
        }

        /// <summary>
        /// Base disposal runs only while IsDisposed is false, so a repeated L_Dispose does nothing.
        /// </summary>
        public override void L_Dispose () {
            if (IsDisposed == false) {
                base.L_Dispose ();
            }
        }

        #endregion

        #region instruction interface

        /// <summary>
        /// CXXmlProcessor compares this name with the local name of each closing instruction
        /// element, so the end tag must be named instr-type.
        /// </summary>
        public override string InstructionTypeName {
            get { 
                return STN_INSTR_TYPENAME; 
            }
        }

        #endregion

        #region source control interface

        public override bool Validate (CXExecEnvironment anExecEnv, bool isOnOriNode, XmlReader anXmlReader) {
            return base.Validate (anExecEnv, isOnOriNode, anXmlReader);
        }

        public override bool EndValidate (bool isOnOriNode, XmlReader anXmlReader) {
            return base.EndValidate (isOnOriNode, anXmlReader);
        }

        public override void Execute (CXExecEnvironment anExecEnv, CXNamespaceDetectedEventArgs ea) {
        }
        
        public override void EndExecute (CXExecEnvironment anExecEnv, CXNamespaceDetectedEventArgs ea) {
        }

        /// <summary>
        /// Left empty, so both the self-closing and the open-and-close forms are accepted.
        /// </summary>
        public override void CheckEmptyState (bool anEmptyState) {
        }

        protected override string[] GetRequiredAttributes () {
            return new string[] {  };
        }
        
        protected override string[] GetPossibleAttributes () {
            return new string[] {  };
        }
        
        protected override void CheckAllAttributeValues () {
        }
        #endregion
    }
}
