/*
 * Declares a key-down handler taking CXKeyEventArgs rather than WinForms KeyEventArgs.
 */
namespace Valrozo.CYREZA.Ctls.Table.UI
{
	public delegate void CXKeyDownEventHandler(object sender, CXKeyEventArgs e);
}
