namespace Valrozo.CYREZA.PropStore
{
	//-----------------------------------------------------------------------------------------
	public delegate void CXPersistCompEventHandler(object sender, CXCompSaveEventArgs e);
}
