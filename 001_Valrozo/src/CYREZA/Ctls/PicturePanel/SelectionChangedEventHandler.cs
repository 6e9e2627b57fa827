/*
 * Declares the handler signature for selection changes, taking SelectionChangedEventArgs.
 */
namespace Valrozo.CYREZA.Ctls.PicturePanel
{
  public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);
}
