/*
 * Builds and lays out the start page: a painted header with a logo and licence text, a gradient
 * footer, and a panel of menu-style command tables for new and open project commands, recent
 * projects, introduction and help links, an online service command and a news feed. L_Init creates
 * and styles the tables, fills their models and gives them first positions. CalcPrefCtlSizes then
 * fixes column widths and table sizes. adjustCtls repositions the tables and decides whether the
 * panel scrolls; it runs when a table's full size changes, when the news table is toggled and when
 * command images are hidden or shown. The news table's visibility is persisted through
 * saveState/restoreState. l_close detaches every handler and disposes the tables and the models
 * this page created.
 */
#region Using directives

using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Resources;
using System.Security.Cryptography;
using System.Windows.Forms;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Ctls.Table.Model;
using Valrozo.CYREZA.Ctls.Table.UI;
using Valrozo.CYREZA.Ctls.Table.UI.Editor;
using Valrozo.CYREZA.Ctls.Table.UI.Renderer;
using Valrozo.CYREZA.Help;
using Valrozo.CYREZA.Help.Cmd;
using Valrozo.CYREZA.PropStore;
using Valrozo.CYREZA.Ctls;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Utils;
using Valrozo.Ctls.DesPage.Start.Cmd;
using Valrozo.Ctls.TWin;
using Valrozo.Ctls.Utils;
using Valrozo.Main;
using Microsoft.Win32;

#endregion

namespace Valrozo.Ctls.DesPage.Start {
	/// <summary id="CtlStartPage">
	/// CtlStartPage provides a user interface to project handling and extra information about the CX-Programming Environment.
	/// </summary>
	[CXHelp("htDesPgStart")]
	public class StartPage : GenDesPage {

		/// <summary>
		/// Logo chosen by InitLogo. Its height sets the header height in GetHeaderHeight, and its
		/// width offsets the licence text in OnPaintBackground.
		/// </summary>
		private Image m_imLogo;

		/// <summary>
		/// Colour of the licence text. It is dark blue when the effect colour is bright and white
		/// otherwise, so the text contrasts with the header gradient.
		/// </summary>
		private Color m_colLicMessage;

		/// <summary>
		/// Hosts the tables below the header. Its size is set in adjustCtls, which also switches
		/// AutoScroll on only when the content is taller than the panel.
		/// </summary>
		private CPanel m_pnlContent;

		private CXTable m_tblIntro;

		private CXTable m_tblProjAd;

		private CXTable m_tblService;

		private CXTable m_tblNews;

		/// <summary>
		/// Its position still takes part in layout: L_Init places the news table under its bottom,
		/// and adjustCtls counts its bottom when deciding whether to scroll.
		/// </summary>
		private CXTable m_tblFavorites;
					
		/// <summary>
		/// Its model belongs to DesignWin.StartPageCtl, so l_close detaches it but does not dispose
		/// it.
		/// </summary>
		private CXTable m_tblLastPros;
		
		/// <summary>
		/// Persisted under "ShowNewsTable". It defaults to true and decides whether m_tblNews is a
		/// child of the content panel.
		/// </summary>
		private bool m_newsTableVisible = true;
				
		/// <summary>
		/// Owned by this page and disposed in l_close, unlike the shared project and news models.
		/// </summary>
		private FavoritesTableModel m_favsDataModel;
		
		/// <summary>
		/// Painted with a gradient in OnPaintBackground. InitHeaderFooterArea sets it, and
		/// adjustCtls later updates its width.
		/// </summary>
		private Rectangle m_rectHeader;
		
		/// <summary>
		/// Kept at the bottom of the client area by adjustCtls, which recomputes its Y and width.
		/// </summary>
		private Rectangle m_rectFooter;
		
		/// <summary>
		/// Re-entrancy guard: it is true while adjustCtls resizes tables, so the
		/// TableFullSizeChangedEvent raised by those resizes does not start another layout pass.
		/// </summary>
		private bool m_tableSizeSetByAdjust;
		
		/// <summary>
		/// Created lazily by LicFont and disposed in OnFontChanged, so it follows the page font.
		/// </summary>
		private Font m_licFont;
		
		/// <summary>
		/// Pixel spacing used for margins and gaps. Column gaps are twice this value, so a spacing
		/// of 15 gives a 30 px gap.
		/// </summary>
		internal static int STN_STARTPAGESPACING = 15;
		
		/// <summary>
		/// Inset of the header and footer from the client edges. With its initial value of 0, both
		/// span the full client width.
		/// </summary>
		private static int STN_EFFECTSPACING = 0;
		
		/// <summary>
		/// Only this container is disposed in Dispose; the tables and models are released in
		/// l_close.
		/// </summary>
		private IContainer components = null;

		/// <summary>
		/// InitializeComponent runs first so that components exists. The paint styles are set
		/// before L_Init builds the controls.
		/// </summary>
		public StartPage(TWin.Design aDesWin) : base(aDesWin) {
			InitializeComponent();

			// prevents flickering when updating/resizing
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			// prevents calling of standard on background painting
			SetStyle(ControlStyles.UserPaint, true);
			// thanks to he parameter the control does not flicker while changing its size
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);

			L_Init();
		}

		/// <summary>
		/// Releases only the designer container. The tables, models and event subscriptions are
		/// released separately in l_close.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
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
		/// Returned by getToolBarType for every instance.
		/// </summary>
		private static Type STAT_L_ToolBarType = typeof(StartPageToolBar);
		
		#region L_Init
		
