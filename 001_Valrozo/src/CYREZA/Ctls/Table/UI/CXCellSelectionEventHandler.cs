namespace Valrozo.CYREZA.Ctls.Table.UI
{
  #region class CXCellSelectionChangedEventHandler
  //-----------------------------------------------------------------------------------------
  public delegate void CXCellSelectionChangedEventHandler(object sender, CXCellSelectionEventArgs e);
  #endregion
}
