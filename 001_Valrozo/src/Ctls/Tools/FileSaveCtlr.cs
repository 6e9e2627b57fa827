/*
 * Decides where and under which name a file is saved, and whether saving there is permitted.
 * SetStandards supplies the base prefix, extension, folder, allowed formats and folder-error
 * message. StnFileExtension and StnFolder hold overrides that fall back to those bases when empty.
 * GetNewFileName builds a name from the prefix plus a timestamp, and CheckAdmittedFullFileName
 * applies the format check and then the permission check. The last folder and extension chosen in
 * a subclass's dialog are kept, and each is reset when the matching override changes.
 */
#region Using Directives

using System;
using System.Text;
using System.Windows.Forms;
using System.IO;
using Valrozo.Ctls.TWin;
using Valrozo.IO;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Utils;
using Valrozo.CYREZA.IO;
using Valrozo.Exc;
using Valrozo.Main;
using Valrozo.Connector;
using Valrozo.Model;

#endregion // Using Directives
    

namespace Valrozo.Ctls.Tools
{
    public class FileSaveCtlr
    {
        /// <summary>
        /// Base values from SetStandards; each is the fallback for the matching override below.
        /// </summary>
        private string m_baseStnFilePrefix;
        private string m_baseStnFileExtension;
        private string m_baseStnFolder;
        private string[] m_baseFileFormats;

        /// <summary>
        /// Overrides of the base extension and folder; empty means the base value applies.
        /// </summary>
        private string m_stnFileExtension;
        private string m_stnFolder;
        private string m_msgErrIDFolderValidation;

        /// <summary>
        /// Folder and extension last chosen in a save dialog; subclasses store them, and they are
        /// cleared when StnFolder or StnFileExtension changes.
        /// </summary>
        private string m_lastCustFolder;
        private string m_lastCustFileExtension;

        private I_LinkWin m_linkWin;

        private Environment.SpecialFolder[] m_allowedSpecialFolders;
        private bool m_showSaveDialog;

        #region Constructors

        public FileSaveCtlr(I_LinkWin aLinkWin)
        {
            m_linkWin = aLinkWin;
            L_Init();
        }

        /// <summary>
        /// Starts with no folder override, so StnFolder returns the base folder until one is set.
        /// </summary>
        private void L_Init()
        {
            m_stnFolder = "";
        }

        #endregion // Constructors


        #region Configuration

        /// <summary>
        /// The getters and extension checks read these base values. A null format list makes every
        /// IsValidFileExtension check fail, but lets the StnFileExtension setter accept any value.
        /// </summary>
        internal void SetStandards(string aStnFilePrefix, string aStnFileExt,
            string aStnFolder, string[] aFileFormatList, string aMsgErrIDFldValid)
        {
            m_baseStnFilePrefix = aStnFilePrefix;
            m_baseStnFileExtension = aStnFileExt;
            m_baseStnFolder = aStnFolder;
            m_baseFileFormats = aFileFormatList;
            m_msgErrIDFolderValidation = aMsgErrIDFldValid;
        }

        /// <summary>
        /// Unlike the StnFolder setter, this never throws on an invalid folder; it clears the
        /// override so the base folder applies, and it leaves LastCustFolder as it is.
        /// </summary>
        internal void SilentSetStnFolder(string aValue)
        {
            try
            {
                EnsureValidStnFolder(aValue);
                m_stnFolder = aValue;
            }
            catch (Exception ex)
            {
                m_stnFolder = "";
                CXWAUtil.L_Ignore(ex);
            }
        }

        #endregion // Configuration


        #region Security Checks

