/*
 * Holds the column model change kinds, Add or Remove, together with the handler type that receives
 * CXColModelChangedEventArgs.
 */
namespace Valrozo.CYREZA.Ctls.Table.Model
{
  #region Class CXColModelChangeType
  public enum CXColModelChangeType
  { 
    Add,
    Remove
  }
  #endregion
  #region Class CXColModelChangedEventHandler
  //-----------------------------------------------------------------------------------------
  public delegate void CXColModelChangedEventHandler(object sender, CXColModelChangedEventArgs e);
  #endregion
}
