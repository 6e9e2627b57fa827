using System;
namespace Valrozo.CYREZA.Ctls.Table.UI
{
  //-----------------------------------------------------------------------------------------
  public delegate void CXDataTableSizeChangedEventHandler(object sender, System.EventArgs e);
}
