/*
 * Delegate signature for handlers of the address-selected event and its arguments.
 */
namespace Valrozo.Ctls.Browser
{
	public delegate void AddressSelectedEventHandler( object sender, AddressSelectedEventArgs e );
}
