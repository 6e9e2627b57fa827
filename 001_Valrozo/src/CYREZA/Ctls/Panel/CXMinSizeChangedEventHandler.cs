using System;

namespace Valrozo.CYREZA.Ctls.Panel
{
	//-----------------------------------------------------------------------------------------
	public delegate void CXMinSizeChangedEventHandler(object sender, System.EventArgs e);
}
