/*
 * Table model for a recently used project list. Each row holds a project open command, a last
 * access time and a project path, and index 0 holds the most recently opened project. Rows are
 * loaded from stored string triples through AppendRow and saved through the ICXStorableTable
 * members in the same column order, so name, date and path round-trip. NewProjectEntry moves or
 * inserts a project at the top, and the refresh methods update rows found by path. MaxRows, kept
 * between 1 and 30, trims the list from its end. Changes fire the matching table events so views
 * update.
 */
using System;
using System.Collections;


using Valrozo.CYREZA;
using Valrozo.CYREZA.PropStore;
using Valrozo.CYREZA.Ctls.Table.Model;
using Valrozo.CYREZA.Utils;
using Valrozo.Model;

namespace Valrozo.Ctls.DesPage.Start
{
    public class ProjectsTableModel : CXGenTableModel, ICXStorableTable
    {
        #region row length constants
        /// <summary>
        /// the maximal default row count
        /// </summary>
        public const int STN_CURRMAX_ROWCOUNT = 10;

        /// <summary>
        /// the minimal row count 
        /// </summary>
        public const int STN_TOTALMIN_ROWCOUNT = 1;

        /// <summary>
        /// the maximal row count 
        /// </summary>
        public const int STN_TOTALMAX_ROWCOUNT = 30;
        #endregion // row length constants
        
        #region instance vars
        /// <summary>
        /// Holds ProjectsTableRow objects, with the most recently opened project first.
        /// </summary>
        private ArrayList m_tableRows;

        /// <summary>
        /// Current row limit, starting at STN_CURRMAX_ROWCOUNT (10). AppendRow, NewProjectEntry and
        /// the MaxRows setter keep the row count at or below it.
        /// </summary>
        private int m_maxRows;
        #endregion // instance vars

        #region constructors + init
        public ProjectsTableModel()
        {
            m_tableRows = new ArrayList();

            m_maxRows = STN_CURRMAX_ROWCOUNT;
        }
        #endregion // constructors + init

        #region i_disposable
        public override void L_Dispose()
        {
            if (!L_IsDisposed)
            {
                // Rows are disposed before the list is cleared, so the model releases the rows it
                // holds.
                foreach (ProjectsTableRow aRow in m_tableRows)
                {
                    aRow.L_Dispose();
                }
                m_tableRows.Clear();

                base.L_Dispose();
            }
        }

        #endregion // i_disposable

        #region ICXTableModel implementation (by CXGenTableModel)
        public override int ColumnCount
        {
            get
            {
                // Views see a single column holding the open command. l_getValue also answers
                // columns 1 and 2 with the formatted date and the path.
                return 1;
            }
        }

        public override int RowCount
        {
            get
            {
                return m_tableRows.Count;
            }
        }


        public override bool isCellEditable(int rowIndex, int columnIndex)
        {
           return columnIndex == 0;
        }

        public override object l_getValue(int rowIndex, int columnIndex)
        {
            Object aCellValue = null;

            // Row indices at or past RowCount yield null instead of throwing.
            if (rowIndex < RowCount)
            {
                ProjectsTableRow aRow = m_tableRows[rowIndex] as ProjectsTableRow;
                if (aRow != null)
                {
                    switch(columnIndex)
                    {
                        case 0: aCellValue = aRow.OpenCommand;
                            break;
                        case 1: aCellValue = CXDateTime.FormatDateTimeForCurrCulture(aRow.LastAccess);
                            break;
                        case 2: aCellValue = aRow.ProjectPath;
                            break;
                    }
                }
            }

            return aCellValue;
        }

        public override void l_setValue(Object aValue, int rowIndex, int columnIndex)
        {
            if (rowIndex < RowCount)
            {
            }
        }
        #endregion // ICXTableModel implementation (by CXGenTableModel)
        
        #region ICXStorableTable implementation
        public int StorableColumnCount
        {
            get
            {
                return 3;
            }
        }

        public int StorableRowCount
        {
            get
            {
                return m_tableRows.Count;
            }
        }

