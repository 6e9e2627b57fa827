/*
 * Implements the "xp-contains" instruction. It writes a "contains" call whose first argument is
 * the expr attribute and whose compare value is the text captured from the instruction's content.
 */
using System.Xml;

namespace Valrozo.CYREZA.XML.XPPI
{
  /// Class for XP conditional instructions on 'contains' relation.
  public class CXXPContainsInstr : CXXPGenCompareInstr
  {
    #region Attributes
    /// Instruction type name.
    public const string STN_INSTR_TYPENAME = "xp-contains";

    /// <summary>
    /// Function name written into the expression, kept apart from the instruction type name used
    /// for validation.
    /// </summary>
    private const string STN_FUNCNAME = "contains";
    #endregion

    #region Construction & Disposal

    /// Constructor.
    public CXXPContainsInstr()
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

    /// Utility method.
    public static void WriteExpression (XmlWriter anXmlWriter, string isCaseSens, string anExpr, string aSubString)
    {
      // Writes the function start with anExpr, a literal ", " separator, then aSubString as the
      // compare value; both helpers get the same function name and case-sensitivity value.
      CXXPUtil.WriteFuncStartExpression (anXmlWriter, STN_FUNCNAME, isCaseSens, anExpr);
      anXmlWriter.WriteString (", ");
      CXXPUtil.WriteCompareValExpression (anXmlWriter, STN_FUNCNAME, isCaseSens, aSubString);
    }

    #region Overridable methods
    /// Overridable method.
    public override string InstructionTypeName 
    {
      get {return STN_INSTR_TYPENAME;}
    }
	
    /// Overridable method.
    protected override void ObjWriteExpression(XmlWriter anXmlWriter, string aCaseSensAttVal, string anExpr, string aValue)
    {
      // Called by the base EndExecute with the captured content; the static form writes the same
      // expression without an instance.
      WriteExpression (anXmlWriter, aCaseSensAttVal, anExpr, aValue);
    }
    #endregion
  }
}
