/*
 * Lets the user choose which tool strip items stay on the bar and which go to the overflow, and
 * saves and restores that choice. A visibility list is a set of strings, each a marker character
 * followed by an item name. The default list passed to the constructor lines up by position with
 * the strip's items and may mark items as fixed; fixed items are left out of the menu and ignored
 * when lists are applied. BuildCustMenu appends a drop-down button that stays in the overflow; its
 * menu is filled on first opening with one checkable entry per non-fixed item, plus entries that
 * reapply the default or last restored set. saveState stores the current state, restoreState reads
 * it back and applies it by name, and holding Ctrl alone keeps the menu open while clicking.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Collections;

using Valrozo.CYREZA;
using Valrozo.CYREZA.PropStore;

namespace Valrozo.Ctls.Tools
{
    public class ToolBarCustomizer
    {   // characters for storing the visibility of the tool bar items (visible or in Overflow)
        // just use lower case characters for fixed items, commands that can't change their visibilit
        // the character must not conflict with the tool bar seperator description , but is not used in the item name
        internal const char STN_TOOLBAR_FIXEDVIS = 'n'; 
        /// <summary>
        /// saveState writes only '+' and '-', so 'n' and 'o' appear only in the default list given
        /// to the constructor.
        /// </summary>
        internal const char STN_TOOLBAR_CUSTVIS = '+'; 
        internal const char STN_TOOLBAR_FIXEDOVL = 'o';
        internal const char STN_TOOLBAR_CUSTOVL = '-';
        
        private ToolStrip m_toolStrip;
        private ToolStripDropDownButton m_tsCustTBVisEls;
        private String[] m_stnItemVis; // the items that should be visible by default
        /// <summary>
        /// Set by restoreState from the saved string, or to the defaults when nothing usable was
        /// saved; null until restoreState runs, and then the "last set" menu entry changes nothing.
        /// </summary>
        private String[] m_lastItemVis; // the items that are visible before the user changes ...
         
        private String[] m_itemsFixedVis; // this items must always visible
        private String[] m_itemsFixedInvis; // this items must always in Overflow
        
        /// <summary>
        /// Maps a command name, the item name without its first three characters, to an icon name;
        /// set by BuildCustMenu and read whenever menu entries get images.
        /// </summary>
        private Dictionary<string, string> m_cmdIconNamesDict;

        /// <summary>
        /// Entry i of stnVisTBItems describes strip item i. Every entry must be at least one
        /// character long, because its first character is read as the marker.
        /// </summary>
        public ToolBarCustomizer(ToolStrip aToolStrip, string[] stnVisTBItems)
        {
            m_toolStrip = aToolStrip;
            m_stnItemVis = stnVisTBItems;
            L_Init();
        }

        private void L_Init()
        {
            // Separators are named first so that SetStnItemVisibility can match them by name
            // against the default list.
            SetSeparatorNames();
            InitExcLists();
            SetStnItemVisibility();
        }

        private void SetSeparatorNames()
        {
            string prefix = "ts_" + "sep";
            for (int idx = 0; idx < m_toolStrip.Items.Count; idx++)
            {
                ToolStripSeparator tsitem = m_toolStrip.Items[idx] as ToolStripSeparator;
                if (tsitem != null && idx < m_stnItemVis.Length)
                {
                    string name = m_stnItemVis[idx];
                    // A separator whose entry, without its marker, starts with "ts_sep" takes that
                    // name; any other non-empty entry gives "ts_sep" plus the position. Example:
                    // "+ts_sepEdit" at position 4 names it "ts_sepEdit", while "+ts_copy" at
                    // position 4 gives "ts_sep4".
                    if (!string.IsNullOrEmpty(name))
                    {
                        name = name.Substring(1);
                        if (name.StartsWith(prefix))
                        {   // separator element define a name
                            tsitem.Name = name;
                        }
                        else {
                            tsitem.Name = prefix + idx.ToString();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Names marked 'n' go into the fixed-visible list and names marked 'o' into the
        /// fixed-overflow list, both without the marker; IsFixed checks both lists.
        /// </summary>
        private void InitExcLists()
        {
            List<string> lst = new List<string>();
            foreach (string item in m_stnItemVis)
            {
                char vis = item[0];
                switch (item[0])
                {
                    case STN_TOOLBAR_FIXEDVIS: lst.Add(item.Substring(1));
                        break;
                }
            }
            m_itemsFixedVis = lst.ToArray();
            lst.Clear();
            foreach (string item in m_stnItemVis)
            {
                char vis = item[0];
                switch (item[0])
                {
                    case STN_TOOLBAR_FIXEDOVL: lst.Add(item.Substring(1));
                        break;
                }
            }
            m_itemsFixedInvis = lst.ToArray();
        }

        /// <summary>
        /// Positional: an entry applies only when its name equals the name of the strip item at the
        /// same index, so items that don't match keep their placement. The loop stops at the first
        /// item past the end of the list; with eight items and five entries, items 5 to 7 are left
        /// unchanged.
        /// </summary>
        private void SetStnItemVisibility()
        {
            for (int idx = 0; idx < m_toolStrip.Items.Count; idx++)
            {
                if (idx < m_stnItemVis.Length)
                {
                    ToolStripItem tsitem = m_toolStrip.Items[idx];
                    string Item = m_stnItemVis[idx];
                    char Vis = Item[0];
                    string name = Item.Substring(1);
                    if (name == tsitem.Name)
                    {
                        switch (Vis)
                        {
                            case STN_TOOLBAR_FIXEDVIS:
                            case STN_TOOLBAR_CUSTVIS: tsitem.Overflow = ToolStripItemOverflow.AsNeeded;
                                break;
                            case STN_TOOLBAR_CUSTOVL:
                            case STN_TOOLBAR_FIXEDOVL: tsitem.Overflow = ToolStripItemOverflow.Always;
                                break;
                            default: //ignored
                                break;
                        }
                    }
                }
                else
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Runs once, on first opening. Each entry's Tag points at its strip item, which
        /// SyncMenuItemsWithToolBar, IconStyleChanged and the click handler rely on; the two preset
        /// entries added at the end have no Tag and are recognised by name.
        /// </summary>
        private void FillDropDownMenu()
        {
            string separator = CXResMan.RM.GetString("ctlSubTBSepTxt");
            foreach (ToolStripItem tsitem in m_toolStrip.Items)
            {   //exclude string customization tool button
                if (!IsFixed(tsitem.Name) && tsitem != m_tsCustTBVisEls)
                {
                    ToolStripMenuItem menuItem = new ToolStripMenuItem();
                    ToolStripSeparator tssep = tsitem as ToolStripSeparator;
                    if (tssep == null)
                    {
                        string titleText = tsitem.Text;
                        if (titleText != null)
                        {   // if ToolBar Text is set to eg. Copy\nCpmponent remove it
                            titleText = titleText.Replace('\n', ' ');
                        }
                        else
                        {   // if no text is set a "- - -" is shown as seperator
                            titleText = "- - -";
                        }
                        menuItem.Text = titleText;
                        string icoName = null;
                        // Drops the first three characters whatever they are, so every
                        // non-separator item name must be at least three long; "ts_copy" becomes
                        // "copy", the menu entry's name and its icon key.
                        string cmdName = tsitem.Name.Substring("ts_".Length);
                        menuItem.Name = cmdName;
                        m_cmdIconNamesDict.TryGetValue(cmdName, out icoName);
                        if (!string.IsNullOrEmpty(icoName))
                        {
                            menuItem.Image = CXSystemDesign.GetStandardSizeImage(icoName);
                        }
                    }
                    else
                    {
                        menuItem.Text = separator;
                    }
                    menuItem.Tag = tsitem;
                    // A check mark means the item is on the bar, not forced into the overflow.
                    menuItem.Checked = (tsitem.Overflow != ToolStripItemOverflow.Always);
                    m_tsCustTBVisEls.DropDownItems.Add(menuItem);
                }
            }
            m_tsCustTBVisEls.DropDownItems.Add(new ToolStripSeparator());
            ToolStripMenuItem lastSetMenuItem = new ToolStripMenuItem();
            lastSetMenuItem.Text = CXResMan.RM.GetString("cmdMainTBCustTBLStVisEls");
            lastSetMenuItem.Name = "ts_mniLStVisEls";
            m_tsCustTBVisEls.DropDownItems.Add(lastSetMenuItem);

            ToolStripMenuItem stnSetMenuItem = new ToolStripMenuItem();
            stnSetMenuItem.Text = CXResMan.RM.GetString("cmdMainTBCustTBStnVisEls");
            stnSetMenuItem.Name = "ts_mniStnVisEls";
            m_tsCustTBVisEls.DropDownItems.Add(stnSetMenuItem);
        }

        public void saveState(ArrayList al, ICXPropStorage propStore)
        {
            StringBuilder visElSign = new StringBuilder();
            // Example: "ts_copy" on the bar and "ts_sep1" in the overflow give
            // "+ts_copy;-ts_sep1;". Fixed items are written too and are skipped again on restore
            // by IsFixed.
            foreach (ToolStripItem item in m_toolStrip.Items)
            {   // don't save the status of this customizing button but the others
                if (item != m_tsCustTBVisEls)
                {
                    if (item.Overflow == ToolStripItemOverflow.Always)
                    {
                        visElSign.Append('-');
                    }
                    else
                    {
                        visElSign.Append('+');
                    }
                    visElSign.Append(item.Name);
                    visElSign.Append(';');
                }
            }
            propStore.setPropertyValue(al, "TBVisItems", visElSign.ToString());
        }

        public void restoreState(ArrayList al, ICXPropStorage propStore)
        {
            string visElSign = propStore.getPropertyValue(al, "TBVisItems", "");
            if (!string.IsNullOrEmpty(visElSign))
            {
                // keep last set to reactivate later on
                string[] lastSetVisItems = visElSign.Split(';');
                // Split leaves an empty last part when the string ends with ';': "+a;-b;" gives
                // three parts and the first two are kept. A string without the trailing ';' is not
                // taken, and m_lastItemVis keeps its earlier value.
                if (lastSetVisItems.Length > 0 && string.IsNullOrEmpty(lastSetVisItems[lastSetVisItems.Length - 1]))
                {   // remove empty last element if last element before separator is string terminator ';'
                    int noElements = lastSetVisItems.Length - 1;
                    m_lastItemVis = new String[noElements];
                    for (int idx = 0; idx < noElements; idx++)
                    {
                        m_lastItemVis[idx] = lastSetVisItems[idx];
                    }
                }
            }
            // Falls back to the defaults when nothing has been restored; SetItemVisibility then
            // skips their fixed entries.
            if (m_lastItemVis == null || m_lastItemVis.Length == 0)
            {
                m_lastItemVis = m_stnItemVis;
            }
            SetItemVisibility(m_lastItemVis);
        }

        /// <summary>
        /// Reloads images for tagged entries by command name; before the menu is first filled there
        /// are no entries and nothing changes.
        /// </summary>
        public void IconStyleChanged()
        {
            foreach (ToolStripItem item in m_tsCustTBVisEls.DropDownItems)
            {
                if (item.Tag != null && item.Tag is ToolStripItem)
                {
                    ToolStripMenuItem menuItem = item as ToolStripMenuItem;
                    if (menuItem != null)
                    {   // update icon if IconStyle is changed
                        string icoName = null;
                        m_cmdIconNamesDict.TryGetValue(menuItem.Name, out icoName);
                        if (!string.IsNullOrEmpty(icoName))
                        {
                            menuItem.Image = CXSystemDesign.GetStandardSizeImage(icoName);
                        }
                    }
                }
            }
        }

        public void BuildCustMenu(Dictionary<string, string> aCmdIconNamesDict)
        {
            // Runs only on the first call; later calls do nothing, and the first icon dictionary
            // is kept.
            if (m_tsCustTBVisEls == null)
            {
                m_cmdIconNamesDict = aCmdIconNamesDict;
                m_tsCustTBVisEls = new ToolStripDropDownButton(CXResMan.RM.GetString("cmdMainTBCustTBVisEls"));
                m_tsCustTBVisEls.Overflow = ToolStripItemOverflow.Always;
                ToolStripDropDownMenu dropDown = m_tsCustTBVisEls.DropDown as ToolStripDropDownMenu;
                if (dropDown != null)
                {
                    dropDown.ShowCheckMargin = false;
                    dropDown.ShowImageMargin = true;
                }

                // The button is itself a strip item, which is why saveState and FillDropDownMenu
                // skip it explicitly.
                m_toolStrip.Items.Add(m_tsCustTBVisEls);
                this.m_tsCustTBVisEls.DropDownOpening += new EventHandler(this.TsCustTBVisEls_DropDownOpening);
                this.m_tsCustTBVisEls.DropDownItemClicked += new ToolStripItemClickedEventHandler(this.TsCustTBVisEls_DropDownItemClicked);
                m_tsCustTBVisEls.DropDown.Closing += new ToolStripDropDownClosingEventHandler(DropDown_Closing);
            }
        }

        /// <summary>
        /// Name-based and order-independent, unlike SetStnItemVisibility: only '+' and '-' entries
        /// act, and entries with a fixed or empty name or an 'n' or 'o' marker are skipped. A null
        /// or empty list changes nothing.
        /// </summary>
        private void SetItemVisibility(string[] anItemVisList)
        {
            if (anItemVisList != null && anItemVisList.Length > 0)
            {
                for (int idx = 0; idx < anItemVisList.Length; idx++)
                {
                    string visElSign = anItemVisList[idx];
                    if (!string.IsNullOrEmpty(visElSign))
                    {
                        char visObj = visElSign[0];
                        string elName = visElSign.Substring(1);
                        if (!string.IsNullOrEmpty(elName) && !IsFixed(elName))
                        {
                            switch (visObj)
                            {
                                case STN_TOOLBAR_CUSTVIS:
                                    SetItemVis(elName, ToolStripItemOverflow.AsNeeded);
                                    break;
                                case STN_TOOLBAR_CUSTOVL:
                                    SetItemVis(elName, ToolStripItemOverflow.Always);
                                    break;
                                default: /* ignore*/
                                    break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Changes the first item with a matching name; an unknown name is ignored.
        /// </summary>
        private void SetItemVis(string anItemName, ToolStripItemOverflow aToolStripItemOverflow)
        {
            foreach (ToolStripItem item in m_toolStrip.Items)
            {
                if (item.Name == anItemName)
                {
                    item.Overflow = aToolStripItemOverflow;
                    break;
                }
            }
        }

        /// <summary>
        /// True when the name is in either fixed list; null or empty names are never fixed.
        /// </summary>
        private Boolean IsFixed(string anItemName)
        {
            Boolean retVal = false;
            if (!string.IsNullOrEmpty(anItemName))
            {
                if (m_itemsFixedVis != null && m_itemsFixedVis.Length > 0)
                {
                    for (int idx = 0; idx < m_itemsFixedVis.Length; idx++)
                    {
                        if (anItemName == m_itemsFixedVis[idx])
                        {
                            retVal = true;
                            break;
                        }
                    }
                }
                if (!retVal)
                {
                    if (m_itemsFixedInvis != null && m_itemsFixedInvis.Length > 0)
                    {
                        for (int idx = 0; idx < m_itemsFixedInvis.Length; idx++)
                        {
                            if (anItemName == m_itemsFixedInvis[idx])
                            {
                                retVal = true;
                                break;
                            }
                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Refreshes check marks, since placement can change outside the menu, for example through
        /// restoreState or the preset entries.
        /// </summary>
        private void SyncMenuItemsWithToolBar()
        {
            foreach (ToolStripItem item in m_tsCustTBVisEls.DropDownItems)
            {
                if (item.Tag != null && item.Tag is ToolStripItem)
                {
                    ToolStripMenuItem menuItem = item as ToolStripMenuItem;
                    if (menuItem != null)
                    {
                        ToolStripItem tsItem = (ToolStripItem)menuItem.Tag;
                        menuItem.Checked = (tsItem.Overflow != ToolStripItemOverflow.Always);
                    }
                }
            }
        }

        private void TsCustTBVisEls_DropDownOpening(object sender, EventArgs e)
        {
            // An empty drop-down has not been filled yet; filling happens once, while check marks
            // are refreshed on every opening.
            if (m_tsCustTBVisEls.DropDownItems.Count == 0)
            {
                FillDropDownMenu();
            }
            SyncMenuItemsWithToolBar();
        }

        private void TsCustTBVisEls_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            ToolStripItem item = e.ClickedItem;
            switch (item.Name)
            {
                // Preset entries apply a whole list and return before the toggle code below, which
                // needs a Tag they don't have.
                case "ts_mniStnVisEls":
                    SetItemVisibility(m_stnItemVis);
                    if (Control.ModifierKeys == Keys.Control)
                    {   // keep menu open and toggle items
                        SyncMenuItemsWithToolBar();
                    }
                    return;
                case "ts_mniLStVisEls":
                    SetItemVisibility(m_lastItemVis);
                    if (Control.ModifierKeys == Keys.Control)
                    {   // keep menu open and toggle items
                        SyncMenuItemsWithToolBar();
                    }
                    return;
                default:
                    break;
            }

            if (item.Tag != null && item.Tag is ToolStripItem)
            {
                ToolStripMenuItem menuItem = item as ToolStripMenuItem;
                if (menuItem != null)
                {
                    ToolStripItem tsItem = (ToolStripItem)menuItem.Tag;
                    // Switches between forced overflow and normal placement.
                    tsItem.Overflow = (tsItem.Overflow == ToolStripItemOverflow.Always)
                        ? ToolStripItemOverflow.AsNeeded : ToolStripItemOverflow.Always;
                    // Without Ctrl the menu closes and the next opening resyncs the marks; with
                    // Ctrl it stays open, so the mark is updated here. Ctrl must be the only
                    // modifier, because ModifierKeys is compared with Keys.Control exactly.
                    if (Control.ModifierKeys == Keys.Control)
                    {   // keep menu open for toggling items
                        menuItem.Checked = (tsItem.Overflow != ToolStripItemOverflow.Always);
                    }
                }
            }
        }

        private void DropDown_Closing(object sender, ToolStripDropDownClosingEventArgs e)
        {
            // Keeps the menu open only when the close came from an item click and Ctrl alone is
            // held, so several items can be toggled in a row.
            if (e.CloseReason == ToolStripDropDownCloseReason.ItemClicked && Control.ModifierKeys == Keys.Control)
            {
                e.Cancel = true;
            }
        }

    }
}
