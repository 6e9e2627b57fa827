using System;
using System.Collections;

namespace Valrozo.CYREZA.Ctls.TabC {
	/// <summary>
	/// Collection of tabbed pages.
	/// </summary>
	public partial class CXTabPageColl : IList {
		#region private fields
		private CXTabbedPanel	myTabPnl;
		private ArrayList		pageList;
		#endregion private fields

		internal CXTabPageColl(CXTabbedPanel aTabPanel){
			this.myTabPnl	= aTabPanel;
			this.pageList	= new ArrayList();
		}

		/// <summary>
		/// Constructorul clasei
		/// </summary>
		public CXTabPageColl() {
			pageList = new ArrayList();
			myTabPnl = null;
		}

		#region public methods
		/// <summary>
		/// Gets the number of elements contained in the collection.
		/// </summary>
		/// <value>The number of elements contained in the collection.</value>
		public int Count{
			get{return this.pageList.Count;}
		}

		/// <summary>
		/// Gets a value indicating whether access to the collection is synchronized (thread-safe).
		/// </summary>
		/// <value>true if access to the collection is synchronized (thread-safe); otherwise, false.</value>
		public bool IsSynchronized{
			get{return this.pageList.IsSynchronized;}
		}

		/// <summary>
		/// Gets an object that can be used to synchronize access to the collection.
		/// </summary>
		/// <value>An object that can be used to synchronize access to the collection.</value>
		public object SyncRoot {
			get{return this.pageList.SyncRoot;}
		}

		/// <summary>
		/// Copies the elements of the collection to an System.Array, starting at
		/// a particular index.
		/// </summary>
		/// <param name="anArray">
		/// The System.Array that is the destination of the elements copied
		/// from collection. The System.Array must have zero-based indexing.
		/// </param>
		/// <param name="anIndex">
		/// The zero-based index in array at which copying begins.
		/// </param>
		public void CopyTo(Array anArray, int anIndex) {
			this.pageList.CopyTo(anArray, anIndex);
		}

		/// <summary>
		/// Inserts a tabbed page at a certain index.
		/// </summary>
		/// <param name="anIndex">
		/// The zero-based index at which tp should be inserted.
		/// </param>
		/// <param name="tp">The tabbed page to be inserted.</param>
		public void Insert(int anIndex, CXTabPage tp) {
			// Out-of-range indexes and null pages are ignored without an exception; anIndex may
			// equal Count, which appends.
			if(anIndex >= 0 && anIndex <= this.Count && tp != null) {
				// The current page is captured before the list changes, so its new index can be
				// handed to the panel after the insert shifts positions.
				CXTabPage l_currPage = this.myTabPnl.CurrentPage;
				tp.TabColl = this;
				// The page starts hidden; it is up to the panel to decide which page is shown.
				tp.L_CoreVisible = false;
				this.pageList.Insert(anIndex, tp);
				this.myTabPnl.Insert(tp, this.IndexOf(l_currPage));
				tp.Bounds = this.myTabPnl.getPageRect();
			}
		}

		/// <summary>
		/// Adds a tabbed page.
		/// </summary>
		/// <param name="tp">The tabbed page to be added.</param>
		public void Add(CXTabPage tp) {
			this.Insert(this.Count, tp);
		}

		/// <summary>
		/// Removes a tabbed page.
		/// </summary>
		/// <param name="tp">The tabbed page to be removed.</param>
		public bool Remove(CXTabPage tp) {
			bool l_ret = false;
			// Pages not in this collection return false without raising any event.
			if(this.pageList.Contains(tp)) {
				// A false answer from the before-remove event vetoes the removal and is returned
				// to the caller.
				l_ret = this.myTabPnl.firePageBeforeRemove(tp);
				if(l_ret){
					CXTabPage l_oldCurrPg = this.myTabPnl.CurrentPage;
					// we have to be careful when removing the current page
					this.chooseNextValidCurrentPageFrom(tp);
					CXTabPage l_newCurrPg = this.myTabPnl.CurrentPage;
					// we remove the page later to avaoid unexpected current page index tampering
					this.pageList.Remove(tp);
					// The panel gets the new current page's index after the removal, so it matches
					// the shortened list.
					this.myTabPnl.Remove(tp, this.IndexOf(l_newCurrPg));
					tp.TabColl = null;
					this.myTabPnl.firePageRemoved(tp);
				}
			}
			return l_ret;
		}

