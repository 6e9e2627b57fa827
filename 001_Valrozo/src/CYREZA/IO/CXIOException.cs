/*
 * Exception for input/output errors that passes a message, and optionally an explanation text and
 * a help topic, straight to the base exception.
 */
using Valrozo.CYREZA;
using Valrozo.CYREZA.Help;

namespace Valrozo.CYREZA.IO
{
	/// <summary>
	/// Summary description for CXIOException.
	/// </summary>
	public class CXIOException : CXStnException
	{
		public CXIOException(string aMessage) : base(aMessage) {}
		public CXIOException(string aMessage, string anExplText, ICXHelpTopic aHelpTopic)
			: base(aMessage, anExplText, aHelpTopic) {}
	}
}
