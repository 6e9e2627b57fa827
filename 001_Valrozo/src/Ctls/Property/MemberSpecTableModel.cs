/*
 * Table model for a two-column property grid: column 0 shows property names or category headers,
 * column 1 shows values. setComponents supplies a component collection and a main component, and
 * refreshLists merges the public properties of every component, sorts them, and rebuilds two
 * parallel row lists. Displayed values are read only from the main component and cached.
 * SetProject subscribes to the project's property-change event so that a single value cell can be
 * refreshed. Edits are handed to the component collection, and input errors are shown in a message
 * box. Changing SortOrder or OnlyEditableMembers rebuilds all rows.
 */
using System;
using System.Collections;

using Valrozo.TypeLib;
using Valrozo.Model;
using Valrozo.Model.Exc;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Dialog.MessageBox;
using Valrozo.CYREZA.Ctls.Table.Model;
using Valrozo.CYREZA.PropStore;
using SInst = Valrozo.Main.ProjHandler;

namespace Valrozo.Ctls.Property {
    public class MemberSpecTableModel : CXGenTableModel {
        /// <summary>
        /// Union of the member specs of all components in compColl, sorted by sortOrder.
        /// </summary>
        MemberSpecCollection memberSpecList;

        /// <summary>
        /// Parallel to valueList. Row i shows propList[i], which is either a GenMemberSpec or a
        /// category header string, and valueList[i], its cached value or null for a header.
        /// </summary>
        ArrayList propList;
        ArrayList valueList;

        ComponentCollection compColl;

        Project m_currProj;
        Component m_currComp;

        SortOrder sortOrder;
        bool onlyEditableMembers;

        public MemberSpecTableModel() {
            L_Init();
        }

        override public void L_Dispose() {
            if (!L_IsDisposed) {
                base.L_Dispose();
            }
        }

        private void L_Init() {
            memberSpecList = new MemberSpecCollection();

            propList = new ArrayList();
            valueList = new ArrayList();
            compColl = null;
            m_currProj = null;
            m_currComp = null;
            sortOrder = SortOrder.Category;
            onlyEditableMembers = false;
        }

        internal void SetProject(Project aProj) {
            // Detaches from the previous project before switching, so only one project drives cell
            // updates.
            if (m_currProj != null) m_currProj.ComponentPropertyChangedEvent -= new ComponentPropertyChangedEventHandler(OnCompPropCha_proj);
            m_currProj = aProj;
            if (m_currProj != null) m_currProj.ComponentPropertyChangedEvent += new ComponentPropertyChangedEventHandler(OnCompPropCha_proj);
        }

        internal void setComponents(ComponentCollection aCompColl, Component aMainComp) {
            compColl = aCompColl;
            m_currComp = aMainComp;
            refreshLists();
        }

        private void refreshLists() {
            memberSpecList.Clear();
            propList.Clear();
            valueList.Clear();

            // With no components or no main component the lists stay empty, and the
            // structure-changed event below still fires so the table clears.
            if (compColl != null && compColl.Count > 0 && m_currComp != null) {
                foreach (Component lComp in compColl) memberSpecList.Merge(lComp.getPublicProperties());
                memberSpecList.Sort(sortOrder);

                GenMemberSpec lMemberSpec;
                if (sortOrder == SortOrder.Name) {
                    foreach (Object lItem in memberSpecList) {
                        lMemberSpec = (GenMemberSpec) lItem;
                        // Keeps a member unless it is read-only while the editable-only filter is
                        // on.
                        if (! lMemberSpec.IsReadOnly || ! onlyEditableMembers) {
                            propList.Add(lMemberSpec);
                            valueList.Add(lMemberSpec.GetValue(m_currComp));
                        }
                    }
                } else {
                    // For example, sorted specs A(X), B(X), C(Y) give propList ["X", A, B, "Y", C]
                    // and valueList [null, vA, vB, null, vC].
                    string lCurrCategory = null;
                    foreach (Object lItem in memberSpecList) {
                        lMemberSpec = (GenMemberSpec) lItem;
                        if (!lMemberSpec.IsReadOnly || !onlyEditableMembers) {
                            // A header is added whenever the category differs from the previous
                            // kept member, so grouping depends on the sort. The first kept member
                            // always opens a header because lCurrCategory starts as null.
                            if (!lMemberSpec.DisplayCategory.Equals(lCurrCategory)) {
                                propList.Add(lMemberSpec.DisplayCategory);
                                valueList.Add(null);
                                lCurrCategory = lMemberSpec.DisplayCategory;
                            }
                            propList.Add(lMemberSpec);
                            valueList.Add(lMemberSpec.GetValue(m_currComp));
                        }
                    }
                }
            }
            fireTableStructureChanged();
        }

        // ******************************************************
        // * 
        // * CXTableModel Interface Methoden 
        // * 
        // ******************************************************
        public override int ColumnCount {
            get { return 2; }
        }

        public override int RowCount {
            get { return propList.Count; }
        }

        public override bool isCellEditable(int rowIndex, int columnIndex) {
            // The name column is never editable. Header rows and read-only members are not
            // editable either.
            if (columnIndex == 0) return false;
            GenMemberSpec lMemberSpec = propList[rowIndex] as GenMemberSpec;
            if (lMemberSpec != null) return !lMemberSpec.IsReadOnly;
            return false;
        }

