using System;
using System.IO;
using System.Collections;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;

using Valrozo.CYREZA.Dialog.SecMessages;
using Valrozo.CYREZA.PropStore;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Globalization;

using Valrozo.Main;
using Valrozo.Model;
using Valrozo.CYREZA.IO;

using Valrozo.CYREZA.Help.Cmd;


namespace Valrozo.CYREZA.Help
{

	/// <summary>
	/// The central control point of the whole help system; 
	/// it primarily controls the display help topic, the available help topics,
	/// and the display manager.
	/// </summary>
	public class CXHelpManager : ICXStatePersistComp, ICXSecMessageController
	{
		// STN secondary message IDs, i.e. identifies for which message this class handles messages, 
		// separating messages from different objects.
		private const string STN_SECMSG_ID_CONTHLPDISPCHA	= "ContHlpDispCha";


		#region Definitions

		public event CXHelpTopicChangedEventHandler HelpTopicChangedEvent;
		public event CXSecMessageChangedEventHandler SecMessageChangedEvent;
		/// <summary>
		/// Marker in help paths that is replaced by a culture name, or by "default", once the path
		/// is resolved.
		/// </summary>
		private static string CURRENTCULTURE_REPLACEMENT_ID = "#cc#";
		private static string CURRENTCULTURE_REPLACEMENT_TMP = "xxxx";

		#endregion Definitions


		#region locals
		
		private string					name;

		private ICXHelpTopic			currentTopic;
		private CXCommandGroup			cmdHelpGrp;
		private ICXDisplayManager		displayManager;
		private ICXTranslator			m_appHelpLocIndex;

		private bool					continuousHelpDisplay;
		private CXShowPermCurrHlpTpc	cmdShowPermCurrHlpTpc;

		// flag that holds the state of the secondary message up until the next session.
		private bool					m_showContHelpDispChaMsg;

		#endregion locals


		#region construction

		/// <summary>
		/// Constructs a CXHelpManager.
		/// </summary>
		internal CXHelpManager()
		{
			name						= "HlpMan";
			L_Init();
		}	

		/// <summary>
		/// Initializes the help manager prior to its first use.
		/// </summary>
		private void L_Init()
		{
			currentTopic				= null;
			displayManager				= null;
			m_appHelpLocIndex			= null;

			continuousHelpDisplay		= false;
			m_showContHelpDispChaMsg	= true;

			// call common initialization methods:
			buildCommands();
		}
		#endregion construction


		#region init methods

		/// <summary>
		/// Creates the commands that are needed for the help client.
		/// </summary>
		private void buildCommands()
		{
			cmdHelpGrp = new CXCommandGroup("HelpMan", false, false);

			CXCommandGroup	gpHelpBook		= new CXCommandGroup("HelpBook", false, false);

			CXCommandGroup	gpHelpCurr		= new CXCommandGroup("HelpCurr", false, false);
			gpHelpCurr.add( new CXShowCurrentHelpTopic() );
			// Kept in a field because ContinuousHelpDisplay and ContinuousHelpDisplayEnabled
			// update this command's checked and enabled state.
			cmdShowPermCurrHlpTpc			= new CXShowPermCurrHlpTpc(this);
			gpHelpCurr.add(cmdShowPermCurrHlpTpc);
			
			gpHelpBook.add(gpHelpCurr);

			// command that displays the help contents page, Alt+F1:
			gpHelpBook.add(GetCmdShowHelpCnt());

			// command that displays a help index page, Alt+F2:
			CXHelpAttribute	hIndex		= new CXHelpAttribute("htHelpindex");
			CXShowHelpTopic cmdHelpIndex = new CXShowHelpTopic(hIndex, "ShowHlpIdxPg");
			// set standard shortcut Alt+F2.
			cmdHelpIndex.Shortcut		= Shortcut.AltF2;
			cmdHelpIndex.ShortcutKeys	= (Keys.F2 | Keys.Alt);
			gpHelpBook.add(cmdHelpIndex);

			// command that displays a help topic about the help system:
			CXHelpAttribute	hUsingHelp			= new CXHelpAttribute("htUsinghelp");
			CXShowHelpTopic cmdHelpUsingHelp	= new CXShowHelpTopic(hUsingHelp, "ShowHlpHlpPg");
			gpHelpBook.add(cmdHelpUsingHelp);
			
			cmdHelpGrp.add(gpHelpBook);
		}
		#endregion init methods