        public static void CheckFileSavePermission(string aFullFileName,
            bool createDirIfNecessary,
            Environment.SpecialFolder[] anAllowedSpecialFolderList)
        {
            // Files under the project link-file directory are governed by the project's read-only
            // state; all others are governed by the overwrite setting and the directory rules.
            if (!IsFileInPrjLinkFiles(aFullFileName))
            {
                FileInfo fi = new FileInfo(aFullFileName);
                // Outside the link-file directory, an existing file may be overwritten only when
                // the security controller allows it; a file that does not yet exist goes on to the
                // directory checks either way.
                if (MainApp.SecurityController.AllowOverwriteExtFiles || !fi.Exists)
                {
                    try
                    {
                        AppConnector.Inst.EnsureValidTargetDir(fi.DirectoryName, createDirIfNecessary,
                            anAllowedSpecialFolderList);
                        IOHelper.IsAdmittedTargetFile(fi);
                    }
                    catch (CXStnException ex)
                    {
                        // Directory and file-admission failures are rethrown as SavePermException
                        // with the same message and explanation, so callers handle a single
                        // exception type.
                        throw new SavePermException(ex.Message, ex.Explanation, null);
                    }
                }
                else
                {
                    string msgUnsecure = CXResMan.RM.GetString("msgErrFileSaveImp");
                    string explanation = CXResMan.RM.GetString("msgErrFileSaveImpDir") + "\n\n" +
                        CXResMan.RM.GetString("msgErrFileSaveImpDir2");
                    throw new SavePermException(msgUnsecure, explanation, null);
                }
            }
            else
            {
                Project prj = ProjHandler.Inst.CurrentProject;
                // No open project counts as read-only, so saving into the link-file directory is
                // refused.
                bool isPrjROnly = prj == null || prj.IsReadOnly;

                if (isPrjROnly)
                {
                    string msgUnsecure = CXResMan.RM.GetString("msgErrFileSaveImp");
                    string explanation = CXResMan.RM.GetString("msgErrFileSavePrjROnly");
                    throw new SavePermException(msgUnsecure, explanation, null);
                }

                // Inside the project only a missing directory is created; no special-folder rule
                // applies here.
                if (createDirIfNecessary)
                {
                    FileInfo fi = new FileInfo(aFullFileName);
                    DirectoryInfo di = fi.Directory;
                    if (!di.Exists)
                    {
                        di.Create();
                    }
                }
            }
        }

        /// <summary>
        /// Returns false for a null or empty name; otherwise tests whether the file's directory
        /// lies under the project's link-file directory.
        /// </summary>
        public static bool IsFileInPrjLinkFiles(string aFullFileName)
        {
            bool retval = false;
            if (!String.IsNullOrEmpty(aFullFileName))
            {
                FileInfo fi = new FileInfo(aFullFileName);
                string fileDir = fi.DirectoryName;

                string linkFileDir = ProjHandler.Inst.LinkFileDir;

                retval = CXIOUtils.IsPathASubPathOf(fileDir,
                    linkFileDir, true);
            }

            return retval;
        }

        #endregion // Security Checks


        #region Public Properties

        public bool ShowSaveDialog
        {
            get { return m_showSaveDialog; }
            set { m_showSaveDialog = value; }
        }

        /// <summary>
        /// the getter does automatically return a valid file extension;
        /// the setter checks whether the filetext is valid; if not, no exception will be thrown,
        /// but the old filetype stays in force;
        /// </summary>
        public string StnFileExtension
        {
            get
            {
                if (String.IsNullOrEmpty(m_stnFileExtension))
                {
                    return m_baseStnFileExtension;
                }
                else
                {
                    return m_stnFileExtension;
                }
            }
            set
            {
                // A value equal to the current one changes nothing. Any other value clears the
                // remembered dialog extension even when it is rejected, so GetNewFileName falls
                // back to the standard extension. Accepted values are stored lower-case, so "PNG"
                // becomes "png".
                if (m_stnFileExtension != value)
                {
                    if (value == null)
                    {
                        m_stnFileExtension = m_baseStnFileExtension;
                    }
                    else
                    {
                        if (m_baseFileFormats == null ||
                            IOHelper.GetFileTypeIndex(value, m_baseFileFormats) >= 0)
                        {
                            m_stnFileExtension = value.ToLower();
                        }
                    }

                    m_lastCustFileExtension = null;
                }
            }
        }

        /// <summary>
        /// the getter returns a relative path to the project link files dir
        /// (which is easier handable internally and makes the data secure);
        /// </summary>
        public string StnFolder
        {
            get
            {
                if (String.IsNullOrEmpty(m_stnFolder))
                {
                    return m_baseStnFolder;
                }
                else
                {
                    return m_stnFolder;
                }
            }
            set
            {
                // Null or empty clears the override. Any other value must pass
                // EnsureValidStnFolder, which throws on failure and leaves the old folder and
                // LastCustFolder untouched.
                if (m_stnFolder != value)
                {
                    if (String.IsNullOrEmpty(value))
                    {
                        m_stnFolder = "";
                    }
                    else
                    {
                        EnsureValidStnFolder(value);
                        m_stnFolder = value;
                    }

                    m_lastCustFolder = null;
                }
            }
        }

        internal Environment.SpecialFolder[] AllowedSpecialFolders
        {
            get { return m_allowedSpecialFolders; }
            set { m_allowedSpecialFolders = value; }
        }

        /// <summary>
        /// The raw override without the base-folder fallback; empty when none is set.
        /// </summary>
        internal string CoreStnFolder
        {
            get { return m_stnFolder; }
        }

