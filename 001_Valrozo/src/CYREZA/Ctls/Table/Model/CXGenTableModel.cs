/*
 * Base table model that reports no rows or columns, read-only cells and null values until a
 * subclass overrides those members, and that keeps the current sort column and order. SortColumn
 * normalizes the requested sort, and only when the column or order really changes does it call the
 * overridable InnerSortColumn and raise ColumnSortChangedEvent. Subclasses call the protected fire
 * helpers after changing data; each builds a CXTableChangedEventArgs with a change type and a row
 * and column range, using -1 for unspecified bounds, and raises TableChangedEvent. The IDisposable
 * path and L_Dispose keep separate flags.
 */
using System;

namespace Valrozo.CYREZA.Ctls.Table.Model
{
	public class CXGenTableModel : ICXTableModel, IDisposable
	{

		public event CXTableChangedEventHandler TableChangedEvent;
		public event EventHandler ColumnSortChangedEvent;

		public CXGenTableModel()
		{
			m_disposed = false;
			// -1 with SortOrder.None is the "nothing sorted" state that every out-of-range request
			// falls back to.
			m_currentSortColumnIndex = -1;
			m_currentSortOrder = CXTableColumn.SortOrder.None;
		}

		public void  Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}
		/// <summary>
		/// Sets the disposed flag once; the disposing branch releases nothing, and this flag is
		/// independent of m_disposed used by L_Dispose.
		/// </summary>
		protected virtual void  Dispose(bool disposing)
		{
			if (!this.disposed)
			{
				if (disposing)
				{
				}
				disposed = true;
			}
		}
		/// <summary>
		/// Runs only if Dispose() was not called, because Dispose() suppresses finalization.
		/// </summary>
		~CXGenTableModel()
		{
			Dispose(false);
		}
		
		
		protected bool L_IsDisposed
		{
			get
			{
				return m_disposed;
			}
		}
		