		#region interface ICXStatePersistComp

		/// <summary>
		/// Save the state of this object to the given properties storage
		/// under the given path.
		/// </summary>
		/// <param name="al">the path where to store the state.</param>
		/// <param name="propStore">the properties store to be used.</param>
		public void saveState(ArrayList al, ICXPropStorage propStore)
		{
			ArrayList fullPath = new ArrayList(al);
			// The state is stored under the caller's path with this component's name appended, so
			// the same path must be used to restore it.
			fullPath.Add(Name);

			propStore.setPropertyValue(fullPath, "ContDisp", continuousHelpDisplay);

			// save type of the last topic in p&b and its id.
			string tpcID	= "";
			string tpcType	= "";
			if( Topic != null )
			{
				tpcID = Topic.HelpID;
				if(tpcID == null)
				{
					tpcID = "";
				}
				// "I" marks a help attribute topic and "X" any other kind. On restore only "I"
				// topics are rebuilt.
				if( Topic is CXHelpAttribute )
				{	tpcType = "I";	}
				else
				{	tpcType = "X";	}
			}
			propStore.setPropertyValue(fullPath, "LastTpc", tpcID);
			propStore.setPropertyValue(fullPath, "TpcType", tpcType);

			// security messages:
			// continuous help display change message:
			propStore.setPropertyValue(fullPath, "ShowContDispChaMsg", m_showContHelpDispChaMsg);
		}


		/// <summary>
		/// Restore the state of this object from the given properties
		/// storage.
		/// </summary>
		/// <param name="al">the path where the state is stored.</param>
		/// <param name="propStore">the properties store to be used.</param>
		public void restoreState(ArrayList al, ICXPropStorage propStore)
		{
			ArrayList fullPath = new ArrayList(al);
			fullPath.Add(Name);
			
			string tpcID = propStore.getPropertyValue(fullPath, "LastTpc", "");
			ICXHelpTopic tpc = null;
			// An empty stored ID, or a type other than "I", leaves tpc null, and the Topic setter
			// turns null into an empty help attribute.
			if( tpcID.Length > 0 )
			{
				string tpcType = propStore.getPropertyValue(fullPath, "TpcType", "I");
				if( tpcType.Equals("I") )
				{
					tpc = new CXHelpAttribute(tpcID);
				}
			}

			// continuous help display is set first to avoid immediate display of help
			// topic that has been chanegd:
			ContinuousHelpDisplay = propStore.getPropertyValue(fullPath, "ContDisp", false);

			// Topic is assigned after ContinuousHelpDisplay, so turning continuous display on
			// shows the old topic and the new topic is shown by the setter.
			Topic = tpc;

			m_showContHelpDispChaMsg = propStore.getPropertyValue(fullPath, "ShowContDispChaMsg", true);
		}
		#endregion interface ICXStatePersistComp


		#region public interface ICXSecMessageComponent

		/// <summary>
		/// Returns an array of all secondary messages that are handled by this object.
		/// </summary>
		/// <returns>array of secondary message entries.</returns>
		public CXSecMessageEntry[] GetSecMessageEntries()
		{
			CXSecMessageEntry[] entries = new CXSecMessageEntry[1];
			entries[0] = new CXSecMessageEntry(this, STN_SECMSG_ID_CONTHLPDISPCHA);
			return entries;
		}

		/// <summary>
		/// Returns the state of the given secondary message.
		/// </summary>
		/// <param name="aMsgID">ID of the message to be queried.</param>
		/// <returns>view state.</returns>
		public bool GetSecMessageActiveState(string aMsgID)
		{
			bool viewState = false;
			switch(aMsgID)
			{
				// Unknown message IDs report false.
				case STN_SECMSG_ID_CONTHLPDISPCHA	:	viewState = m_showContHelpDispChaMsg;
														break;
			}
			return viewState;
		}
 
