using System;
using System.Text;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.IO;
using System.Resources;
using System.Xml;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Ctls.Label;
using Valrozo.CYREZA.Dialog;
using Valrozo.CYREZA.Dialog.MessageBox;
using Valrozo.CYREZA.Globalization;
using Valrozo.CYREZA.Help;
using Valrozo.CYREZA.IO;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Utils;

using Valrozo.Main;
using Valrozo.TypeLib.XML;

namespace Valrozo.Dialog
{
	/// <summary>
	/// NewProject is the dialog class for creating a new project.
	/// </summary>
	public class NewProject : Valrozo.CYREZA.Dialog.CXGenStnDialog   {


#region members

		/// <summary>
		/// The preferred existing category assigned by an auto selection event on the single-select templates treeview.
		/// </summary>
		string m_preferredCategory;

		/// <summary>
		/// A file pattern for project files
		/// </summary>
		string projectSearchPattern;

		/// <summary>
		/// The path to the directory that contains the translation files
		/// </summary>
		static string TRANSLATION_PATH = System.IO.Path.DirectorySeparatorChar + "lang";

		/// <summary>
		/// The i18n category ID for the category moc-examples
		/// </summary>
		internal static string STN_EXMPL_DIR = "pthProjTmplExmpl";

#endregion members

#region constructors


		/// <summay>
		/// Constructor that takes no argument and may be used by visual developer tools.
		/// </summay>
		public NewProject() {
			// Required designer variable
			InitializeComponent();
			// L_Init runs before the preferred category is set in the other constructor; it fills
			// captions and icons and suggests a free name under the last used directory.
			L_Init();
		}// end of constructor

		/// <summay>
		/// Constructor that takes the name of the preferred category which is to select after dialogs loading. This preselects a template category.
		/// </summay>
		public NewProject(string aPrefCat) : this() {
			if (!String.IsNullOrEmpty(aPrefCat)) {
				// This is a category which exists in all versions
				m_preferredCategory = CXResMan.RM.GetString(aPrefCat);
			}
		}// end of constructor

#endregion constructors

#region properties

		/// <summary>
		/// The current project name.
		/// </summary>
		public string L_Name {
			get { return txbName.Text; }
		}// end of L_Name	

		/// <summary>
		/// The current project path which the project shall be placed in.
		/// The path is relative to the STN project directory, the latter is set by the application.
		/// </summary>
		public string L_Path {
			get { return txbPath.Text; }
		}// end of L_Path

		/// <summary>
		/// The full path for the new project to be created.
		/// </summary>
		public string L_FullPath {
			get { return lwhLocationVal.Text; }
		}// end of L_FullPath

#endregion properties

#region private methods

		/// <summay>
		/// Initializes the dialog.
		/// </summay>
		private void L_Init() {
			L_Title = CXResMan.RM.GetString("dlgNewProjTitle");
			SetHelpAttribute(new CXHelpAttribute("hdlgNewProj"));
			btnBrowse.Text = CXResMan.RM.GetString("dlgBtnBrowse");
			lblName.Text = CXResMan.RM.GetString("dlgNewProjName");
			lblPath.Text = CXResMan.RM.GetString("dlgNewProjPath");
			lblLocation.Text = CXResMan.RM.GetString("dlgNewProjLoc");
			lwhLocationVal.Text = "";
			adjustProjLocPos();
			lblProjTemplates.Text = CXResMan.RM.GetString("dlgNewProjTempl");
			lblProjType.Text = CXResMan.RM.GetString("dlgNewProjType");
			lblDesc.Text = CXResMan.RM.GetString("dlgNewProjDesc");
			imlTrv.ImageSize = new Size(16, 16);
			imlTrv.ColorDepth = ColorDepth.Depth32Bit;
			System.Drawing.Image img = null;
			img = CXSystemDesign.GetStandardSizeImage("imIcoFolderClosed#it#");
			// The icon order sets the indices used in createNodes: 0 for a closed folder, 1 for an
			// open folder, 2 for a project.
			imlTrv.Images.Add(img);
			img = CXSystemDesign.GetStandardSizeImage("imIcoFolderOpen#it#");
			imlTrv.Images.Add(img);
			img = CXSystemDesign.GetStandardSizeImage("imIcoMoCProject#it#");
			imlTrv.Images.Add(img);
			trvTemplates.ImageList = imlTrv;
			projectSearchPattern = "*" + ".cxp";
			txbPath.Text = Valrozo.Main.ProjHandler.Inst.LastNewProjectDirectory;
			setProjectSTNName();
		}// end of L_Init

