using Valrozo.Main;
using Valrozo.CYREZA;


namespace Valrozo.Cmd.FileCmp
{
	/// <summary>
	/// Dieses Kommando dient zum Schließen des Projekts, falls offen.
	/// </summary>
	public class CloseProj : ProjHndlCmd
	{
		/// <summary>
		/// Dieser Konstruktor gestattet die Erzeugung eines Kommandos vom
		/// Typ CloseProject.
		/// </summary>
		public CloseProj(ProjHandler projHndl) : base(projHndl) 
		{
			L_Init();
		}
		
		/// <summary>
		/// Diese Methode initialisert das Kommando.
		/// </summary>
		private void L_Init()
		{
			Name = "cmdCloseProj";
			Text = CXResMan.RM.GetString("cmdCloseProjTxt");
		}

		/// <summary>
		/// Diese Methode setzt den Zustand ein.
		/// </summary>
		public override void perform()
		{
			// What happens when no project is open is left to ProjHandler.CloseProject.
			ProjHandler.CloseProject();
		}
	}	// class CloseProj : ProjHndlCmd
}	// namespace Valrozo.Cmd.FileCmp
