using System;
using System.Text;
using Valrozo.CYREZA.Undo;

namespace Valrozo.Model.Undo.Text {
	public class InsertMemento : TextChangeMemento {
		private string							m_text;
		
		public InsertMemento(Component aComp, int aStartIndex, string aText) : base(aComp, aStartIndex) {
			m_text	= aText;
		}

		#region Disposable implementation

		public override void L_Dispose (Valrozo.CYREZA.Undo.DisposeType aDisposeType) {
			if (!IsDiposed) {
				base.L_Dispose(aDisposeType);
				m_text	= null;
			}
		}

		#endregion
		#region ICXMemento Members

		public string Text {
			get	{
				return m_text;
			}
		}

		/// <summary>
		/// Two insert mementos match only if the base matches and the inserted text is equal.
		/// </summary>
		public override bool IsSameMementoItem(ICXMemento aMemento) {
			if (!base.IsSameMementoItem(aMemento)) {
				return false;
			}
			InsertMemento lOther	= aMemento as InsertMemento;
			if (lOther != null) {
				return Text.Equals(lOther.Text);
			}
			return false;
		}

		/// <summary>
		/// DescText is formatted with the start index as {0} and the inserted text as {1}.
		/// </summary>
		protected override string GetTextDesc() {
			return string.Format(DescText, StartIndex, m_text);
		}

		private static string sm_descText = null;
		private string DescText {
			get {
				// The resource string is looked up once and shared by all instances.
				if (sm_descText == null) {
					sm_descText	= Valrozo.CYREZA.CXResMan.RM.GetString("cmdUnRedoTextInsert");
				}
				return sm_descText;
			}
		}
		#endregion
	}
}
