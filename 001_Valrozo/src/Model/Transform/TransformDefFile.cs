/*
 * Specializes the variable-text file for transform definitions. Its factory supplies a
 * TransformProcessor, so both the inherited lazy VarTextProcessor and the typed TransformProcessor
 * property yield that processor. Settings such as target path, extra command, alternate result
 * path, result display and processing mode are read from XML attributes. Absent enum attributes
 * fall back to None or Auto. Property changes first pass the base class's check, and then a
 * targetPath change goes through a further check that resolves the new path against the current
 * project.
 */
using System;

using Valrozo.IO;
using Valrozo.Model.Text;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Utils;
using Valrozo.TypeLib;
using Valrozo.TypeLib.XML;

using System.IO;
using System.Xml.Schema;
using XmlNode = System.Xml.XmlNode;
using XmlSchemaElement = System.Xml.Schema.XmlSchemaElement;
using XmlSchemaComplexType = System.Xml.Schema.XmlSchemaComplexType;
using XmlDocument = System.Xml.XmlDocument;

namespace Valrozo.Model.Transform
{
  public class TransformDefFile : VariableTextFile
  {
    #region Class members
    // Names for special XML-Elements and Attributes 
    private const string STN_TEMPLATE_FILE = "STN_XSLT.xslt";
    /// <summary>
    /// Path.Combine inserts the platform separator, giving "user\transform" on Windows.
    /// </summary>
    internal static readonly string STN_TARGETDIR_NAME = Path.Combine("user", "transform");    
    #endregion Class members

    #region Constructors
    public TransformDefFile(XmlNode anXmlNode, XMLSchema aSchema,
      XMLTypeDict aTypeDict, bool isDeepCopy)
      :
      base(anXmlNode, aSchema, aTypeDict, isDeepCopy)
    {
    }
    
    public TransformDefFile(XmlSchemaElement anXmlSchemaElement, XMLSchema aSchema, XmlDocument aTargetXmlDocument)
      :
      base(anXmlSchemaElement, aSchema, aTargetXmlDocument)
    {
    }
    #endregion Constructors

    #region Interface IDisposable
    public override void L_Dispose()
    {
      if (!L_IsDisposed)
      {
        base.L_Dispose();
      }
    }
    #endregion Interface IDisposable    

    protected override string StnTextTemplateFileName
    {
      get { return STN_TEMPLATE_FILE; }
    }

    /// <summary>
    /// TransformProcessor depends on this returning a TransformProcessor, because it casts the
    /// lazily created processor to that type.
    /// </summary>
    internal override GenVarTextProcessor GetNewVarTextProcessor()
    {
      return new TransformProcessor(this);
    }

    protected override String StnFullFileName
    {
      get
      {
        // Evaluates to the fixed name "Transform.xsx".
        return "Transform" + ".xsx";
      }
    }


    #region overrides
    protected override ProjectUnit GetProjectUnitCopy(XmlNode anXmlNode)
    {
      // The copy is built as a deep copy over the given node, using this file's schema and type
      // dictionary.
      TransformDefFile retVal = new TransformDefFile(anXmlNode, XMLSchema, TypeDict, true);
      return retVal;
    }

    protected override bool BeforePropertyChanged(GenMemberSpec aMemberSpec, object oldValue, object newValue)
    {
      // The base class can veto the change first. Only when it allows the change is the member
      // name checked for extra handling.
      bool ret = base.BeforePropertyChanged(aMemberSpec, oldValue, newValue);
      if (ret)
      {
        switch (aMemberSpec.Name)
        {
          case "targetPath":
            // The old and new values are cast to string, so targetPath values must be strings or
            // null.
            ret = this.BeforeTargetPathChanged((string)oldValue, (string)newValue);
            break;
          default:
            break;
        }
      }
      return ret;
    }
    #endregion overrides

    #region Public Properties
    public string TargetPath
    {
      get
      {
        return getXmlAttributeValue("targetPath");
      }
    }

    public string AdditionalCommand
    {
      get
      {
        return getXmlAttributeValue("additionalCmd");
      }
    }

    public string AltResultPath
    {
      get
      {
        return getXmlAttributeValue("altResultPath");
      }
    }

    public enum ShowResultType
    {
      None,
      Internal,
      External
    }

    public ShowResultType ShowResult
    {
      get
      {
        // An absent or empty showResult attribute gives None.
        ShowResultType retVal = ShowResultType.None;
        string showStr = getXmlAttributeValue("showResult");
        if (!String.IsNullOrEmpty(showStr))
        {
          retVal = CXStringUtil.StringToEnum<ShowResultType>(showStr, ShowResultType.None);
        }
        return retVal;
      }
    }

    public ProcessingMode ProcMode
    {
      get
      {
        // Auto is used when procMode is absent, and it is also the default passed to the
        // conversion helper.
        ProcessingMode retVal = ProcessingMode.Auto;
        string procStr = getXmlAttributeValue("procMode");
        if (!String.IsNullOrEmpty(procStr))
        {
          retVal = CXStringUtil.StringToEnum<ProcessingMode>(procStr, ProcessingMode.Auto);
        }
        return retVal;
      }
    }

    public TransformProcessor TransformProcessor
    {
      get 
      {
        return (TransformProcessor)VarTextProcessor;
      }
    }
    #endregion Public Properties
    #region Private methods
    private bool BeforeTargetPathChanged(string anOldValue, string aNewValue)
    {
      bool ret = true;
      Project currProject = getProject();
      // The target-path check only runs when the file belongs to a project whose memento holder is
      // enabled. Otherwise the change goes through as is.
      if ((currProject != null) && currProject.MementoHolder.Enabled)
      {
        if (!String.IsNullOrEmpty(aNewValue))
        {
          // The new value is resolved to a full path through the project. Its containing directory
          // and the file itself are then passed to IOHelper together with the "user/transform"
          // folder name and the allowed special folders.
          string targetPath = currProject.GetFullPathString(aNewValue);
          FileInfo finfo = new FileInfo(targetPath);
          string targetDirPath = finfo.DirectoryName;
          IOHelper.IsAdmittedTargetDirPath(targetDirPath, currProject, STN_TARGETDIR_NAME, sm_allowedSpecialFoldersForSave);
          IOHelper.IsAdmittedTargetFile(finfo);
        }
      }
      return ret;
    }
    #endregion Private methods

    #region Class variables
    /// <summary>
    /// Lists the special folders that are passed to IOHelper as allowed save locations, which here
    /// is only the Personal folder.
    /// </summary>
    private static Environment.SpecialFolder[] sm_allowedSpecialFoldersForSave = new Environment.SpecialFolder[] 
      {
        Environment.SpecialFolder.Personal,
      };
    #endregion Class variables

  }
}
