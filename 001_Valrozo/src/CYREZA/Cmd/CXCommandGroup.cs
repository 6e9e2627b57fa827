/*
 * Holds an ordered tree of command elements, where a child can itself be a group, and keeps two
 * lists of the same children. The first list keeps insertion order. The second places plain
 * elements and groups with at most one child before larger groups. Enumeration, the indexer and
 * IndexOf read the second list only while SortSingleElsFirst is set. Every insert and remove sets
 * the child's ParentGroup, recomputes whether separators are needed and raises
 * CommandGroupChangedEvent, which can be forwarded up through parent groups. Toggle groups accept
 * only generic commands, and check leaves just the given command checked among the direct
 * children.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Valrozo.CYREZA.Cmd
{
	/// <summary>
	/// Command group with fast lookup for commands
	/// </summary>
	public class CXCommandGroup : CXCommandElement {
		public event CXCommandGroupChangedEventHandler CommandGroupChangedEvent;
		public event EventHandler HasSeparatorChangedEvent;

		/// <summary>
		/// Children in insertion order; searches, disposal, check and the resort all walk this list
		/// regardless of the sort flag.
		/// </summary>
		private ArrayList						cmdCoreList;
		/// <summary>
		/// Same elements as the insertion list, reordered by sortSingleElementsFirst; read only
		/// while SortSingleElsFirst is true.
		/// </summary>
		private ArrayList						cmdSortedList;
		private bool							isExtended;
		private bool							isToggleGrp;
		private bool							allowAllUp;
		/// <summary>
		/// Result of CheckHasSeparators; it is forced to true whenever automatic separators are
		/// switched off.
		/// </summary>
		private bool							m_hasSeparators;
		private bool							automaticSeparators;
		private bool							countElements;
		private bool							sortSingleElsFirst;
		/// <summary>
		/// When true, fireGroupChanged passes the same sender and arguments on to ParentGroup,
		/// which forwards again if its own flag is set.
		/// </summary>
		private bool							m_fireGrpChasInParent;
		private bool							m_menuCheckMarginChangeable;
		private bool							m_showMenuImageMargin;
		/// <summary>
		/// When set, GetSubCommands delegates to this provider and passes this group as the
		/// argument.
		/// </summary>
		private ICXSubCommandProvider			m_subCmdProvider;

		public CXCommandGroup(string aName, bool asExtended, bool asToggleGroup) : base()	{
			Name	= aName;

			cmdCoreList							= new ArrayList();
			cmdSortedList						= new ArrayList();
			isExtended							= asExtended;
			isToggleGrp							= asToggleGroup;
			allowAllUp							= true;
			automaticSeparators					= true;
			m_hasSeparators						= false;
			countElements						= false;
			sortSingleElsFirst					= false;
			m_fireGrpChasInParent				= false;
			m_menuCheckMarginChangeable			= false;
			m_showMenuImageMargin				= true;
			m_subCmdProvider					= null;
		}
		#region Disposable implementation

		/// <summary>
		/// Guarded by L_IsDisposed, so a second call does nothing; children are disposed before the
		/// base element.
		/// </summary>
		public override void L_Dispose() {
			if (!L_IsDisposed) {
				m_subCmdProvider	= null;
				DisposeContent();
				base.L_Dispose();
			}
		}

		/// <summary>
		/// Disposes children in insertion order and then empties both lists; unlike remove, it
		/// neither resets ParentGroup nor raises any event.
		/// </summary>
		public void DisposeContent() {
			foreach (CXCommandElement lCmdEl in cmdCoreList) {
				lCmdEl.L_Dispose();
			}
			cmdCoreList.Clear();
			cmdSortedList.Clear();
		}
		#endregion
		#region Commongroup stuff
		/// <summary>
		/// Acts only on a real change. After the base stores the new state, each child is notified
		/// with old value false and its current isEnabled() result, and then the group's own change
		/// is raised.
		/// </summary>
		public override void setEnabled(bool ena)	{
			bool oldEnabled												= enabled;
			if (oldEnabled != ena)	{
				base.setEnabled(ena);
				foreach (CXCommandElement lCmdEl in cmdCoreList) lCmdEl.firePropertyChanged("Enabled", false, lCmdEl.isEnabled());
				firePropertyChanged("Enabled", oldEnabled, ena);
			}
		}

		public bool IsToggleGroup()	{
			return isToggleGrp;
		}

		public bool AllowAllUp	{
			get {
				return allowAllUp;
			}
			set {
				allowAllUp	= value;
			}
		}

		public bool Extended	{
			get {
				return isExtended;
			}
			set {
				isExtended	= value;
			}
		}
		
		public bool SortSingleElsFirst	{
			get {
				return sortSingleElsFirst;
			}
			set {
				sortSingleElsFirst	= value;
			}
		}

		public bool FireChangesInParents	{
			get {
				return m_fireGrpChasInParent;
			}
			set {
				m_fireGrpChasInParent	= value;
			}
		}

		public bool MenuCheckMarginChangeable	{
			get {
				return m_menuCheckMarginChangeable;
			}
			set {
				m_menuCheckMarginChangeable	= value;
			}
		}

		public bool ShowMenuImgageMargin	{
			get {
				return m_showMenuImageMargin;
			}
			set {
				m_showMenuImageMargin	= value;
			}
		}
		public override bool Visible	{
			get {
				return base.Visible;
			}
			// Assignment is passed on to each child in enumeration order.
			set {
				foreach (CXCommandElement lCmdElem in this) {
					lCmdElem.Visible	= value;
				}
			}
		}
		

		public ICXSubCommandProvider SubCmdProvider	{
			get {
				return m_subCmdProvider;
			}
			set {
				m_subCmdProvider	= value;
			}
		}

		public bool HasDynSubCommands {
			get {
				return (m_subCmdProvider != null);
			}
		}
		
		/// <summary>
		/// Returns null when no provider is set.
		/// </summary>
		public CXCommandGroup GetSubCommands () {
			if (HasDynSubCommands) return SubCmdProvider.GetSubCommands(this);
			else return null;
		}
		


		/// <summary>
		/// Returns true, whether Separators are needed automatically, otherwise false.
		/// </summary>
		public bool HasSeparators	{
			get {
				return m_hasSeparators;
			}
		}

		/// <summary>
		/// If true the group itself puts the necessary separators. 
		/// </summary>
		public bool AutomaticSeparators	{
			get {
				return automaticSeparators;
			}
			set {
				automaticSeparators	= value;
				CheckHasSeparators();
			}
		}

		public bool CountElements	{
			get {
				return countElements;
			}
			set {
				countElements	= value;
			}
		}
		
		/// <summary>
		/// Counts direct children only, not nested elements.
		/// </summary>
		public int Count {
			get {
				return cmdCoreList.Count;
			}
		}
		
		/// <summary>
		/// Depth-first search that becomes true as soon as any nested group at any depth is
		/// Extended; this group's own Extended flag is not considered.
		/// </summary>
		public bool HasExtendedGroup {
			get {
				bool result	= false;
				CXCommandGroup lCmdGroup;
				foreach (CXCommandElement lCmdElem in this) {
					lCmdGroup	= lCmdElem as CXCommandGroup;
					if (lCmdGroup != null) {
						if (lCmdGroup.Extended) {
							result	= true;
							break;
						}
						if (lCmdGroup.HasExtendedGroup) {
							result	= true;
							break;						
						}
					}
				}
				return result;
			}
		}

		/// <summary>
		/// A toggle group rejects anything but a CXGenericCommand before any list changes. The same
		/// index is used in both lists, so in sorted mode the element sits there until the resort.
		/// The parent is re-sorted because this group's Count, which decides its place in the
		/// parent, has just grown.
		/// </summary>
		public void insert(int anIndex, CXCommandElement aCmdElement) {
			if (IsToggleGroup() && !(aCmdElement is CXGenericCommand)) {
				throw new System.ArgumentException(CXResMan.RTM.GetString("msgCmdGrpErrOnlyCmdInTogg"));
			}
			// Captured before the element joins the group, so a change in isEnabled() caused by
			// setting ParentGroup can be reported at the end.
			bool lOldEnabled	= aCmdElement.isEnabled();
			cmdCoreList.Insert(anIndex, aCmdElement);
			cmdSortedList.Insert(anIndex, aCmdElement);
			aCmdElement.ParentGroup				= this;
			CheckHasSeparators();
			fireGroupChanged(CXCommandGroupChangedEventArgs.ChangeType.Added, aCmdElement);
			if (sortSingleElsFirst) sortSingleElementsFirst();
			if (ParentGroup != null && ParentGroup.SortSingleElsFirst) ParentGroup.sortSingleElementsFirst();
			if (aCmdElement.isEnabled() != lOldEnabled)	aCmdElement.firePropertyChanged("Enabled", lOldEnabled, aCmdElement.isEnabled());
		}

		public void add(CXCommandElement aCmdElement) {
			insert(cmdCoreList.Count, aCmdElement);
		}

		/// <summary>
		/// An element that is not a child leaves the lists unchanged, but its ParentGroup is still
		/// cleared and Removed is still raised. Only the parent is re-sorted, because removal keeps
		/// the relative order of the remaining children while this group's Count changes.
		/// </summary>
		public void remove(CXCommandElement aCmdElement) {
			cmdCoreList.Remove(aCmdElement);
			cmdSortedList.Remove(aCmdElement);
			aCmdElement.ParentGroup				= null;
			CheckHasSeparators();
			fireGroupChanged(CXCommandGroupChangedEventArgs.ChangeType.Removed, aCmdElement);
			if (ParentGroup != null && ParentGroup.SortSingleElsFirst) ParentGroup.sortSingleElementsFirst();
		}
		
		public void Clear() {
			// Walks backwards so the indexes still to be visited stay valid. Each child gets full
			// remove handling; remove works by reference, so reading through the sorted view is
			// harmless.
			for (int i = Count - 1; i >= 0; i--) remove(this[i]);
		}

		/// <summary>
		/// Empties both lists without resetting ParentGroup, checking separators, disposing or
		/// raising events.
		/// </summary>
		public void SimpleClear() {
			cmdCoreList.Clear();
			cmdSortedList.Clear();
		}
		/// <summary>
		/// The new index applies after removal, so moving A to 2 in [A, B, C] gives [B, C, A]. Only
		/// the insertion list moves here; with sorting on, the resort rebuilds the other list and
		/// raises the Moved events instead.
		/// </summary>
		public void moveElement(CXCommandElement aCmdElement, int aNewIndex)	{
			cmdCoreList.Remove(aCmdElement);
			cmdCoreList.Insert(aNewIndex, aCmdElement);
			if (sortSingleElsFirst)	sortSingleElementsFirst();
			else fireGroupChanged(CXCommandGroupChangedEventArgs.ChangeType.Moved, aCmdElement);
		}
		/// <summary>
		/// Lets foreach run over the group, using the view the sort flag selects.
		/// </summary>
		public IEnumerator GetEnumerator() {
			if (SortSingleElsFirst) return cmdSortedList.GetEnumerator();
			else return cmdCoreList.GetEnumerator();
		}

		public int IndexOf(CXCommandElement aCmdElement) {
			if (SortSingleElsFirst) return cmdSortedList.IndexOf(aCmdElement);
			return cmdCoreList.IndexOf(aCmdElement);
		}
		
		public CXCommandElement this[int anIndex] {
			get {
				if (SortSingleElsFirst) return (CXCommandElement)cmdSortedList[anIndex];
				return (CXCommandElement)cmdCoreList[anIndex];
			}
		}
		
		/// <summary>
		/// Depth-first name search in insertion order that checks the group's own name first; the
		/// first match wins.
		/// </summary>
		public override CXCommandElement GetElement(string aName) {
			if (Name.Equals(aName) ) return this;
			CXCommandElement lRetElem;
			foreach (CXCommandElement lCmdElem in cmdCoreList) {
				lRetElem	= lCmdElem.GetElement(aName);
				if (lRetElem != null) return lRetElem;
			}
			return null;
		}
		
		/// <summary>
		/// The group itself is never matched; the first child subtree that returns non-null wins.
		/// </summary>
		public override CXCommandElement GetRefObjElement(object anObject) {
			CXCommandElement lRetElem;
			foreach (CXCommandElement lCmdElem in cmdCoreList) {
				lRetElem	= lCmdElem.GetRefObjElement(anObject);
				if (lRetElem != null) return lRetElem;
			}
			return null;
		}

		/// <summary>
		/// Looks only at direct children in insertion order and returns null when none is checked.
		/// </summary>
		public CXGenericCommand GetFirstCheckedCommand () {
			CXGenericCommand lCmd;
			CXGenericCommand lRetCmd		= null;
			foreach (CXCommandElement lCmdElem in cmdCoreList) {
				lCmd = lCmdElem as CXGenericCommand;
				if (lCmd != null && lCmd.Checked) {
					lRetCmd	= lCmd;
					break;
				}
			}
			return lRetCmd;
		}

		/// <summary>
		/// Delivers the first element of a certain type.
		/// </summary>
		/// <param name="aType">Type of element too find</param>
		/// <returns>First Element of a certain type</returns>
		public CXCommandElement GetFirstCmdElement (Type aType ) {
			// Matches on the exact runtime type, so subclasses do not count. The search is
			// depth-first; if this group matches, its children are not searched.
			CXCommandElement lRetElem = null;
			if (this.GetType() == aType) {
				lRetElem	= this;
			} else {
				CXCommandGroup 	lCmdGroup;
				foreach (CXCommandElement lCmdElem in cmdCoreList) {
					if (lCmdElem.GetType() == aType) {
						lRetElem	= lCmdElem;
						break;
					} else {
						lCmdGroup = lCmdElem as CXCommandGroup;
						if (lCmdGroup != null) {
							lRetElem	= lCmdGroup.GetFirstCmdElement(aType);
							if (lRetElem != null) {
								break;
							}
						}
					}
				}
			}
			return lRetElem;
		}

		public ArrayList GetAllCmdElements(Type aType) {
			ArrayList result	= new ArrayList(5);
			FillWithAllCmdElements(result, aType);
			return result;
		}

		/// <summary>
		/// Uses the same exact-type rule. A matching element is added without searching its
		/// children, so matches nested inside a matching group are not collected.
		/// </summary>
		internal void FillWithAllCmdElements (ArrayList tList, Type aType) {
			if (this.GetType() == aType) {
				tList.Add(this);
			} else {
				CXCommandGroup 	lCmdGroup;
				foreach (CXCommandElement lCmdElem in cmdCoreList) {
					if (lCmdElem.GetType() == aType) {
						tList.Add(lCmdElem);
					} else {
						lCmdGroup = lCmdElem as CXCommandGroup;
						if (lCmdGroup != null) lCmdGroup.FillWithAllCmdElements(tList, aType);
					}
				}
			}
		}

		/// <summary>
		/// Creates a dictionary, which contains all command names as key and the icon names belonging to the command as value.
		/// </summary>
		/// <returns>Dictionary with all command names and the icon names</returns>
		public Dictionary<string, string> GetAllCmdAndIconNames() {
			Dictionary<string, string >result	= new Dictionary<string,string>();
			FillCmdAndIconNameDict(result);
			return result;
		}

		/// <summary>
		/// Recurses into subgroups without adding the groups themselves and skips elements with a
		/// null or empty Name. Dictionary.Add throws ArgumentException on a duplicate command name
		/// anywhere in the tree.
		/// </summary>
		private void FillCmdAndIconNameDict(Dictionary<string,string> aDict) {
			CXCommandGroup 	lCmdGroup;
			foreach (CXCommandElement lCmdElem in cmdCoreList) {
				lCmdGroup = lCmdElem as CXCommandGroup;
				if (lCmdGroup != null) {
					lCmdGroup.FillCmdAndIconNameDict(aDict);
				}
				else {
					if (!string.IsNullOrEmpty(lCmdElem.Name)) {
						aDict.Add(lCmdElem.Name, lCmdElem.ImageName);
					}
				}
			}
		}

		/// <summary>
		/// Affects direct generic commands only, not nested groups.
		/// </summary>
		internal void uncheckAll()	{
			CXGenericCommand lCmd;
			foreach (CXCommandElement lCmdElem in cmdCoreList) {
				lCmd = lCmdElem as CXGenericCommand;
				if (lCmd != null) lCmd.Checked	= false;
			}
		}
		
		/// <summary>
		/// In a toggle group, each direct generic command gets Checked set to whether it is aCmd,
		/// so a command that is not a child leaves all of them unchecked. Otherwise only aCmd is
		/// set, and the others keep their state.
		/// </summary>
		internal void check(CXGenericCommand aCmd) {
			if (isToggleGrp) {
				CXGenericCommand lCmd;
				foreach (CXCommandElement lCmdElem in cmdCoreList) {
					lCmd = lCmdElem as CXGenericCommand;
					if (lCmd != null) lCmd.Checked = (aCmd == lCmd);
				}
			}
			else {
				aCmd.Checked	= true;
			}
		}		
		
		/// <summary>
		/// The index refers to insertion order even while sorting is on; an out-of-range index or a
		/// non-command element is ignored silently.
		/// </summary>
		internal void check(int anIndex) {
			if (anIndex >= 0 && anIndex < Count) {
				CXGenericCommand lCmd = cmdCoreList[anIndex] as CXGenericCommand;
				if (lCmd != null) {
					check(lCmd);
				}
			}
		}
		
				
		internal void sortSingleElementsFirst() {
			// The first pass takes plain elements and groups with 0 or 1 children, and the second
			// pass takes larger groups; each pass keeps insertion order. For example, [G2 with 3
			// children, A, G1 with 1 child] becomes [A, G1, G2].
			ArrayList lNewSortedList				= new ArrayList();
			CXCommandElement lCmdEl;
			CXCommandGroup 	lCmdGroup;
			
			foreach (object lObj in cmdCoreList) {
				lCmdEl			= (CXCommandElement) lObj;
				lCmdGroup		= lCmdEl as CXCommandGroup;
				if (lCmdGroup != null) {
					if (lCmdGroup.Count <= 1)	lNewSortedList.Add(lCmdEl);
				}
				else								lNewSortedList.Add(lCmdEl);
			}

			foreach (object lObj in cmdCoreList) {
				lCmdEl			= (CXCommandElement) lObj;
				lCmdGroup		= lCmdEl as CXCommandGroup;
				if (lCmdGroup != null && lCmdGroup.Count > 1) lNewSortedList.Add(lCmdEl);
			}
			
			// The new view is installed before events fire, so handlers see the new order. A Moved
			// event fires for each slot whose element differs: if the old view was [G2, A, G1],
			// all three slots differ.
			ArrayList lOldSortedList				= cmdSortedList;
			cmdSortedList							= lNewSortedList;
			for (int i = 0; i < lNewSortedList.Count; i++ ) {
				if (lNewSortedList[i] != lOldSortedList[i]) {
					lCmdEl		= lNewSortedList[i] as CXCommandElement;
					fireGroupChanged(CXCommandGroupChangedEventArgs.ChangeType.Moved, lCmdEl);
				}
			}
			
		}

		internal void CheckHasSeparators() {
			// In manual mode the flag is simply true and no event is raised.
			if (!automaticSeparators) {
				m_hasSeparators	= true;
			}
			else {
				// Counts visible generic commands whose Overflow is not Always and stops at two;
				// groups and other element types are not counted. One visible command plus one
				// hidden command gives 1, so the result is false.
				int lNumVisElems	= 0;
				CXGenericCommand lCmdEl;
				foreach (CXCommandElement lCmdElem in this) {
					if (lCmdElem.Visible) {
						lCmdEl	= lCmdElem as CXGenericCommand;
						if (lCmdEl != null && lCmdEl.Overflow != ToolStripItemOverflow.Always ) {
							lNumVisElems++;
							if (lNumVisElems > 1) {
								break;
							}
						}
					}
				}
				bool lHadSeparators						= m_hasSeparators;
				m_hasSeparators							= lNumVisElems > 1;
				// Raised on a change, and also on every check that counts zero elements even when
				// the flag was already false.
				if ((lHadSeparators != m_hasSeparators) || (lNumVisElems == 0))	{
					OnHasSeparatorChangedEvent();
				}	
			}
		}

		private void OnHasSeparatorChangedEvent() {
			if (HasSeparatorChangedEvent != null) {
				HasSeparatorChangedEvent(this, EventArgs.Empty);
			}
		}

		private void OnCommandGroupChangedEvent(Object aSender, CXCommandGroupChangedEventArgs e) {
			if (CommandGroupChangedEvent != null) {
				CommandGroupChangedEvent(aSender, e);
			}
		}

		protected void fireGroupChanged(CXCommandGroupChangedEventArgs.ChangeType aChangeType, CXCommandElement aChangedElement) {
			fireGroupChanged(this, new CXCommandGroupChangedEventArgs(aChangeType, aChangedElement));
		}

		/// <summary>
		/// Raises this group's event first, then lets the parent raise its own with the original
		/// sender, so listeners higher up can tell which group changed.
		/// </summary>
		protected void fireGroupChanged(object aSender, CXCommandGroupChangedEventArgs e) {
			OnCommandGroupChangedEvent(aSender, e);
			if (m_fireGrpChasInParent && ParentGroup != null) ParentGroup.fireGroupChanged(aSender, e);
		}
		#endregion
	}
}
