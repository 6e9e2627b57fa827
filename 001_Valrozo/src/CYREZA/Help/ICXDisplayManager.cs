/*
 * Declares help page display from a topic, optionally forced, or from a base path and a relative
 * file path.
 */
using System.IO;

namespace Valrozo.CYREZA.Help
{
	public interface ICXDisplayManager
	{
		//	[0]	Msc Operations
		#region Msc Operations	
    void ShowHelpPage(ICXHelpTopic aHelpTopic, bool forceDisplay);
    /// <param name="aFilePath">Path without basePath!!</param>
    void ShowHelpPage(string aBasePath, string aFilePath);
    #endregion
	}
}
