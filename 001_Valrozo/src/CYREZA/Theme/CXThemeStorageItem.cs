/*
 * A node in a tree of named items, each holding string properties and child nodes, used to store
 * theme settings. SaveTo writes each node as an XML element whose attributes are its properties,
 * with its children nested inside. The static helpers convert values to and from strings using the
 * invariant culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
namespace Valrozo.CYREZA.Theme {
  public class CXThemeStorageItem {
    private String m_name;
    private Dictionary<String,String> m_properties;
    private List<CXThemeStorageItem> m_subitems;
    public CXThemeStorageItem(String aName) {
      m_name=aName;
      L_Init();
    }
    private void L_Init() {
      m_properties=new Dictionary<String,String>();
      m_subitems=new List<CXThemeStorageItem>();
    }
    public static String ConvertBool(bool aValue){
      return aValue.ToString(CultureInfo.InvariantCulture);
    }
    public static String ConvertInt(int aValue){
      return aValue.ToString(CultureInfo.InvariantCulture);
    }
    public static String ConverFloat(float aValue){
      return aValue.ToString(CultureInfo.InvariantCulture);
    }
    /// <summary>
    /// Matches "true" ignoring case; null, empty or any other text gives false.
    /// </summary>
    public static bool ConvertToBool(String aValue) {
      bool res=false;
      if (!string.IsNullOrEmpty(aValue)) {
        res = (aValue.ToLower()=="true");
      }
      return res;
    }
    /// <summary>
    /// Any parse failure, such as null, bad format or overflow, is swallowed and returns 0, so
    /// "abc" and "0" both read as 0. ConvertToFloat below works the same way.
    /// </summary>
    public static int ConvertToInt(String aValue){
      int iVal=0;
      try {
        iVal=int.Parse(aValue,CultureInfo.InvariantCulture);
      }
      catch(Exception exc){
        CXWAUtil.L_Ignore(exc);
      }      
      return iVal;
    }
    public static float ConvertToFloat(String aValue){
      float sVal=0f;
      try {
        sVal=float.Parse(aValue,CultureInfo.InvariantCulture);
      }
      catch(Exception exc){
        CXWAUtil.L_Ignore(exc);
      }
      return sVal;
    }
    public String Name{
      get {return m_name;}
    }
    public Dictionary<String,String> Properties{
      get {return m_properties;}
    }
    public List<CXThemeStorageItem> SubItems{
      get {return m_subitems;}
    }
    /// <summary>
    /// A pair with an empty name or value is dropped. Dictionary.Add throws ArgumentException when
    /// a name is repeated.
    /// </summary>
    public void AddProperty(String aPropName,String aPropValue) {
      if (!string.IsNullOrEmpty(aPropName) && !string.IsNullOrEmpty(aPropValue)) {
        m_properties.Add(aPropName,aPropValue);
      }
    }
    public CXThemeStorageItem AddSubItem(String aName){
      CXThemeStorageItem it=new CXThemeStorageItem(aName);
      m_subitems.Add(it);
      return it;
    }
    /// <summary>
    /// Prunes children bottom-up and returns true when this node ends with no children and no
    /// properties. A child that holds only empty children is removed too, because its own call
    /// returns true. Walking backward keeps the indices valid during RemoveAt.
    /// </summary>
    internal bool RemoveEmptyItems() {
      bool res=true;
      for (int i=(m_subitems.Count-1);i>=0;i--) {
        if (m_subitems[i].RemoveEmptyItems()) {
          m_subitems.RemoveAt(i);
        }
      }
      if (m_subitems.Count>0 || m_properties.Count>0) res=false;
      return res;
    }
    /// <summary>
    /// The finally block closes the element even when writing a property or a child throws. Names
    /// and keys must be valid XML names for XmlWriter.
    /// </summary>
    public void SaveTo(XmlWriter anXmlWriter) {     
      anXmlWriter.WriteStartElement(m_name);
      try {
        foreach (KeyValuePair<String,String> kvp in m_properties) {
          anXmlWriter.WriteAttributeString(kvp.Key,kvp.Value);
        }
        foreach (CXThemeStorageItem it in m_subitems) {
          it.SaveTo(anXmlWriter); 
        }
      }
      finally {
        anXmlWriter.WriteEndElement();
      }
    }
  }
}
