/*
 * Writes a text box variable's current value into the output when run under a VarTextRoot
 * controller, and otherwise falls back to the base instruction's execution; it also builds a
 * VarTextTextBox carrying the instruction's label, default value and width limits.
 */
using System;

using Valrozo.Ctls.DesPage.VarText.Comp;
using Valrozo.CYREZA.XML;

namespace Valrozo.Ctls.DesPage.VarText.PI {
  /**
   * <summary>The VText textbox PI template instruction.</summary>
   */
  public class TextBoxInstr : GenVarTextInstr {

    public const string STN_INSTR_TYPENAME = "textbox";

    public TextBoxInstr() : base(){ }

    public override string InstructionTypeName {
      get { return STN_INSTR_TYPENAME; }
    }

    public override void Execute(CXExecEnvironment anExecEnv, CXNamespaceDetectedEventArgs ea) {
      if(anExecEnv.ExecController == null) {
        throw new ArgumentNullException("InstrExecController");
      }
      
      VarTextRoot aVRoot = anExecEnv.ExecController as VarTextRoot;
      // Controllers that are not a VarTextRoot get the inherited behaviour, since only a
      // VarTextRoot is asked for a variable value by ID here.
      if(aVRoot == null) base.Execute(anExecEnv, ea);
      else {
        string txtValue = aVRoot.GetVariableValue(ID);
        ea.Writer.WriteString(txtValue);
      }
    }

    public override void CheckEmptyState(bool anEmptyState) {
      // The instruction takes no body, so any non-empty state raises the not-empty error.
      if(!anEmptyState) ThrowInstrIsNotEmptyExc();
    }

    protected override VarTextControl GetNewControl() {
      VarTextTextBox aTBox = new VarTextTextBox(ID, InstructionTypeName);
      aTBox.LabelText = Label;
      aTBox.DefaultValue = DefaultValue;
      aTBox.MinWidth = MinWidth;
      aTBox.MaxWidth = MaxWidth;
      return aTBox;
    }

  }
}
