/*
 * Delegate signature for handlers of control-value-changed events and their arguments.
 */
namespace Valrozo.Ctls.DesPage.VarText.Comp
{
	public delegate void ControlValueChangedEventHandler( object sender, ControlValueChangedEventArgs e );
}
