using System;
using System.Collections;

namespace Valrozo.CYREZA.Ctls.Table.Model
{
    /// <summary>
    /// Table model backed by an ArrayList of row ArrayLists, with an ArrayList of column
    /// identifiers. A column's count and header come from those identifiers.
    /// </summary>
    public class CXSimpleTableModel : CXGenTableModel
    {
        private ArrayList tableData;
        private ArrayList columnIDs;

        private int rowCnt;
        private int colCnt;


        public CXSimpleTableModel()
            : this(0, 0)
        {
        }
		/// <summary>
		/// Without given identifiers, every column identifier is null, so column names fall back to
		/// the letter names "A", "B" and so on.
		/// </summary>
		public CXSimpleTableModel(int aRowCount, int aColumnCount)
			: this(aRowCount, newFilledArray(aColumnCount))
		{
		}
        public CXSimpleTableModel(int aRowCount, ArrayList aColumnList)
        {
            setData(newFilledArray(aRowCount), aColumnList);
        }
        public CXSimpleTableModel(ArrayList aDataList, ArrayList aColumnList)
        {
            setData(aDataList, aColumnList);
        }

        /// <summary> Returns the number of data columns.</summary>
        public override int ColumnCount
        {
            get
            {
                return colCnt;
            }
        }

        /// <summary> Returns the number of data rows.</summary>
        public override int RowCount
        {
            get
            {
                return rowCnt;
            }
        }

        /// <summary>
        /// Subclasses that add or remove rows in TableData directly must call this, because
        /// RowCount is cached and does not follow the list by itself.
        /// </summary>
        protected void refreshRowCount()
        {
            rowCnt = TableData.Count;
        }

        public override Type getColumnType(int columnIndex)
        {
            // Only the upper bound is checked, so a negative index reaches the ArrayList indexer
            // and throws.
            if (columnIndex < ColumnCount)
            {
                Object idObject = (Object)columnIDs[columnIndex];
				if (idObject != null)
					return idObject.GetType();
            }
            return base.getColumnType(columnIndex);
        }

        public override string getColumnName(int columnIndex)
        {
            Object idObject = null;
            if (columnIndex < ColumnCount)
                idObject = (Object)columnIDs[columnIndex];
            if (idObject != null)
                return idObject.ToString();
            else
                return base.getColumnName(columnIndex);
        }

        public override bool isCellEditable(int rowIndex, int columnIndex)
        {
            return true;
        }

        public override Object l_getValue(int rowIndex, int columnIndex)
        {
            //check indexes first, i.e. if row and col are available, because model might deal with changing data
            if (rowIndex < RowCount && columnIndex < ColumnCount)
            {
                ArrayList rowList = (ArrayList)tableData[rowIndex];
				return rowList[columnIndex];
			}
            else
                return null;
        }

		/// <summary>
		/// Sets a new value to the Cell identified by the incoming value. The change is immediately propagated via TableChangedEvent to any listener of the model.
		/// </summary>
		/// <param name="aValue">The new value for the Cell</param>
		/// <param name="rowIndex">The index of the row in which the Cell is placed.</param>
		/// <param name="columnIndex">The index of the column in which the Cell is placed.</param>
        public override void l_setValue(System.Object aValue, int rowIndex, int columnIndex)
        {
            //check indexes first, i.e. if row and col are available, because model might deal with changing data
            if (rowIndex < RowCount && columnIndex < ColumnCount)
            {
                ArrayList rowList = (ArrayList)tableData[rowIndex];
                rowList[columnIndex] = aValue;
                fireTableCellUpdated(rowIndex, columnIndex);
            }
        }

        public ArrayList TableData
        {
            get
            {
                return tableData;
            }
        }
        public ArrayList ColumnIDs 
        {
            get 
            {
                return columnIDs; 
            }
        }
		/// <summary>
		/// A null list is replaced with an empty one. A list that is passed in is kept and filled
		/// in place, not copied, so the caller's list changes too.
		/// </summary>
		public void setData(ArrayList aDataList, ArrayList aColumnList)
        {
            if (aDataList == null)
                tableData = new ArrayList();
            else
                tableData = aDataList;
            if (aColumnList == null)
                columnIDs = new ArrayList();
            else
                columnIDs = aColumnList;
			// rowCnt is taken before the padding below; checkRows only pads the existing rows,
			// so the row count stays the same.
			rowCnt = tableData.Count;
			colCnt = columnIDs.Count;
			//make sure the number of each elements arraylists has each count eq colCnt
            checkRows(0, tableData.Count - 1);
			fireTableStructureChanged();
        }


        private void checkRows(int aFromNo, int aToNo)
        {
            for (int i = aFromNo; i <= aToNo; i++)
            {
                if (!(tableData.Count > i))
                {
                    ArrayList arrList = new ArrayList(ColumnCount);
                    fillUpRowData(arrList);
                    tableData.Add(arrList);
                }
                else
                {
                    if (tableData[i] == null)
                        tableData[i] = new ArrayList(ColumnCount);
                    fillUpRowData((ArrayList)tableData[i]);
                }
            }
        }

        /// <summary>
        /// Only adds; a row longer than ColumnCount keeps its extra cells.
        /// </summary>
        private void fillUpRowData(ArrayList aRowList)
        {
            for (int i = aRowList.Count; i < ColumnCount; i++)
            {
                aRowList.Add(null);
            }
        }

		private static ArrayList newFilledArray(int elementCount)
		{
			ArrayList result;
			result = new ArrayList(elementCount);
			for (int i = 0; i < elementCount; ++i)
				result.Add(null);
			return result;
		}
    }
}
