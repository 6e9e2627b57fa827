using System.Text;

using Valrozo.Exc;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Help;

namespace Valrozo.TypeLib.XML.Facet
{
	/// <summary>
	/// Holds the facets that are neither enumerations nor patterns (length, digits and range
	/// facets); a value must satisfy every one of them.
	/// </summary>
	public class SimpleFacetGroup : FacetGroup
	{
		public SimpleFacetGroup(FacetCollection aFacColl):
			base(aFacColl)
		{
		}

		/// <summary>
		/// Throws listing the descriptions of all facets the value does not satisfy.
		/// </summary>
		public void checkValue(object aValue)
		{
			StringBuilder valSb = new StringBuilder();
			GenFacet lGf;
			foreach (object fo in this.InternalFacetList)
			{
				lGf = (GenFacet) fo;
				if (!lGf.checkTypeValue(aValue))
				{
					valSb.Append(lGf.getFacetDescription());
					valSb.Append('\n');
				}
			}

			if (valSb.Length > 0)
			{
				throw new StnException(CXResMan.RM.GetString("msgErrInvalidValue"), valSb.ToString(), new CXHelpAttribute("hdlgErrInvalidFacetVal"));
			}
		}
	}
}
