/*
 * Keeps a flat, ordered list of the visible rows of a tree of XMLElementTableRow nodes rooted at
 * one component, and serves that list as a two-column table. Column 0 yields the component itself
 * and column 1 yields its value or description. Expanding or collapsing a row either splices its
 * children into or out of the list and fires row insert or delete events, or rebuilds the whole
 * list and fires a structure change. Every public row index is an index into this list. Insertion,
 * deletion and navigation helpers therefore find rows by a linear scan that compares components by
 * reference.
 */
using System;
using System.Collections;

using Valrozo.Model;
using Valrozo.CYREZA.Ctls.Table.Model;

namespace Valrozo.Ctls.DesPage.Edit.XML {
	/// <summary>
	/// Summary description for XMLElementTreeTableModel.
	/// </summary>
	public class XMLElementTableModel : CXGenTableModel {

		#region Felder
		private Component m_rootComponent;
		private XMLElementTableRow m_rootNode;
		/// <summary>
		/// When true, the root row sits at list index 0, and the index-based expand and collapse
		/// methods start at 1, so the root row cannot be toggled by index.
		/// </summary>
		private bool m_showRootFlag;
		/// <summary>
		/// The visible rows in display order; position in this list is the table row index.
		/// </summary>
		private ArrayList m_rowsCache;
		#endregion //Felder

		#region Regulärer Code

		/// <summary>
		/// The root row is built and the visible-row list is filled at once, so RowCount is valid
		/// as soon as construction returns.
		/// </summary>
		public XMLElementTableModel(Component aRootComponent) {
			this.m_rootComponent		= aRootComponent;
			this.L_Init();
		}
		
		/// <summary>
		/// The L_IsDisposed guard makes repeated calls do nothing.
		/// </summary>
		public override void L_Dispose() {
			if (!L_IsDisposed) {
				this.m_rowsCache.Clear();
				this.m_rowsCache			= null;
				this.m_rootNode.L_Dispose();
				this.m_rootNode				= null;
				this.m_rootComponent		= null;
				base.L_Dispose ();
			}
		}
		
		/// <summary>
		/// The flag must be set and the root node created before InitRowCache, because the fill
		/// passes the flag to decide whether the root row itself is listed.
		/// </summary>
		private void L_Init() {
			this.m_showRootFlag				= true;
			this.m_rowsCache				= new ArrayList();
			this.m_rootNode					= this.InitRootNode();
			this.InitRowCache();
		}
		
		private void InitRowCache() {
			this.m_rowsCache.Clear();
			this.m_rootNode.FillRowCache(this.m_rowsCache, this.m_showRootFlag);
		}
		
		/// <summary>
		/// This is virtual and runs from the constructor through L_Init, so an override executes
		/// before the body of any subclass constructor.
		/// </summary>
		protected virtual XMLElementTableRow InitRootNode() {
			return new XMLElementTableRow(this.RootComponent, null, true);
		}
		
		// -- Tablemodel Schnittstelle - Methoden
		
		// -- ColumCount immer 2: 1 hier, 2 Rest
		public override int ColumnCount {
			get {return 2;}
		}
		
		public override int RowCount {
			get {return m_rowsCache.Count;}
		}
		
		/// <summary>
		/// Column 0 is always editable. Column 1 is editable only when the row's TypeDict reports a
		/// simple type; a missing component or TypeDict gives false.
		/// </summary>
		public override bool isCellEditable(int aRowIndex, int aColumnIndex) {
			if (aColumnIndex == 0)
				return true;
			
			Component comp	= this.GetComponentFromCache(aRowIndex);
			if (comp != null && comp.TypeDict != null)
				return comp.TypeDict.IsSimpleType;
			return false;
		}
		
		/// <summary>
		/// For column 1, simple types read their value through ElementSpec. Complex types show
		/// DisplayTitel while collapsed or not expandable and DisplayDetail while expanded. Any
		/// other column, or a missing component or TypeDict, yields null.
		/// </summary>
		public override object l_getValue(int aRowIndex, int aColumnIndex) {
			object erg		= null;
			Component comp	= this.GetComponentFromCache(aRowIndex);
			if (comp != null) switch (aColumnIndex) {
				case 0:
				{
					erg		= comp;
				}
				break;
				case 1:
				{
					if (comp.TypeDict != null) {
						if (comp.TypeDict.IsSimpleType) {
							erg		= comp.TypeDict.ElementSpec.GetValue(comp);
						} else {
							if (!this.CanExpand(aRowIndex) || !this.IsExpanded(aRowIndex)) {
								erg		= comp.CompDescription.DisplayTitel;
							} else {
								erg		= comp.CompDescription.DisplayDetail;
							}
						}
					}
				}
				break;
			}
			return erg;
		}
		
