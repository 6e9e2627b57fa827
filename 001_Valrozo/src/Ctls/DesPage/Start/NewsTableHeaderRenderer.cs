/*
 * Renders the news table's header cell as enlarged text with a toolbox of two buttons: one marks
 * news as read, the other forces a refresh. During initialisation it subscribes to the
 * controller's download-state event, the news model's unread-state event and the theme's
 * start-page style event. These keep the buttons' enabled states and images current, and L_Dispose
 * removes the same handlers. Only a display renderer wires button clicks and tooltips to the
 * controller. Clones are built through the constructor, so each clone gets its own buttons and
 * subscriptions.
 */
namespace Valrozo.Ctls.DesPage.Start {
    using System;
    using System.Text;
    using System.Windows.Forms;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Drawing.Design;
    using System.Drawing.Drawing2D;

    using Valrozo.CYREZA;
    using Valrozo.CYREZA.Theme;
    using Valrozo.CYREZA.Ctls;
    using Valrozo.CYREZA.Ctls.Table;
    using Valrozo.CYREZA.Ctls.Table.UI;
    using Valrozo.CYREZA.Ctls.Table.UI.Renderer;
    using Valrozo.CYREZA.Ctls.Tools.ToolBox;
    using Valrozo.Main;
    using Valrozo.Cmd;
    using Valrozo.CYREZA.Utils;

public class NewsTableHeaderRenderer : CXTextRendererWithToolBox {
	/// <summary>
	/// The controller supplies the news model, the download state and the button actions. Clones
	/// receive the same instance.
	/// </summary>
	StartPageController m_startPgCtlr;
	
	//-- Button2Handle2Toolbar
	CXToolBoxButton m_newsTableHdrBtnRead;
	CXToolBoxButton m_newsTableHdrBtnRefresh;
	
	//--
	string m_toolTipText;
	
	public NewsTableHeaderRenderer(Type aReferredType, bool isDisplayRenderer, StartPageController aStartPgCtlr) 
	: base( aReferredType, isDisplayRenderer) { 
		m_startPgCtlr = aStartPgCtlr;
		L_Init( );
	}
	
	public override void L_Dispose() {
		if( ! L_IsDisposed) {
			//Events...
			CXUITheme.SInst.StartPageStyleChangedEvent -= new EventHandler(OnStartpageStyleChanged_Theme);
			m_startPgCtlr.NewsDownloadStateChangedEvent -= new EventHandler(OnNewsDownloadStateChanged_startPgCtlr);
			m_startPgCtlr.NewsTableModel.UnreadNewsStateChangedEvent -= new EventHandler(OnUnreadNewsStateChanged_NewsTableModel);
			// Click handlers are attached only for display renderers, so they are detached only
			// here.
			if(IsDisplayRenderer) {
				m_newsTableHdrBtnRead.Click -= new EventHandler(OnClick_newsTableHdrBtnRead);
				m_newsTableHdrBtnRefresh.Click -= new EventHandler(OnClick_newsTableHdrBtnRefresh);
				m_startPgCtlr = null;
			}
			base.L_Dispose();
		}
	}
	
