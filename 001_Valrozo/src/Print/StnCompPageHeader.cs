namespace Valrozo.Print
{

	/// <summary>Header on component pages</summary>
	/// <see cref="CyrezaPageHeader"/> for constructor params
	public class StnCompPageHeader : CyrezaPageHeader
	{
		
		/// <summary>
		/// aComp must not be null; its DescriptionString is read before the base constructor runs
		/// and becomes the header text.
		/// </summary>
		public StnCompPageHeader(Valrozo.Model.Component aComp, bool withLine)
			: base(aComp.DescriptionString, withLine)
		{
		}
		
	}
}
