/*
 * Sequential scanner choices 0 to 4, unlike the bit values in WIA_DPS_DOCUMENT_HANDLING_SELECT.
 */
namespace Valrozo.CYREZA.Imaging.CXWia
{
	public enum ScannerSelect
	{
    Unspecified,
    Feed,
    Flatbed,
    Duplex,
    FrontOnly 
	}
}
