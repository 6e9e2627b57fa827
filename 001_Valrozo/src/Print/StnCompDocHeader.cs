/*
 * Builds a print document header from a component's parent display-name path, its description and
 * the line flag.
 */
using System.Drawing.Printing;
using Valrozo.Model;
using Valrozo.CYREZA.Print;

namespace Valrozo.Print
{
	public class StnCompDocHeader : CyrezaDocHeader
	{
		public StnCompDocHeader ( Component aComp, bool withLine ) :
			base ( aComp.getParentDisplayNamePath(), aComp.DescriptionString, withLine )
		{
		}
	}
}