        public string GetStorableValueAsString(int rowIndex, int columnIndex)
        {
            String aCellValue = null;

            // Out-of-range cells return null. Column 1 is written as an XML date string in local
            // time, the same format AppendRow parses when loading.
            if (rowIndex < StorableRowCount && columnIndex < StorableColumnCount)
            {
                ProjectsTableRow aRow = m_tableRows[rowIndex] as ProjectsTableRow;
                if (aRow != null)
                {
                    switch (columnIndex)
                    {
                        case 0: aCellValue = aRow.OpenCommand.Text;
                            break;
                        case 1: aCellValue = System.Xml.XmlConvert.ToString(aRow.LastAccess, System.Xml.XmlDateTimeSerializationMode.Local);
                            break;
                        case 2: aCellValue = aRow.ProjectPath;
                            break;
                    }
                }
            }

            return aCellValue;
        }
        #endregion // ICXStorableTable implementation


        #region row content
        public void AppendRow(string[] aColValues)
        {
            // A row is ignored unless exactly three values are given and the limit is not yet
            // reached. A stored list longer than MaxRows is therefore cut off while loading.
            if (aColValues.Length == 3 && RowCount < m_maxRows)
            {
                DateTime aDate = DateTime.Now;
                // Subtracting a value's own ticks gives tick 0, which is DateTime.MinValue. That
                // value remains the row date when the stored string is not a valid XML date.
                aDate = aDate.Subtract(new TimeSpan(aDate.Ticks));
                try
                {
                    aDate = System.Xml.XmlConvert.ToDateTime(aColValues[1], System.Xml.XmlDateTimeSerializationMode.Local);
                }
                catch (FormatException fEx)
                {
                    CXWAUtil.L_Ignore(fEx);
                }

                // A path that is already listed is skipped, so duplicates in stored data keep only
                // their first occurrence.
                int iIndex = GetIndexOfProject(aColValues[2]);
                if (iIndex < 0)
                {
                    // Stored column 0 is the name text, column 1 the date and column 2 the path.
                    m_tableRows.Add(new ProjectsTableRow(aDate, aColValues[0], aColValues[2]));
                    fireTableRowsInserted(m_tableRows.Count - 1, m_tableRows.Count - 1);
                }
            }
        }
        #endregion // row content

        #region set/get maximal rowcount
        public int MaxRows
        {
            get
            {
                return m_maxRows;
            }
            set
            {
                // Unchanged values and values below 1 or above 30 are ignored. Lowering the limit
                // below the current count removes rows from the end and fires a structure change:
                // 10 rows with MaxRows set to 4 keep rows 0 to 3.
                if (m_maxRows != value && 
                    value >= STN_TOTALMIN_ROWCOUNT &&
                    value <= STN_TOTALMAX_ROWCOUNT)
                {
                    m_maxRows = value;

                    if (RowCount > m_maxRows)
                    {
                        SynchRowCount(m_maxRows);

                        fireTableStructureChanged();
                    }
                }
            }
        }
        #endregion // set/get maximal rowcount

