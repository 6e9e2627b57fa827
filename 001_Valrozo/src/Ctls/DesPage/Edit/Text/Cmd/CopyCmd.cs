/*
 * Text-copy command: perform forwards the copy to the design window's active page only when that
 * page implements I_TextEditingPage. For any other page, or none, it does nothing.
 */
using static Valrozo.CYREZA.CXResMan;
using Valrozo.Ctls.DesPage.Cmd;
using Valrozo.Ctls.TWin;
using Valrozo.Ctls.ImageDevice.Cmd;

namespace Valrozo.Ctls.DesPage.Edit.Text.Cmd
{
	public class CopyCmd : GenCmd 
	{
		public CopyCmd( Design aDesWin) : base( aDesWin)
		{
			L_Init();	
		}

		private void L_Init()
		{
			Name = "cmdDPTxtEditCopy";
			Text = RM.GetString( "cmdEditCopyTxt");
            ImageName = "imIcoCopy#it#";
		}
		
		public override void perform() 
		{
            I_TextEditingPage txtEditPage = 
	                (DesignWindow.ActiveDesPage as I_TextEditingPage);
            if (txtEditPage != null)
                txtEditPage.TextCopy();
		}
	}
}
