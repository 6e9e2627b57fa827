/*
 * Loads a project from its XML project file into a component tree, holds it for editing and writes
 * it back. getProject resolves the file path, checks that it exists, parses it against the project
 * schema and builds the root component, whose L_Init hooks the child-collection events and creates
 * the undo holder. It then decides the read-only state by trying to open the concurrency control
 * file exclusively and the project file for writing; the control-file stream stays open as a lock
 * until disposal or a rename. Child add and remove events keep the path-alias cache and the
 * project-color event in step. Alias repair and backup-directory checks run only while the memento
 * holder is enabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using Valrozo.Backup;
using Valrozo.Cmd.ProjEdit;
using Valrozo.Connector;
using Valrozo.Ctls.TWin;
using Valrozo.Exc;
using Valrozo.Main;
using Valrozo.Model.Alias;
using Valrozo.Model.Exc;
using Valrozo.Model.Undo;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Backup;
using Valrozo.CYREZA.Ctls.ColorEditor;
using Valrozo.CYREZA.Help;
using Valrozo.CYREZA.IO;
using Valrozo.CYREZA.Undo;
using Valrozo.CYREZA.Utils;
using Valrozo.TypeLib;
using Valrozo.TypeLib.XML;
using Valrozo.TypeLib.XML.Exc;

namespace Valrozo.Model {
    /// ---------------------------------------------------------------------
    /// <summary>
    ///   Project component class.
    /// </summary>
    /// ---------------------------------------------------------------------
    public class Project : Component, ICXCustomColorHolder {

        ///<summary>
        ///  Project file extension.
        ///</summary>
        internal const String PROJECT_EXT    = ".cxp";
        ///<summary>
        ///  Schema file extension.
        ///</summary>
        internal const String SCHEMA_EXT     = ".xsd";
        ///<summary>
        ///  Data file extension.
        ///</summary>
        internal const String DATA_EXT       = ".xml";
        ///<summary>
        ///  Simple text file extension.
        ///</summary>
        internal const String SIMPLETXT_EXT  = ".rtx";
        ///<summary>
        ///  XPath file extension.
        ///</summary>
        internal const String XPATH_EXT      = ".xpx";
        ///<summary>
        ///  Parametrized XPath file extension.
        ///</summary>
        internal const String PARXPATH_EXT   = ".pxp";
        ///<summary>
        ///  XSL Transformation file extension.
        ///</summary>
        internal const String TRANSFORM_EXT  = ".xsx";
        ///<summary>
        ///  Parametrized XSL Transformation file extension.
        ///</summary>
        internal const String PARTRANSFORM_EXT  = ".pxs";


        ///<summary>
        ///  The default name of the project file.
        ///</summary>
        internal const String STN_PROJECTFILE_NAME = "ProjectConf";
        ///<summary>
        ///  The default name of a schema file.
        ///</summary>
        internal const String STN_DATASCHEMA_NAME  = "DataSchema";
        ///<summary>
        ///  The default name of a data file.
        ///</summary>
        internal const String STN_DATAFILE_NAME    = "Data";
        ///<summary>
        ///  The default name of a simple text file.
        ///</summary>
        internal const String STN_SIMPLETXTFILE_NAME = "SimpleText";
        ///<summary>
        ///  The default name of an XPath file.
        ///</summary>
        internal const String STN_XPATHFILE_NAME   = "XPath";
        ///<summary>
        ///  The default name of a parametrized XPath file.
        ///</summary>
        internal const String STN_PARXPATHFILE_NAME = "ParPath";
        ///<summary>
        ///  The default name of an XSL Transformation file.
        ///</summary>
        internal const String STN_TRANSFORMFILE_NAME  = "Transform";
        ///<summary>
        ///  The default name of a parametrized XSL Transformation file.
        ///</summary>
        internal const String STN_PARTRANSFORMFILE_NAME  = "ParTransform";

        /// <summary>
        /// Local names of the project-organisation elements. ProjOrgComp and GetProjOrgSubComp look
        /// up children by these names, and the child-collection handlers dispatch on them once the
        /// namespace below has matched.
        /// </summary>
        private const String STN_ELNAME_PROJORG              = "projectOrg";
        private const String STN_ELNAME_PROJCOLORS           = "projectColors";
        private const String STN_ELNAME_PROJCOLOR            = "projectColor";
        private const String STN_ELNAME_PATHALIASES          = "pathAliases";
        private const String STN_ELNAME_PATHALIAS            = "pathAlias";

        /// <summary>
        /// File name of the concurrency control file inside the project directory.
        /// GetFullProjectAccess opens it with FileShare.None, so while one instance holds it, a
        /// second opener fails and gets the project read-only.
        /// </summary>
        private const String STN_PROJCONC_CTLFILENAME        = "_CXPConc.ctl";

        /// <summary>
        /// Name of the scratch file that CheckBackupTargDirAvail creates and deletes in a backup
        /// target directory to prove write access there.
        /// </summary>
        private const String STN_PROJBUTESTFILE              = "_CXWrTst.ctl";

        /// <summary>
        /// Namespace URI that an added, removed or changed child must carry before the event
        /// handlers react to its local name.
        /// </summary>
        internal const String STN_PRJ_NAMESPACE              = "http://www.projecttool.example/L_Project.xsd";


        /// <summary>
        /// Maps an alias id to its PathAliasEntry. FillPathAliasValCache fills it lazily when it is
        /// empty, and it is emptied whenever a path alias or the alias list is added or removed.
        /// </summary>
        private Dictionary<String, PathAliasEntry> m_pathAliasValCache;
        /// <summary>
        /// Gate for dirty tracking: when false, GotDirtyStepPosition_memHolder ignores requests and
        /// Save leaves the dirty state and markers untouched.
        /// </summary>
        private Boolean dirtyMarkerActiv;
        /// <summary>
        /// Backs DirtyUntilSave; while true, CanSetDirty reports false. A Save made with
        /// dirtyMarkerActiv set clears it.
        /// </summary>
        private Boolean m_dirtyUntilSave;
        /// <summary>
        /// Undo holder created in L_Init. Its Enabled flag also acts as a switch: while it is
        /// false, the Path change of a rename and the save stamp are not recorded, and alias id
        /// repair and backup-directory checks are skipped.
        /// </summary>
        private CXMementoHolder mementoHolder;
        /// <summary>
        /// Full paths queued by SetFileForDeletion. Save deletes those that still exist and then
        /// empties the list.
        /// </summary>
        private List<string> m_filesForDeletion;
        /// <summary>
        /// Parsed project document; Save writes its XmlData back to the project file.
        /// </summary>
        private XMLData xmlData;
        /// <summary>
        /// Open stream on the concurrency control file, kept open as the project lock. It is closed
        /// on dispose and before a rename moves the directory.
        /// </summary>
        private FileStream m_concCtlFile;
        /// <summary>
        /// Set once by SetReadOnly during getProject; Save throws while it is true.
        /// </summary>
        private Boolean m_isReadOnly;

        /// <summary>
        /// Last component id handed out. GetNextComponentID pre-increments it, so the first id is
        /// 1.
        /// </summary>
        private long m_idCounter;

        #region C O N S T R U C T O R  &  F A C T O R Y

        /// <summary>
        /// Private, so instances are created only by getProject; L_Init runs once the base
        /// constructor returns.
        /// </summary>
        private Project(XMLSchema aSchema, XmlNode anXmlNode)
        :base(anXmlNode, aSchema, null, false) {
            L_Init();
        }

        /// -----------------------------------------------------------------
        /// <summary>
        ///   Opens the project for the given project path.<br/>
        /// </summary>
        /// <param name="aPath">
        ///   The project file name or the directory name,
        ///   in which the project file is located in.
        /// </param>
        /// -----------------------------------------------------------------
        public static Project getProject(String aPath) {
            // A path that does not end in .cxp is taken as the project directory, so X/Alpha
            // becomes X/Alpha/ProjectConf.cxp; a .cxp path is used as given. checkProjectPaths
            // then throws before any parsing if the file is missing.
            Project project              = null;
            String  projFilePath         = aPath;
            if (!aPath.EndsWith(PROJECT_EXT)) {
                projFilePath = GetFullProjectFilePath(projFilePath);
            }
            checkProjectPaths(projFilePath);
            XMLData xmlData = null;
            try {
                // Parse failures come back as XmlLoadException and are rewrapped as
                // ProjectLoadException. The error count is prefixed only when it is above zero,
                // followed by the loader's explanation and a help attribute.
                xmlData = new XMLData(projFilePath, ProjHandler.Inst.SchemaForProject);
            } catch (XmlLoadException excCxp) {
                StringBuilder sbExp = new StringBuilder();
                if (excCxp.ErrorCount > 0) {
                    sbExp.Append(CXResMan.RM.GetString("msgXmLoadErrCnt"));
                    sbExp.Append(' ');
                    sbExp.Append(excCxp.ErrorCount.ToString());
                    sbExp.Append('\n');
                }
                sbExp.Append(excCxp.Explanation);
                throw new ProjectLoadException(
                  CXResMan.RM.GetString("msgXmlProjDataLoadErrM"),
                  sbExp.ToString(),
                  new CXHelpAttribute("hdlgErrXmlProjDataLoad")
                );
            }
            // The project name is the name of the folder holding the project file, so
            // X/Alpha/ProjectConf.cxp gives Alpha. The process-wide current directory is switched
            // to that folder, which affects every later relative path in the process.
            String projName              = Directory.GetParent(projFilePath).Name;
            String projFilePathWithoutName = System.IO.Path.GetDirectoryName(projFilePath);
            System.Environment.CurrentDirectory = projFilePathWithoutName;

            project                      = new Project(
              ProjHandler.Inst.SchemaForProject,
              xmlData.XmlData.DocumentElement
            );
            // Name and Path are stored as XML attributes on the loaded document rather than in
            // fields. Save takes them out before writing and puts them back afterwards.
            project.Name                 = projName;
            project.Path                 = projFilePathWithoutName;
            project.xmlData              = xmlData;

            // The read-only state must be decided after Path is set, because both the control file
            // and the project file are located from Path.
            project.SetReadOnly();
            return project;
        }

        /// -----------------------------------------------------------------
        /// <summary>
        ///   Gets a string representing the project file.<br/>
        /// </summary>
        /// <param name="aDirName">
        ///   The directory name.
        /// </param>
        /// -----------------------------------------------------------------
        public static String GetFullProjectFilePath(String aDirName) {
            // Joins the fixed file name to the directory, e.g. X/Alpha gives
            // X/Alpha/ProjectConf.cxp.
            String projFileName = STN_PROJECTFILE_NAME + PROJECT_EXT;
            return System.IO.Path.Combine(aDirName, projFileName);
        }

        /// -----------------------------------------------------------------
        /// <summary>
        ///   Gets a string representing the concurrency control file.<br/>
        /// </summary>
        /// <param name="aDirName">
        ///   The directory name.
        /// </param>
        /// -----------------------------------------------------------------
        public static String GetFullConcurrCtlFilePath(String aDirName) {
            // Joins the control file name to the directory, e.g. X/Alpha gives
            // X/Alpha/_CXPConc.ctl.
            return System.IO.Path.Combine(aDirName, STN_PROJCONC_CTLFILENAME);
        }

        /// -----------------------------------------------------------------
        /// <summary>
        ///   Checks if the given directory name is a STN project ontainer.<br/>
        /// </summary>
        /// <param name="aDirName">
        ///   The directory name.
        /// </param>
        /// -----------------------------------------------------------------
        public static Boolean HasProject(String aDirName) {
            // Only the presence of the default project file counts; a directory holding a .cxp
            // file under any other name is not seen as a project.
            String projFileName = GetFullProjectFilePath(aDirName);
            FileInfo projFileInfo = new FileInfo(projFileName);
            return projFileInfo.Exists;
        }



        /// -----------------------------------------------------------------
        /// <summary>
        ///   Checks if the given directory path can be used as a backup dir.
        /// </summary>
        /// -----------------------------------------------------------------
        internal static void IsAdmittedBackupDir(String aProjectPath, String aBackupPath, Project aProject) {
            // Returns normally when the directory is acceptable; otherwise it throws one
            // CXGenBackupException whose detail is the first reason found. isAdmitted tracks
            // whether the later location checks still apply, errMsg holds the reason, and
            // isOwnBUDir marks the project's own backup folder, which skips every check.
            String            errMsg                = null;
            Boolean           isAdmitted            = true;
            Boolean           isOwnBUDir            = false;

            //---  the project's own backup directory needs no further checks  
            String            foreignBUPath         = System.IO.Path.Combine(aProjectPath, "backup");
            // A target inside the project's backup subfolder, e.g. X/Alpha/backup/weekly for
            // project X/Alpha, ends all checks with no error.
            if (CXIOUtils.IsPathASubPathOf(aBackupPath, foreignBUPath, true)) {
                isAdmitted = false;
                isOwnBUDir = true;
            }
            //---  backup directory must not contain the project directory  -
            if (isAdmitted) {
                // Any other target under the project directory is refused, because the backup
                // would then lie inside what it backs up.
                if (CXIOUtils.IsPathASubPathOf(aBackupPath, aProjectPath, false)) {
                    errMsg = CXResMan.RM.GetString("msgErrProjBackupTargDirInProj")
                             + "\n\n" + foreignBUPath + "\n ";
                    isAdmitted = false;
                }
            }

            // A target under the personal application data path skips the system-path check.
            // Because errMsg stays null, it still goes through the content check below.
            String personalApplSubPath = CXIOUtils.GetSysPersonalApplPath();
            if (String.IsNullOrEmpty(personalApplSubPath)) {
                personalApplSubPath = "- - -";
            } else {
                //---  is under personal application data subpath  --------
                if (isAdmitted 
                    && CXIOUtils.IsPathASubPathOf(aBackupPath, personalApplSubPath, false)) {
                    isAdmitted = false;
                } 
            }

            //---  must not start with our reserved STN system paths  ======
            if (isAdmitted) {
                try {
                    // IsPathStartingWithSysPaths refuses a path by throwing, and its message opens
                    // the error text. A second call on the project's backup path picks the
                    // wording. If that call also throws, the multi-target text and the backup path
                    // come before the personal application path; if it passes, only the
                    // single-target text precedes it.
                    CXIOUtils.IsPathStartingWithSysPaths(aBackupPath);
                } catch (Exception excCXWrong) {
                    Boolean alsoProjSysPath = true;
                    try {
                        CXIOUtils.IsPathStartingWithSysPaths(foreignBUPath);
                        alsoProjSysPath = false;
                    } catch (Exception ex) {
                        CXWAUtil.L_Ignore(ex);
                    }
                    StringBuilder sb  = new StringBuilder(excCXWrong.Message);
                    sb.Append(' ');  
                    if (alsoProjSysPath) {
                        sb.Append(CXResMan.RM.GetString("msgErrNotAdmittedProjBackupTargDirMlt"));
                        sb.Append("\n\n");
                        sb.Append(foreignBUPath);
                        sb.Append("\n\n");
                    } else {
                        sb.Append(CXResMan.RM.GetString("msgErrNotAdmittedProjBackupTargDirSgl"));
                        sb.Append("\n\n");
                    }
                    sb.Append(personalApplSubPath);
                    sb.Append("\n ");
                    errMsg = sb.ToString();
                }
            }
            //---  if allowed, check content of foreign backup directory  ---
            if (errMsg == null && !isOwnBUDir) {
                try {
                    DirectoryInfo backUpDir = new DirectoryInfo(aBackupPath);
                    if (backUpDir.Exists && backUpDir.GetFileSystemInfos().Length > 0) {
                        FileInfo[] fileInfos = backUpDir.GetFiles();
                        if (fileInfos.Length == 1) {
                            try {
                                // GetBackupId reads the folder's backup id. A null id means
                                // invalid content. When aProject is given, an id that differs from
                                // its BackupId marks the folder as belonging to another backup
                                // series; with aProject null, any readable id is accepted.
                                CXBackupId bID = CXBackupController.GetBackupId(backUpDir);
                                if (bID != null) {
                                    if (aProject != null) {
                                        if (aProject.BackupId != bID.Id) {
                                            errMsg = CXResMan.RM.GetString("msgErrProjBUTargDirIsForeignBUDir")
                                                     + "\n\n" + bID.Description + "\n ";
                                        }
                                    }
                                } else {
                                    errMsg = CXResMan.RM.GetString("msgErrProjBUTargDirHasInvalidContent")
                                             + "\n ";
                                }
                            } catch (CXGenBackupException cXGen) {
                                // A backup error raised while reading the id becomes a verify
                                // message that carries the exception text.
                                StringBuilder sbEx = new StringBuilder();
                                sbEx.Append(CXResMan.RM.GetString("msgErrProjBUTargDirVerifyErr"));
                                sbEx.Append("\n\n");
                                sbEx.Append(cXGen.Message);
                                sbEx.Append("\n ");
                                errMsg = sbEx.ToString(); 
                            }
                        } else {
                            errMsg = CXResMan.RM.GetString("msgErrProjBUTargDirHasInvalidContent")
                                     + "\n ";
                            //- - -    foreign backup dir has too many files   - - - - - - - - 
                        }
                    } 
                } catch (Exception exc) {
                    // Any other failure, such as access denied while listing the folder, uses the
                    // exception message as the reason.
                    errMsg = exc.Message;
                }
            }
            if (errMsg != null) {
                // The detail puts the target path in parentheses ahead of the reason, under a
                // fixed caption and help topic.
                StringBuilder sb = new StringBuilder();
                sb.Append('(');
                sb.Append(aBackupPath);
                sb.Append(")\n\n");
                sb.Append(errMsg);
                throw new CXGenBackupException(
                      CXResMan.RM.GetString("msgProjBackupTargDirInvalid"),
                      sb.ToString(),
                      new CXHelpAttribute("hdlgErrBUTargDir"));
            }
        }



        /// -----------------------------------------------------------------
        /// <summary>
        ///   Checks if the given directory path can be used as a 
        ///   project directory in our project directory tree.
        /// </summary>
        /// <param name="aDirInfo">
        ///   The directory info object.
        /// </param>
        /// -----------------------------------------------------------------
        internal static void IsAdmittedProjDir(DirectoryInfo aDirInfo, Boolean stnProjDirIncluded) {
            // Returns when the directory is acceptable and throws CXStnException otherwise. A
            // directory under the project directory, or under the system project directory when
            // that differs, is accepted at once; stnProjDirIncluded is passed on to those two
            // sub-path tests.
            if (aDirInfo == null) {
                throw new CXStnException(CXResMan.RM.GetString("msgErrAdmProjDirIsEmpty"));
            }
            String projDir = ProjHandler.Inst.StnProjectDirectory;
            if (CXIOUtils.IsPathASubPathOf(aDirInfo.FullName, projDir, stnProjDirIncluded)) {
                return;
            }
            String sysProjDir = ProjHandler.Inst.StnSysProjectDirectory;
            // The second tree is tested only when its path string differs from the first.
            if (sysProjDir != projDir) {
                if (CXIOUtils.IsPathASubPathOf(aDirInfo.FullName, sysProjDir, stnProjDirIncluded)) {
                    return;
                }  
            }
            // A directory under the application's startup folder is refused outright, with the
            // system project directory named in the message.
            if (CXIOUtils.IsPathASubPathOf(aDirInfo.FullName, System.Windows.Forms.Application.StartupPath, true)) {
                    String errMsg = CXResMan.RM.GetString("msgErrProjDirNotInStnSysProjDir")
                                      + "\n\n" + sysProjDir + "\n ";
                throw new CXStnException(errMsg);
            }
            String personalApplSubPath = CXIOUtils.GetSysPersonalApplPath();
            if (String.IsNullOrEmpty(personalApplSubPath)) {
                personalApplSubPath = "- - -";
            } else {
                //---  project directory can be under personal 
                //     application data subpath ..  - - - - - - - - - - - - - - 
                if (CXIOUtils.IsPathASubPathOf(aDirInfo.FullName, personalApplSubPath, false)) {
                        return;
                }
            }

            //---  must not start with our reserved STN system paths  ======
            try {
                // Anything else is refused only when IsPathStartingWithSysPaths throws for it;
                // otherwise the method simply returns. The message names the project directory if
                // that directory also fails the system-path test, and the personal application
                // path otherwise.
                CXIOUtils.IsPathStartingWithSysPaths(aDirInfo.FullName);
            } catch (Exception excCXWrong) {
                Boolean alsoSysPath = true;
                try {
                    CXIOUtils.IsPathStartingWithSysPaths(projDir);
                    alsoSysPath = false;
                } catch {
                }
                StringBuilder sb  = new StringBuilder(excCXWrong.Message);
                sb.Append(' ');  
                sb.Append(CXResMan.RM.GetString("msgErrNotAdmittedProjDirSgl"));
                sb.Append("\n\n");
                if (alsoSysPath) {
                    sb.Append(projDir);
                } else {
                    sb.Append(personalApplSubPath);
                }
                sb.Append("\n ");
                throw new CXStnException(sb.ToString());
            }
        }


        /// -----------------------------------------------------------------
        /// <summary>
        ///   Check the project directory for validity.<br/>
        ///   If something is wrong, throws a <code>ProjectLoadException</code>.
        /// </summary>
        /// <param name="aDataPath">
        ///   The name of the data file.
        /// </param>
        /// -----------------------------------------------------------------
        private static void checkProjectPaths(String aDataPath) {
            // The message distinguishes a missing project file in an existing folder from a folder
            // that does not exist at all, and shows whichever path is missing.
            Boolean data = System.IO.File.Exists(aDataPath);
            if (!data) {
                StringBuilder sb = new StringBuilder();
                String prjPath = System.IO.Path.GetDirectoryName(aDataPath);
                if (System.IO.Directory.Exists(prjPath)) {
                    sb.Append(CXResMan.RM.GetString("msgProjDataNotFnd"));
                    sb.Append('\n');
                    sb.Append(aDataPath);
                } else {
                    sb.Append(CXResMan.RM.GetString("msgProjInvalidPath"));
                    sb.Append('\n');
                    sb.Append(prjPath);
                }
                throw new ProjectLoadException(sb.ToString());
            }
        }
        #endregion


        #region Implementation of Valrozo.TypeLib.I_Disposable


        /// -----------------------------------------------------------------
        /// <summary>
        ///   Clean up any resources being used.
        /// </summary>
        /// -----------------------------------------------------------------
        public override void L_Dispose() {
            // Guarded by L_IsDisposed, so a repeated call does nothing. The base is disposed
            // first, then the control-file stream is closed, which releases the project lock for
            // other instances; close errors go to L_Ignore and are not rethrown. After that the
            // memento holder, the document and the caches are released and their fields set to
            // null.
            if (!L_IsDisposed) {
                base.L_Dispose();

                if (m_concCtlFile != null) {
                    try {
                        m_concCtlFile.Close();
                    } catch (Exception xcpt) {
                        CXWAUtil.L_Ignore(xcpt);
                    }
                }
                //---  C O M P O N E N T S  - - - - - - - - - - - - - - - - - -
                mementoHolder.L_Dispose();
                mementoHolder = null;
                if (xmlData != null) xmlData.L_Dispose();
                xmlData = null;

                m_pathAliasValCache.Clear();
                m_pathAliasValCache = null;
                m_filesForDeletion.Clear();
                m_filesForDeletion = null;
            }
        }
        #endregion


        /// -----------------------------------------------------------------
        /// <summary>
        ///   Initializes the project for our purposes.
        /// </summary>
        /// -----------------------------------------------------------------
        private void L_Init() {
            // Dirty tracking starts switched off, and the component id counter starts at zero.
            dirtyMarkerActiv = false;

            m_idCounter = 0;

            m_pathAliasValCache = new Dictionary<string, PathAliasEntry>();
            m_filesForDeletion = new List<string>();

            mementoHolder = new CXMementoHolder();

            //---  S U B  C O M P O N E N T S  ============================
            L_Components.ComponentAddedEvent   += new ComponentAddedEventHandler(OnComponentsAdded_SubComponents);
            // These handlers keep the alias cache and the color event in step with child additions
            // and removals; the handler for replaced collections does nothing.
            L_Components.ComponentRemovedEvent += new ComponentRemovedEventHandler(OnComponentsRemoved_SubComponents);
            L_Components.CompCollReplacedEvent += new CompCollReplacedEventHandler(OnCompCollReplaced_SubComponents);

            //---  project template immediately complete from first 
            //     creation and can not be changed later on  - - - - - - - 
            String buId = BackupId;
            // A project without a backup id gets one here: a new GUID in the N format, 32 hex
            // digits without hyphens, written with setInternalXmlAttributeValue. An existing id is
            // kept, so it stays stable across saves and lets IsAdmittedBackupDir recognise the
            // project's own backups.
            if (buId == null || buId.Length == 0) setInternalXmlAttributeValue("buID", Guid.NewGuid().ToString("N"));
        }


        #region ICXCustomColorHolder member
        //---  ICXCustomColorHolder member  -------------------------------

        public bool SupportsCustomColors {
            // True when the colors list exists or projectOrg can offer a command to create one;
            // false when there is no projectOrg element.
            get { return ProjColorsComp != null || GetCreateColorsCompCmd() != null;}
        }

        public bool AddCustomColor(String aColor) {
            // Returns whether the color was stored; the work is done by innerAddCustomColor.
            return innerAddCustomColor(aColor);
        }


        #endregion

        #region I_DirtyCompositeReactor Member
        //---  I_DirtyCompositeReactor Members  ---------------------------
        /// -----------------------------------------------------------------
        /// <summary>
        ///   Reaction for getting dirty step positions in our memento holder.<br/>
        /// </summary>
        /// <param name="aMemHolder">
        ///   The entitiy's memento holder , invoking the request.
        /// </param>
        /// -----------------------------------------------------------------
        public override void GotDirtyStepPosition_memHolder(CXMementoHolder aMemHolder, DirtyStepRequest aDirtyStepRequest) {
            // Ignored while DirtyMarkerActiv is false. Otherwise the exact marker named by the
            // request is removed, and VerifyDirtyState clears Dirty if no equal marker and no
            // dirty sub component remain.
            if (DirtyMarkerActiv) {
                aMemHolder.RemoveStepMarkerExact(aDirtyStepRequest);
                VerifyDirtyState();
            }            
        }
        #endregion

        #region P U B L I C


        #region P R O P E R T I E S
        //---------------------------------------------------
        /// -----------------------------------------------------------------
        /// <summary>
        ///   The common name of the project.
        /// </summary>
        /// -----------------------------------------------------------------
        public String Name {
            // Held as the name attribute. A change of the name member is checked in
            // BeforeNameChanged, which renames the project directory when both the old and the new
            // name are non-empty and differ.
            get {return getXmlAttributeValue("name");}
            set {setXmlAttributeValue("name", value);}
        }
        //---------------------------------------------------
        /// -----------------------------------------------------------------
        /// <summary>
        ///   The common path of the project.
        /// </summary>
        /// -----------------------------------------------------------------
        public String Path {
            // The project directory, held as the path attribute. The control file and the project
            // file are located from it, and relative paths are resolved against it.
            get {return getXmlAttributeValue("path");}
            set {setXmlAttributeValue("path", value);}
        }
        //---------------------------------------------------
        /// -----------------------------------------------------------------
        /// <summary>
        ///   Access flag for readonly, controlled and created by getProject.
        /// </summary>
        /// -----------------------------------------------------------------
        public Boolean IsReadOnly {
            // Set by SetReadOnly: true when the lock could not be taken, when the project file
            // could not be opened for writing, or when the name marks a backup.
            get { return m_isReadOnly; }
        }
        //---------------------------------------------------
        /// -----------------------------------------------------------------
        /// <summary>
        ///   Backup flag.
        /// </summary>
        /// -----------------------------------------------------------------
        public Boolean IsBackup {
            // Judged from the project name alone by CXBackupController.IsBackupName. It also makes
            // SetReadOnly mark the project read-only and selects the wording of Save's refusal.
            get { return CXBackupController.IsBackupName(Name); }
        }
        //---------------------------------------------------
        /// -----------------------------------------------------------------
        /// <summary>
        ///   The original backup id of the project.
        /// </summary>
        /// -----------------------------------------------------------------
        public String BackupId {
            // Generated in L_Init when missing; IsAdmittedBackupDir compares it with a target
            // folder's backup id.
            get { return getXmlAttributeValue("buID"); }
        }
        //---------------------------------------------------
        /// -----------------------------------------------------------------
        /// <summary>
        ///   The auto generate backup falg of the project.
        /// </summary>
        /// -----------------------------------------------------------------
        public Boolean HasAutoGenBackup {
            get {
                String val = getXmlAttributeValue("buDoAutoBackup");
                // Only the exact lowercase string true counts; True, 1 or a missing attribute all
                // give false.
                return val != null && val.Equals("true");
            }
        }
        //---------------------------------------------------
        /// -----------------------------------------------------------------
        /// <summary>
        ///   The full directory name of the project main series 
        ///   for auto generate backups.
        /// </summary>
        /// -----------------------------------------------------------------
        public String AutoMainGenBackupFullDir {
            // Resolved through GetFullPathString, so an alias form or a relative path becomes a
            // full path; a missing attribute stays null.
            get { return GetFullPathString(getXmlAttributeValue("buAutoMainTargetDir")); }
        }
        //---------------------------------------------------
        /// -----------------------------------------------------------------
        /// <summary>
        ///   The full directory name of the project sub series 
        ///   for auto generate backups.
        /// </summary>
        /// -----------------------------------------------------------------
        public String AutoSubGenBackupFullDir {
            get { return GetFullPathString(getXmlAttributeValue("buAutoSubTargetDir")); }
        }
        //---------------------------------------------------
        /// -----------------------------------------------------------------
        /// <summary>
        ///   The full directory name of the project 
        ///   for manual generated backups.
        /// </summary>
        /// -----------------------------------------------------------------
        public String ManualGenBackupFullDir {
            get {
                return GetFullPathString(getXmlAttributeValue("buManTargetDir"));
            }
        }

        /// -----------------------------------------------------------------
        /// <summary>
        ///   The manual generate backup flag of the project.
        /// </summary>
        /// -----------------------------------------------------------------
        public Boolean HasManualGenBackup {
            get {
                // Manual backup counts as configured when the resolved target directory is
                // non-empty. A missing attribute passes through GetFullPathString unchanged and
                // gives false.
                String foreignPath = ManualGenBackupFullDir;
                return foreignPath != null && foreignPath.Length > 0;
            }
        }
        //---------------------------------------------------
        /// -----------------------------------------------------------------
        /// <summary>
        ///   The max main generation count of the project 
        ///   for generated backups.
        /// </summary>
        /// -----------------------------------------------------------------
        public int MaxMainGenCount {
            get { return GetBUGenCount("buMaxMainGenerations"); }
        }
        //---------------------------------------------------
        /// -----------------------------------------------------------------
        /// <summary>
        ///   The max sub generation count of the project 
        ///   for generated backups.
        /// </summary>
        /// -----------------------------------------------------------------
        public int MaxSubGenCount {
            get { return GetBUGenCount("buMaxSubGenerations"); }
        }
        //---------------------------------------------------
        /// -----------------------------------------------------------------
        /// <summary>
        ///   The max manual main generation count of the project 
        ///   for manual generated backups.
        /// </summary>
        /// -----------------------------------------------------------------
        public int MaxManualGenCount {
            get { return GetBUGenCount("buMaxManualGenerations"); }
        }
        //---------------------------------------------------
        /// -----------------------------------------------------------------
        /// <summary>
        ///   Helper method, regarding the int representation of a generation
        ///   count from xml.
        /// </summary>
        /// -----------------------------------------------------------------
        private int GetBUGenCount(String anXMLAttName) {
            // Maps the attribute to a count: missing or empty gives 0, 5 gives 5, and text that is
            // not a number, e.g. abc, gives -1. CheckBackupType treats both 0 and -1 as out of
            // range, while CheckBackupManConf treats only 0 as not configured.
            int maxGenAttVal     = 0;
            String maxGenAsString = getXmlAttributeValue(anXMLAttName);
            if (!string.IsNullOrEmpty(maxGenAsString)) {
                try {
                    maxGenAttVal = int.Parse(maxGenAsString);
                } catch (FormatException exc) {
                    CXWAUtil.L_Ignore(exc);
                    maxGenAttVal = -1;
                }
            }
            return maxGenAttVal;
        }
        //---------------------------------------------------
        /// -----------------------------------------------------------------
        /// <summary>
        ///   The flag stating, that the component accepts the DirtyState.
        /// </summary>
        /// -----------------------------------------------------------------
        public override Boolean HasDirtyState {
            get {return true;}
        }
        //---------------------------------------------------
        /// -----------------------------------------------------------------
        /// <summary>
        ///   flag, controlling the activation of the dirty marker
        /// </summary>
        /// -----------------------------------------------------------------
        public Boolean DirtyMarkerActiv {
            get {return dirtyMarkerActiv;} 
            set {dirtyMarkerActiv = value;}
        }
        //---------------------------------------------------
        /// -----------------------------------------------------------------
        /// <summary>
        ///   The last save time as string from the xml corresponding 
        ///   to the current locale.
        /// </summary>
        /// -----------------------------------------------------------------
        public String LastSaveTimeAsString {
            get {
                // Returns --- when the attribute is missing or does not parse as an XML date-time;
                // otherwise it returns the stored time, read as local time and formatted for the
                // current culture.
                String            lastSaveTimeAsString = "---";
                String buffer     = getXmlAttributeValue("lastmodificationdate");
                if (buffer != null && buffer.Length > 0) {
                    try {
                        DateTime lastSaveTime  = System.Xml.XmlConvert.ToDateTime(buffer, XmlDateTimeSerializationMode.Local);
                        lastSaveTimeAsString   = CXDateTime.FormatDateTimeForCurrCulture(lastSaveTime);
                    } catch (FormatException exc) {
                        CXWAUtil.L_Ignore(exc);
                    }
                }
                return lastSaveTimeAsString;
            }
        }
        //---------------------------------------------------
        /// -----------------------------------------------------------------
        /// <summary>
        ///   The memento holder of the project.<br/>
        /// </summary>
        /// -----------------------------------------------------------------
        public  CXMementoHolder MementoHolder {
            get {return mementoHolder;}
        }
        //---------------------------------------------------
        /// -----------------------------------------------------------------
        /// <summary>
        ///   All data files.
        /// </summary>
        /// -----------------------------------------------------------------
        public DataFile[] DataFiles {
            get {
                // Collected anew on each read by a depth-first walk in child order, so the first
                // element is what GetDefaultDataFile returns. Data files inside a ProjectUnit are
                // not reached.
                ArrayList dataFileList = new ArrayList(5);
                GetAllDataFiles(this, dataFileList);
                DataFile[] retVal = (DataFile[]) dataFileList.ToArray(typeof(DataFile));
                return retVal;
            }
        }
        //---------------------------------------------------
        /// -----------------------------------------------------------------
        /// <summary>
        ///   All schema files.
        /// </summary>
        /// -----------------------------------------------------------------
        public SchemaFile[] SchemaFiles {
            get {
                // Collected anew on each read by the same depth-first walk; STNSchemaName and the
                // path-alias handlers iterate over the result.
                ArrayList schemaFileList = new ArrayList(5);
                GetAllSchemaFiles(this, schemaFileList);
                SchemaFile[] retVal = (SchemaFile[]) schemaFileList.ToArray(typeof(SchemaFile));
                return retVal;
            }
        }
        //---------------------------------------------------
        /// -----------------------------------------------------------------
        /// <summary>
        ///   Setting the flag of the project to a permanent setting of dirty.<br/>
        ///   In practice this only happens temporarily, 
        ///   before intializing a project properly from ProjHandler.CheckAccess.<br/>
        ///   As long as the flag is set, the DirtyState for the project is true and 
        ///   can not be changed, not even by saving the project.
        /// </summary>
        /// -----------------------------------------------------------------
        internal Boolean DirtyUntilSave {
            // A plain flag with no side effects of its own; it takes effect through CanSetDirty
            // and Save.
            get {return m_dirtyUntilSave;}
            set {m_dirtyUntilSave = value;}
        }
        //---------------------------------------------------
        /// -----------------------------------------------------------------
        /// <summary>
        ///   The flag stating, that the dirty state can be changed.
        /// </summary>
        /// -----------------------------------------------------------------
        protected override Boolean CanSetDirty {
            // Blocks changes of the dirty state while DirtyUntilSave is set.
            get {return !m_dirtyUntilSave;}
        }

        //---------------------------------------------------
        /// -----------------------------------------------------------------
        /// <summary>
        ///   The name of the (first) STN schema used in the project.
        /// </summary>
        /// -----------------------------------------------------------------
        public string STNSchemaName {
            get {
                // Takes the name attribute of the first schema file found by the depth-first walk;
                // null when there is none or the first entry is not a SchemaFile.
                String schemaName     = null;
                ArrayList schemaFileList = new ArrayList(5);
                GetAllSchemaFiles(this, schemaFileList);
                if (schemaFileList.Count > 0) {
                    SchemaFile schemaFile = schemaFileList[0] as SchemaFile;
                    if (schemaFile != null) schemaName = schemaFile.getXmlAttributeValue("name");
                }
                return schemaName;
            }
        }

        #endregion
        #region M E T H O D S

        /// -----------------------------------------------------------------
        /// <summary>
        ///   Gets all data files in this project for a given schema.<br/>
        /// </summary>
        /// <param name="aSchemaComp">
        ///   The the schema component.
        /// </param>
        /// -----------------------------------------------------------------
        public DataFile[] GetDataFilesFor(I_SchemaComponent aSchemaComp) {
            // Matches by reference against InnerSchemaComponent and returns an empty array when
            // nothing matches.
            ArrayList dataFileList = new ArrayList(5);
            foreach (DataFile dataFile in DataFiles) {
                if (dataFile.InnerSchemaComponent == aSchemaComp) dataFileList.Add(dataFile);
            }
            DataFile[] retVal = (DataFile[]) dataFileList.ToArray(typeof(DataFile));
            return retVal;
        }

        /// -----------------------------------------------------------------
        /// <summary>
        ///   Gets all existing data file components starting from the given component.<br/>
        ///   Depth search.
        /// </summary>
        /// <param name="aComp">
        ///   The start component.
        /// </param>
        /// <param name="aList">
        ///   The data file component list.
        /// </param>
        /// -----------------------------------------------------------------
        internal static void GetAllDataFiles(Component aComp, ArrayList aList) {
            // Recursion stops at two kinds of node: a DataFile is collected and not descended
            // into, and any other ProjectUnit is skipped entirely. Every other component is
            // searched through its children.
            foreach (Component component in aComp.L_Components) {
                DataFile dataFile = component as DataFile;
                if (dataFile != null) { aList.Add(dataFile);
                } else {
                    ProjectUnit projectUnit = component as ProjectUnit;
                    if (projectUnit == null) GetAllDataFiles(component, aList);
                }
            }
        }

        /// -----------------------------------------------------------------
        /// <summary>
        ///   Gets all existing schema components starting from the given component.<br/>
        ///   Depth search.
        /// </summary>
        /// <param name="aComp">
        ///   The start component.
        /// </param>
        /// <param name="aList">
        ///   The schema component list.
        /// </param>
        /// -----------------------------------------------------------------
        private static void GetAllSchemaFiles(Component aComp, ArrayList aList) {
            // Same walk as GetAllDataFiles, collecting SchemaFile nodes and skipping other
            // ProjectUnit nodes with everything below them.
            foreach (Component component in aComp.L_Components) {
                SchemaFile schemaFile = component as SchemaFile;
                if (schemaFile != null) { aList.Add(schemaFile);
                } else {
                    ProjectUnit projectUnit = component as ProjectUnit;
                    if (projectUnit == null) GetAllSchemaFiles(component, aList);
                }
            }
        }



        /// -----------------------------------------------------------------
        /// <summary>
        ///   Gets the next free file name in the project directory.<br/>
        ///   This is proposed file Uri (project relative) for a new component.
        /// </summary>
        /// <param name="aFilePath">The desired file name.</param>
        /// -----------------------------------------------------------------
        internal String GetNextFreeFileName(String aFilePath) {
            // The desired name is reduced to its full path without a counter, e.g. Data_2.xml
            // becomes <project>/Data.xml, and every counter already used by project files with
            // that base is collected. The loop takes the lowest counter from 0 to count-1 that is
            // not in use: with {0, 2} it picks 1; with {0, 1} nothing is free, so the counter
            // becomes the count, 2. An empty list yields 0 through the same fallback.
            String fullNameExCnt   = GetFullFileNameExCnt(aFilePath);
            ArrayList reservedCnts = GetAllReservedFileCounters(fullNameExCnt);
            int fileCounter        = -1;
            for (int i = 0; i < reservedCnts.Count; i++) {
                Boolean isReserved = false;
                foreach (int reservedCnt in reservedCnts) {
                    if (i == reservedCnt) {
                        isReserved = true;
                        break;
                    }
                }
                if (!isReserved) {
                    fileCounter = i; 
                    break;
                }
            }
            if (fileCounter < 0) fileCounter = reservedCnts.Count;

            // The relative input keeps its folder part; its extension and any existing counter are
            // cut off and the new counter appended. Data_2.xml with counter 1 gives Data_1.xml,
            // Schema.xsd gives Schema_0.xsd when nothing is used, and My_Data.xml gives
            // My_Data_0.xml because Data is not a counter.
            FileInfo fi            = new FileInfo(fullNameExCnt);
            String extension       = fi.Extension;
            String freeFileUri     = aFilePath.Substring(0, aFilePath.Length - extension.Length);
            int cntLength          = GetFileCounterExExtLength(freeFileUri);
            if (cntLength > 0) freeFileUri = freeFileUri.Substring(0, freeFileUri.Length - cntLength);
            freeFileUri            = freeFileUri + "_" + fileCounter.ToString() + extension;
            return freeFileUri;
        }

        /// -----------------------------------------------------------------
        /// <summary>
        ///   Gets all used versions of a given file name without file counter.
        /// </summary>
        /// <param name="aFullFilePathExCnt">The file uri, without auto add file counter.</param>
        /// -----------------------------------------------------------------
        private ArrayList GetAllReservedFileCounters(String aFullFilePathExCnt) {
            // Walks all children of the project and collects counters into one list; duplicate
            // counters are kept.
            ArrayList     reservedCnts = new ArrayList();
            foreach (Component child in L_Components) GetAllReservedFileCounters(aFullFilePathExCnt, child, reservedCnts);
            return reservedCnts;
        }

        /// -----------------------------------------------------------------
        /// <summary>
        ///   Gets all reserved file counters.
        /// </summary>
        /// <param name="aFullFilePathExCnt">The file uri, without auto add file counter.</param>
        /// -----------------------------------------------------------------
        private void GetAllReservedFileCounters(String aFullFilePathExCnt, Component aComp, ArrayList aList) {
            // Only UnitFile nodes are matched, and their children are not searched. Every other
            // node, ProjectUnit included, is descended into.
            UnitFile unitFile = aComp as UnitFile;
            if (unitFile != null) {
                AddReservedFileCounter(aFullFilePathExCnt, unitFile, aList);
            } else {
                foreach (Component child in aComp.L_Components) GetAllReservedFileCounters(aFullFilePathExCnt, child, aList);
            }
        }

        /// -----------------------------------------------------------------
        /// <summary>
        ///   Adds the file counter of the given project file to the list,
        ///   if the file matches the given file name without file counter.
        /// </summary>
        /// <param name="aFullFilePathExCnt">The file uri, without auto add file counter.</param>
        /// -----------------------------------------------------------------
        private void AddReservedFileCounter(String aFullFilePathExCnt, UnitFile aProjectFile, ArrayList aList) {
            // The file's DataUri is resolved against the project path and compared
            // case-sensitively by its counter-free full name. Data_3.xml matches the base Data.xml
            // and contributes 3; Data.xml itself has no counter and contributes nothing.
            String fileUri     = System.IO.Path.Combine(this.Path, aProjectFile.DataUri);
            String fullNameExCnt = GetFullFileNameExCnt(fileUri);
            if (aFullFilePathExCnt.Equals(fullNameExCnt)) {
                int fileCounter    = GetFileCounterWExt(fileUri);
                if (fileCounter >= 0) aList.Add(fileCounter);
            }
        }

        /// -----------------------------------------------------------------
        /// <summary>
        ///   Gets full file uri of a file name without automatic add file counter.
        /// </summary>
        /// <param name="aFullFileName">The desired full file uri.</param>
        /// -----------------------------------------------------------------
        private String GetFullFileNameExCnt(String aFullFileName) {
            // Resolves the name against Path, then drops a trailing _number before the extension.
            // Data_3.xml becomes <project>/Data.xml, while My_Data.xml stays as it is because Data
            // does not parse as a number. The extension is kept.
            String fullProjectFilePath = System.IO.Path.Combine(this.Path, aFullFileName);
            FileInfo fi            = new FileInfo(fullProjectFilePath);
            String extension       = fi.Extension;

            String fullFileNameExCnt = fi.FullName.Substring(0, fi.FullName.Length - extension.Length);
            int fileCounter        = GetFileCounterExExt(fullFileNameExCnt);
            if (fileCounter >= 0) {
                int fileCounterPos     = fullFileNameExCnt.LastIndexOf('_');
                fullFileNameExCnt        = fullFileNameExCnt.Substring(0, fileCounterPos);
                }
            String fullFileNameWOExt = fullFileNameExCnt + extension; 
            return fullFileNameWOExt;
        }

        /// -----------------------------------------------------------------
        /// <summary>
        ///   Gets the file counter of the given file name.
        ///   The file name has the file counter in the extension,
        ///   like <i>SomeFileName_3.xsd</i>.<br/>
        ///   If file counter parsing does not work, -1 is returned.
        /// </summary>
        /// <param name="aFileNameWithExt">
        ///   The file name with extension.
        /// </param>
        /// -----------------------------------------------------------------
        private int GetFileCounterWExt(String aFileNameWithExt) {
            // Strips the extension and reads the counter from the rest; -1 when there is none.
            FileInfo fi            = new FileInfo(aFileNameWithExt);
            String extension       = fi.Extension;
            String fileNameWOExt   = fi.FullName.Substring(0, fi.FullName.Length - extension.Length);
            return GetFileCounterExExt(fileNameWOExt);
        }

        /// -----------------------------------------------------------------
        /// <summary>
        ///   Gets the file counter of the given file name.
        ///   The file name has the file counter in the file base name,
        ///   after excluding the extension of the file,
        ///   like <i>SomeFileName_3</i>.<br/>
        ///   If file counter parsing does not work, -1 is returned.
        /// </summary>
        /// <param name="aFileNameWithoutExt">
        ///   The file name without extension.
        /// </param>
        /// -----------------------------------------------------------------
        private int GetFileCounterExExt(String aFileNameWithoutExt) {
            // The underscore must not be the first character, must have text after it and must not
            // be followed by a directory separator; int.Parse then decides. Data_3 gives 3, while
            // Data_, _3 and Data_x give -1, the last after its parse failure is ignored.
            int fileCounter        = -1;
            int underscorePos      = aFileNameWithoutExt.LastIndexOf('_');
            //---  check for backslash is necessary to not misinterpret 
            //     directory borders as a file counder postfix  - 
            int backslPos1         = aFileNameWithoutExt.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
            int backslPos2         = aFileNameWithoutExt.LastIndexOf(System.IO.Path.AltDirectorySeparatorChar);
            int backslPos          = Math.Max(backslPos1, backslPos2);
 
            if (underscorePos > 0 && underscorePos < (aFileNameWithoutExt.Length - 1) 
                && backslPos < underscorePos) {
                String fileCounterString = aFileNameWithoutExt.Substring(underscorePos + 1);
                try {
                    fileCounter    = int.Parse(fileCounterString);
                 } catch (Exception xcpt) {
                    CXWAUtil.L_Ignore(xcpt);
                }
            }
            return fileCounter;
        }


        /// -----------------------------------------------------------------
        /// <summary>
        ///   Gets the file name length of the file counter of the 
        ///   given file name.<br/>
        ///   The file name has the file counter in the file base name,
        ///   after excluding the extension of the file,
        ///   like <i>SomeFileName_3</i>.<br/>
        ///   If the file counter does no exist, -1 is returned.
        /// </summary>
        /// <param name="aFileNameWithoutExt">
        ///   The file name without extension.
        /// </param>
        /// -----------------------------------------------------------------
        private int GetFileCounterExExtLength(String aFileNameWithoutExt) {
            int nameLength         = -1;
            int underscorePos      = aFileNameWithoutExt.LastIndexOf('_');
            // Only a trailing counter accepted by GetFileCounterExExt is measured, so for "Data_2"
            // it returns 2 (the underscore plus the digit). That length is what GetNextFreeFileName
            // strips off.
            if (underscorePos > 0 && GetFileCounterExExt(aFileNameWithoutExt) >= 0) {
                nameLength         = aFileNameWithoutExt.Length - underscorePos;
            }
            return nameLength;
        }
        #endregion


        #region P R O P E R T Y  C H A N G E  V A L I D A T I O N
        /// -----------------------------------------------------------------
        /// <summary>
        ///   Called before a property change.<br/>
        ///   The new value will be validated. Throws Exceptions for wrong values.
        /// </summary>
        /// <returns>returns, if the change shall be carried out.<br/>
        ///          Overriders must check the return value from base.
        /// </returns>
        /// <param name="aMemberSpec">
        ///   General identifyer for the property (not null).
        /// </param>
        /// <param name="oldValue">
        ///   The cuttent value.
        /// </param>
        /// <param name="newValue">
        ///   The value to be set in case of success.
        ///   Maybe null.
        /// </param>
        /// -----------------------------------------------------------------
        protected override Boolean BeforePropertyChanged(GenMemberSpec aMemberSpec, object oldValue, object newValue) {
            // The base decides first, and the project's own checks run only if it allows the
            // change. The name member may rename the directory, the three backup target attributes
            // are checked as backup folders, and every other member keeps the base result.
            Boolean willChange = base.BeforePropertyChanged(aMemberSpec, oldValue, newValue);
            if (willChange) {
                switch (aMemberSpec.Name) {
                    case "name":
                        willChange     = BeforeNameChanged((string) oldValue, (string) newValue); 
                        break;
                    case "buAutoMainTargetDir":
                    case "buAutoSubTargetDir":
                    case "buManTargetDir":
                        willChange     = BeforeBackupTargetDirChanged((string) oldValue, (string) newValue); 
                        break;
                }
            }
            return willChange;
        }
        /// -----------------------------------------------------------------
        /// <summary>
        ///   Called before the name changes.<br/>
        ///   The new value will be validated. Throws Exceptions for wrong values.
        ///   Consumes the signal for a changed project name.
        /// </summary>
        /// <returns>returns, if the change shall be carried out.</returns>
        /// <param name="anOldVal">
        ///   The cuttent value.
        /// </param>
        /// <param name="aNewVal">
        ///   The value to be set in case of success.
        ///   Maybe null.
        /// </param>
        /// -----------------------------------------------------------------
        private Boolean BeforeNameChanged(String anOldVal, String aNewVal) {
            // Acts only when both names are non-empty and differ. The project directory is then
            // moved to a sibling with the new name, e.g. X/Projects/Alpha to X/Projects/Beta. If
            // either name is empty or both are equal, nothing is moved, and the change is refused
            // only when the new name is empty.
            Boolean         doChange        = true;  
            if (!string.IsNullOrEmpty(anOldVal) 
                && !string.IsNullOrEmpty(aNewVal) 
                && !anOldVal.Equals(aNewVal)) {
                //---  L i n k  ---
                List<I_LinkWin> modalLinks     = AppConnector.Inst.EnsureLinkClosed(null);

                // The windows returned by EnsureLinkClosed are handed back to
                // EnsureDevStateAfterFileOperation once the move has succeeded. An existing
                // sibling with the new name stops the rename with PropChaException before anything
                // is touched.
                String oldPath         = Path;
                StringBuilder newPath  = new StringBuilder();
                newPath.Append(System.IO.Path.GetDirectoryName(oldPath));
                newPath.Append(System.IO.Path.DirectorySeparatorChar);
                newPath.Append(aNewVal);
                if (System.IO.Directory.Exists(newPath.ToString())) throw new PropChaException(
                  CXResMan.RM.GetString("msgProjNameExistsM"),
                  CXResMan.RM.GetString("msgProjNameExistsH"),
                  new CXHelpAttribute("hdlgErrProjNameExists")
                );
                try {
                    // The current directory is first switched to the application's startup folder,
                    // so the project directory, which getProject made current, is not the
                    // process's working folder while it is moved.
                    Directory.SetCurrentDirectory(System.Windows.Forms.Application.StartupPath);
                    //---  c l o s e  c o n c u r r e n c y  c o n t r o l  f i l e  ---
                    //---  to be able to use Directory.Move  ---------------------------
                    try {
                        m_concCtlFile.Close();
                        m_concCtlFile.Dispose();
                    } catch (Exception exc) {
                        CXWAUtil.L_Ignore(exc);
                    }
                    Directory.Move(oldPath, newPath.ToString());
                    // Undo recording is off while Path is set, so the new path does not become an
                    // undo step. GetFullProjectAccess then reopens the control file at the new
                    // location, and the previous Enabled value is restored afterwards.
                    bool buffer      = mementoHolder.Enabled;
                    mementoHolder.Enabled = false;
                    this.Path       = newPath.ToString();
                    GetFullProjectAccess();
                    mementoHolder.Enabled = buffer;
                    Directory.SetCurrentDirectory(newPath.ToString());

                    //--- L i n k ---
                    AppConnector.Inst.EnsureDevStateAfterFileOperation(modalLinks);

                } catch (Exception e) {
                    // On any failure the lock is taken again at the current Path, which still
                    // names the old directory if the move itself failed. The error is rethrown as
                    // SysException with the original message, and errors during this recovery are
                    // ignored.
                    try {
                        GetFullProjectAccess();
                        Directory.SetCurrentDirectory(Path);
                    } catch (Exception exc) {
                        CXWAUtil.L_Ignore(exc);
                    }
                    throw new SysException(e.Message);
                }
            } else {
                if (string.IsNullOrEmpty(aNewVal)) doChange = false;
            }     
            return doChange;
        }

        /// -----------------------------------------------------------------
        /// <summary>
        ///   Called before a backup target dir  changes.<br/> 
        /// </summary>
        /// <returns>returns, if the change shall be carried out.</returns>
        /// <param name="anOldValue">
        ///   The cuttent value.
        /// </param>
        /// <param name="aNewValue">
        ///   The value to be set in case of success.
        ///   Maybe null.
        /// </param>
        /// -----------------------------------------------------------------
        private Boolean BeforeBackupTargetDirChanged(String anOldValue, String aNewValue) {
            // Checks run only while the memento holder is enabled and the new value is non-empty.
            // The value is resolved through GetFullPathString, so alias and relative forms are
            // checked as full paths. A refused folder throws from IsAdmittedBackupDir; otherwise
            // the change goes ahead.
            Boolean doChange        = true;
            if (mementoHolder.Enabled && !string.IsNullOrEmpty(aNewValue)) {
                String fullPath = GetFullPathString(aNewValue);
                IsAdmittedBackupDir(Path, fullPath, this);
            } 
            return doChange;
        }
        #endregion


        #region S A V E   

        public void Save() {
            // Read-only projects are refused, with separate wording for backups and for other
            // read-only cases.
            if (m_isReadOnly) {
                String message = "";
                if (IsBackup) message = CXResMan.RM.GetString("msgErrProjNoSaveIsBUH");
                else message = CXResMan.RM.GetString("msgErrProjNoSaveReadOnlyH");
                throw new CXStnException(message);
            }

            // Queued deletions run first, and the queue is emptied before the project XML is
            // written; only files that still exist are deleted.
            foreach (String fileUri in m_filesForDeletion)  {
                FileInfo fi = new FileInfo(fileUri);
                if (fi.Exists) fi.Delete();
            }
            m_filesForDeletion.Clear();

            // PersistData runs before the project file itself is written.
            PersistData();

            //---  since our project component holds the path in the 
            //     attributes, we put it by side  ---------------------
            String path = Path;
            // Name and path are taken out of the document with the raw setters for the duration of
            // the write, so the saved file carries neither; getProject derives both from the file
            // location on load.
            String name = Name;
            rawSetXmlAttributeValue("path", null);
            rawSetXmlAttributeValue("name", null);
            //---  mark project as being saved now  -------------------
            mementoHolder.Enabled        = false;
            // The save stamp, the local time in XML date-time form and the user name, is written
            // with undo recording off, so it does not become an undo step.
            setXmlAttributeValue("lastmodificationdate", 
                                     System.Xml.XmlConvert.ToString(DateTime.Now, XmlDateTimeSerializationMode.Local));
            setXmlAttributeValue("lastmodifier",     
                                     System.Windows.Forms.SystemInformation.UserName);
            mementoHolder.Enabled        = true;

            //---  save project by writing the xml  -------------------
            String destFile = GetFullProjectFilePath(path);
            XmlTextWriter xmlWriter = null;
            try {
                // Written as indented UTF-8 into the default project file under the saved path.
                // The finally block restores name and path even when writing fails.
                xmlWriter    = new XmlTextWriter(destFile, Encoding.UTF8);
                xmlWriter.Formatting = Formatting.Indented;
                this.xmlData.XmlData.Save(xmlWriter);

            } finally {
                if (xmlWriter    != null) xmlWriter.Close();
                //---  get path back into project component  - - - - - - - - - 
                rawSetXmlAttributeValue("path", path);
                rawSetXmlAttributeValue("name", name);
            }
            //---  control dirty state  -------------------------------
            if (dirtyMarkerActiv) {
                // The project is marked clean only when dirty tracking is active: DirtyUntilSave
                // is cleared, Dirty is reset and every DirtyStepRequest marker is removed from the
                // memento holder.
                m_dirtyUntilSave    = false;
                Dirty               = false; 
                MementoHolder.RemoveAllStepMarkers(typeof(DirtyStepRequest));
            }
        }

        #endregion

        #region PROJ+++ORG

        /// -----------------------------------------------------------------
        /// <summary>
        ///   Retrieves associated P R O J E C T O R G A N I S A T I O N  
        ///   component.
        /// </summary>
        /// -----------------------------------------------------------------
        private Component ProjOrgComp {
            get {
                // The first direct child whose local name is projectOrg; the namespace is not
                // compared. Null when there is none.
                Component projOrgComp = null;
                foreach (Component comp in L_Components) {
                    if (comp.XmlElementLocalName.Equals(STN_ELNAME_PROJORG)) {
                        projOrgComp = comp;
                        break;
                    }
                }
                return projOrgComp;
            }
        }

        /// -----------------------------------------------------------------
        /// <summary>
        ///   Retrieves the comp with the given name<br/>
        ///   associated with the P R O J E C T O R G A N I S A T I O N  component.
        /// </summary>
        /// -----------------------------------------------------------------
        private Component GetProjOrgSubComp(String aName) {
            // The first direct child of projectOrg with the given local name; null when projectOrg
            // or the child is missing.
            Component retVal = null;
            Component projOrgComp = ProjOrgComp;
            if (projOrgComp != null) {
                foreach (Component comp in projOrgComp.L_Components) {
                    if (comp.XmlElementLocalName.Equals(aName)) {
                        retVal = comp;
                        break;
                    }
                }
            }
            return retVal;
        }
        #endregion


        #region PROJ+++ORG.PROJ+++COLORS

        internal String[] ProjColors {
            get {
                // One entry per child of the colors list, in child order and including empty
                // values; an empty array when there is no list.
                Component projColorsComp  = ProjColorsComp;
                if (projColorsComp == null) {
                    return new String[0];
                } else {
                    String[] colors = new string[projColorsComp.L_Components.Count];
                    for (int i = 0; i < projColorsComp.L_Components.Count; i++) 
                        colors[i] = projColorsComp.L_Components[i].getXmlValue();
                    return colors;
                }
            }
        }


        private bool innerAddCustomColor(String aColor) {
            // All changes are recorded as one memento step between StartRecording and
            // StopRecording. EditNewComponentInEditor is switched off for the duration and set
            // back to true in finally, whatever its value was before. A missing colors list is
            // first created through the command that projectOrg offers.
            MementoHolder.StartRecording(this);
            ProjHandler.Inst.EditNewComponentInEditor = false;
            bool retVal = false;
            try {
                Component projColorsComp  = ProjColorsComp;
                if (projColorsComp == null) {
                    NewComponent cmd = GetCreateColorsCompCmd();
                    if (cmd != null) cmd.perform();
                    projColorsComp = ProjColorsComp;
                }
                if (projColorsComp != null) {
                    // An existing child with an empty value is reused before a new one is
                    // appended, so new colors fill the gaps left by cleared entries.
                    foreach (Component comp in projColorsComp.L_Components) {
                        //---  try to find an empty component  ----------
                        String colVal    = comp.getXmlValue();
                        if (colVal == null || colVal.Length == 0) {
                            comp.setXmlValue(aColor);
                            retVal = true;
                            break;
                        }
                    }

                    // The result stays false when no list could be created or AppendNewComponent
                    // returned null.
                    if (!retVal) {
                        //---  no empty comp found, create a new one  ---
                        Component newComp = projColorsComp.AppendNewComponent();
                        if (newComp != null) {
                            newComp.setXmlValue(aColor);
                            retVal = true;
                        }
                    }
                }
            } finally {
                ProjHandler.Inst.EditNewComponentInEditor = true;
                MementoHolder.StopRecording(this);
            }
            return retVal;
        }

        private NewComponent GetCreateColorsCompCmd() {
            // Null when there is no projectOrg; otherwise it is whatever command projectOrg
            // returns for a projectColors child.
            NewComponent retVal = null;
            Component projOrgComp = ProjOrgComp;
            if (projOrgComp != null) retVal = projOrgComp.GetNewCompCmd(STN_ELNAME_PROJCOLORS);
            return retVal;            
        }


        private Component ProjColorsComp {
            get {
                return GetProjOrgSubComp(STN_ELNAME_PROJCOLORS);
            }
        }
    
        /// -----------------------------------------------------------------
        /// <summary>
        ///   Event for changes of P R O J E C T C O L O R S.
        /// </summary>
        /// -----------------------------------------------------------------
        public event EventHandler ProjectColorsChangedEvent;
        //---------------------------------------------------
        /// -----------------------------------------------------------------
        /// <summary>
        ///   Event handler for changes of P R O J E C T C O L O R S.
        /// </summary>
        /// -----------------------------------------------------------------
        private void OnProjectColorChanged(EventArgs e) {
            // Raised for additions, removals and value changes of the colors list or of a single
            // color.
            if (ProjectColorsChangedEvent != null) ProjectColorsChangedEvent(this, e);
        }
        #endregion


        #region PROJ+++ORG.PROJ+++PATHALIASES
        //---------------------------------------------------
        internal void ClearPathAliasNameCache() {
            // Emptying the cache makes the next lookup rebuild it from the current alias
            // components.
            m_pathAliasValCache.Clear();
        }
        //---------------------------------------------------
        internal String GetFullPathString(String aPath) {
            return InnerGetFullPathString(aPath, false);
        }
        //---------------------------------------------------
        internal String GetFullPathDisplayString(String aPath) {
            return InnerGetFullPathString(aPath, true);
        }
        //---------------------------------------------------
        private String InnerGetFullPathString(String aPath, Boolean forDisplay) {
            // Null or empty input is returned as it is. For <id>rest with alias 2 set to
            // D:\Backups, <2>\sub\x resolves to D:\Backups\sub\x; the leading separator of rest is
            // dropped because Path.Combine would otherwise return the rooted rest alone. For
            // display it gives <D:\Backups>\sub\x. Without a closing > the input is returned
            // unchanged, and any other path is combined with the project path.
            String retVal            = aPath;
            if (!string.IsNullOrEmpty(aPath)) {
                String absPath       = aPath;
                if (aPath[0] == '<') {
                    int pos             = aPath.IndexOf('>', 1);
                    if (pos >= 0) {
                        String aliasID         = aPath.Substring(1, pos - 1);
                        String aliasPathName   = GetPathAliasPathName(aliasID);
                        int restPos         = pos + 1;
                        String restPath     = "";
                        if (aPath.Length > restPos) restPath = aPath.Substring(restPos);
                        StringBuilder sb    = new StringBuilder();
                        if (forDisplay) {
                            sb.Append('<');
                            sb.Append(aliasPathName);
                            sb.Append('>');
                            sb.Append(restPath);
                            absPath         = sb.ToString();
                        } else {
                            if (CXIOUtils.PathStartsWithDirSeparator(restPath)) {
                                restPath    = restPath.Substring(1);
                            }
                            absPath         = System.IO.Path.Combine(aliasPathName, restPath);
                        }
                    }
                } else {
                    absPath             = CXIOUtils.CombinePaths(this.Path, absPath);
                }
                retVal  = absPath;
            }
            return retVal;
        }
        //--- if possible, shorten a path with <aliasID>-notation  ---
        internal string GetAbbreviatedPathString(string aPath) {
            // The reverse of GetFullPathString. A path under the project directory becomes a dot
            // plus the rest: X/Alpha/data/x.xml with project X/Alpha gives ./data/x.xml. A
            // trailing separator is removed from the project path first, so the cut falls just
            // before the separator. With no match the input is returned unchanged.
            String retVal            = aPath;
            if (!string.IsNullOrEmpty(aPath)) {            
                String projPath      = this.Path;
                //--- normalize projPath  ---------------------------------
                if (CXIOUtils.PathEndsWithDirSeparator(projPath)) {
                    projPath         = projPath.Substring(0, projPath.Length - 1);
                }
                if (CXIOUtils.IsPathASubPathOf(aPath, projPath, true)) {
                    retVal           = "." + aPath.Substring(projPath.Length);
                } else {
                    if (m_pathAliasValCache.Count == 0) FillPathAliasValCache();

                    // Otherwise the cached alias entries are visited in the dictionary's
                    // enumeration order; the first whose path contains the input gives <id> plus
                    // the rest.
                    foreach (PathAliasEntry entry in m_pathAliasValCache.Values) {
                        if (!string.IsNullOrEmpty(entry.Path) 
                            && CXIOUtils.IsPathASubPathOf(aPath, entry.Path, true)) {
                                retVal         = "<" + entry.ID + ">" + aPath.Substring(entry.Path.Length);
                            break;
                        }
                    }
                }
            }
            return retVal;
        }

        internal String GetTranslatedPathDisplayString(String aPath, Boolean withInternalID) {
            // Replaces the alias id inside the brackets with its display name. With id 3 named
            // Docs, <3>/x gives <3:Docs>/x when withInternalID is set and <Docs>/x otherwise; an
            // id without a display name stays <3>/x. Other paths are returned unchanged.
            String retVal            = aPath;
            if (!string.IsNullOrEmpty(aPath) && aPath[0] == '<') {
                int pos              = aPath.IndexOf('>', 1);
                if (pos >= 0) {
                    String aliasID         = aPath.Substring(1, pos - 1);
                    String aliasDispName   = GetPathAliasDisplayName(aliasID);
                    StringBuilder sb       = new StringBuilder(); 
                    sb.Append('<'); 
                    if (string.IsNullOrEmpty(aliasDispName)) {
                        sb.Append(aliasID);
                    } else {
                        if (withInternalID) {
                            sb.Append(aliasID); 
                            sb.Append(':');
                        }
                        sb.Append(aliasDispName);
                    } 
                    sb.Append('>');
                    int restPos        = pos + 1;
                    if (aPath.Length > restPos) sb.Append(aPath.Substring(restPos));
                    retVal             = sb.ToString();
                }
            } 
            return retVal;
        }


        /// -----------------------------------------------------------------
        /// <summary>
        ///   Gets the path alias display name for local translation.
        ///   Uses internal cache.
        /// </summary>
        /// -----------------------------------------------------------------
        private String GetPathAliasDisplayName(String anID) {
            return GetPathAliasValue(anID, true);
        }

        private String GetPathAliasPathName(String anID) {
            return GetPathAliasValue(anID, false);
        }

        private String GetPathAliasValue(String anID, Boolean getDisplayName) {
            String retVal          = null;
            // Fills the cache on first use, and an unknown id gives null. With no alias components
            // the cache stays empty, so each call tries to fill it again.
            if (m_pathAliasValCache.Count == 0) {
                FillPathAliasValCache();
            }
            PathAliasEntry entry   = null;
            if (m_pathAliasValCache.TryGetValue(anID, out entry)) {
                if (getDisplayName) {
                    retVal = entry.DisplayName; 
                } else {
                    retVal = entry.Path; 
                }
            }
            return retVal;
        }

        private void FillPathAliasValCache() {
            // Reads each PathAliasCmp child: the id from the id attribute, the display name from
            // translID run through the project globalizer (the raw translID when no translation
            // exists), and the path from the element value. Dictionary.Add throws on a repeated
            // id, so ids must be unique; OnPathAliasAdded keeps them unique for additions made
            // while recording is enabled.
            Component projPathAliasesComp  = ProjPathAliasesComp;
            if (projPathAliasesComp != null) {
                foreach (Component comp in ProjPathAliasesComp.L_Components) {
                    PathAliasCmp pathAliasCmp  = comp as PathAliasCmp;
                    if (pathAliasCmp != null) {
                        String id          = pathAliasCmp.getXmlAttributeValue("id");
                        String defName     = pathAliasCmp.getXmlAttributeValue("translID");
                        String path        = pathAliasCmp.getXmlValue();
                        //--- check for a translation  -----------------------------
                        if (!string.IsNullOrEmpty(defName)) {
                            String transName  = ProjHandler.Inst.ProjectGlobalizer.GetTranslation(defName);   
                            if (!string.IsNullOrEmpty(transName)) defName = transName;
                        }
                        PathAliasEntry entry = new PathAliasEntry(id, defName, path);
                        m_pathAliasValCache.Add(id, entry);
                    }
                }
            }
        }

        private Component ProjPathAliasesComp {
            get {
                return GetProjOrgSubComp(STN_ELNAME_PATHALIASES);
            }
        }

        private String GetNextAvailProjPathAliasID(PathAliasCmp anExcPCmp) {
            // Returns the lowest id from 1 to 999 that no other alias uses, the given component
            // not counting: with ids 1, 2 and 4 present it returns 3. Empty ids stay 0 and never
            // match. Without an alias list it returns 1, and if every id from 1 to 999 is taken,
            // found ends at 0 and 0 is returned.
            String id            = "1";
            Component comp   = ProjPathAliasesComp;
            if (comp != null) {
                ComponentCollection children     = comp.L_Components;
                int[] idCounter      = new int[children.Count];
                for (int i = 0; i < idCounter.Length; i++) {
                    if (children[i] != anExcPCmp) {
                        String value     = children[i].getXmlAttributeValue("id");
                        if (!string.IsNullOrEmpty(value)) idCounter[i]= int.Parse(value); 
                    }
                }
                //---  search the lowest id, starting at 1, 
                //     which is not yet used  - - - - - - - - - - - - - - - - - - -
                int found = 0;
                for (int i = 1; i < 1000; i++) {
                    found          = i;
                    for (int j = 0; j < idCounter.Length; j++) {
                        if (idCounter[j] == found) {
                            found  = 0;
                            break;
                        }
                    }  
                    if (found > 0) {
                        break;
                    } 
                }
                id = found.ToString();
            }
            return id;
        }

        private Boolean HasValidProjPathAliasID(PathAliasCmp aPCmp) {
            // False when the id is empty or another alias has the same id text; true when there is
            // no alias list at all.
            Boolean retVal        = true;
            Component comp     = ProjPathAliasesComp;
            if (comp != null) {
                String value      = aPCmp.getXmlAttributeValue("id");
                if (string.IsNullOrEmpty(value)) {
                    retVal        = false;
                } else {
                    ComponentCollection children      = comp.L_Components;
                    for (int i = 0; i < children.Count; i++) {
                        if (children[i] != aPCmp) {
                            String cmpValue   = children[i].getXmlAttributeValue("id");
                            if (cmpValue == value) {
                                retVal = false;
                                break;
                            }
                        }
                    }
                } 
            }
            return retVal;        
        }

        private Boolean HasValidProjPathAliasValue(PathAliasCmp aPCmp) {
            return IsValidProjPathAliasValue(aPCmp, aPCmp.getXmlValue());
        }


        internal Boolean IsValidProjPathAliasValue(PathAliasCmp aPCmp, String aValue) {
            // An empty value is accepted. Otherwise it is refused when it lies under another
            // alias's path or another alias's path lies under it, as judged by IsPathASubPathOf,
            // so D:\Data and D:\Data\Sub cannot both be alias paths.
            Boolean retVal        = true;
            Component comp     = ProjPathAliasesComp;
            if (comp != null) {
                if (!string.IsNullOrEmpty(aValue)) {
                    ComponentCollection children      = comp.L_Components;
                    for (int i = 0; i < children.Count; i++) {
                        if (children[i] != aPCmp) {
                            String cmpValue   = children[i].getXmlValue();
                            if (cmpValue != null) {
                                if ( CXIOUtils.IsPathASubPathOf(cmpValue, aValue, true)
                                    || CXIOUtils.IsPathASubPathOf(aValue, cmpValue, true)) {
                                    retVal = false;
                                    break;
                                }
                            }
                        }
                    }                    
                } 
            }
            return retVal;        
        }
        //---------------------------------------------------
        private void OnPathAliasListAdded(Component aCmp) {
            try {
                // A whole alias list added at once is processed alias by alias, inside one
                // recording step when recording is enabled.
                if (mementoHolder.Enabled) mementoHolder.StartRecording(this);

                foreach (Component comp in aCmp.L_Components) OnPathAliasAdded(comp);
            } finally {
                if (mementoHolder.Enabled) mementoHolder.StopRecording(this);
            }
        }

        private void OnPathAliasAdded(Component aCmp) {
            // While the memento holder is enabled, a missing or duplicate id is replaced with the
            // next free one, and a path that nests with another alias is emptied, both through raw
            // setters; while it is disabled, the alias is taken as it is. Every schema file's
            // DataSchema is then told the new value with an old value of null, and
            // SyncPathsWithAlias runs only for a non-empty value with recording enabled.
            PathAliasCmp pathAliasCmp  = aCmp as PathAliasCmp;
            if (pathAliasCmp != null) {
                String id              = pathAliasCmp.getXmlAttributeValue("id");
                if (mementoHolder.Enabled) {
                    if (!HasValidProjPathAliasID(pathAliasCmp)) {
                        id             = GetNextAvailProjPathAliasID(pathAliasCmp);
                        pathAliasCmp.rawSetXmlAttributeValue("id", id);
                    }
                    if (!HasValidProjPathAliasValue(pathAliasCmp)) {
                        pathAliasCmp.RawSetXmlValue("");
                    }
                }
                String newVal          = pathAliasCmp.getXmlValue();
                foreach (SchemaFile schemaFile in SchemaFiles) {
                    if (schemaFile.DataSchema != null) {
                        schemaFile.DataSchema.OnPathAliasChanges(id, null, newVal);
                    }
                }
                if (mementoHolder.Enabled && !string.IsNullOrEmpty(newVal)) {
                    pathAliasCmp.SyncPathsWithAlias(null, newVal);
                }
            } 
        }

        //---------------------------------------------------
        private void OnPathAliasListRemoved(Component aCmp) {
            try {
                // Mirrors the add case for a removed list, inside one recording step when
                // recording is enabled.
                if (mementoHolder.Enabled) mementoHolder.StartRecording(this);

                foreach (Component comp in aCmp.L_Components) OnPathAliasRemoved(comp);
            } finally {
                if (mementoHolder.Enabled) mementoHolder.StopRecording(this);
            }
        }

        private void OnPathAliasRemoved(Component aCmp) {
            PathAliasCmp pathAliasCmp  = aCmp as PathAliasCmp;
            if (pathAliasCmp != null) {
                // Schemas are told the old value with a new value of null. SyncPathsWithAlias runs
                // with the old value only when recording is enabled and the value is non-empty.
                String id              = pathAliasCmp.getXmlAttributeValue("id");
                String oldVal          = pathAliasCmp.getXmlValue();
                foreach (SchemaFile schemaFile in SchemaFiles) {
                    if (schemaFile.DataSchema != null) {
                        schemaFile.DataSchema.OnPathAliasChanges(id, oldVal, null);
                    }
                }
                if (mementoHolder.Enabled && !string.IsNullOrEmpty(oldVal)) {
                    pathAliasCmp.SyncPathsWithAlias(oldVal, null);
                }
            }
        }

        //---------------------------------------------------
        internal long GetNextComponentID() {
            // Pre-increments, so a fresh project hands out ids 1, 2, 3 and so on.
            m_idCounter++;
            return m_idCounter;
        }

        internal void ResetNextComponentID() {
            // Steps the counter back by one, so the next call hands out the last id again.
            m_idCounter--;
        }

        internal void SetMaxComponentID(long aComponentID) {
            // Raises the counter to at least the given id and never lowers it: a counter of 5 with
            // 12 gives 12, with 3 it stays 5; the next id then follows the highest value seen.
            m_idCounter = Math.Max(m_idCounter, aComponentID);
        }

        internal void AssignCmpIDs() {
            AssignNewCmpID(this);
        }

        #endregion


        #region PROJ+++BACKUP
        public void CheckBackupConf() {
            //--- presumes that the target directories are already checked ---
            string CXAutoError    = CheckBackupAutoConf();
            if (CXAutoError == null) {
                CXAutoError       = CheckBackupManConf();
            }
            if (CXAutoError != null) {
                CXAutoError       = CXResMan.RM.GetString(CXAutoError);
                throw new CXGenBackupException(CXAutoError);
            }
        }

        private string CheckBackupAutoConf() {
            //--- predecessor checks for general project read only state  ---
            string cxErrVal          = null;
            //--- auto:  check for consistent backup configuration  ----------------
            if (HasAutoGenBackup) {
                // Runs only when auto backup is enabled. The main folder and count are checked
                // before the sub folder and count, and the key of the first failure is returned.
                cxErrVal = CheckBackupType(AutoMainGenBackupFullDir, 
                                        "msgBUErrConfNoMainDir", 
                                         MaxMainGenCount,
                                        "msgBUErrConfMaxMainCnt");
                if (cxErrVal == null) cxErrVal 
                                      = CheckBackupType(AutoSubGenBackupFullDir,  
                                        "msgBUErrConfNoSubDir", 
                                         MaxSubGenCount, 
                                        "msgBUErrConfMaxSubCnt");
            }
            return cxErrVal;
        }

        private string CheckBackupManConf() {
            //--- predecessor checks for general project right to write  -----------
            string cxErrVal   = null;
            // Manual backup is checked only when a folder is set or the count is non-zero; both
            // absent means manual backup is off. An unparsable count reads as -1, which is
            // non-zero, so it triggers the check and fails it.
            string man_buDir  = ManualGenBackupFullDir;
            int man_genCount  = MaxManualGenCount;
            if (!string.IsNullOrEmpty(man_buDir) || man_genCount != 0) {
                cxErrVal      = CheckBackupType(man_buDir,  
                                                    "msgBUErrManTargetDirInvalid", 
                                                    man_genCount, 
                                                    "msgBUErrManGenCountInvalid");
            }
            return cxErrVal;
        } 


        private string CheckBackupType(String aBUDir, String aDirErrMsg, int aGenCount, String aGenCoutErrMsg) {
            string errMsg           = null;
            // A missing folder takes precedence over a bad count. The count must lie between 1 and
            // 99, so 0 or 100 give the count key while 1 and 99 pass.
            if (string.IsNullOrEmpty(aBUDir)) {
                errMsg              = aDirErrMsg;
            } else {
                if (aGenCount < 1 || aGenCount > 99) errMsg = aGenCoutErrMsg;
            }
            return errMsg;
        }

        public void CheckBackupDirAvailability(ProjectBackupController.BackupMode aBackupMode) {
            // AutoGen checks the main and sub folders only when auto backup is enabled, ForcedMain
            // checks them regardless, and Manual checks the manual folder; any other mode checks
            // nothing. Unlike in CheckBackupConf, the error is already formatted text when it is
            // thrown.
            string errMsg = null;
            switch (aBackupMode) {
                case ProjectBackupController.BackupMode.AutoGen:
                    if (HasAutoGenBackup) {
                        errMsg = CheckStnBackupTargDirAvail();
                    }
                    break;
                case ProjectBackupController.BackupMode.ForcedMain:
                    errMsg = CheckStnBackupTargDirAvail();
                    break;
                case ProjectBackupController.BackupMode.Manual:
                    errMsg = CheckBackupTargDirAvail(ManualGenBackupFullDir, "msgBUErrManTargetDirNotFnd", "msgBUErrManTargetDirNoAcc");
                    break;
            }
            if (errMsg != null) {
                throw new CXGenBackupException(errMsg);
            }
        }

        private String CheckStnBackupTargDirAvail() {
            // The main folder is checked first; the sub folder is checked only if the main one
            // passes.
            string caseErrVal = null;
            caseErrVal        = CheckBackupTargDirAvail(AutoMainGenBackupFullDir, "msgBUErrMainTargetDirNotFnd", "msgBUErrMainTargetDirNoAcc");
            if (caseErrVal == null) caseErrVal    
                              = CheckBackupTargDirAvail(AutoSubGenBackupFullDir, "msgBUErrSubTargetDirNotFnd", "msgBUErrSubTargetDirNoAcc");
            return caseErrVal;
        }

        private String CheckBackupTargDirAvail(String aTargetDir, String msgIDDirNotFnd, String msgIDDirNoAcc) {
            // A missing folder gives the not-found message with the path filled into its format
            // slot. An existing folder must allow creating, exclusively opening and deleting the
            // test file; any failure gives the no-access message with the path filled in and the
            // exception text appended in parentheses.
            string caseErrVal       = null;
            DirectoryInfo targetDir = new DirectoryInfo(aTargetDir);
            if (targetDir.Exists) {
                try {
                    String cxwrTestFl   = System.IO.Path.Combine(aTargetDir, STN_PROJBUTESTFILE);
                    FileInfo fl         = new FileInfo(cxwrTestFl);
                    FileStream strm     = fl.Open(FileMode.Create, FileAccess.ReadWrite, FileShare.None);
                    strm.Close();
                    fl.Delete();
                } catch (Exception xcpt) {
                    CXWAUtil.L_Ignore(xcpt);
                    String msg          = CXResMan.RM.GetString(msgIDDirNoAcc);
                    caseErrVal          = string.Format(msg, aTargetDir);
                    caseErrVal         += "\n\n(" + xcpt.Message + ")";
                }
            } else {
                String msg              = CXResMan.RM.GetString(msgIDDirNotFnd);
                caseErrVal              = string.Format(msg, aTargetDir);
            }
            return caseErrVal;
        }
        #endregion

        #region DATA+++COMP.FILE
        internal void SetFileForDeletion(String aFileUri) {
            // Queues a file once, ignoring duplicates; nothing is deleted until Save runs.
            // UnsetFileForDeletion takes it off the queue again.
            if (!m_filesForDeletion.Contains(aFileUri)) m_filesForDeletion.Add(aFileUri);
        }
        internal void UnsetFileForDeletion(String aFileUri) {
            m_filesForDeletion.Remove(aFileUri);
        }
        internal DataFile GetDefaultDataFile() {
            // The first data file of the depth-first walk, or null when the project has none.
            DataFile retVal             = null;
            DataFile[] dataFiles        = DataFiles;
            if (dataFiles.Length > 0) retVal = dataFiles[0];
            return retVal;
        }
        #endregion

        #region DIRTY
        internal void VerifyDirtyState() {
            // Clears Dirty and never sets it. A dirty project becomes clean when the memento
            // holder has no marker equal to a fresh DirtyStepRequest for this project and no sub
            // component is dirty.
            if (Dirty) {
                DirtyStepRequest request = new DirtyStepRequest(this);
                if (!MementoHolder.HasEqualStepMarker(request) 
                    && !HasDirtySubComp(this)) {
                    Dirty = false;
                }
            }
        }

        private Boolean HasDirtySubComp(Component aComp) {
            // A ProjectUnit's own flag is checked but its children are not searched; all other
            // components are searched recursively, stopping at the first dirty one.
            Boolean retVal         = false;
            foreach (Component comp in aComp.L_Components) {
                if (comp.Dirty) {
                    retVal         = true;
                    break;

                } else if (!(comp is ProjectUnit)) {
                    if (HasDirtySubComp(comp)) {
                        retVal     = true;
                        break;
                    }
                }
            }
            return retVal;
        }
        #endregion


        #region ACCESS C O N T R O L
        private void SetReadOnly() {
            // Three checks in order. Failing to take the control-file lock makes the project
            // read-only at once. Otherwise the project file must open for appending, which proves
            // write access without changing it since nothing is written. Finally a backup name
            // makes the project read-only even though the lock is held.
            m_isReadOnly           = !GetFullProjectAccess();
            if (!m_isReadOnly) {
                String filePath    = GetFullProjectFilePath(Path);
                FileInfo fi        = new FileInfo(filePath);
                FileStream fs      = null;
                try {
                    fs             = fi.Open(FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                    m_isReadOnly   = false;
                } catch (Exception xcpt) {
                    CXWAUtil.L_Ignore(xcpt);
                    m_isReadOnly   = true;
                } finally {
                    if (fs != null) fs.Close();
                }
                if (!m_isReadOnly) {
                    m_isReadOnly   = CXBackupController.IsBackupName(Name);
                }
            }
        }
    

        /// -----------------------------------------------------------------
        /// <summary>
        ///   Attempts to open concurrency control file for exclusive write access.
        /// </summary>
        /// -----------------------------------------------------------------
        private Boolean GetFullProjectAccess() {
            // FileMode.Create creates or empties the control file, and FileShare.None refuses
            // every other opener, so a second instance opening the same project gets false and
            // treats it as read-only. On success the stream is kept in m_concCtlFile; on failure
            // false is returned.
            Boolean retVal         = false;
            FileInfo concCtlFile    = GetConcurrCtlFile();
            if (concCtlFile != null) {
                try {
                    m_concCtlFile   = concCtlFile.Open(FileMode.Create, FileAccess.ReadWrite, FileShare.None); 
                    retVal          = true;
                } catch(Exception xcpt) {
                    CXWAUtil.L_Ignore(xcpt);
                }
            }
            return retVal;
        }

        /// -----------------------------------------------------------------
        /// <summary>
        ///   Gets FileInfo representing the conc control file.
        /// </summary>
        /// -----------------------------------------------------------------
        private FileInfo GetConcurrCtlFile() {
            // Returns null instead of throwing when no FileInfo can be formed, e.g. when Path is
            // null; GetFullProjectAccess then reports false.
            FileInfo concCtlFile   = null;
            try {
                String path        = GetFullConcurrCtlFilePath(Path);
                concCtlFile        = new FileInfo(path);
            } catch(Exception xcpt) {
                CXWAUtil.L_Ignore(xcpt);
            }
            return concCtlFile;
        }
        #endregion

        #endregion  P U B L I C

        #region I N T E R N A L   E V E N T   H A N D L E R S

        #region implements I C o m p o n e n t C o l l e c t i o n R e a c t o r
        /// -----------------------------------------------------------------
        /// <summary>
        ///   Reaction to component added to sub components.
        /// </summary>
        /// -----------------------------------------------------------------
        private void OnComponentsAdded_SubComponents(Object sender, CompCollChangedEventArgs aCompCollChaArgs) {
            // Only children in the project namespace are considered. Adding a color list or a
            // color raises ProjectColorsChangedEvent. Adding an alias list or an alias first
            // clears the alias cache and then runs the add processing, so any lookup during that
            // processing rebuilds the cache from the current components.
            if (aCompCollChaArgs.Component.XmlElementNameSpaceURI == STN_PRJ_NAMESPACE) {
                switch(aCompCollChaArgs.Component.XmlElementLocalName) {
                    case STN_ELNAME_PROJCOLOR: 
                        //event transferral  -------------------------------------------
                        OnProjectColorChanged(EventArgs.Empty);
                        break;
                    case STN_ELNAME_PROJCOLORS: 
                        //event transferral  -------------------------------------------
                        OnProjectColorChanged(EventArgs.Empty);
                        break;
                    case STN_ELNAME_PATHALIASES:
                        ClearPathAliasNameCache();
                        //event transferral  -------------------------------------------
                        OnPathAliasListAdded((Component) aCompCollChaArgs.Component);
                        break;
                    case STN_ELNAME_PATHALIAS:
                        ClearPathAliasNameCache();
                        //event transferral  -------------------------------------------
                        OnPathAliasAdded((Component) aCompCollChaArgs.Component);
                        break;
                }
            }
        }
        //---------------------------------------------------
        /// -----------------------------------------------------------------
        /// <summary>
        ///   Reaction to component removal from sub components.
        /// </summary>
        /// -----------------------------------------------------------------
        private void OnComponentsRemoved_SubComponents(Object sender, CompCollChangedEventArgs aCompCollChaArgs) {
            // For alias removals, the removal processing runs before the cache is cleared, the
            // reverse of the add order; the cache is rebuilt on the next lookup.
            if (aCompCollChaArgs.Component.XmlElementNameSpaceURI == STN_PRJ_NAMESPACE) {
                switch(aCompCollChaArgs.Component.XmlElementLocalName) {
                    case STN_ELNAME_PROJCOLOR:
                        //event transferral  -------------------------------------------
                        OnProjectColorChanged(EventArgs.Empty);
                        break;
                    case STN_ELNAME_PROJCOLORS:
                        //event transferral  -------------------------------------------
                        OnProjectColorChanged(EventArgs.Empty);
                        break;
                    case STN_ELNAME_PATHALIASES:
                        OnPathAliasListRemoved(aCompCollChaArgs.Component);
                        ClearPathAliasNameCache();
                        break;
                    case STN_ELNAME_PATHALIAS:
                        OnPathAliasRemoved(aCompCollChaArgs.Component);
                        ClearPathAliasNameCache();
                        break;
                }
            }
        }
        //--------------------------------------------------
        /// -----------------------------------------------------------------
        /// <summary>
        ///   Reaction to composite replacement from sub components.
        /// </summary>
        /// -----------------------------------------------------------------
        private void OnCompCollReplaced_SubComponents(Object sender, CompCollReplacedEventArgs aCompCollReplArgs) {
            //---  c u r r e n t l y   n o t   i n v o l v e d
        }

        protected override void FireComponentPropertyChanged(ComponentPropertyChangedEventArgs aCompPChaArgs) {
            // The base notification goes first; a property change on a projectColor in the project
            // namespace then also raises ProjectColorsChangedEvent.
            base.FireComponentPropertyChanged(aCompPChaArgs);
            if (aCompPChaArgs.Component.XmlElementLocalName.Equals(STN_ELNAME_PROJCOLOR) 
              && aCompPChaArgs.Component.XmlElementNameSpaceURI.Equals(STN_PRJ_NAMESPACE)) {
                OnProjectColorChanged(EventArgs.Empty); 
            }
        }

        #endregion

        #endregion  I N T E R N A L   E V E N T   H A N D L E R S

        #region internal classes


        /// <summary>
        /// Immutable record of one cache entry: the alias id, the display name (the translated
        /// translID, or translID itself when no translation exists) and the alias path.
        /// </summary>
        internal class PathAliasEntry {
            private string m_id;
            private string m_displayName;
            private String m_path;

            internal PathAliasEntry(String anID, string aDispName,String aPath) {
                m_id       = anID;
                m_displayName    = aDispName;
                m_path     = aPath;
            }

            #region   P R O P E R T I E S
            internal String ID {
                get{return m_id;}
            }

            internal String DisplayName {
                get{return m_displayName;}
            }

            internal String Path {
                get{return m_path;}
            }
            #endregion P R O P E R T I E S
        }
        #endregion
    }
}
