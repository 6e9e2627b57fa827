/*
 * Declares the text replacement handler, taking TextReplacedEventArgs rather than
 * TextChangedEventArgs.
 */
namespace Valrozo.Model.Text
{
  public delegate void TextReplacedEventHandler(object sender, TextReplacedEventArgs e);
}
