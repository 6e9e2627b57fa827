using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Valrozo.Ctls.DesPage.VarText.Comp;
using Valrozo.Ctls.TWin;
using Valrozo.Model;
using Valrozo.Model.Text;
using Valrozo.CYREZA;
using static Valrozo.CYREZA.CXResMan;
using Valrozo.CYREZA.Dialog.MessageBox;
using Valrozo.CYREZA.Undo;
using Valrozo.CYREZA.Help;
using Valrozo.CYREZA.Theme;
using Valrozo.Main;
using Valrozo.Ctls.Utils;

namespace Valrozo.Ctls.DesPage.VarText
{
    /// <summary>
    /// Result page that lets the user enter text variable values and start a processing with them.
    /// </summary>
    public class VariableResultPage : GenParDepResultDesPage, ICXStepMarkerRequest
    {
        /// <summary>
        /// The width in pixels of the left and the right margin around the variable properties panel.
        /// </summary>
        private const int STN_PNLVAR_MARGIN = 5;

        /// <summary>
        /// Container for the variable table and the start button
        /// </summary>
        private System.Windows.Forms.Panel m_pnlVariables;

        /// <summary>
        /// Button that starts a new calculation with the currently specified variables
        /// </summary>
        private CButton m_btnStartProcess;

        /// <summary>
        /// The associated generic variable text root control and all variables.
        /// </summary>
        private GenVarTextProcessor m_vtProc;

        private ToolTip m_ttpBtnStart;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private VariableTextFile m_varTextComp = null;
        private ProjectUnit m_dataUnit = null;
        private bool m_varTxtCompChanged;

