/*
 * Shows the theme preferences page: two side-by-side lists of theme files (*.cth) found in the
 * Themes folder under the application startup path and under the personal application path, a
 * read-only box with the working theme's base name, and Save and Delete buttons. Choosing an entry
 * in either list loads that file into a private working theme, clears the other list's selection
 * and tells every registered theme-dependent page to reset. The flag m_doIdxChaEventHndl is turned
 * off around code that changes list selections itself, so those changes don't reload a theme.
 * Saving writes the working theme to a file; files saved into the user themes folder reappear
 * selected in the user list. Accept hands values to the registered dependent pages.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using Valrozo.CYREZA;
using Valrozo.CYREZA.IO;
using Valrozo.CYREZA.Dialog.MessageBox;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Utils;

namespace Valrozo.Dialog.Preferences
{
    public class PrefPageTheme : PreferencesPage
    {
        #region Attributes
        /// <summary>
        /// Theme that list selections load into and Save writes out. It is created in AddControls
        /// from the global instance, so it stays null until then, and it is disposed in L_Dispose.
        /// </summary>
        private CXUITheme m_workingTheme = null;
        private System.Windows.Forms.Label m_lblCurrThemeBase;
        private System.Windows.Forms.TextBox m_txbCurrThemeBase;
        private System.Windows.Forms.Button m_btnStoreTheme;
        private System.Windows.Forms.TableLayoutPanel m_tblThemes;
        private System.Windows.Forms.Label m_lblSystemThemes;
        private System.Windows.Forms.Label m_lblUserThemes;
        private System.Windows.Forms.ListBox m_lbxSystemThemes;
        private System.Windows.Forms.ListBox m_lbxUserThemes;
        private System.Windows.Forms.Button m_btnDeleteTheme;

        /// <summary>
        /// Gate for both SelectedIndexChanged handlers: while false, LoadThemeFileFrom does
        /// nothing. It starts false, L_Init opens it, and code that sets selections itself closes
        /// it and reopens it in a finally block.
        /// </summary>
        private bool m_doIdxChaEventHndl = false;

        /// <summary>
        /// Pages reset when a new theme is loaded and asked to accept on Accept. The list is
        /// created in L_Init, so RegisterThemeDep works only after L_Init has run.
        /// </summary>
        private List<IThemeDepPrefPage> m_themeDepPages = null;

        private System.ComponentModel.Container components = null;
        #endregion Attributes

        #region Class attributes
        /// <summary>
        /// List entry pairing a display name with the full path of a theme file. The ListBox shows
        /// ToString, i.e. the name, while loading and deletion use the path.
        /// </summary>
        public class ThemeFile
        {
            #region Attributes
            private string m_name;
            private string m_path;
            #endregion Attributes

            #region Constructor
            public ThemeFile(string aName, string aPath)
            {
                m_name = aName;
                m_path = aPath;
            }
            #endregion Constructor

            #region Properties
            public string Name
            {
                get { return m_name; }
            }

            public string Path
            {
                get { return m_path; }
            }
            #endregion Properties

            #region Methods
            public override string ToString()
            {
                return m_name;
            }
            #endregion Methods
        }

        /// <summary>
        /// Orders FileInfo objects by file name with String.Compare, so the theme lists appear in
        /// name order rather than in the order GetFiles returns them.
        /// </summary>
        internal class FileInfoComparer : System.Collections.IComparer
        {
            #region Base class implementation
            int System.Collections.IComparer.Compare(object x, object y)
            {
                FileInfo fi1 = x as FileInfo;
                FileInfo fi2 = y as FileInfo;
                return String.Compare(fi1.Name, fi2.Name);
            }
            #endregion Base class implementation
        }
        #endregion Class attributes

        #region Constructor
        public PrefPageTheme()
            : base(true, false, null)
        {
            // The components container is created before L_Init opens the selection gate and
            // creates the dependent-page list.
            InitializeComponent();

            L_Init();
        }
        #endregion Constructor

        #region Properties

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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

        /// <summary>
        /// Read access for other pages. It is null before AddControls has run.
        /// </summary>
        internal CXUITheme WorkingTheme
        {
            get { return m_workingTheme; }
        }
        #endregion Properties

        #region CXDisposable implementation
        /// <summary>
        /// The body runs only while L_Disposed is false. It detaches the five handlers hooked in
        /// AddControls, empties the dependent-page list without disposing those pages, and disposes
        /// the working theme before the base cleanup.
        /// </summary>
        public override void L_Dispose()
        {
            if (!L_Disposed)
            {
                m_btnDeleteTheme.Click				-= new System.EventHandler(this.OnClick_btnDeleteTheme);
                m_lbxUserThemes.SelectedIndexChanged-= new System.EventHandler(this.OnSelectedIndexChanged_lbxUserThemes);
                m_lbxSystemThemes.SelectedIndexChanged-= new System.EventHandler(this.OnSelectedIndexChanged_lbxSystemThemes);
                m_btnStoreTheme.Click				-= new System.EventHandler(this.OnClick_btnStoreTheme);
                this.SystemColorsChanged				-= new EventHandler(OnSystemColorsChanged_System);
                m_themeDepPages.Clear();

                if (m_workingTheme != null)
                {
                    m_workingTheme.L_Dispose();
                }
                base.L_Dispose();
            }
        }
        #endregion CXDisposable implementation

        #region Component Designer generated code
        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der gesamte Inhalt der Methode wird von der Arbeitslaufzeit generiert !
        /// </summary>
        private void InitializeComponent()
        {
            //
            // PrefPageTheme
            //
            components = new System.ComponentModel.Container();
        }
        #endregion Component Designer generated code

        #region Methods
        #region Initialization
        private void L_Init()
        {
            m_doIdxChaEventHndl = true;
            m_themeDepPages = new List<IThemeDepPrefPage>();
        }

        /// <summary>
        /// System themes come from the Themes folder under the startup path, and cx_standard.cth
        /// there is shown first.
        /// </summary>
        private void FillSysThemesList()
        {
            string autStrtPath = Application.StartupPath;
            FillGenThemesList(autStrtPath, "cx_standard", m_lbxSystemThemes, true);
        }

        /// <summary>
        /// User themes come from the Themes folder under the personal application path, and
        /// _current.cth there is shown first.
        /// </summary>
        private void FillUsrThemesList()
        {
            string personalAppData = CXIOUtils.GetSysPersonalApplPath();
            FillGenThemesList(personalAppData, "_current", m_lbxUserThemes, false);
        }

        /// <summary>
        /// Adds the standard file aStnFileName + ".cth" first if it exists, always under its
        /// translated name whatever doNameTransl says. It then adds the remaining files, skipping
        /// that one so it isn't listed twice. Example: a user folder with _current.cth and blue.cth
        /// gives the translated name of "_current" first, then "blue".
        /// </summary>
        private void FillGenThemesList(string aThemesDir, string aStnFileName, ListBox aListBox, bool doNameTransl)
        {
            string themesDir = Path.Combine(aThemesDir, "Themes");
            string defTheme = Path.Combine(themesDir, aStnFileName);
            defTheme = defTheme + ".cth";
            if (File.Exists(defTheme))
            {
                string name = TranslateThemeName(aStnFileName);
                ThemeFile tf = new ThemeFile(name, defTheme);
                aListBox.Items.Add(tf);
            }
            FillThemesList(themesDir, aListBox, aStnFileName, doNameTransl);
        }

        private void FillThemesList(string aThemesDir, ListBox aListBox, string anExclFileName, bool doTransl)
        {
            DirectoryInfo dirInfo = new DirectoryInfo(aThemesDir);
            if (dirInfo.Exists)
            {
                // Only files in this folder ending in .cth are listed; subfolders are not
                // searched.
                FileInfo[] fileInfos = dirInfo.GetFiles("*" + ".cth");
                FileInfoComparer cmp = new FileInfoComparer();
                Array.Sort(fileInfos, cmp);
                int fileExtLength = ".cth".Length;
                string themeName = null;
                foreach (FileInfo fileInfo in fileInfos)
                {
                    // Strips the four characters of ".cth", so "blue.cth" becomes "blue". That
                    // name is compared case-sensitively with anExclFileName and, if doTransl is
                    // set, translated.
                    themeName = fileInfo.Name.Remove(fileInfo.Name.Length - fileExtLength);
                    if (String.IsNullOrEmpty(anExclFileName) || themeName != anExclFileName)
                    {
                        if (doTransl)
                        {
                            themeName = TranslateThemeName(themeName);
                        }
                        ThemeFile tf = new ThemeFile(themeName, fileInfo.FullName);
                        aListBox.Items.Add(tf);
                    }
                }

                // Preselects the entry whose path string equals the globally active theme path,
                // including an entry added by FillGenThemesList. If none matches, the selection is
                // set to null.
                string currTheme = CXUITheme.Path;
                ThemeFile selTheme = null;
                foreach (object i in aListBox.Items)
                {
                    ThemeFile tf = i as ThemeFile;
                    if (tf != null && tf.Path == currTheme)
                    {
                        selTheme = tf;
                        break;
                    }
                }
                aListBox.SelectedItem = selTheme;
            }
        }

        /// <summary>
        /// Looks up the display name under the resource key "dlgPrefThemeSysTheme" plus the theme
        /// name. For example, "cx_standard" uses the key "dlgPrefThemeSysThemecx_standard".
        /// </summary>
        private string TranslateThemeName(string aThemeName)
        {
            string name = "dlgPrefThemeSysTheme" + aThemeName;
            string resName = CXResMan.RM.GetString(name);
            return resName;
        }
        #endregion Initialization

        /// <summary>
        /// Builds the page: a base-name row with Save on its right, then a two-column table with
        /// labels in a 15-pixel row and lists in a 105-pixel row (120 pixels, the table's height),
        /// then Delete below the table. Both lists are filled and left without selection before the
        /// working theme is created.
        /// </summary>
        protected override void AddControls()
        {
            m_lblCurrThemeBase = new System.Windows.Forms.Label();
            m_txbCurrThemeBase = new System.Windows.Forms.TextBox();
            m_btnStoreTheme = new System.Windows.Forms.Button();
            m_tblThemes = new System.Windows.Forms.TableLayoutPanel();
            m_lblSystemThemes = new System.Windows.Forms.Label();
            m_lblUserThemes = new System.Windows.Forms.Label();
            m_lbxSystemThemes = new System.Windows.Forms.ListBox();
            m_lbxUserThemes = new System.Windows.Forms.ListBox();
            m_btnDeleteTheme = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_lblCurrThemeBase
            // 
            m_lblCurrThemeBase.Text = CXResMan.RM.GetString("dlgPrefThemeCurrBase"); //"Current theme basis:"
            m_lblCurrThemeBase.Size = new System.Drawing.Size(200, 15);
            m_lblCurrThemeBase.TabIndex = 0;
            // 
            // m_txbCurrThemeBase
            // 
            m_txbCurrThemeBase.Size = new System.Drawing.Size(this.Width - CXSystemDesign.STN_DLG_BTN_WIDTH - CXSystemDesign.STN_DLG_BTN_SPACING, 22);
            m_txbCurrThemeBase.Location = new System.Drawing.Point(0, m_lblCurrThemeBase.Bottom);
            m_txbCurrThemeBase.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            m_txbCurrThemeBase.TabIndex = 1;
            m_txbCurrThemeBase.Text = CXUITheme.CurrThemeBase;
            m_txbCurrThemeBase.ReadOnly = true;
            // 
            // m_btnStoreTheme
            // 
            CXUITheme.StyledElements.SetWinStyle(m_btnStoreTheme);
            m_btnStoreTheme.Size = CXSystemDesign.StdDialogButtonSize;
            // Top that vertically centres the button against the text box. CalcLayout recomputes
            // it later.
            int top = CXPaintUtil.GetCenteredAlignedTop(m_txbCurrThemeBase, m_btnStoreTheme);
            m_btnStoreTheme.Text = CXResMan.RM.GetString("dlgPrefThemeBtnSave"); //"Save ...";
            m_btnStoreTheme.Location = new System.Drawing.Point(this.Width - m_btnStoreTheme.Width, top);
            m_btnStoreTheme.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            m_btnStoreTheme.TabIndex = 2;
            m_btnStoreTheme.Click += new System.EventHandler(this.OnClick_btnStoreTheme);
            // Half the group box spacing, used as the gap between the two columns: a right margin
            // on the left-column controls and a left margin on the right-column ones.
            int halfSpacing = (int)Math.Ceiling((double)(PreferencesPage.Stn_GrpBxSpacing_Left / 2));
            // 
            // m_lblSystemThemes
            // 
            m_lblSystemThemes.Text = CXResMan.RM.GetString("dlgPrefThemeSysThmsLbl");  
            m_lblSystemThemes.TextAlign = ContentAlignment.MiddleLeft;
            m_lblSystemThemes.Padding = new System.Windows.Forms.Padding(0);
            m_lblSystemThemes.Margin = new System.Windows.Forms.Padding(0, 0, halfSpacing, 0);
            m_lblSystemThemes.Dock = System.Windows.Forms.DockStyle.Fill;
            m_lblSystemThemes.TabIndex = 4;
            // 
            // m_lblUserThemes
            // 
            m_lblUserThemes.Text = CXResMan.RM.GetString("dlgPrefThemeUsrThmsLbl"); 
            m_lblUserThemes.TextAlign = ContentAlignment.MiddleLeft;
            m_lblUserThemes.Padding = new System.Windows.Forms.Padding(0);
            m_lblUserThemes.Margin = new System.Windows.Forms.Padding(halfSpacing, 0, 0, 0);
            m_lblUserThemes.Dock = System.Windows.Forms.DockStyle.Fill;
            m_lblUserThemes.TabIndex = 6;
            // 
            // m_lbxSystemThemes
            // 
            m_lbxSystemThemes.Padding = new System.Windows.Forms.Padding(0);
            m_lbxSystemThemes.Margin = new System.Windows.Forms.Padding(0, 0, halfSpacing, 0);
            m_lbxSystemThemes.Dock = System.Windows.Forms.DockStyle.Fill;
            m_lbxSystemThemes.TabIndex = 5;
            FillSysThemesList();
            // Clears any preselection made while filling, so the page starts with nothing
            // selected. This happens before the handler is attached below, so no theme is loaded
            // here.
            m_lbxSystemThemes.SelectedItem = null;
            m_lbxSystemThemes.SelectedIndexChanged += new System.EventHandler(this.OnSelectedIndexChanged_lbxSystemThemes);
            // 
            // m_lbxUserThemes
            // 
            m_lbxUserThemes.Padding = new System.Windows.Forms.Padding(0);
            m_lbxUserThemes.Margin = new System.Windows.Forms.Padding(halfSpacing, 0, 0, 0);
            m_lbxUserThemes.Dock = System.Windows.Forms.DockStyle.Fill;
            m_lbxUserThemes.TabIndex = 7;
            FillUsrThemesList();
            m_lbxUserThemes.SelectedItem = null;
            m_lbxUserThemes.SelectedIndexChanged += new System.EventHandler(this.OnSelectedIndexChanged_lbxUserThemes);
            // 
            // m_tblThemes
            // 
            m_tblThemes.AutoSize = true;
            m_tblThemes.Padding = new System.Windows.Forms.Padding(0);
            m_tblThemes.Margin = new System.Windows.Forms.Padding(0);
            m_tblThemes.ColumnCount = 2;
            m_tblThemes.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            m_tblThemes.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            m_tblThemes.RowCount = 2;
            m_tblThemes.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 15F));
            m_tblThemes.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 105F));
            m_tblThemes.Controls.Add(this.m_lblSystemThemes, 0, 0);
            m_tblThemes.Controls.Add(this.m_lblUserThemes, 1, 0);
            m_tblThemes.Controls.Add(this.m_lbxSystemThemes, 0, 1);
            m_tblThemes.Controls.Add(this.m_lbxUserThemes, 1, 1);			
            m_tblThemes.Location = new System.Drawing.Point(0, m_txbCurrThemeBase.Bottom + 24);
            m_tblThemes.Name = "tableLayoutPanel1";
            m_tblThemes.Size = new System.Drawing.Size(this.ClientRectangle.Width, 120);
            m_tblThemes.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            m_tblThemes.TabIndex = 3;
            // 
            // m_btnDeleteTheme
            // 
            CXUITheme.StyledElements.SetWinStyle(m_btnDeleteTheme);
            m_btnDeleteTheme.Size = CXSystemDesign.StdDialogButtonSize;
            m_btnDeleteTheme.Text = CXResMan.RM.GetString("dlgPrefThemeBtnDelete"); //"Delete";
            m_btnDeleteTheme.Location = new System.Drawing.Point(this.Width - m_btnDeleteTheme.Width, m_tblThemes.Bottom + 1);
            m_btnDeleteTheme.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            m_btnDeleteTheme.TabIndex = 8;
            // Delete starts disabled. SyncDeleteButton below sets it again from the user list's
            // index.
            m_btnDeleteTheme.Enabled = false;
            m_btnDeleteTheme.Click += new System.EventHandler(this.OnClick_btnDeleteTheme);
            // 
            // PrefPageTheme
            // 
            this.Controls.AddRange(new System.Windows.Forms.Control[] { m_btnDeleteTheme, m_tblThemes, m_btnStoreTheme, m_txbCurrThemeBase, m_lblCurrThemeBase});
            this.ResumeLayout(false);
            this.PerformLayout();
            SyncDeleteButton();

            // The working theme starts with the global instance's state through CopyFrom.
            // Selections and Save then act on this object.
            m_workingTheme = new CXUITheme(true);
            m_workingTheme.CopyFrom(CXUITheme.SInst);

            this.SystemColorsChanged += new EventHandler(OnSystemColorsChanged_System);
        }

        // @see IPreferencesPage
        internal override void CheckValues()
        {
            base.CheckValues();
        }
        
        // @see IPreferencesPage
        internal override void AcceptValues()
        {
        }

        /// <summary>
        /// The standard value is the first system entry, e.g. cx_standard.cth if it exists. With
        /// the gate open, setting the index loads that theme through the system list's handler.
        /// </summary>
        protected override void SetStandardValues()
        {
            if (m_lbxSystemThemes.Items.Count > 0)
            {
                m_lbxSystemThemes.SelectedIndex = 0;
            }
        }

        internal override void CalcLayout()
        {
            int top = CXPaintUtil.GetCenteredAlignedTop(m_txbCurrThemeBase, m_btnStoreTheme);
            m_btnStoreTheme.Top = top;
        }

        /// <summary>
        /// Handles a selection in anActiveLbx. The gate is closed before clearing aPassiveLbx, so
        /// that list's handler returns at once instead of loading. The finally reopens the gate
        /// even if Load throws, and the exception then leaves the event handler. A null selection
        /// does nothing.
        /// </summary>
        private void LoadThemeFileFrom(ListBox anActiveLbx, ListBox aPassiveLbx)
        {
            if (m_doIdxChaEventHndl)
            {
                ThemeFile tf = anActiveLbx.SelectedItem as ThemeFile;
                if (tf != null)
                {
                    try
                    {
                        m_doIdxChaEventHndl = false;
                        aPassiveLbx.SelectedItem = null;
                        m_workingTheme.Load(tf.Path);
                        m_txbCurrThemeBase.Text = m_workingTheme.BaseThemeName;
                        SyncDeleteButton();
                        ResetThemeDepPrefPages();
                    }
                    finally
                    {
                        m_doIdxChaEventHndl = true;
                    }
                }
            }
        }
        private void SyncDeleteButton()
        {
            // Enabled only for index 1 and above, so -1 (no selection) and 0 (the first entry,
            // _current.cth when present) can't be deleted. Example: with "_current", "blue", "red"
            // and "blue" selected, the index is 1 and Delete is enabled.
            m_btnDeleteTheme.Enabled = m_lbxUserThemes.SelectedIndex > 0;
        }

        /// <summary>
        /// Rebuilds the user list and selects the entry whose file name, extension included, equals
        /// aThemeName, e.g. "blue.cth". The gate stays closed throughout, so the reselection
        /// doesn't reload the theme just saved. If nothing matches, the finally leaves the list
        /// without selection.
        /// </summary>
        private void SyncUsrThemesListBox(string aThemeName)
        {
            bool isSelected = false;
            try
            {
                m_doIdxChaEventHndl = false;
                m_lbxUserThemes.Items.Clear();
                FillUsrThemesList();
                foreach (Object item in m_lbxUserThemes.Items)
                {
                    ThemeFile tf = item as ThemeFile;
                    if (tf != null)
                    {
                        try
                        {
                            string currThemeFileName = Path.GetFileName(tf.Path);
                            if (currThemeFileName == aThemeName)
                            {
                                m_lbxUserThemes.SelectedItem = tf;
                                isSelected = true;
                                break;
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
            finally
            {
                if (!isSelected)
                {
                    m_lbxUserThemes.SelectedItem = null;
                }
                m_doIdxChaEventHndl = true;
            }
        }

        /// <summary>
        /// There is no duplicate check, so a page registered twice is reset and accepted twice.
        /// </summary>
        internal void RegisterThemeDep(IThemeDepPrefPage aPrefPage)
        {
            m_themeDepPages.Add(aPrefPage);
        }

        private void ResetThemeDepPrefPages()
        {
            foreach (IThemeDepPrefPage curr in m_themeDepPages)
            {
                curr.ResetForNewTheme();
            }
        }

        /// <summary>
        /// Only dependent pages that are also PreferencesPage instances get AcceptValues; others
        /// are skipped.
        /// </summary>
        private void AcceptThemeValues()
        {
            foreach (IThemeDepPrefPage curr in m_themeDepPages)
            {
                PreferencesPage ppg = curr as PreferencesPage;
                if (ppg != null)
                {
                    ppg.AcceptValues();
                }
            }
        }
        #endregion Methods

        #region Event handling
        /// <summary>
        /// Checks values first, then has the dependent pages accept. A CXStnException from either
        /// step is shown as an input error and stops the remaining pages from accepting. Other
        /// exception types propagate.
        /// </summary>
        protected override void OnClick_btnAccept(object sender, EventArgs e)
	    {
		    try
		    {
                CheckValues();
			    AcceptThemeValues();
		    }
		    catch (CXStnException exc)
		    {
                CXMessageBox.ShowInputErrorMessage(exc);
		    }
	    }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // When the page is hidden, both selections are cleared. LoadThemeFileFrom then finds
            // no selected item and loads nothing. The null checks cover calls made before
            // AddControls created the lists.
            if (m_lbxSystemThemes != null && m_lbxUserThemes != null && !Visible)
            {
                m_lbxSystemThemes.SelectedItem = null;
                m_lbxUserThemes.SelectedItem = null;
                SyncDeleteButton();
            }
        }

        private void OnClick_btnStoreTheme(object sender, EventArgs e)
        {
            using (SaveFileDialog sfd = new SaveFileDialog())
            {
                sfd.AddExtension = true;
                // "cth", the extension without its dot, which is the form DefaultExt uses.
                sfd.DefaultExt = ".cth".Substring(1);
                sfd.InitialDirectory = CXThemeStorage.GetUserThemesDir(true);
                sfd.OverwritePrompt = true;
                string title = CXResMan.RM.GetString("dlgPrefThemeSaveDlgTitle");
                title = String.Format(title, CXWinApplication.CurrentApplication.Name);
                sfd.Title = title;
                sfd.ValidateNames = true;
                sfd.Filter = CXResMan.RM.GetString("dlgPrefThemeSaveDlgFlt");
                DialogResult dlgRes = sfd.ShowDialog(this.FindForm());
                if (dlgRes == DialogResult.OK)
                {
                    FileInfo fi = new FileInfo(sfd.FileName);
                    // Saving under the current-theme file name inside the user themes folder is
                    // refused with an input error. DirectoryName and InitialDirectory are compared
                    // as plain strings.
                    if (fi.DirectoryName == sfd.InitialDirectory && fi.Name == CXThemeStorage.CurrentThemeFileName)
                    {
                        string msg = CXResMan.RM.GetString("dlgPrefThemeSaveErrFName");
                        string hnt = CXResMan.RM.GetString("dlgPrefThemeSaveErrFNameHnt");
                        hnt = String.Format(hnt, fi.Name);
                        CXMessageBox.ShowInputErrorMessage(msg, hnt);
                    }
                    else
                    {
                        // The base name is cleared before saving. For files inside the user themes
                        // folder, InstPath is then set to the new file and EnsureThemeBaseName is
                        // called before the text box shows the name.
                        m_workingTheme.BaseThemeName = null;
                        try
                        {
                            m_workingTheme.Save(fi.FullName);
                            if (fi.DirectoryName == sfd.InitialDirectory)
                            {
                                m_workingTheme.InstPath = fi.FullName;
                                m_workingTheme.EnsureThemeBaseName();
                                SyncUsrThemesListBox(fi.Name);
                                m_txbCurrThemeBase.Text = m_workingTheme.BaseThemeName;
                            }
                            else
                            {
                                // A file saved elsewhere isn't listed, so the user list loses its
                                // selection.
                                m_lbxUserThemes.SelectedItem = null;
                            }
                            SyncDeleteButton();
                        }
                        catch (Exception exc)
                        {
                            // Any failure in Save or in the list refresh is shown as a system
                            // error instead of propagating.
                            CXMessageBox.ShowSysExceptionError(exc);
                        }
                    }
                }
            }
        }

        private void OnClick_btnDeleteTheme(Object sender, EventArgs e)
        {
            string msg = CXResMan.RM.GetString("dlgPrefThemeDelMsg");
            string hnt = CXResMan.RM.GetString("dlgPrefThemeDelMsgHnt");
            CXDialogResult dlgResult = CXMessageBox.ShowMessage(CXIconType.Warning, msg, hnt, CXMessageType.YesNo, null, CXDefaultButton.Btn0);
            if (dlgResult.DlgResult == DialogResult.Yes)
            {
                // The entry is read before the index moves to 0. Setting the index fires the
                // user-list handler with the gate open, so the first entry's theme is loaded and
                // LoadThemeFileFrom disables Delete. Only then is the file deleted and its entry
                // removed. Delete is enabled only for index 1 or more, so tf is never the first
                // entry.
                ThemeFile tf = m_lbxUserThemes.SelectedItem as ThemeFile;
                m_lbxUserThemes.SelectedIndex = 0;
                if (tf != null)
                {
                    File.Delete(tf.Path);
                    m_lbxUserThemes.Items.Remove(tf);
                }
            }
        }

        private void OnSelectedIndexChanged_lbxSystemThemes(object sender, EventArgs e)
        {
            // Each list's handler passes itself as the active list and the other list as the one
            // to clear.
            LoadThemeFileFrom(m_lbxSystemThemes, m_lbxUserThemes);
        }

        private void OnSelectedIndexChanged_lbxUserThemes(object sender, EventArgs e)
        {
            LoadThemeFileFrom(m_lbxUserThemes, m_lbxSystemThemes);
        }

        /// <summary>
        /// Relays system color changes to the clients listening to the working theme.
        /// </summary>
        private void OnSystemColorsChanged_System(object sender, EventArgs e)
        {
            // The working theme is null until AddControls has run.
            if (m_workingTheme != null)
            {
                m_workingTheme.FireColorsChangedEvent();
            }
        }

        #endregion Event handling
    }
}