		/// <summary>
		/// Removes the tabbed page at the specified index.
		/// </summary>
		/// <param name="anIndex">The zero-based index of the tabbed page to remove.</param>
		public bool RemoveAt(int anIndex) {
			bool l_ret = false;
			if(anIndex >= 0 && anIndex < this.Count){
				CXTabPage l_tabPg = (CXTabPage)this.pageList[anIndex];
				if(l_tabPg != null) l_ret = this.Remove(l_tabPg);
			}
			return l_ret;
		}

		/// <summary>
		/// Searches for the specified Object and returns the zero-based index
		/// of the first occurrence within the entire entire collection.
		/// </summary>
		/// <param name="obj">The Object to locate in the collection.</param>
		/// <returns>
		/// The zero-based index of the first occurrence of value within the entire
		/// collection, if found; otherwise, -1.
		/// </returns>
		public int IndexOf(Object obj) {
			return this.pageList.IndexOf(obj);
		}

		/// <summary>
		/// Gets the tabbed page at the specified index. (read-only)
		/// </summary>
		public CXTabPage this[int anIndex]{
			get{return (CXTabPage)this.pageList[anIndex];}
		}

		/// <summary>
		/// Returns an enumerator that can iterate through the tabbed page collection.
		/// </summary>
		/// <returns><see cref="IEnumerator"/>An System.Collections.IEnumerator for the collection.</returns>
		public IEnumerator GetEnumerator() {
			return this.pageList.GetEnumerator();
		}
		#endregion public methods

		#region internal/protected methods
		internal CXTabbedPanel TabbedPanel {
			get{return this.myTabPnl;}
		}

		internal void movePageTo(CXTabPage tp, int anIndex) {
			int l_pgIndex = this.IndexOf(tp);
			// Nothing happens if the page is not found, the target is out of range, or the page is
			// already at that index.
			if(anIndex >= 0 && anIndex < this.Count && l_pgIndex >=0 && l_pgIndex != anIndex) {
				CXTabPage l_currPage = this.myTabPnl.CurrentPage;
				this.pageList.Remove(tp);
				this.pageList.Insert(anIndex, tp);
				// Moving a page can change the current page's position, so the panel's current
				// index is resynchronised to where that page now sits.
				this.TabbedPanel.synchronizeCurrIndex(this.IndexOf(l_currPage));
				this.TabbedPanel.firePageIndexChanged(tp, anIndex);
			}
		}

		/// <summary>
		/// This only acts when tp is the current page. It prefers the nearest visible page above,
		/// then the nearest below; -1 is used when tp is the only page.
		/// </summary>
		internal void chooseNextValidCurrentPageFrom(CXTabPage tp){
			if(this.pageList.Contains(tp)){
				if(this.myTabPnl.CurrentPage == tp) {
					if(this.Count == 1){
						// we remove the last page
						this.myTabPnl.CurrentPageIndex = -1;
					}else{
						int l_indVal = -1;
						// If no visible page is found in either direction, the index ends up as
						// -1.
						if(this.myTabPnl.CurrentPageIndex < this.Count -1){
							// removing a page above the old current one
							l_indVal = this.nextUpValidIndex();
							// we didn't had anything up there, chose down
							if(l_indVal < 0) l_indVal = this.nextDownValidIndex();
						}else{
							// removing a page below the old current one or
							// removing the page that was the old current one
							l_indVal = this.nextDownValidIndex();
						}
						this.myTabPnl.CurrentPageIndex = l_indVal;
					}
				}
			}
		}

