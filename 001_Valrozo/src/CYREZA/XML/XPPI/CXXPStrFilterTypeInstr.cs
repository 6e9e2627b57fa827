/*
 * Implements the "str-filter-type" instruction. After the base end-of-execution step, it passes
 * its own type name and its sub-value to its parent string filter instruction, which records them
 * as that filter's type.
 */
using Valrozo.CYREZA.IO;
using Valrozo.CYREZA.XML;

namespace Valrozo.CYREZA.XML.XPPI
{
	/// <summary>
	/// Summary description for CXXPStrFilterTypeInstr.
	/// </summary>
	public class CXXPStrFilterTypeInstr : CXXPStrFilterGenInstr
	{
		public const string STN_INSTR_TYPENAME = "str-filter-type";
		public CXXPStrFilterTypeInstr()
		{}

		#region L_Dispose()

		public override void L_Dispose() 
		{
			if (! this.IsDisposed) 
			{				
				base.L_Dispose();
			}
		}

		#endregion

		public override string InstructionTypeName { get { return CXXPStrFilterTypeInstr.STN_INSTR_TYPENAME; } }

		public override void EndExecute(CXExecEnvironment anExecEnv, CXNamespaceDetectedEventArgs ea) 
		{
			// Rufe zunächst seine eigene Basismethode auf ...
			base.EndExecute (anExecEnv, ea);

			// The parent has to be a CXXPUniversalStrFilterInstr; with any other parent the cast
			// yields null and the following call fails.
			CXXPUniversalStrFilterInstr parentInstr = this.ParentInstr as CXXPUniversalStrFilterInstr;
			parentInstr.SetFilterType(this.InstructionTypeName, this.SubValue);
		}

	}
}
