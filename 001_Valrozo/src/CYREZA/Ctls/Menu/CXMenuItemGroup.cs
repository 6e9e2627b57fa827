using System;
using Valrozo.CYREZA.Cmd;
using System.Collections;

namespace Valrozo.CYREZA.Ctls.Menu
{
	/// <summary>
	/// Konkrete Menueknoten, die andere Knoten enthalten koennen.
	/// </summary>
	public class CXMenuItemGroup : CXGenMenuItem, ICXMenuItemGroup
	{
		#region private Variables
		/// <summary>
		/// The list always holds the start and end separators, added in the constructor, plus the
		/// group's items.
		/// </summary>
		private ArrayList l_Items;
		private ICXGenMenuItem parentItem;
		private bool isFullMenu;
		private bool automaticSeparators;
		private bool startSeparatorWanted;
		private bool endSeparatorWanted;
		private CXMenuItem startSep;
		private CXMenuItem endSep;
		#endregion //private Variables
		
		#region Constructors and Disposers
		/// <summary>
		/// Konstruktor.
		/// </summary>
		/// <param name="anIsFullMenu">Ist die Gruppe gesamtes Menu?</param>
		/// <param name="aParentItem">ParentItem der Gruppe.</param>
		public CXMenuItemGroup(bool anIsFullMenu, ICXGenMenuItem aParentItem)
		{
			isFullMenu = anIsFullMenu;
            l_Items = new ArrayList();
			parentItem = aParentItem;
			startSeparatorWanted = false;
			endSeparatorWanted = false;
			automaticSeparators = true;
			// initialize the start separator
			startSep = CXMenuHelper.getNewSeparator();
			// Both separators start hidden; checkSeparators decides later whether they are shown.
			startSep.L_Visible = false;
			l_Items.Add(startSep);
			// initialize the end separator
			endSep = CXMenuHelper.getNewSeparator();
			endSep.L_Visible = false;
			l_Items.Add(endSep);
		}
        /// <summary>
        /// Deletes all children and finally itself.
        /// </summary>
        internal override void L_Dispose()
        {
            if (!IsL_Disposed)
            {
                CXCommandGroup l_cmdGrp = CmdElement as CXCommandGroup;
                if (l_cmdGrp != null)
                {
                    // The handler is detached before the children are disposed, so a late group
                    // change does not refill a disposed group.
                    l_cmdGrp.CommandGroupChangedEvent -=
                        new CXCommandGroupChangedEventHandler(OnCommandGrpChanged);
                }
                for (int i = 0; i < l_Items.Count; i++)
                {
                    CXGenMenuItem l_item = l_Items[i] as CXGenMenuItem;
                    if (l_item != null)
                    {
                        l_item.L_Dispose();
                    }
                }
                base.L_Dispose();
            }
        }
		#endregion //Constructors and Disposers

		#region Properties
        public override CXCommandElement CmdElement
        {
            get
            {
                return base.CmdElement;
            }
            set
            {
                CXCommandGroup l_cmdGrp = CmdElement as CXCommandGroup;
                // The handler is detached from the previous command group before switching, so
                // events from the old group stop.
                if (l_cmdGrp != null) l_cmdGrp.CommandGroupChangedEvent -=
                    new CXCommandGroupChangedEventHandler(OnCommandGrpChanged);

                // Existing items are cleared before refilling, so items from the previous group do
                // not remain.
                if (l_Items.Count > 0) l_Clear();

                l_cmdGrp = value as CXCommandGroup;
                if (l_cmdGrp != null)
                {
                    // The group is filled before the handler is attached, so filling does not
                    // trigger the change handler.
                    fillWith(l_cmdGrp); l_cmdGrp.CommandGroupChangedEvent +=
                        new CXCommandGroupChangedEventHandler(OnCommandGrpChanged);
                }

                base.CmdElement = value;
            }
        }
		/// <summary>
		/// Gibt an, ob automatisch Seperators eingefuegt werden sollen.
		/// </summary>
		public bool AutomaticSeparators
		{
			get{return automaticSeparators;}
			set
			{
				automaticSeparators = value;
                ICXMenuItemGroup l_fullMenu = getFullMenu();
				// Changing this setting re-evaluates separators across the whole menu from its
				// root. A group without a root is not re-evaluated.
				if(l_fullMenu != null) l_fullMenu.checkSeparators();
			}
		}

