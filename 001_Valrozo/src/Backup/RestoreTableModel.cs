/*
 * Builds a read-only, seven-column table of backup generation directories found under one or more
 * backup roots, from which a restore can be chosen. SetBUDirectory or SetBUDirectories disposes
 * and clears the current rows, then scans each root through FillGenList. It then sorts the rows
 * newest first and fires a structure change even if the scan throws. Column 0 is computed on every
 * read by GetWarningLevel, from the row and the target set through SetTargetProject, so a new
 * target needs only that column repainted. RefreshStatistics recomputes each row's figures and
 * gathers failures instead of stopping.
 */
namespace Valrozo.Backup {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.IO;
	using Valrozo.CYREZA;
	using Valrozo.CYREZA.Backup;
	using Valrozo.CYREZA.Ctls.Table.Model;

	/// <summary>
	/// Table model listing the backups available for a restore.
	/// </summary>
	public class RestoreTableModel : CXGenTableModel {
		public enum WarningValue {
			None,
			BUError,
			ProjIDError,
			ProjNameError
		}

		/// <summary>
		/// Rows are owned by this model, and ClearGenList disposes each one before dropping it.
		/// </summary>
		private ArrayList m_rows;
		private string m_targetProjID;
		private string m_targetProjName;

		/// <summary>
		/// Constructor
		/// </summary>
		public RestoreTableModel () {
			L_Init ();
		}

		public override void L_Dispose () {
			if (!L_IsDisposed) {
				ClearGenList ();
				base.L_Dispose ();
			}
		}

		private void L_Init () {
			m_rows = new ArrayList ();
		}

		private void ClearGenList () {
			foreach (RestoreTableRow row in m_rows)
				row.L_Dispose ();
			m_rows.Clear ();
		}

		public override int ColumnCount { get { return 7; } }

		public override int RowCount { get { return m_rows.Count; } }

		public override bool isCellEditable (int aRowIndex, int aColumnIndex) {
			return false;
		}

		public override object l_getValue (int aRowIndex, int aColumnIndex) {
			object returnValue = null;
			// A row index out of range, a non-row entry or a column outside 0 to 6 yields null
			// instead of throwing.
			if (aRowIndex >= 0 && aRowIndex < RowCount) {
				RestoreTableRow row = m_rows [aRowIndex] as RestoreTableRow;
				if (row != null) {
					switch (aColumnIndex) {
					case (0):
						returnValue = GetWarningLevel (row);
						break;
					case (1):
						returnValue = row.BackupTypeName;
						break;
					case (2):
						returnValue = row.GenerationNo;
						break;
					case (3):
						returnValue = row.BackupTime;
						break;
					case (4):
						returnValue = row.BackupSize;
						break;
					case (5):
						returnValue = row.BackupFileCount;
						break;
					case (6):
						returnValue = row.BackupDirCount;
						break;
					}
				}
			}
			return returnValue;
		}

		public override object l_getRowObject (int aRowIndex) {
			if (aRowIndex >= 0 && aRowIndex < m_rows.Count)
				return m_rows [aRowIndex];
			else
				return null;
		}

		public void SetTargetProject (string aProjID, string aProjName, bool withModChaEvent) {
			m_targetProjID = aProjID;
			m_targetProjName = aProjName;
			// Only column 0 depends on the target project, so only that column is announced as
			// changed.
			if (withModChaEvent) fireTableColumnsChanged (0);	// the first column has the warningValue
		}

		public void SetBUDirectory (string aPath, RestoreBUType.BUType aBUType) {
			try {
				ClearGenList ();
				FillGenList (aPath, aBUType);
				m_rows.Sort (new RestoreTableRowComparer ());
			} finally {
				// Firing in finally lets the view redraw even when a scan throws part-way, showing
				// the rows added before the failure.
				fireTableStructureChanged ();
			}
		}

		public void SetBUDirectories (string aMainPath, string anAddOnPath, string aManualPath) {
			try {
				ClearGenList ();
				FillGenList (aMainPath, RestoreBUType.BUType.Main);
				FillGenList (anAddOnPath, RestoreBUType.BUType.AddOn);
				FillGenList (aManualPath, RestoreBUType.BUType.Manual);
				m_rows.Sort (new RestoreTableRowComparer ());
			} finally {
				fireTableStructureChanged ();
			}
		}

