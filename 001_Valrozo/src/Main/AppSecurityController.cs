/*
 * Application-wide security policy for starting external processes, with its settings persisted
 * through an ICXPropStorage under a path ending in "AppSecurity". CheckStartProcessCmd sorts
 * commands into two kinds. File URIs are checked against either an admitted or a prohibited list
 * of file types; all other commands are refused unless external references are allowed. Refusals
 * throw CXExtProcessException. restoreState validates both stored type lists, and for an invalid
 * list it warns the user and falls back to the built-in list. CheckForNotAdmFileType lets the user
 * admit a new extension interactively. The static STN_ fields supply the defaults for the
 * constructor and for restoreState.
 */
namespace Valrozo.Main
{
    using System;
    using System.Collections;
    using System.Text;

    using Valrozo.CYREZA;
    using Valrozo.CYREZA.Security;
    using Valrozo.CYREZA.PropStore;
    using Valrozo.CYREZA.Dialog.MessageBox;
    using Valrozo.CYREZA.IO;
    using Valrozo.CYREZA.Help;
    using Valrozo.CYREZA.Utils;

	public class AppSecurityController : CXGenSecurityController, ICXStatePersistComp
	{
    #region *** public definitions - own ***
    /// <summary>
    /// Value returned by TransformAddCmd; this class only stores, persists and restores it.
    /// </summary>
    public enum TransformAddCmdMode
    {
      Block, 
      Demand, 
      Execute
    };

    #endregion

    #region *** internal constants - own ***
    /// <summary>
    /// Static defaults read by the constructor and used as fallbacks in restoreState.
    /// </summary>
    internal static bool STN_APPLY_PRHFTYPES = false;
    internal static bool STN_ALLOW_EXTREFS = false;
    internal static TransformAddCmdMode STN_TRANSF_ADDCMD_MODE = TransformAddCmdMode.Demand;

    internal static bool            STN_INTACT_FTYPE_GEN  = true;
    internal static bool            STN_TRUSTED_XSLT      = true;
    internal static bool            STN_ALLOW_OWEXTFILES  = false;

    #endregion

    #region *** private constants - own ***
    /// <summary>
    /// Each extension in a list is followed by this separator, as in "htm/html/pdf/";
    /// CheckForNotAdmFileType appends new entries in the same form.
    /// </summary>
    private const char STN_FILETYPE_SEP = '/';

    internal const string STN_ADM_FILETYPES = "htm/html/pdf/";
	  internal const string STN_PRH_FILETYPES = "exe/bat/com/";

    #endregion

    #region *** private variables - own ***
    private string m_name;

    private string  m_admittedFileTypes;
    private string  m_prohibitedFileTypes;

    private bool                    m_applyProhibitedTypes;
    private bool                    m_allowExternalRefs;
    private TransformAddCmdMode     m_transformAddCmdMode; 

    private bool    m_trustedXSLT;

    private bool    m_allowOverwriteExtFiles;

    private bool    m_intActFTypeGen;

    #endregion

    #region *** construction & destruction - own ***
        /// <summary>
        /// The two file type lists stay null until restoreState or the internal setters assign
        /// them.
        /// </summary>
        internal AppSecurityController()
        {
            m_name                = "AppSecurity";

            m_applyProhibitedTypes  = STN_APPLY_PRHFTYPES;
            m_allowExternalRefs     = STN_ALLOW_EXTREFS; 
            m_transformAddCmdMode   = STN_TRANSF_ADDCMD_MODE; 

            m_allowOverwriteExtFiles= STN_ALLOW_OWEXTFILES;

            m_intActFTypeGen        = STN_INTACT_FTYPE_GEN;
        }

    #endregion

