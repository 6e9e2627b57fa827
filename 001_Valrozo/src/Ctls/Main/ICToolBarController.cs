/*
 * Contract for placing tool strips by alignment, reading a strip's alignment back, and toggling
 * the status bar.
 */
using System.Windows.Forms;

namespace Valrozo.Ctls.Main
{
	public interface ICToolBarController
	{
		CToolBar.Alignment GetToolStripAlignment( ToolStrip aToolStrip );
		void AssignToolStripToPanel( CToolBar.Alignment anAlignment, ToolStrip aToolStrip );
		bool StatusBarVisible { get; set; }
	}
}
