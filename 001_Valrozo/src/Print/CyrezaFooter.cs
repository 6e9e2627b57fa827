/*
 * Prints a page footer made of one text row: the document name on the left, the print timestamp in
 * the centre and the localised page number on the right. An optional rule can be drawn above the
 * row. GetRequiredMinHeight reserves the same spacing and row height that Print later lays out.
 */
namespace Valrozo.Print
{
	using System.Text;
	using System.Drawing;
	using System.Drawing.Printing;
	using Valrozo.CYREZA;
	using Valrozo.CYREZA.Print;
	using Valrozo.CYREZA.Utils;

	/// <summary>
	/// Includes an Optinal Line, a centered TimeStamp a right oriented PageNumber (and a left oriented Document-Name).
	/// </summary>
	public class CyrezaFooter : CyrezaHeaderFooterBase, ICXPrintableObject
	{
		private string m_name;

		public CyrezaFooter(string aName, bool withLine) : base(withLine)
		{
			m_name = aName;
		}

		public float GetRequiredMinHeight(Graphics pgrfx, int aWidth, CXPrintController aPrtCtl, object aLastPrintedMarker)
		{
			// A negative CHeight means the height has not been computed yet. It is worked out once
			// and then cached. For example, a font height of 12 and a spacing s give 2s+12 with
			// the rule and s+12 without it.
			if (this.CHeight < 0.0f)
			{
				float tHeigth = aPrtCtl.Font.GetHeight(pgrfx);
				float tSpacing = GetSpacing(tHeigth);
				if (this.WithLine) this.CHeight = 2.0f * tSpacing + tHeigth;
				else this.CHeight = tSpacing + tHeigth;
			}
			return this.CHeight;
		}

		public CXPrintReturnValues Print(PrintPageEventArgs pea, RectangleF aRect, CXPrintController aPrtCtl, object aLastPrintedMarker, bool isLoopPage)
		{
			Graphics grfx = pea.Graphics;
			float textHeight = aPrtCtl.Font.GetHeight(grfx);
			float spacing = GetSpacing(textHeight);

			float tCurrTop = aRect.Top;
			if (this.WithLine)
			{
				tCurrTop += spacing;
				grfx.DrawLine(Pens.Black, aRect.X, tCurrTop, aRect.X + aRect.Width, tCurrTop);
			}
			// This second spacing, plus the first one used with the rule and the text row, matches
			// the cached height.
			tCurrTop += spacing;
			RectangleF targetRect = new RectangleF(aRect.X, tCurrTop, aRect.Width, textHeight);

			// All three strings share one target rectangle and differ only in alignment, so the
			// shared format is changed before each DrawString.
			CyrezaStringFormat.Alignment = StringAlignment.Near;
			grfx.DrawString(m_name, aPrtCtl.Font, Brushes.Black, targetRect, CyrezaStringFormat);

			CyrezaStringFormat.Alignment = StringAlignment.Center;
			grfx.DrawString(CXDateTime.FormatDateTimeForCurrCulture(aPrtCtl.PrintTimeStamp), aPrtCtl.Font, Brushes.Black, targetRect, CyrezaStringFormat);

			CyrezaStringFormat.Alignment = StringAlignment.Far;
			string tPageNo = CXResMan.RM.GetString("prnCyrezaPageTxt");
			// The resource text is used as a format string, with the page number filling its first
			// placeholder.
			tPageNo = string.Format(tPageNo, aPrtCtl.CurrentPageNo);
			grfx.DrawString(tPageNo, aPrtCtl.Font, Brushes.Black, targetRect, CyrezaStringFormat);

			CXPrintReturnValues prv = new CXPrintReturnValues(true, null, aRect.Top);
			return prv;
		}
	}
}
