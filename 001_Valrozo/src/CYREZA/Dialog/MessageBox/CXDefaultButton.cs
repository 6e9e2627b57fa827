/*
 * Enumerates which of up to three buttons is default, or None.
 */
namespace Valrozo.CYREZA.Dialog.MessageBox
{
  public enum CXDefaultButton
  {
    None,
    Btn0,
    Btn1,
    Btn2
  }
}