		/// <summary>
		/// Writes to column 0 are ignored. A StnException raised by SetValue is shown as an input
		/// error and suppresses the cell-updated event, so the view keeps its old value.
		/// </summary>
		public override void l_setValue(object aValue, int aRowIndex, int aColumnIndex) {
			if (aRowIndex >= 0 && aRowIndex < this.m_rowsCache.Count) {
				Component comp		= this.GetComponentFromCache(aRowIndex);
				if (comp != null) switch (aColumnIndex) {
					case 0:
					break;
					
					case 1:
					{
						try {
							comp.TypeDict.ElementSpec.SetValue(comp, aValue);
							this.fireTableCellUpdated(aRowIndex, aColumnIndex);
						} catch (Valrozo.Exc.StnException ex) {
							Valrozo.CYREZA.Dialog.MessageBox.CXMessageBox.ShowInputErrorMessage((Valrozo.CYREZA.CXStnException)ex);
						}
					}
					break;
				}
			}
		}
		
		public override object l_getRowObject(int aRowIndex) {
			if (aRowIndex >= 0 && aRowIndex < this.m_rowsCache.Count) {
				return this.GetComponentFromCache(aRowIndex);
			} else {
				return null;
			}
		}
		
		// Expansions-Handling

		public bool CanExpand(int aRowIndex) {
			if (aRowIndex >= 0 && aRowIndex < m_rowsCache.Count) {
				XMLElementTableRow row	= m_rowsCache[aRowIndex] as XMLElementTableRow;
				if (row != null)
					return row.CanExpand;
			}
			return false;
		}
		
		public bool IsExpanded(int aRowIndex) {
			if (aRowIndex >= 0 && aRowIndex < this.m_rowsCache.Count) {
				XMLElementTableRow row	= m_rowsCache[aRowIndex] as XMLElementTableRow;
				if (row != null)
					return row.IsExpanded;
			}
			return false;
		}
		
		/// <summary>
		/// Fires a row update for the toggled row only. The insert, delete or structure events come
		/// from ExpandRow and CollapseRow.
		/// </summary>
		public void ToggleExpandedState(int aRowIndex, bool isFullExpandOrCollapse) {
			int startIndex	= 0;
			if (this.m_showRootFlag)
				startIndex = 1;
			
			if (aRowIndex >= startIndex && aRowIndex < m_rowsCache.Count) {
				XMLElementTableRow row	= m_rowsCache[aRowIndex] as XMLElementTableRow;
				if (row != null) {
					if (row.IsExpanded)
						this.CollapseRow(row, isFullExpandOrCollapse);
					else
						this.ExpandRow(row, isFullExpandOrCollapse);
					
					this.fireTableRowsUpdated(aRowIndex, aRowIndex);
				}
			}
		}
		
		public void Expand(int aRowIndex) {
			int startIndex	= 0;
			if (this.m_showRootFlag)
				startIndex	= 1;
			
			if (aRowIndex >= startIndex && aRowIndex < m_rowsCache.Count) {
				XMLElementTableRow row	= this.m_rowsCache[aRowIndex] as XMLElementTableRow;
				if (row != null) {
					this.ExpandRow(row, false);
					this.fireTableRowsUpdated(aRowIndex, aRowIndex);
				}
			}
		}
		
		public void Collapse(int aRowIndex) {
			int startIndex	= 0;
			if (this.m_showRootFlag)
				startIndex	= 1;
			
			if (aRowIndex >= startIndex && aRowIndex < m_rowsCache.Count) {
				XMLElementTableRow row	= this.m_rowsCache[aRowIndex] as XMLElementTableRow;
				if (row != null) {
					this.CollapseRow(row, false);
					this.fireTableRowsUpdated(aRowIndex, aRowIndex);
				}
			}
		}
		
		/// <summary>
		/// A row that is not in the visible list (IndexOf gives -1) is ignored entirely, with no
		/// expansion and no event.
		/// </summary>
		public void Expand(XMLElementTableRow aRow) {
			int aRowIndex	= this.m_rowsCache.IndexOf(aRow);
			if (aRowIndex >= 0) {
				this.ExpandRow(aRow, false);
				this.fireTableRowsUpdated(aRowIndex, aRowIndex);
			}
		}
		
