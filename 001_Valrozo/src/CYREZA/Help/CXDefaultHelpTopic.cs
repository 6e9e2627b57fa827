/*
 * Immutable help topic that stores the ID, title, description and URL given to its constructor and
 * returns them unchanged through its ICXHelpTopic accessors.
 */
namespace Valrozo.CYREZA.Help {
	public class CXDefaultHelpTopic : ICXHelpTopic {
		private string m_helpID;
		private string m_title;
		private string m_description;
		private string m_url;

		public CXDefaultHelpTopic(string aHelpID, string aTitle, string aDescription,
			string aUrl) {
			m_helpID = aHelpID;
			m_title = aTitle;
			m_description = aDescription;
			m_url = aUrl;
		}

		public string HelpID {
			get { return m_helpID; }
		}

		public string GetTitle() {
			return m_title;
		}

		public string GetDescription() {
			return m_description;
		}

		public string GetUrl() {
			return m_url;
		}
	}
}
