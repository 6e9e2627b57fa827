/*
 * Tab strip header for a tile window that adds two control-box buttons, minimize and
 * maximize/tile, to the base tab control. The buttons, and double-clicks on the label panel or any
 * tab label, forward to the CXMultiTileWin found among the parent controls. The toggle only asks
 * that window for the opposite state. m_isMaximized, the button images and the tooltip change only
 * through SetAsFullWin and SetAsTileWin. A single click on the label panel updates the
 * application's help context.
 */
using System.Windows.Forms;
namespace Valrozo.CYREZA.Ctls.TWin {
    using System;
    using System.Windows.Forms;
    using System.Drawing;

    using Valrozo.CYREZA.Ctls.TabC;
    using Valrozo.CYREZA.Theme;

    public class CXTileWinTabControl : Valrozo.CYREZA.Ctls.TabC.CXGenTabControl {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Fixed box height in pixels, used both for layout and as the preferred control-box
        /// height.
        /// </summary>
        private const int STN_CONTROLBOX_HEIGHT = 20;
        private ToolStripButton m_tsBtnMinimize;
        private ToolStripButton m_tsBtnFullOrTile;
        private CXMultiTileWin m_mTWin;
        /// <summary>
        /// Changed only by SetAsFullWin and SetAsTileWin, never directly by the button handlers.
        /// </summary>
        private bool m_isMaximized;

        public CXTileWinTabControl(CXTabbedPanel aTabPnl)
            : base(aTabPnl) {
            InitializeComponent();
            L_Init();
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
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
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
        }
        #endregion

        /// <summary>
        /// Both buttons are created before SyncToolStripImages, which sets an image on each. The
        /// control's own height is then made equal to the box height.
        /// </summary>
        private void L_Init() {
            m_isMaximized = false;
            m_tsBtnMinimize = new ToolStripButton();
            m_tsBtnFullOrTile = new ToolStripButton();
            this.SuspendLayout();
            this.ToolbarPanel.Padding = new Padding(0);
            this.m_tsBtnMinimize.ToolTipText = CXResMan.RTM.GetString("dlgTWinMinimize");
            this.m_tsBtnMinimize.Margin = new Padding(0);
            this.m_tsBtnMinimize.Padding = new Padding(0);
            this.m_tsBtnMinimize.Alignment = ToolStripItemAlignment.Right;
            m_tsBtnMinimize.Click += new EventHandler(OnClick_tsBtnMinimize);
            this.m_tsBtnFullOrTile.ToolTipText = CXResMan.RTM.GetString("dlgTWinMaximize");
            this.m_tsBtnFullOrTile.Margin = new Padding(0);
            this.m_tsBtnFullOrTile.Padding = new Padding(0);
            this.m_tsBtnFullOrTile.Alignment = ToolStripItemAlignment.Right;
            m_tsBtnFullOrTile.Click += new EventHandler(OnClick_tsBtnFullOrTile);
            SyncToolStripImages();
            this.TabControlBox.ImageScalingSize = new System.Drawing.Size(9,9);
            this.TabControlBox.Items.AddRange(new ToolStripItem[] { m_tsBtnFullOrTile, m_tsBtnMinimize});
            // AutoSize is off so the fixed height holds, and the width is taken from the buttons'
            // preferred width.
            this.TabControlBox.AutoSize = false;
            this.TabControlBox.Padding = new Padding(0);
            this.TabControlBox.Margin = new Padding(0);
            this.TabControlBox.Top = 0;
            this.TabControlBox.Height = STN_CONTROLBOX_HEIGHT;
            this.TabControlBox.Width = TabControlBox.PreferredSize.Width;
            this.Height = TabControlBox.Height;
            this.ToolbarPanel.Visible = true;
            this.ResumeLayout();

            this.TabLabelPanel.DoubleClick += new System.EventHandler(OnDoubleClick_tabLabelArea);
            this.TabLabelPanel.Click += new System.EventHandler(OnClick_tabLabelPanel);
        }
        protected override void InitTSMainRenderer() {
            this.TabControlBox.Renderer=new CXTileWinControlBoxTSRenderer(this);
        }
        protected override void ReleaseControlBoxImages() {
            m_tsBtnMinimize.Image=null;
            m_tsBtnFullOrTile.Image=null;
        }		
        /// <summary>
        /// Picks images from three flags: hover, highlight and maximized. Minimize uses indexes 0
        /// to 3 and the other button 4 to 11. For example, hovered, highlighted and maximized gives
        /// 2 and 10, while not hovered, not highlighted and tiled gives 1 and 5.
        /// </summary>
        protected override void SyncToolStripImages() {
            if (ControlBoxInHover) {
                if (HighLighted) {
                    m_tsBtnMinimize.Image = TabStyleController.GetControlBoxImage(2);
                    if (m_isMaximized) {
                        m_tsBtnFullOrTile.Image = TabStyleController.GetControlBoxImage(10);
                    } else {
                        m_tsBtnFullOrTile.Image = TabStyleController.GetControlBoxImage(6);
                    }
                } else {
                    m_tsBtnMinimize.Image = TabStyleController.GetControlBoxImage(3);
                    if (m_isMaximized) {
                        m_tsBtnFullOrTile.Image = TabStyleController.GetControlBoxImage(11);
                    } else {
                        m_tsBtnFullOrTile.Image = TabStyleController.GetControlBoxImage(7);
                    }
                }
            } else {
                if (HighLighted) {
                    m_tsBtnMinimize.Image = TabStyleController.GetControlBoxImage(0);
                    if (m_isMaximized) {
                        m_tsBtnFullOrTile.Image = TabStyleController.GetControlBoxImage(8);
                    } else {
                        m_tsBtnFullOrTile.Image = TabStyleController.GetControlBoxImage(4);
                    }
                } else {
                    m_tsBtnMinimize.Image = TabStyleController.GetControlBoxImage(1);
                    if (m_isMaximized) {
                        m_tsBtnFullOrTile.Image = TabStyleController.GetControlBoxImage(9);
                    } else {
                        m_tsBtnFullOrTile.Image = TabStyleController.GetControlBoxImage(5);
                    }
                }
            }
        }
        protected override ICXTabStyleController GetNewTabStyleCtl() {
            return new CXTileWinTabStyleController();
        }
        protected override void SyncOnHighlightChanged(){
            SyncToolStripImages();
        }
        protected override int GetPreferredControlBoxHeight() {
            return STN_CONTROLBOX_HEIGHT;
        }
        protected override void AdjustControlBox() {
            // Stretches the box to the full height of the control.
            this.TabControlBox.Height = this.Height;
        }
        /// <summary>
        /// Each tab label gets the same double-click toggle as the label panel, and RemoveTabLabel
        /// detaches it again.
        /// </summary>
        internal override void AddTabLabel(CXTabPage tp) {
            base.AddTabLabel(tp);
            tp.TabLabel.DoubleClick += new EventHandler(OnDoubleClick_tabLabelArea);
        }
        internal override void RemoveTabLabel(CXTabPage tp) {
            base.RemoveTabLabel(tp);
            tp.TabLabel.DoubleClick -= new EventHandler(OnDoubleClick_tabLabelArea);
        }
        /// <summary>
        /// Removes only the first '&amp;': "&amp;File" becomes "File" and "a&amp;b&amp;c" becomes
        /// "ab&amp;c". Null or empty text is returned unchanged.
        /// </summary>
        protected override string PrepareToolTipText(string aText) {
            string result=aText;
            if (!String.IsNullOrEmpty(aText)) {
                int anIndex=aText.IndexOf('&');
                if (anIndex>=0)
                    result=aText.Remove(anIndex,1);
            }
            return result;
        }

