/*
 * Coordinates the one open project for the whole application. It opens, saves, closes and restores
 * projects, runs backups, and routes clipboard, insert, delete, undo/redo, start-process and
 * schema commands to the model. Every model-changing entry point follows the same sequence: check
 * that the project is editable, reset SaveRequestState, run the model operation, then force a save
 * if that operation raised the flag. Command enabling is recomputed from selection, clipboard,
 * memento and schema events, and from the active text editor, whose pending input must be
 * committed or rejected before most operations. After initialisation, setCurrentProject is the
 * only place the current project changes, and a marker file written around each save and restore
 * lets a later open detect an unfinished write.
 */
using System;
using System.Collections;
using System.IO;
using System.Threading;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using System.Xml.XPath;
using System.Xml.Xsl;
using Valrozo.Backup;
using Valrozo.Basics;
using Valrozo.Cmd;
using Valrozo.Cmd.Backup;
using Valrozo.Cmd.Edit;
using Valrozo.Cmd.FileCmp;
using Valrozo.Cmd.ProjEdit;
using Valrozo.Cmd.Schema;
using Valrozo.Connector;
using Valrozo.Ctls.DesPage;
using Valrozo.Ctls.DesPage.Edit;
using Valrozo.Ctls.TWin;
using Valrozo.Dialog;
using Valrozo.Exc;
using Valrozo.Model;
using Valrozo.Model.Globalization;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Backup;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Ctls.TextEdit;
using Valrozo.CYREZA.Dialog.MessageBox;
using Valrozo.CYREZA.Dialog.SecMessages;
using Valrozo.CYREZA.Help;
using Valrozo.CYREZA.Globalization;
using Valrozo.CYREZA.IO;
using Valrozo.CYREZA.PropStore;
using Valrozo.CYREZA.Undo;
using Valrozo.CYREZA.Utils;
using Valrozo.TypeLib.XML;
using Valrozo.TypeLib.XML.Exc;
using Valrozo.TypeLib.XML.TypeEditor;

namespace Valrozo.Main
{
	/// <summary>
	/// Implements four framework contracts: persisting user preferences, tracking the active text
	/// editor, building sub-command lists for the new-component groups, and switching optional
	/// secondary messages on or off by ID.
	/// </summary>
	public class ProjHandler : ICXStatePersistComp, ICXEditingObserver, ICXSubCommandProvider, ICXSecMessageController
	{
		/// <summary>
		/// Raised from setCurrentProject with the old and the new project, including null on close.
		/// It fires after the new project is hooked up but before the old one is disposed, so
		/// handlers can still read the old project.
		/// </summary>
		public event ProjectChangedEventHandler ProjectChangedEvent;
		/// <summary>
		/// Raised from InnerApplySchema once for each schema component whose AlterSchema call
		/// succeeded.
		/// </summary>
		public event SchemaChangedEventHandler SchemaChangedEvent;
		/// <summary>
		/// Raised only when one of the Show...Msg properties actually changes value; the event args
		/// carry the matching message ID.
		/// </summary>
		public event CXSecMessageChangedEventHandler SecMessageChangedEvent;
		/// <summary>
		/// Raised inside SaveProject after link consistency has been ensured and before the project
		/// is written, so listeners can still change the model before it is saved.
		/// </summary>
		public event System.EventHandler BeforeProjectSaveEvent;

		/// <summary>
		/// Directory names that are combined with Application.StartupPath, or for projects also
		/// with the per-user application path.
		/// </summary>
		private const string STN_PROJECTS_DIRNAME = "Projects";
		private const string STN_EXAMPLES_DIRNAME = "Examples";
		/// <summary>
		/// Marker file created in the project directory before a save or restore writes files, and
		/// deleted only after that write succeeds. If it is still present when a project is opened,
		/// CheckProjectSaveErr warns that the previous write did not finish.
		/// </summary>
		private const string SAVE_RUNNING_CTLFILE_NAME = "_CXSvRun.ctl";
        /// <summary>
        /// Secondary-message IDs. The same four values are used by the Show...Msg setters, the
        /// change-event args, GetSecMessageEntries and the three ID switches at the end, so all of
        /// them must change together.
        /// </summary>
        private const string STN_SECMSG_ID_FORCEDSAVE = "ForcedSave";
        private const string STN_SECMSG_ID_SELPROPSYNC = "SElPropSync";
        private const string STN_SECMSG_ID_QAT_PARVALS_CLEAR = "QaTParValsClear";
        private const string STN_SECMSG_ID_QUERYRES_SHORT = "QueryResShortnd";

        /// <summary>
        /// Created on first access through Inst and kept for the rest of the process.
        /// </summary>
        private static ProjHandler sInstance = null;
 
		/// <summary>
		/// Global component selection. Its add, remove and replace events all lead to
		/// AdjustEditCmdEnabling, and setCurrentProject clears it whenever the project changes.
		/// </summary>
		private GlobalComponentSelection selectedComponents;

		// The various commands, which are offered in the Edit Menu
		private NewProj m_cmdNewProj;
		private NewCmpInComposite m_cmdNewCmpIn;
		private NewCmpBackInsComposite m_cmdNewCmpBackIns;
		private OpenProjDlg m_cmdOpenProj;
		private SaveProj m_cmdSaveProj;
		private CloseProj m_cmdCloseProj;
		private ManualBackupCmd m_cmdManualBackup;
		private AddOnBackupCmd m_cmdAddOnBackup;
		private RestoreCmd m_cmdBURestore;
		private ShowBackupProtocolCmd m_cmdShowBackupProt;
		private CXCommandGroup m_cmdGrpNewComp;
		private CXCommandGroup m_cmdGrpNewCompIn;
		private CXCommandGroup m_cmdGrpNewCompFore;
		private CXCommandGroup m_cmdGrpNewCompBack;
		private CXCommandGroup m_cmdGrpNewCompRepl;
		private Cmd.Edit.Cut cmdCut;
		private Cmd.Edit.Copy cmdCopy;
		private Cmd.Edit.Paste cmdPaste;
		private FrontInsCmp m_cmdFrontIns;
		private BackInsCmp m_cmdBackIns;
		private ReplaceCmp m_cmdReplace;
		private Cmd.ProjEdit.Delete cmdCmpDelete;
		private Cmd.ProjEdit.Undo cmdUndo = null;
		private Cmd.ProjEdit.Redo cmdRedo = null;
		private SearchReplace m_cmdSearchReplace = null;
		private StartCompProcessCmd m_cmdStartCmpProc;
		private Cmd.ProjEdit.Edit m_cmdEditCmp;
		private VerifySchemaCmd m_cmdVerifySchema;
		private ApplySchemaCmd m_cmdApplySchema;

        /// <summary>
        /// Show flags for optional messages. saveState persists them and restoreState defaults them
        /// to true; m_showForcedSaveMsg is cleared when the user asks in the forced-save dialog not
        /// to see it again.
        /// </summary>
        private bool m_showForcedSaveMsg;
        private bool m_showSElPropsSyncMsg;
        private bool m_showQaTParValsClearMsg;
        private bool m_showQueryResShortndMsg;

        /// <summary>
        /// Null means no project is open, which disables the project-level commands. After L_Init
        /// it is assigned only in setCurrentProject.
        /// </summary>
        private Valrozo.Model.Project currProject = null;

		/// <summary>
		/// Schemas parsed on first use through the matching SchemaFor... property and then kept for
		/// the singleton's lifetime.
		/// </summary>
		private XMLSchema m_schemaForSchema;
		private XMLSchema m_schemaForProject;
		private XMLSchema m_schemaForParText;
		private XMLSchema m_schemaForGenText;
		private XMLSchema m_schemaForGlobDict;
		private CXTranslator m_schemaTranslator;
		private CXTranslator m_projectSchemaTranslator;
		/// <summary>
		/// Assigned from outside through ProjectGlobalizer; cleared whenever the project is closed
		/// or fails to load.
		/// </summary>
		private Globalizer m_projectGlobalizer;

		/// <summary>
		/// Schema components keyed by schema name, filled through AddSchemaComponent. Verify, apply
		/// and the unapplied-changes handler iterate its values, and it is emptied when the project
		/// is set to null.
		/// </summary>
		private System.Collections.Hashtable m_loadedSchemas;

		/// <summary>
		/// Initial folders for the open and new-project dialogs. restoreState seeds both from the
		/// standard project directory; the open folder is not updated when examples are opened.
		/// </summary>
		private String m_lastOpenProjectDirectory = null;
		private String m_lastNewProjectDirectory = null;
		private string m_stnProjDirectory;

		/// <summary>
		/// Edit operations set this to false, run a model change, and call SaveProject(true) if it
		/// became true meanwhile. Inside this class it is only ever assigned false, so a true value
		/// comes from a caller of the SaveRequestState setter.
		/// </summary>
		private bool m_saveRequestState = false;
		/// <summary>
		/// When true, InsertNewComponent tries to open an editor for each newly inserted component.
		/// </summary>
		private bool m_editNewComponent = true;

		private CxFontNameEditor m_fontNameEditor;
		private CxFontSizeEditor m_fontSizeEditor;
		private CxColorEditor m_colorEditor;

		/// <summary>
		/// Text editor currently editing a value, registered through SetActiveTextEditor. While it
		/// is set, component commands stay disabled, and most operations first commit its pending
		/// input or give up when that input is invalid.
		/// </summary>
		private ICXTextEditor m_currTextEditor = null;

		/// <summary>
		/// True only while OpenProject runs. It blocks re-entrant opens and makes SetMaxCompID also
		/// record each ID in m_cmpIDValidator.
		/// </summary>
		private bool m_inProjOpenProcess;
		/// <summary>
		/// Set through SetCmpIDRunRequired while a project loads. For a writable project,
		/// OpenProject then warns the user and calls AssignCmpIDs.
		/// </summary>
		private bool m_cmpIDRunRequired;
		/// <summary>
		/// Highest component ID reported during the current open. It is reset to 0 before each load
		/// and handed to the project afterwards.
		/// </summary>
		private long m_maxComponentID;
		/// <summary>
		/// Exists only during OpenProject; it is created before loading and disposed in that
		/// method's finally block.
		/// </summary>
		private CXBoolStorage m_cmpIDValidator;

		/// <summary>
		/// Private, so instances come only from Inst.
		/// </summary>
		private ProjHandler()
		{
			L_Init();
		}

		/// <summary>
		/// Commands are built before the selection and clipboard handlers are attached, because
		/// those handlers call the enabling methods that use the commands.
		/// </summary>
		private void L_Init()
		{
			currProject = null;
			m_loadedSchemas = new System.Collections.Hashtable(5);

			initCmds();

			selectedComponents = new GlobalComponentSelection();
			selectedComponents.ComponentAddedEvent += new Model.ComponentAddedEventHandler(OnCompSelChanged_selComps);
			selectedComponents.ComponentRemovedEvent += new Model.ComponentRemovedEventHandler(OnCompSelChanged_selComps);
			selectedComponents.CompCollReplacedEvent += new Model.CompCollReplacedEventHandler(OnCompSelReplaced_selComps);

			CmpClipBoard.Inst.ClipBoardContentChangedEvent += new System.EventHandler(OnClipBoardContentChanged);

			m_currTextEditor = null;
			m_saveRequestState = false;
			m_editNewComponent = true;
			m_inProjOpenProcess = false;
		}

