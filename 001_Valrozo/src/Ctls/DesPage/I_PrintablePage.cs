/*
 * Contract for pages that print themselves using a given print option.
 */
using Valrozo.CYREZA.Print;

namespace Valrozo.Ctls.DesPage
{
	public interface I_PrintablePage
	{
		void Print( Option aPrnOption );
	}
}
