/*
 * Runs a query against the page's XML data and shows the outcome in one of two ways: a
 * hierarchical element table when the processor returns an XmlNodeList, or a read-only text box
 * for any other value. A "no results" label lies over the table when it is empty. The variable
 * panel, processing flow and parameter tracking come from the base page, which calls back into
 * PerformProcessing, ClearResults and RunProcess. m_resultTableVisible and m_resTableModel are
 * shared by layout, focus, printing and the model-change handlers. For printing, Print first
 * builds m_printObjects, and GetNextPrintObject then walks that list object by object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Valrozo.Ctls.DesPage.Edit.XML;
using Valrozo.Ctls.DesPage.VarText;
using Valrozo.Main;
using Valrozo.Model;
using Valrozo.Model.Query;
using Valrozo.Print;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Animation;
using Valrozo.CYREZA.Ctls.Table;
using Valrozo.CYREZA.Dialog.MessageBox;
using Valrozo.CYREZA.Help;
using Valrozo.CYREZA.Print;
using Valrozo.CYREZA.Theme;
using Valrozo.Print.DataObject;
using Valrozo.TypeLib.XML;

namespace Valrozo.Ctls.DesPage.Query
{
    [CXHelp("htDesPgQueryResult")]
    public class QueryResultPage : VariableResultPage, I_PrintablePage, I_ExpandableElementsPage, ICXPrintDataProvider
    {
        /// <summary>
        /// Returned by getToolBarType, so the page's toolbar is always a QueryResultToolBar.
        /// </summary>
        private static System.Type STAT_L_ToolBarType
                                       = typeof(QueryResultToolBar);

        private Label m_lblResult;
        private XMLElementTable m_tblQueryResult;
        private QueryResultTableModel m_resTableModel;
        private Label m_lblNoResults;
        /// <summary>
        /// Mirrors m_tblQueryResult.Visible and is set only through SetResultTableVisible. It
        /// decides whether focus, printing and RunProcess treat the table as the current result.
        /// </summary>
        private bool m_resultTableVisible;
        private RichTextBox m_txbQueryResult;
        /// <summary>
        /// Rebuilt from scratch by FillPrintObjectList on each Print call, and its items are
        /// disposed at the end of that call.
        /// </summary>
        private List<ICXPrintableObject> m_printObjects;
        /// <summary>
        /// Created lazily from the page font on the first Print, reused by later prints, and
        /// disposed and nulled in l_close.
        /// </summary>
        private Font m_printfontEmph;
        private Font m_printfontItalic;

        #region /* Construction and Destruction */

        public QueryResultPage(TWin.Design aDesWin, 
                               XPathDefFile anXPathComp, 
                               int aPageResultCounter) 
                                 : base(aDesWin, anXPathComp, aPageResultCounter)
        {
            InitializeComponent();

            L_Init();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// Inherited classes should clean up there unmanaged resources in there
        /// own Dispose and finalize implementation!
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


        #region Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion
        #endregion /* Construction and Destruction */
        #region /* Implementation */

        private void L_Init()
        {
            ImageName = "imIcoQueryResult#it#";

            // The model starts on an empty root, and ShowRoot is off so that only result nodes
            // appear as rows.
            m_resTableModel = new QueryResultTableModel(
                            new QueryResultRoot(null, null, null, false));
            m_resTableModel.ShowRoot = false;

            string tblHeader 
                           = CXResMan.RM.GetString("ctlXMLQueryResults");

            m_tblQueryResult 
                           = new XMLElementTable(this, m_resTableModel, tblHeader);
            m_tblQueryResult.BasicDataView.CellViewController 
                           = new QueryResultTableViewController();

            m_lblResult = new Label();
            m_lblNoResults = new Label();
            m_txbQueryResult = new RichTextBox();
            SuspendLayout();

            // Needs m_resTableModel to exist already, because hiding the table checks its
            // RowCount.
            SetResultTableVisible(false);
            m_tblQueryResult.Left = 1;
            m_tblQueryResult.BasicDataView.SelectFirstCellOnFocus = false;

            m_lblResult.Text 
                           = CXResMan.RM.GetString("ctlParTxtResultLblResult");
            m_lblResult.Left = 1;
            m_lblResult.Height = m_lblResult.PreferredHeight;
            m_lblResult.Visible = false;
            // Must run after both labels and the text box are created, because it reads
            // m_lblNoResults and copies its font to the text box.
            SetEmphasisCtlFont();

            m_lblNoResults.AutoSize = true;
            m_lblNoResults
                            .Text = CXResMan.RM.GetString("lblGenSearchNoResult");
            m_lblNoResults.Visible = false;

            m_txbQueryResult.Left = 1;
            m_txbQueryResult.ShowSelectionMargin = true;
            m_txbQueryResult.ReadOnly = true;
            m_txbQueryResult.Multiline = true;
            m_txbQueryResult.BorderStyle = BorderStyle.None;
            m_txbQueryResult.Visible = false;

            // In a WinForms Controls collection, lower indexes are drawn on top. The text box and
            // the no-results label therefore lie over the table that shares their area.
            Controls.AddRange(new Control[] {m_txbQueryResult, 
                                             m_lblNoResults, 
                                             m_lblResult, 
                                             m_tblQueryResult});

            // Colours, preferred sizes and layout are applied only after the controls are added,
            // while layout is still suspended.
            SetUIColors();
            CalcPrefCtlSizes();
            adjustCtls();
            ResumeLayout(false);
            DisposableInit();
        }


        private void SetEmphasisCtlFont()
        {
            // The emphasis font is the page font at 1.6 times its size, in bold; for example, 8.25
            // pt becomes 13.2 pt. The text box uses the same font object as the label.
            if (m_lblNoResults != null)
                m_lblNoResults.Font 
                          = CXFonts.GetFont(Font.FontFamily.Name,
                                   Font.Size * 1.6f, FontStyle.Bold);

            if (m_txbQueryResult != null)
                m_txbQueryResult.Font = m_lblNoResults.Font;
        }


        /// <summary>
        /// Also called from OnThemeColorsChanged, so the colours follow the current theme.
        /// </summary>
        private void SetUIColors()
        {
            if (m_lblNoResults != null)
            {
                m_lblNoResults.BackColor = CXUITheme.Colors.Window.Value;
                m_lblNoResults.ForeColor = CXUITheme.Colors.WinTextDisabled;
            }

            if (m_txbQueryResult != null)
            {
                m_txbQueryResult.BackColor 
                               = CXUITheme.Colors.WinMinWinText;
                m_txbQueryResult.ForeColor
                               = CXUITheme.Colors.WindowText.Value;
            }
        }


        protected override void InitWithVarTextComp()
        {
            base.InitWithVarTextComp();

            // When the component has variables, the empty result table is shown at once, and the
            // scalar-result controls are hidden.
            if (HasVariables)
            {
                m_lblResult.Visible = false;
                m_txbQueryResult.Visible = false;
                SetResultTableVisible(true);
                SynchronizeActiveToolBar();
            }

            adjustCtls();
        }


        /// <summary>
        /// Returns true when the exception was reported to the user. A QueryException gives its own
        /// message and help topic, with a generic topic used when it has none. Any other exception
        /// goes to ShowVarTextErrorMessage, and that call's result is returned. Callers rethrow the
        /// exception when this returns false.
        /// </summary>
        public static bool ShowQueryErrorMessage(Exception e)
        {
            bool bHandled = true;
            string addToMsg = null;
            ICXHelpTopic anHelpTopic = null;

            QueryException qe = e as QueryException;
            if (qe != null)
            {
                addToMsg = qe.Message;
                anHelpTopic = qe.HelpTopic;
            }
            else
                bHandled = false;

            if (bHandled)
            {
                if (anHelpTopic == null)
                    anHelpTopic = new CXHelpAttribute("hdlgQueryErrProcessing");

                CXMessageBox
                .ShowInputErrorMessage(CXResMan.RM.GetString("msgQueryNotExecM"),
                                       addToMsg, anHelpTopic);
            }
            else
                bHandled = ShowVarTextErrorMessage(e, "msgQueryNotExecM");

            return bHandled;
        }


        public override void setInnerFocus()
        {
            // Does nothing if focus is already inside the page. Without variables, focus goes to
            // whichever result control is currently shown.
            if (!ContainsFocus)
            {
                base.setInnerFocus();

                if (!HasVariables)
                {
                    if (m_resultTableVisible)
                        m_tblQueryResult.L_Focus();
                    else
                        m_txbQueryResult.Focus();
                }
            }
        }

        #region ICXPrintDataProvider Members

        /// <summary>
        /// The print controller calls this over and over. A null argument returns the first object;
        /// otherwise the object after the last occurrence of the argument is returned. Null ends
        /// the sequence when the argument is the final item or is not in the list. For example,
        /// with three objects, passing the one at index 2 gives null.
        /// </summary>
        public ICXPrintableObject GetNextPrintObject(ICXPrintableObject aLastPrtObject)
        {
            ICXPrintableObject nextPrtObj = null;

            if (m_printObjects.Count > 0)
            {
                if (aLastPrtObject == null)
                    nextPrtObj = m_printObjects[0];
                else
                {
                    int lastIndex = m_printObjects.LastIndexOf(aLastPrtObject);
                    if (lastIndex >= 0 && lastIndex < m_printObjects.Count-1)
                        nextPrtObj = m_printObjects[lastIndex+1];
                }
            }

            return nextPrtObj;
        }

        /// <summary>
        /// Builds the printed content in order: when there are variables, each label and value
        /// pair, then a "results not in sync" note if the parameters changed, and after that the
        /// result table or the scalar text. If neither result control is visible, no result part is
        /// added.
        /// </summary>
        private void FillPrintObjectList()
        {
            m_printObjects = new List<ICXPrintableObject>();

            if (HasVariables)
            {
                m_printObjects.Add(new StnSpacingPrinter(0.5f, Font));
                string noUserInputText = CXResMan.RM
                                .GetString("ctlQueryResultMsgNoInputPrn");

                // Each entry holds a label in [0], which may be null and is then left out, and the
                // entered value in [1].
                List<string[]> varValues = QueryProcessor.VarTextRoot
                                        .GetActiveLabelValueList(true);

                for (int i=0; i<varValues.Count; i++)
                {
                    if (i > 0)
                        m_printObjects.Add(new StnSpacingPrinter(1, Font));

                    if (varValues[i][0] != null)
                    {
                        m_printObjects
                                .Add(new SimpleTextPrinter(varValues[i][0], 
                                                           m_printfontEmph));

                        m_printObjects.Add(new StnSpacingPrinter(0.2f, Font));
                    }

                    string valueText = varValues[i][1];
                    Font  aFont = Font;
                    // An empty value prints a localized "no input" text in italics. A value with
                    // leading or trailing whitespace is quoted so that the whitespace shows; for
                    // example, " ab" prints as "' ab'".
                    if (String.IsNullOrEmpty(valueText))
                    {
                        valueText = noUserInputText;
                        aFont = m_printfontItalic;
                    }
                    else
                    {
                        string trimmedText = valueText.Trim();
                        if (trimmedText.Length != valueText.Length)
                            valueText = "'" + valueText + "'";
                    }

                    m_printObjects.Add(new SimpleTextPrinter(valueText, 
                                                              aFont));
                }


                // A larger gap separates the parameter block from the result part.
                m_printObjects.Add(new StnSpacingPrinter(2, Font));

                if (ParametersChanged)
                {
                    string resultNotSyncText = CXResMan.RM
                                     .GetString("ctlQueryResultMsgResNotSyncPrn");

                    string[] columnHeads = new string[] {resultNotSyncText};


                    m_printObjects.Add(new SimpleTextPrinter(columnHeads, 
                                                             Font));
                                                             
                    m_printObjects.Add(new StnSpacingPrinter(1, Font));
                                                             
                }
            }


            if (m_resultTableVisible)
            {
                // The table printer is given the live result model, and the first column header as
                // its heading.
                m_printObjects.Add(new StnElementTablePrinter(m_resTableModel,
                                           m_tblQueryResult.Font, true,
                                            m_tblQueryResult
                                            .ColumnsModel[0].HeaderValue, null));
            }
            else
                if (m_txbQueryResult.Visible)
                {
                    // The scalar result is printed as a header row with the result label's text in
                    // control colours, a small gap, and then the text box lines.
                    string[] columnHeads = new string[] {m_lblResult.Text};

                    m_printObjects
                               .Add(new SimpleTextPrinter(columnHeads,
                                                          m_lblResult.Font,
                                        CXUITheme.Colors.GetControl(true),
                                 CXUITheme.Colors.GetControlTextNormal(true)));

                    m_printObjects.Add(new StnSpacingPrinter(0.5f, Font));

                    m_printObjects.Add(new SimpleTextPrinter(m_txbQueryResult.Lines,
                                                             m_txbQueryResult.Font));
                }
        }

        #endregion

        #endregion /* Implementation */
        #region /* ICXDesPageWithComponentEditor overrides */

        /// <summary>
        /// Is true if page usually will open the doc object
        /// for aComp in its own editor instead of selecting.
        /// (usually inherited for textual and a few other pages.
        /// </summary>
        public override bool OpenNewComponentInEditor
        {
            get { return true; }
        }


        /// <summary>
        /// Is not null if corresponding editor determines, 
        /// that doc object is viewable on page. Usually selecting.
        /// (usually inherited for textual and a few other pages.
        /// </summary>
        public override GenDesPageWithSelection GetComponentEditor(Model.Component aComp)
        {
            // Claims a component only when the table has rows and the model contains that
            // component; otherwise it returns null.
            if (m_resTableModel != null && m_resTableModel.RowCount > 0)
            {
                if (m_resTableModel.ContainsComponent(aComp))
                    return this;
            }

            return null;
        }

        public override void DoCommandEnabling()
        {
            base.DoCommandEnabling();

            // With exactly one selected non-project component that appears as a top-level row
            // (node depth 1), same-level related commands are disabled after the base enabling.
            if (SelectedComponents.Count == 1
                &&
                !SelectedComponents.HasOnlyProject)
            {
                Model.Component sComp = SelectedComponents[0];
                int rowNo
                  = m_resTableModel.GetRowNo(sComp);
                if (rowNo >= 0)
                {
                    XMLElementTableRow aRow = m_resTableModel.GetRow(rowNo);
                    if (aRow != null && aRow.GetNodeDepth() == 1)
                        ProjHandler.Inst.DisableSameLevelRelatedCmds();
                }
            }
        }

        #endregion /* ICXDesPageWithComponentEditor overrides */
        #region /* I_PrintablePage implement. */

        public void Print(Option aPrnOption)
        {
            // Printing is refused before the first query run. If the parameters changed since
            // then, the user must confirm, and No cancels the print.
            if (!FirstProcessingPerformed)
            {
                CXMessageBox.ShowMessage(
                        CXResMan.RM.GetString("msgStartPrnBeforeQPerformedM"),
                        CXResMan.RM.GetString("msgStartPrnBeforeQPerformedH"));
                return;
            }

            if (ParametersChanged)
            {
                CXDialogResult dlgRes 
                = CXMessageBox.ShowMessage(CXIconType.None,
                        CXResMan.RM.GetString("msgStartPrnAfterQParamChaQ"),
                        CXResMan.RM.GetString("msgStartPrnAfterQParamChaH"),
                        CXMessageType.YesNo, 
                        new CXHelpAttribute("hdlgStartPrnAfterQParamCha"), 
                        CXDefaultButton.Btn0);

                if (dlgRes.DlgResult == DialogResult.No)
                    return;
            }



            string rpTitle = CXResMan.RM
                            .GetString("prnQueryResultPageFTitle");
            CyrezaDocHeader aStnDocHeader 
                    = new CyrezaDocHeader(rpTitle,
                                       VarTextComponent.DisplayName,
                                       false);

            CyrezaPageHeader aStnPageHeader 
                    = new CyrezaPageHeader(VarTextComponent.DisplayName, false);

            CyrezaFooter aStnFooter 
                    = new CyrezaFooter(VarTextComponent.getProject().DisplayName,                        false);

            // The print fonts depend on the page font at the time of the first print and are not
            // rebuilt when the font changes later.
            if (m_printfontEmph == null)
                m_printfontEmph = CXFonts.GetFont(Font, FontStyle.Bold);

            if (m_printfontItalic == null)
                m_printfontItalic = CXFonts.GetFont(Font, FontStyle.Italic);



            // Must be filled before printing starts, since this page is handed to the controller
            // and GetNextPrintObject reads the list.
            FillPrintObjectList();


            CXPrintController printer = null;
            try
            {
                printer = new CXPrintController(VarTextComponent.DisplayName,
                                                this.Font,
                                                this,
                                                aStnDocHeader,
                                                aStnPageHeader,
                                                aStnFooter);
                printer.Print(aPrnOption);
            }
            catch (System.Drawing.Printing.InvalidPrinterException e)
            {
                // Only an invalid printer is reported here. Other exceptions propagate, but the
                // finally block still disposes everything.
                CXMessageBox.ShowSysExceptionError(e);
            }
            finally
            {
                // The print objects, the controller and the headers are disposed after each print,
                // whether it succeeded or failed.
                foreach (ICXPrintableObject printObj in m_printObjects)
                {
                    printObj.L_Dispose();
                }

                if (printer != null)
                    printer.L_Dispose();

                aStnDocHeader.L_Dispose();
                aStnPageHeader.L_Dispose();
                aStnFooter.L_Dispose();
            }
        }

        #endregion /* I_PrintablePage implement. */
        #region /* I_ExpandableElementsPage implement. */

        /// <summary>
        /// The expand and collapse commands act only on the result table, even while the text box
        /// is the visible result.
        /// </summary>
        public void FullExpand()
        {
            m_tblQueryResult.FullExpand();
        }
        public void FullCollapse()
        {
            m_tblQueryResult.FullCollapse();
        }
        public bool CanFullExpandOrCollapse()
        {
            return m_tblQueryResult.CanFullExpandOrCollapse();
        }

        #endregion /* I_ExpandableElementsPage implement. */

        #region /* DesPageBase overrides */

        public override Type getToolBarType()
        {
            return STAT_L_ToolBarType;
        }


        public override void l_close()
        {
            // The model is detached from the table before either is disposed. After this,
            // m_resTableModel is null, which the null checks in GetComponentEditor and
            // SelectComponent allow for.
            base.l_close();

            m_tblQueryResult.TableModel = null;
            m_tblQueryResult.L_Dispose();
            m_resTableModel.L_Dispose();
            m_resTableModel = null;


            if (m_printfontEmph != null)
            {
                m_printfontEmph.Dispose();
                m_printfontEmph = null;
            }
            if (m_printfontItalic != null)
            {
                m_printfontItalic.Dispose();
                m_printfontItalic = null;
            }
        }

        public override void SelectComponent(Model.Component aComp)
        {
            // Selection is passed to the table only when it has rows.
            if (m_resTableModel != null
                &&
                m_resTableModel.RowCount > 0)
                SelectHierachicalComponent(aComp, m_tblQueryResult);
        }

        /// <summary>
        /// Lays out the result controls inside the area the base page leaves beside the variable
        /// panel. If that area starts at the top edge, it is moved down by BORDER_WIDTH_TOP and
        /// shrunk by the same amount, so its bottom stays where it was. The label and the table
        /// share the same top, and the text box starts 3 px below the label. For example, with
        /// Y=10, H=200 and a 17 px label, the text box gets Y=30 and H=180.
        /// </summary>
        protected override void adjustCtls()
        {
            SuspendLayout();

            Rectangle tableBounds = CalcLayoutVarTextControl();

            if (tableBounds.Top == 0)
            {
                tableBounds.Y = BORDER_WIDTH_TOP;
                tableBounds.Height -= BORDER_WIDTH_TOP;
            }

            m_lblResult.Top = tableBounds.Top;
            m_lblResult.Left = tableBounds.Left;
            m_lblResult.Width = tableBounds.Width;
            m_tblQueryResult.Bounds = tableBounds;

            int lblResultHeight = m_lblResult.Height + 3;

            Rectangle txbBounds = new Rectangle(tableBounds.X,
                               tableBounds.Y + lblResultHeight,
                               tableBounds.Width,
                               tableBounds.Height - lblResultHeight);

            m_txbQueryResult.Bounds = txbBounds;


            // Aligns the variable panel with the first row below the table's column header.
            if (m_tblQueryResult.ColHeaderDataView != null)
            {
                SetVarPanelVerticalAlignPos(m_tblQueryResult.Top 
                                            + m_tblQueryResult.ColHeaderDataView
                                            .Height);
            }

            m_lblNoResults.Location = StnLblNoResultLocation;

            ResumeLayout();
        }

        protected override void CalcPrefCtlSizes()
        {
            base.CalcPrefCtlSizes();
            // Refreshes the label height after the base sizing, because adjustCtls uses it to
            // place the text box.
            m_lblResult.Height = m_lblResult.PreferredHeight;
        }


        public override void OnDataSchemaChanged(I_SchemaComponent aSComp)
        {
            // The hot cell and the cached cell views are cleared before the model rebuilds for the
            // schema change. The cast needs the controller set in L_Init to derive from
            // XMLElementTableViewController.
            m_tblQueryResult.BasicDataView.UnsetHotCell();
            ((XMLElementTableViewController)
                m_tblQueryResult.BasicDataView.CellViewController)
                                                        .ClearViewCache();

            // this clears selection:
            m_resTableModel.SchemaChange(aSComp);
        }


        protected override void InnerInvalidateOnTranslationChanges()
        {
            base.InnerInvalidateOnTranslationChanges();
            // Repaints every column, starting at index 0, so translated texts are shown.
            m_tblQueryResult.BasicDataView.InvalidateAllColumns(0);
        }


        protected override void OnThemeColorsChanged()
        {
            base.OnThemeColorsChanged();
            // Reapplies the theme colours to the no-results label and the text box.
            SetUIColors();
        }

        #endregion /* DesPageBase overrides */
        #region /* DesPageWithVarTextBase overrides */

        protected override void InitDescriptions()
        {
            // The two resource strings take the same values in a different order: the short
            // description gets (ResultNumber, name), and the page text gets (name, ResultNumber).
            string doName = GetVarTextCompDisplayName();
            string desStr = CXResMan.RM.GetString("ctlQueryResultPageShDesc");
            ShortDesc = string.Format(desStr, ResultNumber, doName);

            desStr = CXResMan.RM.GetString("ctlParTxtResultPageLbl");
            Text = string.Format(desStr, doName, ResultNumber);
        }

        protected override string GetStartProcessText()
        {   
            return CXResMan.RM.GetString("ctlParTextQResultBtnStart");
        }
        protected override string GetMsgResultNotInSync()
        {
            return CXResMan.RM.GetString("ctlQueryResultMsgResNotSync");
        }
        protected override string GetMsgProcessingPerformed()
        {
            return CXResMan.RM.GetString("msgQResultXPathPerformed");
        }
        protected override string GetMsgProcessingAborted()
        {
            return CXResMan.RM.GetString("msgQResultXPathAborted");
        }
        protected override string MessageCoordinatorID
        {
            get { return "XPathExec"; }
        }
        protected override bool ResultIsVisible
        {
            // True while either kind of result is shown.
            get { return m_resultTableVisible || m_txbQueryResult.Visible; }
        }

        /// <summary>
        /// An XmlNodeList goes into the table; any other result is shown as its ToString() text.
        /// When the list exceeds SearchReplacePage.MaxResultListCount and the model is not yet
        /// shortened, or the reverse, the model is first emptied and the first column header
        /// switched. For example, with a limit of 1000, a result of 1500 nodes following a full
        /// list empties the model and sets the "short" header before filling it.
        /// </summary>
        protected override void PerformProcessing()
        {
            object result = QueryProcessor.DoProcessing(XDataUnit.XMLData);

            XmlNodeList aQResultList = result as XmlNodeList;
            if (aQResultList != null)
            {
                if (aQResultList.Count > SearchReplacePage.MaxResultListCount)
                {
                    if (!m_resTableModel.IsShortened)
                    {
                        m_resTableModel.Fill(null);
                        m_tblQueryResult.SetFirstColHeader(
                                          CXResMan.RM.GetString("ctlXMLQueryResultsShort"));
                    }
                }
                else
                {
                    if (m_resTableModel.IsShortened)
                    {
                        m_resTableModel.Fill(null);
                        m_tblQueryResult.SetFirstColHeader(
                                         CXResMan.RM.GetString("ctlXMLQueryResults"));
                    }
                }
                m_resTableModel.Fill(aQResultList);
                m_lblResult.Visible = false;
                m_txbQueryResult.Visible = false;
                SetResultTableVisible(true);
                ShowResultCountMessage(aQResultList.Count);

                // Only the node-list branch resets ParametersChanged directly; the scalar branch
                // uses ShowParametersChanged(false).
                FirstProcessingPerformed = true;
                ParametersChanged = false;
            }
            else
            {  
                m_txbQueryResult.Text = result.ToString();
                SetResultTableVisible(false);
                m_lblResult.Visible = true;
                m_txbQueryResult.Visible = true;
                FirstProcessingPerformed = true;


                ShowParametersChanged(false);
            }
            // Both branches clear the component selection and the table selection, so no old
            // element stays selected.
            ClearSelectedComponents();

            // to prevent element selections:
            m_tblQueryResult.BasicDataView.ClearSelection(); 
     
            SynchronizeActiveToolBar();
        }

    
        protected override void ClearResults()
        {
            ClearSelectedComponents();
            m_txbQueryResult.Clear();
            // Clears both result controls; visibility is left unchanged.
            m_resTableModel.Fill(null);
        }

        internal override void RefreshResultPage()
        {
            bool doRefresh = true;
            // Any cell edit in progress is ended first. If StopEditing returns false, the refresh
            // is skipped.
            if (m_tblQueryResult != null 
                && 
                m_tblQueryResult.BasicDataView != null 
                && 
                m_tblQueryResult.BasicDataView.IsEditing)
            {
                doRefresh = m_tblQueryResult.BasicDataView.StopEditing();
            }

            if (doRefresh)
            {
                try
                {
                    base.RefreshResultPage();
                }
                catch (Exception e)
                {
                    // Errors the query page cannot report are rethrown.
                    if (!ShowQueryErrorMessage(e))
                        throw e;
                }
            }
        }

        protected override void OnClick_btnStart(object sender, EventArgs ea)
        {
            // A click while a cell is being edited only ends the edit. The query runs on the next
            // click.
            if (m_tblQueryResult.BasicDataView.IsEditing)
            {
                m_tblQueryResult.BasicDataView.StopEditing();
            }
            else
            {
                try
                {
                    base.OnClick_btnStart(sender, ea);
                }
                catch (Exception e)
                {
                    if (!ShowQueryErrorMessage(e))
                        throw e;
                }
            }
        }

        protected override void RunProcess()
        {
            // The no-results label is hidden during the run. If the run is empty again, it comes
            // back animated only when it was visible before; otherwise it simply appears.
            bool showAnimation = m_lblNoResults.Visible;
            m_lblNoResults.Visible = false;

            base.RunProcess();

            if (m_resultTableVisible)
            {
                if (m_resTableModel.RowCount == 0)
                {
                    if (showAnimation)
                    {
                        CXControlAnimator animator 
                                     = new CXControlAnimator(m_lblNoResults,
                                                           StnLblNoResultLocation,
                                                           m_tblQueryResult.ScrollableTableView);
                        animator.Animate();
                        animator.L_Dispose();
                    }
                    else
                        m_lblNoResults.Visible = true;
                }
                else
                    if (m_resTableModel.IsShortened
                        &&
                        ProjHandler.Inst.ShowQueryResShortndMsg)
                    {
                        SearchReplacePage
                             .ShowResultListShortened(m_resTableModel.TotalElementCount,
                                                      "hdlgQueryResShortnd");
                    }
                    

            }
        }

        #endregion /* DesPageWithVarTextBase overrides */
        #region /* Other members */


        public XPathDefFile XPathComponent
        {
            // The casts assume the base component and processor are always an XPathDefFile and a
            // QueryProcessor.
            get { return (XPathDefFile)VarTextComponent; }
        }

        public QueryProcessor QueryProcessor
        {
            get { return (QueryProcessor)VarTextProcessor; }
        }

        private void ShowResultCountMessage(int aCnt)
        {
            string mFormatStr 
                        = CXResMan.RM.GetString("ctlQueryResultMsgResultCount");
            string mStr
                        = string.Format(mFormatStr, aCnt);

            // Shows the count in the status area, for example "42" formatted into the localized
            // message.
            SetCurrentStatusInfo(null, mStr);
        }

        
        private void SetResultTableVisible(bool aVisibleState)
        {
            m_tblQueryResult.Visible = aVisibleState;
            m_resultTableVisible = aVisibleState;
            // Hiding the table also empties its model when it has rows, so stale rows are not kept
            // behind the text result.
            if (!aVisibleState
                &&
                m_resTableModel.RowCount > 0)
                m_resTableModel.Fill(null);
        }

        private Point StnLblNoResultLocation
        {
            get
            {
                // Placed 20 px right of the table's left edge and 20 px below its column header.
                // For example, a table at (1, 5) with a 22 px header gives (21, 47).
                return new Point(m_tblQueryResult.Left + 20, 
                                 m_tblQueryResult.Top
                                 + m_tblQueryResult.ColumnHeaderHeight + 20);
            }
        }


        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            // Recomputes the emphasis font so the no-results label and the text box scale with the
            // page font.
            SetEmphasisCtlFont();
        }

        protected override void OnCmpAdded_modelComps(object sender, 
                                                   CompCollChangedEventArgs e)
        {
            // Only components without their own design page are inserted as nodes, at the index
            // given in the event.
            if (!e.Component.HasDesPage)
            {
                m_resTableModel.InsertNode(e.Component, e.CompIndex);
            }

            base.OnCmpAdded_modelComps(sender, e);
        }

        protected override void OnCmpRemoved_modelComps(object sender,
                                                   CompCollChangedEventArgs e)
        {
            // Removal always deletes the node, whether or not the component was inserted.
            m_resTableModel.DeleteNode(e.Component);
            base.OnCmpRemoved_modelComps(sender, e);
        }

        protected override void OnCmpPropCha_proj(object sender,
                                     ComponentPropertyChangedEventArgs cpcea)
        {
            XMLElementSpec elemSpec 
                         = cpcea.MemberSpec as XMLElementSpec;

            // Node content is refreshed only for changes to XML element members.
            if (elemSpec != null)
            {
                m_resTableModel.RefreshNodeContent(cpcea.Component);
            }

            base.OnCmpPropCha_proj(sender, cpcea);
        }

        protected override void OnCmpDisplayNameCha_proj(object sender,
                                            ComponentDisplayElementChangedEventArgs cpcea)
        {
            // A rename of the page's own component updates the page title and description; any
            // other rename refreshes that node's anchor text.
            if (cpcea.Component == VarTextComponent)
            {
                InitDescriptions();
            }
            else
                m_resTableModel.RefreshNodeAnchor(cpcea.Component);

            base.OnCmpDisplayNameCha_proj(sender, cpcea);
        }

        protected override void OnCmpDisplayTitelCha_proj(object sender,
                                            ComponentDisplayElementChangedEventArgs cpcea)
        {
            m_resTableModel.RefreshNodeContent(cpcea.Component);

            base.OnCmpDisplayTitelCha_proj(sender, cpcea);
        }

        #endregion /* Other members */
    }
}
