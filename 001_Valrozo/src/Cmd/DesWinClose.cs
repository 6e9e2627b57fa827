/*
 * Wraps closing the current tile window of a Design window as a command. The constructor keeps the
 * window and sets the command's name and its text from resources, and perform forwards to that
 * window.
 */
namespace Valrozo.Cmd
{
    using Valrozo.Ctls.TWin;
    using Valrozo.CYREZA.Cmd;
    using static Valrozo.CYREZA.CXResMan;

    /// <summary>
    /// Summary description for DesWinClose.
    /// </summary>
    public class DesWinClose : CXGenericCommand
    {
        private Design desWin;
        public DesWinClose( Design aDesWin ) : base ()
        {
            desWin = aDesWin;
            //
            L_Init ();
        }

        private void L_Init ()
        {
            Name = "cmdDesWinClose";
            Text = RM.GetString ("cmdDesWinCloseTxt");
        }
    	
        public override void perform()
        {
            desWin.closeCurrentTileWin ();
        }
    }
}
