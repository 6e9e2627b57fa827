/*
 * Handles the "str-filter-value" processing instruction: after the base end-execution, it passes
 * its SubValue to the enclosing universal string filter instruction under its own type name.
 */
#region usings


#endregion // .Net usings

#region Valrozo UI usings


#endregion

namespace Valrozo.CYREZA.XML.XPPI
{
	public 
	class CXXPStrFilterValueInstr : CXXPStrFilterGenInstr
	{
		public const string STN_INSTR_TYPENAME = "str-filter-value";

		public				CXXPStrFilterValueInstr	()		{  }

		/// <summary>
		/// The guard makes repeated dispose calls do nothing after the first.
		/// </summary>
		public	override void       L_Dispose               ()      { if (!IsDisposed)
																		{  base.L_Dispose();
																		}
																	}


		public	override
		string
		InstructionTypeName
		{
			get
			{
				return STN_INSTR_TYPENAME;
			}
		}


		#region Class implementation (Executing)

		public
		override
		void
		EndExecute	(	CXExecEnvironment 	    anExecEnv,
						CXNamespaceDetectedEventArgs    ea)
		{
			base.EndExecute(anExecEnv, ea);

			CXXPUniversalStrFilterInstr  parentFSI  = ParentInstr as CXXPUniversalStrFilterInstr;

			// The type name goes along with the value as its key, so the parent can tell which
			// filter setting this instruction supplies.
			parentFSI.SetFilterValue(InstructionTypeName, SubValue);
		}
		#endregion Class implementation
	}
}
