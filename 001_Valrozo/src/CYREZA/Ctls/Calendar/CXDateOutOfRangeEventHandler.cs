namespace Valrozo.CYREZA.Ctls.Calendar
{
	//-----------------------------------------------------------------------------------------
	public delegate void CXDateOutOfRangeEventHandler(object sender, CXDateOutOfRangeEventArgs e);
}
