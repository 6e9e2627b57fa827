/*
 * Renders one news-table cell as a title with an optional description block below it. L_Prepare
 * runs for each cell before painting. When the cell value is an OpenNewsItemLink, it sets the
 * title and a date-prefixed description; otherwise it shows the value's string. L_PreferredSize
 * and L_PaintContent both read the description and the title-to-description gap stored there, so a
 * cell with a description grows taller. News items also get a hand cursor, a hot-cell border and a
 * separate header colour once read.
 */
namespace Valrozo.Ctls.DesPage.Start {
    using System;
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
    using Valrozo.CYREZA.Utils;
    using Valrozo.Ctls.DesPage.Start.Cmd;


public class NewsItemRenderer : CXDefaultCellRenderer {
		//--
		OpenNewsItemLink m_cmdLnk;
		string m_descText;
		int m_textDist;
		
		public NewsItemRenderer(Type aReferredType) 
		: base( aReferredType) {
			// With this style off, WinForms does not raise DoubleClick events for this renderer
			// control.
			SetStyle(ControlStyles.StandardDoubleClick, false);
			L_Init();
		}
		
		public override void L_Dispose() {
			if( ! L_IsDisposed) {	
				m_cmdLnk = null;
				base.L_Dispose();
			}
		}
		
		void L_Init() {
			VerticAlign = StringAlignment.Near;
			m_cmdLnk = null;
			// Hides the hotkey prefix, so an '&' in a news title is drawn as written and not
			// turned into an underlined mnemonic.
			StnTextFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Hide;
		} //L_Init()

		#region API to be overidden
		public override object Clone() {
			NewsItemRenderer clonedRend = new NewsItemRenderer(this.ReferredType);
			CloneContent(clonedRend);
			return clonedRend;
		} //Clone()
		
		protected override void CloneContent(CXGenCellRenderer aGenCellRend) {
			base.CloneContent(aGenCellRend);
			NewsItemRenderer rend = (NewsItemRenderer)aGenCellRend;
			
			//..
			rend.Cursor = Cursor;
			// The clone refers to the same link object, not to a copy of it.
			rend.m_cmdLnk = m_cmdLnk;
			rend.m_descText = m_descText;
			rend.m_textDist = m_textDist;
		} //CloneContent()
		
		//--
		public override System.Drawing.Size L_PreferredSize {
			get {
				System.Drawing.Size textRect = base.L_PreferredSize; 
				
				if (m_descText != null) {
					// Adds three gaps plus the measured description height. With a 16-pixel font,
					// m_textDist is 4, so 12 pixels are added above the description's own height.
					textRect.Height = textRect.Height + m_textDist*3;
					textRect.Height += base.GetTextSize(m_descText).Height;
				}
				
				return textRect;
			}
		} //L_PreferredSize()
		
		protected override string GetToolTipText( ) {
			if ( m_cmdLnk != null && m_cmdLnk.Link != null) {
				return m_cmdLnk.Link;
			} 
			
			return base.GetToolTipText();
		} //GetToolTipText()
		
		protected override bool GetMultiLineState() {
			return true;
		}

		public override void L_Prepare(CXTableView aTableView, int aRowIndex, int aColumnIndex, bool isHotCell) {
			base.L_Prepare (aTableView, aRowIndex, aColumnIndex, isHotCell);
			
			//..
			m_cmdLnk = CellValue as OpenNewsItemLink;
			if( m_cmdLnk != null) {
				m_descText = m_cmdLnk.ShortDesc;
				// An empty short description counts as none, so the date moves into the title
				// line.
				if (m_descText == "") { m_descText = null; }
				// Despite its name, newsType holds the publication date formatted for the current
				// culture.
				string newsType = CXDateTime.FormatDateTimeForCurrCulture(m_cmdLnk.PubDate);
				// Without a description, the title becomes "date - title". With one, the title
				// stays plain and the description becomes "date - description".
				if (m_descText == null) {
					string fullDesc = newsType + " - "+ m_cmdLnk.Text;
					L_SetText(fullDesc);
				} else {
					L_SetText(m_cmdLnk.Text);
					m_descText = newsType +" - "+ m_descText;
				}	
			} else { // legancy: link w/o Desc: Show link
				// Any other cell value is shown as its string, with no description.
				L_SetText(CellValue.ToString());
				m_descText = null;
			}
			
			//
			BackColor = CXUITheme.StyledElements.StartPageStyle.BackColor.Value;
			// The gap is a quarter of the font height, for example 4 pixels for a 16-pixel font.
			// It is recomputed on each prepare.
			m_textDist = this.Font.Height/4; //Dist bet. Title and Desc
		} //L_Prepare()

		protected override void L_PaintContent(Graphics aGrfx, Rectangle aRect) {
			Color fc = CXUITheme.StyledElements.StartPageStyle.ServicesNewsHdrForeColor.Value;
			// The hot border and the read colour apply only to news items. Other link types keep
			// the default header colour.
			if (m_cmdLnk != null && m_cmdLnk.ItemType == OpenNewsItemLink.NewsType.NewsItem) {
				if( IsHotCell ) {
					PaintBorderRect(aGrfx, ClientRectangle, CXUITheme.Pens.NewsTableHotCellBorder);
				}

				if ( m_cmdLnk.IsRead) {
					fc = CXUITheme.StyledElements.StartPageStyle.ServicesNewsReadHdrForeColor.Value;
				}
			}

			// Header:
			StringFormat sf = this.MultiLineTextFormat;
			TextFormatFlags flags = CXPaintUtil.GetTextBoxFormatFlags(true, sf, true);
			TextRenderer.DrawText(aGrfx, this.Text, this.Font, aRect, fc, flags);
			
			// Desc:
			if (m_descText != null) {
				// The base size measures only the title, because the description is added only in
				// this class's override.
				System.Drawing.Size titleSize = base.L_PreferredSize;
				//move downs the rect with desc text...
				int moveDown = titleSize.Height + m_textDist;
				Rectangle descRect = new Rectangle(aRect.X, aRect.Y + moveDown, aRect.Width, aRect.Height - moveDown);
				TextRenderer.DrawText(aGrfx, m_descText, this.Font, descRect, ForeColor, flags);
			}
		} //L_PaintContent()
		
		/// <summary>
		/// Left empty so neither the marker nor the focus rectangle is drawn on news cells.
		/// </summary>
		protected override void PaintMarkerOrFocusRect(Graphics aGrfx, Rectangle aRect) {
			// don't show focus rect, etc...
		} //PaintMarkerOrFocusRect()
		#endregion API

		protected override void OnMouseMove(MouseEventArgs e) {
			base.OnMouseMove(e);
			// Only news items switch to the hand cursor.
			if (m_cmdLnk != null && m_cmdLnk.ItemType == OpenNewsItemLink.NewsType.NewsItem) {
				Cursor = Cursors.Hand;
			}
		}
} //class NewsItemRenderer
} //namespace Valrozo.Ctls.DesPage.Start