		public void Collapse(XMLElementTableRow aRow) {
			int aRowIndex	= this.m_rowsCache.IndexOf(aRow);
			if (aRowIndex >= 0) {
				this.CollapseRow(aRow, false);
				this.fireTableRowsUpdated(aRowIndex, aRowIndex);
			}
		}
		
		public void FullExpand(int aRowIndex) {
			this.FullExpandOrCollaps(aRowIndex, true);
		}
		
		public void FullCollapse(int aRowIndex) {
			this.FullExpandOrCollaps(aRowIndex, false);
		}

		internal void FullExpandRoot() {
			this.ExpandRow(this.m_rootNode, true);
		}
		
		internal void FullCollapseRoot() {
			this.CollapseRow(this.m_rootNode, true);
		}
		
		internal void FullExpand(XMLElementTableRow aRow) {
			this.ExpandRow(aRow, true);
		}
		
		internal void FullCollapse(XMLElementTableRow aRow) {
			this.CollapseRow(aRow, true);
		}
		
		/// <summary>
		/// An out-of-range index means the whole tree. With the root shown, row 0 is used.
		/// Otherwise m_rootNode is used directly, aRowIndex stays invalid, and no row-update event
		/// fires, which leaves the structure change from ExpandRow or CollapseRow as the only
		/// event. Example: -1 with the root hidden full-expands m_rootNode without a row update.
		/// </summary>
		private void FullExpandOrCollaps(int aRowIndex, bool anExpandFlag) {
			XMLElementTableRow selRow	= null;
			if (aRowIndex < 0 || aRowIndex >= this.m_rowsCache.Count) {
				if (this.m_showRootFlag) {
					aRowIndex		= 0;
					selRow			= this.m_rowsCache[aRowIndex] as XMLElementTableRow;
				} else {
					selRow			= this.m_rootNode;
				}
			} else {
				selRow				= this.m_rowsCache[aRowIndex] as XMLElementTableRow;
			}
			if (selRow != null) {
				// jeweils nur änderungen, die nicht selektiert sind, weil
				// bereits expandiert bzw. noch immer collapense, weil noch
				// keine Expansion-Probierversuche gemacht wurden
				if (anExpandFlag)
					this.ExpandRow(selRow, true);
				else
					this.CollapseRow(selRow, true);
				
				if (aRowIndex >= 0 && aRowIndex < this.m_rowsCache.Count)
					this.fireTableRowsUpdated(aRowIndex, aRowIndex);
			}
		}

		/// <summary>
		/// A full expand rebuilds the whole list. A single-level expand inserts the children
		/// directly after aRow, so aRow is expected to be in the list. Example: aRow at index 4 and
		/// the list grows from 10 to 13, giving startIndex 5, numInserted 3 and endIndex 7, so rows
		/// 5 to 7 are reported. When nothing is inserted, endIndex is 4, below startIndex, and no
		/// event fires.
		/// </summary>
		private void ExpandRow(XMLElementTableRow aRow, bool isFullExpand) {
			aRow.Expand(isFullExpand);
			if (isFullExpand) {
				this.InitRowCache();
				this.fireTableStructureChanged(-1);
			} else {
				int startIndex	= this.m_rowsCache.IndexOf(aRow) + 1;
				int oldSize		= this.m_rowsCache.Count;
				aRow.FillRowCache(this.m_rowsCache, startIndex);
				int numInserted	= this.m_rowsCache.Count - oldSize;
				int endIndex	= startIndex + numInserted - 1;
				if (endIndex >= startIndex)
					this.fireTableRowsInserted(startIndex, endIndex);
			}
		}
		
