namespace Valrozo.CYREZA.Backup
{
	using Valrozo.CYREZA.Backup;
	
	/// <summary>
	///	A DTO containing all necessary information for a progress report action.
	/// </summary>
	public class CXProgressReport
	{
		#region ouvrage

		/// <summary>
		///		Construct an instance for a given report.
		/// </summary>
		/// <param name="reportType">The kind of the report</param>
		/// <param name="reportValue">The reported value</param>
		public CXProgressReport(ReportType reportType, object reportValue)
		{
			m_type = reportType;
			m_reportVal = reportValue;
		}		// public CXProgressReport
		#endregion

		#region properties

		public ReportType ProgressReportType
		{
			get { return (m_type); }
		}

		public object ProgressReportValue
		{
			get { return (m_reportVal); }
		}
		#endregion

		#region private members

		private ReportType m_type;
		private object m_reportVal;
		#endregion

		/// <summary>
		/// Tells which part of the progress display the report is for.
		/// </summary>
		public enum ReportType
		{
			MainText = 0,
			CurrentItemText,
			Statistics,
		}
	}
}
