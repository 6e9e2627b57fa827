/*
 * Enumerates message box icons, with InputErr beside Warning, Error and Question.
 */
namespace Valrozo.CYREZA.Dialog.MessageBox
{
  public enum CXIconType
  {
    None,
    Warning,
    Error,
    Question,
	  InputErr
  }
}
