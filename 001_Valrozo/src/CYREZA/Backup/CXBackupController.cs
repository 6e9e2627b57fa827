#region Using directives
using System;
using System.Collections;
using System.Text;
using System.IO;
using System.Windows.Forms;

using Valrozo.CYREZA.IO;
using Valrozo.CYREZA.Dialog;
#endregion

namespace Valrozo.CYREZA.Backup {

  #region Class CXBackupController
  using System.Text;
  using System.Globalization;
  using System.ComponentModel;
  using System.Threading;
  using System.Windows.Forms;
  using System.Drawing;
  using Valrozo.CYREZA;
  using Valrozo.CYREZA.Help;

  public class CXBackupController : IDisposable, ICXProgressController {
    #region Constants
    private const string BU_IDENT_CTLFILE_NAME = "_CXBU_Id.ctl";

    private const string BU_GEN_NAME = "BU_";
    private const string BU_SGEN_NAME = "BUS_";
    private const string BU_MANGEN_NAME = "BUM_";
    private const string BU_GEN_NAMEAPP = "_Gen";
    #endregion

    #region Private fields
    string m_buIdent;
    string m_buDescription;
    string[] m_sourceDirsAndFiles;
    string[] m_exceptList;
    int m_maxGenerations;
    int m_maxSubGenerations;
    BackgroundWorker m_bwrkFileOperator;
    CXGenBackupException m_buException;
    CXFileProcProgressDialog m_fileProcProgressDlg;
    #endregion

    #region Disposing
    private bool disposed = false;

    //Implement IDisposable.
    public void Dispose() {
      Dispose(true);
      // This object will be cleaned up by the Dispose method.
      // Therefore, you should call GC.SupressFinalize to
      // take this object off the finalization queue 
      // and prevent finalization code for this object
      // from executing a second time.
      GC.SuppressFinalize(this);
    }

    // Dispose(bool disposing) executes in two distinct scenarios.
    // If disposing equals true, the method has been called directly
    // or indirectly by a user's code. Managed and unmanaged resources
    // can be disposed.
    // If disposing equals false, the method has been called by the 
    // runtime from inside the finalizer and you should not reference 
    // other objects. Only unmanaged resources can be disposed.
    protected virtual void Dispose(bool disposing)
    {
      // Check to see if Dispose has already been called.
      if(!this.disposed)
      {
          // If disposing equals true, dispose all managed 
          // and unmanaged resources.
          if(disposing)
          {
              // Dispose managed resources.
              if (m_bwrkFileOperator != null) {m_bwrkFileOperator.Dispose();}
          }

          // Note disposing has been done.
          disposed = true;
      }
    }

    // Use C# destructor syntax for finalization code.
    // This destructor will run only if the Dispose method 
    // does not get called.
    // It gives your base class the opportunity to finalize.
    // Do not provide destructors in types derived from this class.
    ~CXBackupController()
    {      
        // Do not re-create Dispose clean-up code here.
        // Calling Dispose(false) is optimal in terms of
        // readability and maintainability.
        Dispose(false);
    }
    // internal disposing method
    // It gives us the possibility to dispose
    // BackgroundWorker already at run-time.
    internal void L_Dispose() {
      // Handlers are detached before disposing so the worker no longer refers to this controller.
      // After this call, DoProcessing cannot be used.
      if (m_bwrkFileOperator != null) {
        m_bwrkFileOperator.DoWork -= OnDoWork_bwrkFileOperator;
        m_bwrkFileOperator.RunWorkerCompleted -= 
                        OnRunWorkerCompleted_bwrkFileOperator;
        m_bwrkFileOperator.ProgressChanged -= 
                        OnProgressChanged_bwrkFileOperator;
        m_bwrkFileOperator.Dispose();
        m_bwrkFileOperator = null;
      }
    }
    #endregion

    /// <summary>
    /// CXBackupController constructor
    /// </summary>
    public CXBackupController () { 
      L_Init();
    }
    
    #region Initialisation
    //=======================================================
    /// <summary>
    /// Read initial application data
    /// </summary>
    void L_Init() {
      // The default limit is 5 for both main and sub generations. It is copied into each run's
      // arguments, so changing it mid-run has no effect.
      m_maxGenerations = 5;
      m_maxSubGenerations = 5;
      m_bwrkFileOperator = new BackgroundWorker();
      m_bwrkFileOperator.WorkerReportsProgress = true;
      m_bwrkFileOperator.WorkerSupportsCancellation = true;
      m_bwrkFileOperator.DoWork += 
                            OnDoWork_bwrkFileOperator;
      m_bwrkFileOperator.RunWorkerCompleted += 
                            OnRunWorkerCompleted_bwrkFileOperator;
      m_bwrkFileOperator.ProgressChanged +=
                            OnProgressChanged_bwrkFileOperator;
    }
    #endregion
    //-----------------------------------------------------

    #region Methods
    /// <summary>
    /// Tests if an identifier is a backup identifier.
    /// </summary>
    /// <param name="buGenName">
    /// the identifier to test</param>
    /// <returns>true, if it is a backup identifier
    /// </returns>
    public static bool IsBackupName (string buGenName) {
      bool isBuName = false;

      if (buGenName != null && buGenName.Length > 0) {
        string lowerBUName = buGenName.ToLower();

        // The name checks ignore case, while the generation-number parsing and the directory scans
        // do not.
        if (lowerBUName.EndsWith(BU_GEN_NAMEAPP.ToLower())) {
          isBuName = lowerBUName.StartsWith(
                BU_GEN_NAME.ToLower()
              ) || lowerBUName.StartsWith(
                BU_SGEN_NAME.ToLower()
              ) || lowerBUName.StartsWith(
                BU_MANGEN_NAME.ToLower()
              );
        }
      }
      return isBuName;
    }
    //-------------------------------------------------------

    /// <summary>
    /// Tests if an identifier is a main backup identifier.
    /// </summary>
    /// <param name="buGenName">
    /// the identifier to test</param>
    /// <returns>true, if it is a main backup identifier
    /// </returns>
    public static bool IsMainBackupName (string buGenName) {
      bool isBuName = false;

      if (buGenName != null && buGenName.Length > 0) {
        string lowerBUName = buGenName.ToLower();

        isBuName = lowerBUName.StartsWith(
               BU_GEN_NAME.ToLower()
            ) && lowerBUName.EndsWith(
               BU_GEN_NAMEAPP.ToLower()
            );
      }
      return isBuName;
    }
    //-------------------------------------------------------

    /// <summary>
    /// Tests if an identifier is a sub backup identifier.
    /// </summary>
    /// <param name="buGenName">
    /// the identifier to test</param>
    /// <returns>true, if it is a sub backup identifier
    /// </returns>
    public static bool IsSubBackupName (string buGenName) {
      bool isBuName = false;

      if (buGenName != null && buGenName.Length > 0) {
        string lowerBUName = buGenName.ToLower();

        isBuName = lowerBUName.StartsWith(
               BU_SGEN_NAME.ToLower()
            ) && lowerBUName.EndsWith(
               BU_GEN_NAMEAPP.ToLower()
            );
      }
      return isBuName;
    }
    //-------------------------------------------------------

    /// <summary>
    /// Tests if an identifier is a manual backup identifier.
    /// </summary>
    /// <param name="manGenName">
    /// the identifier to test</param>
    /// <returns>true, if it is a manual backup identifier
    /// </returns>
    public static bool IsManualBackupName (string manGenName) {
      bool isBuName = false;

      if (manGenName != null && manGenName.Length > 0) {
        string lowerBUName = manGenName.ToLower();

        isBuName = lowerBUName.StartsWith(
               BU_MANGEN_NAME.ToLower()
            ) && lowerBUName.EndsWith(
               BU_GEN_NAMEAPP.ToLower()
            );
      }
      return isBuName;
    }
    //-------------------------------------------------------

    /// <summary>
    /// Returns generation information for generation 
    /// described by dirInfo.
    /// </summary>
    /// <param name="dirInfo">
    /// The directory info for the eneration of interest</param> 
    /// <returns>The generation information
    /// </returns>
    public static CXBackupGenInfo GetGenerationInfo (
                                           DirectoryInfo dirInfo) {
      return new CXBackupGenInfo(dirInfo, false);
    }
    //-------------------------------------------------------

    /// <summary>
    /// Returns the generation number for the backup target
    /// described by directoryInfo.
    /// </summary>
    /// <param name="dirInfo">
    /// The directory info for the eneration of interest</param> 
    /// <returns>The generation number
    /// </returns>
    public static int GetGenerationNo (
                               DirectoryInfo dirInfo) {
      int genNo = -1;

      if (dirInfo != null) {
        string genName = dirInfo.Name;
        string genNoText = null;
        // This is a case-sensitive search, unlike IsBackupName. A name that does not parse gives
        // -1.
        int iEnd = genName.IndexOf(BU_GEN_NAMEAPP);

        if (iEnd > 0) {
          if (genName.StartsWith(BU_GEN_NAME)) {
            genNoText = genName.Substring(
               BU_GEN_NAME.Length,
               iEnd - BU_GEN_NAME.Length
            );
          } else if (genName.StartsWith(BU_SGEN_NAME)) { 
            genNoText = genName.Substring(
               BU_SGEN_NAME.Length,
               iEnd - BU_SGEN_NAME.Length
            ); 
          } else if (genName.StartsWith(BU_MANGEN_NAME)){
            genNoText = genName.Substring(
               BU_MANGEN_NAME.Length,
               iEnd - BU_MANGEN_NAME.Length
            );
          }

          if (!string.IsNullOrEmpty(genNoText)) {
            try {
              genNo = int.Parse(genNoText);
            } catch (FormatException e) {
              CXWAUtil.L_Ignore(e);
            }
          }
        }
      }
      return genNo;
    }
    //-------------------------------------------------------

