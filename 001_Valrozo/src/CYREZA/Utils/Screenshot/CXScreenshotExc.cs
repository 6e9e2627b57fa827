/*
 * Exception type for the screenshot utilities; each constructor passes its message, and optionally
 * an inner exception or an explanation text with a help topic, straight to CXStnException.
 */
using System;
using System.Runtime;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Help;

namespace Valrozo.CYREZA.Utils.Screenshot
{
	public class CXScreenshotExc : CXStnException
	{
		public CXScreenshotExc( string aMessage ) : base(aMessage)
		{
		}
		
		public CXScreenshotExc( string aMessage, Exception anInnerException ) : base(aMessage, anInnerException)
		{
		}

		public CXScreenshotExc(string aMessage, String anExplText, ICXHelpTopic aHelpTopic) : base( aMessage, anExplText, aHelpTopic)
		{
		}
	}	
}
