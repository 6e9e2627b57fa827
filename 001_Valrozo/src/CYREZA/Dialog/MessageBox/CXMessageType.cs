/*
 * Enumerates message box button sets, from a single Close to OKCancel.
 */
namespace Valrozo.CYREZA.Dialog.MessageBox
{
  public enum CXMessageType
  {
    Close,
    YesNo,
    YesNoCancel,
    OKCancel
  }
}
