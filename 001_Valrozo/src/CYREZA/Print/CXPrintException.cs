/*
 * Print-specific exception type with no extra members; both constructor forms pass straight to
 * CXStnException.
 */
using Valrozo.CYREZA.Help;

namespace Valrozo.CYREZA.Print
{
  public class CXPrintException : CXStnException
  {
    public CXPrintException(string aMessage)
      : base(aMessage)
    { }

    public CXPrintException(string aMessage, string anExplText, ICXHelpTopic aHelpTopic)
      : base(aMessage, anExplText, aHelpTopic)
    { }
  }
}
