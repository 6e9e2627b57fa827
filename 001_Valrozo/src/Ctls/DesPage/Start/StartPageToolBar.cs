/*
 * Toolbar for the start page with a single toggle command for the news table. GetCommands nests
 * that command in a group inside the top-level group, and synchronizeWith sets its checked state
 * from the start page's NewsTableVisible. A dummy field carries the help attribute, which setHelp
 * registers by field name.
 */
using System.ComponentModel;

using Valrozo.Ctls.DesPage.Start.Cmd;
using Valrozo.Ctls.TWin;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Help;
using Valrozo.CYREZA.Theme;

namespace Valrozo.Ctls.DesPage.Start
{
    /// <summary>
    /// Summary description for StartPageToolBar.
    /// </summary>
    public class StartPageToolBar : GenToolBar
    {
        /// <summary>
        /// Exists only to carry the CXHelp attribute. setHelp refers to it by a name string, so
        /// that string must match the field name.
        /// </summary>
        [CXHelp("hfTWinDesStartTb")] private bool bHelpDummy;
        private ShowNewsTableCmd m_showNewsTableCmd;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        #region Construction

        public StartPageToolBar(Design aDesWin)
            : base(aDesWin)
        {
            InitializeComponent();
            L_Init();
        }

        #endregion

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
        }

        #endregion

        private void L_Init()
        {
            // Assigns and reads the field so it counts as used; the conditional call never runs
            // because the value is false.
            bHelpDummy = false;
            if (bHelpDummy) CXWAUtil.L_Ignore(null);
        }

        /// <summary>
        /// Creates a new ShowNewsTableCmd on every call and keeps only the latest one, which
        /// synchronizeWith updates.
        /// </summary>
        protected override CXCommandGroup GetCommands()
        {
            m_showNewsTableCmd =
                new ShowNewsTableCmd(DesignWindow);
            m_showNewsTableCmd.ToolbarGroupName = "cmdGrpDesWinStartPgView";

            CXCommandGroup newsGrp =
                new CXCommandGroup("TableNewsGrp", false, true);
            newsGrp.add(m_showNewsTableCmd);

            CXCommandGroup startGrp = new CXCommandGroup("StartPageGroup", false, false);
            startGrp.add(newsGrp);
            return startGrp;
        }

        protected override void setHelp()
        {
            CXWinApplication.CurrentApplication.HelpManager.setFieldHelp(GetType(), "bHelpDummy");
        }

        public override void synchronizeWith(GenDesPage aDesPage)
        {
            base.synchronizeWith(aDesPage);

            // Requires GetCommands to have run first. Pages that are not a StartPage leave the
            // checked state unchanged.
            if (aDesPage as StartPage is StartPage aPage) {
                m_showNewsTableCmd.Checked = aPage.NewsTableVisible;
            }
        }
    }
}
