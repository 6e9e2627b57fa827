/*
 * A display segment that always yields the same fixed text. It ignores any value dictionaries,
 * never reports errors, and its Validate check does nothing.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using Valrozo.Main;

namespace Valrozo.TypeLib.XML.Format
{
	public class DisplayTextSegment : I_DisplaySegment
	{
		private string m_fixedText;

		/// <summary>
		/// A null text is stored as an empty string, so FormatString and GetText never return null.
		/// </summary>
		public DisplayTextSegment(string aText)
		{
			if (aText == null)
			{
				m_fixedText = "";
			}
			else
			{
				m_fixedText = aText;
			}
		}

		#region I_DisplaySegment Members

		public void L_Dispose()
		{
		}

		public string FormatString
		{
			get {return m_fixedText;}
		}

		public DisplaySegmentType SegmentType
		{
			get { return DisplaySegmentType.Text; }
		}


		public bool HasErrors
		{
			get { return false; }
		}

		public string GetErrMsg(bool simpleMsg)
		{
			return null;
		}

		public void Validate(List<string> attNames, List<string> elNames)
		{
		}

		/// <summary>
		/// Both dictionaries are ignored, so they may be null here.
		/// </summary>
		public string GetText(Dictionary<string, string> aValueDict, Dictionary<string, string> anElValueDict)
		{
			return m_fixedText;
		}
		#endregion

	}
}
