/*
 * Parses one double-quoted literal from a search expression, starting at a given index, and turns
 * it into an XPath condition. The constructor runs L_Init, which reads the characters after the
 * opening quote. A leading '*' means "value ends with", a '*' just before the closing quote means
 * "value starts with", and a backslash takes the next character literally. The collected text
 * becomes SearchString, and the closing quote's position is kept for EndIndex. BuildXPExpr later
 * combines SearchString and both wildcard flags into one XPath comparison, and malformed input
 * raises CXSearchExprException.
 */
using System;
using System.Text;
using Valrozo.CYREZA.Help;

namespace Valrozo.CYREZA.XML.Filter
{
	public class CXSearchExprFixedString : CXSearchExprGenString
	{
		internal const string STN_EXPRTYPE_NAME	= @"FixedString";
		
		/// <summary>
		/// Index of the closing quote in the source expression, set once parsing ends.
		/// </summary>
		private int m_endIndex;
		/// <summary>
		/// Set by a '*' right before the closing quote; together with m_doEndsWith it selects
		/// contains() in BuildXPExpr.
		/// </summary>
		private bool m_doStartsWith;
		private bool m_doEndsWith;
		
		public CXSearchExprFixedString(string aSourceExpr, int aStartIndex) : base(null)
		{
			this.L_Init(aSourceExpr, aStartIndex);
		}
		
		private void L_Init(string aSourceExpr, int aStartIndex)
		{
			if (! (aStartIndex < aSourceExpr.Length) )
			{
				this.ThrowFixStrExc();
			}
			// The literal must open with a double quote at aStartIndex, or parsing stops with the
			// generic fixed-string error.
			if (!(aSourceExpr[aStartIndex] == '"') )
			{
				this.ThrowFixStrExc();
			}
			int currIndex = aStartIndex;
			
			currIndex = this.IncreaseIndex(aSourceExpr, currIndex);
			if (aSourceExpr[currIndex] == '*')
			{	// The fixed string ends with the specified value.
				m_doEndsWith = true;
				currIndex = this.IncreaseIndex(aSourceExpr, currIndex);
			}
			
			StringBuilder builder = new StringBuilder();
			bool exitLoop = true;
			// IncreaseIndex throws before currIndex can reach the end, so this loop only ends at a
			// closing quote; an unterminated literal throws instead.
			while( (exitLoop) && (currIndex < aSourceExpr.Length) )
			{
				char currChar = aSourceExpr[currIndex];
				switch (currChar)
				{
					case '\\':	// A masked sign
						currIndex = this.IncreaseIndex(aSourceExpr, currIndex);
						builder.Append(aSourceExpr[currIndex]);
						currIndex = this.IncreaseIndex(aSourceExpr, currIndex);
						break;
					
					case '"':	// The string end symbol
						this.SearchString = builder.ToString();
						exitLoop = false;
						break;
					
					case '*':	// The string wild card
						currIndex = this.IncreaseIndex(aSourceExpr, currIndex);
						// A wildcard is only allowed just before the closing quote; the loop then
						// stops at that quote on its next pass.
						if (aSourceExpr[currIndex] == '"')
						{
							m_doStartsWith = true;
						}
						else
						{
							string msg = CXResMan.RM.GetString("msgErrSearchExprFixStrM");
							string msgHnt = CXResMan.RM.GetString("msgErrSearchExprFixStrWCHnt1");
							msgHnt = String.Format(msgHnt, '*');
							string msgHnt2 = CXResMan.RM.GetString("msgErrSearchExprFixStrWCHnt2");
							msgHnt2 = String.Format(msgHnt2, '\\');
							throw new CXSearchExprException(msg, msgHnt + "\n\n" + msgHnt2, new CXHelpAttribute(@"htUsingSearchExpr"));
						}
						break;
					
					default:	// Any character is part of the string.
						builder.Append(currChar);
						currIndex = this.IncreaseIndex(aSourceExpr, currIndex);
						break;
				}
			}
			
			// Rejects a wildcard pattern with no text, such as "**", which would otherwise build a
			// starts-with with an empty value.
			if ( (string.IsNullOrEmpty(this.SearchString)) && (m_doStartsWith) )
			{
				this.ThrowFixStrExc();
			}
			m_endIndex = currIndex;
		}
		