		/// <summay>
		/// Fills the treeview with directories and project files.
		/// </summay>
		private void initTemplates() {
			StringBuilder fullPath = new StringBuilder();
			fullPath.Append(System.Windows.Forms.Application.StartupPath);
			fullPath.Append(System.IO.Path.DirectorySeparatorChar);
			fullPath.Append("Templates");
			fullPath.Append(System.IO.Path.DirectorySeparatorChar);
			int startup_length = fullPath.Length;
			CXTranslator translator = null;
			string path = null;

			fullPath.Append("Examples");
			path = fullPath.ToString();
			translator = new CXTranslator(path);
			createNodes(path, STN_EXMPL_DIR, trvTemplates.Nodes, translator);

			// "Examples" and "Internet" are both 8 characters long, so removing 8 characters after
			// the base path leaves exactly "...\Templates\" again; the count has to match the
			// segment appended just before.
			fullPath.Remove(startup_length, 8);
			fullPath.Append("Internet");
			path = fullPath.ToString();
			translator = new CXTranslator(path);
			createNodes(path, "pthProjTmplInet", trvTemplates.Nodes, translator);

			fullPath.Remove(startup_length, 8);
			fullPath.Append("Documents");
			path = fullPath.ToString();
			translator = new CXTranslator(path);
			createNodes(path, "pthProjTmplDoc", trvTemplates.Nodes, translator);

			// "Documents" is 9 characters long, one more than the other segments, so this removal
			// uses 9 where the others use 8.
			fullPath.Remove(startup_length, 9);
			fullPath.Append("Internal");
			path = fullPath.ToString();
			translator = new CXTranslator(path);
			createNodes(path, "pthProjTmplInt", trvTemplates.Nodes, translator);

			fullPath.Remove(startup_length, 8);
			fullPath.Append("Empty");
			path = fullPath.ToString();
			// No new translator is built for the empty category; the one from the internal
			// category is reused for any sub directories found here.
			createNodes(path, "pthProjTmplEmpty", trvTemplates.Nodes, translator);

			// Set the initially expanded branch
			TreeNode expNode = null;
			// The match uses EndsWith on the translated category text, so the preferred category
			// only has to be a suffix of the node text, and the first root node that matches wins.
			if (!String.IsNullOrEmpty(m_preferredCategory)) { foreach (TreeNode n1 in trvTemplates.Nodes) {
					if (!String.IsNullOrEmpty(n1.Text) && n1.Text.EndsWith(m_preferredCategory)) {
						expNode = n1;
						break;
					}
				}// end of foreach candidate category
			}// end of if preferrable category exists
			if (expNode == null) {
				// Without a match the last root node is used, which is the empty category when
				// every category directory exists. If no category directory exists at all, Nodes
				// is empty and this index is -1.
				expNode = trvTemplates.Nodes[trvTemplates.Nodes.Count - 1];
			}// end of no preferred category found
			trvTemplates.SelectedNode = expNode;
			expNode.Expand();
			trvTemplates.Select();
		}// end of initTemplates

