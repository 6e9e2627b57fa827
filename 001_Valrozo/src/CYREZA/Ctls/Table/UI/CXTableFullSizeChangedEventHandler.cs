using System;
namespace Valrozo.CYREZA.Ctls.Table.UI
{
	//-----------------------------------------------------------------------------------------
	public delegate void CXTableFullSizeChangedEventHandler(object sender, System.EventArgs e);
}
