/*
 * A dockable tool window that shows the project's component tree, with an optional toolbar strip
 * above it. L_Init builds both controls and feeds the tree view's context commands into the
 * toolbar group. It hooks up the toolbar events and lays out the tree by hand with adjustCtls
 * instead of docking it. Layout is worked out again whenever the toolbar's visibility or style
 * changes, and colours are reapplied when the theme changes. Selection, command-group and font
 * requests are passed straight on to the tree view.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using Valrozo.Model;
using Valrozo.Ctls.Structure;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Ctls.ToolStrip;
using Valrozo.CYREZA.Help;
using Valrozo.CYREZA.PropStore;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Ctls.TWin;
using Valrozo.CYREZA.Theme;

namespace Valrozo.Ctls.TWin
{
	[CXHelp("htTWinStruct")]
	public class Structure : CXGenTileWin, I_HideableToolBar, I_CanSelectComps
	{
		/// <summary>
		/// Value returned by preferredMultiTileWinName.
		/// </summary>
		private static string PREFERRED_MULTITILEWIN_NAME = "L_NNN";
		private static bool   PREFERRED_VISIBLE_STATE = true;
		/// <summary>
		/// Pixel margin that adjustCtls keeps on the tree view's left, right and bottom edges, and
		/// above it (below the toolbar when the toolbar is shown).
		/// </summary>
		private const int STN_TREEVIEWPADDING = 2;

		[CXHelp("hfTWinStructTb")]
		private System.Windows.Forms.ToolStrip  m_tsTbMain;
		private CXTSStripItemGroup              m_ltsMainToolbar;
		private Valrozo.Ctls.Structure.ProjectTreeView m_trvComps;

		private CmdToggleTBVisible m_cmdTBVisible;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// InitializeComponent must run first, because it creates the components container that
		/// Dispose later releases; L_Init then builds the actual controls.
		/// </summary>
		public Structure()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			L_Init();
		}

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


		#region Windows.Forms

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		/// <summary>
		/// Builds and wires the controls, then sets the window's name, title and icon. It sizes the
		/// tree once before the controls are added, and applies the colours.
		/// </summary>
		private void L_Init()
		{
			// create UI controls
			m_tsTbMain     = new System.Windows.Forms.ToolStrip();
			// The tree view must exist before the toolbar group is built, since its ContextCmds
			// become the toolbar's commands.
			m_trvComps     = new Valrozo.Ctls.Structure.ProjectTreeView();

			// setup UI controls
			m_tsTbMain.Dock = DockStyle.Top;
			m_tsTbMain.GripStyle        = ToolStripGripStyle.Hidden;
			m_tsTbMain.ImageScalingSize = CXUITheme.ToolStrips .GetToolbarIconSize(CXToolStripWinType.SubWin);
			m_tsTbMain.Renderer         = CXUITheme.ToolStrips .GetToolStripRenderer(CXToolStripWinType.SubWin);
			// Clicking the toolbar sets field help; pressing a mouse button on it moves focus into
			// the tree (see the handlers below).
			m_tsTbMain.Click            += new EventHandler(OnClick_tsTbMain);
			m_tsTbMain.MouseDown        += new MouseEventHandler(OnMouseDown_tsTbMain);

			// setup Toolstrips and Commands
			m_ltsMainToolbar = new CXTSStripItemGroup(m_tsTbMain, null, m_trvComps.ContextCmds, CXToolStripWinType.SubWin);
			m_ltsMainToolbar .BuildToolStrip(null);
			// Both style events lead to a relayout, because a new icon or strip style can change
			// the toolbar's height and so the tree's top edge.
			m_ltsMainToolbar .IconStyleChangedEvent      += new System.EventHandler(this.OnTSStyleChanged_mainTB);
			m_ltsMainToolbar .ToolStripStyleChangedEvent += new System.EventHandler(this.OnTSStyleChanged_mainTB);

			// setup remaining UI-control properties
			m_trvComps.BorderStyle = BorderStyle.None;

			// set Namen
			Name = "twStructure";
			Text = CXResMan.RM .GetString("tWinStructTitle");
			ImageName = "imIcoTwinStructure#it#";
			
			// adjustCtls reads ClientRectangle and the toolbar height, so the tree gets a first
			// position even before it is added to Controls.
			adjustCtls();
			
			// add controls
			Controls.AddRange(new System.Windows.Forms.Control[] {m_trvComps, m_tsTbMain});

			// Set controls colors
			SetUIColors();

			m_cmdTBVisible = null;

			// Goes through the property setter, which passes the theme's style on to the tree
			// view.
			MarkedNodeFontStyle = CXUITheme.Fonts .MarkedNodeFontStyle;
		}

		/// <summary>
		/// Gives the tree view the window's own colours so the two look like one surface. Called
		/// from L_Init and again from OnThemeColorsChanged.
		/// </summary>
		private void SetUIColors()
		{
			BackColor = CXUITheme.Colors .SuppWindow .Value;
			ForeColor = CXUITheme.Colors .SuppWindowText.Value;
			if (m_trvComps != null)
			{
				m_trvComps .BackColor = BackColor;
				m_trvComps .ForeColor = ForeColor;
			}
		}

		#endregion

		public override void saveState(ArrayList   al, ICXPropStorage propStore)
		{
			base.saveState(al, propStore);
		}

		public override void restoreState(ArrayList   al, ICXPropStorage propStore)
		{
			base.restoreState(al, propStore);
			// Whatever state the base class restores, the toolbar ends up hidden after every
			// restore.
			m_ltsMainToolbar .VisibleState = false;
		}

		// ------------------------ from CXGenTileWin
		public override string preferredMultiTileWinName()
		{
			return PREFERRED_MULTITILEWIN_NAME;
		}

		public override bool preferredVisibleState()
		{
			return PREFERRED_VISIBLE_STATE;
		}

		public override void setInnerFocus()
		{
			// The tree is selected only when focus is not already somewhere inside this window, so
			// a focused toolbar or tree keeps its focus.
			if (! ContainsFocus)	{
				m_trvComps .Select();
			}
		}

		#region I_HideableToolBar members
		/// <summary>
		///  accessed from the command and the context menu
		/// </summary>
		public bool ToolBarVisible
		{
			get { return m_ltsMainToolbar .VisibleState; }
			set 
			{
				// An unchanged value does nothing. A real change relays out so the tree moves up
				// or down by the toolbar's height.
				if (m_ltsMainToolbar .VisibleState != value)
				{
					m_ltsMainToolbar .VisibleState = value;
					adjustCtls();
				}
			}
		}

		public CmdToggleTBVisible getCmdTBVisible()
		{
			// Each call makes a new command and reports it as checked when the toolbar
			// is currently visible.
			m_cmdTBVisible = new CmdToggleTBVisible(this);
			// The command takes its text from the window title, so menus show the tool window's
			// name.
			m_cmdTBVisible .Name    = "cmdTBStruct";
			m_cmdTBVisible .Text    = this .Text;
			m_cmdTBVisible .Checked = m_ltsMainToolbar .VisibleState;
			return m_cmdTBVisible;
		}
		#endregion

		#region I_CanSelectComps mebers
		/// <summary>Sets our XML-Editor Components tab selection.</summary>
		/// <returns>true if the selected Components could be determind from the current selection.</returns>
		public bool SetGlobalSelectedComponents()
		{ 
			// Delegated entirely to the tree view, which decides from its own selection.
			return m_trvComps .SetGlobalSelectedComponents();
		}
		#endregion

		internal CXCommandGroup GetCmdGroup()
		{
			return m_trvComps .CmdGroup;
		}

		internal FontStyle MarkedNodeFontStyle 
		{
			get
			{
				// With no tree view, the theme's fallback style is reported and the setter below
				// does nothing.
				if (m_trvComps == null)
				{
					return CXUITheme.Fonts .MarkedNodeFontStyleStn;
				}
				else
				{
					return m_trvComps .MarkedNodeFontStyle;
				}
			}
			set
			{
				if (m_trvComps != null)
				{
					m_trvComps .MarkedNodeFontStyle = value;
				}
			}
		}

		internal void SelectComponent(Valrozo.Model.Component aComp, bool expand, bool doFocus)
		{
			if (m_trvComps != null)
			{
				m_trvComps.SelectComponent(aComp, expand, doFocus);
			}
		}

		/// <summary>
		/// Places the tree below the toolbar with a margin all round. Example: with the toolbar
		/// visible at 25 px and a 200x300 client area, ivy = 2 + 25 = 27, so the tree sits at (2,
		/// 27) and is 300 - 27 - 2 = 271 high and 200 - 4 = 196 wide. With the toolbar hidden, ivy
		/// = 2 and the height becomes 296.
		/// </summary>
		protected override void adjustCtls() 
		{
			this.SuspendLayout();
			int ivy = STN_TREEVIEWPADDING;
			if (m_ltsMainToolbar .VisibleState)
			{
				ivy += m_tsTbMain .Height;
			}
			m_trvComps .Location = new System.Drawing.Point(STN_TREEVIEWPADDING, ivy);
			m_trvComps .Height = ClientRectangle.Height - ivy - STN_TREEVIEWPADDING;
			m_trvComps .Width = ClientRectangle.Width - 2 * STN_TREEVIEWPADDING;
			this.ResumeLayout();
			Invalidate();
		}

		protected override void OnThemeColorsChanged()
		{
			base.OnThemeColorsChanged();
			SetUIColors();
		}

		#region windowing system event handling

		private void OnClick_tsTbMain(object sender, EventArgs ea)
		{
			// Passes this window's type and the name of the field that carries the toolbar's
			// CXHelp attribute.
			CXWinApplication.CurrentApplication .HelpManager .setFieldHelp(this .GetType(), "m_tsTbMain");
		}

		private void OnMouseDown_tsTbMain(object sender, MouseEventArgs mea)
		{
			setInnerFocus();
		}

		/// <summary>
		/// Shared handler for both the icon-style and the toolbar-style events of the main toolbar
		/// group.
		/// </summary>
		private void OnTSStyleChanged_mainTB(object sender, System.EventArgs e)
		{
			adjustCtls();
		}
		#endregion
	}
}
