/*
 * Enumerates IO commands: New (zero), Rename and Delete.
 */
namespace Valrozo.CYREZA.IO
{	
	public enum CmdType
	{    
		New,
		Rename,
		Delete
	}
}