		/// <summary>
		/// This stops at the last page and does not wrap around; setPreviousPageAsCurrent likewise
		/// stops at index 0.
		/// </summary>
		internal void setNextPageAsCurrent() {
			int l_ind = this.myTabPnl.CurrentPageIndex;
			l_ind ++;
			if(l_ind < this.Count) this.myTabPnl.CurrentPageIndex = l_ind;
		}

		internal void setPreviousPageAsCurrent() {
			int l_ind = this.myTabPnl.CurrentPageIndex;
			l_ind --;
			if(l_ind >= 0) this.myTabPnl.CurrentPageIndex = l_ind;
		}

		private int nextUpValidIndex(){
			for(int v_ind = this.myTabPnl.CurrentPageIndex + 1; v_ind < this.Count; v_ind ++)
				if(this.myTabPnl.Pages[v_ind].Visible) return v_ind;
			return -1;
		}

		private int nextDownValidIndex(){
			for(int v_ind = this.myTabPnl.CurrentPageIndex - 1; v_ind >= 0; v_ind --)
				if(this.myTabPnl.Pages[v_ind].Visible) return v_ind;
			return -1;
		}
		#endregion internal/protected methods

		/// <summary>
		/// Proprietate ce returneaza numarul de tab-uri vizibile
		/// </summary>
		public int VisiblePagesCount {
			get { return getVisiblePagesCount(); }
		}

		/// <summary>
		/// Proprietate ce returneaza indexul primului tab vizibil
		/// </summary>
		public int FirstVisibleIndex {
			get { return getFirstVisibleIndex(); }
		}

		/// <summary>
		/// Proprietate ce returneaza indexul ultimului tab vizibil
		/// </summary>
		public int LastVisibleIndex {
			get { return getLastVisibleIndex(); }
		}

		/// <summary>
		/// Metoda pentru adaugarea unui tab
		/// </summary>
		/// <param name="aTabPg"></param>
		public void AddTabPage(CXTabPage aTabPg) {
			// not a tab
			if (aTabPg == null)
				return;
			
			// already in collection
			if (aTabPg.TabColl != null)
				return;

			pageList.Add(aTabPg);

			// now in a colection
			aTabPg.TabColl = this;
			if (myTabPnl != null)
				aTabPg.TabLabel.TabControl = myTabPnl.TabCtl;

			// In practice true only when the panel already shows this page, which is uncommon for
			// a newly added page.
			if (aTabPg.isCurrentPage()) {
				if (myTabPnl != null) {
					myTabPnl.TabCtl.RecalcTabsSizes();
					myTabPnl.Invalidate();
				}
			}
		}

		/// <summary>
		/// Metoda pentru stergerea unui tab
		/// </summary>
		/// <param name="aTabPg"></param>
		public void RemoveTabPage(CXTabPage aTabPg) {
			if (aTabPg == null || aTabPg.TabColl == null)
				return;

			for (int i = 0; i < pageList.Count; i++) {
				if (pageList[i] == aTabPg) {
					// reset panel
					((CXTabPage) pageList[i]).TabLabel.TabControl = null;
					((CXTabPage) pageList[i]).TabColl = null;
					// Removing a page releases its label, so a removed page cannot be added again
					// and shown.
					aTabPg.L_Dispose();
					
					pageList.RemoveAt(i);
					break;
				}
			}
		}

		/// <summary>
		/// Metoda pentru a realiza schimbul intre colectoarele a doua obiecte
		/// </summary>
		/// <param name="pg0"></param>
		/// <param name="pg1"></param>
		public void Swap(CXTabPage pg0, CXTabPage pg1) {
			// Both pages must belong to this collection; the same page, null or foreign pages are
			// ignored.
			if (pg0 == pg1 || pg0 == null || pg1 == null)
				return;
			if (pg0.TabColl != this || pg1.TabColl != this)
				return;
			int l0 = -1;
			int l1 = -1;
			for (int i = 0; i < Count; i++) {
				if (pageList[i] == pg0) l0 = i;
				if (pageList[i] == pg1) l1 = i;
				if (l0 > -1 && l1 > -1)
					break;
			}
			Swap(l0, l1);
		}

