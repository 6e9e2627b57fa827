/*
 * Edits a single table cell as a borderless TextBox and converts the typed text into a .NET value
 * described by an XMLSchemaObjectInfo. SetSchemaObject must run before editing, because nearly
 * every member reads m_schemaObjectInfo; it decides whether a combo or dialog button is drawn at
 * the right edge and builds the drop-down menu form. For enumerations and booleans the allowed UI
 * strings are kept in m_enumValues, which drives arrow-key cycling, case-insensitive
 * auto-completion while typing, and the check mark in the drop-down. Validation runs through
 * InnerGetCellValue, and its StnException becomes an input error message box. Two flags coordinate
 * text changes so that programmatic updates do not trigger auto-completion again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Text;
using System.ComponentModel;

using System.Xml.Schema;

using Valrozo.CYREZA.Ctls.Table.UI;
using Valrozo.CYREZA.Ctls.Table.UI.Editor;
using Valrozo.CYREZA.Ctls.Table.UI.Renderer;
using Valrozo.CYREZA.Form;
using Valrozo.CYREZA.Dialog.MessageBox;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Utils;
using Valrozo.CYREZA.Help;
using CXResMan = Valrozo.CYREZA.CXResMan;
using Valrozo.TypeLib.XML.Renderer;
using Valrozo.CYREZA.Ctls.Menu;
using Valrozo.CYREZA.Cmd;
using Valrozo.Exc;
using Valrozo.Model;

using System.Xml;

namespace Valrozo.TypeLib.XML.TypeEditor
{
    /// <summary>
    /// ZIEL: Die Klasse enthält eine TextBox zum Editieren im General-Purpose Property-Editor
    /// </summary>
    public class DefaultEditor : CXGenCellEditor, I_XMLViewElement, ICXSubFormCallControl {

        /// <summary>
        /// Upper limit on the text length; OnTextChanged_TextControl cuts longer text to this many
        /// characters and shows an error message.
        /// </summary>
        private static int STN_TEXTBOX_MAX_LENGTH = 9999;

        /// <summary>
        /// Text captured by StoreOldCellValue; HasPendingChanges compares against it and Escape in
        /// multi-line mode restores it.
        /// </summary>
        private string m_oldCellValue;

        /// <summary>
        /// Schema description of the edited value; set by SetSchemaObject and read by button
        /// selection, conversion and validation.
        /// </summary>
        private XMLSchemaObjectInfo m_schemaObjectInfo;
        /// <summary>
        /// None hides the right-hand button; Combo and Dialog both reserve space for it and open
        /// m_dropDownWin.
        /// </summary>
        private EditButtonType m_buttonType;
        /// <summary>
        /// Button rectangle while the mouse hovers over it, otherwise Rectangle.Empty; a non-empty
        /// value switches OnPaint to the selected style.
        /// </summary>
        private Rectangle m_selRect;
        /// <summary>
        /// Menu form shown below the cell; null when no drop-down could be built.
        /// </summary>
        private CXSubForm m_dropDownWin;
        /// <summary>
        /// UI strings of the allowed values, in menu order; non-null turns on arrow-key cycling and
        /// auto-completion (CanHandleAutoFill).
        /// </summary>
        private ArrayList m_enumValues;
        /// <summary>
        /// Renderer owned by this editor for the menu form; disposed and replaced whenever a new
        /// menu form is built.
        /// </summary>
        private CXMenuItemRenderer m_rendSubFormCmd;
        /// <summary>
        /// Set per keystroke and cleared around programmatic text changes, so only real typing at
        /// the end of the text is completed.
        /// </summary>
        private bool m_handleAutoFill;
        /// <summary>
        /// Stays false for the rest of an edit session once Backspace or Delete is pressed;
        /// L_Prepare turns it back on.
        /// </summary>
        private bool m_autoFillEnabled;

        private bool m_textChangeFromConversion;    // if we get a textChanged-event, because we convert the text 
        //        to indicate a validation error, we don't want the autofill to react

        private bool m_leftMButtonClicked;
        /// <summary>
        /// Layout for single-line text; its LineAlignment also controls the vertical placement in
        /// SetEditingCtlBounds.
        /// </summary>
        private StringFormat m_stnTxtFormat;
        private StringFormat m_multiLineTxtFormat;
        /// <summary>
        /// When false the button is drawn without hover highlight and without the enabled frame.
        /// </summary>
        private bool m_subFormCallEnabled;

        #region Components

        private System.ComponentModel.IContainer components = null;

        #endregion Components

        #region Construction

        public DefaultEditor(Type aReferredType) : base(aReferredType) {
            // Builds the TextBox, string formats and default state before any schema object is
            // assigned.
            L_Init();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                // Only the designer container is released here; the editor's own resources are
                // released in L_Dispose.
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        public override void L_Dispose() {
            // L_IsDisposed guards against releasing the formats, window and renderer twice.
            if (!L_IsDisposed) {
                if (EditingControl != null) {
                    // Handlers are detached before the base dispose so the TextBox no longer calls
                    // back into this editor.
                    EditingControl.KeyDown -= OnKeyDown_TextControl;
                    EditingControl.KeyPress -= OnKeyPress_TextControl;
                    EditingControl.TextChanged -= OnTextChanged_TextControl;
                }
                base.L_Dispose();

                m_oldCellValue = null;
                m_schemaObjectInfo = null;
                if (m_stnTxtFormat != null) {
                    m_stnTxtFormat.Dispose();
                    m_stnTxtFormat = null;
                }
                if (m_multiLineTxtFormat != null) {
                    m_multiLineTxtFormat.Dispose();
                    m_multiLineTxtFormat = null;
                }
                if (m_enumValues != null) {
                    m_enumValues.Clear();
                    m_enumValues = null;
                }
                if (m_dropDownWin != null) {
                    m_dropDownWin.L_Dispose();
                    // The window is closed only when its own L_Dispose reports it as disposed.
                    if (m_dropDownWin.L_Disposed) m_dropDownWin.Close();
                    m_dropDownWin = null;
                }
                if (m_rendSubFormCmd != null) {
                    m_rendSubFormCmd.L_Dispose();
                    m_rendSubFormCmd = null;
                }
            }
        }

        #endregion Construction

        #region Initialization

        private void L_Init() {
            components = new System.ComponentModel.Container();

            // Text in single-line texboxen should be vertically centered
            m_stnTxtFormat = new StringFormat();
            m_stnTxtFormat.Alignment = StringAlignment.Near;
            m_stnTxtFormat.LineAlignment = StringAlignment.Center;
            m_stnTxtFormat.Trimming = StringTrimming.EllipsisCharacter;
            m_stnTxtFormat.FormatFlags = StringFormatFlags.NoWrap;
            // FitBlackBox lets glyph overhangs extend past the layout box instead of being
            // clipped.
            m_stnTxtFormat.FormatFlags |= StringFormatFlags.FitBlackBox;
            m_stnTxtFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;

            // Text in multiline texboxen should be top-left-indented
            m_multiLineTxtFormat = new StringFormat();
            m_multiLineTxtFormat.Alignment = StringAlignment.Near;
            m_multiLineTxtFormat.LineAlignment = StringAlignment.Near;
            m_multiLineTxtFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
            // LineLimit shows only whole lines, and MeasureTrailingSpaces counts spaces at the end
            // of a line when measuring.
            m_multiLineTxtFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.FitBlackBox | StringFormatFlags.LineLimit;

            TextBox defInpField = new TextBox();
            defInpField.BorderStyle = BorderStyle.None;
            defInpField.AutoSize = false;
            // No border, auto-size or margin, so the TextBox fills exactly the rectangle given in
            // SetEditingCtlBounds.
            defInpField.Margin = new System.Windows.Forms.Padding(0);
            defInpField.KeyDown += new KeyEventHandler(OnKeyDown_TextControl);
            defInpField.KeyPress += new KeyPressEventHandler(OnKeyPress_TextControl);
            defInpField.TextChanged += new EventHandler(OnTextChanged_TextControl);

            EditingControl = defInpField;
            // Default state until SetSchemaObject picks a button type and possibly a drop-down
            // window.
            m_buttonType = EditButtonType.None;
            m_selRect = Rectangle.Empty;
            m_dropDownWin = null;
            m_schemaObjectInfo = null;
            m_enumValues = null;
            m_handleAutoFill = true;
            m_autoFillEnabled = true;
            m_textChangeFromConversion = false;
            m_oldCellValue = null;
            m_subFormCallEnabled = true;
        }

        public virtual void SetSchemaObject(XMLSchemaObjectInfo aSchemaObjectInfo, bool onlyRendering) {
            m_schemaObjectInfo = aSchemaObjectInfo;
            // Picks the button type and builds the drop-down window from the new schema object;
            // the rendering flag is not used here.
            SetButtonForDispRend(aSchemaObjectInfo.SchemaObject);
        }

        public bool SubFormCallEnabled {
            get { return m_subFormCallEnabled; }
            set {
                m_subFormCallEnabled = value;
                // Repaint, because OnPaint draws the button highlight only while calls are
                // enabled.
                Invalidate();
            }
        }

        public virtual void PerformValueAccepted() {
        }

        public override bool HasAdvancedContextMenu {
            // True only for plain string values without a button, so enumerations, booleans and
            // drop-down types do not get it.
            get { return m_buttonType == EditButtonType.None && m_schemaObjectInfo.NetBaseType == typeof(string); }
        }

        protected override void Handle_KeyDown(KeyEventArgs ke) {
            // With a Dialog button the window opens on any key passed here; with a Combo button
            // only when Alt is held.
            if ((ke.Modifiers == Keys.Alt && m_buttonType == EditButtonType.Combo) || m_buttonType == EditButtonType.Dialog) {
                ShowEditorWindow(false);
                ke.Handled = true;
                return;
            }
            if (m_enumValues != null) {
                // Moves one entry forward in m_enumValues and stays on the last entry; unknown
                // text jumps to the first. With values a, b, c and text "b", i is 1 and "c" is
                // set; with "c" nothing changes; with "x" the text becomes "a".
                int i = FindCurrentEnumIndex();
                if (i >= 0 && i < m_enumValues.Count - 1)
                    SetTextWithoutAutoFill((string)m_enumValues[i + 1]);
                else if (i == -1 && m_enumValues.Count > 0)
                    SetTextWithoutAutoFill((string)m_enumValues[0]);
                // The key is consumed whenever enumeration values exist, even if the text did not
                // change.
                ke.Handled = true;
            }
        }

        protected override void Handle_KeyUp(KeyEventArgs ke) {
            if (m_enumValues != null) {
                if (ke.Modifiers != Keys.Alt) {
                    // Mirror of Handle_KeyDown, moving backward: the first entry stays, unknown
                    // text jumps to the last entry. With a, b, c and text "b" the text becomes
                    // "a". With Alt held the key is only consumed.
                    int i = FindCurrentEnumIndex();
                    if (i > 0 && i < m_enumValues.Count)
                        SetTextWithoutAutoFill((string)m_enumValues[i - 1]);
                    else if (i == -1 && m_enumValues.Count > 0)
                        SetTextWithoutAutoFill((string)m_enumValues[m_enumValues.Count - 1]);
                }
                ke.Handled = true;
            }
        }

        protected string OldCellValue {
            get { return m_oldCellValue; }
        }


        protected bool HasEnumerationGroup {
            // True when the schema facets define an enumeration; then the drop-down lists these
            // values instead of those from GetButtonType.
            get { return m_schemaObjectInfo.Facets.hasEnumerationGroup(); }
        }

        public CXSubForm DropDownWindow {
            get { return m_dropDownWin; }
        }

        public override object GetCellValue() {
            try {
                // On a validation error the user sees the message and the caller gets null instead
                // of an exception.
                return InnerGetCellValue();
            } catch (StnException ex) {
                ShowInputErrorMessageBox(ex);
                return null;
            }
        }

        protected override void SetCellValue(object aValue) {
            // Loading the stored value must not start auto-completion, so the flag is cleared
            // around the assignment.
            m_handleAutoFill = false;
            EditingControl.Text = m_schemaObjectInfo.GetUIStringForNetValue(aValue);
            m_handleAutoFill = true;
        }

        protected override void StoreOldCellValue() {
            m_oldCellValue = EditingControl.Text;
        }

        public override bool L_Visible {
            get {
                return base.L_Visible;
            }
            set {
                base.L_Visible = value;
                if (this.Visible) {
                    // An action start opens the drop-down at once, recording whether the mouse
                    // started it; otherwise the text is prepared for typing.
                    if (this.StartArgument != null && StartArgument.IsExecAtion) {
                        bool initByMouse = this.StartArgument.StartActor == CXStartActor.Mouse;
                        ShowEditorWindow(initByMouse);
                    } else {
                        if (StartArgument != null && StartArgument.InitString != null) {
                            // With an initial string the caret goes to L_SelectionStart instead of
                            // selecting all the text.
                            L_TextControl.SelectionStart = L_SelectionStart;
                        } else {
                            L_TextControl.SelectAll();
                        }
                    }
                }
            }
        }

        public override bool PerformsRealEditing {
            get { return true; }
        }

        public override bool HasPendingChanges {
            get {
                if (EditingControl == null) return false;
                else if (EditingControl.Text == null) {
                    return (m_oldCellValue != null);
                } else {
                    return !EditingControl.Text.Equals(m_oldCellValue);
                }
            }
        }

        protected bool MultiLine {
            get { return L_TextControl.Multiline; }
            set {
                if (L_TextControl.Multiline != value) {
                    // Word wrap follows the multi-line mode, so single-line text scrolls
                    // horizontally and multi-line text wraps.
                    L_TextControl.Multiline = value;
                    L_TextControl.WordWrap = value;
                }
            }
        }

        protected override Rectangle GetClientRectangle() {
            Rectangle r = base.GetClientRectangle();
            // Space for the right-hand button is taken off the width, so the TextBox and text
            // measuring never overlap it.
            if (m_buttonType != EditButtonType.None) r.Width = r.Width - GetDownArrowRect(this.ClientRectangle).Width;
            return r;
        }

        protected override void SetEditingCtlBounds() {
            if (TableView != null && EditingControl != null) {
                Rectangle tableCellRect = GetClientRectangle();
                if (!MultiLine) {
                    // in case we are vertically centered, the height of the textbox is the
                    // preferredHeight of the textbox, if there is enough space 

                    int prefHeight = this.L_TextControl.PreferredHeight + 1;
                    // Only when the cell is taller than one text line is the box shrunk to that
                    // height and positioned. Example with the Center alignment set in L_Init: cell
                    // height 30 and preferred height 21 give yPos = Top + Math.Round(15 - 10.5) =
                    // Top + 4, because Math.Round rounds 4.5 to the even value. Near keeps the top
                    // edge.
                    if (prefHeight < tableCellRect.Height) {
                        int yPos = tableCellRect.Top;
                        switch (this.m_stnTxtFormat.LineAlignment) {
                            case StringAlignment.Center:
                                yPos = tableCellRect.Top + (int)Math.Round((tableCellRect.Height / 2f) - (prefHeight / 2f));
                                break;
                            case StringAlignment.Far:
                                yPos = tableCellRect.Bottom - prefHeight;
                                break;
                        }
                        tableCellRect.Y = yPos;
                        tableCellRect.Height = prefHeight;
                    }
                }
                InnerSetEditingCtlBounds(tableCellRect);
            }
        }

        public override void L_Prepare(CXTableView aTableView, int aRowIndex, int aColumnIndex, CXEditingStartArgument aStartArg) {
            // Auto-completion is reset for each editing session, because Backspace or Delete may
            // have disabled it in the last one.
            m_handleAutoFill = true;
            m_autoFillEnabled = true;
            base.L_Prepare(aTableView, aRowIndex, aColumnIndex, aStartArg);

            // Set display formats
            Valrozo.Model.Component comp = aTableView.L_GetRowObject(aRowIndex) as Valrozo.Model.Component;
            // Rows that are Components with a type dictionary supply font, colors and multi-line
            // setting; other rows ask the table view for multi-line only.
            if (comp != null && comp.TypeDict != null) {
                Font font = comp.UIFormats.DisplayFormat.GetFont(comp);
                if (font != null) {
                    this.Font = font;
                    this.EditingControl.Font = font;
                }
                this.BackColor = comp.UIFormats.DisplayFormat.GetBackColor(comp, false);
                this.ForeColor = comp.UIFormats.DisplayFormat.GetForeColor(comp, false);
                this.EditingControl.BackColor = this.BackColor;
                this.EditingControl.ForeColor = this.ForeColor;
                this.MultiLine = comp.UIFormatSpecs.GetDisplayMultiLine(comp) == CellIsMultiLine.yes;
            } else {
                MultiLine = TableView.IsCellMultiLine(this.CurrRow, this.CurrColumn);
            }
            // Size is computed after font and multi-line mode are set, since both change the
            // measured text.
            SetPreferredSize(CalcPreferredSize(), false);

            // The flag is set back to true here so F4, Alt+Down and clicks can open the drop-down
            // again in this session.
            m_subFormCallEnabled = true;    // Editor fetches the drop-down-window from query-area during
            // preparation. in case we come here via auto-complete, we will
            // get false and - then - cant handle any f4/alt-down/click
        }

        public void SetValueString(string aValueString) {
            this.SetTextWithoutAutoFill(aValueString);
            // Editing stops only when the text converts and passes the facet checks; otherwise the
            // error message is shown and editing goes on.
            if (this.IsValidInput()) this.StopEditing();
        }

        protected virtual Size CalcPreferredSize() {
            Size size = Size.Empty;
            // Empty text gives Size.Empty; otherwise the text is measured at the client width with
            // unlimited height.
            if (!String.IsNullOrEmpty(EditingControl.Text)) {
                StringFormat sf = m_stnTxtFormat;
                if (MultiLine) sf = m_multiLineTxtFormat;
                TextFormatFlags flags = CXPaintUtil.GetTextBoxFormatFlags(false, sf, MultiLine);

                Size proposedSize = new Size(GetClientRectangle().Width, Int32.MaxValue);
                string checkText = EditingControl.Text;
                // A trailing newline gets a dummy character so the empty last line counts in the
                // measured height.
                if (MultiLine && checkText.EndsWith("\n")) {
                    checkText += "W";
                }
                size = TextRenderer.MeasureText(checkText, EditingControl.Font, proposedSize, flags);
            }
            return size;
        }

        protected override void PaintBorder(PaintEventArgs pe) {
            // While the drop-down is open, a one-pixel border in the menu's color is drawn; width
            // and height are reduced by one so the right and bottom lines fall inside the control.
            if (this.m_dropDownWin != null && this.m_dropDownWin.Visible) {
                Rectangle borderRect = this.ClientRectangle;
                borderRect.Width -= 1;
                borderRect.Height -= 1;
                using (Pen borderPen = new Pen(CXUITheme.ToolStrips.TSMenu.DropDownBorderColor.Value)) {
                    pe.Graphics.DrawRectangle(borderPen, borderRect);
                }
            } else {
                base.PaintBorder(pe);
            }
        }

        private void SetButtonForDispRend(XmlSchemaObject anSObject) {
            // An enumeration always gets a Combo button with its values as menu items; otherwise
            // the schema base type decides through SetButtonAndSubWins.
            if (this.HasEnumerationGroup) {
                CXCommandGroup cmdGroup = GetEnumMenuCmds();
                m_buttonType = EditButtonType.Combo;

                if (m_rendSubFormCmd != null) m_rendSubFormCmd.L_Dispose();
                m_rendSubFormCmd = new CXMenuItemRenderer(typeof(CXGenericCommand));
                // The sub-menu column is hidden unless the command group has extended entries.
                if (!cmdGroup.HasExtendedGroup) m_rendSubFormCmd.HideSubMenuColumn = true;

                CXMenuForm menuForm = new CXMenuForm(m_rendSubFormCmd);
                // With OnlyHideForm the menu form is hidden rather than closed, so the same window
                // can be reused each time it opens.
                menuForm.OnlyHideForm = true;
                menuForm.CmdGroup = cmdGroup;

                m_dropDownWin = menuForm;
            } else {
                SetButtonAndSubWins();
            }
        }

        private void SetButtonAndSubWins() {
            EditButtonType buttonType = this.GetButtonType();
            // A Combo type is kept only when GetDropDownSubForm returns a window, so there is
            // never a Combo button without a window.
            if (buttonType == EditButtonType.Combo) {
                m_dropDownWin = GetDropDownSubForm();

                if (m_dropDownWin != null) {
                    m_buttonType = buttonType;
                }
                // In case instancing does not work (or does not make sense)
                // m_buttonType will remain EditButtonType.None
            } else {
                m_buttonType = buttonType;
            }
        }

        protected virtual CXSubForm GetDropDownSubForm() {
            CXMenuForm enumMenuForm = null;
            CXCommandGroup enumMenuCmds = GetDropDownWinCmds();
            // With no commands for the type, null is returned and the caller leaves the button at
            // None.
            if (enumMenuCmds != null) {

                if (m_rendSubFormCmd != null) m_rendSubFormCmd.L_Dispose();
                m_rendSubFormCmd = new CXMenuItemRenderer(typeof(CXGenericCommand));
                if (!enumMenuCmds.HasExtendedGroup) m_rendSubFormCmd.HideSubMenuColumn = true;

                enumMenuForm = new CXMenuForm(m_rendSubFormCmd);
                enumMenuForm.OnlyHideForm = true;
                enumMenuForm.CmdGroup = enumMenuCmds;
            }
            return enumMenuForm;
        }

        protected virtual EditButtonType GetButtonType() {
            EditButtonType retType = EditButtonType.None;
            XmlQualifiedName schemaTypeName = m_schemaObjectInfo.SchemaBaseTypeName;
            // Only the built-in boolean type of the XML Schema namespace gets a Combo button here;
            // subclasses can override this together with GetDropDownWinCmds.
            if (schemaTypeName != null && schemaTypeName.Namespace.Equals("http://www.w3.org/2001/XMLSchema")) {
                switch (schemaTypeName.Name) {
                    case "boolean":
                        // ... case: use the dropdown-subform
                        retType = EditButtonType.Combo;
                        break;
                    default:
                        break;
                }
            }
            return retType;
        }

        protected virtual CXCommandGroup GetDropDownWinCmds() {
            CXCommandGroup enumMenuCmds = null;
            XmlQualifiedName schemaTypeName = m_schemaObjectInfo.SchemaBaseTypeName;
            if (schemaTypeName.Namespace.Equals("http://www.w3.org/2001/XMLSchema")) {
                switch (schemaTypeName.Name) {
                    case "boolean":
                        // ... case: use the dropdown-subform
                        enumMenuCmds = GetBooleanMenuCmds();
                        break;
                    default:
                        break;
                }
            }
            return enumMenuCmds;
        }

        public override bool IsValidInput() {
            try {
                // Runs the full conversion and facet checks only for their result; the converted
                // value is dropped.
                InnerGetCellValue();
                return true;
            } catch (StnException ex) {
                ShowInputErrorMessageBox(ex);
                return false;
            }
        }

        protected TextBox L_TextControl {
            get { return (TextBox)EditingControl; }
        }

        protected void SetTextWithoutAutoFill(string aText) {
            // Clearing the flag makes the TextChanged handler skip auto-completion for this
            // assignment; it may still run L_ConvertText.
            m_handleAutoFill = false;
            EditingControl.Text = aText;
            m_handleAutoFill = true;
        }

        protected virtual string L_ConvertText() {
            // Returning null means no conversion; a subclass returns replacement text, which
            // OnTextChanged_TextControl applies while keeping the caret position.
            return null;
        }


        protected virtual void ShowEditorWindow(bool initByMouse) {
            if (m_dropDownWin != null) {
                // The current value is checked before showing. ManualStopping stays true while
                // ShowSubForm runs and is reset afterwards.
                PrepareDropDownWindow();
                ICXSubFormEnabled parent = this.FindForm() as ICXSubFormEnabled;
                SubFormActivated = true;
                ManualStopping = true;
                parent.ShowSubForm(m_dropDownWin, this, Rectangle.Empty, initByMouse);
                ManualStopping = false;
            }
        }


        protected virtual void PrepareDropDownWindow() {
            CXMenuItemGrpCtl itemGrpCtl = m_dropDownWin.MainControl as CXMenuItemGrpCtl;
            if (itemGrpCtl != null) {
                // The current value is checked and scrolled into view; text that matches no value
                // scrolls the list to its first item.
                int enumIndex = FindCurrentEnumIndex();
                itemGrpCtl.UnCheckAll();
                if (enumIndex >= 0) {
                    itemGrpCtl.Check(enumIndex);
                    itemGrpCtl.EnsureItemVisibility(enumIndex);
                } else {
                    itemGrpCtl.EnsureItemVisibility(0);
                }
            }
        }

        protected virtual bool CanHandleAutoFill {
            get { return (m_enumValues != null); }
        }

        protected virtual MatchingValue FindMatchingValueString(string aLowerCaseString, int anInsertIndex) {
            string matchingValue = null;
            // Returns the first value in list order whose lowercase form starts with the typed
            // text. Example: with Red, Green and Grey, typing "gr" selects "Green" even though
            // "Grey" also matches. No match gives a MatchingValue with a null string.
            foreach (string val in m_enumValues) {
                if (val.ToLower().StartsWith(aLowerCaseString)) {
                    matchingValue = val;
                    break;
                }
            }
            return new MatchingValue(matchingValue, anInsertIndex);
        }

        protected virtual Object InnerGetCellValue() {
            Object netValue = null;

            // Enumerations map the displayed string back to the facet's own value string before
            // conversion.
            string userCellValue = GetInternalValStringFromUIString(EditingControl.Text);

            netValue = XMLSchemaUtils.ConvertUserStringToObject(userCellValue, m_schemaObjectInfo.NetBaseType, m_schemaObjectInfo.SchemaBaseTypeName, true);

            // An empty result is an error only for required attributes; other empty values
            // continue to the facet check as null.
            if (netValue == null && m_schemaObjectInfo.IsAttribute && m_schemaObjectInfo.IsRequiredObject) {
                string msgTitle = CXResMan.RM.GetString("msgErrValueRequiredM");
                string msgHint = CXResMan.RM.GetString("msgErrValueRequiredH");
                throw new StnException(msgTitle, msgHint, new CXHelpAttribute("hdlgErrEdValueReq"));
            }


            // Facet checks run on the converted value and on the raw string; a StnException thrown
            // here reaches the handlers in GetCellValue and IsValidInput.
            m_schemaObjectInfo.Facets.checkValue(netValue, userCellValue, m_schemaObjectInfo.IsAttribute);



            return netValue;
        }

        protected virtual string GetInternalValStringFromUIString(string aUIValString) {
            string userCellValue = aUIValString;
            if (this.HasEnumerationGroup) {
                // Text that matches no facet UI string is passed on unchanged and is left to the
                // conversion to accept or reject.
                Facet.GenFacet facet = m_schemaObjectInfo.Facets.EnumerationGroup.getFacetByUIString(aUIValString);
                if (facet != null) userCellValue = XMLSchemaUtils.GetUIStringForNetValue(facet.getFacetValue(), this.m_schemaObjectInfo);
            }
            return userCellValue;
        }

        //*********************************************************************

        private CXCommandGroup GetEnumMenuCmds() {
            // Replaces m_enumValues with the facet's display strings, which then drive the menu,
            // cycling and matching.
            m_enumValues = m_schemaObjectInfo.Facets.EnumerationGroup.getPossibleUIValueStrings();
            return GetMenuCmds("enumGrp");
        }

        private CXCommandGroup GetBooleanMenuCmds() {
            // True is added before false; this order sets the menu order and the indexes used by
            // FindCurrentEnumIndex.
            m_enumValues = new ArrayList(2);
            m_enumValues.Add(XMLSchemaUtils.GetUIStringForNetValue(true, this.m_schemaObjectInfo));
            m_enumValues.Add(XMLSchemaUtils.GetUIStringForNetValue(false, this.m_schemaObjectInfo));
            return GetMenuCmds("boolGrp");
        }

        //*********************************************************************

        private CXCommandGroup GetMenuCmds(string aName) {
            CXCommandGroup cmds = new CXCommandGroup(aName, false, true);
            // One command per value, added in m_enumValues order, so menu position and list index
            // match.
            foreach (string enumVal in m_enumValues) {
                cmds.add(new DefaultEditorCommand(this, enumVal));
            }
            return cmds;
        }

        private int FindCurrentEnumIndex() {
            int retIndex = -1;
            if (m_enumValues != null) {
                string val = EditingControl.Text;
                for (int i = 0, count = m_enumValues.Count; i < count; i++) {
                    // Exact, case-sensitive match against the whole text; -1 when nothing matches
                    // or no values exist.
                    if (m_enumValues[i].Equals(val)) {
                        retIndex = i;
                        break;
                    }
                }
            }
            return retIndex;
        }

        private void EnsureSelectionVisibility() {
            TextBox textBox = L_TextControl;
            if (textBox != null) {
                int selStart = textBox.SelectionStart;
                // Nothing is scrolled when the caret is at position 0.
                if (selStart > 0) {
                    int selLength = textBox.SelectionLength;
                    // The caret may sit after the last character, so it is moved back onto the
                    // last one to get a position.
                    if (selStart >= textBox.TextLength) selStart = textBox.TextLength - 1;
                    Point selCharTopLeft = textBox.GetPositionFromCharIndex(selStart);
                    Point selCharBottomRight = Point.Empty;
                    if (selLength > 0) {
                        // Gesamtbereich berechnen, der für das Scrollen sichtbar sein soll
                        Point selEndTopLeft = textBox.GetPositionFromCharIndex(selStart + selLength);
                        // With a selection, the box spans from the start to the end of the
                        // selection, whichever comes first on screen.
                        selCharBottomRight = new Point(Math.Max(selCharTopLeft.X, selEndTopLeft.X), Math.Max(selCharTopLeft.Y, selEndTopLeft.Y));
                        selCharTopLeft = new Point(Math.Min(selCharTopLeft.X, selEndTopLeft.X), Math.Min(selCharTopLeft.Y, selEndTopLeft.Y));
                    } else {
                        // Without a selection, the caret becomes a box one pixel wide and one font
                        // height plus two pixels tall.
                        selCharBottomRight = new Point(selCharTopLeft.X + 1, selCharTopLeft.Y + (int)Math.Ceiling(textBox.Font.GetHeight()) + 2);
                    }
                    Size selCharSize = new Size(selCharBottomRight.X - selCharTopLeft.X, selCharBottomRight.Y - selCharTopLeft.Y);
                    Rectangle selCharRect = new Rectangle(selCharTopLeft, selCharSize);
                    // Asks the table to scroll so this rectangle inside the cell is visible.
                    TableView.EnsureContentVisibility(this.CurrRow, this.CurrColumn, selCharRect);
                }
            }
        }

        #endregion Initialization

        protected override void OnResize(EventArgs e) {
            base.OnResize(e);
            if(TableView != null) {
                // Resizing changes the available width, and so the wrapped text height, so the
                // preferred size is computed again.
                SetPreferredSize(CalcPreferredSize(), true);
            }
        }

        protected override void OnPaint(PaintEventArgs pe) {
            base.OnPaint(pe);
            if (m_buttonType != EditButtonType.None) {
                Graphics gh = pe.Graphics;
                Rectangle downArrowRect = GetDownArrowRect(ClientRectangle);
                // Inset by one pixel so the fill leaves room for the highlight frame drawn
                // afterwards.
                Rectangle downArrowRectBrush = new Rectangle(downArrowRect.X + 1, downArrowRect.Y + 1, downArrowRect.Width - 1, downArrowRect.Height - 1);

                Image img = null;
                // Hovering uses the themed selected fill across the whole button and the selected
                // image; otherwise a plain background is drawn.
                if (m_subFormCallEnabled && !m_selRect.IsEmpty) {
                    CXStyledBordered seldStyle = CXUITheme.StyledElements.GenCtlSelected;
                    CXPaintUtil.StyleFillRectangleBordered(gh, seldStyle.VisualStyle, m_selRect, seldStyle.Color, seldStyle.Percentage, Color.Empty, CXStyledBordered.CXRoundedType.None, CXStyledBordered.CXRoundedIntens.None, seldStyle.Angle);
                    if (m_buttonType == EditButtonType.Combo) {
                        img = CXUITheme.Images.SmallArrowDownControlTextSelected;
                    } else {
                        img = CXUITheme.Images.SmallDotsControlTextSelected;
                    }
                } else {
                    gh.FillRectangle(CXUITheme.Brushes.ControlMinWin, downArrowRectBrush);
                    if (m_buttonType == EditButtonType.Combo) {
                        img = CXUITheme.Images.SmallArrowDownControlText;
                    } else {
                        img = CXUITheme.Images.SmallDotsControlText;
                    }
                }
                // Render button
                int imgLeft = (int)Math.Round(downArrowRect.Width / 2f - img.Width / 2f) + 1; 
                int imgTop = (int)Math.Round((downArrowRect.Height / 2f - img.Height / 2f));
                CXImageUtil.DrawUnscaledImage(gh, img, imgLeft + downArrowRect.Left, imgTop);
    
                // The frame shows the button can be used; it is omitted when calls are disabled or
                // the control is disabled.
                if (m_subFormCallEnabled && this.Enabled) {
                    gh.DrawRectangle(CXUITheme.Pens.Highlight, downArrowRect);
                }
            }
        }

        protected override void OnClick(EventArgs e) {
            // Only a left-button press, recorded in OnMouseDown, opens the drop-down.
            if (m_leftMButtonClicked) ShowEditorWindow(true);
            base.OnClick(e);
        }

        protected override void OnMouseDown(MouseEventArgs mea) {
            m_leftMButtonClicked = mea.Button == MouseButtons.Left;
            base.OnMouseDown(mea);
            // Takes focus on every mouse press so editing continues in this editor.
            L_Focus();
        }

        protected override void OnMouseMove(MouseEventArgs mea) {
            base.OnMouseMove(mea);
            if (m_buttonType != EditButtonType.None) {
                Rectangle myRect = GetDownArrowRect(this.ClientRectangle);
                // Tracks hovering over the button; SetSelRect repaints only when the state
                // changes.
                if (myRect.Contains(mea.X, mea.Y)) SetSelRect(myRect); else SetSelRect(Rectangle.Empty);
            }
        }

        protected override void OnMouseLeave(EventArgs e) {
            SetSelRect(Rectangle.Empty);
            base.OnMouseLeave(e);
        }

        //*********************************************************************

        private void OnKeyDown_TextControl(object sender, KeyEventArgs ke) {

            if(m_autoFillEnabled) {
                // Once Backspace or Delete is pressed, auto-completion stays off for this session,
                // so deleted text is not filled in again.
                m_autoFillEnabled = !(ke.KeyCode == Keys.Back || ke.KeyCode == Keys.Delete);
            }

            // Up and Down also skip auto-completion, since they cycle values through
            // Handle_KeyDown and Handle_KeyUp.
            m_handleAutoFill = (ke.KeyCode != Keys.Back && ke.KeyCode != Keys.Delete && ke.KeyCode != Keys.Up && ke.KeyCode != Keys.Down);

            // The user is not at the end to enter new value
            if (L_TextControl.SelectionStart != (L_TextControl.Text.Length - L_TextControl.SelectionLength)) {
                // Completes only when the caret or selection reaches the end. Example: after "r"
                // is completed to "Red", selection start 1 and length 2 give 3 - 2 = 1, so typing
                // continues; a caret at 1 with no selection gives 1 != 3 and stops it.
                m_handleAutoFill = false;
            }
        }

        private void OnKeyPress_TextControl(object sender, KeyPressEventArgs ke) {
            switch (ke.KeyChar) {
                case (char)Keys.Enter:
                    // Enter always ends the key; editing stops only on valid input.
                    ke.Handled = true;
                    if (IsValidInput()) StopEditing();
                    break;
                case (char)Keys.Escape:
                    if (MultiLine && this.TableView != null) {
                        // Multi-line text is restored to the stored old value before cancelling.
                        EditingControl.Text = m_oldCellValue;
                    }
                    ke.Handled = true;
                    CancelEditing();
                    break;
            }
        }

        private void OnTextChanged_TextControl(object sender, EventArgs e) {
            if (EditingControl.Text.Length > STN_TEXTBOX_MAX_LENGTH) {
                // Truncating raises TextChanged again; the new text is within the limit, so the
                // message appears once per overlong change.
                SetTextWithoutAutoFill(EditingControl.Text.Substring(0, STN_TEXTBOX_MAX_LENGTH));
                string longMessage = CXResMan.RM.GetString("msgErrInpTxtBxLenHint");
                longMessage = String.Format(longMessage, STN_TEXTBOX_MAX_LENGTH);
                CXMessageBox.ShowInputErrorMessage(CXResMan.RM.GetString("msgErrInpTxtBxLenTitle"),
                                                   longMessage, new CXHelpAttribute("hdlgErrEdInpTxtBxLen"));
            }

            if (CanHandleAutoFill && m_autoFillEnabled && m_handleAutoFill) {
                // The candidate is the whole text in lower case
                string candidate = EditingControl.Text.ToLower();
                // The match is applied from the end of the typed text. Example: typing "r" with
                // "Red" available sets "Red" and selects "ed" from index 1, so the next key
                // replaces the suggestion.
                int insertIndx = candidate.Length;
                if (insertIndx > 0) {
                    MatchingValue mv = FindMatchingValueString(candidate, insertIndx);
                    if (mv.MatchingString != null) {
                        // Setting the completed text re-enters this handler with auto-completion
                        // switched off, so it does not complete again.
                        SetTextWithoutAutoFill(mv.MatchingString);
                        L_SelectionStart = mv.InsertIndex;
                        L_TextControl.Select(mv.InsertIndex, mv.MatchingString.Length - mv.InsertIndex);
                    }
                }
            } else {
                // This flag blocks a second conversion while the converted text is applied and
                // TextChanged fires again.
                if (!m_textChangeFromConversion) {
                    m_textChangeFromConversion = true;
                    string convT = L_ConvertText();
                    if (convT != null && !convT.Equals(EditingControl.Text)) {
                        int pos = L_TextControl.SelectionStart;
                        SetTextWithoutAutoFill(convT);
                        // The caret is restored, since replacing the text would otherwise move it.
                        L_TextControl.SelectionStart = pos;
                    }
                    m_textChangeFromConversion = false;
                }
            }

            if (MultiLine) {
                // Multi-line text can grow the cell, so it is measured again and the caret is
                // scrolled into view; single-line text only repaints.
                SetPreferredSize(CalcPreferredSize(), true);
                EnsureSelectionVisibility();
            } else {
                Invalidate(true);
            }
        }

        //*********************************************************************

        private void SetSelRect(Rectangle aRect) {
            // Repaints only when the hover rectangle really changes, to avoid a full refresh on
            // every mouse move.
            if (!m_selRect.Equals(aRect)) {
                m_selRect = aRect;
                Refresh();
            }
        }

        private Rectangle GetDownArrowRect(Rectangle aTotalBoundsRect) {
            Rectangle rect = new Rectangle(aTotalBoundsRect.Location, aTotalBoundsRect.Size);
            // The button is the arrow image's width plus six pixels wide and sits one pixel from
            // the right edge; the height is reduced by one so the frame drawn in OnPaint stays
            // inside.
            rect.Width = CXUITheme.Images.SmallArrowDownControlText.Width + 6;
            rect.Height -= 1;
            rect.Location = new Point(aTotalBoundsRect.Width - rect.Width - 1, aTotalBoundsRect.Y);
            return rect;
        }

        #region ICXSubFormCallControl Members

        Rectangle ICXSubFormCallControl.ClientRectangle {
            get {
                // Exposes the control's own client area and screen mapping so the sub-form can be
                // positioned against this editor.
                return ClientRectangle;
            }
        }

        Rectangle ICXSubFormCallControl.RectangleToScreen(Rectangle rect) {
            return RectangleToScreen(rect);
        }
        #endregion
    }
}