	#region Init/Events
	void L_Init() {
		m_newsTableHdrBtnRead = new CXToolBoxButton();
		m_newsTableHdrBtnRefresh = new CXToolBoxButton();
		
		//..
		InitButtonImages( );
			
		//-- Buttons
		if( IsDisplayRenderer) {
			m_newsTableHdrBtnRead.Click += new EventHandler(OnClick_newsTableHdrBtnRead);
			m_newsTableHdrBtnRead.SetToolTip(Valrozo.CYREZA.CXResMan.RM.GetString("ctlDesPgStartNewsTblReadHint"));
			m_newsTableHdrBtnRefresh.Click += new EventHandler(OnClick_newsTableHdrBtnRefresh);
			m_newsTableHdrBtnRefresh.SetToolTip(Valrozo.CYREZA.CXResMan.RM.GetString("ctlDesPgStartNewsTblRefrHint"));
		}
		// Both buttons join the toolbox in either mode; only their wiring and images differ.
		ToolBox.AddButton(m_newsTableHdrBtnRead);
		ToolBox.AddButton(m_newsTableHdrBtnRefresh);
	
		//-- Events
		// mark as read btn:
		m_startPgCtlr.NewsTableModel.UnreadNewsStateChangedEvent += new EventHandler(OnUnreadNewsStateChanged_NewsTableModel);
		// Starts from the current state, because the events only report later changes.
		m_newsTableHdrBtnRead.Enabled = m_startPgCtlr.NewsTableModel.HasUnreadNews;
		
		// refresh btn
		m_startPgCtlr.NewsDownloadStateChangedEvent += new EventHandler(OnNewsDownloadStateChanged_startPgCtlr);
		// The refresh button stays disabled while a news download is running.
		m_newsTableHdrBtnRefresh.Enabled = ! m_startPgCtlr.NewsDownloadActive;

		//-- Theme
		CXUITheme.SInst.StartPageStyleChangedEvent += new EventHandler(OnStartpageStyleChanged_Theme);
	} //L_Init()
	
	#endregion
	
	/// <summary>
	/// Runs at initialisation and again on each start-page style change. For a non-display
	/// renderer, a dim percentage other than 100 mixes the button colours toward the background by
	/// that percentage. Exactly 100 clears the colours, which leaves both images null.
	/// </summary>
	protected override void InitButtonImages() { 
		//-- ForeColor
		int fgStyledPerc = CXUITheme.StyledElements.StartPageStyle.ControlBoxDimmPerc;
		Color btFgStyled = CXUITheme.StyledElements.StartPageStyle.ForeColor.Value;
		// The pressed colour is a 50-percent mix of the start-page background and foreground.
		Color btFgDown = CXColorUtil.MixColorByPerc(CXUITheme.StyledElements.StartPageStyle.BackColor.Value, 
					CXUITheme.StyledElements.StartPageStyle.ForeColor.Value, 50);

		if( ! IsDisplayRenderer) {
			// dimm down btn foregrounds if fgStyledPerc != 100:
			if(fgStyledPerc != 100) {
				btFgStyled = CXColorUtil.MixColorByPerc(CXUITheme.StyledElements.StartPageStyle.BackColor.Value,
							btFgStyled, fgStyledPerc);
				btFgDown = CXColorUtil.MixColorByPerc(CXUITheme.StyledElements.StartPageStyle.BackColor.Value,
							btFgDown, fgStyledPerc);
			} else {
				// dummys will be created for these btns: Btn image isn't visible
				btFgStyled = Color.Empty;
				btFgDown = Color.Empty;
			}
		}		
		
		//..
		System.Drawing.Image btnImg_Read = null;
		System.Drawing.Image btnImg_Refresh = null;
		// Color.Empty marks buttons that get no image, so the two images stay null.
		if(btFgStyled != Color.Empty) {
			btnImg_Read = CXSystemDesign.GetBarToolStripImage("imIcoChecked#it#");
			btnImg_Refresh = CXSystemDesign.GetBarToolStripImage("imIcoRefresh#it#");
		}
		
		m_newsTableHdrBtnRead.SetImage(btnImg_Read, btFgStyled, btFgDown);
		m_newsTableHdrBtnRefresh.SetImage(btnImg_Refresh, btFgStyled, btFgDown);
		
		base.InitButtonImages();
	} //InitButtonImage()

	public override object Clone() {
		// Building the clone through the constructor gives it fresh buttons and its own event
		// subscriptions.
		NewsTableHeaderRenderer clonedRend = new NewsTableHeaderRenderer(this.ReferredType, IsDisplayRenderer, m_startPgCtlr);

		CloneContent(clonedRend);
		
		return clonedRend;
	} //Clone()
	
