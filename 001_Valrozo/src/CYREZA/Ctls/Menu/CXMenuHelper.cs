using System;
using System.Windows.Forms;

using Valrozo.CYREZA.Cmd;

namespace Valrozo.CYREZA.Ctls.Menu {
	/// <summary>
	/// Utility class to support implementors 
	/// of <see cref="ICXMenuItemGroup"/> with often used methods.
	/// </summary>
	/// <example>implementors:
	/// 	<list type="bullet">
	/// 		<item><see cref="CXMenuItem"/></item>
	/// 		<item><see cref="CXMenuItemGroup"/></item>
	/// 	</list>
	/// </example>
	public sealed class CXMenuHelper {
		private CXMenuHelper() {}

		//	***********************************
		//	INTERNAL METHODS
		//	***********************************

		internal static CXMenuItem getNewSeparator(){
			CXMenuItem l_ret = new CXMenuItem();
			l_ret.Text = "-";
			return l_ret;
		}

		/// <summary>
		/// Remove all internal menu items of <c>aMiGrp</c> (<see cref="ICXCommandGroupItem"/>).
		/// </summary>
		/// <param name="aMiGrp">
		/// <see cref="ICXCommandGroupItem"/> which contains the items to be removed.
		/// </param>
		internal static void l_Clear(ICXMenuItemGroup aMiGrp){
			// L_Items always begins with the start separator and ends with the end separator, so
			// the loop runs from Count - 2 down to 1 and leaves both in place. Going backwards
			// keeps the remaining indexes valid as items are removed. Nested groups are cleared
			// before they are removed.
			for(int v_ind = aMiGrp.L_Items.Count - 2; v_ind > 0; v_ind --){
				CXGenMenuItem l_item = (CXGenMenuItem)aMiGrp.L_Items[v_ind];
				CXMenuItemGroup l_mnuItemGrp = l_item as CXMenuItemGroup;
				if(l_mnuItemGrp != null) l_mnuItemGrp.l_Clear();
				removeL_Item(aMiGrp, l_item);
			}
		}
		
		private static void addL_Item(ICXMenuItemGroup aMiGrp, CXGenMenuItem anL_Item){
			// Count - 2 is the position just before the end separator in external index space; the
			// Insert below adds 1 for the start separator.
			addL_Item(aMiGrp, aMiGrp.L_Items.Count - 2, anL_Item);
		}

		/// <summary>
		/// anIndex counts from 0 and excludes the start separator. For example, anIndex 0 becomes
		/// list position 1, directly after the start separator.
		/// </summary>
		private static void addL_Item(ICXMenuItemGroup aMiGrp, int anIndex, CXGenMenuItem anL_Item){
			// we have to add one at external index space 
			// because of start separator
			int l_sharpIndex = anIndex + 1;

			aMiGrp.L_Items.Insert(l_sharpIndex, anL_Item);
			CXGenMenuItem l_preceedingItem = (CXGenMenuItem)aMiGrp.L_Items[l_sharpIndex - 1];
			CXMenuItemGroup l_mnuItemGrp = l_preceedingItem as CXMenuItemGroup;
			// When the preceding item is a group, the new item goes after that group's end
			// separator, so it is placed after all of the group's entries in the real menu.
			if(l_mnuItemGrp != null) l_preceedingItem = l_mnuItemGrp.EndSeparator;
			// This converts the logical position into a position in the parent MenuItem's real
			// child list, which also holds the items of other groups.
			int l_nextExIndex = aMiGrp.getFullMenu().ParentItem.MenuItems.IndexOf((MenuItem)l_preceedingItem) + 1;
			aMiGrp.genAddLItem(l_nextExIndex, anL_Item);
		}

		private static void removeL_Item(ICXMenuItemGroup aMiGrp, CXGenMenuItem anL_Item){
			aMiGrp.L_Items.Remove(anL_Item);
			aMiGrp.genRemoveLItem(anL_Item);
		}

		internal static void fill(ICXMenuItemGroup aMiGrp, CXCommandGroup aCmdGrp){
			foreach(CXCommandElement v_cmdEl in aCmdGrp)
				addNewItem(aMiGrp, aMiGrp.L_Items.Count - 2, v_cmdEl);
		}

		internal static void OnCommandGrpChanged(ICXMenuItemGroup aMiGrp, object sender, CXCommandGroupChangedEventArgs cea) {
			CXCommandGroup l_cmdGrp = sender as CXCommandGroup;

			if(l_cmdGrp != null){
				if(cea.ElementChangeType == CXCommandGroupChangedEventArgs.ChangeType.Added){
					int l_index = l_cmdGrp.IndexOf(cea.ChangedElement);
					if(l_index >= 0)
						// add new element from command element event
						addNewItem(aMiGrp, l_index, cea.ChangedElement);
				}else if(cea.ElementChangeType == CXCommandGroupChangedEventArgs.ChangeType.Removed){
					// remove element from command element event
					removeItem(aMiGrp, cea.ChangedElement);
				}else if(cea.ElementChangeType == CXCommandGroupChangedEventArgs.ChangeType.Moved){
					// remove and add the corresponding menu item
					// like it is done when an element is added and removed
					moveItem(aMiGrp, cea.ChangedElement, l_cmdGrp.IndexOf(cea.ChangedElement));
				}
			}
		}
		
