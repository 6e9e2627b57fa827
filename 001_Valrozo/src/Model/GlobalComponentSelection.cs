using Valrozo.Main;

namespace Valrozo.Model
{
	/// <summary>
	/// Selection that also remembers which controller made the current selection.
	/// </summary>
	public class GlobalComponentSelection : ComponentSelection
	{
		private I_ComponentSelectionController	m_currSelController;

		public GlobalComponentSelection() : base()
		{
			m_currSelController = null;
		}

		/// <summary> Access to the current selection controller </summary>
		public I_ComponentSelectionController CurrentSelController
		{
			get { return m_currSelController; }
		}

		/// <summary>
		/// Replacing the current selection with the new selection
		/// One component is passed to be used as the main component
		/// </summary>
		/// <param name="aComp">The new main selected Component. Can be null</param>
		/// <returns>true if a pseudo event causes a treeody reapplication to the current selection module</returns>
		public bool ReplaceCompColl ( Component aComp, I_ComponentSelectionController aCompSelController)
		{
			// The controller is stored even when the selection itself is left unchanged.
			m_currSelController = aCompSelController;
			bool retVal = true;
			// Without a current project only clearing the selection is applied; any other
			// selection is ignored and reported as true.
			if (ProjHandler.Inst.CurrentProject!=null || aComp==null) {
				retVal = ReplaceCompColl(aComp);
			}
			// When nothing changed no selection event runs, so edit command enabling is adjusted
			// here instead.
			if (!retVal) ProjHandler.Inst.AdjustEditCmdEnabling();
			return retVal;
		}

		/// <summary>
		/// Replacing the current selection with the new selection
		/// This function can be used if the new selection contains multiple components with no representing main component
		/// </summary>
		/// <param name="newComps">The new Component array</param>
		/// <returns>true if a pseudo event causes a treeody reapplication to the current selection module</returns>
		public bool ReplaceCompColl ( Component[] newComps, I_ComponentSelectionController aCompSelController)
		{
			m_currSelController = aCompSelController;
			bool retVal = true;
			// As above, an empty or null array is applied even when no project is open.
			if (ProjHandler.Inst.CurrentProject!=null || newComps==null || newComps.Length==0) {
				retVal = ReplaceCompColl ( newComps );
			}
			if (!retVal) ProjHandler.Inst.AdjustEditCmdEnabling();
			return retVal;
		}
	}
}
