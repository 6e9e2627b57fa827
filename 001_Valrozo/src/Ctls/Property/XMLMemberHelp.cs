using System;

using Valrozo.Main;
using Valrozo.Model;
using Valrozo.TypeLib.XML;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Help;
using Valrozo.CYREZA.Undo;
using Valrozo.CYREZA.Utils;


namespace Valrozo.Ctls.Property
{
  /// <summary>
  /// Summary description for XMLMemberHelp.
  /// </summary>
  public class XMLMemberHelp : ICXHelpTopic
  {
    /// <summary>
    /// Every help member reads from this spec, so it must not be null.
    /// </summary>
    private XMLMemberSpec m_memSpec;

	  #region Constructors
	  public XMLMemberHelp(XMLMemberSpec xmlMember)
	  {
      m_memSpec = xmlMember;
	  }
    #endregion Constructors

    #region ICXHelpTopic Members
    public string HelpID 
    {
      get 
      {
        return m_memSpec.NameID;
      }
    }

    public string GetTitle()
    {
	    return m_memSpec.HelpTitle;
    }

    public string GetDescription()
    {
	    return m_memSpec.HelpDescription;
    }

    public string GetUrl()
    {
      // Set up the base url based on current Project or on StartupPath
      // Schema url depends on the current project:
      // 1: standalone Schema-file (absolute path) 
      // 2: load-once Schema .. no relationship to last opened project then.
      string baseUrlDir = null;

      string schemaFileName = null;
      if (m_memSpec.XMLSchema != null)
      {
        schemaFileName = m_memSpec.XMLSchema.FileUri;
      }
      string helpUrl = null;
      string relTopicUrl = m_memSpec.HelpUrl;
      // A schema that lives outside the schema directory is resolved against the current project;
      // with no project the relative topic is dropped, so only the base directory is passed on.
      if (schemaFileName == null || !schemaFileName.StartsWith(ProjHandler.Inst.GetSchemaDir()))
      {
        Project p = ProjHandler.Inst.CurrentProject;
        if (p != null)
          baseUrlDir = p.Path;
        else
          relTopicUrl = null;
      }
      // Schemas inside the schema directory, or a project with an empty path, fall back to the
      // application startup directory.
      if (String.IsNullOrEmpty(baseUrlDir))
        baseUrlDir = System.Windows.Forms.Application.StartupPath;

      helpUrl = CXWinApplication.CurrentApplication.HelpManager.ConvertToFullHelpUrl(
        baseUrlDir, relTopicUrl);

	    return helpUrl;
    }
    #endregion ICXHelpTopic Members

  }
}
