using System;
using Valrozo.CYREZA.Help;

namespace Valrozo.Exc {
  /*==============================
   * class SavePermException
   *============================*/
  public class SavePermException : StnException {
    /// <summary>
    /// Adds no members and passes all three arguments straight to StnException.
    /// </summary>
    public SavePermException( String aMessage, String anExplText, ICXHelpTopic aHelpTopic )
      : base( aMessage, anExplText, aHelpTopic ) {
    }
  }
}
