/*
 * Declares the handler signature for tool strip item visibility changes.
 */
namespace Valrozo.CYREZA.Ctls.ToolStrip
{
	public delegate void CXTSItemVisibleChangedEventHandler(object sender, CXTSItemVisibleChangedEventArgs e);		
}
