/*
 * Command that changes the split alignment of the split window it was built with. Its label is
 * read from resources when it is created.
 */
using System.Text;
using Valrozo.Ctls.TWin;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA;

namespace Valrozo.Cmd.SplittedWin {
    public class Align : CXGenericCommand {
        #region fields

        /// <summary>
        /// perform dereferences this directly, so the constructor argument must not be null.
        /// </summary>
        private GenSplittedWin m_spltWin;
        
        #endregion fields

        #region methods

        public Align(Valrozo.Ctls.TWin.GenSplittedWin aSpltWin) {
            m_spltWin = aSpltWin;
            L_Init();
        }

        private void L_Init() {
            Name = "cmdSpltWinAlign";
            Text = CXResMan.RM.GetString("cmdDesWinSpltAlignTxt");
        }

        public override void perform() {
            m_spltWin.ToggleSplitAlignment();
        }
        #endregion methods
    }
}