		public List<CXStnException> RefreshStatistics () {
			List<CXStnException> exList = new List<CXStnException> (5);
			// A CXStnException from one row is collected and the loop goes on; any other exception
			// escapes, and the column notification below is then skipped.
			foreach (RestoreTableRow row in m_rows) {
				try {
					row.RefreshStatictics ();
				} catch (CXStnException ex) {
					exList.Add (ex);
				}
			}
			fireTableColumnsChanged (4); // The Column No4 has the value "Backup Size"
			return exList;
		}

		public WarningValue GetWarningLevel (RestoreTableRow aRestRow) {
			WarningValue val = WarningValue.None;
			// Corruption outranks the project checks. A non-empty target ID is the only check
			// made, so the name is ignored even when the ID matches. For example, with ID "A" set
			// and a row holding "A", the result is None whatever the name.
			if (aRestRow.IsCorrupted) { //the backup directory contains corrupted files
				val = WarningValue.BUError;
			} else if (m_targetProjID != null && m_targetProjID.Length > 0) {
				if (!aRestRow.HasProjectID (m_targetProjID))
					val = WarningValue.ProjIDError;
			} else if (m_targetProjName != null && m_targetProjName.Length > 0) {
				if (!aRestRow.HasProjectName (m_targetProjName))
					val = WarningValue.ProjNameError;
			}
			return val;
		}

		private void FillGenList (string aPath, RestoreBUType.BUType aBUType) {
			// A null or empty path, a missing directory, or a root without a backup id adds
			// nothing. Otherwise, only direct subdirectories whose name fits the chosen type's
			// naming rule and whose GenerationNo is not negative become rows.
			if (aPath != null && aPath.Length > 0) {
				DirectoryInfo dirInfo = new DirectoryInfo (aPath);
				if (dirInfo.Exists) {
					CXBackupId backupId = CXBackupController.GetBackupId (dirInfo);
					if (backupId != null) {
						DirectoryInfo[] dirInfos = dirInfo.GetDirectories ();
						foreach (DirectoryInfo info in dirInfos) {
							RestoreTableRow row = null;
							switch (aBUType) {
							case RestoreBUType.BUType.Main:
								if (CXBackupController.IsMainBackupName (info.Name)) {
									row = new RestoreTableRow (backupId.Id, backupId.Description, info, RestoreTableRow.BURowType.Main);
									if (row.GenerationNo >= 0)
										m_rows.Add (row);
								}
								break;
							case RestoreBUType.BUType.AddOn:
								if (CXBackupController.IsSubBackupName (info.Name)) {
									row = new RestoreTableRow (backupId.Id, backupId.Description, info, RestoreTableRow.BURowType.AddOn);
									if (row.GenerationNo >= 0)
										m_rows.Add (row);
								}
								break;
							case RestoreBUType.BUType.Manual:
								if (CXBackupController.IsManualBackupName (info.Name)) {
									row = new RestoreTableRow (backupId.Id, backupId.Description, info, RestoreTableRow.BURowType.Manual);
									if (row.GenerationNo >= 0)
										m_rows.Add (row);
								}
								break;
							case RestoreBUType.BUType.Other:
								if (CXBackupController.IsBackupName (info.Name)) {
									// The Other scan accepts any backup name and tags its rows
									// with BURowType.None.
									row = new RestoreTableRow (backupId.Id, backupId.Description, info, RestoreTableRow.BURowType.None);
									if (row.GenerationNo >= 0)
										m_rows.Add (row);
								}
								break;
							}
						}
					}
				}
			}
		}

		private class RestoreTableRowComparer : IComparer {
			public RestoreTableRowComparer () {
			}

			#region IComparer Members

			public int Compare (object a, object b) {
				RestoreTableRow o1 = a as RestoreTableRow;
				RestoreTableRow o2 = b as RestoreTableRow;
				int returnVal = 0;
				// The order is newer BackupTime first, then ascending BackupType, then ascending
				// GenerationNo. For example, two rows with equal time and type and generations 5
				// and 2 sort as 2, then 5.
				if (o1.BackupTime.Ticks > o2.BackupTime.Ticks)
					returnVal = -1;
				else if (o1.BackupTime.Ticks < o2.BackupTime.Ticks)
					returnVal = 1;
				else {
					if (o1.BackupType < o2.BackupType)
						returnVal = -1;
					else if (o1.BackupType > o2.BackupType)
						returnVal = 1;
					else {
						if (o1.GenerationNo < o2.GenerationNo)
							returnVal = -1;
						else if (o1.GenerationNo > o2.GenerationNo)
							returnVal = 1;
					}
				}
				return returnVal;
			}

			#endregion IComparer Members
		}
	}
}
