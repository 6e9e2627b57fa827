/*
 * Status strip with three labels: a stretching message label with an image, a save-state label,
 * and a quick-table-selection label. The save-state label shows a red light for a dirty project
 * and a green one for a clean project, next to the last save time. L_Init subscribes to the
 * project handler, to fast-selection changes and to icon-style changes. On a project switch, the
 * dirty-state handler moves from the old project to the new one. A double click on the selection
 * label only flips the global flag, and the label itself is refreshed by the change event that
 * follows.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Valrozo.Model;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Help;
using Valrozo.CYREZA.Ctls.TWin;
using Valrozo.Main;

namespace Valrozo.Ctls.Main {
	/// <summary>
	/// Summary description for CStatusStrip.
	/// </summary>
	[CXHelp("htMainWinStatusBar")]
	public class CStatusStrip : StatusStrip 	{

		#region  --------------------  private constants  --------------------
		
		/// <summary>
		/// Left and right padding, in pixels, applied to every label.
		/// </summary>
		private const int  STN_ITEM_PADDING = 10;
		
		#endregion
		
		#region  --------------------  private fields  --------------------

		private ToolStripStatusLabel m_tsLblStatTxt;
		/// <summary>
		/// The name is kept, not the image, so InitStatusInfoImage can load it again at the new
		/// size after an icon style change.
		/// </summary>
		private string   m_statusInfoImageName;
		
		[CXHelp("hfMainWinStatBSaveState")]
		private ToolStripStatusLabel m_tsLblSaveState;
		private Image 	m_imRedLight;
		private Image 	m_imGreenLight;
		
		[CXHelp("hfMainWinStatBQSelect")]
		private ToolStripStatusLabel m_tsLblQTableSelect;
		private string  m_txtQSelectOn;
		private string  m_txtQSelectOff;
		private Image   m_imQSelectOn;
		private Image   m_imQSelectOff;
		
		private System.ComponentModel.Container components = null;
		
		#endregion

		#region  --------------------  constructors and destructors  --------------------

		public CStatusStrip() {
			InitializeComponent();
			
			L_Init();
		}
		
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region ZZStnD zStandardMethods
		
		#region  --------------------  initializing  --------------------
		
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
		}
		
		/// <summary>
		/// Images and texts are loaded before the labels are built, and SetStatusInfo(null) needs
		/// m_tsLblStatTxt to exist already.
		/// </summary>
		private void L_Init() {
			m_statusInfoImageName = null;
			InitStatusImages();
			m_txtQSelectOn = CXResMan.RM.GetString("ctlMStatBQSelectOn");
			m_txtQSelectOff = CXResMan.RM.GetString("ctlMStatBQSelectOff");

			m_tsLblStatTxt  = new ToolStripStatusLabel();
			m_tsLblSaveState = new ToolStripStatusLabel();
			m_tsLblQTableSelect = new ToolStripStatusLabel();

			this.SuspendLayout();
			//
			// m_tsLblStatTxt
			//
			m_tsLblStatTxt.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
			m_tsLblStatTxt.ImageScaling = ToolStripItemImageScaling.None;
			// Spring makes this label take all remaining width, which pushes the other two labels
			// to the right edge.
			m_tsLblStatTxt.Spring       = true;
			m_tsLblStatTxt.Padding = new Padding(STN_ITEM_PADDING, 0, STN_ITEM_PADDING, 0);
			m_tsLblStatTxt.ImageAlign = ContentAlignment.MiddleLeft;
			m_tsLblStatTxt.TextAlign  = ContentAlignment.MiddleLeft;
			SetStatusInfo(null);
			
			//
			// m_tsLblSaveState
			//
			m_tsLblSaveState.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
			m_tsLblSaveState.ImageScaling = ToolStripItemImageScaling.None;
			m_tsLblSaveState.BorderSides  = ToolStripStatusLabelBorderSides.Left;
			m_tsLblSaveState.Padding = new Padding(STN_ITEM_PADDING, 0, STN_ITEM_PADDING, 0);
			m_tsLblSaveState.Text	=	"";
			m_tsLblSaveState.ToolTipText = CXResMan.RM.GetString("ctlStSaveStateHint");
			m_tsLblSaveState.Click += new EventHandler(OnClick_tsLblSaveState);
			
			//
			// m_tsLblQTableSelect
			//
			m_tsLblQTableSelect.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
			m_tsLblQTableSelect.ImageScaling = ToolStripItemImageScaling.None;
			m_tsLblQTableSelect.BorderSides  = ToolStripStatusLabelBorderSides.Left;
			m_tsLblQTableSelect.DoubleClickEnabled = true;
			m_tsLblQTableSelect.Padding = new Padding(STN_ITEM_PADDING, 0, STN_ITEM_PADDING, 0);
			m_tsLblQTableSelect.Text	=	"";
			m_tsLblQTableSelect.ToolTipText = CXResMan.RM.GetString("ctlStBarQTblSelHint");
			m_tsLblQTableSelect.DoubleClick += new EventHandler(OnDblClick_QTableSelect);
			m_tsLblQTableSelect.Click += new EventHandler(OnClick_QSelect);

			// General
			ShowItemToolTips = true;
			// The order here is the left-to-right order on the strip.
			this.Items.AddRange(new ToolStripItem[] {
				m_tsLblStatTxt,
				m_tsLblSaveState,
				m_tsLblQTableSelect});

			this.ResumeLayout(false);
			ProjHandler.Inst.ProjectChangedEvent += new ProjectChangedEventHandler(OnProjChanged_ProjHandler);
			CXSystemDesign.Inst.TblModeFastSelectionChangedEvent += new System.EventHandler(OnTblModeFastSelCha_SysDes);
			Valrozo.CYREZA.Theme.CXUITheme.SInst.IconStyleChangedEvent += new EventHandler(OnIconStyleChanged_SysDes);
		}
		
		private void InitStatusImages() {
			m_imRedLight	= CXSystemDesign.GetStandardSizeImage("imIcoStatRed10x10#it#");
			m_imGreenLight	= CXSystemDesign.GetStandardSizeImage("imIcoStatGreen10x10#it#");
			m_imQSelectOn   = CXSystemDesign.GetStandardSizeImage("imIcoQSelectOn14x14#it#");
			m_imQSelectOff  = CXSystemDesign.GetStandardSizeImage("imIcoQSelectOff14x14#it#");
		}
		#endregion
		
		#region  --------------------  accessors  --------------------
	
		private void InitStatusInfoImage() {
			m_tsLblStatTxt.Image = CXSystemDesign.GetStandardSizeImage(m_statusInfoImageName);
		}
	
		/// <summary>
		/// A null status clears both the text and the image name, so the label ends up with no
		/// image.
		/// </summary>
		public void SetStatusInfo(CXStatusInfo aStatusInfo) {
			if (aStatusInfo != null) {
				m_statusInfoImageName = aStatusInfo.ImageName;
				m_tsLblStatTxt.Text = aStatusInfo.Message;
			}
			else {
				m_statusInfoImageName = null;
				m_tsLblStatTxt.Text = null;
			}
			InitStatusInfoImage();
		}
		
		internal void SyncQTableSelect() {
			this.SuspendLayout();
			bool qSelState = CXSystemDesign.TblModeFastSelection;
			if (qSelState) {
				m_tsLblQTableSelect.Text = m_txtQSelectOn;
				m_tsLblQTableSelect.Image = m_imQSelectOn;
			}
			else {
				m_tsLblQTableSelect.Text = m_txtQSelectOff;
				m_tsLblQTableSelect.Image = m_imQSelectOff;
			}
			this.ResumeLayout();
		}
		
		/// <summary>
		/// With no project, both the light and the save-time text are cleared.
		/// </summary>
		private void SetSaveState(Project aProj) {
			this.SuspendLayout();
			if (aProj != null) {
				if (aProj.Dirty) m_tsLblSaveState.Image = m_imRedLight;
				else m_tsLblSaveState.Image = m_imGreenLight;
				m_tsLblSaveState.Text = aProj.LastSaveTimeAsString;
			}
			else {
				m_tsLblSaveState.Image = null;
				m_tsLblSaveState.Text = "";
			}
			this.ResumeLayout();
		}
		
		/// <summary>
		/// Only the current project keeps the dirty-state handler, so an old project's changes no
		/// longer move the light.
		/// </summary>
		private void OnProjChanged_ProjHandler(object sender, ProjectChangedEventArgs ea) {
			if (ea.OldProj != null) {
				ea.OldProj.DirtyStateChangedEvent -= new DirtyStateChangedEventHandler(OnDirtyStateChanged_proj);
			}
			if (ea.NewProj != null) {
				ea.NewProj.DirtyStateChangedEvent += new DirtyStateChangedEventHandler(OnDirtyStateChanged_proj);
			}
			SetSaveState(ea.NewProj);
		}
	
		private void OnDirtyStateChanged_proj(object sender, ComponentDirtyStateChangedEventArgs e) {
			Project myProj = e.Component as Project;
			// Senders whose component is not a Project are ignored.
			if (myProj != null) SetSaveState(myProj);
		}
		#endregion
		
		#region  --------------------  overrides  --------------------
	
		protected override void OnClick(EventArgs e) {
			base.OnClick(e);
			// A click on the strip itself selects help for the whole type; the label handlers
			// below select field help instead.
			CXWinApplication.CurrentApplication.HelpManager.setTypeHelp(this.GetType());
		}
		
		private void OnClick_tsLblSaveState(object sender, EventArgs e) {
			// The string must match the field name carrying the CXHelp attribute; renaming the
			// field without changing this string breaks the help lookup.
			CXWinApplication.CurrentApplication.HelpManager.setFieldHelp(this.GetType(), "m_tsLblSaveState");
		}
		
		private void OnClick_QSelect(object sender, EventArgs ea) {
			CXWinApplication.CurrentApplication.HelpManager.setFieldHelp(this.GetType(), "m_tsLblQTableSelect");
		}
		
		private void OnDblClick_QTableSelect(object sender, EventArgs e) {
			// The label is not updated here; the flag's change event calls SyncQTableSelect.
			CXSystemDesign.TblModeFastSelection = !CXSystemDesign.TblModeFastSelection;
		}
		
		private void OnTblModeFastSelCha_SysDes(object sender, EventArgs e) {
			SyncQTableSelect();
		}
		
		private void OnIconStyleChanged_SysDes(object sender, EventArgs e) {
			// Cached images are reloaded before SetSaveState and SyncQTableSelect, so those two
			// assign the new images.
			InitStatusInfoImage();
			InitStatusImages();
			SetSaveState(ProjHandler.Inst.CurrentProject);
			SyncQTableSelect();
		}

		#endregion
		
		#endregion
	
	}
}
