using System.Drawing;
using System.Drawing.Printing;

using Valrozo.CYREZA.Print;

namespace Valrozo.Print {
	/// <summary>
	/// Header printed at the top of every page after the first: one text and an optional line
	/// under it.
	/// </summary>
	public class CyrezaPageHeader : CyrezaHeaderFooterBase, ICXPrintableObject {
		private string m_text;

		/// <param name="aText">Gets printed at the top of the page.</param>
		/// <param name="withLine">A line is drawn under the header if true.</param>
		public CyrezaPageHeader(string aText, bool withLine) : base (withLine){
			m_text = aText;
			CyrezaStringFormat.Alignment = StringAlignment.Near;
		}
		#region ICXPrintableObject Member

		public float GetRequiredMinHeight(Graphics pgrfx, int aWidth, CXPrintController aPrtCtl, object aLastPrintedMarker) {
			if(CHeight < 0){
				float l_textHeight = aPrtCtl.Font.GetHeight(pgrfx);
				float l_spacing = GetSpacing(l_textHeight);
				if(this.WithLine) CHeight = l_textHeight + 2.0f * l_spacing;
				else CHeight = l_textHeight + l_spacing;
			}
			return CHeight;
		}

		public CXPrintReturnValues Print(PrintPageEventArgs pea, RectangleF aRect
			, CXPrintController aPrtCtl, object aLastPrintedMarker, bool isLoopPage) {
			Graphics grfx = pea.Graphics;
			float l_textHeight = aPrtCtl.Font.GetHeight(grfx);
			float l_spacing = GetSpacing(l_textHeight);

			// Same layout as GetRequiredMinHeight: text, spacing, then the optional line and its
			// spacing.
			float l_curYPos = aRect.Top;
			RectangleF l_actRct = new RectangleF(aRect.X, l_curYPos, aRect.Width, l_textHeight);
			if(m_text != null) {
				grfx.DrawString(m_text, aPrtCtl.Font, Brushes.Black, l_actRct, CyrezaStringFormat);
			}
			l_curYPos += l_textHeight + l_spacing;
			if(this.WithLine) {
				grfx.DrawLine(Pens.Black, aRect.X, l_curYPos, aRect.Right, l_curYPos);
				l_curYPos += l_spacing;
			}

			// Like the document header, the absolute Y position after printing is returned.
			return new CXPrintReturnValues(true, null, l_curYPos);
		}
		#endregion
	}
}