		/// <summary>
		/// Deactivates the given secondary message. I.e. the message is not shown anymore when the
		/// event that is connected with the message is triggered.
		/// </summary>
		/// <param name="aMsgID">ID of the message to be that is to be activated resp. reactivated.</param>
		/// <param name="aState">indicates if the message is in an active state.</param>
		public void SetSecMessageActiveState(string aMsgID, bool aState)
		{
			switch(aMsgID)
			{
				case STN_SECMSG_ID_CONTHLPDISPCHA	:	m_showContHelpDispChaMsg = aState;
														break;
			}
		}


		/// <summary>
		/// Returns a user-readable description for the message identified by the given ID aMsgID.
		/// </summary>
		/// <param name="aMsgID">unique ID of the message, as delivered by GetSecMessageEntries().</param>
		/// <returns>User readable message description</returns>
		public String GetSecMessageDescription(string aMsgID)
		{
			string message = "";
			switch(aMsgID)
			{
				case STN_SECMSG_ID_CONTHLPDISPCHA	:	message = CXResMan.RM.GetString("dlgSecMsgContHlpDispCha");
														break;
			}
			return message;
		}
		#endregion public interface ICXSecMessageComponent


		#region Public functions

		/// <summary>
		/// set the help id &lt;-&gt; help file name translator
		/// </summary>
		/// <param name="aTranslator">The translator that translates help ids to html file names </param>
		public void SetAppHelpLocIndex(ICXTranslator aTranslator)
		{
			m_appHelpLocIndex = aTranslator;
		}
		#endregion Public functions


		#region public interface

		/// <summary>
		/// gets the name of this component.
		/// </summary>
		public string Name
		{
			get	{	return name;	}
		}

		/// <summary>
		/// gets/sets the display manager used to show the help topics.
		/// </summary>
		public ICXDisplayManager DisplayManager
		{
			get	{	return displayManager;	}
			set	{	displayManager = value;	}
		}

		/// <summary>
		/// gets the command group that contains all commands provided by the
		/// help support class.
		/// </summary>
		public CXCommandGroup CmdHelpGroup
		{
			get
			{	return cmdHelpGrp;	}
		}

		/// <summary>
		/// if this property is true, then the help content will
		/// displayed as soon as the help topic instance is changed.
		/// </summary>
		public bool ContinuousHelpDisplay
		{
			set
			{
				// Acts only on a real change. Switching on shows the current topic at once with
				// forced display.
				if(continuousHelpDisplay != value)
				{
					continuousHelpDisplay = value;
					if(continuousHelpDisplay)
						DisplayCurrentTopicHelp(true);

					cmdShowPermCurrHlpTpc.Checked = value;
				}
			}
			get
			{
				return continuousHelpDisplay;
			}
		}

		/// <summary>
		/// if this property is true, then the command to toggle permanent help display
		/// is enabled.
		/// Otherwise not.
		/// </summary>
		public bool ContinuousHelpDisplayEnabled
		{
			set
			{
				// Any change of the enabled state switches continuous display off first, so it
				// never stays on while its command is disabled.
				if( cmdShowPermCurrHlpTpc.isEnabled() != value )
				{
					if(ContinuousHelpDisplay)
						ContinuousHelpDisplay = false;

					cmdShowPermCurrHlpTpc.setEnabled(value);
				}
			}
			get
			{
				return cmdShowPermCurrHlpTpc.isEnabled();
			}
		}

		/// <summary>
		/// gets/sets the current help topic.
		/// </summary>
		public ICXHelpTopic Topic
		{
			get
			{	return currentTopic;	}
			set
			{
				// Topic is never left null; a null value becomes a help attribute with a null ID.
				if( value == null )
				{
					currentTopic = new CXHelpAttribute(null);
				}
				else
				{
					currentTopic = value;
				}

				OnHelpTopicChangedEvent( new CXHelpTopicChangedEventArgs(currentTopic) );

				// Continuous display shows each new topic without forcing it, and only when a
				// display manager is set.
				if(continuousHelpDisplay && displayManager != null)
					displayManager.ShowHelpPage(currentTopic, false);
			}
		}


