using System.Windows.Forms;

namespace Valrozo.CYREZA.Ctls.ListBox
{
	/// <summary>
	/// Summary description for CXLBItemEditor.
	/// </summary>
	public class CXLBItemEditor
	{
		/// <summary>
		/// Empty placeholder type with no state or behavior.
		/// </summary>
		public CXLBItemEditor()
		{
		}
	}
}
