/*
 * Placeholder toolbar for design pages without a toolbar of their own. Its main tool strip is
 * hidden, so only a left-to-right gradient background and the field help attached through
 * bHelpDummy remain. setHelp registers that help by the field's name.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

using Valrozo.Ctls.DesPage;
using Valrozo.Ctls.DesPage.Cmd;
using Valrozo.CYREZA.Ctls.Table.UI;
using Valrozo.CYREZA.Theme;
using Valrozo.Ctls.TWin;
using Valrozo.Ctls.ImageDevice;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Help;

namespace Valrozo.Ctls.DesPage.NoneTools
{
    public class EmptyToolBar : GenToolBar
    {
        #region help field

        /// <summary>
        /// 
        /// <STNPurposes>
        /// <Purpose name="Documentation Trigger">
        /// This help 'field' triggers the local operation-based help
        /// documentation stored under this 'field'.
        /// </Purpose>
        /// </STNPurposes>
        /// </summary>
        [CXHelp("hfTWinDesTb")]
        bool bHelpDummy;
        #endregion // help field

        #region constructors + init

        public EmptyToolBar(Design aDesWin)
            : base(aDesWin)
        {
            InitializeComponent();

            L_Init();
        }
        #endregion // constructors + init

        #region designer stuff
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
        #endregion // designer stuff

        #region init

        private void L_Init()
        {
            // bHelpDummy only carries the CXHelp attribute. These lines reference the field, and
            // the guarded call does not run because the value was just set to false.
            bHelpDummy = false;
            if (bHelpDummy) CXWAUtil.L_Ignore(null);

            // Hiding TbMain leaves no tool buttons visible on this bar.
            TbMain.Visible = false;
        }
        #endregion // init


        #region help init
        protected override void setHelp()
        {   
            // Help is registered by field name. Renaming bHelpDummy therefore also requires
            // changing this string, or the hfTWinDesTb help is no longer attached.
            CXWinApplication.CurrentApplication.HelpManager.setFieldHelp(this.GetType(), "bHelpDummy");
        }
        #endregion // help init


        #region painting
        protected override void OnPaintBackground(PaintEventArgs pea)
        {
            base.OnPaintBackground(pea);

            // An angle of 0 gives a left-to-right gradient from ControlMinWin to ControlLittleWin
            // over the whole client area, drawn over the base background.
            using (LinearGradientBrush brushBack =
                new LinearGradientBrush(ClientRectangle,
                CXUITheme.Colors.ControlMinWin,
                CXUITheme.Colors.ControlLittleWin, 0f))
            {
                pea.Graphics.FillRectangle(brushBack, ClientRectangle);
            }
        }
        #endregion painting
    }
}
