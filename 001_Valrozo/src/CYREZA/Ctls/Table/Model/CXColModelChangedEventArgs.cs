using System;

namespace Valrozo.CYREZA.Ctls.Table.Model
{
	/// <summary>
	/// Event args for the event <see cref="CXColumnModel.ColumnModelChangedEvent"/>.
	/// </summary>
	public class CXColModelChangedEventArgs : EventArgs 
	{
		//-------------
		// Attributes
		//-------------
		private int colIndex;
		/// <summary>
		/// Both values are fixed at construction; the args are read-only.
		/// </summary>
		private CXColModelChangeType changeType;

		
		//----------------
		// Constructor
		//----------------
		/// <summary>
		/// Instatiates an event args object for <see cref="CXColumnModel.ColumnModelChangedEvent"/>.
		/// </summary>
		/// <param name="aColIndex">Index of changed column.</param>
		/// <param name="aChangeType">Change type.</param>
		public CXColModelChangedEventArgs(int aColIndex, CXColModelChangeType aChangeType)
		{
			colIndex = aColIndex;
			changeType = aChangeType;
		}

		/// <summary>
		/// Index of changed column.
		/// </summary>
		public int ColumnIndex
		{
			get { return colIndex; }
		}

		/// <summary>
		/// Change type of column.
		/// </summary>
		public CXColModelChangeType ChangeType
		{
			get { return changeType; }
		}
	}
}
