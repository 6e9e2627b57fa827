/*
 * Lists visual control styles, from Flat to LinearBrighter; None is zero.
 */
namespace Valrozo.CYREZA
{
  public enum CXVisualControlStyle
  {
    None,
    Flat,
    Shaded,
    Warped,
    ContWarped,
    XWarped,
    Shiny,
    LinearDarker,
    LinearBrighter
  }
}