		internal bool ShowContDisplayChangeMsg
		{
			set
			{
				// The change event is raised only when the value really changes.
				if( m_showContHelpDispChaMsg != value )
				{
					m_showContHelpDispChaMsg = value;
					OnSecMessageChangedEvent(new CXSecMessageChaEventArgs(STN_SECMSG_ID_CONTHLPDISPCHA));
				}
			}
			get { return m_showContHelpDispChaMsg; }
		}
		#endregion public interface


		/// <summary>
		/// Sets the help topic that is showed to the help page for the given type. 
		/// </summary>
		/// <param name="aType">the type the help is for.</param>
		public void setTypeHelp(Type aType)
		{
			Topic = CXWinApplication.CurrentApplication.TypeLibrarian.GetTypeHelp(aType);
		}


		/// <summary>
		/// Sets the help topic that is showed to the help page for the 
		/// given field of the given type. 
		/// </summary>
		/// <param name="aType">the type ahe field belongs to.</param>
		/// <param name="aFieldName">the field the help is for.</param>
		public void setFieldHelp(Type aType, string aFieldName)
		{
			Topic = CXWinApplication.CurrentApplication.TypeLibrarian.GetFieldHelp(aType, aFieldName);
		}


		/// <summary>
		/// Raises the HelpTopicChangedEvent.
		/// </summary>
		private void OnHelpTopicChangedEvent(CXHelpTopicChangedEventArgs e)
		{
			if(HelpTopicChangedEvent != null)
				HelpTopicChangedEvent(this, e);
		}


		/// <summary>
		/// Raises the SecMessageChangedEvent.
		/// </summary>
		private void OnSecMessageChangedEvent(CXSecMessageChaEventArgs e)
		{
			if(SecMessageChangedEvent != null)
				SecMessageChangedEvent(this, e);
		}


		/// <summary>
		/// Displays the given Topic for the current active view or window.
		/// </summary>
		/// <param name="forceDisplay">whether the view or
		/// window must show the help, of if it can ignore
		/// the request.</param>
		public void DisplayCurrentTopicHelp(bool forceDisplay)
		{
			DisplayTopicHelp(Topic, forceDisplay);
		}

		/// <summary>
		/// Displays the given Topic for the current active view or window.
		/// </summary>
		/// <param name="aTopic">the topic to be displayed.</param>
		/// <param name="forceDisplay">whether the view or
		/// window must show the help, of if it can ignore
		/// the request.</param>
		public void DisplayTopicHelp(ICXHelpTopic aTopic, bool forceDisplay)
		{
			if(displayManager != null)
			{
				ICXHelpTopic newTopic = aTopic;
				// A null topic is shown as an empty help attribute. Without a display manager
				// nothing is shown.
				if(aTopic == null)
				newTopic = new CXHelpAttribute(null);

				displayManager.ShowHelpPage(newTopic, forceDisplay);
			}
		}


		/// <summary>
		/// Displays the main help page.
		/// </summary>
		/// <param name="aBasePath">the base path where the help is located.</param>
		public void DisplayMainHelpPage(string aBasePath)
		{
			// There is no null check here, so a display manager must be set before this is called.
			displayManager.ShowHelpPage(aBasePath, null);
		}


		/// <summary>
		/// clears the project help specific (root) part and node.
		/// </summary>
		public void ClearProjectHelp()
		{
			Topic = null;
		}


		/// <summary>
		/// Creates the command that displays the help contents page, Alt+F1.
		/// </summary>
		/// <returns>the new command.</returns>
		public CXShowHelpTopic GetCmdShowHelpCnt()
		{
			CXShowHelpTopic cmdHelpContent	= new CXShowHelpTopic(null, "ShowHlpCntPg");
			cmdHelpContent.ImageName		= "imIcoHelpContent#it#";
			cmdHelpContent.Shortcut			= Shortcut.AltF1;
			cmdHelpContent.ShortcutKeys		= (Keys.F1 | Keys.Alt);
			return cmdHelpContent;
		}