		/// <summary>
		/// Creates a node for a template.
		/// </summary>
		/// <param name="aDirName">The directory name.</param>
		/// <param name="aDisplayID">The id for a translation. All translation ID's are stored in the stn resource. If the id is null, the project translation is used.</param>
		/// <param name="aNodeColl">The node collection the new node should get added.</param>
		private void createNodes(string aDirName, string aDisplayID, TreeNodeCollection aNodeColl, CXTranslator aTrans) {
			string name = null;
			if (aDisplayID != null) {
				name = CXResMan.RM.GetString(aDisplayID);
			}
			else {
				// Build the nodename
				int pos = CXIOUtils.GetLastDirectorySeparatorPosition(aDirName);
				// Set the displayed name to the last directory name
				name = aDirName.Substring(pos + 1);
				// Try to  get a translated directory name (all not defined pats can be translated here!!)
				if (aTrans != null) {
					string trans = aTrans.GetTranslation(name);
					if (trans != null && trans.Length > 0) name = trans;
				}// end of if transl. is not null or empty
			}// end of if el are no resource strings
			TreeNode node = new TreeNode(name);
			// Build all sub nodes
			try {
				// A directory that holds at least one project file counts as a template; its path
				// goes into Tag, and its sub directories are not scanned.
				string[] files = Directory.GetFiles(aDirName, projectSearchPattern);
				if (files.Length > 0) {
					node.ImageIndex = 2;
					node.SelectedImageIndex = 2;
					node.Tag = aDirName;
					// This is a project, do not go deeper
				}
				else {
					node.ImageIndex = 0;
					node.SelectedImageIndex = 1;
					// A null Tag marks a plain category folder, which can't be created as a
					// project; checkOKEnabling keeps OK disabled while such a node is selected.
					node.Tag = null;
					// Recursively building nodes
					string[] dirs = Directory.GetDirectories(aDirName);
					foreach(string dir in dirs) {
						// Translation directories end with the separator plus "lang" and are
						// skipped, so they never show up as categories.
						if (!dir.EndsWith(TRANSLATION_PATH)) {
							createNodes(dir, null, node.Nodes, aTrans);
						}
					}
				}// end of else is no project dir
				// Finish
				aNodeColl.Add(node);
			}
			catch(DirectoryNotFoundException e) {
				// A missing directory is skipped silently, and no node is added for it, so absent
				// categories simply don't appear in the tree.
				Valrozo.CYREZA.CXWAUtil.L_Ignore(e);
			}
		}// end of createNodes

		/// <summary>
		/// Sets the default name of the project to create.
		/// </summary>
		private void setProjectSTNName() {
			string defName = CXResMan.RM.GetString("moCSNFProject");
			string realName = null;
			string startPath = txbPath.Text;
			// try MoCStartProject1 till MoCStartProject99 and take the first not used
			for(int i = 1; i < 100; i++) {
				string tryName = defName + i.ToString();
				string tryPath = CXIOUtils.CombinePaths(startPath, tryName);
				if (!Directory.Exists(tryPath)) {
					realName = tryName;
					break;
				}// end of if path does not exist
			}// end of for all possible names
			// Is there an unused name?
			if (realName == null) realName = defName + DateTime.Now.Ticks.ToString();
			txbName.Text = realName;
		}// end of setProjectSTNName