    /// <summary>
    /// Returns the backup identifier for the backup root directory
    /// described by target.
    /// </summary>
    /// <param name="targetDirName">
    /// The name of the backup target root directory</param>
    /// <returns>The backup identifier - null if none is present
    /// </returns>
    /// <exception cref="CXGenBackupException">
    /// Wrong use of the method or technical problem with target
    /// main directory identifier control file access.
    /// </exception>
    public static CXBackupId GetBackupId (String targetDirName) {
      CXBackupId buId = null;

      try {
        DirectoryInfo targetDirInfo = new DirectoryInfo(targetDirName);
        buId = ReadBUId(targetDirInfo);
      } catch (Exception e) {
        throw new CXGenBackupException(e.Message);
      }
      return buId;
    }
    //-------------------------------------------------------

    /// <summary>
    /// Returns the backup identifier for the backup root target
    /// described by targetDirInfo.
    /// </summary>
    /// <param name="targetDirInfo">
    /// The backup target root directory info</param>
    /// <returns>The backup identifier - null if none is present
    /// </returns>
    /// <exception cref="CXGenBackupException">
    /// Wrong use of the method or technical problem with target
    /// main directory identifier control file access.
    /// </exception>
    public static CXBackupId GetBackupId (DirectoryInfo targetDirInfo) {
      return ReadBUId(targetDirInfo);
    }
    //-------------------------------------------------------

    /// <summary>
    /// Re-reads the backup identifier for the backup root target
    /// described by targetDirInfo.
    /// </summary>
    /// <param name="targetDirInfo">
    /// The backup target root directory info</param>
    /// <returns>The backup identifier - null if none is present
    /// </returns>
    /// <exception cref="CXGenBackupException">
    /// Wrong use of the method or technical problem with target
    /// main directory identifier control file access.
    /// </exception>
    private static CXBackupId ReadBUId (DirectoryInfo targetDirInfo) {
      string buIdText = null;
      string buDescriptionText = null;

      string bufPath = Path.Combine(
                targetDirInfo.FullName,
                BU_IDENT_CTLFILE_NAME
              );
      StreamReader sr = null; 

      try {
        FileInfo buFileInfo = new FileInfo(bufPath);
        if (buFileInfo.Exists) {

          sr = buFileInfo.OpenText();
          string content = sr.ReadToEnd();

          if (content != null && content.Length > 0) {
            // A blank at position 0, or no blank at all, gives no identifier, and null is
            // returned. A trailing blank gives a null description.
            int iblank = content.IndexOf(' ');
            if (iblank > 0) {
              buIdText = content.Substring(0, iblank);
              if (iblank < content.Length - 1) {
                buDescriptionText = content.Substring(iblank + 1);
              }
            }
          }
        }
      } catch (Exception e) {
        throw new CXGenBackupException(e.Message);
      } finally {
        if (sr != null) sr.Close();
      }

      if (buIdText != null && buIdText.Length > 0) { 
        return new CXBackupId(buIdText, buDescriptionText);
      } else {
        return null;
      }
    }
    //-------------------------------------------------------
    #endregion

    #region Properties
    /// <summary>
    /// Gets the BackgroundWorker object. 
    /// </summary>
    public BackgroundWorker BgrdWorker {
      get {return m_bwrkFileOperator;}
    }
    //-------------------------------------------------------

    /// <summary>
    /// Main entry point for processing
    /// </summary>
    public void DoProcessing (CXBackupStartArg buStartArg) { 
      CXBackgroundWorkerArgs bArg = new CXBackgroundWorkerArgs(
              buStartArg.ProcType,
              buStartArg.MainTargetDirName,
              buStartArg.SubTargetDirName
            );
      bArg.BUId = m_buIdent;
      bArg.BUDescription = m_buDescription;
      bArg.SourceDirectoriesAndFiles = m_sourceDirsAndFiles;
      bArg.ExceptList = m_exceptList;
      bArg.MaxGenerations = m_maxGenerations;
      bArg.MaxSubGenerations = m_maxSubGenerations;
    
      bArg.CultureInfoName = 
        Thread.CurrentThread.CurrentCulture.Name;
      bArg.UICultureInfoName = 
        Thread.CurrentThread.CurrentUICulture.Name;

      m_bwrkFileOperator.RunWorkerAsync(bArg);
    }

    /// <summary>
    /// Gets or sets the id for the backup target 
    /// </summary>
    public string BackupId {
      get {return m_buIdent; }
      set {m_buIdent = value;}
    }
    //-------------------------------------------------------

    /// <summary>
    /// Gets or sets the description text for the backup target 
    /// </summary>
    public string BackupDescription {
      get {return m_buDescription; }
      set {m_buDescription = value;}
    }
    //-------------------------------------------------------

    /// <summary>
    /// Gets or sets the source directories and files to backup 
    /// </summary>
    public string[] SourceDirectoriesAndFiles {
      get {return m_sourceDirsAndFiles; }
      set {m_sourceDirsAndFiles = value;}
    }
    //-------------------------------------------------------

    /// <summary>
    /// Gets or sets the exceptions list - 
    /// directory and files to exclude from backup
    /// </summary>
    public string[] ExceptList {
      get {return m_exceptList; }
      set {m_exceptList = value;}
    }
    //-------------------------------------------------------

    /// <summary>
    /// Gets or sets the max. number of backup generations 
    /// </summary>
    public int MaxGenerations {
      get {return m_maxGenerations; }
      set {m_maxGenerations = value;}
    }
    //-------------------------------------------------------

    /// <summary>
    /// Gets or sets the maxsimum number of sub-generations 
    /// </summary>
    public int MaxSubGenerations {
      get {return m_maxSubGenerations; }
      set {m_maxSubGenerations = value;}
    }
    //-------------------------------------------------------

    /// <summary>
    /// Compress main generations
    /// </summary>
    public void CompressMainGeneration (DirectoryInfo targetDirInfo) {
      CompressGenerations(targetDirInfo, BU_GEN_NAME);
    }
    //-------------------------------------------------------

    /// <summary>
    /// Compress sub-generations
    /// </summary>
    public void CompressSubGeneration (DirectoryInfo targetDirInfo) {
      CompressGenerations(targetDirInfo, BU_SGEN_NAME);
    }
    //-------------------------------------------------------

    /// <summary>
    /// Compress manual generations
    /// </summary>
    public void CompressManualGeneration (DirectoryInfo targetDirInfo) {
      CompressGenerations(targetDirInfo, BU_MANGEN_NAME);
    }
    //-------------------------------------------------------

    /// <summary>
    /// Create backups for main and sub-targets
    /// </summary>
    /// <param name="mainTargetDirName">
    /// The name of the main target directory 
    /// </param>
    /// <param name="subTargetDirName">
    /// The name of the sub-target directory 
    /// </param>
    public void CreateAutoGeneration (string mainTargetDirName, 
                                      string subTargetDirName) {
      // All three creation methods need sources and positive generation limits for both main and
      // sub generations, even the manual one.
      if (m_sourceDirsAndFiles != null 
           && m_maxGenerations > 0 && m_maxSubGenerations > 0) {
        try {
          CallDlgProcess(
            mainTargetDirName, 
            subTargetDirName,
            ProcessingType.CreateAutoBU
          );
        } catch (Exception e) {
          throw GetBUException(e);
        }
      } else {
        string msg = CXResMan.RTM.GetString("msgBUErrGenCntInvalid");
        throw GetBUException(msg);
      }
    }
    //-------------------------------------------------------

    /// <summary>
    /// Create additional backups for main and sub-targets
    /// regardless of already existing backups.
    /// </summary>
    /// <param name="mainTargetDirName">
    /// The name of the main target directory 
    /// </param>
    /// <param name="subTargetDirName">
    /// The name of the sub-target directory 
    /// </param>
    public void CreateAdditionalAutoGeneration (string mainTargetDirName,
                                                string subTargetDirName) {
      if (m_sourceDirsAndFiles != null 
           && m_maxGenerations > 0 && m_maxSubGenerations > 0) {
        try {
          CallDlgProcess(
            mainTargetDirName, 
            subTargetDirName,
            ProcessingType.CreateAddAutoBU
          );
        } catch (Exception e) {
          throw GetBUException(e);
        }
      } else {
        string msg = CXResMan.RTM.GetString("msgBUErrGenCntInvalid");
        throw GetBUException(msg);
      }
    }
    //-------------------------------------------------------

    /// <summary>
    /// Create a manual backup
    /// </summary>
    /// <param name="manualTargetDirName">
    /// The name of the target directory for the manual backup
    /// </param>
    public void CreateManualGeneration (string manualTargetDirName) {
      if (m_sourceDirsAndFiles != null 
           && m_maxGenerations > 0 && m_maxSubGenerations > 0) {
        try {
          CallDlgProcess(
            manualTargetDirName, null, ProcessingType.CreateManualBU
          );
        } catch (Exception e) {
          throw GetBUException(e);
        }
      } else {
        string msg = CXResMan.RTM.GetString("msgBUErrGenCntInvalid");
        throw GetBUException(msg);
      }
    }
    //-------------------------------------------------------

    /// <summary>
    /// Restore the main target from a chosen backup.
    /// This will delete the contents of the main target, 
    /// retaining however excepted files and subdirectories.
    /// </summary>
    public void RestoreBUGeneration (string restoreTargetDirName) {
      // A restore with no sources does nothing and raises no error.
      if (m_sourceDirsAndFiles != null) {
        try {
          CallDlgProcess(
            restoreTargetDirName, null, ProcessingType.RestoreBU
          );
        } catch (Exception e) {
          throw GetBUException(e);
        }
      }
    }
    //-------------------------------------------------------