		/// <summary>
		/// Creates the command that displays the getting started help topic.
		/// </summary>
		/// <returns>the new command.</returns>
		public CXShowHelpTopic GetCmdShowHelpGetStarted()
		{
			CXHelpAttribute	hGetStarted			= new CXHelpAttribute("htGetStarted");
			CXShowHelpTopic cmdHelpGetStarted	= new CXShowHelpTopic(hGetStarted, "ShowHlpGetStarted");
			cmdHelpGetStarted.ImageName			= "imIcoHelpSteps#it#";
			return cmdHelpGetStarted;
		}



		#region address convertion methods

		/// <summary>
		/// Gets the full primary url for the help browser as string. So it contains all information to
		/// show the given help topic.
		/// </summary>
		/// <param name="aTopic">the topic to be displayed in the help content browser.</param>
		/// <returns>the <c>url</c> string.</returns>
		public string ConvertToFullAppHelpUrl(ICXHelpTopic aTopic)
		{
			string abs = null;
			// A null topic or ID leaves the path null, which resolves to the index page.
			if(aTopic != null && aTopic.HelpID != null)
				abs = TranslateToHelpUrl(aTopic);
			return ConvertToFullHelpUrl(Application.StartupPath, abs);
		}


		/// <summary>
		/// Combines the absolute path provided by the second parameter with the relative or full path of the
		/// first parameter and returns the combined path.
		/// </summary> 
		/// <param name="aBasePath">Base path of the installation directory, based on the executable</param>
		/// <param name="aFilePath">Absolute or relative full path portion for the file</param>
		/// <returns>Combined path to the help file at the current user language (or culture)</returns>
		public string ConvertToFullHelpUrl(string aBasePath, string aFilePath)
		{
			// to prepare for an absolute path replace the fileString first.
			string basePath = aBasePath;
			string filePath = aFilePath;

			// if the given filepath happens to be absolute, no processing needs to be done:
			// By chance the absolute parts (i.e. directory) are all the same, so the substitution 
			// algorithm works also here.
			if( IsAbsPath(filePath) )
			{
				basePath = null;
			}
			else
			{
				if(basePath == null || basePath.Length == 0)
				{
					basePath = Application.StartupPath;
				}
				if( !CXIOUtils.PathEndsWithDirSeparator(basePath) )
					basePath += Path.DirectorySeparatorChar;

				string file = filePath;
				string anchorLink = "";

				if(file != null)
				{
					// The last '#' splits off the anchor, so the directory test and the default
					// file name look only at the file part.
					int	anchorLinkIndex = filePath.LastIndexOf('#');
					if(	anchorLinkIndex >= 0 )
					{
						file		= filePath.Substring(0, anchorLinkIndex);
						anchorLink	= filePath.Substring(anchorLinkIndex);
					}
				}

				// A bare file name with no directory goes under help/#cc#/html/ in the base path,
				// e.g. "a.html" becomes "<base>/help/#cc#/html/a.html" (with the system's separator).
				if(file == null || ! file.Contains(Path.DirectorySeparatorChar.ToString()) )
				{
					basePath += Path.Combine("help", CURRENTCULTURE_REPLACEMENT_ID, "html") + Path.DirectorySeparatorChar;
				}

				// fill in minimal file name
				if(string.IsNullOrEmpty(file))
				{
					file = "index.html";
				}
				filePath = file + anchorLink;
			}

			string fullName = null;
			// The branches below are chosen by the prefix of the base path, or of the file path
			// when that is absolute.
			if(basePath == null)
				fullName = filePath;
			else
				fullName = basePath;

			// Each check below uses the same prefixes as IsAbsPath, so an absolute path takes the
			// matching branch.
			if( fullName.ToLower().StartsWith("file://") )
			{
				fullName	= CombinePaths(basePath, filePath, '/');
				fullName	= ConvertFromAbsFileString(fullName);
			}
			else if(fullName.Length > 1 && fullName[1] == ':')
			{
				fullName	= CombinePaths(basePath, filePath, '\\');
				fullName	= ConvertFromAbsFileString(fullName);
			}
			else if( fullName.ToLower().StartsWith("http") || fullName.ToLower().StartsWith("www.") )
			{
				fullName	= CombinePaths(basePath, filePath, '/');
				fullName	= ConvertFromUrlString(fullName);
			}
			else if( (fullName.Length > 0) && (fullName[0] == '<') )
			{
				// workaround:
				Project cp = ProjHandler.Inst.CurrentProject;
				if(cp != null)
				{
					fullName = cp.GetFullPathString(filePath);
					fullName = ConvertFromAbsFileString(fullName);
				}
				// end work around
			}
			else
			{
				fullName	= CombinePaths(basePath, filePath, Path.DirectorySeparatorChar);
				fullName	= ConvertFromRelFileString(fullName);
			}
			return fullName;
		}

