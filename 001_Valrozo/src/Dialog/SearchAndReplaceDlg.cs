/*
 * Provides a find-and-replace dialog that works on a CustomRichTextCtl, building its input fields,
 * option group and button row through the base dialog's layout overrides. The match-case,
 * whole-word and direction controls each keep a RichTextBoxFinds flag field, and these are
 * combined into the options passed to every Find call. Find Next, Replace and Replace All all go
 * through DoNextFind, whose search range depends on whether this is the first search since the
 * text or options changed (m_isFirstSearch) and on the selection length captured when that new
 * search began. When no further match is found, DoEndFindHandling either reports the end or, for
 * up or down searches, offers to wrap around. Entered search and replace strings are added to the
 * shared SearchReplacePage history lists that fill the combo box drop-downs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Dialog;
using Valrozo.CYREZA.Dialog.MessageBox;
using Valrozo.CYREZA.Help;
using Valrozo.CYREZA.Theme;

using Valrozo.Ctls.DesPage.Query;
using Valrozo.Main;
using Valrozo.TextEdit.Base;

namespace Valrozo.Dialog
{
    /// <summary>
    /// This the Search&Replace dialog of the application
    /// </summary>
    public class SearchAndReplaceDlg : CXBaseDialog
    {
        #region class constants

        /// <summary>
        /// Width of the left-column controls: the search label and combo, the replace check box and
        /// the replace combo.
        /// </summary>
        private const int STN_VALCTL_WIDTH = 280;
        /// <summary>
        /// Width of the controls placed inside the options group box.
        /// </summary>
        private const int STN_GRPCNT_WIDTH = 180;
        private const int STN_GRPCNT_PAD    = 6;

        #endregion

        #region Class attributes

        /// <summary>
        /// Editor being searched and edited. The constructor rejects null, and L_Dispose sets it
        /// back to null.
        /// </summary>
        private CustomRichTextCtl m_cRichTextCtl;
        /// <summary>
        /// Kept equal to the replace check box state by SyncMode, so it can differ from the mode
        /// passed to the constructor once the user toggles the check box.
        /// </summary>
        private Mode              m_mode;

        private Button m_btnReplace;
        private Button m_btnReplaceAll;
        private Button m_btnFindNext;
        private Button m_btnCancel;

        private Label    m_lblSearchFor;
        private ComboBox m_cbxSearchFor;

        private CheckBox m_chkxReplaceWith;
        private ComboBox m_cbxReplaceWith;

        private GroupBox m_grbOptions;
        private CheckBox m_chkxMatchCase;
        private CheckBox m_chkxWholeWord;
        private Label    m_lblSearchDir;
        private ComboBox m_cbxSearchDir;

        /// <summary>
        /// Combined flags passed to Find. SetSearchOptions rebuilds it from the three fields below,
        /// which start as RichTextBoxFinds.None.
        /// </summary>
        private RichTextBoxFinds m_searchOptions;

        private RichTextBoxFinds m_matchCaseChecked;
        private RichTextBoxFinds m_wholeWordChecked;
        private RichTextBoxFinds m_reverseChecked;

        /// <summary>
        /// True when the next DoNextFind starts a new search from the caret or the document edges,
        /// rather than continuing after or before the current match.
        /// </summary>
        private bool m_isFirstSearch;
        /// <summary>
        /// Set on each edit of the combo text and cleared by SaveTextItems, so an unedited
        /// prefilled history entry is not added to the list again.
        /// </summary>
        private bool m_searchTextChanged;
        private bool m_replaceTextChanged;

        private int m_initialSelectionLength; // stores the length of the selection when the dlg was opened

        #endregion

        #region Constructor/Destructor

        /// <summary>
        /// Opens a fixed dialog with no coordinate parameter for the given editor and starting
        /// mode.
        /// </summary>
        public SearchAndReplaceDlg(CustomRichTextCtl aCRichTextCtl, Mode aMode) : this( true, null, aCRichTextCtl, aMode ) { }

        public SearchAndReplaceDlg(bool isFixedDlg, object aCoordParam, CustomRichTextCtl aCRichTextCtl, Mode aMode) : base( isFixedDlg, aCoordParam )
        {
            // The null check runs after the base constructor, so any base-class work has already
            // happened when the exception is thrown.
            if ( aCRichTextCtl == null )
            {
                throw new ArgumentNullException( "CRichTextCtl" );
            }

            this.m_cRichTextCtl      = aCRichTextCtl;
            this.m_mode              = aMode;

            // -1 means no selection length has been captured yet. InitNewSearch fills it in and
            // DoNextFind clears it again.
            this.m_initialSelectionLength = -1;

            this.InitializeComponent( aCoordParam );
            this.L_Init();
        }

        protected override void Dispose(bool disposing)
        {
            if ( disposing )
            {
                if ( this.components != null )
                {
                    this.components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Guarded by L_Disposed so a second call does nothing. It detaches every handler attached
        /// in AddMaskControls and AddBottomControls and drops the editor reference.
        /// </summary>
        public override void L_Dispose()
        {
            if ( !this.L_Disposed )
            {
                this.m_cRichTextCtl = null;

                this.m_btnReplace.Click              -= new EventHandler( this.OnClick_btnRepl );
                this.m_btnReplaceAll.Click           -= new EventHandler( this.OnClick_btnReplAll );
                this.m_chkxReplaceWith.CheckedChanged-= new EventHandler( this.OnCheckedChanged_chkxReplaceWith );
                this.m_chkxMatchCase.CheckedChanged  -= new EventHandler( this.OnCheckedChanged_chkxMatchCase );
                this.m_chkxWholeWord.CheckedChanged  -= new EventHandler( this.OnCheckedChanged_chkxWholeWord );
                this.m_cbxSearchDir.SelectedIndexChanged-= new EventHandler( this.OnSelectedIndexChanged_cbxSearchDir );
                this.m_btnFindNext.Click             -= new EventHandler( this.OnClick_btnFindNext );
                this.m_cbxSearchFor.DropDown         -= new EventHandler( this.OnDropDown_cbxSearchFor );
                this.m_cbxSearchFor.TextChanged      -= new EventHandler( this.OnTextChanged_cbxSearchFor );
                this.m_cbxReplaceWith.DropDown       -= new EventHandler( this.OnDropDown_cbxReplaceWith );
                this.m_cbxReplaceWith.TextChanged    -= new EventHandler( this.OnTextChanged_cbxReplaceWith );

                base.L_Dispose();
            }
        }

        #endregion

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;

        private void InitializeComponent(object aCoordParam)
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Reads controls created by AddMaskControls and AddBottomControls, so those must already
        /// have run by the time the constructor calls it.
        /// </summary>
        private void L_Init()
        {
            this.Font = CXUITheme.Fonts.StandardDialogFont;
            this.Text = CXResMan.RM.GetString( "dlgSrchRplTitle" );

            // If the value changes, this raises CheckedChanged and so calls SyncMode. The explicit
            // call below also covers Search mode, where the check box stays unchecked and no event
            // fires.
            this.m_chkxReplaceWith.Checked = ( this.m_mode == Mode.Replace );

            this.SyncMode();
            // All three flag fields are still None at this point, which matches the unchecked
            // boxes and the whole-document direction at index 0.
            this.SetSearchOptions();
        }

        /// <summary>
        /// Starts a new search: the next DoNextFind uses first-search ranges. The selection is
        /// captured only once per search, so further keystrokes do not overwrite it with the
        /// already collapsed length of 0.
        /// </summary>
        private void InitNewSearch()
        {
            if ( this.m_initialSelectionLength < 0 )
            {
                this.m_initialSelectionLength = this.m_cRichTextCtl.SelectionLength;
                // Collapses the selection to a caret at its start. A forward first search then
                // includes the selected text, and a backward one uses the saved length to reach
                // its end.
                this.m_cRichTextCtl.SelectionLength = 0;
            }

            this.m_isFirstSearch    = true;
        }

        protected override String GetHintText()
        {
            return CXResMan.RM.GetString("hnmSearchReplDlg");
        }

        protected override Size GetMaskSize()
        {
            return new Size ( 488, 109 );
        }

        /// <summary>
        /// Lays out the left column top to bottom with a running y coordinate, then places the
        /// options group to the right of the search combo with its own coordinates starting near
        /// its top.
        /// </summary>
        protected override void AddMaskControls( object aCoordParam )
        {
            this.m_lblSearchFor   = new Label();
            this.m_cbxSearchFor   = new ComboBox();

            this.m_chkxReplaceWith= new CheckBox();
            this.m_cbxReplaceWith = new ComboBox();

            this.m_grbOptions     = new GroupBox();
            this.m_chkxMatchCase  = new CheckBox ();
            this.m_chkxWholeWord  = new CheckBox ();
            this.m_lblSearchDir   = new Label    ();
            this.m_cbxSearchDir   = new ComboBox ();

            int anYCoord = 0;

            // Search for Label
            this.m_lblSearchFor.Location = new Point ( 0, anYCoord );
            this.m_lblSearchFor.Text     = CXResMan.RM.GetString( "dlgSrchRplSearFor" );
            this.m_lblSearchFor.Name     = "lblSearchFor";
            this.m_lblSearchFor.Size     = new Size( SearchAndReplaceDlg.STN_VALCTL_WIDTH, 13 );
            this.m_lblSearchFor.TabIndex = 0;

            // Search for Textbox
            anYCoord += this.m_lblSearchFor.Height + 3;

            this.m_cbxSearchFor.FormattingEnabled = true;
            this.m_cbxSearchFor.Location          = new Point ( 0, anYCoord );
            this.m_cbxSearchFor.Name              = "cbxSearchFor";
            this.m_cbxSearchFor.Size              = new Size( SearchAndReplaceDlg.STN_VALCTL_WIDTH, 21 );
            this.m_cbxSearchFor.TabIndex          = 1;
            this.m_cbxSearchFor.MaxLength         = 100;
            this.m_cbxSearchFor.MaxDropDownItems  = 10;
            // Prefills from the first history entry. This happens before the TextChanged handler
            // is attached below, so neither InitNewSearch nor the changed flag is triggered here;
            // OnLoad starts the search instead.
            if ( SearchReplacePage.SearchItems.Count > 0 )
            {
                this.m_cbxSearchFor.SelectedText      = SearchReplacePage.SearchItems[0];
            }

            this.m_cbxSearchFor.DropDown         += new EventHandler( this.OnDropDown_cbxSearchFor );
            this.m_cbxSearchFor.TextChanged      += new EventHandler( this.OnTextChanged_cbxSearchFor );

            // Replace with Checkbox
            anYCoord += this.m_cbxSearchFor.Height + 25;

            this.m_chkxReplaceWith.Location = new Point ( 0, anYCoord );
            this.m_chkxReplaceWith.Text     = CXResMan.RM.GetString( "dlgSrchRplReplWith" );
            this.m_chkxReplaceWith.Name     = "chkxReplaceWith";
            this.m_chkxReplaceWith.Size     = new Size( SearchAndReplaceDlg.STN_VALCTL_WIDTH, 17 );
            this.m_chkxReplaceWith.TabIndex = 2;

            this.m_chkxReplaceWith.CheckedChanged  += new EventHandler( this.OnCheckedChanged_chkxReplaceWith );

            // Replace with Textbox
            anYCoord += this.m_chkxReplaceWith.Height + 3;

            this.m_cbxReplaceWith.FormattingEnabled = true;
            this.m_cbxReplaceWith.Location          = new Point ( 0, anYCoord );
            this.m_cbxReplaceWith.Name              = "cbxReplWith";
            this.m_cbxReplaceWith.Size              = new Size( SearchAndReplaceDlg.STN_VALCTL_WIDTH, 21 );
            this.m_cbxReplaceWith.TabIndex          = 3;
            this.m_cbxReplaceWith.MaxLength         = 100;
            this.m_cbxReplaceWith.MaxDropDownItems  = 10;
            if ( SearchReplacePage.ReplaceItems.Count > 0 )
            {
                this.m_cbxReplaceWith.SelectedText      = SearchReplacePage.ReplaceItems[0];
            }

            this.m_cbxReplaceWith.DropDown       += new EventHandler( this.OnDropDown_cbxReplaceWith );
            this.m_cbxReplaceWith.TextChanged    += new EventHandler( this.OnTextChanged_cbxReplaceWith );

            // Options GroupBox
            this.m_grbOptions.ForeColor            = this.ForeColor;
            this.m_grbOptions.Text                 = CXResMan.RM.GetString( "dlgSrchRplOptions" );
            this.m_grbOptions.TabIndex             = 4;
            this.m_grbOptions.TabStop              = false;
            // Its x position is the search combo's right edge plus StnDlgMargin, so it moves if
            // STN_VALCTL_WIDTH changes.
            this.m_grbOptions.Location             = new Point ( this.m_cbxSearchFor.Right + StnDlgMargin, 0);
            this.m_grbOptions.Controls.AddRange(
                new Control[] {
                    this.m_cbxSearchDir,
                    this.m_lblSearchDir,
                    this.m_chkxMatchCase,
                    this.m_chkxWholeWord
                } );

            // Match Case Checkbox
            anYCoord = 19;

            this.m_chkxMatchCase.Location              = new Point( 6, anYCoord );
            this.m_chkxMatchCase.Text                  = CXResMan.RM.GetString("dlgSrchRplMatchCase");
            this.m_chkxMatchCase.Name                  = "chkxCharCase";
            this.m_chkxMatchCase.Size                  = new Size( SearchAndReplaceDlg.STN_GRPCNT_WIDTH, 17);
            this.m_chkxMatchCase.TabIndex              = 10;
            this.m_chkxMatchCase.UseVisualStyleBackColor = true;

            this.m_chkxMatchCase.CheckedChanged       += new EventHandler( this.OnCheckedChanged_chkxMatchCase );

            // Whole Word Checkbox
            anYCoord = this.m_chkxMatchCase.Bottom + 5;
            this.m_chkxWholeWord.Location              = new Point( 6, anYCoord );
            this.m_chkxWholeWord.Text                  = CXResMan.RM.GetString("dlgSrchRplWholeWord");
            this.m_chkxWholeWord.Name                  = "chkxWholeWord";
            this.m_chkxWholeWord.Size                  = new Size( SearchAndReplaceDlg.STN_GRPCNT_WIDTH, 17);
            this.m_chkxWholeWord.TabIndex              = 11;
            this.m_chkxWholeWord.UseVisualStyleBackColor = true;

            this.m_chkxWholeWord.CheckedChanged       += new EventHandler( this.OnCheckedChanged_chkxWholeWord );

            // Search Direction Label
            anYCoord = this.m_chkxWholeWord.Bottom + StnBtnSpacing;
            this.m_lblSearchDir.Location               = new Point ( 6, anYCoord );
            this.m_lblSearchDir.Text                   = CXResMan.RM.GetString("dlgSrchRplSearDirLbl");
            this.m_lblSearchDir.Name                   = "lblSearchDir";
            this.m_lblSearchDir.Size                   = new Size( SearchAndReplaceDlg.STN_GRPCNT_WIDTH, 13);
            this.m_lblSearchDir.TabIndex               = 12;

            // Search Direction CheckBox
            anYCoord = this.m_lblSearchDir.Bottom + 3;
            this.m_cbxSearchDir.FormattingEnabled      = true;
            this.m_cbxSearchDir.DropDownStyle          = ComboBoxStyle.DropDownList;
            this.m_cbxSearchDir.Location               = new Point( 6, anYCoord );
            this.m_cbxSearchDir.Name                   = "cbxSearchDir";
            this.m_cbxSearchDir.Size                   = new Size( SearchAndReplaceDlg.STN_GRPCNT_WIDTH, 21);
            this.m_cbxSearchDir.TabIndex               = 13;
            this.m_cbxSearchDir.MaxLength              = 100;
            this.m_cbxSearchDir.MaxDropDownItems       = 10;

            // Item order defines the direction index used everywhere else: 0 is the whole
            // document, 1 is down (forward) and 2 is up (backward).
            this.m_cbxSearchDir.Items.Add( CXResMan.RM.GetString( "dlgSrchRplSearDirWhole" ) );
            this.m_cbxSearchDir.Items.Add( CXResMan.RM.GetString( "dlgSrchRplSearDirDown" ) );
            this.m_cbxSearchDir.Items.Add( CXResMan.RM.GetString( "dlgSrchRplSearDirUp" ) );

            // Set before the handler is attached below, so the initial selection does not run
            // OnSelectedIndexChanged_cbxSearchDir. Its flag field stays None, which matches index
            // 0.
            this.m_cbxSearchDir.SelectedIndex = 0;

            this.m_cbxSearchDir.SelectedIndexChanged += new EventHandler( this.OnSelectedIndexChanged_cbxSearchDir );

            // Height fits the last control in the group plus a bottom padding of 6.
            this.m_grbOptions.Size                     = new Size( 192, m_cbxSearchDir.Bottom + 6 );

            this.MaskControl.Controls.AddRange(
                new Control[] {
                    this.m_grbOptions,
                    this.m_cbxReplaceWith,
                    this.m_chkxReplaceWith,
                    this.m_cbxSearchFor,
                    this.m_lblSearchFor,
                } );
        }

        /// <summary>
        /// Lays out the four buttons in one row, right to left from the mask's right edge. Cancel
        /// is flush with that edge, and each button further left sits one more button width plus
        /// one spacing away, for example Replace at four widths plus three spacings.
        /// </summary>
        protected override void AddBottomControls()
        {
            this.m_btnReplace    = new Button();
            this.m_btnReplaceAll = new Button();
            this.m_btnFindNext   = new Button();
            this.m_btnCancel     = new Button();

            this.BottomControl.Controls.AddRange(
                new Control[] {
                    this.m_btnReplace,
                    this.m_btnReplaceAll,
                    this.m_btnFindNext,
                    this.m_btnCancel } );

            int aXCoord = this.MaskControl.Right - 4 * CXSystemDesign.STN_DLG_BTN_WIDTH - 3 * CXSystemDesign.STN_DLG_BTN_SPACING;
            CXUITheme.StyledElements.SetWinStyle( this.m_btnReplace );
            this.m_btnReplace.Location  = new Point( aXCoord, this.StnDlgMargin );
            this.m_btnReplace.Anchor    = AnchorStyles.Top | AnchorStyles.Right;
            this.m_btnReplace.Name      = "m_btnRepl";
            this.m_btnReplace.Size      = CXSystemDesign.StdDialogButtonSize;
            this.m_btnReplace.TabIndex  = 0;
            this.m_btnReplace.Text      = CXResMan.RM.GetString("dlgSrchRplBtnRpl");
            this.m_btnReplace.Click    += new EventHandler( this.OnClick_btnRepl );

            aXCoord = this.MaskControl.Right - 3 * CXSystemDesign.STN_DLG_BTN_WIDTH - 2 * CXSystemDesign.STN_DLG_BTN_SPACING;
            CXUITheme.StyledElements.SetWinStyle( this.m_btnReplaceAll );
            this.m_btnReplaceAll.Location  = new Point( aXCoord, this.StnDlgMargin );
            this.m_btnReplaceAll.Anchor    = AnchorStyles.Top | AnchorStyles.Right;
            this.m_btnReplaceAll.Name      = "m_btnReplAll";
            this.m_btnReplaceAll.Size      = CXSystemDesign.StdDialogButtonSize;
            this.m_btnReplaceAll.TabIndex  = 1;
            this.m_btnReplaceAll.Text      = CXResMan.RM.GetString("dlgSrchRplBtnRplAll");
            this.m_btnReplaceAll.Click    += new EventHandler( this.OnClick_btnReplAll );

            aXCoord = this.MaskControl.Right - 2 * CXSystemDesign.STN_DLG_BTN_WIDTH - CXSystemDesign.STN_DLG_BTN_SPACING;
            CXUITheme.StyledElements.SetWinStyle( this.m_btnFindNext );
            this.m_btnFindNext.Location  = new Point( aXCoord, this.StnDlgMargin );
            this.m_btnFindNext.Anchor    = AnchorStyles.Top | AnchorStyles.Right;
            this.m_btnFindNext.Name      = "m_btnFindNext";
            this.m_btnFindNext.Size      = CXSystemDesign.StdDialogButtonSize;
            this.m_btnFindNext.TabIndex  = 2;
            this.m_btnFindNext.Text      = CXResMan.RM.GetString("dlgSrchRplBtnFndNxt");
            this.m_btnFindNext.Click    += new EventHandler( this.OnClick_btnFindNext );

            aXCoord = this.MaskControl.Right - CXSystemDesign.STN_DLG_BTN_WIDTH;
            // Cancel has no Click handler; closing rests on this DialogResult and on it also being
            // the CancelButton.
            this.m_btnCancel.DialogResult = DialogResult.Cancel;
            CXUITheme.StyledElements.SetWinStyle( this.m_btnCancel );
            this.m_btnCancel.Location  = new Point( aXCoord, this.StnDlgMargin );
            this.m_btnCancel.Anchor    = AnchorStyles.Top | AnchorStyles.Right;
            this.m_btnCancel.Name      = "m_btnCancel";
            this.m_btnCancel.Size      = CXSystemDesign.StdDialogButtonSize;
            this.m_btnCancel.TabIndex  = 3;
            this.m_btnCancel.Text      = CXResMan.RTM.GetString("dlgBtnCancel");

            // Enter runs Find Next and Escape triggers Cancel.
            this.AcceptButton = this.m_btnFindNext;
            this.CancelButton = this.m_btnCancel;
        }

        /// <summary>
        /// The CRoadX search and replace mode this dlg is running under.
        /// </summary>
        public Mode CurrentMode
        {
            get { return this.m_mode; }
        }

        /// <summary>
        /// If true, the current searching is handled case sensitive. Otherwise its not case sensitive
        /// </summary>
        public bool MatchCase
        {
            get { return this.m_chkxMatchCase.Checked; }
            // Assigning Checked raises CheckedChanged, so setting this property also updates the
            // match-case flag and starts a new search.
            set { if ( this.m_chkxMatchCase.Checked != value ) { this.m_chkxMatchCase.Checked = value; } }
        }

        /// <summary>
        /// If true, the current searching handles the search string as whole word. Otherwise partial matches will also be found.
        /// </summary>
        public bool WholeWord
        {
            get { return this.m_chkxWholeWord.Checked; }
            set { if ( this.m_chkxWholeWord.Checked != value ) { this.m_chkxWholeWord.Checked = value; } }
        }

        /// <summary>
        /// Returns the current search direction. 0===whole document, 1===forward, 2===backward
        /// </summary>
        public int SearchDirection
        {
            get { return this.m_cbxSearchDir.SelectedIndex; }
            // Valid values are 0 to 2, following the item order. A change goes through
            // OnSelectedIndexChanged_cbxSearchDir just as a user selection would.
            set { if ( this.m_cbxSearchDir.SelectedIndex != value ) { this.m_cbxSearchDir.SelectedIndex = value; } }
        }

        /// <summary>
        /// Synchronizes the dialog controls
        /// </summary>
        private void SyncMode()
        {
            // Mode follows the replace check box alone. In Search mode the replace combo and both
            // replace buttons are disabled, leaving Find Next and Cancel usable.
            Mode aRequestedMode = Mode.Search;
            if ( this.m_chkxReplaceWith.Checked )
            {
                aRequestedMode = Mode.Replace;
            }
            this.m_mode = aRequestedMode;

            bool isReplaceMode = ( aRequestedMode == Mode.Replace );
            this.m_cbxReplaceWith.Enabled         = isReplaceMode;
            this.m_btnReplace.Enabled             = isReplaceMode;
            this.m_btnReplaceAll.Enabled          = isReplaceMode;
        }

        /// <summary>
        /// Sets the current search flags
        /// </summary>
        private void SetSearchOptions()
        {
            // The flags are bit values, so OR-ing the three fields gives any mix of MatchCase,
            // WholeWord and Reverse.
            this.m_searchOptions = this.m_matchCaseChecked | this.m_wholeWordChecked | this.m_reverseChecked;
        }

        /// <summary>
        /// The whole-document choice (index 0) also counts as forward; only index 2 searches
        /// backward.
        /// </summary>
        private bool IsSearchDirForward
        {
            get { return this.m_cbxSearchDir.SelectedIndex != 2; }
        }

        private bool IsSearchDirWholeText
        {
            get { return this.m_cbxSearchDir.SelectedIndex == 0; }
        }

        /// <summary>
        /// Works out a [start, end] range from the selection, calls Find, selects the match and
        /// returns its index, or -1 if there is none. Each call ends the first-search state, so
        /// later calls continue from the current match.
        /// </summary>
        private int DoNextFind()
        {
            int out_nFound = -1;

            // get next start index:
            int nStart  = 0;
            int nEnd    = this.m_cRichTextCtl.TextLength;

            // First search: whole-document uses 0 to TextLength. Down starts at the caret. Up ends
            // at the caret plus the selection length captured in InitNewSearch, so a selection of
            // 5 characters at 10 gives the range 0 to 15 and can still match inside it.
            if ( m_isFirstSearch )
            {
                if ( !this.IsSearchDirWholeText )
                {
                    if ( this.IsSearchDirForward )
                    {
                        nStart = this.m_cRichTextCtl.SelectionStart;
                    }
                    else
                    {
                        if ( m_initialSelectionLength >= 0 )
                        {
                            nEnd   = this.m_cRichTextCtl.SelectionStart + this.m_initialSelectionLength;
                        }
                        else
                        {
                            // Used when no length was captured, for example after
                            // DoEndFindHandling moved the caret for a wrap-around.
                            nEnd   = this.m_cRichTextCtl.SelectionStart + this.m_cRichTextCtl.SelectionLength;
                        }
                    }
                }
            }
            else
            {
                if ( this.IsSearchDirForward )
                {
                    // Continuing forward starts just past the current selection. A match at 30
                    // with length 4 gives a start of 34, so the same match is not found again.
                    nStart = this.m_cRichTextCtl.SelectionStart + this.m_cRichTextCtl.SelectionLength;
                }
                else
                {
                    // Continuing backward ends at the start of the current selection, and the
                    // Reverse flag makes Find scan from this end toward the start.
                    nEnd   = this.m_cRichTextCtl.SelectionStart;
                }
            }

            // Find a chunk of text in the RichTextBox
            out_nFound = this.m_cRichTextCtl.Find(
                this.m_cbxSearchFor.Text,
                nStart,
                nEnd,
                this.m_searchOptions);
            // Mono's RichTextBox.Find returns the match without selecting it; Replace and the
            // next search work on the selection, so the match is selected here.
            if ( out_nFound >= 0 ) this.m_cRichTextCtl.Select( out_nFound, this.m_cbxSearchFor.Text.Length );

            // Cleared after every search so the next InitNewSearch captures a fresh selection
            // length.
            m_initialSelectionLength = -1;
            this.m_isFirstSearch      = false;

            return out_nFound;
        }

        /// <summary>
        /// Replaces the current selection in the editor with the replace text and does not check
        /// whether the selection holds a match; callers decide that.
        /// </summary>
        private void DoReplace()
        {
            String aReplaceString = this.m_cbxReplaceWith.Text;
            if ( aReplaceString == null ) { aReplaceString = ""; }
            
            this.m_cRichTextCtl.SelectedText = aReplaceString;
        }

        /// <summary>
        /// Shown by all three action buttons when the search combo is empty, and no search runs.
        /// </summary>
        private void ShowNoSearchStringMsg()
        {
            CXMessageBox.ShowInputErrorMessage(
                CXResMan.RM.GetString( "msgTxtSearchNotExecM" ),
                CXResMan.RM.GetString( "msgTxtSearReplErrEmptySearH" ),
                new CXHelpAttribute( "hdlgTxtSearReplErrEmptySear" ) );
        }

        /// <summary>
        /// Called when a search finds nothing more. anAddMsg, when not null, is appended to the
        /// message text; Replace All passes its replacement count here. wasFullUnsuccesfullSearch
        /// selects the plain not-found message in whole-document mode.
        /// </summary>
        private void DoEndFindHandling( String anAddMsg, bool wasFullUnsuccesfullSearch )
        {
            if ( this.IsSearchDirWholeText )
            {
                // A failed first search in whole-document mode covered the entire text, so nothing
                // was found at all. Otherwise at least one match was visited or replaced before
                // the end was reached.
                if ( wasFullUnsuccesfullSearch )
                {
                    CXMessageBox.ShowMessage(
                                CXResMan.RM.GetString( "msgTxtSearchProcEnded" ),
                                CXResMan.RM.GetString( "msgTxtSearchItemNotFound" ) );
                }
                else
                {
                    String aMsgTxt = CXResMan.RM.GetString( "msgTxtSearchProcEndedH" );
                    if ( anAddMsg != null ) { aMsgTxt = aMsgTxt + " " + anAddMsg; }
                    CXMessageBox.ShowMessage(
                                CXResMan.RM.GetString( "msgTxtSearchProcEnded" ),
                                aMsgTxt );
                }
            }
            else
            {
                String aMsgTitleTxt = null;
                String aMsgTxt      = null;
                if ( this.IsSearchDirForward )
                {
                    aMsgTitleTxt = CXResMan.RM.GetString( "msgTxtSearchProcFromStart" );
                    aMsgTxt      = CXResMan.RM.GetString( "msgTxtSearchProcFromStartH" );
                }
                else
                {
                    aMsgTitleTxt = CXResMan.RM.GetString( "msgTxtSearchProcFromEnd" );
                    aMsgTxt      = CXResMan.RM.GetString( "msgTxtSearchProcFromEndH" );
                }
                if ( anAddMsg != null ) { aMsgTxt = aMsgTxt + " " + anAddMsg; }

                // For down or up searches the user is asked whether to continue from the other end
                // of the text.
                CXDialogResult aResult = CXMessageBox.ShowMessage( CXIconType.None, aMsgTitleTxt, aMsgTxt, CXMessageType.YesNo, null );
                if ( aResult.DlgResult == DialogResult.Yes )
                {
                    // Restarts as a first search with the caret at 0 for forward or at TextLength
                    // for backward. This makes the next range cover the whole text: 0 to
                    // TextLength.
                    this.m_isFirstSearch = true;
                    this.m_cRichTextCtl.SelectionLength = 0;
                    if ( this.IsSearchDirForward )
                    {
                        this.m_cRichTextCtl.SelectionStart = 0;
                    }
                    else
                    {
                        this.m_cRichTextCtl.SelectionStart = this.m_cRichTextCtl.TextLength;
                    }
                    // Only one find runs here: it selects the next match and does not restart the
                    // Replace All loop.
                    if ( this.DoNextFind() < 0 )
                    {
                        CXMessageBox.ShowMessage(
                                CXResMan.RM.GetString( "msgTxtSearchProcEnded" ),
                                CXResMan.RM.GetString( "msgTxtSearchItemNotFound" ) );
                    }
                }
            }
        }

        /// <summary>
        /// Adds the current texts to the shared history lists only if they were edited since the
        /// last save, then clears the flags. Find Next passes false, so the replace text is saved
        /// only by the replace buttons.
        /// </summary>
        private void SaveTextItems( bool saveReplaceItem )
        {
            if ( this.m_searchTextChanged )
            {
                SearchReplacePage.AddItemToList( this.m_cbxSearchFor.Text, SearchReplacePage.SearchItems );
                this.m_searchTextChanged = false;
            }

            if ( saveReplaceItem && this.m_replaceTextChanged )
            {
                SearchReplacePage.AddItemToList( this.m_cbxReplaceWith.Text, SearchReplacePage.ReplaceItems );
                this.m_replaceTextChanged = false;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Puts focus in the search combo. A prefilled search text starts a new search here,
        /// because its assignment did not go through the TextChanged handler.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.m_cbxSearchFor.Select();

            if ( !String.IsNullOrEmpty( this.m_cbxSearchFor.Text ) )
            {
                this.InitNewSearch();
            }
        }

        protected override void OnForeColorChanged(EventArgs e)
        {
            base.OnForeColorChanged(e);
            // The group box is null until AddMaskControls has created it, so a color change before
            // then is skipped.
            if ( this.m_grbOptions != null )
            {
                this.m_grbOptions.ForeColor = this.ForeColor;
            }
        }

        /// <summary>
        /// Any edit of the search text restarts the search from the caret and marks the text for
        /// saving to history.
        /// </summary>
        private void OnTextChanged_cbxSearchFor(Object sender, EventArgs e)
        {
            this.InitNewSearch();
            this.m_searchTextChanged = true;
        }

        private void OnTextChanged_cbxReplaceWith(Object sender, EventArgs e)
        {
            this.m_replaceTextChanged = true;
        }

        /// <summary>
        /// Toggling the replace option only switches the mode and enables or disables the controls.
        /// It does not restart the search.
        /// </summary>
        private void OnCheckedChanged_chkxReplaceWith(Object sender, EventArgs e)
        {
            this.SyncMode();
        }

        /// <summary>
        /// Changing the option affects which matches exist, so the search restarts from the caret
        /// before the flags are rebuilt.
        /// </summary>
        private void OnCheckedChanged_chkxMatchCase(Object sender, EventArgs e)
        {
            if ( this.m_chkxMatchCase.Checked )
            {
                this.m_matchCaseChecked = RichTextBoxFinds.MatchCase;
            }
            else
            {
                this.m_matchCaseChecked = RichTextBoxFinds.None;
            }

            this.InitNewSearch();
            this.SetSearchOptions();
        }

        private void OnCheckedChanged_chkxWholeWord(Object sender, EventArgs e)
        {
            if ( this.m_chkxWholeWord.Checked )
            {
                this.m_wholeWordChecked = RichTextBoxFinds.WholeWord;
            }
            else
            {
                this.m_wholeWordChecked = RichTextBoxFinds.None;
            }

            this.InitNewSearch();
            this.SetSearchOptions();
        }

        /// <summary>
        /// Up sets Reverse. Down and whole-document clear it, but only whole-document forces a new
        /// first search; switching to down continues from the current match.
        /// </summary>
        private void OnSelectedIndexChanged_cbxSearchDir(Object sender, EventArgs e)
        {
            if ( !this.IsSearchDirForward )
            {
                this.m_reverseChecked = RichTextBoxFinds.Reverse;
            }
            else
            {
                this.m_reverseChecked = RichTextBoxFinds.None;

                if ( this.IsSearchDirWholeText ) 
                {
                    this.m_isFirstSearch = true;
                }
            }

            this.SetSearchOptions();
        }

        /// <summary>
        /// Fills the drop-down list from the shared search history each time it opens, so entries
        /// saved since the last opening are shown.
        /// </summary>
        private void OnDropDown_cbxSearchFor(Object sender, EventArgs e)
        {
            SearchReplacePage.InitCboBoxItemList( this.m_cbxSearchFor, SearchReplacePage.SearchItems ); 
        }

        private void OnDropDown_cbxReplaceWith(Object sender, EventArgs e)
        {
            SearchReplacePage.InitCboBoxItemList( this.m_cbxReplaceWith, SearchReplacePage.ReplaceItems ); 
        }

        /// <summary>
        /// wasFullUnsuccesfullSearch is read before DoNextFind because that call clears
        /// m_isFirstSearch. It tells DoEndFindHandling whether the failed search was the first one.
        /// </summary>
        private void OnClick_btnFindNext( object sender, EventArgs e )
        {
            if ( String.IsNullOrEmpty( this.m_cbxSearchFor.Text ) )
            {
                this.ShowNoSearchStringMsg();
            }
            else
            {
                this.SaveTextItems( false );
                bool wasFullUnsuccesfullSearch = this.m_isFirstSearch;

                if ( this.DoNextFind() < 0 )
                {
                    this.DoEndFindHandling( null, wasFullUnsuccesfullSearch );
                }
            }
        }

        private void OnClick_btnRepl( object sender, EventArgs e )
        {
            if ( String.IsNullOrEmpty( this.m_cbxSearchFor.Text ) )
            {
                this.ShowNoSearchStringMsg();
            }
            else
            {
                this.SaveTextItems( true );
                // Read before the replacement and the search for the same reason as in Find Next.
                bool wasFullUnsuccesfullSearch = this.m_isFirstSearch;

                // The selection is replaced only if it holds the search text, compared with case
                // only when match case is on. If the user moved the selection elsewhere, Replace
                // acts as Find Next.
                if ( String.Equals( this.m_cRichTextCtl.SelectedText, this.m_cbxSearchFor.Text,
                        this.m_chkxMatchCase.Checked ? StringComparison.Ordinal : StringComparison.CurrentCultureIgnoreCase ) )
                {
                    this.DoReplace();
                    // A replacement happened, so a following failed search means the end was
                    // reached, not that nothing was found.
                    wasFullUnsuccesfullSearch = false;
                }
                if ( this.DoNextFind() < 0 )
                {
                    this.DoEndFindHandling( null, wasFullUnsuccesfullSearch );
                }
            }
        }

        /// <summary>
        /// Replaces every match in the chosen direction and then reports the count. All
        /// replacements happen between the StartRecording and StopRecording calls on the current
        /// project's MementoHolder.
        /// </summary>
        private void OnClick_btnReplAll( object sender, EventArgs e )
        {
            if ( String.IsNullOrEmpty( this.m_cbxSearchFor.Text ) )
            {
                this.ShowNoSearchStringMsg();
            }
            else
            {
                this.SaveTextItems( true );

                // correct start position for some cases
                ProjHandler.Inst.CurrentProject.MementoHolder.StartRecording( this );
                // Whole-document always restarts at 0, whatever the current selection.
                if ( this.IsSearchDirWholeText )
                {
                    this.m_isFirstSearch = true;
                }
                else
                {
                    // Collapses a selection so it is included in the range whether or not this is
                    // a first search. Forward keeps the caret at the selection start, so the
                    // continuing range starts there too. Backward moves the caret to the selection
                    // end, so the continuing range ends after the selected text.
                    if ( this.m_cRichTextCtl.SelectionLength > 0 )
                    {
                        if ( this.IsSearchDirForward )
                        {
                            this.m_cRichTextCtl.SelectionLength = 0;
                        }
                        else
                        {
                            int aSelLen = this.m_cRichTextCtl.SelectionLength;
                            this.m_cRichTextCtl.SelectionLength = 0;
                            this.m_cRichTextCtl.SelectionStart = this.m_cRichTextCtl.SelectionStart + aSelLen;
                        }
                    }
                }

                int aNoOfOccurance = 0;
                int aFound;
                // Each found match is selected by DoNextFind and then replaced. A forward search
                // continues from the selection as the control leaves it after the insertion, and a
                // backward search continues from the match start set below.
                while ( ( aFound = this.DoNextFind() ) >= 0 )
                {
                    this.DoReplace();
                    // Backward searching continues before the inserted text.
                    if ( !this.IsSearchDirForward ) { this.m_cRichTextCtl.SelectionStart = aFound; }
                    aNoOfOccurance++;
                }
                ProjHandler.Inst.CurrentProject.MementoHolder.StopRecording( this );

                string anAddMsg = CXResMan.RM.GetString( "msgTxtSearchReplCnt" );
                // The resource text is a format string that receives the number of replacements as
                // its first argument.
                anAddMsg = String.Format( anAddMsg, aNoOfOccurance );

                // A whole-document run that replaced nothing shows the not-found message.
                // Otherwise the end message includes the count, and for up or down searches the
                // user is offered a wrap-around.
                this.DoEndFindHandling( anAddMsg, ( this.IsSearchDirWholeText && aNoOfOccurance == 0 ) );
            }
        }

        #endregion

        #region inner types
        /// <summary>
        /// Defines the different modes the Seach and Replace tool can run in
        /// </summary>
        public enum Mode
        {
            /// <summary>The search only mode (only the Find Next button is active)</summary>
            Search,
            /// <summary>The replace mode (all buttons instantly become active</summary>
            Replace
        }
        #endregion
    }
}
