/*
 * Exception type for variable-text errors with no behaviour of its own; both constructors pass
 * their arguments straight to StnException.
 */
using Valrozo.Exc;
using Valrozo.CYREZA.Help;
using Valrozo.Model.Alias;

namespace Valrozo.Model.Text
{
	public class VarTextException : StnException
	{
		public VarTextException(string aMessage) : base(aMessage) {}
		public VarTextException(string aMessage, string anExplText, ICXHelpTopic aHelpTopic) : base(aMessage, anExplText, aHelpTopic) {}
	}
}
