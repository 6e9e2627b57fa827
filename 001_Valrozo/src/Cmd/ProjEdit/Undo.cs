/*
 * Undo command for the project editor. A click undoes one step through ProjHandler, and the
 * drop-down lists the current project's backward steps so several can be undone at once. Its text,
 * icon, toolbar group, Ctrl+Z shortcut and the list's single and multi-action label formats are
 * all set at construction.
 */
using System.Text;
using System.Windows.Forms;
using System.Drawing;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Ctls.UndoRedo;
using Valrozo.CYREZA.Undo;
using Valrozo.Main;

namespace Valrozo.Cmd.ProjEdit {
  public class Undo:CXGenUndoRedo {
    
    private ProjHandler m_projHandler;    
    
    public Undo(ProjHandler projHndl) : base() {
      m_projHandler = projHndl;
      
      L_Init();
    }
    private void L_Init() {
      
      Name           = "cmdUndo";
      Text           = CXResMan.RM.GetString("cmdProjEditUndoTxt");
      ImageName      = "imIcoUndo#it#";
      ToolbarGroupName = "cmdGrpMainEdit";
      
      Shortcut     = Shortcut.CtrlZ;
      ShortcutKeys = Keys.Z | Keys.Control;
      
      CanDoPerform = true;

      UnRedoList.SingleActionLabelFormat =   CXResMan.RM.GetString("ctlUndoLblSingleAction");
      UnRedoList.MultiActionLabelFormat  =   CXResMan.RM.GetString("ctlUndoLblMultiAction");

    
    }
    
    public override void perform() {

      m_projHandler.Undo();
    }
    
    /// <summary>
    /// Fills the list from the open project's memento holder and sets the total to its backward
    /// step count.
    /// </summary>
    internal override void DoOpenedDropDownActions(Graphics aGrfx) {
      
      if(m_projHandler.CurrentProject!=null) {      
        UnRedoList.SetActionList(m_projHandler.CurrentProject.MementoHolder.GetBackwardStepsDescriptions(), aGrfx);

        UnRedoList.TotalItemCount = m_projHandler.CurrentProject.MementoHolder.BackwardStepCount;      
      } else {
        // With no open project the base version shows an empty list.
        base.DoOpenedDropDownActions(aGrfx);
      }
    }
    
    protected override void PerformMultipleUnRedo(int anActionCount) {
      // Steps back anActionCount entries of the open project's memento holder in a single call.
      m_projHandler.CurrentProject.MementoHolder.goBackward(anActionCount);
    }
  }
}
