/*
 * Implements a path editor for link values that shows a drop-down of commands for creating,
 * copying, moving and deleting the linked file, plus "new document" commands built from a template
 * folder tree. GetDropDownWinCmds builds the command objects and keeps them in fields, and
 * PrepareDropDownWindow enables or disables them each time the drop-down opens, based on whether
 * the linked file exists and lies under the project's link file directory. Each command calls back
 * into Perform, which runs a dialog-driven file operation. Each file operation closes linked
 * windows first, does the work under a wait cursor, then restores state with the list of closed
 * windows. New link values go through EnsureSetValueString, which also pushes the value to the
 * current component while the editor is hidden.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;
using System.IO;
using Valrozo.CYREZA;
using Valrozo.CYREZA.IO;
using Valrozo.CYREZA.Utils;
using Valrozo.CYREZA.Dialog.MessageBox;
using Valrozo.CYREZA.Help;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Ctls.Menu;
using Valrozo.TypeLib.XML.Renderer;
using Valrozo.Model;
using Valrozo.Main;
using Valrozo.Connector;
using Valrozo.Ctls.TWin;
using Valrozo.IO;
using Valrozo.Ctls.Tools;
using Valrozo.Exc;
using Valrozo.Dialog.Preferences;
using Valrozo.Dialog;

namespace Valrozo.TypeLib.XML.TypeEditor
{
	public class CxLinkEditor : CxPathEditor
	{
		/// <summary>
		/// Static, so it is shared by every editor instance; CreateLink stores the folder of the
		/// last file chosen and uses it as the dialog's start folder when the current link gives no
		/// usable directory.
		/// </summary>
		internal static string  TMP_LASTOPENDIRNAME = null;
		
		/// <summary>
		/// Length of the marker prefix, such as "G1N0_", which IsMarkedName checks and
		/// FillNewDocCmdGroup strips from display names.
		/// </summary>
		private const  int STN_MARKLENGTH = 5;                      // Title of e.g. "G1N0_Image (.gif)"
		
		private const string STN_NEWDOC_FILEPREFIX = "file";        // Prefix of file name for a new document
		
		           /// <summary>
		           /// GetFullPathString compares these prefixes case-insensitively; a value
		           /// starting with one of them is treated as a complete link and not resolved
		           /// against the project.
		           /// </summary>
		           internal static string[] sm_fixedLinksStartSequence = new string[]{@"http:", @"https:", @"ftp:", @"www.", @"mailto:"};
		/// <summary>
		/// Passed to every target-folder and save-permission check in this class.
		/// </summary>
		private static Environment.SpecialFolder[] sm_allowedSpecialFoldersForSave = {Environment.SpecialFolder.Personal};
		
		/// <summary>
		/// These command fields are assigned in GetDropDownWinCmds and read by
		/// PrepareDropDownWindow to set their enabled state, so the drop-down must be built before
		/// it is prepared.
		/// </summary>
		private CxLinkEditorCommand m_CmdLnkCreate;
		private CxLinkEditorCommand m_CmdLnkCreateAndCopy;
		private CxLinkEditorCommand m_CmdLnkDel;
		private CxLinkEditorCommand m_CmdCpToProj;				// Copy link file to "project" directory
		private CxLinkEditorCommand m_CmdMove;					// Copy/Move/Rename link file in "project" directory
		private CxLinkEditorCommand m_CmdFileDel;				// Delete link file

		private CXCommandGroup m_cmdGrpDocTemplates;

		#region private and CTOR ...........................................................
		private System.ComponentModel.IContainer components = null;
		
		public CxLinkEditor(Type aReferredType) : base( aReferredType )
		{
			L_Init();
		}
		protected override void Dispose( bool disposing )
		{
			if( disposing ) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		//--- Cleanup of manually allocated resources ....................................
		public override void L_Dispose()
		{
			// The guard makes repeated calls harmless; commands are only dropped, while the
			// template group is disposed through its own L_Dispose.
			if (!L_IsDisposed) {
				base.L_Dispose();

				if (m_CmdLnkCreate != null) { 
					// Manually allocated object (-> Cleanup)
					m_CmdLnkCreate = null;
					m_CmdLnkCreateAndCopy = null;
					m_CmdLnkDel = null;
					m_CmdCpToProj = null;
					m_CmdMove = null;
					m_CmdFileDel = null;
				}
				if (m_cmdGrpDocTemplates != null) {
					m_cmdGrpDocTemplates.L_Dispose();
					m_cmdGrpDocTemplates = null;
				}
			}
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void L_Init()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion
		#endregion .......................................................... private and CTOR
		
		#region public ......................................................................

		//---------------------- Option ---------------------------------------------------

		/// <summary> Implementation in concrete class ... </summary>
		public override bool CanDoAdvancedPaste { get { return true; } }
		

		//---------------------- Inherited from CxPathEditor ------------------------------
		
		/// <summary> Bstemmt den anzuzeigenden Editier-Button. </summary>
		protected override EditButtonType GetButtonType() { return EditButtonType.Combo; } 
		
		/// <summary> Ergnzt den als Link angegebenen Text um den Kommunikationsweg. </summary>
		protected override string GetFullPathString( Project aProject, string aPath )
		{
			string loModStr = null;
			// Each prefix is compared over its own length only, so a path shorter than a prefix
			// cannot match; for example "HTTPS:..." matches the "https:" entry and is returned
			// unchanged, while a plain file name falls through to the base resolution.
			for (int i = sm_fixedLinksStartSequence.Length-1; 0 <= i; i--)
			{
				string loContStr  = sm_fixedLinksStartSequence[i];
				int loComp = String.Compare( loContStr, 0, aPath, 0, loContStr.Length, true );
				if (loComp == 0)
				{
					loModStr = aPath;
					break;
				}
			}
			if (loModStr == null) loModStr = base.GetFullPathString( aProject, aPath );
			return loModStr;
		}

		
		/// <summary>
		/// Builds two groups: first optional template commands followed by create link, create and
		/// copy, and remove link; then copy to project, move or rename, and delete file.
		/// </summary>
		protected override CXCommandGroup GetDropDownWinCmds()
		{
			CXCommandGroup winCmdGrp = new CXCommandGroup( "cxGrp", false, false );

			CXCommandGroup dropCmdGrpFileCreate = new CXCommandGroup( "cxFGrp", false, false );
			
			//--- Document templates
			m_cmdGrpDocTemplates = GetDocTemplateCommands();
			// The template group is added only when at least one template or template folder was
			// found.
			if (m_cmdGrpDocTemplates.Count > 0) {
				dropCmdGrpFileCreate.add( m_cmdGrpDocTemplates );
			}

			m_CmdLnkCreate = new CxLinkEditorCommand( this, CxLinkCmdType.LnkCreate );
			dropCmdGrpFileCreate.add( m_CmdLnkCreate );
			
			m_CmdLnkCreateAndCopy = new CxLinkEditorCommand( this, CxLinkCmdType.LnkCrCp );
			dropCmdGrpFileCreate.add( m_CmdLnkCreateAndCopy );
			
			m_CmdLnkDel = new CxLinkEditorCommand( this, CxLinkCmdType.LnkDel );
			dropCmdGrpFileCreate.add( m_CmdLnkDel );
			
			winCmdGrp.add( dropCmdGrpFileCreate );

			// -------------
			
			CXCommandGroup dropCmdGrpFileEdit = new CXCommandGroup( "cxSGrp", false, false );

			m_CmdCpToProj = new CxLinkEditorCommand( this, CxLinkCmdType.CpToProj );
			dropCmdGrpFileEdit.add( m_CmdCpToProj );
			
			m_CmdMove = new CxLinkEditorCommand( this, CxLinkCmdType.Move );
			dropCmdGrpFileEdit.add( m_CmdMove );
			
			m_CmdFileDel = new CxLinkEditorCommand( this, CxLinkCmdType.FileDel );
			dropCmdGrpFileEdit.add( m_CmdFileDel );

			winCmdGrp.add( dropCmdGrpFileEdit );

			return winCmdGrp;
		}
		
		protected override void PrepareDropDownWindow()
		{
			// Only a menu-group control is updated; any other main control leaves the commands in
			// their earlier state.
			CXMenuItemGrpCtl menuCtl = DropDownWindow.MainControl as CXMenuItemGrpCtl;
			if (menuCtl != null) {
				string loPath = CXIOUtils.GetLinkParts( FullPathName ).Link;

				// Removing the link needs only non-empty link text, not an existing file.
				m_CmdLnkDel.setEnabled( (loPath != null) && (loPath.Length > 0) );
				
				bool loDocExists = false;
				FileInfo loFIn;
				// An invalid path makes FileInfo throw; the error is ignored and the file counts
				// as missing, which disables all three file commands.
				try {
					loFIn = new FileInfo( loPath );
					loDocExists = loFIn.Exists;
				}
				catch (Exception p_exc) {
					CXWAUtil.L_Ignore( p_exc );
				}
	
				//--- Always check for an administrative project file
				bool loDocIsProjOne = false;
				if (loDocExists) {
					loDocIsProjOne = CXIOUtils.IsPathASubPathOf( loPath, ProjHandler.Inst.LinkFileDir, true );;
				}
				
				// Copying into the project is offered only for files outside the link file
				// directory, while move and delete are offered only for files inside it, so the
				// two sets never both apply to one existing file.
				m_CmdCpToProj.setEnabled( loDocExists && !loDocIsProjOne );
				m_CmdMove.setEnabled( loDocExists && loDocIsProjOne );
				m_CmdFileDel.setEnabled( loDocExists && loDocIsProjOne );
			}
		}

		//--- Document templates -------------------------------------------------------
		
		/// <summary> Baut auf Basis der Verzeichnisse unter 'DocTemplates' im persoenlichen Anwendungsverzeichnis die Kommandos dafr. </summary>
		private CXCommandGroup GetDocTemplateCommands()
		{
			// Reads the "DocTemplates" folder below the personal application path; if it is
			// missing the group stays empty and the caller leaves it out.
			CXCommandGroup cmdGrp = new CXCommandGroup( "cmdGrpDocTempls", true, false );
			cmdGrp.Text = CXResMan.RM.GetString( "cmdDocTemplsGrp" );
			
			String loApplDataPath =	CXIOUtils.GetSysPersonalApplPath();
			String loTemplPath = Path.Combine( loApplDataPath, "DocTemplates" );

			DirectoryInfo loTemplDirInfo = new DirectoryInfo( loTemplPath );
			if (loTemplDirInfo.Exists) {
				BuildDocTemplateCmds( cmdGrp, loTemplDirInfo );
			}

			// The preferences page command is appended only when templates exist, so it never
			// appears on its own.
			if (cmdGrp.Count > 0) {
				cmdGrp.add( new PreferencesPageCmd( "PgLinks" ) );
			}
			
			return cmdGrp;
		}
		
		/// <summary>
		/// Hilfsmethode fr rekursive Generierung der Dokumenttyp-Kommandos.
		/// </summary>
		private void BuildDocTemplateCmds( CXCommandGroup aTargetCmdGrp, DirectoryInfo aSourceDir )
		{
			// Files and subfolders are split into marked names and plain names; plain entries are
			// added first, directly to the target group, and marked entries follow in their own
			// subgroups.
			FileInfo[] loFiles = aSourceDir.GetFiles();
			ArrayList loFirstList = new ArrayList();
			ArrayList loSecondList = new ArrayList();
			
			foreach (FileInfo ity in loFiles) {
				if (IsMarkedName( ity.Name )) {
					loFirstList.Add( ity );
				}
				else {
					loSecondList.Add( ity );
				}
			}
			
			DirectoryInfo[] loDirInfs = aSourceDir.GetDirectories();
			foreach (DirectoryInfo ity in loDirInfs) {
				if (IsMarkedName( ity.Name )) {
					loFirstList.Add( ity );
				}
				else {
					loSecondList.Add( ity );
				}
			}
			
			// Both lists are ordered by Name using string.CompareTo, so the menu order follows the
			// names, including any marker prefix.
			loFirstList.Sort( new DocTemplateNameComparer() );
			loSecondList.Sort( new DocTemplateNameComparer() );
			
			FillNewDocCmdGroup( aTargetCmdGrp, loSecondList, false );
			FillNewDocCmdGroup( aTargetCmdGrp, loFirstList, true );
		}
		
		/// <summary>
		/// A name is marked when it is longer than five characters and has the form
		/// G&lt;digit&gt;N&lt;digit&gt;_, for example "G1N0_Image.gif"; "G1N0_" alone is too short
		/// and counts as plain.
		/// </summary>
		private bool IsMarkedName( string aName )
		{
			return (aName.Length > STN_MARKLENGTH)
						&& (aName[0] == 'G') && (aName[2] == 'N') && (aName[4] == '_')
						&& ( ('0' <= aName[1]) && (aName[1] <= '9') )
						&& ( ('0' <= aName[3]) && (aName[3] <= '9') );
		}

		/// <summary>
		/// For marked entries a new subgroup is started whenever the first two characters differ
		/// from the previous entry's; with a sorted list "G1N0_A.txt", "G1N1_B.txt", "G2N0_C.txt"
		/// this gives two subgroups, "G1" and "G2".
		/// </summary>
		private void FillNewDocCmdGroup( CXCommandGroup aTargetCmdGrp, ArrayList aSystemInfoList, bool isMarked )
		{
			string lgGroup = null;
			CXCommandGroup targetCmdGrp = null;
			foreach (FileSystemInfo loFSI in aSystemInfoList) {
				if (isMarked) {
					string actGr = loFSI.Name.Substring( 0, 2 );
					if (actGr != lgGroup) {
						lgGroup = actGr;
						targetCmdGrp = new CXCommandGroup( "cmdGrp" + actGr, false, false );
						aTargetCmdGrp.add( targetCmdGrp );
					}
				}
				string actName = loFSI.Name;
				if (isMarked) {
					// Strips the five-character marker so only the visible title stays, for
					// example "G1N0_Image.gif" becomes "Image.gif".
					actName = actName.Substring( STN_MARKLENGTH );
				}
				
				FileInfo loFIn = loFSI as FileInfo;
				if (loFIn != null) {
					CxLinkNewDocCommand loCmd = new CxLinkNewDocCommand( this, loFIn );
					string loExt = loFIn.Extension;
					// The extension is cut from the end of the title and shown in brackets, so
					// "Image.gif" becomes "Image (.gif)"; a file without extension keeps its full
					// name followed by "()".
					string visName = actName.Substring( 0, actName.Length - (loExt.Length) );
					loCmd.Text = visName + " (" + loExt + ")";
					if (isMarked) targetCmdGrp.add( loCmd ); else aTargetCmdGrp.add( loCmd );
				}
				else {
					DirectoryInfo loSubDirInfo = loFSI as DirectoryInfo;
					if (loSubDirInfo != null) {
						CXCommandGroup loSubCmdGrp = new CXCommandGroup( "cmd" + actName, true, false );
						loSubCmdGrp.Text = actName;
						// Subfolders recurse through BuildDocTemplateCmds, so nested template
						// folders become nested submenus using the same marked and plain ordering.
						BuildDocTemplateCmds( loSubCmdGrp, loSubDirInfo );
						if (isMarked) targetCmdGrp.add( loSubCmdGrp ); else aTargetCmdGrp.add( loSubCmdGrp );
					}
				}
			}
		}
		
		//--- Link commands ------------------------------------------------------------
		public void Perform( CxLinkCmdType aCmdType )
		{
			// Dispatches a command type to its action; removing a link only clears the value and
			// leaves the file alone, and unknown types do nothing.
			switch (aCmdType) {
				case CxLinkCmdType.LnkCreate:
					CreateLink();
					break;
				case CxLinkCmdType.LnkCrCp:
					CreateLinkAndCopy();
					break;
				case CxLinkCmdType.LnkDel:
					EnsureSetValueString( null );
					break;
				case CxLinkCmdType.FileDel:
					DeleteFile();
					break;
				case CxLinkCmdType.Move:
					FileMoveAndRename();
					break;
				case CxLinkCmdType.CpToProj:
					FileCopy();
					break;
				default:
					// ignore
					break;
			}
		}
		
		private void CreateLink()
		{
			// ManualStopping stays true while the modal dialog is open and is reset as soon as
			// ShowDialog returns.
			ManualStopping = true;
			
			// Only the link part of the editor text is used as the file path.
			string actPath = CXIOUtils.GetLinkParts( FullPathName ).Link;
			string initDir = null;
			OpenFileDialog loDlg = new OpenFileDialog();
			loDlg.Multiselect = false;
			loDlg.RestoreDirectory = true;
			loDlg.Title = CXWinApplication.CurrentApplication.Name + " - " + CXResMan.RM.GetString( "dlgLnkFileCreateTitle" );
			if (!String.IsNullOrEmpty( actPath )) {
				try {
					FileInfo lgFileIn = new FileInfo( actPath );
					// When the current link's folder exists, the dialog opens there with the file
					// preselected; otherwise the last used folder or the project's link file
					// directory is used.
					if (lgFileIn.Directory.Exists) {
						actPath = lgFileIn.Name;
						initDir = lgFileIn.DirectoryName;
					}
				}
				catch (Exception p_exc) {
					// A path FileInfo rejects is dropped, so the dialog falls back to the default
					// start folder.
					actPath = null;
					CXWAUtil.L_Ignore( p_exc );
				}
			}
			if (String.IsNullOrEmpty( initDir )){
				if (String.IsNullOrEmpty( TMP_LASTOPENDIRNAME )) {
					loDlg.InitialDirectory = ProjHandler.Inst.LinkFileDir;
				}
				else {
					loDlg.InitialDirectory = TMP_LASTOPENDIRNAME;
				}
			}
			else { // valid directory
				loDlg.FileName = actPath;
				loDlg.InitialDirectory = initDir;
			}
			
			DialogResult dlgRes = loDlg.ShowDialog( CXWinApplication.CurrentApplication.StartWindow );
			ManualStopping = false;
			if (dlgRes == DialogResult.OK) {
				string targPath = loDlg.FileName;
				// The chosen file becomes the value and passes the security check before its
				// folder is remembered for the next call.
				CheckedSetValueString( targPath );
				
				FileInfo loFileIn = new FileInfo( targPath );
				TMP_LASTOPENDIRNAME = loFileIn.DirectoryName;
			}
			loDlg.Dispose();
		}
		

		private void CreateLinkAndCopy()
		{
			// Unlike CreateLink, this copies the chosen source file into the project's link folder
			// and links to the copy.
			string linkPath = CXIOUtils.GetLinkParts( FullPathName ).Link;
			string prjDocDir = ProjHandler.Inst.LinkFileDir;
			string targFileName = null;
			string targDir = null;

			// The project's link files folder is made on first use, as for new documents.
			AppConnector.Inst.EnsureValidTargetDir( prjDocDir, true, sm_allowedSpecialFoldersForSave );
			ManualStopping = true;
			
			DlgLinkFileWSou dlg = new DlgLinkFileWSou();
			dlg.BaseDirectory = prjDocDir;
			FileInfo lgFileIn = null;
			try {
				lgFileIn = new FileInfo( linkPath );
				targFileName = lgFileIn.Name;
				// A target folder is preset only when the current link already lies inside the
				// project's link folder; otherwise the dialog is left to choose one.
				if (CXIOUtils.IsPathASubPathOf( linkPath, prjDocDir, true )) {
					targDir = lgFileIn.DirectoryName;
				}
			}
			catch (Exception p_exc) {
				CXWAUtil.L_Ignore( p_exc );
			}
			// lgFileIn stays null only when FileInfo threw, and then the dialog starts with empty
			// source and target names.
			if (lgFileIn == null) {
				dlg.SourceFileName = "";
				dlg.TargetFileName = "";
			}
			else {
				dlg.SourceFileName = linkPath;
				dlg.TargetFileName = targFileName;
			}
			dlg.TargetDirectory = targDir;
			
			DialogResult dlgRes = dlg.ShowDialog( CXWinApplication.CurrentApplication.StartWindow );
			ManualStopping = false;
			if (dlgRes == DialogResult.OK) {
				string srcPath = dlg.SourceFileName;
				string loTarPath = dlg.TargetDirectory;
				StringBuilder loBuild = new StringBuilder( loTarPath );
				// The target path is built from the directory and file name, with a separator
				// added only when the directory lacks a trailing one.
				if (!Valrozo.CYREZA.IO.CXIOUtils.PathEndsWithDirSeparator( loTarPath )) loBuild.Append( Path.DirectorySeparatorChar );
				loBuild.Append( dlg.TargetFileName );
				string targPath = loBuild.ToString();
				
				// Windows showing the source are closed before the copy, and the returned list is
				// passed to EnsureDevStateAfterFileOperation afterwards, whether the copy
				// succeeded or failed.
				List<I_LinkWin> loClosedLinkedWindows = AppConnector.Inst.EnsureLinkClosed( srcPath );
				
				Form actApplWin = CXWinApplication.CurrentApplication.StartWindow;
				actApplWin.Refresh();
				actApplWin.Cursor = Cursors.WaitCursor;
				try {
					CopyFileAsEditable( srcPath, targPath );
					CheckedSetValueString( targPath );
				}
				catch (Exception exc) {
					// A failed copy is reported and the link value is not changed, because
					// CheckedSetValueString comes after CopyFileAsEditable.
					ShowSystemErrorMessageBox( exc );
				}
				finally {
					actApplWin.Cursor = Cursors.Default;
				}

				AppConnector.Inst.EnsureDevStateAfterFileOperation( loClosedLinkedWindows );
			}
			dlg.L_Dispose();
			dlg.Dispose();
		}
		
		private void DeleteFile()
		{
			string targetPath = CXIOUtils.GetLinkParts( FullPathName ).Link;

			string titStr = CXWinApplication.CurrentApplication.Name;
			if (targetPath != null && targetPath.Length > 0)
			{
				// Paths of 25 characters or more are cut to "..." followed by their last 25
				// characters; shorter paths appear in full.
				if (targetPath.Length < 25) titStr += " - " + targetPath;
				else titStr += " - ..." + targetPath.Substring( targetPath.Length-25 );
			}
			
			ManualStopping = true;
			CXDialogResult dlgRes = CXMessageBox.ShowMessage(
				CXIconType.Warning,
				CXResMan.RM.GetString( "msgConfirmFileDeleteQ" ),
				CXResMan.RM.GetString( "msgConfirmFileDeleteHnt" ),
				CXMessageType.YesNo,
				new CXHelpAttribute( "hdlgConfirmLnkFileDel" )
			);
			ManualStopping = false;
			// Nothing is closed or deleted unless the user confirms with Yes.
			if (dlgRes.DlgResult == DialogResult.Yes)
			{
				List<I_LinkWin> loClosedLinkedWindows = AppConnector.Inst.EnsureLinkClosed( targetPath );

				Form actApplWin = CXWinApplication.CurrentApplication.StartWindow;
				actApplWin.Refresh();
				actApplWin.Cursor = Cursors.WaitCursor;
				try {
					FileInfo loFileIn = new FileInfo( targetPath );
					// A missing file is raised as FileNotFoundException so it takes the same error
					// message path as a failed delete, and in that case the link is kept.
					if (loFileIn.Exists) {
						loFileIn.Delete();
						EnsureSetValueString( null );
					}
					else {
						throw new FileNotFoundException( "File not found",  targetPath);
					}
				}
				catch (Exception p_exc) {
					ShowSystemErrorMessageBox( p_exc );
				}
				finally {
					actApplWin.Cursor = Cursors.Default;
				}

				AppConnector.Inst.EnsureDevStateAfterFileOperation( loClosedLinkedWindows );
			}
		}

		private void FileMoveAndRename()
		{
			// The parts are kept because the right part of the link must be put back onto the new
			// path after the move.
			CXLinkParts loParts = CXIOUtils.GetLinkParts( FullPathName );
			string srcPath = loParts.Link;
			string prjDocDir = ProjHandler.Inst.LinkFileDir;
			string targFileName = null;
			string targDir = null;

			ManualStopping = true;
			
			DlgLinkFileHandling dlg = new DlgLinkFileHandling( DlgLinkFileHandling.DlgType.Move );
			dlg.BaseDirectory = prjDocDir;
			try {
				FileInfo loFileIn = new FileInfo( srcPath );
				targFileName = loFileIn.Name;
				// The target folder is preset only for files already inside the project's link
				// folder.
				if (CXIOUtils.IsPathASubPathOf( srcPath, prjDocDir, true )) {
					targDir = loFileIn.DirectoryName;
					dlg.TargetDirectory = targDir;
				}
				dlg.SourceFileName = srcPath;
			}
			catch (Exception p_exc) {
				CXWAUtil.L_Ignore( p_exc );
			}
			dlg.TargetFileName = targFileName;
			
			DialogResult dlgRes = dlg.ShowDialog( CXWinApplication.CurrentApplication.StartWindow );
			ManualStopping = false;
			if (dlgRes == DialogResult.OK) {
				string loTarPath = dlg.TargetDirectory;
				StringBuilder loBuild = new StringBuilder( loTarPath );
				if (!Valrozo.CYREZA.IO.CXIOUtils.PathEndsWithDirSeparator( loTarPath )) loBuild.Append( Path.DirectorySeparatorChar );
				loBuild.Append( dlg.TargetFileName );
				string targPath = loBuild.ToString();

				List<I_LinkWin> loClosedLinkedWindows = AppConnector.Inst.EnsureLinkClosed( srcPath );

				Form actApplWin = CXWinApplication.CurrentApplication.StartWindow;
				actApplWin.Refresh();
				actApplWin.Cursor = Cursors.WaitCursor;
				try {
					FileInfo loFileInSrc = new FileInfo( srcPath );
					FileInfo loFileInTarg = new FileInfo( targPath );
					// An existing file at the target is deleted first, since MoveTo fails when the
					// target exists.
					if (loFileInTarg.Exists) loFileInTarg.Delete();
					loFileInSrc.MoveTo( targPath );
					// Any right part of the original link is appended again, so the new link keeps
					// it after the move.
					if (!String.IsNullOrEmpty( loParts.RightPart )) {
						targPath += loParts.RightPart;
					}
					CheckedSetValueString( targPath );
				}
				catch (Exception p_exc) {
					ShowSystemErrorMessageBox( p_exc );
				}
				finally {
					actApplWin.Cursor = Cursors.Default;
				}

				AppConnector.Inst.EnsureDevStateAfterFileOperation( loClosedLinkedWindows );
			}
			dlg.L_Dispose();
			dlg.Dispose();
		}

		private void FileCopy()
		{
			CXLinkParts loParts = CXIOUtils.GetLinkParts( FullPathName );
			string srcPath = loParts.Link;
			string targFileName = null;
			FileInfo loFiIn = null;
			try {
				loFiIn = new FileInfo( srcPath );
				targFileName = loFiIn.Name;
			}
			catch (Exception p_exc) {
				CXWAUtil.L_Ignore( p_exc );
			}

			// The copy dialog is shown only when the linked file exists; otherwise the call does
			// nothing at all.
			if ((loFiIn != null) && (loFiIn.Exists))
			{
				ManualStopping = true;
				
				DlgLinkFileHandling dlg = new DlgLinkFileHandling( DlgLinkFileHandling.DlgType.Copy );
				dlg.BaseDirectory = ProjHandler.Inst.LinkFileDir;
				dlg.SourceFileName = srcPath;
				dlg.TargetFileName = targFileName;
				// No target folder is preset, so the dialog decides where inside the base
				// directory the copy goes.
				dlg.TargetDirectory = null;
				
				DialogResult dlgRes = dlg.ShowDialog( CXWinApplication.CurrentApplication.StartWindow );
				ManualStopping = false;
				if (dlgRes == DialogResult.OK) {
					string loTarPath = dlg.TargetDirectory;
					StringBuilder loBuild = new StringBuilder( loTarPath );
					if (!Valrozo.CYREZA.IO.CXIOUtils.PathEndsWithDirSeparator( loTarPath )) loBuild.Append( Path.DirectorySeparatorChar );
					loBuild.Append( dlg.TargetFileName );
					string targPath = loBuild.ToString();
					
					List<I_LinkWin> loClosedLinkedWindows = AppConnector.Inst.EnsureLinkClosed( srcPath );
					
					Form actApplWin = CXWinApplication.CurrentApplication.StartWindow;
					actApplWin.Refresh();
					actApplWin.Cursor = Cursors.WaitCursor;
					try {
						CopyFileAsEditable( srcPath, targPath );
						if (!String.IsNullOrEmpty( loParts.RightPart )) {
							targPath += loParts.RightPart;
						}
						CheckedSetValueString( targPath );
					}
					catch (Exception exc) {
						ShowSystemErrorMessageBox( exc );
					}
					finally {
						actApplWin.Cursor = Cursors.Default;
					}

					AppConnector.Inst.EnsureDevStateAfterFileOperation( loClosedLinkedWindows );
				}
				dlg.L_Dispose();
				dlg.Dispose();
			}
		}
		
		/// <summary>
		/// Copies with overwrite allowed, then clears the read-only attribute on the copy so it can
		/// be edited.
		/// </summary>
		private void CopyFileAsEditable( string aSourcePath, string aTargetPath )
		{
			FileInfo loSourceIn = new FileInfo( aSourcePath );
			FileInfo loTargetIn = loSourceIn.CopyTo( aTargetPath, true );
			// The attribute is tested first because XOR toggles the flag; without the test a
			// writable copy would become read-only.
			if ((loTargetIn.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly) {
				loTargetIn.Attributes = loTargetIn.Attributes ^ FileAttributes.ReadOnly; // remove this state
			}
		}		
		
		/// <summary>
		/// The raw editor text, which GetLinkParts splits into the link and its right part.
		/// </summary>
		private string FullPathName { get { return this.EditingControl.Text; } }
		

		/// <summary>
		/// Orders template files and folders by name; every item must be a FileSystemInfo or the
		/// cast throws.
		/// </summary>
		private class DocTemplateNameComparer : IComparer
		{
			public DocTemplateNameComparer() : base() { }
			public int Compare( Object a, Object b )
			{
				return ((FileSystemInfo)a).Name.CompareTo( ((FileSystemInfo)b).Name );
			}
		}

		//--- Dokumenttypweis vorgegebene Datei im Projektverzeichnis anlegen ---------------

		/// <summary>
		/// Erzeuge eine Kopie der Vorlagedatei im Projektverzeichnis.
		/// Es wird dabei die zentral eingestellte Sonderbehandlung fr das tatschlich uber das
		/// Kommando ausgelste Dokument bercksichtigt.
		/// </summary>
		public void CreateNewDoc( FileInfo aTemplateFile )
		{
			// The name is "file" plus a sortable timestamp plus the template's extension, for
			// example "file" + timestamp + ".docx".
			string loFileName = GetNewDocFileName( aTemplateFile.Extension );
			// The default folder is the new-document subfolder of the project's link file
			// directory.
			string loDefaultDir = Path.Combine( ProjHandler.Inst.LinkFileDir, AppConnector.Inst.StnNewDocFolder );

			string loSelFileString = null;
			if (AppConnector.Inst.ShowNewDocSaveDialog) {
				bool isDefDir = true;
				// A last custom folder is used only if it passes validation; if validation throws,
				// the error is swallowed and the default folder is used instead.
				string loCustDir = AppConnector.Inst.LastCustNewDocFolder;
				if (!String.IsNullOrEmpty( loCustDir )) {
					try {
						AppConnector.Inst.EnsureValidTargetDir( loCustDir, false, sm_allowedSpecialFoldersForSave );
						loDefaultDir = loCustDir;
						isDefDir = false;
					}
					catch { }
				}
				// The default folder is validated with the flag set to true, as for the project's
				// link folder in CreateLinkAndCopy.
				if (isDefDir) {
					AppConnector.Inst.EnsureValidTargetDir( loDefaultDir, true, sm_allowedSpecialFoldersForSave );
				}
				string loFileExt = aTemplateFile.Extension;
				// The leading dot is removed because the extension is inserted into the dialog
				// filter text and passed as a plain extension.
				if (loFileExt != null && loFileExt.StartsWith( "." )) {
					loFileExt = loFileExt.Substring( 1 );
				}
				string loFilterStr = CXResMan.RM.GetString( "dlgLnkNDocSaveDlgFlt" );
				loFilterStr = String.Format( loFilterStr, loFileExt );
				ManualStopping = true;
				loSelFileString = IOHelper.GetFilePathFromDialog( loDefaultDir, loFileName, "dlgLnkNDocSaveDlgTitle", loFileExt, loFilterStr, false, new String[]{ loFileExt }, this.Parent );
				ManualStopping = false;
				if (! String.IsNullOrEmpty( loSelFileString )) {
					// After the user picks a file, save permission is checked and its folder is
					// stored as the next custom default; a cancelled dialog leaves the result
					// empty and skips everything below.
					FileSaveCtlr.CheckFileSavePermission( loSelFileString, true, sm_allowedSpecialFoldersForSave );
					FileInfo loFile = new FileInfo( loSelFileString );
					AppConnector.Inst.LastCustNewDocFolder = loFile.DirectoryName;
				}
			}
			else {
				// Without the save dialog the timestamped name goes straight into the default
				// folder, which is not validated on this path.
				loSelFileString = Path.Combine( loDefaultDir, loFileName );
				FileSaveCtlr.CheckFileSavePermission( loSelFileString, true, sm_allowedSpecialFoldersForSave );
			}

			if (!String.IsNullOrEmpty( loSelFileString )) {
				try {
					// CopyTo without overwrite fails if the file already exists, and any copy
					// failure is rethrown as StnException with the error's message.
					aTemplateFile.CopyTo( loSelFileString );
				}
				catch (Exception p_exc) {
					String loErrDiaCapt = CXResMan.RM.GetString( "msgErrLnkNDocCreateTitle" );
					String loErrDiaText = CXResMan.RM.GetString( "msgErrLnkNDocCreateTitle" ) + "\n\n" + p_exc.Message;
					throw new StnException( loErrDiaCapt, loErrDiaText, (ICXHelpTopic)null );
				}
				// Only after a successful copy is the link set and the new document started.
				CheckedSetValueString( loSelFileString );
				CXEnvironment.StartProcess( loSelFileString, true );
			}
		}

		private string GetNewDocFileName( string aFileExt )
		{
			// For example ".txt" is appended as is, while "txt" gets a dot first; a null extension
			// adds nothing.
			StringBuilder loNameBuild = new StringBuilder();
			loNameBuild.Append( STN_NEWDOC_FILEPREFIX );
			loNameBuild.Append( CXDateTime.FormatDateTimeExactForSorting( DateTime.Now ) );
			if (aFileExt != null && (! aFileExt.StartsWith( "." ))) {
				loNameBuild.Append( '.' );
			}
			loNameBuild.Append( aFileExt );

			return loNameBuild.ToString();
		}
		
		
		//--- Common for aTemplateFile and File selection   ----------------------------
		private void CheckedSetValueString( string valStr )
		{
			// The value is set first and the file type is checked afterwards.
			EnsureSetValueString( valStr );
			MainApp.SecurityController.CheckForNotAdmFileType( valStr );
		}

		private void EnsureSetValueString( string valStr )
		{
			// Visibility is read before SetValueString; when the editor is hidden, the value is
			// also written to the current component's link end.
			bool okay = !this.Visible;
			SetValueString( valStr );
			if (okay) {
				AppConnector.Inst.SetLinkEndInCurrComp( valStr );
			}
		}

		#endregion public .................................................... public
		
	} // CxLinkEditor
}