		/// <summary>
		/// Order matters here. InitLogo must come first because GetHeaderHeight reads m_imLogo.
		/// Table positions are computed from each other's Left, Right and Bottom before their sizes
		/// are final, so CalcPrefCtlSizes and later adjustCtls passes correct them.
		/// </summary>
		private void L_Init() {

			// initialize layout
			m_tableSizeSetByAdjust = false;
			Name = "twStartPage";
			Text = CXResMan.RM.GetString("tWinStartPageTitle");
			BackColor = CXUITheme.StyledElements.StartPageStyle.BackColor.Value;
			ForeColor = CXUITheme.StyledElements.StartPageStyle.ForeColor.Value;

			// Must run before the panel location and InitHeaderFooterArea, both of which read
			// m_imLogo.Height through GetHeaderHeight.
			InitLogo();

			// initialize controls
			m_pnlContent = new CPanel();
			m_tblIntro = new CXTable();
			m_tblProjAd = new CXTable();
			m_tblService = new CXTable();
			m_tblNews = new CXTable();
			m_tblFavorites = new CXTable();
			m_tblLastPros = new CXTable();
			
			// initialize favorite table
			SuspendLayout();
			m_tblFavorites.TabIndex = 0;
			SetTableLayout(m_tblFavorites, CXUITheme.StyledElements.StartPageStyle.FavoritesHeaderForeColor.Value, true);
			// Shares the top-left corner with m_tblProjAd.
			m_tblFavorites.Location = new Point(STN_STARTPAGESPACING, STN_STARTPAGESPACING);
			InitFavsTable();
			m_tblFavorites.TableFullSizeChangedEvent += OnTableFullSizeChanged_tables;

			// initialize project template table
			m_tblProjAd.TabIndex = 1;
			SetTableLayout(m_tblProjAd, CXUITheme.StyledElements.StartPageStyle.ProjectsHeaderForeColor.Value, true);
			m_tblProjAd.Location = new Point(STN_STARTPAGESPACING, STN_STARTPAGESPACING);
			// Each command table gets its own column model from GetCmdInfoTableColsModel, because
			// l_close disposes each table's ColumnsModel separately.
			m_tblProjAd.ColumnsModel = GetCmdInfoTableColsModel();
			m_tblProjAd.ColumnsModel[0].HeaderValue = CXResMan.RM.GetString("ctlStartPgProAdTitle");
			m_tblProjAd.BasicDataView.HasAutoSyncColModel = false;
			m_tblProjAd.TableModel = GetProAdTable();
			m_tblProjAd.TableFullSizeChangedEvent += OnTableFullSizeChanged_tables;

			// initialize project table
			m_tblLastPros.TabIndex = 2;
			SetTableLayout(m_tblLastPros, CXUITheme.StyledElements.StartPageStyle.ProjectsHeaderForeColor.Value, true);
			// Placed under the project template table. At this point m_tblProjAd still has its
			// default size, so adjustCtls re-applies this placement once sizes are known.
			m_tblLastPros.Location = new Point(m_tblProjAd.Left, m_tblProjAd.Bottom + STN_STARTPAGESPACING);
			InitProjsTable();
			m_tblLastPros.TableFullSizeChangedEvent += OnTableFullSizeChanged_tables;

			// initialize service table
			m_tblIntro.TabIndex = 3;
			SetTableLayout(m_tblIntro, CXUITheme.StyledElements.StartPageStyle.ServicesHeaderForeColor.Value, true);
			// First column of the right-hand side: the right edge of the project column plus a
			// double gap.
			m_tblIntro.Location = new Point(m_tblProjAd.Right + 2 * STN_STARTPAGESPACING, STN_STARTPAGESPACING);
			m_tblIntro.ColumnsModel = GetCmdInfoTableColsModel();
			m_tblIntro.ColumnsModel[0].HeaderValue = CXResMan.RM.GetString("ctlStartPgIntroTitle");
			m_tblIntro.BasicDataView.HasAutoSyncColModel = false;
			m_tblIntro.TableModel = GetIntrosTable();
			m_tblIntro.TableFullSizeChangedEvent += OnTableFullSizeChanged_tables;
			
			m_tblService.TabIndex = 4;
			SetTableLayout(m_tblService, CXUITheme.StyledElements.StartPageStyle.ServicesHeaderForeColor.Value, true);
			m_tblService.Location = new Point(m_tblIntro.Right + 2 * STN_STARTPAGESPACING, STN_STARTPAGESPACING);
			m_tblService.ColumnsModel = GetCmdInfoTableColsModel();
			m_tblService.ColumnsModel[0].HeaderValue = CXResMan.RM.GetString("ctlStartPgServiceTitle");
			m_tblService.BasicDataView.HasAutoSyncColModel = false;
			m_tblService.TableModel = GetServiceTable();
			m_tblService.TableFullSizeChangedEvent += OnTableFullSizeChanged_tables;

			// initialize news table
			m_tblNews.TabIndex = 5;
			// Not fixed width, because adjustCtls stretches the news table's width to the
			// available space.
			SetTableLayout(m_tblNews, CXUITheme.StyledElements.StartPageStyle.ServicesHeaderForeColor.Value, false);
			// Provisional position. adjustCtls moves the table under the taller of the intro and
			// service tables.
			m_tblNews.Location = new Point(m_tblIntro.Right + 2 * STN_STARTPAGESPACING, m_tblFavorites.Bottom + STN_STARTPAGESPACING);
			InitNewsTable();
			m_tblNews.TableFullSizeChangedEvent += OnTableFullSizeChanged_tables;
			
			// initialize panel
			m_pnlContent.Location = new Point(1, GetHeaderHeight() + 2);
			// Placeholder size; adjustCtls replaces it with the real available area.
			m_pnlContent.Size = new Size(300, 300);
			m_pnlContent.AutoScroll = false;
			m_pnlContent.MouseDown += OnMouseDown_ctl;
			m_pnlContent.Controls.AddRange(new Control[] { m_tblNews, m_tblService, m_tblIntro, m_tblLastPros, m_tblProjAd });

			// initialize form layout
			AutoScroll = false;
			// Clicks on empty page or panel area move focus into the tables through
			// OnMouseDown_ctl.
			MouseDown += OnMouseDown_ctl;

			// initialize form
			Controls.AddRange(new Control[] {m_pnlContent});
			// Layout is not forced here; sizing is done explicitly by CalcPrefCtlSizes and
			// adjustCtls.
			ResumeLayout(false);

			// initialize header/footer area
			InitHeaderFooterArea();

			// initialise pref ctl sizes before tables/panel size will be automatically calculated
			CalcPrefCtlSizes(); 

			// cmds images
			this.HideCmdImages = CXUITheme.StyledElements.StartPageStyle.HideCmdImages;

			// Removed again in l_close, since the theme singleton outlives this page.
			CXUITheme.SInst.StartPageStyleChangedEvent += OnHideCmdImagesCha_Theme;
		}

