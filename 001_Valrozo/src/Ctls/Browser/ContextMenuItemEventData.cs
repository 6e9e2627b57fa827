/*
 * Holds the data a context-menu item event carries: the anchor link, the image link, the image alt
 * text and the element's position. All four are set once in the constructor and are only read
 * through getters afterwards, so nothing changes them after construction.
 */
using System.Drawing;

namespace Valrozo.Ctls.Browser
{
	public class ContextMenuItemEventData
	{
		private string m_ancHref;
		private string m_imgHref;
		private string m_imgAlt;
		private Point m_elPosition;

		public ContextMenuItemEventData
			( string anAncHref
			, string anImgHref
			, string anImgAlt
			, Point anElementPosition
			)
			: base()
		{
			m_ancHref = anAncHref;
			m_imgHref = anImgHref;
			m_imgAlt = anImgAlt;
			m_elPosition = anElementPosition;
		}

		public string AnchorHref
		{
			get
			{
				return m_ancHref;
			}
		}

		public string ImageHref
		{
			get
			{
				return m_imgHref;
			}
		}

		public string ImageAlt
		{
			get
			{
				return m_imgAlt;
			}
		}

		public Point ElementPosition
		{
			get
			{
				return m_elPosition;
			}
		}
	}
}
