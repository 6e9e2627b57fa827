/*
 * Declares saving and restoring state, both taking an ArrayList and an ICXPropStorage.
 */
using System.Collections;

namespace Valrozo.CYREZA.PropStore
{
	public interface ICXStatePersistComp
	{
		void saveState(ArrayList al, ICXPropStorage appPref);
		void restoreState(ArrayList al, ICXPropStorage appPref);
	}
}
