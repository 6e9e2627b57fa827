/*
 * Exposes six table events (cell selection change, cut, copy, paste, column-model change,
 * focus-cell change) and keeps all their subscriptions in one shared EventHandlerList instead of a
 * delegate field per event. Each event's add and remove accessors file the handler under that
 * event's own private key object, so handlers of different events stay apart even though they
 * share one list. Dispose(bool) releases that list.
 */
using System;

using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Drawing2D;

using Valrozo.CYREZA.Utils;
using Valrozo.CYREZA.Ctls.Table.UI;

namespace Valrozo.CYREZA.Ctls.Table.Model {
	/// <summary>
	/// Clasa ajutatoare pentru a permite comunicarea cu modelul de coloane folosit UI a tabelului
	/// </summary>
	public class CXTableColsListener : EventListener {

		/// <summary>
		/// Created in the constructor, and every event accessor below uses it, so it must exist
		/// before any subscription.
		/// </summary>
		private EventHandlerList eventHandlerList;
        /// <summary>
        /// Each key is a distinct new object matched by reference, which is what separates the six
        /// events inside the shared list.
        /// </summary>
        private Object oCelSelChangedEvent = new Object();
		private Object oCutOccurredEvent = new Object();
		private Object oCopyOccurredEvent = new Object();
		private Object oPasteOccurredEvent = new Object();
		private Object oColModelChangedEvent = new Object();
        private Object oFocusCellChangedEvent = new Object();

        /// <summary>
        /// Constructorul clasei
        /// </summary>
		public CXTableColsListener() {
			eventHandlerList = new EventHandlerList();
		}

		#region - Metode extinse

		/// <summary>
		/// Metoda extinsa pentru eliberarea resurselor clasei
		/// </summary>
		/// <param name="disposing"></param>
		protected virtual void Dispose(bool disposing) {
			// Disposing the list drops the handlers stored for all six events at once.
			if (eventHandlerList != null)
				eventHandlerList.Dispose();
		}

		#endregion

		#region "CXTableColsListener's event handler methods..."

        public event CXCellSelectionChangedEventHandler CellSelChangedEvent {
            // AddHandler combines the new delegate with any already stored under this key, and
            // RemoveHandler takes out one matching delegate and keeps the rest.
            add { this.eventHandlerList.AddHandler(this.oCelSelChangedEvent, value); }
            remove { this.eventHandlerList.RemoveHandler(this.oCelSelChangedEvent, value); }
        }

		public event EventHandler CutOccurredEvent {
			add    { this.eventHandlerList.AddHandler(this.oCutOccurredEvent, value); }
			remove { this.eventHandlerList.RemoveHandler(this.oCutOccurredEvent, value); }
		}

		public event EventHandler CopyOccurredEvent {
			add    { this.eventHandlerList.AddHandler(this.oCopyOccurredEvent, value); }
			remove { this.eventHandlerList.RemoveHandler(this.oCopyOccurredEvent, value); }
		}
		
		public event EventHandler PasteOccurredEvent {
			add    { this.eventHandlerList.AddHandler(this.oPasteOccurredEvent, value); }
			remove { this.eventHandlerList.RemoveHandler(this.oPasteOccurredEvent, value); }
		}

		public event CXColModelChangedEventHandler ColModelChangedEvent {
			add    { this.eventHandlerList.AddHandler(this.oColModelChangedEvent, value); }
			remove { this.eventHandlerList.RemoveHandler(this.oColModelChangedEvent, value); }
		}

		public event CXCellChangedEventHandler FocusCellChangedEvent {
			add    { this.eventHandlerList.AddHandler(this.oFocusCellChangedEvent, value); }
			remove { this.eventHandlerList.RemoveHandler(this.oFocusCellChangedEvent, value); }
		}

		#endregion
	}
}
