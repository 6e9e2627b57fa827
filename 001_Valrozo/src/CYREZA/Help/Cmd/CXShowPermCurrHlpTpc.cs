using Valrozo.CYREZA.Cmd;

namespace Valrozo.CYREZA.Help.Cmd {
    // ######################################################################################
    // ##### Implementation of class CXShowPermCurrHlpTpc                               #####
    // ######################################################################################

    /// <summary>
    /// This class implements a *generic command* for showing the current online help topic.
    /// </summary>
    public class CXShowPermCurrHlpTpc : CXGenericCommand {
        /// <summary>
        /// Constructor
        /// </summary>
        public CXShowPermCurrHlpTpc(CXHelpManager aHelpMan) {
            L_Init();
            // The check state reflects the help manager passed in only at construction time.
            Checked = aHelpMan.ContinuousHelpDisplay;
        }

        // The L_ methods do the real work for their public counterparts.
        // If one wants to call a L_ method very often, he or she should think twice.
        // If the public counterpart does nothing else than calling the L_ method,
        // the L_ methods functionality is directly implemented in the public one instead.

        private void L_Init() {
            Name = "cmdShowPCurrHlpTpc";
            Text = CXResMan.RTM.GetString("cmdShowPCurrHlpTpc");
        }

        /// <summary>
        /// The execution method of this command variant.
        /// </summary>
        public override void perform() {
            // This toggles the application's current help manager, not the one given to the
            // constructor, so the two should be the same object.
            CXWinApplication.CurrentApplication.HelpManager.ContinuousHelpDisplay = !CXWinApplication.CurrentApplication.HelpManager.ContinuousHelpDisplay;
        }

    } // End of class CXShowPermCurrHlpTpc

} // End of namespace Valrozo.CYREZA.Help.Cmd
