/*
 * Delegate signature for handlers of project-changed events and their arguments.
 */
namespace Valrozo.Main
{
	public delegate void ProjectChangedEventHandler( object sender, ProjectChangedEventArgs e );
}
