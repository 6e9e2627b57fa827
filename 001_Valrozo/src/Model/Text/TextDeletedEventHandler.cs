/*
 * Declares the text deletion handler; it shares TextChangedEventArgs with the insertion handler.
 */
namespace Valrozo.Model.Text
{
  public delegate void TextDeletedEventHandler(object sender, TextChangedEventArgs e);
}
