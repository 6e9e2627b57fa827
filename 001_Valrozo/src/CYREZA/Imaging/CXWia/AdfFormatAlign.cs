/*
 * Enumerates Left, Center and Right AdfFormatAlign values; Left is zero.
 */
namespace Valrozo.CYREZA.Imaging.CXWia
{
	public enum AdfFormatAlign
	{
		Left,
		Center,
		Right,	
	}    
}