		/// <summary>
		/// Most commands start disabled and are switched on by the Adjust... methods. New project,
		/// open, restore, the edit-component command and the two toolbar new-component commands
		/// keep their initial state.
		/// </summary>
		private void initCmds()
		{
			// project file commands
			m_cmdNewProj = new NewProj(this);
			m_cmdNewCmpIn = new NewCmpInComposite(this);
			m_cmdNewCmpBackIns = new NewCmpBackInsComposite(this);
			m_cmdOpenProj = new OpenProjDlg(this);
			m_cmdSaveProj = new SaveProj(this);
			m_cmdSaveProj.setEnabled(false);
			m_cmdCloseProj = new CloseProj(this);
			m_cmdCloseProj.setEnabled(false);
			m_cmdCloseProj.ForToolbar = false;

			// backup commands
			m_cmdManualBackup = new ManualBackupCmd(this);
			m_cmdManualBackup.setEnabled(false);
			m_cmdAddOnBackup = new AddOnBackupCmd(this);
			m_cmdAddOnBackup.setEnabled(false);
			m_cmdBURestore = new RestoreCmd(this);
			m_cmdShowBackupProt = new ShowBackupProtocolCmd(this);
			m_cmdShowBackupProt.setEnabled(false);

			// edit commands
			cmdCut = new Cmd.Edit.Cut(this);
			cmdCut.setEnabled(false);
			cmdCopy = new Cmd.Edit.Copy(this);
			cmdCopy.setEnabled(false);
			cmdPaste = new Cmd.Edit.Paste(this);
			cmdPaste.setEnabled(false);
			m_cmdFrontIns = new FrontInsCmp(this);
			m_cmdFrontIns.setEnabled(false);
			m_cmdBackIns = new BackInsCmp(this);
			m_cmdBackIns.setEnabled(false);
			m_cmdReplace = new ReplaceCmp(this);
			m_cmdReplace.setEnabled(false);
			cmdCmpDelete = new Cmd.ProjEdit.Delete(this);
			cmdCmpDelete.setEnabled(false);

			// undo and search commands
			cmdUndo = new Cmd.ProjEdit.Undo(this);
			cmdUndo.setEnabled(false);
			cmdRedo = new Cmd.ProjEdit.Redo(this);
			cmdRedo.setEnabled(false);
			m_cmdSearchReplace = new SearchReplace(this);
			m_cmdSearchReplace.setEnabled(false);
			m_cmdSearchReplace.DoToolBarRightAlign = true;

			m_cmdStartCmpProc = new StartCompProcessCmd(this);
			m_cmdStartCmpProc.setEnabled(false);
			m_cmdEditCmp = new Cmd.ProjEdit.Edit(this);

			// schema commands
			m_cmdVerifySchema = new VerifySchemaCmd(this);
			m_cmdVerifySchema.setEnabled(false);
			m_cmdApplySchema = new ApplySchemaCmd(this);
			m_cmdApplySchema.setEnabled(false);

			// new component command groups
			m_cmdGrpNewComp = new CXCommandGroup("NewCmp", false, false);
			m_cmdGrpNewComp.ForToolbar = false;

			m_cmdGrpNewCompIn = new CXCommandGroup("NewCmpIn", true, false);
			m_cmdGrpNewCompIn.SubCmdProvider = this;
			m_cmdGrpNewCompIn.Text = CXResMan.RM.GetString("cmdProjNewCompInTxt");

			m_cmdGrpNewCompFore = new CXCommandGroup("NewCmpFore", true, false);
			m_cmdGrpNewCompFore.SubCmdProvider = this;
			m_cmdGrpNewCompFore.Text = CXResMan.RM.GetString("cmdProjNewCompForeTxt");

			m_cmdGrpNewCompBack = new CXCommandGroup("NewCmpBack", true, false);
			m_cmdGrpNewCompBack.SubCmdProvider = this;
			m_cmdGrpNewCompBack.Text = CXResMan.RM.GetString("cmdProjNewCompBackTxt");

			m_cmdGrpNewCompRepl = new CXCommandGroup("NewCmpRepl", true, false);
			m_cmdGrpNewCompRepl.SubCmdProvider = this;
			m_cmdGrpNewCompRepl.Text = CXResMan.RM.GetString("cmdProjNewCompReplTxt");

			m_cmdGrpNewComp.add(m_cmdGrpNewCompIn);
			m_cmdGrpNewComp.add(m_cmdGrpNewCompFore);
			m_cmdGrpNewComp.add(m_cmdGrpNewCompBack);
			m_cmdGrpNewComp.add(m_cmdGrpNewCompRepl);

			// Gives the two file-menu new-component commands the Into and Behind groups, whose
			// contents come from GetSubCommands.
			m_cmdNewCmpIn.SetSubCommands(m_cmdGrpNewCompIn);
			m_cmdNewCmpBackIns.SetSubCommands(m_cmdGrpNewCompBack);
		}
		
		//
		// access to singleton
		//
		public static ProjHandler Inst
		{
			// The private constructor runs L_Init, which builds all commands and subscribes to the
			// selection and clipboard events.
			get
			{
				if (sInstance == null)
					sInstance = new ProjHandler();

				return sInstance;
			}
		}

		public GlobalComponentSelection SelectedComponents
		{
			get
			{
				return selectedComponents;
			}
		}

        internal string StnSysProjExamplesDirectory
        {
            // Examples folder under the install location. Unlike the projects folder, it is not
            // created when missing.
            get
            {
                return Path.Combine(Application.StartupPath, STN_EXAMPLES_DIRNAME);
            }
        }

		internal string StnSysProjectDirectory
		{
			// Creates the Projects folder under the install location if needed. Any failure is
			// swallowed and the path is returned anyway, so the directory may not exist.
			get
			{
				string projectsDir = Path.Combine(Application.StartupPath, STN_PROJECTS_DIRNAME);

				try
				{
					if (!Directory.Exists(projectsDir))
					{
						Directory.CreateDirectory(projectsDir);
					}
				}
				catch
				{
				}

				return projectsDir;
			}
		}

		internal string StnAppProjectDirectory
		{
			// Same as StnSysProjectDirectory but under the per-user application path. restoreState
			// falls back to it when no standard project directory is stored.
			get
			{
				string projectsDir = CXIOUtils.GetSysPersonalApplPath();
				projectsDir = Path.Combine(projectsDir, STN_PROJECTS_DIRNAME);

				try
				{
					if (!Directory.Exists(projectsDir))
					{
						Directory.CreateDirectory(projectsDir);
					}
				}
				catch
				{
				}

				return projectsDir;
			}
		}

		internal string StnProjectDirectory
		{
			// Standard project directory chosen by the user. saveState persists it, and
			// restoreState also copies it into both last-used dialog folders.
			get
			{
				return m_stnProjDirectory;
			}
			set
			{
				m_stnProjDirectory = value;
			}
		}

		internal string LastNewProjectDirectory
		{
			get
			{
				return m_lastNewProjectDirectory;
			}
			set
			{
				m_lastNewProjectDirectory = value;
			}
		}

		/// <summary>
		/// Read-only here; only OpenProjectDlg and restoreState change the underlying field.
		/// </summary>
		internal string LastOpenProjectDirectory
		{
			get
			{
				return m_lastOpenProjectDirectory;
			}
		}

		internal bool SaveRequestState
		{
			get
			{
				return m_saveRequestState;
			}
			set
			{
				m_saveRequestState = value;
			}
		}

		internal bool EditNewComponentInEditor
		{
			get { return m_editNewComponent; }
			set { m_editNewComponent = value; }
		}

        internal bool ShowSElPropsSyncMsg
        {
            get
            {
                return m_showSElPropsSyncMsg;
            }
            // The setter notifies only on a real change, so assigning the current value again
            // raises no SecMessageChangedEvent.
            set
            {
                if (m_showSElPropsSyncMsg != value)
                {
                    m_showSElPropsSyncMsg = value;
                    OnSecMessageChangedEvent(new CXSecMessageChaEventArgs(STN_SECMSG_ID_SELPROPSYNC));
                }
            }
        }

        internal bool ShowQaTParValsClearMsg
        {
            get
            {
                return m_showQaTParValsClearMsg;
            }
            set
            {
                if (m_showQaTParValsClearMsg != value)
                {
                    m_showQaTParValsClearMsg = value;
                    OnSecMessageChangedEvent(new CXSecMessageChaEventArgs(STN_SECMSG_ID_QAT_PARVALS_CLEAR));
                }
            }
        }

        internal bool ShowQueryResShortndMsg
        {
            get
            {
                return m_showQueryResShortndMsg;
            }
            set
            {
                if (m_showQueryResShortndMsg != value)
                {
                    m_showQueryResShortndMsg = value;
                    OnSecMessageChangedEvent(new CXSecMessageChaEventArgs(STN_SECMSG_ID_QUERYRES_SHORT));
                }
            }
        }

		internal CxFontNameEditor FontNameEditor
		{
			// Created on first use. saveState and restoreState go through these properties, so
			// they also create the editors.
			get
			{
				if (m_fontNameEditor == null)
				{
					m_fontNameEditor = new CxFontNameEditor(typeof(XmlSchemaSimpleType));
				}
				return m_fontNameEditor;
			}
		}

		internal CxFontSizeEditor FontSizeEditor
		{
			get
			{
				if (m_fontSizeEditor == null)
				{
					m_fontSizeEditor = new CxFontSizeEditor(typeof(XmlSchemaSimpleType));
				}
				return m_fontSizeEditor;
			}
		}

		internal CxColorEditor ColorEditor
		{
			get
			{
				if (m_colorEditor == null)
				{
					m_colorEditor = new CxColorEditor(typeof(XmlSchemaSimpleType));
				}
				return m_colorEditor;
			}
		}

		// --------------------------
		// Projekt- / Editorkommandos
		// --------------------------
		internal void AddFileCommands(CXCommandGroup aCmdGrp)
		{
			// Collects the project file commands into one sub-group and appends it to the caller's
			// group. The command instances themselves are shared by every group they are added to.
			CXCommandGroup cmdGrpProjFile = new CXCommandGroup("cmdGrpMainProj", false, false);

			cmdGrpProjFile.add(m_cmdNewProj);
			cmdGrpProjFile.add(m_cmdNewCmpIn);
			cmdGrpProjFile.add(m_cmdNewCmpBackIns);
			cmdGrpProjFile.add(m_cmdOpenProj);
			cmdGrpProjFile.add(m_cmdSaveProj);
			cmdGrpProjFile.add(m_cmdCloseProj);

			aCmdGrp.add(cmdGrpProjFile);			
		}

		internal void addBackupCommands(CXCommandGroup aCmdGrp)
		{
			// Backup submenu with three sub-groups in order: protocol, generate (manual and
			// add-on), then restore. The whole submenu is kept off the toolbar.
			CXCommandGroup cmdGrpProjBackup = new CXCommandGroup("buExtGrp", true, false);
			cmdGrpProjBackup.Text = CXResMan.RM.GetString("cmdBackupGenTxt");
			cmdGrpProjBackup.ForToolbar = false;

			CXCommandGroup cmdGrpProjProt = new CXCommandGroup("showGrp", false, false);
			cmdGrpProjProt.add(m_cmdShowBackupProt);
			cmdGrpProjBackup.add(cmdGrpProjProt);

			CXCommandGroup cmdGrpProjGenBU = new CXCommandGroup("buGrp", false, false);
			cmdGrpProjGenBU.add(m_cmdManualBackup);
			cmdGrpProjGenBU.add(m_cmdAddOnBackup);
			cmdGrpProjBackup.add(cmdGrpProjGenBU);

			CXCommandGroup cmdGrpProjRest = new CXCommandGroup("restGrp", false, false);
			cmdGrpProjRest.add(m_cmdBURestore);
			cmdGrpProjBackup.add(cmdGrpProjRest);

			aCmdGrp.add(cmdGrpProjBackup);			

		}

		/// <summary>
		/// Edit commands go into a first group and undo, redo and search into a second, so the two
		/// sets stay apart wherever aCmdGrp is shown.
		/// </summary>
		internal void AddEditAndUndoCommands(CXCommandGroup aCmdGrp)
		{
			//
			// Edit Commands
			//
			CXCommandGroup cmdGrpEdit = new CXCommandGroup("First", false, false);
			AddSTNEditCommands(cmdGrpEdit);
			aCmdGrp.add(cmdGrpEdit);			

			//
			// Undo and Search commands
			//
			CXCommandGroup cmdGrpUndoAndSearch = new CXCommandGroup("Second", false, false);
			cmdGrpUndoAndSearch.add(cmdUndo);
			cmdGrpUndoAndSearch.add(cmdRedo);
			cmdGrpUndoAndSearch.add(m_cmdSearchReplace);
			aCmdGrp.add(cmdGrpUndoAndSearch);			
		}

		internal void AddSTNEditCommands(CXCommandGroup aCmdGrp)
		{
			// The new-component group comes first and delete last; front insert, back insert and
			// replace sit in a sub-group kept off the toolbar.
			aCmdGrp.add(m_cmdGrpNewComp);
			aCmdGrp.add(cmdCut);
			aCmdGrp.add(cmdCopy);
			aCmdGrp.add(cmdPaste);

			CXCommandGroup cmdGrpExtEdit = new CXCommandGroup("ExtEdit", false, false);
			cmdGrpExtEdit.ForToolbar = false;
			cmdGrpExtEdit.add(m_cmdFrontIns);
			cmdGrpExtEdit.add(m_cmdBackIns);
			cmdGrpExtEdit.add(m_cmdReplace);
			aCmdGrp.add(cmdGrpExtEdit);

			aCmdGrp.add(cmdCmpDelete);

		}

		internal void addSchemaCommands(CXCommandGroup aCmdGrp)
		{
			// Both schema commands start disabled and are switched only by
			// OnHasUnAppliedChangesCha_schemaCmp and ClearSchemaComponentList.
			aCmdGrp.add(m_cmdVerifySchema);
			aCmdGrp.add(m_cmdApplySchema);
		}

		internal Cmd.ProjEdit.Edit GetEditCompCmd()
		{
			return m_cmdEditCmp;
		}

		internal StartCompProcessCmd GetStartCompProcessCmd()
		{
			return m_cmdStartCmpProc;
		}

		internal OpenProjDlg GetOpenProjCmd()
		{
			return m_cmdOpenProj;
		}

		internal NewProj GetNewProjCmd()
		{
			return m_cmdNewProj;
		}

		internal SearchReplace GetSearchReplaceCmd()
		{
			return m_cmdSearchReplace;
		}

		/// <summary>
		/// Switches off only the commands that insert before or behind, or replace, the selected
		/// component. The insert-into and paste commands are left as they are.
		/// </summary>
		internal void DisableSameLevelRelatedCmds()
		{
			m_cmdNewCmpBackIns.setEnabled(false);
			m_cmdGrpNewCompFore.setEnabled(false);
			m_cmdGrpNewCompBack.setEnabled(false);
			m_cmdGrpNewCompRepl.setEnabled(false);
			m_cmdFrontIns.setEnabled(false);
			m_cmdBackIns.setEnabled(false);
			m_cmdReplace.setEnabled(false);
		}

		private void AdjustProjCmpDepCmdEnabling()
		{
			// Save, close, backup and search follow only whether a project is open; undo and redo
			// also depend on the memento history.
			bool isProjectCmdEnabled = (currProject != null);
			m_cmdSaveProj.setEnabled(isProjectCmdEnabled);
			m_cmdCloseProj.setEnabled(isProjectCmdEnabled);
			m_cmdShowBackupProt.setEnabled(isProjectCmdEnabled);
			m_cmdManualBackup.setEnabled(isProjectCmdEnabled);
			m_cmdAddOnBackup.setEnabled(isProjectCmdEnabled);
			AdjustUndoRedoCmd();
			m_cmdSearchReplace.setEnabled(isProjectCmdEnabled);
		}

