/*
 * Command that asks the design window's active page to create a new translation when that page is
 * a GlobalizeEditor, and does nothing for any other page. L_Init sets its name, localized full and
 * short texts, image and toolbar group.
 */
using Valrozo.Ctls.TWin;
using Valrozo.CYREZA;

namespace Valrozo.Ctls.DesPage.Edit.Globalization.Cmd
{
	public class NewTranslationCmd : Ctls.DesPage.Cmd.GenCmd
	{
        public NewTranslationCmd(Design aDesWin)
            : base(aDesWin)
        {
            L_Init();
        }
        private void L_Init()
        {
            Name = "cmdDPGlobNewTransl";
            this.Text = CXResMan.RM.GetString("cmdDPGlobNewTranslTxt");
            this.AbbriviatedText = CXResMan.RM.GetString("cmdDPGlobNewTranslTxtAbb");
            ImageName = "imIcoLangDictNewEntry#it#";
            ToolbarGroupName = "cmdGrpDesWinGlobEdit";
        }
        public override void perform()
        {
            GlobalizeEditor globEdit = DesignWindow.ActiveDesPage as GlobalizeEditor;
            if (globEdit != null)
                globEdit.CreateNewTranslation();
        }
    }
}
