/*
 * Wraps moving the current tile window of a Design window as a command. The constructor stores the
 * window and sets the name and resource text, and perform asks that window to move its current
 * tile window.
 */
namespace Valrozo.Cmd
{
    using Valrozo.Ctls.TWin;
    using Valrozo.CYREZA.Cmd;
    using static Valrozo.CYREZA.CXResMan;
    /// <summary>
    /// Summary description for DesWinMove.
    /// </summary>
    public class DesWinMove : CXGenericCommand
    {
        private Design desWin;
        public DesWinMove( Design aDesWin ) : base ()
        {
            desWin = aDesWin;

            L_Init ();
        }

        private void L_Init ()
        {
            Name = "cmdDesWinMove";
            Text = RM.GetString ("cmdDesWinMoveTxt");
        }
    	
        public override void perform()
        {
            desWin.moveCurrentTileWin ();
        }
    }
}