		/// <summary>
		/// Checks if the given path represents an already absolute path.
		/// </summary>
		/// <param name="aPath">the path to check.</param>
		/// <returns>true if absolute, false otherwise.</returns>
		private bool IsAbsPath(string aPath)
		{
			bool absPth = false;
			if(!string.IsNullOrEmpty(aPath))
			{
				string lowerPath = aPath.ToLower();
				absPth = lowerPath.StartsWith("file://") || 
						lowerPath.StartsWith("http")	|| 
						lowerPath.StartsWith("www.") ||
						(lowerPath[0] == '<')
						|| (aPath.Length>1 && aPath[1] == ':');
			}
			return absPth;
		}


		/// <summary>
		/// Appends the directory where the application runs from to the
		/// given parameter and return it.
		/// </summary>
		/// <param name="aFileString">String to be transformed.</param>
		/// <returns>Transformed string.</returns>
		private string ConvertFromRelFileString(string aFileString)
		{
			string relFileString = aFileString;
			// The anchor is cut off before GetFullPath and appended again afterwards.
			int	anchorLinkIndex = relFileString.IndexOf('#');
			if(	anchorLinkIndex >= 0 )
			{
				relFileString = relFileString.Substring(0, anchorLinkIndex);
			}
			string absFileString = Path.GetFullPath(relFileString);
			if(	anchorLinkIndex >= 0 )
			{
				absFileString += aFileString.Substring(anchorLinkIndex);
			}
			return ConvertFromAbsFileString(absFileString);
		}


		/// <summary>
		/// First checks if the replacement flag is there and fills in the culture of the best guess.
		/// Then checks if the path exists, if not try the neutral culture, and then
		/// tries the 'default' topic of the file.
		/// </summary>
		/// <param name="aFileString">String to be transformed.</param>
		/// <returns>Transformed string.</returns>
		private string ConvertFromAbsFileString(string aFileString)
		{
			string absFileString = aFileString;
			// repIndex is kept so it can be compared with the anchor position below.
			int repIndex = absFileString.IndexOf(CURRENTCULTURE_REPLACEMENT_ID);
			if(	repIndex >= 0 )
			{
				// The marker is masked so its '#' is not found by the anchor search below.
				absFileString = absFileString.Replace(CURRENTCULTURE_REPLACEMENT_ID, CURRENTCULTURE_REPLACEMENT_TMP);
			}

			string tpcLabel = null;
			string fileOnly = aFileString;
			int anchorLinkIndex = absFileString.LastIndexOf("#");
			// Only a '#' that is neither first nor last splits off an anchor, e.g. "a.html#x"
			// gives file "a.html" and label "x".
			if(	anchorLinkIndex > 0 && anchorLinkIndex < absFileString.Length-1 )
			{
				tpcLabel		= aFileString.Substring(anchorLinkIndex+1);
				fileOnly		= aFileString.Substring(0, anchorLinkIndex);
				absFileString	= absFileString.Substring(0, anchorLinkIndex);
			}
			// The extension is checked on the masked path; without one ".html" is appended.
			if( !Path.HasExtension(absFileString) )
			{
				fileOnly += ".html";
			}

			// When the marker lies in the anchor, only the file must exist, and the label gets a
			// neutral culture name.
			if(	anchorLinkIndex >= 0 && repIndex > anchorLinkIndex )
			{
				TestPath(fileOnly);
				tpcLabel = ReplaceNeutralLocaleID(tpcLabel);
			}
			else if( repIndex >= 0 )
			{
				// When the marker lies in the file part, culture fallback is tried, which throws
				// if no variant exists.
				fileOnly = ReplaceLocaleIDLoop(fileOnly);
			}
			else
			{
				// A path without the marker must exist or CXExcUrlNotFound is thrown.
				TestPath(fileOnly);
			}

			if(tpcLabel != null)
				fileOnly += "#" + tpcLabel;

			return fileOnly;
		}