		/// <summary>
		/// The root always takes the rebuild path, whatever isFullCollapse says.
		/// </summary>
		private void CollapseRow(XMLElementTableRow aRow, bool isFullCollapse) {
			if (aRow == this.m_rootNode) {
				// bei Root einmalig die expanded flags abbauen, so dass alles korrekt ist
				aRow.FullCollapseForSubRows();	// sonst werden unten erst AVs geworfen
				this.InitRowCache();
				this.fireTableStructureChanged(-1);
			} else {
				if (isFullCollapse) {
					aRow.Collapse(isFullCollapse);
					this.InitRowCache();
					this.fireTableStructureChanged(-1);
				} else {
					// Visible descendants are removed from the list before the node's collapsed
					// state is set. The returned value is treated as the index just past the
					// removed block, so endIndex is inclusive. Example: row at 2 and a return of 6
					// report rows 3 to 5 as deleted.
					int startIndex			= this.m_rowsCache.IndexOf(aRow) + 1;
					int endIndex			= aRow.DeleteFromRowCache(this.m_rowsCache, startIndex) - 1;
					aRow.Collapse(isFullCollapse);
					if (endIndex >= startIndex) {
						this.fireTableRowsDeleted(startIndex, endIndex);					
					}
				}
			}
		}
		#endregion //regulärer Code
		
		#region Eigene CX - Code (static & getter & setter)
		// Navigation-Handling.

		protected void EnsureVisibility(Component aCmp) {
			if (this.GetRowNo(aCmp) < 0) {
				ArrayList tInvisibleAnchestors = new ArrayList();
				this.GetInVisibleAndCollapsedAnchestors(aCmp, tInvisibleAnchestors);
				XMLElementTableRow tElRow;
				int rowIndex;
				foreach(Component anchestor in tInvisibleAnchestors) {
					rowIndex = this.GetRowNo(anchestor);
					if (rowIndex >= 0) {
						tElRow = m_rowsCache[rowIndex] as XMLElementTableRow;
						if (tElRow != null && tElRow.CanExpand && !tElRow.IsExpanded)
							this.ExpandRow(tElRow, false);
					}
				}
			}
		}
		
		/// <summary>
		/// The recursion stops at the first ancestor that is listed and expanded, or at a component
		/// with no parent. The cast assumes that every list entry at a found index is an
		/// XMLElementTableRow.
		/// </summary>
		private void GetInVisibleAndCollapsedAnchestors(Component aCmp, ArrayList tResList) {
			Component anchestor	= aCmp.Parent;
			if (anchestor != null) {
				bool tNeedsExpansion	= false;
				int rowIndex			= this.GetRowNo(anchestor);
				if (rowIndex < 0)
					tNeedsExpansion		= true;
				else
					tNeedsExpansion		= !((XMLElementTableRow)m_rowsCache[rowIndex]).IsExpanded;
				
				if (tNeedsExpansion) {
					tResList.Insert(0, anchestor);
					this.GetInVisibleAndCollapsedAnchestors(anchestor, tResList);
				}
			}
		}
		
		public Component RootComponent {
			get {return this.m_rootComponent;}
		}
		
		public bool ShowRoot {
			get {return this.m_showRootFlag;}
			set {
				if (this.m_showRootFlag != value) {
					if (value) {
						m_rowsCache.Insert(0, this.m_rootNode);
						this.fireTableRowsInserted(0, 0);
					} else {
						// Hiding the root drops cache row 0; showing it again inserts the root row
						// back at 0.
						m_rowsCache.RemoveAt(0);
						this.fireTableRowsDeleted(0, 0);
					}
					this.m_showRootFlag = value;
				}
			}
		}
		
		/// <summary>
		/// The root component always reports index 0, even while ShowRoot is false and row 0 holds
		/// something else.
		/// </summary>
		public int ShowComponent(Component aComp) {
			int index		= -1;
			if (aComp == this.RootComponent)
				index		= 0;
			else {
				this.EnsureVisibility(aComp);
				index		= this.GetRowNo(aComp);
			}
			return index;
		}
		
		/// <summary>Returns the rowNo of the given Component, if available
		/// in TableModel, or -1 otherwise</summary>
		public int GetRowNo(Component aComponent) {
			return GetRowIndexFromCache(aComponent, 0);
		}
	
		/// <summary>Returns the rowNo of the given TableRow, if available
		/// in TableModel, or -1 otherwise</summary>
		public int GetRowIndex(XMLElementTableRow aTableRow) {
			return GetRowIndexFromCache(aTableRow);
		}
		
		/// <summary>Returns the Component located at rowNo anIndex
		/// or null if no such component exists</summary>
		public Component GetComponent(int anIndex) {
			if (anIndex >= 0 && anIndex < this.m_rowsCache.Count) {
				return this.GetComponentFromCache(anIndex);
			} else {
				return null;
			}
		}
		
		/// <summary>
		/// There is no range check, so an invalid index throws from ArrayList. Callers must pass a
		/// listed index.
		/// </summary>
		internal XMLElementTableRow GetRow(int anIndex) {
			if (this.m_rowsCache == null)
				return null;
			return (XMLElementTableRow) this.m_rowsCache[anIndex];
		}

