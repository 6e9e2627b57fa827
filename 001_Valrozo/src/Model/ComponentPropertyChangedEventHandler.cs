/*
 * Delegate signature for handlers of component property-changed events and their arguments.
 */
namespace Valrozo.Model
{
	public delegate void ComponentPropertyChangedEventHandler( object sender, ComponentPropertyChangedEventArgs e );
}
