namespace Valrozo.Backup {
	using System;

	/// <summary>
	/// A BUProtocolMessage holds a protocol message in the BUProtocol
	///
	/// </summary>
	[Serializable()]
	public class BUProtocolMessage   {
		/// <summary>
		/// Init the proper attributes
		/// </summary>
		/// <param name="aMsgType"></param>
		/// <param name="aTimeStamp"></param>
		/// <param name="aMessage"></param>

		public BUProtocolMessage ( BUProtocol.MessageType aMsgType, System.DateTime aTimeStamp, string aMessage) 
        {
			// The message is set only here; with read-only properties it cannot change after
			// creation.
			m_msgType = aMsgType;
			m_timeStamp = aTimeStamp;
			m_message = aMessage;
		}

		///Message
		///
		///<summary>The Message type </summary>
		///<value> Message </value>
		public BUProtocol.MessageType MsgType {
			get {
				return this.m_msgType;
			}
		}

		///TimeStp
		///
		///<summary> Timestamp of the message </summary>
		///<value> TimeStp</value>
		public System.DateTime TimeStp {
			get {
				return this.m_timeStamp;
			}
		}

		///Message
		///
		///<summary> The real message text </summary>
		///<value>Message</value>
		public string Message {
			get {
				return this.m_message;
			}
		}

        /// <summary>
        /// These fields are what gets serialized, since the class is marked Serializable.
        /// </summary>
        private BUProtocol.MessageType m_msgType;
        private System.DateTime		m_timeStamp;
        private string m_message;
	}
}