		/// <summary>
		/// Adds the mask controls.
		/// </summary>
		/// <param name="aCoordParam">A coordinate parameter. (not in use)</param>
		protected override void AddMaskControls(object aCoordParam)	{
			// This call is necessary, because other wise a resize event would be fained by the base class runtime at the end of here
			components = new System.ComponentModel.Container();

			MaskControl.SuspendLayout();

			imlTrv = new ImageList(components);
			lwhLocationVal = new CXLabelWithHint();
			lblLocation = new Label();
			btnBrowse = new Button();
			lblPath = new Label();
			lblName = new Label();
			txbPath = new TextBox();
			txbName = new TextBox();
			txbDesc = new TextBox();
			lblDesc = new Label();
			lblProjType = new Label();
			txbProjType = new TextBox();
			lblProjTemplates = new Label();
			trvTemplates = new TreeView();

			imlTrv.ImageSize = new System.Drawing.Size(16,16);
			imlTrv.TransparentColor = System.Drawing.Color.Transparent;

			// The project template
			lblProjTemplates.Location = new System.Drawing.Point(0, 0);
			lblProjTemplates.Name = "lblProjTemplates";
			lblProjTemplates.Size = new System.Drawing.Size(272, 23);
			lblProjTemplates.TabIndex = 0;
			lblProjTemplates.Text = "lblProjTemplates";
			lblProjTemplates.TextAlign = ContentAlignment.MiddleLeft;
			MaskControl.Controls.Add(this.lblProjTemplates);
			trvTemplates.HideSelection = false;
			trvTemplates.ImageIndex = -1;
			trvTemplates.Location = new System.Drawing.Point(0, 24);
			trvTemplates.Name = "trvTemplates";
			trvTemplates.SelectedImageIndex = -1;
			trvTemplates.Size = new System.Drawing.Size(272, 184);
			trvTemplates.TabIndex = 1;
			trvTemplates.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.trvTemplates_AfterSelect);
			MaskControl.Controls.Add(this.trvTemplates);

			// The project type
			lblProjType.Location = new System.Drawing.Point(280, 0);
			lblProjType.Name = "lblProjType";
			lblProjType.Size = new System.Drawing.Size(272, 23);
			lblProjType.TabIndex = 2;
			lblProjType.Text = "lblProjType";
			lblProjType.TextAlign = ContentAlignment.MiddleLeft;
			MaskControl.Controls.Add(this.lblProjType);
			txbProjType.AutoSize = false;
			txbProjType.BackColor = this.BackColor;
			txbProjType.ForeColor = this.ForeColor;
			txbProjType.Location = new System.Drawing.Point(280, 24);
			txbProjType.Name = "txbProjType";
			txbProjType.ReadOnly = true;
			txbProjType.Size = new System.Drawing.Size(272, 24);
			txbProjType.TabIndex = 3;
			txbProjType.TabStop = false;
			txbProjType.Text = "";
			MaskControl.Controls.Add(this.txbProjType);

			// The project description
			lblDesc.Location = new System.Drawing.Point(280, 56);
			lblDesc.Name = "lblDesc";
			lblDesc.Size = new System.Drawing.Size(272, 23);
			lblDesc.TabIndex = 4;
			lblDesc.Text = "lblDesc";
			lblDesc.TextAlign = ContentAlignment.MiddleLeft;
			MaskControl.Controls.Add(this.lblDesc);
			txbDesc.AutoSize = false;
			txbDesc.BackColor = this.BackColor;
			txbDesc.ForeColor = this.ForeColor;
			txbDesc.Location = new System.Drawing.Point(280, 80);
			txbDesc.Multiline = true;
			txbDesc.Name = "txbDesc";
			txbDesc.ReadOnly = true;
			txbDesc.Size = new System.Drawing.Size(272, 128);
			txbDesc.TabIndex = 5;
			txbDesc.TabStop = false;
			txbDesc.Text = "";
			MaskControl.Controls.Add(this.txbDesc);

			// The project name
			lblName.Location = new System.Drawing.Point(0, 231);
			lblName.Name = "lblName";
			lblName.Size = new System.Drawing.Size(80, 23);
			lblName.TabIndex = 6;
			lblName.Text = "lblName";
			lblName.TextAlign = ContentAlignment.MiddleLeft;
			MaskControl.Controls.Add(this.lblName);
			txbName.Location = new System.Drawing.Point(88, 232);
			txbName.Name = "txbName";
			txbName.Size = new System.Drawing.Size(464, 22);
			txbName.TabIndex = 7;
			txbName.Text = "";
			txbName.TextChanged += new System.EventHandler(this.txbName_TextChanged);
			MaskControl.Controls.Add(this.txbName);

