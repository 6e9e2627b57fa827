using System;
using System.Collections;

namespace Valrozo.CYREZA.Ctls.TabC {
	/// <summary>
	/// Colectie pentru paginile unui tabbed pane
	/// </summary>
	public class CXTabPageColl : IList {
		/// <summary>
		/// Constructorul clasei
		/// </summary>
		public CXTabPageColl() {
			pageColl = new ArrayList();
			tabPanel = null;
		}

		/// <summary>
		/// Proprietate pentru control parinte
		/// </summary>
		public CXTabPanel TabbedPanel {
			get { return tabPanel; }
			set {
				if (tabPanel != value) {
					tabPanel = value;
					
					// A new panel is passed to every page's label so that size recalculations
					// reach the right control.
					foreach (CXTabPage lTab in pageColl)
						lTab.TabLabel.TabControl = tabPanel;
				}
			}
		}

		/// <summary>
		/// Indexer pentru colectia de tab-uri
		/// </summary>
		public CXTabPage this[int index] {
			get { return (CXTabPage) pageColl[index]; }
		}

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

			pageColl.Add(aTabPg);

			// now in a colection
			aTabPg.TabColl = this;
			if (tabPanel != null)
				aTabPg.TabLabel.TabControl = tabPanel;

			// In practice true only when the panel already shows this page, which is uncommon for
			// a newly added page.
			if (aTabPg.isCurrentPage()) {
				if (tabPanel != null) {
					tabPanel.RecalcTabsSizes();
					tabPanel.Invalidate();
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

			for (int i = 0; i < pageColl.Count; i++) {
				if (pageColl[i] == aTabPg) {
					// reset panel
					((CXTabPage) pageColl[i]).TabLabel.TabControl = null;
					((CXTabPage) pageColl[i]).TabColl = null;
					// Removing a page releases its label, so a removed page cannot be added again
					// and shown.
					aTabPg.L_Dispose();
					
					pageColl.RemoveAt(i);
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
				if (pageColl[i] == pg0) l0 = i;
				if (pageColl[i] == pg1) l1 = i;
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
      temp = (CXTabPage)pageColl[l1];
      pageColl[l1] = pageColl[l0];
      pageColl[l0] = temp;
		}

		/// <summary>
		/// Metoda pentru a alege urmatoarea pagina valida de la o pagina specificata 
		/// </summary>
		/// <param name="pageRemoved"></param>
		public void chooseNextValidCurrentPageFrom(CXTabPage pageRemoved) {
      int l = -1;
      int lR = -1;
      int lL = -1;

      // The scan stops at the current page, so the removed page is found only if it lies at or
      // before it. Note that tabPanel must not be null here.
      for (int i = 0; i < Count; i++) {
        if (pageColl[i] == pageRemoved)
					l = i;
        if (pageColl[i] == tabPanel.CurrentPage) {
					lR = lL = i;
					break;
				}
			}

      if (l > -1 || lR > -1) {
        CXTabPage loPage = null;
        
        // If the hidden page is found, the search starts right of it and then, only if nothing is
        // found, left of it. For example, pages 0 to 3 with page 1 hidden check 2, 3, then 0.
        if (l > -1)
          lR = l + 1;

        for (int i = lR; i < Count; i++) {
          if (((CXTabPage) pageColl[i]).Visible) {
            loPage = (CXTabPage) pageColl[i];
            break;
          }
        }

        if (loPage == null && l > -1)
          lL = l - 1;

        for (int i = lL; i > -1; i--) {
          if (((CXTabPage) pageColl[i]).Visible) {
            loPage = (CXTabPage) pageColl[i];
            break;
          }
        }
                
        // The result may be null when no visible page remains.
        tabPanel.CurrentPage = loPage;
        tabPanel.RecalcTabsSizes();
        tabPanel.Invalidate();
			}
		}

		/// <summary>
		/// Metoda pentru obtinerea numarului de tabs vizibile
		/// </summary>
		/// <returns></returns>
		private int getVisiblePagesCount() {
			int lResult = 0;

			for (int i = 0; i < pageColl.Count; i++) {
				if (((CXTabPage) pageColl[i]).Visible)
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
			while (lIndex < pageColl.Count) {
				if (((CXTabPage) pageColl[lIndex]).Visible)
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
			int lIndex = pageColl.Count - 1;
			while (lIndex > -1) {
				if (((CXTabPage) pageColl[lIndex]).Visible)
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
				return pageColl[index];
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
		/// Metoda pentru determinarea indexului obiectului tab specificat
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public int IndexOf(object value) {
			for (int i = 0; i < Count; i++) {
				if (this[i] == value)
					return i; // Found object
			} 
			return -1; // Object doesn't exist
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

		#region ICollection Members

		/// <summary>
		/// Indica daca lista este sincronizata
		/// </summary>
		public bool IsSynchronized {
			get {
				// This always returns true, though the methods here take no lock.
				return true;
			}
		}

		/// <summary>
		/// Numarul de tab-uri care apartin unei colectii
		/// </summary>
		public int Count {
			get { return pageColl.Count; }
		}

		/// <summary>
		/// Metoda pentru specificarea adaugarii unui tab colectie
		/// </summary>
		/// <param name="array"></param>
		/// <param name="index"></param>
		public void CopyTo(Array array, int index) {
			pageColl.CopyTo(array, index);
		}

		/// <summary>
		/// Proprietate ce returneaza un sincronizator pentru coelctie de tab-uri
		/// </summary>
		public object SyncRoot {
			get { return pageColl.SyncRoot; }
		}

		/// <summary>
		/// Metoda pentru obtinerea unui enumerator pentru listeze de tab-uri
		/// </summary>
		/// <returns></returns>
		public IEnumerator GetEnumerator() {
			return pageColl.GetEnumerator();
		}

		#endregion

		/// <summary>
		/// panel-ul cu taburi
		/// </summary>
		private CXTabPanel tabPanel;

		/// <summary>
		/// colectia de taburi
		/// </summary>
		private ArrayList pageColl;
	}
}
