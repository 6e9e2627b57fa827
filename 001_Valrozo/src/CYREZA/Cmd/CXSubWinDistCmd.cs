/*
 * Command that, when performed, has the window tile manager given at construction show its
 * subwindow-distance dialog; its name and display text are set once when the command is built.
 */
using System.Text;
using System.Windows.Forms;

namespace Valrozo.CYREZA.Cmd
{
    /// <summary>
    /// Open a dialogue to change the subwindow-distance.
    /// </summary>
    public class CXSubWinDistCmd:CXGenericCommand
    {
        public CXSubWinDistCmd(CXWinTileManager aWinTileMan)
        {
            m_winTileMan = aWinTileMan;
            
            L_Init();
        }

        private void L_Init()
        {
            this.Name = "cmdSubWinDist";
            // The display text is looked up by resource key rather than written in code.
            this.Text = CXResMan.RTM.GetString("cmdSubWinDistTxt");
        }

        public override void perform()
        {
            m_winTileMan.ShowSubWinDistDialog();
        }

        private CXWinTileManager m_winTileMan;
    }
}