	protected override void CloneContent(CXGenCellRenderer aGenCellRend) {
		base.CloneContent(aGenCellRend);
		
		// No further state is copied, so m_toolTipText is not carried over and a clone starts
		// without one.
		NewsTableHeaderRenderer rend = (NewsTableHeaderRenderer)aGenCellRend;
	} //CloneContent()
	
	public string L_TooltipText {
		get { return m_toolTipText; }
		set { m_toolTipText = value; }
	}
	
	public override System.Drawing.Size L_PreferredSize {
		get {
			System.Drawing.Size textRect = base.L_PreferredSize;
			// Adds 4 pixels of height, which leaves room for the separator line drawn near the
			// bottom.
			textRect.Height += 4;
			return textRect;
		}
	} //L_PreferredSize()
	
	protected override string GetToolTipText( ) {
		string tipText = null;
		
		// The base tip and this renderer's own text are joined. A base tip of "News" and own text
		// of "Updated" give "News - Updated".
		if( string.IsNullOrEmpty(m_toolTipText) ) {
			tipText = base.GetToolTipText();
		} else {
			string baseTT = base.GetToolTipText();
			if(string.IsNullOrEmpty(baseTT) ) {
				tipText = m_toolTipText;
			} else {
				tipText = baseTT + " - " + m_toolTipText;
			}
		}

		return tipText;
	} //GetToolTipText()
	
	public override void L_Prepare(CXTableView aTableView, int aRowIndex, int aColumnIndex, bool isHotCell) {
		base.L_Prepare (aTableView, aRowIndex, aColumnIndex, isHotCell);
		
		//--
		if(L_Font == null) {
			// The enlarged font is created only once, at 1.8 times the current size, so a 10-point
			// font becomes 18-point. Later calls reuse it.
			L_Font = CXFonts.GetFont(Font.FontFamily.Name, Font.Size * 1.80f);
		}
		
		// Assigned on every prepare, so painting always uses the enlarged font.
		Font = L_Font;
	} //L_Prepare()
	
	protected override void OnPaintBackground(PaintEventArgs pea) {
		base.OnPaintBackground(pea);
		
		// separator at bottom
		using( Pen linePen = new Pen(CXUITheme.StyledElements.StartPageStyle.ServiceHeaderLineColor) ) {
			Rectangle cRect = pea.ClipRectangle;
			// The line is drawn 2 pixels above the bottom of the clip rectangle and inset 2 pixels
			// on each side.
			pea.Graphics.DrawLine(linePen, cRect.Left + 2, cRect.Bottom - 2, cRect.Right - 2, cRect.Bottom - 2);
		}
	} //OnPaintBackground()
	
	#region Events & Callbacks
	void OnClick_newsTableHdrBtnRead(object sender,EventArgs e) {
		m_startPgCtlr.NewsTableModel.SyncLastReadNews();
	} //OnClick_newsTableHdrBtnRead()
	
	void OnClick_newsTableHdrBtnRefresh(object sender, EventArgs e) {
		m_startPgCtlr.ForceNewsTableRefresh();
	} //OnClick_newsTableHdrBtnRefresh()
	
	void OnUnreadNewsStateChanged_NewsTableModel(object sender, EventArgs e) {
		// Keeps the read button enabled only while the model reports unread news.
		m_newsTableHdrBtnRead.Enabled = m_startPgCtlr.NewsTableModel.HasUnreadNews;
	} //OnUnreadNewsStateChanged_NewsTableModel()

	void OnNewsDownloadStateChanged_startPgCtlr(object sender, EventArgs e) {
		m_newsTableHdrBtnRefresh.Enabled = ! m_startPgCtlr.NewsDownloadActive;
	} //OnNewsDownloadStateChanged_startPgCtlr()
	
	void OnStartpageStyleChanged_Theme(object sender, EventArgs e) {
		InitButtonImages();
	}
	#endregion // Events & Callbacks
} //class NewsTableHeaderRenderer
} //namespace Valrozo.Ctls.DesPage.Start