		internal void DisableComponentRelatedCmds()
		{
			// Disables every component command; the start-process command is recomputed instead,
			// so it still follows the selection.
			m_cmdNewCmpIn.setEnabled(false);
			m_cmdNewCmpBackIns.setEnabled(false);

			m_cmdGrpNewCompIn.setEnabled(false);
			m_cmdGrpNewCompFore.setEnabled(false);
			m_cmdGrpNewCompBack.setEnabled(false);
			m_cmdGrpNewCompRepl.setEnabled(false);

			cmdCut.setEnabled(false);
			cmdCopy.setEnabled(false);
			cmdPaste.setEnabled(false);
			m_cmdFrontIns.setEnabled(false);
			m_cmdBackIns.setEnabled(false);
			m_cmdReplace.setEnabled(false);

			cmdCmpDelete.setEnabled(false);

			m_cmdEditCmp.setEnabled(false);

			AdjustStartProcessCmd();
		}

		internal void AdjustEditCmdEnabling()
		{
			// First rule: an active text editor disables all component commands, and nothing else
			// is checked.
			if (m_currTextEditor != null)
			{
				DisableComponentRelatedCmds();
				return;
			}

			AdjustEditCmpCmd();

			MainForm mainForm = CXWinApplication.CurrentApplication.StartWindow as MainForm;
			bool disable = false;
			if (mainForm != null)
			{
				Valrozo.CYREZA.Ctls.TWin.CXMultiTileWin mtWin = mainForm.GetCurrentMTWin();
				if (mtWin != null)
				{
					// Second rule: if the focused tile window cannot select components, all
					// component commands are disabled and the selection is not consulted.
					if (!(mtWin.CurrentTileWin is I_CanSelectComps))
					{
						DisableComponentRelatedCmds();
						disable = true;
					}
				}
			}

			if (!disable)
			{
				// Third rule: cut, copy and delete follow the selection. A selection holding only
				// the project disables them, and an empty selection disables them as well.
				if (selectedComponents.HasOnlyProject)
				{
					cmdCut.setEnabled(false);
					cmdCopy.setEnabled(false);
					cmdCmpDelete.setEnabled(false);
				}
				else
				{
					bool compIsSelected = (selectedComponents.Count > 0);
					cmdCut.setEnabled(compIsSelected);
					cmdCopy.setEnabled(compIsSelected);
					cmdCmpDelete.setEnabled(compIsSelected);
				}
				AdjustStartProcessCmd();
				AdjustPasteCmdEnabling();
			}
		}

		private void AdjustEditCmpCmd()
		{
			// Enabled only when the selection controller allows the design editor and at least one
			// selected component has a design page or is non-structural. The loop stops at the
			// first match, so a structural component without a page followed by a non-structural
			// one enables the command.
			bool enableCmpEdit = false;
			I_ComponentSelectionController selController = selectedComponents.CurrentSelController;
			if (selController != null && selController.AllowOpenInDesignEditor)
			{
				foreach (Component comp in selectedComponents)
				{
					enableCmpEdit = comp.HasDesPage || !comp.IsStructural;
					if (enableCmpEdit)
					{
						break;
					}
				}
			}
			m_cmdEditCmp.setEnabled(enableCmpEdit);
		}

		private void AdjustPasteCmdEnabling()
		{
			// Every insertion command needs exactly one target, so zero or several selected
			// components disable all of them.
			if (selectedComponents.Count != 1)
			{
				m_cmdNewCmpIn.setEnabled(false);
				m_cmdNewCmpBackIns.setEnabled(false);

				m_cmdGrpNewCompIn.setEnabled(false);
				m_cmdGrpNewCompFore.setEnabled(false);
				m_cmdGrpNewCompBack.setEnabled(false);
				m_cmdGrpNewCompRepl.setEnabled(false);

				cmdPaste.setEnabled(false);
				m_cmdFrontIns.setEnabled(false);
				m_cmdBackIns.setEnabled(false);
				m_cmdReplace.setEnabled(false);
			}
			else
			{
				object obj = selectedComponents[0];

				// New-into is offered only for a container; the same state is mirrored on the
				// file-menu command.
				m_cmdGrpNewCompIn.setEnabled(selectedComponents[0].IsContainer);
				m_cmdNewCmpIn.setEnabled(m_cmdGrpNewCompIn.isEnabled());

				// project does not have relations to another components
				bool compACLIsEnabled = ! selectedComponents.HasOnlyProject;

				m_cmdGrpNewCompFore.setEnabled(compACLIsEnabled);
				m_cmdGrpNewCompBack.setEnabled(compACLIsEnabled);
				m_cmdNewCmpBackIns.setEnabled(m_cmdGrpNewCompBack.isEnabled());
				m_cmdGrpNewCompRepl.setEnabled(compACLIsEnabled);

				if (! CmpClipBoard.Inst.IsEmpty)
                {
					// A selected container accepts any clipboard content. Otherwise paste depends
					// on the focused design page accepting clipboard objects, which is false when
					// no such page has focus.
					if (selectedComponents[0].IsContainer)
					{
						cmdPaste.setEnabled(true);
					}
					else
					{
						I_AcceptsClipBoardObjects acceptClipTarget = GetClipBoardAcceptable();
						cmdPaste.setEnabled(acceptClipTarget != null && acceptClipTarget.CanPasteClipBoardObjects);
					}

					m_cmdFrontIns.setEnabled(compACLIsEnabled);
					m_cmdBackIns.setEnabled(compACLIsEnabled);
					m_cmdReplace.setEnabled(compACLIsEnabled);
				}
				else
				{
					cmdPaste.setEnabled(false);
					m_cmdFrontIns.setEnabled(false);
					m_cmdBackIns.setEnabled(false);
					m_cmdReplace.setEnabled(false);
				}

				// Runs after the standard enabling, so any state the selection controller sets
				// here is the final one.
				if (selectedComponents.CurrentSelController != null)
					selectedComponents.CurrentSelController.DoCommandEnabling();
			}

		}
		
		internal void AdjustStartProcessCmd()
		{
			bool enableCmd = false;
			// Enabled for exactly one selected component that is itself, or has an ancestor that
			// is, an I_StartProcessing.
			if (selectedComponents.Count == 1)
			{
				I_StartProcessing aStartProcessCmp = GetStartProcessingComp(selectedComponents[0]);
				enableCmd = (aStartProcessCmp != null);
			}
			m_cmdStartCmpProc.setEnabled(enableCmd);
		}

		private I_StartProcessing GetStartProcessingComp(Component aComp)
		{
			// Walks up the Parent chain and returns the nearest I_StartProcessing, including the
			// component itself. It returns null once the root is passed without a match.
			I_StartProcessing retSPC = aComp as I_StartProcessing;
			if (retSPC != null)
				return retSPC;
			else if (aComp.Parent != null)
				return GetStartProcessingComp(aComp.Parent);
			else
				return null;
		}
		
		private void AdjustUndoRedoCmd()
		{
			// With no project both are disabled; otherwise they mirror the memento holder's
			// backward and forward history.
			if (currProject == null)
			{
				cmdUndo.setEnabled(false);
				cmdRedo.setEnabled(false);
			}
			else
			{
				cmdUndo.setEnabled(currProject.MementoHolder.hasBackwardSteps());
				cmdRedo.setEnabled(currProject.MementoHolder.hasForwardSteps());
			}
		}

		private I_AcceptsClipBoardObjects GetClipBoardAcceptable()
		{
			I_AcceptsClipBoardObjects retAcc = null;
			MainForm mainForm = CXWinApplication.CurrentApplication.StartWindow as MainForm;
			// Only the active page of the design tile window counts, and only while that window
			// has focus. Otherwise the result is null and callers fall back to the global
			// selection.
			if (mainForm != null && mainForm.TWDesign.ContainsFocus)
			{
				retAcc = mainForm.TWDesign.ActiveDesPage as I_AcceptsClipBoardObjects;
			}
			return retAcc;
		}

		internal void NewProject(string aPrefCat)
		{
			newProject(aPrefCat);
		}

		internal void InsertNewDefaultCmpIn()
		{
			// A temporary group named "NewCmpIn" makes GetSubCommands return the new-into commands
			// for the current selection. The first enabled one is run, an error is shown when none
			// could run, and the returned group is disposed.
			CXCommandGroup cmdGrp = new CXCommandGroup("NewCmpIn", false, false);
			cmdGrp = GetSubCommands(cmdGrp);
			if (!InsertNewDefaultCmp(cmdGrp))
			{
				string mainMsg = CXResMan.RM.GetString("msgErrNewCmpIn");
				string hintMsg = CXResMan.RM.GetString("msgErrNewCmpInH");
				CXMessageBox.ShowMessage(mainMsg, hintMsg, new CXHelpAttribute("hdlgErrCmpNewIn"));
			}

			cmdGrp.L_Dispose();
		}

		internal void InsertNewDefaultCmpBackIns()
		{
			// Same procedure as InsertNewDefaultCmpIn, but GetSubCommands returns the commands
			// that insert behind the selection.
			CXCommandGroup cmdGrp = new CXCommandGroup("NewCmpBack", false, false);
			cmdGrp = GetSubCommands(cmdGrp);
			if (!InsertNewDefaultCmp(cmdGrp))
			{
				string mainMsg = CXResMan.RM.GetString("msgErrNewCmpBackIns");
				string hintMsg = CXResMan.RM.GetString("msgErrNewCmpBackInsH");
				CXMessageBox.ShowMessage(mainMsg, hintMsg, new CXHelpAttribute("hdlgErrCmpNewBackIns"));
			}

			cmdGrp.L_Dispose();
		}

		private bool InsertNewDefaultCmp(CXCommandGroup aNewCmpCmdGrp)
		{
			// Depth-first search: it performs the first enabled NewComponent met in order and
			// descends into enabled sub-groups. For example, [disabled A, enabled group {B},
			// enabled C] performs B and never reaches C; false means nothing ran.
			bool hasDoneAction = false;
			foreach (CXCommandElement ce in aNewCmpCmdGrp)
			{
				NewComponent newCmpCmd = ce as NewComponent;
				if (newCmpCmd != null)
				{
					if (newCmpCmd.isEnabled()) // the first enabled new component command, is taken as exec.
					{
						newCmpCmd.perform();
						hasDoneAction = true;
						break;
					}
				}
				else
				{
					CXCommandGroup cmdGrp = ce as CXCommandGroup;
					if (cmdGrp != null && cmdGrp.isEnabled())
					{
						hasDoneAction = InsertNewDefaultCmp(cmdGrp);
						if (hasDoneAction)
						{
							break;
						}
					}
				}
			}
			
			return hasDoneAction;
		}

		internal Component CreateAndInsertNewComponent(XmlSchemaElement anXmlSchemaElement, XMLSchema aSchema, Component aTargetComponent, int anInsertPos, bool aReplState)
		{
			// Returns null when creation failed or insertion raised a validation error; otherwise
			// returns the inserted component.
			Component newComponent = CreateNewComponent(anXmlSchemaElement, aSchema, aTargetComponent);
			if (newComponent != null)
				newComponent = InsertNewComponent(newComponent, aTargetComponent, anInsertPos, aReplState);

			return newComponent;
		}

		internal Component CreateNewComponent(XmlSchemaElement anXmlSchemaElement, XMLSchema aSchema, Component aTargetComponent)
		{
			Component newComponent = null;
			// A read-only project shows its message and yields null without creating anything. A
			// NewCompGenException is reported to the user and also yields null.
			if (CheckForProjectIsEditable())
			{
				try
				{
					newComponent = Component.CreateComponent(anXmlSchemaElement, aSchema, aTargetComponent);
				}
				catch (Model.Exc.NewCompGenException ncgEx)
				{
					if (newComponent != null)
					{
						newComponent.L_Dispose();
						newComponent = null;
					}

					CXMessageBox.ShowMessage(CXResMan.RM.GetString("msgXCmpGenErrOccurred"), ncgEx.Message + "\n", new CXHelpAttribute("hdlgErrXCmpGen"));
				}
			}

			return newComponent;
		}

		internal Component InsertNewComponent(Component aNewComponent, Component aTargetComponent, int anInsertPos, bool aReplState)
		{
			try
			{
				// Reset so that a forced save below happens only if this insertion requested one.
				SaveRequestState = false;

				ComponentCollection newComps = new ComponentCollection();
				newComps.Add(aNewComponent);
				// Replace mode wraps the component at anInsertPos in a collection and replaces it
				// with the new one. An index outside 0..Count-1 leaves the target unchanged.
				if (aReplState)
				{
					if (anInsertPos >= 0 && anInsertPos < aTargetComponent.L_Components.Count)
					{
						ComponentCollection replComps = new ComponentCollection();
						replComps.Add(aTargetComponent.L_Components[anInsertPos]);
						replComps.ReplaceComponents(newComps);
					}
				}
				else
				{
					aTargetComponent.L_Components.InsertNewComponent(aNewComponent, aTargetComponent, anInsertPos);
				}

				if (SaveRequestState)
					this.SaveProject(true);

				// Editor rule: use the controller's own editor if it gives one. Otherwise open the
				// default editor only when the controller opens new components, the component is
				// non-structural or auto-opens, and it is not a structural component without a
				// design page. For example, a structural component with AutoOpenEditor but no
				// design page opens nothing.
				if (m_editNewComponent && selectedComponents.CurrentSelController != null)
				{
					MainForm mainForm = CXWinApplication.CurrentApplication.StartWindow as MainForm;
					if (mainForm != null && mainForm.ContainsFocus)
					{
						GenDesPageWithSelection gdp = selectedComponents.CurrentSelController.GetComponentEditor(aNewComponent);
						if (gdp != null)
						{
							mainForm.TWDesign.ShowCmpEditablePage(gdp, aNewComponent);
						}
						else if (selectedComponents.CurrentSelController.OpenNewComponentInEditor && (!aNewComponent.IsStructural || aNewComponent.AutoOpenEditor) && !(aNewComponent.IsStructural && !aNewComponent.HasDesPage))
						{
							mainForm.TWDesign.ShowCmpDefaultEditorPage(aNewComponent);
						}
					}
				}
			}
			catch (XmlValidationException xvEx)
			{
				// On a validation error the new component is disposed and null is returned, so
				// callers must not keep using the instance they passed in.
				aNewComponent.L_Dispose();
				aNewComponent = null;

				CXMessageBox.ShowMessage(CXResMan.RM.GetString("msgCmpInsImp"), xvEx.Message + "\n", new CXHelpAttribute("hdlgErrXmlVal"));
			}
			return aNewComponent;
		}

