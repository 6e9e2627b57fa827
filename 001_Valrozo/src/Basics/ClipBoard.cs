/*
 * Keeps a bounded, newest-first list of clipboard items and raises a change event when an item is
 * added or removed, when entries are trimmed, or when a non-empty list is cleared. Add inserts at
 * index 0 and then disposes and drops entries from the end beyond MaxItems. CmpClipBoard is a
 * lazily created single instance that wraps component collections as clip lists and hands back
 * copies of the newest one. It also checks or reconnects every stored clip list against an XML
 * schema, removing lists that end up empty.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;

using Valrozo.Basics.ClipBoardUtils;
using Valrozo.Model;
using Valrozo.TypeLib.XML;
using Valrozo.CYREZA.Dialog.MessageBox;
using Valrozo.CYREZA;

namespace Valrozo.Basics
{
    public class ClipBoard
    {
        /// <summary>
        /// Largest value the MaxItems setter accepts; the smallest is 1.
        /// </summary>
        private const int c_StnMaxItems = 50;
        private int m_maxItems;
        private ArrayList m_itemList;

        protected ClipBoard()
        {
            L_Init();
        }

        private void L_Init()
        {
            // Default limit of 10, also used as the ArrayList's initial capacity; the real limit
            // is enforced by the trimming loop in InnerAdd.
            m_maxItems = 10;
            m_itemList = new ArrayList(m_maxItems);
        }

        //
        // Properties
        //

        public int MaxItems
        {
            get
            {
                return m_maxItems;
            }
            // Values outside 1 to 50 throw ArgumentException and keep the old limit. Lowering the
            // limit does not shrink the list at once: with 10 items and MaxItems set to 3, the
            // next Add makes eleven items and then drops eight from the end.
            set
            {
                if (value > 0 && value <= c_StnMaxItems)
                    m_maxItems = value;
                else
                    throw new System.ArgumentException("ClipBoard-MaxItems: Number out of range");
            }
        }

        /// <summary>
        /// Index 0 is the newest item; the cast holds because Add only accepts I_ClipBoardItem.
        /// </summary>
        public I_ClipBoardItem this[int anIndex]
        {
            get
            {
                return (I_ClipBoardItem)m_itemList[anIndex];
            }
        }

        /// <summary>
        /// Lets the clipboard be used in foreach, as ConnectClpBToSchema does; the list must not
        /// change during such a loop.
        /// </summary>
        public System.Collections.IEnumerator GetEnumerator()
        {
            return m_itemList.GetEnumerator();
        }

        public int Count
        {
            get
            {
                return m_itemList.Count;
            }
        }

        public bool IsEmpty
        {
            get
            {
                return m_itemList.Count == 0;
            }
        }

        public void Clear()
        {
            InnerClear();
        }

        public void Add(I_ClipBoardItem anItem)
        {
            InnerAdd(anItem);
        }

        /// <summary>
        /// Returns the item's index before removal, or -1 when it is not stored; in that case
        /// nothing is removed and no event is raised.
        /// </summary>
        public int RemoveItem(I_ClipBoardItem anItem)
        {
            int retVal = m_itemList.IndexOf(anItem);
            if (retVal >= 0)
                RemoveItem(retVal);
            return retVal;
        }

        protected void RemoveItem(int anIndex)
        {
            if (anIndex >= 0 && anIndex < m_itemList.Count)
                m_itemList.RemoveAt(anIndex);
            FireClipBoardContentChanged();
        }

        /// <summary>
        /// Describes the newest item; returns null for an empty clipboard.
        /// </summary>
        public string GetLastItemShortDescription()
        {
            string retVal = null;
            if (!(IsEmpty))
                retVal = this[0].GetShortDescription();
            return retVal;
        }

        /// <summary>
        /// Every description is preceded by a newline, so items A and B give a newline, A, a
        /// newline, B, and an empty clipboard gives an empty string.
        /// </summary>
        public string GetItemsShortDescription()
        {
            StringBuilder sb = new StringBuilder();
            foreach (I_ClipBoardItem item in m_itemList)
            {
                sb.Append('\n');
                sb.Append(item.GetShortDescription());
            }
            return sb.ToString();
        }

        private void InnerClear()
        {
            // Read before clearing because IsEmpty is true afterwards; clearing an empty clipboard
            // raises no event.
            bool fireEvent = !IsEmpty;
            foreach (I_ClipBoardItem item in m_itemList)
                item.L_Dispose();
            m_itemList.Clear();
            if (fireEvent)
                FireClipBoardContentChanged();
        }

        private void InnerAdd(I_ClipBoardItem anItem)
        {
            // Insert at the front, then trim from the end. With MaxItems 10 and ten items, this
            // makes eleven, and the loop disposes and removes the entry at index 10, the oldest.
            m_itemList.Insert(0, anItem);
            while (m_itemList.Count > MaxItems)
            {
                int maxIndex = m_itemList.Count - 1;
                this[maxIndex].L_Dispose();
                m_itemList.RemoveAt(maxIndex);
            }
            FireClipBoardContentChanged();
        }

        /// <summary>
        /// Hands out what GetDeepCopy returns for the newest item instead of the stored instance,
        /// or null when empty.
        /// </summary>
        protected I_ClipBoardItem GetLastAddedItem()
        {
            I_ClipBoardItem retVal = null;
            if (!(IsEmpty))
                retVal = this[0].GetDeepCopy();
            return retVal;
        }

        // 
        //   ClipBoard change is published with an Event from the
        //   global ProjectHandler
        // 

        public event System.EventHandler ClipBoardContentChangedEvent;

        private void FireClipBoardContentChanged()
        {
            OnClipBoardContentChangedEvent(EventArgs.Empty);
        }

        /// <summary>
        /// Subscribers run synchronously, before the changing method returns.
        /// </summary>
        private void OnClipBoardContentChangedEvent(System.EventArgs e)
        {
            if (this.ClipBoardContentChangedEvent != null)
                this.ClipBoardContentChangedEvent(this, e);
        }

    }

    public class CmpClipBoard : ClipBoard
    {

        //
        //  singelton
        //
        //  create a global instance of CmpClipBoard
        //

        private static CmpClipBoard sInstance = null;

        protected CmpClipBoard() : base() { }

        /// <summary>
        /// Created on first access and reused afterwards; the protected constructor leaves Inst as
        /// the way to obtain it.
        /// </summary>
        public static CmpClipBoard Inst
        {
            get {
                if (sInstance == null)
                    sInstance = new CmpClipBoard();
                return sInstance;
            }
        }

        /// <summary>
        /// The collection is reduced to its top-level components before wrapping. It then goes
        /// through the base Add, so the new list becomes item 0 and may push the oldest item out.
        /// </summary>
        public void Add(ComponentCollection aCmpColl)
        {
            // well, it's a bit awkward, but the topl components collects all childs !!
            ComponentCollection cpcTopl = aCmpColl.GetTopLevelComponents(false);
            this.Add(new CmpClipList(cpcTopl));
        }

        /// <summary>
        /// Never returns null: the result is empty when the clipboard is empty or its newest item
        /// is not a CmpClipList.
        /// </summary>
        public ComponentCollection GetLastCompColl()
        {
            ComponentCollection cpc = new ComponentCollection();
            CmpClipList cpl = GetLastAddedItem() as CmpClipList;
            if (cpl != null)
            {
                foreach (CmpClipListElement cple in cpl.ClipElements)
                {
                    cpc.Add(cple.ClipComponent);
                }
            }
            return cpc;
        }

        // 
        // clipBoard and XML
        //

        public bool ValidateClpBAgainstSchema(XMLSchema anOldXMLSchema, XMLSchema aNewXMLSchema)
        {
            // Dry run that removes nothing; returns false only when the user cancels the warning
            // about elements that would be deleted.
            return ConnectClpBToSchema(anOldXMLSchema, aNewXMLSchema, false);
        }

        public void ConnectClpBToSchema(XMLSchema anXMLSchema)
        {
            // Real connect with no old schema; clip lists left without elements are removed
            // afterwards.
            ConnectClpBToSchema(null, anXMLSchema, true);
        }

        private bool ConnectClpBToSchema(XMLSchema anOldXMLSchema, XMLSchema aNewXMLSchema, bool isRealConnect)
        {
            bool retVal = true;
            ArrayList emptyLists = new ArrayList();
            ArrayList delElementsList = new ArrayList();
            // Empty lists are only collected here and removed after the loop, because changing the
            // ArrayList while it is enumerated makes the enumerator throw.
            foreach (I_ClipBoardItem item in this)
            {
                CmpClipList cpl = item as CmpClipList;
                if (cpl != null)
                {
                    ArrayList collElementList = cpl.ConnectClpListToSchema(anOldXMLSchema, aNewXMLSchema, isRealConnect);
                    if (isRealConnect)
                    {
                        if (cpl.ClipElements.Count == 0)
                            emptyLists.Add(cpl);
                    }
                    else
                    {
                        delElementsList.AddRange(collElementList);
                    }
                }
            }

            if (isRealConnect)
            {
                foreach (CmpClipList listToRemove in emptyLists)
                    this.RemoveItem(listToRemove);
                emptyLists.Clear();       // ==> ensure that all empty Cliplist are deleted from ClipBoard
            }
            else
            {
                // Shows at most five descriptions: with seven elements the message has five lines
                // followed by "...". Entries that are not CmpClipListElement are skipped but still
                // count toward the five.
                if (delElementsList.Count > 0)
                {   // collect only first 5 items in message
                    StringBuilder sb = new StringBuilder();
                    int noShortElems = Math.Min(delElementsList.Count, 5);
                    for (int idx = 0; idx < noShortElems; idx++)
                    {
                        CmpClipListElement clbEl = delElementsList[idx] as CmpClipListElement;
                        if (clbEl != null)
                        {
                            sb.Append(clbEl.GetShortDescription());
                            sb.Append('\n');
                        }
                    }
                    if (delElementsList.Count > 5)
                    {
                        sb.Append("...\n");
                    }
                    CXDialogResult diaRes = CXMessageBox.ShowMessage(CXIconType.Warning,
                        CXResMan.RM.GetString("msgClpBSApplyDelEls"), sb.ToString(), CXMessageType.OKCancel, new Valrozo.CYREZA.Help.CXHelpAttribute("hdlgClpBSApplyDelEls")
                        );
                    // Only Cancel changes the result; OK and the real-connect path return true.
                    if (diaRes.DlgResult == System.Windows.Forms.DialogResult.Cancel)
                        retVal = false;
                }
            }

            return retVal;
        }

    }
}
