/*
 * Toolbar for a design window that offers full-expand and full-collapse commands. GetCommands
 * creates both commands, keeps them in fields and returns them as one group, and synchronizeWith
 * enables or disables the pair together when the page can expand its elements. Help is attached
 * through the CXHelp attribute on a dummy field, which setHelp names to the application's help
 * manager.
 */
using System.Windows.Forms;
using System.ComponentModel;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Dialog.MessageBox;
using Valrozo.CYREZA.Help;

using Valrozo.Ctls.DesPage.Cmd;

namespace Valrozo.Ctls.DesPage
{
    public class DefHierarchicalElementToolBar : GenToolBar
	{
        #region Help and Initialization
        /// <summary>
        /// The field carries only the help attribute; setHelp finds it by the name "bHelpDummy", so
        /// renaming it breaks that lookup.
        /// </summary>
        [CXHelp("hfTWinDesDefHierElmTb")]
        private bool bHelpDummy;
        
        public DefHierarchicalElementToolBar(TWin.Design aDesWin)
            : base(aDesWin)
        {
            InitializeComponent();
            L_Init();
        }

        private void L_Init()
        {
            bHelpDummy = false;
            // The field is false here, so the branch never runs; the test only keeps the field
            // referenced.
            if (bHelpDummy)
                CXWAUtil.L_Ignore(null);
        }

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
        private System.ComponentModel.IContainer components = null;
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
        #region GenToolBar's functions
        protected override CXCommandGroup GetCommands()
        {
            // Stored in fields because synchronizeWith changes their enabled state later, so
            // GetCommands must run before synchronizeWith.
            m_fullExpandCmd = new FullExpandCmd(this.DesignWindow);
            m_fullCollapseCmd = new FullCollapseCmd(this.DesignWindow);
            
            CXCommandGroup newCmdGrp = new CXCommandGroup("XDefEditExpCollGrp", false, false);
            newCmdGrp.add(m_fullExpandCmd);
            newCmdGrp.add(m_fullCollapseCmd);

            return newCmdGrp;
        }

        protected override void setHelp()
        {
            Valrozo.CYREZA.CXWinApplication.CurrentApplication.HelpManager.setFieldHelp(this.GetType(), "bHelpDummy");
        }

        public override void synchronizeWith(GenDesPage aDesPage)
        {
            base.synchronizeWith(aDesPage);

            //Expand or Collapse
            I_ExpandableElementsPage  expandableDesPage = aDesPage as I_ExpandableElementsPage;
            // A page that can't expand elements leaves both commands in their previous state.
            if (expandableDesPage != null)
            {
                // Both commands share one flag, so they are always enabled or disabled together.
                bool enableExpCollAll = expandableDesPage.CanFullExpandOrCollapse();
                m_fullExpandCmd.setEnabled(enableExpCollAll);
                m_fullCollapseCmd.setEnabled(enableExpCollAll);
            }
        }

        #endregion

        private FullExpandCmd m_fullExpandCmd;
        private FullCollapseCmd m_fullCollapseCmd;
	}
}