		internal void SetCmpIDRunRequired()
		{
			// Read by OpenProject after loading; it is reset to false at the start of each open.
			m_cmpIDRunRequired = true;
		}

		internal bool SetMaxCompID(long aCmpID)
		{
			bool OKState = true;
			// Keeps a running maximum, so IDs 5, 12, 7 leave 12. Only while a project is opening
			// is the ID also given to the validator, whose answer is returned; at any other time
			// the result is true.
			m_maxComponentID = Math.Max(m_maxComponentID, aCmpID);
			if (m_inProjOpenProcess)
			{
				OKState = m_cmpIDValidator.SetTrue(aCmpID);
			}
			return OKState;
		}

		internal void OpenProject(string aProjectPath, bool closeCurrBefore)
		{
			// Ignored while an open is already running. The finally block always clears the flag
			// and disposes the validator, even if loading throws.
			if (!m_inProjOpenProcess)
			{
				m_inProjOpenProcess = true;
				try
				{
					bool doOpen = true;
					// When closing is refused (for example Cancel on the save prompt), nothing is
					// opened.
					if (closeCurrBefore)
					{
						doOpen = closeCurrentProject();
					}

					if (doOpen)
					{
						m_cmpIDRunRequired = false;
						m_maxComponentID = 0;
						m_cmpIDValidator = new CXBoolStorage();
					
						innerOpenProject(aProjectPath);

						Project proj = currProject;
						// ID fix-up applies only to a writable project. The highest seen ID is
						// handed over first, then a reported ID problem leads to a warning and a
						// full AssignCmpIDs.
						if (proj != null && !proj.IsReadOnly)
						{
							proj.SetMaxComponentID(m_maxComponentID);
							if (m_cmpIDRunRequired)
							{
								string mainMsg = CXResMan.RM.GetString("msgPrjLoadErrCmpID");
								string hintMsg = CXResMan.RM.GetString("msgPrjLoadErrCmpIDHnt");
								hintMsg = hintMsg + "\n\n" + CXResMan.RM.GetString("msgPrjLoadErrCmpIDHnt2");
								CXMessageBox.ShowMessage(CXIconType.Warning, mainMsg, hintMsg, CXMessageType.Close, null);
							
								proj.AssignCmpIDs();
							}
						}
					}
				}
				finally
				{
					m_inProjOpenProcess = false;
					if (m_cmpIDValidator != null)
					{
						m_cmpIDValidator.L_Dispose();
						m_cmpIDValidator = null;
					}
				}
			}
		}
		
		internal void OpenProjectDlg()
		{
			OpenProjectDlg(false);
		}

		internal void OpenProjExamplesDlg()
		{
			OpenProjectDlg(true);
		}

        private void OpenProjectDlg(bool openExamples)
        {
            // The current project is closed, with a save prompt if needed, before the dialog
            // appears; refusing to close shows no dialog.
            if (this.closeCurrentProject())
            {
				StringBuilder filterStr = new StringBuilder();
                filterStr.Append(CXResMan.RM.GetString("dlgOpenProjFiles"));
				filterStr.Append(" (*");
				filterStr.Append(".cxp");
				filterStr.Append(")|*");
				filterStr.Append(".cxp");
				filterStr.Append("|");
				filterStr.Append(CXResMan.RM.GetString("dlgOpenAllFiles"));
				filterStr.Append(" (*.*)|*.*");

                using (OpenFileDialog projectDlg = new OpenFileDialog())
                {
                    if (openExamples)
                    {
                        projectDlg.InitialDirectory = StnSysProjExamplesDirectory;
                    }
                    else
                    {
                        projectDlg.InitialDirectory = m_lastOpenProjectDirectory;
                    }
                    projectDlg.Filter = filterStr.ToString();
                    projectDlg.FilterIndex = 1;
                    projectDlg.Multiselect = false;
					// RestoreDirectory is set only when browsing examples, so the examples folder
					// does not become the process's current directory.
					projectDlg.RestoreDirectory = openExamples;
                    if (projectDlg.ShowDialog(CXWinApplication.CurrentApplication.StartWindow) == DialogResult.OK)
                    {
                        string dirPart = Path.GetDirectoryName(projectDlg.FileName);

                        // if projFile is inside her own SubDir, then check if it was not 
                        // inside a parent dirctory with the same name!
                        if (projectDlg.FileName.EndsWith(".cxp"))
                        {
                            int pos = CXIOUtils.GetLastDirectorySeparatorPosition(projectDlg.FileName);
                            if (pos >= 0)
                            {
                                string projDirName = Path.GetFileNameWithoutExtension(projectDlg.FileName);
                                if (dirPart.EndsWith(projDirName))
                                {
                                    dirPart = dirPart.Substring(0, dirPart.Length - projDirName.Length - 1);
                                }
                            }
                        }
						if (!openExamples)
						{
							m_lastOpenProjectDirectory = dirPart;
						}

                        // The project was already closed before the dialog, so no second close is
                        // requested.
                        this.OpenProject(projectDlg.FileName, false);
                    }
                }
            }
        }

		internal bool CheckedSaveProject()
		{
			return CheckedSaveProject(false);
		}

		internal bool CheckedSaveProject(bool withEditorTest)
		{
			// With the editor test, valid pending input is committed first and invalid input
			// aborts the save with false.
			if (withEditorTest && m_currTextEditor != null && m_currTextEditor.HasPendingChanges)
			{
				if (m_currTextEditor.IsValidInput())
					m_currTextEditor.StopEditing();
				else
					return false;
			}

			// Unapplied schema changes or data that fails schema validation block the save before
			// anything is written.
			bool OKState = this.CanDoSaveOperation();
			if (OKState)
				OKState = this.SaveProject(false);

			return OKState;
		}

		private bool SaveProject(bool forcedSave)
		{
			// Default save path, which uses the AutoGen backup mode.
			return this.SaveProject(forcedSave, ProjectBackupController.BackupMode.AutoGen);
		}
		private bool SaveProject(bool forcedSave, ProjectBackupController.BackupMode aBUMode)
		{
			bool savedOK = false;
			// A read-only project shows its message and is never written, so the result stays
			// false.
			if (! CheckProjectHasReadOnlyState())
			{
				bool contForward = true;
				// Forced saves skip the backup configuration and target checks; user-triggered
				// saves stop when either check fails.
				if (!forcedSave)
				{
					contForward = CheckBUConf(currProject);
					if (contForward)
						contForward = CheckBUTargAvail(currProject, aBUMode);
				}

				if (contForward)
				{
					HandleForcedSaveState(forcedSave);

					// A forced save continues even when the editor holds invalid input; a normal
					// save stops there.
					if (CanSaveFromEditState(forcedSave))
					{
						AppConnector.Inst.EnsureConsistentLinks();

						FireBeforeProjectSave();

						savedOK = true;
						Form startWin = CXWinApplication.CurrentApplication.StartWindow;
						startWin.Cursor = Cursors.WaitCursor;
						try
						{
							try
							{
								DirectoryInfo saveProjDirInfo = new DirectoryInfo(currProject.Path);
								// The marker is written before Save and deleted only after it. If
								// Save throws, the marker stays, savedOK becomes false, and the
								// next open of this directory warns about the unfinished save.
								FileInfo saveCtlInfo = BuildSaveCtlFile(saveProjDirInfo);

								currProject.Save();

								saveCtlInfo.Delete();
							}
							catch (Exception ex)
							{
								CXMessageBox.ShowMessage(CXIconType.Error, CXResMan.RM.GetString("msgErrProjSave"), ex.Message, CXMessageType.Close, new CXHelpAttribute("hdlgErrProjSave"));
								savedOK = false;
							}

							// The backup runs only after a successful write, and its result
							// becomes the overall result, so a failed backup returns false even
							// though the project file was saved.
							if (savedOK)
							{
								ProjectBackupController buController = null;
								try
								{
									buController = new ProjectBackupController(currProject);
									savedOK = buController.StartBackup(aBUMode);
								}
								finally
								{
									if (buController != null)
										buController.L_Dispose();
								}
							}
						}
						finally
						{
							startWin.Cursor = Cursors.Default;
						}
					}
				}
			}

			return savedOK;
		}

		private bool CheckProjectHasReadOnlyState()
		{
			// Shows the read-only message and returns true when the project is read-only.
			bool hasReadOnlyState = false;
			if (currProject.IsReadOnly)
			{
				ShowProjectReadOnlyMsg(CXResMan.RM.GetString("msgErrProjNoSaveReadOnlyM"));
				hasReadOnlyState = true;
			}
			return hasReadOnlyState;
		}

		private void HandleForcedSaveState(bool forcedSave)
		{
            // The explanation dialog appears only for forced saves while the flag is set; ticking
            // the dialog's request option turns it off.
            if (forcedSave && m_showForcedSaveMsg)
            {
                CXDialogResult result = CXMessageBox.ShowMessage(CXIconType.None, CXResMan.RM.GetString("msgDlgForcedSaveMainTxt"), CXResMan.RM.GetString("msgDlgForcedSaveExplTxt"),
                                    CXMessageType.Close, true, null, new CXHelpAttribute("hdlgForcedSave"));
                m_showForcedSaveMsg = ! result.UserReqState;
            }
		}

		private bool CanSaveFromEditState(bool forcedSave)
		{
			// Valid pending input is committed. Invalid input blocks only non-forced saves; a
			// forced save goes ahead and leaves that input uncommitted.
			if (m_currTextEditor != null && m_currTextEditor.HasPendingChanges)
			{
				if (m_currTextEditor.IsValidInput())
				{
					m_currTextEditor.StopEditing();
				}
				else
				{
					if (! forcedSave)
						return false;
				}
			}
			return true;
		}

		internal FileInfo GetSaveCtlFileInfo(DirectoryInfo aTargetDirInfo)
		{
			// The marker path depends only on the directory, so save, restore and open all look at
			// the same file.
			string saveCtlFN = Path.Combine(aTargetDirInfo.FullName, SAVE_RUNNING_CTLFILE_NAME);
			return new FileInfo(saveCtlFN);
		}


		private FileInfo BuildSaveCtlFile(DirectoryInfo aTargetDirInfo)
		{
			// Creates the directory if it is missing, then an empty marker file; the stream is
			// closed in finally even if Flush throws.
			if (! Directory.Exists(aTargetDirInfo.FullName))
				aTargetDirInfo.Create();

			FileInfo saveCtlInfo = GetSaveCtlFileInfo(aTargetDirInfo);
			FileStream fs = null;
			try
			{
				fs = saveCtlInfo.Create();
				fs.Flush();
			}
			finally
			{
				if (fs != null)
					fs.Close();
			}

			return saveCtlInfo;
		}

		internal bool CloseProject()
		{
			return closeCurrentProject();
		}

		internal void ShowBackupProtocol()
		{
			DlgBUProtocol dlgProt = null;
			// Reports a BUProtocolException without an explanation through a new
			// CXGenBackupException with a generic main message; the dialog is disposed in every
			// case.
			try
			{
				dlgProt = new DlgBUProtocol(this.currProject.Path);
				dlgProt.ShowDialog(CXWinApplication.CurrentApplication.StartWindow);
			}
			catch (BUProtocolException bupEx)
			{
				CXGenBackupException genEx = bupEx;
				if (String.IsNullOrEmpty(genEx.Explanation))
				{
					genEx = new CXGenBackupException(CXResMan.RM.GetString("msgBUPtcErrMainMessage"), bupEx.Message, new CXHelpAttribute("hdlgErrBUProtGen"));
				}
				CXMessageBox.ShowAppExceptionError(genEx);
			}
			finally
			{
				if (dlgProt != null)
				{
					dlgProt.L_Dispose();
					dlgProt.Dispose();
				}
			}
		}

		internal void DoAddOnBackup()
		{
			if (CanStartBUorRest())
			{
				if (currProject.HasAutoGenBackup)
				{
					if (CanDoSaveOperation())
						this.SaveProject(false, ProjectBackupController.BackupMode.ForcedMain);
				}
				else
				{
					ShowBUConfErrMessage(CXResMan.RM.GetString("msgBUErrAutoBUNotConfiguredH"));
				}
			}
		}

		internal void DoManualBackup()
		{
			// Same as DoAddOnBackup, but it requires manual backup configuration and saves with
			// Manual mode.
			if (CanStartBUorRest())
			{
				if (currProject.HasManualGenBackup)
				{
					if (CanDoSaveOperation())
						this.SaveProject(false, ProjectBackupController.BackupMode.Manual);
				}
				else
				{
					ShowBUConfErrMessage(CXResMan.RM.GetString("msgBUErrManBUNotConfiguredH"));
				}
			}
		}

