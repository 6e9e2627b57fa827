/*
 * Declares a source of a CXEditingStartArgument, the type cell editor L_Prepare takes.
 */
namespace Valrozo.CYREZA.Ctls.Table.UI.Editor
{
  public interface ICXEditStartArgProvider
  {
    CXEditingStartArgument GetEditingStartArgument();
  }
}
