/*
 * Internal single-bit values from 0x1 to 0x100, so capabilities combine with bitwise OR and are
 * tested with AND.
 */
namespace Valrozo.CYREZA.Imaging.CXWia
{
	internal enum WIA_DPS_DOCUMENT_HANDLING_CAPABILITIES
	{
  	FEED = 0x00000001,
		FLAT = 0x00000002,
		DUP = 0x00000004,
		DETECT_FLAT          =  0x00000008,
  	DETECT_SCAN          =  0x00000010,
  	DETECT_FEED          =  0x00000020,
  	DETECT_DUP           =  0x00000040,
  	DETECT_FEED_AVAIL    =  0x00000080,
  	DETECT_DUP_AVAIL     =  0x00000100,
	}
}
