using System;

namespace Valrozo.CYREZA.Help
{
	/// <summary>
	/// Event data for a change of the current help topic.
	/// </summary>
	public class CXHelpTopicChangedEventArgs : EventArgs
	{
		private ICXHelpTopic m_helpTopic;

		/// <summary>
		/// The topic that has just become current.
		/// </summary>
		public CXHelpTopicChangedEventArgs(ICXHelpTopic aHelpTopic)
		{
			m_helpTopic = aHelpTopic;
		}

		public ICXHelpTopic HelpTopic
		{
			get {	return m_helpTopic;	}
		}
	}
}
