/*
 * Declares the handler signature for cell mouse-down events with CXCellMouseDownEventArgs.
 */
namespace Valrozo.CYREZA.Ctls.Table.UI
{
	public delegate void CXCellMouseDownEventHandler(object sender, CXCellMouseDownEventArgs e);
}
