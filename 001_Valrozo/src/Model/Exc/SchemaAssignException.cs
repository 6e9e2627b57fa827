/*
 * Passes message, explanation and help topic to the base exception and keeps the component whose
 * schema assignment failed.
 */
namespace Valrozo.Model.Exc {
	public class SchemaAssignException : Valrozo.Exc.StnException {
		private Component			m_errorComponent;
		public SchemaAssignException (string aMessage, string anExplText, Valrozo.CYREZA.Help.ICXHelpTopic aHelpTopic, Component aComp) : base(aMessage, anExplText, aHelpTopic) {
			m_errorComponent	= aComp;
		}

		public Component ErrorComponent {
			get {
				return m_errorComponent;
			}
		}
	}
}