    /// <summary>
    /// Calls the modal dialog for the actual processing
    /// </summary>
    /// <param name="mainTargetDirName"></param>
    /// <param name="subTargetDirName"></param>
    /// <param name="procType"></param>
    private void CallDlgProcess (string mainTargetDirName,
                                 string subTargetDirName,
                                 ProcessingType procType) {
      //Create start argument
      CXBackupStartArg arg = new CXBackupStartArg(
             procType, mainTargetDirName, subTargetDirName
           );

      string dialogCaption = 
               CXResMan.RTM.GetString("dlgBUManualBackup");
      string statisticsTemplate =
               CXResMan.RTM.GetString("dlgBUStatisticsTempl");
      m_fileProcProgressDlg = new CXFileProcProgressDialog(
                        " ", dialogCaption, statisticsTemplate,
                        " ",
                        this, arg);
      try {
        m_fileProcProgressDlg.ShowDialog(Form.ActiveForm);
      } finally {
        m_fileProcProgressDlg.L_Dispose();
        m_fileProcProgressDlg.Dispose();
        m_fileProcProgressDlg = null;
      }

      // Any failure or cancellation recorded by the completion handler is rethrown here. This
      // makes the public methods fail synchronously even though the work ran on the worker.
      if (m_buException != null) {
        throw m_buException;
      }
    }
    //-------------------------------------------------------

    /// <summary>
    /// Create new main/sub-generation backu.p
    /// This methiod is called in context of the worker class.
    /// </summary>
    /// <param name="anAddGenFlag">
    /// In case = true, always new main/sub backups are being created
    /// </param>
    /// <param name="aBUWArgs">Argument object</param>
    private void CreateGenAutoGenerationBU (bool anAddGenFlag,
                                            CXBackgroundWorkerArgs aBUWArgs) {
      #region Handle inconsistent target directories
      string auMainTargetDirName = aBUWArgs.MainTargetDirName;
      string auSubTargetDirName = aBUWArgs.SubTargetDirName;

      // If only one target is given, it serves as both main and sub target. If neither is given,
      // an error is raised.
      if (auMainTargetDirName != null && 
          string.IsNullOrEmpty(auSubTargetDirName)) {
         auSubTargetDirName = auMainTargetDirName;
      } else if (auSubTargetDirName != null &&
                 string.IsNullOrEmpty(auMainTargetDirName)) {
         auMainTargetDirName = auSubTargetDirName;
      }

      if (!string.IsNullOrEmpty(auMainTargetDirName)) { 
        DirectoryInfo auMainTargetDirInfo =
                      new DirectoryInfo(auMainTargetDirName);
        DirectoryInfo auSubTargetDirInfo = 
                      new DirectoryInfo(auSubTargetDirName);

        // A target with no main generations, or an explicit request for an extra run, takes the
        // path that copies the sources straight into a new main generation.
        if (anAddGenFlag || 
                !HasBackupGenerations(auMainTargetDirInfo, BU_GEN_NAME)) {
          CreateAddAutoGenerationBU(
              auMainTargetDirInfo, 
              auSubTargetDirInfo,
              aBUWArgs
            );
        } else {
          CreateAutoGenerationBU(
              auMainTargetDirInfo, 
              auSubTargetDirInfo,
              aBUWArgs
            );
        }
      } else { //error: no target directory defined
        throw GetBUException(
          CXResMan.RTM.GetString("msgBUErrNoTargetDefined")
        );
      }
      #endregion
    }
    //-------------------------------------------------------

    /// <summary>
    /// Create new main/sub-generation backu.p
    /// This methiod is called in context of the worker class.
    /// </summary>
    /// <param name="aMainTargetDirInfo">
    /// informatiom for main target directory</param>
    /// <param name="aSubTargetDirInfo">
    /// informatiom for sub-target directory</param>
    /// <param name="aBUWArgs">Argument object</param>
    private void CreateAutoGenerationBU (
                   DirectoryInfo aMainTargetDirInfo,
                   DirectoryInfo aSubTargetDirInfo,
                   CXBackgroundWorkerArgs aBUWArgs) {
      #region Check generations directories
      if (Directory.Exists(aMainTargetDirInfo.FullName))
        CheckGenDirs(
          aMainTargetDirInfo, BU_GEN_NAME, aBUWArgs.MaxGenerations,
          false
        );

      if (Directory.Exists(aSubTargetDirInfo.FullName)) 
        CheckGenDirs(
          aSubTargetDirInfo, BU_SGEN_NAME, aBUWArgs.MaxSubGenerations,
          true
        );
      #endregion

      #region Create main-generation
      if (!aBUWArgs.BackgroundWorkerProcess.CancellationPending) {
        // A main generation is built by copying the newest sub-generation, number 1 after the
        // earlier shift, and not the live sources. This runs only when that copy is from a
        // different calendar day.
        string mainSrcGenName = BU_SGEN_NAME + "1" + 
                                BU_GEN_NAMEAPP;
        string mainSrcPath = Path.Combine(
                aSubTargetDirInfo.FullName, mainSrcGenName
              );
        DirectoryInfo mainSrcDirInfo = 
              new DirectoryInfo(mainSrcPath);

        if (Directory.Exists(mainSrcDirInfo.FullName)) {
          #region Check, weather there is a new main backup
          CXBackupGenInfo genInfo = new CXBackupGenInfo(
                mainSrcDirInfo, false
              );
          DateTime srcTime = genInfo.BackupTime;
          DateTime currTime = DateTime.Now;
          if (srcTime.Day != currTime.Day ||
              srcTime.Month != currTime.Month ||
              srcTime.Year != currTime.Year) {
            string mainGenName = BU_GEN_NAME + "1" + 
                                 BU_GEN_NAMEAPP;
            string mainGenPath = Path.Combine(
                    aMainTargetDirInfo.FullName, mainGenName);
            DirectoryInfo mainGenInfo = new DirectoryInfo(
                    mainGenPath);
            bool newMainGenerationFlag = true;

            // If main generation 1 already has the same content as the newest sub-generation,
            // ignoring its control file, no new main generation is made for it.
            if (Directory.Exists(mainGenInfo.FullName)) {
              string ctlFileToIgnore = Path.Combine(
                       mainGenInfo.FullName, "_CXBUGen.ctl"
                     );
              string[] filesToIgnore = {ctlFileToIgnore};

              if (CXIOUtils.FilesAndDirsHasEqualContent(
                      mainGenInfo, 
                      mainSrcDirInfo, 
                      filesToIgnore
                  )) {
                newMainGenerationFlag = false;
              }
            }

            if (newMainGenerationFlag &&
                !aBUWArgs.BackgroundWorkerProcess.CancellationPending) {
              #region !!!CreateMainGeneration!!!
              // The main directory is checked again with deletion of the top generation enabled,
              // so the earlier pass with delMaxGen false does not leave more than the limit once
              // generation 0 is added.
              if (Directory.Exists(aMainTargetDirInfo.FullName))
                CheckGenDirs(
                  aMainTargetDirInfo, BU_GEN_NAME, 
                  aBUWArgs.MaxGenerations, true
                );

              string curMainGenName = BU_GEN_NAME + "0" + 
                                      BU_GEN_NAMEAPP;
              string curMainGenPath = Path.Combine(
                          aMainTargetDirInfo.FullName,
                          curMainGenName
                       );
              DirectoryInfo curMainGenInfo = null;
              try {
                curMainGenInfo = new DirectoryInfo(
                                        curMainGenPath);
                CXBackupGenInfo currentGenInfo = 
                                new CXBackupGenInfo(
                                     curMainGenInfo, true
                                );
                // The running state is set before copying, and cleared only after a successful
                // copy. An interrupted copy therefore leaves a generation marked as running, which
                // later checks treat as an error.
                currentGenInfo.SetRunningState(true, mainSrcDirInfo);

                string ctlFileToIgnore = 
                       Path.Combine(
                             mainSrcDirInfo.FullName,
                             "_CXBUGen.ctl"
                       );
                string[] filesToIgnore = {ctlFileToIgnore};

                CXDirContentInfo mainSrcAmountInfo =
                              CXIOUtils.GetDirInfo(
                                      mainSrcDirInfo,
                                      filesToIgnore
                                    );
                ResetProcessReporting(
                            aBUWArgs, 
                CXResMan.RTM.GetString("dlgBUMainBackup"),
                            mainSrcAmountInfo
                    );
                if (!aBUWArgs.BackgroundWorkerProcess
                                         .CancellationPending) { 
                  CopyFilesAndDirs(
                          mainSrcDirInfo, 
                          curMainGenInfo,
                          true,
                          filesToIgnore,
                          aBUWArgs
                     );

                  // A cancelled copy is removed, so a partial generation 0 is never shifted into
                  // the rotation.
                  if (aBUWArgs.BackgroundWorkerProcess
                                          .CancellationPending) {
                    if (curMainGenInfo != null && 
                        Directory.Exists(curMainGenInfo.FullName)) {
                      CXIOUtils.DeleteFullDir(
                                  curMainGenInfo
                         );
                    }
                  } else {
                    RefreshBUIdentFile(
                                  aMainTargetDirInfo,
                                  aBUWArgs
                            );
                    currentGenInfo.SetRunningState(
                                            false, 
                                  mainSrcDirInfo
                     );

                    // The main generation takes the write time of its source sub-generation, so
                    // its time reflects when the data was backed up and not when it was copied.
                    TrySetLastWriteTime(
                                  curMainGenInfo, 
                                  mainSrcDirInfo.LastWriteTime
                     );

                    // The shift happens only after a complete copy, turning the new 0 into 1 and
                    // pushing older generations up. Those past the limit are deleted.
                    ShiftGenDirs(
                        aMainTargetDirInfo,  BU_GEN_NAME,
                        aBUWArgs.MaxGenerations
                      );
                  } 
                }
              } catch (Exception e) {
                // Cleanup errors are swallowed so the original failure is the one reported, tagged
                // as Main.
                try {
                  if (curMainGenInfo != null && 
                      Directory.Exists(curMainGenInfo.FullName)) {
                    CXIOUtils.DeleteFullDir(curMainGenInfo);
                  }
                } catch (Exception eDel) {
                  CXWAUtil.L_Ignore(eDel);
                }

                CXGenBackupException cxge = 
                                   GetBUException(e);
                cxge.BackupFileType = 
                       CXGenBackupException.CXBackupFileType.Main;
                throw cxge;
              }
              #endregion
            }
          }
          #endregion
        }
      }
      #endregion

      #region Create sub-generation always
      // A sub-generation is always taken from the live sources on every automatic run, including
      // days when no main generation was made.
      if (!aBUWArgs.BackgroundWorkerProcess.CancellationPending) {
        CXDirContentInfo mainAmountInfo = 
                         CXIOUtils.GetDirsAndFilesInfo(
                                      aBUWArgs.SourceDirectoriesAndFiles,
                                      aBUWArgs.ExceptList
                                  );
        ResetProcessReporting(aBUWArgs, 
                      CXResMan.RTM.GetString("dlgBUSubBackup"),
                      mainAmountInfo);


        if (!aBUWArgs.BackgroundWorkerProcess.CancellationPending) {
          string subGenName = BU_SGEN_NAME + "0" + 
                                   BU_GEN_NAMEAPP;
          string subCurrentPath = Path.Combine(
                  aSubTargetDirInfo.FullName,
                  subGenName
                );
          DirectoryInfo subCurrentDirInfo = 
                new DirectoryInfo(subCurrentPath);

          try {
            StartCoreBU(subCurrentDirInfo, aBUWArgs);
          } catch (CXGenBackupException cxgbe) {
            CXGenBackupException cxge = cxgbe;
            cxge.BackupFileType = 
                            CXGenBackupException.
                            CXBackupFileType.Sub;
            throw cxge;
          }

          if (aBUWArgs.BackgroundWorkerProcess
                                       .CancellationPending) {
            if (subCurrentDirInfo != null && 
                Directory.Exists(subCurrentDirInfo.FullName)) {
              CXIOUtils.DeleteFullDir(
                        subCurrentDirInfo
                   );
            }
          } else {
            RefreshBUIdentFile(
                 aSubTargetDirInfo, aBUWArgs
               );

            TrySetLastWriteTime(
                subCurrentDirInfo, DateTime.Now
              );
            
            ShiftGenDirs(
                aSubTargetDirInfo, 
                BU_SGEN_NAME,
                aBUWArgs.MaxSubGenerations
              );
          } 
        }      
      }
      #endregion
    }
    //-------------------------------------------------------

