
/*
 * Enumerates icon styles, from None (zero) through Classic16 to XP32.
 */
namespace Valrozo.CYREZA.Theme
{
	public enum CXIconStyle
	{
		None,
    Classic16,
    XP16,
    XP24,
		XP32
	}
}