			// The project path
			lblPath.Location = new System.Drawing.Point(0, 263);
			lblPath.Name = "lblPath";
			lblPath.Size = new System.Drawing.Size(80, 23);
			lblPath.TabIndex = 8;
			lblPath.Text = "lblPath";
			lblPath.TextAlign = ContentAlignment.MiddleLeft;
			MaskControl.Controls.Add(this.lblPath);
			txbPath.Location = new System.Drawing.Point(88, 264);
			txbPath.Name = "txbPath";
			// The path box stops one button width plus the spacing short of the right edge, which
			// leaves room for the browse button placed after it.
			txbPath.Size = new System.Drawing.Size(GetMaskSize().Width - txbPath.Location.X - CXSystemDesign.STN_DLG_BTN_SPACING - CXSystemDesign.STN_DLG_BTN_WIDTH, 22);
			txbPath.TabIndex = 9;
			txbPath.Text = "";
			txbPath.TextChanged += new System.EventHandler(this.txbPath_TextChanged);
			txbPath.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnKeyPress_txbPath);
			MaskControl.Controls.Add(this.txbPath);
			btnBrowse.Size = CXSystemDesign.StdDialogButtonSize;
			// The browse button's top is centred on the path box, so the button size has to be set
			// before this call.
			int y = CXPaintUtil.GetCenteredAlignedTop(this.txbPath, this.btnBrowse);
			CXUITheme.StyledElements.SetWinStyle(btnBrowse);
			btnBrowse.Location = new System.Drawing.Point(GetMaskSize().Width - CXSystemDesign.STN_DLG_BTN_WIDTH, y);
			btnBrowse.Name = "btnBrowse";
			btnBrowse.TabIndex = 10;
			btnBrowse.Text = "btnBrowse";
			btnBrowse.Click += new System.EventHandler(btnBrowse_Click);
			MaskControl.Controls.Add(this.btnBrowse);

			// The full new project path
			lblLocation.Location = new System.Drawing.Point(0, 296);
			lblLocation.Size = new System.Drawing.Size(100, 23);
			lblLocation.Name = "lblLocation";
			lblLocation.TabIndex = 11;
			lblLocation.Text = "lblLocation";
			lblLocation.TextAlign = ContentAlignment.MiddleLeft;
			MaskControl.Controls.Add(lblLocation);
			lwhLocationVal.Location = new System.Drawing.Point(104, 296);
			lwhLocationVal.Name = "lblLocationVal";
			lwhLocationVal.Size = new System.Drawing.Size(448, 23);
			lwhLocationVal.TabIndex = 12;
			lwhLocationVal.Text = "lblLocationVal";
			lwhLocationVal.VerAlignment = System.Drawing.StringAlignment.Center;
			lwhLocationVal.Trimming = System.Drawing.StringTrimming.EllipsisPath;
			MaskControl.Controls.Add(lwhLocationVal);

