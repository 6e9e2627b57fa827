/*
 * Collects the restriction facets that apply to one schema attribute or element, and checks values
 * against them. At construction it walks the object's simple type and that type's base simple
 * types. For complex types with simple content, it walks the restriction or extension base
 * instead. Each facet found goes into one of three groups: enumerations, patterns or all other
 * facets. Enumerations are kept only from the first type in the walk that declares any, which is
 * the most derived one. Patterns from each type form their own PatternGroup in the set, and
 * checkValue runs a value through whichever groups apply.
 */
using System;
using System.Xml;
using System.Xml.Schema;

namespace Valrozo.TypeLib.XML.Facet {
  public  class FacetCollection {    
    /// <summary>
    /// Supplies the schema object and the schema used to resolve named base types. L_Dispose clears
    /// it, and that also marks the instance as disposed.
    /// </summary>
    private XMLSchemaObjectInfo m_schemaObjectInfo;
    /// <summary>
    /// Stays null when no enumeration facet is found. Its null state also tells GetFacetsFromColl
    /// whether it may still take enumerations.
    /// </summary>
    private EnumGroup m_enumGroup;
    private PatternGroupSet m_patternGroupSet;
    private SimpleFacetGroup m_simpleFacetGroup;
    // ---------------------------------------------
    // c'tor
    public FacetCollection(XMLSchemaObjectInfo aSchemaObjectInfo) {
      m_schemaObjectInfo = aSchemaObjectInfo; 
      // --
      L_Init();
    }
    // ---------------------------------------------
    internal void L_Dispose() {
      // Acts only while the schema info is still set, so a second call does nothing.
      if (m_schemaObjectInfo != null) {            
        if (m_enumGroup != null) {
          m_enumGroup.L_Dispose();
          m_enumGroup = null;
        }
        if (m_patternGroupSet != null) {
          m_patternGroupSet.L_Dispose();
          m_patternGroupSet = null;
        }
        if (m_simpleFacetGroup != null) {
          m_simpleFacetGroup.L_Dispose();
          m_simpleFacetGroup = null;
        }
        m_schemaObjectInfo  = null;
      }
    }
    // ---------------------------------------------
    private void L_Init() {      
      m_enumGroup = null;
      // The pattern set and the simple group are created before the walk because GetFacetsFromColl
      // adds to them directly. The enum group is created later, only when needed.
      m_patternGroupSet = new PatternGroupSet(this);
      m_simpleFacetGroup = new SimpleFacetGroup(this);
      // Must run last, because the walk needs both groups and the schema info in place.
      GetFacets(m_schemaObjectInfo.SchemaObject);      
    }
    // ---------------------------------------------
    public System.Type NetBaseType {
      get {
        return m_schemaObjectInfo.NetBaseType;
      }
    }
    // ---------------------------------------------
    public XmlQualifiedName SchemaBaseTypeName {
      get {
        return m_schemaObjectInfo.SchemaBaseTypeName;
      }
    }
    // ---------------------------------------------
    public XMLSchema XMLSchema {
      get {
        return m_schemaObjectInfo.XMLSchema;
      }
    }
    // ---------------------------------------------
    internal EnumGroup EnumerationGroup {
      get {
        return m_enumGroup;
      }
    }
    // ---------------------------------------------
    internal void checkValue(object anObject, string aValueString, bool nullAllowed) {
      // The enum check gets the typed object and the null flag, patterns are tested only on
      // non-empty strings, and other facets only on a non-null object. For example, an empty
      // string with a null object skips both the pattern check and the simple facet check.
      if (m_enumGroup != null) m_enumGroup.checkValue(anObject, nullAllowed);
      if ((aValueString != null) && (aValueString.Length > 0)) m_patternGroupSet.checkValue(aValueString);
      if (anObject != null) m_simpleFacetGroup.checkValue(anObject);
    }
    // ---------------------------------------------
    internal bool hasEnumerationGroup() {
      return (m_enumGroup != null);
    }
    // ---------------------------------------------
    private void GetFacets(XmlSchemaObject anSObject) {
      // Only attributes and elements yield facets; any other schema object leaves all groups
      // empty.
      XmlSchemaAttribute sAtt = anSObject as XmlSchemaAttribute;
      if (sAtt != null) {
        GetAttributeFacets(sAtt);
      } else {
        XmlSchemaElement sEl = anSObject as XmlSchemaElement;
        if (sEl != null) GetElementFacets(sEl);
      }
    }
    // ---------------------------------------------
    private void GetAttributeFacets(XmlSchemaAttribute anSAtt) {
      GetSimpleTypeFacets(anSAtt.AttributeSchemaType);
    }
    // ---------------------------------------------
    private void GetElementFacets(XmlSchemaElement anSEl) {
      // A complex element type contributes facets only through simple content; see
      // GetComplexTypeFacets.
      XmlSchemaType st = anSEl.ElementSchemaType;
      XmlSchemaSimpleType sSimpleType = st as XmlSchemaSimpleType;
      if (sSimpleType != null) {
        GetSimpleTypeFacets(sSimpleType);
      } else {
        XmlSchemaComplexType sComplexType = st as XmlSchemaComplexType;
        if (sComplexType != null) GetComplexTypeFacets(sComplexType);
      }
    }
    // ---------------------------------------------
    private void GetSimpleTypeFacets(XmlSchemaSimpleType aSimpleType) {
      XmlSchemaSimpleTypeContent content = aSimpleType.Content;
      XmlSchemaSimpleTypeRestriction sRestr = content as XmlSchemaSimpleTypeRestriction;

      // Only restriction content carries facets here. List and union content add none, but their
      // base type is still walked.
      if  (sRestr != null) GetFacetsFromColl(sRestr.Facets);
      // Recursing up the base chain gathers inherited facets, most derived first. The walk stops
      // when the base is not a simple type.
      XmlSchemaType bt = aSimpleType.BaseXmlSchemaType;
      XmlSchemaSimpleType bsst = bt as XmlSchemaSimpleType;
      if (bsst != null) {
        GetSimpleTypeFacets(bsst);
      }
    }
    // ---------------------------------------------
    private void GetComplexTypeFacets(XmlSchemaComplexType aComplexType) {
      // Only simple-content models are examined. Complex content, and types without a content
      // model, add no facets.
      if (aComplexType.ContentModel != null) {
        XmlSchemaSimpleContentRestriction ssrCnt = aComplexType.ContentModel.Content as XmlSchemaSimpleContentRestriction;
        if (ssrCnt != null) {
          GetFacetsFromColl(ssrCnt.Facets);
          // An inline base type is walked directly. Otherwise a named base is looked up in the
          // schema.
          XmlSchemaSimpleType bst = ssrCnt.BaseType;
          if (bst != null) {
            GetSimpleTypeFacets(bst);
          } else {
            if (! ssrCnt.BaseTypeName.IsEmpty) GetFacetsFromQName(ssrCnt.BaseTypeName);
          }
        } else {
          // An extension declares no facets of its own, so only its named base is looked up.
          XmlSchemaSimpleContentExtension sExt = aComplexType.ContentModel.Content as XmlSchemaSimpleContentExtension;
          if (sExt != null) {
            if (! sExt.BaseTypeName.IsEmpty) {
              GetFacetsFromQName(sExt.BaseTypeName);
            }
          }
        }  
      }
    }
    // ---------------------------------------------
    private void GetFacetsFromQName(XmlQualifiedName aQName) {      
      // A name the schema cannot resolve gives null and adds nothing.
      XmlSchemaType s = m_schemaObjectInfo.XMLSchema.GetXmlSchemaType(aQName);
      if (s != null) {
        XmlSchemaSimpleType t = s as XmlSchemaSimpleType;
        if (t != null) {
          GetSimpleTypeFacets(t);
        } else {
          XmlSchemaComplexType c = s as XmlSchemaComplexType;
          if (c != null) GetComplexTypeFacets(c);
        }
      }
    }
    // ---------------------------------------------
    private void GetFacetsFromColl(XmlSchemaObjectCollection aFacetColl) {     
      System.Collections.ArrayList enumFacets = new System.Collections.ArrayList();
      System.Collections.ArrayList patternFacets = new System.Collections.ArrayList();
      XmlSchemaFacet sFacet;      
      XmlSchemaEnumerationFacet sEnumFacet;
      XmlSchemaPatternFacet sPatternFacet;
      foreach (XmlSchemaObject obj in aFacetColl) {
        // The cast assumes every item in the collection is a facet.
        sFacet = (XmlSchemaFacet) obj;
        sEnumFacet = sFacet as XmlSchemaEnumerationFacet;
        if (sEnumFacet != null) {
          // Once an enum group exists, enumerations from base types are skipped, so the most
          // derived enumeration list is the one that wins.
          if (m_enumGroup == null) enumFacets.Add(sEnumFacet);
        } else {
          sPatternFacet = sFacet as XmlSchemaPatternFacet;
          if (sPatternFacet != null) {
            patternFacets.Add(sPatternFacet);
          } else {
            m_simpleFacetGroup.Add(sFacet);
          }

        }
      }
      if ((m_enumGroup == null) && (enumFacets.Count > 0)) {
        m_enumGroup = new EnumGroup(this);
        foreach (Object eF in enumFacets) {
          sEnumFacet = (XmlSchemaEnumerationFacet)eF;
          m_enumGroup.Add(sEnumFacet);
        }        
      }
      // Each call that finds patterns adds a new PatternGroup. A derived type and its base that
      // both declare patterns therefore give two groups in the set.
      if (patternFacets.Count > 0) {
        PatternGroup pLst = new PatternGroup(this);
        foreach (Object pF in patternFacets) {
          sPatternFacet = (XmlSchemaPatternFacet)pF;
          pLst.Add(sPatternFacet);
        }
        m_patternGroupSet.Add(pLst);
      }
    }
  }
}
