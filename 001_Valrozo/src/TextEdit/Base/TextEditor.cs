/*
 * Holds selection state for a text editor. SelectionHolder keeps the current selection and the one
 * before it, and TextHighlight describes a fixed span of text by start, length and its background
 * and foreground colours.
 */
namespace Valrozo.TextEdit.Base
{
	public class SelectionHolder
	{
		private int m_lastSelStart;
		private int m_lastSelLength;
		
		private int m_currSelStart;
		private int m_currSelLength;
		
		/// <summary>
		/// Both the current and the previous selection start as position 0 with length 0.
		/// </summary>
		public SelectionHolder()
		{
			m_lastSelStart = 0;
			m_lastSelLength = 0;
			m_currSelStart = 0;
			m_currSelLength = 0;
		}
		
		#region Disposing
		
		public void L_Dispose()
		{
		}
		
		#endregion Disposing
		
		/// <summary>
		/// Copies all four int fields, so later SetCurrSelection calls on either instance leave the
		/// other unchanged.
		/// </summary>
		public SelectionHolder L_Clone()
		{
			SelectionHolder selHolder = new SelectionHolder();
			selHolder.m_lastSelStart = this.m_lastSelStart;
			selHolder.m_lastSelLength = this.m_lastSelLength;
			selHolder.m_currSelStart = this.m_currSelStart;
			selHolder.m_currSelLength = this.m_currSelLength;
			return selHolder;
		}
		
		#region Properties

		public int LastSelectionStart
		{
			get
			{
				return m_lastSelStart;
			}
		}
		
		public int LastSelectionLength
		{
			get
			{
				return m_lastSelLength;
			}
		}
		
		public int CurrSelectionStart
		{
			get
			{
				return m_currSelStart;
			}
		}
		
		public int CurrSelectionLength
		{
			get
			{
				return m_currSelLength;
			}
		}
		
		/// <summary>
		/// Moves the current selection into the last one before storing the new one, so only one
		/// step of history is kept; setting (5,3) and then (10,0) leaves Last=(5,3) and
		/// Curr=(10,0).
		/// </summary>
		public void SetCurrSelection(int aCurrSelStart, int aCurrSelLength)
		{
			m_lastSelStart = m_currSelStart;
			m_lastSelLength = m_currSelLength;
			this.m_currSelStart = aCurrSelStart;
			this.m_currSelLength = aCurrSelLength;
		}
		
		#endregion Properties
	}
	
	public class TextHighlight
	{
		public readonly int SelStart;
		public readonly int SelLen;
		public readonly System.Drawing.Color BackColor;
		public readonly System.Drawing.Color ForeColor;
		
		public TextHighlight(int aSelStart, int aSelLen, System.Drawing.Color aBackColor, System.Drawing.Color aForeColor)
		{
			SelStart = aSelStart;
			SelLen = aSelLen;
			BackColor = aBackColor;
			ForeColor = aForeColor;
		}
	}
}