			MaskControl.ResumeLayout();
		}// end of AddMaskControls

		protected override string GetHintText()	{
			return CXResMan.RM.GetString("hnmNewProjHintTxt");
		}// end of GetHintText

		protected override void OK_Clicked() {
			// Create the project and keep the dialog open if that fails
			if (!CreateProject()) RefuseOK();
		}// end of OK_Clicked

		protected override Size GetMaskSize() {
			return new Size(552, 319);
		}// end of GetMaskSize

		/// <summary>
		/// Shares the layouting processes between the constructor and OnResize
		/// </summary>
		protected override void CalcLayout() {
			int y = CXPaintUtil.GetCenteredAlignedTop(this.txbPath, this.btnBrowse);
			btnBrowse.Top = y;
		}// end of CalcLayout

		/// <summary>
		/// Adjusts the horizontal and vertical position of the project location label and its value label.
		/// </summary>
		private void adjustProjLocPos() {
			this.SuspendLayout();
			lblLocation.Width = lblLocation.PreferredWidth;
			lblLocation.Height = lblLocation.PreferredHeight;
			lwhLocationVal.Left = lblLocation.Right + 1;
			lwhLocationVal.Width = MaskControl.Width - lblLocation.Width;
			lwhLocationVal.Height = lwhLocationVal.L_PreferredSize.Height;
			lwhLocationVal.Top = lblLocation.Top - lwhLocationVal.Spacing;
			this.ResumeLayout();
		}// end of adjustProjLocPos

		/// <summary>
		/// Gets the project desciption from the project file of the give directory
		/// </summary>
		/// <param name="aDirName">A project directory.</param>
		/// <returns>The project description.</returns>
		private string getProjectDesc(string aDirName) {
			string descr = null;
			// The project file is read as XML. The description comes either from a translation ID
			// held in the root attribute descID or from the first child of a desc element.
			string projXML = Model.Project.GetFullProjectFilePath(aDirName);
			// Get an XML file independent schema
			XMLData xmlData = new Valrozo.TypeLib.XML.XMLData(projXML, Valrozo.Main.ProjHandler.Inst.SchemaForProject);
			XmlElement root = xmlData.XmlData.DocumentElement;

			// Try whether a respective attribute exists
			string id = root.GetAttribute("descID");
			if (id == null || id.Length == 0) {
				// Description not set. Try to fetch the element
				string prefix = "lifpo";
				StringBuilder path = new StringBuilder();
				path.Append(prefix);
				path.Append(':');
				path.Append("desc");
				string xPath = path.ToString();
				// The XPath prefix is bound to the root's own namespace URI, so the desc element
				// is found whatever namespace the project file declares.
				XmlNamespaceManager nsMgr = new XmlNamespaceManager(root.OwnerDocument.NameTable);
				nsMgr.AddNamespace(prefix, root.NamespaceURI);
				XmlNode node = xmlData.XmlData.DocumentElement.SelectSingleNode(xPath, nsMgr);
				XmlElement elem = node as XmlElement;
				if (elem != null && elem.FirstChild != null) descr = elem.FirstChild.Value;
			}
			else {
				// This is the ID which contains the description text
				CXTranslator translator = new CXTranslator(aDirName);
				descr = translator.GetTranslation(id);
			}
			// If neither source gives any text, a stock "no description" text is shown instead.
			if (descr == null) descr = CXResMan.RM.GetString("dlgNewProjNoDesc");
			return descr;
		}// end of getProjectDesc

		/// <summay>
		/// Checks whether the 'Ok' button should be activated.
		/// </summay>
		private void checkOKEnabling() {
			// OK needs a template node (non-null Tag) and a non-empty name and path; the displayed
			// full path is rebuilt on every check.
			this.BtnOK_Enabled = trvTemplates.SelectedNode != null
				&& trvTemplates.SelectedNode.Tag != null
				&& txbName.Text.Length > 0
				&& txbPath.Text.Length > 0;
			setFullProjectPath();
		}// end of checkOKEnabling

		/// <summay>
		/// (Re)build the full project path depending on custom project path, project name and STN project directory.
		/// </summay>
		private void setFullProjectPath() {
			// The full path to create is the STN project directory (set by the application) plus the relative
			// location given by the user
			if (BtnOK_Enabled) {
				string path = CXIOUtils.CombinePaths(this.txbPath.Text, this.txbName.Text);
				try {
					lwhLocationVal.Text = CXIOUtils.CombinePaths(Valrozo.Main.ProjHandler.Inst.StnProjectDirectory, path);
					// The result is discarded; this call is made only because it throws on a
					// malformed path.
					Path.GetFullPath(lwhLocationVal.Text);
				}
				catch (Exception e) {
					Valrozo.CYREZA.CXWAUtil.L_Ignore(e);
					lwhLocationVal.Text = string.Empty;
				}
			}
			else {
				lwhLocationVal.Text = string.Empty;
			}
		}// end of setFullProjectPath

		/// <summary>
		/// Creates the project.
		/// </summary>
		private bool CreateProject() {
			// Check if the user entered illegal project data
			try { CXIOUtils.CheckFileName(this.txbName.Text); }
			catch(CXStnException e) {
				e.HelpTopic = new CXHelpAttribute("hdlgNewProjFiPaName");
				CXMessageBox.ShowInputErrorMessage(e);
				return false;
			}

			try { CXIOUtils.CheckPathName(this.txbPath.Text, true); }
			catch(CXStnException e) {
				e.HelpTopic = new CXHelpAttribute("hdlgNewProjFiPaName");
				CXMessageBox.ShowInputErrorMessage(e);
				return false;
			}

			// If the user entered a wrong path then inform the user about his error
			if (!CheckProjectPath()) {
				return false;
			}

			// Check project existing
			if (Directory.Exists(lwhLocationVal.Text)) {
				CXMessageBox.ShowInputErrorMessage(CXResMan.RM.GetString("msgProjExists"), CXResMan.RM.GetString("msgProjExistsHnt"));
				return false;
			}

			try {
				Directory.CreateDirectory(lwhLocationVal.Text);
				bool passed = copyDirsAndFiles();
				if (!passed) {
					// When the copy fails, the freshly created folder is removed again with all
					// its content, so a half-copied project is not left behind.
					Directory.Delete(lwhLocationVal.Text, true);
					CXMessageBox.ShowMessage(CXResMan.RM.GetString("msgProjCreationFailedM"), CXResMan.RM.GetString("msgProjCreationFailedH"), new CXHelpAttribute("hdlgNewProjCrFailed"));
				}
				return passed;
			}
			catch (Exception e) {
				CXMessageBox.ShowSysExceptionError(e);
				CXMessageBox.ShowMessage(CXResMan.RM.GetString("msgProjCreationFailedM"), CXResMan.RM.GetString("msgProjCreationFailedH"), new CXHelpAttribute("hdlgNewProjCrFailed"));
				return false;
			}
		}// end of createProject

		/// <summay>
		/// Copy all that error free or pops up an error message box.
		/// </summay>
		private bool copyDirsAndFiles() {
			bool res = true;
			DirectoryInfo src = new DirectoryInfo((string)trvTemplates.SelectedNode.Tag);
			DirectoryInfo target = new DirectoryInfo(lwhLocationVal.Text);
			try {
				// The template folder's contents are copied into the new project folder. Any
				// exception is reported here and turned into false.
				CXIOUtils.CopyFilesAndDirs(src, target, false);
			}
			catch (Exception e) {
				CXMessageBox.ShowSysExceptionError(e);
				res = false;
			}
			return res;
		}// end of copyDirsAndFiles

	/// <summay>
	/// Checks whether the user entered path is valid
	/// </summay>
		private bool CheckProjectPath() {
			// The full path to create is the STN project directory (set by the application) plus the relative location given by the user
			bool res = false;
			string path = CXIOUtils.CombinePaths(Valrozo.Main.ProjHandler.Inst.StnProjectDirectory, this.txbPath.Text);
			if (!String.IsNullOrEmpty(path)) {
				try {
					DirectoryInfo dirInfo = new DirectoryInfo(path);
					// IsAdmittedProjDir is expected to throw on a directory that is not admitted;
					// the thrown message is shown together with the path.
					Model.Project.IsAdmittedProjDir(dirInfo, true);
					res = true;
				}
				catch(Exception e) {
					string msg = "(" + path + ")" + "\n\n" + e.Message;
					CXStnException stnE = new CXStnException(CXResMan.RM.GetString("msgDlgNewProjTargDirInvalid"), msg, new CXHelpAttribute("hdlgNewProjTargDirInp"));
					CXMessageBox.ShowInputErrorMessage(stnE);
					// OK is disabled and the preview is cleared after an invalid path, until the
					// next edit runs checkOKEnabling again.
					this.BtnOK_Enabled = false;
					setFullProjectPath();
				}
			}// end if the entered path emty
			return res;
		}// end of CheckProjectPath

