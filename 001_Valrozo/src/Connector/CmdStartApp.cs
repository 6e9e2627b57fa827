/*
 * Command bound to F9 that starts a linked file or application. perform first lets ProjHandler
 * accept pending changes, resolves the link against the current project's path and hands the
 * result to CXEnvironment.StartProcess.
 */
using System;
using Valrozo.CYREZA;
using static Valrozo.CYREZA.CXResMan;
using Valrozo.CYREZA.Cmd;
using Valrozo.Main;
using System.Windows.Forms;
using Valrozo.Model;
using System.IO;
using Valrozo.CYREZA.IO;

namespace Valrozo.Connector
{
  public class CmdStartApp
    : CXGenericCommand
  {
    #region INSTANCE MEMBERS
    private string m_LinkName;
    #endregion INSTANCE MEMBERS

    #region INSTANCE METHODS
    public CmdStartApp(string aLink)
    {
      LinkName = aLink;
      L_Init();
    }

    private void L_Init()
    {
      Name = "cmdAppConn";
      Text = RM.GetString("cmdAppConStart");
      AbbriviatedText = RM.GetString("cmdAppConStartAbb");
      ImageName = "imIcoStartAppl#it#";
      ToolbarGroupName = "cmdGrpMainLink";
      Shortcut = Shortcut.F9;
      ShortcutKeys = Keys.F9;
    }

    public string LinkName
    {
      get
      {
        return m_LinkName;
      }

      set
      {
        m_LinkName = value;
        // The enabled state follows the link: a null or empty link disables the command.
        setEnabled(m_LinkName != null && m_LinkName.Length > 0);
      }
    }

    #region FIRST METHODS /INTERFACES OR SO
    public override void perform()
    {
      // Nothing is started when pending changes are not accepted.
      if (ProjHandler.Inst.AcceptPendingChanges()) {

        if (!string.IsNullOrEmpty(m_LinkName)) {

          string lFullName = m_LinkName;
          try {
            Project lProj = ProjHandler.Inst.CurrentProject;
            if (lProj != null) {
              lFullName = lProj.GetFullPathString(m_LinkName);
            }
          } catch (Exception e) {
            // If path resolution fails, the link is used exactly as given.
            CXWAUtil.L_Ignore(e);
          }
          try {
            Uri lUri = CXIOUtils.GetFileUriFromFullLink(lFullName);
            if (lUri != null) {
              string lLeftPart = lUri.GetLeftPart(UriPartial.Path);
              // A path-only left part shorter than the absolute URI means a query or fragment
              // follows. For .htm or .html targets the URI string replaces the path, so a suffix
              // such as page.html#intro is kept.
              if (lLeftPart.Length != lUri.AbsoluteUri.Length) {
                FileInfo lFi = new FileInfo(lUri.LocalPath);
                if (lFi.Extension == ".htm" || lFi.Extension == ".html") {
                  lFullName = lUri.ToString();
                }
              }
            }
          } catch {
          }
          CXEnvironment.StartProcess(lFullName, true);

        }
      }
    }
    #endregion
    #endregion INSTANCE METHODS
  }
}
