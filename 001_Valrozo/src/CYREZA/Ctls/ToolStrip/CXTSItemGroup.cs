/*
 * Mirrors a command group as a list of tool-strip items and keeps that list in step with the
 * group. Each command element becomes a drop-down, a custom item, a plain active item or a nested
 * group, depending on the strip type and the element's kind, and each new item then builds its own
 * children. Unless the group has dynamic sub-commands, the group's change events drive incremental
 * updates. Added elements are inserted at the matching item position, removed ones are disposed,
 * and moved ones are removed and re-added; separators are then re-checked for the whole strip. The
 * separator pass walks the nested items in order and tracks the index in the strip's flat item
 * list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Valrozo.CYREZA.Cmd;

namespace Valrozo.CYREZA.Ctls.ToolStrip
{
	public class CXTSItemGroup : CXTSItem
	{
        private CXCommandGroup m_cmdGrp;
        private List<CXTSItem> m_items;

		public CXTSItemGroup (CXTSItem aParentItem, CXCommandGroup aCmdGrp)
            : base (aParentItem)
		{
			// A null group is replaced by an empty dummy group, so m_cmdGrp is non-null from here
			// until disposal.
			if (aCmdGrp != null) m_cmdGrp = aCmdGrp;
			else m_cmdGrp = new CXCommandGroup ("dummy", false, false);
			
			L_Init ();
		}

		/// <summary>
		/// Unsubscribes under the same HasDynSubCommands test as L_Init. That flag must not change
		/// between the two calls, or the handlers are not removed.
		/// </summary>
		internal override void L_Dispose ()
		{
			if (!L_Disposed)
			{
                ClearTSItems();
				if (!m_cmdGrp.HasDynSubCommands)
				{
					m_cmdGrp.HasSeparatorChangedEvent -= new EventHandler  (this.OnHasSeparatorChanged);
					m_cmdGrp.CommandGroupChangedEvent -= new CXCommandGroupChangedEventHandler (this.OnCommandGrpChanged);
				}
				m_cmdGrp = null;
				
				base.L_Dispose ();
			}
		}

        /// <summary>
        /// Each child is disposed before the list is emptied.
        /// </summary>
        private void ClearTSItems()
        {
            foreach (CXTSItem tsIt in m_items)
            {
                tsIt.L_Dispose();
            }
            m_items.Clear();
        }

		private void L_Init ()
		{
			m_items = new List<CXTSItem> (5);
			
			if (!m_cmdGrp.HasDynSubCommands)
			{
				m_cmdGrp.HasSeparatorChangedEvent += new EventHandler  (this.OnHasSeparatorChanged);
				m_cmdGrp.CommandGroupChangedEvent += new CXCommandGroupChangedEventHandler (this.OnCommandGrpChanged);
			}
		}

        public CXCommandGroup CmdGroup
		{
			get {return m_cmdGrp;}
		}

        public int Count
		{
			get {return m_items.Count;}
		}

        /// <summary>
        /// Unless the group already holds exactly one placeholder command, an empty dummy sub-group
        /// is passed in. SetSubCmdGroup turns that into a single placeholder when the group holds
        /// at most one element.
        /// </summary>
        internal void SetEmptyGroup()
        {
            if (m_cmdGrp.Count != 1 || !(m_cmdGrp [0] is CXEmptyGroupCommand))
            {
                this.SetSubCmdGroup(new CXCommandGroup("dummy", false, false));
            }
        }

        /// <summary>
        /// Existing items are cleared first and rebuilt at the end, so they reflect the group's
        /// content after any swap.
        /// </summary>
        internal void SetSubCmdGroup(CXCommandGroup aCmdGroup)
        {
            this.ClearTSItems();

            // The group is changed only when it is empty, or when it holds a single element that
            // is either not a placeholder or is to be replaced by non-empty content. E.g. a group
            // holding one placeholder and given an empty group stays as it is. A group with two or
            // more elements is left unchanged but is still rebuilt.
            if( m_cmdGrp.Count == 0 ||
                (m_cmdGrp.Count == 1 &&
                 (aCmdGroup.Count > 0 ||
                  (!(m_cmdGrp[0] is CXEmptyGroupCommand))
                 )
                )
              )
            {
                // remove the 0-element
                if (m_cmdGrp.Count == 1)
                {
                    CXCommandElement cmdEl = m_cmdGrp[0];
                    m_cmdGrp.remove(cmdEl);
                    cmdEl.L_Dispose();
                }
                // insert new elements
                if (aCmdGroup.Count == 0)
                    m_cmdGrp.add(new CXEmptyGroupCommand());
                else
                    m_cmdGrp.add(aCmdGroup);
            }

            this.BuildItems(null, false);
        }

        /// <summary>
        /// For menus, an empty dynamic group first gets a placeholder command so that the menu has
        /// an entry; toolbars stay empty. Items are appended in group order, and doInsert is passed
        /// down to each new item's own build.
        /// </summary>
        internal override void BuildItems(ArrayList anExceptedCmdElList, bool doInsert)
        {
            if (TSType != CXTSType.Toolbar && m_cmdGrp.Count == 0 && m_cmdGrp.HasDynSubCommands)
            {
                m_cmdGrp.add(new CXEmptyGroupCommand());
            }

            foreach (CXCommandElement cmdEl in m_cmdGrp)
            {
                this.AddNewTSItem(-1, cmdEl, anExceptedCmdElList, doInsert);
            }
        }

        internal override void RefreshItemImages()
        {
            foreach (CXTSItem tsIt in m_items)
            {
                tsIt.RefreshItemImages();
            }
        }

        /// <summary>
        /// Collects active items depth-first in tree order, descending into nested groups but not
        /// into other item kinds. AddWinTSItem uses this order to find an item's predecessor.
        /// </summary>
        internal void GetAllActiveItems(List<CXTSActiveItem> anItemList)
        {
            foreach (CXTSItem tsIt in m_items)
            {
                CXTSActiveItem actItem = tsIt as CXTSActiveItem;
                if (actItem != null)
                {
                    anItemList.Add(actItem);
                }
                else
                {
                    CXTSItemGroup itGrp = tsIt as CXTSItemGroup;
                    if (itGrp != null)
                        itGrp.GetAllActiveItems (anItemList);
                }
            }
        }

        /// <summary>
        /// anItemIndex is where this group's first item sits in the strip's flat item list, and the
        /// return value is the index just past its last item. Each leaf child is taken to occupy
        /// one strip slot: a separator found at that slot is removed, the leaf shifts into it, and
        /// the slot is passed. A group with separators gets one before and one after its items.
        /// E.g. starting at 0, no leading separator is added because CanAddSeparator refuses index
        /// 0.
        /// </summary>
        protected int InnerCheckSeparators (int anItemIndex)
        {
			int currIndex = anItemIndex;
			
            if (m_cmdGrp.HasSeparators)
            {
                if (TSStripItemGroup.AddSeparator(currIndex))
                    currIndex++;
            }

            foreach (CXTSItem tsIt in m_items)
            {
                CXTSItemGroup itGrp = tsIt as CXTSItemGroup;
                if (itGrp != null)
                {
                    currIndex = itGrp.InnerCheckSeparators(currIndex);
                }
                else
                {
                    TSStripItemGroup.RemoveSeparator(currIndex);				
                    currIndex++;
                }
            }
			
            if (m_cmdGrp.HasSeparators)
            {
                if (TSStripItemGroup.AddSeparator(currIndex))
                    currIndex++;
            }
			
            return currIndex;
        }

        /// <summary>
        /// aGrpIndex is a position in m_items; a negative value appends, and excepted elements are
        /// skipped. On a toolbar, only elements marked ForToolbar appear: composites become
        /// drop-downs and expanded commands become custom items. In a main menu every element
        /// becomes a drop-down; on other strips only extended groups do. Remaining groups become
        /// nested item groups, and everything else becomes an active item.
        /// </summary>
        internal void AddNewTSItem(int aGrpIndex, CXCommandElement aCmdElement, ArrayList anExceptedCmdElList, bool doInsert)
        {
            bool bAdd = true;
            bool bDropDown = false;
            bool bCustom = false;

            if (anExceptedCmdElList == null
                || !anExceptedCmdElList.Contains(aCmdElement))
            {
                if (TSType == CXTSType.Toolbar)
                {
                    bAdd = aCmdElement.ForToolbar;
                    if (bAdd)
                    {
                        CXCompositeCommand compCmd = aCmdElement as CXCompositeCommand;
                        bDropDown = (compCmd != null);
                        if (!bDropDown)
                        {
                            CXExpandedCommand expCmd = aCmdElement as CXExpandedCommand;;
                            bCustom = (expCmd != null);
                        }
                    }
                }
                else
                {
                    bDropDown = (TSType == CXTSType.MainMenu);
                    if (!bDropDown)
                    {
                        CXCommandGroup grp = aCmdElement as CXCommandGroup;
                        bDropDown = (grp != null && grp.Extended);
                    }
                }
                
                if (bAdd)
                {
                    CXTSItem newTSItem = null;
                
                    if (bDropDown)
                    {
                        newTSItem = new CXTSDropDown(this, aCmdElement);
                    }
                    else if (bCustom)
                    {
                        newTSItem = new CXTSCustom(this, aCmdElement);
                    }
                    else
                    {
                        CXCommandGroup cmdGrp = aCmdElement as CXCommandGroup;
                        if (cmdGrp == null)
                        {
                            newTSItem = new CXTSActiveItem (this, aCmdElement);
                        }
                        else
                        {
                            newTSItem = new CXTSItemGroup (this, cmdGrp);
                        }
                    }
                    
                    if (newTSItem != null)
                    {
                        if (aGrpIndex < 0)
                            aGrpIndex = m_items.Count;
                        m_items.Insert(aGrpIndex, newTSItem);
                        newTSItem.BuildItems (anExceptedCmdElList, doInsert);
                    }
                }
            }
        }

        /// <summary>
        /// For a group element, removal first runs for each of its elements. The first item bound
        /// to the element is then removed from m_items and disposed; an active item is also taken
        /// off the Windows tool strip.
        /// </summary>
        private void RemoveTSItem (CXCommandElement aCmdElement)
        {
            CXCommandGroup cmdGrp = aCmdElement as CXCommandGroup;
            if (cmdGrp != null)
            {
                foreach (CXCommandElement cmdEl in cmdGrp)
                    RemoveTSItem (cmdEl);
            }

            CXTSItem rItem = null;
            foreach (CXTSItem tsIt in m_items)
            {
                CXTSActiveItem atsIt = tsIt as CXTSActiveItem;
                if (atsIt != null)
                {
                    if (atsIt.CmdElement == aCmdElement)
                    {
                        TSStripItemGroup.RemoveWinTSItem (atsIt);
                        rItem = atsIt;
                        break;
                    }
                }
                else
                {
                    CXTSItemGroup grpTsIt = tsIt as CXTSItemGroup;
                    if (grpTsIt != null)
                    {
                        if (grpTsIt.CmdGroup == aCmdElement)
                        {
                            rItem = grpTsIt;
                            break;
                        }
                    }
                }
            }

            if (rItem != null)
			{
				m_items.Remove (rItem);
				rItem.L_Dispose ();
            }
        }

        /// <summary>
        /// Maps a position in the command group to a position in m_items by counting earlier
        /// elements that are bound to an active item or item group. E.g. for group [A, B, C] with B
        /// absent from the toolbar, the items are [A', C'], so index 2 maps to 1.
        /// </summary>
        private int ItemIndexFor (int aGrpIndex)
        {
            int itemIndex = 0;
            for (int i = 0; i < aGrpIndex; i++)
            {
                CXCommandElement cmdEl = m_cmdGrp[i];
                foreach (CXTSItem tsIt in m_items)
                {
                    CXTSActiveItem atsIt = tsIt as CXTSActiveItem;
                    CXTSItemGroup grpTsIt = tsIt as CXTSItemGroup;
                    if ((atsIt != null && atsIt.CmdElement == cmdEl)
                        || (grpTsIt != null && grpTsIt.CmdGroup == cmdEl))
                    {
                        itemIndex++;
                        break;
                    }
                }
            }
            return itemIndex;
        }

        /// <summary>
        /// Removing first and then re-adding at the position derived from the element's new group
        /// index leaves a single item for it. doInsert is true, so the new item is inserted rather
        /// than appended.
        /// </summary>
        private void MoveTSItem (CXCommandElement aCmdElement)
        {
            int grpIndex = m_cmdGrp.IndexOf(aCmdElement);
            if (grpIndex >= 0)
            {
                // at first remove ...
                this.RemoveTSItem(aCmdElement);
                // ... then (re)insert element
                this.AddNewTSItem(ItemIndexFor(grpIndex), aCmdElement, null, true);
            }
        }

        private void OnHasSeparatorChanged (object sender, EventArgs e)
        {
            if (this.TSStripItemGroup != null)
            {
                this.TSStripItemGroup.CheckSeparators();
            }
        }

        /// <summary>
        /// Applies one group change, then refreshes dependent state: element texts when the group
        /// counts its elements, the parent drop-down's enabled state, and separators across the
        /// whole strip.
        /// </summary>
        private void OnCommandGrpChanged (object sender, CXCommandGroupChangedEventArgs cea)
        {
            CXCommandGroup cmdGrp = sender as CXCommandGroup;
            if (cmdGrp != null)
            {
                if (cea.ElementChangeType == CXCommandGroupChangedEventArgs.ChangeType.Added)
                {
                    int grpIndex = cmdGrp.IndexOf(cea.ChangedElement);
                    if (grpIndex >= 0)
                        this.AddNewTSItem(ItemIndexFor(grpIndex), cea.ChangedElement, null, true);
                }
                else if (cea.ElementChangeType == CXCommandGroupChangedEventArgs.ChangeType.Removed)
                {
                    this.RemoveTSItem(cea.ChangedElement);
                }
                else if (cea.ElementChangeType == CXCommandGroupChangedEventArgs.ChangeType.Moved)
                {
                    this.MoveTSItem(cea.ChangedElement);
                }

                // With CountElements set, each direct active item's strip text is re-read from its
                // command.
                if (cmdGrp.CountElements)
                {
                    foreach (CXTSItem tsIt in m_items)
                    {
                        CXTSActiveItem actItem = tsIt as CXTSActiveItem;
                        if (actItem != null)
                            actItem.WinToolStripItem.Text = actItem.CmdElement.Text;
                    }
                }

                // A parent drop-down is enabled only while this group has at least one item.
                CXTSDropDown tsParentDD = this.ParentItem as CXTSDropDown;
                if (tsParentDD != null)
                    tsParentDD.WinToolStripItem.Enabled = (m_items.Count > 0);

                this.TSStripItemGroup.CheckSeparators();
            }
        }
	}
}