		/// <summary>
		/// The header takes the logo height plus spacing. The footer is 1.5 times the spacing,
		/// rounded up: 15 gives 22.5, which becomes 23.
		/// </summary>
		private void InitHeaderFooterArea() {
			m_rectHeader = new Rectangle(STN_EFFECTSPACING, STN_EFFECTSPACING,  ClientRectangle.Width - STN_EFFECTSPACING * 2, GetHeaderHeight());
			int footerHeight = (int) Math.Ceiling(STN_STARTPAGESPACING * 1.5);
			m_rectFooter = new Rectangle(STN_EFFECTSPACING, ClientRectangle.Height - footerHeight - STN_EFFECTSPACING, ClientRectangle.Width - STN_EFFECTSPACING * 2, footerHeight);
		}
		
		#endregion L_Init

		/// <summary>
		/// Header band height, used for the panel offset, the header rectangle and the logo area.
		/// </summary>
		private int GetHeaderHeight() {
			return m_imLogo.Height + STN_STARTPAGESPACING;
		}

		#region logo methods

		/// <summary>
		/// Picks the logo variant and licence colour from the effect colour's brightness: above 123
		/// uses the light variant, otherwise the dark one. It is called again on theme changes.
		/// </summary>
		private void InitLogo() {
			int brightness = CXColorUtil.GetBrightness(CXUITheme.StyledElements.StartPageStyle.EffectColor.Value);
			string imgSuffix = null; 
			if (brightness > 123) {
				imgSuffix = "CX_73x60_lb_refl";
				m_colLicMessage = Color.FromArgb(0x00, 0x30, 0x80);
			}
			else {
				imgSuffix = "CX_73x60_db_refl";
				m_colLicMessage = Color.White;
			}
			m_imLogo = CXResMan.RM.GetCachedImage(imgSuffix);
		}

		#endregion logo methods
		
		#region table init methods
			
		/// <summary>
		/// Common styling for all six tables: no scroll bars, no row header or grid lines, and
		/// menu-table behaviour. Enter and Leave handlers manage the hot cell; l_close detaches
		/// them.
		/// </summary>
		private void SetTableLayout(CXTable aTable, Color aHeaderForeColor, bool isFixedWidth) {
			aTable.HideScrollBars = true;
			aTable.ShowRowHeader = false;
			aTable.ShowColumnHeader = true;
			aTable.GridLineWidth = 0;
			aTable.HCellSpacing = 4;
			aTable.VCellSpacing = 1;
			aTable.BasicDataView.EnsureBottomMarginGridLine = false;	// hide bottom space filler
			aTable.BasicDataView.EnsureRightMarginGridLine = false;		// hide right space filler
			aTable.BasicDataView.HotCellBorderEnabled = false;			// hide border
			aTable.BasicDataView.InitAsMenuTable();

			// SetTableColors reads the page BackColor and ForeColor, so it depends on L_Init
			// having set them first.
			SetTableColors(aTable, aHeaderForeColor);

			aTable.ColHeaderDataView.GridLineWidth = 0;
			if (isFixedWidth) {
				aTable.IndependentFixedWidthCalc = true; // without other columns 
				aTable.ResizeMode = ColResizeMode.ResizeOthersOff;
			}

			aTable.BasicDataView.Enter += OnEnter_table;
			aTable.BasicDataView.Leave += OnLeave_table;
		}
		
		/// <summary>
		/// Every background and grid colour equals the page BackColor so the tables blend into the
		/// page. Only the header text colour differs per group. OnThemeColorsChanged sets BackColor
		/// before calling this.
		/// </summary>
		private void SetTableColors(CXTable aTable, Color aHeaderForeColor) {
			aTable.TableBackColor = BackColor;
			aTable.TableCellBackColor = BackColor;
			aTable.TableForeColor = ForeColor;
			aTable.HeaderCellBackColor = BackColor;
			aTable.HeaderForeColor = aHeaderForeColor;
			aTable.HeaderGridColor = BackColor;
		}

		/// <summary>
		/// Three rows, one column, in display order: getting started, examples, then help contents.
		/// </summary>
		private NaviTableModel GetIntrosTable() {
			NaviTableModel niTable;
				
			niTable = new NaviTableModel(3, 1);
			
			// init cmdShowHelpGetStart
			CXShowHelpTopic cmdGetStart = CXWinApplication.CurrentApplication.HelpManager.GetCmdShowHelpGetStarted();
			niTable.l_setValue(cmdGetStart, 0, 0);
			// init cmdShowExamples
			ShowExamples cmdExamples = new ShowExamples(ProjHandler.Inst);
			niTable.l_setValue(cmdExamples, 1, 0);
			// init cmdShowHelp
			CXShowHelpTopic cmdHelpContents = CXWinApplication.CurrentApplication.HelpManager.GetCmdShowHelpCnt();
			// Replaces the display text of the help-contents command returned by the help manager.
			cmdHelpContents.Text = CXResMan.RM.GetString("cmdDPIntroHlp");
			niTable.l_setValue(cmdHelpContents, 2, 0);
			return niTable;    
		}
		
