/*
 * Enumerates scanner document sizes: Unspecified (zero), A4 or Letter.
 */
namespace Valrozo.CYREZA.Imaging.CXWia
{
	public enum ScannerDocumentSizes
	{
		Unspecified,
		A4,
    Letter
	}
}
