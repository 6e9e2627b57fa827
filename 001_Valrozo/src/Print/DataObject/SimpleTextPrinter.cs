using System;
using System.Drawing;
using System.Drawing.Printing;
using Valrozo.CYREZA.Print;

namespace Valrozo.Print.DataObject
{
	/// <summary>
	/// Printable object that prints text lines one below the other in one font; a line wider than
	/// the page wraps. Lines that do not fit on the page go on the next one, the marker being the
	/// index of the next line to print.
	/// </summary>
	public class SimpleTextPrinter : ICXPrintableObject
	{
		private string[]	m_lines;
		private Font		m_font;
		private Color		m_backColor;
		private Color		m_foreColor;

		public SimpleTextPrinter ( string aText, Font aFont ) : this ( new string[] { aText }, aFont )
		{
		}

		public SimpleTextPrinter ( string[] aLines, Font aFont ) : this ( aLines, aFont, Color.Empty, Color.Black )
		{
		}

		/// <summary>
		/// An empty back color leaves the paper as it is.
		/// </summary>
		public SimpleTextPrinter ( string[] aLines, Font aFont, Color aBackColor, Color aForeColor )
		{
			m_lines = aLines;
			if (m_lines == null) m_lines = new string[0];
			m_font = aFont;
			m_backColor = aBackColor;
			m_foreColor = aForeColor;
		}

		public void L_Dispose()
		{
			m_lines = null;
			m_font = null;
		}

		/// <summary>
		/// The next line to print must fit at least.
		/// </summary>
		public float GetRequiredMinHeight(Graphics pgrfx, int aWidth, CXPrintController aPrtCtl, object aLastPrintedMarker)
		{
			return GetLineHeight(pgrfx, GetStartIndex(aLastPrintedMarker), aWidth);
		}

		public CXPrintReturnValues Print(PrintPageEventArgs pea, RectangleF aRect, CXPrintController aPrtCtl, Object aLastPrintedMarker, bool isLoopPage)
		{
			Graphics grfx = pea.Graphics;
			int lineIdx = GetStartIndex(aLastPrintedMarker);
			float curY = aRect.Top;

			using (Brush foreBrush = new SolidBrush(m_foreColor))
			{
				while (lineIdx < m_lines.Length)
				{
					float lineH = GetLineHeight(grfx, lineIdx, aRect.Width);
					// A line that does not fit ends this page; the controller calls again on the
					// next page with the index of this line as marker.
					if (curY + lineH > aRect.Bottom)
					{
						return new CXPrintReturnValues(false, lineIdx, curY);
					}
					RectangleF lineRect = new RectangleF(aRect.X, curY, aRect.Width, lineH);
					if (!m_backColor.IsEmpty)
					{
						using (Brush backBrush = new SolidBrush(m_backColor))
						{
							grfx.FillRectangle(backBrush, lineRect);
						}
					}
					if (m_lines[lineIdx] != null)
					{
						grfx.DrawString(m_lines[lineIdx], m_font, foreBrush, lineRect);
					}
					curY += lineH;
					lineIdx++;
				}
			}
			return new CXPrintReturnValues(true, null, curY);
		}

		private static int GetStartIndex(object aLastPrintedMarker)
		{
			int startIdx = 0;
			if (aLastPrintedMarker is int) startIdx = (int)aLastPrintedMarker;
			return startIdx;
		}

		/// <summary>
		/// One font line, or more when the line wraps at the given width.
		/// </summary>
		private float GetLineHeight(Graphics aGrfx, int aLineIdx, float aWidth)
		{
			float lineH = m_font.GetHeight(aGrfx);
			if (aLineIdx < m_lines.Length && !String.IsNullOrEmpty(m_lines[aLineIdx]))
			{
				lineH = Math.Max(lineH, aGrfx.MeasureString(m_lines[aLineIdx], m_font, (int)aWidth).Height);
			}
			return lineH;
		}
	}
}