    /// <summary>
    /// Create new main/sub-generation backu.p
    /// This methiod is called in context of the worker class.
    /// </summary>
    /// <param name="aMainTargetDirInfo">
    /// informatiom for main target directory</param>
    /// <param name="aSubTargetDirInfo">
    /// informatiom for sub-target directory</param>
    /// <param name="aBUWArgs">Argument object</param>
    private void CreateAddAutoGenerationBU (
                   DirectoryInfo aMainTargetDirInfo,
                   DirectoryInfo aSubTargetDirInfo,
                   CXBackgroundWorkerArgs aBUWArgs) {
      #region Check generations directories
      if (Directory.Exists(aMainTargetDirInfo.FullName))
        CheckGenDirs(
          aMainTargetDirInfo, BU_GEN_NAME, aBUWArgs.MaxGenerations,
          true
        );

      if (Directory.Exists(aSubTargetDirInfo.FullName)) 
        CheckGenDirs(
          aSubTargetDirInfo, BU_SGEN_NAME, aBUWArgs.MaxSubGenerations,
          true
        );
      #endregion

      if (!aBUWArgs.BackgroundWorkerProcess.CancellationPending) {
        #region Create main-generation
        CXDirContentInfo mainAmountInfo = 
                         CXIOUtils.GetDirsAndFilesInfo(
                                      aBUWArgs.SourceDirectoriesAndFiles,
                                      aBUWArgs.ExceptList
                                  );
        ResetProcessReporting(aBUWArgs, 
                      CXResMan.RTM.GetString("dlgBUMainBackup"),
                      mainAmountInfo);

        string mainCurGenName = BU_GEN_NAME + "0" + 
                                BU_GEN_NAMEAPP;
        string mainCurGenPath = Path.Combine(
                aMainTargetDirInfo.FullName, mainCurGenName);
        DirectoryInfo mainCurGenInfo = new DirectoryInfo(
                                  mainCurGenPath);

        if (!aBUWArgs.BackgroundWorkerProcess.CancellationPending) {
          try {
            StartCoreBU(mainCurGenInfo, aBUWArgs);
          } catch (CXGenBackupException cxge) {
            CXGenBackupException cxgf = cxge;
            cxgf.BackupFileType = CXGenBackupException.CXBackupFileType.Main;
            throw cxgf;
          }

          if (aBUWArgs.BackgroundWorkerProcess.CancellationPending) {
            if (mainCurGenInfo != null && 
                Directory.Exists(mainCurGenInfo.FullName)) {
              CXIOUtils.DeleteFullDir(mainCurGenInfo);
            }
          } else {
            RefreshBUIdentFile(aMainTargetDirInfo, aBUWArgs);

            TrySetLastWriteTime(mainCurGenInfo, DateTime.Now);

            ShiftGenDirs(
                aMainTargetDirInfo, 
                BU_GEN_NAME,
                aBUWArgs.MaxGenerations
              );
            #endregion

            #region Create sub-generation
            // After the shift, the fresh main copy is generation 1. The sub-generation is then
            // copied from it rather than reading the sources a second time.
            string mainCurrentGenName = BU_GEN_NAME + "1" + 
                                       BU_GEN_NAMEAPP;
            string mainCurrentPath = Path.Combine(
                   aMainTargetDirInfo.FullName, 
                   mainCurrentGenName
                 );
            DirectoryInfo mainCurrentDirInfo = 
                  new DirectoryInfo(mainCurrentPath);

            string subGenName = BU_SGEN_NAME + "0" + 
                                     BU_GEN_NAMEAPP;
            string subCurrentPath = Path.Combine(
                    aSubTargetDirInfo.FullName,
                    subGenName
                  );
            DirectoryInfo subCurrentDirInfo = null;
            try {
              subCurrentDirInfo = 
                new DirectoryInfo(subCurrentPath);
              CXBackupGenInfo currentGenInfo = 
                              new CXBackupGenInfo(
                                   subCurrentDirInfo, true
                              );
              currentGenInfo.SetRunningState(
                                true, mainCurrentDirInfo
                           );

              string ctlFileToIgnore = 
                     Path.Combine(
                           mainCurrentDirInfo.FullName,
                           "_CXBUGen.ctl"
                     );
              string[] filesToIgnore = {ctlFileToIgnore};

              CXDirContentInfo mainSrcAmountInfo =
                            CXIOUtils.GetDirInfo(
                                    mainCurrentDirInfo,
                                    filesToIgnore
                                  );

              ResetProcessReporting(
                            aBUWArgs, 
              CXResMan.RTM.GetString("dlgBUSubBackup"),
                            mainSrcAmountInfo
                    );                
          
              CopyFilesAndDirs(
                          mainCurrentDirInfo, 
                          subCurrentDirInfo,
                          true,
                          filesToIgnore,
                          aBUWArgs
                    );

              if (aBUWArgs.BackgroundWorkerProcess
                                       .CancellationPending) {
                if (subCurrentDirInfo != null && 
                    Directory.Exists(subCurrentDirInfo.FullName)) {
                  CXIOUtils.DeleteFullDir(
                            subCurrentDirInfo
                     );
                }
              } else {
                RefreshBUIdentFile(
                     aSubTargetDirInfo, aBUWArgs
                   );

                currentGenInfo.SetRunningState(
                                        false, 
                                 mainCurrentDirInfo
                      );

                TrySetLastWriteTime(
                        subCurrentDirInfo, 
                        mainCurrentDirInfo.LastWriteTime
                   );
            
                ShiftGenDirs(
                      aSubTargetDirInfo, 
                      BU_SGEN_NAME,
                      aBUWArgs.MaxSubGenerations
                    );
              }   
            } catch (Exception e) {
              try {
                if (subCurrentDirInfo != null && 
                    Directory.Exists(subCurrentDirInfo.FullName)) {
                  CXIOUtils.DeleteFullDir(subCurrentDirInfo);
                }
              } catch (Exception eDel) {
                CXWAUtil.L_Ignore(eDel);
              }

              CXGenBackupException cxge = 
                               GetBUException(e);
              cxge.BackupFileType = 
                  CXGenBackupException.CXBackupFileType.Sub;
              throw cxge;
            }
            #endregion
          }
        }
      }
    }
    //-------------------------------------------------------

