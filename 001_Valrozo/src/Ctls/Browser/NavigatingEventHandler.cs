/*
 * Delegate signature for handlers of the navigating event and its arguments.
 */
namespace Valrozo.Ctls.Browser
{
	public delegate void NavigatingEventHandler( object sender, NavigatingEventArgs e );
}
