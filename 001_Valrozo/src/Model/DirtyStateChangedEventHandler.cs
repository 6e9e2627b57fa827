/*
 * Delegate signature for handlers of component dirty-state-changed events and their arguments.
 */
namespace Valrozo.Model
{
	public delegate void DirtyStateChangedEventHandler( object sender, ComponentDirtyStateChangedEventArgs e );
}
