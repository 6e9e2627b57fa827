using System.Xml;
using Valrozo.CYREZA.XML.PI;

namespace Valrozo.CYREZA.XML.XPPI
{
  /// Class for the XP instruction that converts the case of its content ('xp-caseconv'); it
  /// writes an XPath translate() call around the content.
  public class CXXPCaseConvInstr : CXGenOutSwitchInstr
  {
    #region Attributes
    /// Instruction type name.
    public const string STN_INSTR_TYPENAME = "xp-caseconv";

    private const string STN_FUNCNAME = "translate";
    private const string ATT_CONV_NAME = "conv";
    private const string STN_CONV_LOWER = "to-lower";
    private const string STN_CONV_UPPER = "to-upper";
    private const string STN_UPPER_CHARS = "'ABCDEFGHIJKLMNOPQRSTUVWXYZ'";
    private const string STN_LOWER_CHARS = "'abcdefghijklmnopqrstuvwxyz'";
    #endregion

    #region Construction & Disposal

    /// Constructor.
    public CXXPCaseConvInstr()
    {
    }

    /// Used for global disposal.
    public override void L_Dispose ()
    {
      if (! IsDisposed)
      {
        base.L_Dispose();
      }
    }
    #endregion

    /// Utility method: opens the conversion call.
    public static void WriteStartExpression (XmlWriter anXmlWriter)
    {
      anXmlWriter.WriteString (STN_FUNCNAME);
      anXmlWriter.WriteString ("(");
    }

    /// Utility method: closes the conversion call; "to-upper" converts to upper case, any other
    /// value to lower case.
    public static void WriteEndExpression (XmlWriter anXmlWriter, string aConversion)
    {
      anXmlWriter.WriteString (", ");
      if (aConversion == STN_CONV_UPPER)
      {
        anXmlWriter.WriteString (STN_LOWER_CHARS);
        anXmlWriter.WriteString (", ");
        anXmlWriter.WriteString (STN_UPPER_CHARS);
      }
      else
      {
        anXmlWriter.WriteString (STN_UPPER_CHARS);
        anXmlWriter.WriteString (", ");
        anXmlWriter.WriteString (STN_LOWER_CHARS);
      }
      anXmlWriter.WriteString (")");
    }

    #region Overridable methods
    /// Overridable method.
    public override string InstructionTypeName
    {
      get {return STN_INSTR_TYPENAME;}
    }

    /// Overridable method.
    public override void EndExecute (CXExecEnvironment anExecEnv, CXNamespaceDetectedEventArgs ea)
    {
      // The base call restores the outer writer and fills SubValue with the captured content.
      base.EndExecute (anExecEnv, ea);

      WriteStartExpression (ea.Writer);
      ea.Writer.WriteString (SubValue);
      WriteEndExpression (ea.Writer, GetAttributeValue (ATT_CONV_NAME));
    }

    /// Overridable method.
    protected override string[] GetRequiredAttributes()
    {
      return new string[] {ATT_CONV_NAME};
    }

    /// Overridable method.
    protected override string[] GetPossibleAttributes()
    {
      return new string[] {ATT_CONV_NAME};
    }

    /// Overridable method.
    protected override void CheckAllAttributeValues()
    {
      CheckAttRestrictedVals (ATT_CONV_NAME, new string[] {STN_CONV_LOWER, STN_CONV_UPPER});
    }
    #endregion
  }
}
