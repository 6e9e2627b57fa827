using System;

namespace Valrozo.CYREZA.Cmd {
	
	/// <summary>
	/// Ereignis, welches signalasiert, daß eine Eigenschaft des Kommandos geändert wurde.
	/// </summary>
	public class CXCommandPropertyChangedEventArgs : EventArgs {
		/// <summary>
		/// Carries one change of a command property; the values are fixed at construction.
		/// </summary>
		private string m_key;
		private object m_oldValue;
		private object m_newValue;
	
		/// <summary>Konstruktor.</summary>
		/// <param name="aKey">Eindeutiger Schlüssel für die Eigenschaft.</param>
		/// <param name="anOldValue">Alter Wert.</param>
		/// <param name="aNewValue">Neuer Wert.</param>
		public CXCommandPropertyChangedEventArgs( string aKey, object anOldValue, object aNewValue ) {
			// Old and new values are stored as given and may be null.
			m_key = aKey;
			m_oldValue = anOldValue;
			m_newValue = aNewValue;
		}
	
		/// <summary>Schlüssel der geänderten Eigenschaft, eindeutig für einunddasselbe Kommando.</summary>
		public string Key {
			get { return m_key; } 
		}
	
		/// <summary>Alter Inhalt der Parameters.</summary>
		public object OldValue { 
			get { return m_oldValue; }
		}
	
		/// <summary>Neuer Inhalt der Parameters.</summary>
		public object NewValue {
			get { return m_newValue; }
		}
	}
}
