/*
 * Three ways to call a scanner: LastUsed, StnDialog or WiaDialog.
 */
namespace Valrozo.Ctls.ImageDevice.Cmd
{
	public enum ScannerCallType
	{
		LastUsed,
		StnDialog,
		WiaDialog,
	}
}
