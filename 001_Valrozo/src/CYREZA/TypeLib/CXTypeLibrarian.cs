/*
 * Keeps one CXTypeDictionary per Type, created on first request and cached, and answers type and
 * field help through it. Subclasses can supply a dictionary subclass through GetDictionaryType.
 * That class needs a public constructor taking a Type, because it is built with
 * Activator.CreateInstance. A null type returns null.
 */
using System;
using System.Collections;
using Valrozo.CYREZA.Help;

namespace Valrozo.CYREZA.TypeLib
{
  public class CXTypeLibrarian
  {
    private Hashtable knownTypes;

    public CXTypeLibrarian() 
    {
      knownTypes = new Hashtable();      
    }

    public CXHelpAttribute GetTypeHelp(Type aType)
    {
      if (aType == null) return null;
  
      return GetTypeDict(aType).TypeHelp;
    }

    public CXHelpAttribute GetFieldHelp(Type aType, string fieldName)
    {
      if (aType == null) return null;

      return GetTypeDict(aType).GetFieldHelp(fieldName);
    }

    protected CXTypeDictionary GetTypeDict(Type aType)
    {    
      CXTypeDictionary vTypeDict;
      vTypeDict = (CXTypeDictionary)knownTypes[aType];      

      // A cache miss builds and stores the dictionary, so later calls for the same type reuse it.
      if (vTypeDict == null)    
        vTypeDict = addNewTypeSpec(aType);      

      return vTypeDict;
    }

    private CXTypeDictionary addNewTypeSpec(Type aType)
    {      
      Type vDictType = GetDictionaryType();
      CXTypeDictionary vTypeDict = (CXTypeDictionary)Activator.CreateInstance(vDictType, new object[] {aType});
     
      knownTypes.Add(aType, vTypeDict);      
      return vTypeDict;
    }

    protected virtual Type GetDictionaryType()
    {      
      return typeof(CXTypeDictionary);
    }
  }
}
