/*
 * Internal bit values; 0x8 and 0x10 are skipped before FRONT_ONLY at 0x20.
 */
namespace Valrozo.CYREZA.Imaging.CXWia
{
	internal enum WIA_DPS_DOCUMENT_HANDLING_SELECT
	{
		FEEDER     =  0x00000001,
		FLATBED    =  0x00000002,
		DUPLEX     =  0x00000004,
		FRONT_ONLY =  0x00000020,
	}
}
