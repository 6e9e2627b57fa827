/*
 * Declares the handler for selected page changes, carrying plain System.EventArgs.
 */
using System;

namespace Valrozo.CYREZA.Ctls.TabC
{
  public delegate void SelectedPageChangedEventHandler(object sender, System.EventArgs e);
}