		protected XMLElementTableRow RootNode {
			get {return this.m_rootNode;}
		}
		
		protected ArrayList RowsCache {
			get {return this.m_rowsCache;}
		}
		
		/// <summary>
		/// Scans forward from aStartIndex, skipping aNode itself and null entries, and stops at the
		/// first row that does not descend from aNode. This relies on descendants following their
		/// ancestor contiguously. Example: node at 4, descendants at 5 and 6, a sibling at 7 gives
		/// 6. With no descendants it returns aStartIndex.
		/// </summary>
		internal int FindLastDescendantIndex(Component aNode, int aStartIndex) {
			int erg	= aStartIndex;
			for (int i = m_rowsCache.Count, j = aStartIndex; j < i; j++) {
				Component comp				= this.GetComponentFromCache(j);
				if (comp != null && comp != aNode) {
					if (comp.HasAsAncestor(aNode)) {
						erg = j;
					} else {
						break;
					}
				}
			}
			return erg;
		}

		internal void RefreshNodeContent(Component aNode) {
			int rowIndex			= this.GetRowIndexFromCache(aNode, 0);
			if (rowIndex != -1) 
				this.fireTableCellUpdated(rowIndex, 1);
		}
		
		internal void RefreshNodeAnchor(Component aNode) {
			int rowIndex			= this.GetRowIndexFromCache(aNode, 0);
			if (rowIndex != -1) {
				this.fireTableCellUpdated(rowIndex, 0);
			}
		}
		
		 internal void RefreshRow(Component aComponent) {
            int rowIndex		= this.GetRowIndexFromCache(aComponent, 0);
            if (rowIndex != -1)
                this.fireTableRowsUpdated(rowIndex, rowIndex);
        }
		        
		/// <summary>
		/// The schema component argument is not used; any schema change triggers a full structure
		/// event.
		/// </summary>
		internal void SchemaChange(I_SchemaComponent aSComp) {
			// Callback!
			this.fireTableStructureChanged();
		}
		
		/// <summary>
		/// The tree is cleared first, then the list is trimmed to just the root row when it is
		/// shown, or emptied otherwise.
		/// </summary>
		internal void DeleteSubRows() {
			this.m_rootNode.DeleteSubRows();
			if (this.m_showRootFlag) {
				if (this.m_rowsCache.Count > 1) 
					this.m_rowsCache.RemoveRange(1, this.m_rowsCache.Count - 1);
			} else {
				if (this.m_rowsCache.Count > 0)
					this.m_rowsCache.Clear();
			}
			this.fireTableStructureChanged(0);
		}
		
		/// <summary>
		/// The tree removal runs before the list removal. The row returned by the tree removal has
		/// its column 0 repainted if it is still listed.
		/// </summary>
		internal bool DeleteNode(Component aComponent) {
			XMLElementTableRow internalEditionRow	= this.m_rootNode.DeleteRow(aComponent);
			
			bool result					= DeleteRowFromCache(aComponent);
			int rowIndexOldParent		= m_rowsCache.IndexOf(internalEditionRow);
			if (rowIndexOldParent >= 0)	// fall-back refresh
				fireTableCellUpdated(rowIndexOldParent, 0);
			
			return result;
		}
		
