/*
 * Checks a string against the pattern facets of a schema type. A value is valid when at least one
 * pattern accepts it. Otherwise it raises an error that lists the allowed patterns.
 */
using System.Text;
using System.Xml.Schema;

using Valrozo.Exc;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Help;
using Valrozo.TypeLib.XML;

namespace Valrozo.TypeLib.XML.Facet
{
	public class PatternGroup : FacetGroup
	{
		public PatternGroup(FacetCollection aFacColl):
			base(aFacColl)
		{
		}

		/// <summary>
		/// Returns quietly on a match and throws StnException when none matches. An empty group
		/// therefore always throws.
		/// </summary>
		public void checkValue(string aValueString)
		{
			bool lFnd = false;
			GenFacet lGf;
			// Patterns are alternatives, so the first match ends the search.
			foreach (object fo in this.InternalFacetList)
			{
				lGf = (GenFacet) fo;
				if (lGf.checkValueString(aValueString))
				{
					lFnd = true;
					break;
				}
			}

			// Builds the hint text. At most five patterns are listed, and "..." is appended once
			// the fifth has been added.
			if (!lFnd)
			{
				StringBuilder msgSb = new StringBuilder();
				StringBuilder valSb = new StringBuilder();
				// pos is one more than the number of patterns appended so far. One pattern leaves
				// it at 2; five patterns push it to 6.
				int pos = 1;
				foreach (object ef in this.InternalFacetList)
				{
					lGf = (GenFacet) ef;
					valSb.Append(lGf.getFacetValueString());
					valSb.Append('\n');
					pos++;
					// When pos reaches 6, five patterns have been listed and the loop stops.
					if (pos > 5)
					{
						valSb.Append("...");
						break;
					}
				}
				// pos > 2 means two or more patterns were listed, so the plural hint is used. A
				// single pattern gives pos 2 and the singular hint.
				if (pos > 2)
					msgSb.Append(CXResMan.RM.GetString("msgHintValidPatterns"));
				else
					msgSb.Append(CXResMan.RM.GetString("msgHintValidPattern"));
				msgSb.Append("\n\n");
				msgSb.Append(valSb.ToString());
				// The message names the invalid value error, the detail holds the hint and
				// patterns, and the help attribute links the error to its help topic.
				throw new StnException(CXResMan.RM.GetString("msgErrInvalidValue"), msgSb.ToString(), new CXHelpAttribute("hdlgErrInvalidPattVal"));
			}
		}
	}
}
