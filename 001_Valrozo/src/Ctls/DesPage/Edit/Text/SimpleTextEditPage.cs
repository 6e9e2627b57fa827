using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Help;
using Valrozo.Model.Text;
using Valrozo.CYREZA.Theme;
using Valrozo.Ctls.TWin;
using Valrozo.TextEdit;
using Valrozo.CYREZA.Ctls.CtxMenu;

using Valrozo.Ctls.DesPage.Edit.Text.Cmd;

namespace Valrozo.Ctls.DesPage.Edit.Text
{
    /// <summary>
    /// Page that is used to edit a text by using the <see cref="SimpleTextEditor"/> control.
    /// </summary>
    /// 
    /// <remarks>
    /// If this page is made visible, the <see cref="SimpleTextEditToolBar.Inst">instance</see> of 
    /// <see cref="SimpleTextEditToolBar"/> is set visible.
    /// </remarks>
    [CXHelpAttribute("htDesPgNoteEditor")]
    public class SimpleTextEditPage : GenTextEditPage
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Creates a new instance of <see cref="SimpleTextEditPage"/>.
        /// </summary>
        /// 
        /// <param name="aDesWin">Design window</param>
        /// <param name="anEditComponent">
        /// Component whose content must be edited; 
        /// the component must be a file component of type text.
        /// </param> 
        public SimpleTextEditPage(Design aDesWin, Model.Component anEditComponent) : base(aDesWin, anEditComponent)
        {
            // The designer container must exist before L_Init runs, since initialization reads the
            // editor state set up by the base constructor and then applies layout.
            InitializeComponent();
            L_Init();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion

        #region Initialization

        private void L_Init()
        {
            //read only state
            string s;

            // A page built read-only stays read-only; only an editable editor takes the stored
            // "readonly" attribute, and only the exact string "true" makes it read-only, so a
            // missing or other value leaves it editable.
            if (!this.TextEditor.ReadOnly)//the page may have been constructed with the text editor read only
            {//- as it should if this is a master doc.
                s = this.GenTextFileComponent.getXmlAttributeValue("readonly");
                this.TextEditor.ReadOnly = (s == "true");
            }

            //word wrap state
            s = this.GenTextFileComponent.getXmlAttributeValue("wordwrap");
            // Word wrap defaults to on: only the exact string "false" turns it off, so a missing
            // attribute keeps wrapping.
            this.TextEditor.WordWrap = (s != "false");

            // Layout must follow both flags above, because back colour and scroll bars are derived
            // from them.
            SetEditControlLayout();
        }

        #endregion

        /// <summary>
        /// The document type label used for this page.
        /// </summary>
        protected override string GetTextTypeLabel() { return CXResMan.RM.GetString("ctlTextEditNoteLbl"); }

        /// <summary>
        /// Creates a new instance of <see cref="SimpleTextEditor"/>.
        /// </summary>
        protected override GenTextEditor GetNewTextEditor()
        {
            return new SimpleTextEditor();
        }

        /// <summary>
        /// Adapts the layout to the read only and the word wrap mode.
        /// </summary>
        private void SetEditControlLayout()
        {
            // Back colour is chosen by the read-only flag here because the control does not change
            // it by itself when the flag flips.
            if (this.TextEditor.ReadOnly)
            {//colors cannot be changed in read only state (although documented to be read only "at runtime")
                this.TextEditor.TextControl.BackColor = CXUITheme.Colors.DocEditDisabled;
            }
            else
            {
                this.TextEditor.TextControl.BackColor = CXUITheme.Colors.DocEdit.Value;
            }
            
            // With wrapping there is never a horizontal overflow, so only the vertical bar is
            // forced; without it both bars are forced so the bars do not appear and vanish as
            // lines change length.
            if (this.TextEditor.WordWrap)
            {
                this.TextEditor.ScrollBars = RichTextBoxScrollBars.ForcedVertical;
            }
            else
            {
                this.TextEditor.ScrollBars = RichTextBoxScrollBars.ForcedBoth;
            }
        }

        #region I_GenericCmdDispatcher members

        /// <summary>
        /// Shared by all instances; the tool bar type never varies per page.
        /// </summary>
        private static Type STAT_L_ToolBarType = typeof(SimpleTextEditToolBar);

        /// <summary>
        /// The type of tool bar corresponding to this page if it is active, or null if there is no tool bar in this <see cref="TWin.Design"/> window corresponding to this page type.
        /// </summary>
        public override Type getToolBarType() { return STAT_L_ToolBarType; }

        #endregion

        #region HelpMessage

        private static CXHelpAttribute sm_textEditCtlHlp = null;

        /// <summary>
        /// The message to show when F1 is clicked over the specific controls of this page.
        /// </summary>
        protected override ICXHelpTopic TextEditCtlHelpTopic
        {
            get
            {
                // Created lazily once and then shared by every page of this type.
                if (sm_textEditCtlHlp == null) sm_textEditCtlHlp = new CXHelpAttribute("hfTWinDesNoteEditCtl");

                return sm_textEditCtlHlp;
            }
        }

        #endregion

        #region Context menu

        /// <summary>
        /// Stablishes in <see cref="TextEditCtl"/> the <see cref="ContextMenuStrip"/>
        /// to be shown when right clicking inside it.
        /// </summary>
        protected override void SetContextMenuStrip()
        {
            TextEditor.TextControl.ContextMenuStrip = CXTextContextMenuController.Inst.TextContextMenuStrip;
        }

        #endregion

        #region GenTextEditPage members

        protected override void OnCmpPropCha_proj(Model.ComponentPropertyChangedEventArgs cpcea)
        {
            // The base handler runs first so its own property handling is done before the editor
            // flags change here.
            base.OnCmpPropCha_proj(cpcea);

            if (cpcea.MemberSpec.Name == "readonly")
            {
                // A cleared "readonly" property means editable, matching the load rule where only
                // "true" locks the text.
                if (cpcea.NewValue == null)
                {
                    TextEditor.ReadOnly = false;
                }
                else
                {
                    // Equals(true) means any non-boolean value leaves the editor editable.
                    TextEditor.ReadOnly = (cpcea.NewValue.Equals(true));
                }

                SetEditControlLayout();
                // The tool bar must reflect the new read-only state, so it is refreshed after the
                // flag changes.
                SynchronizeActiveToolBar();
            }
            else if (cpcea.MemberSpec.Name == "wordwrap")
            {//set the text again
                // The text is reloaded from the component before wrapping changes, so the control
                // shows the stored document rather than its own current contents.
                TextEditor.Text = GenTextFileComponent.TextData;

                if (cpcea.NewValue == null)
                {
                    // A cleared "wordwrap" property falls back to wrapping on, matching the load
                    // default.
                    TextEditor.WordWrap = true;
                }
                else
                {
                    TextEditor.WordWrap = (cpcea.NewValue.Equals(true));
                }

                // Scroll bars depend on the new wrap mode, so layout is redone after it is set.
                SetEditControlLayout();
            }
        }

        protected override void OnCXSelectionChanged_txtCtl(object sender, EventArgs ea)
        {
            base.OnCXSelectionChanged_txtCtl(sender, ea);

            // Formatting buttons show the state of the selection, so every selection move
            // refreshes the tool bar.
            SynchronizeActiveToolBar();
        }

        protected override void OnTextInserted_TxtComp(object sender, TextModificationEventArgs ea)
        {
            // Insert, delete and replace are all handled the same way: the whole text is reloaded.
            TextChanged_TxtComp(sender, ea);
        }

        protected override void OnTextDeleted_TxtComp(object sender, TextModificationEventArgs ea)
        {
            TextChanged_TxtComp(sender, ea);
        }

        protected override void OnTextReplaced_TxtComp(object sender, TextModificationEventArgs ea)
        {
            TextChanged_TxtComp(sender, ea);
        }

        private void TextChanged_TxtComp(object sender, TextModificationEventArgs ea)
        {
            //Although synchronization is not triggered by sender == TextEditor.TextControl,
            //- since the modifier of document events is the document component, not the control,
            //- allow syncronization from the editor control in this case.
            if (!(ea.Modifier == TextEditor.TextControl))
            {
                //set the text and selection again
                int[] selection = GetTextSelection(ea);
                // The full text is replaced with the stored data and the selection is restored
                // from the event, so edits made elsewhere appear without losing the caret
                // position.
                TextEditor.TextControl.SetFullText(GenTextFileComponent.TextData, selection[0], selection[1]);

                // After an outside change the edited region is brought into view and focus is
                // returned to the editor.
                EnsureVisibiltyAndFocus();
            }
        }

        #endregion

        #region Text realted members

        /// <summary>
        /// Defines the selection background color of the <see cref="TextEditCtl"/> 
        /// (char color of the entire text can be defined with TextEditCtl.BackColor property)
        /// </summary>
        public void SetSelectionBackColor(Color aColor)
        {
            //!!! colors that have an ARGB value of zero are never applied, when the batch of characters is returned
            if (aColor.IsEmpty)
            {
                // An empty colour stands for no highlight, so it is replaced by the control's back
                // colour, which makes the selection background match the page.
                TextEditor.TextControl.SelectionBackColor = TextEditor.TextControl.BackColor;
            }
            else
            {
                TextEditor.TextControl.SelectionBackColor = aColor;
            }
        }

        /// <summary>
        /// Defines the selection color of the <see cref="TextEditCtl"/> 
        /// (char color of the entire text can be defined with TextEditCtl.ForeColor property)
        /// </summary>
        public void SetSelectionColor(Color aColor)
        {
            //!!! colors that have an ARGB value of zero are never applied, when the batch of characters is returned
            if (aColor.IsEmpty)
            {
                // An empty colour is replaced by the control's fore colour, so the selection
                // returns to the default text colour.
                TextEditor.TextControl.SelectionColor = TextEditor.TextControl.ForeColor;
            }
            else
            {
                TextEditor.TextControl.SelectionColor = aColor;
            }
        }

        /// <summary>
        /// Configures the char font family in the current selection (no other font attributes are changed).
        /// </summary>
        public void SetSelectionFontFamily(FontFamily aFontFamily)
        {
            Font currFont = TextEditor.TextControl.SelectionFont;

            // SelectionFont is null when the selection mixes fonts; then nothing changes rather
            // than forcing one font on all of it.
            if (currFont != null)
            {
                // A null family or the family already in use leaves the font untouched, so no new
                // Font is made needlessly.
                if ((aFontFamily != null) &&
                    (!(aFontFamily.Equals(currFont.FontFamily))))
                {
                    // Size and style are copied from the current font so only the family changes.
                    Font newFont = new Font(aFontFamily, currFont.Size, currFont.Style);
                    
                    TextEditor.TextControl.SelectionFont = newFont;
                }
            }
        }
        
        /// <summary>
        /// Configures the char size in the current selection (no other font attributes are changed)
        /// and applies the selection, possibly without having any effect
        /// (If the selection if empty, TextEditCtl.SelectionFont does not reflect the change).
        /// </summary>
        public void SetSelectionFontSize(float aSize)
        {
            Font currFont = TextEditor.TextControl.SelectionFont;

            // A mixed-font selection gives a null font and the size is left alone.
            if (currFont != null)
            {
                // Sizes of zero or below are ignored, as is the size already in use.
                if ((currFont.Size != aSize) && 
                    (aSize > 0))
                {
                    Font newFont = new Font(currFont.FontFamily, aSize, currFont.Style);
                    
                    TextEditor.TextControl.SelectionFont = newFont;
                }
            }
            
        }

        /// <summary>
        /// The font of the current selection.
        /// </summary>
        public Font GetCurrentSelectionFont()
        {
            return TextEditor.TextControl.SelectionFont;
        }

        /// <summary>
        /// The horizontal alignment of the text at the cursor location.
        /// (Refers only to the first char of the paragraph of the selection, if any char is selected.)
        /// </summary>
        public HorizontalAlignment GetCurrentHorizontalAlign()
        {
            return TextEditor.TextControl.SelectionAlignment;
        }

        /// <summary>
        /// Indicates whether the current selection has a bullet at his beginning.
        /// </summary>
        public bool GetCurrentBulletState()
        {
            return TextEditor.TextControl.SelectionBullet;
        }

        /// <summary>
        /// Indicates whether the current selection has a formatting attribute.
        /// </summary>
        /// 
        /// <param name="aFmtType">
        /// Text attribute to inquire the current selection.
        /// </param>
        /// 
        /// <returns>
        /// True when all the chars of the selection have the formatting attribute, 
        /// same criteria is applyed for <see cref="Valrozo.Ctls.DesPage.Edit.Text.Cmd.SimpleTextFormatType.Bullet"/>.
        /// </returns>
        /// 
        /// <remarks>
        /// For <see cref="Valrozo.Ctls.DesPage.Edit.Text.Cmd.SimpleTextFormatType.LeftAlign"/>, 
        /// <see cref="Valrozo.Ctls.DesPage.Edit.Text.Cmd.SimpleTextFormatType.RightAlign"/>, or 
        /// <see cref="Valrozo.Ctls.DesPage.Edit.Text.Cmd.SimpleTextFormatType.CenterAlign"/> the aligment 
        /// of the first char of the paragraph of the selection is inspected.
        /// </remarks>
        public bool GetCurrentTextFormat(SimpleTextFormatType aFmtType)
        {
            // A format the switch does not handle reports false.
            bool isSet = false;

            Font currFont = TextEditor.TextControl.SelectionFont;

            switch (aFmtType)
            {
                case SimpleTextFormatType.Bold:
                    // With mixed fonts the font is null and bold, italic and underline all report
                    // false.
                    if (currFont != null)
                    {
                        isSet = currFont.Bold;
                    }
                    break;
                case SimpleTextFormatType.Italic:
                    if (currFont != null)
                    {
                        isSet = currFont.Italic;
                    }
                    break;
                case SimpleTextFormatType.Underline:
                    if (currFont != null)
                    {
                        isSet = currFont.Underline;
                    }
                    break;
                case SimpleTextFormatType.LeftAlign:
                    // Alignment is read whether or not fonts are mixed, since it does not depend
                    // on SelectionFont.
                    isSet = (TextEditor.TextControl.SelectionAlignment == HorizontalAlignment.Left);
                    break;
                case SimpleTextFormatType.CenterAlign:
                    isSet = (TextEditor.TextControl.SelectionAlignment == HorizontalAlignment.Center);
                    break;
                case SimpleTextFormatType.RightAlign:
                    isSet = (TextEditor.TextControl.SelectionAlignment == HorizontalAlignment.Right);
                    break;
                case SimpleTextFormatType.Bullet:
                    isSet = TextEditor.TextControl.SelectionBullet;
                    break;
            }

            return isSet;
        }

        /// <summary>
        /// Assigns a formatting attribute to the current selection, erasing or replacing pre-existing attribute values.
        /// </summary>
        /// 
        /// <param name="aFmtType">
        /// Text attribute to change with the current selection.
        /// </param>
        /// 
        /// <remarks>
        /// For <see cref="Valrozo.Ctls.DesPage.Edit.Text.Cmd.SimpleTextFormatType.LeftAlign"/>, 
        /// <see cref="Valrozo.Ctls.DesPage.Edit.Text.Cmd.SimpleTextFormatType.RightAlign"/>, or 
        /// <see cref="Valrozo.Ctls.DesPage.Edit.Text.Cmd.SimpleTextFormatType.CenterAlign"/> the aligment 
        /// is set over all chars of the paragraph(s) of the selection.
        /// </remarks>
        public void ApplyTextFormatting(SimpleTextFormatType aFmtType)
        {
            switch (aFmtType)
            {
                case SimpleTextFormatType.Bold:
                    ToggleFontStyle(FontStyle.Bold);
                    break;
                case SimpleTextFormatType.Italic:
                    ToggleFontStyle(FontStyle.Italic);
                    break;
                case SimpleTextFormatType.Underline:
                    ToggleFontStyle(FontStyle.Underline);
                    break;
                case SimpleTextFormatType.LeftAlign:
                    TextEditor.TextControl.SelectionAlignment = HorizontalAlignment.Left;
                    break;
                case SimpleTextFormatType.CenterAlign:
                    TextEditor.TextControl.SelectionAlignment = HorizontalAlignment.Center;
                    break;
                case SimpleTextFormatType.RightAlign:
                    TextEditor.TextControl.SelectionAlignment = HorizontalAlignment.Right;
                    break;
                case SimpleTextFormatType.Bullet:
                    // Bullets toggle: a selection reported as bulleted loses them, otherwise all
                    // of it gains them.
                    TextEditor.TextControl.SelectionBullet = (!(TextEditor.TextControl.SelectionBullet));
                    break;
            }

        }

        /// <summary>
        /// Toggles the given font style of the selection, keeping the other styles: the style is set 
        /// if it has not been set before or is inconsistent, and removed otherwise.
        /// </summary>
        /// 
        /// <param name="aFontStyle">
        /// The style to toggle with the selection.
        /// </param>
        private void ToggleFontStyle(FontStyle aFontStyle)
        {
            Font currFont = TextEditor.TextControl.SelectionFont;

            if (currFont != null)
            {
                FontStyle newStyle;

                // The style counts as set only when the whole flag is present; if so it is
                // cleared, otherwise set.
                if ((TextEditor.TextControl.SelectionFont.Style & aFontStyle) == aFontStyle)
                {
                    newStyle = FontStyle.Regular;
                }
                else
                {
                    newStyle = aFontStyle;
                }
#region then combine it with the other styles

                // The other two styles are added back one by one so the toggle does not wipe them,
                // e.g. toggling bold on italic text gives Bold | Italic.
                switch (aFontStyle)
                {
                    case FontStyle.Bold:
                        if (TextEditor.TextControl.SelectionFont.Italic)
                        {
                            newStyle |= FontStyle.Italic;
                        }
                        if (TextEditor.TextControl.SelectionFont.Underline)
                        {
                            newStyle |= FontStyle.Underline;
                        }
                        break;
                    case FontStyle.Italic:
                        if (TextEditor.TextControl.SelectionFont.Bold)
                        {
                            newStyle |= FontStyle.Bold;
                        }
                        if (TextEditor.TextControl.SelectionFont.Underline)
                        {
                            newStyle |= FontStyle.Underline;
                        }
                        break;
                    case FontStyle.Underline:
                        if (TextEditor.TextControl.SelectionFont.Bold)
                        {
                            newStyle |= FontStyle.Bold;
                        }
                        if (TextEditor.TextControl.SelectionFont.Italic)
                        {
                            newStyle |= FontStyle.Italic;
                        }
                        break;
                }

#endregion

                // The new Font keeps the family and size of the current one and only swaps the
                // style.
                TextEditor.TextControl.SelectionFont = new Font(currFont, newStyle);
            }
        }
        
        #endregion
    }
}
