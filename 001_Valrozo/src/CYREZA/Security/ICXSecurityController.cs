/*
 * Declares a check applied to a process start command string.
 */
namespace Valrozo.CYREZA.Security
{
  public interface ICXSecurityController
  {
    void CheckStartProcessCmd(string startCmd);
  }
}
