namespace Valrozo.CYREZA.Ctls.Table.Model
{
  //-----------------------------------------------------------------------------------------
  public delegate void CXColPropertyChangedEventHandler(object sender, CXColPropertyChangedEventArgs e);
}
