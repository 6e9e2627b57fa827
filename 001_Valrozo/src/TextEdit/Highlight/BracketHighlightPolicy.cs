/*
 * Checks whether the character at the caret is one of a configured pair of bracket characters. If
 * it is, the class builds arguments for a bracket-matching worker, searching forward after an open
 * bracket and backward before a close one.
 */
using System;

using Valrozo.TextEdit.Text;

namespace Valrozo.TextEdit.Highlight
{
	public class BracketHighlightPolicy
	{
		private char m_openC;
		private char m_closeC;

		public BracketHighlightPolicy(char anOpenChar, char aCloseChar)
		{
			m_openC = anOpenChar;
			m_closeC = aCloseChar;

			L_Init();
		}

		public void L_Dispose()
		{
		}

		private void L_Init()
		{}

		public char OpenChar
		{
			get { return m_openC; }
			set { m_openC = value; }
		}
		public char CloseChar
		{
			get { return m_closeC; }
			set { m_closeC = value; }
		}

		public BracketHighlightWorkerArgs GetBracketSearchWorkerArgs(IGenTextProvider aText, int aCaretIdx)
		{
			BracketHighlightWorkerArgs args = null;

			// Clamps the caret to a valid index: with 10 characters, caret 10 reads index 9 and a
			// negative caret reads 0.
			int tmpCaretIdx = Math.Min(aText.TextLength - 1, aCaretIdx);
			tmpCaretIdx = Math.Max(0, tmpCaretIdx);

			char textCharBeforeCaret = aText.GetTextCharAt(tmpCaretIdx);
			if (textCharBeforeCaret == m_openC)
			{
				int startPos = Math.Min(aText.TextLength - 1, tmpCaretIdx + 1);
				args = new BracketHighlightWorkerArgs(0, aText, m_openC, m_closeC, startPos, tmpCaretIdx, true);
			}
			else if (textCharBeforeCaret == m_closeC)
			{
				int startPos = Math.Max(0, tmpCaretIdx - 1);
				args = new BracketHighlightWorkerArgs(0, aText, m_openC, m_closeC, startPos, tmpCaretIdx, false);
			}

			// Returns null when the character is neither bracket.
			return args;
		}
	}
}
