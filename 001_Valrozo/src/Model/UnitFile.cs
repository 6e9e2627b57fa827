/*
 * Ties a project unit to a separate data file whose project-relative path is kept in the
 * "dataPath" attribute of the unit's XML element. A unit built from project XML loads that file
 * through XMLData when it has an inner schema. A new unit takes the derived class's default file
 * name, which AfterInsertUnit swaps for a free name in the current project. Removing a unit marks
 * its file for deletion, and reinserting it clears that mark. SaveData stamps modifier attributes
 * with mementos disabled, then writes the data as a schema or as plain XML under the project
 * directory.
 */
using System;
using System.Text;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Dialog.MessageBox;
using Valrozo.CYREZA.Undo;
using Valrozo.CYREZA.Help;
using Valrozo.TypeLib;
using Valrozo.TypeLib.XML;
using Valrozo.TypeLib.XML.Exc;
using Valrozo.Main;


namespace Valrozo.Model
{
  /// <summary>
  /// Base class for all CRoadX units that are stored in <b>XML</b> or plain
  /// text files.
  /// </summary>

  public class UnitFile : ProjectUnit
  {
    //**************************** CONSTRUCTORS **************************//
    //*******************************************************************//

    public UnitFile(
      XmlNode anXmlNode, XMLSchema aSchema, XMLTypeDict aTypeDict, bool isDeepCopy) 
      : base(anXmlNode, aSchema, aTypeDict, isDeepCopy)
    {
      // Only this constructor loads data. The schema-element constructor leaves setup to
      // InitCompFromScratch.
      this.InitFromXmlNode(isDeepCopy);
    }

    public UnitFile(
      XmlSchemaElement anXmlSchemaElement, XMLSchema aSchema, 
      XmlDocument aTargetXmlDocument) 
      : base(anXmlSchemaElement, aSchema, aTargetXmlDocument)
    {
    }

    /// <override/>
    public override void L_Dispose()
    {
      if (!this.L_IsDisposed)
      {
        base.L_Dispose();
      }
    }
    //******************************* METHODS ****************************//
    //********************************************************************//

    private void InitFromXmlNode(bool isDeepCopy)
    {
      // Deep copies do not read the data file.
      if (!isDeepCopy)
      {
        XmlElement xmlEl = this.OriXmlNode as XmlElement;
        if (xmlEl != null)
        {
          try
          {
            string dataPath = xmlEl.GetAttribute("dataPath");
            // Units without an inner schema have no separate data to load.
            if (this.InnerSchema!=null)
            {
              this.SetDataFromFile();
            }
          }
          catch (Exception exc)
          {
            // The error is shown and then rethrown, so construction of the unit fails.
            CXMessageBox.ShowSysExceptionMessage(exc.Message+"\n\n"+exc.StackTrace);
            throw exc;
          }
        }
      }
    }

    /// <override/>
    protected override void InitCompFromScratch()
    {
      XmlElement xmlEl = this.OriXmlNode as XmlElement;
      string fileName = this.StnFullFileName;
      // dataPath is set before the base and derived initialisation run, so it is already present
      // when they run.
      xmlEl.SetAttribute("dataPath", fileName);
      base.InitCompFromScratch();
    }

    /*--------------------------------------------------------------------*/
    public string DataUri
    {
      get
      {
        // Throws if the node is not an element. GetAttribute returns "" when the attribute is
        // absent.
        XmlElement xmlEl = (XmlElement)OriXmlNode;
        return xmlEl.GetAttribute("dataPath");
      }
    }
    //*****************************************************//
    /// <summary>Returned fileName should not contain project path 
    /// specification</summary>
    protected virtual string StnFullFileName
    {
      // This placeholder is returned unless a derived class overrides it. AfterInsertUnit treats a
      // path equal to this value as still needing a real name.
      get { return "NoFileName defined"; }
    }

