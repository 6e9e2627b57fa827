/*
 * Holds a search string and acts as the base for string-type parts of a search expression. It may
 * start or end an expression. Through CanFollow, it reports a formatted error when it is placed
 * directly after a closing brace or after another string part.
 */
namespace Valrozo.CYREZA.XML.Filter {
  public class CXSearchExprGenString : ICXSearchExprPart {

    private string m_searchString;

    public CXSearchExprGenString(string aValue) {
      m_searchString = aValue;
    }

    public virtual string ExprType {
      get {
        return null; // This parameter is abstract
      }
    }

    public virtual string BuildXPExpr(string anXPExpr, bool caseSens) {
      return null; // This parameter is abstract
    }

    public string CanBeFirstPart() {
      return null; // Never an error
    }

    public string CanBeLastPart() {
      return null; // Never an error
    }

    /// <summary>
    /// Returns null when this part may follow aSearchPart. That covers a null aSearchPart and any
    /// operator other than a closing brace. Otherwise it returns the localized message with
    /// SearchString formatted into it.
    /// </summary>
    public string CanFollow(ICXSearchExprPart aSearchPart) {
      string retVal = null;
      if (aSearchPart != null) {
        string sType = aSearchPart.ExprType;
        switch(sType) {
          case "Operator" :
            // The cast relies on an ExprType of "Operator" belonging to a CXSearchExprOperator.
            CXSearchExprOperator aSEO = (CXSearchExprOperator) aSearchPart;
            if (aSEO.OperatorType == CXSearchExprOperator.OpType.BraceClose) {
              retVal = CXResMan.RM.GetString("msgErrSearchExprStrNoLnk");
              retVal = string.Format(retVal, SearchString);
            }
            break;
          case "String" :
          case "FixedString" :
            retVal = CXResMan.RM.GetString("msgErrSearchExprStrNoLnk");
            retVal = string.Format(retVal, SearchString);
            break;
        }
      }
      return retVal;
    }

    public string SearchString {
      get { return m_searchString; }
      set { m_searchString = value; }
    }
    
  }

}
