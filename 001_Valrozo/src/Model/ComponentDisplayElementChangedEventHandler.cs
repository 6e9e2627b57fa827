/*
 * Delegate signature for handlers of component display-element-changed events and their arguments.
 */
namespace Valrozo.Model
{
	public delegate void ComponentDisplayElementChangedEventHandler( object sender, ComponentDisplayElementChangedEventArgs e );
}
