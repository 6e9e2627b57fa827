using Valrozo.Main;
using Valrozo.CYREZA;


namespace Valrozo.Cmd.Backup
{
	/// <summary>
	/// Dieses Kommando dient zum manuelle Backup, falls möglich.
	/// </summary>
	public class ManualBackupCmd : ProjHndlCmd
	{
		/// <summary>
		/// Dieser Konstruktor gestattet die Erzeugung eines Kommandos vom
		/// Typ ManualBackupCmd.
		/// </summary>
		public ManualBackupCmd(ProjHandler projHndl)
			: base(projHndl)
		{
			L_Init();
		}
		
		/// <summary>
		/// Diese Methode initialisert das Kommando.
		/// </summary>
		private void L_Init()
		{
			Name = "cmdManualBackup";
			Text = CXResMan.RM.GetString("cmdManualBackup");
		}

		/// <summary>
		/// Diese Methode setzt den Zustand ein.
		/// </summary>
		public override void perform()
		{
			// Whether a backup is possible at the moment is decided by ProjHandler.DoManualBackup.
			ProjHandler.DoManualBackup();
		}
	}
}
