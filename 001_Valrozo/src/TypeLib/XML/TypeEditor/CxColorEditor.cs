/*
 * Edits color values in a table cell: a text box with a combo button whose drop-down is a
 * CXColorEditor picker held in one static sub-form shared by all instances. The editor follows the
 * current project through ProjHandler events so the picker's custom colors are the project's
 * colors; L_Init subscribes and Dispose unsubscribes. Typed text is auto-completed against color
 * names, the key handlers step through color names, '#' values are reformatted when editing stops,
 * and OnPaint draws a swatch of the typed color left of the text area.
 */
using Valrozo.CYREZA.Utils;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Form;
using Valrozo.CYREZA.Ctls.ColorEditor;
using Valrozo.Model;
using Valrozo.Main;
using Valrozo.TypeLib.XML.Renderer;
using Valrozo.CYREZA;

using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace Valrozo.TypeLib.XML.TypeEditor {
    public class CxColorEditor : DefaultEditor {
        /// <summary>
        /// Last-used colors given to the shared picker when it is first built; the LastUsedColors
        /// getter returns the picker's own list once a drop-down exists.
        /// </summary>
        private string[] m_lastUsedColors;
        /// <summary>
        /// One sub-form for all CxColorEditor instances, built by the first GetDropDownSubForm
        /// call; its font and initial last-used colors come from the editor that built it.
        /// </summary>
        private static CXSubForm sm_sfCxColorEditor;

        #region Konstruktion + Initialisierung + Dispose
        public CxColorEditor(Type aReferredType)
            : base(aReferredType) {
            L_Init();
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Removes the handlers L_Init added; delegates compare by target and method, so a new
        /// delegate removes the registered one, and without this ProjHandler.Inst keeps referencing
        /// the editor.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
                ProjHandler.Inst.ProjectChangedEvent
                    -= new ProjectChangedEventHandler(
                           OnProjectChanged_projHandler);
                // Only the current project is unhooked here; projects left earlier were unhooked
                // in OnProjectChanged_projHandler.
                if (ProjHandler.Inst.CurrentProject != null) {
                    ProjHandler.Inst.CurrentProject.ProjectColorsChangedEvent
                        -= new System.EventHandler(
                            OnProjectColorsChanged_ProjComp);
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Only disconnects from the table view; the project subscriptions stay until Dispose runs.
        /// </summary>
        public override void L_Dispose() {
            L_DisconnectFromTableView();
        }

        private void L_Init() {
            components = new System.ComponentModel.Container();
            
            // Empty, not null, so the getter has a list before any is set.
            m_lastUsedColors = new string[0];

            ProjHandler.Inst.ProjectChangedEvent
                += new ProjectChangedEventHandler(
                       OnProjectChanged_projHandler);

            // Wenn es schon ein Projekt gibt an ChangedEvent registrieren
            if (ProjHandler.Inst.CurrentProject != null) {
                ProjHandler.Inst.CurrentProject.ProjectColorsChangedEvent
                    += new System.EventHandler(
                        OnProjectColorsChanged_ProjComp);
            }
        }
        #endregion // Konstruktion + Initialisierung + Dispose
        #region Formduplikate

        /// <summary>
        /// Writes the picker's color as a color string into the cell and hides the drop-down;
        /// nothing happens if the main control is not a CXColorEditor.
        /// </summary>
        public override void PerformValueAccepted() {
             CXColorEditor ctlMain = DropDownWindow.MainControl as CXColorEditor;
             if (ctlMain != null) {
                 string colStr = CXColorUtil.GetColorString(ctlMain.CurrentColor);
                 SetValueString(colStr);
                 DropDownWindow.L_Hide();
             }
        }
        #endregion // Formduplikate          
        #region TextBox EventHandler Ueberschreibungen

        protected override void Handle_KeyDown(KeyEventArgs ke) {
            // Only a bare Alt reaches the base handler; any other modifier state, including none
            // or Alt with Shift, steps to the following color name and marks the key handled, even
            // when no picker or name is found.
            if (ke.Modifiers == Keys.Alt) {
                base.Handle_KeyDown(ke);
            }
            else {
                // nächste Farbe anzeigen
                CXColorEditor ctlMain = DropDownWindow.MainControl as CXColorEditor;
                if (ctlMain != null) {
                    string colNm = ctlMain.GetFollowingColorName(EditingControl.Text);
                    if (colNm != null)
                        SetTextWithoutAutoFill(colNm);
                }
                ke.Handled = true;
            }
        }

        protected override void Handle_KeyUp(KeyEventArgs ke) {
            // Same rule as Handle_KeyDown, stepping to the preceding color name.
            if (ke.Modifiers == Keys.Alt) {
                base.Handle_KeyUp(ke);
            }
            else {
                // vorherigen Farbe anzeigen
                CXColorEditor ctlMain = DropDownWindow.MainControl as CXColorEditor;
                if (ctlMain != null) {
                    string colNm = ctlMain.GetPrecedingColorName(EditingControl.Text);
                    if (colNm != null)
                        SetTextWithoutAutoFill(colNm);
                }
                ke.Handled = true;
            }
        }
        #endregion // TextBox EventHandler Ueberschreibungen

        #region ICXSingleCellEditor Members
        public string[] LastUsedColors {
            get {// lastUsedColors aus zu bearbeitenden ctlMain holen
                string[] retVal = m_lastUsedColors;
                if (DropDownWindow != null) {
                    CXColorEditor ctlMain
                        = DropDownWindow.MainControl as CXColorEditor;
                    if (ctlMain != null)
                        retVal = ctlMain.LastUsedColors;
                }
                return retVal;
            }
            set {
                m_lastUsedColors = value;
            }
        }
        #endregion // ICXSingleCellEditor Members
        #region Steuerung

        public override bool StopEditing() {
            string colStr = EditingControl.Text;
            // A '#' text of any length but 7 is parsed and, if it gives a color, replaced by
            // CXColorUtil's value string before the base class ends editing; 7-character '#' texts
            // and names are kept as typed.
            if ((colStr != null)
                && (colStr.Length > 0)
                && (colStr[0] == '#')
                && (colStr.Length != 7)) {
                Color tstCol = CXColorUtil.GetCxColor(colStr);
                if (tstCol.IsEmpty == false)
                    SetTextWithoutAutoFill(CXColorUtil.GetColorValueString(tstCol));
            }
            return base.StopEditing();
        }

        public override bool IsValidInput() {
            bool isValid = false;
            // IsValidColorString reports bad input by throwing CXStnException, so reaching the
            // next line means valid; that exception is shown to the user and false returned, while
            // other exception types are not caught.
            try {
                CXColorEditor ctlColorEditor
                   = DropDownWindow.MainControl as CXColorEditor;
                ctlColorEditor.IsValidColorString(EditingControl.Text);
                isValid = true;
            }
            catch (CXStnException stnEx) {
                ShowInputErrorMessageBox(stnEx);
            }
            return isValid;
        }

        /// <summary>
        /// For '#' text that parses, returns the value string cut to the typed length, so a
        /// 4-character entry yields the first 4 characters of the full string; otherwise null.
        /// </summary>
        protected override string L_ConvertText() {
            string retVal = null;
            string oldStr = EditingControl.Text;
            if ((oldStr != null)
                && (oldStr.Length > 0)
                && (oldStr[0] == '#')) {
                Color newCol = CXColorUtil.GetCxColor(oldStr);
                if (newCol.IsEmpty == false) {
                    string newStr = CXColorUtil.GetColorValueString(newCol);
                    retVal = newStr.Substring(0, oldStr.Length);
                }
            }
            return retVal;
        }
        #endregion // Steuerung
        #region Painting

        protected override Rectangle GetClientRectangle() {
            Rectangle rectTB = base.GetClientRectangle();
            // Moves the text area 26 pixels right and narrows it by as much, freeing room for the
            // swatch: a base area at x 0, width 200 becomes x 26, width 174.
            int btnWidth = 26;
            rectTB.Width = rectTB.Width - btnWidth;
            rectTB.Offset(btnWidth, 0);            
            return rectTB;
        }

        protected override CXSubForm GetDropDownSubForm() {
            // Built once; the start window shows a wait cursor meanwhile, and the finally block
            // restores it even if building throws.
            if (sm_sfCxColorEditor == null) {
                System.Windows.Forms.Form startWnd = CXWinApplication.CurrentApplication.StartWindow;
                startWnd.Cursor = Cursors.WaitCursor;
                try {
                    CXSubForm subForm = new CXSubForm();
                    subForm.DisposeRestricted = true;
                    CXColorEditor ctlMain = new CXColorEditor();
                    ctlMain.CustomColorListLabelText
                        = CXResMan.RM.GetString("ctlColEdLblProjCols");
                    ctlMain.Font = this.Font;
                    ctlMain.LastUsedColors = m_lastUsedColors;
                    subForm.MainControl = ctlMain;
                    subForm.OnlyHideForm = true;
                    subForm.AcceptKeysActive = true;
                    sm_sfCxColorEditor = subForm;
                }
                finally {
                    startWnd.Cursor = Cursors.Default;
                }
            }
            CXColorEditor ctlCxColorEditor
                        = sm_sfCxColorEditor.MainControl as CXColorEditor;
            if (ctlCxColorEditor != null) {
                // Refreshed on every call because the sub-form is shared and the project may have
                // changed: project colors, or an empty list without a project; CustomColorHolder
                // gets the current project, which may be null.
                if (ProjHandler.Inst.CurrentProject != null)
                    ctlCxColorEditor.CustomColors
                        = ProjHandler.Inst.CurrentProject.ProjColors;
                else
                    ctlCxColorEditor.CustomColors = new string[0];
                ctlCxColorEditor.CustomColorHolder
                    = ProjHandler.Inst.CurrentProject;
            }
            return sm_sfCxColorEditor;
        }

        protected override EditButtonType GetButtonType() {
            return EditButtonType.Combo;
        }

        protected override void PrepareDropDownWindow() {
            CXColorEditor ctlMain = DropDownWindow.MainControl as CXColorEditor;
            if (ctlMain != null) {
                string txt = EditingControl.Text;
                if ((txt != null) && (txt.Length > 0))
                    ctlMain.CurrentColor = CXColorUtil.GetCxColor(txt);
                else
                    ctlMain.CurrentColor = Color.Empty;
            }
        }

        protected override bool CanHandleAutoFill {
            get { return true; }
        }

        protected override MatchingValue FindMatchingValueString(string aLowerCaseString, int anInsertIndex) {
            string foundStr = null;
            int foundInsIdx = anInsertIndex;
            CXColorEditor ctlMain = DropDownWindow.MainControl as CXColorEditor;
            if (ctlMain != null) {
                foundStr = ctlMain.GetMatchingColorName(aLowerCaseString);
                // When the match starts with '#' but the typed text does not, the insert index
                // moves one right for that extra character: typed "ff" with index 2 gives 3. Null
                // typed text leaves the index unchanged.
                if ((foundStr != null)
                    && (foundStr.Length > 0)
                    && (foundStr[0] == '#')
                    && (aLowerCaseString != null)
                    && (aLowerCaseString.StartsWith("#") == false)) {
                    foundInsIdx++;
                }
            }

            return new MatchingValue(foundStr, foundInsIdx);
        }

        protected override void OnPaint(PaintEventArgs pe) {
            base.OnPaint(pe);
            Graphics gfx = pe.Graphics;
            Rectangle rClient = GetClientRectangle();
            int resizeButtonWidth = 20; // wie die Size-Grip-Breite
            // The swatch sits left of the shifted client area: with rClient.Left 26 it starts at
            // 26 - 20 - 1 - 4 = 1, is 20 wide, and spans the height minus 3 from one pixel below
            // the top.
            Rectangle bounds
                = new Rectangle(
                      rClient.Left - resizeButtonWidth - 1 - 4,
                      rClient.Top + 1,
                      resizeButtonWidth,
                      rClient.Height - 2 - 1);
            string colTxt = EditingControl.Text;
            Color col = Color.Empty;
            if ((colTxt != null) && (colTxt.Length > 0)) {
                col = CXColorUtil.GetCxColor(colTxt);
                if (col.IsEmpty == false) {
                    using (SolidBrush brsh = new SolidBrush(col))
                        gfx.FillRectangle(brsh, bounds);
                }
            }
            // Text that is empty or gives no color gets a dashed outline; a parsed color gets a
            // solid ControlDark border around its fill.
            if (col.IsEmpty) {
                using (Pen tmpPen = new Pen(CXUITheme.Colors.ControlDark.Value)) {
                    tmpPen.DashStyle = DashStyle.Dash;
                    gfx.DrawRectangle(tmpPen, bounds);
                }
            }
            else {
                gfx.DrawRectangle(CXUITheme.Pens.ControlDark, bounds);
            }
        }
        #endregion // Painting
        #region ProjHandler.Event - Reactions

        /// <summary>
        /// Moves the picker contents and the color subscription from the old project to the new
        /// one, either of which may be null; the picker is only touched while this editor has a
        /// drop-down window.
        /// </summary>
        void OnProjectChanged_projHandler(object sender, ProjectChangedEventArgs pcea) {
            if (pcea.OldProj != null) {// altes Projekt gibt es
                if (DropDownWindow != null) {
                    CXColorEditor ctlColEd = DropDownWindow.MainControl as CXColorEditor;
                    if (ctlColEd != null) {
                        ctlColEd.CustomColors = new string[0];
                        ctlColEd.CustomColorHolder = null;
                    }
                }
                pcea.OldProj.ProjectColorsChangedEvent
                    -= new EventHandler(OnProjectColorsChanged_ProjComp);
            }
            if (pcea.NewProj != null) {// neues Projekt gibt es
                if (DropDownWindow != null) {// eigenes Popup gibt es
                    CXColorEditor ctlColEd = DropDownWindow.MainControl as CXColorEditor;
                    if (ctlColEd != null) {
                        ctlColEd.CustomColors = pcea.NewProj.ProjColors;
                        ctlColEd.CustomColorHolder = pcea.NewProj;
                    }
                }
                pcea.NewProj.ProjectColorsChangedEvent
                    += new EventHandler(OnProjectColorsChanged_ProjComp);
            }
        }

        /// <summary>
        /// Refreshes the picker list only when the sender is a Project; other senders are ignored.
        /// </summary>
        void OnProjectColorsChanged_ProjComp(object sender, EventArgs e) {
            // falls noch PopUp offen, neuen Liste anzeigen
            if (DropDownWindow != null) {
                CXColorEditor ctlColEd = DropDownWindow.MainControl as CXColorEditor;
                if (ctlColEd != null) {
                    Project proj = sender as Project;
                    if (proj != null)
                        ctlColEd.CustomColors = proj.ProjColors;                    
                }        
            }
        }
        #endregion // ProjHandler.Event - Reactions
    }
}
