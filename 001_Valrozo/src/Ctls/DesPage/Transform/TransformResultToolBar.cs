using System;
using System.Resources;
using System.ComponentModel;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Help;
using Valrozo.Ctls;
using Valrozo.Ctls.TWin;
using Valrozo.Cmd;
using Valrozo.Cmd.FileCmp;
using Valrozo.Ctls.DesPage.VarText;
using Valrozo.Ctls.Tools.Browser;
using Valrozo.Ctls.Output;

namespace Valrozo.Ctls.DesPage.Transform
{
    /// <summary>
    /// A toolbar with navigation and transformation controls
    /// </summary>
    public class TransformResultToolBar : NavigationToolBar
    {
		#region declarations

        /// <summary>
        /// This field only carries the help attribute for indexing.
        /// </summary>
        [CXHelp( "hfTWinTransformResultTb" )]
        private Boolean bHelpDummy;  // for the online help indexer only

        private RefreshResultPageCmd m_cmdRefreshPage;
        private ToggleStatBarVisCmd m_statBarVisCmd;

        private System.ComponentModel.IContainer components = null;

        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public TransformResultToolBar( Design aDesWin )
            : base( aDesWin )
        {
            InitializeComponent();
            L_Init();
        }
        #endregion

        #region Destructor
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        #endregion // Destructor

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

        #region Internal Methods

        private void L_Init()
        {
            bHelpDummy = false;
            // Always false; the branch only gives the field a use.
            if( bHelpDummy )
            {
                CXWAUtil.L_Ignore( null );
            }
            Name = "TrnsfResTB";
        }



        #endregion // Internal Methods

        /// <summary>
        /// Gets the full set of commands to be used by this toolbar
        /// </summary>
        protected override CXCommandGroup GetCommands()
        {
            m_cmdRefreshPage = new RefreshResultPageCmd( DesignWindow );
            m_cmdRefreshPage.ToolbarGroupName = "cmdGrpDesWinTransfRefr";

            // The command starts from the page's current status-bar visibility.
            m_statBarVisCmd = new ToggleStatBarVisCmd( DesignWindow, TransformResultPage.StatBarVisible );

            // Automatic separators are turned off for the info group; the whole group is added
            // after the refresh command.
            CXCommandGroup l_infoGrp = new CXCommandGroup( "InfoGroup", false, false );
            l_infoGrp.AutomaticSeparators = false;
            l_infoGrp.add( m_statBarVisCmd );          

            CXCommandGroup l_cmdGrp = new CXCommandGroup( "TransformResultGroup", false, false );
            l_cmdGrp.add( base.GetCommands() );
            l_cmdGrp.add( m_cmdRefreshPage );
            l_cmdGrp.add( l_infoGrp );
            return l_cmdGrp;
        }
    }
}