		internal void DoBURestore()
		{
			// Restoring is allowed with no project open. With a project, the usual read-only and
			// editor checks apply and links are made consistent before the dialog.
			if (currProject == null || CanStartBUorRest())
			{
				if (currProject != null)
				{
					AppConnector.Inst.EnsureConsistentLinks();
				}
				DlgRestore dlgRest = new DlgRestore();
				DialogResult dlgRes = dlgRest.ShowDialog(CXWinApplication.CurrentApplication.StartWindow);
				if (dlgRes == DialogResult.OK)
				{
					DirectoryInfo sourceBUDir = dlgRest.SourceBackupDir;
					DirectoryInfo targetBUDir = dlgRest.TargetBackupDir;
					// The current project is closed before the restore writes files, so nothing
					// of the old project stays attached while its directory may be overwritten.
					// A modified project is offered for saving first; Cancel or a failed save
					// keeps it open and nothing is restored.
					if (sourceBUDir != null && targetBUDir != null && closeCurrentProject())
					{
						ProjectBackupController buController = null;
						try
						{
							// The marker is created in the target and passed to the restore as a
							// file to skip. It is deleted only after a successful restore, so a
							// failed restore leaves it and the next open of the target warns.
							FileInfo saveCtlInfo = BuildSaveCtlFile(targetBUDir);
							string[] skipFileList = new string[] { saveCtlInfo.FullName };

							buController = new ProjectBackupController(null);
							bool restOk = buController.StartRestore(sourceBUDir, targetBUDir, skipFileList);
							if (restOk)
							{
								saveCtlInfo.Delete();
								// innerOpenProject accepts a directory as well as a project file
								// path, so the restored directory is opened directly.
								this.OpenProject(targetBUDir.FullName, false);
							}
						}
						catch (Exception ex)
						{
							CXMessageBox.ShowMessage(CXIconType.Error, CXResMan.RM.GetString("msgBURestErrMainMessage"), ex.Message, CXMessageType.Close, new CXHelpAttribute("hdlgErrBURestGen"));
						}
						finally
						{
							if (buController != null)
								buController.L_Dispose();
						}
					}
				}

				dlgRest.L_Dispose();
				dlgRest.Dispose();
			}
		}

		private bool CanStartBUorRest()
		{
			bool canStart = false;
			// False for no project, a read-only project, or invalid pending editor input; valid
			// pending input is committed first.
			if (currProject != null && !CheckProjectHasReadOnlyState())
			{
				if (m_currTextEditor != null && m_currTextEditor.HasPendingChanges)
				{
					if (m_currTextEditor.IsValidInput())
					{
						m_currTextEditor.StopEditing();
						canStart = true;
					}
				}
				else
				{
					canStart = true;
				}
			}
			return canStart;
		}

		private bool CheckBUConf(Project aProject)
		{
			bool targetOK = false;
			try
			{
				// Any CXGenBackupException from the check is shown with a correction hint and
				// turns the result into false.
				aProject.CheckBackupConf();
				targetOK = true;
			}
			catch (CXGenBackupException bkpEx)
			{
				ShowBUConfErrMessage(bkpEx.Message);
			}
			return targetOK;
		}

		private void ShowBUConfErrMessage(string aHintText)
		{
			// The hint is the exception text followed by a general correction hint, separated by a
			// space.
			string hintText = aHintText + " " + CXResMan.RM.GetString("msgPropErrCorrection");
			CXMessageBox.ShowMessage(CXIconType.Error, CXResMan.RM.GetString("msgBUErrBUNotConfiguredM"), hintText,
						CXMessageType.Close, new CXHelpAttribute("hdlgErrBUConfig"));
		}

		private bool CheckBUTargAvail(Project aProject, ProjectBackupController.BackupMode aBackupMode)
		{
			bool targetOK = false;
			try
			{
				// Checks that the backup target for the given mode is available; a failure is
				// reported and the save is stopped.
				aProject.CheckBackupDirAvailability(aBackupMode);
				targetOK = true;
			}
			catch (CXGenBackupException bkpEx)
			{
				ShowBUTargDirErrMessage(bkpEx.Message);
			}
			return targetOK;
		}

		private void ShowBUTargDirErrMessage(string aHintText)
		{
			// The exception text and the target-directory hint are separated by a blank line.
			string hintText = aHintText + "\n\n" + CXResMan.RM.GetString("msgBUErrTargetDirAvail");
			CXMessageBox.ShowMessage(CXIconType.Error, CXResMan.RM.GetString("msgBUErrBUNotConfiguredM"), hintText,
						CXMessageType.Close, new CXHelpAttribute("hdlgErrBUTargDir"));
		}

		internal void CutObjects()
		{
			// Copies to the clipboard and then deletes. The clipboard receives the focused page's
			// components when it offers them, but deletion always goes through
			// DeleteSelectedObjects on the global selection, with its own checks.
			if (CheckForProjectIsEditable() && CheckForNotEditableComponents())
			{
				ComponentCollection coll = null;
				I_AcceptsClipBoardObjects acceptClipTarget = GetClipBoardAcceptable();
				if (acceptClipTarget != null)
					coll = acceptClipTarget.GetComponentsForClipBoard();

				if (coll == null) coll = this.selectedComponents;

				CmpClipBoard.Inst.Add(coll);
				DeleteSelectedObjects();
			}
		}

		internal void CopyObjects()
		{
			// Same source choice as CutObjects, without deleting; a page that returns null falls
			// back to the selection.
			if (CheckForProjectIsEditable() && CheckForNotEditableComponents())
			{
				ComponentCollection coll = null;
				I_AcceptsClipBoardObjects acceptClipTarget = GetClipBoardAcceptable();
				if (acceptClipTarget != null)
					coll = acceptClipTarget.GetComponentsForClipBoard();

				if (coll == null) coll = this.selectedComponents;

				CmpClipBoard.Inst.Add(coll);
			}
		}

		internal void PasteObjects()
		{
			// Pasting is refused while schema changes are unapplied and the clipboard holds a
			// UnitFile. A focused page that accepts clipboard objects receives the paste;
			// otherwise the components are inserted into the selection.
			if (CheckForProjectIsEditable())
			{
				try
				{
					ComponentCollection compColl = CmpClipBoard.Inst.GetLastCompColl();
					if (!TestForUnAppliedSchemaChanges(compColl))
					{
						this.SaveRequestState = false;

						I_AcceptsClipBoardObjects acceptClipTarget = GetClipBoardAcceptable();
						if (acceptClipTarget != null)
							acceptClipTarget.PasteComponents(compColl);
						else
							this.selectedComponents.InsertComponents(compColl);

						if (this.SaveRequestState)
							this.SaveProject(true);
					}
				}
				catch (XmlValidationException xvEx)
				{
					CXMessageBox.ShowMessage(CXResMan.RM.GetString("msgCmpInsImp"), xvEx.Message + "\n", new CXHelpAttribute("hdlgErrXmlVal"));
				}
			}
		}

		internal void DeleteSelectedObjects()
		{
			this.DeleteSelectedObjects(this.selectedComponents);
		}

		internal void DeleteSelectedObjects(ComponentCollection aDelCompColl)
		{
			// Every component must be editable; the first one that is not shows its message and
			// nothing is deleted.
			if (CheckForProjectIsEditable() && CheckForNotEditableComponents(aDelCompColl))
			{
				try
				{
					// Deleting a UnitFile is refused while schema changes are unapplied; other
					// components are deleted regardless.
					if (! TestForUnAppliedSchemaChanges(aDelCompColl))
					{
						this.SaveRequestState = false;
						aDelCompColl.DeleteComponents();

						if (this.SaveRequestState)
							this.SaveProject(true);
					}
				}
				catch (XmlValidationException xvEx)
				{
					CXMessageBox.ShowMessage(CXResMan.RM.GetString("msgCmpDelImp"), xvEx.Message + "\n", new CXHelpAttribute("hdlgErrXmlVal"));
				}
			}
		}

		private bool CheckForProjectIsEditable()
		{
			// Returns true when no project is open; only an open read-only project blocks editing.
			Project proj = ProjHandler.Inst.CurrentProject;
			bool isEditable = true;
			if (proj != null && proj.IsReadOnly)
			{
				ShowProjectReadOnlyMsg(CXResMan.RM.GetString("msgErrProjNoChasReadOnlyM"));
				isEditable = false;
			}
			return isEditable;
		}

		private bool CheckForNotEditableComponents()
		{
			return CheckForNotEditableComponents(this.selectedComponents);
		}

		private bool CheckForNotEditableComponents(ComponentCollection aCompColl)
		{
			bool OKState = true;
			// Stops at the first non-editable component and reports only that one.
			foreach (Component comp in aCompColl)
			{
				if (! comp.IsEditable)
				{
					CXMessageBox.ShowMessage(CXResMan.RM.GetString("msgErrCompNotEditable"), comp.NotEditableErrMsg, new CXHelpAttribute("hdlgErrCmpNoEdit"));
					OKState = false;
					break;
				}
			}
			return OKState;
		}

		internal void FrontInsertSelectedObjects()
		{
			// Inserts the last clipboard collection in front of the selection, with the same
			// schema gate and forced-save handling as PasteObjects.
			if (CheckForProjectIsEditable())
			{
				try
				{
					ComponentCollection compColl = CmpClipBoard.Inst.GetLastCompColl();
					if (!TestForUnAppliedSchemaChanges(compColl))
					{
						this.SaveRequestState = false;

						selectedComponents.FrontInsertComponents(compColl);

						if (this.SaveRequestState)
							this.SaveProject(true);
					}
				}
				catch (XmlValidationException xvEx)
				{
					CXMessageBox.ShowMessage(CXResMan.RM.GetString("msgCmpInsImp"), xvEx.Message + "\n", new CXHelpAttribute("hdlgErrXmlVal"));
				}
			}
		}

		internal void BackInsertSelectedObjects()
		{
			// Inserts the last clipboard collection behind the selection, with the same schema
			// gate and forced-save handling as PasteObjects.
			if (CheckForProjectIsEditable())
			{
				try
				{
					ComponentCollection compColl = CmpClipBoard.Inst.GetLastCompColl();
					if (!TestForUnAppliedSchemaChanges(compColl))
					{
						this.SaveRequestState = false;

						selectedComponents.BackInsertComponents(compColl);

						if (this.SaveRequestState)
							this.SaveProject(true);
					}
				}
				catch (XmlValidationException xvEx)
				{
					CXMessageBox.ShowMessage(CXResMan.RM.GetString("msgCmpInsImp"), xvEx.Message + "\n", new CXHelpAttribute("hdlgErrXmlVal"));
				}
			}
		}

		internal void ReplaceSelectedObjects()
		{
			// Replaces the selection with the last clipboard collection, with the same schema gate
			// and forced-save handling as PasteObjects.
			if (CheckForProjectIsEditable())
			{
				try
				{
					ComponentCollection compColl = CmpClipBoard.Inst.GetLastCompColl();
					if (!TestForUnAppliedSchemaChanges(compColl))
					{
						this.SaveRequestState = false;

						selectedComponents.ReplaceComponents(compColl);

						if (this.SaveRequestState)
							this.SaveProject(true);
					}
				}
				catch (XmlValidationException xvEx)
				{
					CXMessageBox.ShowMessage(CXResMan.RM.GetString("msgCmpInsImp"), xvEx.Message + "\n", new CXHelpAttribute("hdlgErrXmlVal"));
				}
			}
		}

		internal void EditSelectedObjects()
		{
			// Only the top-level components of the selection are opened, and no read-only check is
			// made because editing here only opens an editor page.
			if (CheckForNotEditableComponents())
			{
				MainForm mainForm = CXWinApplication.CurrentApplication.StartWindow as MainForm;
				ComponentCollection topLevelComps = selectedComponents.GetTopLevelComponents(false);
				if (mainForm != null)
					mainForm.TWDesign.ShowCmpDefaultEditorPage(topLevelComps);
			}
		}

		internal void EditObject(Component aCmp)
		{
			// A non-editable component is silently ignored; no message is shown.
			if (aCmp.IsEditable)
			{
				MainForm mainForm = CXWinApplication.CurrentApplication.StartWindow as MainForm;
				if (mainForm != null)
					mainForm.TWDesign.ShowCmpDefaultEditorPage(aCmp);
			}
		}

		internal void EditSelectedObjectAndOpenCmpBox()
		{

		}

		internal void Undo()
		{
			// Pending editor input must be accepted first. The forced-save flag is reset only when
			// a project exists, since there is nothing to undo otherwise.
			if (AcceptPendingChanges())
			{
				if (currProject != null)
				{
					this.SaveRequestState = false;

					currProject.MementoHolder.goBackward();
				
					if (this.SaveRequestState)
						this.SaveProject(true);
				}
			}
		}

		internal void Redo()
		{
			if (AcceptPendingChanges())
			{
				// Unlike Undo, the flag is reset before the project check, which makes no
				// difference when no project is open.
				this.SaveRequestState = false;
			
				if (currProject != null)
					currProject.MementoHolder.goForward();

				if (this.SaveRequestState)
					this.SaveProject(true);
			}
		}

		internal void MultipleUndo(int stepCount)
		{
			if (AcceptPendingChanges())
			{
				if (currProject != null)
				{
					this.SaveRequestState = false;

					// Steps back stepCount mementos in one call, with a single forced save
					// afterwards if one was requested.
					currProject.MementoHolder.goBackward(stepCount);
				
					if (this.SaveRequestState)
						this.SaveProject(true);
				}
			}
		}

