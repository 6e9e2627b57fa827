/*
 * Tree view that browses folders on disk: with no BaseDir it shows a computer root with one node
 * per logical drive, otherwise a single root for that folder. Subfolders load lazily: an unread
 * folder node holds one empty-text placeholder child, and FillSubDir replaces it with real
 * children two levels deep when the node is expanded or a path is selected. Each folder node's Tag
 * holds its full path, which SelectedFolder, the new, rename and delete commands and label editing
 * read and rewrite. Perform runs those commands by type.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.IO;
using System.Drawing;
using System.Windows.Forms;

using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Ctls.ToolStrip;

using Valrozo.CYREZA.Dialog.MessageBox;

using Valrozo.CYREZA.Help;
using Valrozo.CYREZA.WinAPI;
using DriveType = Valrozo.CYREZA.WinAPI.DriveType;

namespace Valrozo.CYREZA.IO
{
   public class CXFolderCtl : TreeView
   {
      public CXFolderCtl()
      {
         L_Init();
      }

      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            m_lCtxMnuStrip.L_Dispose();
         }
         base.Dispose(disposing);
      }

      /// <summary>
      /// Root lines are hidden, and the selection stays highlighted while focus is elsewhere.
      /// </summary>
      private void L_Init()
      {
         ShowRootLines = false;
         HideSelection = false;

         ImageList = GetImageList();

         InitContextCmds();
      }


      /// <summary>
      /// Node builders refer to these images by position (0 computer, 1–4 drive kinds, 5 and 6
      /// folders), so reordering or inserting entries shifts every icon.
      /// </summary>
      private ImageList GetImageList()
      {
         ImageList iconList = new ImageList();
         iconList.ColorDepth = ColorDepth.Depth32Bit;
         iconList.ImageSize = new Size(16, 16);
         iconList.TransparentColor = Color.Transparent;

         // Index 0 (0) "My Computer"
         Image img = null;
         img = CXResMan.RM.GetCachedImage("imIcoMyCompClassic16");
         iconList.Images.Add(img);
         // Index 1 (1) "fixed disk"
         img = CXResMan.RM.GetCachedImage("imIcoDriveDiscClassic16");
         iconList.Images.Add(img);
         // Index 2 (2) "cd-rom"
         img = CXResMan.RM.GetCachedImage("imIcoDriveCDClassic16");
         iconList.Images.Add(img);
         // Index 3 (3) "net disk"
         img = CXResMan.RM.GetCachedImage("imIcoDriveNetClassic16");
         iconList.Images.Add(img);
         // Index 4 (4) "removable"
         img = CXResMan.RM.GetCachedImage("imIcoDriveRemovableClassic16");
         iconList.Images.Add(img);
         // Index 5 (5) "closed folder"
         img = CXSystemDesign.GetStandardSizeImage("imIcoFolderClosed#it#");
         iconList.Images.Add(img);
         // Index 6 (6) "open folder"
         img = CXSystemDesign.GetStandardSizeImage("imIcoFolderOpen#it#");
         iconList.Images.Add(img);

         return iconList;
      }

      /// <summary>
      /// New starts enabled, Rename and Delete disabled; the menu strip is built here but attached
      /// only when ContextMenuEnabled is set to true.
      /// </summary>
      private void InitContextCmds()
      {
         // Init commands:
         CXCommandGroup cmds = new CXCommandGroup("mainCtxt", false, false);

         m_FldNewCmd = new CXFolderCmd(this, CmdType.New);
         cmds.add(m_FldNewCmd);
         m_FldRenameCmd = new CXFolderCmd(this, CmdType.Rename);
         m_FldRenameCmd.setEnabled(false);
         cmds.add(m_FldRenameCmd);
         m_FldDeleteCmd = new CXFolderCmd(this, CmdType.Delete);
         m_FldDeleteCmd.setEnabled(false);
         cmds.add(m_FldDeleteCmd);

         // Build context menu strip:
         m_winCtxMnuStrip = new ContextMenuStrip();
         m_lCtxMnuStrip = new CXTSStripItemGroup(m_winCtxMnuStrip, null, cmds, CXToolStripWinType.None);
         m_lCtxMnuStrip.BuildToolStrip(null);
      }

      /// <summary>
      /// Drive strings like "C:\" are shown without their last character ("C:"), while Tag keeps
      /// the full root for directory calls.
      /// </summary>
      private void CreateBasicNodes()
      {
         string myComputer = CXResMan.RTM.GetString("genMyComputer");
         TreeNode rootNode = new TreeNode(myComputer, 0, 0);

         Nodes.Add(rootNode);
         
         string[] drives = Directory.GetLogicalDrives();

         foreach (string drive in drives)
         {
            TreeNode driveNode = new TreeNode(drive.Substring(0, drive.Length - 1));
            driveNode.Tag = drive;
            rootNode.Nodes.Add(driveNode);

            /* Add a blank node below each drive node so that the '+' will be
             * present to expand later. */
            driveNode.Nodes.Add("");

            // Any drive type not listed gets the fixed-disk icon.
            switch (NativeMethods.GetDriveType(drive))
            {
               case DriveType.FIXED:
                  driveNode.SelectedImageIndex = driveNode.ImageIndex = 1;
                  break;
               case DriveType.CDROM:
                  driveNode.SelectedImageIndex = driveNode.ImageIndex = 2;
                  break;
               case DriveType.REMOTE:
                  driveNode.SelectedImageIndex = driveNode.ImageIndex = 3;
                  break;
               case DriveType.REMOVABLE:
                  driveNode.SelectedImageIndex = driveNode.ImageIndex = 4;
                  break;
               default:
                  driveNode.SelectedImageIndex = driveNode.ImageIndex = 1;
                  break;
            }
         }
         // Only the computer node is expanded; a drive's folders are read when that drive is
         // expanded.
         rootNode.Expand();
      }

      /// <summary>
      /// A missing folder leaves the tree empty. The root gets its placeholder first, because
      /// FillSubDir loads only nodes whose single child is the placeholder.
      /// </summary>
      private void CreateBasicNode(string aBaseDir)
      {
         if (Directory.Exists(aBaseDir))
         {
            TreeNode rootNode = new TreeNode(aBaseDir, 5, 6);
            rootNode.Tag = aBaseDir;
            /* Add a blank node below rootNode so that the '+' will be
             * present to expand later. */
            rootNode.Nodes.Add("");

            Nodes.Add(rootNode);
            FillSubDir(rootNode);
            rootNode.Expand();
         }
      }

      /// <summary>
      /// The setter always rebuilds the tree, even for the same value; null or empty selects the
      /// drive view.
      /// </summary>
      public string BaseDir
      {
         get
         {
            return m_BaseDir;
         }
         set
         {
            if (Nodes.Count > 0)
            {
                Nodes.Clear();
            }

            m_BaseDir = value;
            if (m_BaseDir == null || m_BaseDir.Length == 0)
            {
                CreateBasicNodes();
            }
            else
            {
                CreateBasicNode(m_BaseDir);
            }
         }
      }

      /// <summary>
      /// Enabling attaches the prepared strip; disabling detaches it but keeps it for later use.
      /// </summary>
      public bool ContextMenuEnabled
      {
         get
         {
            return ContextMenuStrip != null;
         }
         set
         {
            if (value)
            {
               if (ContextMenuStrip == null)
               {
                  ContextMenuStrip = m_winCtxMnuStrip;
               }
            }
            else
            {
               ContextMenuStrip = null;
            }
         }
      }

      public bool CmdNewFolderEnabled
      {
         get
         {
            return m_FldNewCmd.isEnabled();
         }
         set
         {
            m_FldNewCmd.setEnabled(value);
         }
      }

      public bool CmdRenameEnabled
      {
         get
         {
            return m_FldRenameCmd.isEnabled();
         }
         set
         {
            m_FldRenameCmd.setEnabled(value);
         }
      }

      public bool CmdDeleteEnabled
      {
         get
         {
            return m_FldDeleteCmd.isEnabled();
         }
         set
         {
            m_FldDeleteCmd.setEnabled(value);
         }
      }

      /// <summary>
      /// The computer node has no Tag, so selecting it yields null. Setting a path that does not
      /// exist clears the selection.
      /// </summary>
      public string SelectedFolder
      {
         get
         {
            if (SelectedNode != null)
            {
               return SelectedNode.Tag as string;
            }
            else return null;
         }
         set
         {
            SetSelectedFolder(value);
         }
      }

      public void Perform(CmdType aCmdType)
      {
         switch (aCmdType)
         {
            case CmdType.New:
               NewFolder();
               break;
            case CmdType.Rename:
               // Renaming happens through in-place editing; the folder on disk is renamed in
               // OnAfterLabelEdit.
               SelectedNode.BeginEdit();
               break;
            case CmdType.Delete:
               DeleteFolder();
               break;
         }
      }

      /// <summary>
      /// Needs a selected node that carries a path. The new folder is placed under it with a name
      /// taken from resources; if that name exists, " (1)", " (2)" and " (3)" are tried in turn,
      /// and if all exist nothing is created. The new node is selected and opened for editing so
      /// the user can name it at once.
      /// </summary>
      private void NewFolder()
      {
         string fldName = CXResMan.RTM.GetString("dlgFldCtlNewFldName");
         if (fldName != null && fldName.Length > 0)
         {
            string path = SelectedFolder;
            if (!CXIOUtils.PathEndsWithDirSeparator(path)) 
                path = path + Path.DirectorySeparatorChar;
            path = path + fldName;
            try
            {
               DirectoryInfo dirInfo = new DirectoryInfo(path);
               bool notFinished = dirInfo.Exists;
               // Example: "Name" and "Name (1)" exist, "Name (2)" is free: the loop ends with the
               // path ending in "Name (2)" and fldName set to "Name (2)".
               int sameNameCount = 1;
               while (notFinished)
               {
                  string addToPath = " (" + sameNameCount.ToString() +")";
                  string path2 = path + addToPath;
                  dirInfo = new DirectoryInfo(path2);
                  notFinished = dirInfo.Exists;
                  {
                     if (notFinished)
                     {
                        sameNameCount++;
                        if (sameNameCount > 3)
                        {
                           dirInfo = null;
                           notFinished = false;
                        }
                     }
                     else
                     {
                        // Found nonexisting name
                        path = path2;
                        fldName += addToPath;
                     }
                  }
               }
               if (dirInfo != null)
               {
                  // Load the existing subfolders first, so a placeholder child is replaced.
                  FillSubDir(SelectedNode);
                  // Created only after the fill, so the new folder is not read from disk as a
                  // second node next to the one added below.
                  dirInfo.Create();
                  TreeNode newNode = new TreeNode(fldName, 5, 6);
                  newNode.Tag = path;
                  SelectedNode.Nodes.Add(newNode);
                  SelectedNode = newNode;
                  newNode.BeginEdit();
               }
            }
            catch (Exception e)
            {
               CXMessageBox.ShowSysExceptionError(e);
            }
         }
      }

      /// <summary>
      /// Chooses the next sibling, else the previous one, else the parent, as the selection after
      /// deletion. Directory.Delete without recursion removes only empty folders; a non-empty one
      /// raises an error that is shown, and the tree stays unchanged.
      /// </summary>
      private void DeleteFolder()
      {
         TreeNode delNode = SelectedNode;
         TreeNode selNode = delNode.NextNode;
         if (selNode == null) selNode = delNode.PrevNode;
         if (selNode == null) selNode = delNode.Parent;
         string delPath = delNode.Tag as string;
         try
         {
            Directory.Delete(delPath);
            delNode.Parent.Nodes.Remove(delNode);
            SelectedNode = selNode;
         }
         catch (Exception e)
         {
            CXMessageBox.ShowSysExceptionError(e);
         }
      }

      private void SetSelectedFolder(string aPath)
      {
         if (Directory.Exists(aPath))
         {
            ExpandPath(aPath);
         }
         else
         {
            SelectedNode = null;
         }
      }

      /// <summary>
      /// Walks down from the top node, matching each path segment case-sensitively against child
      /// node texts and loading each matched node. It stops at the first segment without a match
      /// and selects the deepest node reached. Example in drive mode: "C:\Users" splits into "C:"
      /// and "Users", and "C:" matches the drive text built in CreateBasicNodes.
      /// </summary>
      private void ExpandPath(string aPath)
      {
         if (Nodes.Count > 0)
         {
            // Get node of base:
            TreeNode node = Nodes[0];
            // Determine sub path to base:
            string subPath = null;
            if (m_BaseDir == null || m_BaseDir.Length == 0)
            {
               subPath = aPath;
            }
            else
            {
               if (CXIOUtils.IsPathASubPathOf(aPath, m_BaseDir, true))
               {
                  int basePos = m_BaseDir.Length;
                  // basePos also skips the separator after the base. A path equal to the base, or
                  // one outside it, leaves subPath null, so the root is selected.
                  if (!CXIOUtils.PathEndsWithDirSeparator(m_BaseDir)) basePos++;
                  if (aPath.Length > basePos)
                  { 
                     subPath = aPath.Substring(basePos);
                  }
               }
            }
            // Expand "subPath" in node hierarchy:
            if (subPath != null)
            {
               string[] parts = subPath.Split(new char[] {Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar});
               foreach (string part in parts)
               {
                  bool done = false;
                  foreach(TreeNode n in node.Nodes)
                  {
                     if (part.Equals(n.Text))
                     {
                        FillSubDir(n);
                        n.Expand();
                        node = n;
                        done = true;
                        break;
                     }
                  }
                  if (!done)
                  {
                     break;
                  }
               }
            }
            SelectedNode = node;
         }
      }

      /// <summary>
      /// Returns false after showing an error, so OnBeforeExpand can cancel the expansion.
      /// </summary>
      private bool FillSubDir(TreeNode aCurrNode)
      {
         // setup to return success:
         bool sucess = true;
         // Show wait cursor:
         Cursor.Current = Cursors.WaitCursor;
         // do it:
         try
         {
            FillSubDir(aCurrNode, 2);
         }
         catch (Exception e)
         {
            CXMessageBox.ShowSysExceptionError(e);
            sucess = false;
         }
         finally
         {
            // Revert to default cursor:
            Cursor.Current = Cursors.Default;
         }
         return sucess;
      }

      /// <summary>
      /// Depth 2 from the wrapper loads the node itself and then each new child one level further,
      /// so a child shows a '+' only when it really has subfolders. A node counts as unread only
      /// when its single child has empty text; otherwise the call descends into the existing
      /// children with the reduced depth.
      /// </summary>
      private void FillSubDir(TreeNode aCurrNode, int aDepth)
      {
         aDepth--;
         if (aDepth < 0) return;

         if (aCurrNode.Nodes.Count == 1 && aCurrNode.Nodes[0].Text.Equals(""))
         {
            // An access error at this level propagates to the wrapper, which shows it; deeper
            // levels catch it below.
            string[] paths = Directory.GetDirectories((string)aCurrNode.Tag);
            aCurrNode.Nodes.Clear();
            foreach(string path in paths)
            {
                string name = Path.GetFileName(path);
                FileAttributes attrs = File.GetAttributes(path);
                // Hidden folders are left out.
                if ((attrs & FileAttributes.Hidden) == 0)
                {
                    TreeNode newNode = new TreeNode(name, 5, 6);
                    newNode.Tag = path;
                    newNode.Nodes.Add("");
                    aCurrNode.Nodes.Add(newNode);
                    // A subfolder that cannot be read keeps its placeholder and is read again on expand.
                    try
                    {
                        FillSubDir(newNode, aDepth);
                    }
                    catch (UnauthorizedAccessException)
                    {
                    }
                }
            }
         }
         else
         {
            // Fill subnodes one level deeper:
            foreach (object nObj in aCurrNode.Nodes)
            {
               TreeNode n = (TreeNode) nObj;
               FillSubDir(n, aDepth);
            }
         }
      }

		/// <summary>
		/// Clicks with buttons other than the left one select the node under the pointer first, so
		/// context commands act on that node.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs ea)
		{
			TreeNode node = GetNodeAt(ea.X, ea.Y);
         if (node != null && ea.Button != MouseButtons.Left)
         {
            node.TreeView.SelectedNode = node;
		   }
         base.OnMouseDown(ea);
      }

      protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
      {
         base.OnBeforeExpand(e);
         // The top node is skipped: in drive mode it has no Tag path, and in base-folder mode it
         // was filled when it was created.
         if (e.Node != Nodes[0])
         {
            if (!FillSubDir(e.Node)) e.Cancel = true;
         }
      }

      /// <summary>
      /// A null label means the edit was abandoned. A valid new name replaces the last segment of
      /// the Tag path, keeping any trailing separator; the folder is moved on disk and descendant
      /// Tags are rewritten. An invalid name or a failed move cancels the edit, so the node keeps
      /// its old text.
      /// </summary>
      protected override void OnAfterLabelEdit(NodeLabelEditEventArgs e)
      {
         base.OnAfterLabelEdit(e);
         string oldLabel = e.Node.Text;
         string newLabel = e.Label;
         if (newLabel != null && !oldLabel.Equals(newLabel))
         {
            bool ok = false;
            try
            {
               CXIOUtils.CheckPathName(newLabel, true);
               ok = true;
            }
            catch (CXStnException ex)
            {
               ex.HelpTopic = new CXHelpAttribute("hdlgFolderEdit");
               CXMessageBox.ShowInputErrorMessage(ex);
            }
            if (ok)
            {
               string oldPath = e.Node.Tag as string;
               // Build new path:
               string newPath = oldPath;
               bool endsWithSep = false;
               if (CXIOUtils.PathEndsWithDirSeparator(newPath))
               {
                  newPath = newPath.Remove(newPath.Length - 1, 1);
                  endsWithSep = true;
               }
               // Example: "C:\Data\Old\" loses its separator, is cut after the last separator to
               // "C:\Data\", becomes "C:\Data\New" and gets its separator back.
               int dirSepPos = CXIOUtils.GetLastDirectorySeparatorPosition(newPath);
               newPath = newPath.Remove(dirSepPos + 1, newPath.Length - dirSepPos - 1);
               newPath = newPath + newLabel;
               if (endsWithSep) newPath = newPath + Path.DirectorySeparatorChar;
               // Reflect changes in file:
               try
               {
                  Directory.Move(oldPath, newPath);
                  e.Node.Tag = newPath;
                  UpdateSubTags(e.Node, oldPath, newPath);
               }
               catch (Exception ex)
               {
                  CXMessageBox.ShowSysExceptionError(ex);
                  e.CancelEdit = true;
               }
            }
            else
            {
               e.CancelEdit = true;
            }
         }
      }

      /// <summary>
      /// Depth-first rewrite of the old prefix in every descendant Tag; placeholders have no string
      /// Tag and are passed over. Example: old "C:\A" and new "C:\B" turn "C:\A\x" into "C:\B\x".
      /// </summary>
      private void UpdateSubTags(TreeNode aNode, string aOldPath, string aNewPath)
      {
         foreach (TreeNode n in aNode.Nodes)
         {
            string tag = n.Tag as string;
            if (tag != null && tag.StartsWith(aOldPath, StringComparison.Ordinal))
            {
               n.Tag = aNewPath + tag.Substring(aOldPath.Length);
            }
            UpdateSubTags(n, aOldPath, aNewPath);
         }
      }

      /// <summary>
      /// Null or empty means the drive view; see BaseDir.
      /// </summary>
      private string m_BaseDir;

      private CXTSStripItemGroup m_lCtxMnuStrip;

      /// <summary>
      /// Kept so that ContextMenuEnabled can attach and detach the same strip.
      /// </summary>
      private ContextMenuStrip m_winCtxMnuStrip;


      private CXFolderCmd m_FldNewCmd;

      private CXFolderCmd m_FldRenameCmd;

      private CXFolderCmd m_FldDeleteCmd;

   }
}
