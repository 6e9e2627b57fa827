/*
 * Delegate signature for handlers of schema-changed events and their arguments.
 */
namespace Valrozo.Main
{
	public delegate void SchemaChangedEventHandler( object sender, SchemaChangedEventArgs e );
}