    /// <summary>
    /// Create new manual generation backup
    /// </summary>
    /// <param name="aTargetDirInfo">
    /// Backup target</param>
    /// <param name="aBUWArgs">Argument object</param>
    private void CreateManualGenerationBU (
                   DirectoryInfo aTargetDirInfo,
                   CXBackgroundWorkerArgs aBUWArgs) {
      // Manual backups share the MaxGenerations limit with main generations.
      if (Directory.Exists(aTargetDirInfo.FullName)) { 
        CheckGenDirs(
            aTargetDirInfo, BU_MANGEN_NAME, aBUWArgs.MaxGenerations,
            true
          );
      }
   
      if (!aBUWArgs.BackgroundWorkerProcess.CancellationPending) {
        #region Create main-generation
        string manCurGenName = BU_MANGEN_NAME + "0" + 
                               BU_GEN_NAMEAPP;
        string manCurGenPath = Path.Combine(
                aTargetDirInfo.FullName, manCurGenName);
        DirectoryInfo manCurGenInfo = new DirectoryInfo(
                                  manCurGenPath);

        CXDirContentInfo mainAmountInfo = 
                         CXIOUtils.GetDirsAndFilesInfo(
                                      aBUWArgs.SourceDirectoriesAndFiles,
                                      aBUWArgs.ExceptList
                                  );
        ResetProcessReporting(aBUWArgs, 
                     CXResMan.RTM.GetString("dlgBUManualBackup"),
                     mainAmountInfo);

        if (!aBUWArgs.BackgroundWorkerProcess.CancellationPending) {
          StartCoreBU(manCurGenInfo, aBUWArgs);

          if (aBUWArgs.BackgroundWorkerProcess.CancellationPending) {
            if (manCurGenInfo != null && 
                Directory.Exists(manCurGenInfo.FullName)) {
              CXIOUtils.DeleteFullDir(
                        manCurGenInfo
                   );
            }
          } else {
            RefreshBUIdentFile(aTargetDirInfo, aBUWArgs);

            TrySetLastWriteTime(
                manCurGenInfo, DateTime.Now
              );
            
            ShiftGenDirs(
                aTargetDirInfo, 
                BU_MANGEN_NAME,
                aBUWArgs.MaxGenerations
              );
          } 
        }
        #endregion
      }
    }
    //-------------------------------------------------------

    /// <summary>
    /// Restore generation backup
    /// </summary>
    /// <param name="aBUWArgs">Argument object</param>
    private void InnerRestoreBUGeneration (
                   CXBackgroundWorkerArgs aBUWArgs) {
      if (!aBUWArgs.BackgroundWorkerProcess.CancellationPending) {
        // For a restore, the first source entry is taken as the generation directory to restore
        // from.
        string genPath = aBUWArgs.SourceDirectoriesAndFiles[0];
        DirectoryInfo genDirInfo = 
                        new DirectoryInfo(genPath);

        #region Compose exceptions
        string ctlFileToIgnore = 
               Path.Combine(
                     genDirInfo.FullName,
                     "_CXBUGen.ctl"
               );

        // The restore excludes the configured exceptions plus the generation's own control file.
        // Excepted items in the target survive both the delete and the copy.
        string[] exceptList = aBUWArgs.ExceptList ?? new string[0];
        string[] filesToIgnore = 
                 new string[exceptList.Length + 1];
        for (int i = 0; i < exceptList.Length; i++) {
          filesToIgnore[i] = exceptList[i];
        }
        filesToIgnore[filesToIgnore.Length - 1] 
                                      = ctlFileToIgnore;
        #endregion

        #region Delete current target content
        DirectoryInfo targetDirInfo =
                      new DirectoryInfo(
                            aBUWArgs.MainTargetDirName
                          );

        // The target is emptied before copying, so only the backup's content plus excepted items
        // remain. If the restore is cancelled, the target is emptied again rather than left half
        // restored.
        CXIOUtils.DeleteDirContent(
                    targetDirInfo,
                    filesToIgnore);
        #endregion

        #region Copy generation backup
        CXDirContentInfo backupAmountInfo = CXIOUtils.GetDirInfo(
                                 genDirInfo,
                                 filesToIgnore
                              );
        ResetProcessReporting(
           aBUWArgs,
           CXResMan.RTM.GetString("dlgBURestore"),
           backupAmountInfo
        );                

        if (!aBUWArgs.BackgroundWorkerProcess.CancellationPending) {
          CopyFilesAndDirs(
                  genDirInfo,
                  targetDirInfo,
                  true,
                  filesToIgnore,
                  aBUWArgs);

          if (aBUWArgs.BackgroundWorkerProcess.CancellationPending) {
            CXIOUtils.DeleteDirContent(
                        targetDirInfo,
                        filesToIgnore);
          }   
        }

        #endregion
      }
    }
    //-------------------------------------------------------

    /// <summary>
    /// Copy the core of the source to a backup generation.
    /// </summary>
    private void StartCoreBU (
                   DirectoryInfo aTargetDirInfo,
                   CXBackgroundWorkerArgs aBUWArgs) {
      // A target directory is deleted on failure only if this call created it, so a pre-existing
      // directory's content is never removed here.
      bool targetDirExisted = true;

      try {
        targetDirExisted = Directory.Exists(
                              aTargetDirInfo.FullName
                            );

        #region Set generation running
        CXBackupGenInfo thisGenInfo = new CXBackupGenInfo(
                                      aTargetDirInfo, true
                                    );
        thisGenInfo.SetRunningState(true);
        #endregion

        #region Iterate the backup sources
        foreach(string sourceDirOrFile in 
                        aBUWArgs.SourceDirectoriesAndFiles) {

          if (aBUWArgs.BackgroundWorkerProcess
                                       .CancellationPending) {
            break;
          }          

          #region Check for obvious errors
          //
          // Get entry - its either a directory or a file
          //
          bool isFileAndProcessed = false;
          // Each entry is first tried as a file. Anything that is not an existing file, or any
          // non-backup error raised while checking it, falls through to the directory test. A
          // backup exception from a failed copy is rethrown.
          try {
            FileInfo fileSystemInfo = new FileInfo(sourceDirOrFile);
            if (fileSystemInfo.Exists) {
              isFileAndProcessed = true;

              #region Copy top-level file
              if (!IsInExceptList(
                                fileSystemInfo, 
                                aBUWArgs.ExceptList
                         )) {
                ReportCurrItemProgress(aBUWArgs, sourceDirOrFile);
                string targetFilePath = Path.Combine(
                              aTargetDirInfo.FullName, 
                              fileSystemInfo.Name
                           );

                try {

                  // Top-level files overwrite an existing target file. Files inside directories
                  // use CopyTo without overwrite, so a name clash there raises an error.
                  File.Copy(
                     fileSystemInfo.FullName, 
                     targetFilePath, true
                   );

                  RefreshStatisticsProgress(
                      aBUWArgs, fileSystemInfo);

                } catch (Exception fileCopyEx) {
                  StringBuilder sb = new StringBuilder();
                  sb.Append(
                         CXResMan.RTM.GetString(
                           "msgIOErrTargFileCopy"
                         ));
                  sb.Append("\n\n");
                  sb.Append(targetFilePath);
                  sb.Append("\n\n");
                  sb.Append(fileCopyEx.Message);
                  throw GetBUException(sb.ToString());
                }              
              }
              #endregion
            }
          } catch (Exception e) {
            if (e is CXGenBackupException) throw e;
            CXWAUtil.L_Ignore(e);
          }

          if (!isFileAndProcessed) {
            //
            // Top-level directory test
            //
            DirectoryInfo sourceDirInfo = new DirectoryInfo(
                                                  sourceDirOrFile
                                                );
            //
            // Sanity check
            //
            if (!sourceDirInfo.Exists) {
              #region Fatal error
              string msgSarErr = CXResMan.RTM.GetString(
                       "msgBUErrSouNotFound")
                     + "\n\n"
                     + sourceDirOrFile
                     ;
              throw GetBUException(msgSarErr);
              #endregion
            } 
            //
            // Copy the top-level directory source to target
            // according to the rules
            //
            if (!IsInExceptList(
                          sourceDirInfo,
                          aBUWArgs.ExceptList
                  )) {
              CopyFilesAndDirs(
                sourceDirInfo,
                aTargetDirInfo,
                false,
                aBUWArgs.ExceptList,
                aBUWArgs);
            }
          }
          #endregion
        }
        #endregion

        thisGenInfo.SetRunningState(false);
      } catch (Exception e) {
        try {
          if (Directory.Exists(aTargetDirInfo.FullName) 
                                      && !targetDirExisted) {
            CXIOUtils.DeleteFullDir(aTargetDirInfo);
          }
        } catch (Exception eDel) {
          CXWAUtil.L_Ignore(eDel);
        }

        throw GetBUException(e);
      }
    }
    //-------------------------------------------------------

