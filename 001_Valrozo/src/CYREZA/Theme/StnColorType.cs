/*
 * Enumerates theme color roles for menus, menu items in selected and disabled states, image areas,
 * and generic control selection; None is zero.
 */
namespace Valrozo.CYREZA.Theme
{
	public enum StnColorType
	{
		None,
		MenuBack,
		MenuFore,
		MenuSeparator,

		ItemSelectedBack,
		ItemSelectedFore,
		ItemSelectedDisBack,
		ItemSelectedDisFore,
		ItemDisBack,
		ItemDisFore,
		ItemSelectedBorder,

		ImageMargin,// that's the menu's image margin
		ImageCheckedBack,
		ImageCheckedBorder,
		ImageSelectedFore,
    


    GenCtlSelBack,
    GenCtlSelFore,
    GenCtlSelBorder

	}
}
