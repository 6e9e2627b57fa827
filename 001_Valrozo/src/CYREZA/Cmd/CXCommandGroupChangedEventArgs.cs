using System;

namespace Valrozo.CYREZA.Cmd {

	/// <summary>
	/// Ereignis, welches das Hinzufügen, Löschen bzw. Verschieben eines Elements signalisiert.
	/// </summary>
	public class CXCommandGroupChangedEventArgs : EventArgs {
		/// <summary>
		/// Set once at construction; describes one add, remove or move of a single group element.
		/// </summary>
		private ChangeType chaType;
		private CXCommandElement chaElement;

		/// <summary>
		/// Konstruktor.
		/// </summary>
		/// <param name="aChangeType">Art der Änderung am Element</param>
		/// <param name="aChangedElement">Dieses Element wird geändert.</param>
		public CXCommandGroupChangedEventArgs( ChangeType aChangeType, CXCommandElement aChangedElement ) {
			chaType = aChangeType;
			chaElement = aChangedElement;
		}

		/// <summary>Der Typ der ausgeführten Änderung</summary>
		public ChangeType ElementChangeType {
			get { return chaType; }
		}

		/// <summary>Das Element, für die die Änderung vorgenommen wurde</summary>
		public CXCommandElement ChangedElement {
			get { return chaElement; }
		}

		/// <summary>Art der Änderung an einem Element der Gruppe.</summary>
		public enum ChangeType {
			/// <summary>
			/// Moved means the element stays in the group but changes position.
			/// </summary>
			Added, Removed, Moved
		}
	}
}
