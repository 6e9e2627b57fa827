namespace Valrozo.CYREZA
{
  /// <summary>
  /// Constants shared by the library and the application.
  /// </summary>
  public sealed class CXConstants
  {
    /// <summary>
    /// Code page of ISO-8859-1 (Latin-1).
    /// </summary>
    public const int CP_ISO_8859_1 = 28591;

    private CXConstants()
    {
    }
  }
}
