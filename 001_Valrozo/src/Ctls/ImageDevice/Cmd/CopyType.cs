/*
 * Two image copy modes: scaled or unscaled.
 */
namespace Valrozo.Ctls.ImageDevice.Cmd
{
	public enum CopyType
	{
		Scaled,
		Unscaled,
	}
}
