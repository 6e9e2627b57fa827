using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Help;
using static Valrozo.CYREZA.CXResMan;
using Valrozo.Ctls.DesPage.Cmd;

namespace Valrozo.Ctls.DesPage.Edit.Text.Cmd
{
	/// <summary>
	/// Command for cutting actual selected text.
	/// </summary>
	public class CutCmd : GenCmd
    {
		/// <summary>
        /// Only constructor needed
		/// </summary>
        /// <param name="aDesWin">The design window the command acts for.
        /// </param>
		public CutCmd(Ctls.TWin.Design aDesWin) : base(aDesWin) { L_Init(); }

        /// <summary>
        /// Generic and common initializer.
        /// </summary>
        private void L_Init()
        {
            Name = "cmdDPTxtEditCut";
            // The display text comes from a shared key rather than the command name, unlike the
            // start page commands.
            Text = RM.GetString("cmdEditCutTxt");
            ImageName = "imIcoCut#it#";
        }
        
        /// <summary>
        /// Performs the concrete, command specific commations to fullfill the
        /// commands purpose.
        /// </summary>
        public override void perform()
        {
            I_TextEditingPage txtPage = 
                DesignWindow.ActiveDesPage as I_TextEditingPage;
            // Nothing happens when the active page does not edit text.
            if (txtPage != null) txtPage.TextCut();
        }
	}
}
