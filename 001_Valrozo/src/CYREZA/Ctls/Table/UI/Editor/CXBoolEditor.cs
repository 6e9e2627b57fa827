using System;

namespace Valrozo.CYREZA.Ctls.Table.UI.Editor {
	/// <summary>Ist Zellentollerant (ohne Editor funktionsfaehig), und kommt ohne
	/// TableView-EditingEnvironment aus.</summary>
	public class CXBoolEditor : CXGenCellEditor {
		/// <summary>
		/// Checkbox editor that toggles the cell value when editing starts, without an editing
		/// control.
		/// </summary>
		private bool m_checked;

		#region Konstruktion, Init

		public CXBoolEditor(Type aReferredType)
			: base(aReferredType) {
			L_Init();
		}

		private void L_Init() {
			m_checked = false;
		}
		#endregion // Konstruktion, Init

		#region // ICXCellEditor member-Variablen

		public override bool ImmediateExec {
			get {return true;}
		}

		public override object GetCellValue() {
			return m_checked;
		}

		/// <summary>
		/// Stores the negated value, so preparing flips the checkbox; a non-bool value becomes
		/// true. A null value counts as false.
		/// </summary>
		protected override void SetCellValue(object aValue) {
			bool chkboxVal = false; // vorbelegung bei fehlern mit false
			if (aValue != null && aValue.GetType() == typeof(bool))
				chkboxVal = (bool)aValue;
			m_checked = !chkboxVal;
		}

		public override void L_Prepare(CXTableView aTableView, int aRowIndex, int aColumnIndex, CXEditingStartArgument aStartArg) {
			// Reads and toggles the value, then ends editing at once so the new value is taken.
			SetCellValue(aTableView.L_GetValue(aRowIndex, aColumnIndex));
			StopEditing();
		}
		#endregion // ICXCellEditor member-Variablen
	}
}
