/*
 * Contract for pages that expose a text box, with cut, copy, paste and tab acceptance.
 */
using System.Windows.Forms;

namespace Valrozo.Ctls.DesPage.Edit.Text
{
	public interface I_TextEditingPage
	{
		TextBoxBase TextEditingControl { get; }

		void TextCut();
		void TextCopy();
		void TextPaste();
		void AcceptTab( bool aState );
	}
}
