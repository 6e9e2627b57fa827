/*
 * Contract for pages that fully expand or collapse their elements, with an availability check.
 */
namespace Valrozo.Ctls.DesPage
{
	public interface I_ExpandableElementsPage
	{
		void FullExpand();
		void FullCollapse();
		bool CanFullExpandOrCollapse();
	}
}
