/*
 * A command bound to F1 that asks the current application's help manager to show help for the
 * current topic; its name, resource text, image name and both shortcut forms are set when it is
 * constructed.
 */
using System.Windows.Forms;
using System.Resources;

using Valrozo.CYREZA.Cmd;

namespace Valrozo.CYREZA.Help.Cmd
{
    public class CXShowCurrentHelpTopic : CXGenericCommand
    {
        public CXShowCurrentHelpTopic()
        {
            L_Init();
        }
        private void L_Init()
        {
            Name = "cmdShowCurrHlpTpc";
            Text = CXResMan.RTM.GetString("cmdShowCurrHlpTpc");
            ImageName = "imIcoHelp#it#";
            // The base class keeps the Shortcut value and the Keys value as separate properties,
            // so both are set to F1.
            Shortcut = Shortcut.F1;
            ShortcutKeys = Keys.F1;
        }
        public override void perform()
        {
            CXWinApplication.CurrentApplication.HelpManager.DisplayCurrentTopicHelp(true);
        }
    }
}