    /// <override/>
    internal override Component GetDeepCopy()
    {
      // The copy is given the default file name instead of the source's path.
      UnitFile outUnit = (UnitFile)base.GetDeepCopy();
      string dataPath = this.StnFullFileName;
      // Because the copy's path equals StnFullFileName, AfterInsertUnit gives it a free name, so
      // the copy and the source do not share one file.
      outUnit.rawSetXmlAttributeValue("dataPath", dataPath);
      return outUnit;
    }

    /// <override/>
    internal override void AfterInsertUnit()
    {
      Project prj = this.getProject();
      if (prj != null)
      {
        ProjHandler ph= ProjHandler.Inst;
        if (ph.CurrentProject!=null)
        {
          // Units that carry a buildDate keep their path unchanged.
          string buildDate = getXmlAttributeValue("buildDate");
          if (String.IsNullOrEmpty(buildDate))
          {
            string dataPath = getXmlAttributeValue("dataPath");
            // A rename happens only when the path is empty or still the default. In that case
            // GetNextFreeFileName picks a name that is not yet used in the project.
            if (String.IsNullOrEmpty(dataPath) || 
              dataPath.Equals(this.StnFullFileName))
            {
              string newPath = ProjHandler.Inst.CurrentProject.
                GetNextFreeFileName(this.StnFullFileName);
              rawSetXmlAttributeValue("dataPath", newPath);
            }
          }
          //.. Undelete the file of the inserted unit in case it was deleted 
          //   since last save.
          string projectPath = Path.Combine(ph.ProjectPath, this.DataUri);
          // If the file exists, a deletion mark set when the unit was earlier removed is cleared.
          FileInfo finfo = new FileInfo(projectPath);
          if (finfo.Exists)
            prj.UnsetFileForDeletion(projectPath);
        }
      }
      base.AfterInsertUnit();
    }

    /// <override/>
    internal override void AfterRemoveUnit()
    {
      Project prj = this.getProject();
      if (prj != null)
      {
        //.. Mark the file of the removed unit for deletion.
        string projectPath= Path.Combine(ProjHandler.Inst.ProjectPath, this.DataUri);
        // The file is only marked for deletion here; the project acts on the mark later. A file
        // that does not exist is not marked.
        FileInfo finfo = new FileInfo(projectPath);
        if (finfo.Exists)
          prj.SetFileForDeletion(projectPath);
      }
      base.AfterRemoveUnit();
    }

    private void SetDataFromFile()
    {
      try
      {
        // DataUri is project-relative and is read against InnerSchema.
        XMLData xmlDat = new XMLData(this.DataUri, this.InnerSchema);
        this.XMLData = xmlDat.XmlData;
      }
      catch (XmlLoadException xle)
      {
        StringBuilder strBuild = new StringBuilder();
        strBuild.Append(CXResMan.RM.GetString("msgXmLoadErrFile"));
        strBuild.Append(' ');
        strBuild.Append(this.DataUri);
        strBuild.Append("\n\n");
        strBuild.Append(CXResMan.RM.GetString("msgXmLoadErrCnt"));
        strBuild.Append(' ');
        strBuild.Append(xle.ErrorCount.ToString());
        strBuild.Append("\n\n");
        strBuild.Append(xle.Explanation);
        CXMessageBox.ShowMessage(CXIconType.Error, xle.Message,
          strBuild.ToString(), CXMessageType.Close, 
          new CXHelpAttribute("hdlgErrXmlDataLoad"));
        // After a failed load the message is shown and the data is cleared. SaveData then skips
        // writing, because XMLData is null.
        this.XMLData = null; //clear corr. comp.
      }
    }

