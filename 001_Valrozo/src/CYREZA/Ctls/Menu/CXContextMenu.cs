/*
 * A context menu at the top of a grouped-item hierarchy: it starts with two hidden separators in
 * its own item list, returns itself as parent and full menu, and never wants separators of its
 * own. Adding or removing an item recurses into CXMenuItemGroup members and changes the inherited
 * MenuItems collection. After each change, CXMenuHelper.checkSeparators updates separator
 * visibility. L_Dispose forwards to each CXGenMenuItem held in l_Items.
 */
using System.Windows.Forms;
using System.Collections;


namespace Valrozo.CYREZA.Ctls.Menu
{
	/// <summary>
	/// Context menu holding grouped menu items.
	/// </summary>
	public class CXContextMenu : ContextMenu, ICXMenuItemGroup, ICXGenMenuItem
	{
		// menu items; including separators
		private ArrayList l_Items;
		// separators needed to group functionality
		private CXMenuItem startSep;
		private CXMenuItem endSep;


		#region constructors
		public CXContextMenu() : base()
		{
			// The separators go only into l_Items here, not into MenuItems.
			l_Items = new ArrayList();

			startSep = CXMenuHelper.getNewSeparator();
			startSep.L_Visible = false;
			l_Items.Add(startSep);

			endSep = CXMenuHelper.getNewSeparator();
			endSep.L_Visible = false;
			l_Items.Add(endSep);
        }
		#endregion


		#region L_Dispose
		internal void L_Dispose()
		{
			if ( l_Items != null )
			{
				for ( int i = 0; i < l_Items.Count; i++ )
				{
					CXGenMenuItem item = l_Items[i] as CXGenMenuItem;

					if ( item != null )
					{
						item.L_Dispose();
					}
				}
			}
		}
		#endregion


		#region ICXGenMenuItem overrides
		/// <summary>
		/// Parent item to this + status information about it.
		/// </summary>
		public ICXGenMenuItem ParentItem
		{
			get{return this;}
		}
		#endregion


		#region items
		public ArrayList L_Items
		{
			get{return l_Items;}
		}
		#endregion


		#region separators
		/// <summary>
		/// To group menu items, each "Submenu" has its start and end separator.
		/// </summary>
		public CXMenuItem StartSeparator
		{
			get{return startSep;}
		}


		public CXMenuItem EndSeparator
		{
			get{return endSep;}
		}


		public bool StartSeparatorWanted
		{
			get{return false;}
		}


		public bool EndSeparatorWanted
		{
			get{return false;}
		}
		#endregion


		#region ICXMenuItemGroup
        public ICXMenuItemGroup getFullMenu()
        {
			return this;
        }


		public void genAddLItem(int anIndex, CXGenMenuItem anL_Item)
		{
			CXMenuItemGroup tmpItem = anL_Item as CXMenuItemGroup;
	
			if ( tmpItem != null )
			{
				int i = anIndex;
				// Each member goes at a position that advances by the number of native items the
				// recursive call actually inserted. For example, a nested group of three starting
				// at index 2 puts the next member at 5.
				foreach ( CXGenMenuItem item in tmpItem )
				{
					int countBefore = this.MenuItems.Count;
					genAddLItem(i, item);
					i += this.MenuItems.Count - countBefore;
				}
			}

			else
			{
				this.MenuItems.Add(anIndex, (MenuItem)anL_Item);
			}
			checkSeparators();
        }


		public void genRemoveLItem(CXGenMenuItem anL_Item)
		{
			CXMenuItemGroup tmpItem = anL_Item as CXMenuItemGroup;
	
			if ( tmpItem != null )
			{
				// Each member is removed recursively, and every recursive call also runs
				// checkSeparators.
				foreach ( CXGenMenuItem item in tmpItem )
					genRemoveLItem(item);
			}
			
			else 
				this.MenuItems.Remove((MenuItem)anL_Item);

			checkSeparators();
        }


		public void checkSeparators()
		{
			CXMenuHelper.checkSeparators(this);
		}


		public void setWantedSeparators()
		{
		}
        #endregion


        #region ICXGenMenuItem
        /// <summary>
        /// The explicit interface member hands ICXGenMenuItem callers the inherited MenuItems
        /// collection.
        /// </summary>
        System.Windows.Forms.Menu.MenuItemCollection ICXGenMenuItem.MenuItems
        {
            get
            {
                return this.MenuItems;
            }
        }
        #endregion
	}
}
