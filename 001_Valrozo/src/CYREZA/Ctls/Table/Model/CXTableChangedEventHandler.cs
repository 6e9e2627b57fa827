/*
 * Declares the handler signature for table model changes, taking CXTableChangedEventArgs.
 */
namespace Valrozo.CYREZA.Ctls.Table.Model
{
  public delegate void CXTableChangedEventHandler(object sender, CXTableChangedEventArgs e);
}