		/// <summary>
		/// Two rows: a new-project command and an open-project command, both bound to the project
		/// handler instance.
		/// </summary>
		private NaviTableModel GetProAdTable() {
			NaviTableModel niTable;
			
			niTable = new NaviTableModel(2, 1);
			
			niTable.l_setValue(new NewProCmd(ProjHandler.Inst), 0, 0);
			niTable.l_setValue(new OpenProCmd(ProjHandler.Inst), 1, 0);
			return niTable;    
		}

		/// <summary>
		/// One row. If the start window is not a MainForm, the cell stays unset and the table shows
		/// an empty row.
		/// </summary>
		private NaviTableModel GetServiceTable() {
			NaviTableModel niTable = new NaviTableModel(1, 1);
			MainForm mainform = CXWinApplication.CurrentApplication.StartWindow as MainForm;
			if (mainform != null) {
				niTable.l_setValue(mainform.ApplicationOnlineCommand, 0, 0 );
			}
			return niTable;
		}
		
		/// <summary>
		/// The model holds a single placeholder EmptyCmd row whose text comes from resources. The
		/// initial column width of 70 is overwritten by CalcPrefCtlSizes.
		/// </summary>
		private void InitFavsTable() {
			m_favsDataModel = new FavoritesTableModel(1, 1);
			m_favsDataModel.l_setValue(new EmptyCmd(CXResMan.RM.GetString("tWinStPgFavsTblNoImpl")), 0, 0);
			
			CXSimpleTableColsModel colsModel = new CXSimpleTableColsModel();
			CXTableColumn tc = new CXTableColumn(0, 70);
			CXCmdRenderer cr = new CXCmdRenderer(typeof(CXGenericCommand));
			cr.HorizAlign = StringAlignment.Near;
			tc.CellRenderer = cr;
			tc.CellEditor = new CXCmdEditor(typeof(CXGenericCommand));
			tc.HeaderValue = CXResMan.RM.GetString("tWinStPgFavsTblTitle");
			colsModel.addColumn(tc);
			
			m_tblFavorites.TableModel = m_favsDataModel;
			m_tblFavorites.HasAutoSyncColModel = false;
			m_tblFavorites.ColumnsModel = colsModel;
		}
		
		/// <summary>
		/// Only the column layout is built here. The rows come from the recent-projects model
		/// shared with DesignWin.StartPageCtl.
		/// </summary>
		private void InitProjsTable() {
			
			CXSimpleTableColsModel colsModel = new CXSimpleTableColsModel();
			CXTableColumn tc = new CXTableColumn(0);
			tc.HeaderCellRenderer = new HeaderCellRenderer(typeof(string));
			OpenProjCmdRenderer cr = new OpenProjCmdRenderer(typeof(CXGenericCommand));
			cr.HorizAlign = StringAlignment.Near;
			tc.CellRenderer = cr;
			tc.CellEditor = new CXCmdEditor(typeof(CXGenericCommand));
			tc.HeaderValue = CXResMan.RM.GetString("tWinStartPgProjTblLOpP");
			colsModel.addColumn(tc);
			
			m_tblLastPros.TableModel = DesignWin.StartPageCtl.ProjTableModel;
			m_tblLastPros.HasAutoSyncColModel = false;
			m_tblLastPros.ColumnsModel = colsModel;
		}
		
		/// <summary>
		/// Uses two header renderers: the display renderer carries the feed title as a tooltip, and
		/// the plain one is the normal header renderer. It also subscribes to the shared news
		/// model; l_close unsubscribes both handlers.
		/// </summary>
		private void InitNewsTable() {
			CXSimpleTableColsModel colsModel = new CXSimpleTableColsModel();
			CXTableColumn tc = new CXTableColumn(0, 70);
			NewsItemRenderer cr = new NewsItemRenderer(typeof(CXGenericCommand));
			cr.HorizAlign = StringAlignment.Near;
			tc.CellRenderer = cr;
			tc.CellEditor = new CXCmdEditor(typeof(CXGenericCommand));
			string feedTitle = DesignWin.StartPageCtl.NewsTableModel.FeedTitle;
			tc.HeaderValue = CXResMan.RM.GetString("tWinStPgNewsTblTitle");
			NewsTableHeaderRenderer cr2 = new NewsTableHeaderRenderer(typeof(string), true, DesignWin.StartPageCtl);
			// A null or empty feed title leaves the tooltip unset;
			// OnFeedTitleChanged_NewsTableModel updates it later.
			if (!string.IsNullOrEmpty(feedTitle)) {
				cr2.L_TooltipText = feedTitle;
			}
			tc.DisplayHeaderCellRenderer = cr2;
			tc.HeaderCellRenderer = new NewsTableHeaderRenderer(typeof(string), false, DesignWin.StartPageCtl);
			colsModel.addColumn(tc);
			
			m_tblNews.TableModel = DesignWin.StartPageCtl.NewsTableModel;
			m_tblNews.BasicDataView.CellViewController = new NewsTableViewController();
			m_tblNews.HasAutoSyncColModel = false;
			m_tblNews.ColumnsModel = colsModel;
			
			DesignWin.StartPageCtl.NewsTableModel.FeedTitleChangedEvent += OnFeedTitleChanged_NewsTableModel;
			DesignWin.StartPageCtl.NewsTableModel.TableChangedEvent += OnTableChangedEvent_NewsTableModel;
		}
		
		/// <summary>
		/// Returns a new single-column model on each call, with a command renderer that keeps 4 px
		/// of text spacing when images are hidden.
		/// </summary>
		private CXSimpleTableColsModel GetCmdInfoTableColsModel() {
			CXSimpleTableColsModel colsModel = new CXSimpleTableColsModel();
			CXTableColumn tc = new CXTableColumn(0);
			tc.HeaderCellRenderer = new HeaderCellRenderer(typeof(string));
			CXCmdRenderer cr = new CXCmdRenderer(typeof(CXGenericCommand));
			cr.HorizAlign = StringAlignment.Near;
			cr.TextSpacingOnHideImage = 4;
			tc.CellRenderer = cr;
			tc.CellEditor = new CXCmdEditor(typeof(CXGenericCommand));
			colsModel.addColumn(tc);
			return colsModel;
		}
		