		/// <summary>
		/// Gibt das Parent Item der Gruppe zurueck.
		/// </summary>
		public ICXGenMenuItem ParentItem
		{
			get{return parentItem;}
		}

		/// <summary>
		/// Gibt zurueck, wieviele der Items der Gruppe sichtbar sind.
		/// </summary>
		public int VisibleItemCount
		{
			get
			{
				int icount = 0;
                foreach (CXGenMenuItem l_itm in l_Items) if (l_itm.Visible)
                {
                    CXMenuItemGroup l_grp = l_itm as CXMenuItemGroup;
                    // Nested groups count their visible items instead of counting as one item.
                    if (l_grp != null) icount += l_grp.VisibleItemCount;
                    else icount++;
                }
				return icount;
			}
		}

		/// <summary>
		/// Gibt zurueck, ob die Gruppe das gesamte Menu darstellt.
		/// Nur das Root-Item ist Full-Menu.
		/// </summary>
		public bool IsFullMenu
		{
			get{return isFullMenu;}
		}
		#endregion //Properties

		#region interface ICXMenuItemGroup
		/// <summary>
		/// Gibt einen Enumerator fuer die Items der Gruppe zurueck.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return l_Items.GetEnumerator();
		}

        /// <summary>
        /// Gibt die Liste der Items der Gruppe zurueck.
        /// </summary>
        public ArrayList L_Items
        {
            get
            {
                return l_Items;
            }
        }

		/// <summary>
		/// Gibt den Separator zurueck, der den Anfang der Liste markiert.
		/// <seealso cref="CXMenuItemGroup.L_Items"/>
		/// </summary>
		public CXMenuItem StartSeparator
		{
			get{return startSep;}
		}

		/// <summary>
		/// Gibt den Separator zurueck, der das Ende der Liste markiert.
		/// <seealso cref="CXMenuItemGroup.L_Items"/>
		/// </summary>
		public CXMenuItem EndSeparator
		{
			get{return endSep;}
		}

		/// <summary>
		/// Ist ein ansichtbarer Start-Separator erwuenscht
		/// </summary>
		public bool StartSeparatorWanted
		{
			get{return startSeparatorWanted;}
		}

		/// <summary>
		/// Ist ein ansichtbarer End-Separator erwuenscht
		/// </summary>
		public bool EndSeparatorWanted
		{
			get{return endSeparatorWanted;}
		}
		#endregion //interface ICXMenuItemGroup
		
		#region CXMenu intern verwendete Methoden/Properties
		/// <summary>
		/// Gibt das Item an der angegebenen Position zurueck.
		/// </summary>
		/// <param name="anIndex">Position.</param>
		/// <returns>Item an der angegebenen Position.</returns>
		internal CXGenMenuItem this[int anIndex]
		{
			get{return (CXGenMenuItem)l_Items[anIndex];}
		}
		
		/// <summary>
		/// Holt die Fullmenu-Gruppe des Items.
		/// </summary>
		/// <returns>Fullmenu-Gruppe.</returns>
        public ICXMenuItemGroup getFullMenu()
		{
			if(IsFullMenu) return this; else
			{
                ICXMenuItemGroup l_grp = parentItem as ICXMenuItemGroup;
                // The search climbs through parent groups up to the root. It gives null if a
                // parent is not a group before the root is reached.
                if (l_grp != null) return l_grp.getFullMenu(); else return null;
			}
		}
		
		/// <summary>
		/// Entfernt alle Items
		/// </summary>
		internal void l_Clear()
		{
			CXMenuHelper.l_Clear(this);
		}
		
		#region interface ICXGenMenuItem
		/// <summary>
		/// Fuegt ein MenuItem an angegebener Stelle ein und sorgt falls noetig fuer neue Verlinkung.
		/// </summary>
		/// <param name="anIndex">Index an dem das Item eingefuegt werden soll.</param>
		/// <param name="anL_Item">Einzufuegendes Item.</param>
		public override void genAddLItem(int anIndex, CXGenMenuItem anL_Item)
		{
			// Insertions are passed to the parent, so the item is linked in the real menu
			// structure.
			parentItem.genAddLItem(anIndex, anL_Item);
		}
		