		private static void addNewItem(ICXMenuItemGroup aMiGrp, int anIndex, CXCommandElement aCmdEl) {
			CXCommandGroup l_cmdGrp = aCmdEl as CXCommandGroup;
			// add a new <code>CXCommandGroup</code> as <see cref="CXMenuItemGroup"/>
			// so the items of this group can be added after it is opend
			if(l_cmdGrp != null && !l_cmdGrp.Extended){
				// we have a new menu group
				CXMenuItemGroup l_mnuItmGrp = new CXMenuItemGroup(false, aMiGrp);
				// For a group, the command element is assigned after the item has been added; for
				// a plain item it is assigned before.
				addL_Item(aMiGrp, anIndex, l_mnuItmGrp);
				l_mnuItmGrp.CmdElement	= l_cmdGrp;
			}else{
				// we have a new menu item
				CXMenuItem l_mnuItem = new CXMenuItem();
				l_mnuItem.CmdElement	= aCmdEl;
				addL_Item(aMiGrp, anIndex, l_mnuItem);
			}
			// we don't set the visibility property yet because of the filter
		}
		
		private static void removeItem(ICXMenuItemGroup aMiGrp, CXCommandElement aCmdEl) {
			foreach(CXGenMenuItem v_genItem in aMiGrp.L_Items){
				if(v_genItem.CmdElement == aCmdEl){
					v_genItem.CmdElement = null;
					// we do not call internal methods of 
					// command element here
					removeL_Item(aMiGrp, v_genItem);
					// The loop must break straight after the removal, because the list being
					// enumerated has just changed.
					break;
				}
			}
		}
		
		/// <summary>
		/// Remove and add are both done in a single step of the enumeration, after which the loop
		/// breaks. Without the break, the enumerator would see a modified list.
		/// </summary>
		private static void moveItem(ICXMenuItemGroup aMiGrp, CXCommandElement aCmdEl, int aNewIndex) {
			foreach(CXGenMenuItem v_genItem in aMiGrp.L_Items){
				if(v_genItem.CmdElement == aCmdEl){
					// we do not call internal methods of 
					// command element here
					removeL_Item(aMiGrp, v_genItem);
					addL_Item(aMiGrp, aNewIndex, v_genItem);
					break;
				}
			}
		}

		//	***********************************
		//	PUBLIC METHODS
		//	***********************************
		
		/// <summary>
		/// Checks all separators with their properties and removes some of them.<br/>
		/// Internal used to check, if validity rules of CX++ forbid a separator to be active.
		/// </summary>
		/// <param name="aMiGrp">
		/// The <see cref="ICXMenuItemGroup"/> from which the separators are to get checked.
		/// </param>
		/// <example>
		/// Removes a sparator that is
		/// <list type="bullet">
		/// 	<item>the first menuitem in the group</item>
		/// 	<item>the last menuitem in the group</item>
		/// 	<item>double defined in a row</item>
		/// </list>
		/// </example>
		public static void checkSeparators(ICXMenuItemGroup aMiGrp){
			// Separators are assessed in document order across nested visible groups. A separator
			// is shown only if the last visible item before it is a plain item that is not a
			// separator, which hides leading and doubled separators. A trailing separator is
			// hidden at the end.
			CXGenMenuItem l_lastVisibleItem = null;

			// Each group's wanted flags must be computed before visibility is assessed, and hidden
			// groups are skipped.
			setWantedSeparators(aMiGrp);

			l_lastVisibleItem	= setSeparatorVisibility(aMiGrp, l_lastVisibleItem);

			//	check if the last definetly visbile item is a separator
			if(l_lastVisibleItem != null && l_lastVisibleItem.isSeparator()){
				l_lastVisibleItem.L_Visible = false;
			}
		}

		private static void setWantedSeparators(ICXMenuItemGroup aMiGrp){
			aMiGrp.setWantedSeparators();
			foreach(CXGenMenuItem v_genItem in aMiGrp.L_Items){
				CXMenuItemGroup v_grp = v_genItem as CXMenuItemGroup;
				if(v_grp != null && v_grp.L_Visible) setWantedSeparators(v_grp);
			}
		}

		private static CXGenMenuItem setSeparatorVisibility(ICXMenuItemGroup aMiGrp, CXGenMenuItem aLastVisibleItem){
			CXGenMenuItem l_retItem = aLastVisibleItem;
			foreach(CXGenMenuItem v_genItem in aMiGrp.L_Items){
				if(v_genItem == aMiGrp.StartSeparator){
					if(aMiGrp.StartSeparatorWanted)
						l_retItem = setWantedSeparator(aMiGrp.StartSeparator, l_retItem);
					else
						aMiGrp.StartSeparator.L_Visible = false;
				}else if(v_genItem == aMiGrp.EndSeparator){
					if(aMiGrp.EndSeparatorWanted)
						l_retItem = setWantedSeparator(aMiGrp.EndSeparator, l_retItem);
					else
						aMiGrp.EndSeparator.L_Visible = false;
				}else if(v_genItem.L_Visible){
					// the item is visible
					CXMenuItem v_mnuItem = v_genItem as CXMenuItem;
					if(v_mnuItem != null && v_mnuItem.isSeparator())
						l_retItem = setWantedSeparator(v_mnuItem, l_retItem);
					else{
						CXMenuItemGroup v_mnuGrp = v_genItem as CXMenuItemGroup;
						// A visible nested group is walked inline, so separators at its edges are
						// judged against items outside the group as well.
						if(v_mnuGrp != null) l_retItem = setSeparatorVisibility(v_mnuGrp, l_retItem);
						else l_retItem = v_genItem;
					}
				}
			}
			return l_retItem;
		}

		private static CXGenMenuItem setWantedSeparator(CXMenuItem aSep, CXGenMenuItem aLastVisibleItem){
			CXGenMenuItem l_retItem = aLastVisibleItem;
			// A group or null (nothing shown yet) also counts as a reason to hide the separator.
			if(l_retItem is CXMenuItem && !l_retItem.isSeparator()){
				aSep.L_Visible	= true;
				l_retItem		= aSep;
			}else
				aSep.L_Visible	= false;

			return l_retItem;
		}
	}
}