		#endregion  table init methods

		#region nav methods
		
		/// <summary id="setInnerFocus">
        /// set inner focus
        /// </summary>
        public override void setInnerFocus() {
            // Focus always goes to the project template table.
            m_tblProjAd.L_Focus();
        }
		
		#endregion nav methods
		
		#region save/restore state methods
		
		/// <summary id="saveState">
		/// Called by Ctl before closing.
		/// Ctl must call aDesPage.saveState to enable db handling of
		/// information provided by other Ctls. E.g. in frameworks only Ctl knows, whether it should be closed or not.
		/// </summary>
		public override void saveState( ArrayList/*<object>*/ al, ICXPropStorage propStore ) {
			// The local state path is a copy of al with the page Name appended, so the caller's
			// list is not modified.
			base.saveState(al, propStore);

			// handle local infos; ctl specific infos, shared by all Ctls
			// accepts every type! Is directly stored in malsync-db. Naming should not collide with other Ctls. 
			ArrayList/*<object>*/ localPath = new ArrayList(al);
			localPath.Add(this.Name);
			propStore.setPropertyValue(localPath, "ShowNewsTable", m_newsTableVisible);
		}
		
		/// <summary id="restoreState">
		/// Called by design at startup. Do restoring Ctl during restoring.
		/// </summary>
		public override void restoreState(ArrayList/*<object>*/ al, ICXPropStorage propStore) {
			base.restoreState( al, propStore);

			// handle local info
			ArrayList/*<object>*/ localPath = new ArrayList(al);
			localPath.Add(this.Name);
			// Defaults to true when nothing is stored. The cast assumes any stored value is a
			// bool.
			m_newsTableVisible = (bool)propStore.getPropertyValue(localPath, "ShowNewsTable", true);
			
			// Syncs only the panel membership. Unlike the NewsTableVisible setter, it triggers no
			// toolbar sync and no relayout.
			SyncTableNewsVisible();
		}
		
		/// <summary>
		/// Idempotent: it adds or removes the news table only when panel membership differs from
		/// m_newsTableVisible.
		/// </summary>
		private void SyncTableNewsVisible() {
			if (m_newsTableVisible) {
				if (!m_pnlContent.Controls.Contains(m_tblNews)) {
					m_pnlContent.Controls.Add(m_tblNews);
				}
			}
			else {
				if (m_pnlContent.Controls.Contains(m_tblNews)) {
					m_pnlContent.Controls.Remove(m_tblNews);
					
				}
			}
			
		}
		
		#endregion save/restore state methods
		
		/// <summary>
		/// Setting an unchanged value does nothing. A change updates the panel, the active toolbar
		/// and the layout, in that order.
		/// </summary>
		public bool NewsTableVisible {
			get { return m_newsTableVisible;}
			set {
				if (m_newsTableVisible != value) {
					m_newsTableVisible = value;
					
					SyncTableNewsVisible();
					
					SynchronizeActiveToolBar();

					adjustCtls();
				}
			}
		}
		
		#region table resizing methods
			
		/// <summary>
		/// The favourites width is twice its header's preferred width, so 80 gives 160. Paired
		/// tables share the larger preferred width so their columns line up; for example, 120 and
		/// 150 set both to 150. The news table is left out because adjustCtls sizes it.
		/// </summary>
		protected override void CalcPrefCtlSizes() {

			// calc pref with for
			// Fav table
			int width = m_tblFavorites.ColHeaderDataView.GetPrefColumnWidth(0) * 2;
			m_tblFavorites.ColumnsModel[0].Width = width;
			
			//  project table
			int w1 = m_tblProjAd.GetPrefColumnWidth(0);
			int w2 = m_tblLastPros.ColHeaderDataView.GetPrefColumnWidth(0);
			width = Math.Max(w1, w2);
			m_tblProjAd.ColumnsModel[0].Width = width;
			m_tblLastPros.ColumnsModel[0].Width = width;

			// check the widths of intro an service table
			width = Math.Max(m_tblIntro.GetPrefColumnWidth(0), m_tblService.GetPrefColumnWidth(0));
			m_tblIntro.ColumnsModel[0].Width = width;
			m_tblService.ColumnsModel[0].Width = width;
			
			// calc fullsize
			m_tblFavorites.Size = m_tblFavorites.FullSize;
			m_tblProjAd.Size = m_tblProjAd.FullSize;
			m_tblLastPros.Size = m_tblLastPros.FullSize;
			m_tblIntro.Size = m_tblIntro.FullSize;
			m_tblService.Size = m_tblService.FullSize;
		}
		
		#endregion table resizing methods

		#region Ovs

		public override void L_OnLoad() {
		}
		
		public override Type getToolBarType() {
			return STAT_L_ToolBarType;
		}

