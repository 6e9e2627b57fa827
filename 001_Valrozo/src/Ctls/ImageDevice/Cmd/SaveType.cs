/*
 * Four save modes: replace, save as, save as and link, and SaveAsOri.
 */
namespace Valrozo.Ctls.ImageDevice.Cmd
{
	public enum SaveType
	{
		Replace,
		SaveAs,
		SaveAsAndLink,
		SaveAsOri,
	}
}
