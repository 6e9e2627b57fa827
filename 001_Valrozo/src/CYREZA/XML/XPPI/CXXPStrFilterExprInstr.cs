/*
 * An instruction of type "str-filter-expr". When its execution ends, it passes its sub-value to
 * its parent universal string filter instruction as a filter expression, keyed by its own type
 * name.
 */
namespace Valrozo.CYREZA.XML.XPPI
{
	public class CXXPStrFilterExprInstr : CXXPStrFilterGenInstr
	{
        public const string STN_INSTR_TYPENAME = "str-filter-expr";


		public CXXPStrFilterExprInstr()
			: base()
		{}

		override public void L_Dispose()
		{
			if (! IsDisposed)
				{
				base.L_Dispose();
				}
		}

        /// <remarks>
        /// virtual
        /// </remarks>
        override public string InstructionTypeName
        {
            get { return CXXPStrFilterExprInstr.STN_INSTR_TYPENAME; }
        }

        override public void EndExecute(CXExecEnvironment anExecEnv, CXNamespaceDetectedEventArgs ea)
        {
            base.EndExecute(anExecEnv, ea);

            // The parent must be a universal string filter instruction, because the result of the
            // cast is used without a check.
            CXXPUniversalStrFilterInstr strFilter = this.ParentInstr as CXXPUniversalStrFilterInstr;
            strFilter.SetFilterExpr(this.InstructionTypeName, this.SubValue);
        }
    }
}