		internal void MultipleRedo(int stepCount)
		{
			if (AcceptPendingChanges())
			{
				this.SaveRequestState = false;
			
				// Steps forward stepCount mementos in one call, with a single forced save
				// afterwards if one was requested.
				if (currProject != null)
					currProject.MementoHolder.goForward(stepCount);

				if (this.SaveRequestState)
					this.SaveProject(true);
			}
		}

		internal void StartProcessForCurrentSelection()
		{
			// Output is cleared first, even when invalid editor input then stops the start.
			Output.Inst.Clear();
			if (AcceptPendingChanges())
			{
				MainForm mainForm = CXWinApplication.CurrentApplication.StartWindow as MainForm;
				// The wait cursor is reset in finally, so a failing process start does not leave
				// it set.
				mainForm.Cursor = Cursors.WaitCursor;
				try
				{
					StartProcess(this.selectedComponents);
				}
				finally
				{
					mainForm.Cursor = Cursors.Default;
				}
			}
		}

		internal void VerifySchema()
		{
			if (AcceptPendingChanges())
			{
				// Invalid pending editor input cancels the verification; otherwise it runs under a
				// wait cursor.
				Form startWin = CXWinApplication.CurrentApplication.StartWindow;
				startWin.Cursor = Cursors.WaitCursor;
				try
				{
					InnerVerifySchema();
				}
				finally
				{
					startWin.Cursor = Cursors.Default;
				}
			}
		}

		private bool InnerVerifySchema()
		{
			// Only schemas with unapplied changes are validated, and the loop stops at the first
			// invalid one. The success message appears only when all passed, and the message
			// coordinator is always reset in finally.
			Output.Inst.SetMessageCoordinator(this, "SchemaVerify");
			bool isValid = true;
			try
			{
				foreach (I_SchemaComponent aSchemaComp in m_loadedSchemas.Values)
				{
					if (aSchemaComp.HasUnAppliedChanges)
					{
						if (! aSchemaComp.ValidateSchema())
						{
							isValid = false;
							break;
						}
					}
				}

				if (isValid)
				{
					Output.Inst.AddMessageID("SchemaVerify", "msgSValSchemaValid", true);
				}
			}
			finally
			{
				Output.Inst.ResetMessageCoordinator(this, "SchemaVerify");
			}

			return isValid;
		}

		internal void ApplySchema()
		{
			// Invalid pending editor input cancels the apply; otherwise it runs under a wait
			// cursor.
			if (AcceptPendingChanges())
			{
				Form startWin = CXWinApplication.CurrentApplication.StartWindow;
				startWin.Cursor = Cursors.WaitCursor;
				try
				{
					InnerApplySchema();
				}
				finally
				{
					startWin.Cursor = Cursors.Default;
				}
			}
		}

		private bool InnerApplySchema()
		{
			Output.Inst.SetMessageCoordinator(this, "SchemaApply");
			bool isApplied = true;
			try
			{
				// Every changed schema is tried, even after one fails, and all alterations happen
				// between StartRecording and StopRecording of the project's memento holder.
				// SchemaChangedEvent fires for each success; the summary message appears only if
				// none failed.
				currProject.MementoHolder.StartRecording(this);
				foreach (I_SchemaComponent aSchemaComp in m_loadedSchemas.Values)
				{
					if (aSchemaComp.HasUnAppliedChanges)
					{
						if (! aSchemaComp.AlterSchema())
							isApplied = false;
						else
							FireSchemaChangedEvent(aSchemaComp);
					}
				}
				currProject.MementoHolder.StopRecording(this);

				if (isApplied)
				{
					Output.Inst.AddMessageID("SchemaApply", "msgSValSchemaApplied", true);
				}
			}
			finally
			{
				Output.Inst.ResetMessageCoordinator(this, "SchemaApply");
			}

			return isApplied;
		}

		internal bool AcceptPendingChanges()
		{
			bool OKState = true;
			// Valid pending input is committed and invalid input gives false. An editor without
			// pending changes is cancelled, so no editor stays open after this returns true.
			if (m_currTextEditor != null)
			{
				if (m_currTextEditor.HasPendingChanges)
				{
					if (m_currTextEditor.IsValidInput())
						m_currTextEditor.StopEditing();
					else
						OKState = false;
				}
				else
				{
					m_currTextEditor.CancelEditing();
				}
			}
			return OKState;
		}

		internal I_SchemaComponent GetSchemaComponent(string aSchemaName)
		{
			// Hashtable returns null for an unknown key, so a schema name that was never added
			// yields null.
			return (I_SchemaComponent)m_loadedSchemas[aSchemaName];
		}

		internal void AddSchemaComponent(string aSchemaName, I_SchemaComponent anXMLSchemaComponent)
		{
			// A name that is already registered is ignored, so the first component added under a
			// name stays and is not subscribed twice.
			if (! m_loadedSchemas.ContainsKey(aSchemaName))
			{
				m_loadedSchemas.Add(aSchemaName, anXMLSchemaComponent);
				RegisterForSchemaComponentState(anXMLSchemaComponent);
			}
		}

		internal XMLSchema SchemaForSchema
		{
			get
			{
				// Parsed on first access; a failure in the XMLSchema constructor propagates and
				// leaves the field null, so the next access tries again.
				if (m_schemaForSchema == null)
					m_schemaForSchema = GetSchemaForSchema();
				return m_schemaForSchema;
			}
		}

		internal XMLSchema SchemaForProject
		{
			get
			{
				if (m_schemaForProject == null)
					m_schemaForProject = GetSchemaForProject();
				return m_schemaForProject;
			}
		}

		internal XMLSchema SchemaForParText
		{
			get
			{
				if (m_schemaForParText == null)
					m_schemaForParText = GetSchemaForParText();
				return m_schemaForParText;
			}
		}

		internal XMLSchema SchemaForGenText
		{
			get
			{
				if (m_schemaForGenText == null)
					m_schemaForGenText = GetSchemaForGenText();
				return m_schemaForGenText;
			}
		}

		internal XMLSchema SchemaForGlobDict
		{
			get
			{
				if (m_schemaForGlobDict == null)
					m_schemaForGlobDict = GetSchemaForGlobDict();
				return m_schemaForGlobDict;
			}
		}

		private CXTranslator SchemaTranslator
		{
			get
			{
				// Translators are created once from the schema folder; the schema-for-schema file
				// uses "lang_sxsd", while the four project schemas share "lang_pxsd".
				if (m_schemaTranslator == null)
					m_schemaTranslator = new CXTranslator(GetSchemaDir(), "lang_sxsd");
				return m_schemaTranslator;
			}
		}

		private CXTranslator ProjectSchemaTranslator
		{
			get
			{
				if (m_projectSchemaTranslator == null)
					m_projectSchemaTranslator = new CXTranslator(GetSchemaDir(), "lang_pxsd");
				return m_projectSchemaTranslator;
			}
		}

		private XMLSchema GetSchemaForSchema()
		{
			string schemaFile = Path.Combine(GetSchemaDir(), "SForS.xsd");

			return new XMLSchema(schemaFile, SchemaTranslator);
		}

		private XMLSchema GetSchemaForProject()
		{
			string schemaFile = Path.Combine(GetSchemaDir(), "SFProject.xsd");

			return new XMLSchema(schemaFile, ProjectSchemaTranslator);
		}

		private XMLSchema GetSchemaForParText()
		{
			string schemaFile = Path.Combine(GetSchemaDir(), "SFParText.xsd");

			return new XMLSchema(schemaFile, ProjectSchemaTranslator);
		}

		private XMLSchema GetSchemaForGenText()
		{
			string schemaFile = Path.Combine(GetSchemaDir(), "SFGenText.xsd");

			return new XMLSchema(schemaFile, ProjectSchemaTranslator);
		}

		private XMLSchema GetSchemaForGlobDict()
		{
			string schemaFile = Path.Combine(GetSchemaDir(), "SFGlobDict.xsd");

			return new XMLSchema(schemaFile, ProjectSchemaTranslator);
		}

		internal string GetSchemaDir()
		{
			// Schema files are read from a Schema folder under the install location, never from
			// the project.
			return Path.Combine(Application.StartupPath, "Schema");
		}

		private void RegisterForSchemaComponentState(I_SchemaComponent anXMLSchemaComponent)
		{
			// Ignores null. The subscription lasts until ClearSchemaComponentList unsubscribes it.
			if (anXMLSchemaComponent != null)
				anXMLSchemaComponent.HasUnAppliedChangesChangedEvent += new System.EventHandler(this.OnHasUnAppliedChangesCha_schemaCmp);
		}
		private void UnRegisterForSchemaComponentState(I_SchemaComponent anXMLSchemaComponent)
		{
			if (anXMLSchemaComponent != null)
				anXMLSchemaComponent.HasUnAppliedChangesChangedEvent -= new System.EventHandler(this.OnHasUnAppliedChangesCha_schemaCmp);
		}

		private void ClearSchemaComponentList()
		{
			// Every component is unsubscribed before the table is emptied, and the schema commands
			// are disabled because no schema has changes left.
			foreach (I_SchemaComponent aSchemaComp in m_loadedSchemas.Values)
				UnRegisterForSchemaComponentState(aSchemaComp);

			m_loadedSchemas.Clear();

			m_cmdVerifySchema.setEnabled(false);
			m_cmdApplySchema.setEnabled(false);
		}

		private bool TestForUnAppliedSchemaChanges(ComponentCollection aCColl)
		{
			bool unAppSChTest = false;

			// Only collections that contain a UnitFile are checked; for any other collection the
			// result is false and no message appears.
			bool containUnitFiles = false;
			foreach (Component comp in aCColl)
			{
				if (comp is UnitFile)
				{
					containUnitFiles = true;
					break;
				}
			}
			
			unAppSChTest = (containUnitFiles && TestForUnAppliedSchemaChanges());

			return unAppSChTest;
		}

		private bool TestForUnAppliedSchemaChanges()
		{
			// Shows the unapplied-schema message and returns true when any schema file has pending
			// changes.
			bool testFail = HasUnAppliedSchemaChanges();
			if (testFail)
			{
				CXMessageBox.ShowMessage(CXResMan.RM.GetString("msgProjHndlUnAppliedSChasM"),
								 CXResMan.RM.GetString("msgProjHndlUnAppliedSChasH"),
								 new CXHelpAttribute("hdlgProjHndlUnAppliedSChas"));
			}

			return testFail;
		}

		private bool HasUnAppliedSchemaChanges()
		{
			// Looks at the project's SchemaFiles rather than m_loadedSchemas; false when no
			// project is open.
			bool hasOpenSchemaChanges = false;

			Project prj = this.currProject;
			if (prj != null)
			{
				foreach (SchemaFile schf in prj.SchemaFiles)
				{
					if (schf.HasUnAppliedChanges)
					{
						hasOpenSchemaChanges = true;
						break;
					}
				}
			}
			return hasOpenSchemaChanges;
		}

		private bool VerifyAllDataWithSchemas()
		{
			bool allDataOK = true;
			Project prj = this.currProject;
			if (prj != null)
			{
				try
				{
					// Validates each schema file's related data files in turn; the first
					// XmlLoadException stops the loop and is shown with its hint text.
					foreach (SchemaFile schf in prj.SchemaFiles)
					{
						schf.ValidateRelatedDataFiles();
					}
				}
				catch (XmlLoadException xleEx)
				{
					string hintText = CXResMan.RM.GetString("msgProjHndlErrDataVerifyH") + "\n\n" + xleEx.HintText;

					CXMessageBox.ShowMessage(CXResMan.RM.GetString("msgProjHndlErrDataVerifyM"), hintText, new CXHelpAttribute("hdlgProjHndlErrDataVerify"));
					allDataOK = false;
				}
			}

			return allDataOK;
		}

		private bool CanDoSaveOperation()
		{
			// Pending schema changes block saving first; only then are all data files validated
			// against their schemas.
			bool canSave = true;
			canSave = !TestForUnAppliedSchemaChanges();
			if (canSave)
				canSave = VerifyAllDataWithSchemas();
			return canSave;
		}

		internal Project CurrentProject
		{
			get
			{
				return currProject;
			}
		}

		internal Globalizer ProjectGlobalizer
		{
			get
			{
				return m_projectGlobalizer;
			}
			set
			{
				m_projectGlobalizer = value;
			}
		}

		internal string LinkFileDir
		{
			get
			{
				// Throws when no project is open. Otherwise it joins the project path and the
				// link-file folder with exactly one separator, so "P" and "P\" both give "P\"
				// followed by LINKFILES_DIR.
				if (CurrentProject == null)
					throw new StnException("CRoadX: No current project");

				StringBuilder retDir = new StringBuilder();
				retDir.Append(CurrentProject.Path);
				if (!CXIOUtils.PathEndsWithDirSeparator(CurrentProject.Path))
				{
					retDir.Append(Path.DirectorySeparatorChar);
				}
				retDir.Append(AppConnector.LINKFILES_DIR);
				return retDir.ToString();
			}
		}

		internal string ProjectPath
		{
			get
			{
				// Removes one trailing separator, so "X\Proj\" becomes "X\Proj"; null or empty
				// paths are returned unchanged.
				string dirStr = currProject.Path;
				if (! String.IsNullOrEmpty(dirStr))
				{
					if (CXIOUtils.PathEndsWithDirSeparator(dirStr))
					{
						dirStr = dirStr.Substring(0, dirStr.Length - 1);
					}
				}
				return dirStr;
			}
		}

		internal string GetFullPathString(string aPath)
		{
			string fullPath = aPath;
			// With no project open, the path is returned as given.
			if (currProject != null)
				fullPath = currProject.GetFullPathString(aPath);

			return fullPath;
		}

