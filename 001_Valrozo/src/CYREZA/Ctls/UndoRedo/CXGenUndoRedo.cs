/*
 * Base command for undo and redo buttons that carry a drop-down list of past steps. Construction
 * builds a CXUndoRedoList, hosts it in a ToolStripDropDown and hands that drop-down to the base
 * command, then subscribes to the list's selection event. When the drop-down opens,
 * DoOpenedDropDownActions fills the list; this base version shows an empty list, and subclasses
 * supply the real steps. Picking an entry runs PerformMultipleUnRedo with the selected count under
 * a wait cursor, then closes the drop-down.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Undo;
using Valrozo.CYREZA.Ctls.UndoRedo;

namespace Valrozo.CYREZA.Ctls.UndoRedo {
  public class CXGenUndoRedo:CXCompositeCommand {
    
    private CXUndoRedoList m_unredoList;
    
    public CXGenUndoRedo() : base() {
      
      L_Init();
    }    
    public override void L_Dispose() {
      if(!L_IsDisposed) {

        
        // Unsubscribe before disposing the list so the list no longer holds a delegate that points
        // back at this command.
        m_unredoList.ActionSelectedEvent -= new System.EventHandler(OnActionSelectedEvent_unredoList);
        
        
        m_unredoList.L_Dispose();
        m_unredoList = null;
      
        
        base.L_Dispose();
      }
    }
    private void  L_Init() {
      
      CanDoPerform = true;
      
      m_unredoList = new CXUndoRedoList();
      
      ToolStripControlHost cntlHost = new ToolStripControlHost(m_unredoList);
      
      cntlHost.AutoSize = true;
      
      cntlHost.Margin  = new Padding(0);
      cntlHost.Padding = new Padding(0);
      
      ToolStripDropDown tsPopUpHdrGrps = new ToolStripDropDown();

      tsPopUpHdrGrps.Margin = new Padding(0);
      tsPopUpHdrGrps.Padding = new Padding(2);
      
      tsPopUpHdrGrps.DropShadowEnabled = true;
      
      tsPopUpHdrGrps.AutoSize = true;
      tsPopUpHdrGrps.Items.Add(cntlHost);
      
      
      // The hosted list only becomes visible through this drop-down, which the base command now
      // owns.
      SetToolStripDropDown(tsPopUpHdrGrps);

      
      
      m_unredoList.ActionSelectedEvent += new EventHandler(OnActionSelectedEvent_unredoList);
    }
    
    public override void perform() {
    
    }
    
    internal override void DoOpenedDropDownActions(Graphics aGrfx) {
      
      m_unredoList.SetActionList(new List<CXMementoDescription>(0), aGrfx);
      
      m_unredoList.TotalItemCount = 0;
    }  
    
    /// <summary>
    /// Hook for subclasses; anActionCount is the number of entries picked in the list. The base
    /// version does nothing.
    /// </summary>
    protected virtual void PerformMultipleUnRedo(int anActionCount) {
    
    }
    
    protected CXUndoRedoList UnRedoList {
      get {
        return m_unredoList;
      }
    }
    
    
    private void OnActionSelectedEvent_unredoList(object sender, EventArgs e) {
      
      CXUndoRedoList sender_unredList = sender as CXUndoRedoList;
      
      System.Windows.Forms.Form startWin = CXWinApplication.CurrentApplication.StartWindow;
      
      // The wait cursor is set on the start window, and the finally block restores the default
      // cursor even if the multi-step undo or redo throws.
      startWin.Cursor = Cursors.WaitCursor;
      
      try {
        PerformMultipleUnRedo(sender_unredList.SelectedActionCount);       
      } finally {
        startWin.Cursor = Cursors.Default;
      }
      
      // Only reached when PerformMultipleUnRedo returns normally; the drop-down then closes as if
      // an item had been clicked.
      ToolStripDropDownWindow.Close(ToolStripDropDownCloseReason.ItemClicked);
    }
    
  }
}