    /// <summary>
    /// Copies a source directory into a target directory - 
    /// This operation works recursively.
    /// </summary>
    /// <param name="aSourceDir">The source directory</param>
    /// <param name="aTargetDir">The target directory</param>
    /// <param name="putinSourceWriteTime">If true, 
    /// the source write time for the directories will be set 
    /// on target directories of the backup.</param>
    /// <param name="anExceptList">A list of exceptions. Files or 
    /// directories at listed at this list will not be copied</param>
    /// <param name="aBUWArgs">argument object</param>
    private void CopyFilesAndDirs (DirectoryInfo aSourceDir,
                                   DirectoryInfo aTargetDir,
                                   bool putinSourceWriteTime,
                                   string[] anExceptList,
                                   CXBackgroundWorkerArgs aBUWArgs) {
      if (Directory.Exists(aSourceDir.FullName)) {
        #region Create target directory if absent
        if (!aBUWArgs.BackgroundWorkerProcess
                                   .CancellationPending) {
          if (!Directory.Exists(aTargetDir.FullName)) {
            try {
              aTargetDir.Create();
            } catch (Exception e) {
              StringBuilder sb = new StringBuilder();
              sb.Append(CXResMan.RTM.GetString(
                                        "msgIOErrTargDirCreate"));
              sb.Append("\n\n");
              sb.Append(aTargetDir.FullName);
              sb.Append("\n\n");
              sb.Append(e.Message);
              throw GetBUException(sb.ToString());
            }
          }
        #endregion

          #region Copy source files into target
          // 
          // File informations
          //
          FileInfo[] filesInfo = aSourceDir.GetFiles();
          foreach (FileInfo fileInfo in filesInfo) {
            if (!IsInExceptList(fileInfo, anExceptList )) {
              if (!aBUWArgs.BackgroundWorkerProcess
                                         .CancellationPending) {
                string absoluteFileCopyPath = Path.Combine(
                                    aTargetDir.FullName, 
                                    fileInfo.Name
                             );   
                // Files are matched against the exception list by both source path and target
                // path, so target-side entries such as the control file can also be excluded.
                if (!IsInExceptList(
                          absoluteFileCopyPath,
                          anExceptList
                  )) {
                  ReportCurrItemProgress(
                           aBUWArgs,
                           fileInfo.FullName
                      );
                  try { 
                    fileInfo.CopyTo(
                              absoluteFileCopyPath
                            );

                    RefreshStatisticsProgress(
                                aBUWArgs, fileInfo);

                  } catch (Exception e) {
                    StringBuilder sb = new StringBuilder();
                    sb.Append(
                        CXResMan.RTM.GetString(
                             "msgIOErrTargFileCopy"));
                    sb.Append("\n\n");
                    sb.Append(absoluteFileCopyPath);
                    sb.Append("\n\n");
                    sb.Append(e.Message);
                    throw GetBUException(sb.ToString());
                  }
                }
              }
            } 
          }
        #endregion

          #region Iterate source directories
          //
          // Source directories
          //
          DirectoryInfo[] dirsInfo = aSourceDir.GetDirectories();
          foreach (DirectoryInfo subDirInfo in dirsInfo) {
            if (!IsInExceptList(subDirInfo, anExceptList )) { 
              if (!aBUWArgs.BackgroundWorkerProcess
                                         .CancellationPending) {
                string subDirAbsCopyPath = Path.Combine(
                                 aTargetDir.FullName,
                                 subDirInfo.Name);
                if (!IsInExceptList(subDirAbsCopyPath, anExceptList)) {
                  try {
                    DirectoryInfo subDirCopyInfo = new DirectoryInfo(
                                                   subDirAbsCopyPath);
                    subDirCopyInfo.Create();

                    CopyFilesAndDirs(
                      subDirInfo,
                      subDirCopyInfo,
                      putinSourceWriteTime,
                      anExceptList,
                      aBUWArgs
                    );
                  } catch (Exception e) {
                    // Backup exceptions from deeper levels are passed on unchanged, so the
                    // innermost path appears in the message.
                    if (e is CXGenBackupException) throw e;
                    StringBuilder sb = new StringBuilder();
                    sb.Append(CXResMan.RTM.GetString(
                                     "msgIOErrTargDirCopy"));
                    sb.Append("\n\n");
                    sb.Append(subDirAbsCopyPath);
                    sb.Append("\n\n");
                    sb.Append(e.Message);
                    throw GetBUException(sb.ToString());
                  }
                }
              }
            }
          }
        #endregion   

          #region On demand set last write on target directory
          // Directory write times are set after the contents are copied, because copying into a
          // directory updates its write time. Only 5 tries are made here. A failure is ignored.
          if (putinSourceWriteTime) {
            try {
              TrySetLastWriteTime(
                 aTargetDir,
                 aSourceDir.LastWriteTime,
                 5
              );
            } catch (IOException e) {
              CXWAUtil.L_Ignore(e);
            } 
          }
          #endregion
        }
      } else {
        string msgSarErr = CXResMan.RTM.GetString(
                 "msgBUErrSouNotFound")
               + "\n\n"
               + aSourceDir.FullName
               ;
        throw GetBUException(msgSarErr);      
      }
    }
    //-------------------------------------------------------

    /// <summary>
    /// Help method - exceptions list test
    /// </summary>
    /// <param name="aFSInfo">the entry to test</param>
    /// <param name="anExceptList">the exceptions list</param>
    /// <returns>true, if the parameter is in the exceptions list
    /// </returns>
    private bool IsInExceptList(
             FileSystemInfo aFSInfo, string[] anExceptList) {
      bool found = false;

      if (anExceptList != null) { 
        foreach (string except in anExceptList) {
          // Matching is an exact, case-sensitive comparison of full paths, and an entry inside an
          // excepted directory is not matched by the directory's path. A null entry in the list
          // would throw.
          if (except.Equals(aFSInfo.FullName)) {
            found = true;
            break;
          }
        }
      }

      return found;
    }
    //-------------------------------------------------------

    /// <summary>
    /// Help method - exceptions list test
    /// </summary>
    /// <param name="aFullPath">the entry to test</param>
    /// <param name="anExceptList">the exceptions list</param>
    /// <returns>true, if the parameter is in the exceptions list
    /// </returns>
    private bool IsInExceptList(
             String aFullPath, string[] anExceptList) {
      bool found = false;

      if (anExceptList != null) { 
        foreach (string except in anExceptList) {
          if (except.Equals(aFullPath)) {
            found = true;
            break;
          }
        }
      }

      return found;
    }
    //-------------------------------------------------------

    /// <summary>
    /// Backup particular exception constructor
    /// </summary>
    /// <param name="e">backup exception</param>
    /// <returns>backup particular exception</returns>
    private CXGenBackupException GetBUException(Exception e) {
      CXGenBackupException excp = 
        e as CXGenBackupException;

      if (excp == null) {
        excp = new CXGenBackupException(
          BUErrorMainMessage,
          e.Message, 
          (ICXHelpTopic) null, e
        );
      }
      return excp;
    }
    //-------------------------------------------------------

    /// <summary>
    /// Backup particular exception constructor
    /// </summary>
    /// <param name="msg">backup exception</param>
    /// <returns>backup particular exception</returns>
    private CXGenBackupException GetBUException(string msg) {
      return new CXGenBackupException(
            BUErrorMainMessage,
            msg, 
            (ICXHelpTopic) null
          );
    }
    //-------------------------------------------------------

    /// <summary>
    /// Main error message for backup exception
    /// </summary>
    private string BUErrorMainMessage {
      get {
        return CXResMan.RTM.GetString("msgBUErrMainMsg");
      }
    }
    //-------------------------------------------------------
    
    /// <summary>
    /// Tries to se the last write time with 10 trials
    /// </summary>
    /// <param name="dInfo">directory info to change</param>
    /// <param name="aTimestamp">the desired last write time </param>
    private void TrySetLastWriteTime (DirectoryInfo dInfo, 
                                      DateTime aTimestamp) {
      TrySetLastWriteTime(dInfo, aTimestamp, 10);
    }  
    //-------------------------------------------------------
    
    /// <summary>
    /// Tries to se the last write time with a number of trials
    /// </summary>
    /// <param name="dInfo">directory info to change</param>
    /// <param name="aTimestamp">the desired last write time </param>
    /// <param name="aCnt">the number of trials </param>
    private void TrySetLastWriteTime (DirectoryInfo dInfo, 
                                      DateTime aTimestamp,
                                      int aCnt) {
      // At most 10 tries are made, each one second apart. The last failure is rethrown. Setting n
      // to 0 after a success ends the loop.
      int n = Math.Min(aCnt, 10);
      while (n > 0) {
        try {
          n--;
          dInfo.LastWriteTime = aTimestamp;
          n = 0;
        } catch (Exception e) {
          if (n == 0) {
            throw e;
          } else {
            Thread.Sleep(1000);
          }
        }
      }
    }
    //-------------------------------------------------------

    /// <summary>
    /// Tries to move a directory at 10 trials
    /// </summary>
    /// <param name="dInfo">directory to be moved</param>
    /// <param name="aNewPath">the new path of the directory</param>
    private void TryDirMove (DirectoryInfo dInfo, 
                             string aNewPath) {  
      // Renames can fail for a short time while another process holds a handle, so each move is
      // retried up to 10 times, one second apart. The final failure is rethrown as an IOException
      // carrying both paths.
      int n = 10;
      while (n > 0) {
        try {
          n--;
          dInfo.MoveTo(aNewPath);
          n = 0;
        } catch (Exception e) {
          string msg = e.Message + "\r\n" 
                     + dInfo.FullName + "\r\n"
                     + aNewPath;
          if (n == 0) {
            throw new IOException(msg);
          } else {
            Thread.Sleep(1000);
          }
        }
      }
    }
    //-------------------------------------------------------
    
    /// <summary>
    /// Resets the progress reports for a backup process.
    /// </summary>
    /// <param name="aBUWArgs">
    /// The operator worker object</param> 
    /// <param name="aMainText">
    /// Main text for process reporting</param> 
    /// <param name="aDCntInfo">
    /// Contains statistics information for the process</param> 
    private void ResetProcessReporting (
                   CXBackgroundWorkerArgs aBUWArgs,
                   string aMainText,
                   CXDirContentInfo aDCntInfo) {
      ReportMainProgress(aBUWArgs, aMainText);

      aBUWArgs.AmountTotal = aDCntInfo.FileCnt; 
      aBUWArgs.AmountProcessed = 0; 
      aBUWArgs.SizeTotal = aDCntInfo.Size; 
      aBUWArgs.SizeProcessed = 0;

      ReportStatisticsProgress(aBUWArgs);
      ReportCurrItemProgress(aBUWArgs, " ");
    }
    //-------------------------------------------------------
    
