/*
 * Delegate for component-added events; it shares its argument type with the removal delegate.
 */
namespace Valrozo.Model
{
	public delegate void ComponentAddedEventHandler( object sender, CompCollChangedEventArgs e );
}
