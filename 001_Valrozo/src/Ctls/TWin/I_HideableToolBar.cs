/*
 * Contract for toolbar visibility and for getting the matching visibility toggle command.
 */
namespace Valrozo.Ctls.TWin
{
	public interface I_HideableToolBar
	{
		bool ToolBarVisible { get; set; }
		CmdToggleTBVisible getCmdTBVisible();
	}
}
