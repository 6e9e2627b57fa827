/*
 * Enumerates editing start actors: NotSpecified (zero), Mouse or KeyBoard.
 */
namespace Valrozo.CYREZA.Ctls.Table.UI.Editor
{
  public enum CXStartActor
  {
    NotSpecified,
    Mouse,
    KeyBoard
  }
}
