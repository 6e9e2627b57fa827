/*
 * Declares the handler signature that receives CXBeforeFixedColWidthChangeEventArgs.
 */
namespace Valrozo.CYREZA.Ctls.Table.UI
{
  public delegate void CXBeforeFixedColWidthChangeEventHandler(object sender, CXBeforeFixedColWidthChangeEventArgs e);
}
