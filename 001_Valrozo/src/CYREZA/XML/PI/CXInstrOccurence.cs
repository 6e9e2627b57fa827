/*
 * Holds a fixed pair of integer bounds set once by the constructor; MinVal is not checked against
 * MaxVal.
 */
namespace Valrozo.CYREZA.XML.PI
{
	//============================================================================
	public class CXInstrOccurence
	{
		public readonly int MinVal;
		public readonly int MaxVal;

		public CXInstrOccurence(int aMinVal, int aMaxVal)
		{
			this.MinVal = aMinVal;
			this.MaxVal = aMaxVal;
		}
	}
}
