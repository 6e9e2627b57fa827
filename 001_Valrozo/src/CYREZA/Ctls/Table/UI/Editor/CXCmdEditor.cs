/*
 * Table cell editor that runs a command instead of editing it: when editing starts it ends the
 * edit session at once and, if the cell holds a CXGenericCommand, calls its perform method, while
 * any other cell value is ignored.
 */
using System;

using Valrozo.CYREZA.Utils;
using Valrozo.CYREZA.Cmd;

namespace Valrozo.CYREZA.Ctls.Table.UI.Editor {
	/// <summary>Editor, für Kommandos, wird emfohlen (da Textausgabe voll automatisch ist) im
	/// Filenamespace-Viewer von der Datei-XMl-Eingabe verwendet.</summary>
	public class CXCmdEditor : CXGenCellEditor {
		#region Konstruktion, Init

		public CXCmdEditor(Type aReferredType)
			: base(aReferredType) {

		}
		#endregion // Konstruktion, Init
		#region // ICXCellEditor member-Variablen

		public override bool ImmediateExec {
			get {return true;}
		}

		public override void L_Prepare(CXTableView aTableView, int aRowIndex, int aColumnIndex, CXEditingStartArgument aStartArg) {
			StopEditing();
			CXGenericCommand cmd = aTableView.L_GetValue(aRowIndex, aColumnIndex) as CXGenericCommand;
			if (cmd != null) {
				cmd.perform();
			}
		}
		#endregion // ICXCellEditor member-Variablen
	}
}
