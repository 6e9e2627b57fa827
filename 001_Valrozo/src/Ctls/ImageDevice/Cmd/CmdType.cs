/*
 * Nine image command kinds for rotating, flipping, sizing and positioning, plus ScalFunc.
 */
namespace Valrozo.Ctls.ImageDevice.Cmd
{
	public enum CmdType
	{
		RotRight,
		RotLeft,
		HorFlip,
		VerFlip,
		OptSize,
		OriSize,
		PosTopLeft,
		PosCent,
		ScalFunc, 
	}
}
