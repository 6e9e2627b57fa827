/*
 * Contract for simple browser navigation: backward, forward and home, each with an enabled flag,
 * plus the current URL and status bar visibility.
 */
namespace Valrozo.Ctls.Tools.Browser
{
	public interface I_SimpleBrowserNavigation
	{
		bool BackwardEnabled { get; }
		bool ForwardEnabled { get; }
		bool HomeEnabled { get; }
		string Url { get; }
		bool StatusBarVisible { get; set; }
		void GoBackward();
		void GoForward();
		void GoHome();
	}
}