    #region *** public methods - ICXStatePersistComp ***
        public void saveState(ArrayList al, ICXPropStorage propStore)
        {
            // Copies the caller's path before appending Name, so the caller's list is unchanged
            // and every key sits under "AppSecurity".
            ArrayList li = new ArrayList(al);
            li.Add(Name);

            propStore.setPropertyValue(li, "ApplyPrhLnkTypes", m_applyProhibitedTypes);
            propStore.setPropertyValue(li, "AdmLnkTypes", m_admittedFileTypes);
            propStore.setPropertyValue(li, "PrhLnkTypes", m_prohibitedFileTypes);

            propStore.setPropertyValue(li, "AllowExtRefs", m_allowExternalRefs);
            // restoreState reads this value back as a string and parses it with StringToEnum.
            propStore.setPropertyValue(li, "TransfAddCmdMode", m_transformAddCmdMode);

            propStore.setPropertyValue(li, "IntActFTypeGen", m_intActFTypeGen);

            propStore.setPropertyValue(li, "TrustedXSLT", m_trustedXSLT);

            propStore.setPropertyValue(li, "AllowOWExtFiles", m_allowOverwriteExtFiles);
        }

    #endregion

    #region *** public methods - ICXStatePersistComp ***
        public void restoreState(ArrayList al, ICXPropStorage propStore)
        {
            // Must build the same path as saveState so the keys match.
            ArrayList li = new ArrayList(al);
            li.Add(Name);

            m_applyProhibitedTypes= propStore.getPropertyValue(li, "ApplyPrhLnkTypes", STN_APPLY_PRHFTYPES);

            //
            // Admitted link file types handling
            //
            string l = propStore.getPropertyValue(li, "AdmLnkTypes", STN_ADM_FILETYPES);
            string s;
            CXStnException cExc;

            // A list that fails CheckFileTypesDefinition is not kept: the user is warned and the
            // built-in list is used instead. Choosing Cancel in that dialog rethrows, which ends
            // restoreState, and the fields read after this point keep their previous values.
            try
            {
                s = CXResMan.RM.GetString("dlgErrPrefSecLnkTypeAdm");
                CXIOUtils.CheckFileTypesDefinition(l, s, "hdlgLnkFileTypeListErr");

                m_admittedFileTypes = l;
            }
            catch (CXStnException ex)
            {
                cExc = ex;
                ShowLnkTypeInitDialog(cExc);

                m_admittedFileTypes = STN_ADM_FILETYPES;
            }
            //
            // Prohibited link file types handling
            //
            l = propStore.getPropertyValue(li, "PrhLnkTypes", STN_PRH_FILETYPES);
            try
            {
                s = CXResMan.RM.GetString("dlgErrPrefSecLnkTypePrh");
                CXIOUtils.CheckFileTypesDefinition(l, s, "hdlgLnkFileTypeListErr");

                m_prohibitedFileTypes = l;
            }
            catch (CXStnException ex)
            {
                cExc = ex;
                ShowLnkTypeInitDialog(cExc);

                m_prohibitedFileTypes = STN_PRH_FILETYPES;
            }

            m_allowExternalRefs = propStore.getPropertyValue(li, "AllowExtRefs", 
                                                                STN_ALLOW_EXTREFS);

            // Parsed with StringToEnum, with STN_TRANSF_ADDCMD_MODE given as its fallback value.
            string s1 = propStore.getPropertyValue(li, "TransfAddCmdMode", 
                                                   STN_TRANSF_ADDCMD_MODE.ToString());
            m_transformAddCmdMode = CXStringUtil.StringToEnum<TransformAddCmdMode>(
                                                  s1, STN_TRANSF_ADDCMD_MODE);

            m_intActFTypeGen    = propStore.getPropertyValue(li, "IntActFTypeGen", 
                                                             STN_INTACT_FTYPE_GEN);

            m_trustedXSLT       = propStore.getPropertyValue(li, "TrustedXSLT", 
                                                             STN_TRUSTED_XSLT);

            m_allowOverwriteExtFiles=propStore.getPropertyValue(li, "AllowOWExtFiles", 
                                                                STN_ALLOW_OWEXTFILES);
        }

