/*
 * Application exception types derived from CXStnException, whose constructors pass the message,
 * inner exception or help details straight to the base.
 */
namespace Valrozo.Exc {
    using System;

    public class StnException : Valrozo.CYREZA.CXStnException {
		public StnException (string aMessage)
			: base(aMessage) {}

		public StnException (string aMessage, Exception anInnerException)
			: base(aMessage, anInnerException) {}

		public StnException (string aMessage, string anExplText, Valrozo.CYREZA.Help.ICXHelpTopic aHelpTopic)
			: base(aMessage, anExplText, aHelpTopic) {}
	}

    /// <summary>
    /// Offers only a message constructor.
    /// </summary>
    public class SysException : StnException {
		public SysException (string aMessage)
			: base(aMessage) {}
	}
}
