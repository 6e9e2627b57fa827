/*
 * Holds one display format for a component: a font and background and foreground colours, where
 * Color.Empty means no colour was set. The object tracks whether it owns the font. L_Dispose
 * releases the font only when SetFont was told to hand over ownership. L_Reset disposes and then
 * returns every field to the unset state.
 */
using System.Drawing;

using Valrozo.Main;
using Valrozo.Model;

namespace Valrozo.TypeLib.XML.Format
{
	public class CompFormat
	{
		private CompFormatSet m_compFormatSet;
		private Font m_font;
		/// <summary>
		/// True only when the font passed to SetFont must be disposed by this object. A shared font
		/// is left alone.
		/// </summary>
		private bool m_doDisposeFont;
		private Color m_backColor;
		private Color m_foreColor;

		public CompFormat(CompFormatSet aCompFormatSet)
		{
			m_compFormatSet = aCompFormatSet;
			L_Init();
		}

		/// <summary>
		/// The font reference is cleared before Dispose is called, so nothing reads a disposed font
		/// through FormatFont.
		/// </summary>
		public virtual void L_Dispose()
		{
			if (m_font != null)
			{
				// A font supplied without ownership is only dropped, not disposed.
				if (m_doDisposeFont)
				{
					Font lf = m_font;
					m_font = null;
					lf.Dispose();
				}

				m_font = null;
			}

			m_compFormatSet = null;
		}

		/// <summary>
		/// Colour.Empty and a null font mark each setting as unset.
		/// </summary>
		private void L_Init()
		{
			m_backColor = System.Drawing.Color.Empty;
			m_foreColor = System.Drawing.Color.Empty;
			m_font = null;
			m_doDisposeFont = false;
		}

		/// <summary>
		/// Dispose runs before Init, so an owned font is released before its reference is cleared.
		/// </summary>
		internal virtual void L_Reset()
		{
			L_Dispose();
			L_Init();
		}

		protected CompFormatSet UIFormats
		{
			get {return m_compFormatSet;}
		}


		#region color & font access

		internal Font FormatFont
		{
			get	{return m_font;}
		}

		/// <summary>
		/// Replaces the font without disposing a previously owned one. Callers that change fonts
		/// should reset first if the old font was owned.
		/// </summary>
		internal void SetFont(Font aFont, bool doDisposeFont)
		{
			m_font = aFont;
			m_doDisposeFont = doDisposeFont;
		}

		internal Color BackColor
		{
			get {return m_backColor;}
			set {m_backColor = value;}
		}

		internal Color ForeColor
		{
			get {return m_foreColor;}
			set {m_foreColor = value;}
		}

		#endregion
	}
}
