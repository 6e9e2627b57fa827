/*
 * Declares a dictionary entry as a settable ID and value string pair.
 */
namespace Valrozo.CYREZA.Globalization
{
	public interface ICXDictEntry
	{		
		//	Properties
		#region Properties
    string ID{get; set;}
    string Value{get; set;}
    #endregion
	}
}