        public override bool isCellSelectable(int rowIndex, int columnIndex) {
            bool lIsSelectable = false;
            // Only value cells of member rows can be selected. There is an upper bound check here
            // but no check for negative indexes.
            if (columnIndex == 1 && rowIndex < RowCount) {
                GenMemberSpec lMemberSpec = propList[rowIndex] as GenMemberSpec;
                lIsSelectable = (lMemberSpec != null);
            }
            return lIsSelectable;
        }

        public override bool containsDefaultValue(int rowIndex, int columnIndex) {
            GenMemberSpec lMemberSpec = propList[rowIndex] as GenMemberSpec;
            // Default-ness is judged on the main component only.
            if (lMemberSpec != null) return m_currComp.currSpecValueIsDefault(lMemberSpec);
            return false;
        }

        public override object l_getValue(int rowIndex, int columnIndex) {
            object lRetVal = null;
            GenMemberSpec lMemberSpec = propList[rowIndex] as GenMemberSpec;

            switch (columnIndex) {
                case 0:
                    // On a header row, column 0 shows the category string itself.
                    if (lMemberSpec == null) lRetVal = propList[rowIndex];
                    else lRetVal = lMemberSpec.DisplayName;
                    break;
                case 1:
                    // Returns the cached value, not a fresh read. Header rows return null.
                    if (lMemberSpec != null) lRetVal = valueList[rowIndex];
                    break;
                default:
                    break;
            }
            return lRetVal;
        }

        public override void l_setValue(object aValue, int rowIndex, int columnIndex) {
            if (rowIndex < propList.Count && compColl != null && compColl.Count > 0) {
                GenMemberSpec lMemberSpec = propList[rowIndex] as GenMemberSpec;
                switch (columnIndex) {
                    case 0:
                        break;
                    case 1:
                        if (lMemberSpec != null) {
                            try {
                                // valueList is not written here. The row changes when
                                // OnCompPropCha_proj handles the project's property-change event.
                                compColl.SetProperty(lMemberSpec, aValue);
                            } catch (Valrozo.CYREZA.CXStnException ex) {
                                CXMessageBox.ShowInputErrorMessage(ex);
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        internal Component CurrentComponent {
            get { return m_currComp; }
        }

        public SortOrder SortOrder {
            get { return sortOrder; }
            set { 
                // Setting the same order again does not trigger a rebuild.
                if (sortOrder != value) {
                    sortOrder = value;
                    refreshLists();
                }
            }
        }

        public bool OnlyEditableMembers {
            get { return onlyEditableMembers; }
            set {
                if (onlyEditableMembers != value) {
                    onlyEditableMembers = value;
                    refreshLists();
                }
            }
        }

        public GenMemberSpec GetMemberSpecAt(int anIndex) {
            GenMemberSpec lMemberSpec = null;
            if (anIndex >= 0 && anIndex < propList.Count) {
                lMemberSpec = propList[anIndex] as GenMemberSpec;
            }
            return lMemberSpec;
        }

        public int FindPropertyIndex(string aPropName) {
            int lIndex = -1;

            for (int i = 0; i < propList.Count; i++) {
                GenMemberSpec lMemberSpec = propList[i] as GenMemberSpec;
                if (lMemberSpec != null) {
                    // Header strings can match too, so a category named like a property returns
                    // whichever row comes first. Returns -1 when nothing matches.
                    if (lMemberSpec.DisplayName.Equals(aPropName)) {
                        lIndex = i;
                        break;
                    }
                } else {
                    string lPropDesc = propList[i] as string;
                    if (lPropDesc != null && lPropDesc == aPropName) {
                        lIndex = i;
                        break;
                    }
                }
            }

            return lIndex;
        }

        public int FindFirstEditablePropIndex() {
            int lIndex = -1;

            for (int i = 0; i < propList.Count; i++) {
                GenMemberSpec lMemberSpec = propList[i] as GenMemberSpec;
                if (lMemberSpec != null) {
                    // Skips header rows and read-only members. Returns -1 if no row is editable.
                    if (!lMemberSpec.IsReadOnly) {
                        lIndex = i;
                        break;
                    }
                }
            }

            return lIndex;
        }

        public void RefreshMembers() {
            refreshLists();
        }
        // ******************************************************
        // * 
        // * EIGENE METHODEN 
        // * 
        // ******************************************************
        private void OnCompPropCha_proj(object sender, ComponentPropertyChangedEventArgs e) {
            // Falls z.B. ein Kind gelöscht wird, das für das EigenschaftenTable Information enthält
            if (m_currComp != null && m_currComp.HasPropertyFor(e.Component, e.MemberSpec)) {
                // Only specs that are present as rows are updated. Filtered-out specs are ignored.
                int lIndex = propList.IndexOf(e.MemberSpec);
                if (lIndex >= 0) {
                    valueList[lIndex] = e.MemberSpec.GetValue(m_currComp);
                    // Refreshes just the value cell of that row instead of rebuilding the table.
                    fireTableCellUpdated(lIndex, 1);
                }
            }
        }
    }
}
