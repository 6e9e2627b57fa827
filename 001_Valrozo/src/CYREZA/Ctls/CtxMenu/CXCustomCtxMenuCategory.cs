using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Valrozo.CYREZA.Ctls.CtxMenu;

namespace Valrozo.CYREZA.Ctls.CtxMenu
{
    /// <summary>
    /// Represents a context menu category.
    /// </summary>
    public class CXCustomCtxMenuCategory : CXGenCustCtxMenuEntry
    {
        #region Member variables
        /// <summary>
        /// Unique ID for serialization.
        /// </summary>
        internal const string STN_CTXMNU_ID = "C";

        /// <summary>
        /// Property name for the menu text. This property name is used for serialization.
        /// </summary>
        private const string STN_PROPNAME_MTX = "mtx";

        /// <summary>
        /// Property name for the number of entries. This property name is used for serialization.
        /// </summary>
        private const string STN_PROPNAME_ECN = "ecn";

        /// <summary>
        /// List of entries in this category.
        /// </summary>
        private List<CXGenCustCtxMenuEntry> m_subEntries;
        #endregion

        #region Constructor
        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="aName">Name</param>
        /// <param name="aMenuText">Menu text, that can be shown to the user.</param>
        public CXCustomCtxMenuCategory(string aName, string aMenuText)
            : base(aName, aMenuText)
        {
            m_subEntries = new List<CXGenCustCtxMenuEntry>();
        }
        #endregion

        #region Static methods
        /// <summary>
        /// Constructs the entry and returns it according to the property list stored within the 
        /// one-dimensional string list.
        /// </summary>
        /// <param name="aPropDict">Property list.</param>
        /// <param name="anItemList">List of lines. The list starts with the line containing the tag 'mtx' and the menu text.</param>
        /// <param name="aStartIndex">Index of first entry in the one-dimensional string list.</param>
        /// <returns>A context menu entry.</returns>
        internal static CXGenCustCtxMenuEntry GetNewEntry(Dictionary<string, string> aPropDict, List<string> anItemList, ref int aStartIndex)
        {
            CXCustomCtxMenuCategory ent = null;
            // Create new entry.
            string menuText = GetPropValue(STN_PROPNAME_MTX, aPropDict);
            // Missing or non-numeric entry count is ignored and yields a category with no
            // sub-entries.
            string ecn = GetPropValue(STN_PROPNAME_ECN, aPropDict);
            int entryCount = 0;
            try
            {
                entryCount = Int32.Parse(ecn);
            }
            catch (Exception excep)
            {
                CXWAUtil.L_Ignore(excep);
            }

            // The name is not persisted, so a loaded category always has a null name.
            ent = new CXCustomCtxMenuCategory(null, menuText);

            // Extract sub items.
            for (int i = 0; i < entryCount; i++)
            {
                // Recursive call.
                CXGenCustCtxMenuEntry cxm = CXGenCustCtxMenuEntry.GetMenuEntry(anItemList, ref aStartIndex);
                // A null sub-entry is skipped, but its slot still counts toward entryCount.
                if (cxm != null)
                {
                    ent.SubEntries.Add(cxm);
                }
            }

            return ent;
        }
        #endregion

        #region Overloads for Object.Equals Method

        /// <summary>
        /// Overload for the 'Equals' method. It tests if two context menu category are equal.
        /// </summary>
        /// <param name="obj">Object to compare with.</param>
        /// <returns>True, if the current object and the supplied object equals on the basis of the object properties.</returns>
        public override bool Equals(object obj)
        {
            bool result = false;

            if (base.Equals(obj))
            {
                CXCustomCtxMenuCategory hisCat = obj as CXCustomCtxMenuCategory;
                // Sub-entries are compared in order; the same entries in another order are not
                // equal.
                if (hisCat != null
                    && m_subEntries.Count == hisCat.m_subEntries.Count)
                {
                    bool areEqual = true;

                    for (int i = 0; i < m_subEntries.Count; i++)
                    {
                        if (!m_subEntries[i].Equals(hisCat.m_subEntries[i]))
                        {
                            areEqual = false;
                            break;
                        }
                    }
                    result = areEqual;
                }
            }

            return result;
        }

        /// <summary>
        /// Overload for the GetHashCode Method.
        /// </summary>
        /// <returns>Hash code.</returns>
        public override int GetHashCode()
        {
            int result = base.GetHashCode();

            foreach (CXGenCustCtxMenuEntry ent in m_subEntries)
            {
                // XOR ignores order, which keeps equal objects hashing alike; two identical
                // sub-entries cancel each other out.
                result = result ^ ent.GetHashCode();
            }

            return result;
        }

        #endregion

        #region Public Properties
        /// <summary>
        /// Returns the list of entries.
        /// </summary>
        public List<CXGenCustCtxMenuEntry> SubEntries
        {
            get
            {
                return m_subEntries;
            }
        }
        #endregion

        #region Overloads for base class
        /// <summary>
        /// Creates and returns the corresponding tool strip menu item.
        /// </summary>
        /// <returns>Corresponding tool strip item.</returns>
        public override ToolStripItem GetToolStripItem()
        {
            ToolStripMenuItem ts = new ToolStripMenuItem (this.MenuText);
            ts.Name = this.Name;

            foreach (CXGenCustCtxMenuEntry ent in m_subEntries)
            {
                ts.DropDownItems.Add(ent.GetToolStripItem());
            }

            return ts;
        }
        /// <summary>
        /// Overload from base class.
        /// </summary>
        /// <returns>Returns a copy of the object.</returns>
        internal override CXGenCustCtxMenuEntry Clone()
        {
            CXCustomCtxMenuCategory obj = new CXCustomCtxMenuCategory(Name, MenuText);
            // Deep copy: each sub-entry is cloned, so the copy shares no entries with the source.
            obj.CopyMembers(this);
            return obj;
        }

        /// <summary>
        /// Overload from base class.
        /// </summary>
        /// <param name="aSourceEntry">The source object from which to copy the member data.</param>
        protected override void CopyMembers(CXGenCustCtxMenuEntry aSourceEntry)
        {
            CXCustomCtxMenuCategory tsi = aSourceEntry as CXCustomCtxMenuCategory;
            if( tsi != null )
            {
                foreach (CXGenCustCtxMenuEntry ent in tsi.SubEntries)
                {
                    this.m_subEntries.Add(ent.Clone());
                }
            }
        }
        /// <summary>
        /// Overload from base class.
        /// </summary>
        /// <param name="aTxtList">One dimensional list of string to which strings will be appended.</param>
        internal override void Persist(List<string> aTxtList)
        {
            // Layout read by GetNewEntry: the ID line, "mtx=" text, "ecn=" count, then each
            // sub-entry recursively. The count must match the number of sub-entries written.
            aTxtList.Add(STN_CTXMNU_ID);
            // The menu text is written raw; GetNewEntry gets it back from the property dictionary.
            aTxtList.Add(STN_PROPNAME_MTX + '=' + MenuText);
            aTxtList.Add(STN_PROPNAME_ECN + '=' + SubEntries.Count.ToString());

            foreach (CXGenCustCtxMenuEntry aEnt in SubEntries)
            {
                aEnt.Persist(aTxtList);
            }
        }
        #endregion
    }
}
