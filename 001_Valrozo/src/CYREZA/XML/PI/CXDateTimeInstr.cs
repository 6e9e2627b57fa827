/*
 * Handles the "datetime" processing instruction, whose element content is an XML date-time.
 * Execute parses that content to a local DateTime, formats it with the base class's
 * GetFormattedDateTime, and writes the result as text in place of the instruction. Validate runs
 * the same parse only so that bad content fails early, and CheckEmptyState rejects an empty
 * instruction.
 */
using System;
using System.Xml;
using Valrozo.CYREZA.Dialog.MessageBox;
using static Valrozo.CYREZA.CXResMan;

namespace Valrozo.CYREZA.XML.PI {

  public class CXDateTimeInstr : CXGenDateTimeInstr {

    #region static members ------

    public const string STN_INSTR_TYPENAME = "datetime";

    #endregion

    public CXDateTimeInstr () {
      //nothing yet
    }

    public override void L_Dispose () {
      if (!IsDisposed) {
        base.L_Dispose ();
      }
    }

    #region CXGenInstruction overrides -----

    public override string InstructionTypeName {
      get { return STN_INSTR_TYPENAME; }
    }

    public override bool Validate (CXExecEnvironment anExecEnv, bool isOnOriNode, XmlReader anXmlReader) {
      // ReadInnerXml consumes the content, so the reader ends up past it; the formatted value is
      // discarded here.
      GetFormattedDateTimeFromContent (anXmlReader);
      
      return false;
    }

    public override bool EndValidate (bool isOnOriNode, System.Xml.XmlReader anXmlReader) {
      return base.EndValidate (isOnOriNode, anXmlReader);
    }

    public override void Execute (CXExecEnvironment anExecEnv, CXNamespaceDetectedEventArgs ea) {
      string outDT = GetFormattedDateTimeFromContent (ea.Reader);

      ea.IsOnOriNode = false;
      // WriteString writes the formatted value as escaped text rather than markup.
      ea.Writer.WriteString (outDT);
    }

    public override void EndExecute (CXExecEnvironment anExecEnv, CXNamespaceDetectedEventArgs ea) {
    }
    #endregion 

    #region CXGenProcInstruction overrides ------

    public override void CheckEmptyState (bool anEmptyState) {
      if (anEmptyState == true) {
        ThrowInstrIsEmptyExc ();
      }
    }

    protected override string[] GetRequiredAttributes () {
      return base.GetRequiredAttributes ();
    }

    protected override string[] GetPossibleAttributes () {
      return base.GetPossibleAttributes ();
    }

    protected override void CheckAllAttributeValues () {
      base.CheckAllAttributeValues ();
    }

    #endregion

    #region PETools function -------

    private string GetFormattedDateTimeFromContent (XmlReader anXmlReader) {
      string srcDtStr = anXmlReader.ReadInnerXml ();
      DateTime srcDt = DateTime.MinValue;
      try {
        // Local mode converts the parsed value to local time; for example, a value ending in Z is
        // shifted by the machine's UTC offset.
        srcDt = XmlConvert.ToDateTime (srcDtStr, XmlDateTimeSerializationMode.Local);
      }
      catch (Exception exc) {
        CXWAUtil.L_Ignore (exc);
        string msg = RM.GetString ("msgProcInstrAttDTParseErr");
        string srcDtStrShort = srcDtStr;
        // Long input is cut for the message: a 45-character value shows its first 30 characters
        // followed by " ...".
        if (srcDtStrShort == null) {srcDtStrShort = "";} else if (srcDtStrShort.Length > 30) {srcDtStrShort = srcDtStrShort.Substring (0, 30) + " ...";}
        msg = String.Format (msg, srcDtStrShort);
        throw new CXStnException (msg);
      }

      string outDTStr = GetFormattedDateTime (srcDt);

      return outDTStr;
    }

    #endregion
  }
  //class CXDateTimeInstr
}
//namespace Valrozo.STN.XML.PI
