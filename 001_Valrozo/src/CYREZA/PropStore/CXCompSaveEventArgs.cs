using System;
using System.Collections;

namespace Valrozo.CYREZA.PropStore
{
	/// <summary>
	/// EventArgs for the BeforeSave, 
	/// AfterSave, BeforeRestore and 
	/// AfterRestore events.
	/// </summary>
	public class CXCompSaveEventArgs: EventArgs
	{
		/// <summary>
		/// The current property path.
		/// </summary>
		private ArrayList propPath;
		
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="aPropPath">The current property path.</param>
		public CXCompSaveEventArgs(ArrayList aPropPath)
		{
			// Holds the caller's list itself, not a copy, so handlers that change PropertyPath
			// change the path used by the group.
			propPath = aPropPath;
		}

		/// <summary>
		/// Gets the property path for the current state.
		/// </summary>
		public ArrayList PropertyPath{get{return propPath;}}
	}
}
