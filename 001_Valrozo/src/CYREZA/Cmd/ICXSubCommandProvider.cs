/*
 * Declares a provider that maps a command group to its sub-command group.
 */
namespace Valrozo.CYREZA.Cmd
{
  public interface ICXSubCommandProvider
  {
    CXCommandGroup GetSubCommands(CXCommandGroup aCmdGrp);
  }
}
