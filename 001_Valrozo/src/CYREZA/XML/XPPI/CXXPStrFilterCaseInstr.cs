/*
 * Instruction of type "str-filter-case" that, once its execution ends, hands its type name and
 * SubValue to the parent universal string-filter instruction through SetFilterCaseSense. It takes
 * its parent and child rules and its empty check from CXXPStrFilterGenInstr.
 */
namespace Valrozo.CYREZA.XML.XPPI
{
    using Valrozo.CYREZA.XML.XPPI;
    using Valrozo.CYREZA.XML.PI;

    /// <summary>
    /// CXXPStrFilterCaseInstr:
    /// * XPP instruction for STN string filtering type casing
    /// </summary>
    public class CXXPStrFilterCaseInstr : CXXPStrFilterGenInstr
    {
        /// <summary>
        /// Returned by InstructionTypeName and passed to the parent as the name of the setting.
        /// </summary>
        public const string STN_INSTR_TYPENAME = "str-filter-case";

        #region *** construction & destruction - CXXPStrFilterCaseInstr ***
        public CXXPStrFilterCaseInstr()
        {
        }

        public override void L_Dispose()
        {
            if (!base.IsDisposed)
            {
                base.L_Dispose();
            }
        }

        #endregion

        #region *** public methods - overrides ***
        public override string InstructionTypeName
        {
            get
            {
                return (STN_INSTR_TYPENAME);
            }
        }

        public override void EndExecute(CXExecEnvironment anExecEnv,
            CXNamespaceDetectedEventArgs ea)
        {
            base.EndExecute(anExecEnv, ea);

            CXXPUniversalStrFilterInstr strFilterInstr = ParentInstr as CXXPUniversalStrFilterInstr;
            // Expects ParentInstr to be a CXXPUniversalStrFilterInstr; the base EndExecute has
            // already run before the value is handed over.
            strFilterInstr.SetFilterCaseSense(InstructionTypeName, SubValue);
        }

        #endregion
    }
}