		/// <summary>
		/// Unsubscribes from the shared news model and the theme first, then detaches table
		/// handlers. For each owned model, the reference is saved, the table is detached from it,
		/// and then the column model, the table and the model are disposed. The recent-projects and
		/// news models belong to StartPageCtl and are only detached.
		/// </summary>
		public override void l_close() {
			DesignWin.StartPageCtl.NewsTableModel.TableChangedEvent -= OnTableChangedEvent_NewsTableModel;
			DesignWin.StartPageCtl.NewsTableModel.FeedTitleChangedEvent -= OnFeedTitleChanged_NewsTableModel;
			CXUITheme.SInst.StartPageStyleChangedEvent -= OnHideCmdImagesCha_Theme;

			base.l_close();
			
			m_tblIntro.TableFullSizeChangedEvent -= OnTableFullSizeChanged_tables;
			m_tblIntro.BasicDataView.Enter -= OnEnter_table;
			m_tblIntro.BasicDataView.Leave -= OnLeave_table;
			m_tblProjAd.TableFullSizeChangedEvent -= OnTableFullSizeChanged_tables;
			m_tblProjAd.BasicDataView.Enter -= OnEnter_table;
			m_tblProjAd.BasicDataView.Leave -= OnLeave_table;
			m_tblService.TableFullSizeChangedEvent -= OnTableFullSizeChanged_tables;
			m_tblService.BasicDataView.Enter -= OnEnter_table;
			m_tblService.BasicDataView.Leave -= OnLeave_table;
			m_tblNews.TableFullSizeChangedEvent -= OnTableFullSizeChanged_tables;
			m_tblNews.BasicDataView.Enter -= OnEnter_table;
			m_tblNews.BasicDataView.Leave -= OnLeave_table;
			m_tblFavorites.TableFullSizeChangedEvent -= OnTableFullSizeChanged_tables;
			m_tblFavorites.BasicDataView.Enter -= OnEnter_table;
			m_tblFavorites.BasicDataView.Leave -= OnLeave_table;
			m_tblLastPros.TableFullSizeChangedEvent -= OnTableFullSizeChanged_tables;
			m_tblLastPros.BasicDataView.Enter -= OnEnter_table;
			m_tblLastPros.BasicDataView.Leave -= OnLeave_table;

			ICXTableModel model;
			model = m_tblIntro.TableModel;
			m_tblIntro.TableModel = null;
			m_tblIntro.ColumnsModel.L_Dispose(); 
			m_tblIntro.L_Dispose();
			model.L_Dispose();
			model = m_tblProjAd.TableModel;
			m_tblProjAd.TableModel = null;
			m_tblProjAd.ColumnsModel.L_Dispose();
			m_tblProjAd.L_Dispose();
			model.L_Dispose();
			model = m_tblService.TableModel;
			m_tblService.TableModel = null;
			m_tblService.ColumnsModel.L_Dispose();
			m_tblService.L_Dispose();
			model.L_Dispose();
			
			// The favourites model is disposed through m_favsDataModel, which is then cleared.
			m_tblFavorites.TableModel = null;
			m_tblFavorites.ColumnsModel.L_Dispose();
			m_tblFavorites.L_Dispose();
			m_favsDataModel.L_Dispose();
			m_favsDataModel = null;

			m_tblLastPros.TableModel = null;
			m_tblLastPros.ColumnsModel.L_Dispose();
			m_tblLastPros.L_Dispose();
			
			m_tblNews.TableModel = null;
			m_tblNews.ColumnsModel.L_Dispose();
			m_tblNews.L_Dispose();

			m_imLogo = null;
		}

		#endregion
		
		#region layout methods

		/// <summary>
		/// Recomputes the header and footer widths, the footer position, and the table positions
		/// and heights. It then sizes the panel and decides whether it scrolls. The
		/// m_tableSizeSetByAdjust guard suppresses re-entrant calls while tables change size.
		/// </summary>
		protected override void adjustCtls() {

			// reduce repaints while updates
			m_pnlContent.SuspendLayout();

			// avoid resetting table size of tables while resizing, cause of size change evts
			m_tableSizeSetByAdjust = true;

			int availableClientWidth = ClientRectangle.Width - STN_EFFECTSPACING * 2;			// inner client spacing is not available
			int usableVerticalScrollBarWidth = 2 * SystemInformation.VerticalScrollBarWidth;	// hadle width as two, because we have here two inset areas

			m_rectHeader.Width = availableClientWidth;
			m_rectFooter.Width = availableClientWidth;
			// Keeps the footer at the bottom: with a 600 px client height and a 23 px footer, Y
			// becomes 577.
			m_rectFooter.Y = ClientRectangle.Height - m_rectFooter.Height - STN_EFFECTSPACING;

			// set left col control positions
			m_tblLastPros.Location = new Point(m_tblProjAd.Left, m_tblProjAd.Bottom + STN_STARTPAGESPACING);
			m_tblLastPros.Height = m_tblLastPros.FullSize.Height;
			
			// Shared left edge for the right-hand column: the intro table and the news table both
			// start here.
			int left = m_tblProjAd.Right + 2 * STN_STARTPAGESPACING;
			
			// set right col control positions; needs not be set bevause they stays at default pos
			m_tblIntro.Left = left;
			m_tblService.Left = m_tblIntro.Right + 2 * STN_STARTPAGESPACING;
			
			if (m_newsTableVisible) {
				// The news table sits under whichever of the intro and service tables reaches
				// lower.
				int previousBottom = Math.Max(m_tblIntro.Bottom, m_tblService.Bottom);
				int top = previousBottom + STN_STARTPAGESPACING;
				m_tblNews.Location = new Point(left, top);
				
				// maximize width to available client area
				int newsWidth = availableClientWidth - m_tblNews.Left - usableVerticalScrollBarWidth;
				int twoTableCommandsWidth = m_tblIntro.Width + m_tblService.Width + 2 * STN_STARTPAGESPACING;
				newsWidth = Math.Min(2 * twoTableCommandsWidth, newsWidth);
				newsWidth = Math.Max(twoTableCommandsWidth, newsWidth);
				m_tblNews.Width = newsWidth;
				m_tblNews.Height = m_tblNews.FullSize.Height;
			}
			
			// resize panel to fit into available space while showing entire header and footer area
			m_pnlContent.Size = new Size(availableClientWidth, ClientRectangle.Height - m_rectHeader.Height - m_rectFooter.Height - 2 - STN_EFFECTSPACING * 2);

			// request scrolling ability; calc clientheight depending on side effects, e.g. horizontal scrollbar appearance 
			int bottomMost = Math.Max(m_tblLastPros.Bottom, m_tblFavorites.Bottom);
			if (m_tblNews.Visible) {
				bottomMost = Math.Max(bottomMost, m_tblNews.Bottom);
			}
			// Table Bottom values are in panel coordinates, so scrolling turns on only when the
			// lowest table extends past the panel height.
			m_pnlContent.AutoScroll = (bottomMost) > m_pnlContent.Height;

			// dont calc/show horizontal scrollbar, cause content sticks anyway at the left border.
			// if we dont do this, scroll bar would appears two times (when switching below), cause of bigger hor size of the right most table
			m_pnlContent.HorizontalScroll.Visible = false;
		
			// renable size of tables will be updated when size has to be changed
			m_tableSizeSetByAdjust = false;

			// render layout
			m_pnlContent.ResumeLayout(true);
		}

