/*
 * Provides the toolbar for the help page. It reuses the navigation toolbar's commands and appends
 * one more group holding a toggle for the status bar's visibility. GetCommands nests the base
 * command group and this info group inside a single outer group.
 */
using System.Windows.Forms;

using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Help;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA;
using Valrozo.Ctls.Tools.Browser;
using Valrozo.Ctls.TWin;

namespace Valrozo.Ctls.DesPage.Help {
    public class HelpToolBar : NavigationToolBar {
        [CXHelp("hfTWinHelpTb")]
        private bool bHelpDummy;  // Help reference Dummy

        private System.ComponentModel.IContainer components = null;

        public HelpToolBar(Design aDesWin)
            : base(aDesWin) {
            InitializeComponent();
            L_Init();
        }
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #region Component Designer generated code
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
        }
        #endregion

        private void L_Init() {
            bHelpDummy = false;
            if (bHelpDummy) {
                CXWAUtil.L_Ignore(null);
            }
            // The control name is fixed, so every instance of this toolbar carries the same Name.
            this.Name = "HelpTB";
        }
        /// <summary>
        /// A new toggle command is created on every call, starting from the current
        /// IEHelpCtl.StatBarVisible state, and the field keeps the latest one. The base group comes
        /// first, so the toggle follows the navigation commands.
        /// </summary>
        protected override CXCommandGroup GetCommands() {
            m_statBarVisCmd = new ToggleStatBarVisCmd(DesignWindow, IEHelpCtl.StatBarVisible);
            CXCommandGroup showCmds = new CXCommandGroup("InfoGroup", false, false);
            // Automatic separators are switched off for this inner group only.
            showCmds.AutomaticSeparators = false;
            showCmds.add(m_statBarVisCmd);
            
            CXCommandGroup ret = new CXCommandGroup("HelpGroup", false, false);
            ret.add(base.GetCommands());
            ret.add(showCmds);
            return ret;
        }
        ToggleStatBarVisCmd m_statBarVisCmd;
    }
}
