using Valrozo.CYREZA.Cmd;
using Valrozo.Ctls.TWin;

namespace Valrozo.Ctls.DesPage.Cmd {
    /// <summary>
    /// Designpage based composite command. When the command ist disposed the referencer to Design is
    /// nulled too.
    /// </summary>
    public class GenCompositeCmd : CXCompositeCommand {
        #region fields
        /// <summary>
        /// This is nulled on disposal, so DesignWindow returns null after L_Dispose.
        /// </summary>
        private Design m_desWin;               // the current windows owner of the page
        #endregion fields

        #region methods
        public GenCompositeCmd(Design aDesWin) {
            m_desWin = aDesWin;
        }

        /// <summary>
        /// The disposed check lets L_Dispose be called several times. Only the first call releases
        /// the design window and the base resources.
        /// </summary>
        public override void L_Dispose() {
            if (! L_IsDisposed) {
                m_desWin = null;
                base.L_Dispose();
            }
        }
        #endregion methods

        #region properties
        internal Design DesignWindow {
            get { return m_desWin; }
        }
        #endregion properties
    }
}
