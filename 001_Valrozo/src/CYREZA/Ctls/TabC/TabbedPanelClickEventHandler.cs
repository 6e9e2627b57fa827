/*
 * Declares the click handler type for tabbed panels, with plain System.EventArgs.
 */
using System;

namespace Valrozo.CYREZA.Ctls.TabC
{
  public delegate void TabbedPanelClickEventHandler(object sender, System.EventArgs e);
}
