using Valrozo.Exc;
using Valrozo.CYREZA.Help;

namespace Valrozo.Model.Exc
{
	/// <summary>
	/// Thrown if one or more components are blocked on modification
	/// from other components.
	/// </summary>
	public class PropChaException : StnException
	{
		/// <summary>
		/// Used when the changed components are blocked by other components, as described above.
		/// </summary>
		public PropChaException(string aMessage) : base(aMessage)
		{
		}

		/// <summary>
		/// Constructs a message box for the end user with a message plus an explenation text etc.
		/// </summary>
		/// <param name="aMessage">The message.</param>
		/// <param name="anExplText">A additional explenation text or null.</param>
		/// <param name="aHelpTopic">The appropriate help topic, shown by the [HELP] button or context menu.</param>
		public PropChaException(string aMessage, string anExplText, ICXHelpTopic aHelpTopic) : base(aMessage, anExplText, aHelpTopic)
		{
		}
	}
}