		internal string GetFullExternalImagePathString(string aPath, bool doImageTypeReplace)
		{
			string fullPath = aPath;
			// Empty paths and internal resource references are returned unchanged; other paths
			// optionally get the typed standard image name before being resolved against the
			// project.
			if (! String.IsNullOrEmpty(fullPath))
			{
				if (! CXResMan.RM.IsInternalRef(fullPath))
				{
					if (doImageTypeReplace)
						fullPath = CXSystemDesign.GetTypedStandardImageName(fullPath);

					fullPath = GetFullPathString(fullPath);
				}
			}
			return fullPath;
		}

		/// <summary>
		/// Returns normally when the path is accepted and throws CXStnException, with the path
		/// prepended to the hint, when it is rejected. The checks run in order: valid existing
		/// path; under the system projects folder (accept); elsewhere under the install location
		/// (reject); under the per-user application path (accept); starting with a system path
		/// (reject); anything else is accepted.
		/// </summary>
		internal void IsAllowedStnProjDir(string aPath)
		{
			string errFailFlag = null;
			try
			{
				CXIOUtils.CheckPathName(aPath, false);
				DirectoryInfo pathInfo = new DirectoryInfo(aPath);
				if (! pathInfo.Exists)
					throw new CXStnException("", CXResMan.RM.GetString("msgErrStnProjDirNotExists"), null);

				// Called only for the exceptions Path.GetFullPath throws on malformed paths; the
				// result is not used.
				Path.GetFullPath(aPath);
			}
			catch (CXStnException cxEx)
			{
				errFailFlag = cxEx.Explanation;
			}
			catch (Exception ex)
			{
				errFailFlag = ex.Message;
			}

			if (errFailFlag == null)
			{
				if (CXIOUtils.IsPathASubPathOf(aPath, StnSysProjectDirectory, true))
				{
					return;
				}
			}

			if (errFailFlag == null)
			{
				string startupIODir = Application.StartupPath;
				if (CXIOUtils.IsPathASubPathOf(aPath, startupIODir, true))
				{
					errFailFlag = CXResMan.RM.GetString("msgErrStnProjDirOnlyInStnSysDir") + "\n\n" + StnSysProjectDirectory + "\n ";
				}
			}

			string sysPersonalDirStr = CXIOUtils.GetSysPersonalApplPath();
			if (String.IsNullOrEmpty(sysPersonalDirStr))
			{
				// The placeholder text is only shown in the error message when no per-user path is
				// available, and the per-user accept check is then skipped.
				sysPersonalDirStr = "- - -";
			}
			else
			{
				if (errFailFlag == null)
				{
					if (CXIOUtils.IsPathASubPathOf(aPath, sysPersonalDirStr, true))
						return;
				}
			}

			if (errFailFlag == null)
			{
				try
				{
					CXIOUtils.IsPathStartingWithSysPaths(aPath);
				}
				catch (Exception ex)
				{
					StringBuilder errDescr = new StringBuilder(ex.Message);
					errDescr.Append(' ');
					errDescr.Append(CXResMan.RM.GetString("msgErrNotAdmittedStnProjDirSgl"));
					errDescr.Append("\n\n");
					errDescr.Append(sysPersonalDirStr);
					errDescr.Append("\n ");
					errFailFlag = errDescr.ToString();
				}
			}

			if (errFailFlag != null)
			{
				string mainMsg = CXResMan.RM.GetString("msgErrInvProjStnDir");
				errFailFlag = "(" + aPath + ")\n\n" + errFailFlag;
				throw new CXStnException(mainMsg, errFailFlag, new CXHelpAttribute("hdlgErrProjStnDirInvalid"));
			}
		}

		internal bool Close()
		{
			return closeCurrentProject();
		}

		private void newProject(string aPrefCat)
		{
			// The current project must close first. After the dialog, the new project file is
			// opened through OpenProject and saved at once.
			if (closeCurrentProject())
			{
				Dialog.NewProject newProjDlg = new Dialog.NewProject(aPrefCat);
				if (newProjDlg.ShowDialog(CXWinApplication.CurrentApplication.StartWindow) == DialogResult.OK)
				{
					m_lastNewProjectDirectory = newProjDlg.L_Path;

					string fullProjectPath = Project.GetFullProjectFilePath(newProjDlg.L_FullPath);
					OpenProject(fullProjectPath, false);

					Project proj = currProject;
					if (proj != null)
					{
						// Undo recording is off while build info is stamped, so the stamp cannot
						// be undone; a normal checked save follows.
						proj.MementoHolder.Enabled = false;
						InitBuildStat(proj);
						proj.MementoHolder.Enabled = true;
						SaveProject(false);
					}
				}
				newProjDlg.L_Dispose();
				newProjDlg.Dispose();
			}
		}

		private void InitBuildStat(Component aComp)
		{
			// Only a UnitFile or the Project gets a build date and builder, and only if it has no
			// build date yet. Recursion does not enter a UnitFile's children.
			if (aComp is UnitFile || aComp is Project)
			{
				string checkBD = aComp.getXmlAttributeValue("buildDate");
				if (String.IsNullOrEmpty(checkBD))
				{
					aComp.setXmlAttributeValue("buildDate", XmlConvert.ToString(DateTime.Now, XmlDateTimeSerializationMode.Local));
					aComp.setXmlAttributeValue("builder", SystemInformation.UserName);
				}
			}

			if (! (aComp is UnitFile))
			{
				foreach (Component child in aComp.L_Components)
					InitBuildStat(child);
			}
		}

		/// <summary>
		/// The project's own directory is checked for the control file; aFullPath is that directory
		/// or the project file in it.
		/// </summary>
		private Project innerOpenProject(string aFullPath)
		{
			// neues Projekt aus XMLFile Erzeugen
			Project retProj = null;
			// CheckProjectSaveErr returns true when the user declines to open a project whose
			// marker file is still present; the current project is then set to null.
			if (CheckProjectSaveErr(aFullPath))
			{
				SetNullProject();
				return retProj;
			}

			MainForm mainForm = CXWinApplication.CurrentApplication.StartWindow as MainForm;
			mainForm.Cursor = Cursors.WaitCursor;
			try
			{
				// The project becomes current before the dirty marker is turned on, so changes
				// made while it is being set up do not count as modifications.
				retProj = Project.getProject(aFullPath);
				setCurrentProject(retProj);
				if (retProj != null)
				{
					retProj.DirtyMarkerActiv = true;
				}

				CheckReadOnlyState(retProj);

				if (! mainForm.TWStructure.ContainsFocus)
				{
					mainForm.TWStructure.setInnerFocus();
				}
			}
			catch (Model.Exc.ProjectLoadException pleEx)
			{
				StringBuilder hintText = new StringBuilder();
				hintText.Append(pleEx.Message);
				if (pleEx.Explanation != null && pleEx.Explanation.Length > 0)
				{
					hintText.Append("\n\n");
					hintText.Append(pleEx.Explanation);
				}

				CXMessageBox.ShowMessage(CXIconType.Error, CXResMan.RM.GetString("msgProjNoLoad"),
						hintText.ToString(),
						CXMessageType.Close, new CXHelpAttribute("hdlgErrProjNoLoad"));
				SetNullProject();
				retProj = null;
			}
			finally
			{
				mainForm.Cursor = Cursors.Default;
			}
			return retProj;
		}

		private void CheckReadOnlyState(Project aProj)
		{
			// Backups are expected to be read-only, so only non-backup read-only projects get this
			// message.
			if (aProj.IsReadOnly && ! aProj.IsBackup)
			{
				string mainMsg = CXResMan.RM.GetString("msgProjHasReadOnlySt");
				string hintMsg = CXResMan.RM.GetString("msgProjHasReadOnlyStH");

				CXMessageBox.ShowMessage(mainMsg, hintMsg, new CXHelpAttribute("hdlgProjHasReadOnlySt"));
			}
		}

		private void SetNullProject()
		{
			// Clearing the project also drops its globalizer.
			setCurrentProject(null);
			m_projectGlobalizer = null;
		}

		private bool CheckProjectSaveErr(string aFullPath)
		{
			// The result is named for opening, but it is true only when the marker exists and the
			// user answers No; innerOpenProject treats true as a reason not to open. Without a
			// marker, or after Yes, it returns false.
			bool canOpenProject =false;
			DirectoryInfo projDirInfo = new DirectoryInfo(aFullPath.EndsWith(Project.PROJECT_EXT) ? Path.GetDirectoryName(aFullPath) : aFullPath);
			FileInfo saveCtlInfo = GetSaveCtlFileInfo(projDirInfo);
			if (saveCtlInfo.Exists)
			{
				CXDialogResult resDlg = CXMessageBox.ShowMessage(CXIconType.Error, CXResMan.RM.GetString("msgOpenPrjWithSErrM"),
									CXResMan.RM.GetString("msgOpenPrjWithSErrH"),
									CXMessageType.YesNo, new CXHelpAttribute("hdlgProjOpenWithSErr"));
				if (resDlg.DlgResult == DialogResult.No)
					canOpenProject = true;
			}

			return canOpenProject;
		}


		// close the current Project. If there is one...
		private bool closeCurrentProject()
		{
			// Invalid pending input keeps the project open and returns false; valid input is
			// committed.
			if (m_currTextEditor != null && m_currTextEditor.HasPendingChanges)
			{
				if (m_currTextEditor.IsValidInput())
					m_currTextEditor.StopEditing();
				else
					return false;
			}

			bool canClose = true;
			if (currProject != null)
			{
				AppConnector.Inst.EnsureConsistentLinks();

				// Dirty projects get Yes/No/Cancel. Yes closes only if the checked save succeeds,
				// No discards the changes, and Cancel keeps the project; a clean project closes at
				// once.
				if (currProject.Dirty)
				{
					string message = CXResMan.RM.GetString("msgSaveModProjEX");
					string title = CXResMan.RM.GetString("msgSaveModProjQ");
					CXDialogResult check = 
						CXMessageBox.ShowMessage(CXIconType.Warning, title, message, CXMessageType.YesNoCancel, new CXHelpAttribute("hdlgProjSaveMod"));

					switch (check.DlgResult)
					{
						case DialogResult.Cancel:
							canClose = false;
							break;
						case DialogResult.Yes:
							canClose = CheckedSaveProject();
							if (canClose)
								setCurrentProject(null);
							break;
						case DialogResult.No:
							setCurrentProject(null);
							break;
					}
				}
				else
				{
					setCurrentProject(null);
				}

				if (currProject==null) m_projectGlobalizer = null;
				Output.Inst.Clear();
			}
			return canClose;
		}

		private void setCurrentProject(Project aProject)
		{
			// A null project empties the schema table before anything else is reset.
			if (aProject == null)
			{
				ClearSchemaComponentList();
			}

			CxTranslEditor.ResetProjTransl();
			
			Project oldProj = currProject;
			if (oldProj != null)
			{
				// The old project's handlers are removed before the field changes, so its later
				// disposal does not reach this class.
				oldProj.L_Components.ComponentRemovedEvent -= new Model.ComponentRemovedEventHandler(OnCmpRemoved_modelComps);
				oldProj.MementoHolder.MementosChangedEvent -= new Valrozo.CYREZA.Undo.CXMementosChangedEventHandler(OnMementosCha_projMemHolder);
			}

			currProject = aProject;	
			// Selection, device connections and clipboard are cleared for every change, because
			// they may refer to the old project's components.
			selectedComponents.Clear();
			AppConnector.Inst.DisconnectAllDevices();
			CmpClipBoard.Inst.Clear();
			if (m_currTextEditor != null)
				ResetActiveTextEditor(m_currTextEditor);
			AdjustProjCmpDepCmdEnabling();
			if (currProject != null)
			{
				currProject.MementoHolder.MementosChangedEvent += new CXMementosChangedEventHandler(OnMementosCha_projMemHolder);
				currProject.MementoHolder.Enabled = true;
				currProject.L_Components.ComponentRemovedEvent += new Model.ComponentRemovedEventHandler(OnCmpRemoved_modelComps);
			}

			// Listeners see both projects before the old one's caches, help and resources are
			// released below.
			OnProjectChangedEvent(new ProjectChangedEventArgs(oldProj, currProject));

			if (oldProj != null)
			{
				CXResMan.RM.ClearExternalImageCache();
				CXWinApplication.CurrentApplication.HelpManager.ClearProjectHelp();
				oldProj.L_Dispose();
			}

			// A full collection runs twice, each followed by a short pause, after the old project
			// has been disposed.
			GC.Collect();
			Thread.Sleep(100);
			GC.Collect();
			Thread.Sleep(100);
		}

		private void StartProcess(ComponentCollection aCompColl)
		{
			// Only top-level components are started. Each one resolves to its nearest
			// I_StartProcessing, so two selected children of the same processor start it twice.
			ComponentCollection allTopLevelStartProcComps = aCompColl.GetTopLevelComponents(false);
			if (allTopLevelStartProcComps.Count > 0)
			{
				foreach (Component comp in allTopLevelStartProcComps)
					StartProcess(GetStartProcessingComp(comp));
			}
		}

		private void StartProcess(I_StartProcessing aProcStartCmp)
		{
			if (aProcStartCmp != null)
			{
				// A component without a ProcessStarter starts itself; otherwise the starter runs
				// it. A null processor is skipped.
				if (aProcStartCmp.ProcessStarter == null)
					aProcStartCmp.StartProcessing();
				else
					aProcStartCmp.ProcessStarter.StartProcessing(aProcStartCmp);
			}
		}

