/*
 * Tile window that hosts the design page's component-box collection and registers itself on it as
 * TWinComponentBox. Its preferred multi-tile window name is the fixed PREFERRED_MULTITILEWIN_NAME.
 * Entering it clears the project's selected components.
 */
using System;
using System.Text;
using System.Windows.Forms;

using Valrozo.CYREZA.Ctls.TWin;
using CXResMan = Valrozo.CYREZA.CXResMan;
using Valrozo.Main;
using Valrozo.CYREZA.Help;

namespace Valrozo.Ctls.TWin {
    [CXHelp("htTWinCompBox")]
    public class CompBox : CXGenTileWin {
        private static string PREFERRED_MULTITILEWIN_NAME = "L_FFNN";

        private System.ComponentModel.IContainer components = null;

        public CompBox(DesPage.CompBoxes aCompBoxColl) {
            InitializeComponent();
            L_Init();
            Controls.Add(aCompBoxColl);
            // The back reference lets the collection reach the tile window that contains it.
            aCompBoxColl.TWinComponentBox = this;
        }

        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
        }

        private void L_Init() {
            Name = "twCompBox";
            Text = CXResMan.RM.GetString("tWinCompBoxTitle");
            ImageName = "imIcoCompBox#it#";
        }

        public override string preferredMultiTileWinName() { return PREFERRED_MULTITILEWIN_NAME; }

        public override void  setInnerFocus() {
            base.setInnerFocus();
        }

		protected override void OnEnter(EventArgs e) {
			base.OnEnter(e);

			// Moving focus into the component box drops the current component selection.
			ProjHandler.Inst.SelectedComponents.Clear();
		}
    }
}
