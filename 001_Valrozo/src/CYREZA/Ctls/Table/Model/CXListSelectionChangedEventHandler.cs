namespace Valrozo.CYREZA.Ctls.Table.Model
{
  //-----------------------------------------------------------------------------------------
  public delegate void CXListSelectionChangedEventHandler(object sender, CXListSelectionChangedEventArgs e);
}
