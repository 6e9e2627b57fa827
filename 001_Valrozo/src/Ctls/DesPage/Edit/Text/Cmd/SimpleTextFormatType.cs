/*
 * Seven simple text formats: three font styles, three alignments and bullets.
 */
namespace Valrozo.Ctls.DesPage.Edit.Text.Cmd
{
	public enum SimpleTextFormatType
	{
		Bold,
		Italic,
		Underline,
		LeftAlign,
		CenterAlign,
		RightAlign,
		Bullet,
	}
}