        /// <summary>
        /// Shows the exception's message and explanation plus a note that the list will be
        /// replaced, with OK and Cancel. OK returns so the caller uses the built-in list; Cancel
        /// rethrows the same exception.
        /// </summary>
        private void ShowLnkTypeInitDialog(CXStnException stnExc)
        {
            string l;

            l = CXResMan.RM.GetString("msgErrSecLnkTypesRepl");
            l = stnExc.Explanation + "\n\n" + l;

            CXDialogResult answ = CXMessageBox.ShowMessage(CXIconType.Warning, 
                                                           stnExc.Message, l, 
                                                           CXMessageType.OKCancel, null);

            if (answ.DlgResult == System.Windows.Forms.DialogResult.Cancel)
            {
                throw stnExc;
            }
        }

    #endregion

    #region *** public properties - ICXStatePersistComp ***
        public string Name
        {
            get
            {
                return m_name;
            }
        }

    #endregion

    #region *** public methods - CXGenSecurityController ***
        /// <summary>
        /// A string Uri cannot parse, such as a relative path or a bare program name, counts as not
        /// a file, so it goes to the external-reference check along with non-file URIs such as web
        /// links.
        /// </summary>
        public override void CheckStartProcessCmd(string startCmd)
        {
            bool isURIFile = false;
            try
            {
                Uri uri = new Uri(startCmd);
                isURIFile = uri.IsFile;
            }
            catch (UriFormatException ex)
            {
                CXWAUtil.L_Ignore(ex);
            }

            if (isURIFile)
            {
              CheckFileTypeForStartProc(startCmd);
            }
            else
            {
              CheckCmdForExternalRef(startCmd);
            }
        }

        private void CheckFileTypeForStartProc(string startCmd)
        {
            // A null extension is always refused; a null or empty one is shown as "- - -" in the
            // error message.
            string fExt = CXIOUtils.GetFileExtensionFromFullLink(startCmd);

            if (!CanStartFileTypeProcess(fExt))
            {
                if (string.IsNullOrEmpty(fExt))
                {
                    fExt = "- - -";
                }

                string errTitle = CXResMan.RM.GetString("msgErrSecCtlProcStart");
                string errHeader = CXResMan.RM.GetString ("msgErrSecCtlProcStartH");
                errHeader = string.Format(errHeader, fExt);

                StringBuilder errMsg = new StringBuilder();
                errMsg.Append(errHeader);
                errMsg.Append("\n\n");
                errMsg.Append(startCmd);

                throw new CXExtProcessException(errTitle, errMsg.ToString(),
                               new CXHelpAttribute("hdlgErrSecCtlProcStart"));
            }
        }

        /// <summary>
        /// With m_applyProhibitedTypes set, any type not in the prohibited list may start.
        /// Otherwise only types in the admitted list may start, and that admitted-list rule is the
        /// one used under the default settings.
        /// </summary>
        private bool CanStartFileTypeProcess(string aFileExt)
        {
            bool bRet = false;

            if (aFileExt != null)
            {
                if (m_applyProhibitedTypes)
                {
                    bRet = !CXIOUtils.ContainsFileType(m_prohibitedFileTypes, aFileExt);
                }
                else
                {
                    bRet = CXIOUtils.ContainsFileType(m_admittedFileTypes, aFileExt);
                }
            }

            return bRet;
        }

        /// <summary>
        /// Non-file commands are refused outright unless AllowExternalRefs is set; nothing else
        /// about the command is inspected.
        /// </summary>
        private void CheckCmdForExternalRef(string startCmd)
        {
            if (!m_allowExternalRefs)
            {
                string errTitle = CXResMan.RM.GetString("msgErrSecCtlProcStart");
        				string errHeader = CXResMan.RM.GetString ("msgErrSecCtlProcStartExtH");

	        		StringBuilder errMsg = new StringBuilder();
                errMsg.Append(errHeader);
                errMsg.Append("\n\n");
                errMsg.Append(startCmd);

                throw new CXExtProcessException(errTitle, errMsg.ToString(),
                                         new CXHelpAttribute("hdlgErrSecCtlProcStart"));
            }
        }

    #endregion

