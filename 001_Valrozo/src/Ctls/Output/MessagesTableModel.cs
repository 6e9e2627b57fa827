/*
 * Holds the rows of a read-only, single-column message table. New messages are appended, and only
 * the newest STN_MAXMESSAGES are kept. Table events are fired so attached views can update.
 */
#region usings
using System;
using System.Collections;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Ctls;
using Valrozo.CYREZA.Ctls.Table.Model;
#endregion usings

namespace Valrozo.Ctls.Output
{
	public class MessagesTableModel : CXGenTableModel
	{
		/// <summary>
		/// Upper limit on stored rows; AddMessage trims the oldest rows to keep within it.
		/// </summary>
		private static int STN_MAXMESSAGES = 20;

		/// <summary>
		/// Kind of a message, stored in each row alongside its text.
		/// </summary>
		public enum MessageType
		{ 
			None,		
			Info,		
			Checked,		
			Hint,		
			Warning,	
			Error		
		}

		private ArrayList    m_rows;

		public MessagesTableModel () : base()
		{
			L_Init();
		}

		public override
		void
		L_Dispose()
		{
			if (   !L_IsDisposed)
			{
				m_rows.Clear();
				base.L_Dispose();
			}
		}

		private
		void
		L_Init()
		{
			m_rows = new ArrayList();
		}

		public override int ColumnCount
		{
			get { return 1;}
		}

		public override int RowCount
		{
			get { return m_rows.Count; }
		}

		public override bool isCellEditable(int aRowIndex, int aColumnIndex) { return false; }

		/// <summary>
		/// Every cell yields the whole row object; the column index is ignored because there is one
		/// column.
		/// </summary>
		public override
		object
		l_getValue(int aRowIndex, int aColumnIndex)
		{
			return l_getRowObject(aRowIndex);
		}

		/// <summary>
		/// Writes are ignored, in line with isCellEditable returning false for every cell.
		/// </summary>
		public override
		void
		l_setValue(object aValue, int aRowIndex, int aColumnIndex)
		{

		}

		public override
		object
		l_getRowObject(int aRowIndex)
		{
			// An index outside 0..RowCount-1 gives null instead of throwing.
			if (aRowIndex >= 0  &&  aRowIndex < m_rows.Count)
			   return m_rows[aRowIndex];
			else
			   return null;
		}

		public
		void
		AddMessage(string aMessage, MessageType aMsgType)
		{
			MessagesTableRow    newRow  = new MessagesTableRow(aMessage, aMsgType);

			m_rows.Add(newRow);
			// Past the cap, the oldest rows are removed, so the newest STN_MAXMESSAGES stay. A
			// structure change is then fired, because a single row-inserted event would not
			// describe the result.
			if (m_rows.Count > STN_MAXMESSAGES)
			{
				while (m_rows.Count > STN_MAXMESSAGES)
					m_rows.RemoveAt(0);

				fireTableStructureChanged();
			}
			else
			{
				// The new row is the last one. For example, with 3 rows, the event covers index 2
				// to 2.
				fireTableRowsInserted(m_rows.Count - 1, m_rows.Count - 1);
			}
		}

		public
		void
		Clear()
		{
			// The count is taken before clearing, so the deleted event covers 0 to count-1. An
			// empty table fires no event.
			int  firstMustBeRemoved  = m_rows.Count;

			if (firstMustBeRemoved > 0)
			{
				foreach(MessagesTableRow curRow in m_rows)
					curRow.L_Dispose();
				m_rows.Clear();

				fireTableRowsDeleted(0, firstMustBeRemoved - 1);
			}
		}
	}
}
