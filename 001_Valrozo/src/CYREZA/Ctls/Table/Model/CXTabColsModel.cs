using System;
using System.Windows.Forms;
using System.Collections;
using System.Drawing.Drawing2D;

namespace Valrozo.CYREZA.Ctls.Table.Model {
    /// <summary>
    /// Clasa ce reprezentand un model simplu pentru schimbarile legate de coloanele tabelului
    /// </summary>
	public class CXSimpleTableColsModel : ICXTableColsModel, IEnumerable {
		#region - Constructor

		/// <summary>
		/// Constructorul clasei
		/// </summary>
		public CXSimpleTableColsModel() {
			m_disposed = false;
			tableCols = new ArrayList();
			// -1 marks the cached total width as stale; TotalColsWidth recomputes it on the next
			// read.
			totalColsWidth = -1;
		}

		#endregion

		#region - Disposing


		/// <summary>
		/// Proprietate ce indica daca resursele clasei au fost eliberate
		/// </summary>
		protected bool L_IsDisposed {
			get { return m_disposed; }
		}

		/// <summary>
		/// Metoda pentru eliberarea resurselor pentru componenta librariei CRoadX
		/// </summary>
		public virtual void L_Dispose() {
			if (!L_IsDisposed) {
				// Each column is released with the model; a column must not be shared with another
				// model that is still in use.
				foreach(CXTableColumn lTableCol in tableCols)
					lTableCol.L_Dispose();
				tableCols.Clear();
				// After release the list is null, so ColumnCount, the indexer and addColumn throw
				// on a released model.
				tableCols = null;
				m_disposed = true;
			}
		}

		#endregion
		#region - ICXTableColsModel Members

        #region - Evenimente
        /// <summary>
		/// Eveniment legat de schimbarile aparute la niveau de coloane
		/// </summary>
		public event CXColPropertyChangedEventHandler ColPropertyChangedEvent;

		/// <summary>
		/// Eveniment legat de schimbarile aparute la niveau de modificare a listei de coloane
		/// </summary>
		public event CXColModelChangedEventHandler ColModelChangedEvent;

        #endregion
		
        #region - Proprietati

        /// <summary>
		/// Proprietate ce returneaza numarul total de coloane in model
		/// </summary>
		public int ColumnCount {
			get  { return tableCols.Count; }
		}

		/// <summary>
		/// Proprietate ce returneaza latimea totala a coloanelor din model
		/// </summary>
		public int TotalColsWidth {
			get {
				// The cache is cleared by add, remove and any column property whose name starts
				// with "Width". With no columns the sum, and so the result, is 0.
				if (totalColsWidth == -1)	// apare la schimbarea proprietatilor unei coloane
					calcTotalColsWidth();
				return totalColsWidth;
			}
		}

		/// <summary>
		/// Indexer pentru model -> returneaza obiectul de pe pozitia indicata
		/// </summary>
		public CXTableColumn this[int anIndex] {
			get { return (CXTableColumn) tableCols[anIndex]; }
		}

        #endregion

        #region - Metode

        /// <summary>
		/// Metoda pentru adaugarea unei coloane in model
		/// </summary>
		/// <param name="aTableColumn"></param>
		public void addColumn(CXTableColumn aTableColumn) {
			if (aTableColumn != null) {
				// Duplicates are not rejected. A column added twice is counted twice in the width
				// and raises its events twice, while IndexOf reports only its first position.
				tableCols.Add(aTableColumn);
				// The model subscribes to each added column; removeColumn detaches it, but
				// L_Dispose does not.
				aTableColumn.ColPropertyChangedEvent += new CXColPropertyChangedEventHandler(OnColPropChanged);
				totalColsWidth = -1;
				// The event is raised after the width cache is cleared, so handlers see a current
				// TotalColsWidth.
				fireColModelChanged(IndexOf(aTableColumn), CXColModelChangeType.Add);
			}
		}

