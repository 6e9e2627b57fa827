/*
 * Processing instruction that writes the current local date and time as text into the output
 * writer of the event args, formatted by the base class's GetFormattedDateTime. It must be empty,
 * and its attribute checks, validation and disposal are left to the base type.
 */
using System;
using System.Xml;

namespace Valrozo.CYREZA.XML.PI {
  public class CXDateTimeNowInstr : CXGenDateTimeInstr {
    /// <summary>
    /// Returned by InstructionTypeName.
    /// </summary>
    public const string STN_INSTR_TYPENAME = "datetime-now";

    public CXDateTimeNowInstr() : base() {

    }
    // ---------------------------------------------
    public override void L_Dispose() {
      // The IsDisposed check keeps the base disposal from running again on a second call.
      if (! IsDisposed) {
        base.L_Dispose();
      }
    }    
    // ---------------------------------------------
    public override string InstructionTypeName {
      get {
        return STN_INSTR_TYPENAME;
      }
    }
    // ---------------------------------------------
    public override bool Validate(CXExecEnvironment anExecEnv, bool isOnOriNode, XmlReader anXmlReader) {
      string v = GetFormattedDateTime(DateTime.Now);
      return base.Validate(anExecEnv, isOnOriNode, anXmlReader);
    }
    // ---------------------------------------------
    public override bool EndValidate(bool isOnOriNode, XmlReader anXmlReader) {
      return base.EndValidate(isOnOriNode, anXmlReader);
    }
    // ---------------------------------------------
    public override void Execute(CXExecEnvironment anExecEnv, CXNamespaceDetectedEventArgs ea) {
      // DateTime.Now is read at execution time, so each execution writes the moment of that call
      // rather than the moment of validation.
      string s = GetFormattedDateTime(DateTime.Now);
      ea.Writer.WriteString(s);
    }
    // ---------------------------------------------
    public override void EndExecute(CXExecEnvironment anExecEnv, CXNamespaceDetectedEventArgs ea) {

    }
    // ---------------------------------------------
    public override void CheckEmptyState(bool anEmptyState) {
      // A false anEmptyState means the instruction has content, which this instruction rejects by
      // throwing.
      if (!anEmptyState) {
        ThrowInstrIsNotEmptyExc();
      }
    }
    // ---------------------------------------------    
    protected override string[] GetRequiredAttributes() {
      return base.GetRequiredAttributes();
    }
    // ---------------------------------------------    
    protected override string[] GetPossibleAttributes() {
      return base.GetPossibleAttributes();
    }
    // ---------------------------------------------    
    protected override void CheckAllAttributeValues() {
      base.CheckAllAttributeValues();
    }
  }
}