    /// <summary>
    /// Triggers the main text of the progress controls,
    /// executed in worker context.
    /// </summary>
    /// <param name="aBUWArgs">
    /// The operator worker object</param> 
    /// <param name="aText">
    /// The text to report</param> 
    private void ReportMainProgress (CXBackgroundWorkerArgs aBUWArgs,
                                     string aText) {
      CXProgressReport report = new CXProgressReport(
           CXProgressReport.ReportType.MainText,
           aText
         );
      aBUWArgs.BackgroundWorkerProcess.ReportProgress(
                                   0, report);
    }
    //-------------------------------------------------------
    
    /// <summary>
    /// Triggers the current item text of the progress controls,
    /// executed in worker context.
    /// </summary>
    /// <param name="aBUWArgs">
    /// The operator worker object</param> 
    /// <param name="aText">
    /// The text to report</param> 
    private void ReportCurrItemProgress (CXBackgroundWorkerArgs aBUWArgs,
                                         String aText) {
      CXProgressReport report = new CXProgressReport(
           CXProgressReport.ReportType.CurrentItemText,
           aText
         );
      aBUWArgs.BackgroundWorkerProcess.ReportProgress(
                                   0, report);
    }
    //-------------------------------------------------------
    
    /// <summary>
    /// Triggers the statistics report of the progress controls,
    /// executed in worker context.
    /// </summary>
    /// <param name="aBUWArgs">
    /// The operator worker object</param> 
    private void ReportStatisticsProgress (
                   CXBackgroundWorkerArgs aBUWArgs) {
      CXProcessStatistics statInfo = new CXProcessStatistics(
        aBUWArgs.AmountTotal, 
        aBUWArgs.AmountProcessed,
        aBUWArgs.SizeTotal, 
        aBUWArgs.SizeProcessed
      );

      CXProgressReport report = new CXProgressReport(
           CXProgressReport.ReportType.Statistics,
           statInfo
         );
      aBUWArgs.BackgroundWorkerProcess.ReportProgress(
                                   0, report);

    }
    //-------------------------------------------------------
    
    /// <summary>
    /// Help method, increments the backup statistics.
    /// </summary>
    /// <param name="aBUWArgs">
    /// The operator worker object</param> 
    /// <param name="aFileInfo">
    /// The file copied</param> 
    private void RefreshStatisticsProgress (
                   CXBackgroundWorkerArgs aBUWArgs,
                   FileInfo aFileInfo) {
      aBUWArgs.AmountProcessed++; 
      aBUWArgs.SizeProcessed += aFileInfo.Length;
      ReportStatisticsProgress(aBUWArgs);
    }
    //-------------------------------------------------------
    
    /// <summary>
    /// Help method, compresses existing genrations - 
    /// fills gaps after deleting directories.
    /// </summary>
    /// <param name="aTargetDirInfo">
    /// The backup target directory</param> 
    /// <param name="aBUDirName">
    /// The identifier w.r.t. a type of backup</param> 
    private void CompressGenerations (
                   DirectoryInfo aTargetDirInfo,
                   string aBUDirName) {
      ArrayList actualGenNoList 
                  = GetSortedGenNoList(
                          aTargetDirInfo,
                          aBUDirName,
                          -1,
                          false
                    );
      if (actualGenNoList.Count > 0) {
        int actualGenNo = (int) actualGenNoList[0];

        // A leftover generation 0 would block the gap-closing step, which numbers from 1. It is
        // shifted up first and the list is reread, because the shift renames directories on disk.
        if (actualGenNo == 0) {
          BaseShiftGenNos(
                aTargetDirInfo,
                aBUDirName,
                -1,
                false,
                actualGenNoList
             );
          actualGenNoList = GetSortedGenNoList(
                                  aTargetDirInfo,
                                  aBUDirName,
                                  -1,
                                  false);
        }  

        //
        // Generations are now shifted at start at 0,1,... .
        // Let's close up the gaps if there are any.
        //
        for (int i = 0; i < actualGenNoList.Count; i++) {
          actualGenNo = (int) actualGenNoList[i];
          // After the zero slot has been shifted away, generations are renumbered to 1,2,... by
          // list position. Example with 1,3,4: 3 becomes 2 and 4 becomes 3. Moves run in ascending
          // order, so each target name is already free.
          if (actualGenNo > (i + 1)) {
            string oldGenName = aBUDirName + actualGenNo.ToString()
                                + BU_GEN_NAMEAPP;
            string oldGenPath = Path.Combine(
                                  aTargetDirInfo.FullName,
                                  oldGenName
                               );
            string newGenName = aBUDirName + (i + 1).ToString() 
                                + BU_GEN_NAMEAPP;
            string newGenPath = Path.Combine(
                                  aTargetDirInfo.FullName,
                                  newGenName
                                );

            DirectoryInfo oldInfo = new DirectoryInfo(oldGenPath);
            TryDirMove(oldInfo, newGenPath);
          }
        }
      } 
    }
    //-------------------------------------------------------
    
    /// <summary>
    /// Help method, shifts generation numbers after checking 
    /// the actual generations.
    /// </summary>
    /// <param name="aTargetDirInfo">
    /// The backup target directory</param> 
    /// <param name="aBUDirName">
    /// The identifier w.r.t. a type of backup</param> 
    /// <param name="aMaxGenNo">
    /// The maximum generation number</param> 
    /// <param name="delMaxGen">
    /// If false, the backup directory with number aMaxGenNo 
    /// will not be deleted</param> 
    private void CheckGenDirs (DirectoryInfo aTargetDirInfo,
                               string aBUDirName, int aMaxGenNo, 
                               bool delMaxGen) {
      #region Compress first, then shift numbers
      // Gaps are closed before shifting because BaseShiftGenNos stops at the first number that
      // does not match its position. Without this step, generations above a gap would not move and
      // could be overwritten or go over the limit.
      CompressGenerations(aTargetDirInfo, aBUDirName);
      ArrayList actualGenNoList 
                  = GetSortedGenNoList(
                          aTargetDirInfo,
                          aBUDirName,
                          aMaxGenNo,
                          true
                    );
      BaseShiftGenNos(
             aTargetDirInfo, aBUDirName,aMaxGenNo,delMaxGen,actualGenNoList);
      #endregion
    }
    //-------------------------------------------------------
    
    /// <summary>
    /// Help method, shifts generation numbers.
    /// This methiod is called in context of the worker class.
    /// </summary>
    /// <param name="aTargetDirInfo">
    /// The backup target directory</param> 
    /// <param name="aBUDirName">
    /// The identifier w.r.t. a type of backup</param> 
    /// <param name="aMaxGenNo">
    /// The maximum generation number</param> 
    private void ShiftGenDirs (DirectoryInfo aTargetDirInfo,
                               string aBUDirName, int aMaxGenNo) {
      ArrayList actualGenNoList 
                  = GetSortedGenNoList(
                          aTargetDirInfo,
                          aBUDirName,
                          aMaxGenNo,
                          false
                    );
      BaseShiftGenNos(
             aTargetDirInfo, aBUDirName, aMaxGenNo, true, actualGenNoList);
    }
    //-------------------------------------------------------
    
    /// <summary>
    /// Help method, get an ordered list with current generation
    /// numbers
    /// </summary>
    /// <param name="aTargetDirInfo">
    /// The backup target directory</param> 
    /// <param name="aBUDirName">
    /// The identifier w.r.t. a type of backup</param> 
    /// <param name="aMaxGenNo">
    /// The maximum generation number</param> 
    /// <param name="withDirDel">
    /// If true, existing backup directories with numbers
    /// above aMaxGenNo are being deleted</param> 
    /// <returns>The ordered list</returns>
    private ArrayList GetSortedGenNoList (DirectoryInfo aTargetDirInfo,
                                          string aBUDirName, 
                                          int aMaxGenNo,
                                          bool withDirDel) {
      #region Check generations directories
      DirectoryInfo[] dirsInfo = aTargetDirInfo.GetDirectories();
      // The initial capacity is only a size hint. When aMaxGenNo is -1 it comes to 0, which is
      // still valid.
      ArrayList actualGenNoList = new ArrayList(aMaxGenNo + 1);

      foreach (DirectoryInfo dirInfo in dirsInfo) {
        if (dirInfo.Name.StartsWith(aBUDirName) == true
            && dirInfo.Name.EndsWith(BU_GEN_NAMEAPP)) {
          //
          // Check the directory backup state
          //
          CXBackupGenInfo genInfo = 
                 GetGenerationInfo(dirInfo);
          // A generation flagged with errors stops the whole operation rather than being
          // renumbered. This keeps a damaged copy from being shifted or pruned.
          if (genInfo.HasErrors) { //error
            string msgbuErr = CXResMan.RM.GetString(
                       "msgErrBUCorrupted");
            msgbuErr = msgbuErr + "\n\n" + dirInfo.FullName;
            throw GetBUException(msgbuErr);
          }

          //
          // Check directory name end for erroneous processing
          // States
          //
          int endIndex = dirInfo.Name.IndexOf(BU_GEN_NAMEAPP);

          if (endIndex > 0) {
            string genNoText = dirInfo.Name.Substring(
                                 aBUDirName.Length,
                                 endIndex - aBUDirName.Length  
                               );

            try {
              int genNo = int.Parse(genNoText);
              // With withDirDel, numbers above aMaxGenNo are deleted and not listed. Callers pass
              // -1 with withDirDel false, which keeps every non-negative number. A number that
              // does not parse is skipped silently.
              if (withDirDel && genNo > aMaxGenNo) {
                #region Delete
                CXIOUtils.DeleteFullDir(dirInfo);
                #endregion
              } else if (!(genNo < 0)) {
                #region Add to list
                actualGenNoList.Add(genNo);
                #endregion
              }
            } catch (FormatException e) {
              CXWAUtil.L_Ignore(e);
            }
          }
        }
      }
      #endregion

      #region Sort and return
      actualGenNoList.Sort();

      return actualGenNoList;
      #endregion
    }
    //-------------------------------------------------------
    
