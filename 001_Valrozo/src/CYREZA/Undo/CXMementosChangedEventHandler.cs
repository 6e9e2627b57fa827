/*
 * Declares the handler type for memento changes, with plain EventArgs.
 */
using System;

namespace Valrozo.CYREZA.Undo
{
  public delegate void CXMementosChangedEventHandler(object sender, EventArgs e);
}