        #region refresh project entries
        public void RefreshProjectEntryName(Project aProj)
        {
            // The first row whose path equals the project's path receives its display name, and
            // only that row is reported as updated. Nothing fires when no row matches.
            if (aProj != null)
            {
                int iToRefresh = -1;
                for (int i = 0; i < RowCount; i++)
                {
                    ProjectsTableRow aRow = m_tableRows[i] as ProjectsTableRow;
                    if (aRow != null)
                    {
                        if (aProj.Path.Equals(aRow.ProjectPath))
                        {
                            iToRefresh = i;
                            aRow.ProjectName = aProj.DisplayName;
                            break;
                        }
                    }
                }

                if (iToRefresh >= 0)
                {
                    fireTableRowsUpdated(iToRefresh, iToRefresh);
                }
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="aProj"></param>
        /// <param name="anOldPPath"></param>
        public void RefreshProjectEntryPath(Project aProj, String anOldPPath)
        {
            // Rows are matched by the old path and receive the project's new path. Because that
            // new path may already be listed, CheckDoubleEntries runs afterwards to remove the
            // later copy.
            if (aProj != null)
            {
                int iToRefresh = -1;
                for (int i = 0; i < RowCount; i++)
                {
                    ProjectsTableRow aRow = m_tableRows[i] as ProjectsTableRow;
                    if (aRow != null)
                    {
                        if (anOldPPath.Equals(aRow.ProjectPath))
                        {
                            iToRefresh = i;
                            aRow.ProjectPath = aProj.Path;
                            break;
                        }
                    }
                }

                if (iToRefresh >= 0)
                {
                    fireTableRowsUpdated(iToRefresh, iToRefresh);
                }

                CheckDoubleEntries();
            }
        }
        #endregion // refresh project entries

        #region new project entry
        public void NewProjectEntry(Project aProj)
        {
            if (aProj != null)
            {
                int iUtmostCurrent = -1;
                for (int i = 0; i < RowCount; i++)
                {
                    ProjectsTableRow aRow = m_tableRows[i] as ProjectsTableRow;
                    if (aRow != null)
                    {
                        // A listed project gets the current time and, if it differs, its display
                        // name.
                        if (aProj.Path.Equals(aRow.ProjectPath))
                        {
                            iUtmostCurrent = i;
                            aRow.LastAccess = DateTime.Now;

                            if (!aRow.ProjectName.Equals(aProj.DisplayName))
                                aRow.ProjectName = aProj.DisplayName;
                            break;
                        }
                    }
                }

                // Moving row i to the top shifts rows 0 to i-1 down by one, so rows 0 through i
                // are reported as updated. For example, a project at index 3 moves to 0 and rows 0
                // to 3 change.
                if (iUtmostCurrent >= 0)
                {   
                    Object trash = m_tableRows[iUtmostCurrent];
                    
                    m_tableRows.RemoveAt(iUtmostCurrent);
                    m_tableRows.Insert(0, trash);

                    fireTableRowsUpdated(0, iUtmostCurrent);
                }
                else
                {
                    // For an unlisted project the list is first trimmed to one below the limit,
                    // then the new row goes to index 0. With the default limit of 10 and 10 rows,
                    // the oldest row is dropped and the count stays 10.
                    SynchRowCount(m_maxRows - 1);

                    m_tableRows.Insert(0, new ProjectsTableRow(DateTime.Now, aProj.DisplayName, aProj.Path));

                    fireTableStructureChanged();
                }
            }
        }
        #endregion // new project entry

        #region delete project entry
        public bool DeleteProjectEntry(int anIndex)
        {
            bool bSuccess = false;

            // An index outside 0 to RowCount-1 leaves the list untouched and returns false.
            if (anIndex >= 0 && anIndex < RowCount)
            {
                m_tableRows.RemoveAt(anIndex);

                fireTableRowsDeleted(anIndex, anIndex);

                bSuccess = true;
            }

            return bSuccess;
        }
        #endregion // delete project entry

        #region private helpers
        private void SynchRowCount(int aRowCount)
        {
            // Rows are removed from the end until aRowCount remain; when the list already has that
            // many or fewer, the loop does not run. No table event is fired here, so callers fire
            // it themselves.
            int iDeltaCount = RowCount - aRowCount;
            for (int i = 0; i < iDeltaCount; i++)
            {
                m_tableRows.RemoveAt(RowCount - 1);
            }
        }

        private void CheckDoubleEntries()
        {
            // The scan walks a copy because rows are removed from m_tableRows during it. Rows
            // already removed are skipped through the Contains check.
            ArrayList aRowsCopy = (ArrayList)m_tableRows.Clone();

            for (int i = 0; i < aRowsCopy.Count; i++)
            { 
                ProjectsTableRow HeadRow = aRowsCopy[i] as ProjectsTableRow;
                if (HeadRow != null && m_tableRows.Contains(HeadRow))
                {
                    // The search starts after the head row, so the earlier, more recently used
                    // entry is kept. The first later row with the same path is removed and
                    // reported as deleted.
                    int k = m_tableRows.IndexOf(HeadRow) + 1;
                    int iTail = -1;
                    for (int j = k; j < m_tableRows.Count; j ++)
                    {
                        ProjectsTableRow TailRow = m_tableRows[j] as ProjectsTableRow;
                        if (TailRow != null)
                        {
                            if (HeadRow.ProjectPath.Equals(TailRow.ProjectPath))
                            {
                                iTail = j;
                                break;
                            }
                        }
                    }

                    if (iTail >= 0)
                    {
                        m_tableRows.RemoveAt(iTail);
                        fireTableRowsDeleted(iTail, iTail);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the index of the first row with this path, or -1 when the path is null or not
        /// listed.
        /// </summary>
        private int GetIndexOfProject(String aProjPath)
        {
            int iIndex = -1;

            if (aProjPath != null)
            {
                for (int i = 0; i < m_tableRows.Count; i++)
                {
                    ProjectsTableRow aRow = m_tableRows[i] as ProjectsTableRow;
                    if (aRow != null && aRow.ProjectPath.Equals(aProjPath))
                    {
                        iIndex = i;
                        break;
                    }
                }
            }

            return iIndex;
        }
        #endregion // private helpers
    }
}
