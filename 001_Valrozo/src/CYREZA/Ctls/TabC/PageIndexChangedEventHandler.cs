namespace Valrozo.CYREZA.Ctls.TabC
{
	//-----------------------------------------------------------------------------------------
	public delegate void PageIndexChangedEventHandler(object sender, CXPageIndexChangedEventArgs e);
}
