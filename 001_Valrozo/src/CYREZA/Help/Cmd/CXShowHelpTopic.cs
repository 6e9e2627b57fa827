/*
 * Opens help for one stored help attribute as a command named "cmd" plus the command ID, with its
 * text looked up in resources under that name. While DisplayTopicHelp runs, perform shows the wait
 * cursor on the application's start window. The finally block restores the default cursor even if
 * the help call throws.
 */
using System.Text;
using System.Windows.Forms;
using Valrozo.CYREZA.Utils;
using Valrozo.CYREZA.Cmd;

namespace Valrozo.CYREZA.Help.Cmd
{
    public class CXShowHelpTopic : CXGenericCommand
    {
    	private CXHelpAttribute hlpAttribute;
    	private string cmdID;

        public CXShowHelpTopic(CXHelpAttribute anAttrib, string aCmdID)
            : base()
        {
        	hlpAttribute = anAttrib;
        	cmdID = aCmdID;
            L_Init();
        }

        /** Initialize GUI widgets */
        private void L_Init()
        {
        	Name = "cmd" + cmdID;
        	Text = CXResMan.RTM.GetString(Name);
        }

        public override void perform()
        {
        	CXWinApplication.CurrentApplication.StartWindow.Cursor = Cursors.WaitCursor;
        	try
        	{
                CXWinApplication.CurrentApplication.HelpManager.DisplayTopicHelp(hlpAttribute, true);
        	}
        	finally
        	{
        		CXWinApplication.CurrentApplication.StartWindow.Cursor = Cursors.Default;
        	}
        }


    }
}
