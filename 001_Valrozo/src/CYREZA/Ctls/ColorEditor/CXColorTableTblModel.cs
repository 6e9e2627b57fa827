using System;
using System.Collections;
using System.Drawing;

using Valrozo.CYREZA.Ctls.Table.Model;

namespace Valrozo.CYREZA.Ctls.ColorEditor {

	/// <summary>
	/// Modell für die Tabellenform des Farbeditors.
	/// </summary>
	public class CXColorTableTblModel : CXGenTableModel {

		#region Membervariablen

		private ArrayList				m_colorList;

		#endregion Membervariablen

		#region Öffentliche Methoden

		public CXColorTableTblModel( ArrayList aColorList ) {
			m_colorList = aColorList;
			L_Init();
		}

		public override void L_Dispose() {
			if(!L_IsDisposed) {
				m_colorList.Clear();
				base.L_Dispose();
			}
		}

		#endregion Öffentliche Methoden

		#region Private Methoden

		/// <summary>
		/// Initialisierung
		/// </summary>
		private void L_Init() {
		}
		#endregion Private Methoden

		#region Öffentliche Eigenschaften	

		/// <summary>
		/// Gibt zurück, wie viele Spalten der Tabellenausschnitt beinhaltet.
		/// </summary>
		public override int ColumnCount { 
			get { return 8; }
		}

		/// <summary>
		/// Gibt zurück, wie viele Zeilen der Tabellenausschnitt beinhaltet.
		/// </summary>
		public override int RowCount { 
			// Integer division drops a trailing partial row: with 20 colors, RowCount is 2 and the
			// last 4 colors are never shown as a row.
			get { return m_colorList.Count / 8; }
		}

		/// <summary>
		/// Gibt zurück, ob eine Zelle editierbar ist.
		/// </summary>
		public override bool isCellEditable( int rowIndex, int columnIndex ) {
			return true;
		}

		/// <summary>
		/// Gibt zurück, ob eine Zelle auswählbar ist.
		/// </summary>
		public override bool isCellSelectable( int rowIndex, int columnIndex ) {
			return true;
		}


		public override object l_getValue( int rowIndex, int columnIndex ) {
			// Row-major index with 8 columns: row 2, column 3 gives 19.
			int ix = rowIndex * 8 + columnIndex;
			if(ix >= 0 && ix < m_colorList.Count)
				return m_colorList[ix];
			// Indices outside the list yield an empty color instead of throwing.
			return Color.Empty;				// Leer
		}


		public override void l_setValue( object aValue, int rowIndex, int columnIndex ) {
			int ix = rowIndex * 8 + columnIndex;
			// Null values and indices outside the list are ignored, and then no update event is
			// fired.
			if(ix >= 0 && ix < m_colorList.Count && aValue != null) {
				m_colorList[ix] = aValue;
				// Geänderte Zelle neu zeichnen lassen.
				this.fireTableCellUpdated( rowIndex, columnIndex );
			}
		}

		internal ArrayList ColorList {
			get { return m_colorList; }
			set { 
				// Replacing the whole list changes the structure, so the table is told to rebuild,
				// not just to repaint cells.
				m_colorList = value; 
				fireTableStructureChanged();
			}
		}

		#endregion Öffentliche Eigenschaften
		#region Interne Methoden

		internal Point GetPosition( Color aCol ) {
			int ix = -1;
			for(int i=0; i<m_colorList.Count; i++) {
				// Every entry must be a Color; any other type throws on the cast.
				Color col = (Color)m_colorList[i];
				if(L_Equals( col, aCol)) {
					ix = i;
					break;
				}
			}
			if(ix < 0) {
				// (-1,-1) marks a color that is not in the list.
				return new Point(-1,-1);
			} else {
				int column = ix%8;
				// Example: index 19 gives column 3 and row 2, returned as Point(x=column, y=row).
				int row = (int)Math.Floor((double)(ix/8));
				return new Point( column, row );
			}
		}

		/// <summary>
		/// Fügt die Farbe ganz vorne ein, sofern sie nicht bereits die erste Farbe ist. Ein 
		/// weiter hinten vorhandener gleicher Eintrag wird entfernt, andernfalls fällt die 
		/// letzte Farbe aus der Liste heraus.
		/// </summary>
		/// <param name="aCol">Die einzufügende Farbe</param>
		internal void InsertHistorically( Color aCol ) {
			// Reads the first entry, so an empty list throws here; the list length stays the same
			// after each call.
			if(!L_Equals( aCol, (Color)m_colorList[0] )) {
				m_colorList.Insert( 0, aCol );
				// Doppelten Eintrag entfernen, sonst den letzten Eintrag
				bool inserted = false;
				// Starts at 2 because index 0 now holds the new color and index 1 the former first
				// entry, which differs from it.
				for(int i=2; i<m_colorList.Count; i++) {
					if(L_Equals( aCol, (Color)m_colorList[i] )) {
						m_colorList.RemoveAt( i );
						inserted = true;
						break;
					}
				}
				// No duplicate was removed, so the oldest entry drops off to keep the length
				// constant.
				if(!inserted)
					m_colorList.RemoveAt( m_colorList.Count - 1 );
				fireTableStructureChanged();
			}
		}

		internal bool HasEmptySlots {
			get {
				bool hasEmpty = false;
				foreach(Color col in m_colorList) {
					if(col.IsEmpty) {
						hasEmpty = true;
						break;
					}
				}
				return hasEmpty;
			}
		}

		/// <summary>
		/// Vergleicht zwei Farben, ob diese logisch gleich sind, das heißt, die selbe native 
		/// ARGB-Wert <b>und</b> Namen haben.
		/// </summary>
		/// <param name="aFCol">Eine auf Gleichheit zu prüfnede Farbe</param>
		/// <param name="aSCol">Die andere auf Gleichheit hin zu prüfende Farbe</param>
		/// <returns>{@code true}, wenn die Inhalte der Farben gleich sind</returns>
		private bool L_Equals( Color aFCol, Color aSCol ) {
			// Color.Equals already fails on differing names or known-color state; the ARGB and
			// name check below only runs for colors that pass it.
			if(!aFCol.Equals( aSCol ))
				return false;
			return (aFCol.ToArgb() == aSCol.ToArgb() && aFCol.Name.Equals( aSCol.Name ));
		}

		#endregion Interne Methoden
	}
}
