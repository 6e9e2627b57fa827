namespace Valrozo.CYREZA.Ctls.TabC
{
  /// <summary>
  /// Indices of the control box images of a CXStnTabControl in its style controller
  /// (CXStnTabStyleController), a plain and a hover image per button.
  /// </summary>
  public enum CXStnTabControlArg
  {
    Plain_PageSelect = 0,
    Plain_PagerBackward = 1,
    Plain_PagerForward = 2,
    Plain_PageClose = 3,
    Inhover_PageSelect = 4,
    Inhover_PagerBackward = 5,
    Inhover_PagerForward = 6,
    Inhover_PageClose = 7
  }
}
