using System;
using System.ComponentModel;
using System.Windows.Forms;

using Valrozo.Exc;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Ctls.Menu;
using Valrozo.CYREZA.Ctls.Table.UI.Renderer;
using Valrozo.CYREZA.Form;
using Valrozo.CYREZA.Help;

using Valrozo.TypeLib.XML.Format;
using Valrozo.TypeLib.XML.Renderer;

namespace Valrozo.TypeLib.XML.TypeEditor {
  /**
    * <p>Provides an editor for the DefaultStyleSheet font size value.</p>
    */
  public class CxFontSizeEditor : DefaultEditor {
    #region Properties
    /// <summary>
    /// This is shared by all font size editors; it stays null if MenuFontSizeCmds returns no group,
    /// and in that case it is retried on the next call.
    /// </summary>
    private static CXSubForm sm_sfCxFontSizeEditor;

    private CXCommandGroup m_cmdGrpFontSizes;
    #endregion

    #region Constructor section ---------------------------------

    /**
      * <p>Creates a new instance of this class.</p>
      * 
      * @param aReferredType The referred type of this cell editor.
      */
    public CxFontSizeEditor(System.Type aReferredType) : base(aReferredType) {
      L_Init();
    }

    private System.ComponentModel.IContainer components = null;
    
    protected override void Dispose( bool disposing ) {
      if( disposing ) {
        if(components != null) {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }    

    public override void L_Dispose() {
      // Unlike the other editors, this does not call base.L_Dispose and does not check
      // L_IsDisposed; it only disconnects from the table view.
      L_DisconnectFromTableView();
    }

    private void L_Init() {
      this.components = new System.ComponentModel.Container();
    }
    #endregion -------------------------------------------------

    #region XMLDataEditor Member

    /**
      * <p>Provides some additional customizing for this type of editor.</p>
      * 
      * @param aSchemaObjectInfo The reference to the current XMLSchemaObjectInfo instance.
      * @param onlyRendering If true, this data editor is intended to display only, 
      * otherwise an editing mode for the current schema object is intended.
      */
    public override void SetSchemaObject(XMLSchemaObjectInfo aSchemaObjectInfo, bool onlyRendering) {
      base.SetSchemaObject(aSchemaObjectInfo, onlyRendering);

      if (DropDownWindow != null) {
        CXMenuItemGrpCtl gui = DropDownWindow.MainControl as CXMenuItemGrpCtl;
        if (gui != null) {
          // Limits the list height to 12 rows, so the list of 22 sizes scrolls.
          gui.MaxVisibleMenuItems = 12;
        }
      }
    }

    /**
      * <p>Overwritten to provide use of up-down keys to support enumeration features. All other keys will 
      * be forwarded for standard processing.</p>
      * 
      * @param ke The key event argument.
      */
    protected override void Handle_KeyDown(KeyEventArgs ke) {
      // Alt key combinations go to the base class, for example to open the drop-down; all other
      // keys step through the list and are marked handled.
      if ((ke.Modifiers == Keys.Alt)) {
        base.Handle_KeyDown(ke);
      }
      else {
        // If the text is not in the list, the index is -1, so stepping forward moves to the first
        // entry, "80%". At the last entry the step is skipped.
        int index = GetCmdIndex(EditingControl.Text);
        if (index >= -1 && index < m_cmdGrpFontSizes.Count - 1) {
          index++;
          DefaultEditorCommand cmd = m_cmdGrpFontSizes[index] as DefaultEditorCommand;
          if (cmd != null) SetTextWithoutAutoFill(cmd.Text);
        }
        
        ke.Handled = true;
      }
    }
    
    protected override void Handle_KeyUp(KeyEventArgs ke) {
      if ((ke.Modifiers == Keys.Alt)) {
        base.Handle_KeyUp(ke);
      }
      else {
        int index = GetCmdIndex(EditingControl.Text);
        // Text that is not in the list is treated as if it sat after the last entry, so stepping
        // back moves to the last entry, "72". At index 0 nothing changes.
        if (index == -1) index = m_cmdGrpFontSizes.Count;
        
        if (index > 0 && index <= m_cmdGrpFontSizes.Count) {
          index--;
          DefaultEditorCommand cmd = m_cmdGrpFontSizes[index] as DefaultEditorCommand;
          if (cmd != null) SetTextWithoutAutoFill(cmd.Text);
        }
        
        ke.Handled = true;
      }
    }

    /**
      * <p>Checks and return true if there is no syntax error. </p>
      * 
      * @return true, if data is complete and correct, otherwise false.
      */
    public override bool IsValidInput() {
      bool isValid = false;
      
      // Empty text counts as valid here; only non-empty text must parse.
      try {
        IsValidFontSize();
        isValid = true;
      } 
     catch(StnException stne) {
        ShowInputErrorMessageBox(stne);
     }
    
      return isValid;
    }
    
    /**
      * <p>Raises the attempt to stop editing process of user.</p>
      * <p>Rebuilds the user text and validates dependencies. </p>
      * 
      * @return True, if editing can be stopped without errors, otherwise false.
      */
    public override bool StopEditing() {
      if (!String.IsNullOrEmpty(EditingControl.Text)) {
        try {
        // The text is normalized to FontSize's own format, so for example "250%" stays as typed
        // and "600%" becomes "500%". Parse errors are ignored here and left to validation.
        FontSize curSize = FontSize.Parse(EditingControl.Text);
        String sizeStr = curSize.ToString();
        if (sizeStr != EditingControl.Text) {
          SetTextWithoutAutoFill(sizeStr);
        }
        }catch {}
      }
      return base.StopEditing();
    }
    
    /**
      * <p>Checks if the user text value can be transformed into a valid FontSize instance.</p>
      * 
      * @throws StnException If text resolved from EditingControl is not a valid FontSize instance.
      */
    private  void IsValidFontSize() {
      if (this.EditingControl.Text != null && this.EditingControl.Text.Length > 0) {
        FontSize.Parse(EditingControl.Text);
      }
    }
    #endregion

    #region Common methods ...................................
    /**
      * <p>Returns the command index from cmd group specified by the text element of the 
      * DefaultEditorCommand for aFontSize, otherwise -1. </p> 
      * 
      * @param aFontSize The FontSize element.
      * 
      * @return The command index from cmd group specified by the text of the FontSize, otherwise -1.
      */
    private int GetCmdIndex(String aFontSize) {
      // Matching is exact and case-sensitive on the text, so "12.0" or " 12" does not match "12".
      return GetCmdIndex(aFontSize, 0, MenuFontSizeCmds.Count-1);
    }
    
    /**
      * <p>Returns the command index from cmd group specified by the text element of the 
      * DefaultEditorCommand for aFontSize, otherwise -1. The MenuItemGrpCtl array from 
      * start to end regarded. This method is used in combination with incremental 
      * enumeration mechanism instead of linear search (from start to end).</p> 
      * 
      * @param aFontSize The FontSize element.
      * @param aStartIndex The start position into MenuItemGrpCtl array.
      * @param anEndIndex The end position into MenuItemGrpCtl array.
      * 
      * @return The command index from cmd group specified by the text of the FontSize, otherwise -1.
      */
    private int GetCmdIndex(String aFontSize, int aStartIndex, int anEndIndex) {
      int result = -1;

      for (int i=aStartIndex; i <= anEndIndex; i++) {
        DefaultEditorCommand dec = m_cmdGrpFontSizes[i] as DefaultEditorCommand;
        if (dec != null) {
          // The first match wins; if labels were duplicated, a later one would never be found.
          if (dec.Text.Equals(aFontSize)) {
            result = i;
            break;
          } 
        }
      }
      return result;
    }
    #endregion Common methods

    #region IDefaultEditor Member
    
    protected override CXSubForm GetDropDownSubForm() {
      if (sm_sfCxFontSizeEditor == null) {
        System.Windows.Forms.Form startWindow = CXWinApplication.CurrentApplication.StartWindow;
        startWindow.Cursor = Cursors.WaitCursor;
        
        try {
          CXMenuForm sf = null;
          CXCommandGroup cmdGrp = MenuFontSizeCmds;
          
          if (cmdGrp != null) {
            CXMenuItemRenderer renMenu = new CXMenuItemRenderer(typeof(CXGenericCommand));
            renMenu.HideSubMenuColumn = true;
            
            sf = new CXMenuForm(renMenu);
            sf.DisposeRestricted = true;
            sf.OnlyHideForm = true;

            sf.CmdGroup = cmdGrp;
            sm_sfCxFontSizeEditor = sf;
          }
        } 
       finally {
          startWindow.Cursor = Cursors.Default;
        }
      } else {
        CXMenuForm sharedForm = sm_sfCxFontSizeEditor as CXMenuForm;
        if (sharedForm != null) {
          sharedForm.CmdGroup = MenuFontSizeCmds;
        }
      }
      // This may return null if no command group could be built.
      return (CXSubForm)sm_sfCxFontSizeEditor;
    }
    
    protected override EditButtonType GetButtonType() {
      return EditButtonType.Combo;
    }
    
    protected override void PrepareDropDownWindow() {
      CXMenuItemGrpCtl menuIt = DropDownWindow.MainControl as CXMenuItemGrpCtl;
      
      if (menuIt != null) {
        // The list is scrolled to the top first, so a previous scroll position from the shared
        // form does not carry over.
        menuIt.EnsureItemVisibility(0);
        
        int menuIndex = GetCmdIndex(EditingControl.Text);
        
        // The form is shared, so the check mark from an earlier edit must be cleared before the
        // current value is marked.
        menuIt.UnCheckAll();
        
        if (menuIndex >= 0) {
          menuIt.Check(menuIndex);
          menuIt.EnsureItemVisibility(menuIndex);
        } else {
          menuIt.EnsureItemVisibility(0);
        }
      }
    }
    #endregion

    #region Command related features .........................

    private CXCommandGroup MenuFontSizeCmds {
      get {
        if (m_cmdGrpFontSizes == null) {
          // The commands are created lazily per editor instance and bound to this editor. The
          // shared static form is given the group of the editor that requests it.
          m_cmdGrpFontSizes = new CXCommandGroup("grpFontSizes", false, false); // isParallel = false, reqSelection = false
                    
          // The percentage entries come first, then point sizes in ascending order; key up and key
          // down follow this order.
          string[] fsAbsMenu = {"80%", "90%", "100%", "120%", "150%", "180%", 
                                 "8", "9", "10", "11", "12", "14", "16", "18", "20", "22", 
                                 "24", "26", "28", "36", "48", "72"
                               };
          string[] fsMenu = fsAbsMenu;
                  
          foreach (String item in fsMenu) {
            m_cmdGrpFontSizes.add(new DefaultEditorCommand(this, item));
          }
        }
        
        return m_cmdGrpFontSizes;
      }
    }
    #endregion
  }
}
