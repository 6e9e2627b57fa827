namespace Valrozo.Ctls.DesPage.Edit.Globalization
{
  /// <summary>
  /// Model column indices of the globalization table (as set up in GlobalizeEditor), used by
  /// GlobalizeEditorTablePrinter.
  /// </summary>
  public enum GLOBTableCols
  {
    Id = 0,
    TranslID = 1,
    DefLangText = 2,
    TranslText = 3,
  }
}
