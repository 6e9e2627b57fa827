/*
 * Base for commands that act on the project: it stores the ProjHandler passed in and exposes it to
 * subclasses in the same assembly.
 */
using System.Windows.Forms;

using Valrozo.CYREZA.Cmd;
using Valrozo.Main;

namespace Valrozo.Cmd {
  public class ProjHndlCmd:CXGenericCommand {
    
    private ProjHandler projHandler;
    
    public ProjHndlCmd(ProjHandler appHndl) : base() {
      
      projHandler = appHndl;
    }
    
    internal ProjHandler ProjHandler {
      get {
        return projHandler;
      }
    }
  }
}
