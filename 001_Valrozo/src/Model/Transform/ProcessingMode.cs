namespace Valrozo.Model.Transform
{
  /// <summary>
  /// Auto is the first member, so default(ProcessingMode) is Auto, not None.
  /// </summary>
  public enum ProcessingMode
  {
    Auto,
    Pre,
    Post,
    None//no transformation processing is done
  }
}