    /// <summary>
    /// Help method, shifts generation numbers
    /// </summary>
    /// <param name="aTargetDirInfo">
    /// The backup target directory</param> 
    /// <param name="aBUDirName">
    /// The identifier w.r.t. a type of backup</param> 
    /// <param name="aMaxGenNo">
    /// The maximum generation number</param> 
    /// <param name="delDirAboveMaxNo">
    /// If false, existing backup directories with numbers
    /// above aMaxGenNo are not being deleted</param> 
    /// <param name="aGenNoList">The ordered list ofactual 
    /// generations numbers</param>
    private void BaseShiftGenNos (DirectoryInfo aTargetDirInfo,
                                  string aBUDirName, int aMaxGenNo, 
                                  bool delDirAboveMaxNo, 
                                  ArrayList aGenNoList) {
      // Walks from the highest number down so each rename to genNo+1 lands on a name already
      // vacated; walking upward would collide with the next generation. Example with list 0,1,2
      // and max 5: 2 to 3, then 1 to 2, then 0 to 1.
      for (int i = aGenNoList.Count - 1; i >= 0; --i) {
        int genNo = (int) aGenNoList[i];
        // With delDirAboveMaxNo, a generation whose shifted number would exceed the limit is
        // deleted instead of renamed. Example with max 5: generation 5 would become 6, so it is
        // deleted. When only one generation exists it is always kept, even if it is above the
        // limit.
        if (delDirAboveMaxNo && 
                aGenNoList.Count > 1 && genNo + 1 > aMaxGenNo) {
          string genName = aBUDirName + genNo.ToString() 
                           + BU_GEN_NAMEAPP;
          string genPath = Path.Combine(aTargetDirInfo.FullName,
                                        genName);
          DirectoryInfo dirInfo = new DirectoryInfo(genPath);
          CXIOUtils.DeleteFullDir(dirInfo);
        } else {
          // Only a generation whose number equals its list position is moved, so the shift stops
          // at the first gap. Example with list 0,1,3: 1 moves to 2 and 0 moves to 1, but 3 stays
          // in place.
          if (genNo == i) {
            string oldGenName = aBUDirName + genNo.ToString() 
                                + BU_GEN_NAMEAPP;
            string oldGenPath = Path.Combine(
                                  aTargetDirInfo.FullName,
                                  oldGenName
                                );
            string newGenName = aBUDirName + (genNo + 1).ToString() 
                                + BU_GEN_NAMEAPP;
            string newGenPath = Path.Combine(
                                  aTargetDirInfo.FullName, 
                                  newGenName
                                );

            DirectoryInfo oldInfo = new DirectoryInfo(oldGenPath);
            TryDirMove(oldInfo, newGenPath); 
          } 
        }
      }
    }
    //-------------------------------------------------------
    
    /// <summary>
    /// Help method
    /// </summary>
    /// <param name="aTargetDirInfo">
    /// The backup target directory</param> 
    /// <param name="aBackupDirName">
    /// The identifier w.r.t. a type of backup</param> 
    /// <returns>true, if hard disk backup is present</returns>
    private bool HasBackupGenerations (DirectoryInfo aTargetDirInfo,
                                       string aBackupDirName) {
      bool hasGenerations = false;
      DirectoryInfo[] dirsInfo = aTargetDirInfo.GetDirectories();

      foreach (DirectoryInfo dirInfo in dirsInfo) {
        if (dirInfo.Name.StartsWith(aBackupDirName) == true
            && dirInfo.Name.EndsWith(BU_GEN_NAMEAPP)) {
          hasGenerations = true;
          break;
        }
      }
      return hasGenerations;
    }
    //-------------------------------------------------------
    
    /// <summary>
    /// Help method
    /// </summary>
    /// <param name="aTargetDirInfo">
    /// The backup target directory</param> 
    /// <param name="aBUWArgs">
    /// The operator worker object</param> 
    private void RefreshBUIdentFile (DirectoryInfo aTargetDirInfo,
                                     CXBackgroundWorkerArgs aBUWArgs) {
      if (!Directory.Exists(aTargetDirInfo.FullName)) 
        aTargetDirInfo.Create();

      string bufPath = 
             Path.Combine(aTargetDirInfo.FullName,
                          BU_IDENT_CTLFILE_NAME);

      StreamWriter sw = null;
      try {
        // Both the identifier and the description must be set. An empty value fails the backup
        // rather than writing an identifier file that ReadBUId could not parse.
        if (string.IsNullOrEmpty(aBUWArgs.BUId)) {
          throw new Exception("Empty BackupID");
        }
        if (string.IsNullOrEmpty(aBUWArgs.BUDescription)) {
          throw new Exception("Empty BackupDescription");
        }

        FileInfo buFileInfo = new FileInfo(bufPath);
        sw = buFileInfo.CreateText();
        // The format is the identifier, one space, then the description. ReadBUId splits at the
        // first space, so the identifier must not contain one.
        sw.Write(aBUWArgs.BUId + " " + aBUWArgs.BUDescription);
        sw.Flush();
      } catch (Exception e) {
        throw GetBUException(e);
      } finally {
        if (sw != null) sw.Close();
      }
    }
    #endregion
    //-------------------------------------------------------
    
    #region  Backfround worker events
    /// <summary>
    /// Process file operation changes
    /// </summary>
    private void OnProgressChanged_bwrkFileOperator(Object sender, 
                ProgressChangedEventArgs e) {
      CXProgressReport progressRep = 
              e.UserState as CXProgressReport;

      // Every report sent by this class carries a CXProgressReport. Any other user state would
      // make progressRep null here.
      switch (progressRep.ProgressReportType) {
      case CXProgressReport.ReportType.MainText:
        string mainText = progressRep.ProgressReportValue as 
                          string;
        m_fileProcProgressDlg.MainText = mainText;
        break;
      case CXProgressReport.ReportType.CurrentItemText:
        string detailText = progressRep.ProgressReportValue as 
                            string;
        m_fileProcProgressDlg.DetailText = detailText;
        break;
      case CXProgressReport.ReportType.Statistics:
        CXProcessStatistics statistics = 
                            progressRep.ProgressReportValue as
                            CXProcessStatistics;
        if (statistics != null) {
          m_fileProcProgressDlg.ReportProgress(statistics);
        }
        break;
      }
    }
    //-------------------------------------------------------
    
    /// <summary>
    /// Process file operation completion 
    /// </summary>
    private void OnRunWorkerCompleted_bwrkFileOperator(Object sender, 
                RunWorkerCompletedEventArgs e) {
      if (e.Cancelled) {
        string msg = CXResMan.RTM.GetString("msgBUErrProcCancelled");
        // The exception is stored here and thrown by CallDlgProcess after the modal dialog closes,
        // back on the calling thread.
        m_buException = GetBUException(msg);
      } else if (e.Error != null) {
        m_buException = GetBUException(e.Error);
      } else {
        m_buException = null;
      }

      m_fileProcProgressDlg.WorkDone();
    }
    //-------------------------------------------------------

    /// <summary>
    /// Main entry for operator work
    /// </summary>
    /// <param name="sender">The bacground worker object</param>
    /// <param name="e">The event object</param>
    private void OnDoWork_bwrkFileOperator(Object sender,
                                           DoWorkEventArgs e) {
      try {
        BackgroundWorker bw = sender as BackgroundWorker;
        CXBackgroundWorkerArgs bwArgs = 
                 e.Argument as CXBackgroundWorkerArgs;
        bwArgs.BackgroundWorkerProcess = bw;

        // Worker threads do not inherit the caller's culture, so it is passed by name and applied
        // here. This keeps resource messages in the user's language.
        Thread.CurrentThread.CurrentCulture = 
            new CultureInfo(bwArgs.CultureInfoName);
        Thread.CurrentThread.CurrentUICulture =
            new CultureInfo(bwArgs.UICultureInfoName);

        switch (bwArgs.ProcType) {
        case ProcessingType.CreateAutoBU:
          CreateGenAutoGenerationBU(false, bwArgs);
          break;
        case ProcessingType.CreateAddAutoBU:
          CreateGenAutoGenerationBU(true, bwArgs);
          break;
        case ProcessingType.CreateManualBU:
          DirectoryInfo targetDirInfo = new DirectoryInfo(bwArgs.MainTargetDirName);
          CreateManualGenerationBU(targetDirInfo, bwArgs);
          break;
        case ProcessingType.RestoreBU:
          InnerRestoreBUGeneration(bwArgs);
          break;
        }
        
        e.Result = true;
        // Cancellation is checked once work has finished, so a stop request marks the result as
        // cancelled, which RunWorkerCompleted reports as an error message.
        if (bw.CancellationPending) {
          e.Cancel = true;
        }
      } catch (Exception xc) {
        throw GetBUException(xc);
      }    
    }
    #endregion
    //-------------------------------------------------------

    /// <summary>
    /// The kind of backup processing to perform
    /// </summary>
    public enum ProcessingType {
      CreateAutoBU = 0,
      CreateAddAutoBU = 1,
      CreateManualBU = 2,
      RestoreBU = 3,
    }
  }

  #endregion

} //End of namespace Valrozo.CYREZA.Backup
