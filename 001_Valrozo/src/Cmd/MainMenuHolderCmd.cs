/*
 * A toolbar command that shows a drop-down button with no arrow and does nothing when performed.
 * Its drop-down menu is built lazily, the first time it opens while empty. The items come from the
 * main form's main-menu command group, followed by a command that shows the main menu again. The
 * resulting item group is kept in a field so that L_Dispose can release it.
 */
namespace Valrozo.Cmd
{
    using System;
    using System.Collections;
    using System.Windows.Forms;
    //
    using Valrozo.CYREZA;
    using Valrozo.CYREZA.Cmd;
    using Valrozo.CYREZA.Ctls.ToolStrip;
    using static Valrozo.CYREZA.CXResMan;
    //
    using Valrozo.Main;

    /// <summary>
    /// Summary description for MainMenuHolderCmd.
    /// </summary>
    public class MainMenuHolderCmd : CXExpandedCommand
    {
        /// <summary>
        /// Item group that fills the drop-down. It is null until the first successful opening and
        /// null again after dispose.
        /// </summary>
        private CXTSStripItemGroup m_ctsItGrpMainMenu;
        public MainMenuHolderCmd() : base ()
        {
            L_Init();
        }

        /// <summary>
        /// The L_IsDisposed guard makes repeated calls harmless. The item group is released before
        /// the base command.
        /// </summary>
        public override void L_Dispose()
        {
            if (!L_IsDisposed)
            {
                if (m_ctsItGrpMainMenu != null)
                {
                    m_ctsItGrpMainMenu.L_Dispose();
                    m_ctsItGrpMainMenu = null;
                }
                base.L_Dispose();
            }
        }

        #region private interface

        private void L_Init()
        {
            Name = "cmdTBMainMenuHld";
            Text = RM.GetString ("cmdTBMainMenuHldTxt");
            ShortDesc = RM.GetString ("cmdTBMainMenuHldTTT");
            ImageName = "imIcoMenu#it#";
            VisibleOnTBChangeable = false;
            //
            ChaTBVisibilityOnEnabled = true;
            //
            InitToolStripItem();
        }
        #region ToolStipItem

        private void InitToolStripItem()
        {
            ToolStripDropDownButton btn = new ToolStripDropDownButton();
            btn.ShowDropDownArrow = false;
            //
            ToolStripDropDownMenu ddMenu = btn.DropDown as ToolStripDropDownMenu;
            // The cast yields null if DropDown is not a ToolStripDropDownMenu, and then the menu
            // options are left at their defaults.
            if (ddMenu != null)
            {
                ddMenu.ShowImageMargin = false;
                ddMenu.ShowItemToolTips = false;
            }
            //
            btn.DropDownOpening += new EventHandler(OnDropDownOpening_tsItem);
            SetToolStripItem(btn);
        }

        private void InitDropDownMenu ()
        {
            MainForm mainForm = CXWinApplication.CurrentApplication.StartWindow as MainForm;
            // If the start window is not a MainForm, nothing is built and the drop-down stays
            // empty. The next opening then tries again.
            if (mainForm != null)
            {
                CXCommandGroup ddMenuItGrp = new CXCommandGroup ("EnhancedMainMnu", false, false);
                // order is important
                // add default anyway
                ddMenuItGrp.add(mainForm.CTSItemGrpMainMenu.CmdGroup);
                ddMenuItGrp.add(new ToggleMainMenuCmd(ToggleMainMenuCmd.ToggleMode.Show));
                //
                //Create ToolStripItemGroup
                m_ctsItGrpMainMenu = new CXTSStripItemGroup(TSDDButton.DropDown, null, ddMenuItGrp, CXToolStripWinType.Main);
                // A one-element list holding the main form's FileHideMainMnuGrp, handed to
                // BuildToolStrip together with the group.
                ArrayList ddCommands = new ArrayList(1);
                ddCommands.Add (mainForm.FileHideMainMnuGrp);
				
                m_ctsItGrpMainMenu.BuildToolStrip (ddCommands);
            }
        }

        #endregion //ToolStipItem
        #endregion

        public override void perform ()
        {
            //nothing make sence here!
        }

        #region DropItems
        private ToolStripDropDownButton TSDDButton
        {
            get
            {
                return ToolStripItem as ToolStripDropDownButton;
            }
        }

        private void OnDropDownOpening_tsItem(object sender, EventArgs e)
        {
            // An empty drop-down means the menu has not been built yet, so building runs only
            // while no items exist.
            if (TSDDButton.DropDownItems.Count == 0)
            {
                InitDropDownMenu();
            }
        }
        #endregion
    }
}
