/*
 * Seven browser command kinds, covering navigation, refresh or stop, links and tabs.
 */
namespace Valrozo.Ctls.Browser
{
	public enum CmdType
	{
		Backward,
		Forward,
		NavigateTo,
		RefrStop,
		EmptyTab,
		CreateLink,
		NewTab,
	}
}