#endregion private methods

#region event handling


		/// <summay>
		/// OnLoad
		/// </summay>
		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);
			// The templates are loaded on load rather than in the constructor, so
			// m_preferredCategory from the second constructor is already set when the initial node
			// is chosen.
			initTemplates();
		}// end of OnLoad


		protected override void OnResize(EventArgs e) {
			base.OnResize (e);
			adjustProjLocPos();
			// Dimensional reset for MS-VM
			int x = this.MaskControl.ClientRectangle.Width - txbProjType.Width;
			lblProjType.Left = x;
			txbProjType.Left = x;
			lblDesc.Left = x;
			txbDesc.Left = x;
			txbName.Left = this.MaskControl.ClientRectangle.Width - txbName.Width;
		}	// end of OnResize

		private void trvTemplates_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e) {
			if (e.Node.Tag == null) {
				txbProjType.Text = null;
				txbDesc.Text = null;
			}
			else {
				txbProjType.Text = e.Node.Text;
				txbDesc.Text = getProjectDesc((string)e.Node.Tag);
			}
			checkOKEnabling();
		}// end of trvTemplates_AfterSelect

		/// <summay>
		/// txbName_TextChanged
		/// </summay>
		private void txbName_TextChanged(object sender, System.EventArgs e) {
			checkOKEnabling();
		}// end of txbName_TextChanged

		/// <summay>
		/// txbPath_TextChanged
		/// </summay>
		private void txbPath_TextChanged(object sender, System.EventArgs e) {
			checkOKEnabling();
		}// end of txbPath_TextChanged

		/// <summay>
		/// OnKeyPress_txbPath
		/// </summay>
		private void OnKeyPress_txbPath(object sender, System.Windows.Forms.KeyPressEventArgs ke) {
			if (ke.KeyChar == '\r') {
				// Enter is consumed so that it does not trigger the dialog's default button; the
				// path is only validated.
				ke.Handled = true;
				CheckProjectPath();
			}
		}// end of OnKeyPress_txbPath

		/// <summay>
		/// btnBrowse_Click
		/// </summay>
		private void btnBrowse_Click(object sender, System.EventArgs e) {
			FolderBrowserDialog dlg = new FolderBrowserDialog();
			dlg.ShowNewFolderButton = true;
			dlg.Description = CXResMan.RM.GetString("msgHntDlgNProjTargFld");
			dlg.SelectedPath = L_Path;
			if (dlg.ShowDialog(this) == DialogResult.OK)	{
				txbPath.Text = dlg.SelectedPath;
				CheckProjectPath();
			}
			dlg.Dispose();
		}// end of btnBrowse_Click

#endregion event handling

		#region autogenerated stuff


		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if ( disposing ) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}// end of Dispose

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			
			this.components = new System.ComponentModel.Container();
		}// end of InitializeComponent
		#endregion


		#endregion autogenerated stuff

		#region ctls and members

		private ImageList imlTrv;
		private Valrozo.CYREZA.Ctls.Label.CXLabelWithHint lwhLocationVal;
		private Label lblLocation;
		private Button btnBrowse;
		private Label lblPath;
		private Label lblName;
		private TextBox txbPath;
		private TextBox txbName;
		private TextBox txbDesc;
		private Label lblDesc;
		private Label lblProjType;
		private TextBox txbProjType;
		private Label lblProjTemplates;
		private TreeView trvTemplates;
		private System.ComponentModel.IContainer components;	// required designer variable.

		#endregion ctls and members

	}// end of NewProject
}// end of Valrozo.Dialog
