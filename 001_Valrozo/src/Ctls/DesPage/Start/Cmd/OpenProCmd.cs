/*
 * A start-page command that asks the project handler given to its constructor to show its
 * open-project dialog, with its name, resource-based caption and icon name set at construction.
 */
namespace Valrozo.Ctls.DesPage.Start.Cmd {
    using System.Text;
    using System.Windows.Forms;

    using Valrozo.Cmd;
    using Valrozo.CYREZA;
    using Valrozo.Main;

public class OpenProCmd : ProjHndlCmd {
	public OpenProCmd(ProjHandler projHndl) : base(projHndl) {
		L_Init();
	} //Cstr()

	#region Init
	void L_Init() {
		Name = "cmdStPgOpenPro";
		Text = Valrozo.CYREZA.CXResMan.RM.GetString("tWinStPgOpenProCmdTxt");
		ImageName = "imIcoOpenFld#it#"; 
	} //L_Init()
	#endregion Init

	public override void perform() {
		ProjHandler.OpenProjectDlg();
	} //perform()
} //class OpenProCmd
} //namespace Cmd
