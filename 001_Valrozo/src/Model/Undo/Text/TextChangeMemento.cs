using System.Windows.Forms;

using Valrozo.CYREZA.Undo;
using Valrozo.CYREZA.Utils;
using Valrozo.CYREZA.Theme;

using Valrozo.TextEdit.Base;

namespace Valrozo.Model.Undo.Text {
	/// <summary>
	/// Derived from <c>ComponentMemento</c>, this class is used for saving text changes.
	/// </summary>
	public class TextChangeMemento : ComponentMemento {
		private int m_startIndex = -1;

		/// <summary>
		/// Constructor for the <c>TextChangeMemento</c> class.
		/// </summary>
		/// <param name="aComp">The component referenced.</param>
		public TextChangeMemento(Component aComp, int aStartIndex) : base(aComp) {
			m_startIndex = aStartIndex;
		}

		/// <summary>
		/// An action that has to be executed before an instance is NULLED. Should 
		/// be called before NULLING.
		/// </summary>
		/// <param name="aDisposeType">Describes if the object should be free to memory</param>
		public override void L_Dispose(DisposeType aDisposeType) {
			// The SelectionHolder kept in Tag is disposed with the memento, exactly once.
			if(!this.IsDiposed) {
				SelectionHolder l_SelHldr = this.Tag as SelectionHolder;
				if(l_SelHldr != null) {
					l_SelHldr.L_Dispose();
				}
				base.L_Dispose(aDisposeType);
			}
		}
		
		/// <summary>
		/// Integer with he start index of text change.
		/// </summary>
		public int StartIndex {
			get {return m_startIndex;}
		}

		/// <summary>
		/// gets the description for the memento item. (read-only)
		/// </summary>
		public override CXMementoDescription Description {
			get{
					CXMementoDescription l_ret = base.Description;
					string l_textDesc = this.GetTextDesc();
					if(l_textDesc != null){
						l_ret.Text = l_ret.Text + l_textDesc;
					}
					return l_ret;
				}
		}

		/// <summary>
		/// Tests wether given memento equals this one.
		/// </summary>
		/// <param name="aMemento">The memento to be compared with.</param>
		/// <returns>true if the given <see cref="ICXMemento"/> matches this one.</returns>
		public override bool IsSameMementoItem(ICXMemento aMemento) {			
			// Two mementos count as the same item only if the base matches and the start index is
			// equal, so edits at different positions are kept apart.
			if(!base.IsSameMementoItem(aMemento)) return false;
			TextChangeMemento l_typedMem = aMemento as TextChangeMemento;
			if(l_typedMem != null) {
				return (this.StartIndex == l_typedMem.StartIndex);
			}
			return false;
		}

		/// <summary>
		/// Passes the member values of an older by type same history item on me.
		/// </summary>
		/// <param name="aMemento">The memento item to take member values over from.</param>
		public override void SetOldStateFrom(ICXMemento aMemento) {
		}

		/// <summary>
		/// Gets a textual description of the memento item. (read-only)
		/// </summary>
		/// <returns>A textual description of the memento item.</returns>
		protected virtual string GetTextDesc() {
			// The empty string here is appended unchanged; subclasses override this to add detail
			// to the description.
			return "";
		}
	}
}
