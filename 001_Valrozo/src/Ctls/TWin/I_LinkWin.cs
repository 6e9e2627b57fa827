/*
 * Contract for windows bound to a link. It covers the connection state, setting the current link,
 * forced closing by link, and switchable dirty-file handling.
 */
namespace Valrozo.Ctls.TWin
{
	public interface I_LinkWin
	{
		bool Connected { get; set; }

		string CurrentLinkName { get; }
		void SetLink( string aFullLink, bool newLinkAllowed );
		void SetLinkEndInCurrComp( string aVal );
		bool ForceClose( string aFullLink );
		bool DirtyFileHandlingEnabled { get; set; }
		void DoDirtyFileHandling();
	}
}
