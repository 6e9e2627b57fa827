/*
 * Delegate for component-removed events, using the same arguments as the added event.
 */
namespace Valrozo.Model
{
	public delegate void ComponentRemovedEventHandler( object sender, CompCollChangedEventArgs e );
}
