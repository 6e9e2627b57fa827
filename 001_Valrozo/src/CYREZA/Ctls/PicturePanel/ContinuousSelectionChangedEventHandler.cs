/*
 * Declares the handler signature for continuous selection changes, taking
 * ContinuousSelectionChangedEventArgs.
 */
using System.CodeDom;

namespace Valrozo.CYREZA.Ctls.PicturePanel
{
  public delegate void ContinuousSelectionChangedEventHandler(object sender, ContinuousSelectionChangedEventArgs e);
}
