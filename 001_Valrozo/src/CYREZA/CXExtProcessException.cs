/*
 * Signals a failure of an external process or procedure, adding no members of its own: each
 * constructor forwards to CXStnException, and the message-only form passes a null explanation and
 * help topic.
 */
using System;
using System.Runtime.Serialization;
using Valrozo.CYREZA.Help;

namespace Valrozo.CYREZA {
	/// <summary>Exception vom Typ Externer Prozess / Pocedure</summary>
	public class CXExtProcessException : CXStnException {
		public CXExtProcessException() {
		}

		public CXExtProcessException(string message, Exception innerException) : base(message, innerException) {
		}

		protected CXExtProcessException(SerializationInfo info, StreamingContext context) : base(info, context) {
		}

		public CXExtProcessException(string message)
			: this(message, null, null) {
		}

		public CXExtProcessException(string message, string explanation, ICXHelpTopic helpTopic)
			: base(message, explanation, helpTopic) {
		}
	}
}
