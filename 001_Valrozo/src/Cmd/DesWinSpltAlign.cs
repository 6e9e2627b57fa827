/*
 * Wraps toggling the split alignment of a Design window as a command. The constructor keeps the
 * window, sets a literal name and takes the text from resources, and perform calls the toggle on
 * the stored window.
 */
namespace Valrozo.Cmd
{
    using Valrozo.Ctls.TWin;
    using Valrozo.CYREZA.Cmd;
    using static Valrozo.CYREZA.CXResMan;
    //
    //
    /// <summary>
    /// Summary description for DesWinSpltAlign.
    /// </summary>
    public class DesWinSpltAlign : CXGenericCommand
    {
        private Design desWin;
        public DesWinSpltAlign( Design aDesWin ) : base ()
        {
            desWin = aDesWin;

            L_Init ();
        }

        private void L_Init ()
        {
            Name = "cmdDesWinClose";
            Text = RM.GetString ("cmdDesWinSpltAlignTxt");
        }
    	
        public override void perform()
        {
            desWin.toggleSplitAlignment();
        }
    }
}
