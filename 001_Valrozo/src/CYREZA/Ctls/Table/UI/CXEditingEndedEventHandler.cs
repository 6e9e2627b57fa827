using System;
namespace Valrozo.CYREZA.Ctls.Table.UI
{
  //-----------------------------------------------------------------------------------------
  public delegate void CXEditingEndedEventHandler(object sender, System.EventArgs e);
}
