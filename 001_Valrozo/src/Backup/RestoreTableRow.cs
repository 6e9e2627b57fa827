/*
 * Describes one backup generation directory as a row of a restore listing. Construction stores the
 * project ID, name, directory and type, then L_Init reads the timestamp, corruption state and
 * generation number through CXBackupController and looks up a localized type name. Size and counts
 * hold -1 until RefreshStatictics scans the directory.
 */
using System;
using Valrozo.CYREZA.Backup;
using System.IO;
using Valrozo.CYREZA.IO;
using Valrozo.CYREZA;
using static Valrozo.CYREZA.CXResMan;

namespace Valrozo.Backup
{
  public class RestoreTableRow
  {
    public enum BURowType
    {
      Main = 0,
      MainFromName = 1,
      AddOn = 2,
      AddOnFromName = 3,
      Manual = 4,
      ManualFromName = 5,
      /// <summary>
      /// Passing None asks L_Init to infer the type from the directory name, giving one of the
      /// FromName values. None remains if no name check matches.
      /// </summary>
      None = 6,
    }

    #region INSTANCE MEMBERS
    private string m_projID;
    private string m_projName;
    private DirectoryInfo m_dirInfo;
    private BURowType m_buType;
    private string m_buTypeName;
    private int m_genNo;
    private bool m_isCorrupted;
    private long m_buSize;
    private int m_buFileCnt;
    private int m_buDirCnt;
    private DateTime m_buTimeStamp;
    #endregion INSTANCE MEMBERS

    #region INSTANCE METHODS
    public RestoreTableRow(string aProjID, string aProjName, DirectoryInfo aDirInfo, BURowType aBUType)
    {
      m_projID = aProjID;
      m_projName = aProjName;
      m_dirInfo = aDirInfo;
      m_buType = aBUType;
      L_Init();
    }

    internal void L_Dispose()
    {
      if (m_dirInfo != null) {
        m_dirInfo = null;
      }
    }

    private void L_Init()
    {
      try {
        CXBackupGenInfo lInfo = CXBackupController.GetGenerationInfo(m_dirInfo);
        m_buTimeStamp = lInfo.BackupTime;
        m_isCorrupted = lInfo.HasErrors;
      } catch (CXGenBackupException e) {
        CXWAUtil.L_Ignore(e);
        m_buTimeStamp = DateTime.MinValue;
        m_isCorrupted = true;
      }
      // Only an unknown type is inferred, so m_dirInfo must be non-null in this branch. A type
      // given by the caller is kept as passed.
      if (m_buType == BURowType.None) {
        string lDirName = m_dirInfo.Name;
        if (CXBackupController.IsMainBackupName(lDirName))
          m_buType = BURowType.MainFromName;
        else if (CXBackupController.IsSubBackupName(lDirName))
          m_buType = BURowType.AddOnFromName;
        else if (CXBackupController.IsManualBackupName(lDirName))
          m_buType = BURowType.ManualFromName;
      }
      // The resource key is built from the enum name. For example, ManualFromName gives
      // dlgRestoreBUGenTypeManualFromName, so each type that reaches this line needs a matching
      // resource string.
      m_buTypeName = RM.GetString("dlgRestoreBUGenType" + m_buType);
      m_genNo = CXBackupController.GetGenerationNo(m_dirInfo);
      m_buSize = -1;
      m_buFileCnt = -1;
      m_buDirCnt = -1;
    }

    #region PROPERTIES
    public string ProjectName
    {
      get
      {
        return m_projName;
      }
    }

    public DirectoryInfo DirInfo
    {
      get
      {
        return m_dirInfo;
      }
    }

    public bool IsCorrupted
    {
      get
      {
        return m_isCorrupted;
      }
    }

    public BURowType BackupType
    {
      get
      {
        return m_buType;
      }
    }

    public string BackupTypeName
    {
      get
      {
        return m_buTypeName;
      }
    }

    public int GenerationNo
    {
      get
      {
        return m_genNo;
      }
    }

    public DateTime BackupTime
    {
      get
      {
        return m_buTimeStamp;
      }
    }

    public long BackupSize
    {
      get
      {
        return m_buSize;
      }
    }

    public int BackupFileCount
    {
      get
      {
        return m_buFileCnt;
      }
    }

    public int BackupDirCount
    {
      get
      {
        return m_buDirCnt;
      }
    }
    #endregion

    /// <summary>
    /// string.Equals compares ordinally and case-sensitively. It throws if this row was built with
    /// a null ID, and HasProjectName behaves the same way for the name.
    /// </summary>
    public bool HasProjectID(string aProjID)
    {
      return m_projID.Equals(aProjID);
    }

    public bool HasProjectName(string aProjName)
    {
      return m_projName.Equals(aProjName);
    }

    public void RefreshStatictics()
    {
      try {
        CXDirContentInfo lInfo = CXIOUtils.GetDirInfo(m_dirInfo);
        m_buSize = lInfo.Size;
        m_buFileCnt = lInfo.FileCnt;
        m_buDirCnt = lInfo.DirCnt;
      } catch (Valrozo.CYREZA.CXStnException e) {
        // -2 separates a failed scan from the unscanned -1. The values are set before rethrowing,
        // so the row still shows the failure afterwards.
        m_buSize = -2;
        m_buFileCnt = -2;
        m_buDirCnt = -2;
        throw e;
      }
    }
    #endregion INSTANCE METHODS
  }
}
