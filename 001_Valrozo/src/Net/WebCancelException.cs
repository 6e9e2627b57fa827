using System;
using System.Net;

namespace Valrozo.Net
{
	/// <summary>
	/// Exception that is to be raised after aborting the Request 
	/// like GetResponse or GetRequestStream.
	/// </summary>
	public class WebCancelException : WebException
	{
		private int m_noOfAttempts;

		/// <summary>
		/// Carries how many attempts were made before the request was cancelled.
		/// </summary>
		public WebCancelException(string aMessage, Exception anInnerException, int aNoOfAttempts) 
			: base(aMessage, anInnerException)
		{
			m_noOfAttempts = aNoOfAttempts;
		}

		public int NoOfAttempts
		{
			get { return m_noOfAttempts; }
		}

	}


}
