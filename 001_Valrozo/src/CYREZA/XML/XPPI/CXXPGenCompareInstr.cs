/*
 * Base for comparison instructions that capture their own content through the inherited output
 * switch. At the end of execution it restores the original writer and writes an expression to it,
 * built from the required "expr" attribute, the optional "case-sens" attribute and the captured
 * text. The expression itself comes from ObjWriteExpression, which this class leaves empty for
 * subclasses to supply. Empty instructions are rejected because there would be no content to
 * compare.
 */
using System.Xml;
using Valrozo.CYREZA.XML.PI;
using Valrozo.CYREZA.XML;

namespace Valrozo.CYREZA.XML.XPPI
{
  /// General class for XP conditional instructions.
  public class CXXPGenCompareInstr : CXGenOutSwitchInstr
  {
    #region Attributes
    /// <summary>
    /// Optional; when present it must be exactly "true" or "false".
    /// </summary>
    private const string ATT_CASESENS_NAME = "case-sens";
    /// <summary>
    /// Required and must be non-empty, as enforced by the base presence check.
    /// </summary>
    private const string ATT_EXPR_NAME = "expr";
    #endregion

    #region Construction & Disposal

    /// Constructor.
    public CXXPGenCompareInstr()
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

    #region Abstract and overridable methods

    /// Overridable method.
    public override bool Validate (CXExecEnvironment anExecEnv, bool isOnOriNode, XmlReader anXmlReader)
    {
      return base.Validate (anExecEnv, isOnOriNode, anXmlReader);
    }

    /// Overridable method.
    public override bool EndValidate (bool isOnOriNode, XmlReader anXmlReader)
    {
      return base.EndValidate (isOnOriNode, anXmlReader);
    }

    /// Overridable method.
    public override void Execute (CXExecEnvironment anExecEnv, CXNamespaceDetectedEventArgs ea)
    {
      base.Execute (anExecEnv, ea);
    }

    /// Overridable method.
    public override void EndExecute (CXExecEnvironment anExecEnv, CXNamespaceDetectedEventArgs ea)
    {
      // The base call must come first: it restores the enclosing writer and fills SubValue.
      // Writing before it would put the expression into the capture writer before SubValue is set.
      base.EndExecute (anExecEnv, ea);

      // May be null when the attribute is absent; it is passed on unchanged.
      string caseSensAttVal = GetAttributeValue (ATT_CASESENS_NAME);
      string exprVal = GetAttributeValue (ATT_EXPR_NAME);
      ObjWriteExpression (ea.Writer, caseSensAttVal, exprVal, SubValue);
    }

    /// Overridable method.
    public override void CheckEmptyState (bool anEmptyState)
    {
      // Without content there is no value to compare, so an empty instruction is an error.
      if (anEmptyState)
      {
        ThrowInstrIsEmptyExc();
      }
    }

    /// Overridable method.
    protected override string[] GetRequiredAttributes()
    {
      // The base CheckRequiredAttributes rejects this attribute when it is missing or empty.
      return new string[] {ATT_EXPR_NAME};
    }

    /// Overridable method.
    protected override string[] GetPossibleAttributes()
    {
      return new string[] {ATT_EXPR_NAME, ATT_CASESENS_NAME};
    }

    /// Overridable method.
    protected override void CheckAllAttributeValues()
    {
      string val = GetAttributeValue (ATT_CASESENS_NAME);
      // The comparison is case-sensitive, so "True" is rejected.
      if (val != null && val != "true" && val != "false")
      {
        string msg = CXResMan.RM.GetString("msgProcInstrAttBoolError");
        ThrowAttValExc (ATT_CASESENS_NAME, val, msg);
      }
    }

    /// Overridable method.
    protected virtual void ObjWriteExpression (XmlWriter anXmlWriter, string aCaseSensAttVal, string anExpr, string aValue)
    {
      // Writes nothing here; subclasses write their function call to anXmlWriter.
      return;
    }
    #endregion
  }
}
