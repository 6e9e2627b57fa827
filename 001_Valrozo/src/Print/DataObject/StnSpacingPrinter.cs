/*
 * Reserves blank vertical space when printing without drawing anything: the font's line height on
 * the given graphics, times the factor, is both the reported minimum height and the amount Print
 * moves down.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using Valrozo.CYREZA.Print;

namespace Valrozo.Print.DataObject
{
	public class StnSpacingPrinter : ICXPrintableObject
	{
		private float	m_factor;
		private Font	m_font;

		public StnSpacingPrinter ( float aFactor, Font aFont )
		{
			m_factor = aFactor;
			m_font = aFont;
		}

		public void L_Dispose()
		{
			m_font=null;
		}

		public float GetRequiredMinHeight(Graphics pgrfx, int aWidth, CXPrintController aPrtCtl, object aLastPrintedMarker)
		{
			float lineH = m_font.GetHeight(pgrfx);
			lineH *= m_factor;
			return lineH;
		}

		public CXPrintReturnValues Print(PrintPageEventArgs pea, RectangleF aRect, CXPrintController aPrtCtl, Object aLastPrintedMarker, bool isLoopPage)
		{
			float lineH = m_font.GetHeight(pea.Graphics);
			lineH *= m_factor;
			// Example: a line height of 12 with a factor of 0.5 gives newY = aRect.Top + 6.
			float newY = aRect.Top + lineH;
			CXPrintReturnValues retVal = new CXPrintReturnValues ( true, null, newY );
			return retVal;
		}
	}
}
