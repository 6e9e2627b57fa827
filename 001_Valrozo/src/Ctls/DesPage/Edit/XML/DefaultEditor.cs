/*
 * Design page editor that shows a component's XML elements in a hierarchical table and keeps the
 * table in step with the model. Construction builds an XMLElementTableModel over the edited
 * component and an XMLElementTable on top of it. Later model events are forwarded to the table
 * model, which refreshes the affected rows: components added or removed, property, name and title
 * changes, and schema changes. The page also prints the table as a single print object and
 * forwards full expand and collapse to the table. On l_close it tears down table and model before
 * calling the base class.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Valrozo.TypeLib.XML;
using Valrozo.Model;
using Valrozo.CYREZA.Help;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Print;
using Valrozo.Print;
using Valrozo.Print.DataObject;
using Valrozo.Ctls.TWin;
using Valrozo.CYREZA.Dialog.MessageBox;
using Valrozo.CYREZA.Ctls.Table.Model;

namespace Valrozo.Ctls.DesPage.Edit.XML
{
    [CXHelp("htDesPgStdEdit")]
    public class DefaultEditor : GenCmpEditor, I_PrintablePage, ICXPrintDataProvider, I_ExpandableElementsPage
    {   
        #region instance vars
        /// <summary>
        /// Top margin in pixels above the table. L_Init places the table at this y offset and
        /// adjustCtls subtracts it from the height, so both use the same value.
        /// </summary>
        static internal int BORDER_WIDTH_TOP = 10;
        
        /// <summary>
        /// Returned from getToolBarType, so every DefaultEditor asks for a
        /// DefHierarchicalElementToolBar.
        /// </summary>
        static private Type STAT_L_ToolBarType = typeof(DefHierarchicalElementToolBar);

        private XMLElementTable m_tblXmlElements;

        private XMLElementTableModel m_tableModel;
        #endregion // instance vars

        #region constructors + init
        /// <summary>
        /// 
        /// </summary>
        /// <param name="aDesWin"></param>
        /// <param name="anEditComponent"></param>
        public DefaultEditor(Design aDesWin, Component anEditComponent)
            : base(aDesWin, anEditComponent)
        {
            InitializeComponent();


            // Errors while building the table are shown in a system exception message box and not
            // rethrown. Construction therefore completes even if L_Init stops part-way, and the
            // table fields may then still be null.
            try
            {
                L_Init();
            }
            catch (Exception e)
            {
                CXMessageBox.ShowSysExceptionMessage(e.Message + "\n\n" + e.StackTrace);
            }
        }

        private void L_Init()
        {
            m_tableModel = new XMLElementTableModel(EditComponent);
            m_tblXmlElements = new XMLElementTable(this, m_tableModel, null);

            // ComponentSchemaChanged casts this controller back to XMLElementTableViewController
            // to clear its cache. A controller of another type would make that cast throw.
            m_tblXmlElements.BasicDataView.CellViewController = new XMLElementTableViewController();

            // Layout is suspended while the table is positioned and added. ResumeLayout(false)
            // re-enables layout without forcing an immediate layout pass.
            this.SuspendLayout();
            // An x of 1 together with the width reduction of 2 in adjustCtls leaves a 1 px margin
            // on the left and right.
            m_tblXmlElements.Location = new Point(1, BORDER_WIDTH_TOP);
            Controls.AddRange(new Control[] { m_tblXmlElements });
            this.ResumeLayout(false);
        }
        #endregion // constructors + init

        #region designer stuff
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
        #endregion // designer stuff

        #region GenCmpEdior service implementation
        public override void setInnerFocus()
        {
            // Focus only moves into the table when no child already has it, so a control that is
            // already focused inside the page keeps focus.
            if (!ContainsFocus)
            {
                m_tblXmlElements.L_Focus();
            }
        }
        #endregion // GenCmpEdior service implementation

        #region I_PrintablePage implementation
        public ICXPrintableObject GetNextPrintObject(ICXPrintableObject aLastPrtObject)
        {
            // Print objects are requested until null comes back. The first call (null) returns one
            // printer over the table model; the second call disposes that printer and returns
            // null. The whole table therefore prints as exactly one object.
            if (aLastPrtObject == null)
            {
                return new StnElementTablePrinter(m_tableModel, Font);
            }
            else
            {
                aLastPrtObject.L_Dispose();
                return null;
            }
        }
        public override bool OpenNewComponentInEditor
        {
            get
            {
                return true;
            }
        }

        public override void DoCommandEnabling()
        {
            base.DoCommandEnabling();

            // After the base enabling, commands that act on components at the same level are
            // switched off when the only selected component is the edited component itself.
            if (SelectedComponents.Count == 1 && SelectedComponents[0] == EditComponent)
            {
                Valrozo.Main.ProjHandler.Inst.DisableSameLevelRelatedCmds();
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="aPrnOption"></param>
        public void Print(Option aPrnOption)
        {
            // Headers and footer are created before the try, so the finally block can dispose them
            // whether printing succeeds or fails.
            StnCompDocHeader aDocHeader = new StnCompDocHeader(EditComponent, false);
            StnCompPageHeader aPageHeader = new StnCompPageHeader(EditComponent, false);
            CyrezaFooter aFooter = new CyrezaFooter(EditComponent.getProject().DisplayName, false);

            CXPrintController aPrintController = null;
            try
            {
                aPrintController = new CXPrintController(EditComponent.DisplayName,
                    Font, this, aDocHeader, aPageHeader, aFooter);
                // Only InvalidPrinterException is caught and shown. Any other exception propagates
                // after the finally block has disposed the controller, headers and footer.
                aPrintController.Print(aPrnOption);                    
            }
            catch (System.Drawing.Printing.InvalidPrinterException ipEx)
            {
                CXMessageBox.ShowSysExceptionError(ipEx);
            }
            finally
            {
                if (aPrintController != null) aPrintController.L_Dispose();
                if (aDocHeader != null) aDocHeader.L_Dispose();
                if (aPageHeader != null) aPageHeader.L_Dispose();
                if (aFooter != null) aFooter.L_Dispose();
            }
        }
        #endregion // I_PrintablePage implementation

        #region I_ExpandableElementsPage implementation
        public void FullExpand()
        {
            m_tblXmlElements.FullExpand();
        }
        public void FullCollapse()
        {
            m_tblXmlElements.FullCollapse();
        }
        public bool CanFullExpandOrCollapse()
        {
            return m_tblXmlElements.CanFullExpandOrCollapse();
        }
        #endregion // I_ExpandableElementsPage implementation


        #region service
        public override Type getToolBarType()
        {
            return STAT_L_ToolBarType;
        }

        public override void l_close()
        {
            // The table is detached from its model before either is disposed. The model field is
            // then cleared, so TableModel returns null after closing.
            m_tblXmlElements.TableModel = null;
            m_tblXmlElements.L_Dispose();
            m_tableModel.L_Dispose();
            m_tableModel = null;

            base.l_close();
        }

        protected override void adjustCtls()
        {
            // The table keeps 1 px free on the left, the right and the bottom below the top
            // margin. For a 400 x 300 page it becomes 398 x 289, placed at (1, 10).
            Size aTableSize = new Size(Width - 2, Height - BORDER_WIDTH_TOP - 1);

            m_tblXmlElements.Size = aTableSize;
        }
        #endregion // service
        
        #region SelectionManager interface proxy
        public override void SelectComponent(Component aComp)
        {
            SelectHierachicalComponent(aComp, m_tblXmlElements);
        }
        #endregion // SelectionManager interface proxy

        #region reaction methods for events of the element model concerning schema changes
        protected override void ComponentSchemaChanged(I_SchemaComponent aSComp)
        {
            // The hot cell and the controller's cached cell views are cleared before the model
            // applies the schema change. As a result, no cell view built for the old schema is
            // reused while rows are rebuilt.
            m_tblXmlElements.BasicDataView.UnsetHotCell();

            ((XMLElementTableViewController)m_tblXmlElements.BasicDataView.CellViewController).ClearViewCache();

            m_tableModel.SchemaChange(aSComp);
        }
        #endregion // reaction methods for events of the element model concerning schema changes

        #region translation
        protected override void InnerInvalidateOnTranslationChanges()
        {
            m_tblXmlElements.BasicDataView.InvalidateAllColumns(0);
        }
        #endregion // translation

        #region private methods
        internal XMLElementTableModel TableModel
        {
            get
            {
                return m_tableModel;
            }
        }
        #endregion // private methods

        #region reaction methods for events concerning the ModelComponent belonging to this editor
        #region OnCmpAdded_modelComps
        protected override void OnCmpAdded_modelComps(CompCollChangedEventArgs e)
        {
            // The new component is inserted at the index the event reports, so row order follows
            // the model collection. The active toolbar is then synchronized with the changed
            // content.
            m_tableModel.InsertNode(e.Component, e.CompIndex);
            SynchronizeActiveToolBar();
        }
        #endregion // OnCmpAdded_modelComps

        #region OnCmpRemoved_modelComps
        protected override void OnCmpRemoved_modelComps(CompCollChangedEventArgs e)
        {
            m_tableModel.DeleteNode(e.Component);
            SynchronizeActiveToolBar();
        }
        #endregion // OnCmpRemoved_modelComps

        #region OnCmpPropCha_proj
        protected override void OnCmpPropCha_proj(ComponentPropertyChangedEventArgs cpcea)
        {
            // Only changes to XMLElementSpec members refresh row content; other property changes
            // are ignored by this page.
            XMLElementSpec aSpec = cpcea.MemberSpec as XMLElementSpec;

            if (aSpec != null)
            {
                m_tableModel.RefreshNodeContent(cpcea.Component);
            }
        }
        #endregion // OnCmpPropCha_proj
        #region OnCmpDisplayNameCha_proj
        protected override void OnCmpDisplayNameCha_proj(ComponentDisplayElementChangedEventArgs cpcea)
        {
            // A display name change refreshes the node's anchor, whereas a title change (below)
            // refreshes its content.
            m_tableModel.RefreshNodeAnchor(cpcea.Component);
        }
        #endregion // OnCmpDisplayNameCha_proj

        #region OnCmpDisplayTitelCha_proj
        protected override void OnCmpDisplayTitelCha_proj(ComponentDisplayElementChangedEventArgs cpcea)
        {
            m_tableModel.RefreshNodeContent(cpcea.Component);
        }
        #endregion // OnCmpDisplayTitelCha_proj
        #endregion // reaction methods for events concerning the ModelComponent belonging to this editor
    }
}
