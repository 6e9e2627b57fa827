/*
 * Contract for pages that paste component collections and supply components for the clipboard.
 */
using Valrozo.Model;

namespace Valrozo.Ctls.DesPage.Edit
{
	public interface I_AcceptsClipBoardObjects
	{
		bool CanPasteClipBoardObjects { get; }

		void PasteComponents( ComponentCollection aCompColl );
		ComponentCollection GetComponentsForClipBoard();
	}
}
