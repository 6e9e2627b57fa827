using System;

namespace Valrozo.CYREZA.Ctls.Panel
{
	//-----------------------------------------------------------------------------------------
	public delegate void CXVisibleChangedEventHandler(object sender, System.EventArgs e);
}
