/*
 * Declares the handler type for CXCurrTWinChanged notifications, carrying plain System.EventArgs.
 */
using System;

namespace Valrozo.CYREZA.Ctls.TWin
{
  public delegate void CXCurrTWinChangedEventHandler(object sender, System.EventArgs e);
}
