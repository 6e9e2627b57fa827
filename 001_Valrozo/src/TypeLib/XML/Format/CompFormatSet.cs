/*
 * Groups one display format and two header formats, title and detail, each created on first read
 * of its property with this set passed as owner. Reset and dispose are forwarded only to formats
 * that have already been created, so on a set whose properties were never read both calls do
 * nothing.
 */
namespace Valrozo.TypeLib.XML.Format
{
	public class CompFormatSet
	{
		// ========== Instance Variables ========== 

		private CompDisplayFormat
			m_displayFormat;

		private CompHeaderFormat
			m_titleFormat;

		private CompHeaderFormat
			m_detailFormat;

		// ======== Constructors ======== 

		public CompFormatSet()
		{
			L_Init();
		}

		// ======== Destructor ========

		public void L_Dispose()
		{
			// The null checks are needed because a format exists only after its property has been
			// read at least once.
			if (m_displayFormat != null)
			{
				m_displayFormat.L_Dispose();
			}
			if (m_titleFormat != null)
			{
				m_titleFormat.L_Dispose();
			}
			if (m_detailFormat != null)
			{
				m_detailFormat.L_Dispose();
			}
		}

		private void L_Init()
		{
		}

		// ========== Public Methods ========= 

		internal void L_Reset()
		{
			// Formats that were never created are skipped, so no reset creates one.
			if (m_displayFormat != null)
			{
				m_displayFormat.L_Reset();
			}
			if (m_titleFormat != null)
			{
				m_titleFormat.L_Reset();
			}
			if (m_detailFormat != null)
			{
				m_detailFormat.L_Reset();
			}
		}

		// ========== Properties ========== 

		public CompDisplayFormat DisplayFormat
		{
			get
			{
				if (m_displayFormat == null)
				{
					m_displayFormat = new CompDisplayFormat(this);
				}
				return m_displayFormat;
			}
		}

		public CompHeaderFormat TitleFormat
		{
			get
			{
				if (m_titleFormat == null)
				{
					// Title and detail share one type and differ only in the HeaderType given
					// here.
					m_titleFormat = new CompHeaderFormat(this, CompHeaderFormat.HeaderType.Title);
				}
				return m_titleFormat;
			}
		}

		public CompHeaderFormat DetailFormat
		{
			get
			{
				if (m_detailFormat == null)
				{
					m_detailFormat = new CompHeaderFormat(this, CompHeaderFormat.HeaderType.Detail);
				}
				return m_detailFormat;
			}
		}
	}
}
