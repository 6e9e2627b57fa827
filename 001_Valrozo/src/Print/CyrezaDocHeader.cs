using System.Drawing;
using System.Drawing.Printing;
using Valrozo.CYREZA.Theme;

using Valrozo.CYREZA.Print;

namespace Valrozo.Print {
	/// <summary>
	/// Header or footer of a document.
	/// </summary>
	public class CyrezaDocHeader : CyrezaHeaderFooterBase, ICXPrintableObject {
		private string m_firstLine;
		private string m_secondLine;
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="aFirstLine">Gets printed first on the page.</param>
		/// <param name="aSecondLine">Gets printed second on the page.</param>
		/// <param name="withLine">A line is drawn under header/footer if true.</param>
		public CyrezaDocHeader(string aFirstLine, string aSecondLine, bool withLine) : base (withLine){
			m_firstLine = aFirstLine;
			m_secondLine = aSecondLine;
			CyrezaStringFormat.Alignment = StringAlignment.Near;
		}
		#region ICXPrintableObject Member

		/// <summary>
		/// Gets the required min height for printing.
		/// </summary>
		/// <param name="pgrfx"></param>
		/// <param name="aWidth">The width of the window.</param>
		/// <param name="aPrtCtl">The controller that controlls the printing process.</param>
		/// <param name="aLastPrintedMarker">The last printed string position or marker.</param>
		/// <returns></returns>
		public float GetRequiredMinHeight(Graphics pgrfx, int aWidth, CXPrintController aPrtCtl, object aLastPrintedMarker) {
			// CHeight below 0 means no height has been computed yet. The first result is cached,
			// so later calls with a different font or Graphics return the old value.
			if(CHeight < 0){
				float l_totalHeight = 0;

				// A null line adds neither its height nor its spacing, so both null with no rule
				// gives 0.
				float l_spacing = GetSpacing(aPrtCtl.Font.GetHeight(pgrfx));

				//the pathname
				if(m_firstLine != null) {
					using(Font l_lineFont = GetPathFont(aPrtCtl.Font)) {
						l_totalHeight += l_lineFont.GetHeight(pgrfx);
					}
					l_totalHeight += l_spacing;
				}
				//the desc
				if(m_secondLine != null) {
					using(Font l_lineFont = GetDescFont(aPrtCtl.Font)) {
						l_totalHeight += l_lineFont.GetHeight(pgrfx);
					}
					l_totalHeight += l_spacing;
				}
				//the line
				if(this.WithLine) l_totalHeight += l_spacing;

				CHeight = l_totalHeight;
			}

			return CHeight;
		}

		/// <param name="pea"></param>
		/// <param name="aRect"></param>
		/// <param name="aPrtCtl">The controller that controlls the printing process.</param>
		/// <param name="aLastPrintedMarker">The last printed string position or marker.</param>
		/// <param name="isLoopPage">Printing is looped from first to last page.</param>
		/// <returns>Information about the printing process of the item (marker and 
		/// height needed) plus success.</returns>
		public CXPrintReturnValues Print(PrintPageEventArgs pea, RectangleF aRect
			, CXPrintController aPrtCtl, object aLastPrintedMarker, bool isLoopPage) {
			Graphics grfx = pea.Graphics;

			float l_spacing = GetSpacing(aPrtCtl.Font.GetHeight(grfx));

			// The layout must stay in step with GetRequiredMinHeight, otherwise the reserved
			// height and the printed height drift apart.
			float l_curYPos = aRect.Top;

			//drawing the path
			if(m_firstLine != null) {
				using(Font l_lineFont = GetPathFont(aPrtCtl.Font)) {
					float l_actHeight = l_lineFont.GetHeight(grfx);
					RectangleF l_actRct = new RectangleF(aRect.X, l_curYPos, aRect.Width, l_actHeight);
					grfx.DrawString(m_firstLine, l_lineFont, Brushes.Black, l_actRct, CyrezaStringFormat);
					l_curYPos += l_actRct.Height;
				}
				l_curYPos += l_spacing;
			}
			//drawing the desc
			if(m_secondLine != null) {
				using(Font l_lineFont = GetDescFont(aPrtCtl.Font)) {
					float l_actHeight = l_lineFont.GetHeight(grfx);
					RectangleF l_actRct = new RectangleF(aRect.X, l_curYPos, aRect.Width, l_actHeight);
					grfx.DrawString(m_secondLine, l_lineFont, Brushes.Black, l_actRct, CyrezaStringFormat);
					l_curYPos += l_actRct.Height;
				}
				l_curYPos += l_spacing;
			}
			//drawing the line
			if(this.WithLine) {
				grfx.DrawLine(Pens.Black, aRect.X, l_curYPos, aRect.Right, l_curYPos);
				l_curYPos += l_spacing;
			}

			// The returned value is the absolute Y position after printing, not a height measured
			// from aRect.Top.
			CXPrintReturnValues l_ret = new CXPrintReturnValues(true, null, l_curYPos);
			return l_ret;
		}
		#endregion

		#region private methods
		/// <summary>
		/// Method for font creation.
		/// </summary>
		/// <param name="aFont"></param>
		/// <returns></returns>
		private Font GetPathFont(Font aFont) {
			// The first line uses the base size minus 1 and the second line the base size plus 2;
			// for example, a 10 pt font gives 9 pt and 12 pt.
			return CXFonts.GetFont(aFont.Name, aFont.Size - 1);
		}
		/// <summary>
		/// Method for font creation.
		/// </summary>
		/// <param name="aFont"></param>
		/// <returns></returns>
		private Font GetDescFont(Font aFont) {
			return CXFonts.GetFont(aFont.Name, aFont.Size + 2);
		}
		#endregion
	}
}
