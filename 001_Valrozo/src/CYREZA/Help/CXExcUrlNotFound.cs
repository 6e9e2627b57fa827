/*
 * Exception for a URL that could not be opened, carrying a message and optionally explanation text
 * and a help topic.
 */
using System.Windows.Forms;

namespace Valrozo.CYREZA.Help
{
  ///<summary>
  ///URL konnte nicht geöffnet werden
  ///</summary>
  public class CXExcUrlNotFound : CXStnException
  {
    public CXExcUrlNotFound(string aMessage) : base(aMessage)
    {
    }

    public CXExcUrlNotFound(string aMessage, string anExplText, ICXHelpTopic aHelpTopic) :
      base(aMessage, anExplText, aHelpTopic)
    {
    }
  }
}
