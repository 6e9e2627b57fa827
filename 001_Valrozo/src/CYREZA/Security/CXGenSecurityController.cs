namespace Valrozo.CYREZA.Security
{
  /// <summary>
  /// implements a basic security controller prohibing for example launching external configured processes
  /// due to security intrusions by malware from the net.
  /// </summary>
  public class CXGenSecurityController : ICXSecurityController
  {
    internal CXGenSecurityController()
    {
    }
    // function/method ===========
    public virtual void CheckStartProcessCmd(string startCmd)
    {
      // this is a general implementation of a security controller prohibing any internal external process configuration
      // in order to start an external process

      // -> so do nothing but returning ...
    }
  }
}
