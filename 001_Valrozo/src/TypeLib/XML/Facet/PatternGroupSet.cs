/*
 * Holds a list of PatternGroup objects for a facet collection and checks a value string against
 * each group in the order added. checkValue returns nothing, so any reaction to a failing check
 * comes from the groups themselves.
 */
using System.Collections;
using System.Windows.Forms;

namespace Valrozo.TypeLib.XML.Facet {
	/// <summary>Hält die einzelnen PatternGroup's zusammen, und prüft gegen deren.</summary>
    public class PatternGroupSet {
        private FacetCollection facetColl;
        private ArrayList internalPatternGroups;

        #region Konstruktion
        public PatternGroupSet(FacetCollection aFacColl) {           
            facetColl = aFacColl;
            internalPatternGroups = new ArrayList();           
        }

        /// <summary>
        /// The facetColl check makes a repeated call do nothing; a set built with a null collection
        /// is never cleared here.
        /// </summary>
        internal void L_Dispose() {
            if (facetColl != null) {
                facetColl = null;
                internalPatternGroups.Clear();
                internalPatternGroups = null;
            }
        }
        #endregion // Konstruktion
        #region Steuerung

        public void Clear() {
            internalPatternGroups.Clear();
        }

		/// <summary>Fügt an die Liste der Patterngruppen eine Patterngruppe an.</summary>
		/// <param name="aFac">Die anzufuegende Patterngruppe</param>
        public void Add(PatternGroup aFac) {
            internalPatternGroups.Add(aFac);
        }

        /// <summary>
        /// An empty set checks nothing.
        /// </summary>
        public void checkValue(string aValueString) {
            foreach (PatternGroup pg in internalPatternGroups)
                pg.checkValue(aValueString);
        }
        #endregion // Steuerung
    }
}
