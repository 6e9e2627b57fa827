//###########################################################
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

using Valrozo.Main;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Ctls.ToolStrip;
using Valrozo.CYREZA.Help;
using Valrozo.CYREZA.Theme;

       
namespace Valrozo.Ctls.DesPage
{
    /// <summary>
    /// 
    /// </summary>
    public class GenToolBar : GenTool
    {
        // Ctor
        //##########
        /// <summary>
        /// Ctor
        /// </summary>
        public GenToolBar(TWin.Design aDesWin)
            : base(aDesWin)
        {
            // The base constructor has already run GenTool's own setup, so DesignWindow is set
            // before this runs. L_Init calls the virtual GetCommands, so an override runs before
            // the derived class's constructor body and may only use state that GenTool's
            // constructor set, such as DesignWindow.
            InitializeComponent();
            L_Init();
        }
 

        //# Overrides I_Disposable
        //######################################################################
        /// <summary>
        /// 
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // CXUITheme.SInst is a shared instance, and its event holds a delegate to this
                // toolbar until it is removed. A new EventHandler with the same target and method
                // compares equal, so this removes the subscription made at the end of L_Init.
                CXUITheme.SInst.IconStyleChangedEvent -= new EventHandler(this.OnIconStyleChanged_Theme);
                if (components != null)
                {
                    components.Dispose();
                }
            }
            // Base disposal runs last, after the theme handler is detached and this class's
            // container is released.
            base.Dispose(disposing);
        }


        /// <summary>
        /// This is separate from GenTool's private container of the same name, and each Dispose
        /// level releases its own.
        /// </summary>
        private IContainer components = null;
        //# I N I T I A L I Z E 
        //###################################################################
        //###################################################################
        //###################################################################
        //###################################################################
        [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly",
            Justification = "For internal, windows interface based classes implement I_Disposable and IDisposable")]
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        /// <summary>
        /// 
        /// </summary>
        private void L_Init()
        {
            // TB main
            m_tsTbMain = new System.Windows.Forms.ToolStrip();
            // This one value selects the icon size, the renderer and the item group layout. It is
            // Main unless the application shows separate toolbars, and then it is SubWin.
            CXToolStripWinType eWinType = CXToolStripWinType.Main;
            if (MainForm.ShowSeparatToolBars)
            {
                eWinType = CXToolStripWinType.SubWin;
            }

            // Paired with ResumeLayout below, so docking, sizing and adding the strip cause one
            // layout pass instead of several.
            SuspendLayout();
            // 
            // tbMain
            // 
            TbMain.Dock                    = System.Windows.Forms.DockStyle.Top;
            TbMain.GripStyle = ToolStripGripStyle.Hidden;
            // Icon size and renderer both come from the theme for the chosen window type, so they
            // always match the strip's layout mode.
            TbMain.ImageScalingSize        = CXUITheme.ToolStrips.GetToolbarIconSize(eWinType);
            TbMain.Renderer                = CXUITheme.ToolStrips.GetToolStripRenderer(eWinType);

			TbMain.Click				   +=this.OnClick_tsTbMain;
            TbMain.MouseDown               +=this.OnMouseDown_tsTbMain;
            TbMain.SizeChanged             +=this.OnSizeChanged_tsTbMain;

            // 
            // GenToolBar
            // 
            Dock                           = System.Windows.Forms.DockStyle.Top;
            // The docked container is sized to the strip. OnSizeChanged_tsTbMain keeps the two
            // heights equal whenever the strip's height changes later.
            Height                         = TbMain.Height;
          
            // 
            // TBMAIN
            //
            m_ltsMainToolbar = new CXTSStripItemGroup(TbMain, null, GetCommands(), eWinType);
            // Fills the strip with items for the command group from GetCommands. In this base
            // class that group is null, and derived toolbars supply the real commands.
            m_ltsMainToolbar.BuildToolStrip(null);

            Controls.Add(TbMain);
            ResumeLayout();

            // Padding is applied only after the items exist. It is applied again whenever the
            // theme's icon style changes.
            SetItemPadding();
            // Subscribed only after the strip is fully built, so the handler never pads an empty
            // strip. Dispose removes this subscription.
            CXUITheme.SInst.IconStyleChangedEvent += new EventHandler(this.OnIconStyleChanged_Theme);
        }

        // P R O P E R T I E S
        //#############################
        internal System.Windows.Forms.ToolStrip TbMain { get { return m_tsTbMain; } }
        /// <summary>
        /// Exposes the item group that was built from GetCommands.
        /// </summary>
        internal CXTSStripItemGroup TSMainToolbar { get { return m_ltsMainToolbar; } }

        
        //###################################################################
        //###################################################################

        // O V E R R I D E S
        //#############################
        /// <summary>
        /// Overridden in derived classes
        /// </summary>
        /// <returns>null</returns>
        protected virtual CXCommandGroup GetCommands() { return null; }

        /// <summary>
        /// 
        /// </summary>
        protected virtual void setHelp()
        { }

        // Private-Helpers
        //##############################
        /// <summary>
        /// 
        /// </summary>
        private void SetItemPadding()
        {
            // The padding logic is delegated to CXTSUtil and applied to every item on the main
            // strip.
            CXTSUtil.SetItemPadding(m_tsTbMain, null);
        }

        //# EventHandler
        //#############################

        /// <summary>
        /// 
        /// </summary>
        private void OnClick_tsTbMain(object sender, EventArgs ea)
        {
            // Any click on the strip asks the toolbar to set its help. The base setHelp does
            // nothing, so only derived toolbars show field help.
            setHelp();
        }

        /// <summary>
        /// 
        /// </summary>
        private void OnMouseDown_tsTbMain(object sender, MouseEventArgs mea)
        {
            // Pressing a mouse button on the strip hands focus to the design window through
            // setInnerFocus. The tool itself is created non-selectable in GenTool.
            DesignWindow.setInnerFocus();
        }

        /// <summary>
        /// 
        /// </summary>
        private void OnSizeChanged_tsTbMain(Object sender, System.EventArgs e)
        {
            // Copies the strip's new height to the container, e.g. a strip that grows from 25 to
            // 31 pixels after an icon change makes the container 31 pixels high.
            Height = TbMain.Height;
        }

        /// <summary>
        /// 
        /// </summary>
        private void OnIconStyleChanged_Theme(object sender, EventArgs e)
        {
            // The icon style can change item sizes, so padding is recomputed for the current
            // items.
            SetItemPadding();
        }

        //#  M E M B E R S
        //##############################
        System.Windows.Forms.ToolStrip          m_tsTbMain;
        /// <summary>
        /// Built once in L_Init. The reference is kept so derived classes can reach it through
        /// TSMainToolbar.
        /// </summary>
        CXTSStripItemGroup                      m_ltsMainToolbar;
    }
}
