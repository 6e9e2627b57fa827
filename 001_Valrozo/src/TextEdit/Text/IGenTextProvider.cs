namespace Valrozo.TextEdit.Text {
  /// <summary>
  /// interface to retrieve a generic TextProvider
  /// </summary>
  public interface IGenTextProvider {

    // Properties
    IFormattingPolicy FormattingPolicy { get; }
    int TextLength { get; }

    // Methods 
    void L_Dispose();
    /// <summary>
    /// Valid indexes run from 0 to TextLength minus 1.
    /// </summary>
    char GetTextCharAt(int anIdx);

  } // interface IGenTextProvider

} // namespace Valrozo.TextEdit.Text