		/// <summary>
		/// Entfernt ein Item aus der Liste und sorgt falls noetig fuer neue Verlinkung.
		/// </summary>
		/// <param name="anL_Item">Einzufuegendes Item.</param>
		public override void genRemoveLItem(CXGenMenuItem anL_Item)
		{
			parentItem.genRemoveLItem(anL_Item);
		}
		#endregion //interface ICXGenMenuItem
		
		/// <summary>
		/// Prueft, ob durch ausblenden/einblenden von Items Separatoren
		/// sichtbar/unsichtbar gemacht werden muessen, wenn die automatische
		/// Separatorisierung aktiviert ist.
		/// </summary>
		public void checkSeparators()
		{
			CXMenuHelper.checkSeparators(this);
		}
		
		/// <summary>
		/// Setzt WantedSeparator auf den berechneten Wert.
		/// </summary>
		public void setWantedSeparators()
		{
			startSeparatorWanted = wantsStartSeperator();
			endSeparatorWanted = wantsEndSeperator();
		}
		
		/// <summary>
		/// Berechnet, ob ein sichtbarer Start-Separator gewuenscht ist.
		/// </summary>
		/// <returns>ob ein sichtbarer Start-Separator gewuenscht ist</returns>
		private bool wantsStartSeperator()
		{
			// When automatic separators are switched off, a visible separator is always wanted.
			if(AutomaticSeparators)
			{
				int i = 0;
				for (int j = 0; j < l_Items.Count; j++)
				{
					CXGenMenuItem l_itm = l_Items[j] as CXGenMenuItem;
					if(l_itm != null && l_itm.L_Visible)
					{
						CXMenuItemGroup l_grp = l_itm as CXMenuItemGroup;
						// A visible nested group that itself wants a start separator stops the
						// count.
						if (l_grp != null && l_grp.wantsStartSeperator()) break;
						if (!l_itm.isSeparator()) i++;
						if (i > 1)
						{
							break;
						}
					}
				}
				// A separator is wanted only when at least two visible non-separator items come
				// before any stop, counted from the front.
				return i > 1;
			}
			else return true;
		}
		
		/// <summary>
		/// Berechnet, ob ein sichtbarer End-Separator gewuenscht ist.
		/// </summary>
		/// <returns>ob ein sichtbarer End-Separator gewuenscht ist</returns>
		private bool wantsEndSeperator()
		{
			if(AutomaticSeparators)
			{
				int i = 0;
				// The count runs from the back. A nested group stops it when that group wants a
				// start separator.
				for (int j = l_Items.Count - 1; j >= 0; j--)
				{
					CXGenMenuItem l_itm = l_Items[j] as CXGenMenuItem;
					if(l_itm != null && l_itm.L_Visible)
					{
						CXMenuItemGroup l_grp = l_itm as CXMenuItemGroup;
						if (l_grp != null && l_grp.wantsStartSeperator()) break;
						if (!l_itm.isSeparator()) i++;
						if (i > 1)
						{
							break;
						}
					}
				}
				return i > 1;
			}
			else return true;
		}
		
		/// <summary>
		/// Fuegt die zu der Command-Group passenden Items in die Gruppe ein.
		/// </summary>
		/// <param name="aCmdGrp">zugehoerige Command-Group</param>
		private void fillWith(CXCommandGroup aCmdGrp)
		{
			CXMenuHelper.fill(this, aCmdGrp);
		}
		
		/// <summary>
		/// Handler fuer die Events der Command-Group. Falls sich die Command-Group
		/// aendert, werden die Elemente der Menu-Gruppe synchronistiert.
		/// </summary>
		/// <param name="sender">Command-Group</param>
		/// <param name="cea">Event arguments.</param>
		private void OnCommandGrpChanged(object sender, CXCommandGroupChangedEventArgs cea)
		{
			CXMenuHelper.OnCommandGrpChanged(this, sender, cea);
		}
		#endregion //CXMenu intern verwendete Methoden/Properties
	}
}
