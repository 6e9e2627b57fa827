/*
 * Facet group whose facets form a union: a value is valid when any one facet's checkTypeValue
 * accepts it. checkValue enforces this rule. On rejection it throws a StnException whose
 * explanation lists up to five UI strings from getPossibleUIValueStrings. The two lookup methods
 * return the first facet that matches a value or a UI string, or null if none does.
 * getPossibleUIValueStrings keeps only those facets whose own value passes the facet collection's
 * check.
 */
using System;
using System.Xml.Schema;
using System.Collections;
using System.Text;
using Valrozo.CYREZA.Help;
using Valrozo.Exc;
using Valrozo.CYREZA;

namespace Valrozo.TypeLib.XML.Facet {
    // =============================================================
    /**
     * An Enumeration-group has a union of:
     *   Facets of type 'enumeration'  OR   Facets of type 'pattern'
     * 
     * Must be treated specially.
     */
    public class EnumGroup : FacetGroup {
        // ----------------------------------------------
        public EnumGroup(FacetCollection aFacColl) : base(aFacColl) { }
        // -------------------------------------------------------------
        public void checkValue(Object aValue, bool nullAllowed) {
            // Null passes only when nullAllowed is true; otherwise it skips the facet loop and is
            // reported as invalid.
            if (aValue == null && nullAllowed) return;

            bool isValid = false;
            if (aValue != null) {
                foreach (GenFacet tmpFacet in InternalFacetList)
                    if (tmpFacet.checkTypeValue(aValue)) {
                        isValid = true;
                        break;                 // the check was successful if a facet accepted the value
                    }
            }

            if (!isValid) {
                //-------------------
                // Write possible values.
                StringBuilder tmpStrBld = new StringBuilder();
                tmpStrBld.Append(Valrozo.CYREZA.CXResMan.RM.GetString("msgHintValidValues"));
                tmpStrBld.Append("\n\n");
                // tmpCount starts at 1 and rises after each appended value. After the fifth value
                // it reaches 6, so "..." is appended and the loop stops whenever the list has at
                // least five entries.
                int tmpCount = 1;
                foreach (String tmpString in getPossibleUIValueStrings()) {
                    tmpStrBld.Append(tmpString);
                    tmpStrBld.Append('\n');
                    tmpCount++;
                    if (tmpCount > 5) {
                        tmpStrBld.Append("...");
                        break;
                    }
                }

                throw new StnException(Valrozo.CYREZA.CXResMan.RM.GetString("msgErrInvalidValue"), tmpStrBld.ToString(), 
                                new Valrozo.CYREZA.Help.CXHelpAttribute("hdlgErrInvalidEnumVal"));
            }
        }
        // -------------------------------------------------------------
        public GenFacet getFacetByObject(Object aValue) {
            GenFacet givenFacet = null;
            foreach (GenFacet tmpFacet in InternalFacetList)
                if (tmpFacet.checkTypeValue(aValue)) {
                    givenFacet = tmpFacet;
                    break;
                }
            return givenFacet;
        }
        // -------------------------------------------------------------
        public GenFacet getFacetByUIString(String aUIValueString) {
            GenFacet givenFacet = null;
            foreach (GenFacet tmpFacet in this.InternalFacetList)
                if (tmpFacet.UIValueString.Equals(aUIValueString)) {
                    givenFacet = tmpFacet;
                    break;
                }
            return givenFacet;
        }
        // -------------------------------------------------------------
        public System.Collections.ArrayList getPossibleUIValueStrings() {
            System.Collections.ArrayList tmpStringList = new System.Collections.ArrayList();
            Object tmpValue;
            String tmpUIString;
            foreach (GenFacet tmpFacet in this.InternalFacetList) {
                tmpValue = tmpFacet.getFacetValue();
                try {
                    // ------------------
                    // Get UIString for value
                    tmpUIString = null;
                    // A facet with a translation gets its UI string from the collection's .NET and
                    // schema base types; any other facet uses its own UIValueString.
                    if (tmpFacet.HasTranslation)
                        tmpUIString = XMLSchemaUtils.GetUIStringForNetValue(tmpValue, FacetColl.NetBaseType, FacetColl.SchemaBaseTypeName);
                    else
                        tmpUIString = tmpFacet.UIValueString;

                    // The computed tmpUIString is used only for this check, and the list receives
                    // UIValueString. A facet that fails the check throws StnException, which is
                    // ignored, so that facet is simply left out.
                    this.FacetColl.checkValue(tmpValue, tmpUIString, true);
                    tmpStringList.Add(tmpFacet.UIValueString);
                } catch (StnException anEx) {
                    CXWAUtil.L_Ignore(anEx);
                }
            }
            return tmpStringList;
        }
    } // ------------------------------------------
} //----------------------------------------------
