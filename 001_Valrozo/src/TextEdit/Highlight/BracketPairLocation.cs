/*
 * Holds the text positions of an opening bracket and its closing partner, with a check that they
 * form a usable pair.
 */
namespace Valrozo.TextEdit.Highlight
{
	public class BracketPairLocation
	{
		private int m_openCharPos;
		private int m_closeCharPos;

		public BracketPairLocation(int anOpenCharPos, int aCloseCharPos)
		{
			m_openCharPos = anOpenCharPos;
			m_closeCharPos = aCloseCharPos;
		}

		public int OpenCharPos
		{
			get { return m_openCharPos; }
			set { m_openCharPos = value; }
		}
		public int CloseCharPos
		{
			get { return m_closeCharPos; }
			set { m_closeCharPos = value; }
		}

		/// <summary>
		/// For example, (3, 3) and (-1, 5) are both invalid.
		/// </summary>
		public bool IsValid
		{
			get { return m_openCharPos >= 0 && m_closeCharPos > m_openCharPos; }
		}
	}
}
