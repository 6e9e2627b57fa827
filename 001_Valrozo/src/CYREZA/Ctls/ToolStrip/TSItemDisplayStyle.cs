/*
 * Enumerates item display styles, including image with text below or right.
 */
namespace Valrozo.CYREZA.Ctls.ToolStrip
{
	public enum TSItemDisplayStyle
	{
		None,  
			Text,  
			Image,  		
			ImageAndTextBottom,
    ImageAndTextRight
	}
}
