/*
 * Internal status bits, each a distinct power of two from 0x1 to 0x800, so one status word can
 * hold several at once; for example 0x22 is FLAT_READY (0x2) plus PAPER_JAM (0x20).
 */
namespace Valrozo.CYREZA.Imaging.CXWia
{
	internal enum WIA_DPS_DOCUMENT_HANDLING_STATUS
	{
    FEED_READY           =  0x00000001,
  	FLAT_READY           =  0x00000002,
  	DUP_READY            =  0x00000004,
  	FLAT_COVER_UP        =  0x00000008,
  	PATH_COVER_UP        =  0x00000010,
  	PAPER_JAM            =  0x00000020,
  	FILM_TPA_READY       =  0x00000040,
  	STORAGE_READY        =  0x00000080,
  	STORAGE_FULL         =  0x00000100,
  	MULTIPLE_FEED        =  0x00000200,
  	DEVICE_ATTENTION     =  0x00000400,
  	LAMP_ERR             =  0x00000800,
	}
}