        #endregion // Public Properties


        #region Subroutines

        /// <summary>
        /// Validation and its error text are delegated to AppConnector, using the message id given
        /// to SetStandards.
        /// </summary>
        internal void EnsureValidStnFolder(string aValue)
        {
            AppConnector.Inst.EnsureValidStnLinkFileFolder(aValue,
                m_msgErrIDFolderValidation);
        }

        protected I_LinkWin LinkWin
        {
            get { return m_linkWin; }
        }

        protected string LastCustFolder
        {
            get { return m_lastCustFolder; }
            set { m_lastCustFolder = value; }
        }

        protected string LastCustFileExtension
        {
            get { return m_lastCustFileExtension; }
            set { m_lastCustFileExtension = value; }
        }

        protected string[] BaseFileFormats
        {
            get { return m_baseFileFormats; }
        }


        /// <summary>
        /// Builds prefix, sortable timestamp and extension: with aFixFileExt "png" the name ends in
        /// ".png". If the dialog is in use and a dialog extension is remembered, that extension,
        /// dot included, is used instead. An invalid aFixFileExt falls back to StnFileExtension.
        /// </summary>
        protected string GetNewFileName(string aFixFileExt)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(m_baseStnFilePrefix);
            sb.Append(CXDateTime.FormatDateTimeExactForSorting(DateTime.Now));
            if (ShowSaveDialog && !String.IsNullOrEmpty(m_lastCustFileExtension))
            {
                sb.Append(LastCustFileExtension);
            }
            else
            {
                sb.Append('.');
                if (IsValidFileExtension(aFixFileExt))
                {
                    sb.Append(aFixFileExt);
                }
                else
                {
                    sb.Append(StnFileExtension);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// The format check runs first, so it can throw before the permission check creates any
        /// directory.
        /// </summary>
        public void CheckAdmittedFullFileName(string aFullFileName,
            bool createDirIfNecessary)
        {
            if (String.IsNullOrEmpty(aFullFileName))
            {
                throw new ArgumentNullException("aFullFileName");
            }

            CheckSupportedFileType(aFullFileName);
            CheckFileSavePermission(aFullFileName, createDirIfNecessary,
                m_allowedSpecialFolders);
        }

        /// <summary>
        /// fullfilename must contain an extension, of course;
        /// </summary>
        public void CheckSupportedFileType(string aFullFileName)
        {
            // A null or empty name passes without a check here; CheckAdmittedFullFileName rejects
            // it before calling this method.
            if (!String.IsNullOrEmpty(aFullFileName))
            {
                FileInfo fi = new FileInfo(aFullFileName);
                string extension = fi.Extension;
                if (!IsValidFileExtension(extension))
                {
                    if (String.IsNullOrEmpty(extension))
                    {
                        // A name without an extension is shown as a single space in the message.
                        extension = " ";
                    }

                    string msgUnsecure =
                        CXResMan.RM.GetString("msgErrFileSaveImp");
                    StringBuilder explanationB = new StringBuilder();
                    string explFF = CXResMan.RM.GetString("msgErrFileSaveImpFmt");
                    explFF = String.Format(explFF, extension);
                    explanationB.Append(explFF);
                    explanationB.Append("\n\n");
                    // The explanation lists the allowed formats joined by " / ", such as "png /
                    // jpg", or "- - -" when no list is configured.
                    if (m_baseFileFormats != null)
                    {
                        for (int i = 0; i < m_baseFileFormats.Length; i++)
                        {
                            if (i > 0)
                            {
                                explanationB.Append(" / ");
                            }
                            explanationB.Append(m_baseFileFormats[i]);
                        }
                    }
                    else
                    {
                        explanationB.Append("- - -");
                    }

                    throw new SavePermException(msgUnsecure, explanationB.ToString(), null);
                }
            }
        }

        private bool IsValidFileExtension(string aFileExt)
        {
            bool retval = false;
            // Names of two characters or fewer are rejected. A leading dot is stripped and the
            // rest lower-cased, so ".PNG" matches "png".
            if (!String.IsNullOrEmpty(aFileExt) && aFileExt.Length > 2)
            {
                if (aFileExt[0] == '.')
                {
                    aFileExt = aFileExt.Substring(1);
                }
                aFileExt = aFileExt.ToLower();

                if (m_baseFileFormats != null)
                {
                    foreach (string fileType in m_baseFileFormats)
                    {
                        if (aFileExt == fileType)
                        {
                            retval = true;
                            break;
                        }
                    }
                }
            }
            return retval;
        }

        #endregion // Subroutines
    }
}
