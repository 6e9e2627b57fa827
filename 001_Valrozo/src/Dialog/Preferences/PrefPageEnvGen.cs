/*
 * Edits the general environment preferences: the project directory, the two undo limits (maximum
 * steps 1 to 999, block size 10 to 500), whether an external browser is used, and that browser's
 * path. InitializeComponent only creates the components container; the controls are built, filled
 * from ProjHandler, CXMementoHolder, MainForm and CXEnvironment, and wired to their handlers in
 * AddControls. CheckValues validates the project directory, AcceptValues writes back the edited
 * values, and SetStandardValues loads defaults into the controls. The three event handlers
 * attached in AddControls are detached again in L_Dispose.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using Valrozo.CYREZA;
using static Valrozo.CYREZA.CXResMan;
using Valrozo.Ctls;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Utils;
using Valrozo.CYREZA.Undo;
using Valrozo.CYREZA.Dialog.MessageBox;
using Valrozo.CYREZA.Help;
using Valrozo.Main;


namespace Valrozo.Dialog.Preferences
{
	/// <summary>
	/// General Environmnet PPage.
	/// </summary>
	public class PrefPageEnvGen : PreferencesPage
	{
		// Area Project Dir.
		private System.Windows.Forms.Label		m_lblProjPath;
		private System.Windows.Forms.TextBox    m_txbProjPath;
        private System.Windows.Forms.Button     m_btnProjPathBrowse;
		// Area Undo Management.
		private System.Windows.Forms.GroupBox		m_gbxUndoManagement;
		/// <summary>
		/// Range 1 to 999 is set in AddControls. AcceptValues writes its value to
		/// CXMementoHolder.MaxSteps.
		/// </summary>
		private System.Windows.Forms.NumericUpDown	m_nudUndoMaxSteps;
		private System.Windows.Forms.Label			m_lblUndoMaxSteps;
		/// <summary>
		/// Range 10 to 500 is set in AddControls. AcceptValues writes its value to
		/// CXMementoHolder.StepsBlockSize.
		/// </summary>
		private System.Windows.Forms.NumericUpDown	m_nudUndoBlocksize;
		private System.Windows.Forms.Label			m_lblUndoBlocksize;
		// Area External Browser
		private System.Windows.Forms.GroupBox		m_gbxExtBrowser;
		/// <summary>
		/// Starts with MainForm.UseExternalBrowser when the start window is a MainForm; otherwise
		/// it starts unchecked.
		/// </summary>
		private System.Windows.Forms.CheckBox	    m_ckbxUseExtBrowser;
		private System.Windows.Forms.Label		    m_lblExtBrowserPath;
		private System.Windows.Forms.TextBox	    m_txbExtBrowserPath;
        private System.Windows.Forms.Button		m_btnBrowseBPath;
		/// <summary>
		/// Created in InitializeComponent and disposed in Dispose(bool); no component is added to
		/// it here.
		/// </summary>
		private System.ComponentModel.Container	components = null;
        // -----------------------------------
        // Methoden.
        // -----------------------------------
		public PrefPageEnvGen()
            : base(false)
		{
			// InitializeComponent only creates the components container and L_Init does nothing,
			// so none of the control fields exist until AddControls runs.
			InitializeComponent();
            L_Init();
		}


        protected override void Dispose(bool disposing)
        {
            // Only the container is released here. Event handler removal lives in L_Dispose.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }


        public override void L_Dispose()
        {
            // The L_Disposed guard skips the unsubscriptions on a repeated call. Removing handlers
            // with new delegate instances works because delegates compare equal when both target
            // and method match.
            if (!L_Disposed)
            {
                m_ckbxUseExtBrowser.CheckedChanged -= new System.EventHandler(this.OnCheckedChanged_ckbxUseExtBrowser);
                m_btnBrowseBPath.Click -= new System.EventHandler(this.OnClick_btnBrowserPathBrowse);
                m_btnProjPathBrowse.Click -= new System.EventHandler(this.OnClick_btnProjPathBrowse);
                base.L_Dispose();
            }
        }

        
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();			
		}


        private void L_Init()
        {
        }


        /// <summary>
        /// Adds the controls to this pafe.
        /// </summary>
        protected override void AddControls()
        {
			// Every control field is assigned only here, which is why OnForeColorChanged checks
			// the group boxes for null.
			this.m_lblProjPath = new System.Windows.Forms.Label();
			this.m_txbProjPath = new System.Windows.Forms.TextBox();
            this.m_btnProjPathBrowse = new System.Windows.Forms.Button();
			this.m_gbxUndoManagement = new System.Windows.Forms.GroupBox();
			this.m_nudUndoMaxSteps = new System.Windows.Forms.NumericUpDown();
			this.m_lblUndoMaxSteps = new System.Windows.Forms.Label();
			this.m_nudUndoBlocksize = new System.Windows.Forms.NumericUpDown();
			this.m_lblUndoBlocksize = new System.Windows.Forms.Label();
			this.m_gbxExtBrowser = new System.Windows.Forms.GroupBox();
			this.m_ckbxUseExtBrowser = new System.Windows.Forms.CheckBox();
			this.m_lblExtBrowserPath = new System.Windows.Forms.Label();
			this.m_txbExtBrowserPath = new System.Windows.Forms.TextBox();
			this.m_btnBrowseBPath = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// Project-Path
			//--------------
			this.m_lblProjPath.Text = RM.GetString("dlgPrefStnProjPath");
			this.m_lblProjPath.Size = new Size(200, 15);
			this.m_lblProjPath.TabIndex = 0;
			// The text box is the page width minus one standard button width and spacing, which
			// leaves room for the browse button on its right. With left and right anchors it
			// stretches when the page resizes.
			this.m_txbProjPath.Size = new Size(this.Width - CXSystemDesign.STN_DLG_BTN_WIDTH - CXSystemDesign.STN_DLG_BTN_SPACING, 22);
			this.m_txbProjPath.Location = new Point(0, this.m_lblProjPath.Bottom);
			this.m_txbProjPath.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.m_txbProjPath.TabIndex = 1;
			this.m_txbProjPath.Text = ProjHandler.Inst.StnProjectDirectory;
            CXUITheme.StyledElements.SetWinStyle(this.m_btnProjPathBrowse);
            this.m_btnProjPathBrowse.Size = CXSystemDesign.StdDialogButtonSize;
			// The browse button's top comes from GetCenteredAlignedTop using the text box and the
			// button. CalcLayout repeats this calculation later, so both places must stay
			// consistent.
			int lYPos  = CXPaintUtil.GetCenteredAlignedTop(this.m_txbProjPath, this.m_btnProjPathBrowse);
            this.m_btnProjPathBrowse.Text = RM.GetString("dlgBtnBrowse");
			this.m_btnProjPathBrowse.Location = new Point(this.Width - this.m_btnProjPathBrowse.Width, lYPos);
            this.m_btnProjPathBrowse.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
            this.m_btnProjPathBrowse.TabIndex = 2;
            this.m_btnProjPathBrowse.Click += new System.EventHandler(this.OnClick_btnProjPathBrowse);
			// Undo
			//------
			this.m_lblUndoMaxSteps.Size = new Size(40, 13);
			this.m_lblUndoMaxSteps.AutoSize = true;
			this.m_lblUndoMaxSteps.Location = new Point(Stn_GrpBxSpacing_Left, Stn_GrpBxSpacing_Top + 2);
			string lFormatMsg = RM.GetString("dlgPrefUndoMaxSteps");
			// The numbers shown in the label (1 and 999) repeat the Minimum and Maximum set just
			// below and have to be changed together with them.
			this.m_lblUndoMaxSteps.Text = string.Format(lFormatMsg, 1, 999);
			this.m_nudUndoMaxSteps.Size = new Size(50, 20);
			// The box is right-aligned in the group box, 40 pixels left of the right spacing. The
			// block-size box below reuses its Left, so the two boxes line up.
			this.m_nudUndoMaxSteps.Location = new Point(ClientRectangle.Right - Stn_GrpBxSpacing_Right - this.m_nudUndoMaxSteps.Width - 40, Stn_GrpBxSpacing_Top);
			this.m_nudUndoMaxSteps.Minimum = 1;
			this.m_nudUndoMaxSteps.Maximum = 999;
			this.m_nudUndoMaxSteps.DecimalPlaces = 0;
			this.m_nudUndoMaxSteps.TabIndex = 0;
			this.m_nudUndoMaxSteps.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			// Minimum and Maximum are set before Value on purpose. A NumericUpDown throws
			// ArgumentOutOfRangeException if Value lies outside that range, which would also
			// happen if CXMementoHolder.MaxSteps were outside 1 to 999.
			this.m_nudUndoMaxSteps.Value = CXMementoHolder.MaxSteps;
            this.m_lblUndoBlocksize.Size = new Size(40, 13);
			this.m_lblUndoBlocksize.AutoSize = true;
			// The label sits 5 pixels below the first box plus 2, the same 2-pixel offset the
			// first label has over its box, so each label lines up with its box set 5 pixels
			// lower.
			this.m_lblUndoBlocksize.Location = new Point(Stn_GrpBxSpacing_Left, this.m_nudUndoMaxSteps.Bottom + 5 + 2);
			lFormatMsg = RM.GetString("dlgPrefUndoBlockSize");
			// The range shown in the text (10 to 500) must match the Minimum and Maximum set
			// below.
			this.m_lblUndoBlocksize.Text = string.Format(lFormatMsg, 10, 500);
			this.m_nudUndoBlocksize.Size = new Size(50, 20);
			this.m_nudUndoBlocksize.Location = new Point(this.m_nudUndoMaxSteps.Left, this.m_nudUndoMaxSteps.Bottom + 5);
			this.m_nudUndoBlocksize.Minimum = 10;
			this.m_nudUndoBlocksize.Maximum = 500;
			this.m_nudUndoBlocksize.DecimalPlaces = 0;
			this.m_nudUndoBlocksize.TabIndex = 1;
			this.m_nudUndoBlocksize.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			this.m_nudUndoBlocksize.Value = CXMementoHolder.StepsBlockSize;
            this.m_gbxUndoManagement.ForeColor = this.ForeColor;
			this.m_gbxUndoManagement.Text = RM.GetString("dlgPrefUndoManagement");
			// The group height follows the last inner control: the block-size box's bottom plus
			// the bottom spacing.
			this.m_gbxUndoManagement.Size = new Size(ClientRectangle.Width, this.m_nudUndoBlocksize.Bottom + Stn_GrpBxSpacing_Bottom);
			this.m_gbxUndoManagement.Location = new Point(0, this.m_txbProjPath.Bottom + 12);
			this.m_gbxUndoManagement.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.m_gbxUndoManagement.TabIndex = 3;
			this.m_gbxUndoManagement.
				Controls.AddRange(
			 				new Control[] {	this.m_nudUndoBlocksize,
	 										this.m_lblUndoBlocksize,
	 										this.m_nudUndoMaxSteps,
	 										this.m_lblUndoMaxSteps});
			// External Browser
			//-------------------
            this.m_gbxExtBrowser.ForeColor = this.ForeColor;
			this.m_gbxExtBrowser.Text = RM.GetString("dlgPrefExtBrowser");
			// At this point the browser text box has not been sized or placed yet, so this height
			// is only provisional. The final height is set after the browser row is laid out,
			// below.
			this.m_gbxExtBrowser.Size = new Size(ClientRectangle.Width, this.m_txbExtBrowserPath.Bottom + Stn_GrpBxSpacing_Bottom);
			this.m_gbxExtBrowser.Location = new Point(0, this.m_gbxUndoManagement.Bottom + 12);
			this.m_gbxExtBrowser.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.m_gbxExtBrowser.TabIndex = 4;
			this.m_gbxExtBrowser.
				Controls.AddRange(
								new Control[] {	this.m_btnBrowseBPath,
								  				this.m_txbExtBrowserPath,
								  				this.m_lblExtBrowserPath,
                                                this.m_ckbxUseExtBrowser});
			this.m_ckbxUseExtBrowser.Text = RM.GetString("dlgPrefUseExtBrowser");
			this.m_ckbxUseExtBrowser.Size = new Size(ClientRectangle.Width - Stn_GrpBxSpacing_Left - Stn_GrpBxSpacing_Right, 21);
			this.m_ckbxUseExtBrowser.Location = new Point(Stn_GrpBxSpacing_Left, Stn_GrpBxSpacing_Top + 2);
            this.m_ckbxUseExtBrowser.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.m_ckbxUseExtBrowser.TabIndex = 0;
            // UseExternalBrowser is read only when the application's start window is a MainForm.
            MainForm lMainForm = CXWinApplication.CurrentApplication.StartWindow as MainForm;
            if (lMainForm != null)
                this.m_ckbxUseExtBrowser.Checked = lMainForm.UseExternalBrowser;
            // The handler is attached after Checked has been given its initial value, so loading
            // the state does not bring up the help-display message.
            this.m_ckbxUseExtBrowser.CheckedChanged += new System.EventHandler(this.OnCheckedChanged_ckbxUseExtBrowser);
			this.m_lblExtBrowserPath.Text = RM.GetString("dlgPrefExtBrowserPath");
			this.m_lblExtBrowserPath.Size = new Size(this.m_gbxExtBrowser.Width - Stn_GrpBxSpacing_Left - Stn_GrpBxSpacing_Right, 15);
			this.m_lblExtBrowserPath.Location = new Point(Stn_GrpBxSpacing_Left, this.m_ckbxUseExtBrowser.Bottom + 12);
			this.m_lblExtBrowserPath.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.m_lblExtBrowserPath.TabIndex = 1;
			// Width is the group box width minus both side spacings and one button width plus
			// spacing, which keeps the browse button inside the group box to the right of the
			// text.
			this.m_txbExtBrowserPath.Size = new Size(this.m_gbxExtBrowser.Width - Stn_GrpBxSpacing_Left - Stn_GrpBxSpacing_Right - CXSystemDesign.STN_DLG_BTN_WIDTH - CXSystemDesign.STN_DLG_BTN_SPACING, 22);
            this.m_txbExtBrowserPath.Location = new Point(Stn_GrpBxSpacing_Left, this.m_lblExtBrowserPath.Bottom);
            this.m_txbExtBrowserPath.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.m_txbExtBrowserPath.TabIndex = 2;
			this.m_txbExtBrowserPath.Text = CXEnvironment.ExternalBrowserPath;
            CXUITheme.StyledElements.SetWinStyle(this.m_btnBrowseBPath);
            this.m_btnBrowseBPath.Size = CXSystemDesign.StdDialogButtonSize;
			lYPos  = CXPaintUtil.GetCenteredAlignedTop(this.m_txbExtBrowserPath, this.m_btnBrowseBPath);
            this.m_btnBrowseBPath.Text = RM.GetString("dlgBtnBrowse");
			this.m_btnBrowseBPath.Location = new Point(this.m_gbxExtBrowser.Width - Stn_GrpBxSpacing_Right - this.m_btnBrowseBPath.Width, lYPos);
			this.m_btnBrowseBPath.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			this.m_btnBrowseBPath.TabIndex = 3;
			this.m_btnBrowseBPath.Click += new System.EventHandler(this.OnClick_btnBrowserPathBrowse);			
			// The taller of the text box and the centered button sets the group height, so neither
			// control is clipped at the bottom.
			int lMaxY = Math.Max(this.m_txbExtBrowserPath.Bottom, this.m_btnBrowseBPath.Bottom);
			this.m_gbxExtBrowser.Height = lMaxY + Stn_GrpBxSpacing_Bottom;

			// Only the two group boxes and the project-path row are direct children of the page;
			// the other controls were added to their group boxes above.
			this.Controls.AddRange(new Control[] {this.m_gbxExtBrowser, this.m_gbxUndoManagement, this.m_btnProjPathBrowse, this.m_txbProjPath, this.m_lblProjPath});
			this.ResumeLayout(false);
			this.PerformLayout();
		}


		#region CheckValues.
		// -------------------------
		// Check values.
		// -------------------------
		#region Member: CheckValues.
		///<summary>
		///Check all values of the dialog.
		///</summary>
		internal override void CheckValues()
		{
            try
            {
                // IsAllowedStnProjDir reports an invalid directory by throwing CXStnException; its
                // return value is not used.
                ProjHandler.Inst.IsAllowedStnProjDir(this.m_txbProjPath.Text);
            }
            catch (CXStnException lEx)
            {
				// Construct an CXStnException with an additional message line
				// describing what value was input incorrectly.
				string lMessage = GetInvalidValueInCatMsg();
				// The original message and explanation are combined into the new explanation. For
				// example, message "A" and explanation "B" become "A", a blank line, then "B",
				// shown under the category message.
				string lExplText = lEx.Message + "\n\n" + lEx.Explanation;
				throw new CXStnException(lMessage, lExplText, lEx.HelpTopic);
            }
            // base.CheckValues is reached only when the project directory was accepted.
            base.CheckValues();
        }




        internal override void AcceptValues()
        {
            // Both project directory properties are written only when the text differs from the
            // current directory, so an unchanged page leaves LastNewProjectDirectory as it was.
            if (ProjHandler.Inst.StnProjectDirectory != this.m_txbProjPath.Text)
            {
                ProjHandler.Inst.StnProjectDirectory = this.m_txbProjPath.Text;
                ProjHandler.Inst.LastNewProjectDirectory = this.m_txbProjPath.Text;
            }
            // The decimal is cast to int. With DecimalPlaces 0 and whole-number limits, this drops
            // nothing; the setter runs only on a change.
            int lValue = (int)this.m_nudUndoMaxSteps.Value;
            if (lValue != CXMementoHolder.MaxSteps)
                CXMementoHolder.MaxSteps = lValue;
            lValue = (int)this.m_nudUndoBlocksize.Value;
            if (lValue != CXMementoHolder.StepsBlockSize)
                CXMementoHolder.StepsBlockSize = lValue;
            MainForm lMainForm = CXWinApplication.CurrentApplication.StartWindow as MainForm;
            if (lMainForm != null)
            {
                if (this.m_ckbxUseExtBrowser.Checked != lMainForm.UseExternalBrowser)
                {
                    lMainForm.UseExternalBrowser = this.m_ckbxUseExtBrowser.Checked;
                }
            }
            // The browser path is written every time, even when it is empty or unchanged.
            CXEnvironment.ExternalBrowserPath = this.m_txbExtBrowserPath.Text;
        }
		#endregion // Member: CheckValues.
        #endregion // Check values.


        /// <summary>
        /// Sets the values from the registry, which were loaded from 
        /// the App config file into the controls.
        /// </summary>
        protected override void SetStandardValues()
        {
            bool lHasFoundDirectory = false;
            // The application project directory is used only if it exists; otherwise the system
            // project directory is shown.
            string lStnPD = ProjHandler.Inst.StnAppProjectDirectory;
            try
            {
                // The DirectoryInfo constructor can throw for a malformed path. The catch then
                // leaves lHasFoundDirectory false, so the system directory is used.
                DirectoryInfo lDirInfo = new DirectoryInfo(lStnPD);
                lHasFoundDirectory = lDirInfo.Exists;
            }
            catch (Exception ex)
            {
                CXWAUtil.L_Ignore(ex);
            }
            if (lHasFoundDirectory)
                this.m_txbProjPath.Text = lStnPD;
            else
                this.m_txbProjPath.Text = ProjHandler.Inst.StnSysProjectDirectory;
            // 100 lies inside both ranges (1 to 999 and 10 to 500), so neither assignment throws.
            this.m_nudUndoMaxSteps.Value = 100;
            this.m_nudUndoBlocksize.Value = 100;
            this.m_ckbxUseExtBrowser.Checked = false;
			this.m_txbExtBrowserPath.Text = "";
		}


		#region CalcLayout.
		// -------------------------
		// Calc Size and Position.
		// -------------------------
		#region Member: CalcLayout
		/// <summary>
		/// Calc the Layout.
		/// Update the Y - Coordinate of Controls who are aligned with others.
		/// Whichs Y depends on other controls which will be computed/set first.
		/// </summary>
		internal override void CalcLayout()
		{
			// The browse buttons are re-centered against their text boxes, whose positions may
			// have changed since AddControls.
			int lYPos = CXPaintUtil.GetCenteredAlignedTop(this.m_txbProjPath, this.m_btnProjPathBrowse);
			this.m_btnProjPathBrowse.Top = lYPos;
			lYPos = CXPaintUtil.GetCenteredAlignedTop(this.m_txbExtBrowserPath, this.m_btnBrowseBPath);
			this.m_btnBrowseBPath.Top = lYPos;
		}
		#endregion // Member: CalcLayout
        #endregion // CalcLayout.


        /// <summary>
        /// Called when the foreground color changed.
        /// </summary>
        /// <param name="e">a standard event args.</param>
        protected override void OnForeColorChanged(EventArgs e)
        {
            base.OnForeColorChanged(e);
            // The group boxes exist only after AddControls, and a ForeColor change can arrive
            // earlier, so null is skipped.
            if (this.m_gbxUndoManagement != null)
            {
                this.m_gbxUndoManagement.ForeColor = this.ForeColor;
            }
            if (this.m_gbxExtBrowser != null)
            {
                this.m_gbxExtBrowser.ForeColor = this.ForeColor;
            }
        }


		/// <summary>
		/// Set the default browser path if this page is used as First Start Dialog.
		/// In this case this is neccesasry because the value from the registry couldn?
		/// be accepted until.
		/// </summary>
		internal void SetExternalBrowserPath()
		{
			// The text is copied only when the box is empty and the environment has a path, so a
			// path the user typed is never overwritten.
			if (String.IsNullOrEmpty(this.m_txbExtBrowserPath.Text)
				&& !String.IsNullOrEmpty(CXEnvironment.ExternalBrowserPath))
			{
				this.m_txbExtBrowserPath.Text = CXEnvironment.ExternalBrowserPath;
			}
		}


		#region EventDelegates.
		// -------------------------
		// Event-Delegates.
		// -------------------------
        private bool CheckStnProjectPath(string aPath)
        {
            // Converts the throwing check into a boolean: on CXStnException the input error
            // message is shown and false is returned.
            bool lOK = true;
            try
            {
                ProjHandler.Inst.IsAllowedStnProjDir(aPath);
            }
            catch (CXStnException ex)
            {
                CXMessageBox.ShowInputErrorMessage(ex);
                lOK = false;
            }
            return lOK;
        }


        private void OnClick_btnProjPathBrowse(object sender, System.EventArgs e)
        {
            FolderBrowserDialog lFolderBrowserDialog = new FolderBrowserDialog();

            lFolderBrowserDialog.ShowNewFolderButton = true;
            lFolderBrowserDialog.Description = RM.GetString("msgHntDlgPrefProjPath");
			// Opens the dialog at the current text box path.
			lFolderBrowserDialog.SelectedPath = this.m_txbProjPath.Text;

            // Show the FolderBrowserDialog.
            if (lFolderBrowserDialog.ShowDialog(this) == DialogResult.OK)
            {
                string lSelPath = lFolderBrowserDialog.SelectedPath;
                // Only a directory that passes the check reaches the text box; on a rejected one,
                // the old text stays.
                if (CheckStnProjectPath(lSelPath))
                    this.m_txbProjPath.Text = lFolderBrowserDialog.SelectedPath;
            }
            lFolderBrowserDialog.Dispose();
        }


        private void OnClick_btnBrowserPathBrowse(object sender, System.EventArgs e)
        {
            OpenFileDialog lOpenFileDialog = new OpenFileDialog();
            System.Text.StringBuilder lFilter = new System.Text.StringBuilder();
            // The filter is built as "text (*.exe)|*.exe|text (*.*)|*.*". FilterIndex is 1-based,
            // so 1 preselects the executable filter.
            lFilter.Append(RM.GetString("dlgOpenExeFiles"));
            lFilter.Append(" (*.exe)|*.exe|");
            lFilter.Append(RM.GetString("dlgOpenAllFiles"));
            lFilter.Append(" (*.*)|*.*");
            lOpenFileDialog.Filter = lFilter.ToString();
            lOpenFileDialog.FilterIndex = 1;
            lOpenFileDialog.Multiselect = false;
            lOpenFileDialog.RestoreDirectory = true;
            // An empty path starts the dialog in Program Files.
            if (String.IsNullOrEmpty(this.m_txbExtBrowserPath.Text))
            {
                lOpenFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            }
            else
            {
                lOpenFileDialog.InitialDirectory = null;
                try
                {
                    // FileInfo splits the current text into a file name and a directory to
                    // preselect. If the path is malformed the constructor throws, and the catch
                    // clears the name and falls back to Program Files.
                    FileInfo lInputFileInfo = new FileInfo(this.m_txbExtBrowserPath.Text);
                    lOpenFileDialog.FileName = lInputFileInfo.Name;
                    lOpenFileDialog.InitialDirectory = lInputFileInfo.DirectoryName;
                }
                catch (Exception ex)
                {
                    lOpenFileDialog.FileName = "";
                    lOpenFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
                    CXWAUtil.L_Ignore(ex);
                }
            }
            lOpenFileDialog.Title = CXWinApplication.CurrentApplication.Name + " - " + RM.GetString("dlgPrefExtBPathSearch");
            if (lOpenFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                // Accepted as chosen; no check is made on the selected file here.
                this.m_txbExtBrowserPath.Text = lOpenFileDialog.FileName;
            }
            lOpenFileDialog.Dispose();
        }

        
		/// <summary>
		/// Informs that the user checked or unchecked to show external browser.
        /// Shows a message what this setting means.
		/// </summary>
		private void OnCheckedChanged_ckbxUseExtBrowser(object sender, System.EventArgs e)
		{
			// Show a message that in the next time a help topic is requested
			// that this setting causes the external browser to be opend rather
			// than the viewer.
            if (this.m_ckbxUseExtBrowser.Checked)
			{
                // The message appears only when the box becomes checked and both
                // ShowContDisplayChangeMsg and ContinuousHelpDisplay are true. Unchecking does
                // nothing.
                if (CXWinApplication.CurrentApplication.HelpManager.ShowContDisplayChangeMsg)
                {
                    if (CXWinApplication.CurrentApplication.HelpManager.ContinuousHelpDisplay)
					{
						CXDialogResult lResult = CXMessageBox.ShowMessage(CXIconType.None,
													RM.GetString("msgDlgPPgEnvUseExtBrMnTxt"),
													RM.GetString("msgDlgPPgEnvUseExtBrExTxt"),
													CXMessageType.Close,
													true,
													null,
													new CXHelpAttribute("hdlgPrefPgEnvUseExtBrowser"));
                        // ShowContDisplayChangeMsg becomes the negation of UserReqState, so once
                        // the user's choice returns true, later checks show no message.
                        CXWinApplication.CurrentApplication.HelpManager.ShowContDisplayChangeMsg = !lResult.UserReqState;
                    }
				}
			}
		}


		#endregion // Event-Delegates.
    }
}
