/*
 * Wraps one XmlSchemaFacet together with the FacetCollection that supplies the .NET base type, the
 * schema base type name and the schema translator, and uses them to check values and build UI
 * text. At construction, the facet's appinfo is scanned for an "lp_enu" element whose valueID
 * names a translation. checkTypeValue picks a rule from the facet's runtime type, checkValueString
 * handles pattern facets, and getFacetDescription formats a resource text with UIValueString.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Text.RegularExpressions;
using static Valrozo.CYREZA.CXResMan;

namespace Valrozo.TypeLib.XML.Facet {
  public class GenFacet {

    private XmlSchemaFacet    oriFacet;
    private FacetCollection   facetColl;

    private string            uiValueString;
    private bool              hasTranslation;

    public GenFacet (XmlSchemaFacet anOriFacet, FacetCollection aFacetColl) {
      oriFacet  = anOriFacet;
      facetColl = aFacetColl;
      
      L_Init ();
    }

    /// <summary>
    /// Clearing runs only once, guarded by oriFacet; after that, the members that read oriFacet or
    /// facetColl can no longer be used.
    /// </summary>
    internal void L_Dispose () {
      if (oriFacet != null) {
        oriFacet = null;
        facetColl = null;

        uiValueString = null;
      }
    }

    private void L_Init () {
      uiValueString = null;
      hasTranslation = false;
      System.Collections.ArrayList appInfoElements = XMLSchemaUtils.GetLAppInfoElements (oriFacet);

      foreach (XmlElement el in appInfoElements)
        analyzeAppInfoElement (el);
    }

    /// <summary>
    /// Only "lp_enu" elements on enumeration facets count. GetAttribute returns an empty string for
    /// a missing attribute, so a missing valueID is ignored like an empty one. When several
    /// elements qualify, the last one wins.
    /// </summary>
    protected void analyzeAppInfoElement (XmlElement anEl) {
      if (anEl.LocalName == "lp_enu") {
        string key = null;

        if (getFacetType () == typeof (XmlSchemaEnumerationFacet)) {
          key = anEl.GetAttribute ("valueID");
          if (key.Length > 0) {
            if (facetColl.XMLSchema.Translator != null) {
              uiValueString = facetColl.XMLSchema.Translator.GetTranslation (key);
              // hasTranslation becomes true only when a translator exists; without one, the UI
              // string falls back to the facet value.
              hasTranslation = true;
            }
            else {
              hasTranslation = false;
            }
          }
        }
      }
    }

    public string UIValueString {
      get {
        // An empty or missing translation is replaced by the facet value rendered for the base
        // type, and that result is cached.
        if (uiValueString == null || uiValueString.Length == 0)
          uiValueString = XMLSchemaUtils.GetUIStringForNetValue (getFacetValue (), facetColl.NetBaseType, facetColl.SchemaBaseTypeName);

        return uiValueString;
      }
    }

    public bool HasTranslation {
      get {
        return hasTranslation;
      }
    }

    /// <summary>
    /// Length facets expect a string and digit facets a decimal; a value of any other type makes
    /// the cast throw InvalidCastException. The facet value is parsed with int.Parse on every call.
    /// </summary>
    public bool checkTypeValue (object aValue) {
      Type          facetType;
      int           strLength;
      int           tmpInt;
      decimal       decValue;

      facetType = oriFacet.GetType ();

      if (facetType == typeof (XmlSchemaLengthFacet)) {
        strLength = ((string)aValue).Length;
        tmpInt = int.Parse (oriFacet.Value);
        return strLength == tmpInt;
      }

      if (facetType == typeof (XmlSchemaMaxLengthFacet)) {
        strLength = ((string)aValue).Length;
        tmpInt = int.Parse (oriFacet.Value);
        return strLength <= tmpInt;
      }

      if (facetType == typeof (XmlSchemaMinLengthFacet)) {
        strLength = ((string)aValue).Length;
        tmpInt = int.Parse (oriFacet.Value);
        return strLength >= tmpInt;
      }

      if (facetType == typeof (XmlSchemaTotalDigitsFacet)) {
        decValue = (decimal)aValue;
        tmpInt = getTotalDigits (decValue);
        int maxDigits = int.Parse (oriFacet.Value);
        return tmpInt <= maxDigits;
      }

      if (facetType == typeof (XmlSchemaFractionDigitsFacet)) {
        decValue = (decimal)aValue;
        tmpInt = getFractionDigits (decValue);
        int maxDigits = int.Parse (oriFacet.Value);
        return tmpInt <= maxDigits;
      }

      // The conversion happens only after the length and digit cases, because those compare counts
      // rather than values of the base type.
      object facetValue = XMLSchemaUtils.ConvertSchemaValueStringToNetValue (oriFacet.Value, facetColl.NetBaseType);

      // Equals needs the same boxed type, so an int value never equals a long facet value.
      if (facetType == typeof (XmlSchemaEnumerationFacet))
        return facetValue.Equals (aValue);

      if (facetType == typeof (XmlSchemaMaxExclusiveFacet)) {
        // Range facets support DateTime, TimeSpan, int, decimal, double and float; any other base
        // type falls through to the final false. Example: maxExclusive 10 with an int base type
        // accepts 9 and rejects 10.
        Type valueType = facetColl.NetBaseType;
        if (valueType == typeof (DateTime)) return (DateTime)aValue < (DateTime)facetValue;
        if (valueType == typeof (TimeSpan)) return (TimeSpan)aValue < (TimeSpan)facetValue;
        if (valueType == typeof (int)) return (int)aValue < (int)facetValue;
        if (valueType == typeof (decimal)) return (decimal)aValue < (decimal)facetValue;
        if (valueType == typeof (double)) return (double)aValue < (double)facetValue;
        if (valueType == typeof (float)) return (float)aValue < (float)facetValue;
      }

      if (facetType == typeof (XmlSchemaMaxInclusiveFacet)) {
        Type valueType = facetColl.NetBaseType;
        if (valueType == typeof (DateTime)) return (DateTime)aValue <= (DateTime)facetValue;
        if (valueType == typeof (TimeSpan)) return (TimeSpan)aValue <= (TimeSpan)facetValue;
        if (valueType == typeof (int)) return (int)aValue <= (int)facetValue;
        if (valueType == typeof (decimal)) return (decimal)aValue <= (decimal)facetValue;
        if (valueType == typeof (double)) return (double)aValue <= (double)facetValue;
        if (valueType == typeof (float)) return (float)aValue <= (float)facetValue;
      }

      if (facetType == typeof (XmlSchemaMinExclusiveFacet)) {
        Type valueType = facetColl.NetBaseType;
        if (valueType == typeof (DateTime)) return (DateTime)aValue > (DateTime)facetValue;
        if (valueType == typeof (TimeSpan)) return (TimeSpan)aValue > (TimeSpan)facetValue;
        if (valueType == typeof (int)) return (int)aValue > (int)facetValue;
        if (valueType == typeof (decimal)) return (decimal)aValue > (decimal)facetValue;
        if (valueType == typeof (double)) return (double)aValue > (double)facetValue;
        if (valueType == typeof (float)) return (float)aValue > (float)facetValue;
      }

      if (facetType == typeof (XmlSchemaMinInclusiveFacet)) {
        Type valueType = facetColl.NetBaseType;
        if (valueType == typeof (DateTime)) return (DateTime)aValue >= (DateTime)facetValue;
        if (valueType == typeof (TimeSpan)) return (TimeSpan)aValue >= (TimeSpan)facetValue;
        if (valueType == typeof (int)) return (int)aValue >= (int)facetValue;
        if (valueType == typeof (decimal)) return (decimal)aValue >= (decimal)facetValue;
        if (valueType == typeof (double)) return (double)aValue >= (double)facetValue;
        if (valueType == typeof (float)) return (float)aValue >= (float)facetValue;
      }

      return false;
    }

    public bool checkValueString (string aValueString) {

      if (getFacetType () == typeof (XmlSchemaPatternFacet)) {
        // The anchors \A and \z force the pattern to cover the whole string, as XML Schema
        // patterns require, and the non-capturing group keeps alternations inside the anchors. Any
        // facet other than a pattern gives false.
        Match regexMatch = Regex.Match (aValueString, @"\A(?:" + oriFacet.Value + @")\z");
        if (regexMatch.Success) 
          return regexMatch.Value.Equals (aValueString);
      }

      return false;
    }

    public Type getFacetType () {
      return oriFacet.GetType ();
    }

    public object getFacetValue () {
      return XMLSchemaUtils.ConvertSchemaValueStringToNetValue (oriFacet.Value, facetColl.NetBaseType);
    }

    public string getFacetValueString () {
      return oriFacet.Value;
    }

    /// <summary>
    /// Enumeration and pattern facets have no resource key and return an empty string; the others
    /// format their resource text with UIValueString as argument {0}.
    /// </summary>
    public string getFacetDescription () {
      string facDescr = "";
      string resKey = null;
      Type facType = getFacetType ();
      
      if (facType == typeof (XmlSchemaLengthFacet)) resKey = "hnmFacFixedLength"; else
      if (facType == typeof (XmlSchemaMaxLengthFacet)) resKey = "hnmFacMaxLength"; else
      if (facType == typeof (XmlSchemaMinLengthFacet)) resKey = "hnmFacMinLength"; else
      
      if (facType == typeof (XmlSchemaTotalDigitsFacet)) resKey = "hnmFacMaxTotDigits"; else
      if (facType == typeof (XmlSchemaFractionDigitsFacet)) resKey = "hnmFacMaxFraDigits"; else
      
      if (facType == typeof (XmlSchemaMaxExclusiveFacet)) resKey = "hnmFacMaxExclusive"; else
      if (facType == typeof (XmlSchemaMaxInclusiveFacet)) resKey = "hnmFacMaxInclusive"; else
      if (facType == typeof (XmlSchemaMinExclusiveFacet)) resKey = "hnmFacMinExclusive"; else
      if (facType == typeof (XmlSchemaMinInclusiveFacet)) resKey = "hnmFacMinInclusive";

      if (resKey != null) {
        facDescr = RM.GetString (resKey);
        facDescr = String.Format (facDescr, UIValueString);
      }

      return facDescr;
    }

    /// <summary>
    /// Counts the decimal digits of the absolute value: 0 gives 1 and -12345 gives 5.
    /// </summary>
    private int getIntDigits (int anInt) {
      int nrDigits = 1;
      int tmpInt = anInt;

      if (tmpInt < 0)  tmpInt = tmpInt * -1;
      while (tmpInt > 9) {
        nrDigits++;
        tmpInt = tmpInt / 10;
      }

      return nrDigits;
    }

    /// <summary>
    /// Repeatedly shifts the fraction left and drops the integer part; decimal arithmetic is exact,
    /// so the loop ends. Example: 3.125 gives 0.125, 0.25, 0.5, then 0, for 3 digits. Trailing
    /// zeros, as in 1.50, are not counted.
    /// </summary>
    private int getFractionDigits (decimal aDec) {
      int     nrDigits = 0;
      decimal tmpDec = aDec - decimal.Truncate (aDec);

      while (tmpDec != 0) {
        nrDigits++;
        tmpDec = tmpDec * 10;
        tmpDec = tmpDec - decimal.Truncate (tmpDec);
      }

      return nrDigits;
    }

    private int getTotalDigits (decimal aDec) {
      int nrDigits = 0;
      // An integer part outside the int range makes this cast throw OverflowException.
      int intPart = (int)decimal.Truncate (aDec);

      // A zero integer part adds no digits, so 0.05 counts 2 and 12.5 counts 3.
      nrDigits = (intPart == 0) ? 0 : getIntDigits (intPart);
      nrDigits += getFractionDigits (aDec);

      return nrDigits;
    }
  }
  //class GenFacet
}
//namespace Valrozo.TypeLib.XML.Facet
