/*
 * Contract for windows that have a name and a status bar that can be shown or hidden.
 */
namespace Valrozo.Ctls.TWin
{
	public interface I_HideableStatusBar
	{
		bool StatusBarVisible { get; set; }
		string Name { get; set; }
	}
}