		/// <summary>
		/// Only sets the flag; overriding models check L_IsDisposed before their own cleanup and
		/// call this last, so a second call does nothing.
		/// </summary>
		public virtual void L_Dispose()
		{
			if (!L_IsDisposed)
				m_disposed = true;
		}
		
		
		/// <summary> Returns the number of data columns.</summary>
		public virtual int ColumnCount
		{
			get
			{
				return 0;
			}
			
		}
		/// <summary> Returns the number of data rows.</summary>
		public virtual int RowCount
		{
			get
			{
				return 0;
			}
		}
		public virtual System.Type getColumnType(int columnIndex)
		{
			return typeof(System.Object);
		}
		/// <summary>
		/// Builds letter names with no zero digit, inserting each letter at the front: 0 gives "A",
		/// 25 gives "Z", 26 gives "AA" (26 % 26 = 0 gives 'A', then 26 / 26 - 1 = 0 gives 'A'), 27
		/// gives "AB". A negative index skips the loop and returns an empty string.
		/// </summary>
		public virtual System.String getColumnName(int columnIndex)
		{
			System.Text.StringBuilder result = new System.Text.StringBuilder(10);
			for (int i = columnIndex; i >= 0; i = i / 26 - 1)
				result.Insert(0, (char) ((System.Int32) (i % 26) + (int) 'A'));
			return result.ToString();
		}
		public virtual bool isCellEditable(int rowIndex, int columnIndex)
		{
			return false;
		}
        public virtual bool isCellSelectable(int rowIndex, int columnIndex)
        {
            return true;
        }
        public virtual bool containsDefaultValue(int rowIndex, int columnIndex)
        {
            return false;
        }
        public virtual Object l_getValue(int rowIndex, int columnIndex)
		{
			return null;
		}
        public virtual void l_setValue(System.Object aValue, int rowIndex, int columnIndex)
		{
		}
        // not needed in .NET because id is in a separate column
        public virtual Object l_getRowObject(int rowIndex)
        {
            return null;
        }
		public void  SortColumn(int aColumnIndex, CXTableColumn.SortOrder aSortOrder)
		{
			int preColumnIndex = m_currentSortColumnIndex;
			CXTableColumn.SortOrder preOrder = m_currentSortOrder;
			// Any index outside 0..ColumnCount-1, including -1, clears the sort.
			if (aColumnIndex < 0 || aColumnIndex >= ColumnCount)
			{
				m_currentSortColumnIndex = -1;
				m_currentSortOrder = CXTableColumn.SortOrder.None;
			}
			else
			{
				m_currentSortColumnIndex = aColumnIndex;
				m_currentSortOrder = aSortOrder;
			}
			// Repeating the current sort does nothing: with the state at column 2 ascending,
			// SortColumn(2, Ascending) neither re-sorts nor raises the event.
			if (preColumnIndex != m_currentSortColumnIndex || preOrder != m_currentSortOrder)
			{
				this.InnerSortColumn(aColumnIndex, aSortOrder);
				OnColumnSortChangedEvent();
			}
		}
		public void  ClearCurrentColumnSort()
		{
			// -1 is always out of range, so this resets to no sort and raises the event only if a
			// sort was active.
			SortColumn(- 1, CXTableColumn.SortOrder.None);
		}
		public int CurrentSortColumnIndex
		{
			get
			{
				return m_currentSortColumnIndex;
			}
			
		}
		public CXTableColumn.SortOrder CurrentSortOrder
		{
			get
			{
				return m_currentSortOrder;
			}
		}
		/// <summary>
		/// Every column other than the current sort column reports None.
		/// </summary>
		public CXTableColumn.SortOrder GetSortOrder(int aColumnIndex)
		{
			CXTableColumn.SortOrder sortOrder = CXTableColumn.SortOrder.None;
			if (aColumnIndex == m_currentSortColumnIndex)
				sortOrder = m_currentSortOrder;
			return sortOrder;
		}
		protected virtual void  InnerSortColumn(int aColumnIndex, CXTableColumn.SortOrder aSortOrder)
		{
		}
		/// <summary>
		/// Same normalization as SortColumn, but it neither calls InnerSortColumn nor raises
		/// ColumnSortChangedEvent, so a subclass can record a sort state without notifying.
		/// </summary>
		protected void  SetCurrentSortValues(int aColIndex, CXTableColumn.SortOrder aSortOrder)
		{
			if (aColIndex < 0 || aColIndex >= ColumnCount)
			{
				m_currentSortColumnIndex = - 1;
				m_currentSortOrder = CXTableColumn.SortOrder.None;
			}
			else
			{
				m_currentSortColumnIndex = aColIndex;
				m_currentSortOrder = aSortOrder;
			}
		}
		protected void  fireTableCellUpdated(int aRowIndex, int aColumnIndex)
		{
			// A single cell is sent as a range whose start and end are equal for both rows and
			// columns.
			CXTableChangedEventArgs e = new CXTableChangedEventArgs(CXChangeType.Update, aRowIndex, aRowIndex, aColumnIndex, aColumnIndex);
			OnTableChangedEvent(e);
		}
		protected void  fireTableRowsUpdated(int aStartRowIndex, int aEndRowIndex)
		{
			CXTableChangedEventArgs e = new CXTableChangedEventArgs(CXChangeType.Update, aStartRowIndex, aEndRowIndex, - 1, - 1);
			OnTableChangedEvent(e);
		}
		protected void  fireTableRowsInserted(int aStartRowIndex, int aEndRowIndex)
		{
			CXTableChangedEventArgs e = new CXTableChangedEventArgs(CXChangeType.Insert, aStartRowIndex, aEndRowIndex, - 1, - 1);
			OnTableChangedEvent(e);
		}
		protected void  fireTableRowsDeleted(int aStartRowIndex, int aEndRowIndex)
		{
			CXTableChangedEventArgs e = new CXTableChangedEventArgs(CXChangeType.Delete, aStartRowIndex, aEndRowIndex, - 1, - 1);
			OnTableChangedEvent(e);
		}
		protected void  fireTableColumnsChanged(int aStartColIndex)
		{
			// Rows are -1 and only the start column is given.
			CXTableChangedEventArgs e = new CXTableChangedEventArgs(CXChangeType.Update, - 1, - 1, aStartColIndex, - 1);
			OnTableChangedEvent(e);
		}
		protected void  fireTableStructureChanged(int aStartRowIndex)
		{
			CXTableChangedEventArgs e = new CXTableChangedEventArgs(CXChangeType.Full, aStartRowIndex, - 1, - 1, - 1);
			OnTableChangedEvent(e);
		}
		protected void  fireTableStructureChanged()
		{
			// All bounds are -1, which marks a change of the whole table.
			CXTableChangedEventArgs e = new CXTableChangedEventArgs(CXChangeType.Full, - 1, - 1, - 1, - 1);
			OnTableChangedEvent(e);
		}
		
		private void OnTableChangedEvent(CXTableChangedEventArgs e)
		{
			// Without this check, raising the event with no subscribers would throw.
			if (TableChangedEvent != null)
				TableChangedEvent(this, e);
		}
		private void  OnColumnSortChangedEvent()
		{
			if (ColumnSortChangedEvent != null)
				ColumnSortChangedEvent(this, System.EventArgs.Empty);
		}

		/// <summary>
		/// Guards L_Dispose only; the disposed field below serves Dispose(bool).
		/// </summary>
		private bool m_disposed;
		private int m_currentSortColumnIndex;
		private CXTableColumn.SortOrder m_currentSortOrder;
		private bool disposed;
	}
}