		/// <summary>
		/// Checks if the parameter path is an external URL,
		/// which needs proper string replacement for protocol codes etc.
		/// </summary>
		/// <param name="aFileString">path string to be processed</param>
		/// <returns>sanitized URL</returns>
		private string ConvertFromUrlString(string aFileString)
		{
			// URLs are never checked for existence; only the marker is replaced.
			return ReplaceNeutralLocaleID(aFileString);
		}

		/// <summary>
		/// Constructs a full file or Url path. A separating and concated the given
		/// paramaters.
		/// </summary>
		/// <param name="aStartPath">Begin of the final path (can be empty).</param>
		/// <param name="anAppString">End of the concated path.</param>
		/// <param name="combineChar">the separator used to combine the paths.</param>
		/// <remarks>
		///	If no relative or full path is given in the second parameter,
		/// the final file path can be: "strPath\strFile".
		/// </remarks>
		/// <returns>The full path to given string</returns>
		private string CombinePaths(string aStartPath, string anAppString, char combineChar)
		{
			// When one part is empty or null, the other part is returned unchanged.
			if(aStartPath != null && aStartPath.Length > 0 &&
				anAppString != null && anAppString.Length > 0)
			{
				string p1 = aStartPath;
				// One trailing separator is removed and combineChar is inserted, e.g. "a\" + "./b"
				// with '/' gives "a/b".
				if( aStartPath.EndsWith("\\") || aStartPath.EndsWith("/") )
				{
					p1 = aStartPath.Substring(0, aStartPath.Length-1);
				}
				p1 = p1 + combineChar;
				string p2 = anAppString;
				if( anAppString.StartsWith("\\") || anAppString.StartsWith("/") )
				{
					p2 = anAppString.Substring(1);
				}
				else if(anAppString.StartsWith(".\\") || anAppString.StartsWith("./") )
				{
					p2 = anAppString.Substring(2);
				}
				p1 = p1 + p2;
				return p1;
			}
			else
			{
				if(aStartPath == null || aStartPath.Length == 0)
				{
					return anAppString;
				}
				else
				{
					return aStartPath;
				}
			}
		}

		/// <summary>
		/// Test if concated path exist.
		/// </summary>
		/// <param name="aPath">The concated path (root+name) to be tested</param>
		/// <exception cref="CXExcUrlNotFound">if Testpath is false. </exception>
		private void TestPath(string aPath)
		{
			if( !File.Exists(aPath) )
			{
				string errorTranslation = CXResMan.RTM.GetString("msgErrFileNotFoundC");

				string errorString = errorTranslation + "\n\n" + aPath;

				throw new CXExcUrlNotFound(errorString);
			}
		}

		/// <summary>
		/// Translate a <c>HelpTopic</c> into a Url string.
		/// </summary>
		/// <param name="aTopic">A defined HelpTopic.</param>
		/// <returns>A Url string.</returns>
		private string TranslateToHelpUrl(ICXHelpTopic aTopic)
		{
			// A help ID with no translation, or an empty one, is used as the file name itself. The
			// translator must be set first.
			string helpFileString = this.m_appHelpLocIndex.GetTranslation(aTopic.HelpID);
			if(string.IsNullOrEmpty(helpFileString))
				helpFileString = aTopic.HelpID;

			return helpFileString;
		}

