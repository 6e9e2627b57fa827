/*
 * Carries the result of printing a table: whether printing completed, the vertical position for
 * further output, and the last printed index as an int.
 */
using Valrozo.CYREZA.Print;

namespace Valrozo.CYREZA.Ctls.Table.UI
{
	/// <summary>
	/// Summary description for CXPrintTableResult.
	/// </summary>
	public class CXPrintTableResult : CXPrintReturnValues
	{
		public CXPrintTableResult(bool aFlagPrintCompleted, int aLastPrintedIndex,
			float aNextYPos) : base(aFlagPrintCompleted, aLastPrintedIndex, aNextYPos)
		{
		}

		public int LastPrintedIndex
		{
			get { return (int)LastPrintedMarker; }
		}
	}
}
