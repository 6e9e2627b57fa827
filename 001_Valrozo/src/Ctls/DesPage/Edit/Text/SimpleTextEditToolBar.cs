/*
 * Extends the general text-editing toolbar with font family and size, bold, italic and underline,
 * left, center and right alignment, bullet, and marker and font colour commands, and keeps them in
 * step with the active simple text page. GetCommands creates the commands and fills the fields
 * that L_Init, synchronizeWith and the two enable helpers later read. On each synchronizeWith call
 * the toolbar reads the page's selection font, text formats, alignment and bullet state, and
 * disables and clears commands when the page is read-only or has no selection font. While either
 * font combo box has focus, the toolbar is registered with the project handler as the active text
 * editor, and its ICXTextEditor members report no pending changes and unconditional success.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Ctls;
using Valrozo.CYREZA.Ctls.TextEdit;
using Valrozo.CYREZA.Help;
using Valrozo.Main;
using Valrozo.Ctls.DesPage.Cmd;
using Valrozo.Ctls.DesPage.Edit.Text.Cmd;

namespace Valrozo.Ctls.DesPage.Edit.Text
{
    public class SimpleTextEditToolBar : GenTextEditToolBar, ICXTextEditor
    {
        /// <summary>
        /// Carries this toolbar's own help key; setHelp passes the field by name, and the
        /// assignment and never-taken conditional in L_Init are its only uses in code.
        /// </summary>
        [CXHelp("hfTWinSimpleTextEditTb")]
        private bool bHelpDummy;

        // commands
        private FontFamilyCmd m_fntFamilyCmd;
        private FontSizeCmd m_fntSizeCmd;
        private Cmd.SimpleTextFormatCmd m_fntStyleBoldCmd;
        private Cmd.SimpleTextFormatCmd m_fntStyleItalicCmd;
        private Cmd.SimpleTextFormatCmd m_fntStyleUlineCmd;
        private Cmd.SimpleTextFormatCmd m_txtAlignLeftCmd;
        private Cmd.SimpleTextFormatCmd m_txtAlignCenterCmd;
        private Cmd.SimpleTextFormatCmd m_txtAlignRightCmd;
        private Cmd.SimpleTextFormatCmd m_txtBulletCmd;
        private MarkColorChoiceCmd m_txtMarkerColorCmd;
        private FontColorChoiceCmd m_txtFontColorCmd;
        
        /// <summary>
        /// Designer container, created by InitializeComponent and disposed in Dispose only when
        /// disposing is true.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        #region CONSTRUCTION / DESTRUCTION
        /// <summary>
        /// Only constructor needed.
        /// </summary>
        public SimpleTextEditToolBar(Ctls.TWin.Design aDesWin) : 
            base(aDesWin)
        {
            InitializeComponent();
            L_Init();
        }

        /// <summary>
        /// Clean up class instance.
        /// </summary>
        /// <param name="disposing">Indicating, whether components are already 
        /// disposed</param>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Necessary for designer.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        /// <summary>
        /// Generic and common initializer.
        /// </summary>
        private void L_Init()
        {
            bHelpDummy = false;
            if (bHelpDummy) CXWAUtil.L_Ignore(null);

            // m_fntFamilyCmd and m_fntSizeCmd are assigned only in GetCommands, so GetCommands
            // must already have run by the time the constructor reaches L_Init, or these lines
            // dereference null. Both combo boxes share the same pair of focus handlers.
            m_fntFamilyCmd.TSComboBox.GotFocus += 
                new EventHandler(OnGotFocus_tsComboBox);
            m_fntFamilyCmd.TSComboBox.LostFocus += 
                new EventHandler(OnLostFocus_tsComboBox);
            m_fntSizeCmd.TSComboBox.GotFocus += 
                new EventHandler(OnGotFocus_tsComboBox);
            m_fntSizeCmd.TSComboBox.LostFocus += 
                new EventHandler(OnLostFocus_tsComboBox);
        }
        #endregion
        #region ICXTEXTEDITOR INTERFACE IMPLEMENTATION
        /// <summary>
        /// Indicating, whether there are pending changes, which are not applied
        /// yet.
        /// </summary>
        public bool HasPendingChanges
        {
            // Reports no pending changes in every case; nothing in this toolbar buffers input.
            get { return false; }
        }
        
        /// <summary>
        /// Checks, whether the input is valid.
        /// </summary>
        /// <returns>True for valid input, false otherwise.</returns>
        public bool IsValidInput()
        {
            // Validation and StopEditing succeed unconditionally, so a caller asking this toolbar
            // to validate or stop editing gets success every time.
            return true;
        }
        /// <summary>
        /// Tells editor to stop editing, performs necessary tasks.
        /// </summary>
        /// <returns>Indicating, whether editor has stoped correctly. False
        /// indicates, that an error occurred during stop sequence, e.g. wrong
        /// input data.</returns>
        public bool StopEditing()
        { 
            return true;
        }
    
        /// <summary>
        /// Tells editor to cancel editing.
        /// </summary>
        public void CancelEditing() {}
        #endregion
        #region OVERRIDABLE INTERFACE IMPLEMENTATION
        /// <summary>
        /// Gets the commands which are to put into the toolbar.
        /// </summary>
        /// <returns>Returns all commands put into toolbar.</returns>
        protected override CXCommandGroup GetCommands()
        {
            // The outer group collects the base class's group and five sub-groups; commands in one
            // sub-group share a ToolbarGroupName, e.g. all three font style commands use
            // cmdGrpDesWinTxtEdFntSt.
            CXCommandGroup retCmds = 
                new CXCommandGroup("SimpleTextEditGroup", false, false);
            #region FONT CHANGE RELATED COMMANDS
            m_fntFamilyCmd = 
                new FontFamilyCmd(DesignWindow);
            m_fntFamilyCmd.ToolbarGroupName = 
                "cmdGrpDesWinTxtEdFntFam";
            m_fntSizeCmd = 
                new FontSizeCmd(DesignWindow);
            m_fntSizeCmd.ToolbarGroupName = 
                "cmdGrpDesWinTxtEdFntSz";
            CXCommandGroup fntFamSzCmds = 
                new CXCommandGroup("FntGrp", false, false);
            fntFamSzCmds.add(m_fntFamilyCmd);
            fntFamSzCmds.add(m_fntSizeCmd);
            m_fntStyleBoldCmd =
                new SimpleTextFormatCmd(DesignWindow, 
                    SimpleTextFormatType.Bold);
            m_fntStyleBoldCmd.ToolbarGroupName = 
                "cmdGrpDesWinTxtEdFntSt";
            m_fntStyleItalicCmd =
                new SimpleTextFormatCmd(DesignWindow, 
                    SimpleTextFormatType.Italic);
            m_fntStyleItalicCmd.ToolbarGroupName = 
                "cmdGrpDesWinTxtEdFntSt";
            m_fntStyleUlineCmd =
                new SimpleTextFormatCmd(DesignWindow, 
                    SimpleTextFormatType.Underline);
            m_fntStyleUlineCmd.ToolbarGroupName = 
                "cmdGrpDesWinTxtEdFntSt";
            CXCommandGroup fntStyleCmds = 
                new CXCommandGroup("FntStyleGrp", false, 
                    false);
            fntStyleCmds.add(m_fntStyleBoldCmd);
            fntStyleCmds.add(m_fntStyleItalicCmd);
            fntStyleCmds.add(m_fntStyleUlineCmd);
            #endregion
            #region TEXT PARAGRAPH FORMAT RELATED COMMANDS
            m_txtAlignLeftCmd =
                new SimpleTextFormatCmd(DesignWindow, 
                    SimpleTextFormatType.LeftAlign);
            m_txtAlignLeftCmd.ToolbarGroupName = 
                "cmdGrpDesWinTxtEdAlign";
            m_txtAlignCenterCmd =
                new SimpleTextFormatCmd(DesignWindow, 
                    SimpleTextFormatType.CenterAlign);
            m_txtAlignCenterCmd.ToolbarGroupName = 
                "cmdGrpDesWinTxtEdAlign";
            m_txtAlignRightCmd =
                new SimpleTextFormatCmd(DesignWindow, 
                    SimpleTextFormatType.RightAlign);
            m_txtAlignRightCmd.ToolbarGroupName = 
                "cmdGrpDesWinTxtEdAlign";
            // TxtAlignGrp is the only group here built with true as its third argument;
            // synchronizeWith marks its members through ParentGroup.check instead of setting
            // Checked directly.
            CXCommandGroup txtAlignCmds = 
                new CXCommandGroup("TxtAlignGrp", false, true);
            txtAlignCmds.add(m_txtAlignLeftCmd);
            txtAlignCmds.add(m_txtAlignCenterCmd);
            txtAlignCmds.add(m_txtAlignRightCmd);

            m_txtBulletCmd = 
                new SimpleTextFormatCmd(DesignWindow, 
                    SimpleTextFormatType.Bullet);
            m_txtBulletCmd.ToolbarGroupName = 
                "cmdGrpDesWinTxtEdEnum";
            CXCommandGroup txtDFmtCmds = 
                new CXCommandGroup("DivFmtGrp", false, 
                    false);
            txtDFmtCmds.add(m_txtBulletCmd);
            #endregion
            #region TEXT COLOR LAYOUT RELATED COMMANDS
            m_txtMarkerColorCmd = 
                new MarkColorChoiceCmd(DesignWindow);
            m_txtMarkerColorCmd.ToolbarGroupName = 
                "cmdGrpDesWinTxtEdColor";

            m_txtFontColorCmd = new FontColorChoiceCmd(DesignWindow);
            m_txtFontColorCmd.ToolbarGroupName = 
                "cmdGrpDesWinTxtEdColor";

            CXCommandGroup txtColorCmds = 
                new CXCommandGroup("ColorFmtGrp", false, 
                    false);
            txtColorCmds.add(m_txtMarkerColorCmd);
            txtColorCmds.add(m_txtFontColorCmd);
            #endregion
            // Adding order sets the group order: the search/replace group from the base
            // GetCommands first, then font family and size, font style, alignment, bullet and
            // colours.
            retCmds.add(base.GetCommands());
            retCmds.add(fntFamSzCmds);
            retCmds.add(fntStyleCmds);
            retCmds.add(txtAlignCmds);
            retCmds.add(txtDFmtCmds);
            retCmds.add(txtColorCmds);

            return retCmds;
        }

        /// <summary>
        /// Sets the help for the widget.
        /// </summary>
        protected override void setHelp()
        {
            // The runtime type and the field name passed here identify this class's bHelpDummy
            // field, which carries the simple text-edit help key rather than the one on the base
            // toolbar's field.
            CXWinApplication.CurrentApplication.HelpManager.setFieldHelp
                (this.GetType(), "bHelpDummy");
        }

        /// <summary>
        /// Called when page has been activated, updates toolbar.
        /// </summary>
        /// <param name="aDesPage">The actual design page.</param>
        /// <see>Valrozo.Ctls.DesPage.IDesPageSynchronizeable</see>
        public override void synchronizeWith(GenDesPage aDesPage)
        {
            // Base synchronisation runs first; everything below applies only when the page is a
            // SimpleTextEditPage, so any other page leaves these commands in whatever state they
            // had.
            base.synchronizeWith (aDesPage);

            SimpleTextEditPage txtPage = aDesPage as SimpleTextEditPage;
            if (txtPage != null)
            {
                // font commands
                Font currFont = txtPage.GetCurrentSelectionFont();
                // A missing selection font or a read-only control disables and clears the five
                // font commands; e.g. a read-only page with a selection font still shows no family
                // and size 0.
                if (currFont == null || 
                    txtPage.TextEditingControl.ReadOnly) 
                    SetEnabledStatusFontDepCmds(false);
                else
                {
                    SetEnabledStatusFontDepCmds(true);
                
                    // Family and size come from the selection font, while the three style states
                    // are asked of the page one by one.
                    m_fntFamilyCmd.FontFamily = currFont.FontFamily;
                    m_fntSizeCmd.FontSize = currFont.Size;
                    m_fntStyleBoldCmd.Checked = txtPage.GetCurrentTextFormat(
                        SimpleTextFormatType.Bold);
                    m_fntStyleItalicCmd.Checked = txtPage.GetCurrentTextFormat(
                        SimpleTextFormatType.Italic);
                    m_fntStyleUlineCmd.Checked = txtPage.GetCurrentTextFormat(
                        SimpleTextFormatType.Underline);
                }

                // div format commands
                if (txtPage.TextEditingControl.ReadOnly)
                    SetEnabledStatusFontIndepCmds(false);
                else
                {
                    // Alignment, bullet and both colour commands depend only on the read-only
                    // flag, not on whether a selection font exists.
                    SetEnabledStatusFontIndepCmds(true);

                    // Each case checks the matching command through its parent group; a value
                    // matching none of the three cases leaves the alignment check state as it was.
                    switch (txtPage.GetCurrentHorizontalAlign())
                    {
                        case HorizontalAlignment.Left:
                            m_txtAlignLeftCmd.ParentGroup.check(
                                m_txtAlignLeftCmd);
                            break;
                        case HorizontalAlignment.Center:
                            m_txtAlignCenterCmd.ParentGroup.check(
                                m_txtAlignCenterCmd);
                            break;
                        case HorizontalAlignment.Right:
                            m_txtAlignRightCmd.ParentGroup.check(
                                m_txtAlignRightCmd);
                            break;
                    }
                    m_txtBulletCmd.Checked = txtPage.GetCurrentBulletState();
                }
            }
        }

        /// <summary>
        /// Disabling first clears the shown values (null family, size 0, no style checks) so a
        /// disabled toolbar shows nothing left over from an earlier selection; enabling keeps the
        /// values, which synchronizeWith sets right after.
        /// </summary>
        private void SetEnabledStatusFontDepCmds(bool enabled)
        {
            if (!enabled)
            {
                m_fntFamilyCmd.FontFamily = null;
                m_fntSizeCmd.FontSize = 0;
                m_fntStyleBoldCmd.Checked = false;
                m_fntStyleItalicCmd.Checked = false;
                m_fntStyleUlineCmd.Checked = false;
            }
            m_fntFamilyCmd.setEnabled(enabled);
            m_fntSizeCmd.setEnabled(enabled);
            m_fntStyleBoldCmd.setEnabled(enabled);
            m_fntStyleItalicCmd.setEnabled(enabled);
            m_fntStyleUlineCmd.setEnabled(enabled);
        }

        /// <summary>
        /// Also enables or disables the marker and font colour commands, but only the alignment and
        /// bullet commands have their check state cleared on disable.
        /// </summary>
        private void SetEnabledStatusFontIndepCmds(bool enabled)
        {
            if (!enabled)
            {
                m_txtAlignLeftCmd.Checked = false;
                m_txtAlignCenterCmd.Checked = false;
                m_txtAlignRightCmd.Checked = false;
                m_txtBulletCmd.Checked = false;
            }
            m_txtAlignLeftCmd.setEnabled(enabled);
            m_txtAlignCenterCmd.setEnabled(enabled);
            m_txtAlignRightCmd.setEnabled(enabled);
            m_txtBulletCmd.setEnabled(enabled);
            m_txtMarkerColorCmd.setEnabled(enabled);
            m_txtFontColorCmd.setEnabled(enabled);
        }
        #endregion
        #region INTERNAL HANLDING METHODS
        /// <summary>
        /// Focus entering either font combo box makes this toolbar the project handler's active
        /// text editor; losing focus passes this toolbar back to ResetActiveTextEditor.
        /// </summary>
        private void OnGotFocus_tsComboBox(object sender, EventArgs e)
        {
            ProjHandler.Inst.SetActiveTextEditor(this);
        }

        private void OnLostFocus_tsComboBox(object sender, EventArgs e)
        {
            ProjHandler.Inst.ResetActiveTextEditor(this);
        }
        #endregion
    }
}
