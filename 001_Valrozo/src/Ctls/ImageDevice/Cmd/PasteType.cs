/*
 * Paste targets: a new image, a new selection, or inside the current selection.
 */
namespace Valrozo.Ctls.ImageDevice.Cmd
{
	public enum PasteType
	{
		NewImage,
		NewSelection,
		InSelection,
	}
}