        // open methods
        internal CXMultiTileWin MultiTileWin {
            // An explicitly set window takes priority. Otherwise the parent chain is searched
            // again on every read, and nothing is cached.
            get {
                if (m_mTWin==null)
                    return InnerGetMultiTileWin(this.Parent);
                else
                    return m_mTWin; 
            }
            set { m_mTWin=value; }
        }
        internal bool IsMaximized {  get { return m_isMaximized; } }
        /// <summary>
        /// Acts only on a real state change, so repeated calls do not reload the images or tooltip.
        /// </summary>
        internal void SetAsFullWin(){
            if (!IsMaximized) {
                m_isMaximized = true;
                SyncToolStripImages();
                SyncToolTipText();
            }
        }
        internal void SetAsTileWin(){
            if (IsMaximized) {
                m_isMaximized=false;
                SyncToolStripImages();
                SyncToolTipText();
            }
        }
        private void SyncToolTipText() {
            if (m_isMaximized)
                m_tsBtnFullOrTile.ToolTipText = CXResMan.RTM.GetString("dlgTWinReduce");
            else
                m_tsBtnFullOrTile.ToolTipText = CXResMan.RTM.GetString("dlgTWinMaximize");
        }
        /// <summary>
        /// Chooses the opposite of m_isMaximized. The flag itself changes later, only when
        /// SetAsFullWin or SetAsTileWin is called.
        /// </summary>
        private void ToggleMaxAndTiledState() {
            // button switches between maximized and tiled
            if (IsMaximized)
                MultiTileWin.SetTiled();
            else
                MultiTileWin.SetMaximized();
        }
        /// <summary>
        /// Recursively returns the first control, starting with aControl itself, that is a
        /// CXMultiTileWin, or null once there is no parent. aControl must not be null, so
        /// MultiTileWin needs a parent when no window has been set.
        /// </summary>
        private CXMultiTileWin InnerGetMultiTileWin(Control aControl){
            CXMultiTileWin result= aControl as CXMultiTileWin;
            if (result==null && aControl.Parent!=null)
                result=InnerGetMultiTileWin(aControl.Parent);
            return result;
        }

        # region Events
        private void OnClick_tsBtnMinimize(object sender, EventArgs e) {
            this.MultiTileWin.SetMinimized();
        }
        private void OnClick_tsBtnFullOrTile(object sender, EventArgs e) {
            ToggleMaxAndTiledState();
        }
        private void OnDoubleClick_tabLabelArea(object sender, EventArgs e) {
            ToggleMaxAndTiledState();
        }

        /// <summary>
        /// Sets the help context to the type of the current tile window, and only when both the
        /// multi tile window and a current window exist.
        /// </summary>
        private void OnClick_tabLabelPanel(object sender, System.EventArgs e) {
            if (this.MultiTileWin != null && this.MultiTileWin.CurrentTileWin != null) {
                CXWinApplication.CurrentApplication.HelpManager.setTypeHelp(this.MultiTileWin.CurrentTileWin.GetType());
            }
        }
        # endregion
    }
}