		#endregion  layout methods

		#region event methods

		/// <summary>
		/// BackColor is updated before SetTableColors, which copies it into the tables. The null
		/// checks let this run even when the tables do not exist yet.
		/// </summary>
		protected override void OnThemeColorsChanged() {
			base.OnThemeColorsChanged();
			BackColor = CXUITheme.StyledElements.StartPageStyle.BackColor.Value;
			ForeColor = CXUITheme.StyledElements.StartPageStyle.ForeColor.Value;

			if (m_tblFavorites != null) {
				SetTableColors(m_tblFavorites, CXUITheme.StyledElements.StartPageStyle.FavoritesHeaderForeColor.Value);
			}
			if (m_tblProjAd != null) {
				SetTableColors(m_tblProjAd, CXUITheme.StyledElements.StartPageStyle.ProjectsHeaderForeColor.Value);
			}
			if (m_tblLastPros != null) {
				SetTableColors(m_tblLastPros, CXUITheme.StyledElements.StartPageStyle.ProjectsHeaderForeColor.Value);
			}
			if (m_tblIntro != null) {
				SetTableColors(m_tblIntro, CXUITheme.StyledElements.StartPageStyle.ServicesHeaderForeColor.Value);
			}
			if (m_tblService != null) {
				SetTableColors(m_tblService, CXUITheme.StyledElements.StartPageStyle.ServicesHeaderForeColor.Value);
			}
			if (m_tblNews != null) {
				InitNewsTableSepColors();
				SetTableColors(m_tblNews, CXUITheme.StyledElements.StartPageStyle.ServicesHeaderForeColor.Value);
			}
			
			// Re-picks the logo variant and licence colour for the new effect colour.
			InitLogo();
		}
		
		private void InitNewsTableSepColors() {
			if (m_tblNews != null) {
				NewsTableViewController viewController = m_tblNews.BasicDataView.CellViewController as NewsTableViewController;
				if (viewController != null) {
					viewController.InitItemSepColors();
				}
			}
		}

		/// <summary>
		/// Called on font changes, so that header renderers and the news separators fall back to
		/// their default font.
		/// </summary>
		private void ResetHeaderCellRendererFont() {
			ResetHeaderCellRendererFont(m_tblProjAd);
			ResetHeaderCellRendererFont(m_tblLastPros);
			ResetHeaderCellRendererFont(m_tblIntro);
			ResetHeaderCellRendererFont(m_tblService);
			ResetHeaderCellRendererFont(m_tblNews);
			ResetNewsItemSepRendererFont();
		}
		
		/// <summary>
		/// Clears L_Font on both the header renderer and the display header renderer. Renderers
		/// that are not CXGenCellRenderer are left untouched.
		/// </summary>
		private void ResetHeaderCellRendererFont(CXTable aTable) {
			CXGenCellRenderer renderer = aTable.ColumnsModel[0].HeaderCellRenderer as CXGenCellRenderer;
			if (renderer != null) {						// X11 internal renderer isnt extended by font so yet
				renderer.L_Font = null;				// reset font to init default font
			}
			renderer = aTable.ColumnsModel[0].DisplayHeaderCellRenderer as CXGenCellRenderer;
			if (renderer != null) {						// X11 internal renderer isnt extended by font so yet
				renderer.L_Font = null;				// reset font to init default font
			}
		}
		
		private void ResetNewsItemSepRendererFont() {
			if (m_tblNews.BasicDataView.CellViewController != null) {
				NewsTableViewController controller = m_tblNews.BasicDataView.CellViewController as NewsTableViewController;
				if (controller != null) {
					controller.ResetItemSepFont();
				}
			}
		}
		
		/// <summary>
		/// The getter treats the intro table's renderer as the reference state. The setter applies
		/// the value to the intro, project template and service tables only. It then recomputes
		/// sizes, because hiding images changes preferred column widths.
		/// </summary>
		internal bool HideCmdImages {
			get {
				bool result = false;
				CXCmdRenderer cmdRenderer = m_tblIntro.ColumnsModel[0].CellRenderer as CXCmdRenderer;
				if (cmdRenderer != null)
					result = cmdRenderer.HideImage;
				return result;
			}
			set {
				if (this.HideCmdImages != value) {
					HideTableCmdImages(m_tblIntro, value);
					HideTableCmdImages(m_tblProjAd, value);
					HideTableCmdImages(m_tblService, value);
					CalcPrefCtlSizes();
					adjustCtls();
				}
			}
		}
		
		/// <summary>
		/// Both the normal and the display cell renderer are updated when they are command
		/// renderers.
		/// </summary>
		private void HideTableCmdImages(CXTable aTable, bool aHideState) {
			CXCmdRenderer cmdRenderer = aTable.ColumnsModel[0].CellRenderer as CXCmdRenderer;
			if (cmdRenderer != null) 
				cmdRenderer.HideImage = aHideState;
			cmdRenderer = aTable.ColumnsModel[0].DisplayCellRenderer as CXCmdRenderer;
			if (cmdRenderer != null) 
				cmdRenderer.HideImage = aHideState;
		}

		/// <summary>
		/// Built on first use from the current font family and size, and rebuilt after
		/// OnFontChanged clears it.
		/// </summary>
		private Font LicFont {
			get {
				if (m_licFont == null) {
					m_licFont = CXFonts.GetFont(Font.FontFamily.Name, Font.Size);
				}
				return m_licFont;
			}
		}

