/*
 * Shows a command group as a single-column, scrollable menu table inside a bordered sub-form
 * control, and opens and closes cascading submenus from it. Mouse enter, leave and click on the
 * column-0 display renderer, and key events on the table, all lead to SetCmdElement. SetCmdElement
 * fills and shows the menu form's submenu for an enabled extended group, and hides the submenu
 * otherwise. Mouse hover is delayed by a timer, and its tick reads m_delayIsSetFromItem to choose
 * between opening and closing. m_cmdSetByKeyBoard and m_lastMousePosition let keyboard selection
 * survive mouse events from a pointer that has not moved, and m_closeAllowed makes CanClose false
 * while a key is being handled.
 */
using System.Windows.Forms;
namespace Valrozo.CYREZA.Ctls.Menu {
    using System;
    using System.Windows.Forms;
    using System.Drawing;

    using Valrozo.CYREZA.Cmd;
    using Valrozo.CYREZA.Ctls.Table.UI;
    using Valrozo.CYREZA.Ctls.Table.UI.Renderer;
    using Valrozo.CYREZA.Theme;

    /// <summary>
    /// Summary description for CXMenuItemGrpCtl.
    /// </summary>
    public class CXMenuItemGrpCtl : Valrozo.CYREZA.Form.CXGenSubFormControl,
               Valrozo.CYREZA.Form.ICXSubFormCallControl {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private CXCommandTableModel cmdTableModel;
        private CXScrollableTableView scrTableView;
        /// <summary>
        /// Delays opening or closing a submenu after the pointer enters or leaves an item; its
        /// interval is STN_MENUDELAY milliseconds.
        /// </summary>
        private Timer m_delayTimer;
        /// <summary>
        /// True when the next timer tick should open the hovered item's submenu; false makes the
        /// tick hide the submenu.
        /// </summary>
        private bool m_delayIsSetFromItem;
        /// <summary>
        /// Returned by CanClose. Key handlers clear it while they work and set it again afterwards.
        /// </summary>
        private bool m_closeAllowed;
        /// <summary>
        /// Set by the key handlers and cleared by accepted mouse events. SetCmdElement also passes
        /// its negation to L_Show.
        /// </summary>
        private bool m_cmdSetByKeyBoard;
        /// <summary>
        /// Pointer position at the last accepted mouse event. An enter or leave at this same
        /// position is ignored while the selection is keyboard-driven.
        /// </summary>
        private Point m_lastMousePosition;
        /// <summary>
        /// Border in pixels on each side of the table, and the hover delay in milliseconds.
        /// </summary>
        private static int STN_BORDERWIDTH=2, STN_MENUDELAY=400;
        /// <summary>
        /// Placeholder shared by all instances and added to any group that would otherwise open
        /// empty.
        /// </summary>
        private static CXEmptyGroupCommand sm_cmdEmptyGrp;
        /// <summary>
        /// Clone of the renderer given to the constructor, or null. It is disposed in L_Dispose.
        /// </summary>
        private CXMenuItemRenderer m_menItemRend;
        /// <summary>
        /// Display renderer of column 0, taken from the table model. Its events drive hover and
        /// click handling, and it is only unhooked on disposal.
        /// </summary>
        private CXMenuItemRenderer m_menDisplItemRend;
        /// <summary>
        /// Zero means no limit. A value smaller than the item count caps the preferred height to
        /// that many rows and adds a vertical scrollbar.
        /// </summary>
        private int m_maxVisibleMenItems;

        /// <summary>
        /// Constructor
        /// </summary>
        public CXMenuItemGrpCtl() {
            InitializeComponent();
            // L_Init must run after InitializeComponent. It creates scrTableView, which every
            // DataView access depends on.
            L_Init(null);
        }

        public CXMenuItemGrpCtl(CXMenuItemRenderer aMenItemRend) {
            InitializeComponent();
            L_Init(aMenItemRend);
        }

        protected override void Dispose(bool disposing) {
            if (disposing)
            {
                // Checked for null because L_Dispose clears this field.
                if (m_delayTimer!=null)
                    m_delayTimer.Dispose();
                if (components != null) 
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        ///  Free allocated resources - must be done when this Control is disposed of.
        /// </summary>
        public override void L_Dispose() {
            // Guarded by L_Disposed, so repeated calls do nothing. Each handler is removed with a
            // fresh delegate, which works because delegate equality compares target and method.
            if(!L_Disposed){
                if (m_menDisplItemRend!=null) {
                    m_menDisplItemRend.MouseEnter -= new EventHandler(OnMouseEnter_menDisplItemRend);
                    m_menDisplItemRend.MouseLeave -= new EventHandler(OnMouseLeave_menDisplItemRend);
                    m_menDisplItemRend.Click -= new EventHandler(OnClick_menDisplItemRend);
                    m_menDisplItemRend=null;
                }
                if (m_menItemRend!=null)
                    m_menItemRend.L_Dispose();

                if (m_delayTimer!=null) {
                    m_delayTimer.Enabled=false;
                    m_delayTimer.Tick-=new EventHandler(OnTick_delayTimer);
                    m_delayTimer=null;
                }
                // Finds the form through TopLevelControl, so it only detaches while the control is
                // still inside that form.
                UnregisterForForm();
                DataView.DataTableSizeChangedEvent -= new CXDataTableSizeChangedEventHandler(OnDataTableSizeCha_cmdTable);
                DataView.EditingEndedEvent -= new CXEditingEndedEventHandler(OnEditingEnded_dataTable);
                DataView.L_KeyDownEvent -= new CXKeyDownEventHandler(OnL_KeyDown_dataView);
                DataView.KeyPress -= new KeyPressEventHandler(OnKeyPress_dataView);
                scrTableView.L_Dispose();
                cmdTableModel.L_Dispose();
                cmdTableModel = null;
                base.L_Dispose();
            }
        }
        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components=new System.ComponentModel.Container();
        }
        #endregion

        /// <summary>
        /// The order matters. The model must exist before its column-0 renderer is read, and
        /// scrTableView must exist before any DataView call, because DataView reads
        /// scrTableView.BasicDataView.
        /// </summary>
        private void L_Init(CXMenuItemRenderer aMenItemRend) {
            m_cmdSetByKeyBoard=false;
            m_closeAllowed=true;
            m_lastMousePosition=Point.Empty;
            m_delayIsSetFromItem=false;
            m_delayTimer=new Timer();
            m_delayTimer.Interval=STN_MENUDELAY;
            m_delayTimer.Tick += new EventHandler(OnTick_delayTimer);
            m_delayTimer.Enabled=false;
            CXMenuItemRenderer mir=null;
            if (aMenItemRend!=null)
                mir=(CXMenuItemRenderer)aMenItemRend.Clone();
            m_menItemRend=mir;
            cmdTableModel=new CXCommandTableModel(mir);

            m_menDisplItemRend=cmdTableModel.CmdTableColsModel[0].DisplayCellRenderer as CXMenuItemRenderer;
            m_menDisplItemRend.MouseEnter += new EventHandler(OnMouseEnter_menDisplItemRend);
            m_menDisplItemRend.MouseLeave += new EventHandler(OnMouseLeave_menDisplItemRend);
            m_menDisplItemRend.Click += new EventHandler(OnClick_menDisplItemRend);
            scrTableView=new CXScrollableTableView(null);
            DataView.InitAsMenuTable();
            DataView.GridLineWidth=0;
            DataView.HCellSpacing=0;
            DataView.VCellSpacing=0;
            DataView.EnsureBottomMarginGridLine=false;
            DataView.ShowColHeaderGridLine=false;
            DataView.HotCellBorderEnabled=false;
            DataView.TableModel=cmdTableModel;
            DataView.HasAutoSyncColModel=false;
            DataView.ColsModel=cmdTableModel.CmdTableColsModel;
            DataView.SetColumnWidthFixToPrefWidth(0);
            DataView.SelectionLoopAllowed=true;
            DataView.SelectFirstCellOnFocus=false;
            // Initial size is the table size plus 6 pixels in each direction; for example, a
            // 120x80 table gives a 126x86 control.
            this.Height=scrTableView.BasicDataView.DataTableHeight+6;
            this.Width=scrTableView.BasicDataView.DataTableWidth+6;
            DataView.DataTableSizeChangedEvent += new CXDataTableSizeChangedEventHandler(OnDataTableSizeCha_cmdTable);
            DataView.EditingEndedEvent += new CXEditingEndedEventHandler(OnEditingEnded_dataTable);
            DataView.L_KeyDownEvent += new CXKeyDownEventHandler(OnL_KeyDown_dataView);
            DataView.KeyPress+=new KeyPressEventHandler(OnKeyPress_dataView);
            // Inset by the border so the control's BackColor shows as a frame; OnResize keeps the
            // same inset.
            scrTableView.Location=new Point(STN_BORDERWIDTH,STN_BORDERWIDTH);
            this.Controls.Add(scrTableView);
            SetUIColors();
            // Starts uncapped, so L_PreferredSize shows every item.
            m_maxVisibleMenItems=0;
        }
		
        #region ICXSubFormCallControl
        Rectangle Valrozo.CYREZA.Form.ICXSubFormCallControl.ClientRectangle {
            get { return this.ClientRectangle; }
        }
        Rectangle Valrozo.CYREZA.Form.ICXSubFormCallControl.RectangleToScreen(Rectangle aRectangle) {
            return this.RectangleToScreen(aRectangle);
        }
        /// <summary>
        /// Always reports enabled; anything assigned is ignored.
        /// </summary>
        public bool SubFormCallEnabled {
            get {
                return true;
            }
            set {                
            }
        }
        #endregion
        public void PerformValueAccepted() {
        }
        /// <summary>
        /// Size the hosting form should take. Example: 20 items capped at 10, with row 9 ending at
        /// y=179, gives height 180 and the width plus the scrollbar width, then 4 more pixels each
        /// way for the border. Reading the property also switches selection wrapping on only when
        /// every item fits.
        /// </summary>
        public override Size L_PreferredSize{
            get {
                Size size=scrTableView.BasicDataView.DataTableSize;
                int h=size.Height;
                int w=size.Width;
                if (m_maxVisibleMenItems>0 && m_maxVisibleMenItems<MenuItemCount) {
                    // The bottom of the last visible row's full cell plus one gives the capped
                    // height.
                    h=DataView.GetAbsFullCellRect(m_maxVisibleMenItems-1,0).Bottom+1;
                    w+=scrTableView.VScrollBarWidth;
                    DataView.SelectionLoopAllowed=false;
                } else {
                    DataView.SelectionLoopAllowed=true;
                }
                return new Size(w+2*STN_BORDERWIDTH,h+2*STN_BORDERWIDTH);
            }
        }
        /// <summary>
        /// Returns 0 when capped, because L_PreferredSize already adds the scrollbar width in that
        /// case.
        /// </summary>
        public override int GetPrefWidthExtension(){
            if (m_maxVisibleMenItems>0 && m_maxVisibleMenItems<MenuItemCount)
                return 0;
            else
                return base.GetPrefWidthExtension();
        }
        protected override void OnResize(System.EventArgs e) {
            base.OnResize (e);
            // Keeps the table inset by STN_BORDERWIDTH on all sides; for example, a 130x90 control
            // gives a 126x86 table.
            scrTableView.Size=new Size(this.Width-2*STN_BORDERWIDTH,this.Height-2*STN_BORDERWIDTH);
        }
        /// <summary>
        /// False only while a key handler is running.
        /// </summary>
        public override bool CanClose(){
            return m_closeAllowed;
        }

        #region UITheme
        internal override void SetUIColors() {
            this.BackColor=CXUITheme.ToolStrips.TSMenu.DropDown.Color;
            this.ForeColor=CXUITheme.ToolStrips.TSMenu.DropDown.ForeColor;
        }
        #endregion

        # region Lib
        /// <summary>
        /// Created on first use and then shared through the static field.
        /// </summary>
        private CXEmptyGroupCommand EmptyGroupCommand {
            get {
                if (CXMenuItemGrpCtl.sm_cmdEmptyGrp==null)
                    CXMenuItemGrpCtl.sm_cmdEmptyGrp=new CXEmptyGroupCommand();
                return sm_cmdEmptyGrp;
            }
        }
        private CXTableView DataView{
            get { return scrTableView.BasicDataView;}
        }
        public CXCommandGroup CmdGroup {
            get { return cmdTableModel.CmdGroup; }
            set { cmdTableModel.CmdGroup=value; }
        }
        public int MenuItemCount{
            get { return DataView.RowCount; }
        }
        public void Check(int aMenuItemIndex){
            CmdGroup.check(aMenuItemIndex);
        }
        public void UnCheckAll(){
            CmdGroup.uncheckAll();
        }
        /// <summary>
        /// A negative index clears the hot cell, so no item is highlighted. Otherwise that row in
        /// column 0 becomes hot.
        /// </summary>
        public void SelectItem(int aMenuItemIndex){
            if(aMenuItemIndex<0)
                DataView.UnsetHotCell();
            else
                DataView.SetHotCell(aMenuItemIndex,0);
        }
        public void EnsureItemVisibility(int aMenItemIndex){
            DataView.EnsureCellVisibility(aMenItemIndex, 0);
        }
        internal CXMenuItemRenderer ExtMnuItemRenderer { get { return m_menItemRend; } }
        internal int MaxVisibleMenuItems { 
            get {return m_maxVisibleMenItems; } 
            set { m_maxVisibleMenItems=value; }
        }
        internal bool LastCmdSetByKeyBoard { get { return m_cmdSetByKeyBoard; } }
        internal void L_Focus() {   // set Focus - no other Focus function available
            scrTableView.BasicDataView.Select();
        }
        /// <summary>
        /// Once VisibleChanged is hooked, hiding the form stops the timer and clears the selection.
        /// UnregisterForForm can only remove the handler if aForm is this control's top-level form.
        /// </summary>
        internal void RegisterForForm(Form aForm) {
            aForm.VisibleChanged+=new EventHandler(OnVisibleCha_ContainingForm);
        }
        internal void UnregisterForForm() {
            Form frm=this.TopLevelControl as Form;
            if (frm!=null) {
                frm.VisibleChanged-=new EventHandler(OnVisibleCha_ContainingForm);
            }
        }
        internal void StopProcessing() {
            StopTimer();
        }
        /// <summary>
        /// Groups with dynamic sub-commands are emptied, because SetCmdElement only loads them when
        /// Count is 0; this makes them reload on every showing. The pointer position stored here is
        /// what the next enter or leave event is compared with.
        /// </summary>
        internal void PrepareForShow() {
            foreach(CXCommandElement cmdEl in cmdTableModel) {
                CXCommandGroup grp=cmdEl as CXCommandGroup;
                if (grp!=null && grp.HasDynSubCommands)
                    grp.Clear();
            }
            m_lastMousePosition=Control.MousePosition;
        }
        /// <summary>
        /// These accessors return null when the control is not inside a CXMenuForm.
        /// </summary>
        private CXMenuForm MenuForm {
            get { return this.TopLevelControl as CXMenuForm; }
        }
        private CXMenuForm SubMenuForm {
            get { 
                CXMenuForm result=null;
                if (MenuForm!=null)
                    result=MenuForm.SubMenuForm;
                return result; 
            }
        }
        private CXMenuForm ParentMenuForm {
            get { 
                CXMenuForm result=null;
                if (MenuForm!=null)
                    result=MenuForm.L_ParentForm as CXMenuForm;
                return result; 
            }
        }
        private bool HasSubMenuForm {
            get { 
                bool result=false;
                if (MenuForm!=null)
                    result=MenuForm.HasSubMenuForm;
                return result; 
            }
        }
        private void StartTimer() {
            m_delayTimer.Start();
        }
        private void StopTimer() {
            m_delayTimer.Stop();
        }
        /// <summary>
        /// Walks up the parent menu forms. In each parent it stops the hover timer and selects the
        /// row holding the child's group, so every ancestor highlights the path down to this form.
        /// The walk ends at a form whose parent is not a CXMenuForm.
        /// </summary>
        private void VerifySelectedMenuItemHierarchy() {    // if parent menu item is selected select menu item containing this menu form
            if (MenuForm!=null) {
                CXMenuForm parentForm=MenuForm.L_ParentForm as CXMenuForm;
                if (parentForm!=null) {
                    parentForm.MenuCtl.StopTimer();
                    // If GetRowIndexOf returns a negative row, SelectItem clears the parent's
                    // selection instead.
                    int aRow=parentForm.MenuCtl.cmdTableModel.GetRowIndexOf(MenuForm.MenuCtl.CmdGroup);
                    parentForm.MenuCtl.SelectItem(aRow);
                    parentForm.MenuCtl.VerifySelectedMenuItemHierarchy();
                }
            }
        }
        internal int GetCurrentSelectedItemIndex() {
            return DataView.CurrentHotCellRow;
        }
        /// <summary>
        /// Mnemonic lookup. It builds "&amp;" plus the typed character, lowercases it, and takes
        /// the first enabled item in model order whose lowercased text contains it; for example,
        /// 'F' gives "&amp;f", which matches "&amp;File". An extended group opens its submenu. A
        /// matching group that is not extended is skipped and the search continues. A plain command
        /// is selected and clicked through the renderer.
        /// </summary>
        private bool ExecuteShortCut(char aChar) {
            bool result=false;
            if (Char.IsLetterOrDigit(aChar)) {
                string searchStr="&"+aChar;
                searchStr=searchStr.ToLower();
                foreach (CXCommandElement cmdEl in cmdTableModel) {
                    if (cmdEl.Text!=null && cmdEl.isEnabled()) {
                        int anIndex=cmdEl.Text.ToLower().IndexOf(searchStr);
                        if (anIndex>=0) {
                            CXCommandGroup grp=cmdEl as CXCommandGroup;
                            if (grp!=null) {
                                if (grp.Extended) {
                                    SetCmdElement(grp);
                                    result=true;
                                    break;
                                }
                            } else {
                                int aRow=cmdTableModel.GetRowIndexOf(cmdEl);
                                if (aRow>=0) {
                                    SelectItem(aRow);
                                    m_menDisplItemRend.PerformClick();
                                    result=true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Maps unmodified navigation keys to hot-cell moves, and Escape and Left both hide this
        /// menu form. Any other key returns false so it stays unhandled. The caller guarantees that
        /// MenuForm is not null.
        /// </summary>
        private bool PerformNavigation(int aKeyValue) {
            bool result=false;
            switch (aKeyValue) {
            case (int) Keys.Escape:
            case (int) Keys.Left:
                MenuForm.L_Hide();
                result=true;
                break;
            case (int) Keys.Up:
                DataView.MoveHotCellUp();
                result=true;
                break;
            case (int) Keys.Down:
                DataView.MoveHotCellDown();
                result=true;
                break;
            case (int) Keys.PageUp:
                DataView.ScrollUpHotCell();
                result=true;
                break;
            case (int) Keys.PageDown:
                DataView.ScrollDownHotCell();
                result=true;
                break;
            case (int) Keys.Home:
                DataView.MoveHotCellToStart();
                result=true;
                break;
            case (int) Keys.End:
                DataView.MoveHotCellToEnd();
                result=true;
                break;
            }
            return result;
        }
        /// <summary>
        /// Does nothing unless the menu form has a submenu form. An enabled extended group is
        /// filled and shown beside its row. Anything else, including null, hides the submenu.
        /// </summary>
        private void SetCmdElement(CXCommandElement aCmdElement){
            if (HasSubMenuForm) {
                if (aCmdElement!=null) {
                    CXCommandGroup grp=aCmdElement as CXCommandGroup;
                    if (grp!=null && grp.Extended && grp.isEnabled()) {
                        // The old submenu is hidden before its group is replaced.
                        SubMenuForm.L_Hide(true);
                        // Dynamic sub-commands are fetched only into an empty group. If the group
                        // is still empty, the shared placeholder is added so the submenu never
                        // opens blank.
                        if (grp.Count==0 && grp.HasDynSubCommands) {
                            CXCommandGroup dynGrp=grp.GetSubCommands();
                            foreach (CXCommandElement cmdEl in dynGrp)
                                grp.add(cmdEl);
                        }
                        if (grp.Count==0)
                            grp.add(EmptyGroupCommand);
                        SubMenuForm.CmdGroup=grp;
                        int aRow=cmdTableModel.GetRowIndexOf(grp);
                        if (aRow>=0) {
                            Rectangle rct=scrTableView.BasicDataView.GetFullCellRect(aRow,0);
                            SubMenuForm.L_Show(this,rct,!m_cmdSetByKeyBoard);
                        }
                    } else {
                        if (HasSubMenuForm)
                            SubMenuForm.L_Hide(true);
                    }
                } else {
                    if (HasSubMenuForm)
                        SubMenuForm.L_Hide(true);
                }
            }
        }
        # endregion

        # region Events
        private void OnDataTableSizeCha_cmdTable(object sender, EventArgs e) {
            FireL_PreferredSizeChanged();
        }

        private void OnEditingEnded_dataTable(object sender, EventArgs e) {
            Form frm=this.FindForm();
            CXMenuForm menFrm=frm as CXMenuForm;
            if (menFrm!=null)
                menFrm.HideFullCascade();
        }

        /// <summary>
        /// When the containing form is hidden, pending hover work stops and the selection is
        /// cleared, so the next showing starts with no item highlighted.
        /// </summary>
        private void OnVisibleCha_ContainingForm(object sender, EventArgs e) {
            Form frm=this.TopLevelControl as Form;
            if (frm!=null) {
                if (!frm.Visible) {
                    // Also protects against events that arrive after L_Dispose has cleared the
                    // timer.
                    if (m_delayTimer!=null)
                        StopTimer();
                    SelectItem(-1);
                }
            }
        }
        /// <summary>
        /// Accepted when the pointer has moved or the last change was not keyboard-driven. This
        /// keeps a keyboard selection from being overridden by a still pointer. An accepted enter
        /// highlights the path in parent menus and schedules the submenu to open after the delay.
        /// </summary>
        private void OnMouseEnter_menDisplItemRend(object sender, EventArgs e) {
            Point newMousePosition=Control.MousePosition;
            if (!newMousePosition.Equals(m_lastMousePosition) || !m_cmdSetByKeyBoard) {
                //Called if row changed or triggered by mousecommand and not keyboard
                StopTimer();
                m_lastMousePosition	= newMousePosition;
                m_cmdSetByKeyBoard	= false;
                VerifySelectedMenuItemHierarchy();
                m_delayIsSetFromItem=true;
                StartTimer();
            }
        }
        /// <summary>
        /// Uses the same filter as enter. An accepted leave clears row selection and schedules the
        /// submenu to close on the tick.
        /// </summary>
        private void OnMouseLeave_menDisplItemRend(object sender, EventArgs e) {
            Point aMousePosition=Control.MousePosition;
            if (!aMousePosition.Equals(m_lastMousePosition) || !m_cmdSetByKeyBoard) {
                StopTimer();
                m_lastMousePosition	= aMousePosition;
                m_cmdSetByKeyBoard	= false;
                DataView.RowSelectionModel.Clear();
                m_delayIsSetFromItem=false;
                StartTimer();
            }
        }
        /// <summary>
        /// A click acts at once: any pending delay is cancelled and the renderer's element is
        /// applied immediately.
        /// </summary>
        private void OnClick_menDisplItemRend(object sender, EventArgs e) {
            StopTimer();
            m_delayIsSetFromItem=false;
            SetCmdElement(m_menDisplItemRend.CommandElement);
        }
        /// <summary>
        /// A Windows Forms timer repeats, so it is stopped first to make each Start produce a
        /// single tick.
        /// </summary>
        private void OnTick_delayTimer(object sender, EventArgs e) {
            StopTimer();
            if (m_delayIsSetFromItem) {
                // Uses the renderer's command element as it stands when the timer fires.
                SetCmdElement(m_menDisplItemRend.CommandElement);
                m_delayIsSetFromItem=false;
            } else {
                SetCmdElement(null);
            }
        }
        /// <summary>
        /// Only unmodified keys inside a menu form are processed. Enter or Right on an enabled
        /// extended group opens its submenu. With no valid hot cell, or a missing or disabled
        /// element, the key is marked handled. An enabled plain command is left unhandled.
        /// </summary>
        private void OnL_KeyDown_dataView(object sender, CXKeyEventArgs kea) {
            StopTimer();
            if (MenuForm!=null && 
                !kea.ShiftPressed && !kea.ControlPressed && !kea.AltPressed) {
                m_closeAllowed=false;
                m_cmdSetByKeyBoard=true;
                if (kea.KeyValue == (int) Keys.Enter ||
                    kea.KeyValue == (int) Keys.Right) {
                    if (DataView.CurrentHotCellRow>=0 && DataView.CurrentHotCellColumn>=0 &&
                        m_menDisplItemRend.CommandElement!=null && m_menDisplItemRend.CommandElement.isEnabled()) {
                        CXCommandGroup grp=m_menDisplItemRend.CommandElement as CXCommandGroup;
                        if (grp!=null && grp.Extended && grp.isEnabled()) {
                            // Read before SetCmdElement and selected again after it, so the item
                            // that opened the submenu stays highlighted.
                            int anIndex=GetCurrentSelectedItemIndex();
                            SetCmdElement(m_menDisplItemRend.CommandElement);
                            if (anIndex>=0)
                                SelectItem(anIndex);
                            kea.Handled = true;
                        }
                    } else {
                        kea.Handled = true;     //avoids sound on key down
                    }
                } else {
                    // If the pointer is over the parent form, the parent's selected row is saved
                    // now and restored after a handled key. This keeps the parent's highlight on
                    // the item that opened this menu.
                    CXMenuForm parentFrm=ParentMenuForm;
                    int anIndex=-1;
                    if (parentFrm!=null && parentFrm.Bounds.Contains(Control.MousePosition))
                        anIndex=parentFrm.MenuCtl.GetCurrentSelectedItemIndex();
                    // The root form does not navigate here, so kea.Handled keeps its incoming
                    // value.
                    if (!MenuForm.IsRootForm)
                        kea.Handled=PerformNavigation(kea.KeyValue);
                    if (kea.Handled && anIndex>=0 && parentFrm.Visible)
                        parentFrm.MenuCtl.SelectItem(anIndex);
                }
                m_closeAllowed=true;
            }
        }
        /// <summary>
        /// Characters not already handled are tried as mnemonics, with the same preservation of the
        /// parent row as in the key-down handler.
        /// </summary>
        private void OnKeyPress_dataView(object sender, KeyPressEventArgs e) {
            if (!e.Handled) {
                m_closeAllowed=false;
                m_cmdSetByKeyBoard=true;
                CXMenuForm parentFrm=ParentMenuForm;
                int anIndex=-1;
                if (parentFrm!=null && parentFrm.Bounds.Contains(Control.MousePosition))
                    anIndex=parentFrm.MenuCtl.GetCurrentSelectedItemIndex();
                e.Handled=ExecuteShortCut(e.KeyChar);
                if (e.Handled && anIndex>=0 && parentFrm.Visible)
                    parentFrm.MenuCtl.SelectItem(anIndex);
                m_closeAllowed=true;
            }
        }
        # endregion
    }
}
