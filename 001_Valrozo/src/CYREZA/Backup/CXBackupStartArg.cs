/*
 * Immutable carrier for a backup's processing type and its main and sub target directory names;
 * the constructor sets all three and read-only getters expose them.
 */
using System.Windows.Forms;
using System.IO.Compression;

using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Utils;

namespace Valrozo.CYREZA.Backup {
	public class CXBackupStartArg {
		private CXBackupController.ProcessingType m_procType;
		private string m_mainTargetDirName;
		private string m_subTargetDirName;

		/// <summary>
		/// Arguments are stored exactly as given; no null or empty check is made.
		/// </summary>
		public CXBackupStartArg(CXBackupController.ProcessingType procType, string mainTargetDirName, string subTargetDirName) {
			m_procType = procType;
			m_mainTargetDirName = mainTargetDirName;
			m_subTargetDirName = subTargetDirName;
		}
		public CXBackupController.ProcessingType ProcType {
			get { return m_procType; }
		}
		public string MainTargetDirName {
			get { return m_mainTargetDirName; }
		}
		public string SubTargetDirName {
			get { return m_subTargetDirName; }
		}
	}
}
