namespace Valrozo.CYREZA.Ctls.Table.Model
{
  public delegate void CXCellChangedEventHandler(object sender, System.EventArgs e);
}
