/*
 * Collects the facets of one group from an XML schema type, wrapping each XmlSchemaFacet in a
 * GenFacet bound to the owning FacetCollection. Subclasses read the wrapped facets through
 * InternalFacetList to check values against them.
 */
using System.Collections;
using System.Xml.Schema;

using Valrozo.Exc;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Help;
using Valrozo.TypeLib.XML;

namespace Valrozo.TypeLib.XML.Facet
{
	/// <summary>
	/// Holds GenFacet wrappers in insertion order. facetColl is non-null until L_Dispose runs.
	/// </summary>
	public class FacetGroup
	{
		private FacetCollection facetColl;
		private ArrayList internalFacetList;

		public FacetGroup(FacetCollection aFacColl)
		{
			facetColl = aFacColl;
			internalFacetList = new ArrayList();
		}

		/// <summary>
		/// facetColl doubles as the disposed marker, so a second call does nothing. Every held
		/// facet is disposed before the list is dropped.
		/// </summary>
		internal void L_Dispose()
		{
			if (facetColl != null)
			{
				facetColl = null;
				foreach (GenFacet gf in internalFacetList)
				{
					gf.L_Dispose();
				}
				internalFacetList.Clear();
				internalFacetList = null;
			}
		}

		protected FacetCollection FacetColl
		{
			get {return facetColl;}
		}

		protected ArrayList InternalFacetList
		{
			get {return internalFacetList;}
		}

		/// <summary>
		/// Each call adds a new wrapper, so adding the same schema facet twice gives two entries.
		/// </summary>
		public virtual void Add(XmlSchemaFacet aFac)
		{
			internalFacetList.Add(new GenFacet(aFac, facetColl));
		}

		/// <summary>
		/// Empties the list without calling L_Dispose on the removed facets.
		/// </summary>
		public void Clear()
		{
			internalFacetList.Clear();
		}

	}
}