        /// <summary>
        /// The page is built here but stays unwired: DisposableInit must be called afterwards to
        /// subscribe to text changes and to run the processing when no variables are declared.
        /// </summary>
        public VariableResultPage(Design aDesWin, VariableTextFile aVarTextComp, int aPageResultCounter)
            : base(aDesWin, aPageResultCounter)
        {
            InitializeComponent();
            m_varTextComp = aVarTextComp;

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

        public void L_Dispose() // a hook for L_DisposableCompoundStep
        {
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion // Component Designer generated code

        #region Initializiation and Setup

        /// <summary>
        /// Order matters: m_varTextComp must be assigned before this runs, and m_pnlVariables must
        /// exist before InitVarTextProc, because InitVarTextProc suspends its layout and adds the
        /// variable controls to it.
        /// </summary>
        private void L_Init()
        {
            m_varTxtCompChanged = false;
            this.Name = m_varTextComp.DisplayName;
            InitDescriptions();
            InitWithDefaultXDataUnit();

            m_pnlVariables = new System.Windows.Forms.Panel();
            m_btnStartProcess = new CButton();
            m_ttpBtnStart = new ToolTip();
            this.SuspendLayout();

            // Runs while this page's layout is suspended. Because m_vtProc is still null here,
            // nothing is rescued and the new processor starts with default values.
            InitVarTextProc();

            // m_btnStartProcess
            CXUITheme.StyledElements.SetWinStyle(m_btnStartProcess);
            m_btnStartProcess.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            m_btnStartProcess.Text = GetStartProcessText();
            m_btnStartProcess.TabIndex = 1;
            m_btnStartProcess.Click += new System.EventHandler(OnClick_btnStart);

            // m_pnlVariables
            m_pnlVariables.Location = new System.Drawing.Point(STN_PNLVAR_MARGIN, BORDER_WIDTH_TOP);
            m_pnlVariables.TabIndex = 0;
            m_pnlVariables.Controls.AddRange(new Control[] { m_btnStartProcess });
            this.Controls.AddRange(new Control[] { m_pnlVariables });
            this.ResumeLayout(false);

            CXUITheme.SInst.GenControlStyleChangedEvent += OnGenControlStyleChanged_Theme;
        }

        private void InitWithDefaultXDataUnit()
        {
            Project prj = VarTextComponent.getProject();
            m_dataUnit = prj.GetDefaultDataFile();
        }

        /// <summary>
        /// If any step fails, the page is closed, which unhooks the theme and text-change handlers,
        /// and then the exception is rethrown to the caller.
        /// </summary>
        protected void DisposableInit() // provides the setup operations that may fail.
        {
            // NOTE: the event handler may create an exception, which interrupts the setup of this result page.
            try
            {
                m_varTextComp.TextChangedEvent += OnVarTextChanged_varTextComp;

                // initialize the variables and start the result processing if no variables are declared.
                InitWithVarTextComp(); // doesn't throw
                StartProcessIfNoPars(); // doesn't throw
            }
            catch (Exception xcp)
            {
                l_close();
                // Rethrowing with "throw xcp" resets the stack trace to this line.
                throw xcp;
            }
        }

        /// <summary>
        /// Refreshes all display options in this result page according to the changed state of the database and 
        /// resources, that represent
        /// the project-responsive state of this variable text component.
        /// </summary>
        protected virtual void InitWithVarTextComp()
        {
            // Clearing the changed flag also removes this page's step marker and takes the warning
            // image off the start button.
            if (m_varTxtCompChanged)
            {
                SetVarTxtCompChanged(false);
            }

            ShowParametersChanged(false);
            m_pnlVariables.Visible = HasVariables;
        }

        private void StartProcessIfNoPars()
        {
            if (!HasVariables)
            {
                RunProcess();
                adjustCtls();
            }
        }

        /// <summary>
        /// Re-initializes the inner state of this control in accordance with the current text variables read from
        /// the VariableTextFile component. 
        /// </summary>
        /// <returns>false if previous variable values could not be restored; true otherwise.</returns>
        private bool InitVarTextProc()
        {
            Dictionary<string, string> clntVals = null;
            bool doClearQaTClnt = false;
            m_pnlVariables.SuspendLayout();

            // class instance reminder
            if (m_vtProc != null)
            {
                // Values are read and the handler is removed only when the old processor has
                // variables; in every case the old processor is disposed.
                if (HasVariables)
                {
                    // rescue variable values:
                    clntVals = m_vtProc.VarTextRoot.GetValueDictionary();
                    m_vtProc.VarTextRoot.ControlValueChangedEvent -= OnControlValueChanged_VarTextRoot;
                }
                m_vtProc.L_Dispose();
            }

            // process text:
            m_vtProc = m_varTextComp.GetNewVarTextProcessor();
            if (HasVariables)
            {
                if (clntVals != null)
                {
                    // restore variable values:
                    doClearQaTClnt = !(m_vtProc.VarTextRoot.SetValues(clntVals));
                }

                // graphical representation:
                m_vtProc.VarTextRoot.ControlValueChangedEvent += OnControlValueChanged_VarTextRoot;
                m_vtProc.VarTextRoot.AddToControl(m_pnlVariables);
            }

            m_pnlVariables.ResumeLayout();
            return !doClearQaTClnt;
        }

        private void OnControlValueChanged_VarTextRoot(object sender, ControlValueChangedEventArgs e)
        {
            ShowParametersChanged(true);
        }

        /// <summary>
        /// Returns true, if the provided exception was handled as known input error exception;
        /// false, otherwise. If true an message box informs the user about the problem.
        /// </summary>
        public static bool ShowVarTextErrorMessage(Exception e, string aMsgID)
        {
            // Only a VarTextException counts as a known input error. Any other exception returns
            // false without showing anything, and the caller must handle it.
            bool rc = true; // assume exception known and handled
            string msgex = null;
            ICXHelpTopic helpTopic = null;

            VarTextException vte = e as VarTextException;
            if (vte != null)
            {
                msgex = vte.Message;
                helpTopic = vte.HelpTopic;
            }
            else
            {
                rc = false;
            }

            if (rc)
            {
                // Falls back to a general help topic when the exception carries none.
                if (helpTopic == null) helpTopic = new CXHelpAttribute("hdlgVarTextErrProcessing");
                CXMessageBox.ShowSeriousInputErrorMessage(RM.GetString(aMsgID), msgex, helpTopic);
            }

            return rc;
        }

        public override IButtonControl AcceptButton
        {
            get
            {
                // Without variables there is nothing to confirm, so Enter has no default button.
                if (HasVariables)
                {
                    return m_btnStartProcess;
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Sets the input focus to the next control.
        /// </summary>
        public override void setInnerFocus()
        {
            if (!this.ContainsFocus && HasVariables)
            {
                m_vtProc.VarTextRoot.SetFocus();
            }
        }

        #endregion Setup

        #region ICXStepMarkerRequest Members

        public bool EqualsRequest(ICXStepMarkerRequest aStepMarkerRequest)
        {
            // Compares by reference, so the memento holder matches only this page instance.
            return (aStepMarkerRequest == this);
        }

        /// <summary>
        /// Reaching this page's marker in the undo history means the template is back at the state
        /// the current results were made from.
        /// </summary>
        public void OnGotMarkerPosition_memHolder(CXMementoHolder aMemHolder, StepDoingMode aStepDoingMode)
        {
            SetVarTxtCompChanged(false);
        }

        #endregion // ICXStepMarkerRequest Members

        #region Deletion

        /// <summary>
        /// The order matters: handlers are detached before m_varTextComp is nulled, and the step
        /// marker is removed only while the changed flag is set.
        /// </summary>
        public override void l_close()
        {
            // do this always, since calling open result pages at changes to element nature cannot identify
            // the event handler registrations.
            base.l_close();
            CXUITheme.SInst.GenControlStyleChangedEvent -= OnGenControlStyleChanged_Theme;

            if (m_vtProc != null)
            {
                if (m_vtProc.VarTextRoot != null)
                {
                    m_vtProc.VarTextRoot.ControlValueChangedEvent -= OnControlValueChanged_VarTextRoot;
                }

                m_vtProc.L_Dispose();
                m_vtProc = null;
            }

            if (m_varTxtCompChanged)
            {
                Project prj = m_varTextComp.getProject();
                // The component may already be detached from its project, so the current project
                // is used as a fallback for removing the marker.
                if (prj == null) prj = ProjHandler.Inst.CurrentProject;
                if (prj != null) prj.MementoHolder.RemoveStepMarkerExact(this);
            }
            m_varTextComp.TextChangedEvent -= OnVarTextChanged_varTextComp;
            m_varTextComp = null;
        }

        #endregion Deletion

        #region Event Processing

        /////////////////////////////////
        // Layout calulations
        //

        protected override void CalcPrefCtlSizes()
        {
            SizeF aSizef = SizeF.Empty;
            using (Graphics gr = this.CreateGraphics())
            {
                using (StringFormat strfrmt = new StringFormat())
                {
                    aSizef = gr.MeasureString(m_btnStartProcess.Text, m_btnStartProcess.Font, 0, strfrmt);
                }
            }
            // The button is at least 16 px of text height plus 10 px of padding. Example: 13.2 px
            // text is clamped to 16, giving a height of 26; 60.4 px of width becomes 61 + 16 + 8 =
            // 85.
            int btnh = Math.Max((int)Math.Ceiling(aSizef.Height), 16);
            int btnw = (int)Math.Ceiling(aSizef.Width) + 16;
            btnh += 10;
            btnw += 8;
            m_btnStartProcess.Size = new System.Drawing.Size(btnw, btnh);

            if (HasVariables)
            {
                int varw = this.Width - 2 * STN_PNLVAR_MARGIN;
                m_vtProc.VarTextRoot.SetLayout(varw, true);
            }
        }

        #endregion // Event Processing

        protected override void InnerInvalidateOnTranslationChanges()
        {
        }

        /// <summary>
        /// When the component itself or one of its ancestors is removed, the whole page closes. The
        /// base handling runs only for removals inside this component's subtree.
        /// </summary>
        protected override void OnCmpRemoved_modelComps(object sender, CompCollChangedEventArgs e) // for compo result pages
        {
            if ((e.Component == m_varTextComp) || (m_varTextComp.HasAsAncestor(e.Component)))
            {
                DesignWin.CloseDesPage(this);
            }
            else
            {
                if (e.Component.HasAsAncestor(m_varTextComp)) base.OnCmpRemoved_modelComps(sender, e);
            }
        }

        #region Abstract members in this class.

        // initialize the description providers
        protected virtual void InitDescriptions()
        {
        }

        protected virtual string GetStartProcessText() { return null; }

        // remove results of previous calculations made with the same parameter list.
        protected virtual void ClearResults()
        {
        }

        // respond to the start button click
        protected virtual void RunProcess() { PerformProcessingWithProtocol(); }

        #endregion

        #region Basic Properties

        public VariableTextFile VarTextComponent { get { return m_varTextComp; } }

        public GenVarTextProcessor VarTextProcessor
        {
            get
            {
                return m_vtProc;
            }
        }

        public ProjectUnit XDataUnit
        {
            get
            {
                return m_dataUnit;
            }
        }

        #endregion // Access methods

        #region Further Properties

        public bool HasVariables
        {
            get
            {
                // Before the processor is built, the answer comes from the component; after
                // l_close, when both are null, it is false.
                if (m_vtProc == null)
                {
                    if (m_varTextComp == null) return false;
                    else
                        return m_varTextComp.HasVariables;
                }
                else
                    return m_vtProc.HasVariables;
            }
        }

        protected string GetVarTextCompDisplayName()
        {
            string rc = null;
            // The trailing " * " marks a template that changed after the current results were
            // made.
            if (m_varTxtCompChanged) rc = m_varTextComp.DisplayName + " * ";
            else rc = m_varTextComp.DisplayName;
            return rc;
        }

        #endregion

        #region layout methods

        /// <summary>
        /// Places the variable panel and start button to the correct locations and sizes it to match this window.
        /// </summary>
        protected Rectangle CalcLayoutVarTextControl()
        {
            Rectangle rc = Rectangle.Empty;
            if (HasVariables)
            {
                // calculate size of valTxtCntrl and its container m_pnlVariables
                int x = STN_PNLVAR_MARGIN;
                int y = BORDER_WIDTH_TOP;
                int w = this.Width - 2 * STN_PNLVAR_MARGIN;
                int h = this.Height - BORDER_WIDTH_TOP - STN_PNLVAR_MARGIN;

                // Adapt the layout of the varText controls and require the new width.
                // Keep in mind that in that case the varText controls take the whole width
                // and call SetLayout.
                int varw = w;
                int btnMoveDown = 0;

                // Side-aligned panels take only their minimum width, but never less than the width
                // of the start button. Top and bottom panels span the full width.
                if (m_vtProc.VarTextRoot.Alignment == VarAlignment.Left || m_vtProc.VarTextRoot.Alignment == VarAlignment.Right)
                {
                    varw = m_vtProc.VarTextRoot.GetMinWidth(); // adopt if narrower than CMD button
                    varw = Math.Max(varw, m_btnStartProcess.Width);
                }
                else if (m_vtProc.VarTextRoot.Alignment == VarAlignment.Bottom)
                {
                    // With the panel at the bottom, a margin is kept above the variable controls.
                    btnMoveDown = STN_PNLVAR_MARGIN;
                }

                // SetLayout may resize VarPanel, so the button and panel positions below read its
                // height and width only after this call.
                m_vtProc.VarTextRoot.SetLayout(varw, false);
                // do this after the preceding operation, partially to make shure the var text controls are the master of the choice and maintain any container:
                m_vtProc.VarTextRoot.VarPanel.Top = btnMoveDown;
                m_btnStartProcess.Top = btnMoveDown + m_vtProc.VarTextRoot.VarPanel.Height + STN_PNLVAR_MARGIN;
                // Example with btnMoveDown 0, VarPanel height 100 and button height 26: the button
                // top is 105, its bottom 131, and the panel height 131 + 1 + 5 = 137.
                this.m_pnlVariables.Height = m_btnStartProcess.Bottom + 1 + STN_PNLVAR_MARGIN - btnMoveDown;
                this.m_pnlVariables.Width = m_vtProc.VarTextRoot.VarPanel.Width;

                // adjust width and horizontal location of relevant controls
                // for alignment Left or Right:
                if (m_vtProc.VarTextRoot.Alignment == VarAlignment.Left || m_vtProc.VarTextRoot.Alignment == VarAlignment.Right)
                {
                    // Example: Width 400 and panel width 150 give dw 155 and w 390 − 155 = 235. A
                    // right-side panel then sits at Left 235 + 10 = 245.
                    int dw = m_pnlVariables.Width + STN_PNLVAR_MARGIN;
                    w -= dw;
                    if (m_vtProc.VarTextRoot.Alignment == VarAlignment.Left)
                    {
                        x += dw;
                        m_pnlVariables.Left = STN_PNLVAR_MARGIN;
                    }
                    else
                    {
                        m_pnlVariables.Left = w + 2 * STN_PNLVAR_MARGIN;
                    }
                }
                // for alignment Top or Bottom:
                else
                {
                    h -= m_pnlVariables.Height;
                    m_pnlVariables.Left = x;
                    if (m_vtProc.VarTextRoot.Alignment == VarAlignment.Top)
                    {
                        y += m_pnlVariables.Height;
                        m_pnlVariables.Top = BORDER_WIDTH_TOP;
                    }
                    else
                    {
                        // h has already been reduced by the panel height, so this puts the panel
                        // directly below the result area.
                        m_pnlVariables.Top = BORDER_WIDTH_TOP + h;
                    }
                }

                rc = new Rectangle(x, y, w, h);
            }
            else
            {
                rc = new Rectangle(0, 0, this.Width, this.Height);
            }

            m_pnlVariables.Visible = HasVariables;
            return rc;
        }

        /// <summary>
        /// Used in special applications to set a vertical alignment position of the panel that hosts the var text controls.
        /// Does nothing unless the alignment is VarAlignment.Left or VarAlignment.Right.
        /// </summary>
        protected void SetVarPanelVerticalAlignPos(int aVertPos)
        {
            if (HasVariables)
            {
                // adjust the panel position
                // for alignment Left or Right:
                if (m_vtProc.VarTextRoot.Alignment == VarAlignment.Left || m_vtProc.VarTextRoot.Alignment == VarAlignment.Right)
                {
                    m_pnlVariables.Top = aVertPos;
                }
            }
        }

        #endregion // Layout methods

        #region inner parameter variables listener methods

        /// <summary>
        /// Must be overridden to refresh the result in accordance with the changes in all VariableTextFile children. Usually has
        /// to to call InitVarTextProc() in the base class, which also includes evaluation of the VariableTextFile.CollectVariables() method.
        /// </summary>
        internal virtual void RefreshResultPage()
        {
            // Old results are cleared before the variables are rebuilt. If the rebuild throws, the
            // controls are still refreshed before the exception is passed on.
            ClearResults();
            bool doClearQaTClnt = true;
            try
            {
                doClearQaTClnt = InitVarTextProc();
            }
            catch (VarTextException vte)
            {
                UpdateControlsAfterRefresh();
                throw vte;
            }
            UpdateControlsAfterRefresh();
            StartProcessIfNoPars();
            if (FirstProcessingPerformed && HasVariables)
            {
                // indicate that the parameter were changed after the first processing;
                // in case no parameters are defined the result is always updated immediately.
                ShowParametersChanged(true);
            }
            // The user can turn this message off for good; ShowQaTParValsClearMsg stores that
            // choice.
            if (!doClearQaTClnt && ProjHandler.Inst.ShowQaTParValsClearMsg)
            { // inform the user about losing the variable text values
                CXDialogResult resd = CXMessageBox.ShowMessage(CXIconType.None, RM.GetString("msgDlgQaTParValsClearMnTxt"), RM.GetString("msgDlgQaTParValsClearExTxt"),
                    CXMessageType.Close, true, null,
                    new CXHelpAttribute("hdlgQaTParValsClear")
                );
                ProjHandler.Inst.ShowQaTParValsClearMsg = !resd.UserReqState;
            }
        }

        /// <summary>
        /// May be called at updates of the VariableTextFile node an derived classes need no access to this method. 
        /// </summary>
        private void UpdateControlsAfterRefresh()
        {
            InitWithVarTextComp(); // is required to move the button only
            DesignWin.SetAcceptButton(this); // hidden for no var pars
            if (this.ContainsFocus && HasVariables)
            {
                m_vtProc.VarTextRoot.SetFocus(); // same here
            }
        }

        #endregion

        #region basic XMLVariableTextFile changes handler methods

        private void SetVarTxtCompChanged(bool aState)
        {
            // InitDescriptions runs after the flag is set so the new title can show the " * "
            // marker.
            m_varTxtCompChanged = aState;
            InitDescriptions(); // sets the new title

            // mark the button with caution effect:
            MarkStartButtonCompChanged();

            Project prj = m_varTextComp.getProject();
            if (prj != null)
            {
                if (aState)
                {
                    // The marker registers this page with the undo history, so stepping back to
                    // the marker clears the changed state again.
                    prj.MementoHolder.AddStepMarkerEqual(this);
                }
                else
                {
                    prj.MementoHolder.RemoveStepMarkerExact(this);
                }
            }
        }

        // follow COMPONENT_HAS_CHANGED chart: HAS_CHANGED = mark
        private void MarkStartButtonCompChanged()
        {
            if (m_varTxtCompChanged)
            {
                m_btnStartProcess.SuspendLayout();
                m_btnStartProcess.FlatStyle = FlatStyle.Standard; // for visible image effect
                Image im = null;
                CXIconStyle ws = CXUITheme.ToolStrips.GetToolStripIconStyle(CXToolStripWinType.Main);
                if (ws == CXIconStyle.Classic16)
                {
                    im = RM.GetCachedImage("imIcoWarningClassic16");
                }
                else
                {
                    im = RM.GetCachedImage("imIcoWarningXP16");
                }
                m_btnStartProcess.Image = im;
                m_btnStartProcess.TextImageRelation = TextImageRelation.ImageBeforeText;
                m_ttpBtnStart.ToolTipTitle = RM.GetString("msgTTpVarTxtDefChaTitle");
                string txt = RM.GetString("msgTTpVarTxtDefChaHint1") + "\n" + RM.GetString("msgTTpVarTxtDefChaHint2");
                // Adds 3000 ms to the tooltip display time each time the changed state is marked,
                // so the delay grows with every mark.
                m_ttpBtnStart.AutoPopDelay += 3000;
                m_ttpBtnStart.SetToolTip(m_btnStartProcess, txt);
                m_btnStartProcess.ResumeLayout(true);
            }
            else
            {
                m_btnStartProcess.SuspendLayout();
                m_btnStartProcess.Image = null;
                m_btnStartProcess.FlatStyle = FlatStyle.System;
                m_ttpBtnStart.RemoveAll();
                m_btnStartProcess.ResumeLayout(true);
            }
        }

        #endregion

        #region UI event handlers

        protected virtual void OnClick_btnStart(object sender, System.EventArgs ea)
        {
            RunProcess();
        }

        #endregion // UI event handlers

        private void OnVarTextChanged_varTextComp(object sender, EventArgs e)
        {
            // Only the first change after a clean state is handled, so repeated edits do not
            // register the marker again.
            if (!m_varTxtCompChanged) SetVarTxtCompChanged(true);
        }

        private void OnGenControlStyleChanged_Theme(object sender, System.EventArgs e)
        {
            CXUITheme.StyledElements.SetWinStyle(m_btnStartProcess);
        }

        /// <summary>
        /// This is mutable and shared by every page; the layout reads it as the top offset.
        /// </summary>
        protected static int BORDER_WIDTH_TOP = 10;
    }
}