    #region *** public properties - own ***
        /// <summary>
        /// Read-only here; SetTransformAddCmdMode is the internal way to change the value.
        /// </summary>
        public TransformAddCmdMode TransformAddCmd
        {
            get	{ return m_transformAddCmdMode; }
        }

        public bool IntActFTypeGen // = Interactive File Type Generation
        {
            get	{ return m_intActFTypeGen; }
            set	{ m_intActFTypeGen = value; }
        }

        public bool TrustedXSLT
        {
            get	{ return m_trustedXSLT; }
            set	{ m_trustedXSLT = value; }
        }

    #endregion

    #region *** internal/accessible properties - own ***
        internal bool ApplyProhibitedTypes
        {
            get	{ return m_applyProhibitedTypes; }
            set	{ m_applyProhibitedTypes = value; }
        }

        internal string AdmittedFileTypes
        {
            get	{ return m_admittedFileTypes; }
            set	{ m_admittedFileTypes = value; }
        }

        internal string ProhibitedFileTypes
        {
            get	{ return m_prohibitedFileTypes; }
            set	{ m_prohibitedFileTypes = value; }
        }

        internal bool AllowExternalRefs
        {
            get	{ return m_allowExternalRefs; }
            set	{ m_allowExternalRefs = value; }
        }

        internal bool AllowOverwriteExtFiles
        {
            get	{ return m_allowOverwriteExtFiles; }
            set	{ m_allowOverwriteExtFiles = value; }
        }

        internal void SetTransformAddCmdMode(AppSecurityController.TransformAddCmdMode transfMode)
        {
          m_transformAddCmdMode = transfMode;
        }

    #endregion

    #region *** public methods - own ***
        /// <summary>
        /// Asks the user whether to admit the extension that CheckForNotAdmType found. On Yes it is
        /// appended with a trailing '/' so the list keeps its form; for example "htm/html/pdf/"
        /// becomes "htm/html/pdf/doc/". The change stays in memory until saveState runs.
        /// </summary>
        internal void CheckForNotAdmFileType(string aStartCmd)
        {
            string fExt = CheckForNotAdmType(aStartCmd);

            if (!string.IsNullOrEmpty(fExt))
            {
                string det;
                det = CXResMan.RM.GetString("msgSecLnkTypesActHnt");
                det = string.Format(det, fExt);

                CXDialogResult answ;
                answ = CXMessageBox.ShowMessage(
                                            CXIconType.None, 
                                            CXResMan.RM.GetString("msgSecLnkTypesActivate"),
                                            det,
                                            CXMessageType.YesNo, 
                                            new CXHelpAttribute("hdlgLnkFileAdmTypeList"));

                if (answ.DlgResult == System.Windows.Forms.DialogResult.Yes)
                {
                    m_admittedFileTypes += fExt + '/';
                }
            }
        }

        /// <summary>
        /// Returns an extension only when interactive generation is on, the admitted list is in
        /// use, and the extension is currently refused. The extension is lower-cased and loses a
        /// leading dot (".DOC" becomes "doc"), and it is returned only if CheckFileExtension
        /// accepts it; otherwise the result is null.
        /// </summary>
        private string CheckForNotAdmType(string aStartCmd)
        {
            string fExt = null;
            if (!string.IsNullOrEmpty(aStartCmd))
            {
                if (m_intActFTypeGen && !m_applyProhibitedTypes)
                {
                    string ext = CXIOUtils.GetFileExtensionFromFullLink(aStartCmd);

                    if (!string.IsNullOrEmpty(ext) && !CanStartFileTypeProcess(ext))
                    {
                        ext = ext.ToLower();

                        // The length check keeps a lone "." as it is instead of reducing it to an
                        // empty string.
                        if (ext.Length > 1) 
                        {
                            if ('.' == ext[0])
                            {
                                ext = ext.Substring(1);
                            }
                        }

                        try
                        {
                          CXIOUtils.CheckFileExtension(ext);
                          fExt = ext;
                        }
                        catch (CXStnException ex)
                        {
                          CXWAUtil.L_Ignore(ex);
                        }
                    }
                }
            }

            return fExt;
        }

    #endregion
	}
}
