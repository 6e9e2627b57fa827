namespace Valrozo.Connector {
  using System;
  using System.Collections;
  using System.Windows.Forms;
  using System.Text;
  using System.Collections.Generic;
  using System.IO;

  using Valrozo.Exc;
  using Valrozo.CYREZA;
  using Valrozo.CYREZA.PropStore;
  using Valrozo.CYREZA.Cmd;
  using Valrozo.CYREZA.Dialog;
  using Valrozo.CYREZA.Dialog.MessageBox;
  using Valrozo.CYREZA.Help;
  using Valrozo.CYREZA.IO;
  using static Valrozo.CYREZA.CXResMan;
  using Valrozo.Ctls.TWin;

  using Valrozo.Model;
  using Valrozo.Main;
  using Valrozo.TypeLib;
  using Valrozo.TypeLib.XML;
  using Valrozo.IO;

  /// <summary>
  /// This class handles the situations, where the selected
  /// objects in the model have consequences for components of
  /// the view. This are menus, toolbars, documenthosts etc.
  /// In fact any application specific code, that should be
  /// executed when the selection changes, comes here.
  /// </summary>
  public class AppConnector: ICXStatePersistComp
  {
    #region CONSTANTS
    /// <summary>
    /// Source and target folder name for document templates, under the startup path and under the
    /// personal application path.
    /// </summary>
    internal const string STN_SYSDOCTEMPLATES_DIR = "DocTemplates";
    /// <summary>
    /// Default relative folder for new documents, returned by StnNewDocFolder while no custom
    /// folder is set.
    /// </summary>
    internal const string STN_NEWDOC_FOLDER       = "documents";
    internal const bool   STN_SHOW_NEWDOCSAVEDLG  = false;
    /// <summary>
    /// Name of the project's link file folder; relative links written by SetLinkEndInCurrComp start
    /// with "." + separator + this name.
    /// </summary>
    internal static string LINKFILES_DIR          = "linkfiles";
    #endregion

    private static AppConnector m_SingleInst = null;

    #region MEMBERS
    private CXCommandGroup  m_cmdGroup;
    private CmdLinkConnect  m_CmdLinkConnect;
    private CmdStartApp     m_CmdStart;                 // CmdOpenStyle

    private Component       m_CurrComponent;
    private XMLAttributeSpec m_CurrMemSpec;

    private string           m_stnNewDocFolder;           // The root of the default new folder.

    private string           m_lastCustNewDocFolder;      // The folder the user chose last via the file save-as dialog as the target for
                                                          // a new document file (not necessarily root folder). Is not persisted.

    private bool             m_showNewDocSaveDialog;      // Should the user be shown the save dialog after he has clicked
                                                          // the "new document" button.

    private List<I_LinkWin>  m_linkWinList;               // The list of devices display the link connection to.

    private bool             m_linkWinsConnected = false;
    #endregion

    #region CONSTRUCTION
    // This class is a singleton class. No instance method avaiable.
    private AppConnector()
    {
      // Runs once, on the first access to Inst, because the constructor is private.
      L_Init();
    }

    private void L_Init()
    {
      m_CurrComponent = null;
      m_stnNewDocFolder = "";

      // Added, removed and replaced selections all lead to SetComponent, so the current link
      // follows every selection change.
      ProjHandler.Inst.SelectedComponents.ComponentAddedEvent   += new ComponentAddedEventHandler(OnCompCollCha_selComps);
      ProjHandler.Inst.SelectedComponents.ComponentRemovedEvent += new ComponentRemovedEventHandler(OnCompCollCha_selComps);
      ProjHandler.Inst.SelectedComponents.CompCollReplacedEvent += new CompCollReplacedEventHandler(OnCompCollRepl_selComps);

      // Must run before the template copy below, which can show a dialog; SyncCommands reads
      // m_CurrComponent, which is null here and gives a null link name.
      InitCommands();
      m_linkWinList = new List<I_LinkWin>(5);

      // Ensure that doc templates exist inside of personal folder.
      string persAppPath = CXIOUtils.GetSysPersonalApplPath();
      // An empty personal path ends startup: HandlePersAppPathErr always throws after showing its
      // message.
      if (string.IsNullOrEmpty(persAppPath))
      {
        HandlePersAppPathErr();        
      }
      string userTemplatesPath = Path.Combine(persAppPath, STN_SYSDOCTEMPLATES_DIR);
      // Templates are copied only when the user folder is missing entirely; an existing but
      // incomplete folder is never refilled.
      if (!Directory.Exists(userTemplatesPath))
      {
        try
        {
          InitDocTemplateFolder(userTemplatesPath);
        }
        catch (Exception e)
        {
          // Ignore the error in order to launch the app, but let the user know.
          Valrozo.CYREZA.Dialog.MessageBox.CXMessageBox.ShowGenExceptionError(e, "msgDlgErrDocTmplBld", "msgDlgErrDocTmplBldHnt");
        }
      }
    }

    /// <summary>
    /// Builds a diagnostic text from the Shell Folders "Personal" registry value, shows it, then
    /// always throws SysException with the title as message.
    /// </summary>
    private void HandlePersAppPathErr()
    {
      // Try to find the reason for the error.
      string keyName = @"Software\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders";
      string valueName = "Personal";

      StringBuilder txtB = new StringBuilder();
      txtB.Append(Valrozo.CYREZA.CXResMan.RM.GetString("msgErrPersAppPathRegistry"));
      txtB.Append("\n\n(");
      txtB.Append(@"HKEY_CURRENT_USER\");
      txtB.Append(keyName);
      txtB.Append('\\');
      txtB.Append(valueName);
      txtB.Append(")\n\n");

      try
      {
        object keyVal = null;

        // Get subkey if that exists.
        using (Microsoft.Win32.RegistryKey k1 = Microsoft.Win32.Registry.CurrentUser)
        {
          using (Microsoft.Win32.RegistryKey k2 = k1.OpenSubKey(keyName))
          {
            if (k2 != null)
            {
              keyVal = k2.GetValue(valueName);
            }
          }
        }

        // Get associated folder if that exists.
        string persFolder = null;
        if (keyVal != null)
        {
          persFolder = keyVal.ToString();
        }
        
        // A missing key, a missing value and an empty value all give the same "no folder defined"
        // text.
        if (string.IsNullOrEmpty(persFolder))
        {
          txtB.Append(Valrozo.CYREZA.CXResMan.RM.GetString("msgErrPersAppPathNoFldDef"));
        }
        else
        {
          // Analyze why the folder is not available.
          try
          {
            bool folderExists = Directory.Exists(persFolder);
            if (folderExists)
            {
              txtB.Append(Valrozo.CYREZA.CXResMan.RM.GetString("msgErrPersAppPathFldUnknProb"));
            }
            else
            {
              txtB.Append(Valrozo.CYREZA.CXResMan.RM.GetString("msgErrPersAppPathFldNotExists"));
            }
          }
          catch (Exception fe)
          {
            txtB.Append(Valrozo.CYREZA.CXResMan.RM.GetString("msgErrPersAppPathSysErr"));
            txtB.Append("\n");
            txtB.Append(fe.Message);
            txtB.Append("\n\n");
            txtB.Append(Valrozo.CYREZA.CXResMan.RM.GetString("msgErrPersAppPathSysErrFld"));
          }

          txtB.Append("\n\n");
          txtB.Append(persFolder);
        }
      }
      catch (Exception e)
      {
        txtB.Append(Valrozo.CYREZA.CXResMan.RM.GetString("msgErrPersAppPathRegAccess"));
        txtB.Append("\n\n");
        txtB.Append(e.Message);
      }

      string title = Valrozo.CYREZA.CXResMan.RM.GetString("msgErrPersAppPathTitle");
      Valrozo.CYREZA.Dialog.MessageBox.CXMessageBox.ShowMessage(CXIconType.Error, title, txtB.ToString(), CXMessageType.Close, (ICXHelpTopic)null);

      // Thrown after the dialog so the constructor, and with it the first Inst access, fails.
      throw new SysException(title);
    }


    private void InitCommands()
    {
      this.m_cmdGroup = new CXCommandGroup("cmdGrpMainLink", false, false);

      this.m_CmdLinkConnect  = new CmdLinkConnect();
      this.m_CmdStart = new CmdStartApp(null);

      this.m_cmdGroup.add(m_CmdStart);
      this.m_cmdGroup.add(m_CmdLinkConnect);

      SyncCommands();
    }

    /// <summary>
    /// A missing source folder under the startup path is not an error; nothing is copied then.
    /// </summary>
    private void InitDocTemplateFolder(string aDocTmplFolder)
    {
      string sourceDir = Path.Combine(Application.StartupPath, STN_SYSDOCTEMPLATES_DIR);
      if (Directory.Exists(sourceDir))
      {
        // Copy templates to personal folder
        DirectoryInfo sourceFolder = new DirectoryInfo(sourceDir);
        DirectoryInfo targetFolder = new DirectoryInfo(aDocTmplFolder);

        CopyDocTemplates(sourceFolder, targetFolder);
      }
    }

    // This method copies document templates to a user area
    // which is with great probability writable. Furthermore
    // it replaces the keys with localized texts it finds. Keys
    // are starting with 'res'.
    private void CopyDocTemplates(DirectoryInfo aSourceDir, DirectoryInfo aTargetDir)
    {
      if (!Directory.Exists(aTargetDir.FullName))
      {
        try
        {
          aTargetDir.Create();
        }
        catch (Exception e)
        {
          throw new CXIOException(e.Message);
        }
      }

      FileInfo[] fList = aSourceDir.GetFiles();
      foreach (FileInfo f in fList)
      {
        string name = f.Name;
        // For a file such as "resReport.docx" the key "resReport" is looked up and the extension
        // is kept, giving the localized name plus ".docx".
        if (name.StartsWith("res"))
        {
          string extension = f.Extension;
          name = name.Substring(0, name.Length - extension.Length);
          name = Valrozo.CYREZA.CXResMan.RM.GetString(name);
          name = name + extension;
        }

        // Copy
        string fPathNameStr = aTargetDir.FullName + Path.DirectorySeparatorChar + name;
        try
        {
          f.CopyTo(fPathNameStr);
        }
        catch (Exception e)
        {
          throw new CXIOException(e.Message);
        }
      }

      // Call me recursively...
      DirectoryInfo[] dList = aSourceDir.GetDirectories();
      foreach (DirectoryInfo d in dList)
      {
        string name = d.Name;
        if (name.StartsWith("res"))
        {
          // Folder names are looked up whole, since folders carry no extension.
          name = Valrozo.CYREZA.CXResMan.RM.GetString(name);
        }

        // Create
        string dPathNameStr = aTargetDir.FullName + Path.DirectorySeparatorChar + name;

        DirectoryInfo targetDir;
        try
        {
          targetDir = new DirectoryInfo(dPathNameStr);
          targetDir.Create();

          // Now do it in the sub area...
          this.CopyDocTemplates(d, targetDir);
        }
        catch (Exception e)
        {
          throw new CXIOException(e.Message);
        }
      }
    }
    #endregion

    #region PERSISTENCE
    public virtual void saveState(ArrayList al, ICXPropStorage propStore)
    {
      // A copy of the key path, so the caller's list stays unchanged.
      ArrayList supKeyList = new ArrayList(al);
      supKeyList.Add("appConnect");

      propStore.setPropertyValue(supKeyList, "LnkWinConn",     m_linkWinsConnected);
      propStore.setPropertyValue(supKeyList, "StnNewDocFolder",m_stnNewDocFolder);
      propStore.setPropertyValue(supKeyList, "ShowNewDocSaveDlg",m_showNewDocSaveDialog);
    }

    public virtual void restoreState(ArrayList al, ICXPropStorage propStore)
    {
      ArrayList supKeyList = new ArrayList(al);
      supKeyList.Add("appConnect");

      // Goes through the property so the link windows and the connect command get the restored
      // state.
      this.LinkWinsConnected = propStore.getPropertyValue(supKeyList, "LnkWinConn", false);

      string tmpStnNewDocFolder = propStore.getPropertyValue(supKeyList, "StnNewDocFolder", "");
      // A stored value that fails validation is dropped silently so a bad setting cannot stop the
      // restore.
      if (string.IsNullOrEmpty(tmpStnNewDocFolder))
      {
        // Set it to default value and do not be picky!
        m_stnNewDocFolder = "";
      }
      else
      {
        // Set it and if this fails, use the default value.
        this.SilentSetStnNewDocFolder(tmpStnNewDocFolder);
      }

      m_showNewDocSaveDialog = propStore.getPropertyValue(supKeyList, "ShowNewDocSaveDlg", false);
    }

    /// <summary>
    /// Same check as the StnNewDocFolder setter, but failures reset to empty instead of throwing.
    /// </summary>
    private void SilentSetStnNewDocFolder(string aValue)
    {
      try
      {
        EnsureValidStnNewDocFolder(aValue);
        m_stnNewDocFolder = aValue;
      }
      catch (Exception ex)
      {
        // Ignore and reset to empty.
        m_stnNewDocFolder = "";
        CXWAUtil.L_Ignore(ex);
      }
    }
    #endregion

    #region PROPERTIES
    /// <summary>
    /// Lazily created and not thread-safe; meant for the UI thread.
    /// </summary>
    public static AppConnector Inst
    {
      get
      {
        if (m_SingleInst == null) m_SingleInst = new AppConnector();
        return m_SingleInst;
      }
    }

    public Component CurrentComponent
    {
      get { return this.m_CurrComponent; }
    }
    public XMLAttributeSpec CurrentAttSpec
    {
      get { return this.m_CurrMemSpec;   }
    }

    public bool LinkWinsConnected
    {
      get { return this.m_linkWinsConnected; }

      set
      {
        // Give the command also the information about the
        // connection state and let the splitted window close
        // the devices if they are visible.
        if (this.m_linkWinsConnected != value)
        {
          this.m_linkWinsConnected = value;

          foreach (I_LinkWin splittedWin in m_linkWinList)
          {
            splittedWin.Connected = this.m_linkWinsConnected;
          }

          if (m_linkWinsConnected)
          {
            this.SyncLinkWins();            
          }

          this.m_CmdLinkConnect.Checked = this.m_linkWinsConnected;
        }
      }
    }

    public bool ShowNewDocSaveDialog
    {
      get
      {
        return this.m_showNewDocSaveDialog;
      }
      set
      {
        this.m_showNewDocSaveDialog = value;
      }
    }

    public string StnNewDocFolder
    {
      get
      {
        // Empty means "use the default", so the getter never returns an empty string;
        // CoreNewDocFolder exposes the raw value.
        if (string.IsNullOrEmpty(m_stnNewDocFolder))
        {
          return STN_NEWDOC_FOLDER;
        }
        else
          return this.m_stnNewDocFolder;
      }
      set
      {
        // Throws StnException for an invalid value and then leaves both fields unchanged.
        if (this.m_stnNewDocFolder != value)
        {
          if (string.IsNullOrEmpty(value))
          {
            // Allow the logic to use default value unless the project is
            // overriding it.
            m_stnNewDocFolder = "";
          }
          else
          {
            // Check whether the folder path is okay.
            EnsureValidStnNewDocFolder(value);
            m_stnNewDocFolder = value;
          }

          // In either case the path, which the user remembers is irrelevant now.
          m_lastCustNewDocFolder = null;
        }
      }
    }

    internal string LastCustNewDocFolder
    {
      get { return m_lastCustNewDocFolder; }
      set
      {
        if (m_lastCustNewDocFolder != value)
        {
          m_lastCustNewDocFolder = value;
        }
      }
    }

    internal string CoreNewDocFolder
    {
      get { return m_stnNewDocFolder; }
    }
    #endregion

    #region INTERNAL METHODS
    // throws StnException
    internal void EnsureValidStnNewDocFolder(string aValue)
    {
      EnsureValidStnLinkFileFolder(aValue, "msgErrNewDocStnFolderValidation");
    }

    // throws StnException
    internal void EnsureValidStnLinkFileFolder(string aValue, string anErrTextID)
    {
      if (!string.IsNullOrEmpty(aValue))
      {
        bool targetIsAbsolute = false;
        string errHint = null;
        try
        {
          targetIsAbsolute = Path.IsPathRooted(aValue);
          DirectoryInfo testDirInfo = new DirectoryInfo(aValue); // throws a bad path exception
        }
        catch (Exception ex)
        {
          errHint = RM.GetString("msgErrLnkWinNewFileStnFolderValHnt") + "\n\n" + ex.Message;
        }

        // A rooted path overrides any parse error hint, since this check runs after the try.
        if (targetIsAbsolute)
        {
          errHint = RM.GetString("msgErrLnkWinNewFileStnFolderValHnt") + "\n\n" + RM.GetString("msgErrLnkWinNewFileStnFldValNoRelPath");
        }
        else if (aValue[0] == '.')
        {
          errHint = RM.GetString("msgErrLnkWinNewFileStnFolderValHnt") + "\n\n" + RM.GetString("msgErrLnkWinNewFileStnFldValNoDot");
        }

        if (errHint != null)
        {
          throw new StnException(RM.GetString(anErrTextID), errHint, (ICXHelpTopic)null);
        }
      }
    }

    // throws StnException
    internal void EnsureValidTargetDir(string aTargetDir, bool createIfNecessary, Environment.SpecialFolder[] anAllowedSpecialFolderList)
    {
      // Check whether the folder path is okay.
      DirectoryInfo fullNewFileParentInfo = new DirectoryInfo(aTargetDir);
      Project currProj = ProjHandler.Inst.CurrentProject;
      if (currProj != null)
      {
        // throws exception.
        IOHelper.IsAdmittedTargetDirPath(fullNewFileParentInfo.FullName, currProj, AppConnector.LINKFILES_DIR, anAllowedSpecialFolderList);

        // Not throwing an exception for a not available link file folder yet,
        // because the user may want to change the path anyway and set another
        // one. Also: the user may set the "create if necessary" option such that
        // he does not even have to care about that at all.
        if (!fullNewFileParentInfo.Exists)
        {
          if (createIfNecessary)
          {
            fullNewFileParentInfo.Create();
          }
          else
          {
            throw new StnException("Not found");
          }
        }
      }
      else
      {
        throw new StnException("No current project for validation.");
      }

    }

    internal CXCommandGroup GetCmdGroup()
    {
      return this.m_cmdGroup;
    }

    internal string GetCompLabelFormatString()
    {
      string fmtStr = "{0}";

      // The element's display name is used when the link is the element value, its XML value when
      // the link is an attribute.
      if (m_CurrComponent != null)
      {
        if (m_CurrMemSpec == null)
        {
          fmtStr = m_CurrComponent.DisplayName + " ({0})";
        }
        else
        {
          fmtStr = m_CurrComponent.getXmlValue() + " ({0})";
        }
      }

      return fmtStr;
    }

    internal void RegisterLinkWin(I_LinkWin aLinkWin)
    {
      m_linkWinList.Add(aLinkWin);
    }

    internal void EnsureConsistentLinks()
    {
      foreach (I_LinkWin linkWin in m_linkWinList)
      {
        linkWin.DoDirtyFileHandling();
      }
    }

    internal void DisconnectAllDevices()
    {
      ForceCloseAllWins();
    }

    // Not called by startcmd anymore.
    internal List<I_LinkWin> EnsureLinkClosed(string aLink)
    {
      List<I_LinkWin> conDevList = new List<I_LinkWin>(5);
      string rl = ConvertRelativeLinkEnd(aLink);
      foreach (I_LinkWin splWin in m_linkWinList)
      {
        if (splWin.ForceClose(rl))
        {
          conDevList.Add(splWin);
        }
      }
      return conDevList;
    }

    // Not called by startcmd anymore.
    // aConDevList is being returned from EnsureLinkClosed()
    internal void EnsureDevStateAfterFileOperation(List<I_LinkWin> aDevList)
    {
      string newLink = this.GetLinkEndInCurrComp(true);
      foreach (I_LinkWin splWin in aDevList)
      {
        splWin.SetLink(newLink, this.LinkWinsConnected);
      }
    }
    #endregion

    #region PRIVATE METHODS
    // This method can be used by views to sync with the
    // link strings. Pre-Conditions: none.
    // Post-Conditions: none.
    internal string GetLinkEndInCurrComp(bool asFullPath)
    {
      string sVal = null;
      if (m_CurrComponent != null)
      {
        if (m_CurrMemSpec != null)
        {
          sVal = m_CurrComponent.getXmlAttributeValue(m_CurrMemSpec);
        }
        else
        {
          sVal = m_CurrComponent.getXmlValue();
        }
      }

      if (asFullPath)
      {
        sVal = ConvertRelativeLinkEnd(sVal);
      }

      return sVal;
    }


    /// <summary>
    /// Requires a current component. A path inside the link file folder is stored relative, e.g.
    /// "&lt;linkdir&gt;\a\b.doc" becomes ".\linkfiles\a\b.doc"; other paths are stored as given.
    /// </summary>
    internal void SetLinkEndInCurrComp(string aVal)
    {
      string tgt = aVal;

      string linkFilesDir = ProjHandler.Inst.LinkFileDir;

      if (aVal != null && CXIOUtils.IsPathASubPathOf(aVal, linkFilesDir, false))
      {
        // Transform link to relative link
        StringBuilder relPathBld = new StringBuilder();
        relPathBld.Append('.');
        relPathBld.Append(Path.DirectorySeparatorChar);
        relPathBld.Append(AppConnector.LINKFILES_DIR);
        relPathBld.Append(aVal.Substring(linkFilesDir.Length));

        tgt = relPathBld.ToString();
      }

      if (m_CurrMemSpec != null)
      {
        m_CurrComponent.setXmlAttributeValue(m_CurrMemSpec, tgt);
      }
      else
      {
        m_CurrComponent.setXmlValue(tgt);
      }

    }

    private void SyncLinkWins()
    {
      string sVal = null;

      if (m_CurrComponent == null)
      {
        this.SetLinkInAllWins(null, false);
      }
      else
      {
        sVal = this.GetLinkEndInCurrComp(true);
        this.SetLinkInAllWins(sVal, true);
      }
    }

    private void SetLinkInAllWins(string aFullLink, bool newLinkAllowed)
    {
      // If the connection to the link windows is not
      // active the setLink method is called with null.
      // This sets the links not visible and the associated
      // windows (not links can be clicked.
      foreach (I_LinkWin splWin in m_linkWinList)
      {
        splWin.SetLink(aFullLink, newLinkAllowed);
      }
    }

    private void ForceCloseAllWins()
    {
      // If the connection to the link windows is not
      // active the setLink method is called with null.
      // This sets the links not visible and the associated
      // windows (not links can be clicked.
      foreach (I_LinkWin splWin in m_linkWinList)
      {
        splWin.ForceClose(null);
      }
    }

    // Precondition: all members are initialized without null, except on app boot.
    // Postcondition: the information, based on which the selection is analyzed,
    // is not changed in the function. 
    private void SetComponent()
    {
      // Only a single selection can carry a link: either the component type is itself a link, or
      // it names a link attribute.
      ComponentSelection selC = ProjHandler.Inst.SelectedComponents;
      if (selC.Count == 1)
      {
        Component selComp = selC.MainComponent;
        if (selComp.TypeDict.IsCXLink)
        {
          SetLink(selComp, null);
        }
        else
        {
          XMLAttributeSpec mAtt = selComp.TypeDict.CXLinkAttribute;
          if (mAtt != null) SetLink(selComp, mAtt);
          else SetLink(null, null);
        }
      }
      else
      {
        SetLink(null, null);
      }

      // Runs after SetLink so the start command sees the new component.
      SyncCommands();
    }

    private void SetLink(Component aComp, XMLAttributeSpec anAttSpec)
    {
      SetCurrentComponent(aComp);
      m_CurrMemSpec = anAttSpec;

      // It is safe to call this.
      if (m_linkWinsConnected)
      {
        SyncLinkWins();
      }
    }

    private void SetCurrentComponent(Component aComp)
    {
      // The handler is moved to the new component so property events from an earlier selection no
      // longer reach this class.
      if (aComp != m_CurrComponent)
      {
        if (m_CurrComponent != null)
        {
          m_CurrComponent.ComponentPropertyChangedEvent -= new ComponentPropertyChangedEventHandler(OnCompPropCha_currComp);
        }
        m_CurrComponent = aComp;
        if (m_CurrComponent != null)
        {
          m_CurrComponent.ComponentPropertyChangedEvent += new ComponentPropertyChangedEventHandler(OnCompPropCha_currComp);
        }
      }
    }

    private string ConvertRelativeLinkEnd(string aLink)
    {
      string fullLink = aLink;
      Project currProj = ProjHandler.Inst.CurrentProject;
      if (currProj != null)
      {
        fullLink = currProj.GetFullPathString(aLink);
      }

      return fullLink;
    }

    private void SyncCommands()
    {
      m_CmdStart.LinkName = this.GetLinkEndInCurrComp(false);
    }

    /// <summary>
    /// Only for existing files inside the link file folder. Returns false only on Cancel. Yes and
    /// No both clear the link, and only Yes deletes the file.
    /// </summary>
    internal bool CheckForExistingLinkFile()
    {
      bool igoreInsteadOfDoBreak = true;
      
      string fullLinkStr = Inst.GetLinkEndInCurrComp(true);

      // This method removes the HTML marker at the end.
      fullLinkStr = CXIOUtils.GetLinkParts(fullLinkStr).Link;

      string linkFileDir = ProjHandler.Inst.LinkFileDir;

      if (fullLinkStr != null && CXIOUtils.IsPathASubPathOf(fullLinkStr, linkFileDir, false))
      {
        if (File.Exists(fullLinkStr))
        {
          // Confirm deletion
          string dlgTitle = RM.GetString("msgDlgApCConfirmFileDeleteQ");
          string relLink = this.GetLinkEndInCurrComp(false);
          string text1 = string.Format(RM.GetString("msgDlgApCConfirmFileDeleteQHnt1"), relLink);
          StringBuilder txtB = new StringBuilder();
          txtB.Append(text1);
          txtB.Append("\n\n");
          txtB.Append(RM.GetString("msgDlgApCConfirmFileDeleteQHnt2"));
          txtB.Append("\n\n");
          txtB.Append(RM.GetString("msgConfirmFileDeleteHnt"));
          text1 = txtB.ToString();

          CXDialogResult dRes = CXMessageBox.ShowMessage(CXIconType.Warning, dlgTitle, text1, CXMessageType.YesNoCancel, new CXHelpAttribute("hdlgConfirmLnkFileDel"));
          if (dRes.DlgResult == DialogResult.Cancel)
          {
            igoreInsteadOfDoBreak = false;
          }
          else
          {
            // First disconnect all devices from the file to be deleted.
            this.SetLinkEndInCurrComp(null);

            if (dRes.DlgResult == DialogResult.Yes)
            {
              // Closes the file in all windows before Delete, otherwise an open document could
              // block it.
              this.EnsureLinkClosed(fullLinkStr);

              // Do it. Show the wait cursor.
              Form f = CXWinApplication.CurrentApplication.StartWindow;
              f.Refresh();
              f.Cursor = Cursors.WaitCursor;
              try
              {
                try
                {
                  FileInfo info = new FileInfo(fullLinkStr);
                  if (info.Exists)
                  {
                    info.Delete();
                  }
                  else
                  {
                    throw new FileNotFoundException("File not found ", fullLinkStr);
                  }
                }
                catch (Exception e)
                {
                  // Delete errors are shown but not passed on; the method still returns true.
                  CXMessageBox.ShowSysExceptionError(e);
                }
              }
              finally
              {
                f.Cursor = Cursors.Default;
              }

              this.SetLinkInAllWins(null, true);
            }
          }
        }
      }

      return igoreInsteadOfDoBreak;
    }
    #endregion

    #region EVENT HANDLING
    private void OnCompCollCha_selComps(object sender, CompCollChangedEventArgs e)
    {
      this.SetComponent();
    }

    private void OnCompCollRepl_selComps(object sender, CompCollReplacedEventArgs e)
    {
      this.SetComponent();
    }

    private void OnCompPropCha_currComp(object sender, ComponentPropertyChangedEventArgs e)
    {
      // Sensible events will occur on the currently selected component in the view when
      // either a memberspec for a specific attribute is known or when the view is based
      // on the XML element itself. The current dedicationg if the type is the member
      // spec the base element has none/could not be found.

      if ((m_CurrMemSpec != null && e.MemberSpec == m_CurrMemSpec) ||
          (m_CurrMemSpec == null && e.MemberSpec is XMLElementSpec))
      {
        string newLinkAsStr = this.ConvertRelativeLinkEnd(e.NewValue as string);
        m_CmdStart.LinkName = newLinkAsStr;

        if (m_linkWinsConnected)
        {
          // Link window implement the staying of current informations, even
          // if they are being deleted or developed out of view.
          foreach (I_LinkWin splWin in m_linkWinList)
          {
            splWin.SetLink(newLinkAsStr, true);
          }
        }
      }
    }
    #endregion

  }
}
