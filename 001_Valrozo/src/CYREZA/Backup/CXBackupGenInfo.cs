/*
 * Keeps a small control file in a backup directory that records a running flag and a timestamp.
 * The constructor either reads an existing file into the fields or, when buildIfAbsent is true,
 * creates the directory and writes a not-running record stamped with the current time. If the file
 * is missing and buildIfAbsent is false, it throws. The file holds "0" or "1", a semicolon, then
 * the timestamp in XML local-time form. Each SetRunningState call updates the fields and then
 * rewrites the whole file.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;

using Valrozo.CYREZA;

namespace Valrozo.CYREZA.Backup
{
	public class CXBackupGenInfo
	{
      /// <summary>
      /// Name of the control file inside the backup directory, shared by the reading and writing
      /// paths.
      /// </summary>
      internal const String CYREZA_BU_GEN_FILENAME = "_CXBUGen.ctl";

      /// <summary>
      /// Stored as the first field of the file: "1" when true, "0" when false.
      /// </summary>
      private bool m_running;
      private DateTime m_buTimestamp;

      // general varables
      private DirectoryInfo m_buDirInfo;

      #region Create BU General Info

      /// <param name="buDirInfo">direcory infos of backup' directory</param>
      /// <param name="buildIfAbsent">
      /// Build backup info if not exist.
      /// True  --> build backup info if not exist
      /// False --> thro Exception if not exist
      /// </param>
      public CXBackupGenInfo(DirectoryInfo buDirInfo, bool buildIfAbsent)
      {
         m_buDirInfo = buDirInfo;
         L_Init(buildIfAbsent);
      }

      #endregion

      #region General-Private-Functions

      /// <summary>
      /// Checks for the control file. If it is absent, it either builds a fresh one or throws; if
      /// it exists, it loads the flag and timestamp from it.
      /// </summary>
      void L_Init(bool buildIfAbsent)
      {
         FileInfo FullGenFileInfo = GetGenFileInfo(m_buDirInfo);

         if (!File.Exists(FullGenFileInfo.FullName))
         {
            if (buildIfAbsent)
            {
               if (!Directory.Exists(m_buDirInfo.FullName))
                  m_buDirInfo.Create();
               // The directory has to exist before this call, because SetRunningState writes the
               // file into it straight away.
               SetRunningState(false);
            }
            else
            {
               String msg = CXResMan.RTM.GetString("msgBUErrGenFileNotEx")
                  + "\n\n" + m_buDirInfo.FullName;
               throw new CXGenBackupException (msg);
            }
         }
         else
         {
             RefreshVars(FullGenFileInfo);
         }
      }

      static private FileInfo GetGenFileInfo(DirectoryInfo targetDirInfo)
      {
         String aFullGenFileName = Path.Combine(targetDirInfo.FullName, CYREZA_BU_GEN_FILENAME);
         FileInfo fileInfo = new FileInfo(aFullGenFileName);

         return fileInfo;
      }

      #endregion

      #region Public-Functions

      public bool Running
      {
         get
         {
            return m_running;
         }
      }

      /// <summary>
      /// Backup time
      /// </summary>
      public DateTime BackupTime
      {
         get
         {
            return m_buTimestamp;
         }
      }

      public bool HasErrors
      {
         get
         {
            return m_running;
         }
      }

      /// <summary>
      /// Set the date and time, to indicate backup is working or has ended.
      /// </summary>
      public void SetRunningState(bool isRunning)
      {
         m_running = isRunning;
         m_buTimestamp = DateTime.Now;
         RefreshFileCnt();
      }

      /// <summary>
      /// Copies the timestamp from another backup directory instead of using the current time.
      /// Reading that directory with buildIfAbsent false means a missing source control file raises
      /// CXGenBackupException.
      /// </summary>
      public void SetRunningState(bool isRunning, DirectoryInfo sourceBUGenDirInfo)
      {
         m_running = isRunning;
         CXBackupGenInfo info = new CXBackupGenInfo(sourceBUGenDirInfo, false);

         m_buTimestamp = info.BackupTime;
         RefreshFileCnt();
      }

      #endregion

      #region File-Functions

      /// <summary>
      /// Rewrites the whole file from the current fields; for example, a running state gives "1;"
      /// followed by the local timestamp with its offset.
      /// </summary>
      void RefreshFileCnt()
      {
         String hasErrors = "0"; // m_running == false
         if (m_running == true)
            hasErrors = "1";
         //else no errors

         string fileContents = hasErrors + ";" + XmlConvert.ToString(m_buTimestamp, XmlDateTimeSerializationMode.Local);

         String aFullGenFileName = Path.Combine(m_buDirInfo.FullName, CYREZA_BU_GEN_FILENAME);
         StreamWriter writer = null;
         try
         {
            // The false argument overwrites any earlier content rather than appending to it.
            writer = new StreamWriter(aFullGenFileName, false, Encoding.UTF8);
            writer.Write(fileContents);
            writer.Flush();
         }
         catch (Exception e)
         {
            // Any write failure comes back as CXGenBackupException carrying only the original
            // message.
            throw new CXGenBackupException(e.Message);
         }
         finally
         {
            if (writer != null)
               writer.Close();
         }
      }

      /// <summary>
      /// Read BU-Gen File for a specific bu root
      /// </summary>
      /// <exception cref="CXGenBackupException"></exception>
      void RefreshVars(FileInfo aGenFileInfo)
      {
         StreamReader reader = null;
         try
         {
            reader = new StreamReader(aGenFileInfo.FullName, Encoding.UTF8);
            String content = reader.ReadToEnd();

            if (content != null && content.Length > 0)
            {
               int pos = content.IndexOf(';');
               // Requires at least one character before the semicolon, so content such as ";..."
               // is rejected as badly formatted.
               if (pos > 0)
               {
                  //parse it
                  String hasErrors = content.Substring(0, pos);
                  // Any flag text other than exactly "0" counts as running, so "1", "2" and " 0"
                  // all give true.
                  m_running = !(hasErrors.Equals("0"));

                  // Requires at least one character after the semicolon; otherwise there is no
                  // timestamp to parse.
                  if (pos < (content.Length - 1))
                  {
                     string timestampString = content.Substring(pos + 1);
                     m_buTimestamp = XmlConvert.ToDateTime(timestampString, XmlDateTimeSerializationMode.Local);
                  }
                  else
                  {
                     throw new CXGenBackupException(CXResMan.RTM.GetString("msgBUErrInfoFileFmt"));
                  }
               }
               else
               {
                  throw new CXGenBackupException(CXResMan.RTM.GetString("msgBUErrInfoFileFmt"));
               }
            }
            else
            {
                throw new CXGenBackupException(CXResMan.RTM.GetString("msgBUErrInfoFileCnt"));
            }
         }
         catch (Exception e)
         {
            // This also catches the format exceptions thrown above, so every failure message gets
            // the default prefix, the inner message and the directory path.
            throw new CXGenBackupException(GetBUErrMessage(e.Message));
         }
         finally
         {
            if (reader != null)
               reader.Close();
         }
      }

      String GetBUErrMessage (String anErrMsg)
      {
          StringBuilder builder = new StringBuilder();
          builder.Append (CXResMan.RTM.GetString("msgBUErrInfoFileDef"));
          builder.Append ("\n\n");
          builder.Append (anErrMsg);
          builder.Append ("\n\n");
          builder.Append (m_buDirInfo.FullName);

          return builder.ToString();
      }

      #endregion
	}
}
