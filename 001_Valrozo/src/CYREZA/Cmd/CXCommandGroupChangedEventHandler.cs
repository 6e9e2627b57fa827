/*
 * Declares the handler signature for command group changes, taking CXCommandGroupChangedEventArgs.
 */
namespace Valrozo.CYREZA.Cmd
{
  public delegate void CXCommandGroupChangedEventHandler(object sender, CXCommandGroupChangedEventArgs e);
}
