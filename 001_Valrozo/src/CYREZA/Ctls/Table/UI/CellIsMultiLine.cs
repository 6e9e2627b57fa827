/*
 * Three-state cell multi-line setting: yes (zero), no, or inherit.
 */
namespace Valrozo.CYREZA.Ctls.Table.UI
{
	public enum CellIsMultiLine
	{
		yes,
		no,
    inherit
	}
}