		/// <summary>
		/// Forces a repaint because the header and footer gradients depend on the client size.
		/// </summary>
		protected override void OnResize(EventArgs e) {
			base.OnResize(e);
			Invalidate();
		}

		/// <summary>
		/// The cached font is cleared before it is disposed, so LicFont never hands out a disposed
		/// font. The renderers are reset before the base class raises FontChanged.
		/// </summary>
		protected override void OnFontChanged(EventArgs e) {

			ResetHeaderCellRendererFont();
			
			if (m_licFont != null) {
				Font tmpLicFont = m_licFont;
				m_licFont = null;
				tmpLicFont.Dispose();
			}
			base.OnFontChanged(e);
		}

		/// <summary>
		/// Empty rectangles are skipped, since LinearGradientBrush rejects a zero-width or
		/// zero-height rectangle. The footer gradient runs at 285 degrees and the header at 75. The
		/// licence text starts 1.5 spacings right of the logo: (int)22.5 is 22, so a 50 px logo
		/// puts it at X 72.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs pea) {
			base.OnPaintBackground(pea);
			
			Graphics g = pea.Graphics;
			
			if (m_rectFooter.Width > 0 && m_rectFooter.Height > 0) {
				using (LinearGradientBrush br = new LinearGradientBrush(m_rectFooter, CXUITheme.StyledElements.StartPageStyle.EffectColor.Value, BackColor, 285)) {
					g.FillRectangle(br, m_rectFooter);
				}
			}

			if (m_rectHeader.Width > 0 && m_rectHeader.Height > 0) {
				using (LinearGradientBrush br = new LinearGradientBrush(m_rectHeader, CXUITheme.StyledElements.StartPageStyle.EffectColor.Value, BackColor, 75)) {
					g.FillRectangle(br, m_rectHeader);
				}
			}
			
			// logo
			CXImageUtil.DrawUnscaledImage(g, m_imLogo, STN_STARTPAGESPACING, STN_STARTPAGESPACING);

			// lic msg
			using (Brush br = new SolidBrush(m_colLicMessage)) {
				g.DrawString(SplashScreen.LicText, LicFont, br, (int) (STN_STARTPAGESPACING * 1.5) + m_imLogo.Width, STN_STARTPAGESPACING);
			}
		}
		
		/// <summary>
		/// Toggling AutoScroll forces the panel to recompute its scroll area. AutoScroll stays on
		/// until the next adjustCtls decides again from the content height.
		/// </summary>
		protected override void OnVisibleChanged(EventArgs e) {
			base.OnVisibleChanged(e);
			
			if (Visible) {
				// forces recalculation of sizes and scrolling array
				m_pnlContent.AutoScroll = false; 
				m_pnlContent.AutoScroll = true; 
				
				// hide horizontal scroll bar if no vertical scroll bar is necessary
				m_pnlContent.HorizontalScroll.Visible = false;
			}
		}
		
		private void OnMouseDown_ctl(object sender, MouseEventArgs mea) {
			// set focus only when we dont ahve it.
			if (!ContainsFocus) {	// tables receive in next event; to get the right table for OnEnter and to set the right hotcell
				setInnerFocus();
			}
		}

		/// <summary>
		/// Relayouts only for size changes that did not come from adjustCtls itself.
		/// </summary>
		private void OnTableFullSizeChanged_tables(object sender, EventArgs e) {
			if (!m_tableSizeSetByAdjust) {
				adjustCtls();
			}
		}
		
		/// <summary>
		/// Row and column -1 mean there is no hot cell; entering a table then marks its first cell
		/// as hot.
		/// </summary>
		private void OnEnter_table(object sender, EventArgs e) {
			CXTableView view = sender as CXTableView;
			if (view != null) {
				// when hotcell unset, set a new at the first display cell, where cells could be active 
				if (view.CurrentHotCellRow == -1 && view.CurrentHotCellColumn == -1)
					view.SetHotCell(0 , 0);
			}
		}
	
		/// <summary>
		/// Clears the hot cell when focus leaves, so only the focused table shows one.
		/// </summary>
		private void OnLeave_table(object sender, EventArgs e) {
			CXTableView view = sender as CXTableView;
			if (view != null) {
				// when hotcell set; unset
				if (view.CurrentHotCellRow != -1 && view.CurrentHotCellColumn != -1)
					view.UnsetHotCell();
			}
		}
		
		/// <summary>
		/// Repaints child controls too, since the command renderers changed their image state.
		/// </summary>
		private void OnHideCmdImagesCha_Theme(object sender, EventArgs e) {
			this.HideCmdImages = CXUITheme.StyledElements.StartPageStyle.HideCmdImages;
			this.Invalidate(true);
		}
		
		/// <summary>
		/// Keeps the display header tooltip in step with the feed title of the shared news model.
		/// </summary>
		private void OnFeedTitleChanged_NewsTableModel(object sender, EventArgs e) {
			string newFeedTitle = DesignWin.StartPageCtl.NewsTableModel.FeedTitle;
			NewsTableHeaderRenderer renderer = m_tblNews.ColHeaderDataView.ColsModel[0].DisplayHeaderCellRenderer as NewsTableHeaderRenderer;
			if (renderer != null) {
				renderer.L_TooltipText = newFeedTitle;
			}
		}
		
		/// <summary>
		/// Can only turn the news table on. A hidden table becomes visible when the model reports
		/// new news, and a visible table is never hidden here.
		/// </summary>
		private void OnTableChangedEvent_NewsTableModel(object sender, CXTableChangedEventArgs e) {
			if (!m_newsTableVisible) {
				NewsTableVisible = DesignWin.StartPageCtl.NewsTableModel.HasNewNews;
			}
		}
		
		#endregion event methods
	}
}
