/*
 * Command that runs the external CXReg.exe from the application's startup folder. It compares the
 * valid Obflck value reported by CXLkCtlr.Gclc before and after the run. If the value differs, it
 * calls SplashScreen.ValVer and refreshes the main window's TWDesign view.
 */
using System;
using System.Windows.Forms;
using Valrozo.CYREZA;
using static Valrozo.CYREZA.CXResMan;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Utils;
using Valrozo.Main;
using Valrozo.Model;


namespace Valrozo.Cmd{

	/////////////////////////////////////////////////
	// ProdRegDlgCmd
	/////////////////////////////////////////////////

	public class ProdRegDlgCmd: CXGenericCommand {

		///////////////////////////////////////////////
		// Construction/Destruction
		///////////////////////////////////////////////

		public ProdRegDlgCmd(): base() {
			L_Init();
		}
		
		
		///////////////////////////////////////////////
		// Initialisation
		
		private void L_Init() {
			Name=@"cmdProdRegDlg";
			Text=RM.GetString(@"cmdProdRegDlg");
		}
	
		
		///////////////////////////////////////////////
		// Action
		
		public override void perform() {
			string appName= CXWinApplication.CurrentApplication.Name;
			CXLkCtlr lk= new CXLkCtlr( appName);
			CXLc myGclc= lk.Gclc();
			string oldCodef=null;
			// An invalid or missing result counts as null, so gaining or losing validity also
			// counts as a change.
			if (myGclc!=null && myGclc.IsValid) {oldCodef=myGclc.Obflck;}
			string cmdPath=System.IO.Path.Combine( Application.StartupPath, @"CXReg.exe");
			CXEnvironment.StartProcess( cmdPath, true, false, true, null);
			
			myGclc= lk.Gclc();
			string newCodef=null;
			if (myGclc!=null && myGclc.IsValid) {newCodef=myGclc.Obflck;}
			
			// String != compares the text values, not the references.
			if (newCodef!=oldCodef) {
				 SplashScreen.ValVer( appName);
				 MainForm StartWin= CXWinApplication.CurrentApplication.StartWindow as MainForm;
				 if (StartWin!=null) {
					StartWin.TWDesign.Refresh();
				 }
			}
			
		}//perform
	}
}
