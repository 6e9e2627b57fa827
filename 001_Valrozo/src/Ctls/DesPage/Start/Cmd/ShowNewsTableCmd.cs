/*
 * A start-page command that flips the news table's visibility on the active design page, taking
 * its caption from resources and reusing it as its short text.
 */
namespace Valrozo.Ctls.DesPage.Start.Cmd {
    using System.Text;
    using System.Windows.Forms;

    using Valrozo.Ctls.TWin;
    using Valrozo.Ctls.DesPage;
    using Valrozo.Ctls.DesPage.Cmd;
    using Valrozo.CYREZA;

public class ShowNewsTableCmd : GenCmd {
	public ShowNewsTableCmd(Design aDesWin) : base( aDesWin ) {
		L_Init();
	} //Cstr()
	
	void L_Init() {
		Name =				"cmdDPStartShowNewsTable"; 
		Text = 				Valrozo.CYREZA.CXResMan.RM.GetString("cmdDPStartShowNewsTableTxt");
		AbbriviatedText = 	Text;
		ImageName = 		"imIcoNewsTable#it#";
	} //L_Init()
	
	public override void perform() {		
		StartPage sp = DesignWindow.ActiveDesPage as StartPage;
		
		// If the active page is not a start page, the cast gives null and the command does
		// nothing.
		if(sp != null) {
			sp.NewsTableVisible = ! sp.NewsTableVisible;
		}
	} //perform()
} //class ShowNewsTableCmd
} //namespace Cmd
