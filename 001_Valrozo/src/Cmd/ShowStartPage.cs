/*
 * Command that shows the start page of the Design window it was built with. It sets its internal
 * name, takes its visible text from the resource manager and stays off the toolbar.
 */
using System.Text;

using System.Windows.Forms;

using Valrozo.Basics;
using Valrozo.Main;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Ctls;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Dialog.MessageBox;
using Valrozo.CYREZA.Globalization;
using Valrozo.CYREZA.PropStore;

using Valrozo.Ctls.TWin;

namespace Valrozo.Cmd {
    #region STN doc related commands

    public class ShowStartPage : CXGenericCommand {
        #region fields
        /// <summary>
        /// The window passed to the constructor. perform calls into it directly, so it must not be
        /// null.
        /// </summary>
        private Design desWin;
        #endregion fields

        #region methods
        public ShowStartPage(Design aDesignWindow) {
            desWin = aDesignWindow;
            L_Init();
        }

        private void L_Init() {
            Name = "cmdShowStartPage";
            // The label is looked up under "cmdShowStartPg", a different key from Name.
            Text = CXResMan.RM.GetString("cmdShowStartPg");
            ForToolbar = false;
        }

        public override void perform() {
            desWin.ShowStartPage();
        }
        #endregion methods
    }
    #endregion
}
