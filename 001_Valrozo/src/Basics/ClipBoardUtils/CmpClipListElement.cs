namespace Valrozo.Basics.ClipBoardUtils {
  using System;
  using System.Collections;

  using Valrozo.Model;
  using Valrozo.CYREZA.IO;
  using Valrozo.TypeLib;
  using Valrozo.TypeLib.XML;


  // This class is a data holder for inner state functions of AppConnector and ProjHandler.
  public class CmpClipListElement
  {
    // For example compAsXmlPA/s10_watex/c10_watex_sts
    private string m_sBaseNodePath;

    private Component m_component;

    public CmpClipListElement() { }

    public CmpClipListElement(Component aCmp)
    {
      InitWith(aCmp);
    }

    /// <summary>
    /// Cannot be used afterwards; the component is disposed and both fields are null.
    /// </summary>
    internal void L_Dispose()
    {
      m_component.L_Dispose();
      m_component = null;
      m_sBaseNodePath = null;
    }

    // Preferences: none.
    // Preconditions: aCmp != null && aCmp.getXmlParent() != null && xpath exists in DOM tree
    // Postconditions: none.
    private void InitWith(Component aCmp)
    {
      string xpath = aCmp.GetNodePathForSchema();
      
      // The base node path will look like "dpo2clip/c00_incoming_folder". If this is
      // a 1:n composite, the array element will be appended with [0] to the xpath. If
      // this information would be evaluated on insertion, then the first element of
      // the array would be overwritten with undo elements. This is not problematic,
      // since the actual stored component is selected on undo (either added or not...),
      // s.t. the undo action is indifference of the array element information below.
      // "aName" is not necessarily unique, note. It is only unique if the sibling
      // sequence is respected; that is m_IndexInParent is paid attention for in
      // findXMLChildWithLocalName()
      if (xpath.EndsWith(aCmp.OriXmlNode.LocalName))
      {
        // Remove the last n characters and the last '/'.
        m_sBaseNodePath = xpath.Substring(0, xpath.Length - (aCmp.OriXmlNode.LocalName.Length + 1));
      }
      else
      {
        m_sBaseNodePath = xpath;
      }

      // Create a copy of the component and insert it over the original. Make sure that at all
      // occurences of the information about aCmp the deep copy is being used.
      m_component = aCmp.GetDeepCopy();
    }

    public string  SchemaBaseNodePath
    {
      get { return m_sBaseNodePath; }
    }

    public Component ClipComponent
    {
      get 
      { 
        return m_component; 
      }
    }

    public string GetShortDescription()
    {
      return m_component.DescriptionString;
    }

    public CmpClipListElement GetDeepCopy()
    {
      CmpClipListElement tgt = new CmpClipListElement();
      tgt.m_sBaseNodePath = this.m_sBaseNodePath;
      // Deep copies the component too, so the two elements never share one.
      tgt.m_component = this.m_component.GetDeepCopy();

      return tgt;
    }

    // Preconditions: none
    // Postconditions: none
    // Returns: whether the list element is effected by the schema change or not,
    // paste it or not.
    internal bool IsAffectedBySchemaChange(XMLSchema anOldXMLSchema, XMLSchema aNewXMLSchema, bool isRealConnect)
    {
      bool isRelevant = false;

      XMLSchema nestedSchema = null;

      // This will be true if the pasted data is an external file. Otherwise
      // the datafile must have been checked already; especially, if the
      // package was not imported there will be NO adjustment on behalb of
      // the datafile's inner schema component's datafile source link.
      DataFile df = this.ClipComponent as DataFile;
      if (df != null) nestedSchema = df.InnerSchemaComponent.DataSchema;
      else nestedSchema = this.ClipComponent.XMLSchema;

      if ((!isRealConnect && anOldXMLSchema == nestedSchema) ||
          ( isRealConnect && aNewXMLSchema == nestedSchema))
      {
        isRelevant = true;
      }
      else
      {
        ArrayList dependentDataFiles = new ArrayList(5);
        Project.GetAllDataFiles(this.ClipComponent, dependentDataFiles);
        foreach (DataFile ddf in dependentDataFiles)
        {
          XMLSchema ddfSchema = ddf.InnerSchemaComponent.DataSchema;

          if ((!isRealConnect && anOldXMLSchema == ddfSchema) ||
              ( isRealConnect && aNewXMLSchema == ddfSchema))
          {
            isRelevant = true;
            break;
          }
        }
      }

      return isRelevant;
    }
  }
}
