/*
 * A command that holds a group of sub-commands instead of doing work itself: perform is empty and
 * IsComposite always returns true. The sub-commands live in a CXCommandGroup created during
 * construction. Reading SubCommands raises SubCommandsRequestedEvent first, so subscribers can
 * update the group before it is returned, while CoreSubCommands returns the group without the
 * event. The command also carries a menu item renderer and a drop-down window, which derived
 * classes set through SetToolStripDropDown.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Valrozo.CYREZA.Ctls.Table.UI.Renderer;

namespace Valrozo.CYREZA.Cmd
{

    public class CXCompositeCommand : CXGenericCommand
    {
        public event L_SubCommandsRequestedEventHandler SubCommandsRequestedEvent;

        private CXCommandGroup subCmds;
        private bool isGrpDepend;
        private bool m_canPerform;
        private CXMenuItemRenderer m_mnuItemRend;
        private ToolStripDropDown m_tsDropDown;

        #region constructors and destructors
        public CXCompositeCommand() : base()
        {
            L_Init();
        }

        /// <summary>
        /// Runs only while L_IsDisposed is false. The sub-command group is disposed and the
        /// renderer reference dropped before the base class disposes.
        /// </summary>
        public override void L_Dispose()
        {
            if (!L_IsDisposed)
            {
                subCmds.L_Dispose();
                m_mnuItemRend = null;
                base.L_Dispose();
            }
        }

        private void L_Init()
        {
            Name = "";
            Text = "";
            // The group's text is copied from Text, which has just been set to empty. GroupText
            // reads and writes the group's own text, so it is not kept in step with Text
            // afterwards.
            subCmds = new CXCommandGroup("SubCmds", false, false);
            subCmds.Text = this.Text;
            isGrpDepend = false;
            m_canPerform = true;
            m_mnuItemRend = null;
            m_tsDropDown = null;
        }
        #endregion constructors and destructors

        #region Properties

        /// <summary>
        /// Every read raises SubCommandsRequestedEvent, so handlers run on each access, even inside
        /// loops. Use CoreSubCommands when the event must not fire.
        /// </summary>
        public CXCommandGroup SubCommands
        {
            get 
            {
                OnSubCommandsRequestedEvent();
                return subCmds;
            }
        }

        /// <summary>
        /// Returns subcommands "as is", no event will be fired.
        /// </summary>
        public CXCommandGroup CoreSubCommands
        {
            get { return subCmds; }
        }

        public CXMenuItemRenderer MenuItemRenderer
        {
            get { return m_mnuItemRend; }
            set { m_mnuItemRend = value; }
        }

        public ToolStripDropDown ToolStripDropDownWindow
        {
            get { return m_tsDropDown; }
        }

        /// <summary>
        /// Only swaps the reference. L_Dispose then disposes whichever group is held at that time.
        /// </summary>
        internal void SetSubCommands(CXCommandGroup aCmdGrp)
        {
            subCmds = aCmdGrp;
        }

        protected void SetToolStripDropDown(ToolStripDropDown aTSDropDown)
        {
            m_tsDropDown = aTSDropDown;
        }

        public string GroupText
        {
            get { return subCmds.Text; }            
            set { subCmds.Text = value; }
        }

        public bool IsGroupDepend
        {
            get { return isGrpDepend; }
            set { isGrpDepend = value; }
        }

        public bool CanDoPerform
        {
            get { return m_canPerform; }
            set { m_canPerform = value; }
        }

        public override bool IsComposite
        {
            get
            {
                return true;
            }
        }

        #endregion Properties

        /// <summary>
        /// A composite does nothing when performed. Derived commands such as CmdRecord override
        /// this.
        /// </summary>
        public override void perform()
        {
        }

        internal virtual void DoOpenedDropDownActions(Graphics aGrfx)
        {
        }

        #region Event handling

        /// <summary>
        /// The null check skips raising when nobody has subscribed. The event always carries an
        /// empty EventArgs.
        /// </summary>
        protected virtual void OnSubCommandsRequestedEvent()
        {
            if (SubCommandsRequestedEvent != null)
                SubCommandsRequestedEvent(this, new EventArgs());
        }
        #endregion Event handling
    }
}