		/// <summary>
		/// After the node's row is removed, its contiguous descendants shift into index j and are
		/// removed one by one, so toDeleteCount ends as the last removed index. Example: node at 3
		/// with two descendants fires a delete for rows 3 to 5.
		/// </summary>
		private bool DeleteRowFromCache(Component aNode) {
			for (int i = this.m_rowsCache.Count, j = 0; j < i; j++) {
				Component comp		= this.GetComponentFromCache(j);
				if (comp == aNode) {
					this.m_rowsCache.RemoveAt(j);
					int toDeleteCount	= j;
					for (int k = j; k < i; k++) {
						if (this.m_rowsCache.Count > j) {
							Component childComp = this.GetComponentFromCache(j);
							if (childComp.HasAsAncestor(aNode)) {
								this.m_rowsCache.RemoveAt(j);
								toDeleteCount++;
							} else {
								break;
							}
						} else {
							break;
						}
					}
					fireTableRowsDeleted(j, toDeleteCount);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Structural components are never inserted. If the parent is collapsed, or no new row was
		/// produced, only the parent's column 0 is repainted. EnsureVisibility then runs in every
		/// non-structural case and may expand ancestors.
		/// </summary>
		internal bool InsertNode(Component aNode, int anIndex) {
			bool result	= false;
			if (!aNode.IsStructural) {
				int rowIndexToRefresh = -1;
				XMLElementTableInsertResult insRes = this.m_rootNode.InsertRow(aNode);
				if (insRes != null) {
					if (insRes.ParentRow.IsExpanded && insRes.InsertRow != null) {
						result = this.InsertRowInCache(insRes, true);
					} else {
						rowIndexToRefresh = this.m_rowsCache.IndexOf(insRes.ParentRow);
					}
				}
				this.EnsureVisibility(aNode);
				if (rowIndexToRefresh >= 0)
					fireTableCellUpdated(rowIndexToRefresh, 0);
			}
			return result;
		}
		
		// aStartIndex gültiges Element und Beginn des Grids= Eltern, InsertRow kann null sein
		protected bool InsertRowInCache(XMLElementTableInsertResult anInsRes, bool aWithEventFlag) {
			// When no position is found, the list is left unchanged and false is returned.
			int rowIndexToInsert			= this.FindInsertRowIndex(anInsRes);
			if (rowIndexToInsert != -1) {
				int lastNewInsRowIndex		= this.InnerInsertNode(anInsRes, rowIndexToInsert);
				if (aWithEventFlag)
					fireTableRowsInserted(rowIndexToInsert, lastNewInsRowIndex);
				return true;
			} else
				return false;
		}
		
		/// <summary>
		/// An InsertIndex of 0 places the row directly under its parent. With the root hidden, the
		/// parent's index is -1, so the row lands at 0. Otherwise the row goes after the previous
		/// sibling's last descendant. Example: parent at 2, previous sibling at 5 with descendants
		/// at 6 and 7 gives 8. The sibling search starts at the parent's row, or at 0 for a hidden
		/// root.
		/// </summary>
		private int FindInsertRowIndex(XMLElementTableInsertResult anInsRes) {
			int erg					= -1;
			Component parComp		= anInsRes.ParentRow.Component;
			if (parComp != null) {
				int rowIndex	= this.GetRowIndexFromCache(parComp, 0);
				if (rowIndex != -1 || (!m_showRootFlag && parComp == m_rootComponent)) {
					if (anInsRes.InsertIndex == 0) {
						erg		= rowIndex + 1;
					} else {
						if (!m_showRootFlag && parComp == m_rootComponent)
							rowIndex = 0;
						
						rowIndex= this.GetRowIndexFromCache(anInsRes.PrevSibling.Component, rowIndex);
						if (rowIndex != -1) {
							int rowIndex2	= this.FindLastDescendantIndex(anInsRes.PrevSibling.Component, rowIndex);
							erg				= rowIndex2 + 1;
						}
                	}
				}
			}
			return erg;
		}
		
		/// <summary>
		/// Only the single InsertRow is listed. Because the start index is returned as the last
		/// index, the insert event covers exactly one row.
		/// </summary>
		private int InnerInsertNode(XMLElementTableInsertResult anInsRes, int aStartRowIndex) {
			int result				= aStartRowIndex;
			this.m_rowsCache.Insert(aStartRowIndex, anInsRes.InsertRow);
			return result;
		}
		
		/// <summary>
		/// Entries that are not XMLElementTableRow give null; callers treat them as empty rows.
		/// </summary>
		private Component GetComponentFromCache(int aRowIndex) {
			XMLElementTableRow erg	= this.m_rowsCache[aRowIndex] as XMLElementTableRow;
			if (erg == null)
				return null;
			return erg.Component;
		}
		
		/// <summary>
		/// Matches by reference from aStartIndex onward and returns the first hit or -1.
		/// </summary>
		private int GetRowIndexFromCache(Component aComp, int aStartIndex) {
			int foundIndex	= -1;
			for (int i = m_rowsCache.Count, j = aStartIndex; j < i; j++) {
				if (aComp == this.GetComponentFromCache(j)) {
					foundIndex	= j;
					break;
				}
			}
			return foundIndex;
		}
		
		private int GetRowIndexFromCache(XMLElementTableRow aTableRow) {
			return this.m_rowsCache.IndexOf(aTableRow);
		}
		#endregion // Eigene CX - Code (static & getter & setter)
	}
}