		/// <summary>
		/// Returns anIndex + 1 but throws if that is past the last character, so a trailing
		/// backslash or a missing closing quote always fails.
		/// </summary>
		private int IncreaseIndex(string aSourceString, int anIndex)
		{
			int currIndex = anIndex + 1;
			if (!(currIndex < aSourceString.Length))
			{
				this.ThrowFixStrExc();
			}
			return currIndex;
		}
		
		private void ThrowFixStrExc()
		{
			string msg = CXResMan.RM.GetString("msgErrSearchExprFixStrM");
			string msgHnt = CXResMan.RM.GetString("msgErrSearchExprFixStrHnt1");
			msgHnt = String.Format(msgHnt, '"');
			string msgHnt2 = CXResMan.RM.GetString("msgErrSearchExprFixStrHnt2");
			msgHnt2 = String.Format(msgHnt2, '\\');
			throw new CXSearchExprException(msg, msgHnt + "\n\n" + msgHnt2, new CXHelpAttribute(@"htUsingSearchExpr"));
		}

		
		#region Properties
		
		public override string ExprType
		{
			get
			{
				return STN_EXPRTYPE_NAME;
			}
		}
		
		public override string BuildXPExpr(string anXPExpr, bool caseSens)
		{
			StringBuilder builder = new StringBuilder();
			if (string.IsNullOrEmpty(this.SearchString))
			{
				// Pattern "*" matches any non-empty value: (X and X!=""). Pattern "" matches a
				// missing or empty value: (not(X) or X="").
				if (m_doEndsWith)
				{
					builder.Append('(');
					builder.Append(anXPExpr);
					builder.Append(@" and ");
					builder.Append(anXPExpr);
					builder.Append(@"!=""""");
					builder.Append(')');
				}
				else
				{
					builder.Append(@"(not(");
					builder.Append(anXPExpr);
					builder.Append(@") or ");
					builder.Append(anXPExpr);
					builder.Append(@"=""""");
					builder.Append(')');
				}
			}
			else
			{
				if (m_doStartsWith)
				{
					string filterFunc = @"starts-with";
					if (m_doEndsWith)
					{
						filterFunc = @"contains";
					}
					CXSearchExprParser.GetExprStartFunc(filterFunc, anXPExpr, builder, caseSens);
					builder.Append(@", ");
					CXSearchExprParser.GetValueEndFunc(this.SearchString, builder, caseSens);
					builder.Append(')');
				}
				else
				{
					if (m_doEndsWith)
					{
						CXSearchExprParser.GetExprStartFunc(@"substring", anXPExpr, builder, caseSens);
						builder.Append(@", string-length(");
						builder.Append(anXPExpr);
						builder.Append(@")-");
						// XPath substring is 1-based, so this takes the last Length characters;
						// for "abc" it emits string-length(X)-2, and X="xxabc" gives substring
						// from 3, which is "abc".
						int startIndex = this.SearchString.Length - 1;
						builder.Append(startIndex.ToString());
						builder.Append(@")=");
						CXSearchExprParser.GetValueEndFunc(this.SearchString, builder, caseSens);
					}
					else
					{
						// With no wildcard, the value must equal SearchString exactly, subject to
						// caseSens.
						CXSearchExprParser.GetExprStartFunc(null, anXPExpr, builder, caseSens);
						builder.Append('=');
						CXSearchExprParser.GetValueEndFunc(this.SearchString, builder, caseSens);
					}
				}
			}
			return builder.ToString();
		}
		
		public int EndIndex
		{
			get
			{
				return m_endIndex;
			}
		}
		
		#endregion Properties
	}
}
