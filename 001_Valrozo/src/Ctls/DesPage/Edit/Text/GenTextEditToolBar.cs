using System.ComponentModel;
using Valrozo.Ctls.DesPage.Cmd;
using Valrozo.Ctls.DesPage.Edit.Text.Cmd;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Ctls;
using Valrozo.CYREZA.Help;

namespace Valrozo.Ctls.DesPage.Edit.Text
{
    /// <summary>
    /// Toolbar holding the general text editing commands.
    /// </summary>
    public class GenTextEditToolBar : GenToolBar
    {
        /// <summary>
        /// Only the attribute matters: setHelp registers help through this field's name, so the
        /// field must keep that name.
        /// </summary>
        [CXHelp("hfTWinGenTextEditTb")]
        private bool bHelpDummy;

        // commands
        private SearchReplaceCmd m_searchReplaceCmd;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Only constructor needed.
        /// </summary>
        public GenTextEditToolBar(Ctls.TWin.Design aDesWin) : base(aDesWin)
        {
            InitializeComponent();
            L_Init();
        }

        /// <summary>
        /// Clean up class instance.
        /// </summary>
        /// <param name="disposing">Indicating, whether components are already 
        /// disposed</param>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Necessary for designer.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        /// <summary>
        /// Generic and common initializer.
        /// </summary>
        private void L_Init()
        {
            bHelpDummy = false;
            // This only reads the field so it counts as used; bHelpDummy is always false here, so
            // the call never runs.
            if (bHelpDummy) CXWAUtil.L_Ignore(null);
        }

        /// <summary>
        /// Gets the commands which are to put into the toolbar.
        /// </summary>
        /// <returns>Returns all commands put into toolbar.</returns>
        protected override CXCommandGroup GetCommands()
        {
            // The search command is kept in a field so derived toolbars and later updates can
            // reach it.
            CXCommandGroup retCmds = 
                new CXCommandGroup("GenTextEditGroup", false, false);
            m_searchReplaceCmd = 
                new SearchReplaceCmd(DesignWindow);
            m_searchReplaceCmd.ToolbarGroupName = 
                "cmdGrpDesWinTxtEdSearch";

            retCmds.add(m_searchReplaceCmd);

            return retCmds;
        }

        /// <summary>
        /// Sets the help for the widget.
        /// </summary>
        protected override void setHelp()
        {
            // The field name must match the bHelpDummy field that carries the help attribute.
            CXWinApplication.CurrentApplication.HelpManager.setFieldHelp
                (this.GetType(), "bHelpDummy");
        }

        /// <summary>
        /// Called when page has been activated, updates toolbar.
        /// </summary>
        /// <param name="aDesPage">The actual design page.</param>
        /// <see>Valrozo.Ctls.DesPage.IDesPageSynchronizeable</see>
        public override void synchronizeWith(GenDesPage aDesPage)
        {
            base.synchronizeWith (aDesPage);
        }
    }
}
