using System;

namespace Valrozo.CYREZA.Ctls.Table.Model
{
	/// <summary>
	/// Container pentru date legate de modificarea evolutiei datelor dintr-un model de tip tabel
	/// </summary>
	public class CXTableChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Constructorul clasei
		/// </summary>
		/// <param name="aChangeType"></param>
		/// <param name="aStartRow"></param>
		/// <param name="anEndRow"></param>
		/// <param name="aStartCol"></param>
		/// <param name="anEndCol"></param>
		public CXTableChangedEventArgs(CXChangeType aChangeType, int aStartRow, int anEndRow, int aStartCol, int anEndCol) {
			// The values are stored as given; nothing checks that start is less than or equal to
			// end or that the indexes are non-negative.
			changeType = aChangeType;
			startRow = aStartRow;
			endRow = anEndRow;
			startColumn = aStartCol;
			endColumn = anEndCol;
		}

		/// <summary>
		/// Tipul modificarii intregului model
		/// </summary>
		public CXChangeType ChangeType {
			get { return changeType; }
		}

		/// <summary>
		/// Indexul liniei de inceput a modificarilor in model (indexare de la 0)
		/// </summary>
		public int StartRow {
			get { return startRow; }
		}

		/// <summary>
		/// Indexul liniei de sfarsit a modificarilor in model (indexare de la 0)
		/// </summary>
		public int EndRow {
			get { return endRow; }
		}

		/// <summary>
		/// Indexul coloanei de inceput a modificarilor in model (indexare de la 0)
		/// </summary>
		public int StartColumn {
			get { return startColumn; }
		}

		/// <summary>
		/// Indexul coloanei de sfarsit a modificarilor in model (indexare de la 0)
		/// </summary>
		public int EndColumn {
			get { return endColumn; }
		}


		/// <summary>
		/// These fields are set only in the constructor, so a created instance never changes.
		/// </summary>
		private CXChangeType changeType;
		private int startRow, endRow;
		private int startColumn, endColumn;
	}
}
