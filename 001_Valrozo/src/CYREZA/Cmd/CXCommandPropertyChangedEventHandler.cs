/*
 * Declares the handler signature for command property changes, taking
 * CXCommandPropertyChangedEventArgs.
 */
namespace Valrozo.CYREZA.Cmd
{
  public delegate void CXCommandPropertyChangedEventHandler(object sender, CXCommandPropertyChangedEventArgs e);
}
