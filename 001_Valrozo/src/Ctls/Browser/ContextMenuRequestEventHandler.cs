/*
 * Delegate signature for handlers that receive context-menu request arguments.
 */
namespace Valrozo.Ctls.Browser
{
	public delegate void ContextMenuRequestEventHandler( object sender, ContextMenuRequestEventArgs e );
}
