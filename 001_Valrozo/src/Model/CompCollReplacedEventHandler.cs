/*
 * Delegate signature for handlers of component-collection-replaced events and their arguments.
 */
namespace Valrozo.Model
{
	public delegate void CompCollReplacedEventHandler( object sender, CompCollReplacedEventArgs e );
}
