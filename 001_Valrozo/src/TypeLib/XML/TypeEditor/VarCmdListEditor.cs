/*
 * Base for table-cell editors whose value must be one entry of a command list that is rebuilt each
 * time editing starts. L_Prepare builds a fresh command group, lets the subclass fill it through
 * SetVarListCmds and VarListCmdGrp, hands it to the drop-down menu form and disposes the previous
 * group. These entries then drive the exact-match lookup in GetCmdIndex and the stepping through
 * the list in the key handlers. They also drive prefix auto-fill, the checked item in the
 * drop-down, and the validation in IsValidInput, which turns a thrown StnException into a message
 * box and a false result.
 */
using System;
using System.Windows.Forms;
using Valrozo.Exc;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Ctls.Menu;
using Valrozo.CYREZA.Ctls.Table.UI;
using Valrozo.CYREZA.Ctls.Table.UI.Editor;
using Valrozo.TypeLib.XML.Renderer;
using CXSubForm = Valrozo.CYREZA.Form.CXSubForm;

namespace Valrozo.TypeLib.XML.TypeEditor {
   /// <summary>
   /// Common implementations for all editors of XML data that
   /// have to be selected via a choice of cmd list entries,
   /// e.g. always have to match with a variable command list.
   /// </summary>
   public class VarCmdListEditor : DefaultEditor {
      /// <summary>
      /// Current list of choices; it is replaced on each L_Prepare and disposed either then or in
      /// L_Dispose. After InitVarCmdList it holds at least one element.
      /// </summary>
      private CXCommandGroup m_cmdGrpVarList;
      private System.ComponentModel.IContainer components = null;

      public VarCmdListEditor(Type aReferredType) : base(aReferredType) {
         L_Init();
      }

      protected override void Dispose(bool disposing) {
         if (disposing) {
            if (components != null) {
               components.Dispose();
            }
         }
         base.Dispose(disposing);
      }

      public override void L_Dispose() {
         if (!L_IsDisposed) {
            if (m_cmdGrpVarList != null) {
               m_cmdGrpVarList.L_Dispose();
               m_cmdGrpVarList = null;
            }
            base.L_Dispose();
         }
      }

      private void L_Init() {
         components = new System.ComponentModel.Container();
      }

      public override void SetSchemaObject(XMLSchemaObjectInfo aSchemaObjectInfo, Boolean onlyRendering) {
         base.SetSchemaObject(aSchemaObjectInfo, onlyRendering);
         if (DropDownWindow != null) {
            CXMenuItemGrpCtl grpCtl = DropDownWindow.MainControl as CXMenuItemGrpCtl;
            if (grpCtl != null) {
               // Limits the drop-down menu to 12 visible items, so longer lists have to be
               // scrolled.
               grpCtl.MaxVisibleMenuItems = 12;
            }
         }
      }

      protected override void Handle_KeyDown(KeyEventArgs ke) {
         // Alt combinations go to the base handler; any other key steps to the next entry and is
         // marked handled even when no step is possible.
         if (ke.Modifiers == Keys.Alt) base.Handle_KeyDown(ke);
         else {
            Int32 cmdIndex = GetCmdIndex(EditingControl.Text);
            // Steps from index -1 (text not in the list) up to Count-2. For example, with 3
            // entries, unknown text moves to entry 0 and the last entry stays put.
            if (cmdIndex >=-1 && cmdIndex < m_cmdGrpVarList.Count -1) {
               cmdIndex++;
               // Entries that are not a DefaultEditorCommand, such as the empty-group placeholder,
               // leave the text unchanged.
               DefaultEditorCommand defCmd = m_cmdGrpVarList[cmdIndex] as DefaultEditorCommand;
               if (defCmd != null) SetTextWithoutAutoFill(defCmd.Text);
            }
            ke.Handled = true;
         }
      }

      protected override void Handle_KeyUp(KeyEventArgs ke) {
         if (ke.Modifiers == Keys.Alt) base.Handle_KeyUp(ke);
         else {
            Int32 cmdIndex = GetCmdIndex(EditingControl.Text);
            // Unknown text maps to Count so that the decrement lands on the last entry. With 3
            // entries it becomes 3 and then 2, while entry 0 stays put.
            if (cmdIndex == -1) cmdIndex = m_cmdGrpVarList.Count;
            if (cmdIndex > 0 && cmdIndex <= m_cmdGrpVarList.Count) {
               cmdIndex--;
               DefaultEditorCommand defCmd = m_cmdGrpVarList[cmdIndex] as DefaultEditorCommand;
               if (defCmd != null) SetTextWithoutAutoFill(defCmd.Text);
            }
            ke.Handled = true;
         }
      }

      /// <summary>
      /// Hook for subclasses to add their entries to VarListCmdGrp. It is called from
      /// InitVarCmdList on a freshly created empty group and may add nothing.
      /// </summary>
      protected virtual void SetVarListCmds(CXTableView aTableView) {
      }

      protected virtual StnException GetListEntryNotFoundExc() {
            return new StnException("List entry not found");
      }

