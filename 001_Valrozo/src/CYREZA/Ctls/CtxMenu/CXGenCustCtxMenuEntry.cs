using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Valrozo.CYREZA.Ctls.CtxMenu
{
    /// <summary>
    /// A generic custom context menu entry,
    /// that can be a custom item, a category, or a separator.
    /// </summary>
    public abstract class CXGenCustCtxMenuEntry
    {
        private String m_name;
        private String m_mnuText;

        /// <summary>
        /// Get a clone of the entry.
        /// </summary>
        /// <returns></returns>
        internal abstract CXGenCustCtxMenuEntry Clone();


        /// <summary>
        /// Copy members of the entry:
        /// For a default entry its item,
        /// For an entry with command it is the list of commands
        /// </summary>
        /// <param name="aSourceEntry">Entry to read members from.</param>
        protected abstract void CopyMembers(CXGenCustCtxMenuEntry aSourceEntry);

        /// <summary>
        /// Gets entry as a WinForms ToolStripItem
        /// </summary>
        /// <returns>the entry as a windows forms tool strip item</returns>
        public abstract ToolStripItem GetToolStripItem();

        /// <summary>
        /// Get as a entry as a list of strings which is used for storage
        /// of menu: see @Problems
        /// </summary>
        /// <param name="aTxtList">List of printed entries.</param>
        internal abstract void Persist(List<String> aTxtList);

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="aName"></param>
        /// <param name="aMenuText"></param>
        public CXGenCustCtxMenuEntry(String aName, String aMenuText)
        {
            m_name = aName;
            m_mnuText = aMenuText;
        }

        /// <summary>
        /// Get the next Custom context menu line iteratively.
        /// </summary>
        /// <param name="anItemList">List of context menu entries.</param>
        /// <param name="anIndex">Index where entry extraction starts.</param>
        /// <returns>Next available custom context menu entry item.</returns>
        internal static CXGenCustCtxMenuEntry GetMenuEntry(List<String> anItemList, ref int anIndex)
        {
            CXGenCustCtxMenuEntry mnuEntry = null;
            // The type marker is read before GetNextEntryItems moves anIndex on to the next
            // entry's marker.
            String mnuTyp = anItemList[anIndex];
            int entryStart = anIndex;
            Dictionary<String, String> itemPropertyDict = GetNextEntryItems(anItemList, ref anIndex);
            switch (mnuTyp)
            {
                case "S":
                    mnuEntry = CXCustomCtxMenuSep.GetNewEntry(itemPropertyDict, anItemList, ref anIndex);
                    break;
                case CXCustomCtxMenuItem.CYREZA_CTXMNU_ID:
                    mnuEntry = CXCustomCtxMenuItem.GetNewEntry(itemPropertyDict, anItemList, ref anIndex);
                    break;
                case "C":
                    mnuEntry = CXCustomCtxMenuCategory.GetNewEntry(itemPropertyDict, anItemList, ref anIndex);
                    break;
                default:
                    // For an unknown marker, its properties have already been skipped, so parsing
                    // recurses on the next entry. Running past the end of the list throws.
                    if (anIndex == entryStart)
                    {
                        anIndex = anItemList.Count;
                    }
                    mnuEntry = GetMenuEntry(anItemList, ref anIndex);
                    break;
            }
            return mnuEntry;
        }

        /// <summary>
        /// Get the next Custom context menu line iteratively.
        /// </summary>
        /// <param name="anItemList">List of items where property list is extracted from.</param>
        /// <param name="aStartIndex">Start index of property extraction.</param>
        /// <returns>Custom context menu property</returns>
        internal static Dictionary<String, String> GetNextEntryItems(List<String> anItemList, ref int aStartIndex)
        {
            Dictionary<String, String> itemPropertyDict = new Dictionary<string, string>();
            // A line of length one is treated as a type marker and ends the entry, unless it is
            // the entry's own marker at aStartIndex.
            for (int i = aStartIndex; i < anItemList.Count; i++)
            {
                String item = anItemList[i];
                if (item.Length == 1)
                {
                    if (i > aStartIndex)
                    {
                        // return new index for new menu item
                        aStartIndex = i;
                        break;
                    }
                }
                int equalIndex = item.IndexOf('=');
                // A line whose '=' is at position 0, or which has no '=', is skipped. A duplicate
                // property name makes Add throw.
                if (equalIndex > 0)
                {
                    // extract the property part and the value
                    String propName = item.Substring(0, equalIndex);
                    String propValue = item.Substring(equalIndex + 1);
                    itemPropertyDict.Add(propName, propValue);
                }
            }
            return itemPropertyDict;
        }

        /// <summary>
        /// Gets the property value for a given property dictionary.
        /// </summary>
        /// <param name="aPropName">Requested property.</param>
        /// <param name="aPropDict">Dictionary to search in</param>
        /// <returns>Requested property from dictionary if it exists, null otherwise.</returns>
        internal static String GetPropValue(String aPropName, Dictionary<String, String> aPropDict)
        {
            String propValue = null;
            // TryGetValue leaves propValue as null when the key is missing.
            aPropDict.TryGetValue(aPropName, out propValue);
            return propValue;
        }

        /// <summary>
        /// tests equivalence with other object.
        /// </summary>
        /// <param name="obj">Other instance to test for.</param>
        /// <returns>True in case of equality</returns>
        public override bool Equals(Object obj)
        {
            bool res = false;
            CXGenCustCtxMenuEntry otherItem = obj as CXGenCustCtxMenuEntry;
            if (otherItem != null)
            {
                // Entries are equal when their Name and MenuText match, including when both are
                // null; the concrete type is not compared here.
                res = (this.m_name == otherItem.m_name) && (this.m_mnuText == otherItem.m_mnuText);
            }
            return res;
        }

        /// <summary>
        /// Gets hashcode for entry.
        /// </summary>
        /// <returns>Hashcode</returns>
        public override int GetHashCode()
        {
            if (m_name == null)
            {
                if (m_mnuText == null)
                {
                    // With both fields null, the base object hash is used, so two equal entries
                    // can still produce different hashes.
                    return base.GetHashCode();
                }
                else
                {
                    return m_mnuText.GetHashCode();
                }
            }
            else
            {
                if (m_mnuText == null)
                {
                    return m_name.GetHashCode();
                }
                else
                {
                    return m_name.GetHashCode() ^ m_mnuText.GetHashCode();
                }
            }
        }

        /// <summary>
        /// Internal name
        /// </summary>
        public String Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        /// <summary>
        /// Entry menu text (caption)
        /// </summary>
        public String MenuText
        {
            get { return m_mnuText; }
            set { m_mnuText = value; }
        }
    }
}
