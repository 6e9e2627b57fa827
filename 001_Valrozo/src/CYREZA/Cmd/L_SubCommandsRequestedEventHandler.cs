/*
 * Declares the handler type for sub-command requests, carrying plain System.EventArgs.
 */
using System;

namespace Valrozo.CYREZA.Cmd
{
  public delegate void L_SubCommandsRequestedEventHandler(object sender, System.EventArgs e);
}