		/// <summary>
		/// substitutes a neutral CultureInfo for the ID, uses default if not found.
		/// </summary>
		/// <param name="aString">String to be transformed.</param>
		/// <returns>Transformed string.</returns>
		private string ReplaceNeutralLocaleID(string aString)
		{
			// Note that only 2 formats are valid: default and the 2-Letter-code of the CultureInfo (part).
			// Other formats are:
			// acr	 = shortest format like: de-DE
			// iso	 = three letter code format like: deu-DEU
			// SR-LCID-format = five letter identification string for resources grouping like: de-DE.de-DE
			string replace = aString;
			CultureInfo appUILocInfo = null;
			CultureInfo currThr		 = Thread.CurrentThread.CurrentUICulture;
			// The invariant culture has an empty name and falls through to "default".
			if(currThr != null && currThr.Name.Length > 0)
			{
				if(currThr.IsNeutralCulture)
				{
					appUILocInfo = currThr;
				}
				else
				{
					// A specific culture such as "de-DE" uses its neutral parent "de".
					CultureInfo parent = currThr.Parent;
					if(parent != null && parent.IsNeutralCulture)
					{
						appUILocInfo = parent;
					}
				}
			}
			if(appUILocInfo != null)
			{
				replace = aString.Replace(CURRENTCULTURE_REPLACEMENT_ID, appUILocInfo.Name);
			}
			else
			{
				replace = aString.Replace(CURRENTCULTURE_REPLACEMENT_ID, "default");
			}

			return replace;
		}


		/// <summary>
		/// tries specific, then neutral culture, and finally "default" culture and returns the file path for it.
		/// </summary>
		/// <param name="aFullPath">full path including the special culture replacement flag</param>
		/// <exception cref="CXExcUrlNotFound">if Testpath is false. </exception>
		/// <returns>full path to the last existing path</returns>
		private string ReplaceLocaleIDLoop(string aFullPath)
		{
			// Fallback order is the specific culture, then its parent, then "default"; e.g.
			// "de-DE", "de", "default".
			CultureInfo appUILocInfo = Thread.CurrentThread.CurrentUICulture;
			string localeIDString		 = appUILocInfo.Name;
			string isoFilePath			 = null;
			bool	fileFound			 = false;
			if(localeIDString.Length > 0)
			{
				isoFilePath		= aFullPath.Replace(CURRENTCULTURE_REPLACEMENT_ID, localeIDString);
				fileFound		= File.Exists(isoFilePath);

				// A neutral culture has no parent to try, so it goes straight to "default".
				if(!fileFound && !appUILocInfo.IsNeutralCulture)
				{
					string parId = appUILocInfo.Parent.Name;
					if(parId.Length > 0)
					{
						localeIDString	= parId;
						isoFilePath		= aFullPath.Replace(CURRENTCULTURE_REPLACEMENT_ID, localeIDString);
						fileFound		= File.Exists(isoFilePath);
					}
				}
			}

			if( !fileFound )
			{
				isoFilePath			= aFullPath.Replace(CURRENTCULTURE_REPLACEMENT_ID, "default");
				fileFound			= File.Exists(isoFilePath);
			}

			// If none exists, the message lists every path tried, ending with the "default" one.
			if( !fileFound )
			{
				string errorString = CXResMan.RTM.GetString("msgErrFileNotFoundC");

				string locID = appUILocInfo.Name;
				if(locID.Length > 0)
				{
					string isoName		= aFullPath.Replace(CURRENTCULTURE_REPLACEMENT_ID, locID);
					errorString += "\n" + isoName;
					if( !appUILocInfo.IsNeutralCulture )
					{
						string parId = appUILocInfo.Parent.Name;
						if(parId.Length > 0)
						{
							isoName		= aFullPath.Replace(CURRENTCULTURE_REPLACEMENT_ID, parId);
							errorString += "\n" + isoName;
						}
					}
				}
				errorString += "\n" + isoFilePath;

				throw new CXExcUrlNotFound(null, errorString, null);
			}

			return isoFilePath;
		}
		#endregion address convertion

	}
}
