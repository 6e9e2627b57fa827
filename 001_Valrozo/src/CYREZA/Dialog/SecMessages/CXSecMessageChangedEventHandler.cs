/*
 * Declares the handler signature carrying CXSecMessageChaEventArgs for changed SecMessage entries.
 */
namespace Valrozo.CYREZA.Dialog.SecMessages
{
  public delegate void CXSecMessageChangedEventHandler(object sender, CXSecMessageChaEventArgs e);
}
