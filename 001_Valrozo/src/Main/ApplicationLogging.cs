namespace Valrozo.Main {

    using System;
    using System.IO;
    using System.Text;

    using Valrozo.CYREZA.Backup;


    /// <summary>
    /// Provides mechanisms for application error logging where another logging mechanism is
    /// not needed.
    /// </summary>
    /// <remarks>
    /// This class does not try catch its own exceptions because this would result in a
    /// unnecessary complicated solution.
    /// </remarks>
    public class ApplicationLogging {

        /// <summary>
        /// The log files are placed in this subdirectory below the given error path.
        /// </summary>
        private const string
            STN_ERROR_DIRNAME = "errors";

        private ApplicationLogging() {}

        /// <summary>
        /// Logs the given backup exception in a way that it does not affect the application
        /// generally.
        /// </summary>
        public static void WriteBackupError(string anErrorPath, CXGenBackupException aBUExc) {
            WriteBackupRestoreError(anErrorPath, "Backup", aBUExc);
        }

        /// <summary>
        /// Logs the given backup exception in a way that it does not affect the application
        /// generally.
        /// </summary>
        public static void WriteRestoreError(string anErrorPath, CXGenBackupException aBUExc) {
            WriteBackupRestoreError(anErrorPath, "Restore", aBUExc);
        }

        private static void WriteBackupRestoreError(string anErrorPath, string aFileType, CXGenBackupException aBUExc) {

            // Every failure is swallowed, so logging never disturbs the backup or restore that
            // failed.
            try {

                // A null or empty path means nothing is written.
                if (!string.IsNullOrEmpty(anErrorPath)) {

                    StringBuilder builder = new StringBuilder();

                    builder.Append(System.DateTime.Now.ToString());
                    builder.Append(": ");
                    builder.Append(aFileType);
                    // Lines are separated with "\n" only, whatever the platform's line ending.
                    builder.Append("-Error\n\n");
                    builder.Append("Type: ");
                    builder.Append(aBUExc.BackupFileType.ToString());
                    builder.Append("\n\nMessage: ");
                    builder.Append(aBUExc.Message);

                    if (!string.IsNullOrEmpty(aBUExc.Explanation)) {
                        builder.Append("\n\nExplanation: ");
                        builder.Append(aBUExc.Explanation);
                    }

                    string traceString = aBUExc.StackTrace;
                    if (!string.IsNullOrEmpty(traceString)) {
                        builder.Append("\n\n StackTrace: \n\n");
                        builder.Append(traceString);
                    }

                    // Only the first inner exception is logged; deeper ones are left out.
                    if (aBUExc.InnerException != null) {

                        builder.Append("\n\nInnerMessage: ");
                        builder.Append(aBUExc.InnerException.Message);

                        traceString = aBUExc.InnerException.StackTrace;
                        if (!string.IsNullOrEmpty(traceString)) {
                            builder.Append("\n\n InnerStackTrace: \n\n");
                            builder.Append(traceString);
                        }
                    }

                    string logString = builder.ToString();

                    string errorDirPath = Path.Combine(anErrorPath, STN_ERROR_DIRNAME);
                    DirectoryInfo dirInfo = new DirectoryInfo(errorDirPath);
                    if (!dirInfo.Exists)
                        dirInfo.Create();

                    // The file name depends only on the kind, so each write overwrites the
                    // previous one. Only the last backup error and the last restore error are
                    // kept.
                    string fileName = "Last" + aFileType + "SysError.epc";

                    errorDirPath = Path.Combine(errorDirPath, fileName);

                    StreamWriter writer = null;
                    try {
                        // false means the file is overwritten. UTF8 is used for the text.
                        writer = new StreamWriter(errorDirPath, false, Encoding.UTF8);
                        writer.Write(logString);
                        writer.Flush();
                    } finally {
                        if (writer != null)
                            writer.Close();
                    }
                }
            } catch {}
        }
    }
}
