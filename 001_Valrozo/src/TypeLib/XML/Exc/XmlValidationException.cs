using System;
using System.Text;
using Valrozo.Exc;

namespace Valrozo.TypeLib.XML.Exc
{
	/// <summary>
	/// Exception that collects one or more XML validation errors.
	/// </summary>
	public class XmlValidationException : StnException
	{
		private int   m_errCnt;
		private string m_message;
		private int m_newStartIndex;

		/// <summary>
		/// Starts with one error; the new start index is -1, which means none has been given.
		/// </summary>
		public XmlValidationException(string aMessage) : base(aMessage)
		{
			m_errCnt	= 1;
			m_message	= aMessage;
			m_newStartIndex = -1;
		}

		public XmlValidationException(string aMessage, int aStartIndex) : this(aMessage)
		{
			m_newStartIndex = aStartIndex;
		}


		/// <summary>
		/// gets the message of this Exception.
		/// </summary>
		public override string Message
		{
			get
			{
				return m_message;
			}
		}

		/// <summary>
		/// returns the number of active errors including this one.
		/// </summary>
		public int ErrorCount
		{
			get
			{
				return m_errCnt;
			}
		}

		/// <summary>
		/// if an occurence of a validation exception is different from the original parsed index, this member gets specified.
		/// </summary>
		public int NewStartIndex
		{
			set
			{
				m_newStartIndex = value;
			}
			get
			{
				return m_newStartIndex;
			}
		}
		/// <summary>
		/// indicates whether a new start index has been specified.
		/// </summary>
		public bool HasNewStartIndex
		{
			get
			{
				return m_newStartIndex != -1;
			}
		}

		/// <summary>
		/// adds a error message to the list of errors.
		/// </summary>
		/// <param name="e">the next validation exception that occured.</param>
		/// <returns>the number of active errors including this one.</returns>
		public int AddError(Exception e)
		{
			// Each further error is appended after a blank line, so Message holds the text of
			// every collected error in order.
			StringBuilder buildMsg = new StringBuilder(m_message);
			buildMsg.Append("\n\n");
			buildMsg.Append(e.Message);

			m_message = buildMsg.ToString();
			m_errCnt ++;

			XmlValidationException ve = e as XmlValidationException;
			// A later index given by a merged validation exception replaces the stored one; -1
			// never overwrites it.
			if( ve !=null && ve.NewStartIndex != -1 )
				m_newStartIndex = ve.NewStartIndex;

			return m_errCnt;
		}
	}
}