      /// <summary>
      /// Throws the subclass's not-found exception when the text is non-empty and equals no entry
      /// exactly; empty text is accepted here.
      /// </summary>
      protected virtual void IsValidListEntry() {
         if (!String.IsNullOrEmpty(EditingControl.Text)) {
            Int32 cmdIdx = GetCmdIndex(EditingControl.Text);
            if (cmdIdx < 0) {
               StnException exc = GetListEntryNotFoundExc();
               throw exc;
            }
         }
      }

      protected CXCommandGroup VarListCmdGrp {
         get {
            return m_cmdGrpVarList;
         }
         set {
            m_cmdGrpVarList = value;
         }
      }

      protected override EditButtonType GetButtonType() {
         return EditButtonType.Combo;
      }

      public override void L_Prepare(CXTableView aTableView, Int32 aRowIndex, Int32 aColumnIndex, CXEditingStartArgument aStartArg) {
         // The list is rebuilt from the table view before the base preparation runs, so every
         // editing start sees the current choices.
         InitVarCmdList(aTableView);
         base.L_Prepare(aTableView, aRowIndex, aColumnIndex, aStartArg);
      }

      private void InitVarCmdList(CXTableView aTableView) {
         CXCommandGroup oldGrp = m_cmdGrpVarList;
         // The new group is assigned before SetVarListCmds so that subclasses add into it through
         // VarListCmdGrp.
         m_cmdGrpVarList = new CXCommandGroup("grpCmdList", false, true);
         SetVarListCmds(aTableView);
         if (m_cmdGrpVarList.Count == 0) {
            // A placeholder keeps the list non-empty; it is not a DefaultEditorCommand, so lookups
            // and auto-fill never match it.
            m_cmdGrpVarList.add(new CXEmptyGroupCommand());
         }
         CXMenuForm form = DropDownWindow as CXMenuForm;
         if (form != null) {
            form.CmdGroup = m_cmdGrpVarList;
         }
         // The old group is disposed only after the menu form points at the new one.
         if (oldGrp != null) {
            oldGrp.L_Dispose();
         }
      }

      public override Boolean IsValidInput() {
         Boolean valid;
         try {
            // Runs the list check first and then the base input check. A StnException from either
            // shows a message box and makes the result false; other exceptions propagate.
            IsValidListEntry();
            valid = base.IsValidInput();
         } catch (StnException exc) {
            ShowInputErrorMessageBox(exc);
            valid = false;
         }
         return valid;
      }

      private Int32 GetCmdIndex(String aListEntryName) {
         return GetCmdIndex(aListEntryName, 0, m_cmdGrpVarList.Count - 1);
      }

      /// <summary>
      /// Linear, case-sensitive search over the inclusive range that returns the first exact text
      /// match or -1; for example, "Grp" does not match "grp".
      /// </summary>
      private Int32 GetCmdIndex(String aListEntryName, Int32 aStartIndex,
                                Int32 anEndIndex) {
         Int32 idx = -1;
         for (Int32 i = aStartIndex; i <= anEndIndex; i++) {
            DefaultEditorCommand cmd = m_cmdGrpVarList[i] as DefaultEditorCommand;
            if (cmd != null) {
               if (cmd.Text.Equals(aListEntryName)) {
                  idx = i;
                  break;
               }
            }
         }
         return idx;
      }

      protected override CXSubForm GetDropDownSubForm() {
         Form form = CXWinApplication.CurrentApplication.StartWindow as Form;
         // The wait cursor on the start window is restored in the finally block even if creating
         // the menu form throws.
         form.Cursor = Cursors.WaitCursor;
         CXMenuForm menuForm = null;
         try {
            menuForm = new CXMenuForm();
            menuForm.OnlyHideForm = true;
         } finally {
            form.Cursor = Cursors.Default;
         }
         return menuForm;
      }

      protected override void PrepareDropDownWindow() {
         CXMenuForm menuForm = DropDownWindow as CXMenuForm;
         if (menuForm != null) {
            CXMenuItemGrpCtl grpCtl = menuForm.MenuCtl;
            if (m_cmdGrpVarList.Count > 0) {
               // Scrolls to the top first, then checks and scrolls to the entry matching the text,
               // or clears every check if none matches.
               grpCtl.EnsureItemVisibility(0);
               Int32 index = GetCmdIndex(EditingControl.Text);
               if (index >= 0) {
                  grpCtl.Check(index);
                  grpCtl.EnsureItemVisibility(index);
               } else grpCtl.UnCheckAll();
            }
         }
      }

      protected override Boolean CanHandleAutoFill {
         get {
            return true;
         }
      }

      /// <summary>
      /// Returns the first entry, in list order, whose lower-cased text starts with the given
      /// string, or a null match string if none does. For example, with "Addr" and "AddrGrp", input
      /// "add" yields "Addr".
      /// </summary>
      protected override MatchingValue FindMatchingValueString(String aLowerCaseString, Int32 anInsertIndex) {
         String matchString = null;
         foreach (CXCommandElement elem in m_cmdGrpVarList) {
            DefaultEditorCommand cmd = elem as DefaultEditorCommand;
            if (cmd != null) {
               if (cmd.Text != null && cmd.Text.ToLower().StartsWith(aLowerCaseString)) {
                  matchString = cmd.Text;
                  break;
               }
            }
         }
         return new MatchingValue(matchString, anInsertIndex);
      }
   }
}
