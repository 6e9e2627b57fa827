/*
 * Declares a controller that exposes a BackgroundWorker and runs processing from a backup start
 * argument.
 */
using System.ComponentModel;
using Valrozo.CYREZA.Backup;

namespace Valrozo.CYREZA.Dialog
{
  public interface ICXProgressController
  {
    BackgroundWorker BgrdWorker { get;}
    void DoProcessing(CXBackupStartArg buStartArg);
  }
}
