namespace Valrozo.CYREZA.Ctls.TabC
{
	//-----------------------------------------------------------------------------------------
	public delegate void PageBeforeRemoveEventHandler(object sender, CXPageBeforeRemoveEventArgs e);
}