		/// <summary>
		/// Metoda pentru eliminarea unei coloane din model
		/// </summary>
		/// <param name="aTableColumn"></param>
		public void removeColumn(CXTableColumn aTableColumn) {
			int lIndex = IndexOf(aTableColumn);
			if (lIndex != -1) {
				tableCols.RemoveAt(lIndex);
				aTableColumn.ColPropertyChangedEvent -= new CXColPropertyChangedEventHandler(OnColPropChanged);
				totalColsWidth = -1;
				// The removed column's former index is reported, since it is no longer in the
				// list.
				fireColModelChanged(lIndex, CXColModelChangeType.Remove);
			}
		}

		/// <summary>
		/// Metoda pentru indexarea unui obiect 
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public int IndexOf(Object obj) {
			return tableCols.IndexOf(obj);
		}
		#endregion

        #region - 'IEnumerable' Members

        /// <summary>
		/// Metoda pentru obtinerea unui enumerator pentru obiectele din colectie
		/// </summary>
		/// <returns></returns>
		public IEnumerator GetEnumerator() {
			return tableCols.GetEnumerator();
		}
		#endregion
        #endregion

        #region - Metode interne

        /// <summary>
        /// Metoda pentru setarea de ordonare a coloanelor din model
        /// </summary>
        /// <param name="aColumnIndex">indexul coloanei specificate pentru ordonare</param>
        /// <param name="aSortOrder">tipul de ordonare specificat</param>
		public void SetColumnSortOrder(int aColumnIndex, CXTableColumn.SortOrder aSortOrder) {
			// None with a valid index clears only that column; any other order, or an index out of
			// range, sets that column and resets all others to None.
			if (aSortOrder == CXTableColumn.SortOrder.None &&
					aColumnIndex >= 0 && aColumnIndex < this.ColumnCount) {		// seteaza pentru o coloana
				this[aColumnIndex].CurrentSortOrder = aSortOrder;
			} else {	// seteaza de 0 pentru orice coloana a carei ordonare != 0
				for (int i = 0; i < tableCols.Count; i++) {
					if (i == aColumnIndex)
						this[i].CurrentSortOrder = aSortOrder;
					else
						this[i].CurrentSortOrder = CXTableColumn.SortOrder.None;
				}

			}
		}
		#endregion

        #region - Metode private ajutatoare

        /// <summary>
		/// Metoda pentru calcularea latimii totale a tuturor coloanelor din tabel
		/// </summary>
		private void calcTotalColsWidth() {
			int lColSum = 0;
			
			foreach(CXTableColumn lCol in tableCols)
				lColSum += lCol.Width;
			
			totalColsWidth = lColSum;
		}

		/// <summary>
		/// Metoda ajutatoare pentru tratarea schimbarii de proprietati aparute pe coloane
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="ea"></param>
		private void OnColPropChanged(object sender, CXColPropertyChangedEventArgs ea) {
			CXTableColumn lTableCol = sender as CXTableColumn;

			if (lTableCol != null) {
				// Only width-related properties clear the cache; all properties are passed on to
				// subscribers the same way.
				if (ea.PropertyName.StartsWith("Width")) {
					totalColsWidth = -1;
					// delegare eveniment la mostenitori
					OnColPropertyChangedEvent(lTableCol, ea);
				} else {
					// delegare eveniment la mostenitori
					OnColPropertyChangedEvent(lTableCol, ea);
				}
			}
		}

		/// <summary>
		/// Metoda ajutatoare pentru lansarea evenimentului de schimbare de model de lista de coloane
		/// </summary>
		protected virtual void fireColModelChanged(int aColIndex, CXColModelChangeType aChaType) {
			CXColModelChangedEventArgs lArgs = new CXColModelChangedEventArgs(aColIndex, aChaType);
			OnColModelChangedEvent(lArgs);
		}
        #endregion
        #region - Delegari Evenimente Interne

        private void OnColModelChangedEvent(CXColModelChangedEventArgs e) {
            if (ColModelChangedEvent != null)
                ColModelChangedEvent(this, e);
        }

        private void OnColPropertyChangedEvent(object sender, CXColPropertyChangedEventArgs e) {
            if (ColPropertyChangedEvent != null)
                ColPropertyChangedEvent(sender, e);
        }
        #endregion
        #region - Declaratii private
        private bool m_disposed;
		private ArrayList tableCols;
		private int totalColsWidth;
        #endregion
    }
}
