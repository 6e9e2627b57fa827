/*
 * Declares the text insertion handler signature, taking TextChangedEventArgs.
 */
namespace Valrozo.Model.Text
{
  public delegate void TextInsertedEventHandler(object sender, TextChangedEventArgs e);
}
