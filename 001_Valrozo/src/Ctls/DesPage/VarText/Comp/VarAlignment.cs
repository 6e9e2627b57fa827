/*
 * Four alignment sides for a variable: top, bottom, left and right.
 */
namespace Valrozo.Ctls.DesPage.VarText.Comp
{
	public enum VarAlignment
	{
		Top,
		Bottom,
		Left,
		Right,
	}
}
