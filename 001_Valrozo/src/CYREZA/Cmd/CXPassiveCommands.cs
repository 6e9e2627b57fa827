namespace Valrozo.CYREZA.Cmd {
	#region Klasse CXPassiveCommand

	/// <summary>
	/// Command, welches für eine Toolbar zwar in Betracht kommen kann, aber eigentlich nur einen 
	/// Rahmen bildet und immer disabled ist.
	/// </summary>
	public class CXPassiveCommand : CXGenericCommand{

		/// <summary>Konstruktor.</summary>
		public CXPassiveCommand() {
			// Every passive command starts disabled, so toolbars show it greyed out.
			L_Init();
		}

		private void L_Init() {
			// Dieses Kommando ist immer deaktiviert.
			setEnabled( false );
		}

		/// <summary>Führt nichts aus.</summary>
		public override void perform() {}
	}

	#endregion Klasse CXPassiveCommand

	#region Klasse CXCategoryCommand

	/// <summary>
	/// Command für die Anzeige einer Kategorie. Dieses wiederum führt nichts aus.
	/// </summary>
	public class CXCategoryCommand : CXPassiveCommand {

		/// <summary>Konstruktor.</summary>
		public CXCategoryCommand() {
			// The base constructor has already disabled the command, so only the name is set here.
			L_Init();
		}

		/// <summary>
		/// Initialisierung.
		/// </summary>
		private void L_Init() {
			Name = "cmdCategory";
		}

		/// <summary>Führt nichts aus.</summary>
		public override void perform() {
		}	
	}

	#endregion Klasse CXCategoryCommand
}