    /// <summary>
    /// During save, data of children are serialized into the XML data 
    /// document in DataUri located under the current project. Sets 
    /// "lastmodificationdate" and "lastmodifier".
    /// </summary>
    protected override void SaveData()
    {
      Project prj = this.getProject();
      if (prj != null)
      {
        // The two stamp attributes are set with the memento holder disabled, so they do not become
        // undo steps.
        prj.MementoHolder.Enabled = false;
        this.setXmlAttributeValue("lastmodificationdate",
          XmlConvert.ToString(DateTime.Now, XmlDateTimeSerializationMode.Local));
        this.setXmlAttributeValue("lastmodifier", SystemInformation. UserName);
        prj.MementoHolder.Enabled = true;

        //.. Ensure that current dir is project directory
        Directory.SetCurrentDirectory(prj.Path);
        if (this.XMLData!=null)
        {
          // GetFullPath resolves the relative DataUri against the project directory set just
          // above.
          string path = Path.GetFullPath(this.DataUri);
          FileInfo finfo = new FileInfo(path);
          DirectoryInfo dir = finfo.Directory;
          // Missing folders on the data path are created before writing.
          if (!dir.Exists)
            Directory.CreateDirectory(dir.FullName);
          // A path ending in ".xsd" (case-sensitive) is written by SaveSchema; any other path is
          // written as plain XML.
          if (path.EndsWith(".xsd"))
            this.SaveSchema(path);
          else
            this.SaveData(path);
        }
      }
    }
    
    //*****************************************************/
    private void SaveData(string aPath)
    {
      XmlTextWriter toWriter = null;
      try
      {
        // Output is UTF-8 and indented. The writer is closed in finally, even if saving throws.
        toWriter = new XmlTextWriter(aPath, System.Text.Encoding.UTF8);
        toWriter.Formatting = Formatting.Indented;
        this.XMLData.Save(toWriter);
      }
      finally
      {
        if (toWriter!=null) toWriter.Close();
      }
    }

    //*****************************************************/
    private void SaveSchema(string aPath)
    {
      string xmldat= this.XMLData.OuterXml;
      xmldat= xmldat.Replace(UnitFileConst.XMLSchemaRepln, "http://www.w3.org/2001/XMLSchema");
      XmlDocument xmldoc = new XmlDocument();
      xmldoc.LoadXml(xmldat);
      XmlTextWriter toWriter = null;
      try
      {
        toWriter = new XmlTextWriter(aPath, System.Text.Encoding.UTF8);
        toWriter.Formatting = Formatting.Indented;
        xmldoc.Save(toWriter);
      }
      finally
      {
        if (toWriter!=null) toWriter.Close();
      }
    }
    /*--------------------------------------------------------------------*/
    /// <override/>
    protected override bool BeforePropertyChanged(GenMemberSpec aMemberSpec,
      object oldValue, object newValue)
    {
      bool result = base.BeforePropertyChanged(aMemberSpec, oldValue, newValue);
      // Only changes to dataPath get this extra check; other properties keep the base result.
      if (result && (aMemberSpec.Name.Equals("dataPath")))
      {
        // A dataPath change is rejected when the value is null or empty, or when its combination
        // with the project path is not a usable file path. Path.Combine or the FileInfo
        // constructor throws for such paths, and that rejects the change.
        result = false; //Assume that error.
        if (newValue!=null)
        {
          string path = (string)newValue;
          if (path!=null && path.Length>0)
          {            
            string prjPath = ProjHandler.Inst.ProjectPath;
            try
            {
              string absPath = System.IO.Path.Combine(prjPath, path);
              FileInfo finfo = new FileInfo(absPath);
              // The FileInfo is built only as a check; reaching this line means the combined path
              // is usable.
              result= true; //No error.
            }
            catch(Exception exc)
            {
              CXWAUtil.L_Ignore(exc);
            }
          }
        }
      }
      // false rejects the property change.
      return result;
    }
    //**************************** PROPERTIES ***************************//
    //*******************************************************************//

    private struct UnitFileConst
    {
      //****************************//
      internal const string XMLSchemaRepln= 
        XMLSchema.STN_XML_W3SCHEMANAMESPACE_REPL;
    }
  }
}
