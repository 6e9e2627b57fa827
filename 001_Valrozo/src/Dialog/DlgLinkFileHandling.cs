/*
 * Dialog that asks for a target folder and a target file name for a source file, with its title
 * and help chosen by a DlgType mode. BaseDirectory and TargetDirectory are held in buffer fields
 * until OnLoad hands them to the folder tree, and after that the properties go straight to the
 * tree. SourceFileName and TargetFileName always read and write their controls. Picking a folder
 * fills the file list, picking a file copies its name into the text box, and typing a name selects
 * the matching list entry and enables OK. OK_Clicked keeps the dialog open if the folder is
 * missing, the name is bad, the target equals the source or an overwrite is declined.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Media;
using System.Text;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Ctls.Label;
using Valrozo.CYREZA.Help;
using Valrozo.CYREZA.IO;
using Valrozo.CYREZA.Dialog;
using Valrozo.CYREZA.Dialog.MessageBox;

namespace Valrozo.Dialog
{
	public class DlgLinkFileHandling : CXGenStnDialog
	{
		/// <summary>
		/// Each member name is spliced into resource keys for the title and the help topic, so
		/// renaming a member changes which strings are looked up.
		/// </summary>
		public enum DlgType
		{
			Move,
			Copy,
			CrAndCp
	    }
		
		DlgType m_DlgType;

		string m_BaseDirectory, m_TargetDirectory;
		/// <summary>
		/// False until OnLoad hands the buffered directories to the folder control; BaseDirectory
		/// and TargetDirectory read and write the buffer fields before that and the control after
		/// (TargetDirectory keeps what it read, for after the dialog has closed).
		/// </summary>
		bool m_LoadIsDone;
		
		Label m_lblSourceFileName;
		CXLabelWithHint m_lwhSourceFileName;
		
		Label m_lblTargetDir;
		CXFolderCtl m_FolderCtl;
		
		Label m_lblFiles;
		ListBox m_lbxFiles;
		
		Label m_lblTargetFileName;
		TextBox m_txbTargetFileName;

		private System.ComponentModel.IContainer components;

		public DlgLinkFileHandling( DlgType aDlgType ):base()
		{
			m_DlgType = aDlgType;
			
			this.L_Init();
		}

	    protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void L_Init()
		{
			// Required designer variable.
			components = new System.ComponentModel.Container();
		
			// For example, DlgType.Copy gives the title key dlgLnkFileCopyTitle and the help key
			// hdlgLnkFileDlgTypeCopy.
			string lTMP_TitleKey = "dlgLnkFile"+m_DlgType.ToString()+"Title";
			L_Title			= CXWinApplication.CurrentApplication.Name + " - " +CXResMan.RM.GetString ( lTMP_TitleKey );
			
			string lTMP_HelpKey = "hdlgLnkFileDlgType"+m_DlgType.ToString();
			SetHelpAttribute( new CXHelpAttribute(lTMP_HelpKey) );
			
			// Both directories start null; the TargetDirectory setter turns null into the last
			// used folder or the base folder.
			m_BaseDirectory = null;
			m_TargetDirectory = null;
			m_LoadIsDone = false;
		}
		
		#region Dialog contents
		/// <summary>
		/// Lays out a 552-pixel-wide mask: the source row on top, the folder tree on the left and
		/// the file list on the right (272 pixels each), and the target name row below; OnResize
		/// moves the right column back to the right edge.
		/// </summary>
		protected override void AddMaskControls( object aCoordParam )
		{
			MaskControl.SuspendLayout();
			
			m_lblSourceFileName = new Label();
			m_lblSourceFileName.Text = CXResMan.RM.GetString("dlgFMvRenSFile");
			m_lblSourceFileName.TextAlign = ContentAlignment.MiddleLeft;
			m_lblSourceFileName.Size = new Size(110,23);
			m_lblSourceFileName.Location = new Point(0,3);
			
			m_lwhSourceFileName = new CXLabelWithHint();
			m_lwhSourceFileName.Trimming = StringTrimming.EllipsisPath;
			// 552 is the mask width from GetMaskSize, so the source text fills the rest of the row
			// after the 110-pixel label, which is 442 pixels.
			m_lwhSourceFileName.Size = new Size(552-m_lblSourceFileName.Width,22);
			m_lwhSourceFileName.Location = new Point(m_lblSourceFileName.Width,3);
			
			
			m_lblTargetDir = new Label();
			m_lblTargetDir.Text = CXResMan.RM.GetString("dlgFMvRenTDir");
			m_lblTargetDir.TextAlign = ContentAlignment.MiddleLeft;
			m_lblTargetDir.Size = new Size(272,23);
			m_lblTargetDir.Top = m_lblSourceFileName.Bottom + 11;
			
			m_FolderCtl = new CXFolderCtl();
			m_FolderCtl.Size = new Size(272,200);
			m_FolderCtl.Top = m_lblTargetDir.Bottom + 1;
			m_FolderCtl.TabIndex = 2;
			m_FolderCtl.ContextMenuEnabled = true;
			// Each folder selection refreshes the file list and decides whether the tree may
			// rename or delete that folder.
			m_FolderCtl.AfterSelect += m_FolderCtl_AfterSelect;
			
			
			m_lblFiles = new Label();
			m_lblFiles.Text = CXResMan.RM.GetString("dlgFMvRenFiles");
			m_lblFiles.TextAlign = ContentAlignment.MiddleLeft;
			m_lblFiles.Size = new Size(272,23);
			m_lblFiles.Location = new Point(280,m_lblTargetDir.Top);
			
			m_lbxFiles = new ListBox();
			m_lbxFiles.Size = new Size(272,200);
			m_lbxFiles.TabIndex = 3;
			m_lbxFiles.Location = new Point(m_lblFiles.Left,m_lblFiles.Bottom + 1);	
			m_lbxFiles.SelectedIndexChanged += m_lbxFiles_SelectedIndexChanged;
			
			
			m_lblTargetFileName = new Label();
			m_lblTargetFileName.Text = CXResMan.RM.GetString("dlgFMvRenTFName");
			m_lblTargetFileName.TextAlign = ContentAlignment.MiddleLeft;
			m_lblTargetFileName.Size = new Size(110,23);
			m_lblTargetFileName.Top = m_FolderCtl.Bottom + 14;
			
			m_txbTargetFileName = new TextBox();
			m_txbTargetFileName.Size = new Size(552-m_lblTargetFileName.Width,22);
			m_txbTargetFileName.Location = new Point(m_lblTargetFileName.Width,m_lblTargetFileName.Top+2);
			m_txbTargetFileName.TabIndex = 4;
			m_txbTargetFileName.TextChanged += m_txbTargetFileName_TextChanged;
			
			
			
			MaskControl.Controls.AddRange( new Control[]{
			                              	                m_txbTargetFileName,m_lblTargetFileName,m_lbxFiles,
			                              	                m_lblFiles,m_FolderCtl,m_lblTargetDir,m_lwhSourceFileName,
			                              	                m_lblSourceFileName });
			
			
			MaskControl.ResumeLayout();
		}
		
		protected override string GetHintText()
		{
			return CXResMan.RM.GetString("hnmLnkFilesTargetPars");
		}

		#endregion

		protected override void OK_Clicked()
		{
			// Reading TargetDirectory here also stores the tree's current folder, which the
			// property keeps after the dialog closes.
			if( TargetDirectory==null || TargetDirectory.Length==0 )
			{
				CXMessageBox.ShowInputErrorMessage(CXResMan.RM.GetString("msgDlgFileHdlNoTarDirM"),
				                                     CXResMan.RM.GetString("msgDlgFileHdlNoTarDirH"));
				// RefuseOK keeps the dialog open; every rejecting branch below relies on it.
				RefuseOK();
			}
			else
			{
				// The folder is remembered as soon as it is non-empty and before the name is
				// checked, so even an OK that is refused later sets the default for the next
				// dialog.
				TMP_LASTTARGETDIR = TargetDirectory;
				
				bool lTMP_isOK = false;
				
				try
				{
					// A CXStnException from the name check gets this dialog's help topic attached
					// and is shown to the user; lTMP_isOK then stays false.
					CXIOUtils.CheckFileName( m_txbTargetFileName.Text );
					lTMP_isOK = true;
				}
				
				catch(CXStnException me)
				{
					me.HelpTopic = new CXHelpAttribute("hdlgLnkFileTargetName");
					CXMessageBox.ShowInputErrorMessage( me );
				}
				
				if( !lTMP_isOK )
				{
					RefuseOK();
				}
				else
				{
					string lTMP_targetFilePath = CXIOUtils.CombinePaths(TargetDirectory,TargetFileName);
					
					// The comparison ignores case, so C:\a\x.txt and c:\A\X.TXT count as the same
					// file and are rejected.
					int lTMP_pathCompareResult = String.Compare(SourceFileName,lTMP_targetFilePath,true);
					
					if( lTMP_pathCompareResult==0 )
					{
						CXMessageBox.ShowInputErrorMessage(CXResMan.RM.GetString("msgDlgFileHdlSameFilesM"),
						                                     CXResMan.RM.GetString("msgDlgFileHdlSameFilesH"));
						RefuseOK();
					}
					else
					{
						try
                        {
                        	// The overwrite question is asked only when the target file already
                        	// exists; answering Yes leaves OK accepted.
                        	FileInfo lTMP_targetFileInfo = new FileInfo(lTMP_targetFilePath);
                        	
                        	if( lTMP_targetFileInfo.Exists )
                        	{
                        		// The message lists the target path, the source path and a hint,
                        		// separated by blank lines.
                        		StringBuilder lTMP_StrBldr = new StringBuilder();
                        		
                        		lTMP_StrBldr.Append (	CXResMan.RM.GetString("msgDlgFileHdlOwTarg")			);
								lTMP_StrBldr.Append('\n');
								lTMP_StrBldr.Append(	lTMP_targetFilePath			);

								lTMP_StrBldr.Append("\n\n");

								lTMP_StrBldr.Append (	CXResMan.RM.GetString("msgDlgFileHdlOwSou")			);
								lTMP_StrBldr.Append('\n');
								lTMP_StrBldr.Append(	SourceFileName									);

								lTMP_StrBldr.Append("\n\n");

								lTMP_StrBldr.Append (	CXResMan.RM.GetString("msgDlgFileHdlOwHnt")						);
								lTMP_StrBldr.Append("\n ");
								
								string lTMP_busyPathsExpl = lTMP_StrBldr.ToString();
                        		
                        		CXDialogResult lTMP_QResult = CXMessageBox.ShowMessage( null,
                        		                                		   CXIconType.Warning,
                        		                                		   CXResMan.RM.GetString("msgDlgFileHdlOwQ"),
                        		                                		   lTMP_busyPathsExpl, CXMessageType.YesNo,
                        		                                		   false,null,
                        		                                		   new CXHelpAttribute("hdlgLnkFileHdlOw"),
                        		                                		   CXDefaultButton.Btn0 );
                        		                                		   
                        		
                        		if( lTMP_QResult.DlgResult==System.Windows.Forms.DialogResult.No )
                        			RefuseOK();
                        	}
                        }
                        catch(Exception me)
                        {
                        	// A failure while checking or asking, such as FileInfo rejecting an
                        	// invalid path, keeps the dialog open and is swallowed without a
                        	// message.
                        	RefuseOK();
                        	CXWAUtil.L_Ignore(me);
                        }
					}
				}
			}
		}
		
		protected override Size GetMaskSize()
		{
			return new Size(552,300);
		}

		#region Content access
		/// <summary>
		/// Before OnLoad this is a plain buffer; after it, it reads and writes the folder tree
		/// directly.
		/// </summary>
		public string BaseDirectory
		{
			get
			{
				if(m_LoadIsDone)
					return m_FolderCtl.BaseDir;
				else
					return m_BaseDirectory;
			}
			
			set
			{
				if(m_LoadIsDone)
					m_FolderCtl.BaseDir = value;
				else
					m_BaseDirectory = value;
			}
		}
		
		public virtual string SourceFileName
		{
			get
			{
				return m_lwhSourceFileName.Text;
			}
			
			set
			{
				m_lwhSourceFileName.Text = value;
			}
		}
		
		public string TargetFileName
		{
			get
			{
				return m_txbTargetFileName.Text;
			}
			
			set
			{
				m_txbTargetFileName.Text = value;
			}
		}
		
		public string TargetDirectory
		{
			// The folder read while the dialog is open (OK reads it) is kept: Mono's TreeView
			// loses its selection with its handle once the dialog has closed.
			get
			{
				if(m_LoadIsDone && m_FolderCtl.IsHandleCreated)
					m_TargetDirectory = m_FolderCtl.SelectedFolder;
				return m_TargetDirectory;
			}
			
			// Null picks a default: the folder last accepted by any instance if it lies under
			// BaseDirectory, otherwise BaseDirectory itself. For example, a last folder of
			// D:\base\out with base D:\base selects D:\base\out, while base E:\proj falls back to
			// E:\proj. Set BaseDirectory first, or the fallback sees the old base.
			set
			{
				string lTMPFolder = value;
				
				if( value==null )
				{
					if( String.IsNullOrEmpty(TMP_LASTTARGETDIR)
					    || !CXIOUtils.IsPathASubPathOf(TMP_LASTTARGETDIR,BaseDirectory,true) )
					{
						lTMPFolder = BaseDirectory;
					}
					else
					{
						lTMPFolder = TMP_LASTTARGETDIR;
					}
				}
				
				if(m_LoadIsDone)
					m_FolderCtl.SelectedFolder = lTMPFolder;
				else
					m_TargetDirectory = lTMPFolder;
			}
		}
		
		
		protected void HideSourceFileName()
		{
			m_lwhSourceFileName.Visible = false;
		}
		
		/// <summary>
		/// This is the x position where the source file text starts, 110 pixels with the layout
		/// above.
		/// </summary>
		protected int GetSourceFileTextXPos()
		{
			return m_lblSourceFileName.Width;
		}
		#endregion

		#region Helper methods
		/// <summary>
		/// Rebuilds the list from the names of the files, without subfolders, in the selected
		/// folder; a missing folder or an error while reading it leaves the list empty.
		/// </summary>
		private void SyncFileList()
		{
			m_lbxFiles.Items.Clear();
			
			
			string lTMPfolder = m_FolderCtl.SelectedFolder;
			
			if( Directory.Exists(lTMPfolder) )
			{
				try
				{
					DirectoryInfo lTMP_dirInfo = new DirectoryInfo(lTMPfolder);
					
					FileInfo[] lTMP_fileInfoArr = lTMP_dirInfo.GetFiles();
					
					foreach( FileInfo lTMP_fileInfo in lTMP_fileInfoArr )
						m_lbxFiles.Items.Add(lTMP_fileInfo.Name);
				}
				
				catch(Exception me)
				{
					CXWAUtil.L_Ignore(me);
				}
			}
		}
		
		/// <summary>
		/// Selects the list entry that equals the typed name, ignoring case, or clears the
		/// selection when the text is empty or nothing matches. Selecting an entry raises
		/// SelectedIndexChanged, which writes the entry's name back into the text box, so typed
		/// readme.TXT becomes README.txt if the list holds that name.
		/// </summary>
		private void SyncFileListSelection()
		{
			bool lTMP_ListSelWasSet = false;
			
			if( m_txbTargetFileName.Text!=null && m_txbTargetFileName.Text.Length>0 )
			{
				string lTMP_FileName = m_txbTargetFileName.Text.ToLower();
				
				for( int i=0; i<m_lbxFiles.Items.Count; i++)
				{
					string lTMP_FileName2 = m_lbxFiles.Items[i] as string;
					
					if( lTMP_FileName.Equals(lTMP_FileName2.ToLower()) )
					{
						// Skipping an unchanged index stops the write-back above from starting
						// another round of TextChanged and reselection.
						if(i!=m_lbxFiles.SelectedIndex)
						{
							m_lbxFiles.SelectedIndex = i;
						}
						
						lTMP_ListSelWasSet = true;
						break;
					}
				}
			}
			
			// -1 clears the selection; SelectedIndexChanged then finds no item and leaves the
			// typed text alone.
			if( !lTMP_ListSelWasSet )
				m_lbxFiles.SelectedIndex = -1;
		}
		
		protected virtual void CheckOkEnabling()
		{
			// OK is enabled as soon as any name is typed; the real checks happen in OK_Clicked.
			BtnOK_Enabled = ( m_txbTargetFileName.Text!=null && m_txbTargetFileName.Text.Length>0);
		}
		#endregion
		
		#region Event handling
		/// <summary>
		/// By now the caller has set the properties: the buffered base and then the selected folder
		/// go to the tree, and only after that does the flag switch the properties over to the
		/// tree.
		/// </summary>
		protected override void OnLoad( EventArgs e )
		{
			base.OnLoad( e );
			
			m_FolderCtl.BaseDir = m_BaseDirectory;
			m_FolderCtl.SelectedFolder = m_TargetDirectory;
			m_LoadIsDone = true;
		}
		
		protected override void OnResize(EventArgs e)
		{
			base.OnResize ( e );
			
			// Keeps the file column right-aligned whatever the mask's width.
			m_lblFiles.Left = MaskControl.ClientRectangle.Width-m_lblFiles.Width;
			m_lbxFiles.Left = MaskControl.ClientRectangle.Width-m_lbxFiles.Width;
		}
		
		void m_FolderCtl_AfterSelect( object sender,TreeViewEventArgs e)
		{
			SyncFileList();
			SyncFileListSelection();
			
			// Renaming, deleting and label editing are offered only for a folder that is not the
			// tree's first root node and holds no files and no subfolders; if listing the
			// subfolders fails, they stay off.
			if( m_lbxFiles.Items.Count==0 && m_FolderCtl.SelectedNode!=m_FolderCtl.Nodes[0] )
			{
				bool lTMP_DeleteOk = false;
				
				try
				{
					lTMP_DeleteOk = (Directory.GetDirectories(m_FolderCtl.SelectedFolder).Length==0);
				}
				
				catch(Exception me)
				{
					CXWAUtil.L_Ignore(me);
				}
				
				m_FolderCtl.LabelEdit = lTMP_DeleteOk;
				m_FolderCtl.CmdRenameEnabled = lTMP_DeleteOk;
				m_FolderCtl.CmdDeleteEnabled = lTMP_DeleteOk;
			}
			else
			{
				m_FolderCtl.LabelEdit = false;
				m_FolderCtl.CmdRenameEnabled = false;
				m_FolderCtl.CmdDeleteEnabled = false;
			}
		}
		
		void m_lbxFiles_SelectedIndexChanged(object sender, EventArgs e)
		{
			// A cleared selection yields null here, so the typed name is kept.
			string lTMP_SelectedFile = m_lbxFiles.SelectedItem as string;
			
			if(lTMP_SelectedFile != null)
			{
				m_txbTargetFileName.Text = lTMP_SelectedFile;
			}
		}
		
		void m_txbTargetFileName_TextChanged(object sender, EventArgs e)
		{
			SyncFileListSelection();
			CheckOkEnabling();
		}
		#endregion
		
		// This is just a trivial, non-critical helper for the extremely
		// generous and consoling ui behaviour of this dialog
		// that is: if a user wants to select a target dir he does not
		// see (forgetting the last used target dir) then he will
		// be supported with that last used target dir, if it lays
		// somewhere below the base dir.
		private static string TMP_LASTTARGETDIR = null;
	}
}
