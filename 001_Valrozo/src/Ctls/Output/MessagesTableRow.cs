/*
 * Holds one message entry for a messages table: its text, its MessageType and the local time when
 * the row was built.
 */
using System;

namespace Valrozo.Ctls.Output
{
	#region MessagesTableRow
	
	public class MessagesTableRow
	{
		#region Fields
		
		private DateTime m_creationTimeStamp;
		private MessagesTableModel.MessageType m_msgType;
		private string m_message;
		
		#endregion Fields
		
		#region Construction
		
		public MessagesTableRow(string aMessage, MessagesTableModel.MessageType aMsgType)
		{
			m_message = aMessage;
			m_msgType = aMsgType;
			this.L_Init();
		}
		
		#endregion Construction
		
		/// <summary>
		/// Only drops the text reference; Message returns null afterwards.
		/// </summary>
		internal void L_Dispose()
		{
			if (m_message != null)
			{
				m_message = null;
			}
		}
		
		private void L_Init()
		{
			// The timestamp is taken when the constructor runs, so PostedOn reflects when the row
			// was created.
			m_creationTimeStamp = DateTime.Now;
		}
		
		#region Properties
		
		public DateTime PostedOn
		{
			get
			{
				return m_creationTimeStamp;
			}
		}
		
		public MessagesTableModel.MessageType MsgType
		{
			get
			{
				return m_msgType;
			}
		}
		
		public string Message
		{
			get
			{
				return m_message;
			}
		}

		#endregion Properties
	}

	#endregion MessagesTableRow
}
