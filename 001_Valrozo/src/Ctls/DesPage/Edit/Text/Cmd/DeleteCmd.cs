/*
 * Defines a design-page text command whose name, label and icon are set once during construction,
 * with the label read from the resource manager.
 */
using Valrozo.CYREZA;
using Valrozo.CYREZA.Help;

using Lc = Valrozo.Ctls.DesPage.Cmd;
using LcD = Valrozo.Ctls.TWin;

namespace Valrozo.Ctls.DesPage.Edit.Text.Cmd
{
	public class DeleteCmd : Lc.GenCmd
	{
		//=============================================
        // CONSTRUCTORS
        //=============================================
        
        public DeleteCmd(LcD.Design aDesWin) : base(aDesWin)
        {
			// Runs after the base constructor has received the design window.
			L_Init();
		}

		private void L_Init()
		{
			//------------ cmd Init
			
			this.Name = "cmdDPTxtEditPaste";
			this.Text = CXResMan.RM.GetString("cmdEditDeleteTxt");
            this.ImageName = "imIcoDelete#it#";
		}

		
        //=============================================
        // INSTANCE METHODS
        //=============================================
		public override void perform()
		{
		}

	}
}
