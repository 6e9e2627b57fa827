//###########################################################
using Valrozo.CYREZA;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Help;

namespace Valrozo.Ctls.Tools.Browser
{
    /// <summary>
    /// Toolbar with backward, forward and home commands. Its enabled state follows the design page
    /// that it is synchronized with.
    /// </summary>
    public class NavigationToolBar : Valrozo.Ctls.DesPage.GenToolBar
    {
        // Ctor's
        //#####################
        public NavigationToolBar(Valrozo.Ctls.TWin.Design aDesWin)
            : base(aDesWin)
        {
            // Runs after the base constructor has already called GetCommands, so the three command
            // fields are set by this point.
            InitializeComponent();
            L_Init();
        }

        //# Overrides I_Disposable
        //######################################################################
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

        //# I N I T I A L I Z E 
        //###################################################################
        //###################################################################
        //###################################################################
        //###################################################################
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        /// <summary>
        /// 
        /// </summary>
        private void L_Init()
        {
            // HELP dummies
            bHelpDummy = false;
            if (bHelpDummy) CXWAUtil.L_Ignore(null);

            //others
            Name = "BrwsNavTB";
        }

        // OVERRIDES
        //%%%%%%%%%%%%%%%%%%%%%%%%%%%%%
        protected override CXCommandGroup GetCommands()
        {
            // Called from the base constructor, before this class's constructor body. Each command
            // receives the design window that GenTool stored.
            m_backwardCmd = new BrowserBackwardCmd(DesignWindow);
            m_forwardCmd = new BrowserForwardCmd(DesignWindow);
            m_homeCmd = new BrowserHomeCmd(DesignWindow);

            // Items are added in this order, so the strip shows backward, then forward, then home.
            CXCommandGroup hResult = new CXCommandGroup("NaviGroup", false, false);
            hResult.add(m_backwardCmd);
            hResult.add(m_forwardCmd);
            hResult.add(m_homeCmd);

            return hResult;
        }

        protected override void setHelp()
        {
            // The string must match the name of the field that carries the CXHelp attribute.
            // Renaming bHelpDummy without changing this string breaks the help lookup.
            CXWinApplication.CurrentApplication.HelpManager.setFieldHelp(this.GetType(),
                          "bHelpDummy");
        }

        public override void synchronizeWith(Valrozo.Ctls.DesPage.GenDesPage aDesPage)
        {
            // Pages that do not implement I_SimpleBrowserNavigation are skipped, and the commands
            // keep their previous enabled state.
            I_SimpleBrowserNavigation iBrws = aDesPage as I_SimpleBrowserNavigation;
            if (iBrws != null)
            {
                // Each command's enabled state is copied from the page, e.g. a page with no
                // history leaves backward and forward disabled and home enabled if HomeEnabled is
                // true.
                m_backwardCmd.setEnabled(iBrws.BackwardEnabled);
                m_forwardCmd.setEnabled(iBrws.ForwardEnabled);
                m_homeCmd.setEnabled(iBrws.HomeEnabled);
            }
        }

        //#  M E M B E R S
        //######################################################################
        //######################################################################
        //######################################################################
        //######################################################################
        [CXHelp("hfTWinDesNaviTb")]
        private bool bHelpDummy;

        /// <summary>
        /// All three are assigned only in GetCommands and are read in synchronizeWith.
        /// </summary>
        BrowserBackwardCmd m_backwardCmd;
        BrowserForwardCmd m_forwardCmd;
        BrowserHomeCmd m_homeCmd;
    }
}