		private void ShowProjectReadOnlyMsg(string aMainMessage)
		{
			// The hint depends on whether the read-only project is a backup; a writable project
			// shows nothing.
			if (currProject.IsReadOnly)
			{
				string hintMsg = "";
				if (currProject.IsBackup)
					hintMsg = CXResMan.RM.GetString("msgErrProjNoSaveIsBUH");
				else
					hintMsg = CXResMan.RM.GetString("msgErrProjNoSaveReadOnlyH");
				
				CXMessageBox.ShowMessage(aMainMessage, hintMsg, new CXHelpAttribute("hdlgProjReadOnlyState"));
			}
		}

		// Clipboard change handling in ProjHandler only

		private void OnClipBoardContentChanged(object sender, System.EventArgs e)
		{
			// The paste command's short description follows the newest clipboard item before the
			// enabling is recomputed.
			this.cmdPaste.SetShortDesc(CmpClipBoard.Inst.GetLastItemShortDescription());
			AdjustPasteCmdEnabling();
		}

		// GlobalCompSel change handling in ProjHandler only

		private void OnCompSelChanged_selComps(object sender, Model.CompCollChangedEventArgs e)
		{
			// Any addition to or removal from the selection recomputes all component command
			// states.
			AdjustEditCmdEnabling();
		}

		private void OnCompSelReplaced_selComps(object sender, Model.CompCollReplacedEventArgs e)
		{
			AdjustEditCmdEnabling();
		}

		// Change handling concerning change of state in model components collections

		private void OnCmpRemoved_modelComps(object sender, CompCollChangedEventArgs e)
		{
			// Matches are collected first so the selection is not changed while it is being
			// enumerated. Both the removed component and all of its descendants leave the
			// selection.
			ArrayList temp = new ArrayList();
			foreach (Model.Component comp in selectedComponents)
				if (comp == e.Component || comp.HasAsAncestor(e.Component))
					temp.Add(comp);

			foreach (Model.Component comp in temp)
				selectedComponents.Remove(comp);

			AdjustEditCmdEnabling();
		}

		// Memento modification concerning undo and redo support

		private void OnMementosCha_projMemHolder(object sender, System.EventArgs e)
		{
			// Each change in the memento history re-enables undo and redo to match it.
			AdjustUndoRedoCmd();
		}

		// Event change concerning schema state

		private void OnHasUnAppliedChangesCha_schemaCmp(object sender, System.EventArgs e)
		{
			I_SchemaComponent schComp = sender as I_SchemaComponent;
			if (schComp != null)
			{
				// Recomputes the OR over all loaded schemas rather than using the sender's state,
				// so the commands stay on while any schema still has changes.
				bool hasUnAppliedChanges = false;
				foreach (I_SchemaComponent aSchemaComp in m_loadedSchemas.Values)
					hasUnAppliedChanges |= aSchemaComp.HasUnAppliedChanges;
				m_cmdVerifySchema.setEnabled(hasUnAppliedChanges);
				m_cmdApplySchema.setEnabled(hasUnAppliedChanges);
			}
		}

		internal void FireSchemaChangedEvent(I_SchemaComponent aSComp)
		{
			// Also called from InnerApplySchema after each successful alteration.
			OnSchemaChangedEvent(new SchemaChangedEventArgs(aSComp));
		}

		private void FireBeforeProjectSave()
		{
			OnBeforeProjectSaveEvent(EventArgs.Empty);
		}

		private void OnProjectChangedEvent(ProjectChangedEventArgs e)
		{
			// Nothing happens when no handler is attached.
			if (this.ProjectChangedEvent != null)
				ProjectChangedEvent(this, e);
		}

		private void OnSchemaChangedEvent(SchemaChangedEventArgs e)
		{
			if (this.SchemaChangedEvent != null)
				SchemaChangedEvent(this, e);
		}

		private void OnSecMessageChangedEvent(CXSecMessageChaEventArgs e)
		{
			if (this.SecMessageChangedEvent != null)
				SecMessageChangedEvent(this, e);
		}

		private void OnBeforeProjectSaveEvent(EventArgs e)
		{
			if (this.BeforeProjectSaveEvent != null)
				BeforeProjectSaveEvent(this, e);
		}

		#region ICXStatePersistComp-Implementierung

		public void saveState(ArrayList al, ICXPropStorage propStore)
		{
			// Works on a copy of the key path with "prjHndl" appended, so the caller's list is not
			// changed.
			ArrayList la = new ArrayList(al);
			la.Add("prjHndl");

			propStore.setPropertyValue(la, "StnProjDir", this.m_stnProjDirectory);

            propStore.setPropertyValue(la, "ShowFSaveMsg", m_showForcedSaveMsg);
            propStore.setPropertyValue(la, "ShowSElPropsSyncMsg", m_showSElPropsSyncMsg);
            propStore.setPropertyValue(la, "ShowQaTParValsClearMsg", m_showQaTParValsClearMsg);
            propStore.setPropertyValue(la, "ShowQueryResShortndMsg", m_showQueryResShortndMsg);

            string[] lastFontNames = FontNameEditor.LastUsedFontNames;
			if (lastFontNames != null && lastFontNames.Length > 0)
			{
				StringBuilder lastFontNamesStr = new StringBuilder();
				bool first = true;
				// Joins non-empty names with ';' and skips null or empty entries, so {"A", "",
				// "B"} is stored as "A;B".
				foreach (string fName in lastFontNames)
				{
					if (fName != null && fName.Length > 0)
					{
						if (first)
							first = false;
						else
							lastFontNamesStr.Append(';');
									
						lastFontNamesStr.Append(fName);
					}
				}
				// Nothing is stored when there are no names, so an older value stays in the store.
				propStore.setPropertyValue(la, "LastUsedFontNames", lastFontNamesStr.ToString());
			}

			string[] lastColors = ColorEditor.LastUsedColors;
			if (lastColors != null && lastColors.Length > 0)
			{
				StringBuilder lastColorsStr = new StringBuilder();
				bool first = true;
				// Joins non-empty colour names with ';' in the same way, skipping null or empty
				// entries.
				foreach (string colName in lastColors)
				{
					if (colName != null && colName.Length > 0)
					{
						if (first)
							first = false;
						else
							lastColorsStr.Append(';');
									
						lastColorsStr.Append(colName);
					}
				}
				propStore.setPropertyValue(la, "LastUsedColors", lastColorsStr.ToString());
			}

			// Undo limits are static on CXMementoHolder, so they apply to every project.
			propStore.setPropertyValue(la, "UndoMaxSteps", CXMementoHolder.MaxSteps);
			propStore.setPropertyValue(la, "UndoStepsBlockSize", CXMementoHolder.StepsBlockSize);
		}

		public void restoreState(ArrayList al, ICXPropStorage propStore)
		{
			ArrayList la = new ArrayList(al);
			la.Add("prjHndl");

			// An empty stored directory falls back to the per-user Projects folder; both dialog
			// folders then start from the chosen directory.
			string propResult = propStore.getPropertyValue(la, "StnProjDir", "");
			if (propResult == null || propResult.Length == 0)
			{
				m_stnProjDirectory = this.StnAppProjectDirectory;
			}
			else
			{
				m_stnProjDirectory = propResult;
			}
			m_lastNewProjectDirectory = m_stnProjDirectory;
			m_lastOpenProjectDirectory = m_stnProjDirectory;

            // Every secondary message defaults to shown when nothing is stored.
            m_showForcedSaveMsg = propStore.getPropertyValue(la, "ShowFSaveMsg", true);
            m_showSElPropsSyncMsg = propStore.getPropertyValue(la, "ShowSElPropsSyncMsg", true);
            m_showQaTParValsClearMsg = propStore.getPropertyValue(la, "ShowQaTParValsClearMsg", true);
            m_showQueryResShortndMsg = propStore.getPropertyValue(la, "ShowQueryResShortndMsg", true);

            string lastFontNamesStr = propStore.getPropertyValue(la, "LastUsedFontNames", "");
			if (lastFontNamesStr.Length > 0)
			{
				// Splits on ';', the separator saveState writes; an empty stored value leaves the
				// editor's list untouched.
				FontNameEditor.LastUsedFontNames = lastFontNamesStr.Split(new char[] {';'});
			}

			string lastColorsStr = propStore.getPropertyValue(la, "LastUsedColors", "");
			if (lastColorsStr.Length > 0)
			{
				ColorEditor.LastUsedColors = lastColorsStr.Split(new char[] {';'});
			}

			// Both undo limits default to 100 when nothing is stored.
			CXMementoHolder.MaxSteps = propStore.getPropertyValue(la, "UndoMaxSteps", 100);
			CXMementoHolder.StepsBlockSize = propStore.getPropertyValue(la, "UndoStepsBlockSize", 100);
		}

		#endregion ICXStatePersistComp-Implementierung


		#region ICXEditingObserver Members

		public bool HasActiveTextEditor
		{
			get
			{
				return (m_currTextEditor != null);
			}
		}

		public void SetActiveTextEditor(ICXTextEditor aTextEditor)
		{
			// Acts only when the editor actually changes. Registering an editor disables component
			// commands; passing null recomputes them.
			if (aTextEditor != m_currTextEditor)
			{
				if (aTextEditor == null)
				{
					AdjustEditCmdEnabling();
				}
				else
				{
					DisableComponentRelatedCmds();
				}
				m_currTextEditor = aTextEditor;
			}
		}

		public void ResetActiveTextEditor(ICXTextEditor aTextEditor)
		{
			// Clears the editor only when it is the registered one, so a stale editor cannot
			// unregister its successor.
			if (m_currTextEditor == aTextEditor)
			{
				m_currTextEditor = null;
				AdjustEditCmdEnabling();
			}
		}

		#endregion

		#region ICXSubCommandProvider Members

		public CXCommandGroup GetSubCommands(CXCommandGroup aCmdGrp)
		{
			// Always returns a new group. The four known group names are filled from the
			// selection, and any other name gives an empty group.
			CXCommandGroup cmdGrp = new CXCommandGroup("NewSubGrp", false, false);
			string cmdName = aCmdGrp.Name;
			switch (cmdName)
			{
				case "NewCmpIn":
					selectedComponents.GetNewCmpInSubCommands(cmdGrp);
					break;
				case "NewCmpFore":
					selectedComponents.GetNewCmpForeSubCommands(cmdGrp);
					break;
				case "NewCmpBack":
					selectedComponents.GetNewCmpBackSubCommands(cmdGrp);
					break;
				case "NewCmpRepl":
					selectedComponents.GetNewCmpReplSubCommands(cmdGrp);
					break;
			}
			return cmdGrp;
		}

		#endregion

		#region ICXSecMessageController Members

		public CXSecMessageEntry[] GetSecMessageEntries()
		{
			// Lists only three messages; the forced-save message is reachable by ID through the
			// Get and Set methods but is not among these entries.
			CXSecMessageEntry[] retEntries = new CXSecMessageEntry[3];
			retEntries[0] = new CXSecMessageEntry(this, STN_SECMSG_ID_SELPROPSYNC);
			retEntries[1] = new CXSecMessageEntry(this, STN_SECMSG_ID_QAT_PARVALS_CLEAR);
			retEntries[2] = new CXSecMessageEntry(this, STN_SECMSG_ID_QUERYRES_SHORT);
			return retEntries;
		}

		public bool GetSecMessageActiveState(string aMsgID)
		{
			bool retFlag = false;
			// Unknown IDs return false.
			switch (aMsgID)
			{
				case STN_SECMSG_ID_FORCEDSAVE:
					retFlag = m_showForcedSaveMsg;
					break;
                case STN_SECMSG_ID_SELPROPSYNC:
                    retFlag = m_showSElPropsSyncMsg;
                    break;
                case STN_SECMSG_ID_QAT_PARVALS_CLEAR:
                    retFlag = m_showQaTParValsClearMsg;
                    break;
                case STN_SECMSG_ID_QUERYRES_SHORT:
                    retFlag = m_showQueryResShortndMsg;
                    break;
            }
            return retFlag;
        }

        public void SetSecMessageActiveState(string aMsgID, bool aState)
        {
            // Sets the field directly, so unlike the Show...Msg setters no SecMessageChangedEvent
            // is raised; unknown IDs are ignored.
            switch (aMsgID)
            {
                case STN_SECMSG_ID_FORCEDSAVE:
                    m_showForcedSaveMsg = aState;
                    break;
                case STN_SECMSG_ID_SELPROPSYNC:
                    m_showSElPropsSyncMsg = aState;
                    break;
                case STN_SECMSG_ID_QAT_PARVALS_CLEAR:
                    m_showQaTParValsClearMsg = aState;
                    break;
                case STN_SECMSG_ID_QUERYRES_SHORT:
                    m_showQueryResShortndMsg = aState;
                    break;
            }
        }

        public string GetSecMessageDescription(string aMsgID)
        {
            // Unknown IDs return an empty string.
            string retFlag = "";
            switch (aMsgID)
            {
                case STN_SECMSG_ID_FORCEDSAVE:
                    retFlag = CXResMan.RM.GetString("dlgSecMsgForcedSave");
                    break;
                case STN_SECMSG_ID_SELPROPSYNC:
                    retFlag = CXResMan.RM.GetString("dlgSecMsgSElPropsSync");
                    break;
                case STN_SECMSG_ID_QAT_PARVALS_CLEAR:
                    retFlag = CXResMan.RM.GetString("dlgSecMsgQaTParValsClear");
                    break;
                case STN_SECMSG_ID_QUERYRES_SHORT:
                    retFlag = CXResMan.RM.GetString("dlgSecMsgQueryResShortnd");
                    break;
            }
            return retFlag;
        }

        #endregion
    }
}