		/// <summary>
		/// Metoda pentru realiza schimbul intre doua pagini cu doi indexi specificati
		/// </summary>
		/// <param name="l0"></param>
		/// <param name="l1"></param>
		public void Swap(int l0, int l1) {
      CXTabPage temp = null;
      // Invalid or equal indexes are ignored without an error, and no repaint is requested after a
      // swap.
      if (l0 == l1 || l0 < 0 || l1 < 0 || l0 >= Count || l1 >= Count)
        return;
      temp = (CXTabPage)pageList[l1];
      pageList[l1] = pageList[l0];
      pageList[l0] = temp;
		}

		/// <summary>
		/// Metoda pentru obtinerea numarului de tabs vizibile
		/// </summary>
		/// <returns></returns>
		private int getVisiblePagesCount() {
			int lResult = 0;

			for (int i = 0; i < pageList.Count; i++) {
				if (((CXTabPage) pageList[i]).Visible)
					lResult += 1;
			}

			return lResult;
		}

		/// <summary>
		/// Metoda pentru obtinerea indexului primului tab vizibil
		/// </summary>
		/// <returns></returns>
		private int getFirstVisibleIndex() {
			int lIndex = 0;
			while (lIndex < pageList.Count) {
				if (((CXTabPage) pageList[lIndex]).Visible)
					break;
				lIndex += 1;
			}
			// When no page is visible this returns Count, not -1.
			return lIndex;
		}

		/// <summary>
		/// Metoda pentru obtinerea indexului ultimului tab vizibil
		/// </summary>
		/// <returns></returns>
		private int getLastVisibleIndex() {
			int lIndex = pageList.Count - 1;
			while (lIndex > -1) {
				if (((CXTabPage) pageList[lIndex]).Visible)
					break;
				lIndex -= 1;
			}
			// When no page is visible this returns -1.
			return lIndex;
		}

		#region IList Members

		/// <summary>
		/// Indica daca lista este in ordine fixa
		/// </summary>
		public bool IsFixedSize {
			get { return false; }
		}

		/// <summary>
		/// Indica daca lista a fost specificata doar spre citire
		/// </summary>
		public bool IsReadOnly {
			// The collection reports read-only and the IList mutators below do nothing; pages
			// change only through AddTabPage and RemoveTabPage.
			get { return true; }
		}

		/// <summary>
		/// Indexarea listei
		/// </summary>
		object IList.this[int index] {
			get {
				return pageList[index];
			}
			set {
				// nu se lucreaza cu write-in pentru colectoare
			}
		}

		/// <summary>
		/// Metoda neutilata pentru adaugarea unui eleement pentru lista
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		int IList.Add(object value) {
			return -1;
		}

		/// <summary>
		/// Metoda neutilata pentru stergerea tuturor elementi din lista de tab-uri
		/// </summary>
		void IList.Clear() { }

		/// <summary>
		/// Metoda neutilata pentru determinarea elementelor care apartin listei
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		bool IList.Contains(object value) { 
			// This always returns false; use IndexOf, which compares references, to test
			// membership.
			return false;
		}

		/// <summary>
		/// Metoda nefolosita pentru adaugarea unui obiect intr-o colectie 
		/// </summary>
		/// <param name="index"></param>
		/// <param name="value"></param>
		void IList.Insert(int index, object value) { }

		/// <summary>
		/// Metoda nefolosita pentru stergerea unui element din colectie de tab-uri
		/// </summary>
		/// <param name="value"></param>
		void IList.Remove(object value) { }
		
		/// <summary>
		/// Metoda nefolosita pentru stergerea elementelor dintr-o colectie de taburi
		/// </summary>
		/// <param name="index"></param>
		void IList.RemoveAt(int index) { }

		#endregion
	}
}
