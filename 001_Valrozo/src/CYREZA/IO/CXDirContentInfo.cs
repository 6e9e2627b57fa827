using Valrozo.CYREZA.Utils;

namespace Valrozo.CYREZA.IO{
	/// <summary>
	/// eine ganz einfache Datenstruktur zur Kommunikation der Verzeichnis-
	/// Struktur zwischen Oberfläche und Verzeichnisschichten
	/// </summary>
	public class CXDirContentInfo{
		/// <summary>
		/// Holds a directory's total size with its subfolder and file counts for the interface;
		/// values are stored unchecked.
		/// </summary>
		public CXDirContentInfo(long aSize, int aDirCnt, int aFileCnt){
			m_size = aSize;
			m_dirCnt = aDirCnt;
			m_fileCnt = aFileCnt;
		}
		private long m_size;
		private int m_dirCnt;
		private int m_fileCnt;
		public long Size{
			get{return m_size;}
		}
		public int DirCnt{
			get{return m_dirCnt;}
		}
		public int FileCnt{
			get{return m_fileCnt;}
		}
	}
}
