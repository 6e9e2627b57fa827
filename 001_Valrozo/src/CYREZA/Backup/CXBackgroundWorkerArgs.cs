using System.ComponentModel;

namespace Valrozo.CYREZA.Backup {
	/// <summary>
	/// Datenleitung für alle Angaben für BackgroundWorker. Diese Klasse einfach um 
	/// verschiedene für die Sicherungsapplikationen nötige Angaben erweitert.
	/// </summary>
	public class CXBackgroundWorkerArgs {

		#region Membervariablen

		/// <summary>
		/// Carries one job's settings and progress between the UI thread and a worker; the fields
		/// have no synchronization, so the two sides must coordinate access.
		/// </summary>
		private BackgroundWorker	m_bgwrkProcess;
		private CXBackupController.ProcessingType m_procType;
		private string				m_mainTargetDirName;
		private string				m_subTargetDirName;
		private string				m_buIdent;
		private string				m_buDescription;
		private string[]			m_sourceDirsAndFiles;
		private string[]			m_exceptList;
		private int					m_maxGenerations;
		private int					m_maxSubGenerations;
		/// <summary>
		/// Counts and sizes are kept apart: file counts are int, byte totals are long, since byte
		/// totals can go past the int range.
		/// </summary>
		private int					m_amountTotal;
		private int					m_amountProcessed;
		private long				m_sizeTotal;
		private long				m_sizeProcessed;
		/// <summary>
		/// Culture names are passed as strings, so the worker thread can take on the caller's
		/// culture and UI language.
		/// </summary>
		private string				m_cultureInfoName;
		private string				m_uiCultureInfoName;

		#endregion Membervariablen

		#region Constructor

		/// <summary>
		/// Konstruktor.
		/// </summary>
		public CXBackgroundWorkerArgs( CXBackupController.ProcessingType procType,
									   string mainTargetDirName,
									   string subTargetDirName ) {
			// Type and target directories are fixed for the job; everything else is set through
			// properties and stays null or zero until then.
			m_procType = procType;
			m_mainTargetDirName = mainTargetDirName;
			m_subTargetDirName = subTargetDirName;
		}

		#endregion Constructor

		#region Public properties

		/// <summary>
		/// Eigentlicher Verarbeitungs-Thread, für den diese Daten gelten.
		/// </summary>
		public BackgroundWorker BackgroundWorkerProcess {
			get { return m_bgwrkProcess; } 
			set { m_bgwrkProcess = value; }
		}


		/// <summary>
		/// Typ der Verarbeitung.
		/// </summary>
		public CXBackupController.ProcessingType ProcType {
			get { return m_procType; }
		}


		/// <summary>
		/// Name des Hauptverzeichnisses für die Sicherheitskopien.
		/// </summary>
		public string MainTargetDirName {
			get { return m_mainTargetDirName; }
		}


		/// <summary>
		/// Name des Unterverzeichnisses für die Versionen unter {@link #m_mainTargetDirName} für die 
		/// aktuell gewählte Einzelsicherung.
		/// </summary>
		public string SubTargetDirName {
			get { return m_subTargetDirName; }
		}


		/// <summary>
		/// Kennung der Sicherung.
		/// </summary>
		public string BUId {
			get { return m_buIdent; }
			set { m_buIdent = value; }
		}

		public string BUDescription {
			get { return m_buDescription; }
			set { m_buDescription = value; }
		}


		/// <summary>
		/// Datei- oder Verzeichnislisten aller der Sicherung bzw. der Wiederherstellung 
		/// unterliegenden Einträgen.
		/// </summary>
		public string[] SourceDirectoriesAndFiles {
			get { return m_sourceDirsAndFiles; }
			set { m_sourceDirsAndFiles = value; }
		}


		/// <summary>
		/// Liste der nicht sicherungswürdigen Datei- und Verzeichnisnamen.
		/// </summary>
		public string[] ExceptList {
			get { return m_exceptList; }
			set { m_exceptList = value; }
		}


		/// <summary>
		/// Anzahl der generell in der Sicherung zu behaltenden Versionen bzw. Generationen.
		/// </summary>
		public int MaxGenerations {
			get { return m_maxGenerations; }
			set { m_maxGenerations = value; }
		}


		/// <summary>
		/// Anzahl der in einer Variante zu behaltenden Generationen.
		/// </summary>
		public int MaxSubGenerations {
			get { return m_maxSubGenerations; }
			set { m_maxSubGenerations = value; }
		}


		/// <summary>
		/// Gesamtanzahl der betroffenen Dateien oder Verzeichnisse
		/// </summary>
		public int AmountTotal {
			get { return m_amountTotal; }
			set { m_amountTotal = value; }
		}


		/// <summary>
		/// Anzahl der bereits verarbeiteten Dateien oder Verzeichnisse
		/// </summary>
		public int AmountProcessed {
			get { return m_amountProcessed; }
			set { m_amountProcessed = value; }
		}


		/// <summary>
		/// Gesamtgröße der zu verarbeitenden Dateien.
		/// </summary>
		public long SizeTotal {
			get { return m_sizeTotal; }
			set { m_sizeTotal = value; }
		}


		/// <summary>
		/// Menge der bereits verarbeiteten Dateibytes
		/// </summary>
		public long SizeProcessed {
			get { return m_sizeProcessed; }
			set { m_sizeProcessed = value; }
		}


		/// <summary>Thread-Zugehörige Landeseinstellung</summary>
		public string CultureInfoName {
			get { return m_cultureInfoName; } 
			set { m_cultureInfoName = value; }
		}


		/// <summary>Thread-Zugehörige Sprach-/UI-Einstellung</summary>
		public string UICultureInfoName {
			get { return m_uiCultureInfoName; }
			set { m_uiCultureInfoName = value; }
		}

		#endregion Public properties
	}
}
