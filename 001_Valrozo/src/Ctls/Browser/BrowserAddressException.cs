/*
 * Exception created from a message alone, or from a message plus explanatory text and a help
 * topic, all passed unchanged to the StnException base.
 */
#region Using directives


using Valrozo.Exc;
using Valrozo.CYREZA.Help;

#endregion

namespace Valrozo.Ctls.Browser {
	/// <summary>
	/// Zusammenfassung für BrowserAddressException.
	/// </summary>
	public class BrowserAddressException: StnException {
		public BrowserAddressException(string aMessage): base(aMessage) {}

		public BrowserAddressException(string aMessage, string anExplText, ICXHelpTopic aHelpTopic):
			base(aMessage, anExplText, aHelpTopic) {}
	}
}	// namespace Valrozo.Ctls.Browser
