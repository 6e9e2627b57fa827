/*
 * Label placement choices: none, left or right.
 */
namespace Valrozo.Ctls.DesPage.VarText.Comp
{
	public enum LabelAlign
	{
		None,
		Left,
		Right,
	}
}
