/*
 * Contract for preference pages that must reset themselves when the theme changes.
 */
namespace Valrozo.Dialog.Preferences
{
	public interface IThemeDepPrefPage
	{
		void ResetForNewTheme();
	}
}
